/*
 * Adds no members of its own, so it drops bombs exactly as NewBombController does.
 */
using UnityEngine;

namespace WarWings.PlaneControllers
{
	public class BallonBombController : NewBombController
	{


	}
}
