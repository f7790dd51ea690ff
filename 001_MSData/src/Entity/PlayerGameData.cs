/*
 * Holds one player's state for a single match: identity, team, bot and anti-aircraft control
 * flags, consumable stock, the one active consumable, and the planes still available. Only a
 * subset of the fields goes into the byte form. Fields left out, such as Planes, LeaderId and
 * BotsControlled, come back at constructor defaults after Deserialize. PlaneId selects the current
 * plane within Planes, and GetPlane and RemoveCurrentPlane keep that selection in step as planes
 * are removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MS.Data.Entity
{
	[Serializable]
	public class PlayerGameData : SerializableEntity
	{
		public string PlayerGameId { get; set; }
		public byte PlayerUniqueIndex { get; set; }
		public int PlayerId { get; set; }
		public int PlaneId { get; set; }
		public string NickName { get; set; }
		public byte Level { get; set; }
		public Team Team { get; set; }
		public ClientStatus ClientStatus { get; set; }
		public SpawnPoint SpawnPoint { get; set; }
		public bool IsBot { get; set; }
		public List<byte> BotsControlled { get; set; }
		public string LeaderId { get; set; }
		public bool IsControlsAATeamA { get; set; }
		public bool IsControlsAATeamB { get; set; }
		public PlayerConsumables Consumables { get; set; }

		/// <summary>
		/// Because room can contain more than one server, this property is set in the backend
		/// when the main server transfers control to the battle server
		/// </summary>
		public string BackendAddress { get; set; } = "";

		public bool IsConsumableActive { get; set; }
		public Consumable ActiveConsumable { get; set; }
		public DateTime? ConsumableStartedOn { get; set; }
		public List<int> PlayerPlanesIds { get; set; }
		public bool IsBurning { get; set; }
		public int Rating { get; set; }

		public float AveragePower { get; set; }

		//becomes true when give operation is finished
		public bool RewardsGiven { get; set; }

		public List<PlayerPlane> Planes { get; set; }

		public int StartTotalHealth { get; set; }

		public float AverageOpponentsRating { get; set; }

		public ushort SandboxPoints { get; set; }

		/// <summary>
		/// Lists start empty rather than null, so a new instance can go straight into GetPlane,
		/// RemoveCurrentPlane or Serialize without null checks on them.
		/// </summary>
		public PlayerGameData()
		{
			IsBurning = false;
			IsBot = false;
			BotsControlled = new List<byte>();
			IsControlsAATeamA = false;
			IsControlsAATeamB = false;
			IsConsumableActive = false;
			ConsumableStartedOn = null;
			ActiveConsumable = null;
			PlayerPlanesIds = new List<int>();
			Planes = new List<PlayerPlane>();
		}

		/// <summary>
		/// Only one consumable can be active at a time: a call while one is active returns false
		/// and keeps the first consumable and its UTC start time.
		/// </summary>
		public bool ActivateConsumable(Consumable cons)
		{
			if (IsConsumableActive) return false;
			IsConsumableActive = true;
			ConsumableStartedOn = DateTime.UtcNow;
			ActiveConsumable = cons;
			return true;
		}

		/// <summary>
		/// Clears all three activation fields together, so IsConsumableActive is never left true
		/// with a null consumable.
		/// </summary>
		public void DeactivateConsumable()
		{
			IsConsumableActive = false;
			ConsumableStartedOn = null;
			ActiveConsumable = null;
		}

		/// <summary>
		/// BinaryWriter.Write(string) throws on null, so PlayerGameId and NickName must be set;
		/// strings are written with a length prefix. Team, ClientStatus and SpawnPoint go out as
		/// single bytes, so their values must fit in 0-255.
		/// </summary>
		public override byte[] Serialize()
		{
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter binaryWriter = new BinaryWriter(ms))
			{
				binaryWriter.Write(PlayerGameId);
				binaryWriter.Write(PlayerUniqueIndex);
				binaryWriter.Write(NickName);
				binaryWriter.Write(Level);
				binaryWriter.Write((byte)Team);
				binaryWriter.Write((byte)ClientStatus);
				binaryWriter.Write((byte)SpawnPoint);
				binaryWriter.Write(IsBot);

				// Nested PlayerConsumables bytes are length-prefixed, and a null writes a zero
				// length that Deserialize reads as "absent".
				if (Consumables != null)
				{
					byte[] bytes = Consumables.Serialize();
					binaryWriter.Write(bytes.Length);
					binaryWriter.Write(bytes, 0, bytes.Length);
				}
				else
				{
					binaryWriter.Write(0);
				}

				// A null list and an empty list both write a count of 0, so either comes back as
				// an empty list. For example, ids [7, 9] write 2, 7, 9 as three four-byte ints.
				if (PlayerPlanesIds != null && PlayerPlanesIds.Count() > 0)
				{
					binaryWriter.Write(PlayerPlanesIds.Count());
					for (int i = 0; i < PlayerPlanesIds.Count; i++)
					{
						binaryWriter.Write(PlayerPlanesIds[i]);
					}
				}
				else
				{
					binaryWriter.Write(0);
				}

				binaryWriter.Write(PlaneId);
				binaryWriter.Write(PlayerId);
				binaryWriter.Write(Rating);
				binaryWriter.Write(StartTotalHealth);
				binaryWriter.Write(SandboxPoints);

				binaryWriter.Flush();
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Reads fields in the same order Serialize wrote them, so any change to one side must also
		/// be made to the other.
		/// </summary>
		public static PlayerGameData Deserialize(byte[] param)
		{
			try
			{
				PlayerGameData loSerializedObject = new PlayerGameData();

				using (MemoryStream ms = new MemoryStream(param))
				using (BinaryReader binaryReader = new BinaryReader(ms))
				{
					loSerializedObject.PlayerGameId = binaryReader.ReadString();
					loSerializedObject.PlayerUniqueIndex = binaryReader.ReadByte();
					loSerializedObject.NickName = binaryReader.ReadString();
					loSerializedObject.Level = binaryReader.ReadByte();
					loSerializedObject.Team = (Team)binaryReader.ReadByte();
					loSerializedObject.ClientStatus = (ClientStatus)binaryReader.ReadByte();
					loSerializedObject.SpawnPoint = (SpawnPoint)binaryReader.ReadByte();
					loSerializedObject.IsBot = binaryReader.ReadBoolean();

					int length = binaryReader.ReadInt32();
					if (length > 0)
					{
						byte[] consumableBytes = binaryReader.ReadBytes(length);
						loSerializedObject.Consumables = PlayerConsumables.Deserialize(consumableBytes);
					}

					loSerializedObject.PlayerPlanesIds = new List<int>();

					// A count of zero or less reads no ids.
					int planesCount = binaryReader.ReadInt32();
					if (planesCount != 0)
					{
						for (int i = 0; i < planesCount; i++)
						{
							loSerializedObject.PlayerPlanesIds.Add(binaryReader.ReadInt32());
						}
					}

					loSerializedObject.PlaneId = binaryReader.ReadInt32();

					loSerializedObject.PlayerId = binaryReader.ReadInt32();
					loSerializedObject.Rating = binaryReader.ReadInt32();

					loSerializedObject.StartTotalHealth = binaryReader.ReadInt32();

					loSerializedObject.SandboxPoints = binaryReader.ReadUInt16();

					return loSerializedObject;
				}
			}
			catch (Exception ex)
			{
				// Errors already wrapped by PlayerConsumables are wrapped again here, so the root
				// cause is in the innermost exception.
				throw new Exception("PlayerGameData deserialization error", ex);
			}
		}

		/// <summary>
		/// PlaneId must be positive and match an entry in Planes; after RemoveCurrentPlane removes
		/// the last plane it sets PlaneId to -1, and this method then throws.
		/// </summary>
		public virtual PlayerPlane GetPlane()
		{
			if (PlaneId > 0)
			{
				var result = Planes.FirstOrDefault(p => p.PlaneId == PlaneId);
				if (result == null) throw new Exception("Can not fing current plane in planes collection");
				return result;
			}
			else
			{
				throw new Exception("Current plane ID is not set!");
			}
		}

		/// <summary>
		/// Returns the list itself rather than a copy, so changes made by the caller alter this
		/// object's planes.
		/// </summary>
		public virtual List<PlayerPlane> GetPlanes()
		{
			return Planes;
		}

		/// <summary>
		/// Removes the current plane if it is present, then selects the first remaining one. For
		/// example, planes 3, 5 and 8 with PlaneId 5 leave 3 and 8 with PlaneId 3; removing from a
		/// one-plane list leaves PlaneId at -1.
		/// </summary>
		public virtual void RemoveCurrentPlane()
		{
			var planeToRemove = Planes.FirstOrDefault(p => p.PlaneId == PlaneId);
			if (planeToRemove != null) Planes.Remove(planeToRemove);
			if (Planes.FirstOrDefault() != null) PlaneId = Planes.FirstOrDefault().PlaneId;
			else PlaneId = -1;
		}

		/// <summary>
		/// True while Planes has any entry; RemoveCurrentPlane empties it one plane at a time.
		/// </summary>
		public bool ArePlanesRemaining()
		{
			return Planes.Any();
		}
	}
}
