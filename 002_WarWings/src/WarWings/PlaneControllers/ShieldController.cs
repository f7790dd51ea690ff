/*
 * Shows or hides an assigned shield object by toggling its active state.
 */
using UnityEngine;

namespace WarWings.PlaneControllers
{
	public class ShieldController : MonoBehaviour
	{
		public GameObject Shield;

		public void EnableShield()
		{
			Shield.SetActive(true);
		}

		public void DisableShield()
		{
			Shield.SetActive(false);
		}
	}
}
