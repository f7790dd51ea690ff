using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    /// <summary>
    /// Says which plane is under repair and for how long. The InfoPanel on the same object shows
    /// and hides it.
    /// </summary>
    public class PlaneIsRepairingMessage : MonoBehaviour
    {
        public Text PlaneName;
        public Text TimerText;

        /// <summary>
        /// RepairSecondsRemaining is as of LastPlayerUpdateTime, so the elapsed seconds are taken
        /// off: 600 left and 90 elapsed shows 00:08:30.
        /// </summary>
        public void UpdatePanel(MainMenuMediator mediator, PlayerPlane plane)
        {
            int offset = (int)(DateTime.Now - GameContext.Instance.LastPlayerUpdateTime).TotalSeconds;
            TimeSpan time = TimeSpan.FromSeconds(Math.Max(plane.RepairSecondsRemaining - offset, 0));
            PlaneName.text = plane.Plane.UiName;
            TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        }
    }
}
