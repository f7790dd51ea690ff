/*
 * Drives MsStorage through TestSender, which records each step in Calls and each request in Sent.
 * CheckUpdates asks for the version, fetches the serialized storage only when the version is new,
 * reports Success, UpToDate or Failed, and keeps the storage locked while a request is open; after
 * loading it links the player's planes, cards, consumables and wallet to storage objects. The
 * asserts follow each call directly, so they expect the sender to answer before the call returns,
 * while Answer set to false leaves the request open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using Xunit;

namespace MS.Data.Tests
{
    public class StorageTests
    {
        [Fact]
        public void CheckUpdates_FetchesANewVersionOnce_AndLinksThePlayer()
        {
            // The sender serves the bytes of a serialized storage whose version is v1.
            var sender = new TestSender { Storage = TestData.Storage("v1").Serialize() };
            Player player = TestData.Player();
            var storage = new MsStorage(sender, player);

            storage.CheckUpdates();

            Assert.Equal(new[] { "Fetch v1", "Success" }, sender.Calls);
            Assert.True(storage.IsInitialized);
            Assert.False(storage.IsLocked());
            Assert.Equal("v1", storage.DatabaseVersion);
            // Linking puts the storage's own objects into the player, so Same holds; gun damage 55
            // shows the player's card was applied once linked.
            Assert.Same(storage.Planes[0], player.Planes[0].Plane);
            Assert.Same(storage.UpgradeCards[0], player.UpgradeCards[0].Card);
            Assert.Equal(55, player.Planes[0].GunDamage);
            Assert.Equal(ConsumableType.Shield, player.Consumables.ShieldConsumable.Type);
            Assert.Same(storage.GetSmallBoxTokens(), player.Wallet.Items[0].Currency);

            // With v1 already loaded, the second check ends as UpToDate without another fetch.
            storage.CheckUpdates();

            Assert.Equal(new[] { "Fetch v1", "Success", "UpToDate" }, sender.Calls);
            Assert.False(storage.IsLocked());
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void CheckUpdates_FailedAnswer_ReportsFailureAndUnlocks(bool failVersion, bool failStorage)
        {
            var sender = new TestSender { Version = "v2", FailVersion = failVersion, FailStorage = failStorage };
            var storage = new MsStorage(sender, TestData.Player());

            storage.CheckUpdates();

            Assert.Equal("Failed", sender.Calls.Last());
            Assert.False(storage.IsLocked());
            Assert.False(storage.IsInitialized);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CheckUpdates_AnswerItCantRead_ReportsFailureAndUnlocks(bool versionOfAnotherType)
        {
            // A version answer of another type, or a storage that doesn't decompress.
            var sender = new TestSender { Storage = new byte[] { 1, 2, 3 } };
            // The version answer here is a plain MsOperationResponse rather than a version answer.
            if (versionOfAnotherType) sender.VersionAnswer = new MsOperationResponse { Success = true };
            var storage = new MsStorage(sender, TestData.Player());

            storage.CheckUpdates();

            Assert.Equal("Failed", sender.Calls.Last());
            Assert.False(storage.IsLocked());
        }

        [Fact]
        public void CheckUpdates_TwoCardsOfOneEffectOnAPlane_LinkThePlayer()
        {
            var sender = new TestSender { Storage = TestData.Storage("v1").Serialize() };
            Player player = TestData.Player();
            // A second copy of card 1 on plane 70 in slot 2 gives the plane two cards with one
            // effect; linking must still succeed and keep the effect.
            player.UpgradeCards.Add(new PlayerUpgradeCard { Id = 701, UpgradeCardId = 1, PlayerPlaneId = 70, Slot = 2 });
            var storage = new MsStorage(sender, player);

            storage.CheckUpdates();

            Assert.Equal(new[] { "Fetch v1", "Success" }, sender.Calls);
            Assert.True(player.Planes[0].HasEffect(UpgradeUniqueEffect.FlamingBullets));
        }

        [Fact]
        public void CheckUpdates_WhileLocked_Throws()
        {
            // The sender never answers, so the first check stays locked; the second throws before
            // sending, which leaves a single request in Sent.
            var sender = new TestSender { Answer = false };
            var storage = new MsStorage(sender, TestData.Player());

            storage.CheckUpdates();

            Assert.True(storage.IsLocked());
            Assert.Throws<Exception>(() => storage.CheckUpdates());
            Assert.Single(sender.Sent);
        }

        [Fact]
        public void Buy_CallsBackUnlocked_WithASuccessToMergeOrAFailure()
        {
            var sender = new TestSender();
            Player player = TestData.Player();
            var storage = new MsStorage(sender, player);
            var calls = new List<(bool, bool)>();
            // The callback records success and whether the storage was still locked, and merges
            // the returned player on success.
            Action<BuyResponse> callback = r =>
            {
                calls.Add((r.Success, storage.IsLocked()));
                if (r.Success) storage.SetPlayer(r.Player, r.SerializationRules);
            };

            // The first buy succeeds with a player holding HC 90 and SC 400; the second fails with
            // a message.
            sender.Bought = new BuyResponse(new BuyRequest(), SerializationRules.BalanceInfo, new Player { Id = 7, HC = 90, SC = 400 }) { Success = true };
            storage.Buy(1, callback, "token");
            sender.Bought = new BuyResponse { Message = "No funds" };
            storage.Buy(1, callback);

            var request = (BuyRequest)sender.Sent[0];
            // Quantity defaults to 1 when not passed, and the vendor token is carried as given.
            Assert.Equal((1, 1, "token"), (request.shopItemId, request.Quantity, request.VendorToken));
            // Both callbacks see the storage unlocked, so it unlocks before calling back, on
            // success and on failure alike.
            Assert.Equal(new[] { (true, false), (false, false) }, calls);
            // SetPlayer updates the player given to the constructor in place, so its HC and SC now
            // read 90 and 400.
            Assert.Equal((90, 400), (player.HC, player.SC));
            Assert.False(storage.IsLocked());
        }

        [Fact]
        public void Serialize_ThenDeserialize_GivesBackEveryList()
        {
            MsStorage source = TestData.Storage("v7");

            MsStorage copy = MsStorage.Deserialize(source.Serialize());

            Assert.Equal("v7", copy.DatabaseVersion);
            // Every public list property is compared deeply; NotEmpty makes sure the storage fills
            // each list, so an empty list cannot pass the check unnoticed.
            foreach (var property in typeof(MsStorage).GetProperties().Where(p => typeof(IList).IsAssignableFrom(p.PropertyType)))
            {
                var expected = (IList)property.GetValue(source);
                Assert.NotEmpty(expected);
                Assert.Equivalent(expected, property.GetValue(copy), strict: true);
            }
        }
    }
}
