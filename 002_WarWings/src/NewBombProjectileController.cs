/*
 * Flies a pooled bomb under simple step-by-step physics and turns its collision into damage events
 * on the owning plane controller. Init copies the range, the reflection flag and the flight
 * constants from the plane, orients the bomb and seeds the velocity from Direction and
 * InitialSpeed. It must run before the first FixedUpdate, because every later step reads
 * PlaneController and these values. Each physics step applies gravity, drag and a speed cap to the
 * velocity, turns the bomb to face it, moves it, and puts it away once it is farther than Range
 * from its start. A box-collider trigger spawns an explosion, raises direct and area damage
 * through the plane's events, returns the bomb with Put and then raises BombHitEvent.
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Context;
using WarWings.Extensions;
using WarWings.Helpers;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class NewBombProjectileController : MonoBehaviour
{
    /// <summary>
    /// Maximum straight-line distance from InitPosition before the bomb is removed. Init overwrites
    /// it from AbilityRange.
    /// </summary>
    public float Range;
    protected float CompensatedGravity;
    protected float UpDIrectionGravityCompensation;
    protected float AirFriction;
    protected float HorizontalPull;
    protected float MinSpeed;
    protected float MaxSpeed;

    /// <summary>
    /// Degrees of roll added per second when RotationOverTime is set; a 0.02 s step adds 5.4
    /// degrees.
    /// </summary>
    protected int RotationStep = 270;

    public Vector3 Direction { get; set; }
    public float InitialSpeed { get; set; }
    public Quaternion InitialRotation { get; set; }
    public bool RotationOverTime { get; set; }
    public GamePlayScreenMediator Mediator { get; set; }

    protected Vector3 InitPosition { get; set; }
    protected string PoolName;

    protected PlaneController PlaneController;
    public bool IsReflectionProjectile { get; set; }

    private Vector3 VelocityVector { get; set; }

    public virtual void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        MyLogger.LogWarning("Bomb inited!");
        PlaneController = planeController;

        if (!GameContext.Instance.FXOn)
        {
            GetComponent<AudioSource>().enabled = false;
        }

        Mediator = mediator;
        Range = PlaneController.PlaneParameters.AbilityRange;
        IsReflectionProjectile = PlaneController.IsReflection;
        InitFlightParams(PlaneController.PlaneParameters);
        VelocityVector = Direction;
        VelocityVector.Normalize();
        transform.rotation = InitialRotation;
        // Passing dt 0 aligns the bomb with the starting velocity without adding any roll.
        RotateBomb(VelocityVector, 0);
        // Scaling by InitialSpeed: Direction (0,-1,0) with InitialSpeed 20 gives (0,-20,0).
        VelocityVector *= InitialSpeed;
        // InitPosition anchors the Range check done in FixedUpdate.
        InitPosition = transform.position;
        PoolName = Mediator.ResourceController.BombExplosionPoolName;
    }

    /// <summary>
    /// MinSpeed is fixed at 0 and MaxSpeed comes from the plane. CompensatedGravity and AirFriction
    /// are per-second rates that CalculateVelosity scales by the step time.
    /// </summary>
    protected void InitFlightParams(PlayerPlane plane)
    {
        CompensatedGravity = plane.AbilityProjectileGravity;
        AirFriction = plane.AirFriction;
        MinSpeed = 0;
        MaxSpeed = plane.MaxSpeed;
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so every step advances by the
        // same dt.
        VelocityVector = CalculateVelosity(VelocityVector, Time.deltaTime);
        RotateBomb(VelocityVector, Time.deltaTime);
        transform.position += CalcNewPos(Direction, VelocityVector, Time.deltaTime);
        if (Vector3.Distance(InitPosition, transform.position) > Range)
        {
            // Once beyond Range the bomb is removed even if it hit nothing, and in that case no
            // explosion or damage happens.
            gameObject.Put();
        }
    }

    /// <summary>
    /// Faces the bomb along its velocity. When RotationOverTime is set, the roll read before
    /// LookRotation is added back together with RotationStep*dt, so the spin builds up across
    /// steps.
    /// </summary>
    private void RotateBomb(Vector3 velV, float dt)
    {
        var z = transform.eulerAngles.z;
        transform.rotation = Quaternion.LookRotation(velV.normalized);
        if (RotationOverTime)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, z + RotationStep * dt));
        }
    }

    protected Vector3 ApplyGravityVector(Vector3 velV, float dt)
    {
        // Gravity lowers only the y component, by CompensatedGravity*dt: 9.8 with dt 0.02
        // subtracts 0.196.
        var magnitude = CompensatedGravity * dt;
        var gravityVector = new Vector3(0, -magnitude, 0);
        velV += gravityVector;
        return velV;
    }

    protected Vector3 ApplyAirForcesVector(Vector3 velV, float dt)
    {
        // Drag has a fixed size of AirFriction*dt and points against the velocity, whatever the
        // speed: velocity (10,0,0) with AirFriction 5 and dt 0.02 becomes (9.9,0,0). A zero
        // velocity normalizes to zero, so then no drag is added.
        Vector3 airForcesVector = -velV;
        airForcesVector.Normalize();
        airForcesVector = airForcesVector * AirFriction * dt;
        velV += airForcesVector;
        return velV;
    }

    protected Vector3 CalculateVelosity(Vector3 vel, float dt)
    {
        var velV = vel;
        velV = ApplyGravityVector(velV, dt);
        velV = ApplyAirForcesVector(velV, dt);
        // The cap rescales the velocity to exactly MaxSpeed: magnitude 12 with MaxSpeed 10 is
        // multiplied by 1/(12/10), which gives 10.
        if (velV.magnitude > MaxSpeed)
        {
            velV *= 1 / (velV.magnitude / MaxSpeed);
        }

        return velV;
    }

    protected Vector3 CalcNewPos(Vector3 dirV, Vector3 velV, float dt)
    {
        // Displacement adds Direction to the velocity before scaling by dt, so Direction (1,0,0),
        // velocity (5,-1,0) and dt 0.02 move the bomb by (0.12,-0.02,0).
        return (dirV + velV) * dt;
    }

    protected void OnTriggerEnter(Collider collision)
    {
        // Only box colliders set off the bomb; it ignores other trigger shapes and keeps flying.
        if (collision is BoxCollider)
        {
            var explosion = PoolManager.Get(PoolName, gameObject.transform.position);
            if (!GameContext.Instance.FXOn)
            {
                explosion.GetComponent<AudioSource>().enabled = false;
            }

            // Direct hit by tag: planes and hangars are damaged with distance 0. Any other tag
            // gets no direct damage but still goes on to the area pass.
            switch (collision.gameObject.tag)
            {
                case "plane":
                    ProcessPlaneDamageEvent(collision.gameObject);
                    break;
                case "hangar":
                    ProcessHangarDamageEvent(collision.gameObject.GetComponent<HangarController>());
                    break;
            }

            // Reflection projectiles deal only the direct hit and go back to the pool. The area
            // pass and BombHitEvent below are skipped for them.
            if (IsReflectionProjectile)
            {
                gameObject.Put();
                return;
            }

            // Area pass: each enemy hangar within AbilityProjectileExplosionRadius of the bomb
            // gets a damage event carrying its distance from the blast.
            foreach (var hangar in Mediator.Hangars)
            {
                if (!hangar || !hangar.gameObject || hangar  == null ||
                    !GameContext.Instance.MatchContext.IsEnemy(hangar.Team))
                {
                    continue;
                }

                var distanseToHangar = (gameObject.transform.position - hangar.transform.position).magnitude;
                if (distanseToHangar <= PlaneController.PlaneParameters.AbilityProjectileExplosionRadius)
                {
                    ProcessHangarDamageEvent(hangar, distanseToHangar);
                }
            }

            // Enemy planes within the same radius are damaged with their distance. This whole pass
            // is skipped when the mediator or its controller is missing.
            if (Mediator != null && Mediator.Controller != null)
            {
                foreach (var targetedEnemy in Mediator.Controller.GetEnemyPlanes())
                {
                    if (targetedEnemy == null)
                    {
                        continue;
                    }

                    var planeController = targetedEnemy.GetPlaneController();
                    // Planes that refuse a Bomb hit are dropped before the team and distance
                    // checks.
                    if (planeController != null && !planeController.IsHit(WeaponClass.Bomb))
                    {
                        continue;
                    }

                    if (planeController != null &&
                        GameContext.Instance.MatchContext.IsEnemy(planeController.Team))
                    {
                        var distanseToPlane = (gameObject.transform.position - targetedEnemy.transform.position)
                            .magnitude;

                        if (distanseToPlane <= PlaneController.PlaneParameters.AbilityProjectileExplosionRadius)
                        {
                            ProcessPlaneDamageEvent(targetedEnemy, distanseToPlane);
                        }
                    }
                }
            }

            // The bomb is put away before BombHitEvent fires, so the handlers run after it has
            // been returned.
            if (collision.gameObject != null)
            {
                gameObject.Put();
            }

            PlaneController.BombHitEvent.Invoke(collision.gameObject);
        }
    }

    /// <summary>
    /// Raises a plane damage event unless the target is the bomb's own plane, matched by
    /// PlayerUniqueIndex, or refuses a Bomb hit. A null object does nothing, and distance defaults
    /// to 0 for direct hits.
    /// </summary>
    protected void ProcessPlaneDamageEvent(GameObject go, float distance = 0)
    {
        if (go != null)
        {
            var planeController = go.GetPlaneController();
            var planeUniqueIndex = planeController.PlayerUniqueIndex;
            if (planeUniqueIndex == PlaneController.PlayerUniqueIndex)
            {
                return;
            }

            if (!planeController.IsHit(WeaponClass.Bomb))
            {
                return;
            }

            PlaneController.OnDamageEnemyEvent.Invoke(planeUniqueIndex, WeaponClass.Bomb, distance);
        }
    }

    /// <summary>
    /// Forwards the hangar's BuildingUniqueIndex with the distance; skipped when the hangar or its
    /// object is gone.
    /// </summary>
    protected void ProcessHangarDamageEvent(HangarController hangar, float distance = 0)
    {
        if (hangar != null && hangar.gameObject != null)
        {
                var buildingUniqueIndex = hangar.BuildingUniqueIndex;
                PlaneController.OnDamageBuildingEvent.Invoke(buildingUniqueIndex, WeaponClass.Bomb, distance);
        }
    }
}
