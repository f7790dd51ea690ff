/*
 * Represents one analytics event as a name, an Adjust token, a destination flag set and a
 * dictionary of typed parameters. All the static factories go through Create, which builds the
 * name from three enum names, sets the client destination and the player level; each factory then
 * adds its own parameters. Serialize writes the header, the parameter count and, for each entry,
 * the key, a type byte from GetParameterType and the value. Deserialize reads the same layout and
 * boxes each value back to the exact type it had. Every parameter value must be one of the six
 * EventParameterType kinds, or Serialize throws.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MS.Data.Entity.Stats
{
    /// <summary>
    /// An analytics event: the server hands them to the client along with a response, and the
    /// client makes its own with the Get...Event factories. Each parameter is written as its key,
    /// an EventParameterType byte and the value.
    /// </summary>
    [Serializable]
    public class Stat : SerializableEntity
    {
        /// <summary>
        /// Name and AdjustToken start empty rather than null because Serialize writes both as
        /// BinaryWriter strings, which reject null.
        /// </summary>
        public string Name { get; set; } = "";
        public string AdjustToken { get; set; } = "";
        /// <summary>
        /// Values are kept boxed, and their runtime type, not the key, decides how each one is
        /// written.
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();
        public StatDestination Destination { get; set; }

        /// <summary>
        /// Throws for a value of a type that EventParameterType does not list.
        /// </summary>
        public EventParameterType GetParameterType(string key)
        {
            // The dictionary indexer throws KeyNotFoundException for a key that is absent.
            object value = Parameters[key];
            // Each check tests the exact boxed type, so a boxed enum, long or double matches none
            // of them; the factories store enums as an int, a byte or a string name, which do
            // pass. A null value also matches nothing and reaches the throw, with its type shown
            // empty.
            if (value is string) return EventParameterType.String;
            if (value is float) return EventParameterType.Float;
            if (value is int) return EventParameterType.Int;
            if (value is ushort) return EventParameterType.Ushort;
            if (value is DateTime) return EventParameterType.DateTime;
            if (value is byte) return EventParameterType.Byte;
            throw new Exception($"Stat parameter {key} has unsupported type {value?.GetType()}");
        }

        /// <summary>
        /// Where the events that the client makes itself go. Adjust is left out: it needs an
        /// event token, which only the server's stats carry.
        /// </summary>
        private const StatDestination ClientDestination =
            StatDestination.UnityAnalitycs | StatDestination.DevToDev | StatDestination.Facebook;

        /// <summary>
        /// Names the event after its class, element and action, for example BankPurchaseCompleted,
        /// and adds the player's level when there is a player.
        /// </summary>
        private static Stat Create(Player player, EventClass eventClass, EventElement element, EventAction action)
        {
            // The enum names are joined with no separator. For example, Launch with element None
            // and action Lost would give LaunchLost, because None adds an empty string.
            Stat stat = new Stat
            {
                Name = $"{eventClass}{(element == EventElement.None ? "" : element.ToString())}{action}",
                Destination = ClientDestination
            };
            // The level is boxed as whatever type Player.Level has, and Serialize accepts it only
            // if that type is listed in EventParameterType. With a null player the key is simply
            // absent.
            if (player != null) stat.Parameters[EventParametersNames.PlayerLevel] = player.Level;
            return stat;
        }

        public static Stat GetBankScreenOpenedEvent(Player player)
        {
            return Create(player, EventClass.Bank, EventElement.Screen, EventAction.Opened);
        }

        public static Stat GetBankPurchaseAttemptedEvent(Player player, string externalId)
        {
            Stat stat = Create(player, EventClass.Bank, EventElement.Purchase, EventAction.Attempted);
            stat.Parameters[EventParametersNames.IapId] = externalId;
            return stat;
        }

        public static Stat GetBankPurchaseCompleteEvent(Player player, string externalId, float price, string isoCurrencyCode, string vendorReceipt)
        {
            Stat stat = Create(player, EventClass.Bank, EventElement.Purchase, EventAction.Completed);
            stat.Parameters[EventParametersNames.IapId] = externalId;
            stat.Parameters[EventParametersNames.Price] = price;
            stat.Parameters[EventParametersNames.Currency] = isoCurrencyCode;
            // vendorReceipt is stored as the transaction id. Like every string parameter it must
            // be non-null, or GetParameterType throws when the stat is serialized.
            stat.Parameters[EventParametersNames.TransactionId] = vendorReceipt;
            return stat;
        }

        public static Stat GetBankPurchaseFailedEvent(Player player, string productId, string reason)
        {
            Stat stat = Create(player, EventClass.Bank, EventElement.Purchase, EventAction.Failed);
            stat.Parameters[EventParametersNames.IapId] = productId;
            stat.Parameters[EventParametersNames.Reason] = reason;
            return stat;
        }

        public static Stat GetEconomyAdNotAvailableEvent(Player player)
        {
            return Create(player, EventClass.Economy, EventElement.AD, EventAction.NotAvailable);
        }

        public static Stat GetEconomyAdStartedEvent(Player player, string reason)
        {
            Stat stat = Create(player, EventClass.Economy, EventElement.AD, EventAction.Started);
            stat.Parameters[EventParametersNames.Reason] = reason;
            return stat;
        }

        public static Stat GetEconomyAdWatchedEvent(Player player, string reason)
        {
            Stat stat = Create(player, EventClass.Economy, EventElement.AD, EventAction.Watched);
            stat.Parameters[EventParametersNames.Reason] = reason;
            return stat;
        }

        public static Stat GetLaunchConnectionLostEvent(Player player, string sceneName)
        {
            Stat stat = Create(player, EventClass.Launch, EventElement.Connection, EventAction.Lost);
            stat.Parameters[EventParametersNames.Screen] = sceneName;
            return stat;
        }

        public static Stat GetLobbyScreenOpenedEvent(Player player)
        {
            return Create(player, EventClass.Lobby, EventElement.Screen, EventAction.Opened);
        }

        public static Stat GetMainScreenBoxOpenedEvent(Player player)
        {
            return Create(player, EventClass.MainScreen, EventElement.Box, EventAction.Opened);
        }

        public static Stat GetMainScreenGoalsOpenedEvent(Player player)
        {
            return Create(player, EventClass.MainScreen, EventElement.Goals, EventAction.Opened);
        }

        public static Stat GetMainScreenSocialOpenedEvent(Player player)
        {
            return Create(player, EventClass.MainScreen, EventElement.Social, EventAction.Opened);
        }

        public static Stat GetSocialFriendAddedEvent(Player player)
        {
            return Create(player, EventClass.Social, EventElement.Friend, EventAction.Added);
        }

        public static Stat GetSocialFireteamInvitedEvent(Player player)
        {
            return Create(player, EventClass.Social, EventElement.FireTeam, EventAction.Invited);
        }

        public static Stat GetSocialFireteamAcceptedEvent(Player player)
        {
            return Create(player, EventClass.Social, EventElement.FireTeam, EventAction.Accepted);
        }

        public static Stat GetGamePlayMatchStartedEvent(Player player, byte bots, byte friends, byte gameMode)
        {
            Stat stat = Create(player, EventClass.Gameplay, EventElement.Match, EventAction.Started);
            // bots, friends and gameMode stay bytes, so each is tagged Byte on the wire and read
            // back as a byte.
            stat.Parameters[EventParametersNames.NBots] = bots;
            stat.Parameters[EventParametersNames.FriendsInGame] = friends;
            stat.Parameters[EventParametersNames.GameMode] = gameMode;
            return stat;
        }

        public static Stat GetGamePlayMatchPlane1Event(Player player, int planeId, ConsumableType? consumable)
        {
            // The three plane events differ only in the action, which gives the names
            // GameplayMatchPlane1 through GameplayMatchPlane3.
            return GetMatchPlaneEvent(player, EventAction.Plane1, planeId, consumable);
        }

        public static Stat GetGamePlayMatchPlane2Event(Player player, int planeId, ConsumableType? consumable)
        {
            return GetMatchPlaneEvent(player, EventAction.Plane2, planeId, consumable);
        }

        public static Stat GetGamePlayMatchPlane3Event(Player player, int planeId, ConsumableType? consumable)
        {
            return GetMatchPlaneEvent(player, EventAction.Plane3, planeId, consumable);
        }

        /// <summary>
        /// The plane chosen for a slot of the match, with the consumable taken along, if any.
        /// </summary>
        private static Stat GetMatchPlaneEvent(Player player, EventAction slot, int planeId, ConsumableType? consumable)
        {
            Stat stat = Create(player, EventClass.Gameplay, EventElement.Match, slot);
            stat.Parameters[EventParametersNames.PlaneId] = planeId;
            // The consumable is stored as an int because a boxed ConsumableType would fail the
            // type check. With no consumable the key is left out rather than set to null, which
            // Serialize would reject.
            if (consumable != null) stat.Parameters[EventParametersNames.ConsumableId] = (int)consumable.Value;
            return stat;
        }

        public static Stat GetGamePlayPlaneDownedEvent(Player player, int playerPlaneId, int enemyPlaneId, WeaponClass weaponClass)
        {
            Stat stat = Create(player, EventClass.Gameplay, EventElement.Plane, EventAction.Downed);
            stat.Parameters[EventParametersNames.PlaneId] = playerPlaneId;
            stat.Parameters[EventParametersNames.KillerPlaneId] = enemyPlaneId;
            // The weapon class is stored as its name string, for the same type-check reason.
            stat.Parameters[EventParametersNames.Weapon] = weaponClass.ToString();
            return stat;
        }

        public static Stat GetGamePlayHangarDownedEvent(Player player, int planeId, WeaponClass weaponClass)
        {
            Stat stat = Create(player, EventClass.Gameplay, EventElement.Hangar, EventAction.Downed);
            stat.Parameters[EventParametersNames.PlaneId] = planeId;
            stat.Parameters[EventParametersNames.Weapon] = weaponClass.ToString();
            return stat;
        }

        public static Stat GetGamePlaySpectatorShownEvent(Player player)
        {
            return Create(player, EventClass.Gameplay, EventElement.Spectator, EventAction.Shown);
        }

        public static Stat GetGamePlayMatchLeftEvent(Player player, int matchSeconds, byte bots, byte planesSelected, string reason, byte gameMode)
        {
            Stat stat = Create(player, EventClass.Gameplay, EventElement.Match, EventAction.Left);
            // matchSeconds is tagged Int and the counts Byte, so the receiving side sees them with
            // those types.
            stat.Parameters[EventParametersNames.MatchTime] = matchSeconds;
            stat.Parameters[EventParametersNames.NBots] = bots;
            stat.Parameters[EventParametersNames.PlanesLeft] = planesSelected;
            stat.Parameters[EventParametersNames.Reason] = reason;
            stat.Parameters[EventParametersNames.GameMode] = gameMode;
            return stat;
        }

        /// <summary>
        /// A level reached, which the server tells of: the player is still at his old level, and
        /// newLevel is the one reached.
        /// </summary>
        public static Stat GetProgressionLevelUpEvent(Player player, byte newLevel)
        {
            Stat stat = Create(player, EventClass.Progression, EventElement.LevelUp, EventAction.Received);
            // newLevel goes under its own key next to the PlayerLevel that Create took from the
            // player, so one event carries both the old and the new level.
            stat.Parameters[EventParametersNames.PlayerNewLevel] = newLevel;
            return stat;
        }

        /// <summary>
        /// The results screen: the mission rank, the box won (null for none), the SC won and the
        /// make-up of the match.
        /// </summary>
        public static Stat GetRewardScreenShownEvent(Player player, Rank rank, int? boxId, int sc, byte bots, byte friends, byte gameMode)
        {
            Stat stat = Create(player, EventClass.Reward, EventElement.Screen, EventAction.Shown);
            // The rank is cast to byte so it is written as a Byte parameter; only ranks below 256
            // keep their value.
            stat.Parameters[EventParametersNames.MissionRank] = (byte)rank;
            // With no box the BoxId key is absent, so readers must treat a missing key as no box.
            if (boxId != null) stat.Parameters[EventParametersNames.BoxId] = boxId.Value;
            stat.Parameters[EventParametersNames.ScValue] = sc;
            stat.Parameters[EventParametersNames.NBots] = bots;
            stat.Parameters[EventParametersNames.FriendsInGame] = friends;
            stat.Parameters[EventParametersNames.GameMode] = gameMode;
            return stat;
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The layout is Name, AdjustToken, Destination as a four-byte int, then the
                // parameter count, which tells Deserialize how many entries to read.
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Name);
                writer.Write(AdjustToken);
                writer.Write((int)Destination);
                writer.Write(Parameters.Count);
                foreach (KeyValuePair<string, object> parameter in Parameters)
                {
                    // The type is found before the key is written, so an unsupported value throws
                    // before that entry's bytes start. Earlier entries are already in the stream,
                    // and the exception leaves Serialize unwrapped.
                    EventParameterType type = GetParameterType(parameter.Key);
                    writer.Write(parameter.Key);
                    // The type byte tells Deserialize which read call to make. The value that
                    // follows is 4 bytes for Float and Int, 2 for Ushort, 8 for DateTime and 1 for
                    // Byte, while strings carry their own length prefix.
                    writer.Write((byte)type);
                    switch (type)
                    {
                        case EventParameterType.String:
                            writer.Write((string)parameter.Value);
                            break;
                        case EventParameterType.Float:
                            writer.Write((float)parameter.Value);
                            break;
                        case EventParameterType.Int:
                            writer.Write((int)parameter.Value);
                            break;
                        case EventParameterType.Ushort:
                            writer.Write((ushort)parameter.Value);
                            break;
                        case EventParameterType.DateTime:
                            // A DateTime is written in ToBinary's 64-bit form, which keeps its
                            // Kind.
                            writer.Write(((DateTime)parameter.Value).ToBinary());
                            break;
                        case EventParameterType.Byte:
                            writer.Write((byte)parameter.Value);
                            break;
                    }
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Stat Deserialize(byte[] param)
        {
            try
            {
                Stat target = new Stat();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Name = reader.ReadString();
                    target.AdjustToken = reader.ReadString();
                    target.Destination = (StatDestination)reader.ReadInt32();
                    // count comes from the stream. A negative value makes the loop skip, and a
                    // value larger than the entries present ends in an end-of-stream error,
                    // wrapped below.
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string key = reader.ReadString();
                        // Each case reads the value with the same width Serialize wrote and boxes
                        // it as that exact type, so GetParameterType on the result gives the same
                        // tag back.
                        switch ((EventParameterType)reader.ReadByte())
                        {
                            case EventParameterType.String:
                                // Assigning through the indexer means a key repeated in the stream
                                // keeps its last value.
                                target.Parameters[key] = reader.ReadString();
                                break;
                            case EventParameterType.Float:
                                target.Parameters[key] = reader.ReadSingle();
                                break;
                            case EventParameterType.Int:
                                target.Parameters[key] = reader.ReadInt32();
                                break;
                            case EventParameterType.Ushort:
                                target.Parameters[key] = reader.ReadUInt16();
                                break;
                            case EventParameterType.DateTime:
                                target.Parameters[key] = DateTime.FromBinary(reader.ReadInt64());
                                break;
                            case EventParameterType.Byte:
                                target.Parameters[key] = reader.ReadByte();
                                break;
                        }
                    }

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any read failure, including a null or truncated buffer, surfaces as this one
                // exception, with the original as its inner exception.
                throw new Exception("Stat deserialization error", e);
            }
        }
    }
}
