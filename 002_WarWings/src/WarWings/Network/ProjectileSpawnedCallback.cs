/*
 * Pairs a player's unique index and a weapon class with a callback that receives a
 * ProjectileSpawnedEvent.
 */
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using System;

namespace WarWings.Network
{
    public class ProjectileSpawnedCallback
    {
        public byte PlayerUniqueIndex { get; set; }
        public WeaponClass WeaponClass { get; set; }
        public Action<ProjectileSpawnedEvent> Callback { get; set; } 
    }
}
