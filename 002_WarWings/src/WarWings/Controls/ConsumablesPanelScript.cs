/*
 * Shows the player's speed, damage and shield consumable counts as read-only text. Start copies
 * the counts into local caches and the three labels. Update polls each frame and rewrites a label
 * only when its count differs from the cache. While the player's consumables are null, neither
 * method touches the labels.
 */
using WarWings.Context;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class ConsumablesPanelScript: MonoBehaviour
    {
        public Text SpeedConsText;
        public Text DamageConsText;
        public Text ShieldConsText;

        /// <summary>
        /// Cached counts, which start at 0 until Start or Update reads real values.
        /// </summary>
        private int speedCons;
        private int damageCons;
        private int shieldCons;

        private void Start()
        {
            if (GameContext.Instance.Player.Consumables == null)
            {
                return;
            }
            speedCons = GameContext.Instance.Player.Consumables.SpeedCount;
            SpeedConsText.text = speedCons.ToString();

            damageCons = GameContext.Instance.Player.Consumables.DamageCount;
            DamageConsText.text = damageCons.ToString();

            shieldCons = GameContext.Instance.Player.Consumables.ShieldCount;
            ShieldConsText.text = shieldCons.ToString();
        }

        private void Update()
        {
            // Checked every frame, so the labels begin updating as soon as consumables become
            // available, even if Start found none. Because the caches start at 0, a count of 3
            // would then write its label.
            if (GameContext.Instance.Player.Consumables == null)
            {
                return;
            }

            if (GameContext.Instance.Player.Consumables.SpeedCount != speedCons)
            {
                speedCons = GameContext.Instance.Player.Consumables.SpeedCount;
                SpeedConsText.text = speedCons.ToString();
            }

            if (GameContext.Instance.Player.Consumables.DamageCount != damageCons)
            {
                damageCons = GameContext.Instance.Player.Consumables.DamageCount;
                DamageConsText.text = damageCons.ToString();
            }

            if (GameContext.Instance.Player.Consumables.ShieldCount != shieldCons)
            {
                shieldCons = GameContext.Instance.Player.Consumables.ShieldCount;
                ShieldConsText.text = shieldCons.ToString();
            }
        }
    }
}
