/*
 * Checks per-player rules: one active consumable at a time, moving to another plane as planes are
 * lost, the shared ad-watch counters with their field and parameter names, and the fireteam size
 * classes.
 */
using System;
using MS.Data.Entity;
using Xunit;

namespace MS.Data.Tests
{
    public class RuleTests
    {
        private readonly MsStorage _storage = TestData.Storage();

        [Fact]
        public void ActivateConsumable_KeepsTheFirstUntilDeactivated()
        {
            var data = new PlayerGameData();

            // The first activation wins: a second consumable is refused, and neither the active
            // one nor its start time changes.
            Assert.True(data.ActivateConsumable(_storage.Consumables[0]));
            DateTime? startedOn = data.ConsumableStartedOn;
            Assert.False(data.ActivateConsumable(_storage.Consumables[1]));
            Assert.Same(_storage.Consumables[0], data.ActiveConsumable);
            Assert.Equal(startedOn, data.ConsumableStartedOn);

            // Deactivating clears the flag, the consumable and the start time together, after
            // which a new one is accepted.
            data.DeactivateConsumable();
            Assert.False(data.IsConsumableActive);
            Assert.Null(data.ActiveConsumable);
            Assert.Null(data.ConsumableStartedOn);
            Assert.True(data.ActivateConsumable(_storage.Consumables[1]));
        }

        [Fact]
        public void RemoveCurrentPlane_MovesToTheFirstLeft_UntilNoneRemain()
        {
            // The current PlaneId 9 matches no plane in the list, so GetPlane throws.
            var data = new PlayerGameData { PlaneId = 9, Planes = { new PlayerPlane { PlaneId = 1 }, new PlayerPlane { PlaneId = 2 } } };
            Assert.Throws<Exception>(() => data.GetPlane());

            // With the current plane missing, removal moves to the first plane left, 1, and the
            // count stays 2 because nothing matched 9.
            data.RemoveCurrentPlane();
            Assert.Equal((1, 2), (data.GetPlane().PlaneId, data.GetPlanes().Count));
            // Removing plane 1 leaves plane 2 current; removing that too leaves none, and PlaneId
            // becomes -1.
            data.RemoveCurrentPlane();
            Assert.Equal(2, data.GetPlane().PlaneId);
            Assert.True(data.ArePlanesRemaining());
            data.RemoveCurrentPlane();

            Assert.Equal(-1, data.PlaneId);
            Assert.False(data.ArePlanesRemaining());
            Assert.Throws<Exception>(() => data.GetPlane());
        }

        [Fact]
        public void AdWatches_PrizeAndBoxRerollShareOneCounter_OtherKindsAreRejected()
        {
            var ad = new PlayerAd { IncreasePrizeLastWatch = new DateTime(2020, 1, 1) };

            // BoxReroll writes the same counter as IncreasePrizeWatch, so that one reads 4;
            // RepairWatch keeps its own 2, and setting Makeup raises no error though reading it
            // later throws.
            ad.SetWatches(AdWatchType.BoxReroll, 4);
            ad.SetWatches(AdWatchType.RepairWatch, 2);
            ad.SetWatches(AdWatchType.Makeup, 9);

            Assert.Equal(((byte)1, (byte)2, (byte)1, (byte)4), (ad.GetWatches(AdWatchType.ResourceWatch), ad.GetWatches(AdWatchType.RepairWatch),
                ad.GetWatches(AdWatchType.RefreshDailyGoalWatch), ad.GetWatches(AdWatchType.IncreasePrizeWatch)));
            // BoxReroll also shares the prize date, field name and daily maximum parameter, so its
            // last watch reads the year of IncreasePrizeLastWatch.
            Assert.Equal(2020, ad.GetLastWatch(AdWatchType.BoxReroll).Year);
            Assert.Equal(("prize", "MaxPrizeAdWatchesPerDay"), (PlayerAd.GetMySqlFieldName(AdWatchType.BoxReroll), PlayerAd.GetMaxWatchParameterName(AdWatchType.BoxReroll)));
            Assert.Equal(("daily_goal", "MaxDailyGoalsAdWatchesPerDay"), (PlayerAd.GetMySqlFieldName(AdWatchType.RefreshDailyGoalWatch),
                PlayerAd.GetMaxWatchParameterName(AdWatchType.RefreshDailyGoalWatch)));
            Assert.Throws<Exception>(() => ad.GetWatches(AdWatchType.Makeup));
            Assert.Throws<Exception>(() => ad.GetLastWatch(AdWatchType.Makeup));
            Assert.Throws<Exception>(() => PlayerAd.GetMaxWatchParameterName(AdWatchType.Makeup));
        }

        [Fact]
        public void FireteamCapacity_MapsMembersAndFreeSlots_InRangeOnly()
        {
            // By members, 1 gives Everyone, 2 EveryoneLessOrEqualTwo and 3 One; by free slots, 3
            // gives Everyone, 1 One and 0 None; zero members and four free slots are out of range
            // and throw.
            Assert.Equal((FireteamAvailabilityClass.Everyone, FireteamAvailabilityClass.EveryoneLessOrEqualTwo, FireteamAvailabilityClass.One),
                (FireteamCapacity.GetFireteamAvailabilityClassByMemberCount(1), FireteamCapacity.GetFireteamAvailabilityClassByMemberCount(2),
                    FireteamCapacity.GetFireteamAvailabilityClassByMemberCount(3)));
            Assert.Equal((FireteamAvailabilityClass.Everyone, FireteamAvailabilityClass.One, FireteamAvailabilityClass.None),
                (FireteamCapacity.GetFireteamAvailabilityClassByFreeSlotsCount(3), FireteamCapacity.GetFireteamAvailabilityClassByFreeSlotsCount(1),
                    FireteamCapacity.GetFireteamAvailabilityClassByFreeSlotsCount(0)));
            Assert.Throws<Exception>(() => FireteamCapacity.GetFireteamAvailabilityClassByMemberCount(0));
            Assert.Throws<Exception>(() => FireteamCapacity.GetFireteamAvailabilityClassByFreeSlotsCount(4));
        }
    }
}
