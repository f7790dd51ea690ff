/*
 * Flies an ability grenade from its launch point, moves it under gravity, air friction and a speed
 * cap on each physics step, and detonates it when it touches a plane or hangar. Callers set
 * Direction, InitialSpeed, InitialRotation and RotationOverTime before they call Init, which reads
 * the range and flight values from the owning plane. FixedUpdate integrates velocity and position,
 * and it returns the object via Put once the object is farther than Range from the point Init
 * recorded. On a qualifying hit, OnTriggerEnter spawns an explosion, sends splash damage to enemy
 * hangars and planes within the ability's explosion radius, and raises the owner's BombHitEvent.
 */
using System;
using UnityEngine;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Context;
using WarWings.Weapons;
using WarWings.BuildingsControllers;
using WarWings.Extensions;

public class NewAeroGrenadeProjectileController : MonoBehaviour
{
    public float Range;

    public Vector3 Direction { get; set; }
    public float InitialSpeed { get; set; }
    public Quaternion InitialRotation { get; set; }
    public bool RotationOverTime { get; set; }
    public GamePlayScreenMediator Mediator { get; set; }
    protected Vector3 InitPosition { get; set; }
    protected float CompensatedGravity;
    protected float UpDIrectionGravityCompensation;
    protected float AirFriction;
    protected float HorizontalPull;
    protected float MinSpeed;
    protected float MaxSpeed;
    protected string PoolName;

    /// <summary>
    /// This much roll is added per second while RotationOverTime is set, which at a 0.02 s step is
    /// 5.4 degrees per step.
    /// </summary>
    protected int RotationStep = 270;

    protected PlaneController PlaneController;
    public bool IsReflectionProjectile { get; set; }

    private Vector3 VelocityVector { get; set; }

    public virtual void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        PlaneController = planeController;

        Mediator = mediator;
        Range = PlaneController.PlaneParameters.AbilityRange;
        IsReflectionProjectile = PlaneController.IsReflection;

        // InitFlightParams must come before the MaxSpeed boost below, because it overwrites
        // MaxSpeed with the plane's value.
        InitFlightParams(PlaneController.PlaneParameters);

        VelocityVector = Direction;
        VelocityVector.Normalize();
        // The launch speed gets 30 extra and the cap gets 5 extra, so a plane MaxSpeed of 40 caps
        // this projectile at 45.
        InitialSpeed += 30f;
        MaxSpeed += 5f;

        transform.rotation = InitialRotation;
        // Points the nose along the starting velocity. When RotationOverTime is set, a dt of 0
        // keeps the roll from InitialRotation.
        RotateBomb(VelocityVector, 0);

        VelocityVector *= InitialSpeed;
        // Captured after the rotation so that FixedUpdate measures Range from the launch position.
        InitPosition = transform.position;
        PoolName = Mediator.ResourceController.BombExplosionPoolName;
    }

    protected void InitFlightParams(MS.Data.Entity.PlayerPlane plane)
    {
        CompensatedGravity = plane.AbilityProjectileGravity;
        AirFriction = plane.AirFriction;
        MinSpeed = 0;
        MaxSpeed = plane.MaxSpeed;
    }

    void FixedUpdate()
    {
        VelocityVector = CalculateVelosity(VelocityVector, Time.deltaTime);
        RotateBomb(VelocityVector, Time.deltaTime);
        // Direction is added to the velocity as a constant extra drift, so each step moves the
        // projectile by (Direction + VelocityVector) × dt.
        transform.position += CalcNewPos(Direction, VelocityVector, Time.deltaTime);

        if (Vector3.Distance(InitPosition, transform.position) > Range)
        {
            gameObject.Put();
        }
    }

    private void RotateBomb(Vector3 velV, float dt)
    {
        // The current roll is saved because LookRotation builds a fresh orientation from the
        // velocity alone.
        var z = transform.eulerAngles.z;
        transform.rotation = Quaternion.LookRotation(velV.normalized);
        if (RotationOverTime)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, z + RotationStep * dt));
        }
    }

    protected Vector3 ApplyGravityVector(Vector3 velV, float dt)
    {
        float gravity = CompensatedGravity * dt;
        var gravityVector = new Vector3(0, -gravity, 0);
        velV += gravityVector;
        return velV;
    }

    protected Vector3 ApplyAirForcesVector(Vector3 velV, float dt)
    {
        // Friction has a fixed size of AirFriction × dt and points against the motion: AirFriction
        // 10 at dt 0.02 takes 0.2 off the speed. A zero velocity normalizes to zero and is left
        // unchanged.
        Vector3 airFriction = -velV;
        airFriction.Normalize();
        airFriction = airFriction * AirFriction * dt;
        velV += airFriction;
        return velV;
    }

    protected Vector3 CalculateVelosity(Vector3 vel, float dt)
    {
        Vector3 velocityVector = vel;
        velocityVector = ApplyGravityVector(velocityVector, dt);
        velocityVector = ApplyAirForcesVector(velocityVector, dt);
        // A vector over the cap is rescaled by MaxSpeed / magnitude while its direction is kept,
        // so a speed of 50 against a cap of 40 is multiplied by 0.8.
        if (velocityVector.magnitude > MaxSpeed)
        {
            velocityVector *= 1 / (velocityVector.magnitude / MaxSpeed);
        }
        return velocityVector;
    }

    protected Vector3 CalcNewPos(Vector3 dirV, Vector3 velV, float dt)
    {
        return (dirV + velV) * dt;
    }

    protected void OnTriggerEnter(Collider collision)
    {
        // Only box colliders count; the projectile passes through every other collider type.
        if (collision is BoxCollider)
        {
            bool canDestroy = false;

            switch (collision.gameObject.tag)
            {
                case "plane":
                    canDestroy = ProcessPlaneDamageEvent(collision.gameObject);
                    break;
                case "hangar":
                    canDestroy = ProcessHangarDamageEvent(collision.gameObject.GetComponent<HangarController>());
                    break;
                default:
                    break;
            }

            // If the direct hit was rejected, for example the owner's own plane or a tag other
            // than plane or hangar, the projectile keeps flying.
            if (!canDestroy)
                return;

            var explosion = WarWings.Weapons.PoolManager.Get(PoolName, gameObject.transform.position, true);
            if (!GameContext.Instance.FXOn)
            {
                explosion.GetComponent<AudioSource>().enabled = false;
            }

            // Reflection projectiles explode and report the hit but deal no splash damage.
            if (IsReflectionProjectile)
            {
                if (collision.gameObject != null)
                {
                    gameObject.Put();
                }
                PlaneController.BombHitEvent.Invoke(collision.gameObject);
                return;
            }

            // Splash damage goes to each enemy hangar within the ability's explosion radius, and
            // each hangar's distance is passed along.
            foreach (var hangar in Mediator.Hangars)
            {
                if (hangar == null ||
                    hangar.gameObject == null ||
                    hangar == null ||
                    !GameContext.Instance.MatchContext.IsEnemy(hangar.Team))
                    continue;

                var distance = (gameObject.transform.position - hangar.transform.position).magnitude;
                if (distance <= PlaneController.PlaneParameters.AbilityProjectileExplosionRadius)
                {
                    ProcessHangarDamageEvent(hangar, distance);
                }
            }

            if (Mediator != null && Mediator.Controller != null)
            {
                // Enemy planes within the same radius get a bomb damage event that carries their
                // distance. Planes that reject a bomb hit are skipped.
                foreach (var go in Mediator.Controller.GetEnemyPlanes(PlaneController.Team))
                {
                    if (go == null)
                        continue;

                    var plane = go.GetPlaneController();
                    if (!plane.IsHit(MS.Data.Entity.WeaponClass.Bomb))
                        continue;

                    if (plane != null)
                    {
                        float distance = (gameObject.transform.position - go.transform.position).magnitude;
                        if (distance <= PlaneController.PlaneParameters.AbilityProjectileExplosionRadius)
                        {
                            ProcessPlaneDamageEvent(go, distance);
                        }
                    }
                }
            }

            if (collision.gameObject != null)
            {
                gameObject.Put();
            }
            // The hit is reported to the owner after the projectile has been returned.
            PlaneController.BombHitEvent.Invoke(collision.gameObject);
        }
    }

    /// <summary>
    /// Returns true only when a damage event was sent, and OnTriggerEnter uses that result to
    /// decide whether to detonate. The owner's own plane and planes that reject a bomb hit return
    /// false. The distance is 0 for a direct hit.
    /// </summary>
    protected bool ProcessPlaneDamageEvent(GameObject go, float distance = 0)
    {
        if (go != null)
        {
            var plane = go.GetPlaneController();
            var enemyPlayerUniqueIndex = plane.PlayerUniqueIndex;

            if (enemyPlayerUniqueIndex == PlaneController.PlayerUniqueIndex)
            {
                return false;
            }

            if (!plane.IsHit(MS.Data.Entity.WeaponClass.Bomb))
                return false;

            PlaneController.OnDamageEnemyEvent.Invoke(enemyPlayerUniqueIndex, MS.Data.Entity.WeaponClass.Bomb, distance);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports bomb damage for any hangar that still exists and returns true; a missing hangar
    /// returns false.
    /// </summary>
    protected bool ProcessHangarDamageEvent(HangarController hangar, float distance = 0)
    {
        if (hangar != null && hangar.gameObject != null)
        {
            var buildingUniqueIndex = hangar.BuildingUniqueIndex;

            PlaneController.OnDamageBuildingEvent.Invoke(buildingUniqueIndex, MS.Data.Entity.WeaponClass.Bomb, distance);
            return true;
        }
        return false;
    }
}
