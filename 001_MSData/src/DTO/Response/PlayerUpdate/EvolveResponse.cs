/*
 * Converts the result of an evolve operation to a byte array and back, using a BinaryWriter or
 * BinaryReader over a MemoryStream. Serialize writes the header fields, then a length-prefixed
 * receipt, the token, a length-prefixed player and a count-prefixed list of length-prefixed stats.
 * Deserialize reads the same fields in the same order and widths. If the order or type of one
 * field changes in either method, the other method must change the same way, or every later field
 * is read from the wrong offset.
 */
using System;
using System.IO;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Response.PlayerUpdate
{
	public class EvolveResponse : WwOperationWithPlayerResponse
	{
		public Receipt Receipt { get; set; }

		public EvolveResponse()
		{
		}

		public EvolveResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
		{
		}

		public override byte[] Serialize()
		{
			using (var memory = new MemoryStream())
			{
				var writer = new BinaryWriter(memory);
				// The rules value is narrowed to a short and written first, and it is also passed
				// to Player.Serialize further down.
				writer.Write((short) SerializationRules);
				writer.Write(Success);
				writer.Write(Message);
				writer.Write(OperationCode);
				writer.Write(OperationSubCode);

				#region Receipt

				// A null receipt goes out as length 0, which Deserialize treats as absent, so
				// Receipt stays null on the other side.
				if (Receipt != null)
				{
					var receiptByteArray = Receipt.Serialize();
					writer.Write(receiptByteArray.Length);
					writer.Write(receiptByteArray, 0, receiptByteArray.Length);
				}
				else
				{
					writer.Write(0);
				}

				#endregion

				writer.Write(Token);

				#region Player

				if (Player != null)
				{
					var playerByteArray = Player.Serialize(SerializationRules);
					writer.Write(playerByteArray.Length);
					writer.Write(playerByteArray, 0, playerByteArray.Length);
				}
				else
				{
					writer.Write(0);
				}

				#endregion

				#region Stats

				// Every stat gets its own Int32 length prefix so the reader can take exactly its
				// bytes. A null entry is still counted but written as length 0, so [a, null, b]
				// writes count 3 and reads back as [a, b].
				if (Stats != null && Stats.Count() > 0)
				{
					writer.Write(Stats.Count());
					for (var i = 0; i < Stats.Count; i++)
					{
						if (Stats[i] == null)
						{
							writer.Write(0);
							continue;
						}

						var statByteArray = Stats[i].Serialize();
						writer.Write(statByteArray.Length);
						writer.Write(statByteArray, 0, statByteArray.Length);
					}
				}
				else
				{
					writer.Write(0);
				}

				#endregion

				writer.Flush();
				return memory.ToArray();
			}
		}

		public static EvolveResponse Deserialize(byte[] param)
		{
			var r = new EvolveResponse();
			using (var reader = new BinaryReader(new MemoryStream(param)))
			{
				// Each read must match what Serialize wrote: a short, a bool, a length-prefixed
				// string, one byte, then an Int16.
				r.SerializationRules = (SerializationRules) reader.ReadInt16();
				r.Success = reader.ReadBoolean();
				r.Message = reader.ReadString();
				r.OperationCode = reader.ReadByte();
				r.OperationSubCode = reader.ReadInt16();

				#region Receipt

				var receiptLength = reader.ReadInt32();
				if (receiptLength != 0)
				{
					r.Receipt = Receipt.Deserialize(reader.ReadBytes(receiptLength));
				}

				#endregion

				r.Token = reader.ReadString();

				#region Player

				var playerLength = reader.ReadInt32();
				if (playerLength != 0)
				{
					r.SetPlayer(Player.Deserialize(reader.ReadBytes(playerLength)));
				}

				#endregion

				#region Stats

				// Stats is always replaced by a new list, so a count of 0 gives an empty list
				// rather than null.
				r.Stats = new System.Collections.Generic.List<Stat>();

				var statsCount = reader.ReadInt32();
				if (statsCount != 0)
				{
					for (var i = 0; i < statsCount; i++)
					{
						var value = reader.ReadInt32();
						if (value != 0)
						{
							var statByteArray = reader.ReadBytes(value);
							r.Stats.Add(Stat.Deserialize(statByteArray));
						}
					}
				}

				#endregion

				return r;
			}
		}
	}
}
