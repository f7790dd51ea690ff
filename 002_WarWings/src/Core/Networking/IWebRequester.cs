using System;
using System.Collections;

namespace Core.Networking
{
    /// <summary>
    /// HTTP transport for the backend and the router.
    /// </summary>
    public interface IWebRequester
    {
        void Initialize();

        /// <summary>
        /// Coroutine that posts the bytes to the url and calls exactly one of the two callbacks.
        /// </summary>
        IEnumerator Post(string url, byte[] bytes, Action<byte[]> onSuccess, Action<Exception> onError);
    }
}
