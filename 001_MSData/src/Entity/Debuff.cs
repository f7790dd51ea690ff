/*
 * Holds a serializable debuff record: an id, the DebuffParameter it affects, and both a flat value
 * and a percentage.
 */
using System;

namespace MS.Data.Entity
{
	[Serializable]
	public class Debuff
	{
		public string Id { get; set; }

		public DebuffParameter Parameter;

		public float Percent;
		public float Value;

		public Debuff(string id, DebuffParameter parameter, float value, float percent)
		{
			Id = id;
			Parameter = parameter;

			Value = value;
			Percent = percent;
		}
	}
}
