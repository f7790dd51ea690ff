/*
 * Lets the player pick one consumable (speed, damage or shield), or none, during a match, and
 * shows how many of each remain. Start hides the whole panel in four-player fireteam mode.
 * Otherwise it copies the three counts into local caches and labels, then calls ResetPanel. Update
 * polls the player's counts each frame and rewrites a label only when its cached count changes.
 * Each click handler either toggles its own consumable off or selects it and unchecks the other
 * two, so at most one panel is checked at a time.
 */
using WarWings.Context;
using MS.Data.Entity;
using UnityEngine;

namespace WarWings.Controls
{
    public class ConsumablesPanelInteractiveScript: MonoBehaviour
    {
        public SpawnBoostItem SpeedPanel;
        public SpawnBoostItem DamagePanel;
        public SpawnBoostItem ShieldPanel;

        /// <summary>
        /// Last counts read from the player's consumables. Update compares against these so it does
        /// not rewrite the labels every frame.
        /// </summary>
        private int speedCons;
        private int damageCons;
        private int shieldCons;
        /// <summary>
        /// The chosen consumable, or null when none is picked. HideInInspector keeps it out of the
        /// Inspector while it stays public.
        /// </summary>
        [HideInInspector] public ConsumableType? chosenCons;

        private void Start()
        {
            // Deactivating the object also stops Update, because Unity does not call Update on
            // inactive objects.
            if (GameContext.Instance.MatchContext.GameParameters.Mode == GameMode.FourPlayersFireteams)
            {
                gameObject.SetActive(false);
                return;
            }

            // With no consumables data, the caches stay 0 and ResetPanel is not called.
            if (GameContext.Instance.Player.Consumables == null)
            {
                return;
            }

            speedCons = GameContext.Instance.Player.Consumables.SpeedCount;
            damageCons = GameContext.Instance.Player.Consumables.DamageCount;
            shieldCons = GameContext.Instance.Player.Consumables.ShieldCount;

            SpeedPanel.Quantity.text = speedCons.ToString();
            DamagePanel.Quantity.text = damageCons.ToString();
            ShieldPanel.Quantity.text = shieldCons.ToString();

            // Runs after the caches are filled, so the enable and disable choices use the loaded
            // counts.
            ResetPanel();
        }

        private void Update()
        {
            if (GameContext.Instance.Player.Consumables == null)
            {
                return;
            }

            if (GameContext.Instance.Player.Consumables.SpeedCount != speedCons)
            {
                speedCons = GameContext.Instance.Player.Consumables.SpeedCount;
                SpeedPanel.Quantity.text = speedCons.ToString();
            }

            if (GameContext.Instance.Player.Consumables.DamageCount != damageCons)
            {
                damageCons = GameContext.Instance.Player.Consumables.DamageCount;
                DamagePanel.Quantity.text = damageCons.ToString();
            }

            if (GameContext.Instance.Player.Consumables.ShieldCount != shieldCons)
            {
                shieldCons = GameContext.Instance.Player.Consumables.ShieldCount;
                ShieldPanel.Quantity.text = shieldCons.ToString();
            }
        }

        /// <summary>
        /// Clears the selection and enables each panel only if its cached count is above zero. A
        /// zero or negative count disables it. Update refreshes the counts but does not call this,
        /// so panels change enabled state only when ResetPanel runs again.
        /// </summary>
        public void ResetPanel()
        {
            chosenCons = null;
            SpeedPanel.UncheckBoost();
            DamagePanel.UncheckBoost();
            ShieldPanel.UncheckBoost();

            if (speedCons <= 0)
            {
                SpeedPanel.Disable();
            }
            else
            {
                SpeedPanel.Enable();
            }

            if (damageCons <= 0)
            {
                DamagePanel.Disable();
            }
            else
            {
                DamagePanel.Enable();
            }

            if (shieldCons <= 0)
            {
                ShieldPanel.Disable();
            }
            else
            {
                ShieldPanel.Enable();
            }
        }

        /// <summary>
        /// Clicking the chosen consumable again deselects all three. A count of exactly zero blocks
        /// selection. For example, with damage chosen and speedCons at 0, this returns early and
        /// damage stays chosen.
        /// </summary>
        public void SpeedConsClick()
        {
            if (chosenCons == ConsumableType.Speed)
            {
                chosenCons = null;
                SpeedPanel.UncheckBoost();
                DamagePanel.UncheckBoost();
                ShieldPanel.UncheckBoost();
            }
            else
            {
                if (speedCons == 0)
                {
                    return;
                }
                chosenCons = ConsumableType.Speed;
                SpeedPanel.CheckBoost();
                DamagePanel.UncheckBoost();
                ShieldPanel.UncheckBoost();
            }
        }

        /// <summary>
        /// Same toggle as SpeedConsClick, applied to the damage panel and damageCons.
        /// </summary>
        public void DamageConsClick()
        {
            if (chosenCons == ConsumableType.Damage)
            {
                chosenCons = null;
                SpeedPanel.UncheckBoost();
                DamagePanel.UncheckBoost();
                ShieldPanel.UncheckBoost();
            }
            else
            {
                if (damageCons == 0)
                {
                    return;
                }
                chosenCons = ConsumableType.Damage;
                SpeedPanel.UncheckBoost();
                DamagePanel.CheckBoost();
                ShieldPanel.UncheckBoost();
            }
        }

        /// <summary>
        /// Same toggle as SpeedConsClick, applied to the shield panel and shieldCons.
        /// </summary>
        public void ShieldConsClick()
        {
            if (chosenCons == ConsumableType.Shield)
            {
                chosenCons = null;
                SpeedPanel.UncheckBoost();
                DamagePanel.UncheckBoost();
                ShieldPanel.UncheckBoost();
            }
            else
            {
                if (shieldCons == 0)
                {
                    return;
                }
                chosenCons = ConsumableType.Shield;
                SpeedPanel.UncheckBoost();
                DamagePanel.UncheckBoost();
                ShieldPanel.CheckBoost();
            }
        }
    }
}
