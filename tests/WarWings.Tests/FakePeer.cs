/*
 * Serves the two endpoints a game client reaches, over loopback, so tests can run the client's
 * networking without real servers. HTTP bodies and TCP operation frames both go through Reply,
 * which reads an MsOperationRequest and serializes whatever the replaceable Answer returns. The
 * constructor starts both listeners and their loops, and Configuration then tells the client where
 * to connect. The TCP side accepts one client, answers its sign-in and operations, and lets a test
 * push events to it. Dispose closes everything, which ends both loops.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;

namespace WarWings.Tests
{
    /// <summary>
    /// The backend and the game server on loopback, as NetworkManager reaches them: HTTP posts, and
    /// PhotonFrames over TCP for one client. Every request (a plain MsOperationRequest) is answered
    /// with what Answer gives for it; every sign-in is accepted.
    /// </summary>
    public sealed class FakePeer : IDisposable
    {
        private readonly HttpListener _http = new HttpListener();
        /// <summary>
        /// Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
        /// </summary>
        private readonly TcpListener _tcp = new TcpListener(IPAddress.Loopback, 0);
        private readonly object _writeLock = new object();
        /// <summary>
        /// The stream of the one accepted client; it is null until a client connects, so PushEvent
        /// works only after that.
        /// </summary>
        private Stream _link;

        /// <summary>
        /// Tests replace this to choose the replies; it runs on the listener threads, not on the
        /// test's thread.
        /// </summary>
        public Func<MsOperationRequest, MsOperationResponse> Answer = request => new MsOperationResponse(request) { Success = true, Token = "token" };

        public RegionConfiguration Configuration { get; }

        public FakePeer()
        {
            _tcp.Start();
            // HttpListener needs a concrete port in its prefix, so a throwaway listener on port 0
            // finds a free port and is stopped before HttpListener takes that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string backEnd = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _http.Prefixes.Add(backEnd + "/");
            _http.Start();
            Configuration = new RegionConfiguration { BackEndAddress = backEnd, ServerAddress = "127.0.0.1:" + ((IPEndPoint)_tcp.LocalEndpoint).Port };
            Task.Run(ServeHttp);
            // IsBackground keeps the blocking accept and read loop from holding the process open.
            new Thread(ServeTcp) { IsBackground = true }.Start();
        }

        public void PushEvent(short operationSubCode, byte[] data)
        {
            Write(new PhotonFrame { Kind = PhotonFrame.Event, OperationSubCode = operationSubCode, Data = data });
        }

        public void Dispose()
        {
            // Closing the listeners makes the pending GetContextAsync, AcceptTcpClient or frame
            // read throw, and the loops' exception filters then end them quietly.
            _http.Close();
            _tcp.Stop();
            _link?.Dispose();
        }

        private byte[] Reply(byte[] request)
        {
            // The request is read only as the base MsOperationRequest, so Answer sees the common
            // header fields and not a subtype's own fields.
            return Answer(MsOperationRequest.Deserialize<MsOperationRequest>(request)).Serialize();
        }

        private void Write(PhotonFrame frame)
        {
            // Replies from the TCP loop and events from PushEvent can come from different threads;
            // the lock keeps one frame from being written inside another.
            lock (_writeLock)
                frame.Write(_link);
        }

        private async Task ServeHttp()
        {
            try
            {
                while (true)
                {
                    // Requests are handled one at a time: the next context is awaited only after
                    // this reply has been closed.
                    HttpListenerContext context = await _http.GetContextAsync();
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    byte[] reply = Reply(body.ToArray());
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
            {
            }
        }

        private void ServeTcp()
        {
            try
            {
                _link = _tcp.AcceptTcpClient().GetStream();
                // Read returns null at the end of the stream, so the loop ends when the client
                // disconnects.
                for (PhotonFrame frame; (frame = PhotonFrame.Read(_link)) != null; )
                {
                    if (frame.Kind == PhotonFrame.Authenticate)
                        Write(new PhotonFrame { Kind = PhotonFrame.Authenticate, Params = new[] { frame.Params[0] } });
                    else if (frame.Kind == PhotonFrame.OperationRequest)
                        Write(new PhotonFrame { Kind = PhotonFrame.OperationResponse, OperationCode = frame.OperationCode, OperationSubCode = frame.OperationSubCode, Data = Reply(frame.Data) });
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }
    }
}
