// Part of the start: the pools of a battle scene's PoolManager in place of the game's pooled projectiles and effects.
using System;
using UnityEngine;
using WarWings.Host.Scenes;
using WarWings.Weapons;

namespace WarWings.Host.Prefabs
{
    /// <summary>
    /// A pool for the bullets ("BulletProjectile"), one for each bomb the bomb dropper picks from
    /// ("Man", "BombMan"), the rockets ("RocketProjectile"), the bombers' cloud, each effect their
    /// hits take and the flying damage numbers, under the names NameEffects gives the
    /// StaticResourceController. Projectiles are trigger boxes, as only box colliders count as
    /// hits. A pool is named after its prefab, which waits in the scene's inactive holder, so that
    /// only the pool's copies live.
    /// </summary>
    public static class WeaponPools
    {
        const string MachineGunHit = "MachineGunHit";
        const string PlaneExplosion = "PlaneExplosion";
        const string HangarExplosion = "HangarExplosion";
        const string BombExplosion = "BombExplosion";
        const string RocketExplosion = "RocketExplosion";
        const string Collision = "Collision";
        const string CloudAbility = "CloudAbility";
        const string FlyingNumbers = "FlyingNumbers";

        public static void NameEffects(StaticResourceController resources)
        {
            resources.MachineGunHitPoolName = MachineGunHit;
            resources.PlaneExplosionPoolName = PlaneExplosion;
            resources.HangarExplosionPoolName = HangarExplosion;
            resources.BombExplosionPoolName = BombExplosion;
            resources.RocketExplosionPoolName = RocketExplosion;
            resources.CollisionPoolName = Collision;
            resources.CloudAbilityPoolName = CloudAbility;
            resources.FlyingNumbersPoolName = FlyingNumbers;
        }

        public static void Add(PoolManager poolManager, Transform prefabs)
        {
            Add(poolManager, Projectile("BulletProjectile", prefabs, typeof(NewMachineGunProjectileController)));
            Add(poolManager, Projectile("Man", prefabs, typeof(NewBombProjectileController), typeof(AudioSource)));
            Add(poolManager, Projectile("BombMan", prefabs, typeof(NewBombProjectileController), typeof(AudioSource)));
            Add(poolManager, SceneParts.Make(MachineGunHit, prefabs));
            Add(poolManager, SceneParts.Make(PlaneExplosion, prefabs));
            Add(poolManager, SceneParts.Make(HangarExplosion, prefabs));
            Add(poolManager, SceneParts.Make(BombExplosion, prefabs, typeof(AudioSource)));
            var rocket = Projectile("RocketProjectile", prefabs, typeof(NewRocketProjectileController));
            SceneParts.Make("Trail", rocket.transform, typeof(TrailRenderer));
            Add(poolManager, rocket);
            Add(poolManager, SceneParts.Make(RocketExplosion, prefabs));
            Add(poolManager, SceneParts.Make(Collision, prefabs));
            var cloud = SceneParts.Make<CloudController>(CloudAbility, prefabs);
            cloud.DamageSphere = cloud.gameObject.AddComponent<SphereCollider>();
            cloud.DamageSphere.isTrigger = true;
            cloud.gameObject.AddComponent<AudioSource>();
            Add(poolManager, cloud.gameObject);
            var number = SceneParts.Make<FlyingNumber>(FlyingNumbers, prefabs);
            number.ValueText = SceneParts.Text("Value", number.transform);
            number.TTL = 1;
            Add(poolManager, number.gameObject);
        }

        static void Add(PoolManager poolManager, GameObject prefab)
        {
            SceneParts.Make<Pool>(prefab.name, poolManager.transform).Prefab = prefab;
        }

        static GameObject Projectile(string name, Transform prefabs, params Type[] components)
        {
            var projectile = SceneParts.Make(name, prefabs, components);
            projectile.AddComponent<BoxCollider>().isTrigger = true;
            return projectile;
        }
    }
}
