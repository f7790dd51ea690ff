/*
 * Contract for sending MsOperationRequest objects either to the backend, with a callback for its
 * MsOperationResponse, or to the server with a reliability flag. Progress handlers are registered
 * by sub code alone, with an optional error handler, priority and one-shot flag. Event handlers
 * are registered by operation code plus sub code, and they receive raw bytes. Both unregister
 * methods take only the delegate.
 */
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using System;
using System.Collections.Generic;

namespace MS.Data
{
    public interface IServerRequestSender
    {
        void SendToBackEnd(MsOperationRequest request, Action<MsOperationResponse> callback);

        void SendToServer(MsOperationRequest data, bool reliable);

        void RegisterProgressHandler(Int16 operationSubCode, Action<MsOperationResponse> handler, Action<MsOperationResponse> errorHandler = null, int priority = 100, bool callOnce = false, bool storageHandler = false);

        void UnregisterProgressHandler(Action<MsOperationResponse> handler);

        void RegisterEventHandler(Byte operationCode, Int16 operationSubCode, Action<byte[]> handler);

        void UnregisterEventHandler(Action<byte[]> handler);

        void OnStorageIsUpToDate();

        void OnStorageUpdateSuccess();

        void OnStorageUpdateFailed(MsOperationResponse response);

        void OnStorageVersionChanged();

        List<Action<MsOperationResponse>> GetAllRegisteredProgressHandlers();

        void UnregisterAllStorageHandlers();
    }
}
