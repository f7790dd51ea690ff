// Stand-in for Photon PUN classic's PhotonPeer: holds the loopback TCP link to the game server stand-in.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A background thread connects, writes the first frame and then reads frames into a queue that
    /// the frame loop drains. A failed connect or a dropped link queues a Disconnect frame with its
    /// cause. Each link has its own queue, so nothing of a closed link is seen after Close.
    /// </summary>
    public class PhotonPeer
    {
        private ConcurrentQueue<PhotonFrame> incoming = new ConcurrentQueue<PhotonFrame>();
        private TcpClient client;
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private long requestSentAt = -1;
        private readonly object sending = new object();

        /// <summary>
        /// Milliseconds from the oldest unanswered request to the next answer, as last measured.
        /// </summary>
        public int RoundTripTime { get; private set; }

        /// <summary>
        /// The address is "host:port".
        /// </summary>
        internal void Connect(string address, PhotonFrame first)
        {
            Close();
            ConcurrentQueue<PhotonFrame> queue = incoming;
            TcpClient tcp = client = new TcpClient();
            string[] parts = address.Split(':');
            new Thread(() => Receive(tcp, parts[0], int.Parse(parts[1]), first, queue)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Called after the first frame has been answered, so the receive thread's single write never
        /// overlaps these; the game also sends from its weapon timers' threads, so writes take turns.
        /// A broken link is left for the reader to report.
        /// </summary>
        internal void Send(PhotonFrame frame)
        {
            try
            {
                Stamp(frame);
                lock (sending)
                    frame.Write(client.GetStream());
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }

        internal bool TryReceive(out PhotonFrame frame)
        {
            return incoming.TryDequeue(out frame);
        }

        internal void Close()
        {
            client?.Close();
            client = null;
            incoming = new ConcurrentQueue<PhotonFrame>();
            requestSentAt = -1;
        }

        private void Receive(TcpClient tcp, string host, int port, PhotonFrame first, ConcurrentQueue<PhotonFrame> queue)
        {
            DisconnectCause cause = DisconnectCause.ExceptionOnConnect;
            try
            {
                tcp.Connect(host, port);
                NetworkStream link = tcp.GetStream();
                Stamp(first);
                first.Write(link);
                cause = DisconnectCause.DisconnectByServer;
                for (PhotonFrame frame; (frame = PhotonFrame.Read(link)) != null; )
                {
                    if (frame.Kind == PhotonFrame.OperationResponse || frame.Kind == PhotonFrame.Authenticate)
                    {
                        long sentAt = Interlocked.Exchange(ref requestSentAt, -1);
                        if (sentAt >= 0)
                            RoundTripTime = (int)(clock.ElapsedMilliseconds - sentAt);
                    }
                    queue.Enqueue(frame);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            queue.Enqueue(new PhotonFrame { Kind = PhotonFrame.Disconnect, OperationSubCode = (short)cause });
        }

        private void Stamp(PhotonFrame frame)
        {
            if (frame.Kind == PhotonFrame.OperationRequest || frame.Kind == PhotonFrame.Authenticate)
                Interlocked.CompareExchange(ref requestSentAt, clock.ElapsedMilliseconds, -1);
        }
    }
}
