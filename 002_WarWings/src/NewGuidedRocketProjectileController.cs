/*
 * Moves a guided rocket in a straight line each frame and turns either range expiry or a
 * box-collider hit into an explosion and damage events on the firing plane's controller. Init
 * copies the owner index, range and reflection flag, wipes and disables the trail, records the
 * start position and applies InitialRotation. Direction and Speed must be set by the caller.
 * MakeBoom spawns the explosion and sends area damage to enemy planes, and the rocket then returns
 * via Put.
 */
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Extensions;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class NewGuidedRocketProjectileController : MonoBehaviour
{
    public Vector3 Direction { get; set; }
    public Quaternion InitialRotation { get; set; }
    public float Speed { get; set; }
    public GamePlayScreenMediator Mediator { get; set; }

    private byte _playerUniwueIndex;

    public byte PlayerUniwueIndex
    {
        get { return _playerUniwueIndex; }
        set { _playerUniwueIndex = value; }
    }

    private float _range;
    public float Range
    {
        get { return _range; }
        set { _range = value; }
    }

    private Vector3 InitPosition { get; set; }
    PlaneController _planeController;

    public bool IsReflectionProjectile { get; set; }

    public void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        _planeController = planeController;
        Mediator = mediator;
        PlayerUniwueIndex = _planeController.PlayerUniqueIndex;
        Range = _planeController.PlaneParameters.AbilityRange;
        IsReflectionProjectile = _planeController.IsReflection;
        // Clearing removes trail points left from an earlier flight before the trail is switched
        // off.
        gameObject.GetComponentInChildren<TrailRenderer>().Clear();
        gameObject.GetComponentInChildren<TrailRenderer>().enabled = false;
        InitPosition = transform.position;
        transform.rotation = InitialRotation;
    }

    private void Update()
    {
        // Direction is not normalized here, so the step is Direction*Speed*dt: Direction (0,0,2),
        // Speed 10 and dt 0.016 move the rocket 0.32 units.
        transform.position += Direction*Time.deltaTime*Speed;
        // Reaching Range detonates the rocket on the spot, so an expired rocket still deals area
        // damage.
        if (Vector3.Distance(InitPosition, transform.position) > Range)
        {
            gameObject.GetComponentInChildren<TrailRenderer>().enabled = false;
            MakeBoom();
            gameObject.Put();
        }
    }

    void MakeBoom()
    {
        // The explosion is rotated -180 degrees about the rocket's forward axis.
        var rotation = Quaternion.AngleAxis(-180, transform.forward);
        PoolManager.Get(Mediator.ResourceController.RocketExplosionPoolName, gameObject.transform.position, rotation);

        if (Mediator != null && Mediator.Controller != null)
        {
            // Enemy planes are requested for the firing plane's team. After the null and IsHit
            // filters, each one within AbilityProjectileExplosionRadius gets a damage event with
            // its distance.
            foreach (var targetedEnemy in Mediator.Controller.GetEnemyPlanes(_planeController.Team))
            {
                var planeController = targetedEnemy.GetPlaneController();
                if(planeController == null)
                    continue;

                if (!planeController.IsHit(WeaponClass.GuidedRocket))
                {
                    continue;
                }

                if (planeController != null)
                {
                    var distanseToPlane = (gameObject.transform.position - planeController.transform.position).magnitude;
                    if (distanseToPlane <= _planeController.PlaneParameters.AbilityProjectileExplosionRadius)
                    {
                        _planeController.OnDamageEnemyEvent.Invoke(planeController.PlayerUniqueIndex, WeaponClass.GuidedRocket, distanseToPlane);
                    }
                }
            }
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision is BoxCollider)
        {
            // A valid plane hit detonates the rocket with area damage only. A hangar takes direct
            // damage with distance 0 and a separate explosion effect, without the area pass. Other
            // tags leave the rocket flying.
            switch (collision.gameObject.tag)
            {
                case "plane":
                    var hitPlaneController = collision.gameObject.GetPlaneController();
                    var hitPlayerIndex = hitPlaneController.PlayerUniqueIndex;
                    // The own plane and planes that refuse a GuidedRocket hit are passed through,
                    // and the rocket keeps flying instead of exploding.
                    if (hitPlayerIndex == PlayerUniwueIndex)
                    {
                        return;
                    }

                    if (!hitPlaneController.IsHit(WeaponClass.GuidedRocket))
                    {
                        return;
                    }

                    MakeBoom();
                    gameObject.Put();
                    break;
                case "hangar":
                    var buildingUniqueIndex = collision.gameObject.GetComponent<HangarController>().BuildingUniqueIndex;
                    _planeController.OnDamageBuildingEvent.Invoke(buildingUniqueIndex, WeaponClass.GuidedRocket, 0);
                    PoolManager.Get(Mediator.ResourceController.SuperRocketExplosionPoolName, gameObject.transform.position);
                    gameObject.Put();
                    break;
            }
        }
    }
}
