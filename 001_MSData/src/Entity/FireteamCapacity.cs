/*
 * Maps a fireteam's member count or free-slot count to an availability class; for counts 1 to 3,
 * members n and free slots 4 − n give the same class.
 */
using System;

namespace MS.Data.Entity
{
	public class FireteamCapacity
	{
		/// <summary>
		/// Counts outside 1 to 3 throw, so 0 or 4 members is an error.
		/// </summary>
		public static FireteamAvailabilityClass GetFireteamAvailabilityClassByMemberCount(byte membersCount) 
		{
			switch (membersCount)
			{
				case 1:
					return FireteamAvailabilityClass.Everyone;
				case 2:
					return FireteamAvailabilityClass.EveryoneLessOrEqualTwo;
				case 3:
					return FireteamAvailabilityClass.One;
				default:
					throw new Exception("Only supported fireteams with members count from 1 to 3");
			}
		}

		public static FireteamAvailabilityClass GetFireteamAvailabilityClassByFreeSlotsCount(byte slotsCount)
		{
			switch (slotsCount)
			{
				case 3:
					return FireteamAvailabilityClass.Everyone;
				case 2:
					return FireteamAvailabilityClass.EveryoneLessOrEqualTwo;
				case 1:
					return FireteamAvailabilityClass.One;
				// Zero free slots maps to None, which no member count produces.
				case 0:
					return FireteamAvailabilityClass.None;
				default:
					throw new Exception("Only supported fireteams with members count from 1 to 3");
			}
		}
	}
}
