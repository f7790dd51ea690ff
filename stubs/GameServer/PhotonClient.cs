// Part of the stand-in for the game's server: one client's link to its Photon side.
using System;
using System.IO;
using System.Net.Sockets;
using ExitGames.Client.Photon;

namespace GameServer
{
    /// <summary>
    /// Its own thread reads the frames; any thread may send, one frame at a time.
    /// </summary>
    public class PhotonClient
    {
        private readonly TcpClient Tcp;

        public PhotonClient(TcpClient tcp)
        {
            Tcp = tcp;
            Stream = tcp.GetStream();
        }

        public Stream Stream { get; }

        /// <summary>
        /// Set on sign-in.
        /// </summary>
        public string UserId { get; set; }
        public PlayerRecord Player { get; set; }

        /// <summary>
        /// Null while in no room; changed under PhotonFront's room lock.
        /// </summary>
        public Room Room { get; set; }

        /// <summary>
        /// A broken link is left for the reading thread to notice.
        /// </summary>
        public void Send(PhotonFrame frame)
        {
            lock (Stream)
            {
                try
                {
                    frame.Write(Stream);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }
        }

        public void Close()
        {
            Tcp.Close();
        }
    }
}
