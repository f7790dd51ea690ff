/*
 * Converts the result of an instant repair to bytes and back: the header fields, an optional
 * receipt, the token, an optional player and a list of stats. Serialize writes these in a fixed
 * order through a BinaryWriter, and Deserialize reads them back in the same order and widths with
 * a BinaryReader. Each optional part has an Int32 length prefix, and 0 marks it as absent. Any
 * change to the field order in one method must be made in the other too.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Response.PlayerUpdate
{
	[Serializable]
	public class InstantRepairResponse : WwOperationWithPlayerResponse
	{
		public Receipt Receipt { get; set; }

		public InstantRepairResponse()
		{
		}

		public InstantRepairResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
		{
		}

		public override byte[] Serialize()
		{
			using (var memory = new MemoryStream())
			{
				var writer = new BinaryWriter(memory);
				writer.Write((short) SerializationRules);
				writer.Write(Success);
				writer.Write(Message);
				writer.Write(OperationCode);
				writer.Write(OperationSubCode);

				#region Receipt

				// A missing receipt is sent as length 0, and the reader then leaves Receipt null.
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

				// The token sits between the receipt and the player, and it must not be null,
				// because BinaryWriter rejects null strings.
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

				// The count includes null entries, and each of them is written as length 0. The
				// reader skips these, so [s1, null] writes count 2 but returns one stat.
				if (Stats != null && Stats.Count > 0)
				{
					writer.Write(Stats.Count);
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

		public static InstantRepairResponse Deserialize(byte[] param)
		{
			var r = new InstantRepairResponse();
			using (var reader = new BinaryReader(new MemoryStream(param)))
			{
				// The header must be read as a short, a bool, a string, a byte and an Int16,
				// mirroring Serialize.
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

				// A length of 0 means no player was written, so SetPlayer is not called and the
				// player stays unset.
				var playerLength = reader.ReadInt32();
				if (playerLength != 0)
				{
					r.SetPlayer(Player.Deserialize(reader.ReadBytes(playerLength)));
				}

				#endregion

				#region Stats

				// A new list is always assigned, so the result has an empty Stats list, never a
				// null one, when no stats were sent.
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
