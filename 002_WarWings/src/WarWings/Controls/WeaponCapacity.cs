/*
 * Drives a weapon ammo gauge made of a filler image, which shows the spent share of the magazine,
 * and a count text. SetValues stores the values and marks them for one redraw, and Reload starts a
 * timed countdown. Update draws whichever of these applies. All three share one lock, so a frame
 * never reads half-written values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class WeaponCapacity : MonoBehaviour
    {
        public Image Filler;
        public Text AmmoCountText;

        private object _shootSync = new object();

        private float timeToReload;
        private float reloadingStarted;
        private float reloadingDelta = 0;
        private bool isReloading = false;
        private float maxAmmo;
        private float currentValue;
        /// <summary>
        /// Set by SetValues and cleared after one redraw, so idle frames leave the filler and text
        /// alone.
        /// </summary>
        private bool _isValueSet;

        public void SetDepleted()
        {
        }

        /// <summary>
        /// Устанавливает текущее значение занимаемой шкалы
        /// </summary>
        /// <param name="maxValue">Максимальное значение шкалы</param>
        /// <param name="currentValue">Текущее значение шкалы</param>
        /// <param name="force">Установить без условий</param>
        public void SetValues(float maxValue, float currentValue, bool force = false)
        {
            lock (_shootSync)
            {
                if (force)
                {
                    // force ends a running reload, so the new values are drawn on the next frame.
                    isReloading = false;
                }

                maxAmmo = maxValue;
                this.currentValue = currentValue;
                _isValueSet = true;
            }
        }

        /// <summary>
        /// Перезарядка
        /// </summary>
        /// <param name="time">Продолжительность</param>
        public void Reload(float time)
        {
            lock (_shootSync)
            {
                isReloading = true;
                timeToReload = time;
                reloadingDelta = 0;
            }
        }

        private void Update()
        {
            lock (_shootSync)
            {
                // Values set during a reload without force stay flagged and are drawn on the frame
                // after the reload ends.
                if (!isReloading && _isValueSet)
                {
                    // 10 rounds of 30 give a fill of 1 - 10/30 ≈ 0.67 and the text "10"; a full
                    // magazine gives 0.
                    Filler.fillAmount = 1 - (currentValue / maxAmmo);
                    AmmoCountText.text = currentValue.ToString();
                    _isValueSet = false;
                }

                if (isReloading)
                {
                    if (reloadingStarted == 0)
                    {
                        reloadingStarted = Time.time;
                    }

                    reloadingDelta += Time.deltaTime;
                    Filler.fillAmount = 1 - (reloadingDelta / timeToReload);
                    // During the reload the text keeps showing the stored count.
                    AmmoCountText.text = currentValue.ToString();

                    if (reloadingDelta >= timeToReload)
                    {
                        // At the end the text shows maxAmmo, for example "30", while the filler
                        // has run down to 0; Image.fillAmount clamps values below 0.
                        AmmoCountText.text = maxAmmo.ToString();
                        isReloading = false;
                    }
                }
            }
        }
    }
}
