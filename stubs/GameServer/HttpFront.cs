// Part of the stand-in for the game's server: the router and the backend, over HTTP.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Each POST to a route carries a request's Serialize() and is answered, always with status
    /// 200, with the Serialize() of its response. The sign-in routes are served to anyone; every
    /// other route needs the query's token, which names the player.
    /// </summary>
    public class HttpFront
    {
        public readonly HandlerTable<string, NameValueCollection> SignInRoutes = new HandlerTable<string, NameValueCollection>();
        public readonly HandlerTable<string, PlayerRecord> Routes = new HandlerTable<string, PlayerRecord>();

        private readonly HttpListener Listener = new HttpListener();
        private readonly Sessions Sessions;

        public HttpFront(Sessions sessions)
        {
            Sessions = sessions;
        }

        public int Port { get; private set; }

        public void Start(int port)
        {
            Port = port != 0 ? port : FreePort();
            Listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            Listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Listener.Close();
        }

        /// <summary>
        /// HttpListener can't pick a port itself, so a socket finds a free one.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = Listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// A client that went away, or a stop, ends the exchange.
        /// </summary>
        private void Serve(HttpListenerContext context)
        {
            try
            {
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                string route = context.Request.Url.AbsolutePath.Trim('/');
                NameValueCollection query = context.Request.QueryString;
                byte[] reply = SignInRoutes.Contains(route)
                    ? SignInRoutes.Handle(route, body.ToArray(), query, 0, 0)
                    : Routes.Handle(route, body.ToArray(), Sessions.Find(query["token"]), 0, 0);
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
            }
        }
    }
}
