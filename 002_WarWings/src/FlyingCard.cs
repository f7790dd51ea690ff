/*
 * Moves an object in a straight line at constant speed from a start point to a destination, then
 * runs a callback and destroys itself.
 */
using System;
using UnityEngine;

public class FlyingCard : MonoBehaviour
{
    private Vector3 _destinationPoint;
    private float _flySpeed;
    private float _journeyLength;
    private float _startTime;
    private bool _isInitialized;
    private Vector3 _startPosition;
    private Action _destinationReached = null;

    public void Init(Vector3 startPoint, Vector3 destinationPoint, float flySpeed, Action destinationReached)
    {
        _destinationPoint = destinationPoint;
        _flySpeed = flySpeed;
        _startTime = Time.time;
        _startPosition = startPoint;
        _journeyLength = Vector3.Distance(_startPosition, _destinationPoint);
        // Update skips until this is set, so the object stays still before Init.
        _isInitialized = true;
        _destinationReached = destinationReached;
        transform.position = _startPosition;
    }

    private void Update()
    {
        if (!_isInitialized) return;
        var distanceCovered = (Time.time - _startTime) * _flySpeed;
        // The fraction grows with elapsed time: 10 units at speed 5 takes 2 seconds. Lerp clamps
        // values past 1, so the position lands exactly on the destination and the equality check
        // fires.
        var fractionOfJourney = distanceCovered / _journeyLength;
        transform.position = Vector3.Lerp(_startPosition, _destinationPoint, fractionOfJourney);
        if (transform.position == _destinationPoint)
        {
            _destinationReached();
            Destroy(this.gameObject);
        }
    }
}
