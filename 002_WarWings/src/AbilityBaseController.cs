using System.Collections.Generic;
using UnityEngine;
using WarWings.PlaneControllers;

/// <summary>
/// Base class for all abilities in game.
/// </summary>
public abstract class AbilityBaseController
{
    /// <summary>
    /// Plane this ability acts for; implementations read it, so set it before use.
    /// </summary>
    public PlaneController PlaneController { get; set; }

    /// <summary>
    /// Activates usage of ability.
    /// </summary>
    public abstract void ActivateAbility();

    /// <summary>
    /// Deactivates usage of ability.
    /// </summary>
    public abstract void DeActivateAbility();

    /// <summary>
    /// Checks that ability have anything to use.
    /// </summary>
    public abstract void IsAmmoNotEmpty();

    /// <summary>
    /// Returns whether a plane from AliveEnemyPlanes is in range of gameObject; each ability sets
    /// its own rule.
    /// </summary>
    public abstract bool FindTargetInRange(List<GameObject> AliveEnemyPlanes, GameObject gameObject);
}
