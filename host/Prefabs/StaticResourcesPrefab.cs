// Part of the start: the StaticResourceController prefab (Resources "StaticResourceController"), kept across scenes.
using UnityEngine;
using WarWings.Host.Scenes;

namespace WarWings.Host.Prefabs
{
    /// <summary>
    /// Its art loads as placeholders. It names the pools of the effects that hits and explosions
    /// take, which the battle scenes' pool managers hold (WeaponPools).
    /// </summary>
    public static class StaticResourcesPrefab
    {
        public static Object Build()
        {
            var resources = SceneParts.Make<StaticResourceController>("StaticResourceController");
            WeaponPools.NameEffects(resources);
            resources.CardPrefabs = CardPrefabs.Build();
            return resources.gameObject;
        }
    }
}
