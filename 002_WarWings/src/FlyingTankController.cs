/*
 * Drives a target tank with health. Init subscribes the given callback to a destroyed event and
 * puts a health label on the mediator's canvas. DecreaseHealth lowers health and updates the
 * label, and on reaching zero it fires the event, drops its subscribers and destroys the label and
 * the tank with a pooled explosion.
 */
using UnityEngine;
using WarWings.Mediators;
using WarWings.Weapons;
using MS.Data;
using System;

public class FlyingTankController : MonoBehaviour
{
    public GameObject NameTextPointer;
    public int Health;

    private GamePlayScreenMediator _mediator;
    [HideInInspector]
    public GameObject Label;

    GameEvent _targetDestroyedEvent = new GameEvent();

    public void Init(GamePlayScreenMediator mediator, Action onDestroyedCallback)
    {
        _mediator = mediator;
        _targetDestroyedEvent.Subscribe(onDestroyedCallback);
        Label = Instantiate(_mediator.PlayerLabelPrefab, _mediator.CanvasTransform, false);
        Label.GetComponent<PlayerLabel>().Init(_mediator, NameTextPointer, "Ugly Tank", (UInt16)Health, (UInt16)Health, true);
    }

    public void DecreaseHealth(int value)
    {
        Health -= value;
        // Health is clamped, so 10 health hit by 15 becomes 0, not -5, and still triggers
        // destruction below.
        if (Health < 0)
        {
            Health = 0;
        }
        Label.GetComponent<PlayerLabel>().SetHealth(Health);
        if (Health == 0)
        {
            _targetDestroyedEvent.Invoke();
            _targetDestroyedEvent.Clear();
            DestroyMe();
        }
    }

    public void DestroyMe()
    {
        PoolManager.Get(_mediator.ResourceController.PlaneExplosionPoolName, gameObject.transform.position, true);
        Destroy(Label);
        Destroy(gameObject);
    }
}
