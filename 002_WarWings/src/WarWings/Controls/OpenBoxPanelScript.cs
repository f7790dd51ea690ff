/*
 * Opens a loot box and claims its contents. OpenPanel needs the BoxType as its first parameter and
 * may take a ready BoxOpenResult as its second. Without that result, it snapshots the player's
 * plane IDs and locked plane IDs, then asks the server to open the box. Either way, the items
 * reach UpdatePanel, which resets the cards, shows the chest sprite and decides whether to show
 * the reroll button. Tapping the chest animates it and spawns one card per item. Reroll watches an
 * ad and reopens the same box under the current open id. Claim sends the open id, refreshes the
 * plane views against the snapshots and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.Stats;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Helpers;

namespace WarWings.Controls
{
    public class OpenBoxPanelScript : MyPanel 
    {
        public GameObject CardCollectionItem;
        public GameObject ConsPrefab;
        public GameObject CardPrefab;
        public GameObject ScPrefab;
        public GameObject HcPrefab;
        public GameObject LittlePrefab;

        public GameObject CardsPanel;
        public GameObject LittlePanel;

        public CanvasGroup ChestPanel;
        public Image ChestImage;
        public Animator ChestAnimator;
        public Button RerollButton;

        /// <summary>
        /// Locked plane IDs captured just before a server open request. After the claim, they are
        /// compared with the new state to find planes that became unlocked. When a BoxOpenResult is
        /// supplied, they keep their earlier values.
        /// </summary>
        private List<int> LockedPlanesBeforeRequest = new List<int>();
        private List<int> PlanesCollectionBeforeRequest = new List<int>();

        /// <summary>
        /// Set by the first chest tap and reset on each OpenPanel. While it is true, UpdatePanel
        /// spawns cards at once, so rerolled items appear without another tap.
        /// </summary>
        private bool _isChestTapped = false;
        private BoxType _typeToOpen;
        /// <summary>
        /// The server's identifier for the current opening. Claim and reroll both send it back.
        /// </summary>
        private string _openId = "";
        List<BoxItem> _boxItems = new List<BoxItem>();
        private BoxOpenResult _boxOpenResult;

        /// <summary>
        /// A failed response or an unexpected type is logged and leaves the panel and the open id
        /// unchanged.
        /// </summary>
        private void BoxOpened(MsOperationResponse response)
        {
            if (!response.Success)
            {
                MyLogger.LogError("OpenBoxError: " + response.Message);
                return;
            }

            OpenBoxInNewWayResponse resp = response as OpenBoxInNewWayResponse;
            if (resp == null)
            {
                MyLogger.LogError("OpenBoxError: cannot CastToBaseType response");
                return;
            }

            OnGetItems(resp.Type, resp.Items, resp.OpenId);
        }

        /// <summary>
        /// The items are drawn first, then _openId is replaced with the id of this opening.
        /// </summary>
        private void OnGetItems(BoxType boxType, List<BoxItem> boxItems, string openId)
        {
            UpdatePanel(Mediator, boxType, boxItems);
            _openId = openId;
        }

        public override void OpenPanel(List<object> parameters = null)
        {
            // parameters[0] must be a boxed BoxType, because the cast below throws for any other
            // type.
            if (parameters == null || parameters.Count == 0)
            {
                MyLogger.LogError("Input parameters are null for OpenBoxPanel");
                return;
            }

            _isChestTapped = false;
            // The tutorial step is set on every open, not only the first one.
            Mediator.TutorialManager.SetTutorialStep(TutorialStep.AfterFirstRewardLootbox);
            Mediator.Controller.HideTutorialPanel();

            _typeToOpen = (BoxType) parameters[0];

            _boxOpenResult = null;
            // A second parameter that is not a BoxOpenResult logs an error and returns before the
            // panel is shown or any request is sent.
            if (parameters.Count > 1)
            {
                _boxOpenResult = parameters[1] as BoxOpenResult;
                if (_boxOpenResult == null)
                {
                    MyLogger.LogError("Second input parameter is not boxopenresult for OpenBoxPanel");
                    return;
                }
            }

            if (_boxOpenResult == null)
            {
                // Snapshots are taken before the request, so the claim step can tell newly added
                // or newly unlocked planes from old ones.
                PlanesCollectionBeforeRequest = GameContext.Instance.Player.Planes.Select(p => p.Id).ToList();
                LockedPlanesBeforeRequest =
                    GameContext.Instance.Player.Planes.Where(p => !p.Unlocked).Select(p => p.Id).ToList();

                Mediator.NetworkManager.SendToServer(new OpenBoxInNewWayRequest(_typeToOpen), true,
                    BoxOpened);
            }
            else if (_boxOpenResult != null)
            {
                OnGetItems(_typeToOpen, _boxOpenResult.Items, _boxOpenResult.OpenId);
            }
            // Analytics is sent when opening starts, before the items arrive.
            GameContext.Instance.SendAnalyticsEvent(Stat.GetMainScreenBoxOpenedEvent(GameContext.Instance.Player));
            RerollButton.gameObject.SetActive(true);
        }

        public void UpdatePanel(
            Mediators.MainMenuMediator mediator,
            BoxType type,
            List<BoxItem> items)
        {
            Mediator = mediator;

            ClearAll();

            // The chest panel blocks clicks until a card's spawn coroutine clears the flag 2
            // seconds after the tap.
            ChestPanel.blocksRaycasts = true;
            _boxItems = items;
            ChestImage.sprite = mediator.GetBoxSprite(type);
            gameObject.SetActive(true);

            // Reroll is hidden when no reroll ad is available or the tutorial is not complete.
            if (!GameContext.Instance.IsAdAvailable(AdWatchType.BoxReroll, Mediator))
            {
                RerollButton.gameObject.SetActive(false);
            }

            if (!mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Complete))
            {
                RerollButton.gameObject.SetActive(false);
            }

            if (_isChestTapped)
            {
                SpawnStuff();
            }
        }

        void Update()
        {

        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so cleared cards disappear on the next
        /// frame.
        /// </summary>
        void ClearAll()
        {
            foreach (Transform child in CardsPanel.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            foreach (Transform child in LittlePanel.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// On success, this runs the same cleanup, plane refresh and close that OnClaimClick
        /// already runs right after sending.
        /// </summary>
        private void OnCLaimResponse(MsOperationResponse response)
        {
            if (!response.Success)
            {
                MyLogger.LogError("OnCLaimResponse: " + response.Message);
                return;
            }

            ClaimBoxItemsResponse resp = response as ClaimBoxItemsResponse;
            if (resp == null)
            {
                MyLogger.LogError("OnCLaimResponse: cannot CastToBaseType response");
                return;
            }

            ClearAll();
            ChestAnimator.SetBool("tapped", false);

            Mediator.Controller.RefreshPlane();

            // Once OpenFirstPlane is done, newly unlocked planes are found by comparing the
            // snapshots. Before that, the collection is rebuilt and the view moves to the last
            // plane in the player's list.
            if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.OpenFirstPlane))
            {
                Mediator.Controller.CheckUnlockedPlanes(LockedPlanesBeforeRequest, PlanesCollectionBeforeRequest);
            }
            else
            {
                Mediator.Controller.InitPlayerPlaneCollection();
                var lastPlaneId = GameContext.Instance.Player.Planes.LastOrDefault().Id;
                Mediator.Controller.MoveTo(lastPlaneId);
            }

            ClosePanel();
        }

        /// <summary>
        /// Claiming does nothing until the tutorial reaches Complete. ShowTutorial sets that step 2
        /// seconds after the first chest tap.
        /// </summary>
        public void OnClaimClick()
        {
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Complete))
            {
                return;
            }

            // The panel is cleared and closed right away, without waiting for the claim response.
            Mediator.NetworkManager.SendToServer(
                new ClaimBoxItemsRequest(_openId, _typeToOpen)
                , true, OnCLaimResponse);

            ClearAll();
            ChestAnimator.SetBool("tapped", false);

            Mediator.Controller.RefreshPlane();

            if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.OpenFirstPlane))
            {
                Mediator.Controller.CheckUnlockedPlanes(LockedPlanesBeforeRequest, PlanesCollectionBeforeRequest);
            }
            else
            {
                Mediator.Controller.InitPlayerPlaneCollection();
                var lastPlaneId = GameContext.Instance.Player.Planes.LastOrDefault().Id;
                Mediator.Controller.MoveTo(lastPlaneId);
            }

            ClosePanel();
        }

        public void OnRerollClick()
        {
            // Only a completed ad sends the reroll. The request carries the current _openId, and
            // BoxOpened handles the answer as a new set of items and a new open id.
            GameContext.Instance.ShowRewardedVideo((result) =>
                {
                    if (result)
                    {
                        Mediator.NetworkManager.SendToServer(
                            new OpenBoxInNewWayRequest(_typeToOpen) { BoxOpenId = _openId }, true, BoxOpened);
                    }
                }, "chest_reroll");
            // The button is hidden as soon as the ad starts, whatever the ad's result, so each
            // opening allows one reroll attempt.
            RerollButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each item becomes a card built by the mediator and placed on CardsPanel. Each card gets
        /// its own delayed spawn coroutine.
        /// </summary>
        private void SpawnStuff()
        {
            foreach (var item in _boxItems)
            {
                var card = Instantiate(Mediator.GetCard(item.ItemType, item.DefinedQuantity,item.ItemId, 1),
                    CardsPanel.transform);
                StartCoroutine(SpawnStuff(card));
            }
        }

        public void chestTap()
        {
            // The sound plays on every tap, while the animation and spawning happen only on the
            // first tap.
            Mediator.OpenChestSound.Play();
            if (_isChestTapped)
            {
                return;
            }
            ChestAnimator.SetBool("tapped", true);
            _isChestTapped = true;
            SpawnStuff();
            StartCoroutine(ShowTutorial());
        }

        /// <summary>
        /// After 2 seconds, the Complete tutorial step is shown if not already done, and then it is
        /// recorded as done.
        /// </summary>
        IEnumerator ShowTutorial()
        {
            yield return new WaitForSeconds(2f);
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Complete))
            {
                Mediator.Controller.ShowTutorial(TutorialStep.Complete);
            }
            Mediator.TutorialManager.SetTutorialStep(TutorialStep.Complete);
        }

        /// <summary>
        /// Two seconds after a card appears, its FlyingStuffSpawner runs if it has one, and the
        /// chest stops blocking clicks. With no items, no coroutine starts and the block stays.
        /// </summary>
        IEnumerator SpawnStuff(GameObject card)
        {
            yield return new WaitForSeconds(2f);
            var spawner = card.GetComponent<FlyingStuffSpawner>();
            if (spawner != null)
            {
                spawner.Spawn();
            }
            ChestPanel.blocksRaycasts = false;
        }
    }

}
