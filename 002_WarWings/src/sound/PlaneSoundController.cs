/*
 * Plays the machine-gun and boost sounds through two SoundSource fields set directly on this
 * component.
 */
using UnityEngine;

namespace sound
{
    public class PlaneSoundController : MonoBehaviour
    {
        public SoundSource machineGunSound;
        public SoundSource boostSound;

        public void playMachineGun()
        {
            machineGunSound.Play();
        }

        public void playBoostSound()
        {
            boostSound.Play();
        }
    }
}
