/*
 * Builds responses and events, serializes each, reads it back with the static Deserialize of the
 * same type and compares chosen fields. Each Assert.Equal packs several fields into one value
 * tuple, so both tuples must have the same element types, which is why some expected values are
 * cast. The expected player SC of 500 is what the round trip must carry over from
 * TestData.Player().
 */
using System;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Events;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Ad;
using MS.Data.DTO.Response.BackEnd;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.Chats;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.Stats;
using MS.Data.Entity.Wallet;
using Xunit;

namespace MS.Data.Tests
{
    /// <summary>
    /// One round trip for each layout of the game's messages: the responses that add fields after
    /// the base layout, and the events that the request base writes.
    /// </summary>
    public class MessageTests
    {
        [Fact]
        public void Responses_CarryTheirListsAfterTheBaseLayout()
        {
            // One request feeds every response, and the test expects each response to take its
            // sub-code from it, so even the goals response reads back GetFriendsRequest.
            var request = new GetFriendsRequest { PlayerId = 7 };
            var goal = new GoalForPlayer { Id = 2, GiftForGoal = new GiftForGoal { Quantity = 2, Gift = new Gift { Type = ShopItemType.Box, GiftId = 1, Quantity = 3 } } };
            var goals = new WatchAdForDailyGoalsResponse(request, SerializationRules.BalanceInfo, TestData.Player()) { Success = true, DailyGoals = { goal } };
            // Friends = { ... } adds to the list the constructor creates, and Chat = { ... } on
            // the next line sets members of an existing chat; either would throw
            // NullReferenceException if a new response left it null.
            var friends = new GetFriendsResponse(request) { Friends = { new ShortPlayerInfo { Id = 9, NickName = "Bee", CurrentPhotonUserId = "u9" } } };
            var chat = new GetChatResponse(request) { Chat = { Type = ChatType.FireteamChat, Messages = { new ChatMessage { Id = Guid.NewGuid(), PlayerName = "Bee", Message = "hi" } } } };
            var plane = new GetPlayerPlaneResponse(request) { PlayerPlane = new PlayerPlane { Id = 70, PlaneId = 1, PlanePosition = new Position(1, 2, 3) } };
            var buy = new BuyResponse(request, SerializationRules.BalanceInfo, TestData.Player()) { BoxOpenResult = new BoxOpenResult { OpenId = "o1", Items = { new BoxItem { ItemId = 4 } } } };

            WatchAdForDailyGoalsResponse goalsRead = WatchAdForDailyGoalsResponse.Deserialize(goals.Serialize());
            GetFriendsResponse friendsRead = GetFriendsResponse.Deserialize(friends.Serialize());
            GetChatResponse chatRead = GetChatResponse.Deserialize(chat.Serialize());
            GetPlayerPlaneResponse planeRead = GetPlayerPlaneResponse.Deserialize(plane.Serialize());
            BuyResponse buyRead = BuyResponse.Deserialize(buy.Serialize());

            Assert.Equal((true, MsProgressOperationSubCode.GetFriendsRequest, 500), (goalsRead.Success, goalsRead.OperationSubCode, goalsRead.Player.SC));
            // The flag is never set here, so reading it back as true shows that the
            // player-carrying constructor sets it and the layout keeps it.
            Assert.True(goalsRead.UpdatePlayerAfterResponse);
            Assert.Equal((2, 2, ShopItemType.Box, 3), (goalsRead.DailyGoals[0].Id, goalsRead.DailyGoals[0].GiftForGoal.Quantity,
                goalsRead.DailyGoals[0].GiftForGoal.Gift.Type, goalsRead.DailyGoals[0].GiftForGoal.Gift.Quantity));
            Assert.Equal((9, "Bee"), (friendsRead.Friends[0].Id, friendsRead.Friends[0].NickName));
            // The message id is a fresh Guid, so the expected value is read from the source object
            // rather than written out.
            Assert.Equal((ChatType.FireteamChat, chat.Chat.Messages[0].Id, "hi"), (chatRead.Chat.Type, chatRead.Chat.Messages[0].Id, chatRead.Chat.Messages[0].Message));
            Assert.Equal((70, 3f), (planeRead.PlayerPlane.Id, planeRead.GetPosition().Z));
            // A response without a plane gives a null position rather than throwing.
            Assert.Null(new GetPlayerPlaneResponse(request).GetPosition());
            Assert.Equal(("o1", 4, 500), (buyRead.BoxOpenResult.OpenId, buyRead.BoxOpenResult.Items[0].ItemId, buyRead.Player.SC));
        }

        [Fact]
        public void Events_AreWrittenAndReadByTheRequestBase()
        {
            // Each nested list of the room parameters gets one entry so that every list is written
            // and read; the date is built as UTC and only its year is checked.
            var parameters = new GameParameters
            {
                Mode = GameMode.TeamPlay, GameStatus = GameStatus.Countdown, MapData = new Map { Name = "Coast" },
                Players = { new PlayerGameData { PlayerGameId = "p1", NickName = "Ace", PlayerUniqueIndex = 2 } },
                Statistics = { new GameStatistics { PlayerUniqueIndex = 2, Team = Team.TeamB, Kills = 4 } },
                Schedules = { new Schedule { StartDateUtc = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc) } }
            };
            var rewards = new FightRewardsEvent { MatchResult = MatchResult.Win, Rewards = new MatchRewards { Rank = Rank.B, SC = 30, Currencies = { new CurrencyValue { CurrencyId = 3, Value = 2 } } } };
            var ready = new PlayerIsReadyToStartMatchEvent { FireteamId = "f1", GameMode = GameMode.DeathMatch, FireteamMembers = { new FireteamMember { NickName = "Ace", CurrentPhotonUserId = "u7", IsLeader = true } } };
            // Only a position is given, as the third argument; the test expects the rotation flag
            // to stay false and the direction to read back as null, while Velocity is set through
            // the initializer.
            var move = new PlaneDataEvent(2, null, new Position(1, 2, 3), null, 1, 1, null) { Velocity = 5 };
            var stat = new StatEvent { Stat = Stat.GetBankPurchaseCompleteEvent(TestData.Player(), "gold_1", 0.99f, "USD", "receipt") };

            // The event only wraps the parameters, so the read side takes them out again through
            // its GameParameters property.
            GameParameters parametersRead = RoomDataEvent.Deserialize(new RoomDataEvent { GameParameters = parameters }.Serialize()).GameParameters;
            FightRewardsEvent rewardsRead = FightRewardsEvent.Deserialize(rewards.Serialize());
            PlayerIsReadyToStartMatchEvent readyRead = PlayerIsReadyToStartMatchEvent.Deserialize(ready.Serialize());
            PlaneDataEvent moveRead = PlaneDataEvent.Deserialize(move.Serialize());
            Stat statRead = StatEvent.Deserialize(stat.Serialize()).Stat;

            // GetPlayer(2) finds a player by PlayerUniqueIndex, not by list position: the only
            // player sits at index 0 but carries unique index 2.
            Assert.Equal((GameMode.TeamPlay, GameStatus.Countdown, "Coast", "Ace"), (parametersRead.Mode, parametersRead.GameStatus, parametersRead.MapData.Name, parametersRead.GetPlayer(2).NickName));
            Assert.Equal((Team.TeamB, 4, 2020), (parametersRead.Statistics[0].Team, parametersRead.Statistics[0].Kills, parametersRead.Schedules[0].StartDateUtc.Year));
            // The currency value is unsigned, so the expected 2 is written as 2u to keep both
            // tuples of one type.
            Assert.Equal((MatchResult.Win, Rank.B, 30, 2u), (rewardsRead.MatchResult, rewardsRead.Rewards.Rank, rewardsRead.Rewards.SC, rewardsRead.Rewards.Currencies[0].Value));
            // GameMode is nullable on this event, hence the cast on the expected value.
            Assert.Equal(("f1", (GameMode?)GameMode.DeathMatch, "u7", true), (readyRead.FireteamId, readyRead.GameMode, readyRead.FireteamMembers[0].CurrentPhotonUserId, readyRead.FireteamMembers[0].IsLeader));
            Assert.Equal((true, false, 3f, 5f), (moveRead.IsPositionSet, moveRead.IsRotationSet, moveRead.GetPosition().Z, moveRead.Velocity));
            Assert.Null(moveRead.GetDirection());
            // The factory is expected to name the stat and keep the currency as given, with the
            // player's level stored as a byte.
            Assert.Equal(("BankPurchaseCompleted", "USD", (byte)3), (statRead.Name, statRead.Parameters[EventParametersNames.Currency], statRead.Parameters[EventParametersNames.PlayerLevel]));
            // Destination holds flags; masking with & checks that the UnityAnalitycs bit is set
            // whatever other destinations are present.
            Assert.Equal(StatDestination.UnityAnalitycs, statRead.Destination & StatDestination.UnityAnalitycs);
            Assert.Equal(EventParameterType.String, statRead.GetParameterType(EventParametersNames.Currency));
        }
    }
}
