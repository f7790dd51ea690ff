/*
 * This ability controller is for a bot with no ability. Every override is empty, and
 * FindTargetInRange always returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmptyAbilityBotController : AbilityBaseController
{
	public override void ActivateAbility()
	{  
	}

	public override void DeActivateAbility()
	{
	}

	public override bool FindTargetInRange(List<GameObject> AliveEnemyPlanes, GameObject gameObject)
	{
		return false;
	}

	public override void IsAmmoNotEmpty()
	{
	}
}
