/*
 * Implements IWebRequester with UnityWebRequest. Post is a coroutine that sends raw bytes and
 * reports the response bytes or an error through callbacks.
 */
using System;
using System.Collections;
using Core.Networking;
using UnityEngine.Networking;

public class UnityWebRequester : IWebRequester
{
    void IWebRequester.Initialize()
    {
    }

    IEnumerator IWebRequester.Post(string url, byte[] bytes, Action<byte[]> onSuccess, Action<Exception> onError)
    {
        // Put attaches the raw byte body, and the method is then switched to POST.
        using (var www = UnityWebRequest.Put(url, bytes))
        {
            www.certificateHandler = new AcceptAllCertificatesSignedWithASpecificKeyPublicKey();
            www.chunkedTransfer = false;
            www.method = "POST";
            // The timeout is in seconds.
            www.timeout = 30;

            yield return www.SendWebRequest();

            // Both network failures and HTTP error statuses go to onError with the request's error
            // text.
            if (www.isNetworkError || www.isHttpError)
                onError(new Exception(www.error));
            else
                onSuccess(www.downloadHandler.data);
        }
    }
}
