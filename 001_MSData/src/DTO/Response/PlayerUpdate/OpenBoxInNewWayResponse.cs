/*
 * Converts the result of opening a box to bytes and back: the items drawn, the box type, the
 * player, the stats and a trailing open id. Serialize writes the header fields, a count-prefixed
 * item list, the token, the type as one byte, a length-prefixed player, a count-prefixed stat list
 * and finally OpenId. Deserialize reads them in the same order, rebuilding both lists and
 * assigning the player through SetPlayer. The two methods must change together, because every
 * field is found only by its position after the ones before it.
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
	public class OpenBoxInNewWayResponse : WwOperationWithPlayerResponse
	{
		public List<BoxItem> Items { get; set; }
		public BoxType Type { get; set; }
		/// <summary>
		/// OpenId defaults to an empty string, so Serialize can write it even when no id was given,
		/// since BinaryWriter does not accept a null string.
		/// </summary>
		public string OpenId { get; set; } = "";

		public OpenBoxInNewWayResponse()
		{
		}

		public OpenBoxInNewWayResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
		{
			// Only an OpenBoxRequest supplies a box type. Any other request leaves Type at its
			// default value.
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
				// Items are written as a count, then for each item an Int32 length and its bytes.
				// A null item is written as length 0 but still counted, so [x, null] writes count
				// 2 and reads back as [x].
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
				// The type is narrowed to a single byte, and Deserialize casts that byte back to
				// BoxType, so both sides depend on this one-byte width.
				writer.Write((byte) Type);

				#region PlayerData
				if (Player != null)
				{
					byte[] playerByteArray = Player.Serialize(SerializationRules);
					writer.Write(playerByteArray.Length);
					writer.Write(playerByteArray, 0, playerByteArray.Length);
				}
				else
				{
					writer.Write(0);
				}
				#endregion

				// Stats use the same count-then-length layout as the items, and they come before
				// OpenId.
				if (Stats != null && Stats.Count() > 0)
				{
					writer.Write(Stats.Count());
					for (int i = 0; i < Stats.Count; i++)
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

				// OpenId is written last, after the stats section, and it is read last as well.
				writer.Write(OpenId);
				writer.Flush();
				return memory.ToArray();
			}
		}

		public static OpenBoxInNewWayResponse Deserialize(byte[] param)
		{
			var r = new OpenBoxInNewWayResponse();
			using (var reader = new BinaryReader(new MemoryStream(param)))
			{
				r.SerializationRules = (SerializationRules) reader.ReadInt16();
				r.Success = reader.ReadBoolean();
				r.Message = reader.ReadString();
				r.OperationCode = reader.ReadByte();
				r.OperationSubCode = reader.ReadInt16();


				#region Items
				// The list is rebuilt on every read, so a count of 0 gives an empty list. Entries
				// of length 0 are skipped rather than added as nulls.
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
				// The type byte follows the token directly, matching the write order.
				r.Type = (BoxType) reader.ReadByte();

				#region Player

				var playerLength = reader.ReadInt32();
				if (playerLength != 0)
				{
					r.SetPlayer(Player.Deserialize(reader.ReadBytes(playerLength)));
				}

				#endregion

				#region Stats

				// A new list is always assigned, so Stats is empty rather than null when none were
				// sent.
				r.Stats = new List<Stat>();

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

				// OpenId must be read only after the whole stats section has been read, because it
				// is the final field.
				r.OpenId = reader.ReadString();

				return r;
			}
		}
	}
}
