/*
 * Lists the planes chosen for the fight as SpawnPlaneItem tiles and keeps ChosenPlane in step with
 * the checked tile. DrawSelectedPlayerPlanes rebuilds the tiles and selects the first one. Once
 * the plane-selection tutorial step is done, it also starts a timer that triggers spawning through
 * the mediator's controller after AutoSpawnSeconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class SpawnPlanePanel : MonoBehaviour
    {
        List<SpawnPlaneItem> SpawnPlaneItems = new List<SpawnPlaneItem>();

        private GamePlayScreenMediator _mediator;

        [HideInInspector]
        public PlayerPlane ChosenPlane;

        public GameObject SpawnPlaneItem;
        public int AutoSpawnSeconds;

        private void OnPlaneCollectionItemClick(SpawnPlaneItem item)
        {
            // The click sound is optional; when UIClick is missing the sound is skipped.
            if (_mediator.UIClick != null)
            {
                _mediator.UIClick.Play();
            }

            ChosenPlane = item.PlayerPlane;
            
            // The clicked tile stays checked, and so does any tile whose plane has the same Id.
            foreach (var spawnPlaneItem in SpawnPlaneItems.Where(p => p.PlayerPlane != null && p.PlayerPlane.Id != item.PlayerPlane.Id))
            {
                spawnPlaneItem.UncheckPlane();
            }
        }

        private IEnumerator AutoSpawnTimer()
        {
            // AutoSpawnSeconds is an int, so the delay is in whole seconds only.
            yield return new WaitForSeconds(AutoSpawnSeconds);

            _mediator.Controller.OnSpawnClick();
        }

        public void StopAutoSpawnTimer()
        {
            // StopCoroutine with a name only stops coroutines started with the same name, which is
            // why the timer is started by its string name.
            StopCoroutine("AutoSpawnTimer");
        }

        public void DrawSelectedPlayerPlanes(GamePlayScreenMediator mediator)
        {
            _mediator = mediator;
            // ChosenPlane stays null when no planes are selected for the fight.
            ChosenPlane = null;

            foreach (Transform child in gameObject.transform)
            {
                Destroy(child.gameObject);
            }

            SpawnPlaneItems.Clear();
            var planes = GameContext.Instance.MatchContext.PlanesSelectedForFight;
            
            foreach (var playerPlane in planes)
            {
                var spawnPlaneItemGo = Instantiate(SpawnPlaneItem);
                var spawnPlaneItem = spawnPlaneItemGo.GetComponent<SpawnPlaneItem>();
                if (spawnPlaneItem == null)
                    throw new Exception("No SpawnPlaneItem component");

                spawnPlaneItem.InitValues(mediator, playerPlane, playerPlane.PlaneId, playerPlane.Plane.UiName);
                spawnPlaneItem.SetMethodToInvokeOnClick(OnPlaneCollectionItemClick);
                spawnPlaneItem.UncheckPlane();
                
                spawnPlaneItemGo.transform.SetParent(gameObject.transform, false);
                SpawnPlaneItems.Add(spawnPlaneItem);
            }
            
            // Clicking the first tile through OnClick sets ChosenPlane and plays the click sound,
            // just as a user click would.
            if (SpawnPlaneItems.Count()>0)
            {
                SpawnPlaneItems.FirstOrDefault().OnClick();
            }

            if (mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.SelectPlane))
            {
                StartCoroutine("AutoSpawnTimer");
            }
        }
    }
}
