/*
 * Drives an ability gauge made of a filler image and a "current/max" text, which Update redraws
 * each frame from fields written by the SetValues overloads and Reload. While the ability is
 * active the filler stays full. Otherwise it shows the spent share of uses, or, during a reload,
 * it counts down over the reload time. The four-argument SetValues, Reload and Update share one
 * lock, so a redraw never reads a half-written set of values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class AbilityCapacity : MonoBehaviour
    {
        public Image Filler;
        public Text AmmoCountText;

        /// <summary>
        /// Lock object taken by the four-argument SetValues, by Reload and by Update.
        /// </summary>
        private object _shootSync = new object();

        private float timeToReload;
        private float reloadingStarted;
        private float reloadingDelta;
        private bool isReloading;
        private float duration;
        private float maxUses;
        private int currentValue;
        private bool _isActive;

        public void SetDepleted()
        {
        }

        /// <summary>
        /// На начало действия (на пример, щит вкл)
        /// </summary>
        public void SetActive()
        {
            _isActive = true;
        }

        /// <summary>
        /// На конец действия (на пример, щит выкл)
        /// </summary>
        public void SetInactive()
        {
            _isActive = false;
        }

        /// <summary>
        /// Устанавливает текущее значение занимаемой шкалы
        /// </summary>
        /// <param name="duration">Время перезарядки</param>
        /// <param name="currentValue">Текущее значение</param>
        /// <param name="maxUses">Максимальное количество карточек</param>
        /// <param name="force">Установить без условий</param>
        public void SetValues(float duration, int currentValue, int maxUses, bool force = false)
        {
            lock (_shootSync)
            {
                // force drops any running reload and the active state, so the new values are drawn
                // on the next frame.
                if (force)
                {
                    isReloading = false;
                    _isActive = false;
                }

                this.duration = duration;
                this.maxUses = maxUses;
                this.currentValue = currentValue;
            }
        }

        public void SetValues(float maxValue, float currentValue, int currentUse, int maxUses, bool force = false)
        {
            if (force)
            {
                isReloading = false;
                _isActive = false;
            }

            // While a reload runs, this overload stores nothing unless force has just cleared the
            // reload.
            if (!isReloading)
            {
                // The filler shows the spent share: maxValue 10 and currentValue 4 give 1 - 0.4 =
                // 0.6.
                Filler.fillAmount = 1 - currentValue / maxValue;
                duration = maxValue;
                this.maxUses = maxUses;
                // Update redraws from the field on the next frame.
                this.currentValue = currentUse;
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
                // While active, Update returns before the reload branch, so reload progress does
                // not advance on those frames.
                if (_isActive)
                {
                    Filler.fillAmount = 1;
                    return;
                }

                if (!isReloading)
                {
                    // maxUses is a float, so this divides as floats: 1 use of 3 gives a fill of 1
                    // - 1/3 ≈ 0.67 and the text "1/3".
                    Filler.fillAmount = 1 - (currentValue / maxUses);
                    AmmoCountText.text = $"{currentValue}/{maxUses}";
                }

                if (isReloading)
                {
                    if (reloadingStarted == 0)
                    {
                        reloadingStarted = Time.time;
                    }

                    reloadingDelta += Time.deltaTime;
                    // The filler counts down from 1: a 2-second reload reads 0.75 after 0.5
                    // seconds and reaches 0 when the time is used up.
                    Filler.fillAmount = 1 - reloadingDelta / timeToReload;

                    if (reloadingDelta >= timeToReload)
                    {
                        isReloading = false;
                    }

                    // During a reload the count always reads zero out of maxUses.
                    AmmoCountText.text = $"0/{maxUses}";
                }
            }
        }
    }
}
