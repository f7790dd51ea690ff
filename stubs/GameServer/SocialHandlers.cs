// Part of the stand-in for the game's server: renaming, friends, mail, squads, chats and the rating table.
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Request.Events;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.BackEnd;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Chats;

namespace GameServer
{
    /// <summary>
    /// A friend request goes to the other player's mail and is answered from there. A squad is
    /// made by its leader's first invite and joined by the invited; a player whose link ends
    /// leaves it. The state is Server.Social.
    /// </summary>
    public class SocialHandlers
    {
        private readonly Server Server;

        public SocialHandlers(Server server)
        {
            Server = server;
        }

        private SocialState Social => Server.Social;

        public void Add()
        {
            Server.Http.Routes.Add<ChangeNameRequest>(BackEndEndpoints.ChangeName, ChangeName);
            Server.Http.Routes.Add<GetPlayerRatingRequest>(BackEndEndpoints.GetPlayerRating, GetPlayerRating);
            Server.Http.Routes.Add<GetChatRequest>(BackEndEndpoints.GetChat, GetChat);
            Server.Http.Routes.Add<CreateChatMessageRequest>(BackEndEndpoints.CreateChatMessage, CreateChatMessage);
            Server.Photon.Requests.Add<GetFriendsRequest>(MsProgressOperationSubCode.GetFriendsRequest, GetFriends);
            Server.Photon.Requests.Add<FriendRequest>(MsProgressOperationSubCode.FriendRequest, Friend);
            Server.Photon.Requests.Add<GetMailRequest>(MsProgressOperationSubCode.GetMailRequest, GetMail);
            Server.Photon.Requests.Add<FireteamInviteRequest>(WwRuntimeOperationSubCode.FireteamInviteRequest, Invite);
            Server.Photon.Requests.Add<FireteamJoinRequest>(WwRuntimeOperationSubCode.FireteamJoinRequest, Join);
            Server.Photon.SignedOut += player =>
            {
                lock (Social)
                    Leave(player.Player.Id.ToString());
            };
        }

        /// <summary>
        /// The name cleaned as the client cleans it, of 4 to 20 characters as its input allows.
        /// </summary>
        private MsOperationResponse ChangeName(ChangeNameRequest request, PlayerRecord player)
        {
            string name = request.GetClearName();
            if (name.Length < 4 || name.Length > 20)
                throw new InvalidOperationException($"A name must have 4 to 20 characters: {name}");
            player.Player.NickName = name;
            return new ChangeNameResponse(request, SerializationRules.GeneralInfo, player.Player) { Success = true };
        }

        /// <summary>
        /// Every player the server knows, best rating first (the lower id first on a tie), placed
        /// from 1.
        /// </summary>
        private MsOperationResponse GetPlayerRating(GetPlayerRatingRequest request, PlayerRecord player)
        {
            GetPlayerRatingResponse response = new GetPlayerRatingResponse(request) { Success = true };
            foreach (Player other in Server.Players.All().Select(p => p.Player).OrderByDescending(p => p.Rating).ThenBy(p => p.Id))
            {
                ShortPlayerInfo info = Info(other);
                info.Place = response.Players.Count + 1;
                response.Players.Add(info);
            }

            return response;
        }

        /// <summary>
        /// The global chat, or the chat of the player's own squad, with each message's age now.
        /// </summary>
        private MsOperationResponse GetChat(GetChatRequest request, PlayerRecord player)
        {
            GetChatResponse response = new GetChatResponse(request) { Success = true };
            response.Chat.Type = request.ChatType;
            lock (Social)
            {
                if (request.ChatType == ChatType.FireteamChat && Social.FireteamOf(player.Player.Id.ToString())?.Id.ToString() != request.FireteamId)
                    throw new InvalidOperationException($"Not in squad {request.FireteamId}");
                if (Social.Chats.TryGetValue(request.FireteamId, out var messages))
                {
                    foreach (var (createdOn, message) in messages)
                        response.Chat.Messages.Add(new ChatMessage { Id = message.Id, PlayerName = message.PlayerName, Message = message.Message, SecondsFromCreate = (int)(DateTime.UtcNow - createdOn).TotalSeconds });
                }
            }

            return response;
        }

        /// <summary>
        /// Adds the text, under the player's name and written now, to the chat that GetChat reads
        /// with the same type and id.
        /// </summary>
        private MsOperationResponse CreateChatMessage(CreateChatMessageRequest request, PlayerRecord player)
        {
            if (string.IsNullOrWhiteSpace(request.Message))
                throw new InvalidOperationException("The message is empty");
            lock (Social)
            {
                if (request.ChatType == ChatType.FireteamChat && Social.FireteamOf(player.Player.Id.ToString())?.Id.ToString() != request.FireteamId)
                    throw new InvalidOperationException($"Not in squad {request.FireteamId}");
                if (!Social.Chats.TryGetValue(request.FireteamId, out var messages))
                    Social.Chats.Add(request.FireteamId, messages = new List<(DateTime, ChatMessage)>());
                messages.Add((DateTime.UtcNow, new ChatMessage { Id = Guid.NewGuid(), PlayerName = player.Player.NickName, Message = request.Message }));
            }

            return new MsOperationResponse(request) { Success = true };
        }

        /// <summary>
        /// The player's friends, each with his status: offline, in a fight, or in the hangar.
        /// </summary>
        private MsOperationResponse GetFriends(GetFriendsRequest request, PlayerRecord player)
        {
            GetFriendsResponse response = new GetFriendsResponse(request) { Success = true };
            lock (Social)
            {
                foreach (int id in Social.FriendsOf(player.Player.Id))
                {
                    ShortPlayerInfo info = Info(Find(id.ToString()));
                    info.Status = Server.Photon.StatusOf(info.CurrentPhotonUserId);
                    response.Friends.Add(info);
                }
            }

            return response;
        }

        /// <summary>
        /// Without a MessageId: asks FriendId, whose mail gets the request, with the asker's name in
        /// Parameter1 and his id in Parameter2. With one: answers that request in the player's own
        /// mail, which then goes; accepted, the two become friends.
        /// </summary>
        private MsOperationResponse Friend(FriendRequest request, PlayerRecord player)
        {
            Player me = player.Player;
            lock (Social)
            {
                if (request.MessageId == 0)
                {
                    Player friend = Find(request.FriendId.ToString());
                    if (friend == me || Social.FriendsOf(me.Id).Contains(friend.Id))
                        throw new InvalidOperationException($"Player {friend.Id} is already a friend");
                    Social.MailOf(friend.Id).Add(new MailMessage { Id = ++Social.LastMailId, CreatedOn = DateTime.UtcNow, Type = NotificationType.FriendRequest, Parameter1 = me.NickName, Parameter2 = me.Id.ToString() });
                }
                else
                {
                    List<MailMessage> mail = Social.MailOf(me.Id);
                    MailMessage message = mail.FirstOrDefault(m => m.Id == request.MessageId && m.Type == NotificationType.FriendRequest)
                        ?? throw new InvalidOperationException($"No friend request {request.MessageId}");
                    mail.Remove(message);
                    if (!request.Reject)
                        Social.AddFriends(me.Id, int.Parse(message.Parameter2));
                }
            }

            return new MsOperationResponse(request) { Success = true };
        }

        private MsOperationResponse GetMail(GetMailRequest request, PlayerRecord player)
        {
            lock (Social)
                return new GetMailResponse(request) { Success = true, Messages = Social.MailOf(player.Player.Id).ToList() };
        }

        /// <summary>
        /// The inviter's squad, or a new one that he leads, keeps the target as invited, and the
        /// target gets a FireteamInvite notification: the inviter's name, then the squad id. A full
        /// squad takes no more invites.
        /// </summary>
        private MsOperationResponse Invite(FireteamInviteRequest request, PlayerRecord player)
        {
            // An unknown target fails the request.
            Find(request.TargetUserId);
            string userId = player.Player.Id.ToString();
            lock (Social)
            {
                Fireteam team = Social.FireteamOf(userId);
                if (team == null)
                {
                    team = new Fireteam();
                    FireteamMember leader = Info(player.Player).GetFireteamMember();
                    leader.IsLeader = true;
                    team.Members.Add(leader);
                    Social.Fireteams.Add(team);
                }

                if (team.Members.Count >= Fireteam.MaxMembers)
                    throw new InvalidOperationException("The squad is full");
                team.Invited.Add(request.TargetUserId);
                Server.Push(request.TargetUserId, new NotificationEvent
                {
                    Notification = new Notification { Type = NotificationType.FireteamInvite, Parameters = new List<string> { player.Player.NickName, team.Id.ToString() } }
                });
            }

            return new MsOperationResponse(request) { Success = true };
        }

        /// <summary>
        /// An invited player joins while the squad has room, leaving any squad he was in; every
        /// member gets the members now.
        /// </summary>
        private MsOperationResponse Join(FireteamJoinRequest request, PlayerRecord player)
        {
            string userId = player.Player.Id.ToString();
            lock (Social)
            {
                Fireteam team = Social.Fireteams.FirstOrDefault(f => f.Id == request.FireteamId && f.Invited.Contains(userId))
                    ?? throw new InvalidOperationException($"No invite to squad {request.FireteamId}");
                if (team.Members.Count >= Fireteam.MaxMembers)
                    throw new InvalidOperationException("The squad is full");
                Leave(userId);
                team.Invited.Remove(userId);
                team.Members.Add(Info(player.Player).GetFireteamMember());
                Push(team, new PlayerJoinedFireteamEvent { FireteamId = team.Id.ToString(), FireteamMembers = team.Members });
            }

            return new MsOperationResponse(request) { Success = true };
        }

        /// <summary>
        /// Takes the user out of his squad, if any. An emptied squad goes; one left without its
        /// leader is led by its first member, and the members left get the members now.
        /// </summary>
        private void Leave(string userId)
        {
            Fireteam team = Social.FireteamOf(userId);
            if (team == null)
                return;
            team.Members.RemoveAll(m => m.CurrentPhotonUserId == userId);
            if (team.Members.Count == 0)
            {
                Social.Fireteams.Remove(team);
                return;
            }

            if (!team.Members.Any(m => m.IsLeader))
                team.Members[0].IsLeader = true;
            Push(team, new PlayerLeftFireteamEvent { FireteamId = team.Id.ToString(), FireteamMembers = team.Members });
        }

        private void Push(Fireteam team, MsOperationRequest ev)
        {
            foreach (FireteamMember member in team.Members)
                Server.Push(member.CurrentPhotonUserId, ev);
        }

        /// <summary>
        /// The player of this user id (his id as a string); an unknown one fails the request.
        /// </summary>
        private Player Find(string userId)
        {
            return Server.Players.All().Select(p => p.Player).FirstOrDefault(p => p.Id.ToString() == userId)
                ?? throw new InvalidOperationException($"Unknown player {userId}");
        }

        /// <summary>
        /// The player as the lists show him, his user id being his id.
        /// </summary>
        private static ShortPlayerInfo Info(Player player)
        {
            ShortPlayerInfo info = player.GetShortPlayerInfo();
            info.CurrentPhotonUserId = player.Id.ToString();
            return info;
        }
    }
}
