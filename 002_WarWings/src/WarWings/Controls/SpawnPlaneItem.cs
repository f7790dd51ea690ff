/*
 * One plane tile on the spawn panel. InitValues binds a PlayerPlane and loads its picture through
 * the mediator by plane id. A click shows the name panel and the check mark, then reports the item
 * to the callback set by SetMethodToInvokeOnClick.
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class SpawnPlaneItem : MonoBehaviour
    {
        public Image PlaneImage;
        public Text PlaneName;
        public GameObject PlaneNamePanel;
        public GameObject CheckImage;

        public PlayerPlane PlayerPlane;

        private Action<SpawnPlaneItem> callback;

        public void InitValues(MediatorBase mediator, PlayerPlane playerPlane, int planeId, string planeName)
        {
            PlayerPlane = playerPlane;
            PlaneImage.sprite = mediator.GetPlaneImageFromResourceByPlaneId(planeId);
            PlaneName.text = planeName;
            // A fresh item starts unchecked with its name hidden.
            PlaneNamePanel.SetActive(false);
            CheckImage.SetActive(false);
        }

        public void CheckPlane()
        {
            PlaneNamePanel.SetActive(true);
            CheckImage.SetActive(true);
        }

        public void UncheckPlane()
        {
            PlaneNamePanel.SetActive(false);
            CheckImage.SetActive(false);
        }

        public void SetMethodToInvokeOnClick(Action<SpawnPlaneItem> callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// The callback must be set before the first click, because it is invoked without a null
        /// check. The item checks itself first, so the callback sees it already checked.
        /// </summary>
        public void OnClick()
        {
            CheckPlane();
            callback.Invoke(this);
        }
    }
}
