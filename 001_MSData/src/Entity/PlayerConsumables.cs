/*
 * Holds a player's stock of three consumables (Speed, Damage and Shield), with used counts and the
 * Consumable definition for each, and serializes it so it can be nested inside other entities'
 * bytes. AddQuantity and RemoveQuantity change only the stock counts; PermanentSpeed is accepted
 * but changes nothing, and any other type throws. The byte form carries the two ids, the three
 * stock counts and each Consumable behind a four-byte length, where 0 means absent.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
	[Serializable]
	public class PlayerConsumables : SerializableEntity
	{
		public int Id { get; set; }
		public int PlayerId { get; set; }
		public ushort SpeedCount { get; set; }
		public ushort DamageCount { get; set; }
		public ushort ShieldCount { get; set; }
		public ushort SpeedUsedCount { get; set; }
		public ushort DamageUsedCount { get; set; }
		public ushort ShieldUsedCount { get; set; }
		public Consumable SpeedConsumable { get; set; }
		public Consumable DamageConsumable { get; set; }
		public Consumable ShieldConsumable { get; set; }

		public void AddQuantity(ConsumableType type, ushort valueToAdd)
		{
			switch (type)
			{
				case ConsumableType.Speed:
					SpeedCount += valueToAdd;
					break;
				case ConsumableType.Damage:
					DamageCount += valueToAdd;
					break;
				case ConsumableType.Shield:
					ShieldCount += valueToAdd;
					break;
				case ConsumableType.PermanentSpeed:
					//do nothing
					break;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Subtracts with no check against the current stock; in an unchecked context a larger
		/// amount wraps the ushort, so 2 - 3 gives 65535.
		/// </summary>
		public void RemoveQuantity(ConsumableType type, ushort valueToAdd)
		{
			switch (type)
			{
				case ConsumableType.Speed:
					SpeedCount -= valueToAdd;
					break;
				case ConsumableType.Damage:
					DamageCount -= valueToAdd;
					break;
				case ConsumableType.Shield:
					ShieldCount -= valueToAdd;
					break;
				case ConsumableType.PermanentSpeed:
					//do nothing
					break;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Layout is Id and PlayerId at four bytes each, three two-byte counts, then three
		/// length-prefixed Consumable blocks; with all three null that is 4+4+2+2+2+4+4+4 = 26
		/// bytes. The used counts are not written.
		/// </summary>
		public override byte[] Serialize()
		{
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter binaryWriter = new BinaryWriter(ms))
			{
				binaryWriter.Write(Id);
				binaryWriter.Write(PlayerId);
				binaryWriter.Write(SpeedCount);
				binaryWriter.Write(DamageCount);
				binaryWriter.Write(ShieldCount);
				// The length goes before the payload so the reader knows how many bytes to pass to
				// Consumable.Deserialize; a null writes only a zero length.
				if (SpeedConsumable != null)
				{
					byte[] bytes = SpeedConsumable.Serialize();
					binaryWriter.Write(bytes.Length);
					binaryWriter.Write(bytes, 0, bytes.Length);
				}
				else
				{
					binaryWriter.Write(0);
				}

				if (DamageConsumable != null)
				{
					byte[] bytes = DamageConsumable.Serialize();
					binaryWriter.Write(bytes.Length);
					binaryWriter.Write(bytes, 0, bytes.Length);
				}
				else
				{
					binaryWriter.Write(0);
				}

				if (ShieldConsumable != null)
				{
					byte[] bytes = ShieldConsumable.Serialize();
					binaryWriter.Write(bytes.Length);
					binaryWriter.Write(bytes, 0, bytes.Length);
				}
				else
				{
					binaryWriter.Write(0);
				}

				binaryWriter.Flush();
				return ms.ToArray();
			}
		}

		public static PlayerConsumables Deserialize(byte[] param)
		{
			try
			{
				PlayerConsumables pc = new PlayerConsumables();

				using (MemoryStream ms = new MemoryStream(param))
				using (BinaryReader binaryReader = new BinaryReader(ms))
				{
					pc.Id = binaryReader.ReadInt32();
					pc.PlayerId = binaryReader.ReadInt32();
					// The counts were written as ushort, and reading two bytes as Int16 and
					// casting back keeps the same bits, so 65535 survives the round trip.
					pc.SpeedCount = (ushort)binaryReader.ReadInt16();
					pc.DamageCount = (ushort)binaryReader.ReadInt16();
					pc.ShieldCount = (ushort)binaryReader.ReadInt16();
					int length = binaryReader.ReadInt32();

					// A zero length leaves the property null, matching the null branch in
					// Serialize; the three blocks must be read in Speed, Damage, Shield order.
					if (length > 0)
					{
						byte[] actualBytes = binaryReader.ReadBytes(length);
						pc.SpeedConsumable = Consumable.Deserialize(actualBytes);
					}

					length = binaryReader.ReadInt32();

					if (length > 0)
					{
						byte[] actualBytes = binaryReader.ReadBytes(length);
						pc.DamageConsumable = Consumable.Deserialize(actualBytes);
					}

					length = binaryReader.ReadInt32();

					if (length > 0)
					{
						byte[] actualBytes = binaryReader.ReadBytes(length);
						pc.ShieldConsumable = Consumable.Deserialize(actualBytes);
					}

					return pc;
				}
			}
			catch (Exception ex)
			{
				// Any read failure, including a truncated stream or an error inside
				// Consumable.Deserialize, is rethrown with this message, with the original kept as
				// the inner exception.
				throw new Exception("PlayerConsumables deserialization error", ex);
			}
		}
	}
}
