/*
 * Lets the player pick the planes for the next battle. The grid in PlayerPlanesCollection holds
 * one item per unlocked plane. Picking an item adds its plane to SelectedPlanes, disables the item
 * and redraws the selected panel, which shows the picks followed by empty slots up to
 * _maxPlanesSelect. The grid items' own IsChecked and IsRepairing flags decide whether a click
 * selects, deselects or reports a repair. UpdatePanel must compute _maxPlanesSelect from the game
 * mode's parameters before either side is built. Go either loads the lobby scene or, in fireteam
 * play, sends a ready request and waits for the other members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Helpers;
using WarWings.Levels;

namespace WarWings.Controls
{
    public class SquadPanelScript : MyPanel {
        public Text DeathMatchTimerText;
        public Button DeathMatchButton;
        public GameObject PlayerPlanesCollection;
        public GameObject SelectedPlanesCollection;
        public GameObject PlayerPlanesCollectionItem;
        public GameObject SelectedPlanesCollectionItem;
        public InfoPanel BadPlanesCount;
        public GameObject EmptyPlaneSlot;
        public Button ButtonGo;
        public Text BUttonGoText;
 
        /// <summary>
        /// Limit on picks for the current mode, taken from GetPlanesCountForBattle. It is also the
        /// total number of filled plus empty slots in the selected panel.
        /// </summary>
        private int _maxPlanesSelect;
        /// <summary>
        /// Planes chosen for battle, matched by PlayerPlane.Id. The list is cleared only in
        /// ClosePanel.
        /// </summary>
        private List<PlayerPlane> SelectedPlanes = new List<PlayerPlane>();
        private List<PlayerPlane> AllPlanes = new List<PlayerPlane>();

        private void PlayUISound()
        {
            Mediator.UIClick.Play();
        }

        private void InitSquadGrid()
        {
            AllPlanes = new List<PlayerPlane>(GameContext.Instance.Player.Planes.Where(p=>p.Unlocked));
			// Until the first-fight tutorial step is completed, only planes with PlaneId 3 stay in
			// the grid.
			if(!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.FirstFightCompleted))
				AllPlanes.RemoveAll(p=> p.PlaneId!=3);
            AddAllPlanes();
        }

        private void AddAllPlanes()
        {
            foreach (Transform child in PlayerPlanesCollection.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (var plane in AllPlanes)
            {
                AddPlaneToPlanesGrid(plane);
            }
        }

        /// <summary>
        /// Applies tutorial overrides to one grid item. The first tutorial plane pulses and is
        /// forced enabled, and so does the second tutorial plane once StationaryEnemy is done, even
        /// if either is already selected. While that second step is pending, other planes get a
        /// no-op click handler so they can't be picked.
        /// </summary>
        private void CheckTutorialStep(PlayerPlane plane, PlanesCollectionItem item)
        {
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.UpgradeForSecondPlaneClick) && Mediator.PanelController.IsOpen(MyPanelType.SquadPanel) &&
                plane.PlaneId ==  Mediator.NetworkManager.Storage.GetParameterValue<int>("TutorialFirstPlaneId"))
            {
                item.SetPulsingOn();
                item.Enable();
            }
            else if(!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.OpenSquadSecondPlaneClick) && Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.StationaryEnemy)
			                                                                                                 && Mediator.PanelController.IsOpen(MyPanelType.SquadPanel) && plane.PlaneId == Mediator.NetworkManager.Storage.GetParameterValue<int>("TutorialSecondPlaneId"))
			{
                item.SetPulsingOn();
	            item.Enable();
			}
            else if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.OpenSquadSecondPlaneClick) && Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.StationaryEnemy) &&
                     Mediator.PanelController.IsOpen(MyPanelType.SquadPanel) && plane.PlaneId != Mediator.NetworkManager.Storage.GetParameterValue<int>("TutorialSecondPlaneId"))
            {
                // Replaces the handler set in AddPlaneToPlanesGrid, so this item ignores clicks
                // until the grid is rebuilt.
                item.SetMethodToInvokeOnClick(p => { });
            }
        }

        private void AddPlaneToPlanesGrid(PlayerPlane plane)
        {
            var itemObject = Instantiate(PlayerPlanesCollectionItem);
            itemObject.GetComponent<PlanesCollectionItem>().PlaneImage.sprite = Mediator.GetPlaneImageFromResourceByPlaneId(plane.PlaneId);
            itemObject.GetComponent<PlanesCollectionItem>().AbilityImage.sprite = Mediator.GetAbilitySprite(plane.AbilityType);
            itemObject.transform.SetParent(PlayerPlanesCollection.transform, false);
            var item = itemObject.GetComponent<PlanesCollectionItem>();
			// Rebuilt items for planes that are already picked start out disabled.
			if (SelectedPlanes.Any(p => p.Id == plane.Id))
			{
				item.Disable();
			}
			item.SetPlane(Mediator, plane);
            item.SetMethodToInvokeOnClick(OnPlaneCollectionItemClick);
            // Runs last so the tutorial can override both the disabled state and the click
            // handler.
            CheckTutorialStep(plane, item);
        }

        private void EnablePlaneInCollection(PlayerPlane plane)
        {
            foreach (Transform collectionItem in PlayerPlanesCollection.transform)
            {
                var item = collectionItem.GetComponent<PlanesCollectionItem>();
                // Only the item of this player's plane is enabled, and the loop stops there.
                if (item.GetSelectedPlane().Id == plane.Id)
                {
                    item.Enable();
                    CheckTutorialStep(plane, item);
                    return;
                }
            }
        }

        /// <summary>
        /// Clicks are handled in this order. The tutorial hint comes first. If this player is
        /// marked ready in a fireteam, nothing else happens. Otherwise a checked item is
        /// deselected, a repairing plane shows a repair message, and any other plane is added if
        /// the limit allows. At the limit, a click only plays the sound: with _maxPlanesSelect 3
        /// and three picks, a fourth pick is ignored.
        /// </summary>
        private void OnPlaneCollectionItemClick(PlayerPlane plane)
        {
			if (plane.PlaneId == Mediator.NetworkManager.Storage.GetParameterValue<int>("TutorialFirstPlaneId") && !Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.UpgradeForSecondPlaneClick) &&
			    Mediator.PanelController.IsOpen(MyPanelType.SquadPanel))
			{
				Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_squad1",()=>
				{
				},false,false,false,false,false,false,true,false);
			}
            if (GameContext.Instance.IsFireteamPlay() && GameContext.Instance.Fireteam.Any(p => p.CurrentPhotonUserId == Mediator.NetworkManager.PhotonUserId && p.IsReady))
                return;
            PlayUISound();
            if (!IsChecked(plane))
            {
                if (!IsRepairing(plane))
                {
                    if (SelectedPlanes.Count >= _maxPlanesSelect)
                        return;
                    SelectedPlanes.Add(plane);
                    RedrawSelectedPanel();
                    DisablePlaneInCollection(plane);
                }
                else
                {
                    // The repair message is first shown with an empty string and then filled with
                    // this plane's data.
                    Mediator.PlaneIsRepairingMessage.gameObject.GetComponent<InfoPanel>().Show("");
                    Mediator.PlaneIsRepairingMessage.UpdatePanel(Mediator, plane);
                }
            }
            else
            {
                OnDeselectingPlane(plane);
            }
        }

        /// <summary>
        /// Also passed to each selected-panel entry as its deselect callback. Planes are removed by
        /// Id, so every entry with that Id goes.
        /// </summary>
        private void OnDeselectingPlane(PlayerPlane plane)
        {
	        SelectedPlanes.RemoveAll(p => p.Id == plane.Id);
			// After the removal the count is normally below the limit, so the redraw and the
			// re-enabling of the grid item run. The return only triggers if the list still holds
			// _maxPlanesSelect or more entries.
			if (SelectedPlanes.Count >= _maxPlanesSelect)
				return;
			PlayUISound();
	        RedrawSelectedPanel();
	        EnablePlaneInCollection(plane);
        }
        
        /// <summary>
        /// Reads the checked flag from the first grid item whose plane Id matches. It returns false
        /// when no item matches, for example for a plane filtered out by the tutorial.
        /// </summary>
        private bool IsChecked(PlayerPlane plane)
        {
            foreach (Transform collectionItem in PlayerPlanesCollection.transform)
            {
                var item = collectionItem.GetComponent<PlanesCollectionItem>();
                if (item.GetSelectedPlane().Id == plane.Id)
                {
                    return item.IsChecked;
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as IsChecked, but for the repair flag. It returns false when no item
        /// matches.
        /// </summary>
        private bool IsRepairing(PlayerPlane plane)
        {
            foreach (Transform collectionItem in PlayerPlanesCollection.transform)
            {
                var item = collectionItem.GetComponent<PlanesCollectionItem>();
                if (item.GetSelectedPlane().Id == plane.Id)
                {
                    return item.IsRepairing;
                }
            }
            return false;
        }

        private void DisablePlaneInCollection(PlayerPlane plane)
        {
            foreach (Transform collectionItem in PlayerPlanesCollection.transform)
            {
                var item = collectionItem.GetComponent<PlanesCollectionItem>();
                if (item.GetSelectedPlane().Id == plane.Id)
                {
                    item.Disable();
                    return;
                }
            }
        }

        private void DisableAllPlanesInCollection()
        {
            foreach (Transform collectionItem in PlayerPlanesCollection.transform)
            {
                var item = collectionItem.GetComponent<PlanesCollectionItem>();
                item.Disable();
            }
        }

        /// <summary>
        /// Re-enables every grid item whose plane is not in SelectedPlanes, leaving picked ones
        /// disabled.
        /// </summary>
        private void EnableAllPlanesInCollectionExceptSelected()
        {
            foreach (Transform collectionItem in PlayerPlanesCollection.transform)
            {
                var item = collectionItem.GetComponent<PlanesCollectionItem>();
                if (!SelectedPlanes.Any(p => p.Id == item.GetSelectedPlane().Id))
                {
                    item.Enable();
                }
            }
        }

        /// <summary>
        /// Rebuilds the selected panel from scratch. It adds one entry per pick in list order, each
        /// wired to OnDeselectingPlane, and then the empty slots.
        /// </summary>
        private void RedrawSelectedPanel()
        {
            foreach (Transform child in SelectedPlanesCollection.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (var selectedPlane in SelectedPlanes)
            {
                var selectedPlaneItem = Instantiate(SelectedPlanesCollectionItem);
                var planeImg =
                    Mediator.GetPlaneImageFromResourceByPlaneId(selectedPlane.PlaneId);
                selectedPlaneItem.transform.SetParent(SelectedPlanesCollection.transform, false);
                selectedPlaneItem.GetComponent<SelectedPlanes>().ShowSelectedPlane(planeImg, selectedPlane.Plane.UiName, selectedPlane,
                    OnDeselectingPlane);
            }
            FillEmptyPlanes();
		}

        private void FillEmptyPlanes()
        {
            // With a limit of 4 and 1 pick, 3 empty slots are added. If the picks reach or pass
            // the limit, the count is zero or negative and no slot is added.
            var needEmpty = _maxPlanesSelect - SelectedPlanes.Count;
            for (int i = 0; i < needEmpty; i++)
            {
                var emptySlot = Instantiate(EmptyPlaneSlot);
                emptySlot.transform.SetParent(SelectedPlanesCollection.transform, false);
            }
        }

        /// <summary>
        /// Looks up the parameter row for the current game mode and throws when there is none. The
        /// count used is all owned planes, locked or not. With min 3 and max 5, a player owning 2
        /// planes gets 5, owning 4 gets 4, and owning 7 gets 5.
        /// </summary>
        private int GetPlanesCountForBattle()
        {
            var gameParameters =Mediator.NetworkManager.Storage.GameParameters.FirstOrDefault(p => p.Mode == GameContext.Instance.GameMode);
            if (gameParameters == null)
            {
                var exceptionstring = $"No parameters found for mode {GameContext.Instance.GameMode}";
                MyLogger.LogError(exceptionstring);
                throw new Exception(exceptionstring);

            }
            byte min = gameParameters.MinPlanesCount;
            byte max = gameParameters.MaxPlanesCount;
            if (GameContext.Instance.Player.Planes.Count < min)
            {
                MyLogger.LogWarning($"Min planes for this activity is: {min}");
                return max;
            }
            if (GameContext.Instance.Player.Planes.Count >= max)
                return max;
            return GameContext.Instance.Player.Planes.Count;
        }

        public void OnGoClick()
        {
	        PlayUISound();
            int needPlanes = GetPlanesCountForBattle();
            // KingConquest uses its own message key. Both messages replace %1 with the required
            // count.
            if (SelectedPlanes.Count < needPlanes && GameContext.Instance.GameMode == GameMode.KingConquest)
            {
                BadPlanesCount.Show(Mediator.Localize("messagebox_wrongplanecount1").Replace("%1", needPlanes.ToString()));
                return;
            }
            else if (SelectedPlanes.Count < needPlanes)
            {
                BadPlanesCount.Show(Mediator.Localize("messagebox_wrongplanecount").Replace("%1", needPlanes.ToString()));
                return;
            }
            
            // The chosen planes are stored in the shared game context before the scene changes or
            // readiness is signalled.
            GameContext.Instance.InitPlayerPlaneCollection(SelectedPlanes);
            if (!GameContext.Instance.IsFireteamPlay())
            {
                SceneManager.LoadScene(SceneController.LobbyScene);
                return;
            }

            var me = GameContext.Instance.Fireteam.FirstOrDefault(m => m.CurrentPhotonUserId == Mediator.NetworkManager.PhotonUserId);
            if (me == null)
                throw new Exception("Can not find me in fireteam members");
            // Only the fireteam leader sends the game mode; other members send null.
            Mediator.NetworkManager.SendToServer(new PlayerIsReadyToStartMatchRequest { UserId = Mediator.NetworkManager.PhotonUserId, GameMode = me.IsLeader ? (GameMode?)GameContext.Instance.GameMode : null }, true);
            // Four members with one already ready gives 3 not ready minus one, so 2 appears in the
            // waiting text.
            var remainedCount = GameContext.Instance.Fireteam.Count(f => !f.IsReady)-1;
            ButtonGo.interactable = false;
            BUttonGoText.text = Mediator.Localize("waiting_for").Replace("{0}", remainedCount.ToString());
        }

        /// <summary>
        /// Fireteam variant of the Go button; it runs OnGoClick unchanged.
        /// </summary>
        public void OnGoTmClick()
		{
			OnGoClick();
		}

		public override void OpenPanel(List<object> parameters = null)
        {
            gameObject.SetActive(true);
            UpdatePanel();
        }

        /// <summary>
        /// Order matters here: the limit must be set before RedrawSelectedPanel, whose empty slots
        /// depend on it. SelectedPlanes is not cleared here, so existing picks survive a refresh
        /// and come back disabled in the rebuilt grid.
        /// </summary>
        public void UpdatePanel()
        {
            _maxPlanesSelect = GetPlanesCountForBattle();
            InitSquadGrid();
            RedrawSelectedPanel();
            if (GameContext.Instance.IsFireteamPlay())
            {
                BUttonGoText.text = Mediator.Localize("button_go_ready");
            }
            else
            {
                BUttonGoText.text = Mediator.Localize("button_go_go");
            }
        }

	    public override void ClosePanel()
	    {
			// While the purchase-second-plane tutorial step is pending, an open panel does not
			// close and shows a tutorial hint instead.
			if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.PurchaseSecondPlaneCompleted) && IsOpen)
			{
				Mediator.LeftUpperTutorialPanel.Init(Mediator, "hangartutorial_backfromsquad", ()=>
				{
				},false,true,false, false,false,false, false, false);
				return;
			}
			// Clearing and redrawing leaves only empty slots for the next opening.
			SelectedPlanes.Clear();
			RedrawSelectedPanel();
			base.ClosePanel();
		}
	}
}
