using UnityEngine;
using WarWings.NetworkLogic;
using WarWings.Weapons;

/// <summary>
/// Adds nothing of its own. Balloon bombs behave as NewBombProjectileController under their own
/// type.
/// </summary>
public class BalloonProjectileController : NewBombProjectileController
{
}
