/*
 * Plays the machine-gun and boost sounds through the sources held by the assigned
 * PlaneSetupController.
 */
using UnityEngine;

namespace sound
{
    public class NewPlaneSoundController : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before either play method is called, because both read their sources
        /// from it.
        /// </summary>
        public PlaneSetupController SetupController;

        public void playMachineGun()
        {
            SetupController.MachineGunSound.Play();
        }

        public void playBoostSound()
        {
            SetupController.BoostSound.Play();
        }
    }
}
