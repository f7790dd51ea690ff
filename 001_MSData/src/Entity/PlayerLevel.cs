/*
 * Holds one level's data (experience, gold and money values, and two coefficients) and converts it
 * to and from a fixed 25-byte form.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
	[Serializable]
	public class PlayerLevel : SerializableEntity
	{
		public int Id { get; set; }

		public byte Level { get; set; }

		public int Experience { get; set; }

		public int Gold { get; set; }

		public int Money { get; set; }

		public float ScCoeff { get; set; }

		public float UpgradePriceCoefficient { get; set; }

		public override byte[] Serialize()
		{
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter binaryWriter = new BinaryWriter(ms))
			{
				binaryWriter.Write(Id);
				binaryWriter.Write(Level);
				binaryWriter.Write(Experience);
				binaryWriter.Write(Gold);
				binaryWriter.Write(Money);
				binaryWriter.Write(ScCoeff);
				binaryWriter.Write(UpgradePriceCoefficient);

				binaryWriter.Flush();
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Reads in the order Serialize wrote: a four-byte Id, a one-byte Level, three four-byte
		/// ints and two four-byte floats, 4+1+12+8 = 25 bytes. A shorter array throws
		/// EndOfStreamException.
		/// </summary>
		public static PlayerLevel Deserialize(byte[] param)
		{
			PlayerLevel loSerializedObject = new PlayerLevel();

			using (MemoryStream ms = new MemoryStream(param))
			using (BinaryReader binaryReader = new BinaryReader(ms))
			{
				loSerializedObject.Id = binaryReader.ReadInt32();
				loSerializedObject.Level = binaryReader.ReadByte();
				loSerializedObject.Experience = binaryReader.ReadInt32();
				loSerializedObject.Gold = binaryReader.ReadInt32();
				loSerializedObject.Money = binaryReader.ReadInt32();
                loSerializedObject.ScCoeff = binaryReader.ReadSingle();
				loSerializedObject.UpgradePriceCoefficient = binaryReader.ReadSingle();
                return loSerializedObject;
			}
		}
	}
}
