/*
 * Rocks the object back and forth around its local X axis as a sine wave over elapsed game time.
 */
using UnityEngine;

public class BalloonAnimation : MonoBehaviour
{
    private Transform _transform;

    public float _swayMaxAngle = 20f;
    public float _fullSwaySpeed = 2f;

    private void Start()
    {
        _transform = gameObject.transform;
    }

    private void Update()
    {
        UpdateSway();
    }

    private void UpdateSway()
    {
        // The angle swings between plus and minus _swayMaxAngle. With a speed of 2, one full cycle
        // takes π seconds (2π / 2).
        var swayAngle = Mathf.Sin(Time.time * _fullSwaySpeed) * _swayMaxAngle;
        _transform.localRotation = Quaternion.Euler(swayAngle, 0f,0f);
    }
}
