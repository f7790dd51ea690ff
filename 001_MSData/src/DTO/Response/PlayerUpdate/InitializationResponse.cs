/*
 * Converts the startup response to bytes and back: daily goals, the session token, the player and
 * per-game-mode income entries. Both methods walk the same sequence over a MemoryStream. First
 * come the header fields, then a count-prefixed goal list, the token, a length-prefixed player and
 * last a count-prefixed income list. The goal list comes before the token and the income list
 * after the player. Serialize and Deserialize must therefore keep this exact order, or every field
 * after a mismatch is read from the wrong bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.Farm;

namespace MS.Data.DTO.Response.PlayerUpdate
{
	[Serializable]
	public class InitializationResponse : WwOperationWithPlayerResponse
	{
		/// <summary>
		/// Both lists start empty, so a response that is never filled in writes a count of 0 for
		/// each.
		/// </summary>
		public List<GoalForPlayer> DailyGoals { get; set; } = new List<GoalForPlayer>();
		public List<GameModeIncome> GameModeIncomes { get; set; } = new List<GameModeIncome>();

		public InitializationResponse()
		{
		}

		public InitializationResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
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


				#region Goals

				// Each goal is written as an Int32 length followed by its bytes. A null goal still
				// counts toward the total but is written as length 0, and the reader skips it, so
				// [g1, null, g2] writes count 3 and comes back as [g1, g2].
				if (DailyGoals != null && DailyGoals.Count() > 0)
				{
					writer.Write(DailyGoals.Count());
					for (var i = 0; i < DailyGoals.Count; i++)
					{
						if (DailyGoals[i] == null)
						{
							writer.Write(0);
							continue;
						}

						var DailyGoalArray = DailyGoals[i].Serialize();
						writer.Write(DailyGoalArray.Length);
						writer.Write(DailyGoalArray, 0, DailyGoalArray.Length);
					}
				}
				else
				{
					writer.Write(0);
				}

				#endregion

				// BinaryWriter does not accept a null string, so Token, like Message, must be set
				// before Serialize is called.
				writer.Write(Token);

				#region Player

				// When there is no player, a length of 0 is written, and Deserialize then does not
				// call SetPlayer.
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

				// Income entries use the same layout as the goals: a count, then for each entry a
				// length and its bytes, with null entries written as length 0.
				if (GameModeIncomes != null && GameModeIncomes.Any())
				{
					writer.Write(GameModeIncomes.Count());
					for (var i = 0; i < GameModeIncomes.Count; i++)
					{
						if (GameModeIncomes[i] == null)
						{
							writer.Write(0);
							continue;
						}

						var incomeByteArray = GameModeIncomes[i].Serialize();
						writer.Write(incomeByteArray.Length);
						writer.Write(incomeByteArray, 0, incomeByteArray.Length);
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

		public static InitializationResponse Deserialize(byte[] param)
		{
			var r = new InitializationResponse();
			using (var reader = new BinaryReader(new MemoryStream(param)))
			{
				// The reads follow the write order exactly: a short, a bool, a length-prefixed
				// string, one byte and an Int16.
				r.SerializationRules = (SerializationRules) reader.ReadInt16();
				r.Success = reader.ReadBoolean();
				r.Message = reader.ReadString();
				r.OperationCode = reader.ReadByte();
				r.OperationSubCode = reader.ReadInt16();

				#region DailyGoals

				// The list is rebuilt here, so a count of 0 leaves it empty rather than null.
				r.DailyGoals = new List<GoalForPlayer>();
				var DailyGoalsLength = reader.ReadInt32();

				if (DailyGoalsLength != 0)
				{
					for (var i = 0; i < DailyGoalsLength; i++)
					{
						var value = reader.ReadInt32();
						if (value != 0)
						{
							var dailyGoalByteArray = reader.ReadBytes(value);
							r.DailyGoals.Add(GoalForPlayer.Deserialize(dailyGoalByteArray));
						}
					}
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


				r.GameModeIncomes = new List<GameModeIncome>();
				// The goals counter is reused to hold the income count, because the goal loop has
				// already finished with it.
				DailyGoalsLength = reader.ReadInt32();
				if (DailyGoalsLength != 0)
				{
					for (var i = 0; i < DailyGoalsLength; i++)
					{
						var value = reader.ReadInt32();
						if (value != 0)
						{
							var incomeByteArray = reader.ReadBytes(value);
							r.GameModeIncomes.Add(GameModeIncome.Deserialize(incomeByteArray));
						}
					}
				}

				return r;
			}
		}
	}
}
