using MS.Data.Entity;
using UnityEngine;

/// <summary>
/// Used in weapons. Shows launch points of projectiles.
/// </summary>
public class WeaponTransforms: MonoBehaviour
{
    public Transform GunRotationObject;
    /// <summary>
    /// Gun muzzle spot.
    /// </summary>
    public Transform GunTransform;
    /// <summary>
    /// Bomb hook spot.
    /// </summary>
    public Transform BombTransform;
}
