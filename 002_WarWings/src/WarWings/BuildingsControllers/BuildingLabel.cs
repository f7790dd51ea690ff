using UnityEngine;
using UnityEngine.UI;

namespace WarWings.BuildingsControllers
{
    /// <summary>
    /// Health bar over a hangar. HangarController places it on screen and shows or hides it.
    /// </summary>
    public class BuildingLabel : MonoBehaviour
    {
        public Image HealthImage;
        public Sprite EnemyHealthSprite;

        private float _maxHealth;

        public float CurrentHealth { get; private set; }

        public void Init(float currentHealth, float maxHealth, bool isEnemy)
        {
            _maxHealth = maxHealth;
            SetHealth(currentHealth);

            if (isEnemy)
                HealthImage.sprite = EnemyHealthSprite;
        }

        /// <summary>
        /// Fill is the share of health left, so 300 of 1200 gives 0.25.
        /// </summary>
        public void SetHealth(float currentHealth)
        {
            CurrentHealth = currentHealth;
            HealthImage.fillAmount = CurrentHealth / _maxHealth;
        }
    }
}
