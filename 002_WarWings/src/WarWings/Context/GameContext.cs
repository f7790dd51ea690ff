/*
 * Process-wide game state and service hub, created lazily by Instance. Construction loads locale,
 * sound, fx, game mode and map name from PlayerPrefs and applies each through ChangeProperty,
 * which saves the value back and raises both settings events. It also holds the player, fireteam
 * and per-match MatchContext, wraps the purchaser, and starts the ad, attribution, analytics and
 * Facebook SDKs. It brokers one rewarded-video request at a time and fans each analytics Stat out
 * to every destination its flags select. ResetGame drops the session state and returns to the
 * start scene.
 */
using System;
using System.Collections.Generic;
using WarWings.Purchasing;
using MS.Data;
using UnityEngine;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Farm;
using MS.Data.Extensions;
using UnityEngine.SceneManagement;
using WarWings.Helpers;
using WarWings.Levels;
using WarWings.Mediators;
using WarWings.Network;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity.Stats;
using UnityEngine.Purchasing;
using com.adjust.sdk;
using CustomEventParams = DevToDev.CustomEventParams;

namespace WarWings.Context
{
    public class GameContext
    {
        #region Properties

        /// <summary>
        /// ResetGame sets this to null; IsAdAvailable and the ad handlers read it.
        /// </summary>
        public Player Player { get; set; }
        public List<GameModeIncome> GameModeIncomes { get; set; }
        public DateTime LastPlayerUpdateTime { get; set; }
        public DateTime LastPlanesUpdateTime { get; set; }
        public DateTime LastBoxesUpdateTime { get; set; }
        public List<MS.Data.Entity.DailyGoals.GoalForPlayer> DailyGoals { get; set; }

        /// <summary>
        /// A non-empty list means fireteam play; see IsFireteamPlay.
        /// </summary>
        public List<FireteamMember> Fireteam { get; set; }
        public string FIreteamId { get; set; }
        /// <summary>
        /// When set, this overrides the locally chosen mode in GameMode; null means no leader
        /// choice.
        /// </summary>
        public GameMode? FIreteamLaderChosenGameMode { get; set; }
        /// <summary>
        /// An empty string means no leader choice, so MapName falls back to the local map.
        /// </summary>
        public string FIreteamLaderChosenMapName { get; set; } = "";

        #endregion

        #region Settings

        public Locales Locale { get; set; }
        public bool SoundOn { get; set; }
        public bool FXOn { get; set; }
        public LastMatchInfo MatchInfo { get; set; }

        /// <summary>
        /// Created on demand by InitPlayerPlaneCollection, SetGameParameters and SetMyParameters,
        /// and set to null by ResetGame.
        /// </summary>
        public MatchContext MatchContext;

        public ConnectionManager ConnectionManager { get; set; }

        public List<int> FriedsIds { get; set; }

        /// <summary>
        /// Reads return the fireteam leader's mode when one is set; writes change only the local
        /// choice.
        /// </summary>
        public GameMode GameMode
        {
            get { return FIreteamLaderChosenGameMode ?? _gameMode; }
            set { _gameMode = value; }
        }

        public string MapName
        {
            get { return FIreteamLaderChosenMapName != "" ? FIreteamLaderChosenMapName : _mapName; }
            set { _mapName = value; }
        }
        #endregion
        #region Variables
        public String ROUTER_IP_ADDRESS = "http://router.example:6001";

        /// <summary>
        /// Holds the value passed to SetPlaneIdToStartTraining until GetPlaneIdToStartTraining
        /// reads it; zero until set.
        /// </summary>
        private int _modelIdToStartTraining;
        /// <summary>
        /// Both events fire on every ChangeProperty call, even for names it does not recognise.
        /// </summary>
        public GameEvent SettingsChanged = new GameEvent();
        public readonly GameEvent<string> SettingsPropertyChanged = new GameEvent<string>();

        public Purchaser Purchaser = new Purchaser();

        private GameMode _gameMode = GameMode.TeamPlay;
        private string _mapName = "desert";
        #endregion

        /// <summary>
        /// Private, so Instance is the only place a context is created.
        /// </summary>
        private GameContext()
        {
            Fireteam = new List<FireteamMember>();
            Locale = Locales.English;
            FriedsIds = new List<int>();

            // Enum.Parse throws if the stored string names no Locales member.
            var localePref = PlayerPrefs.GetString("locale");
            if (!string.IsNullOrEmpty(localePref))
                ChangeProperty("locale", (Locales)Enum.Parse(typeof(Locales), localePref));
            else
            {
                // With no saved locale, this picks the Locales member whose name equals the system
                // language's name, else English.
                Locales systemLocale = Locales.English;
                foreach (var locale in EnumExtensions.GetValues<Locales>())
                    if (string.Equals(Application.systemLanguage.ToString(), locale.ToString()))
                        systemLocale = locale;
                ChangeProperty("locale", systemLocale);
            }

            // sound and fx vars are inverted by design.
            var value = PlayerPrefs.GetInt("sound");

            // PlayerPrefs.GetInt returns 0 for a missing key, so a first launch starts with sound
            // on; a stored 1 means off.
            if (value != 0) ChangeProperty("sound", false);
            else ChangeProperty("sound", true);

            value = PlayerPrefs.GetInt("fx");
            if (value != 0) ChangeProperty("fx", false);
            else ChangeProperty("fx", true);

            // A stored name outside GameMode makes Enum.Parse throw.
            var gameModePref = PlayerPrefs.GetString("gameMode");
            if (!string.IsNullOrEmpty(gameModePref))
                ChangeProperty("gameMode", (GameMode)Enum.Parse(typeof(GameMode), gameModePref));
            else
                ChangeProperty("gameMode", GameMode.TeamPlay);


            var mapName = PlayerPrefs.GetString("mapName");
            if (!string.IsNullOrEmpty(mapName))
                ChangeProperty("mapName", PlayerPrefs.GetString("mapName"));
            else
                ChangeProperty("mapName", "desert");

        }

        public void SetPlaneIdToStartTraining(int modelId)
        {
            _modelIdToStartTraining = modelId;
        }

        public int GetPlaneIdToStartTraining()
        {
            return _modelIdToStartTraining;
        }

        /// <summary>
        /// Only sound and fx are on/off settings; any other name reports false.
        /// </summary>
        public bool IsPropertyOn(string name)
        {
            switch (name)
            {
                case "sound":
                    return SoundOn;
                case "fx":
                    return FXOn;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Persists each known setting, then raises SettingsChanged and SettingsPropertyChanged
        /// with the name. Unknown names change nothing but still raise both events; a value of the
        /// wrong type for locale or gameMode throws at the cast.
        /// </summary>
        public void ChangeProperty(string name, object value)
        {
            switch (name)
            {
                case "sound":
                    // Stores 0 for on and 1 for off, matching how the constructor reads it.
                    SoundOn = Convert.ToBoolean(value);
                    if (SoundOn)
                        PlayerPrefs.SetInt(name, 0);
                    else PlayerPrefs.SetInt(name, 1);
                    break;
                case "fx":
                    FXOn = Convert.ToBoolean(value);
                    if (FXOn)
                        PlayerPrefs.SetInt(name, 0);
                    else PlayerPrefs.SetInt(name, 1);
                    break;
                case "locale":
                    Locale = (Locales)value;
                    PlayerPrefs.SetString(name, Locale.ToString());
                    break;
                case "gameMode":
                    GameMode = (GameMode)value;
                    // The value is saved through the getter, so while a leader's mode is set, that
                    // mode is what gets written.
                    PlayerPrefs.SetString(name, GameMode.ToString());
                    break;
                case "mapName":
                    MapName = Convert.ToString(value);
                    PlayerPrefs.SetString(name, MapName);
                    break;
                default:
                    break;
            }

            SettingsChanged.Invoke();
            SettingsPropertyChanged.Invoke(name);
        }

        #region Purchasing

        /// <summary>
        /// The callback is passed straight through; when it runs is up to
        /// Purchaser.InitializePurchasing.
        /// </summary>
        public void InitializePurchaser(List<MS.Data.Entity.ShopItem> shopItems, Action callback)
        {
            Purchaser.InitializePurchasing(shopItems, callback);
        }

        #endregion

        #region Services

        /// <summary>
        /// Starts ads, then Adjust, DevToDev and Facebook, in that order.
        /// </summary>
        public void InitializeServices()
        {
            InitializeAds();
            InitializeAdjust();
            InitializeDevToDev();
            InitializeFaceBook();
        }

        private void InitializeFaceBook()
        {
            // ActivateApp needs an initialised SDK, so when it is not ready the call is deferred
            // to the Init callback.
            if (Facebook.Unity.FB.IsInitialized)
                Facebook.Unity.FB.ActivateApp();
            else
                Facebook.Unity.FB.Init(() =>
                {
                    Facebook.Unity.FB.ActivateApp();
                });
        }

        private void InitializeDevToDev()
        {
            DevToDev.Analytics.Initialize("DEVTODEV_APP_ID", "DEVTODEV_SECRET_KEY");
        }

        private void InitializeAdjust()
        {
            string token = "ADJUST_APP_TOKEN";
            // Debug builds report to the sandbox environment; other builds switch to production.
            AdjustEnvironment environment = AdjustEnvironment.Sandbox;

            if (!Debug.isDebugBuild)
            {
                environment = AdjustEnvironment.Production;
            }

            AdjustConfig adjustConfig = new AdjustConfig(
                token,
                environment, // AdjustEnvironmentSandbox to test in the sandbox    
                true
                );

            adjustConfig.setLogLevel(AdjustLogLevel.Info);
            Adjust.start(adjustConfig);
        }

        private bool adHandlersAttached;

        public void InitializeAds()
        {
            // Handlers are attached once, before the first init, so no early events are lost and
            // each ad event is handled once however often the services start.
            if (!adHandlersAttached)
            {
                adHandlersAttached = true;
                IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
                IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
                IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
                IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
                IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
                IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
                IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
            }

            // Runs on every call, unlike the handler attachment above.
            IronSource.Agent.init("IRONSOURCE_APP_KEY");
            IronSource.Agent.validateIntegration();
        }

        private void RewardedVideoAdOpenedEvent()
        {
            MyLogger.Log("AD opened");
        }

        private void RewardedVideoAdClosedEvent()
        {
            MyLogger.Log("AD closed");
        }

        private void RewardedVideoAvailabilityChangedEvent(bool available)
        {
            MyLogger.Log("AD availablility changed to: " + available);

            // Only a change to unavailable is reported to analytics.
            if (!available)
            {
                SendAnalyticsEvent(Stat.GetEconomyAdNotAvailableEvent(Player));
            }
        }

        private void RewardedVideoAdStartedEvent()
        {
            MyLogger.Log("AD started");
            // showAdReason is the reason from the latest ShowRewardedVideo call.
            SendAnalyticsEvent(Stat.GetEconomyAdStartedEvent(Player, showAdReason));
        }

        private void RewardedVideoAdEndedEvent()
        {
            MyLogger.Log("Video ended, giving reward");
        }

        private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            MyLogger.Log("AD rewarded");
            SendAnalyticsEvent(Stat.GetEconomyAdWatchedEvent(GameContext.Instance.Player, showAdReason));
            // Completes the pending request with success; a show failure completes it with false
            // instead.
            showAdCallback(true);
        }

        void RewardedVideoAdShowFailedEvent(IronSourceError error)
        {
            MyLogger.Log("AD failed: " + error.getDescription());
            showAdCallback(false);
        }

        /// <summary>
        /// Returns false whenever IronSource has no rewarded video ready. Capped types compare the
        /// player's recorded watches with a per-day maximum read from the mediator's storage, e.g.
        /// 2 repair watches against a maximum of 3 gives true, and 3 gives false. Needs Player set
        /// and a mediator with a NetworkManager.
        /// </summary>
        public bool IsAdAvailable(AdWatchType type, MediatorBase mediator)
        {
            if (!IronSource.Agent.isRewardedVideoAvailable())
                return false;

            switch (type)
            {
                case AdWatchType.Makeup:
                    return true;
                case AdWatchType.Unknown:
                    return false;
                case AdWatchType.RepairWatch:
                {
                    return Player.Ad.RepairWatches <
                           mediator.NetworkManager.Storage.GetParameterValue<Int32>("MaxRepairAdWatchesPerDay");
                }
                case AdWatchType.RefreshDailyGoalWatch:
                    return Player.Ad.RefreshDailyGoalWatches <
                           mediator.NetworkManager.Storage.GetParameterValue<Int32>("MaxDailyGoalsAdWatchesPerDay");
                case AdWatchType.IncreasePrizeWatch:
                    return Player.Ad.IncreasePrizeWatches <
                           mediator.NetworkManager.Storage.GetParameterValue<Int32>("MaxPrizeAdWatchesPerDay");
                case AdWatchType.BoxReroll:
                    // Box rerolls look up both the watch count and the limit parameter name by
                    // type.
                    return Player.Ad.GetWatches(type) <
                           mediator.NetworkManager.Storage.GetParameterValue<Int32>(PlayerAd.GetMaxWatchParameterName(type));
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only one request can be pending at a time: a second ShowRewardedVideo before the first
        /// finishes replaces both the callback and the reason.
        /// </summary>
        private Action<bool> showAdCallback;
        private string showAdReason;

        /// <summary>
        /// Requests the "default" placement; the outcome arrives later through the rewarded or
        /// show-failed handler.
        /// </summary>
        public void ShowRewardedVideo(Action<bool> callback, string reason)
        {
            showAdReason = reason;
            showAdCallback = callback;
            IronSource.Agent.showRewardedVideo("default");
        }

        #endregion

        public bool IsFireteamPlay()
        {
            // True only for a non-null, non-empty fireteam.
            return Fireteam != null && Fireteam.Count() > 0;
        }

        private static GameContext instance;

        public static GameContext Instance
        {
            get
            {
                // First access builds the context, which reads PlayerPrefs, so it has to happen
                // where Unity APIs can be called.
                if (instance == null)
                {
                    instance = new GameContext();
                }

                return instance;
            }
        }

        /// <summary>
        /// Does nothing if the context was never created. Settings such as locale, sound and the
        /// local game mode survive; session state is dropped, and the start scene is loaded unless
        /// it is already active.
        /// </summary>
        public static void ResetGame()
        {
            if(instance == null)
                return;
            
            instance.MatchContext = null;
            instance.Fireteam = new List<FireteamMember>();
            // The squad leader's choice goes with the squad.
            instance.FIreteamLaderChosenGameMode = null;
            instance.FIreteamLaderChosenMapName = "";
            instance.Player = null;
            if (SceneManager.GetActiveScene().name != SceneController.AppStartScene)
                SceneManager.LoadScene(SceneController.AppStartScene);
        }

          /// <summary>
          /// Any of these three setters may run first; each one creates the MatchContext if none
          /// exists.
          /// </summary>
          public void InitPlayerPlaneCollection(List<PlayerPlane> planes)
        {
            if (MatchContext == null)
                MatchContext = new MatchContext();
            this.MatchContext.PlanesSelectedForFight = planes;
        }

        public void SetGameParameters(GameParameters gameParameters)
        {
            if (MatchContext == null)
                MatchContext = new MatchContext();
            this.MatchContext.GameParameters = gameParameters;
        }

        public void SetMyParameters(byte uniqueIndex, SpawnPoint spawnPoint, Team team)
        {
            if (MatchContext == null)
                MatchContext = new MatchContext();
            this.MatchContext.MySpawnPoint = spawnPoint;
            this.MatchContext.MyUniqueIndex = uniqueIndex;
            this.MatchContext.MyTeam = team;
        }


        /// <summary>
        /// Each destination flag is tested on its own, so a Stat whose Destination combines Adjust
        /// and DevToDev goes to both. Every SDK call sits in its own try block, so a failure is
        /// logged and the remaining destinations still receive the event.
        /// </summary>
        public void SendAnalyticsEvent(Stat stat)
        {
            MyLogger.Log("Analytics: " + stat.Name);

            try
            {
                // Unity Analytics receives the name and the parameter collection as is.
                if ((stat.Destination & StatDestination.UnityAnalitycs) == StatDestination.UnityAnalitycs)
                    UnityEngine.Analytics.AnalyticsEvent.Custom(stat.Name, stat.Parameters);
            }
            catch (Exception e)
            {
                MyLogger.LogError($"Unity Analitics send error: event {stat.Name}. Error: {e}");
            }

            try
            {
                if ((stat.Destination & StatDestination.Adjust) == StatDestination.Adjust)
                {
                    var ev = new AdjustEvent(stat.AdjustToken);
                    // Purchases also carry revenue and a transaction id, read from the price,
                    // currency and transaction_id parameters.
                    if (stat.Name == "BankPurchaseCompleted")
                    {
                        var price = Convert.ToSingle(stat.Parameters["price"]);
                        var currency = stat.Parameters["currency"].ToString();
                        var transactionId = stat.Parameters["transaction_id"].ToString();
                        ev.setRevenue(price, currency);
                        ev.setTransactionId(transactionId);
                    }

                    Adjust.trackEvent(ev);
                }
            }
            catch (Exception e)
            {
                MyLogger.LogError($"AdJust send error: event {stat.Name}. Error: {e}");
            }

            try
            {
                if ((stat.Destination & StatDestination.DevToDev) == StatDestination.DevToDev)
                {
                    var ev = new CustomEventParams();

                    // Values are converted according to each parameter's declared type; ushort and
                    // byte widen to int, and a parameter whose type matches none of these cases is
                    // left out.
                    foreach (KeyValuePair<string, object> kvp in stat.Parameters)
                        switch (stat.GetParameterType(kvp.Key))
                        {
                            case EventParameterType.String:
                                ev.AddParam(kvp.Key, kvp.Value.ToString());
                                break;
                            case EventParameterType.Int:
                                ev.AddParam(kvp.Key, Convert.ToInt32(kvp.Value));
                                break;
                            case EventParameterType.Ushort:
                                ev.AddParam(kvp.Key, Convert.ToInt32(kvp.Value));
                                break;
                            case EventParameterType.Float:
                                ev.AddParam(kvp.Key, Convert.ToSingle(kvp.Value));
                                break;
                            case EventParameterType.Byte:
                                ev.AddParam(kvp.Key, Convert.ToInt32(kvp.Value));
                                break;
                        }

                    // The generic event is sent first, for every event, purchases included.
                    DevToDev.Analytics.CustomEvent(stat.Name, ev);

                    if (stat.Name == "BankPurchaseCompleted")
                    {
                        var id = stat.Parameters["iap_id"].ToString();
                        // If price is a boxed float or double, Convert.ToInt32 rounds it, e.g.
                        // 4.99 becomes 5, unlike the float price sent to Adjust and Facebook.
                        var price = Convert.ToInt32(stat.Parameters["price"]);
                        var currency = stat.Parameters["currency"].ToString();

                        DevToDev.Analytics.InAppPurchase(id, "", 1, price, currency);
                    }
                }
            }
            catch (Exception e)
            {
                MyLogger.LogError($"DevToDev send error: event {stat.Name}. Error: {e}");
            }

            try
            {
                if ((stat.Destination & StatDestination.Facebook) == StatDestination.Facebook)
                {
                    // Parameters are passed unconverted, with no value-to-sum argument.
                    Facebook.Unity.FB.LogAppEvent(stat.Name, null,
                        stat.Parameters);
                    if (stat.Name == "BankPurchaseCompleted")
                    {
                        var price = Convert.ToSingle(stat.Parameters["price"]);
                        var currency = stat.Parameters["currency"].ToString();

                        Facebook.Unity.FB.LogPurchase(price, currency);
                    }
                }
            }
            catch (Exception e)
            {
                MyLogger.LogError($"Unity Analitics send error: event {stat.Name}. Error: {e}");
            }
        }

        /// <summary>
        /// Entry point for stat events that arrive as serialized bytes; the decoded Stat is routed
        /// the same way as a local one.
        /// </summary>
        public void StatEventReceived(Byte[] eventBody)
        {
            var ev = StatEvent.Deserialize(eventBody);
            SendAnalyticsEvent(ev.Stat);
        }
    }
}
