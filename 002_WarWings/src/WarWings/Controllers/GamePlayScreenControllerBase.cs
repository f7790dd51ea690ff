/*
 * Runs the client side of one match. AdditionalAwake builds both teams' hangars, registers a
 * handler for each network sub-code and tells the other clients this one is ready. After that,
 * server events drive everything: spawning, damaging and destroying planes and hangars, the round
 * timer, the kill feed, and the results and rewards panels at the end. AllPlanes is the shared
 * registry: each spawn path adds to it, and the destroy and leave paths remove from it. The damage
 * handler, the spectator camera and the query helpers all look planes up in it by
 * PlayerUniqueIndex. Subclasses supply the mode-specific hangar handling and the opponent health
 * total, and OnDestroy undoes most of the registrations made at Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Events;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using planeControllers.BotControllers;
using WarWings.BuildingsControllers;
using WarWings.Context;
using WarWings.Controls;
using WarWings.Extensions;
using WarWings.Helpers;
using WarWings.Levels;
using WarWings.Network;
using WarWings.PlaneControllers;
using WarWings.Weapons;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;


namespace WarWings.Controllers
{
    /// <summary>
    /// Abstract per-mode controller. Mediator gives it the scene's panels, the network and
    /// connection managers, the plane factory and the hangar list that every handler here reads or
    /// changes.
    /// </summary>
    public abstract class GamePlayScreenControllerBase : ControllerBase<Mediators.GamePlayScreenMediator>
    {
        /// <summary>
        /// SpawnPlayer raises this with the new local plane's transform, before that plane's
        /// controller is added to AllPlanes.
        /// </summary>
        public GameEvent<Transform> PlayerSpawnedEvent = new GameEvent<Transform>();
        public GameEvent<byte> ReflectionSpawnedEvent = new GameEvent<byte>();
        public GameEvent<PlaneDataEvent> PlaneDataReceiverEvent = new GameEvent<PlaneDataEvent>();
        public GameEvent<ConsumableActivatedEvent> ConsumableActivatedReceiverEvent = new GameEvent<ConsumableActivatedEvent>();

        public GameEvent<ProjectileSpawnedEvent> ProjectileSpawnedReceiverEvent = new GameEvent<ProjectileSpawnedEvent>();
        public GameEvent<StartFireEvent> StartFireReceiverEvent = new GameEvent<StartFireEvent>();
        public GameEvent<StopFireEvent> StopFireReceiverEvent = new GameEvent<StopFireEvent>();

        /// <summary>
        /// PlaneDestroyed raises this when the destroyed plane is the local one, before the HUD is
        /// swapped for the spawn GUI.
        /// </summary>
        public GameEvent PlayerDestroyedEvent = new GameEvent();
        public GameEvent<DestroyEvent> ReflectionDestroyedEvent = new GameEvent<DestroyEvent>();
        public GameEvent<DestroyEvent> BotDestroyedEvent = new GameEvent<DestroyEvent>();
        /// <summary>
        /// BuildingDestroyed raises this after the mode-specific hook has run and before the
        /// hangar's GameObject is destroyed.
        /// </summary>
        public GameEvent<DestructibleObjectDestroyEvent> BuildingDestroyedEvent = new GameEvent<DestructibleObjectDestroyEvent>();
        /// <summary>
        /// ClearAllGameObjects raises this first, so listeners run while the plane GameObjects
        /// still exist.
        /// </summary>
        public GameEvent GameFinished = new GameEvent();

        [HideInInspector]
        public List<ProjectileSpawnedCallback> projectileSpawnedCallBacks = new List<ProjectileSpawnedCallback>();
        [HideInInspector]
        public Dictionary<byte, Action> abilityCallBacks = new Dictionary<byte, Action>(); 

        /// <summary>
        /// Registry of every plane controller spawned in this match: the local plane, bots and
        /// other players. Several lookups filter with "!= null", which with Unity's overloaded
        /// equality also skips controllers whose objects were already destroyed.
        /// </summary>
        public List<PlaneController> AllPlanes = new List<PlaneController>();
        public List<GameObject> AAGuns = new List<GameObject>();

        /// <summary>
        /// Indices of other players spawned through OtherPlayerSpawned. Entries are only added, so
        /// PlaneDataIncoming never requests a plane again for an index that has been recorded here.
        /// </summary>
        private List<byte> spawnedPlayers = new List<byte>();
        /// <summary>
        /// Time.time of the last FPS and ping text update; Update refreshes those labels at most
        /// once every half second.
        /// </summary>
        private float lastCountersRefreshTime;
        private float fpsDeltaTime;
        /// <summary>
        /// Lock object that guards requestedPlayers, both when a request is added and when its
        /// response callback removes it.
        /// </summary>
        private object requestsSync = new object();
        /// <summary>
        /// Player indices with a GetPlayerPlane request still waiting for a reply, so repeated
        /// plane data for the same index does not send duplicate requests.
        /// </summary>
        private List<byte> requestedPlayers = new List<byte>();
        /// <summary>
        /// Flipped by TimerClick on each press.
        /// </summary>
        private bool StatisticsEnabled;
        /// <summary>
        /// Cursor into the GetMyPlanes list for the spectator camera. PrevPlaneClick and
        /// NextPlaneClick wrap it at both ends.
        /// </summary>
        private int planeGameObjectIndex;
        /// <summary>
        /// Last round timer value in seconds, written by RoundTimer and reported in the analytics
        /// when the player leaves the match.
        /// </summary>
        private int MatchTimerSeconds;
        private System.Random rnd = new System.Random();
        public GameEvent TeampPowerChanged = new GameEvent();
        /// <summary>
        /// Set only by OnExitClicked. OnLeftRoom reads it to tell a voluntary exit from a normal
        /// end of the match.
        /// </summary>
        private bool exitPressed; 
        /// <summary>
        /// Number of consecutive one-second checks in which the round-trip time was above the
        /// threshold.
        /// </summary>
        private int BadInternetCounter;
        [HideInInspector]
        public GameStatus CurrentGameStatus { get; set; }
        
        /// <summary>
        /// Polls the network once per second for as long as the controller lives. It is started and
        /// stopped by its string name, because Unity's StopCoroutine(string) only stops coroutines
        /// that were started with the string overload.
        /// </summary>
        private IEnumerator CheckInternetConnection()
        {
            while(true)
            {
                yield return new WaitForSeconds(1);
                // A slow round trip shows the bad-connection indicator and counts one more slow
                // second. A fast one hides the indicator and resets the count to zero.
                if (PhotonNetwork.networkingPeer.RoundTripTime > 300)
                {
                    if (!Mediator.BadInternet.activeSelf)
                        Mediator.BadInternet.SetActive(true);
                    BadInternetCounter += 1;
                }
                else
                {
                    if (Mediator.BadInternet.activeSelf)
                        Mediator.BadInternet.SetActive(false);
                    BadInternetCounter = 0;
                }

                // Five slow seconds in a row close every connection: readings of 350 count 1, 2,
                // 3, 4, 5, and the fifth closes them. One fast reading in between starts the count
                // again from zero. The counter is not reset here, so each further slow second
                // calls CloseAllConnections again.
                if (BadInternetCounter >= 5)
                {
                    Mediator.ConnectionManager.CloseAllConnections();
                }
            }
        }
        
        /// <summary>
        /// Spawns the local player's plane; OnSpawnClick calls it once the HUD is up. ActivePlane
        /// is set first because PlaneDestroyed later removes that same entry from
        /// PlanesSelectedForFight when this plane is lost.
        /// </summary>
        private void SpawnPlayer(PlayerPlane plane)
        {
            var matchContext = GameContext.Instance.MatchContext;

            matchContext.ActivePlane = plane;

            var spawnGo = Mediator.GetSpawnPointGO(matchContext.MyTeam, matchContext.MySpawnPoint);
            var isSuperMode = GameContext.Instance.GameMode == GameMode.SuperMode;
            // The spawn point comes from the player's team and slot in MatchContext. isSuperMode
            // goes into the parameter that OtherPlayerSpawned passes by the name enableBoosters.
            var playerGo = Mediator.PlaneFactory.InstantiatePlane(matchContext.ActivePlane, spawnGo.transform, 
                matchContext.MyUniqueIndex, Mediator.PlanesGroup, matchContext.MyTeam, false, false, 0, true, isSuperMode);
            
            PlayerSpawnedEvent.Invoke(playerGo.transform);

            var planeController = playerGo.GetPlaneController();
            AllPlanes.Add(planeController);

            // Reports the plane id and level to listeners on the new controller.
            planeController.OnSpawnedEvent.Invoke(matchContext.ActivePlane.Plane.Id, matchContext.ActivePlane.PlaneLevel);

            // PlaneDamaged makes this same call with the damage amount from an event; here it is
            // made with zero.
            planeController.SetPlayerHealth(0);

            // Returning here also skips the consumable, the stalling line, the joystick reset and
            // every advice coroutine below.
            if(Mediator.ConsumablesPanel == null){
                Debug.LogError("ConsumablesPanel is not initialized");
                return;
            }
            // chosenCons is nullable. When it is set, First expects Storage.Consumables to hold an
            // entry of that type and throws if none exists.
            if (Mediator.ConsumablesPanel.chosenCons != null)
            {
                planeController.OnConsumableActivatedEvent.Invoke((ConsumableType)Mediator.ConsumablesPanel.chosenCons);
                planeController.ActivateConsumbale(Mediator.NetworkManager.Storage.Consumables.First(c => c.Type == (ConsumableType)Mediator.ConsumablesPanel.chosenCons));
            }
            // Draws the stalling limit at the StallingHeight of the plane just spawned, so each
            // respawn uses the current plane's value.
            Mediator.StallingBorderController.DrawStallingLine(Mediator, planeController.PlaneParameters.StallingHeight);
            Mediator.Joystick.ResetJoystickToCenter();
            // The tutorial starts a repeating hint, while TeamPlay and DeathMatch show a single
            // mode-specific advice two seconds after spawning.
            if (GameContext.Instance.GameMode == GameMode.Tutorial)
            {
                StartCoroutine(ShowAdvice1());
            }

            if (GameContext.Instance.MatchContext.GameParameters.Mode == GameMode.TeamPlay)
            {
                StartCoroutine(Mediator.AdvicePanel.Init(Mediator,"tm_battle_advice_1", 2f));
            }
            if (GameContext.Instance.MatchContext.GameParameters.Mode == GameMode.DeathMatch)
            {
                StartCoroutine(Mediator.AdvicePanel.Init(Mediator,"dm_battle_advice_1", 2f));
            }
        }

        /// <summary>
        /// Set on the first call of ShowAdvice1 and never reset, so only one hint loop runs for the
        /// lifetime of this controller, however many respawns follow.
        /// </summary>
        private bool _isAdviceCoroutineStarted;
        
        /// <summary>
        /// Shows the first battle hint and repeats it every 30 seconds. Before each showing it
        /// checks the match status and ends the loop once that status reads Finished.
        /// </summary>
        IEnumerator ShowAdvice1()
        {
            if (_isAdviceCoroutineStarted)
                yield break;
            
            _isAdviceCoroutineStarted = true;
            
            while(true)
            {
                if (GameContext.Instance.MatchContext.GameParameters.GameStatus == GameStatus.Finished)
                    yield break;
                
                StartCoroutine(Mediator.AdvicePanel.Init(Mediator,"battle_advice_1",2f, false, false));
                
                yield return new WaitForSeconds(30);
            }
        }

        /// <summary>
        /// Plays the click sound only when the mediator has an audio source for it.
        /// </summary>
        private void PlayUISound()
        {
            if (Mediator.UIClick != null)
                Mediator.UIClick.Play();
        }

        private void DisplayGameplayHUD()
        {
            Mediator.GameplayHUD.SetActive(true);
        }

        private void HideGameplayHUD()
        {
            Mediator.GameplayHUD.SetActive(false);
        }

        /// <summary>
        /// With no plane of its own on screen, the scene's sound switches to the battle camera
        /// listener. The consumable choice is reset so that a new pick is needed for each spawn.
        /// </summary>
        private void DisplaySpawnGUI()
        {
            SoundManager.Instance.LoadBattleCameraListener();
            SoundManager.Instance.SetBattleListenerActive();
            Mediator.SpawnGUI.SetActive(true);
            Mediator.ConsumablesPanel.ResetPanel();
        }

        private void HideSpawnGUI()
        {
            Mediator.SpawnGUI.SetActive(false);
        }

        /// <summary>
        /// Opens the spectator view and immediately calls NextPlaneClick, which also plays the
        /// click sound. The cursor is advanced before use, so from 0 the first target is entry 1
        /// when there are at least two friendly planes, and entry 0 when there is one.
        /// </summary>
        private void DisplayGameOverGUI()
        {
            Mediator.NoPlanesRemainingPanel.SetActive(true);
            NextPlaneClick();
            GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlaySpectatorShownEvent(GameContext.Instance.Player));
        }

        private void HideGameOverGUI()
        {
            Mediator.NoPlanesRemainingPanel.SetActive(false);
        }

        private void JoystickMoved(Vector3 delta, float power)
        {
            
        }

        /// <summary>
        /// Returns the GameObject of the first registered plane with that index, or null when no
        /// plane has it.
        /// </summary>
        protected GameObject GetPlaneGameObject(byte playerUniqueIndex)
        {
            var planeController = AllPlanes.FirstOrDefault(p => p.PlayerUniqueIndex == playerUniqueIndex);
            if (planeController != null)
                return planeController.gameObject;

            return null;
        }

        /// <summary>
        /// Handles the server's bot spawn event. The bot must be listed in GameParameters.Players,
        /// and its PlayerGameId must parse as an int, which is then passed to the plane factory.
        /// Any other input throws.
        /// </summary>
        private void SpawnBot(byte[] data)
        {
            var spawnBotEvent = SpawnBotEvent.Deserialize(data);
            var botData = GameContext.Instance.MatchContext.GameParameters.Players
                .FirstOrDefault(p => p.PlayerUniqueIndex == spawnBotEvent.PlayerUniqueIndex);
            if (botData == null)
            {
                Debug.LogWarningFormat("Bot with index {0} was not found in game parameters",
                    spawnBotEvent.PlayerUniqueIndex);
                return;
            }

            // A repeated spawn event for a bot that is already registered is logged and ignored.
            if (AllPlanes.FirstOrDefault(b => b.PlayerUniqueIndex == spawnBotEvent.PlayerUniqueIndex) != null)
            {
                MyLogger.LogWarning("Bot " + spawnBotEvent.PlayerUniqueIndex + " already spawned");
                return;
            }
        
            // The bot's plane is assembled locally from the plane id in the event, not sent by the
            // server.
            var planeData = Mediator.NetworkManager.Storage.AssembleBotPlane(spawnBotEvent.PlaneId);
            var startGo = Mediator.GetSpawnPointGO(botData.Team, botData.SpawnPoint);
            int botId;
            if (!int.TryParse(botData.PlayerGameId, out botId))
            {
                throw new Exception(string.Format("Bot id {0} is not valid", botData.PlayerGameId));
            }
            var isSuperMode = GameContext.Instance.GameMode == GameMode.SuperMode;
            var planeGo = Mediator.PlaneFactory.InstantiatePlane(planeData, startGo.transform, 
                botData.PlayerUniqueIndex, Mediator.PlanesGroup, botData.Team, true, false, 
                botId, false, isSuperMode);
        
            var controller = planeGo.GetPlaneController();
            AllPlanes.Add(controller);
            controller.OnSpawnedEvent.Invoke(planeData.PlaneId, planeData.PlaneLevel);
        }
        
        /// <summary>
        /// Spawns another human player's plane from a serialized SpawnedEvent. Both the server and
        /// PlaneDataIncoming call it; PlaneDataIncoming filters out known indices before calling.
        /// </summary>
        private void OtherPlayerSpawned(byte[] data)
        {
            var spawnedEvent = SpawnedEvent.Deserialize(data);
            var playerData = GameContext.Instance.MatchContext.GameParameters.Players
                .FirstOrDefault(p => p.PlayerUniqueIndex == spawnedEvent.PlayerUniqueIndex);
            if (playerData == null)
            {
                Debug.LogWarningFormat("Player with index {0} was not found in game parameters",
                    spawnedEvent.PlayerUniqueIndex);
                return;
            }

            var startGo = Mediator.GetSpawnPointGO(playerData.Team, playerData.SpawnPoint);
            // The received plane parameters go into Storage before the plane is instantiated from
            // them.
            Mediator.NetworkManager.Storage.SetPlaneParameters(spawnedEvent.PlayerPlane);
            var isSuperMode = GameContext.Instance.GameMode == GameMode.SuperMode;
            var planeGo = Mediator.PlaneFactory.InstantiatePlane(spawnedEvent.PlayerPlane, startGo.transform,
                spawnedEvent.PlayerUniqueIndex, Mediator.PlanesGroup, playerData.Team, false, true, 
                enableBoosters: isSuperMode);
            
            var controller = planeGo.GetPlaneController();
            AllPlanes.Add(controller);
            // Recording the index here stops PlaneDataIncoming from requesting this player's plane
            // again.
            spawnedPlayers.Add(spawnedEvent.PlayerUniqueIndex);
        }

        /// <summary>
        /// Applies the room state the server sends. The new parameters are stored in GameContext
        /// first, so every later read of MatchContext.GameParameters in this method and elsewhere
        /// sees them.
        /// </summary>
        protected virtual void RoomData(byte[] data)
        {
            var roomDataEvent = RoomDataEvent.Deserialize(data);
            GameContext.Instance.SetGameParameters(roomDataEvent.GameParameters);
            // Moving from WaitingForFirstPlayerLoaded to Started opens the spawn screen and sends
            // the match-start analytics. The CurrentGameStatus check keeps a repeated Started
            // update from opening it a second time.
            if (roomDataEvent.GameParameters.GameStatus == GameStatus.Started &&
                roomDataEvent.GameParameters.PrevGameStatus == GameStatus.WaitingForFirstPlayerLoaded &&
                CurrentGameStatus != GameStatus.Started)
            {
                Mediator.WaitingForOtherPlayersText.enabled = false;
                HideGameplayHUD();
                DisplaySpawnGUI();
                Mediator.SpawnPlanePanel.DrawSelectedPlayerPlanes(Mediator);
                
                var botsCount = roomDataEvent.GameParameters.Players.Count(p => p.IsBot);

                // Counts the players in the room whose PlayerId appears in the local friend id
                // list.
                var friendsCount = roomDataEvent.GameParameters.Players.Count(p =>
                    GameContext.Instance.FriedsIds.Exists(i => i == p.PlayerId));
                
                GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlayMatchStartedEvent(GameContext.Instance.Player, 
                    (byte) botsCount, 
                    (byte)friendsCount, 
                    (byte) GameContext.Instance.GameMode));
            }

            // A Finished status tears the scene down and leaves CurrentGameStatus as it was; every
            // other status is stored.
            if (roomDataEvent.GameParameters.GameStatus == GameStatus.Finished)
            {
                ClearAllGameObjects();
            }
            else
            {
                CurrentGameStatus = roomDataEvent.GameParameters.GameStatus;
            }
        }

        /// <summary>
        /// Used both when the room reports Finished and when the client leaves the room. AllPlanes
        /// keeps its entries here; only their GameObjects are destroyed, which the null checks on
        /// later lookups can skip.
        /// </summary>
        private void ClearAllGameObjects()
        {
            GameFinished.Invoke();
            // The planes are about to disappear, so audio goes back to the battle camera listener
            // before they do.
            SoundManager.Instance.SetBattleListenerActive();
            foreach (var plane in AllPlanes)
            {
                if (plane != null)
                { 
                    if (plane.gameObject != null) Destroy(plane.gameObject);
                }
            }
            
            Mediator.GameplayHUD.SetActive(false);
            Mediator.SpawnGUI.SetActive(false);
            Mediator.NoPlanesRemainingPanel.SetActive(false);
        }

        /// <summary>
        /// Shows the server's countdown as two-digit minutes and seconds, and stores the raw value
        /// for the analytics sent on leaving.
        /// </summary>
        private void RoundTimer(byte[] data)
        {
            var timerEvent = RoundTimerEvent.Deserialize(data);
            // TimerValue holds total seconds, split into minutes and seconds. For example,
            // 125 gives 2 and 5 and shows "02:05".
            int minutes = timerEvent.TimerValue / 60;
            int seconds = timerEvent.TimerValue % 60;

            Mediator.CountDownTimer.text = String.Format("{0}:{1}", minutes.ToString().PadLeft(2, '0'), seconds.ToString().PadLeft(2, '0'));

            // The text turns red in the last five seconds: 5 splits into 0 and 5 and turns red,
            // while 65 splits into 1 and 5 and does not. Nothing in this method turns the color
            // back.
            if (minutes == 0 && seconds <= 5)
                Mediator.CountDownTimer.color = Color.red;

            MatchTimerSeconds = timerEvent.TimerValue;
        }

        /// <summary>
        /// Plane data for an index with no plane yet is the cue to fetch that player's plane from
        /// the server. The request goes out only when the index is not registered, not already
        /// spawned and not already pending.
        /// </summary>
        private void PlaneDataIncoming(byte[] data)
        {
            var incomingPlaneData = PlaneDataEvent.Deserialize(data);
            if (!AllPlanes.Exists(r =>
                    {
                        return r != null && r.PlayerUniqueIndex == incomingPlaneData.PlayerUniqueIndex;
                    }) &&
                !spawnedPlayers.Exists(p => p == incomingPlaneData.PlayerUniqueIndex) &&
                !requestedPlayers.Exists(p => p == incomingPlaneData.PlayerUniqueIndex))
            {
                lock (requestsSync)
                {
                    requestedPlayers.Add(incomingPlaneData.PlayerUniqueIndex);
                }

                var playerPlaneRequest = new GetPlayerPlaneRequest(incomingPlaneData.PlayerUniqueIndex);
                
                Mediator.NetworkManager.SendToServer(playerPlaneRequest, true, response =>
                {
                    lock (requestsSync)
                    {
                        // The pending mark is removed before the success check, so after a failed
                        // request the next plane data for that index can send a new one.
                        requestedPlayers.RemoveAll(p => p == incomingPlaneData.PlayerUniqueIndex);
                    }

                    if (!response.Success)
                    {
                        MyLogger.LogError("GetPlayerPlane error: " + response.Message);
                        return;
                    }

                    var getPlayerPlaneResponse = response as GetPlayerPlaneResponse;

                    // Builds a SpawnedEvent from the response and sends it through serialization
                    // into OtherPlayerSpawned. This way late joiners are spawned by the same code
                    // as a normal spawn event.
                    var spawnedEvent = new SpawnedEvent(incomingPlaneData.PlayerUniqueIndex,
                        getPlayerPlaneResponse.PlayerPlane.PlaneId, 0)
                    {
                        PlayerPlane = getPlayerPlaneResponse.PlayerPlane
                    };

                    OtherPlayerSpawned(spawnedEvent.Serialize());

                    var respawnedReflection =
                        AllPlanes.FirstOrDefault(r => r.PlayerUniqueIndex == incomingPlaneData.PlayerUniqueIndex);
                    // The plane is moved only when the response carries a position and the spawn
                    // has found a registered plane for that index.
                    if (getPlayerPlaneResponse.GetPosition() != null && respawnedReflection != null)
                    {
                        respawnedReflection.transform.position = new Vector3(getPlayerPlaneResponse.GetPosition().X,
                            getPlayerPlaneResponse.GetPosition().Y, getPlayerPlaneResponse.GetPosition().Z);
                    }
                }, 
                null);
            }
        }
        
        /// <summary>
        /// Applies a damage event to the target plane. The Damage value goes to SetPlayerHealth for
        /// the local plane and to SetHealth for any other plane. Outside single-player mode it also
        /// shows a floating damage number when the target is on screen.
        /// </summary>
        private void PlaneDamaged(byte[] data)
        {
            var damageEvent = DamageEvent.Deserialize(data);
            var go = GetPlaneGameObject(damageEvent.TargetUniqueIndex);
            var planeController = go.GetPlaneController();
            if (planeController == null) return;

            if (planeController.IsMine)
            {
                planeController.SetPlayerHealth(damageEvent.Damage);
            }
            else
            {
                planeController.SetHealth(damageEvent.Damage);
            }

            if (go == null)
                return;

            if (go != null && !GameContext.Instance.MatchContext.GameParameters.IsSinglePlayerMode())
            {
                var screenPos = Camera.main.WorldToScreenPoint(go.GetPlaneController().NameTextPointer.transform.position);
                // The on-screen check allows a 10-pixel margin on each side: on a 1920-wide
                // screen, x from -9 to 1929 passes.
                if (screenPos.x > -10 && screenPos.x < Screen.width + 10 && screenPos.y > -10 &&
                    screenPos.y < Screen.height + 10)
                {
                    // The int overload of Random.Range excludes its upper bound, so the horizontal
                    // jitter is -2, -1, 0 or 1 pixels.
                    var randomX = Random.Range(-2, 2);
                    var flyingNumber = PoolManager.Get(Mediator.ResourceController.FlyingNumbersPoolName,
                        new Vector3(screenPos.x + randomX, screenPos.y, screenPos.z), true);
                    // The pooled number is parented to the canvas with its world position kept, so
                    // it stays where it was placed on screen.
                    flyingNumber.gameObject.transform.SetParent(Mediator.CanvasTransform, true);
                    // Critical hits show the number in yellow and other hits in white.
                    if (!damageEvent.IsCrit)
                        flyingNumber.gameObject.GetComponent<FlyingNumber>().Init(Color.white, damageEvent.Damage.ToString());
                    else
                        flyingNumber.gameObject.GetComponent<FlyingNumber>()
                                    .Init(Color.yellow, damageEvent.Damage.ToString());
                }
            }
            
            // In the tutorial, an extra hint appears when the local player is the event's
            // PlayerUniqueIndex rather than its target.
            if (damageEvent.PlayerUniqueIndex == GameContext.Instance.MatchContext.MyUniqueIndex && GameContext.Instance.GameMode == GameMode.Tutorial)
            {
                StartCoroutine(Mediator.AdvicePanel.Init(Mediator,"battle_advice_2",0.5f, false,true));
            }
        }

        /// <summary>
        /// Applies damage to the hangar whose BuildingUniqueIndex matches the event's target.
        /// Indices that no hangar in the list has are ignored.
        /// </summary>
        private void BuildingDamaged(byte[] data)
        {
            var damageEvent = DestructibleObjectDamageEvent.Deserialize(data);
            var hangar = Mediator.Hangars.FirstOrDefault(h => h.BuildingUniqueIndex == damageEvent.TargetUniqueIndex);

            if (hangar != null && hangar.gameObject != null)
                hangar.SetHealth(damageEvent.Damage);
        }

        /// <summary>
        /// Handles a plane kill. The order is: local-player handling, analytics, kill feed, removal
        /// from the registry, spectator check, explosion, destroy. Subclasses may override it.
        /// </summary>
        protected virtual void PlaneDestroyed(byte[] data)
        {
            int playerPlaneId = 0;
            var destroyEvent = DestroyEvent.Deserialize(data);
            var planeController = AllPlanes.FirstOrDefault(c => c.PlayerUniqueIndex == destroyEvent.TargetUniqueIndex);

            if (planeController == null)
                return;

            playerPlaneId = planeController.PlaneParameters.PlaneId;
            
            if (planeController.IsMine)
            {
                PlayerDestroyedEvent.Invoke();
                // Outside the tutorial, each loss removes the active plane from the selection.
                // With three planes selected, the first loss leaves two and reopens the spawn
                // screen, and the third leaves none. The tutorial never shrinks the list, so the
                // spawn screen always comes back.
                if (GameContext.Instance.MatchContext.GameParameters.Mode != GameMode.Tutorial)
                    GameContext.Instance.MatchContext.PlanesSelectedForFight.Remove(GameContext.Instance.MatchContext.ActivePlane);
                SoundManager.Instance.SetBattleListenerActive();
                HideGameplayHUD();
                if (GameContext.Instance.MatchContext.PlanesSelectedForFight.Count != 0)
                {
                    DisplaySpawnGUI();
                    Mediator.SpawnPlanePanel.DrawSelectedPlayerPlanes(Mediator);
                }

                Mediator.AdvicePanel.ClearAdvices();
            }

            // Analytics are sent only when the local plane was killed by another plane, not when
            // it destroyed itself.
            if (planeController.IsMine && destroyEvent.PlayerUniqueIndex != destroyEvent.TargetUniqueIndex && planeController.PlaneParameters != null)
            {
                // The killer's plane, when it is still here.
                var enemyPlaneId = GetPlaneGameObject(destroyEvent.PlayerUniqueIndex).GetPlaneController()?.PlaneParameters.PlaneId ?? 0;
                GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlayPlaneDownedEvent(GameContext.Instance.Player, 
                    playerPlaneId,
                    enemyPlaneId, 
                    destroyEvent.WeaponClass));
            }

            // These three weapon classes produce a suicide entry that names only the event's
            // PlayerUniqueIndex. All other classes produce a kill entry with both indices.
            if (destroyEvent.WeaponClass == WeaponClass.ContactMissile || destroyEvent.WeaponClass == WeaponClass.AeroMine ||
                destroyEvent.WeaponClass == WeaponClass.StarMine)
                Mediator.KillNotificationanel.AddNotification(KillNotificationType.Suicide, destroyEvent.PlayerUniqueIndex);
            else
                Mediator.KillNotificationanel.AddNotification(KillNotificationType.Kill, destroyEvent.PlayerUniqueIndex,
                    destroyEvent.TargetUniqueIndex);
            
            // The plane is removed before the spectator check, so the camera list built from
            // GetMyPlanes no longer contains the wreck.
            AllPlanes.Remove(planeController);
            // With my last plane lost, the spectator panel opens on a teammate.
            if (planeController.IsMine && GameContext.Instance.MatchContext.PlanesSelectedForFight.Count == 0)
                DisplayGameOverGUI();
            
            // The explosion is placed at the plane's position before the plane is destroyed. Its
            // sound is muted when effects are off.
            var planeExplosion =
                PoolManager.Get(Mediator.ResourceController.PlaneExplosionPoolName, planeController.gameObject.transform.position, true);

            if (!GameContext.Instance.FXOn)
                planeExplosion.GetComponent<AudioSource>().enabled = false;

            Destroy(planeController.gameObject);
        }

        /// <summary>
        /// Handles a destroyed hangar. The hangar is removed from Mediator.Hangars first, so later
        /// damage events for that index find nothing. Then come the explosion, the hangar's own
        /// event, the mode hook, the public event, and finally Destroy. A kill notification is
        /// added even when no hangar matches.
        /// </summary>
        private void BuildingDestroyed(byte[] data)
        {
            var destroyEvent = DestructibleObjectDestroyEvent.Deserialize(data);
            var hangar = Mediator.Hangars.FirstOrDefault(h => h.BuildingUniqueIndex == destroyEvent.TargetUniqueIndex);

            if (hangar != null)
            {
                hangar.StartAnimation();
                Mediator.Hangars.Remove(hangar);
                
               var hangarExplosion = PoolManager.Get(Mediator.ResourceController.HangarExplosionPoolName,
                    hangar.gameObject.transform.position, true);
               
               hangar.HangarDestroyedEvent.Invoke(hangar.gameObject);
               BuildingDestroyedModeRelated(destroyEvent, hangar);
               BuildingDestroyedEvent.Invoke(destroyEvent);
                
               Destroy(hangar.gameObject);
            }

            Mediator.KillNotificationanel.AddNotification(KillNotificationType.ObjectDestroyed,
                destroyEvent.PlayerUniqueIndex);
            
            // Only while my plane is up; a bomb can land after it is lost.
            if (destroyEvent.PlayerUniqueIndex == GameContext.Instance.MatchContext.MyUniqueIndex && GetMe() != null)
            {
                GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlayHangarDownedEvent(GameContext.Instance.Player,
                    GetMe().PlaneParameters.PlaneId,
                    destroyEvent.WeaponClass));
            }
        }
        
        /// <summary>
        /// Subclass hook for the mode-specific effects of a hangar loss. It runs while the hangar
        /// GameObject still exists.
        /// </summary>
        protected abstract void BuildingDestroyedModeRelated(DestructibleObjectDestroyEvent eve,
            HangarController hangar);

        /// <summary>
        /// Subclass supplies the total plane health of the opposing side, which the results panel
        /// uses.
        /// </summary>
        protected abstract int GetOpponentTotalHealth();


        /// <summary>
        /// Builds the LastMatchInfo from the reward event and stores it in GameContext. OnLeftRoom
        /// later checks that value to decide whether the rewards panel is shown.
        /// </summary>
        private void FightRewardsReceived(byte[] body)
        {
            var deserializedFightRewardsEvent = FightRewardsEvent.Deserialize(body);
            if (deserializedFightRewardsEvent == null)
                return;

            // The cast to ushort keeps only the low 16 bits, so a total of 70000 is stored as
            // 4464.
            ushort opponentTotalHealth = (ushort) GetOpponentTotalHealth();
            // TotalBuildingsHealth is HangarHealth times HangarsCount: 500 health with 2 hangars
            // gives 1000.
            var info = new LastMatchInfo()
            {
                Event = deserializedFightRewardsEvent, EndReason = deserializedFightRewardsEvent.EndReason,
                MatchResult = deserializedFightRewardsEvent.MatchResult,
                TotalBuildingsHealth =
                    (int) (GameContext.Instance.MatchContext.GameParameters.HangarHealth *
                           GameContext.Instance.MatchContext.GameParameters.HangarsCount),
                TotalPlanesHealth = opponentTotalHealth
            };

            GameContext.Instance.MatchInfo = info;
            PlayerPrefs.SetInt("LastReceivedRank", (byte)deserializedFightRewardsEvent.Rewards.Rank);

            // Ranks whose byte value is at or below that of B increase a persistent counter.
            // PlayerPrefs.GetInt returns 0 when the key is missing, so the first such match stores
            // 1.
            if ((byte) deserializedFightRewardsEvent.Rewards.Rank <= (byte)Rank.B)
            {
                int ranksBCount = PlayerPrefs.GetInt("RanksBCount");
                ranksBCount++;
                PlayerPrefs.SetInt("RanksBCount", ranksBCount);
            }
            
            var botsCount = GameContext.Instance.MatchContext.GameParameters.Players.Count(p => p.IsBot);

            var friendsCount = GameContext.Instance.MatchContext.GameParameters.Players.Count(p =>
                GameContext.Instance.FriedsIds.Exists(i => i == p.PlayerId));
            
            GameContext.Instance.SendAnalyticsEvent(Stat.GetRewardScreenShownEvent(
                GameContext.Instance.Player, 
                deserializedFightRewardsEvent.Rewards.Rank, 
                null,
                deserializedFightRewardsEvent.Rewards.SC,
                (byte)botsCount,
                (byte)friendsCount,
                (byte)GameContext.Instance.GameMode));
            
            // The panel is filled with the stored match info and the room's statistics before it
            // is made visible.
            Mediator.ResultsPanel.PanelUpdate(Mediator, GameContext.Instance.MatchInfo, 
                GameContext.Instance.MatchContext.GameParameters.Statistics,
                GameContext.Instance.MatchContext.GameParameters.EndReason,
                GameContext.Instance.MatchContext.GameParameters.WinnerTeam);
            
            Mediator.ResultsPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Handles a player leaving: subtracts that player's planes from the friendly or enemy
        /// counter, chosen by the player's team, and removes the player's plane if it is
        /// registered.
        /// </summary>
        private void OnPlayerLeft(byte[] data)
        {
            var leftEvent = PlayerLeftEvent.Deserialize(data);

            var leftPlayer = GameContext.Instance.MatchContext.GameParameters.Players.FirstOrDefault(p => p.PlayerUniqueIndex == leftEvent.PlayerUniqueIndex);

            if (!GameContext.Instance.MatchContext.IsEnemy(leftPlayer.Team))
                Mediator.MyTeamPlanes.DecreaseNumber(leftEvent.PlanesCount);
            else
                Mediator.EnemyTeamPlanes.DecreaseNumber(leftEvent.PlanesCount);

            var planeController = AllPlanes.FirstOrDefault(r => r != null && r.PlayerUniqueIndex == leftEvent.PlayerUniqueIndex);

            if (planeController != null)
            {
                AllPlanes.Remove(planeController);

                Destroy(planeController.gameObject); 
            }
        }

        /// <summary>
        /// Hands a player's slot over to bot control. It throws when the player is not listed, when
        /// PlayerGameId is not an int, or when no bot config has that id, and it does nothing when
        /// that player has no plane registered yet.
        /// </summary>
        private void OnBotLinked(byte[] data)
        {
            var linkBotEvent = LinkBotEvent.Deserialize(data);
            var linkedBot = GameContext.Instance.MatchContext.GameParameters.Players
                .FirstOrDefault(p => p.PlayerUniqueIndex == linkBotEvent.PlayerUniqueIndex);
            if (linkedBot == null)
            {
                throw new Exception(string.Format("Can not link bot {0}. Object not found in GameParameters.Players collections",
                    linkBotEvent.PlayerUniqueIndex));
            }

            var planeController = AllPlanes.FirstOrDefault(r => r != null && r.PlayerUniqueIndex == linkBotEvent.PlayerUniqueIndex);
            if (planeController == null)
                return;

            int botCfgId = 0;
            if (!int.TryParse(linkedBot.PlayerGameId, out botCfgId))
            {
                throw new Exception(string.Format("Error parsing bot Id {0}",linkedBot.PlayerGameId));
            }
            
            var botConfig = Mediator.NetworkManager.Storage.BotsConfigs.FirstOrDefault(b => b.Id == botCfgId);

            if (botConfig == null)
            {
                throw new Exception(string.Format("Bot config for bot {0} was not found", linkBotEvent.BotConfigId)) ;
            }

            var botPlane = Mediator.NetworkManager.Storage.AssembleBotPlane(linkBotEvent.PlaneId);
            
            // A plane that is already a bot only receives the new config and restarts its AI.
            // Another player's plane is turned into a bot in place.
            if (planeController.IsBot)
            {
                 planeController.BotController.SetBotConfig(botConfig);
                 planeController.BotController.StartAi();
            }
            else if (planeController.IsReflection)
            {
                // The bot's plane parameters and flags are set before the movement and bot
                // components are initialised, so those Init calls see the new values.
                planeController.PlaneParameters = botPlane;
                planeController.IsReflection = false;
                planeController.IsBot = true;
                planeController.gameObject.AddComponent<BotController>();
                planeController.GetComponent<PlaneMovementController>().Init();
                planeController.GetComponent<BotController>().Init();
                planeController.GetComponent<BotController>().SetBotConfig(botConfig);
                planeController.gameObject.AddComponent<StallingController>().Init();
            }
        }

        /// <summary>
        /// After leaving the room, one of three things happens. Without an exit press, the rewards
        /// panel opens if match info exists, and otherwise the game resets. After an exit press,
        /// the leave analytics are sent and then the game resets.
        /// </summary>
        private void OnLeftRoom()
        {
            ClearAllGameObjects();
            if (GameContext.Instance.MatchInfo != null && !exitPressed)
            {
                Mediator.RewardsPanel.UpdatePanel(Mediator, GameContext.Instance.MatchInfo);
                Mediator.RewardsPanel.gameObject.SetActive(true);
            }
            else if (!exitPressed)
            {
                GameContext.ResetGame();
            }
            
            if (exitPressed)
            {
                // The analytics read the match parameters and the remaining plane count, so they
                // are sent before ResetGame.
                var botsCount = GameContext.Instance.MatchContext.GameParameters.Players.Count(p => p.IsBot);
                GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlayMatchLeftEvent(GameContext.Instance.Player, 
                    MatchTimerSeconds, 
                    (byte)botsCount, 
                    (byte)GameContext.Instance.MatchContext.PlanesSelectedForFight.Count, 
                    "left", 
                    (byte) GameContext.Instance.GameMode));    
            }
            
            
            //On End battle reset to main screen
            if (exitPressed)
            {
                GameContext.ResetGame();
            }
        }

        private void Reconnect()
        {
        }

        /// <summary>
        /// Creates one hangar under its team's anchor. Team A uses indices 0 to n-1 and team B uses
        /// n to 2n-1, so index mod n picks the same prefab and x offset for both teams. With n = 3,
        /// team B's index 4 uses prefab 1 at x = 15.
        /// </summary>
        private GameObject InstantiateHangar(Team team, byte index)
        {
            var hangarPrefab =
                Mediator.HangarPrefabs[index % GameContext.Instance.MatchContext.GameParameters.HangarsCount];
            GameObject go = null;
            switch (team)
            {
                case Team.TeamA:
                    go = Instantiate(hangarPrefab, Mediator.TeamAHangarPoint.transform);
                    // The hangar is put on the layer named after its team.
                    go.SetLayer(LayerMask.NameToLayer("TeamA"), true);
                    break;
                case Team.TeamB:
                    go = Instantiate(hangarPrefab, Mediator.TeamBHangarPoint.transform);
                    go.SetLayer(LayerMask.NameToLayer("TeamB"), true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(team), team, null);
            }

            if (GameContext.Instance.MatchContext.GameParameters.HangarsCount == 1)
            {
                go.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                go.transform.localPosition = new Vector3((index % GameContext.Instance.MatchContext.GameParameters.HangarsCount) * 15, 0, 0);
            }

            var hangarController = go.GetComponent<HangarController>();
            // Only the opposing team's hangars get this flag, and only in Tutorial and TeamPlay.
            var toEnemy = team != GameContext.Instance.MatchContext.MyTeam &&
                          (GameContext.Instance.MatchContext.GameParameters.Mode == GameMode.Tutorial || GameContext.Instance.MatchContext.GameParameters.Mode == GameMode.TeamPlay);
            // Initialised with the shared hangar health, then added to Mediator.Hangars, the list
            // that the hangar damage and destroy handlers search.
            hangarController.Init(Mediator, index, GameContext.Instance.MatchContext.GameParameters.HangarHealth, team, toEnemy);
            Mediator.Hangars.Add(hangarController);
            return go;
        }

        /// <summary>
        /// Creates HangarsCount hangars for each team, team A first, so the indices are numbered as
        /// InstantiateHangar expects.
        /// </summary>
        private void InitHangars()
        {
            var hangarsCount = GameContext.Instance.MatchContext.GameParameters.HangarsCount;
            // Returning here also keeps InstantiateHangar from taking a modulo by zero.
            if (hangarsCount == 0)
                return;
            
            for (byte i = 0; i < hangarsCount; i++)
            {
                InstantiateHangar(Team.TeamA, i);
            }

            for (byte i = hangarsCount; i < hangarsCount * 2; i++)
            {
                InstantiateHangar(Team.TeamB, i);
            }
        }
        
        /// <summary>
        /// Returns the first registered plane marked IsMine, or null between losing a plane and the
        /// next spawn.
        /// </summary>
        public PlaneController GetMe()
        {
            return AllPlanes.FirstOrDefault(p => p.IsMine);
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it without touching AllPlanes.
        /// </summary>
        public List<PlaneController> GetBots()
        {
            return AllPlanes.Where(p => p.IsBot).ToList();
        }

        public List<PlaneController> GetReflections()
        {
            return AllPlanes.Where(p => p.IsReflection).ToList();
        }
        
        /// <summary>
        /// Resets the game from the reward screen.
        /// </summary>
        public void ClaimmRewardOnClick()
        {
            PlayUISound();
            GameContext.ResetGame();
        }

        public void OnSettingsClicked()
        {
            PlayUISound();
            SceneManager.LoadScene(SceneController.SettingsScene);
        }
        
        /// <summary>
        /// The flag is set before LeaveRoom, so OnLeftRoom treats this as a voluntary exit.
        /// </summary>
        public void OnExitClicked()
        {
            PlayUISound();
            exitPressed = true;
            Mediator.NetworkManager.LeaveRoom();
        }

        public void NextScreenTemp()
        {
            PlayUISound();
            SceneManager.LoadScene(SceneController.ReSpawnScene);
        }

        public void FinishTemp()
        {
            PlayUISound();
            SceneManager.LoadScene(SceneController.ResultScene);
        }

        /// <summary>
        /// This overload compares teams by plain inequality; the overload without a parameter asks
        /// MatchContext.IsEnemy instead.
        /// </summary>
        public List<PlayerGameData> GetEnemyTeam(Team myTeam)
        {
            return GameContext.Instance.MatchContext.GameParameters.Players.Where(p => p.Team != myTeam).ToList();
        }
        
        public List<PlayerGameData> GetEnemyTeam()
        {
            return GameContext.Instance.MatchContext.GameParameters.Players.Where(p => GameContext.Instance.MatchContext.IsEnemy(p.Team)).ToList();
        }

        /// <summary>
        /// Collects the GameObjects of planes that MatchContext.IsEnemy reports as enemies of the
        /// given team.
        /// </summary>
        public List<GameObject> GetEnemyPlanes(Team myTeam)
        {
            var res = new List<GameObject>();
            foreach (var planeController in AllPlanes.Where(r => r != null))
            {
                if (planeController == null) continue;
                if (GameContext.Instance.MatchContext.IsEnemy(planeController.Team, myTeam))
                {
                    res.Add(planeController.gameObject);
                }
            }

            return res;
        }

        public List<GameObject> GetEnemyPlanes()
        {
            var res = new List<GameObject>();
            foreach (var planeController in AllPlanes.Where(b => b != null))
            {
                if (GameContext.Instance.MatchContext.IsEnemy(planeController.Team))
                {
                    res.Add(planeController.gameObject);
                }
            }
            return res;
        }
        
        /// <summary>
        /// Friendly planes relative to the local team, including the local plane while it is alive.
        /// The spectator camera cycles through this list.
        /// </summary>
        public List<GameObject> GetMyPlanes()
        {
            var res = new List<GameObject>();
            foreach (var planeController in AllPlanes.Where(b => b != null))
            {
                if (!GameContext.Instance.MatchContext.IsEnemy(planeController.Team))
                {
                    res.Add(planeController.gameObject);
                }
            }
            return res;
        }
        
        public void TimerClick()
        {
            PlayUISound();
            StatisticsEnabled = !StatisticsEnabled;
        }

        /// <summary>
        /// Leaves without setting exitPressed, so OnLeftRoom handles it like the normal end of a
        /// match.
        /// </summary>
        public void ReturnToHangarClick()
        {
            PlayUISound();
            Mediator.NetworkManager.LeaveRoom();
        }

        /// <summary>
        /// Moves the spectator camera to the previous friendly plane and shows that player's
        /// nickname. With 3 planes, cursor 0 steps to -1 and wraps to 2.
        /// </summary>
        public void PrevPlaneClick()
        {
            PlayUISound();
            var planeGameObjects = GetMyPlanes();
            if (planeGameObjects.Count == 0)
                return;
            planeGameObjectIndex--;
            if (planeGameObjectIndex < 0)
            {
                planeGameObjectIndex = planeGameObjects.Count - 1;
            }

            // The upper check covers a list that has shrunk since the last press: a cursor at 5
            // with two planes steps to 4 and is reset to 0.
            if (planeGameObjectIndex > planeGameObjects.Count - 1)
            {
                planeGameObjectIndex = 0;
            }

            Mediator.CameraController.targetObjectTransform = planeGameObjects[planeGameObjectIndex].transform;
            Mediator.PlaneCameraFollowingName.text = GameContext.Instance.MatchContext.GameParameters.GetPlayer(planeGameObjects[planeGameObjectIndex].GetPlaneController().PlayerUniqueIndex).NickName;
        }

        /// <summary>
        /// Moves the spectator camera to the next friendly plane. With 3 planes, cursor 2 steps to
        /// 3 and wraps to 0.
        /// </summary>
        public void NextPlaneClick()
        {
            PlayUISound();
            var planeGameObjects = GetMyPlanes();
            if (planeGameObjects.Count == 0)
                return;
            planeGameObjectIndex++;
            if (planeGameObjectIndex < 0)
            {
                planeGameObjectIndex = planeGameObjects.Count - 1;
            }

            if (planeGameObjectIndex > planeGameObjects.Count - 1)
            {
                planeGameObjectIndex = 0;
            }

            Mediator.CameraController.targetObjectTransform = planeGameObjects[planeGameObjectIndex].transform;
            Mediator.PlaneCameraFollowingName.text = GameContext.Instance.MatchContext.GameParameters.GetPlayer(planeGameObjects[planeGameObjectIndex].GetPlaneController().PlayerUniqueIndex).NickName;
        }
        
        /// <summary>
        /// Hides the results and leaves the room. Since MatchInfo is set and exitPressed is false,
        /// OnLeftRoom then opens the rewards panel.
        /// </summary>
        public void ResultsContinue()
        {
            PlayUISound();
            Mediator.ResultsPanel.gameObject.SetActive(false);
            Mediator.NetworkManager.LeaveRoom();
        }

        public void AwardsContinue()
        {
            Mediator.NetworkManager.LeaveRoom();
        }
        
        /// <summary>
        /// Spawns the plane chosen on the spawn screen, or shows the choose-plane hint when none is
        /// chosen. The auto-spawn timer is stopped in both cases.
        /// </summary>
        public void OnSpawnClick()
        {
            PlayUISound();
            Mediator.SpawnPlanePanel.StopAutoSpawnTimer();
            if (Mediator.SpawnPlanePanel.ChosenPlane != null)
            {
                HideSpawnGUI();
                DisplayGameplayHUD();
                // Takes one of the chosen consumable from the local player's counts.
                if (Mediator.ConsumablesPanel.chosenCons != null)
                    switch ((ConsumableType)Mediator.ConsumablesPanel.chosenCons)
                {
                    case ConsumableType.Speed:
                        GameContext.Instance.Player.Consumables.SpeedCount--;
                        break;
                    case ConsumableType.Damage:
                        GameContext.Instance.Player.Consumables.DamageCount--;
                        break;
                    case ConsumableType.Shield:
                        GameContext.Instance.Player.Consumables.ShieldCount--;
                        break;
                }
                Mediator.Joystick.InitJoystick(false);
                SpawnPlayer(Mediator.SpawnPlanePanel.ChosenPlane);
                // Audio moves to the plane listener only after SpawnPlayer has created the plane.
                SoundManager.Instance.SetPlaneListenerActive();
                // The remaining count still includes the plane just spawned. With three selected,
                // the first spawn sends the Plane1 event, then Plane2, then Plane3 for the last.
                switch(GameContext.Instance.MatchContext.PlanesSelectedForFight.Count)
                {
                    case 1:
                        GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlayMatchPlane3Event(GameContext.Instance.Player, 
                            Mediator.SpawnPlanePanel.ChosenPlane.PlaneId, Mediator.ConsumablesPanel.chosenCons));
                        break;
                    case 2:
                        GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlayMatchPlane2Event(GameContext.Instance.Player, 
                            Mediator.SpawnPlanePanel.ChosenPlane.PlaneId, Mediator.ConsumablesPanel.chosenCons));
                        break;
                    case 3:
                        GameContext.Instance.SendAnalyticsEvent(Stat.GetGamePlayMatchPlane1Event(GameContext.Instance.Player, 
                            Mediator.SpawnPlanePanel.ChosenPlane.PlaneId, Mediator.ConsumablesPanel.chosenCons));
                        break;
                }
            }
            else
            {
                Mediator.ChoosePlaneInfo.Show("");
            }
        }

        /// <summary>
        /// Sets up the match when the controller wakes. The status and the hangars are prepared
        /// before the handlers are registered, and the handlers before the ready event is sent, so
        /// the first RoomData compares against WaitingForFirstPlayerLoaded and damage events find
        /// the hangars.
        /// </summary>
        protected override void AdditionalAwake()
        {
            SoundManager.Instance.SwitchToBattlePlaylist();
            CurrentGameStatus = GameStatus.WaitingForFirstPlayerLoaded;
            InitHangars();
            Mediator.Joystick.InitJoystick(false);
            Mediator.Joystick.JoystickMovementEvent.Subscribe(JoystickMoved);
            Mediator.NetworkManager.OnLeftRoomEvent.Subscribe(OnLeftRoom);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.GetGameDataEvent, RoomData);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.SpawnedEvent, OtherPlayerSpawned);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.DamageEvent, PlaneDamaged);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.DestructibleObjectDamageEvent, BuildingDamaged);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.DestroyEvent, PlaneDestroyed);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.DestructibleObjectDestroyedEvent, BuildingDestroyed);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.RoundTimerEvent, RoundTimer);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.SpawnBotEvent, SpawnBot);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.LinkBotEvent, OnBotLinked);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.PlayerLeftEvent, OnPlayerLeft);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.FightRewardsEvent, FightRewardsReceived);
            Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.PlaneDataEvent, PlaneDataIncoming);
            Mediator.ConnectionManager.OnReconnect.Subscribe(Reconnect);

            Mediator.NetworkManager.SendToOthers(new PlayerIsReadyEvent(), false,true);

            // Started by name so that OnDestroy can stop it with StopCoroutine(string).
            StartCoroutine("CheckInternetConnection");
            
            // Until the TutorialCombat4 step is complete, an NPC line is shown before the first
            // spawn, and closing it moves the tutorial to the Spawn step.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.TutorialCombat4))
            {
                Mediator.NpcTalkingPanel.Init(Mediator,"fighttutorial_spawn",() =>
                {
                    Mediator.TutorialManager.SetTutorialStep(TutorialStep.Spawn);
                },false);
            }

            if (GameContext.Instance.MatchContext.GameParameters.Mode == GameMode.Tutorial)
            {
                Mediator.TopPanel.SetActive(false);
            }
            
            // The stalling button is hidden in single-player modes and in the tutorial, and shown
            // otherwise.
            if(GameContext.Instance.MatchContext.GameParameters.IsSinglePlayerMode() || GameContext.Instance.MatchContext.GameParameters.Mode == GameMode.Tutorial){
                Mediator.StallingButton.gameObject.SetActive(false);
            }else{
                Mediator.StallingButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Each frame, while the client is in a room, refreshes the counters and watches for the
        /// tutorial's hangar hint.
        /// </summary>
        void Update()
        {
            if (!Mediator.NetworkManager.IsConnectedToRoom)
                return;
            // Instant frame rate from the last frame: a deltaTime of 0.02 gives 50.
            var fps = 1/Time.deltaTime;
            var ping = PhotonNetwork.networkingPeer.RoundTripTime;
            
            if (Time.time - lastCountersRefreshTime > 0.5f)
            {
                fpsDeltaTime += (Time.deltaTime - fpsDeltaTime) * 0.1f;
                Mediator.FpsCounter.text = string.Format("FPS: {0}", (int)fps);
                Mediator.PingCounter.text = string.Format("Ping: {0}", ping);
                
                lastCountersRefreshTime = Time.time;
            }

            // In the tutorial, the third hint is checked each frame until the advice panel reports
            // it as shown. It appears once the local plane is within 40 units of the first enemy
            // hangar in the list.
            if (GameContext.Instance.GameMode == GameMode.Tutorial && (!Mediator.AdvicePanel.WasShown("battle_advice_3")))
            {
                var firstHangar = Mediator.Hangars.FirstOrDefault(h => h.Team != GameContext.Instance.MatchContext.MyTeam);

                var playerGo = GetPlaneGameObject(GameContext.Instance.MatchContext.MyUniqueIndex);

                if ((firstHangar != null) && (playerGo != null) && (firstHangar.gameObject.transform.position - playerGo.transform.position).magnitude < 40)
                {
                    StartCoroutine(Mediator.AdvicePanel.Init(Mediator,"battle_advice_3",0f));   
                }
            }
        }

        /// <summary>
        /// Removes the network handlers and room subscription registered in AdditionalAwake, clears
        /// two of the receiver events, returns audio to the battle listener and stops the
        /// connection check by name.
        /// </summary>
        void OnDestroy()
        {
            Mediator.NetworkManager.OnLeftRoomEvent.Unsubscribe(OnLeftRoom);
            Mediator.NetworkManager.UnregisterEventHandler(RoomData);
            Mediator.NetworkManager.UnregisterEventHandler(OtherPlayerSpawned);
            Mediator.NetworkManager.UnregisterEventHandler(PlaneDestroyed);
            Mediator.NetworkManager.UnregisterEventHandler(PlaneDamaged);
            Mediator.NetworkManager.UnregisterEventHandler(OnPlayerLeft);
            Mediator.NetworkManager.UnregisterEventHandler(OnBotLinked);
            Mediator.NetworkManager.UnregisterEventHandler(SpawnBot);
            PlaneDataReceiverEvent.Clear();
            ConsumableActivatedReceiverEvent.Clear();
            Mediator.NetworkManager.UnregisterEventHandler(RoundTimer);
            Mediator.NetworkManager.UnregisterEventHandler(BuildingDamaged);
            Mediator.NetworkManager.UnregisterEventHandler(BuildingDestroyed);
            Mediator.NetworkManager.UnregisterEventHandler(OnPlayerLeft);
            Mediator.NetworkManager.UnregisterEventHandler(FightRewardsReceived);
            Mediator.NetworkManager.UnregisterEventHandler(PlaneDataIncoming);
            Mediator.ConnectionManager.OnReconnect.Unsubscribe(Reconnect);
            SoundManager.Instance.SetBattleListenerActive();
            StopCoroutine("CheckInternetConnection");
        }
    }
}
