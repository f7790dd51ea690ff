/*
 * Runs the hangar main menu. It builds the plane carousel from the player's planes and shows the
 * selected plane's name, cards, stars and repair state. It also sends button clicks either to
 * panels through Mediator.PanelController or to server requests through Mediator.NetworkManager.
 * AdditionalAwake registers the notification and fireteam event handlers, builds the carousel,
 * starts a one-second coroutine, resolves the game mode and selects the first plane; OnDestroy
 * removes those handlers again. CurrentPlane is the shared selection: RefreshCurrentPlane
 * re-points it to the matching entry in GameContext.Instance.Player.Planes by Id, and the view,
 * repair, evolve and upgrade code all read it. Every second the coroutine recomputes the repair
 * countdown, walks the tutorial hint rules, disables the spin button and updates the small-token
 * counter.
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
using MS.Data.Entity.Boxes;
using MS.Data.Entity.Chats;
using MS.Data.Entity.Wallet;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.GamePlay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Helpers;
using WarWings.Levels;
using WarWings.Mediators;

namespace WarWings.Controllers
{
    /// <summary>
    /// Reaches every panel, manager and network call through Mediator; AdditionalAwake is its setup
    /// step and OnDestroy undoes the subscriptions made there.
    /// </summary>
    public class MainMenuController : ControllerBase<MainMenuMediator>
    {
        /// <summary>
        /// Set while a hint from CheckTutorialStatus or ShowTutorial is up. CheckTutorialStatus
        /// returns at once while it is true, so the one-second timer does not open a new hint over
        /// the current one. Hint close callbacks and HideTutorialPanel clear it again.
        /// </summary>
        private bool _isTutorialShown;
        /// <summary>
        /// Written only by CheckRepair: true while the current plane still has repair seconds left.
        /// CheckTutorialStatus reads it to decide whether to offer the repair hint.
        /// </summary>
        private bool _isRepairPanelShown;
        /// <summary>
        /// Within this class it is assigned only in RefreshCurrentPlane, always from an entry of
        /// Player.Planes. It is null until AdditionalAwake or a carousel selection sets it, and
        /// CheckRepair, EvolveClick, RepairClick, MoveTo and OnUpgradeClick dereference it.
        /// </summary>
        public PlayerPlane CurrentPlane;

        /// <summary>
        /// Called each second by OneSecondTimer. Past the guard it tests every hint rule in order
        /// and does not stop at the first match, so several Init calls can run in one pass. Most
        /// rules need an earlier step completed and a given panel open. This gives the chain
        /// HangarIntro, first flight intro, box, goals, deathmatch, then player menu, with the
        /// remaining hints tied to whichever panel is open.
        /// </summary>
        private void CheckTutorialStatus()
        {
            if (_isTutorialShown)
            {
                return;
            }
            // First visit to the hangar: the flag is set before Init, so the next tick returns at
            // the guard while the intro is showing.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.HangarIntro))
            {
                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_intro",
                    () =>
                    {
                        // On close the intro step is recorded. The flight intro hint is then
                        // chained at once, with the flag cleared so later ticks can still re-offer
                        // it.
                        _isTutorialShown = true;
                        Mediator.TutorialManager.SetTutorialStep(TutorialStep.HangarIntro | TutorialStep.HangarIntro);
                        if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.HangarIntro) && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.FirstFlightIntro))
                        {
                            _isTutorialShown = false;
                            Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_flightintro",
                                () =>
                                {
                                }, wingmanShow: true);
                        }
                    }, false, true);
            }
            // Clears the flag so the next pass comes back here. This keeps being offered until
            // FirstFlightIntro is completed somewhere else.
            if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.HangarIntro) && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.FirstFlightIntro))
            {
                _isTutorialShown = false;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_flightintro",
                    () =>
                    {
                    }, wingmanShow: true);
            }
            // The squad hint appears only while the squad panel is open. Its close callback
            // records no step, so Squad has to be completed elsewhere for this rule to stop
            // matching.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Squad)
                && Mediator.PanelController.IsOpen(MyPanelType.SquadPanel))
            {
                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_squad",
                    () =>
                    {
                    }, leaveShow: true);
            }

            // Needs FirstFlight done and the main panel open. BoxIntro is not recorded here, and
            // AdditionalAwake later treats BoxIntro as the trigger for marking BoxOpen.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.BoxIntro) &&
                Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.FirstFlight)
                && Mediator.PanelController.IsOpen(MyPanelType.MainPanel))
            {

                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_box",
                    () =>
                    {
                    }, boxesShow: true);
            }

            // Follows the box step: it is offered once BoxOpen is completed and the main panel is
            // open, and nothing here records Goals.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Goals) &&
                Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.BoxOpen) && Mediator.PanelController.IsOpen(MyPanelType.MainPanel))
            {

                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_goals",
                    () =>
                    {
                    }, goalsShow: true);
            }

            // Unlike the hints above, this close callback records its step and clears the flag, so
            // the following hint can match on a later tick.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.DeathmatchGameMode) &&
                Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Goals) && Mediator.PanelController.IsOpen(MyPanelType.MainPanel))
            {

                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_dmmode",
                    () =>
                    {
                        _isTutorialShown = false;
                        Mediator.TutorialManager.SetTutorialStep(TutorialStep.DeathmatchGameMode);
                    }, true, deathmatchShow: true
                    );
            }

            // Final link of the chain, reached only after the deathmatch hint was closed; closing
            // it records OpenPlayerMenuTutorial.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.OpenPlayerMenuTutorial)
                && Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.DeathmatchGameMode) && Mediator.PanelController.IsOpen(MyPanelType.MainPanel))
            {

                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_complete",
                    () =>
                    {
                        _isTutorialShown = false;
                        Mediator.TutorialManager.SetTutorialStep(TutorialStep.OpenPlayerMenuTutorial);
                    }, leaveShow: true
                );

            }

            // Depends on _isRepairPanelShown, which CheckRepair sets earlier in the same
            // OneSecondTimer tick for the selected plane.
            if (_isRepairPanelShown && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Repair))
            {

                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_repair",
                    () =>
                    {
                        _isTutorialShown = false;
                        Mediator.TutorialManager.SetTutorialStep(TutorialStep.Repair);
                    }, leaveShow: true);

            }
            // These last three hints follow the panel that is open rather than the step chain, and
            // each is recorded as done when its hint is closed.
            if (Mediator.PanelController.IsOpen(MyPanelType.UpgradeCards) && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Upgrade))
            {
                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_upgrade",
                    () =>
                    {
                        _isTutorialShown = false;
                        Mediator.TutorialManager.SetTutorialStep(TutorialStep.Upgrade);
                    }, leaveShow: true);
            }
            if (Mediator.PanelController.IsOpen(MyPanelType.UnlockPlanePanel) && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.NewPlaneUnlocked))
            {
                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_planeunlocked",
                    () =>
                    {
                        _isTutorialShown = false;
                        Mediator.TutorialManager.SetTutorialStep(TutorialStep.NewPlaneUnlocked);
                    }, leaveShow: true);
            }
            if (Mediator.PanelController.IsOpen(MyPanelType.FriendsPanel) && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.SocialOpened))
            {
                _isTutorialShown = true;
                Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_socialopened",
                    () =>
                    {
                        _isTutorialShown = false;
                        Mediator.TutorialManager.SetTutorialStep(TutorialStep.SocialOpened);
                    }, leaveShow: true);
            }
        }

        /// <summary>
        /// Shows the hint for any step on demand. It ignores the guard flag and the step conditions
        /// that CheckTutorialStatus applies.
        /// </summary>
        public void ShowTutorial(TutorialStep tutorialStep)
        {
            _isTutorialShown = true;
            
            // The text key is the step's enum name in lower case, e.g. Squad gives
            // "hangartutorial_squad". Closing the hint marks that step completed.
            Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_" + tutorialStep.ToString().ToLower(),
                () =>
                {
                    _isTutorialShown = false;
                    Mediator.TutorialManager.SetTutorialStep(tutorialStep);
                }, leaveShow: true);
        }


        /// <summary>
        /// Deactivates the panel without recording any step, so CheckTutorialStatus can show the
        /// same hint again on the next tick if its condition still holds.
        /// </summary>
        public void HideTutorialPanel()
        {
            _isTutorialShown = false;
            Mediator.LeftUpperTutorialPanel.gameObject.SetActive(false);
        }


        /// <summary>
        /// Called once from AdditionalAwake, after the main panel is opened. The rating panel opens
        /// only when all four checks pass. The stored B-rank count must equal
        /// Mediator.RateBCountToShowRateUs exactly, the last rank's int value must be at most
        /// Rank.B's, the shown flag must not be 1, and the player level must have reached
        /// LevelToShowRateUs. PlayerPrefs.GetInt gives 0 for a missing key. So with a required
        /// count of 3, a stored count of 4 never opens it.
        /// </summary>
        private void CheckIfNeedToShowRateUs()
        {
            var ranksB = PlayerPrefs.GetInt("RanksBCount");
            var rateUsWasShown = PlayerPrefs.GetInt("RateUsWasShown"); //0 is false
            var lastReceivedRank = PlayerPrefs.GetInt("LastReceivedRank");
            var levelToShowRateUs = Mediator.NetworkManager.Storage.GetParameterValue<int>("LevelToShowRateUs");

            if (ranksB == Mediator.RateBCountToShowRateUs && lastReceivedRank <= (int)Rank.B && rateUsWasShown != 1 && GameContext.Instance.Player.Level >= levelToShowRateUs)
            {
                Mediator.PanelController.OpenPanel(MyPanelType.RateUsPanel);
            }
        }

        private void HideCurrencyPanel()
        {
        }

        private void HideChatPanel()
        {
        }

        private void HideMainScreenPanel()
        {

        }


        private void ShowMainScreenPanel()
        {

        }

        /// <summary>
        /// Carousel order: index i here matches the CarouselItem index given in
        /// InstantiatePlaneCollection and the index MoveTo passes to the rotator.
        /// </summary>
        readonly List<PlayerPlane> PlanesCollection = new List<PlayerPlane>();

        /// <summary>
        /// Rebuilds the list from the player's planes and redraws the carousel. Until BoxOpen is
        /// completed, only planes whose PlaneId is 3 remain, so a player without one reaches the
        /// exception.
        /// </summary>
        public void InitPlayerPlaneCollection()
        {
            PlanesCollection.Clear();
            PlanesCollection.AddRange(GameContext.Instance.Player.Planes);
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.BoxOpen))
            {
                PlanesCollection.RemoveAll( p => p.PlaneId != 3);
            }

            if (PlanesCollection.Count > 0)
            {
                InstantiatePlaneCollection(PlanesCollection);
            }
            else
            {
                throw new Exception("Player has no planes!");
            }
        }

        /// <summary>
        /// Replaces every item under PlaneUIContent with one image per plane, laid out in a
        /// horizontal row centred on the standard prefab's x.
        /// </summary>
        void InstantiatePlaneCollection(List<PlayerPlane> Planes)
        {
            var togglesArray = Mediator.PlaneUIContent.GetComponent<RectTransform>().GetComponentsInChildren<Toggle>();

            foreach (var toggle in togglesArray)
            {
                // DestroyImmediate removes the old toggles now rather than at the end of the
                // frame, so they do not sit beside the new items while this frame lays them out.
                DestroyImmediate(toggle.gameObject);
            }

            var objectSize = Mediator.StandartPlanePrefab.GetComponent<RectTransform>().sizeDelta;

            // Each slot is the prefab width plus a 50-unit gap.
            var sizeX = (int)(objectSize.x + 50);

            // Integer arithmetic, multiplied before halving. With width 200, sizeX is 250, and 3
            // planes give -(750 / 2) + 50 = -325, so the items land at -325, -75 and 175 from the
            // prefab's x.
            var startPositionX = -(sizeX * Planes.Count / 2) + 50;

            for (var i = 0; i < Planes.Count; i++)
            {
                var sprite = Mediator.GetPlaneImageFromResourceByPlaneId(Planes[i].PlaneId);

                var itemObject = new GameObject();
                var image = itemObject.AddComponent<Image>();
                image.sprite = sprite;

                var carouselItem = itemObject.AddComponent<CarouselItem>();
                carouselItem.index = i;
                carouselItem.plane = Planes[i];
                carouselItem.onSelect = ViewPlaneParameters;

                // Locked planes are drawn as black silhouettes but still get a carousel slot and a
                // selection callback.
                if (!Planes[i].Unlocked)
                {
                    image.color = Color.black;
                }

                var toggle = itemObject.AddComponent<Toggle>();
                // The toggle is not clickable by itself; it only joins the ToggleGroup on
                // Mediator.Carousel.
                toggle.interactable = false;

                toggle.group = Mediator.Carousel.GetComponent<ToggleGroup>();

                carouselItem.Init();

                // Only the first item starts on, and its OnToggleValueChanged(true) is called
                // directly so it is in the selected state as soon as the carousel is built.
                if (i == 0)
                {
                    toggle.isOn = true;
                    carouselItem.OnToggleValueChanged(true);
                }

                // Uses the prefab's x plus the running offset and its y and z. It is applied as
                // anchoredPosition after parenting with worldPositionStays false.
                var pos = new Vector3
                {
                    x = Mediator.StandartPlanePrefab.transform.position.x + startPositionX,
                    y = Mediator.StandartPlanePrefab.transform.position.y,
                    z = Mediator.StandartPlanePrefab.transform.position.z
                };

                itemObject.transform.SetParent(Mediator.PlaneUIContent.transform, false);

                itemObject.GetComponent<RectTransform>().anchoredPosition = pos;

                itemObject.GetComponent<RectTransform>().sizeDelta = objectSize;

                startPositionX += sizeX;
            }
            // Stretches the content rect to its parent. It is widened by the width of all slots
            // plus one more, e.g. 4 planes at 250 give offsetMax.x 1250, and is inset 100 units at
            // top and bottom.
            var rectTarnsform = Mediator.PlaneUIContent.GetComponent<RectTransform>();

            rectTarnsform.anchorMax = new Vector2(1, 1);
            rectTarnsform.anchorMin = new Vector2(0, 0);

            rectTarnsform.offsetMax = new Vector2((Planes.Count * sizeX) + sizeX, -100);
            rectTarnsform.offsetMin = new Vector2(0, 100);
        }

        /// <summary>
        /// Enables the deathmatch button only while the first DeathMatch schedule, in list order,
        /// spans the current local time. Otherwise it disables the button and shows a countdown to
        /// the earliest future start, or a not-available text when none is left. UTC times are
        /// converted to local before comparing with DateTime.Now.
        /// </summary>
        void UpdateDmButton()
        {
            var deathMath = Mediator.NetworkManager.Storage.GameParameters.FirstOrDefault(g => g.Mode == GameMode.DeathMatch);

            if (deathMath == null)
            {
                Mediator.DeathMatchButton.interactable = false;
                MyLogger.LogError("DeathMatch game mode was not found");
                return;
            }

            var activeShedule = deathMath.Schedules.FirstOrDefault(s => s.StartDateUtc.ToLocalTime() <= DateTime.Now && s.EndDateUtc.ToLocalTime() > DateTime.Now);
            if (activeShedule == null)
            {
                Mediator.DeathMatchButton.interactable = false;

                var nextShedule = deathMath.Schedules.OrderBy(s => s.StartDateUtc).FirstOrDefault(s => s.StartDateUtc.ToLocalTime() > DateTime.Now);

                if (nextShedule != null)
                {
                    var seconds = (int)(nextShedule.StartDateUtc.ToLocalTime() - DateTime.Now).TotalSeconds;
                    var startIn = Mediator.Localize("dm_starts_in");

                    var ts = TimeSpan.FromSeconds(seconds);
                    // Countdown as days:hours:minutes:seconds with two digits each, e.g. 90061
                    // seconds reads 01:01:01:01.
                    Mediator.DeathMatchTimerText.text = $"{startIn} {ts.Days:D2}:{ts.Hours:D2}:{ts.Minutes:D2}:{ts.Seconds:D2}";
                }
                else
                {
                    Mediator.DeathMatchTimerText.text = Mediator.Localize("dm_is_not_available");
                }
            }
            else
            {
                Mediator.DeathMatchButton.interactable = true;

                var seconds = (int)(activeShedule.EndDateUtc.ToLocalTime() - DateTime.Now).TotalSeconds;
                var endsIn = Mediator.Localize("dm_ends_in");

                var ts = TimeSpan.FromSeconds(seconds);
                Mediator.DeathMatchTimerText.text = $"{endsIn} {ts.Days:D2}:{ts.Hours:D2}:{ts.Minutes:D2}:{ts.Seconds:D2}";
            }
        }

        /// <summary>
        /// Looks the plane up by Id instead of keeping the passed object. This way a PlayerPlane
        /// built with only an Id, as MoveTo does, resolves to the full entry. If no entry matches,
        /// CurrentPlane stays as it was.
        /// </summary>
        private void RefreshCurrentPlane(PlayerPlane plane)
        {
            for (int i = 0; i < GameContext.Instance.Player.Planes.Count; i++)
            {
                if (GameContext.Instance.Player.Planes[i].Id == plane.Id)
                {
                    CurrentPlane = GameContext.Instance.Player.Planes[i];
                    return;
                }
            }
        }

        /// <summary>
        /// RepairSecondsRemaining is counted from GameContext.LastPlanesUpdateTime, so the seconds
        /// since then are subtracted. Example: 600 remaining, updated 120 seconds ago, leaves 480.
        /// The panel then shows CalcRemainingPrice for 480 out of the plane's RepairSeconds. At 0
        /// or below the panel is hidden and the flag cleared.
        /// </summary>
        private void CheckRepair()
        {
            var deltaTime = (int)(DateTime.Now - GameContext.Instance.LastPlanesUpdateTime).TotalSeconds;
            if (CurrentPlane.RepairSecondsRemaining - deltaTime > 0)
            {
                var remainingTime = CurrentPlane.RepairSecondsRemaining - deltaTime;
                var totalRepairTime = CurrentPlane.Plane.RepairSeconds;
                var remainingPrice = Mediator.NetworkManager.Storage.CalcRemainingPrice(remainingTime, CurrentPlane.Plane.RepairPrice, totalRepairTime);
                Mediator.RepairPanel.UpdatePanel(remainingPrice, CurrentPlane.Plane.RepairCurrency, remainingTime, Mediator);
                _isRepairPanelShown = true;
            }
            else
            {
                Mediator.RepairPanel.HidePanel();
                _isRepairPanelShown = false;
            }
        }

        /// <summary>
        /// Shows remaining daily small-box tokens against the DailySmallBoxTokens limit parameter,
        /// e.g. "3 / 5". It reads Player.DailySmallBoxTokensRemaining, not the wallet quantity that
        /// ShowOpenChestPanel checks.
        /// </summary>
        private void UpdateCounters()
        {
            Mediator.SmallTokensOnPlayerButtonCounter.text = string.Format("{0} / {1}", GameContext.Instance.Player.DailySmallBoxTokensRemaining, Mediator.NetworkManager.Storage.GetParameterValue<int>("SmallBoxTokensDailyLimit"));
        }

        /// <summary>
        /// Started in AdditionalAwake; Unity stops it when the GameObject is destroyed or
        /// deactivated. The first pass runs after one second. CheckRepair comes before
        /// CheckTutorialStatus so the repair hint sees a fresh _isRepairPanelShown.
        /// </summary>
        IEnumerator OneSecondTimer()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                CheckRepair();
                CheckTutorialStatus();
                CheckSpin();
                UpdateCounters();
            }
        }

        #region NetworkCallBacks
        /// <summary>
        /// Passed as both success and error callback by ChangeNameClick, so it branches on Success:
        /// on failure it shows an error text and leaves the panel open.
        /// </summary>
        private void ChangeNameCallBack(MsOperationResponse response)
        {
            if (!response.Success)
            {
                Mediator.ChangeNameError.text = "Change name error";
                return;
            }

            Mediator.ChangeNamePanel.SetActive(false);
        }

        /// <summary>
        /// Replaces the stored fireteam and id with the event's values, closes every open panel and
        /// shows the fireteam panel with the new members.
        /// </summary>
        public void PlayerJoinedFireteamReceived(byte[] eventBody)
        {
            var request = PlayerJoinedFireteamEvent.Deserialize(eventBody);
            GameContext.Instance.Fireteam = request.FireteamMembers;
            GameContext.Instance.FIreteamId = request.FireteamId;

            Mediator.PanelController.CloseAllPanels();
            ShowMainScreenPanel();
            Mediator.FireteamPanel.gameObject.SetActive(true);
            Mediator.FireteamPanel.UpdatePanel(Mediator, request.FireteamMembers, request.FireteamId);
        }

        /// <summary>
        /// Same state update as a join, but no panels are closed. CheckIsReady then loads the lobby
        /// if every remaining member is ready.
        /// </summary>
        public void PlayerLeftFireteamReceived(byte[] eventBody)
        {
            var request = PlayerLeftFireteamEvent.Deserialize(eventBody);
            GameContext.Instance.Fireteam = request.FireteamMembers;
            GameContext.Instance.FIreteamId = request.FireteamId;

            Mediator.FireteamPanel.gameObject.SetActive(true);
            Mediator.FireteamPanel.UpdatePanel(Mediator, request.FireteamMembers, request.FireteamId);

            CheckIsReady();
        }

        public void NotificationReceived(byte[] eventBody)
        {
            var request = NotificationEvent.Deserialize(eventBody);

            Mediator.NotificationsPanel.GetComponent<NotificationPanelScript>().AddNotification(request.Notification);
        }

        /// <summary>
        /// Besides refreshing the fireteam, it can record the leader's chosen mode. When the last
        /// member turns ready, CheckIsReady loads the lobby scene.
        /// </summary>
        public void PlayerIsReadyToStartMatch(byte[] eventBody)
        {
            var request = PlayerIsReadyToStartMatchEvent.Deserialize(eventBody);
            GameContext.Instance.Fireteam = request.FireteamMembers;
            GameContext.Instance.FIreteamId = request.FireteamId;

            // A null mode or TeamPlay leaves the leader's last chosen mode as it was.
            if (request.GameMode != null && request.GameMode != GameMode.TeamPlay)
                GameContext.Instance.FIreteamLaderChosenGameMode = request.GameMode;

            Mediator.FireteamPanel.UpdatePanel(Mediator, request.FireteamMembers, request.FireteamId);

            CheckIsReady();


        }

        /// <summary>
        /// Ignores the response content and only re-reads and redraws the current plane.
        /// </summary>
        public void WatchAdResponse(MsOperationResponse response)
        {
            RefreshPlane();
        }
        #endregion

        /// <summary>
        /// Moves the carousel to the plane with the given player-plane Id. First throws if
        /// CurrentPlane is no longer in PlanesCollection, for example after the list was rebuilt
        /// under the tutorial filter.
        /// </summary>
        public void MoveTo(int playerPlaneId)
        {
            var plane = new PlayerPlane { Id = playerPlaneId };
            // The requested id may be out of the carousel list, which under the tutorial filter
            // holds only one plane.
            var currentPlaneIndex = PlanesCollection.IndexOf(PlanesCollection.First(p => p.Id == CurrentPlane.Id));
            var targetIndex = PlanesCollection.IndexOf(PlanesCollection.FirstOrDefault(p => p.Id == plane.Id));

            // Same slot, or a plane out of the carousel: nothing moves and the shown parameters
            // are not refreshed.
            if (targetIndex < 0 || targetIndex - currentPlaneIndex == 0) return;


            Mediator.rotator.MoveToIndex(targetIndex);
            RefreshCurrentPlane(plane);
            ViewPlaneParameters(CurrentPlane);
        }

        /// <summary>
        /// Used after server operations: re-resolves CurrentPlane by Id in Player.Planes and
        /// redraws its parameters.
        /// </summary>
        public void RefreshPlane()
        {
            RefreshCurrentPlane(CurrentPlane);
            ViewPlaneParameters(CurrentPlane);
        }

        /// <summary>
        /// On success it redraws first, then opens the evolved-plane panel with the plane Id as its
        /// one argument; on failure it only logs.
        /// </summary>
        private void EvolveCompleted(MsOperationResponse response)
        {
            if (!response.Success)
            {
                MyLogger.LogError("Evolve failed :" + response.Message);
                return;
            }

            RefreshPlane();
            Mediator.PanelController.OpenPanel(MyPanelType.EvolvedPlanePanel, new List<object> { CurrentPlane.Id });
        }

        private void RepairCompleted(MsOperationResponse response)
        {
            if (!response.Success)
            {
                MyLogger.LogError("Reparing failed :" + response.Message);
                return;
            }

            RefreshPlane();
        }

        /// <summary>
        /// Toggles the player sub-panel's active state on each call.
        /// </summary>
        public void ShowPlayerSubPanel()
        {
            if (Mediator.PlayerSubPanel.activeSelf)
            {
                Mediator.PlayerSubPanel.SetActive(false);
            }
            else
            {
                Mediator.PlayerSubPanel.SetActive(true);
            }
        }

        private void ShowIapPanel(ShopItemType itemType)
        {
            Mediator.PanelController.OpenPanel(MyPanelType.IapBank, new List<object> { itemType });
        }

        public void ShowFriendsPanel()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.FriendsPanel);
        }

        public void ShowMailPanel()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.MailPanel);
        }

        public void ShowRatingsPanel()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.PlayersRating);
        }

        public void ShowChatPanel()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.GlobalChatPanel, new List<object> { ChatType.GlobalChat, "global" });
        }

        public void ShowGoalsPanel()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.GoalsPanel);
        }

        /// <summary>
        /// Before BoxOpen is completed, the tutorial box opens whatever the token count. Otherwise
        /// the wallet must hold at least SmallBoxTokensToOpenBox tokens. Example: 2 held with 5
        /// needed shows the empty_small_box text with {1} replaced by 2 and {2} by 5.
        /// </summary>
        public void ShowOpenChestPanel()
        {
            var smallTokens = Mediator.NetworkManager.Storage.GetSmallBoxTokens();

            var smallTokensCounter = GameContext.Instance.Player.Wallet.GetAvailableQuantity(smallTokens.Id);

            var smallTokensToOpenBox = (uint)Mediator.NetworkManager.Storage.GetParameterValue<int>("SmallBoxTokensToOpenBox");

            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.BoxOpen))
            {
                Mediator.PanelController.OpenPanel(MyPanelType.OpenChest, new List<object> { BoxType.FirstTutorialBox });
            }
            else
            {
                if (smallTokensCounter >= smallTokensToOpenBox)
                {
                    Mediator.PanelController.OpenPanel(MyPanelType.OpenChest, new List<object> { BoxType.Small });
                }
                else
                {
                    Mediator.EmptyBoxInfo.Show(Mediator.Localize("empty_small_box").Replace("{1}", $"{smallTokensCounter}").Replace("{2}", $"{smallTokensToOpenBox}"));
                }
            }
        }

        /// <summary>
        /// Same token check as the small box against LargeBoxTokensToOpenBox, with no tutorial
        /// branch.
        /// </summary>
        public void ShowOpenLargeChestPanel()
        {
            var largeTokens = Mediator.NetworkManager.Storage.GetLargeBoxTokens();

            var largeTokensCounter = GameContext.Instance.Player.Wallet.GetAvailableQuantity(largeTokens.Id);

            var largeTokensToOpenBox = (uint)Mediator.NetworkManager.Storage.GetParameterValue<int>("LargeBoxTokensToOpenBox");

            if (largeTokensCounter >= largeTokensToOpenBox)
            {
                Mediator.PanelController.OpenPanel(MyPanelType.OpenChest, new List<object> { BoxType.Large });
            }
            else
            {
                Mediator.EmptyBoxInfo.Show(Mediator.Localize("empty_large_box").Replace("{1}", $"{largeTokensCounter}").Replace("{2}", $"{largeTokensToOpenBox}"));
            }
        }


        /// <summary>
        /// Hands CurrentPlane to the upgrade-cards panel as its only argument.
        /// </summary>
        public void OnUpgradeClick()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.UpgradeCards, new List<object> { CurrentPlane });
        }

        public void AddToFireTeamClicked()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.FriendsPanel);
        }

        public void OpenPlanesCollectionClick()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.PlanesCollection);
        }

        /// <summary>
        /// Stores the TutorialFirstPlaneId parameter as the training plane in GameContext, then
        /// loads the bomb tutorial scene, which leaves this menu.
        /// </summary>
        public void OnStartTrainingClick()
        {
            var first3DTutorialPlaneId = Mediator.NetworkManager.Storage.GetParameterValue<int>("TutorialFirstPlaneId");

            GameContext.Instance.SetPlaneIdToStartTraining(first3DTutorialPlaneId);

            var ability = CurrentPlane.AbilityParameters.AbilityType;

            SceneManager.LoadScene(SceneController.BombTutorialScene);

        }

        /// <summary>
        /// Compares snapshots taken before a request with Player.Planes now. A plane counts as new
        /// if its Id was locked before and is not locked now, or if it is unlocked now and its Id
        /// was not in the earlier collection. Example: locked before [5, 7], collection before [1,
        /// 5, 7]; afterwards 5 and a new plane 9 are unlocked, giving [5, 9].
        /// </summary>
        public void CheckUnlockedPlanes(List<int> LockedPlanesBeforeRequest, List<int> PlanesCollectionBeforeRequest)
        {

            var lockedPlanesAfterRequest = GameContext.Instance.Player.Planes.Where(p => !p.Unlocked)
                .Select(p => p.Id).ToList();
            var newUnlockedPlanes = LockedPlanesBeforeRequest
                .Where(p => !lockedPlanesAfterRequest.Exists(l => l == p)).Select(p => (object)p).ToList();


            newUnlockedPlanes.AddRange(GameContext.Instance.Player.Planes.Where(p => p.Unlocked && !PlanesCollectionBeforeRequest.Exists(c => c == p.Id))
                .Select(p => (object)p.Id).ToList());

            // The unlock panel needs a non-empty earlier collection. When it cannot open, the
            // carousel is rebuilt through Mediator.Controller only if the plane count grew.
            if (PlanesCollectionBeforeRequest.Any() && newUnlockedPlanes.Any())
            {
                Mediator.PanelController.OpenPanel(MyPanelType.UnlockPlanePanel, newUnlockedPlanes);
            }
            else if (PlanesCollectionBeforeRequest.Count() < GameContext.Instance.Player.Planes.Count())
            {

                Mediator.Controller.InitPlayerPlaneCollection();
            }
        }

        /// <summary>
        /// Disables the spin button on every call, from AdditionalAwake and from each timer tick.
        /// </summary>
        public void CheckSpin()
        {
            Mediator.SpinButton.interactable = false;
        }


        public void ShowSCIapPanel()
        {
            ShowIapPanel(ShopItemType.SC);
        }

        public void ShowHCIapPanel()
        {
            ShowIapPanel(ShopItemType.HC);
        }

        /// <summary>
        /// Prefills the current nickname and caps input at 20 characters before showing the panel.
        /// </summary>
        public void ShowChangeNamePanel()
        {
            Mediator.ChangeNameInput.text = GameContext.Instance.Player.NickName;
            Mediator.ChangeNameInput.characterLimit = 20;
            Mediator.ChangeNamePanel.SetActive(true);
        }

        /// <summary>
        /// Writes the name from GetClearName back into the input so the player sees what will be
        /// sent. Names shorter than 4 characters, or equal to the current nickname, are refused
        /// locally and no request is sent.
        /// </summary>
        public void ChangeNameClick()
        {
            var request = new ChangeNameRequest(Mediator.ChangeNameInput.text);
            Mediator.ChangeNameInput.text = request.GetClearName();
            if (request.GetClearName().Length < 4)
            {
                Mediator.ChangeNameError.text = $"Minimum 4 symbols";
                return;
            }
            if (request.GetClearName() == GameContext.Instance.Player.NickName)
            {
                Mediator.ChangeNameError.text = $"Change name first";
                return;
            }
            Mediator.NetworkManager.SendToServer(request, callback: ChangeNameCallBack, errorCallback: ChangeNameCallBack);
        }

        /// <summary>
        /// Serves as CarouselItem.onSelect and is also called by MoveTo, RefreshPlane and
        /// AdditionalAwake. It re-resolves the plane by Id and then draws CurrentPlane, which stays
        /// the previous selection if the Id is not found. The stars panel is hidden for locked
        /// planes.
        /// </summary>
        private void ViewPlaneParameters(PlayerPlane plane)
        {
            Mediator.UIAlternativeClick.Play();
            RefreshCurrentPlane(plane);
            plane = CurrentPlane;

           
            Mediator.PlaneName.text = plane.Plane.UiName;


            Mediator.CardsPanelWithEvolve.UpdatePanel(Mediator,plane,"");

            CheckRepair();

            Mediator.StarsPanel.UpdatePanel(plane.PlaneLevel);
            if (!plane.Unlocked)
            {
                Mediator.StarsPanel.gameObject.SetActive(false);
            }
            else
            {
                Mediator.StarsPanel.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// No fireteam means nothing to do. Otherwise the lobby loads only when no member has
        /// IsReady false, which also holds for an empty member list.
        /// </summary>
        public void CheckIsReady()
        {
            if (GameContext.Instance.Fireteam is null)
                return;

            if (!GameContext.Instance.Fireteam.Any(m => !m.IsReady))
            {
                SceneManager.LoadScene(SceneController.LobbyScene);
            }
        }

        public void OnFuseClick()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.FuseCards);
        }


        /// <summary>
        /// Sets the global mode to DeathMatch before opening the squad panel.
        /// </summary>
        public void OnDmButtonClick()
        {
            GameContext.Instance.GameMode = GameMode.DeathMatch;
            Mediator.UIClick.Play();
            Mediator.PanelController.OpenPanel(MyPanelType.SquadPanel);
        }


        /// <summary>
        /// Returns false and opens the bank on the matching tab when the balance is below the
        /// price, e.g. 40 HC against a price of 50. Any currency other than HC and SC is not
        /// checked and returns true.
        /// </summary>
        public bool IsEnoughMoneyOpenIap(Currency currency, int price)
        {
            switch (currency)
            {
                case Currency.HC:
                    if (GameContext.Instance.Player.HC < price)
                    {
                        Mediator.PanelController.OpenPanel(MyPanelType.IapBank, new List<object> { ShopItemType.HC });
                        return false;
                    }

                    break;
                case Currency.SC:
                    if (GameContext.Instance.Player.SC < price)
                    {
                        Mediator.PanelController.OpenPanel(MyPanelType.IapBank, new List<object> { ShopItemType.SC });
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// The next evolution comes from the plane's model id and level. A null result means none
        /// exists, and only a log entry is written.
        /// </summary>
        public void EvolveClick()
        {
            Mediator.UIClick.Play();

            var nextPlaneParameters = Mediator.NetworkManager.Storage.GetNextEvolution(CurrentPlane.ModelId, CurrentPlane.PlaneLevel);
            if (nextPlaneParameters != null)
            {
                // Short of money, IsEnoughMoneyOpenIap opens the bank on the price's currency.
                if (IsEnoughMoneyOpenIap(nextPlaneParameters.EvolveCurrency, nextPlaneParameters.EvolvePrice))
                {
                    Mediator.NetworkManager.SendToServer(new EvolveRequest(CurrentPlane.Id), callback: EvolveCompleted);
                }
            }
            else
            {
                MyLogger.LogError($"Unable to evolve: next plane is null for plane: {CurrentPlane.Id}");
            }
        }

        /// <summary>
        /// Sends an instant repair request for CurrentPlane; RepairCompleted redraws the plane on
        /// success and logs on failure.
        /// </summary>
        public void RepairClick()
        {
            Mediator.UIClick.Play();
            Mediator.NetworkManager.SendToServer(new InstantRepairRequest(CurrentPlane.Id), callback: RepairCompleted);
        }

        public void onNextPlaneClick()
        {
            Mediator.UIClick.Play();

        }
        public void onPrevPlaneClick()
        {
            Mediator.UIClick.Play();
        }

        /// <summary>
        /// Resets the billboard and label. Before FirstFlight the mode is Tutorial; after it, a
        /// player level above 1 gives TeamPlay and level 1 or below gives SinglePlay.
        /// </summary>
        public void SetDefaultGameMode()
        {

            Mediator.LevelButtonImage.sprite = Mediator.ResourceController.ArizonaBillboard;
            Mediator.GameModeName.text = Mediator.Localize("team_deathmatch");

            if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.FirstFlight))
            {
                if (GameContext.Instance.Player.Level > 1)
                {
                    GameContext.Instance.GameMode = GameMode.TeamPlay;
                }
                else
                {
                    GameContext.Instance.GameMode = GameMode.SinglePlay;
                }
            }
            else
            {
                GameContext.Instance.GameMode = GameMode.Tutorial;
            }
        }

        public void onGoClicked()
        {
            Mediator.UIClick.Play();
            Mediator.PanelController.OpenPanel(MyPanelType.SquadPanel);
        }


        public void onSpinClicked()
        {
            Mediator.UIClick.Play();
            Mediator.PanelController.OpenPanel(MyPanelType.SpinPanel);
        }
        public void onSettingsClicked()
        {
            Mediator.UIClick.Play();
            Mediator.PanelController.OpenPanel(MyPanelType.SettingsPanel);
        }


        public void OnBackFriendsClicked()
        {
            Mediator.UIClick.Play();
        }





        void onconnectedToMaster()
        {

        }




        /// <summary>
        /// Casts the response to GetFriendsResponse and stores the friends' Ids in
        /// GameContext.FriedsIds.
        /// </summary>
        private void GetFriendsCallback(MsOperationResponse response)
        {
            var op = response as GetFriendsResponse;

            if (!op.Success)
            {
                MyLogger.LogError($"GetFriendsResponse error: {op.Message}");
            }

            GameContext.Instance.FriedsIds = op.Friends.Select(f => f.Id).ToList();
        }


        public void OpenChooseModePanel()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.ChooseGameMode);
        }

        /// <summary>
        /// GameContext.GameMode receives the mode exactly as passed. The local copy is then
        /// resolved, and that resolved value, with the map name, goes to ChangeProperty.
        /// </summary>
        public void SetChosenGameMode(GameMode mode, string mapName)
        {
            GameContext.Instance.GameMode = mode;
            GameContext.Instance.MapName = mapName;
            var sandboxFinish = Mediator.NetworkManager.Storage.GetParameterValue<int>("SandboxFinish");
            // Accepted modes are TeamPlay, SinglePlay, Tutorial, FreeDeathMatch,
            // SinglePlayDeathMatch and DeathMatch; any other value throws
            // ArgumentOutOfRangeException.
            switch (mode)
            {
                // TeamPlay has no statements of its own and shares the block below. With
                // SandboxFinish at 100, a player with 99 points gets SinglePlay and one
                // with 100 gets TeamPlay, whichever of the three came in.
                case GameMode.TeamPlay:

                case GameMode.SinglePlay:
                case GameMode.Tutorial:


                    Mediator.GameModeName.text = Mediator.Localize("team_deathmatch");

                    if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.FirstFlight))
                    {
                        if (GameContext.Instance.Player.SandboxPoints >= sandboxFinish)
                        {
                            mode = GameMode.TeamPlay;
                        }
                        else
                        {
                            mode = GameMode.SinglePlay;
                        }
                    }
                    else
                    {
                        mode = GameMode.Tutorial;
                    }

                    break;

                // Both deathmatch variants resolve by the sandbox threshold alone, with no
                // FirstFlight check: at or above SandboxFinish gives FreeDeathMatch, below it
                // SinglePlayDeathMatch.
                case GameMode.FreeDeathMatch:
                case GameMode.SinglePlayDeathMatch:
                    Mediator.GameModeName.text = Mediator.Localize("deathmatch");
                    if (GameContext.Instance.Player.SandboxPoints >= sandboxFinish)
                    {
                        mode = GameMode.FreeDeathMatch;
                    }
                    else
                    {
                        mode = GameMode.SinglePlayDeathMatch;
                    }

                    break;

                // Scheduled DeathMatch is passed through unchanged; only the label is set.
                case GameMode.DeathMatch:
                    Mediator.GameModeName.text = Mediator.Localize("deathmatch");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            // The billboard sprite follows the map name for every accepted mode.
            Mediator.LevelButtonImage.sprite = Mediator.GetBillboardSprite(mapName);

            GameContext.Instance.ChangeProperty("gameMode", mode);
            GameContext.Instance.ChangeProperty("mapName", mapName);
        }

        protected override void AdditionalAwake()
        {
            // Handlers are registered by sub-code here and removed by delegate in OnDestroy, so
            // each method passed here must also be listed there.
            Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.SendNotoficationToPlayer, NotificationReceived);
            Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.PlayerJoinedFireteam, PlayerJoinedFireteamReceived);
            Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.PlayerLeftFireteam, PlayerLeftFireteamReceived);
            Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.PlayerIsReadyToStartMatch, PlayerIsReadyToStartMatch);


            Mediator.NetworkManager.OnConnectToMasterEvent.Subscribe(onconnectedToMaster);

            // When GameContext reports fireteam play, the panel is rebuilt from the members and id
            // already stored there; otherwise it is hidden.
            if (GameContext.Instance.IsFireteamPlay())
            {
                Mediator.FireteamPanel.gameObject.SetActive(true);
                Mediator.FireteamPanel.UpdatePanel(Mediator, GameContext.Instance.Fireteam, GameContext.Instance.FIreteamId);

            }
            else
            {
                Mediator.FireteamPanel.gameObject.SetActive(false);
            }




            // Throws when the player has no planes, and then nothing below runs, the timer
            // included. It also runs before the BoxOpen step is marked further down,
            // so the tutorial filter still applies on this visit.
            InitPlayerPlaneCollection();

            // Only the presence of the DailyChanges key matters here; its value is not read.
            if (PlayerPrefs.HasKey("DailyChanges"))
            {
                Mediator.DailyGoalsAlert.SetActive(true);
            }
            else
            {
                Mediator.DailyGoalsAlert.SetActive(false);
            }

            // Started after the carousel is built, so its first CheckRepair finds CurrentPlane set
            // by the code below.
            StartCoroutine(OneSecondTimer());

            // Picks the first daily goal whose value has reached its target but is not yet
            // completed. The claim message is shown only after the Goals tutorial step.
            var goalForPlayerForClaim =
                GameContext.Instance.DailyGoals.FirstOrDefault(
                    g => g.CurrentGoalValue >= g.DailyGoal.GoalValue && g.Completed == false);

            if (goalForPlayerForClaim != null && Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Goals))
            {
                Mediator.ClaimGoalMessage.UpdatePanel(Mediator, goalForPlayerForClaim);
            }

            CheckSpin();

            // Covers a master connection made before the subscription above by calling the same
            // handler directly.
            if (Mediator.NetworkManager.IsConnectedToMasterServer)
            {
                onconnectedToMaster();
            }

            // The main panel is opened before the rate-us check, so a rating panel opened there
            // comes after it.
            Mediator.PanelController.OpenPanel(MyPanelType.MainPanel);

            CheckIfNeedToShowRateUs();


            // Reaching the hangar after the box intro is recorded as BoxOpen. That step gates
            // ShowOpenChestPanel's tutorial box and the goals hint.
            if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.BoxIntro) && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.BoxOpen))
            {
                Mediator.TutorialManager.SetTutorialStep(TutorialStep.BoxOpen);
            }
            // Stores the mode as it came in, then resolves the sandbox and training variants.
            // GameContext.GameMode must hold one of the modes listed there; any other,
            // TeamPlay included, throws here.
            SetChosenGameMode(GameContext.Instance.GameMode, GameContext.Instance.MapName);

            // Takes the first carousel item, which the tutorial filter may have left alone.
            var plane = PlanesCollection.FirstOrDefault();
            // An empty carousel leaves CurrentPlane unset; InitPlayerPlaneCollection has already
            // thrown in that case.
            if (plane != null)
            {
                RefreshCurrentPlane(plane);
                ViewPlaneParameters(CurrentPlane);
            }
        }

        /// <summary>
        /// Removes the four event handlers and the connection subscription added in
        /// AdditionalAwake, so the network manager stops calling into this destroyed component.
        /// </summary>
        void OnDestroy()
        {
            Mediator.NetworkManager.UnregisterEventHandler(NotificationReceived);
            Mediator.NetworkManager.UnregisterEventHandler(PlayerJoinedFireteamReceived);
            Mediator.NetworkManager.UnregisterEventHandler(PlayerLeftFireteamReceived);
            Mediator.NetworkManager.UnregisterEventHandler(PlayerIsReadyToStartMatch);

            Mediator.NetworkManager.OnConnectToMasterEvent.Unsubscribe(onconnectedToMaster);

        }

    }



}
