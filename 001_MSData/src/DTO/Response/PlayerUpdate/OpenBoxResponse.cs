/*
 * Converts the result of opening a box to bytes and back: the items drawn, the box type, the
 * player and the stats. Serialize writes the header fields, a count-prefixed list of
 * length-prefixed items, the token, the type as one byte, a length-prefixed player, then a
 * count-prefixed stat list. Deserialize reads the same sequence back into a new instance and
 * assigns the player through SetPlayer. Because fields are found only by position, any change to
 * the order or width of a field must be made in both methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.Stats;

namespace MS.Data.DTO.Response.PlayerUpdate
{
	[Serializable]
	public class OpenBoxResponse : WwOperationWithPlayerResponse
	{
		/// <summary>
		/// Items has no initial value, so Serialize checks for null and writes a count of 0 in that
		/// case.
		/// </summary>
		public List<BoxItem> Items { get; set; }

		public BoxType Type { get; set; }

		public OpenBoxResponse()
		{
		}

		public OpenBoxResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
		{
			// Type is copied only when the request is an OpenBoxRequest. For other requests it
			// keeps the default BoxType value.
			if (request is OpenBoxRequest rq) Type = rq.Type;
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

				#region BoxList

				// A null item is still counted but written with length 0, which the reader skips,
				// so [x, null, y] writes count 3 and reads back as [x, y].
				if (Items != null && Items.Count() > 0)
				{
					writer.Write(Items.Count());
					for (var i = 0; i < Items.Count; i++)
					{
						if (Items[i] == null)
						{
							writer.Write(0);
							continue;
						}

						var boxByteArray = Items[i].Serialize();
						writer.Write(boxByteArray.Length);
						writer.Write(boxByteArray, 0, boxByteArray.Length);
					}
				}
				else
				{
					writer.Write(0);
				}

				#endregion

				writer.Write(Token);
				// Writing the type as one byte fixes it to a single byte on the wire, and
				// Deserialize reads it back with ReadByte.
				writer.Write((byte) Type);

				#region PlayerData

				// A missing player is encoded as length 0, and on read this leaves the player
				// unset.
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

				// The stats section uses the same count-then-length layout as the items, and it is
				// the last field written.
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

				writer.Flush();
				return memory.ToArray();
			}
		}

		public static OpenBoxResponse Deserialize(byte[] param)
		{
			var r = new OpenBoxResponse();
			using (var reader = new BinaryReader(new MemoryStream(param)))
			{
				r.SerializationRules = (SerializationRules) reader.ReadInt16();
				r.Success = reader.ReadBoolean();
				r.Message = reader.ReadString();
				r.OperationCode = reader.ReadByte();
				r.OperationSubCode = reader.ReadInt16();


				#region Items

				// The list is always recreated, so a count of 0 gives an empty Items list, not
				// null.
				r.Items = new List<BoxItem>();
				var BoxItemsLength = reader.ReadInt32();
				if (BoxItemsLength != 0)
				{
					for (var i = 0; i < BoxItemsLength; i++)
					{
						var value = reader.ReadInt32();
						if (value != 0)
						{
							var boxByteArray = reader.ReadBytes(value);
							r.Items.Add(BoxItem.Deserialize(boxByteArray));
						}
					}
				}

				#endregion

				r.Token = reader.ReadString();
				// The type is read right after the token, in the same place where Serialize wrote
				// it.
				r.Type = (BoxType) reader.ReadByte();

				#region Player

				var playerLength = reader.ReadInt32();
				if (playerLength != 0)
				{
					r.SetPlayer(Player.Deserialize(reader.ReadBytes(playerLength)));
				}

				#endregion

				#region Stats

				// Stats is rebuilt on every read, and entries of length 0 are dropped instead of
				// being added as null.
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
