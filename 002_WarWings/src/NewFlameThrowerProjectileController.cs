/*
 * Drives a flamethrower that turns particle emission on and off for the visuals and, on each
 * ApplyDamage call, raycasts from the gun along its forward axis to find a target. Init captures
 * the gun transform, the owner's team and index, the range and the fire rate, and switches the
 * flame off; it must run before ApplyDamage. Every hit spawns a hit effect, but damage events go
 * through the plane controller at most once per 1/AbilityFireRate seconds.
 */
using System.Collections.Generic;
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Extensions;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class NewFlameThrowerProjectileController : MonoBehaviour
{
    public List<ParticleSystem> particalSystem;

    List<ParticleSystem.EmissionModule> _particleEmission;
    GamePlayScreenMediator _mediator;
    PlaneController _planeController;
    Transform _gunTransform;
    int _range;

    Team _team;
    byte _playerIndex;
    float _fireRate;

    RaycastHit _hit;
    float _lastDamageTime;
    
    public void Init(GamePlayScreenMediator mediator, PlaneController planeController, Transform gunTransform)
    {
        _gunTransform = gunTransform;
        _planeController = planeController;
        _team = planeController.Team;
        _range = planeController.PlaneParameters.AbilityRange;
        _mediator = mediator;
        _playerIndex = planeController.PlayerUniqueIndex;
        _fireRate = planeController.PlaneParameters.AbilityFireRate;

        DisableFlame();
    }

    public void EnableFlame()
    {
        foreach (var flameParticle in particalSystem)
        {
            // The emission module is a handle onto the particle system, so setting enabled on the
            // local copy takes effect.
            var emis = flameParticle.emission;
            emis.enabled = true;
        }
    }

    public void DisableFlame()
    {
        foreach (var flameParticle in particalSystem)
        {
            var emis = flameParticle.emission;
            emis.enabled = false;
        }
    }

    public void ApplyDamage()
    {
        var direction = _gunTransform.forward;
        int layerMask;
        // Only the opposing team's layer is tested, so the ray passes through friendly objects. A
        // team that is neither A nor B hits only TeamNone.
        if (_team == Team.TeamA)
            layerMask = LayerMask.GetMask("TeamB");
        else if (_team == Team.TeamB)
            layerMask = LayerMask.GetMask("TeamA");
        else
            layerMask = LayerMask.GetMask("TeamNone");
       
        Physics.Raycast(_gunTransform.position, direction, out _hit, _range, layerMask);
        // On a miss the out hit is reset, so a null collider means nothing was struck on this
        // call.
        if (_hit.collider != null)
            onTargetHit();
    }

    void onTargetHit()
    {
        var target = _hit.transform.gameObject;

        Quaternion rotation = Quaternion.AngleAxis(-180f, target.transform.forward);

        PoolManager.Get(_mediator.ResourceController.MachineGunHitPoolName, target.transform.position, rotation);

        // Throttle: with _fireRate 4, damage needs 0.25 s since the last event, and a rate of 0
        // gives an infinite interval, so no damage fires. The timestamp is taken before the tag
        // checks, so a hit on the own plane or a refused hit still uses up the slot.
        if (Time.time - _lastDamageTime < 1.0f/_fireRate)
            return;

        _lastDamageTime = Time.time;

        switch (target.tag)
        {
            case "plane":
                var targetController = target.GetPlaneController();
                byte playerIndex = targetController.PlayerUniqueIndex;

                if (playerIndex == _playerIndex)
                {
                    return;
                }

                if (!targetController.IsHit(WeaponClass.FlameThrower))
                {
                    return;
                }

                _planeController.OnDamageEnemyEvent.Invoke(playerIndex, WeaponClass.FlameThrower, 0);
                break;
            case "hangar":
                var buildingUniqueIndex = target.GetComponent<HangarController>().BuildingUniqueIndex;
                _planeController.OnDamageBuildingEvent.Invoke(buildingUniqueIndex, WeaponClass.FlameThrower, 0);
                break;
        }


    }
}
