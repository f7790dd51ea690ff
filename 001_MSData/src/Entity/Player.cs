/*
 * Defines the player record and how it is copied and serialized section by section. One
 * SerializationRules value drives Serialize, Deserialize and CopyTo through the Has test, so the
 * sections written for a given value are the ones read back and copied. Nested entities go through
 * the WriteEntity and ReadEntity pair as length-prefixed blocks, and lists go through the list
 * extensions. Serialize and Deserialize must keep an identical order of fields and sections, or
 * every later field is read from the wrong bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.Entity.Upgrades;
using MS.Data.Entity.Wallet;
using MS.Data.Extensions;

namespace MS.Data.Entity
{
    /// <summary>
    /// The player's progress. The general fields always go on the wire; every other section only
    /// when its SerializationRules flag (or AllInfo) is set. The rules are written first, so
    /// Deserialize knows which sections follow, and CopyTo copies the same sections.
    /// </summary>
    [Serializable]
    public class Player : SerializableEntity
    {
        public int Id { get; set; }
        public string NickName { get; set; } = "";
        public string GuestId { get; set; } = "";
        public byte Level { get; set; }
        public int Experience { get; set; }
        public int Rating { get; set; }
        public TutorialStep TutorialStatus { get; set; }
        public ushort SandboxPoints { get; set; }

        // BalanceInfo
        public int HC { get; set; }
        public int SC { get; set; }
        public PlayerWallet Wallet { get; set; }

        // BoxInfo
        public int DailySmallBoxTokensRemaining { get; set; }

        // ConsumablesInfo
        public PlayerConsumables Consumables { get; set; }

        // PlanesInfo
        public List<PlayerPlane> Planes { get; set; } = new List<PlayerPlane>();

        // AdInfo
        public PlayerAd Ad { get; set; }

        // UpgradeCardInfo
        public List<PlayerUpgradeCard> UpgradeCards { get; set; } = new List<PlayerUpgradeCard>();

        /// <summary>
        /// Set by the client from its network session; neither written nor copied.
        /// </summary>
        public string CurrentPhotonUserId { get; set; } = "";

        /// <summary>
        /// True only when every bit of step is set in TutorialStatus. With status bits 0110 and
        /// step 0010 it returns true, with step 0011 false, and a step of 0 always counts as
        /// completed.
        /// </summary>
        public bool IsTutorialStepCompleted(TutorialStep step)
        {
            return (TutorialStatus & step) == step;
        }

        /// <summary>
        /// Builds a fresh summary from the current id, nickname, level, rating and
        /// CurrentPhotonUserId. Later changes to this player are not reflected in it.
        /// </summary>
        public ShortPlayerInfo GetShortPlayerInfo()
        {
            return new ShortPlayerInfo
            {
                Id = Id,
                NickName = NickName,
                Level = Level,
                CurrentPhotonUserId = CurrentPhotonUserId,
                Rating = Rating
            };
        }

        /// <summary>
        /// A section counts as present when rules has its own flag or AllInfo. With rules of 0
        /// every section is skipped and only the general fields remain.
        /// </summary>
        private static bool Has(SerializationRules rules, SerializationRules section)
        {
            return (rules & (section | SerializationRules.AllInfo)) != 0;
        }

        /// <summary>
        /// Sections are copied by reference, so target shares the lists and nested entities.
        /// </summary>
        public void CopyTo(Player target, SerializationRules rules)
        {
            // The general fields are copied unconditionally, whatever rules says.
            target.Id = Id;
            target.NickName = NickName;
            target.GuestId = GuestId;
            target.Level = Level;
            target.Experience = Experience;
            target.Rating = Rating;
            target.TutorialStatus = TutorialStatus;
            target.SandboxPoints = SandboxPoints;
            // Sections whose flag is absent keep whatever target already held, so a partial copy
            // can be layered onto an existing player.
            if (Has(rules, SerializationRules.BalanceInfo))
            {
                target.HC = HC;
                target.SC = SC;
                target.Wallet = Wallet;
            }

            if (Has(rules, SerializationRules.BoxInfo)) target.DailySmallBoxTokensRemaining = DailySmallBoxTokensRemaining;
            if (Has(rules, SerializationRules.ConsumablesInfo)) target.Consumables = Consumables;
            if (Has(rules, SerializationRules.PlanesInfo)) target.Planes = Planes;
            if (Has(rules, SerializationRules.AdInfo)) target.Ad = Ad;
            if (Has(rules, SerializationRules.UpgradeCardInfo)) target.UpgradeCards = UpgradeCards;
        }

        public override byte[] Serialize()
        {
            // The parameterless form sends every section.
            return Serialize(SerializationRules.AllInfo);
        }

        public byte[] Serialize(SerializationRules rules)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The rules take two bytes, matched by ReadInt16 at the start of Deserialize.
                writer.Write((short)rules);
                writer.Write(Id);
                writer.Write(NickName);
                writer.Write(GuestId);
                writer.Write(Level);
                writer.Write(Experience);
                writer.Write(Rating);
                // The tutorial flags take four bytes as a UInt32 and SandboxPoints takes two as a
                // UInt16, matching ReadUInt32 and ReadUInt16 in Deserialize.
                writer.Write((uint)TutorialStatus);
                writer.Write(SandboxPoints);
                // For example, with rules set to BalanceInfo and PlanesInfo only, the stream holds
                // the general fields, then HC, SC and the wallet block, then the planes list, and
                // nothing else.
                if (Has(rules, SerializationRules.BalanceInfo))
                {
                    writer.Write(HC);
                    writer.Write(SC);
                    WriteEntity(writer, Wallet);
                }

                if (Has(rules, SerializationRules.BoxInfo)) writer.Write(DailySmallBoxTokensRemaining);
                if (Has(rules, SerializationRules.ConsumablesInfo)) WriteEntity(writer, Consumables);
                // The two lists go through the WriteList extension, while the nested entities use
                // WriteEntity so that a null one costs only a zero length.
                if (Has(rules, SerializationRules.PlanesInfo)) writer.WriteList(Planes);
                if (Has(rules, SerializationRules.AdInfo)) WriteEntity(writer, Ad);
                if (Has(rules, SerializationRules.UpgradeCardInfo)) writer.WriteList(UpgradeCards);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Player Deserialize(byte[] param)
        {
            try
            {
                Player target = new Player();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // Sections are read only when their flag came in the stream, which mirrors the
                    // checks in Serialize exactly.
                    SerializationRules rules = (SerializationRules)reader.ReadInt16();
                    target.Id = reader.ReadInt32();
                    target.NickName = reader.ReadString();
                    target.GuestId = reader.ReadString();
                    target.Level = reader.ReadByte();
                    target.Experience = reader.ReadInt32();
                    target.Rating = reader.ReadInt32();
                    target.TutorialStatus = (TutorialStep)reader.ReadUInt32();
                    target.SandboxPoints = reader.ReadUInt16();
                    if (Has(rules, SerializationRules.BalanceInfo))
                    {
                        target.HC = reader.ReadInt32();
                        target.SC = reader.ReadInt32();
                        byte[] wallet = ReadEntity(reader);
                        // A zero length leaves Wallet null, which is how Serialize records a null
                        // wallet.
                        if (wallet != null) target.Wallet = PlayerWallet.Deserialize(wallet);
                    }

                    if (Has(rules, SerializationRules.BoxInfo)) target.DailySmallBoxTokensRemaining = reader.ReadInt32();
                    if (Has(rules, SerializationRules.ConsumablesInfo))
                    {
                        byte[] consumables = ReadEntity(reader);
                        if (consumables != null) target.Consumables = PlayerConsumables.Deserialize(consumables);
                    }

                    // A skipped list section keeps the empty default list, while skipped nested
                    // entities stay null and skipped numbers stay 0.
                    if (Has(rules, SerializationRules.PlanesInfo)) target.Planes = reader.ReadList<PlayerPlane>();
                    if (Has(rules, SerializationRules.AdInfo))
                    {
                        byte[] ad = ReadEntity(reader);
                        if (ad != null) target.Ad = PlayerAd.Deserialize(ad);
                    }

                    if (Has(rules, SerializationRules.UpgradeCardInfo)) target.UpgradeCards = reader.ReadList<PlayerUpgradeCard>();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any failure, including in a nested wallet, consumables, ad, plane or upgrade
                // card, is reported as a Player error with the cause inside.
                throw new Exception("Player deserialization error", e);
            }
        }

        /// <summary>
        /// A nested entity as an Int32 length and its bytes; 0 stands for null.
        /// </summary>
        private static void WriteEntity(BinaryWriter writer, SerializableEntity entity)
        {
            if (entity == null)
            {
                writer.Write(0);
                return;
            }

            // An entity that serializes to no bytes also writes a zero length, so it reads back as
            // null.
            byte[] bytes = entity.Serialize();
            writer.Write(bytes.Length);
            writer.Write(bytes, 0, bytes.Length);
        }

        private static byte[] ReadEntity(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            // Lengths of 0 or below give null without reading further. A length past the end of
            // the data yields an array shorter than requested.
            return length > 0 ? reader.ReadBytes(length) : null;
        }
    }
}
