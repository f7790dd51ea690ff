/*
 * Plays a muzzle flash. Start takes the first ParticleSystem found under FlashGameObject, and Fire
 * and StopFire restart or halt it.
 */
using UnityEngine;
using System;

public class FlashController : MonoBehaviour
{
    public GameObject FlashGameObject;

    private ParticleSystem FlashFx;

    public void Start()
    {
        var flashArray = FlashGameObject.GetComponentsInChildren<ParticleSystem>();

        if (flashArray.Length > 0)
        {
            this.FlashFx = flashArray[0];
            return;
        }
        // Start throws when no particle system is found. FlashFx then stays null, so Fire and
        // StopFire do nothing.
        throw new Exception("Particle System in Flash fx not initialised");
    }

    public void Fire(float fireRate)
    {
        if (this.FlashFx != null)
        {
            // Clearing and resetting the time makes each shot restart the effect from the
            // beginning.
            this.FlashFx.Clear();
            this.FlashFx.time = 0;
            // The particle lifetime equals the fire rate passed in.
            this.FlashFx.startLifetime = fireRate;
            this.FlashFx.Play();
        }
    }

    public void StopFire()
    {
        if (this.FlashFx != null)
        {
            this.FlashFx.Stop();
            this.FlashFx.Clear();
        }
    }
}
