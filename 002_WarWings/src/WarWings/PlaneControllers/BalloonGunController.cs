/*
 * Adds no members of its own, so all of its behaviour comes from NewGunController.
 */
using UnityEngine;

namespace WarWings.PlaneControllers
{
	public class BalloonGunController : NewGunController
	{


	}
}
