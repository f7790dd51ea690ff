/*
 * This bot ability controller triggers the plane's ability when any living enemy comes within 10
 * units.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudAbilityBotController : AbilityBaseController
{
	public override void ActivateAbility()
	{
		// It returns early while the ability is active, so the ability is not restarted.
		if (this.PlaneController.PlaneParameters.IsAbilityActive) return;

        this.PlaneController.StartAbility();
	}

	public override void DeActivateAbility()
	{
		
	}

	public override bool FindTargetInRange(List<GameObject> AliveEnemyPlanes, GameObject gameObject)
	{
        float cloudRange = 10;
        foreach (var enemy in AliveEnemyPlanes)
        {
            // Squared distances avoid a square root. An enemy 9 units away gives 81 < 100, so it
            // counts.
            if ((gameObject.transform.position - enemy.transform.position).sqrMagnitude < cloudRange*cloudRange)
            {
                return true;
            }
        }
        return false;
	}

	public override void IsAmmoNotEmpty()
	{
	}
}
