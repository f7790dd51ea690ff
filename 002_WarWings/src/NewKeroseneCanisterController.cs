/*
 * Runs a timed kerosene canister that explodes once the plane's AbilityDuration has passed and
 * damages enemy hangars and planes within the explosion radius. Init stores the plane, mutes audio
 * when effects are off, copies Range, applies InitialRotation and records the start time and
 * position. FixedUpdate compares the elapsed time with the duration. Blow then spawns the
 * explosion effect, sends damage events through the owning plane controller and returns the
 * canister with Put.
 */
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Context;
using WarWings.Extensions;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class NewKeroseneCanisterController : MonoBehaviour
{
    public float Range;
    protected int RotationStep = 270;

    public GamePlayScreenMediator Mediator { get; set; }
    public Quaternion InitialRotation { get; set; }
    protected Vector3 InitPosition { get; set; }
    protected string PoolName;

    protected PlaneController PlaneController;
    protected float InitTime;

    public virtual void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        PlaneController = planeController;

        if (!GameContext.Instance.FXOn)
        {
            GetComponent<AudioSource>().enabled = false;
        }

        Mediator = mediator;
        Range = PlaneController.PlaneParameters.AbilityRange;
        transform.rotation = InitialRotation;
        // RotateCanister is only called here with dt 0, so it reapplies the current rotation
        // without adding roll.
        RotateCanister(0);
        InitPosition = transform.position;
        // InitTime starts the fuse that FixedUpdate checks: with AbilityDuration 3 and Init at 10
        // s, the canister blows on the first step after 13 s.
        InitTime = Time.time;
    }

    private void FixedUpdate()
    {
        if (Time.time - InitTime > PlaneController.PlaneParameters.AbilityDuration)
        {
            Blow();
        }
    }

    private void RotateCanister(float dt)
    {
        transform.rotation = Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, RotationStep*dt));
    }
    private void Blow()
    {
       var boom = PoolManager.Get("OilExplosion", gameObject.transform.position);
        if (!GameContext.Instance.FXOn)
        {
            boom.GetComponent<AudioSource>().enabled = false;
        }
        // Damage is dealt after the effect spawns and before Put.
        DealDamage();
        gameObject.Put();
    }

    private void DealDamage()
    {
        // Reflection canisters still show the explosion but deal no damage.
        if (PlaneController.IsReflection)
        {
            return;
        }

        foreach (var hangar in Mediator.Hangars)
        {
            // Skips missing hangars and those not on an enemy team. The rest within
            // AbilityProjectileExplosionRadius get an event with their distance.
            if (!hangar || !hangar.gameObject || hangar == null ||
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
     

        if (Mediator != null && Mediator.Controller != null)
        {
            // All planes are scanned and filtered here by IsHit, enemy team and radius.
            // ProcessPlaneDamageEvent then also excludes the owner's own plane by index.
            foreach (var plane in Mediator.Controller.AllPlanes)
            {
                if (plane == null)
                {
                    continue;
                }

                if (!plane.IsHit(WeaponClass.KeroseneBlow))
                {
                    continue;
                }

                if (plane != null && GameContext.Instance.MatchContext.IsEnemy(plane.Team))
                {
                    var distanseToPlane = (gameObject.transform.position - plane.transform.position).magnitude;

                    if (distanseToPlane <= PlaneController.PlaneParameters.AbilityProjectileExplosionRadius)
                    {
                        ProcessPlaneDamageEvent(plane.gameObject, distanseToPlane);
                    }
                }
            }

        }

        
    }

    /// <summary>
    /// Raises OnDamageEnemyEvent for a KeroseneBlow hit with the given distance, unless the plane
    /// is the owner's or refuses the hit.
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

            if (!planeController.IsHit(WeaponClass.KeroseneBlow))
            {
                return;
            }

            PlaneController.OnDamageEnemyEvent.Invoke(planeUniqueIndex, WeaponClass.KeroseneBlow, distance);
        }
    }

    /// <summary>
    /// Forwards the hangar's BuildingUniqueIndex and distance; does nothing when the hangar is
    /// gone.
    /// </summary>
    protected void ProcessHangarDamageEvent(HangarController hangar, float distance = 0)
    {
        if (hangar != null && hangar.gameObject != null)
        {
            var buildingUniqueIndex = hangar.BuildingUniqueIndex;
            PlaneController.OnDamageBuildingEvent.Invoke(buildingUniqueIndex, WeaponClass.KeroseneBlow, distance);
        }
    }
}
