/*
 * Exercises PlayerPlane as MsStorage assembles it from the TestData storage: its link to the
 * storage plane, how cards, debuffs and the active ability change its stats, and the timed order
 * of firing and ability use. xUnit makes a new PlaneTests for every test, so each gets a fresh
 * storage it may change. The timed tests push each event into a ConcurrentQueue and block on a
 * ManualResetEventSlim until the reload-ended event, so events arriving from another thread are
 * still recorded and a missing reload fails the test at the timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using Xunit;

namespace MS.Data.Tests
{
    public class PlaneTests
    {
        private readonly MsStorage _storage = TestData.Storage();

        [Fact]
        public void AssemblePlayerPlane_LinksTheStoragePlane()
        {
            // The third argument is passed through to Unlocked, and the plane is the storage's own
            // object, as Assert.Same checks.
            PlayerPlane plane = _storage.AssemblePlayerPlane(7, 1, true);

            Assert.Same(_storage.Planes[0], plane.Plane);
            Assert.Equal((7, 1, true), (plane.PlayerId, plane.PlaneId, plane.Unlocked));
            // A bot plane has no owner and is expected to carry PlayerId -1.
            Assert.Equal(-1, _storage.AssembleBotPlane(1).PlayerId);
        }

        [Fact]
        public void AssemblePlayerPlane_UnknownPlaneOrMissingBlock_Throws()
        {
            Assert.Throws<Exception>(() => _storage.AssemblePlayerPlane(7, 99));
            // With the ability block of the storage plane removed, both assembling and the
            // storage-wide consistency check throw; the change stays in this test because the
            // storage is fresh.
            _storage.Planes[0].AbilityParameters = null;
            Assert.Throws<Exception>(() => _storage.AssemblePlayerPlane(7, 1));
            Assert.Throws<Exception>(() => _storage.ConsistencyCheck());
        }

        [Fact]
        public void CombatStats_ApplyUpgradeCardsDebuffsAndAbility()
        {
            PlayerPlane plane = _storage.AssemblePlayerPlane(7, 1);
            Assert.Equal((50, 100f), (plane.GunDamage, plane.MaxSpeed));

            // SetUpgrades replaces the card set: after two calls with one card each the card
            // counts once, taking gun damage from 50 to 55 and top speed from 100 to 120.
            plane.SetUpgrades(new List<UpgradeCard> { TestData.Card() });
            plane.SetUpgrades(new List<UpgradeCard> { TestData.Card() });

            Assert.Equal(55, plane.GunDamage);
            Assert.Equal(120f, plane.MaxSpeed, 3);
            // The card cuts machine-gun damage to 0.6 of its base, while ram damage stays at the
            // full 1.
            Assert.Equal(0.6f, plane.GetArmoredDamage(WeaponClass.MachineGun), 3);
            Assert.Equal(1f, plane.GetArmoredDamage(WeaponClass.Ram));
            Assert.True(plane.HasEffect(UpgradeUniqueEffect.FlamingBullets));

            // A speed debuff of 50 halves the upgraded speed, 120 × 0.5 = 60, and removing it by
            // its name brings 120 back.
            plane.AddDebuff(new Debuff("slow", DebuffParameter.Speed, 50, 0));
            Assert.Equal(60f, plane.MaxSpeed, 3);
            plane.RemoveDebuff("slow");
            Assert.Equal(120f, plane.MaxSpeed, 3);

            // With the ability on, the stats scale from the upgraded values: gun damage 55 becomes
            // 88 and speed 120 becomes 180, a factor of 1.5.
            plane.IsAbilityActive = true;
            Assert.Equal(88, plane.GunDamage);
            Assert.Equal(180f, plane.MaxSpeed, 3);
            Assert.Equal(1000, plane.Health);
        }

        [Fact]
        public void StartFire_SpendsTheClip_ThenReloads()
        {
            PlayerPlane plane = _storage.AssemblePlayerPlane(7, 1);
            var events = new ConcurrentQueue<string>();
            var reloaded = new ManualResetEventSlim();
            plane.OnShootingStartedEvent.Subscribe(() => events.Enqueue("started"));
            plane.OnProjectileSpawnedEvent.Subscribe((left, clip) => events.Enqueue($"shot {left}/{clip}"));
            plane.OnEmptyClipEvent.Subscribe(() => events.Enqueue("empty"));
            plane.OnShootingEndedEvent.Subscribe(() => events.Enqueue("ended"));
            plane.OnReloadGunStartedEvent.Subscribe((time, clip) => events.Enqueue($"reload {clip}"));
            plane.OnReloadGunEndedEvent.Subscribe(clip =>
            {
                events.Enqueue($"reloaded {clip}");
                reloaded.Set();
            });

            // LoadGun fills the clip first; with a two-round clip the plane fires both, reports
            // the empty clip and the end of shooting, then reloads the full 2.
            plane.LoadGun();
            plane.StartFire();
            // Events may keep coming until StopFire, so only the first seven are compared.
            Assert.True(reloaded.Wait(TimeSpan.FromSeconds(5)));
            plane.StopFire();

            Assert.Equal(new[] { "started", "shot 1/2", "shot 0/2", "empty", "ended", "reload 2", "reloaded 2" },
                events.ToArray()[..7]);
        }

        [Fact]
        public void StartFire_WithEmptyClip_ReloadsWithoutFiring()
        {
            PlayerPlane plane = _storage.AssemblePlayerPlane(7, 1);
            var events = new ConcurrentQueue<string>();
            plane.OnShootingStartedEvent.Subscribe(() => events.Enqueue("started"));
            plane.OnEmptyClipEvent.Subscribe(() => events.Enqueue("empty"));
            plane.OnReloadGunStartedEvent.Subscribe((time, clip) => events.Enqueue("reload"));

            // Without LoadGun the clip starts empty: StartFire raises no start event, goes
            // straight to empty and reload, and leaves IsFiring false.
            plane.StartFire();

            Assert.False(plane.IsFiring);
            Assert.Equal(2, plane.CurrentClipSize);
            Assert.Equal(new[] { "empty", "reload" }, events.ToArray());
        }

        [Fact]
        public void StartAbility_UsesEachChargeAfterTheLastEnds_ThenReloads()
        {
            PlayerPlane plane = _storage.AssemblePlayerPlane(7, 1);
            var events = new ConcurrentQueue<string>();
            var reloaded = new ManualResetEventSlim();
            plane.OnAbilityStartedEvent.Subscribe(() => events.Enqueue("started"));
            plane.OnAbilityUseEvent.Subscribe((duration, left, clip) => events.Enqueue($"use {left}/{clip}"));
            plane.OnAbilityUseEndedEvent.Subscribe(() => events.Enqueue("use ended"));
            plane.OnEmptyAbilityClipEvent.Subscribe(() => events.Enqueue("empty"));
            plane.OnAbilityEndedEvent.Subscribe(() => events.Enqueue("ended"));
            plane.OnReloadAbilityStartedEvent.Subscribe((time, clip) => events.Enqueue($"reload {clip}"));
            plane.OnReloadAbilityEndedEvent.Subscribe(clip =>
            {
                events.Enqueue($"reloaded {clip}");
                reloaded.Set();
            });

            // Each charge runs its full duration before the next begins, so this wait allows ten
            // seconds, twice the gun test's.
            plane.LoadAbility();
            plane.StartAbility();
            Assert.True(reloaded.Wait(TimeSpan.FromSeconds(10)));
            plane.StopAbility();

            // The last charge empties the clip only when its use has ended.
            Assert.Equal(new[] { "started", "use 1/2", "use ended", "use 0/2", "use ended", "empty", "ended", "reload 2", "reloaded 2" }, events.ToArray()[..9]);
        }
    }
}
