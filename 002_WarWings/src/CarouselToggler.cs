using UnityEngine;

/// <summary>
/// Marks the spin carousel content in the scene. Nothing reads it.
/// </summary>
public class CarouselToggler : MonoBehaviour
{
}
