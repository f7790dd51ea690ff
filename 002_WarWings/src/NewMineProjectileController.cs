using System;
using System.Collections;
using System.Collections.Generic;
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Context;
using WarWings.Extensions;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;
using Logger = UnityEngine.Logger;

/// <summary>
/// Mine projectile spawned by a plane ability.
/// </summary>
public class NewMineProjectileController : MonoBehaviour
{
    /// <summary>
    /// Mediator of current game session.
    /// </summary>
    public GamePlayScreenMediator Mediator { get; set; }

    /// <summary>
    /// Controller object of plane.
    /// </summary>
    public PlaneController PlaneController;

    /// <summary>
    /// Rocket initial rotation.
    /// </summary>
    public Quaternion InitialRotation { get; set; }

    /// <summary>
    /// Distance to an enemy plane at which the mine is triggered.
    /// </summary>
    public float Range;

    /// <summary>
    /// Animation duration.
    /// </summary>
    public float Duration;

    /// <summary>
    /// Team of owner of this projectile.
    /// </summary>
    public Team Team;

    /// <summary>
    /// Whether this projectile is actual or it is just reflection counted by server.
    /// </summary>
    public bool IsReflection;

    /// <summary>
    /// Radius of canister explosion.
    /// </summary>
    public float ExplosionRadius;
    
    /// <summary>
    /// Owner's player index; a plane with this index is skipped in ProcessPlaneDamageEvent.
    /// </summary>
    public byte UniqueIndex;

    /// <summary>
    /// Rotation speed in degrees per second.
    /// </summary>
    protected int RotationStep = 270;

    /// <summary>
    /// Name of explodion object pool.
    /// </summary>
    protected string PoolName;

    /// <summary>
    /// Time when projectile was initialized.
    /// </summary>
    protected float InitTime;

    /// <summary>
    /// Whether explosion is already in progress.
    /// </summary>
    protected bool IsBlowing;

    /// <summary>
    /// Its DoHit flag starts the trigger animation that plays during the delay before the blast.
    /// </summary>
    public Animator MinerAnimator;

    /// <summary>
    /// Position where projectile was spawned.
    /// </summary>
    protected Vector3 InitPosition { get; set; }

    /// <summary>
    /// Initializes new instance of <see cref="NewMineProjectileController"/>.
    /// </summary>
    /// <param name="mediator">Mediator of current game session.</param>
    /// <param name="planeController">Controller of plane whih is owner of this projectile.</param>
    public virtual void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        // With sound effects off the mine's own AudioSource stays disabled.
        if (! GameContext.Instance.FXOn)
        {
            GetComponent<AudioSource>().enabled = false;
        }
        Mediator = mediator;
        PlaneController = planeController;
        Range = planeController.PlaneParameters.AbilityRange;
        Duration = planeController.PlaneParameters.AbilityDuration;
        Team = planeController.Team;
        IsReflection = planeController.IsReflection;
        ExplosionRadius = planeController.PlaneParameters.AbilityProjectileExplosionRadius;
        UniqueIndex = planeController.PlayerUniqueIndex;
        IsBlowing = false;
        transform.rotation = InitialRotation;
        // A zero delta only rebuilds the rotation from its Euler angles, with no spin.
        RotateCanister(0);
        InitPosition = transform.position;

        // Start of the arming delay checked in FixedUpdate.
        InitTime = Time.time;
    }

    /// <summary>
    /// Projectile behavior. Calculates whether to explode it or not.
    /// </summary>
    void FixedUpdate()
    {
        // Once triggered the mine stops scanning, so Blow starts only once.
        if (IsBlowing) return;
        if (Mediator == null || Mediator.Controller == null) return;
        
        var planes = Mediator.Controller.GetEnemyPlanes(Team);

        // Inert until Duration seconds after Init; e.g. with Duration 3 a plane passing at second
        // 2 does not trigger it.
        if (Time.time - InitTime < Duration) return;

        foreach (var pl in planes)
        {
            if (pl == null)
                continue;
            var pc = pl.GetPlaneController();
            if (!pc.IsHit(WeaponClass.AeroMine))
                continue;
            if (pc != null)
            {
                // Range is the trigger distance; ExplosionRadius is the separate damage distance.
                if ((gameObject.transform.position - pl.transform.position).magnitude <= Range)
                { 
                    IsBlowing = true;
                    MinerAnimator.SetBool("DoHit", true);
                    StartCoroutine(Blow());
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Rotates in its center. Just for cool graphical effects.
    /// </summary>
    /// <param name="dt">Delta time.</param>
    private void RotateCanister(float dt)
    {
        // Turns RotationStep × dt degrees about Z, e.g. 270 × 0.02 = 5.4° per call.
        transform.rotation = Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, RotationStep * dt));
    }

    /// <summary>
    /// Performs explosion with delay for some animations.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Blow()
    {
        // Fixed 2 s between trigger and blast for the hit animation; targets can leave the radius
        // meanwhile.
        yield return new WaitForSeconds(2);
        var explosion = PoolManager.Get("OilExplosion", gameObject.transform.position);
        if (!GameContext.Instance.FXOn)
        {
            explosion.GetComponent<AudioSource>().enabled = false;
        }
        // DealDamage runs before Put, while the object still holds the mine's position.
        DealDamage();
        
        gameObject.Put();
    }

    /// <summary>
    /// Deal damage to enemy planes after explosion.
    /// </summary>
    private void DealDamage()
    {
        // A reflection shows the blast but sends no damage events; only the actual copy reports
        // damage.
        if (IsReflection)
            return;
        // Damage to hangars
        foreach (var hangar in Mediator.Hangars)
        {
            if (hangar == null) continue;
            if (hangar.gameObject == null) continue;
            if (hangar != null)
            {
                // Hangars are filtered by MatchContext.IsEnemy, not by this mine's Team.
                if (!GameContext.Instance.MatchContext.IsEnemy(hangar.Team)) continue;
                var distance = (gameObject.transform.position - hangar.transform.position).magnitude;
                // Inclusive radius: a target exactly ExplosionRadius away is damaged.
                if (distance <= ExplosionRadius)
                {
                    ProcessHangarDamageEvent(hangar, distance);
                }
            }
        }
        
        // Damage to planes
        if (Mediator == null || Mediator.Controller == null) return;
        // Enemy planes are read again at blast time, so planes that arrived during the 2 s delay
        // count.
        var planes = Mediator.Controller.GetEnemyPlanes(Team);
        foreach (var pl in planes)
        {
            var pc = pl.GetPlaneController();
            if (pc == null) continue;
            if (!pc.IsHit(WeaponClass.AeroMine))
                continue;
            if (pc != null)
            {
                var distance = (gameObject.transform.position - pc.transform.position).magnitude;
                if (distance <= ExplosionRadius)
                {
                    ProcessPlaneDamageEvent(pc.gameObject, distance);
                }
            }
        }
    }

    /// <summary>
    /// Gives PlaneController of planes to deal damage.
    /// </summary>
    /// <param name="go">Target.</param>
    /// <param name="distance">Distance from canister to target.</param>
    protected void ProcessPlaneDamageEvent(GameObject go, float distance = 0)
    {
        // The distance is passed on with the event as given; the owner's own plane is skipped by
        // index.
        if (go == null) return;
        var plane = go.GetPlaneController();
        var planeIndex = plane.PlayerUniqueIndex;
        if (planeIndex == UniqueIndex) return;
        if (!plane.IsHit(WeaponClass.AeroMine))
            return;
        
        PlaneController?.OnDamageEnemyEvent.Invoke(planeIndex, WeaponClass.AeroMine, distance);
    }

    /// <summary>
    /// Gives HangarController of hangars to deal damage.
    /// </summary>
    /// <param name="hangar">Hangar.</param>
    /// <param name="distance">Distance from canister to target.</param>
    protected void ProcessHangarDamageEvent(HangarController hangar, float distance = 0f)
    {
        // No owner or team check here; DealDamage filters enemy hangars before calling.
        if (hangar == null || hangar.gameObject == null) return;
        var hangarIndex = hangar.BuildingUniqueIndex;
        PlaneController?.OnDamageBuildingEvent.Invoke(hangarIndex, WeaponClass.AeroMine, distance);
    }
}
