using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Core.Networking;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Router;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;
using WarWings.Helpers;

namespace WarWings.Network
{
    /// <summary>
    /// The client's link to the servers. ProgressServer requests and in-match events go to the game
    /// server over Photon; BackEnd and Router requests are posted over HTTP. Each reply is read into
    /// the response class its sub code names and handed to the request's callback and the progress
    /// handlers of that sub code. Photon events go by sub code to every handler registered for it.
    /// </summary>
    public class NetworkManager : MonoBehaviour, IServerRequestSender
    {
        #region fields

        private const string GuestIdKey = "GuestId";

        public GameEvent OnConnectEvent = new GameEvent();
        public GameEvent<DisconnectCause> OnConnectFailedEvent = new GameEvent<DisconnectCause>();
        public GameEvent OnDisconnectEvent = new GameEvent();
        public GameEvent IsOnserviceReceivedEvent = new GameEvent();
        public GameEvent GuestTokenReceivedEvent = new GameEvent();
        public GameEvent OnConnectToMasterEvent = new GameEvent();
        public GameEvent OnJoinRoomEvent = new GameEvent();
        public GameEvent OnJoinRoomFailedEvent = new GameEvent();
        public GameEvent OnFriendListUpdatedEvent = new GameEvent();
        public GameEvent OnLeftRoomEvent = new GameEvent();
        public GameEvent OnStorageIsUpToDateEvent = new GameEvent();
        public GameEvent OnStorageUpdateSuccessfulEvent = new GameEvent();
        public GameEvent<MsOperationResponse> OnStorageUpdateFailedEvent = new GameEvent<MsOperationResponse>();

        private static Dictionary<short, Type> responseTypes;

        private readonly IWebRequester webRequester = new UnityWebRequester();
        private readonly List<NetworkOperationHandler> progressHandlers = new List<NetworkOperationHandler>();
        // Callbacks of requests sent over Photon; each sub code's replies come back in the order sent.
        private readonly List<NetworkOperationHandler> pendingCallbacks = new List<NetworkOperationHandler>();
        private readonly List<EventHandler> eventHandlers = new List<EventHandler>();

        private RegionConfiguration activeConfiguration;
        private string sessionToken = "";
        // Raised by Connect and Disconnect, so the steps of an abandoned attempt stop.
        private int connectAttempt;

        #endregion

        #region property

        /// <summary>
        /// Never null: AppStartController replaces it once the player is known.
        /// </summary>
        public MsStorage Storage { get; set; } = new MsStorage(Log);

        public ServerSettings ServerSettings { get; set; }

        public string PhotonUserId
        {
            get { return PhotonNetwork.UserId; }
        }

        public bool IsConnectedToRoom
        {
            get { return PhotonNetwork.inRoom; }
        }

        public bool IsConnectedToMasterServer
        {
            get { return PhotonNetwork.connectedAndReady && !PhotonNetwork.inRoom; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Asks the router, with the version in the query. A network failure gives the callback a
        /// response with Success false.
        /// </summary>
        public void GetServerConfigurations(string appVersion, Action<GetServerConfigurationsResponse> callback)
        {
            var request = new MsOperationRequest
            {
                OperationCode = MsOperationCode.RouterOperationCode,
                OperationSubCode = MsProgressOperationSubCode.GetServerConfigurationsHttp,
                Destination = RequestDestination.Router,
                EndPoint = BackEndEndpoints.GetServerConfigurations
            };
            Post(request, "?version=" + Uri.EscapeDataString(appVersion), response => callback(response as GetServerConfigurationsResponse));
        }

        public void SetActiveConfiguration(RegionConfiguration configuration)
        {
            activeConfiguration = configuration;
        }

        /// <summary>
        /// Checks the service and gets an auth token for the guest id over HTTP, then signs in over
        /// Photon. The guest id is asked for once and kept in PlayerPrefs, so the same player signs
        /// in at the next start. Raises IsOnserviceReceivedEvent, GuestTokenReceivedEvent, then
        /// OnConnectEvent; a failed step raises OnConnectFailedEvent instead.
        /// </summary>
        public void Connect()
        {
            int attempt = ++connectAttempt;
            Post(ConnectionRequest(MsProgressOperationSubCode.IsOnServiceHttp, BackEndEndpoints.IsOnService), "", response =>
            {
                if (StepFailed(response, attempt, DisconnectCause.ExceptionOnConnect))
                    return;
                IsOnserviceReceivedEvent.Invoke();

                string guestId = PlayerPrefs.GetString(GuestIdKey);
                if (!string.IsNullOrEmpty(guestId))
                {
                    GetAuthToken(guestId, attempt);
                    return;
                }
                // The new guest id comes back as the reply's Token.
                Post(ConnectionRequest(MsProgressOperationSubCode.GetGuestIdFromMaster, BackEndEndpoints.GetGuestId), "", guest =>
                {
                    if (StepFailed(guest, attempt, DisconnectCause.InvalidAuthentication))
                        return;
                    PlayerPrefs.SetString(GuestIdKey, guest.Token);
                    GetAuthToken(guest.Token, attempt);
                });
            });
        }

        /// <summary>
        /// Stops a connect under way and drops the callbacks still waiting for the game server.
        /// Raises OnDisconnectEvent when a signed-in link is closed.
        /// </summary>
        public void Disconnect()
        {
            connectAttempt++;
            pendingCallbacks.Clear();
            PhotonNetwork.Disconnect();
        }

        public void JoinRandomRoom(GameMode mode, string nickName, string guestId, int level, List<int> planeIds, byte expectedPlayers, string[] invitedUserIds = null)
        {
            PhotonNetwork.JoinRandomRoom((byte)mode, expectedPlayers, nickName, guestId, level, planeIds, invitedUserIds);
        }

        public void JoinRoom(string roomName, string leaderUserId, string nickName, string guestId, int level, List<int> planeIds)
        {
            PhotonNetwork.JoinRoom(roomName, leaderUserId, nickName, guestId, level, planeIds);
        }

        public void LeaveRoom()
        {
            PhotonNetwork.LeaveRoom();
        }

        /// <summary>
        /// Goes by request.Destination: ProgressServer over Photon, the rest over HTTP with the
        /// session token in the query. A success goes to callback; a failure to errorCallback, or to
        /// callback when no errorCallback is given. The Photon link is TCP, so reliable changes
        /// nothing; a request that cannot be sent is answered at once as failed.
        /// </summary>
        public void SendToServer(MsOperationRequest request, bool reliable = true, Action<MsOperationResponse> callback = null, Action<MsOperationResponse> errorCallback = null)
        {
            NetworkOperationHandler own = null;
            if (callback != null || errorCallback != null)
            {
                own = new NetworkOperationHandler
                {
                    OperationCode = request.OperationCode,
                    OperationSubCode = request.OperationSubCode,
                    Handler = callback,
                    ErrorHandler = errorCallback,
                    CallOnce = true
                };
            }

            if (request.Destination != RequestDestination.ProgressServer)
            {
                Post(request, "?token=" + Uri.EscapeDataString(sessionToken), response => HandleResponse(response, own));
                return;
            }

            if (!PhotonNetwork.OpCustom(request.OperationCode, request.OperationSubCode, request.Serialize()))
            {
                HandleResponse(FailedResponse(request, "Not connected to the game server"), own);
                return;
            }

            if (own != null)
                pendingCallbacks.Add(own);
        }

        /// <summary>
        /// Raises the event to the others in the room through the server. The link is TCP, so both
        /// flags change nothing.
        /// </summary>
        public void SendToOthers(MsOperationRequest ev, bool reliable, bool couldBeOptimized)
        {
            PhotonNetwork.RaiseEvent(ev.OperationCode, ev.OperationSubCode, ev.Serialize());
        }

        /// <summary>
        /// Keyed by sub code alone, as every event handler is.
        /// </summary>
        public void RegisterEventHandler(short operationSubCode, Action<byte[]> handler)
        {
            RegisterEventHandler(0, operationSubCode, handler);
        }

        #endregion

        #region IServerRequestSender

        public void SendToBackEnd(MsOperationRequest request, Action<MsOperationResponse> callback)
        {
            SendToServer(request, true, callback);
        }

        public void SendToServer(MsOperationRequest data, bool reliable)
        {
            SendToServer(data, reliable, null, null);
        }

        public void RegisterProgressHandler(short operationSubCode, Action<MsOperationResponse> handler, Action<MsOperationResponse> errorHandler = null, int priority = 100, bool callOnce = false, bool storageHandler = false)
        {
            progressHandlers.Add(new NetworkOperationHandler
            {
                OperationSubCode = operationSubCode,
                Handler = handler,
                ErrorHandler = errorHandler,
                Priority = priority,
                CallOnce = callOnce,
                StorageHandler = storageHandler
            });
        }

        public void UnregisterProgressHandler(Action<MsOperationResponse> handler)
        {
            progressHandlers.RemoveAll(h => h.Handler == handler);
        }

        public void RegisterEventHandler(byte operationCode, short operationSubCode, Action<byte[]> handler)
        {
            eventHandlers.Add(new EventHandler { OperationCode = operationCode, OperationSubCode = operationSubCode, Handler = handler });
        }

        public void UnregisterEventHandler(Action<byte[]> handler)
        {
            eventHandlers.RemoveAll(h => h.Handler == handler);
        }

        public void OnStorageIsUpToDate()
        {
            OnStorageIsUpToDateEvent.Invoke();
        }

        public void OnStorageUpdateSuccess()
        {
            OnStorageUpdateSuccessfulEvent.Invoke();
        }

        /// <summary>
        /// MsStorage passes null when the reply was not a storage response; the listeners read the
        /// sub code and message, so they get a failed storage response instead.
        /// </summary>
        public void OnStorageUpdateFailed(MsOperationResponse response)
        {
            OnStorageUpdateFailedEvent.Invoke(response ?? new MsOperationResponse { OperationSubCode = MsProgressOperationSubCode.GetStorageHttp, Message = "Storage update failed" });
        }

        /// <summary>
        /// Nothing in the game listens for a storage version change.
        /// </summary>
        public void OnStorageVersionChanged()
        {
        }

        /// <summary>
        /// Storage handlers are left out, so a sweep over this list keeps them.
        /// </summary>
        public List<Action<MsOperationResponse>> GetAllRegisteredProgressHandlers()
        {
            return progressHandlers.Where(h => !h.StorageHandler).Select(h => h.Handler).ToList();
        }

        public void UnregisterAllStorageHandlers()
        {
            progressHandlers.RemoveAll(h => h.StorageHandler);
        }

        #endregion

        #region Photon callbacks

        private void PhotonOnDisconnected()
        {
            pendingCallbacks.Clear();
            OnDisconnectEvent.Invoke();
        }

        private void PhotonOnConnectedToMaster()
        {
            OnConnectEvent.Invoke();
            OnConnectToMasterEvent.Invoke();
        }

        /// <summary>
        /// The reply to the oldest request sent with a callback for the same sub code.
        /// </summary>
        private void PhotonOnOperationResponse(byte[] data)
        {
            MsOperationResponse response = ReadResponse(data);
            NetworkOperationHandler own = pendingCallbacks.FirstOrDefault(h => h.OperationSubCode == response.OperationSubCode);
            pendingCallbacks.Remove(own);
            HandleResponse(response, own);
        }

        private void PhotonOnEvent(byte operationCode, short operationSubCode, byte[] data)
        {
            foreach (EventHandler handler in eventHandlers.Where(h => h.OperationSubCode == operationSubCode).ToArray())
                handler.Handler(data);
        }

        #endregion

        #region private methods

        private static void Log(string message, bool isError)
        {
            if (isError)
                MyLogger.LogError(message);
            else
                MyLogger.Log(message);
        }

        private static MsOperationRequest ConnectionRequest(short operationSubCode, string endPoint)
        {
            return new MsOperationRequest
            {
                OperationCode = MsOperationCode.ProgressOperationCode,
                OperationSubCode = operationSubCode,
                Destination = RequestDestination.BackEnd,
                EndPoint = endPoint
            };
        }

        /// <summary>
        /// True when the attempt was abandoned or the step failed; a failure raises
        /// OnConnectFailedEvent.
        /// </summary>
        private bool StepFailed(MsOperationResponse response, int attempt, DisconnectCause cause)
        {
            if (attempt != connectAttempt)
                return true;
            if (response.Success)
                return false;

            MyLogger.LogError("Connection step " + response.OperationSubCode + " failed: " + response.Message);
            OnConnectFailedEvent.Invoke(cause);
            return true;
        }

        /// <summary>
        /// The session token comes back as the reply's Token; the sign-in sends the guest id with it.
        /// </summary>
        private void GetAuthToken(string guestId, int attempt)
        {
            Post(ConnectionRequest(MsProgressOperationSubCode.GetAuthToken, BackEndEndpoints.GetAuthToken), "?guestId=" + Uri.EscapeDataString(guestId), response =>
            {
                if (StepFailed(response, attempt, DisconnectCause.InvalidAuthentication))
                    return;
                sessionToken = response.Token;
                GuestTokenReceivedEvent.Invoke();
                PhotonNetwork.ConnectToMaster(activeConfiguration.ServerAddress, guestId, sessionToken);
            });
        }

        /// <summary>
        /// Posts request.Serialize() to the router (Router requests) or the active configuration's
        /// backend, at address + "/" + request.EndPoint + query. A network or HTTP error gives a
        /// failed response.
        /// </summary>
        private void Post(MsOperationRequest request, string query, Action<MsOperationResponse> onReply)
        {
            string address = request.Destination == RequestDestination.Router ? GameContext.Instance.ROUTER_IP_ADDRESS : activeConfiguration.BackEndAddress;
            StartCoroutine(webRequester.Post(address + "/" + request.EndPoint + query, request.Serialize(),
                bytes => onReply(ReadResponse(bytes)),
                error => onReply(FailedResponse(request, error.Message))));
        }

        /// <summary>
        /// Updates the player first when the response carries one for that. Then the progress
        /// handlers of the sub code run, higher priority first and in registration order within a
        /// priority, and last the request's own callback. A failure goes to the error handler, or to
        /// the handler when there is none. A delegate runs once per response even when registered
        /// twice: MsStorage passes its version handler as the request's callback too, and on a
        /// failure only its error handler must run. CallOnce handlers are dropped before they run.
        /// </summary>
        private void HandleResponse(MsOperationResponse response, NetworkOperationHandler own)
        {
            // The repair countdowns take the planes' remaining seconds as of this moment.
            if (response.Player != null)
                GameContext.Instance.LastPlayerUpdateTime = GameContext.Instance.LastPlanesUpdateTime = DateTime.Now;
            if (response.UpdatePlayerAfterResponse && response.Player != null && GameContext.Instance.Player != null)
                Storage.SetPlayer(response.Player, response.SerializationRules);

            List<NetworkOperationHandler> handlers = progressHandlers.Where(h => h.OperationSubCode == response.OperationSubCode).OrderByDescending(h => h.Priority).ToList();
            progressHandlers.RemoveAll(h => h.CallOnce && handlers.Contains(h));
            if (own != null)
                handlers.Add(own);

            var called = new List<Action<MsOperationResponse>>();
            foreach (NetworkOperationHandler handler in handlers)
            {
                if (handler.Handler != null && called.Contains(handler.Handler))
                    continue;
                called.Add(handler.Handler);

                Action<MsOperationResponse> action = response.Success ? handler.Handler : handler.ErrorHandler ?? handler.Handler;
                if (action != null)
                    action(response);
            }
        }

        /// <summary>
        /// Reads the sub code from the common header, then the whole reply with the static
        /// Deserialize of the class it names.
        /// </summary>
        private static MsOperationResponse ReadResponse(byte[] data)
        {
            short operationSubCode;
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                reader.ReadInt16();
                reader.ReadBoolean();
                reader.ReadString();
                reader.ReadByte();
                operationSubCode = reader.ReadInt16();
            }

            MethodInfo deserialize = GetResponseType(operationSubCode).GetMethod("Deserialize", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(byte[]) }, null)
                ?? typeof(MsOperationResponse).GetMethod("Deserialize");
            return (MsOperationResponse)deserialize.Invoke(null, new object[] { data });
        }

        private static MsOperationResponse FailedResponse(MsOperationRequest request, string message)
        {
            var response = (MsOperationResponse)Activator.CreateInstance(GetResponseType(request.OperationSubCode), true);
            response.OperationCode = request.OperationCode;
            response.OperationSubCode = request.OperationSubCode;
            response.Message = message;
            return response;
        }

        /// <summary>
        /// The MS.Data response class named after the sub code's constant plus "Response", or after
        /// the constant without its "Http" or "Request" ending (GetStorageHttp: GetStorageHttpResponse,
        /// GetServerConfigurationsHttp: GetServerConfigurationsResponse, GetFriendsRequest:
        /// GetFriendsResponse); the base class when there is none. Where the sets share a value the
        /// progress constant wins, then the game one.
        /// </summary>
        private static Type GetResponseType(short operationSubCode)
        {
            if (responseTypes == null)
            {
                Dictionary<string, Type> byName = typeof(MsOperationResponse).Assembly.GetTypes()
                    .Where(t => typeof(MsOperationResponse).IsAssignableFrom(t))
                    .GroupBy(t => t.Name)
                    .ToDictionary(g => g.Key, g => g.First());
                responseTypes = new Dictionary<short, Type>();
                foreach (Type holder in new[] { typeof(MsProgressOperationSubCode), typeof(WwGameOperationSubCode), typeof(WwRuntimeOperationSubCode) })
                {
                    foreach (FieldInfo field in holder.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        short code = (short)field.GetValue(null);
                        Type type;
                        if (!responseTypes.ContainsKey(code)
                            && (byName.TryGetValue(field.Name + "Response", out type) || byName.TryGetValue(Regex.Replace(field.Name, "(Http|Request)$", "") + "Response", out type)))
                            responseTypes[code] = type;
                    }
                }
            }

            Type found;
            return responseTypes.TryGetValue(operationSubCode, out found) ? found : typeof(MsOperationResponse);
        }

        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            // Every scene's mediator finds this same object by name.
            DontDestroyOnLoad(gameObject);
            webRequester.Initialize();

            PhotonNetwork.OnConnectedToMaster += PhotonOnConnectedToMaster;
            PhotonNetwork.OnFailedToConnect += OnConnectFailedEvent.Invoke;
            PhotonNetwork.OnDisconnected += PhotonOnDisconnected;
            PhotonNetwork.OnJoinedRoom += OnJoinRoomEvent.Invoke;
            PhotonNetwork.OnJoinRoomFailed += OnJoinRoomFailedEvent.Invoke;
            PhotonNetwork.OnLeftRoom += OnLeftRoomEvent.Invoke;
            PhotonNetwork.OnUpdatedFriendList += OnFriendListUpdatedEvent.Invoke;
            PhotonNetwork.OnOperationResponse += PhotonOnOperationResponse;
            PhotonNetwork.OnEventCall += PhotonOnEvent;
        }

        /// <summary>
        /// Runs the Photon callbacks on the main thread, as in Unity.
        /// </summary>
        private void Update()
        {
            PhotonNetwork.Service();
        }

        /// <summary>
        /// The link belongs to this object, so it closes with it.
        /// </summary>
        private void OnDestroy()
        {
            PhotonNetwork.OnConnectedToMaster -= PhotonOnConnectedToMaster;
            PhotonNetwork.OnFailedToConnect -= OnConnectFailedEvent.Invoke;
            PhotonNetwork.OnDisconnected -= PhotonOnDisconnected;
            PhotonNetwork.OnJoinedRoom -= OnJoinRoomEvent.Invoke;
            PhotonNetwork.OnJoinRoomFailed -= OnJoinRoomFailedEvent.Invoke;
            PhotonNetwork.OnLeftRoom -= OnLeftRoomEvent.Invoke;
            PhotonNetwork.OnUpdatedFriendList -= OnFriendListUpdatedEvent.Invoke;
            PhotonNetwork.OnOperationResponse -= PhotonOnOperationResponse;
            PhotonNetwork.OnEventCall -= PhotonOnEvent;
            PhotonNetwork.Disconnect();
        }

        #endregion
    }
}
