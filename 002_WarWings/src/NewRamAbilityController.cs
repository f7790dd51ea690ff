/*
 * While the ram ability animates, plays the boost sound and turns on the plane's speed trail, and
 * switches the trail off when the animation ends; a missing trail is skipped.
 */
using UnityEngine;
using WarWings.PlaneControllers;


public class NewRamAbilityController : NewAbilityController
{
    protected override void StartAnimation()
    {
        var trail = PlaneController.SpeedTrailRenderer;
        PlaneController.PlaneSoundController.playBoostSound();
        if (trail != null)
        {
            trail.enabled = true;
        }
    }

    protected override void EndAnimation()
    {
        var trail = PlaneController.SpeedTrailRenderer;
        if (trail != null)
        {
            trail.enabled = false;
        }
    }
}
