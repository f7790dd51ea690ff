using System;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Extensions;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;
using Logger = UnityEngine.Logger;
using WarWings.BuildingsControllers;

/// <summary>
/// Rocket projectile. In most cases spawned via plane ability.
/// </summary>
public class NewRocketProjectileController : MonoBehaviour
{
    /// <summary>
    /// Direction
    /// </summary>
    public Vector3 Direction { get; set; }

    /// <summary>
    /// Rocket initial rotation.
    /// </summary>
    public Quaternion InitialRotation { get; set; }

    /// <summary>
    /// Rocker speed.
    /// </summary>
    public float Speed { get; set; }

    /// <summary>
    /// Position where object was spawned.
    /// </summary>
    private Vector3 InitPosition { get; set; }

    /// <summary>
    /// Mediator of current game session.
    /// </summary>
    public GamePlayScreenMediator Mediator {get;set;}

    /// <summary>
    /// Unique index of player who is owner of this projectile.
    /// </summary>
    public byte PlayerUniwueIndex { get; set; }
    /// <summary>
    /// Rocket range. When reached destroyed.
    /// </summary>
    public float Range { get; set; }

    /// <summary>
    /// Team of owner of this projectile.
    /// </summary>
    private Team _team;

    /// <summary>
    /// Whether this projectile is actual or it is just reflection counted by server.
    /// </summary>
    public bool IsReflectionProjectile { get; set; }

    /// <summary>
    /// Damage radius around the blast point, from AbilityProjectileExplosionRadius.
    /// </summary>
    private float _explosionRadius { get; set; }

    /// <summary>
    /// Controller of plane whi is owner of this projectile.
    /// </summary>
    private PlaneController _planeController;

    /// <summary>
    /// Initializes new instance of <see cref="NewRocketProjectileController"/>.
    /// </summary>
    /// <param name="mediator">Mediator of current game session.</param>
    /// <param name="planeController">Controller of plane whih is owner of this projectile.</param>
    public void Init(GamePlayScreenMediator mediator, PlaneController planeController)
    {
        _planeController = planeController;
        Mediator = mediator;
        PlayerUniwueIndex = _planeController.PlayerUniqueIndex;
        Range = _planeController.PlaneParameters.AbilityRange;
        IsReflectionProjectile = _planeController.IsReflection;
        _team = planeController.Team;
        _explosionRadius = planeController.PlaneParameters.AbilityProjectileExplosionRadius;
        // Clearing drops trail segments left from the previous pooled use; the trail stays
        // disabled.
        gameObject.GetComponentInChildren<TrailRenderer>().Clear();
        gameObject.GetComponentInChildren<TrailRenderer>().enabled = false;
        // Range is measured from this point, so Init must follow placement.
        InitPosition = transform.position;
        transform.rotation = InitialRotation;
    }
    
    /// <summary>
    /// Move forward.
    /// </summary>
    void Update()
    {
        // Same motion rule as bullets: a unit Direction keeps Range in world units.
        transform.position += Direction * Time.deltaTime * Speed;
        // At Range the rocket explodes in the air with splash damage, unlike a bullet.
        if (Vector3.Distance(InitPosition, transform.position) > Range)
        {
            gameObject.GetComponentInChildren<TrailRenderer>().enabled = false;
            MakeBoom();
            gameObject.Put();
        }
    }

    /// <summary>
    /// Performs rocket explosion.
    /// </summary>
    private void MakeBoom()
    {
        // Explosion effect turned 180° about the flight axis, as for bullet hits.
        var rot = Quaternion.AngleAxis(-180f, transform.forward);
        PoolManager.Get(Mediator.ResourceController.RocketExplosionPoolName, gameObject.transform.position, rot);
        
        // Damage to enemies
        if (Mediator == null || Mediator.Controller == null) return;
        // Splash damage to enemies of the owner's team, each event carrying that plane's distance.
        var planes = Mediator.Controller.GetEnemyPlanes(_team);
        foreach (var pl in planes)
        {
            var pc = pl.GetPlaneController();
            if (pc == null) continue;
            if (!pc.IsHit(WeaponClass.Rocket))
                continue;
            if (pc != null)
            {
                var distance = (gameObject.transform.position - pc.transform.position).magnitude;
                // Inclusive radius: with radius 5 a plane 5.0 away is hit, one 5.1 away is not.
                if (distance <= _explosionRadius)
                {
                    _planeController?.OnDamageEnemyEvent.Invoke(pc.PlayerUniqueIndex, WeaponClass.Rocket, distance);
                }
            }
        }
    }

    /// <summary>
    /// Collision detection.
    /// </summary>
    /// <param name="collision">Collider with which we colliding now.</param>
    void OnTriggerEnter(Collider collision)
    {
        // Only box colliders tagged plane or hangar stop the rocket; anything else lets it fly on.
        if (!(collision is BoxCollider)) return;
        switch (collision.gameObject.tag)
        {
            case "plane":
                var pc = collision.gameObject.GetPlaneController();
                var planeIndex = pc.PlayerUniqueIndex;
                // The owner's own plane never detonates the rocket.
                if (planeIndex == PlayerUniwueIndex) return;
                if (!pc.IsHit(WeaponClass.Rocket))
                    return;
                // A direct plane hit deals damage only through the splash in MakeBoom, by each
                // plane's distance.
                MakeBoom();
                gameObject.Put();
                break;
            case "hangar":
                // A hangar hit is reported at distance 0, with no splash to planes and the bomb
                // explosion pool.
                planeIndex = collision.gameObject.GetComponent<HangarController>().BuildingUniqueIndex;
                _planeController.OnDamageBuildingEvent.Invoke(planeIndex, WeaponClass.Rocket, 0f);
                PoolManager.Get(Mediator.ResourceController.BombExplosionPoolName, gameObject.transform.position);
                gameObject.Put();
                break;
        }
    }
}
