/*
 * Adds no members; all behaviour comes from NewBombProjectileController, which it extends.
 */
using UnityEngine;

public class BalloonProjectileController : NewBombProjectileController
{
}
