/*
 * Shows a burning effect on a plane for a set duration. Init starts a coroutine that enables the
 * effect, counts the duration down in 0.25-second ticks and then disables it. While a burn is
 * running, calling Init again only replaces the remaining duration.
 */
using System.Collections;
using UnityEngine;
using WarWings.Mediators;

namespace planeControllers
{
    public class FlameController : MonoBehaviour
    {
        private bool IsFlaming = false;

        private GamePlayScreenMediator Mediator { get; set; }
        private byte PlayerUniqueIndex { get; set; }
        private byte TargetIndex { get; set; }
        private float Duration { get; set; }

        private GameObject BurningFX { get; set; }

        void Start()
        {
            // The effect object is looked up by child path once at start. Both visual toggles
            // depend on it.
            BurningFX = transform.Find("AnimatedPart/BurningFX").gameObject;
        }

        public void Init(GamePlayScreenMediator mediator, byte playerUniqueIndex, byte targetIndex, float duration)
        {
            if (IsFlaming == false)
            {
                this.Mediator = mediator;
                this.PlayerUniqueIndex = playerUniqueIndex;
                this.TargetIndex = targetIndex;
                this.Duration = duration;

                StartCoroutine(StartBurning());
            }
            else
            {
                // Overwriting the remaining time, rather than adding to it, means a new hit can
                // lengthen or shorten the burn that is already running.
                this.Duration = duration;
            }
        }

        IEnumerator StartBurning()
        {
            this.IsFlaming = true;

            StartBurningVisual();

            // The time is rounded up to whole ticks. For example, a duration of 0.3 runs two ticks
            // (0.3, then 0.05, then -0.2), which is about 0.5 seconds.
            while (this.Duration > 0)
            {
                yield return new WaitForSeconds(0.25f);
                this.Duration -= 0.25f;
            }

            this.IsFlaming = false;

            StopBurningVisual();
        }

        private void StartBurningVisual()
        {
            this.BurningFX.SetActive(true);
        } 

        private void StopBurningVisual()
        {
            this.BurningFX.SetActive(false);
        }
    }
}
