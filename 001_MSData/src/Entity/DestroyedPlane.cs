using System;

namespace MS.Data.Entity
{
	[Serializable]
	public class DestroyedPlane
	{
		/// <summary>
		/// The owner's player id comes first, then the PlayerPlane entry id.
		/// </summary>
		public DestroyedPlane(int playerId, int playerPlaneId)
		{
			PlayerId = playerId;
			PlayerPlaneId = playerPlaneId;
		}

		public int PlayerId { get; set; }

		public int PlayerPlaneId { get; set; } //PlayerPlane Database Entry ID, used for match reward calculations
	}
}
