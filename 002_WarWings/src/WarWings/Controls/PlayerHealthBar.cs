/*
 * Shows health as a filled image and a "current / max" text; 75 of 100 gives a fill of 0.75 and
 * the text "75 / 100".
 */
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class PlayerHealthBar : MonoBehaviour
    {
        public Image Filler;
        public Text Health;

        public void UpdateValues(string nickName, float currentHealth, float maxHealth)
        {
            Filler.fillAmount = currentHealth / maxHealth;
            Health.text = $"{currentHealth} / {maxHealth}";
        }
    }
}
