/*
 * Damages enemy planes that sit inside a spherical cloud for a fixed lifetime. Init must run
 * first: it caches the owner plane and the mediator, measures the world-space radius and starts
 * the lifetime coroutine. Update then ticks at the owner's ability fire rate. On each tick, every
 * enemy plane of another player that accepts a cloud hit and lies within the radius raises the
 * owner's OnDamageEnemyEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WarWings.Context;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class CloudController : MonoBehaviour
{
    public SphereCollider DamageSphere;

    private object _syncAffectedPlanes = new object();
    private List<PlaneController> _affectedPlanes = new List<PlaneController>();  // массив самолетов, на которых действует облако

    private GamePlayScreenMediator mediator;
    private float radius;
    private float lastTick;
    private PlaneController _planeController;
    private Guid _id;

    private void SetAffectedPlanes(List<PlaneController> affectedPlanes)
    {
        lock(_syncAffectedPlanes)
        {
            _affectedPlanes.RemoveAll(p => p == null);

            foreach (var p in _affectedPlanes.Where(a => !affectedPlanes.Exists(p => p.PlayerUniqueIndex == a.PlayerUniqueIndex)))
            {
            }

            foreach (var p in affectedPlanes.Where(a => !affectedPlanes.Exists(p => p.PlayerUniqueIndex == a.PlayerUniqueIndex)))
            {
            }
        }
    }

    public void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        _id = Guid.NewGuid();
        _affectedPlanes = new List<PlaneController>();
        _planeController = planeController;
        this.mediator = mediator;
        // The world radius is the largest lossy scale axis times the collider radius, so a scale
        // of (2, 3, 1) with radius 0.5 gives 1.5.
        radius = Mathf.Max(DamageSphere.transform.lossyScale.x, DamageSphere.transform.lossyScale.y, DamageSphere.transform.lossyScale.z) * DamageSphere.radius;
        // The cloud lives for the owner's AbilityDuration, in seconds.
        StartCoroutine(LifeTIme(_planeController.PlaneParameters.AbilityDuration));
        if (!GameContext.Instance.FXOn)
        {
            GetComponent<AudioSource>().enabled = false;
        }
    }

    private IEnumerator LifeTIme(float duration)
    {
        yield return new WaitForSeconds(duration);
        // After the wait the object is passed to Put, which ends this cloud.
        gameObject.Put();
    }

    private void Update()
    {
        // Ticks are spaced 1 / AbilityFireRate seconds apart, so a rate of 4 gives one tick per
        // 0.25 s. lastTick starts at 0, so the first tick comes once Time.time passes one
        // interval.
        if (Time.time - lastTick > (1 / _planeController.PlaneParameters.AbilityFireRate))
        {
            // Returning here leaves lastTick unchanged, so the tick is retried on the next frame.
            if (mediator.Controller == null)
                return;

            foreach (var plane in 
                mediator.Controller.AllPlanes
                .Where(b => GameContext.Instance.MatchContext.IsEnemy(b.Team, _planeController.Team))
                .Where(e => e.PlayerUniqueIndex != _planeController.PlayerUniqueIndex))
            {
                if (plane == null)
                    continue;

                // Planes whose IsHit rejects the Cloud weapon class take no damage, and the damage
                // event below always passes a distance of 0.
                if (!plane.IsHit(MS.Data.Entity.WeaponClass.Cloud))
                    continue;

                //Проверяем, попал ли враг в облако
                if ((plane.transform.position - DamageSphere.transform.position).magnitude < radius)
                    _planeController.OnDamageEnemyEvent.Invoke(plane.PlayerUniqueIndex, MS.Data.Entity.WeaponClass.Cloud, 0);
            }

            // Stamped only after a full pass, so the next interval counts from this tick.
            lastTick = Time.time;
        }
    }
}
