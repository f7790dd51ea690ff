/*
 * Tracks a player's ad-watch counters for four watch kinds, plus a running total and a last-watch
 * time for each kind, and converts them to and from a compact byte form. Switch statements route
 * each AdWatchType to its counter, its last-watch time, a MySQL field name and the name of a
 * per-day limit parameter. BoxReroll shares every one of these with IncreasePrizeWatch, so rerolls
 * and prize watches draw on the same counter. Serialize and Deserialize must keep the same field
 * order.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
	[Serializable]
	public class PlayerAd : SerializableEntity
	{
		public int Id { get; set; }

		public int PlayerId { get; set; }

		// counters start at 1 for free watch, at the end of the day when player only one watch available is possible
		public byte ResourceWatches { get; set; }
		public DateTime ResourceLastWatch { get; set; }

		public byte RepairWatches { get; set; }
		public DateTime RepairLastWatch { get; set; }

		public byte RefreshDailyGoalWatches { get; set; }
		public DateTime RefreshDailyGoalLastWatch { get; set; }

		public byte IncreasePrizeWatches { get; set; }
		public DateTime IncreasePrizeLastWatch { get; set; }

		public ushort TotalWatches { get; set; }

		public PlayerAd()
		{
			ResourceWatches = 1;
			ResourceLastWatch = DateTime.UtcNow; // doesn't means anything at this point
			RepairWatches = 1;
			RepairLastWatch = DateTime.UtcNow; // doesn't means anything at this point
			RefreshDailyGoalWatches = 1;
			RefreshDailyGoalLastWatch = DateTime.UtcNow; // doesn't means anything at this point
			IncreasePrizeWatches = 1;
			IncreasePrizeLastWatch = DateTime.UtcNow; // doesn't means anything at this point
		}

		/// <summary>
		/// Maps a watch type to its MySQL field name; BoxReroll and IncreasePrizeWatch both give
		/// "prize", and any other value throws.
		/// </summary>
		public static string GetMySqlFieldName(AdWatchType type)
		{
			switch (type)
			{
				case AdWatchType.ResourceWatch: return "resource";
				case AdWatchType.RepairWatch: return "repair";
				case AdWatchType.RefreshDailyGoalWatch: return "daily_goal";
				case AdWatchType.IncreasePrizeWatch: return "prize";
				case AdWatchType.BoxReroll: return "prize";
				default: throw new Exception($"Unknown watch type {type}");
			}
		}

		/// <summary>
		/// BoxReroll reads the same IncreasePrizeWatches value as a prize watch, so the two are
		/// counted together.
		/// </summary>
		public byte GetWatches(AdWatchType type)
		{
			switch (type)
			{
				case AdWatchType.ResourceWatch: return ResourceWatches;
				case AdWatchType.RepairWatch: return RepairWatches;
				case AdWatchType.RefreshDailyGoalWatch: return RefreshDailyGoalWatches;
				case AdWatchType.IncreasePrizeWatch: 
				case AdWatchType.BoxReroll:
					return IncreasePrizeWatches;
				default: throw new Exception($"Unknown watch type {type}");
			}
		}

		/// <summary>
		/// Unlike the getters, an unrecognised type falls through the switch and is ignored instead
		/// of throwing.
		/// </summary>
		public void SetWatches(AdWatchType type, byte value)
		{
			switch (type)
			{
				case AdWatchType.ResourceWatch:
					ResourceWatches = value;
					break;
				case AdWatchType.RepairWatch:
					RepairWatches = value;
					break;
				case AdWatchType.RefreshDailyGoalWatch:
					RefreshDailyGoalWatches = value;
					break;
				case AdWatchType.IncreasePrizeWatch:
				case AdWatchType.BoxReroll:
					IncreasePrizeWatches = value;
					break;
			}
		}

		/// <summary>
		/// Last-watch times are only read here, with no matching setter; BoxReroll again reads the
		/// prize time.
		/// </summary>
		public DateTime GetLastWatch(AdWatchType type)
		{
			switch (type)
			{
				case AdWatchType.ResourceWatch: return ResourceLastWatch;
				case AdWatchType.RepairWatch: return RepairLastWatch;
				case AdWatchType.RefreshDailyGoalWatch: return RefreshDailyGoalLastWatch;
				case AdWatchType.IncreasePrizeWatch: return IncreasePrizeLastWatch;
				case AdWatchType.BoxReroll: return IncreasePrizeLastWatch;
				default: throw new Exception($"Unknown watch type {type}");
			}
		}

		/// <summary>
		/// BoxReroll shares the prize limit name, so both kinds are capped by one per-day value.
		/// </summary>
		public static string GetMaxWatchParameterName(AdWatchType type)
		{
			switch (type)
			{
				case AdWatchType.ResourceWatch: return "MaxResourceAdWatchesPerDay";
				case AdWatchType.RepairWatch: return "MaxRepairAdWatchesPerDay";
				case AdWatchType.RefreshDailyGoalWatch: return "MaxDailyGoalsAdWatchesPerDay";
				case AdWatchType.IncreasePrizeWatch: return "MaxPrizeAdWatchesPerDay";
				case AdWatchType.BoxReroll: return "MaxPrizeAdWatchesPerDay";
				default: throw new Exception($"Unknown watch type {type}");
			}
		}

		/// <summary>
		/// Writes four one-byte counters and then the two-byte total, 6 bytes in all; for example,
		/// counters 1, 1, 1, 1 and a total of 0 give 01 01 01 01 00 00.
		/// </summary>
		public override byte[] Serialize()
		{
			// we avoid de id, player id and also the datetime columns
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter binaryWriter = new BinaryWriter(ms))
			{
				binaryWriter.Write(ResourceWatches);
				binaryWriter.Write(RepairWatches);
				binaryWriter.Write(RefreshDailyGoalWatches);
				binaryWriter.Write(IncreasePrizeWatches);
				binaryWriter.Write(TotalWatches);

				binaryWriter.Flush();
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Reads fields in the order Serialize wrote them. Id and PlayerId stay 0, and every
		/// last-watch time keeps the UtcNow set by the constructor, because none of these are in
		/// the bytes. An array shorter than 6 bytes makes BinaryReader throw EndOfStreamException.
		/// </summary>
		public static PlayerAd Deserialize(byte[] param)
		{
			PlayerAd loSerializedObject = new PlayerAd();

			using (MemoryStream ms = new MemoryStream(param))
			using (BinaryReader binaryReader = new BinaryReader(ms))
			{
				loSerializedObject.ResourceWatches = binaryReader.ReadByte();
				loSerializedObject.RepairWatches = binaryReader.ReadByte();
				loSerializedObject.RefreshDailyGoalWatches = binaryReader.ReadByte();
				loSerializedObject.IncreasePrizeWatches = binaryReader.ReadByte();
				loSerializedObject.TotalWatches = binaryReader.ReadUInt16();

				return loSerializedObject;
			}
		}
	}
}
