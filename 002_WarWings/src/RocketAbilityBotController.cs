/*
 * This bot ability controller starts and stops the plane's ability. It reports a target when an
 * enemy is closer than 40 units and within 10 degrees of the bot's local X axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class RocketAbilityBotController : AbilityBaseController
{
	public override void ActivateAbility()
	{
        this.PlaneController.StartAbility();
	}

	public override void DeActivateAbility()
	{
        this.PlaneController.StopAbility();
	}

	public override bool FindTargetInRange(List<GameObject> AliveEnemyPlanes, GameObject gameObject)
	{
		// It returns on the first enemy that matches. An empty list gives false.
		foreach (var enemy in AliveEnemyPlanes) {
			Vector3 vectorToTarget = enemy.transform.position - gameObject.transform.position;
			// Same bot-local angle as the boost bot: atan2(y, x) in degrees, 0° along the
			// bot's local X.
			vectorToTarget = gameObject.transform.InverseTransformDirection(vectorToTarget);   
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;

			float distance = Vector3.Distance(gameObject.transform.position, enemy.transform.position);

            // Example: an enemy at local offset (30, 4) gives atan2(4, 30) ≈ 7.6 degrees and a
            // distance of about 30.3, so the method returns true.
            if (IsAngleInRange(angle) && IsDistanceInRange(distance))
            {
                return true;
			}
		}
        return false;

	}

	public override void IsAmmoNotEmpty()
	{
	}

    bool IsDistanceInRange(float distance)
    {
        // Const for now
        return distance < 40f;
    }

    /// <summary>
    /// Both bounds are exclusive, so exactly 10 or -10 degrees is rejected.
    /// </summary>
    bool IsAngleInRange(float angle)
    {
        // Const for now
        return angle < 10f && angle > -10f;
    }
}
