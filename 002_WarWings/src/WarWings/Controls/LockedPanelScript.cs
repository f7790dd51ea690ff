/*
 * Fills a locked upgrade-slot panel. It finds the plane entry with the same model whose
 * UpgradeSlots equals the slot, and shows that entry's PlaneLevel as the unlock condition.
 */
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Helpers;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class LockedPanelScript : MonoBehaviour
    {
        public Text LockedText;
        public Text ConditionText;

        public void UpdatePanel(MediatorBase mediator, int slotNo, MS.Data.Entity.Plane plane)
        {         
            LockedText.text = mediator.Localize("locked_button");
            
            var evolution = mediator.NetworkManager.Storage.Planes.FirstOrDefault(p => p.ModelId == plane.ModelId && p.UpgradeSlots == slotNo);
            // If no entry matches, an error naming the slot number is reported.
            if (evolution == null)
            {
                MyLogger.LogErrorWithThrow(string.Format("No evolution for slot {0}", slotNo));
            }
            
            // The placeholder is replaced literally rather than through string.Format, so other
            // braces in the localized text are left alone.
            ConditionText.text = mediator.Localize("locked_condition").Replace("{0}", evolution.PlaneLevel.ToString());
        }
    }
}
