/*
 * Shifts a plane's target heading by a given angle, for bot movement.
 */
using UnityEngine;

namespace WarWings.PlaneControllers
{
	public abstract class BotHelper
	{
		public static void RandomMovementLogic(float rndAngle, PlaneController planeController)
		{
			var directionAngle = planeController.MovementController.targetDirectionAngle;

			// Adds to the current heading, so repeated calls accumulate: 30 plus 5 gives 35.
			directionAngle += rndAngle;

			planeController.MovementController.targetDirectionAngle = directionAngle;
		}
	}
}
