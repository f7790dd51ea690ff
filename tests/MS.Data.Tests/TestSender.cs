/*
 * Implements IServerRequestSender in memory. SendToBackEnd records every request in Sent and,
 * unless Answer is false, answers it on the spot, inside the same call. A version request gets
 * Version back, or goes to the error handler that RegisterProgressHandler stored for its sub code
 * when FailVersion is set. A buy request gets Bought, and any other request is treated as a
 * storage fetch that returns Storage. Calls logs each fetch and each storage outcome callback in
 * order, so tests can check the sequence; the remaining members do nothing.
 */
using System;
using System.Collections.Generic;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.BackEnd;
using MS.Data.DTO.Response.PlayerUpdate;

namespace MS.Data.Tests
{
    /// <summary>
    /// Answers the storage requests at once, as a backend would, and a buy with Bought. A failed
    /// version answer goes to the error handler registered for its sub code, as a transport routes
    /// failures; VersionAnswer, when set, goes to the callback instead of the version.
    /// </summary>
    internal class TestSender : IServerRequestSender
    {
        public string Version = "v1";
        /// <summary>
        /// The bytes a storage fetch returns; with FailStorage the response carries an empty array
        /// and Success false instead.
        /// </summary>
        public byte[] Storage;
        /// <summary>
        /// When false, requests are still recorded in Sent, but no callback or error handler ever
        /// runs, as if no reply came.
        /// </summary>
        public bool Answer = true;
        public bool FailVersion;
        public bool FailStorage;
        public MsOperationResponse VersionAnswer;
        /// <summary>
        /// Passed to the callback as it is, so if it is left null the callback receives null.
        /// </summary>
        public BuyResponse Bought;
        /// <summary>
        /// In call order: "Fetch " plus the requested version for each fetch, then "UpToDate",
        /// "Success" or "Failed" from the storage callbacks.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public readonly List<MsOperationRequest> Sent = new List<MsOperationRequest>();
        /// <summary>
        /// Only the error handlers from RegisterProgressHandler, one per sub code; a later
        /// registration for the same sub code replaces the earlier one.
        /// </summary>
        private readonly Dictionary<short, Action<MsOperationResponse>> _errorHandlers = new Dictionary<short, Action<MsOperationResponse>>();

        public void SendToBackEnd(MsOperationRequest request, Action<MsOperationResponse> callback)
        {
            Sent.Add(request);
            if (!Answer) return;
            if (request is GetCurrentStorageVersionRequest)
            {
                var response = new GetCurrentStorageVersionResponse(request) { Success = !FailVersion, CurrentVersion = Version };
                // The indexer throws KeyNotFoundException if no error handler was registered for
                // this sub code, so a failing-version test must register one first.
                if (FailVersion) _errorHandlers[request.OperationSubCode](response);
                else callback(VersionAnswer ?? response);
                return;
            }

            if (request is BuyRequest)
            {
                callback(Bought);
                return;
            }

            // Any request that is neither a version request nor a buy request is taken to be a
            // storage fetch; a request of another type throws InvalidCastException here.
            var storageRequest = (GetStorageHttpRequest)request;
            Calls.Add("Fetch " + storageRequest.Version);
            callback(new GetStorageHttpResponse(request) { Success = !FailStorage, SerializedAndCompressedStorage = FailStorage ? new byte[0] : Storage });
        }

        public void RegisterProgressHandler(short operationSubCode, Action<MsOperationResponse> handler, Action<MsOperationResponse> errorHandler, int priority, bool callOnce, bool storageHandler)
        {
            if (errorHandler != null) _errorHandlers[operationSubCode] = errorHandler;
        }

        public void OnStorageIsUpToDate() => Calls.Add("UpToDate");

        public void OnStorageUpdateSuccess() => Calls.Add("Success");

        public void OnStorageUpdateFailed(MsOperationResponse response) => Calls.Add("Failed");

        public List<Action<MsOperationResponse>> GetAllRegisteredProgressHandlers() => new List<Action<MsOperationResponse>>();

        /// <summary>
        /// Server sends are only recorded and never answered.
        /// </summary>
        public void SendToServer(MsOperationRequest data, bool reliable) => Sent.Add(data);

        public void UnregisterProgressHandler(Action<MsOperationResponse> handler)
        {
        }

        public void RegisterEventHandler(byte operationCode, short operationSubCode, Action<byte[]> handler)
        {
        }

        public void UnregisterEventHandler(Action<byte[]> handler)
        {
        }

        public void OnStorageVersionChanged()
        {
        }

        public void UnregisterAllStorageHandlers()
        {
        }
    }
}
