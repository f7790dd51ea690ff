/*
 * Shows exhaust effects around the ability: flames while it runs, then smoke that stays on for
 * half the duration passed to EndAnimation; either object may be left unset and is then skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WarWings.PlaneControllers;

public class NewFireBuffAbilityController : NewAbilityController
{
    public TrailRenderer speedTrail;
    public GameObject tubeFlames;
    public GameObject tubeSmoke;

    protected override void StartAnimation()
    {
        if (tubeFlames != null)
        {
            tubeFlames.SetActive(true);
        }
    }

    protected override void EndAnimation(float duration)
    {
        if (tubeFlames != null)
        {
            tubeFlames.SetActive(false);
        }
        if (tubeSmoke != null)
        {
            tubeSmoke.SetActive(true);
        }
        StartCoroutine(DeactivateTiredEffect(duration));
    }

    private IEnumerator DeactivateTiredEffect(float duration)
    {
        // With a duration of 4 the smoke is hidden 2 seconds after EndAnimation.
        yield return new WaitForSeconds(0.5f * duration);
        if (tubeSmoke != null)
        {
            tubeSmoke.SetActive(false);
        }
    }
}
