/*
 * Tests the hangar's social features end to end against the game server that GameStart hosts in
 * the same process. The game side is driven by Runner commands such as "tap" and "wait", and
 * checked through the Screen dump or GameContext. The server side is read through
 * _game.Server.Social, locked while the test reads or writes it. Other players act through
 * _game.Send, which hands a request straight to the server's handlers, and SignIn opens a
 * TcpClient link that keeps a player online. NextEvent reads that player's pushed events off the
 * link. Players are numbered in creation order: the preset guest is 1 and Pilot1, the next Pilot2,
 * and so on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using ExitGames.Client.Photon;
using GameServer;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Request.Events;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Chats;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Controls;
using Xunit;
using Object = UnityEngine.Object;

namespace WarWings.Tests
{
    /// <summary>
    /// The social jobs in the hangar, J23-J31: renaming, friends, mail, squad invites and
    /// notifications, the squad, chat and the rating table. The game plays the preset player
    /// (id 1); a second player's requests go straight to the server's handlers, and he is online
    /// while a Photon link of his own is signed in.
    /// </summary>
    public class SocialTests : IDisposable
    {
        private readonly GameStart _game = new GameStart();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void ChangeName_RenamesThePlayer_AndTheNewNameShows()
        {
            // OpenHangar returns the preset player's server record, so the rename can be checked
            // on the server as well as on screen.
            PlayerRecord me = _game.OpenHangar();

            _game.Runner.Execute("tap MainMenuController.ShowChangeNamePanel");
            // The '!' does not survive: both the label and the server record end up as Ace_Pilot.
            _game.Runner.Execute("tap InputField.set_text Ace_Pilot!");
            _game.Runner.Execute("tap MainMenuController.ChangeNameClick");

            Assert.True(_game.WaitUntil(() => GameObject.Find("ChangeNamePanel") == null, 5));
            // One more frame after the panel closes lets the name label update before the dump is
            // read.
            _game.Runner.RunFrame();
            Assert.Contains("Canvas/PlayerPanel/NameText: Ace_Pilot\n", _game.Screen());
            Assert.Equal("Ace_Pilot", me.Player.NickName);
        }

        [Fact]
        public void ChangeName_TooShortOrUnchanged_ShowsTheError_AndSendsNothing()
        {
            _game.OpenHangar();
            _game.Runner.Execute("tap MainMenuController.ShowChangeNamePanel");

            // "a!b#c" has five characters, yet the minimum-4 error shows, so the length is counted
            // after the symbols are dropped: "abc" leaves 3.
            _game.Runner.Execute("tap InputField.set_text a!b#c");
            _game.Runner.Execute("tap MainMenuController.ChangeNameClick");
            Assert.Contains("Canvas/ChangeNamePanel/ChangeNameError: Minimum 4 symbols\n", _game.Screen());

            // Pilot1 is the current name, so the game refuses it as unchanged without sending
            // anything.
            _game.Runner.Execute("tap InputField.set_text Pilot1");
            _game.Runner.Execute("tap MainMenuController.ChangeNameClick");
            // An answer would close the panel or show "Change name error".
            _game.Runner.Execute("wait 1");
            Assert.Contains("Canvas/ChangeNamePanel/ChangeNameError: Change name first\n", _game.Screen());
        }

        [Fact]
        public void Server_CleansTheName_AndRefusesOneOfUnder4OrOver20Characters()
        {
            // The game is not opened; the request goes straight to the server, so only the
            // server's cleaning is tested.
            PlayerRecord me = _game.Server.Players.GetOrCreate(GameStart.PresetGuest);

            // " <Red> Baron! " becomes "Red Baron": the brackets and '!' are dropped and the ends
            // trimmed, while the inner space stays.
            Assert.True(_game.Send(me, new ChangeNameRequest("") { NewName = " <Red> Baron! " }).Success);
            Assert.Equal("Red Baron", me.Player.NickName);
            // "R.e.d" cleans to "Red", three characters, under the minimum of 4.
            Assert.False(_game.Send(me, new ChangeNameRequest("") { NewName = "R.e.d" }).Success);
            // 21 characters is one over the limit of 20; both refusals leave the previous name in
            // place.
            Assert.False(_game.Send(me, new ChangeNameRequest("") { NewName = new string('a', 21) }).Success);
            Assert.Equal("Red Baron", me.Player.NickName);
        }

        [Fact]
        public void FriendsPanel_ListsTheFriends_WithNameRatingLevelAndStatus()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord friend = Player("friend-guest");
            friend.Player.Rating = 1234;
            friend.Player.Level = 5;
            // Social is locked around every direct use in these tests, as the server's handlers
            // may use it at the same time.
            lock (_game.Server.Social)
                _game.Server.Social.AddFriends(me.Player.Id, friend.Player.Id);

            // The friend is online only while this link is open, and disposing it signs him out.
            using (_game.SignIn(friend))
            {
                _game.Runner.Execute("tap MainMenuController.ShowFriendsPanel");
                Assert.True(_game.WaitUntil(() => GameObject.Find("FriendListLine(Clone)") != null, 5));

                string screen = _game.Screen();
                const string Row = "Canvas/Panels/FriendsPanel/FriendList/FriendListLine(Clone)/";
                // The friend was the second player created, hence Pilot2; an online friend's
                // status offers Invite.
                Assert.Contains(Row + "NickName: Pilot2\n", screen);
                Assert.Contains(Row + "Rating: 1234\n", screen);
                Assert.Contains(Row + "Level: 5\n", screen);
                Assert.Contains(Row + "Status: Invite\n", screen);
            }
        }

        [Fact]
        public void FindPlayers_PutsAFriendRequestInTheOthersMail_AndANonNumericIdShowsTheError()
        {
            _game.OpenHangar();
            PlayerRecord other = Player("other-guest");
            _game.Runner.Execute("tap MainMenuController.ShowFriendsPanel");

            // A non-numeric id shows the error without sending a request.
            _game.Runner.Execute("tap InputField.set_text abc");
            _game.Runner.Execute("tap FriendsPanelScript.FindPlayersClick");
            Assert.Contains("Canvas/EnterPlayerIDError/Text: Enter the player's ID\n", _game.Screen());

            _game.Runner.Execute("tap InputField.set_text " + other.Player.Id);
            _game.Runner.Execute("tap FriendsPanelScript.FindPlayersClick");
            Assert.Contains("Canvas/FriendRequestSended/Text: Friend request sent\n", _game.Screen());
            // The mail is written when the server handles the request, so the test waits for it.
            Assert.True(_game.WaitUntil(() => Mail(other).Count == 1, 5));
            MailMessage request = Mail(other)[0];
            Assert.Equal(NotificationType.FriendRequest, request.Type);
            // The request carries the sender's name and id; "1" is the preset player.
            Assert.Equal("Pilot1", request.Parameter1);
            Assert.Equal("1", request.Parameter2);
        }

        [Fact]
        public void Mail_ShowsAFriendRequest_AndAcceptingMakesFriends()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord other = Player("other-guest");
            // The other player sends the request straight to the server, and it lands in the
            // preset player's mail.
            Assert.True(_game.Send(other, new FriendRequest { PlayerId = other.Player.Id, FriendId = me.Player.Id }).Success);

            _game.Runner.Execute("tap MainMenuController.ShowMailPanel");
            Assert.True(_game.WaitUntil(() => GameObject.Find("MailListLine(Clone)") != null, 5));
            string screen = _game.Screen();
            const string Row = "Canvas/Panels/MailPanel/MailList/MailListLine(Clone)/";
            Assert.Contains(Row + "MessageText: Pilot2 wants to be your friend\n", screen);
            Assert.Contains(Row + "CreateOnText: " + DateTime.UtcNow.ToString("dd.MM.yyyy") + "\n", screen);
            Assert.Contains(Row + "Button1/Text: Accept\n", screen);
            Assert.Contains(Row + "Button2/Text: Decline\n", screen);

            // The tap passes the sender's id and the mail id; accepting removes the mail and makes
            // the two friends on both sides.
            _game.Runner.Execute($"tap MailListLineScript.AddToFriends {other.Player.Id} {Mail(me)[0].Id}");
            Assert.True(_game.WaitUntil(() => Mail(me).Count == 0, 5));
            lock (_game.Server.Social)
            {
                Assert.Equal(new[] { other.Player.Id }, _game.Server.Social.FriendsOf(me.Player.Id));
                Assert.Equal(new[] { me.Player.Id }, _game.Server.Social.FriendsOf(other.Player.Id));
            }
        }

        [Fact]
        public void RejectingAFriendRequest_DropsIt_WithoutMakingFriends()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord other = Player("other-guest");
            _game.Send(other, new FriendRequest { PlayerId = other.Player.Id, FriendId = me.Player.Id });
            _game.Runner.Execute("tap MainMenuController.ShowMailPanel");
            Assert.True(_game.WaitUntil(() => GameObject.Find("MailListLine(Clone)") != null, 5));

            // Rejecting takes the same two arguments and removes the mail without adding a friend.
            _game.Runner.Execute($"tap MailListLineScript.RejectRequest {other.Player.Id} {Mail(me)[0].Id}");

            Assert.True(_game.WaitUntil(() => Mail(me).Count == 0, 5));
            lock (_game.Server.Social)
                Assert.Empty(_game.Server.Social.FriendsOf(me.Player.Id));
        }

        [Fact]
        public void RequestsAboutAnUnknownPlayer_Fail()
        {
            PlayerRecord me = _game.Server.Players.GetOrCreate(GameStart.PresetGuest);

            // No player has id 99 in this test, so both requests fail.
            Assert.False(_game.Send(me, new FriendRequest { PlayerId = me.Player.Id, FriendId = 99 }).Success);
            Assert.False(_game.Send(me, new FireteamInviteRequest { UserId = "1", TargetUserId = "99" }).Success);
        }

        [Fact]
        public void InvitingAFriend_MarksHimInvited_AndPushesHimTheInvite()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord friend = Player("friend-guest");
            lock (_game.Server.Social)
                _game.Server.Social.AddFriends(me.Player.Id, friend.Player.Id);

            // The link is kept so the invite pushed to the friend can be read from it.
            using (TcpClient link = _game.SignIn(friend))
            {
                _game.Runner.Execute("tap MainMenuController.ShowFriendsPanel");
                Assert.True(_game.WaitUntil(() => GameObject.Find("FriendListLine(Clone)") != null, 5));
                _game.Runner.Execute("tap FriendListLineScript.AddToFireteam " + friend.Player.Id);

                Assert.Contains("FriendListLine(Clone)/Status: Invited\n", _game.Screen());
                // NextEvent skips other frames until the notification event; its parameters are
                // the inviter's name and the squad's id.
                Notification invite = NotificationEvent.Deserialize(NextEvent(link, MsProgressOperationSubCode.SendNotoficationToPlayer)).Notification;
                // Inviting creates a squad led by the inviter, with the friend only invited and
                // not yet a member.
                Fireteam team = _game.Server.Social.FireteamOf("1");
                Assert.Equal(NotificationType.FireteamInvite, invite.Type);
                Assert.Equal(new[] { "Pilot1", team.Id.ToString() }, invite.Parameters);
                Assert.True(team.Members.Single().IsLeader);
                Assert.Equal(new[] { "2" }, team.Invited);
            }
        }

        [Fact]
        public void AnInvite_ShowsAsANotification_AndAcceptingJoinsTheSquad()
        {
            _game.OpenHangar();
            PlayerRecord friend = Player("friend-guest");

            // The friend invites the preset player directly; the game receives the push and shows
            // both a notification line and the invite popup.
            Assert.True(_game.Send(friend, new FireteamInviteRequest { UserId = "2", TargetUserId = "1" }).Success);
            Assert.True(_game.WaitUntil(() => GameObject.Find("LastFireteamInvite") != null, 5));
            string screen = _game.Screen();
            Assert.Contains("Canvas/NotificationsPanel/NotificationList/NotificationLine(Clone): You are invited to a squad\n", screen);
            Assert.Contains("Canvas/LastFireteamInvite/PlayerNickname: Pilot2\n", screen);

            _game.Runner.Execute("tap LastFireteamInviteScript.AcceptClick");

            // After accepting, the context holds two members; the server lists the inviter, "2",
            // first and the joiner, "1", after him.
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 2, 5));
            Assert.Null(GameObject.Find("LastFireteamInvite"));
            Assert.Equal(new[] { "2", "1" }, _game.Server.Social.FireteamOf("1").Members.Select(m => m.CurrentPhotonUserId));
        }

        [Fact]
        public void InASquad_ThePanelShowsTheOthers_TheLeaderAndTheReadyMarks_UntilTheyLeave()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord friend = Player("friend-guest");
            using (TcpClient link = _game.SignIn(friend))
            {
                // The friend leads the squad and the preset player joins it, so slot 1 shows the
                // friend marked "(L)" and slot 2 stays empty.
                _game.JoinTheSquadOf(friend, me);
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 2, 5));
                string screen = _game.Screen();
                Assert.Contains("Canvas/FireteamPanel/Slot1/PlayerPanel/NicknameText: Pilot2 (L)\n", screen);
                Assert.Contains("Canvas/FireteamPanel/Slot1/PlayerPanel/LevelText: 1\n", screen);
                Assert.DoesNotContain("Canvas/FireteamPanel/Slot2/PlayerPanel", screen);
                var slot = GameObject.Find("Slot1").GetComponent<FireteamSlotScript>();
                // A member starts not ready until his ready request arrives.
                Assert.Same(slot.NotReadySprite, slot.ReadyImage.sprite);

                Assert.True(_game.Send(friend, new PlayerIsReadyToStartMatchRequest { UserId = "2" }).Success);
                Assert.True(_game.WaitUntil(() => slot.ReadyImage.sprite == slot.ReadySprite, 5));

                // Closing the friend's link takes him offline and out of the squad. The player is
                // left alone as leader, and a squad of one hides the panel.
                link.Close();
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 1, 5));
                Assert.True(GameContext.Instance.Fireteam[0].IsLeader);
                Assert.Null(GameObject.Find("FireteamPanel"));
            }
        }

        [Fact]
        public void WhenATeammateLeaves_HisSlotShowsTheAddTextAgain_AndIsEmpty()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord friend = Player("friend-guest"), wing = Player("wing-guest");
            using (_game.SignIn(friend))
            using (TcpClient link = _game.SignIn(wing))
            {
                // The friend leads; the preset player joins first and the wing second, so Pilot3
                // fills slot 2.
                _game.JoinTheSquadOf(friend, me);
                _game.JoinTheSquadOf(friend, wing);
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 3, 5));
                Assert.Contains("Canvas/FireteamPanel/Slot2/PlayerPanel/NicknameText: Pilot3\n", _game.Screen());

                // Dropping the wing's link empties slot 2, which shows the "+" add text with its
                // button interactable again.
                link.Close();
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 2, 5));
                string screen = _game.Screen();
                Assert.Contains("Canvas/FireteamPanel/Slot2/AddText: +\n", screen);
                Assert.DoesNotContain("Canvas/FireteamPanel/Slot2/PlayerPanel", screen);
                var slot = GameObject.Find("Slot2").GetComponent<FireteamSlotScript>();
                Assert.True(slot.IsEmpty());
                Assert.True(slot.AddText.GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void LeavingTheSquad_StartsOver_AndTheServerTakesThePlayerOut()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord friend = Player("friend-guest");
            using (TcpClient link = _game.SignIn(friend))
            {
                _game.JoinTheSquadOf(friend, me);
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 2, 5));

                // Leaving sends the game back to AppStart at once and clears the squad in the
                // context.
                _game.Runner.Execute("tap FireteamPanelScript.LeaveFireteamClick");

                Assert.Equal("AppStart", GameStart.ActiveScene);
                Assert.Empty(GameContext.Instance.Fireteam);
                // The friend's link receives the leave event listing the members left: only "2",
                // still the leader.
                List<FireteamMember> left = PlayerLeftFireteamEvent.Deserialize(NextEvent(link, MsProgressOperationSubCode.PlayerLeftFireteam)).FireteamMembers;
                Assert.Equal("2", left.Single().CurrentPhotonUserId);
                Assert.True(left.Single().IsLeader);
            }
        }

        [Fact]
        public void LeavingASquad_WhoseLeaderChoseTheMode_GivesThePlayerHisOwnModeAgain()
        {
            PlayerRecord me = _game.OpenHangar();
            // A mode is chosen before joining, so it can be compared after leaving.
            _game.Tap("MainMenuController.OpenChooseModePanel");
            _game.Tap("ChooseLevelItemScript.GameModeClick");
            GameMode own = GameContext.Instance.GameMode;
            PlayerRecord friend = Player("friend-guest");
            using (_game.SignIn(friend))
            {
                _game.JoinTheSquadOf(friend, me);
                // The leader's ready request carries DeathMatch, and the game adopts the leader's
                // mode.
                Assert.True(_game.Send(friend, new PlayerIsReadyToStartMatchRequest { UserId = "2", GameMode = GameMode.DeathMatch }).Success);
                Assert.True(_game.WaitUntil(() => GameContext.Instance.GameMode == GameMode.DeathMatch, 5));

                _game.Runner.Execute("tap FireteamPanelScript.LeaveFireteamClick");
                Assert.Equal("AppStart", GameStart.ActiveScene);

                // After AppStart, the game loads MainScreen again on its own, which gets a longer
                // limit of 20 seconds.
                Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
                _game.Runner.RunFrame();
                // The label and the context both show the player's own mode again, not the
                // leader's DeathMatch.
                Assert.Contains("Canvas/GameModeName: Team battle\n", _game.Screen());
                Assert.Equal(own, GameContext.Instance.GameMode);
            }
        }

        [Fact]
        public void AFullSquad_RefusesAnotherInvite()
        {
            // The game is not involved: the leader and two members make a squad of three through
            // the server alone.
            PlayerRecord leader = Player("leader-guest");
            foreach (string guest in new[] { "wing-guest", "tail-guest" })
            {
                PlayerRecord member = Player(guest);
                _game.JoinTheSquadOf(leader, member);
            }

            // The fourth player is created inside the call, and the invite is refused with a
            // message.
            MsOperationResponse refused = _game.Send(leader, new FireteamInviteRequest { UserId = leader.Player.Id.ToString(), TargetUserId = Player("late-guest").Player.Id.ToString() });

            Assert.False(refused.Success);
            Assert.Equal("The squad is full", refused.Message);
            // The squad keeps its three members after the refusal.
            Assert.Equal(3, _game.Server.Social.FireteamOf(leader.Player.Id.ToString()).Members.Count);
        }

        [Fact]
        public void Chat_ShowsTheSquadsMessages_AndTheGlobalOnes()
        {
            PlayerRecord me = _game.OpenHangar();
            // JoinTheSquadOf returns the squad, whose id keys its chat.
            Fireteam team = _game.JoinTheSquadOf(Player("friend-guest"), me);
            lock (_game.Server.Social)
            {
                // Messages are written straight into the server's chats: one keyed by the squad
                // id, 150 seconds old, and one keyed "global", dated now.
                _game.Server.Social.Chats[team.Id.ToString()] = new List<(DateTime, ChatMessage)> { (DateTime.UtcNow.AddSeconds(-150), new ChatMessage { Id = Guid.NewGuid(), PlayerName = "Pilot2", Message = "Ready?" }) };
                _game.Server.Social.Chats["global"] = new List<(DateTime, ChatMessage)> { (DateTime.UtcNow, new ChatMessage { Id = Guid.NewGuid(), PlayerName = "Pilot3", Message = "Hello all" }) };
            }

            // The chat button lives on the squad panel, which shows only once the context holds
            // more than one member.
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 2, 5));
            _game.Runner.Execute("tap FireteamPanelScript.ChatButtonClick");
            Assert.True(_game.WaitUntil(() => GameObject.Find("ChatItem(Clone)") != null, 5));
            string screen = _game.Screen();
            const string Row = "Canvas/Panels/ChatPanel/Content/ChatItem(Clone)/";
            Assert.Contains(Row + "PlayerName: Pilot2\n", screen);
            // 150 seconds shows as "2 min ago", so the extra half minute is dropped.
            Assert.Contains(Row + "Time: 2 min ago\n", screen);
            Assert.Contains(Row + "Message: Ready?\n", screen);

            // The global chat replaces the listed items: only the global message remains.
            _game.Runner.Execute("tap MainMenuController.ShowChatPanel");
            Assert.True(_game.WaitUntil(() => Object.FindObjectsOfType<ChatItemScript>().Any(i => i.Message.text == "Hello all"), 5));
            _game.Runner.RunFrame();
            screen = _game.Screen();
            Assert.Contains(Row + "PlayerName: Pilot3\n", screen);
            Assert.Contains(Row + "Time: just now\n", screen);
            Assert.DoesNotContain("Ready?", screen);
        }

        [Fact]
        public void Chat_ShowsTheOthersMessages_AndSendsTheOwn_ButNotAnEmptyOne()
        {
            PlayerRecord me = _game.OpenHangar();
            PlayerRecord friend = Player("friend-guest");
            Fireteam team = _game.JoinTheSquadOf(friend, me);
            // Here the messages go through server requests instead of being written into the
            // chats.
            Assert.True(_game.Send(friend, new CreateChatMessageRequest(ChatType.FireteamChat, team.Id.ToString(), "Ready?")).Success);
            Assert.True(_game.Send(Player("other-guest"), new CreateChatMessageRequest(ChatType.GlobalChat, "global", "Hello")).Success);
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count == 2, 5));

            _game.Runner.Execute("tap FireteamPanelScript.ChatButtonClick");
            _game.Runner.Execute("tap InputField.set_text Go now!");
            _game.Runner.Execute("tap ChatPanelScript.SendMessageClick");
            Assert.True(_game.WaitUntil(() => Object.FindObjectsOfType<ChatItemScript>().Length == 2, 5));
            // The player's own message is listed after the friend's earlier one.
            Assert.Equal(new[] { "Pilot2: Ready?", "Pilot1: Go now!" }, Object.FindObjectsOfType<ChatItemScript>().Select(i => i.PlayerName.text + ": " + i.Message.text));

            _game.Runner.Execute("tap MainMenuController.ShowChatPanel");
            // Switching to the global chat lists only the other player's "Hello".
            Assert.True(_game.WaitUntil(() => Object.FindObjectsOfType<ChatItemScript>().Select(i => i.Message.text).SequenceEqual(new[] { "Hello" }), 5));
            // The send cleared the input; the server would refuse the empty text, and the game log it.
            _game.Runner.Execute("tap ChatPanelScript.SendMessageClick");
            _game.Runner.Execute("wait 1");
            Assert.DoesNotContain("CreateChatMessage error", _game.Printed);
        }

        [Fact]
        public void Rating_RanksThePlayersByRating_AndMarksTheOwnRow()
        {
            PlayerRecord me = _game.OpenHangar();
            // Ratings are set relative to the player's own, so the order is known whatever rating
            // the preset player starts with.
            Player("best-guest").Player.Rating = me.Player.Rating + 100;
            Player("worst-guest").Player.Rating = me.Player.Rating - 100;

            _game.Runner.Execute("tap MainMenuController.ShowRatingsPanel");
            Assert.True(_game.WaitUntil(() => Object.FindObjectsOfType<PlayerRatingLine>().Length == 3, 5));

            const string Row = "Canvas/Panels/PlayersRating/Content/PlayerRatingLine(Clone)/";
            int rating = me.Player.Rating;
            // The dump's row lines, in order: place, name, level and rating for each row, highest
            // rating first.
            Assert.Equal(new[]
            {
                "PlaceText: 1", "NameText: Pilot2", "LevelText: 1", "RatingText: " + (rating + 100),
                "PlaceText: 2", "NameText: Pilot1", "LevelText: " + me.Player.Level, "RatingText: " + rating,
                "PlaceText: 3", "NameText: Pilot3", "LevelText: 1", "RatingText: " + (rating - 100)
            }, _game.Screen().Split('\n').Where(l => l.StartsWith(Row)).Select(l => l.Substring(Row.Length)));
            PlayerRatingLine own = Object.FindObjectsOfType<PlayerRatingLine>().Single(l => l.NameText.text == "Pilot1");
            // The player's own row gets a distinct name color, while the other rows stay white.
            Assert.Equal((Color)new Color32(252, 174, 0, 255), own.NameText.color);
            Assert.Equal(Color.white, Object.FindObjectsOfType<PlayerRatingLine>().Single(l => l.NameText.text == "Pilot3").NameText.color);
        }

        private PlayerRecord Player(string guestId)
        {
            // A guest id is created on its first use, and the order of first use gives the Pilot
            // numbers and ids the asserts expect.
            return _game.Server.Players.GetOrCreate(guestId);
        }

        private List<MailMessage> Mail(PlayerRecord player)
        {
            // ToList copies the mail while the lock is held, so callers count and index a
            // snapshot.
            lock (_game.Server.Social)
                return _game.Server.Social.MailOf(player.Player.Id).ToList();
        }

        /// <summary>
        /// The data of the next event of this sub code on the link, skipping others.
        /// </summary>
        private static byte[] NextEvent(TcpClient link, short operationSubCode)
        {
            PhotonFrame frame;
            // Reads frames one by one, discarding everything that is not an event of the requested
            // sub code.
            while ((frame = PhotonFrame.Read(link.GetStream())).Kind != PhotonFrame.Event || frame.OperationSubCode != operationSubCode)
            {
            }

            return frame.Data;
        }
    }
}
