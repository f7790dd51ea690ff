using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bot boost rule: triggers when any enemy is closer than 80 units and inside ±15°.
/// </summary>
public class BoostAbilityBotController : AbilityBaseController
{
	public override void ActivateAbility()
	{
        this.PlaneController.StartAbility();
	}

	public override void DeActivateAbility()
	{
	}

	public override bool FindTargetInRange(List<GameObject> AliveEnemyPlanes, GameObject gameObject)
	{
		foreach (var enemy in AliveEnemyPlanes) {
			Vector3 vectorToTarget = enemy.transform.position - gameObject.transform.position;
			// The offset is taken in the bot's local space, so the angle is atan2(y, x) from the
			// bot's local X axis, its heading. An offset along that axis gives 0°.
			vectorToTarget = gameObject.transform.InverseTransformDirection(vectorToTarget);   
			float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;

			float distance = Vector3.Distance(gameObject.transform.position, enemy.transform.position);
            float dotProductAngle = Vector3.Angle(gameObject.transform.forward, Vector3.right);

            if (IsAngleInRange(angle)
                && IsDistanceInRange(distance)) {
                // Returns on the first match. An empty list returns false.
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
        return distance < 80f;
    }

    bool IsAngleInRange(float angle)
    {
        // Const for now
        return angle < 15f && angle > -15f;
    }

    bool IsDirectionIsStraight(float angle)
    {
        // Const for now
        return angle < 80f && angle > 100f;
    }
}
