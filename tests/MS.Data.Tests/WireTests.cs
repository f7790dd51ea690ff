/*
 * Checks that requests and responses keep their fields through Serialize and Deserialize. The
 * tests cover a full and a balance-only UpgradeResponse, a BuyRequest and a bare
 * MsOperationResponse. Each test builds one object, round-trips its bytes, and compares the copy
 * with the original values or with TestData's.
 */
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using Xunit;

namespace MS.Data.Tests
{
    public class WireTests
    {
        [Fact]
        public void Response_CarriesThePlayerSectionsItsRulesSelect()
        {
            var request = new BuyRequest { shopItemId = 1 };
            // The response takes its operation code and sub code from the BuyRequest, so the copy
            // reports Buy; AllInfo asks for every player section.
            var all = new UpgradeResponse(request, SerializationRules.AllInfo, TestData.Player()) { Success = true, UpgradeId = 4, Receipt = new Receipt { PayedForExternalId = "gold_1" } };
            all.Stats.Add(new Stat { Name = "BankPurchaseCompleted", Parameters = { ["price"] = 0.99f, ["iap_id"] = "gold_1" } });
            // Under BalanceInfo only balance fields travel, so the copy's Planes comes back empty
            // and its Consumables null.
            var balance = new UpgradeResponse(request, SerializationRules.BalanceInfo, TestData.Player());

            UpgradeResponse allRead = UpgradeResponse.Deserialize(all.Serialize());
            UpgradeResponse balanceRead = UpgradeResponse.Deserialize(balance.Serialize());

            Assert.Equal((true, MsOperationCode.ProgressOperationCode, MsProgressOperationSubCode.Buy, 4, "gold_1"),
                (allRead.Success, allRead.OperationCode, allRead.OperationSubCode, allRead.UpgradeId, allRead.Receipt.PayedForExternalId));
            // The float stays a float and the text value is typed String, so each parameter's type
            // survives the round trip.
            Assert.Equal(0.99f, allRead.Stats[0].Parameters["price"]);
            Assert.Equal(EventParameterType.String, allRead.Stats[0].GetParameterType("iap_id"));
            Player player = allRead.Player;
            Assert.Equal(("Ace", 3, 500), (player.NickName, player.Level, player.SC));
            Assert.True(player.IsTutorialStepCompleted(TutorialStep.Squad));
            Assert.Equal(70, player.Planes[0].Id);
            Assert.Equal(1, player.UpgradeCards[0].UpgradeCardId);
            Assert.Equal(2, player.Consumables.SpeedCount);
            Assert.Equal(5, player.Ad.TotalWatches);
            // 4 is the quantity of the wallet item with currency id 3 in TestData.Player.
            Assert.Equal(4u, player.Wallet.GetAvailableQuantity(3));

            player = balanceRead.Player;
            Assert.Equal(SerializationRules.BalanceInfo, balanceRead.SerializationRules);
            Assert.Equal((1200, 100, 500), (player.Experience, player.HC, player.SC));
            Assert.Empty(player.Planes);
            Assert.Null(player.Consumables);

            var target = TestData.Player();
            target.Planes.Clear();
            // CopyTo with BalanceInfo writes the source's SC of 1 and its unset HC of 0 into the
            // target. It leaves the sections BalanceInfo excludes alone, so the target keeps its
            // Consumables.
            new Player { Id = 7, NickName = "Ace", SC = 1 }.CopyTo(target, SerializationRules.BalanceInfo);
            Assert.Equal((1, 0), (target.SC, target.HC));
            Assert.Empty(target.Planes);
            Assert.NotNull(target.Consumables);
        }

        [Fact]
        public void Request_IsWrittenAndReadFromItsProperties()
        {
            var request = new BuyRequest { shopItemId = 5, Quantity = 2, VendorReceipt = "receipt" };

            var read = MsOperationRequest.Deserialize<BuyRequest>(request.Serialize());

            // VendorToken was never set and comes back null; Destination and EndPoint follow from
            // the request type, not from anything set here.
            Assert.Equal((5, 2, null, "receipt"), (read.shopItemId, read.Quantity, read.VendorToken, read.VendorReceipt));
            Assert.Equal((request.OperationCode, request.OperationSubCode, RequestDestination.BackEnd, BackEndEndpoints.Buy),
                (read.OperationCode, read.OperationSubCode, read.Destination, read.EndPoint));
        }

        [Fact]
        public void BaseResponse_RoundTripsItsHeader()
        {
            // Success is never set, so the copy reports false; no player is given, so Player is
            // still null after the round trip.
            var response = new MsOperationResponse(new BuyRequest()) { Message = "No funds", Token = "t" };

            MsOperationResponse read = MsOperationResponse.Deserialize(response.Serialize());

            Assert.Equal((false, "No funds", "t", MsProgressOperationSubCode.Buy), (read.Success, read.Message, read.Token, read.OperationSubCode));
            Assert.Null(read.Player);
        }
    }
}
