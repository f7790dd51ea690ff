/*
 * Moves a pooled machine-gun bullet in a straight line and resolves its box-collider trigger hits.
 * Init copies range, speed, owner index and weapon class from the firing plane and must run before
 * Update, which returns the bullet to the pool once it has travelled beyond the range. A hit on
 * another plane that accepts the hit raises the owner's enemy-damage event and may start a flame
 * effect, a hangar hit raises the building-damage event, and anything else only shows the hit
 * effect.
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Extensions;
using MS.Data.Entity.Upgrades;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;
using UnityEngine.UI;
using planeControllers;
using WarWings.BuildingsControllers;

/// <summary>
/// Roll projectile. In most cases spawned as ammunition of assault planes.
/// </summary>
public class NewMachineGunProjectileController : MonoBehaviour
{
    /// <summary>
    /// Position where projectile was spawned.
    /// </summary>
    private Vector3 InitPosition { get; set; }

    /// <summary>
    /// Flight direction.
    /// </summary>
    private Vector3 _direction;

    /// <summary>
    /// Projectile initial rotation.
    /// </summary>
    private Quaternion _initialRotation;

    /// <summary>
    /// Projectile flight speed.
    /// </summary>
    private float _speed;

    /// <summary>
    /// Projectile flight range.
    /// </summary>
    private float _range;

    /// <summary>
    /// Index of player whose projectile it is.
    /// </summary>
    private byte _uniqueIndex;

    private WeaponClass _weaponClass;

    private bool _isFlameBullet;
    private bool _isStrongBullet;
    private bool _isVampireBullet;

    private PlaneController _planeController;
    private GamePlayScreenMediator _mediator;

    public void Init(GamePlayScreenMediator mediator, PlaneController planeController, Vector3 direction, 
        bool isFlameBullet = false, bool isVampireBullet = false, bool isStrongBullet = false)
    {
        _mediator = mediator;
        _planeController = planeController;
        _range = planeController.PlaneParameters.WeaponParameters.Range;
        _uniqueIndex = planeController.PlayerUniqueIndex;
        _weaponClass = planeController.PlaneParameters.WeaponParameters.WeaponClass;
        _speed = planeController.PlaneParameters.GunProjectileSpeed;
        _direction = direction;
        _initialRotation = Quaternion.LookRotation(_direction);
        _isFlameBullet = isFlameBullet;
        _isStrongBullet = isStrongBullet;
        _isVampireBullet = isVampireBullet;
        
        // Range is measured from here, so the bullet must already be placed by the pool before
        // Init is called.
        InitPosition = transform.position;
        transform.rotation = _initialRotation;
    }

    /// <summary>
    /// Move forward.
    /// </summary>
    private void Update()
    {
        transform.position += _direction * Time.deltaTime * _speed;
        // Straight-line distance from the spawn point: at speed 100 and range 50 the bullet is
        // pooled on the first frame its travel exceeds 50, about half a second in.
        if (Vector3.Distance(InitPosition, transform.position) > _range)
        {
            gameObject.Put();
        }
    }

    /// <summary>
    /// Collision handling.
    /// </summary>
    /// <param name="collision">Collider with which we colliding now.</param>
    private void OnTriggerEnter(Collider collision)
    {
        // Any collider that is not a BoxCollider is ignored and the bullet keeps flying.
        if (!(collision is BoxCollider)) return;
        // Every branch uses a half turn about the bullet's own forward axis to orient the pooled
        // hit effect.
        var rot = new Quaternion();
        switch (collision.gameObject.tag)
        {
            case "plane":
                var planeInCollision = collision.gameObject.GetPlaneController();
                var planeInCollisionIndex = planeInCollision.PlayerUniqueIndex;
                // The owner's own plane and planes that IsHit rejects end the handler here, so the
                // bullet keeps flying and ProjectileHit is not reached.
                if (planeInCollisionIndex == _uniqueIndex) return;
                if (!planeInCollision.IsHit(_weaponClass))
                    return;
                // The third argument is a distance; explosives in this document pass theirs, while
                // a bullet hits directly and passes 0.
                _planeController?.OnDamageEnemyEvent.Invoke(planeInCollisionIndex, _weaponClass, 0);
                rot = Quaternion.AngleAxis(-180f, transform.forward);
                PoolManager.Get(_mediator.ResourceController.MachineGunHitPoolName, gameObject.transform.position, rot);
                gameObject.Put();
                // The flame upgrade runs after the bullet is pooled because it needs only the hit
                // collider, the target index and the fields set by Init.
                CheckUprade(collision, planeInCollisionIndex);
                break;
            case "hangar":
                var hangarInCollisionIndex =
                    collision.gameObject.GetComponent<HangarController>().BuildingUniqueIndex;
                _planeController?.OnDamageBuildingEvent.Invoke(hangarInCollisionIndex, _weaponClass, 0);
                rot = Quaternion.AngleAxis(-180f, transform.forward);
                PoolManager.Get(_mediator.ResourceController.MachineGunHitPoolName, gameObject.transform.position, rot);
                gameObject.Put();
                break;
            default:
                rot = Quaternion.AngleAxis(-180f, transform.forward);
                PoolManager.Get(_mediator.ResourceController.MachineGunHitPoolName, gameObject.transform.position, rot);
                gameObject.Put();
                break;
        }

        // Reached after the hangar, default and accepted plane branches, not after the early
        // returns in the plane case.
        _planeController?.ProjectileHit(collision.gameObject);
    }

    private void CheckUprade(Component collision, byte targetIndex)
    {
        if (_isFlameBullet)
        {
            // Assumes the hit plane has a FlameController in its hierarchy; the owner and target
            // indexes are both passed on.
            collision.gameObject.GetComponentInChildren<FlameController>().Init(_mediator, _uniqueIndex, targetIndex, 3f);
            return;
        }
    }
}
