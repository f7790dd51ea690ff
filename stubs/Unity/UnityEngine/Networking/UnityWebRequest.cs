// Stand-in for Unity's UnityWebRequest and its helpers: the request goes out for real over HttpClient without holding up the frame loop.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData)
        {
            return false;
        }

        internal bool Validate(byte[] certificateData)
        {
            return ValidateCertificate(certificateData);
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        internal override bool IsDone()
        {
            return task.IsCompleted;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        string url;
        byte[] body;
        HttpClient client;

        public string method { get; set; }

        public int timeout { get; set; }

        /// <summary>
        /// Stored only: the request goes out however HttpClient chooses, whereas in Unity this flag
        /// decides whether the upload uses chunked transfer encoding.
        /// </summary>
        public bool chunkedTransfer { get; set; }

        public CertificateHandler certificateHandler { get; set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get; private set; }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest { url = uri, body = bodyData, method = "PUT" };
        }

        /// <summary>
        /// The operation's isDone turns true when the reply (or the failure) has arrived; a status of
        /// 400 or more is an HTTP error. Certificates go to certificateHandler.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var handler = new HttpClientHandler();
            var certificates = certificateHandler;
            if (certificates != null)
                handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => certificates.Validate(certificate.GetRawCertData());
            client = new HttpClient(handler);
            // A timeout of 0 leaves HttpClient's default of 100 seconds in place, whereas in Unity
            // 0 means the request never times out.
            if (timeout > 0)
                client.Timeout = TimeSpan.FromSeconds(timeout);
            var request = new HttpRequestMessage(new HttpMethod(method), url) { Content = new ByteArrayContent(body ?? new byte[0]) };
            return new UnityWebRequestAsyncOperation { task = Send(request) };
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose()
        {
            client?.Dispose();
        }
    }
}
