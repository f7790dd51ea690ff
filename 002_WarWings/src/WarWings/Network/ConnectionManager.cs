/*
 * Runs a staged startup connection: it requests region configurations, picks one, connects through
 * the network manager, and records progress in boolean flags. GetCurrentStep reads those flags as
 * a step from 0 to 7, and GetCurrentStepString turns it into a loading label. Init must run first,
 * because it stores the manager, subscribes to its events and starts a monitor. While the step is
 * below 7 and no attempt is running, the monitor closes connections and calls Connect again each
 * second. Disconnects and failed connects clear every flag and raise OnReconnect, so the monitor
 * retries.
 */
using System;
using System.Collections;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Router;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using UnityEngine;
using UnityEngine.SceneManagement;
using WarWings.Context;
using WarWings.Helpers;


namespace WarWings.Network
{
    public class ConnectionManager : MonoBehaviour
    {
        #region fields

        /// <summary>
        /// Assigned in Init; configuration, connecting, storage reset and event subscriptions all
        /// go through it.
        /// </summary>
        public NetworkManager net;

        [HideInInspector]
        public bool ShowReconnectingScreen;

        /// <summary>
        /// Init replaces OnConnected and OnReconnect with new instances, so listeners added before
        /// Init are lost; OnGameNeedToBeUpdated is not replaced.
        /// </summary>
        public GameEvent OnConnected = new GameEvent();
        public GameEvent OnReconnect = new GameEvent();
        public GameEvent OnGameNeedToBeUpdated = new GameEvent();

        /// <summary>
        /// Seconds added to a fixed 30 for the monitor's wait on an attempt; for example, 10 gives
        /// 40 seconds.
        /// </summary>
        public int ReconnectInterval;
        /// <summary>
        /// Guards Connect against overlapping attempts; it is cleared on connect, on disconnect or
        /// failure, or when the monitor's wait runs out without a Photon connection.
        /// </summary>
        public bool IsConnecting;
        public bool IsReconnecting;

        /// <summary>
        /// Progress flags in stage order; this class sets only the first four to true and otherwise
        /// only clears them.
        /// </summary>
        public bool ConfigurationReceived;
        public bool IsOnServiceReceived;
        public bool GuestTokenReceived;
        public bool ConnectedToPhoton;
        public bool PlayerReceived;
        public bool StorageUpdated;
        public bool PurchasesInitialized;

        #endregion

        #region property

        /// <summary>
        /// Stored in PlayerPrefs as Base64 of the serialized bytes and decoded again on every read.
        /// The getter returns null for a missing key, an empty string, or any decode error, which
        /// it logs. The setter writes an empty string for null, which reads back as null.
        /// </summary>
        public static RegionConfiguration ServerConfig
        {
            get
            {
                if (!PlayerPrefs.HasKey("ServerConfiguration"))
                    return null;

                string serverConfigString = PlayerPrefs.GetString("ServerConfiguration");

                if (string.IsNullOrEmpty(serverConfigString))
                    return null;

                try
                {
                    return RegionConfiguration.Deserialize(Convert.FromBase64String(serverConfigString));
                }
                catch (Exception ex)
                {
                    MyLogger.LogError("Server configuration desserialization error! " + ex.Message);
                    return null;
                }

            }

            set
            {
                try
                {
                    var serverConfigString = "";

                    if (value != null)
                        serverConfigString = Convert.ToBase64String(value.Serialize());

                    PlayerPrefs.SetString("ServerConfiguration", serverConfigString);
                }
                catch (Exception ex)
                {
                    MyLogger.LogError("Server configuration serialization error! " + ex.Message);
                }
            }
        }
        #endregion

        #region getters

        /// <summary>
        /// Any step outside 0 to 7 falls back to the first label.
        /// </summary>
        public string GetCurrentStepString()
        {
            switch (GetCurrentStep())
            {
                case 0:
                    return "INITIALIZING...";
                case 1:
                    return "CHECKING SERVICE STATUS...";
                case 2:
                    return "AUTHORIZING...";
                case 3:
                    return "CONNECTING TO SERVER...";
                case 4:
                    return "RECEIVING PROFILE...";
                case 5:
                    return "RECEIVING STORAGE...";
                case 6:
                    return "INITIALIZING IAP...";
                case 7:
                    return "LOADING GAME...";
                default:
                    return "INITIALIZING...";
            }
        }

        /// <summary>
        /// The latest stage wins whatever the earlier flags hold: with PlayerReceived true and
        /// ConnectedToPhoton false the result is still 5.
        /// </summary>
        public byte GetCurrentStep()
        {
            if (PurchasesInitialized)
                return 7;
            if (StorageUpdated)
                return 6;
            if (PlayerReceived)
                return 5;
            if (ConnectedToPhoton)
                return 4;
            if (GuestTokenReceived)
                return 3;
            if (IsOnServiceReceived)
                return 2;
            if (ConfigurationReceived)
                return 1;

            return 0;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Storage is reset before disconnecting; the monitor calls this before each new attempt
        /// and when an attempt times out.
        /// </summary>
        public void CloseAllConnections()
        {
            net.Storage.ResetStorage();
            net.Disconnect();
        }

        #endregion

        #region  GameEvents callbacks

        /// <summary>
        /// Treated as a Photon failure with InvalidAuthentication, so it logs, may send analytics
        /// and clears all progress.
        /// </summary>
        private void OnAuthFail(string error)
        {
            FailedToConnectToPhoton(DisconnectCause.InvalidAuthentication);
        }

        private void IsOnserviceReceivedCallback()
        {
            IsOnServiceReceived = true;
        }

        private void GuestTokenReceivedCallback()
        {
            GuestTokenReceived = true;
        }

        /// <summary>
        /// Both connecting flags are cleared before OnConnected fires, so listeners see the settled
        /// state.
        /// </summary>
        private void PhotonOnConnected()
        {
            MyLogger.Log("Photon Connectected, invoking callbacks");
            IsConnecting = false;
            IsReconnecting = false;
            ConnectedToPhoton = true;

            OnConnected.Invoke();
        }

        /// <summary>
        /// The loop has no exit. For example, with ReconnectInterval 10, a tick at step 0 with no
        /// attempt running closes connections and starts Connect, then waits 40 seconds. If the
        /// attempt is still open without Photon, it closes again and clears IsConnecting so a later
        /// tick can retry.
        /// </summary>
        private IEnumerator ConnectionMonitor()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                // After step 7 is reached the monitor only re-checks the step each second.
                if (GetCurrentStep() < 7)
                {
                    if (!IsConnecting)
                    {
                        CloseAllConnections();
                        StartCoroutine(Connect());

                        yield return new WaitForSeconds(ReconnectInterval + 30);
                        if (IsConnecting)
                        {
                            if (!ConnectedToPhoton)
                            {
                                CloseAllConnections();
                                IsConnecting = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the same flags as a disconnect but keeps IsReconnecting false and raises no
        /// event.
        /// </summary>
        public void ResetSteps()
        {
            ConnectedToPhoton = false;
            ConfigurationReceived = false;
            IsConnecting = false;
            IsOnServiceReceived = false;
            GuestTokenReceived = false;
            PlayerReceived = false;
            StorageUpdated = false;
            PurchasesInitialized = false;
            IsReconnecting = false;
        }

        private void OnDisconnectLogic()
        {
            ConnectedToPhoton = false;
            ConfigurationReceived = false;
            IsConnecting = false;
            IsOnServiceReceived = false;
            GuestTokenReceived = false;
            PlayerReceived = false;
            StorageUpdated = false;
            PurchasesInitialized = false;
            // With IsConnecting false and the step back at 0, the monitor's next tick starts a
            // fresh attempt.
            IsReconnecting = true;
            OnReconnect.Invoke();
        }

        void PhotonOnDisconnected()
        {
            OnDisconnectLogic();
        }

        void FailedToConnectToPhoton(DisconnectCause cause)
        {
            MyLogger.LogError("Photon Disconnectected cause: " + cause);
            // Analytics are sent only when a game context and its player exist.
            if (GameContext.Instance != null && GameContext.Instance.Player != null)
            {
                GameContext.Instance.SendAnalyticsEvent(Stat.GetLaunchConnectionLostEvent(GameContext.Instance.Player, SceneManager.GetActiveScene().name));
            }
            OnDisconnectLogic();
        }
        #endregion

        #region private methods

        void GetConfigurationsComplete(GetServerConfigurationsResponse response)
        {
            // A failed response or a null list is handled as an authentication failure. An empty
            // list raises OnGameNeedToBeUpdated and does not connect, and IsConnecting stays set
            // until the monitor's wait runs out.
            if (!response.Success)
            {
                MyLogger.LogError("GetConfigurations failed: " + response.Message);
                OnAuthFail(response.Message);
                return;
            }
            if (response.Configurations == null)
            {
                MyLogger.LogError("GetConfigurations failed: configurations list is null");
                OnAuthFail(response.Message);
                return;
            }
            if (response.Configurations.Count == 0)
            {
                OnGameNeedToBeUpdated.Invoke();
                return;
            }
            // The stored configuration is used when its Version matches the running app version;
            // otherwise the first configuration from the server is used.
            if (ServerConfig != null && Application.version == ServerConfig.Version)
            {
                ConfigurationReceived = true;
                SetActiveConfigurationAndConnect(ServerConfig);
            }
            else
            {
                var serverConfig = response.Configurations.FirstOrDefault();
                ConfigurationReceived = true;

                SetActiveConfigurationAndConnect(serverConfig);
            }
        }

        void SetActiveConfigurationAndConnect(RegionConfiguration serverConfig)
        {
            // The configuration is applied before Connect so the connection uses it.
            net.SetActiveConfiguration(serverConfig);
            net.Connect();
        }



        #endregion

        #region MonoBehaviour methods
        public void Init(NetworkManager _net)
        {
            net = _net;

            OnConnected = new GameEvent();
            OnReconnect = new GameEvent();
            net.OnConnectEvent.Subscribe(PhotonOnConnected);
            net.OnConnectFailedEvent.Subscribe(FailedToConnectToPhoton);
            net.OnDisconnectEvent.Subscribe(PhotonOnDisconnected);
            net.IsOnserviceReceivedEvent.Subscribe(IsOnserviceReceivedCallback);
            net.GuestTokenReceivedEvent.Subscribe(GuestTokenReceivedCallback);

            // The first attempt begins about one second later, on the monitor's first tick.
            StartCoroutine(ConnectionMonitor());
        }

        /// <summary>
        /// Delay is in seconds; zero skips the wait.
        /// </summary>
        public IEnumerator Connect(int delay = 0)
        {
            if (IsConnecting)
                yield break;

            IsConnecting = true;

            if (delay != 0)
                yield return new WaitForSeconds(delay);

            // Once a configuration has been received, no new request is sent and IsConnecting
            // remains set.
            if (GetCurrentStep() >= 1)
                yield break;

            net.GetServerConfigurations(Application.version, GetConfigurationsComplete);
        }

        public void Start()
        {
            // Keeps this object alive across scene loads so the flags and the monitor survive.
            DontDestroyOnLoad(gameObject);
        }

        public void OnDestroy()
        {
            // Removes the same handlers Init added.
            net.OnConnectEvent.Unsubscribe(PhotonOnConnected);
            net.OnConnectFailedEvent.Unsubscribe(FailedToConnectToPhoton);
            net.OnDisconnectEvent.Unsubscribe(PhotonOnDisconnected);
            net.IsOnserviceReceivedEvent.Unsubscribe(IsOnserviceReceivedCallback);
            net.GuestTokenReceivedEvent.Unsubscribe(GuestTokenReceivedCallback);
        }
        #endregion
    }
}
