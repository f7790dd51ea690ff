/*
 * Gives a plane one flamethrower per gun transform. AdditionalInit builds them, the animation
 * hooks switch their flames on and off, and each frame while the plane's ability is active every
 * flame applies damage.
 */
using System.Collections.Generic;
using UnityEngine;
using WarWings.PlaneControllers;

public class NewFlameThrowerController : NewAbilityController
{
    public Boo.Lang.List<Transform> GunTransforms = new Boo.Lang.List<Transform>();

    private readonly Boo.Lang.List<NewFlameThrowerProjectileController> _flames = new Boo.Lang.List
            <NewFlameThrowerProjectileController>();

    /// <summary>
    /// Left empty because the flames are driven by StartAnimation, EndAnimation and Update rather
    /// than spawned on activation.
    /// </summary>
    protected override void ActivateParticularAbility()
    {

    }

    protected override void StartAnimation()
    {
        base.StartAnimation();
        foreach (var flame in _flames)
        {
            flame.EnableFlame();
        }
    }

    protected override void EndAnimation()
    {
        base.EndAnimation();
        foreach (var flame in _flames)
        {
            flame.DisableFlame();
        }
    }

    protected override void AdditionalInit()
    {
        base.AdditionalInit();
        // GunTransforms must be filled before AdditionalInit runs; an empty list leaves the plane
        // with no flames, so the later loops do nothing.
        foreach (var gunTransform in GunTransforms)
        {
            // Created as a child of gunTransform with worldPositionStays false, so each flame sits
            // at and follows its muzzle.
            var flameThrower = Object.Instantiate(
                Resources.Load("weapons/flame/FlameThrower", typeof(GameObject)), gunTransform, false) as GameObject;
            flameThrower.GetComponent<NewFlameThrowerProjectileController>().Init(Mediator, PlaneController, gunTransform);
            _flames.Add(flameThrower.GetComponent<NewFlameThrowerProjectileController>());
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!PlaneController.IsAbilityActive) return;
        foreach (var flame in _flames)
        {
            flame.ApplyDamage();
        }
    }
}
