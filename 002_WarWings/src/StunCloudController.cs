/*
 * Runs a stun cloud that marks enemy planes inside it with a debuff and may force them into a
 * stall. Init copies the owner's team, index and ability values, generates a Guid for this cloud,
 * measures the radius and starts the lifetime. Each tick, Update collects the enemy planes of
 * other players that sit inside the sphere and accept a cloud hit. It reconciles them with the
 * tracked list so that entering planes gain the debuff and leaving planes lose it, then rolls a
 * stall chance for each tracked plane that is not a reflection. When the lifetime ends, every
 * tracked plane loses the debuff before the object is passed to Put.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Extensions;
using UnityEngine;
using WarWings.Context;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class StunCloudController : MonoBehaviour
{
    public SphereCollider DamageSphere;

    /// <summary>
    /// A shared random source for the stall rolls made on each tick.
    /// </summary>
    private System.Random _rnd = new System.Random();

    private object _syncAffectedPlanes = new object();
    private List<PlaneController> _currentAffectedPlanes = new List<PlaneController>();  // массив самолетов, на которых действует облако

    private GamePlayScreenMediator mediator;
    private float radius;
    private float lastTick;
    private float _abilityDuration;
    private float _abilityFireRate;
    private MS.Data.Entity.Team _team;
    private byte _uniqueIndex;
    private float _abilityCriticalChance;
    private float _abilityDamage;
    private PlaneController _planeController;
    private Guid _id;

    private void SetAffectedPlanes(List<PlaneController> affectedPlanes)
    {
        lock (_syncAffectedPlanes)
        {
            // Destroyed planes compare equal to null in Unity and are dropped before matching.
            // Planes are matched by PlayerUniqueIndex, not by reference.
            _currentAffectedPlanes.RemoveAll(p => p == null);

            //Удаляем самолеты, покинувшие облако, убирая с них дебаф
            foreach (var p in _currentAffectedPlanes.Where(a => !affectedPlanes.Exists(p => p.PlayerUniqueIndex == a.PlayerUniqueIndex)).ToList())
            {
                // Both loops walk a ToList copy, so changing _currentAffectedPlanes inside them is
                // allowed.
                p.PlaneParameters.RemoveDebuff(_id.ToString());
                _currentAffectedPlanes.Remove(p);
            }

            //Добавляем в массив внешние самолеты, попавшие в облако, добавляя к ним дебаф
            foreach (var p in affectedPlanes.Where(a => !_currentAffectedPlanes.Exists(p => p.PlayerUniqueIndex == a.PlayerUniqueIndex)).ToList())
            {
                // The debuff is keyed by this cloud's Guid string, which is the same key later
                // passed to RemoveDebuff and GetDebuffObject, so each cloud keeps its own entry on
                // a plane.
                p.PlaneParameters.AddDebuff(new MS.Data.Entity.Debuff(_id.ToString(), MS.Data.Entity.DebuffParameter.FireResist, _abilityDamage, _abilityCriticalChance));
                _currentAffectedPlanes.Add(p);
            }
        }
    }

    public void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        _currentAffectedPlanes = new List<PlaneController>();
        _id = Guid.NewGuid();
        _currentAffectedPlanes = new List<PlaneController>();
        _abilityDuration = planeController.PlaneParameters.AbilityDuration;
        _abilityFireRate = planeController.PlaneParameters.AbilityFireRate;
        _team = planeController.Team;
        _uniqueIndex = planeController.PlayerUniqueIndex;
        _abilityCriticalChance = planeController.PlaneParameters.AbilityCriticalHitChance;
        _abilityDamage = planeController.PlaneParameters.AbilityDamage;
        _planeController = planeController;
        this.mediator = mediator;
        // The radius is the largest lossy scale axis times the collider radius, so a scale of (2,
        // 2, 4) with radius 0.5 gives 2.
        radius = Mathf.Max(DamageSphere.transform.lossyScale.x, DamageSphere.transform.lossyScale.y, DamageSphere.transform.lossyScale.z) * DamageSphere.radius;
        StartCoroutine(LifeTIme(_abilityDuration));
        if (!GameContext.Instance.FXOn)
        {
            GetComponent<AudioSource>().enabled = false;
        }
    }

    private IEnumerator LifeTIme(float duration)
    {
        yield return new WaitForSeconds(duration);

        // Debuffs are removed before the list is replaced, so no tracked plane keeps this cloud's
        // effect after the cloud is gone.
        foreach (var a in _currentAffectedPlanes)
        {
            a.PlaneParameters.RemoveDebuff(_id.ToString());
        }
        _currentAffectedPlanes = new List<PlaneController>();
        gameObject.Put();
    }

    private void Update()
    {
        // Ticks are 1 / AbilityFireRate seconds apart, so a rate of 2 checks every 0.5 s.
        if (Time.time - lastTick > (1 / _abilityFireRate))
        {
            if (mediator.Controller == null)
                return;

            var enemyPlanes = mediator.Controller.AllPlanes.Where(b => GameContext.Instance.MatchContext.IsEnemy(b.Team, _team));

            List<PlaneController> affectedPlanes = new List<PlaneController>();

            foreach (var plane in enemyPlanes.Where(e => e.PlayerUniqueIndex != _uniqueIndex))
            {
                if (plane == null)
                    continue;

                if (!plane.IsHit(MS.Data.Entity.WeaponClass.Cloud))
                    continue;

                //Проверяем, попал ли враг в облако
                if ((plane.transform.position - DamageSphere.transform.position).magnitude < radius)
                {
                    affectedPlanes.Add(plane);
                }
            }

            // Reconciled once a tick with every plane inside, so planes that left lose the debuff.
            SetAffectedPlanes(affectedPlanes);

            // Reflection planes keep the debuff but are never rolled for a stall.
            foreach (var affPlane in _currentAffectedPlanes.Where(p => !p.IsReflection))
            {
                var debuff = affPlane.PlaneParameters.GetDebuffObject(_id.ToString());
                if (debuff != null)
                {
                    // GetNextFloat is called with bounds 0 and 101. A plane stalls when the roll
                    // is at most the debuff's Percent, so a Percent of 30 stalls on rolls up to
                    // 30.
                    if (_rnd.GetNextFloat(0, 101) <= debuff.Percent)
                    {
                        affPlane.ActivateStalling();
                    }
                }
            }

            // Stamped after the whole tick, so an early return above means the tick is retried on
            // the next frame.
            lastTick = Time.time;
        }
    }
}
