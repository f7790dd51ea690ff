/*
 * Turns each projectile-spawned event from the plane into a machine-gun bullet. Shot only enqueues
 * a marker under _shotsSync, and Update drains the queue under the same lock, spawning one pooled
 * bullet per marker, so bullets are created in Unity's frame loop however Shot is invoked. Each
 * bullet gets its owner's team layer, a random spread inside the gun cone, the gun sound and the
 * flaming-bullets upgrade flag.
 */
using MS.Data.Entity.Upgrades;
using System;
using UnityEngine;
using WarWings.PlaneControllers;
using MS.Data.Entity;
using WarWings.Extensions;
using WarWings.Weapons;
using System.Collections;

public class NewGunController : PlaneComponent
{
    System.Random rand = new System.Random();

    public Transform GunsTransform;
    private object _shotsSync = new object();

    /// <summary>
    /// Same length shot queue which will be global for one player 
    /// </summary>
    private Queue shotQueue = new Queue();

    /// <summary>
    /// Spawn next shot in queue
    /// </summary>
    /// <param name="currentValue"></param>
    /// <param name="maxValue"></param>
    public void Shot(int currentValue, int maxValue)
    {
        lock(_shotsSync)
            shotQueue.Enqueue((byte)1);
    }

    private void SpawnShot()
    {
        var bullet = PoolManager.Get("BulletProjectile", GunsTransform.position);
        var projectile = bullet.gameObject.GetComponent<NewMachineGunProjectileController>();
        // The bullet's layer follows the owner's team; any team other than TeamA or TeamB falls
        // back to TeamNone.
        if(PlaneController.Team == Team.TeamA)
            bullet.gameObject.SetLayer(LayerMask.NameToLayer("TeamA"));
        else if(PlaneController.Team == Team.TeamB)
            bullet.gameObject.SetLayer(LayerMask.NameToLayer("TeamB"));
        else
            bullet.gameObject.SetLayer(LayerMask.NameToLayer("TeamNone"));

        // The upper bound of rand.Next is exclusive, hence the +1: a cone of 10 gives whole
        // degrees from -5 to 5, rotated about world z and applied to the gun's forward.
        Vector3 shotDirection = Quaternion.AngleAxis(rand.Next(-PlaneController.PlaneParameters.GunProjectileCone / 2, PlaneController.PlaneParameters.GunProjectileCone / 2 + 1), Vector3.forward) * GunsTransform.forward;
        PlaneController.PlaneSoundController.playMachineGun();
        projectile.Init(Mediator, PlaneController, shotDirection, PlaneController.PlaneParameters.HasEffect(UpgradeUniqueEffect.FlamingBullets));
    }

    protected override void AdditionalInit()
    {
        PlaneController.OnProjectileSpawnedEvent.Subscribe(Shot);
    }

    void Update()
    {
        lock(_shotsSync)
        {
            while(shotQueue.Count > 0)
            {
                shotQueue.Dequeue();
                SpawnShot();
            }
        }
    }

    void OnDestroy()
    {
        PlaneController.OnProjectileSpawnedEvent.Unsubscribe(Shot);
    }
}
