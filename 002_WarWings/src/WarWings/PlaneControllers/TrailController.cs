/*
 * Switches a plane's trail effects by toggling their objects; it needs no setup beyond the base
 * Init.
 */
using UnityEngine;

namespace WarWings.PlaneControllers
{
	public class TrailController : PlaneComponent
	{
		public GameObject NormalTrail;
		public GameObject SmokeTrail;
		public GameObject SpeedTrail;

		protected override void AdditionalInit()
		{
		}

		public void EnableNormalTrail()
		{
			// Turning the normal trail on also hides the speed trail.
			NormalTrail.SetActive(true);
			SpeedTrail.SetActive(false);
		}

		public void DisableNormalTrail()
		{
			NormalTrail.SetActive(false);
		}

		public void EnableSmoke()
		{
			// Smoke replaces the normal trail rather than adding to it.
			SmokeTrail.SetActive(true);
			NormalTrail.SetActive(false);
		}

		public void DisableSmoke()
		{
			SmokeTrail.SetActive(false);
		}

		public void EnableSpeedTrail()
		{
			SpeedTrail.SetActive(true);
		}
	}
}
