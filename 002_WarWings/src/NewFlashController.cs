/*
 * Plays a muzzle flash the same way as FlashController, but finds the flash object through
 * SetupController.FlashGameObject instead of its own field.
 */
using UnityEngine;
using System;

public class NewFlashController : MonoBehaviour
{
	public PlaneSetupController SetupController;

    private ParticleSystem FlashFx;

    public void Start()
    {
        // SetupController and its FlashGameObject must be assigned before Start runs.
        var flashArray = this.SetupController.FlashGameObject.GetComponentsInChildren<ParticleSystem>();

        if (flashArray.Length > 0)
        {
            this.FlashFx = flashArray[0];
            return;
        }
        // After this throw FlashFx stays null, so Fire and StopFire do nothing.
        throw new Exception("Particle System in Flash fx not initialised");
    }

    public void Fire(float fireRate)
    {
        if (this.FlashFx != null)
        {
            // Each shot clears the effect, rewinds it, and sets its lifetime to the fire rate
            // before playing.
            this.FlashFx.Clear();
            this.FlashFx.time = 0;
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
