using UnityEngine;

/// <summary>
/// Three editor-tunable speeds, each defaulting to 5.
/// </summary>
public class PlaneRotation : MonoBehaviour
{
    public float horizontalSpeed = 5.0f;
    public float verticalSpeed = 5.0f;
    public float angleSpeed = 5.0f;

    // Update is called once per frame
    private void Update()
    {
    }
}
