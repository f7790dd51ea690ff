/*
 * Plays a particle effect each time its object is enabled and, when disableTime is positive,
 * switches the object off after that many seconds. Disabling stops the particles and passes the
 * object to Put.
 */
using System.Collections;
using UnityEngine;
using WarWings.Weapons;

namespace WarWings.Utils
{
    public class FXReset : MonoBehaviour
    {
        private ParticleSystem fx;
        public float disableTime;

        void OnEnable()
        {
            fx = gameObject.GetComponent<ParticleSystem>();
            if (fx != null)
            {
                fx.Play(true);
            }
		
            if (disableTime > 0)
            {
                StartCoroutine(DisableCoroutine(disableTime));
            }
        }
    
        void OnDisable()
        {
            if (fx != null)
            {
                fx.Stop(true);
                fx.gameObject.Put();
            }
        }
    
        /// <summary>
        /// Unity halts this coroutine if the object is disabled first, so each enable restarts the
        /// full wait.
        /// </summary>
        private IEnumerator DisableCoroutine(float time)
        {
            yield return new WaitForSeconds(time);
            if (fx)
            {
                fx.gameObject.SetActive(false);
            }
        }
    }
}
