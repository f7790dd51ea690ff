/*
 * Broadcasts this plane's actions to the other clients. AdditionalInit subscribes a sender to each
 * of twelve PlaneController events. Each sender stamps the plane's PlayerUniqueIndex, adds any
 * current PlaneParameters values it needs, builds the matching event, and calls SendToOthers. Only
 * the fire start and stop events pass true as the second flag, and only plane data passes false as
 * the third. OnDestroy unsubscribes the same twelve handlers.
 */
using System;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using WarWings.PlaneControllers;

public class NetworkSender : PlaneComponent
{
    protected override void AdditionalInit()
    {
        PlaneController.OnShootingStartedEvent.Subscribe(SendStartFireEvent);
        PlaneController.OnShootingEndedEvent.Subscribe(SendStopFireEvent);
        PlaneController.OnAbilityStartedEvent.Subscribe(SendStartAbilityEvent);
        PlaneController.OnAbilityEndedEvent.Subscribe(SendStopAbilityEvent);
        PlaneController.OnDamageEnemyEvent.Subscribe(SendDamageEvent);
        PlaneController.OnDamageBuildingEvent.Subscribe(SendBuildingDamageEvent);
        PlaneController.OnSpawnedEvent.Subscribe(SendSpawnedEvent);
        PlaneController.OnConsumableActivatedEvent.Subscribe(SendConsumableActivatedEvent);
        PlaneController.OnPlaneMovedEvent.Subscribe(SendPlaneDataEvent);
        PlaneController.OnStallingActivatedEvent.Subscribe(SendActivateStallingEvent);
        PlaneController.OnStallingDeactivatedEvent.Subscribe(SendDeactivateStallingEvent);
        PlaneController.OnAbilityUseEvent.Subscribe(SendUseAbilityEvent);
    }

    private void SendStartFireEvent()
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;
        // Weapon class and gun stats are read at the moment of firing, so receivers get the
        // sender's current parameters.
        var weaponClass = PlaneController.PlaneParameters.WeaponParameters.WeaponClass;
        var fireRate = PlaneController.PlaneParameters.GunFireRate;
        var projectileSpeed = PlaneController.PlaneParameters.GunProjectileSpeed;
        var gunRange = PlaneController.PlaneParameters.GunRange;
        var gunProjectileCone = PlaneController.PlaneParameters.GunProjectileCone;

        Mediator.NetworkManager.SendToOthers(new StartFireEvent(planeIndex, weaponClass, fireRate, projectileSpeed, gunRange, gunProjectileCone), true, true);
    }

    private void SendStopFireEvent()
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;
        var weaponClass = PlaneController.PlaneParameters.WeaponParameters.WeaponClass;

        Mediator.NetworkManager.SendToOthers(new StopFireEvent(planeIndex, weaponClass), true, true);
    }

    /// <summary>
    /// Distance defaults to 0 when the caller omits it.
    /// </summary>
    private void SendDamageEvent(byte targetPlayerIndex, WeaponClass weaponClass, float distance = 0.0f)
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new DamageEvent(planeIndex, targetPlayerIndex, weaponClass, distance), false, true);
    }

    private void SendBuildingDamageEvent(byte buildingTargetIndex, WeaponClass weaponClass, float distance = 0.0f)
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;

        // The building damage event always passes 0 in its fourth field.
        Mediator.NetworkManager.SendToOthers(new DestructibleObjectDamageEvent(planeIndex, buildingTargetIndex, weaponClass, 0, distance), false, true);
    }

    private void SendStartAbilityEvent()
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new StartAbilityEvent(planeIndex), false, true);
    }

    private void SendStopAbilityEvent()
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new StopAbilityEvent(planeIndex), false, true);
    }

    /// <summary>
    /// Only the plane index is sent. Duration and clip values reach this handler but are not
    /// included in the event.
    /// </summary>
    private void SendUseAbilityEvent(float abilityDuration, ushort currentAbilityClipSize, float abilityClipSize)
    {
        byte planeIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new UseAbilityEvent(planeIndex), false, true);
    }

    private void SendSpawnedEvent(int planeId, byte level)
    {
        var playerUniqueIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new SpawnedEvent(playerUniqueIndex, planeId, level), false, true);
    }

    private void SendConsumableActivatedEvent(ConsumableType consumableType)
    {
        var playerUniqueIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new ConsumableActivatedEvent(playerUniqueIndex, consumableType), false, true);
    }

    /// <summary>
    /// directionAngle becomes TargetAngle and velocity becomes Velocity, which are the two values
    /// NetworkInputController applies to a remote plane on every event.
    /// </summary>
    private void SendPlaneDataEvent(Position directionToSend, Position positionToSend, Rotation rotationToSend, Rotation weaponRotationToSend, float directionAngle, float velocity)
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;
        var planeId = PlaneController.PlaneParameters.PlaneId;
        var planeLevel = PlaneController.PlaneParameters.PlaneLevel;

        // PlaneId is cast to byte, so only values from 0 to 255 arrive intact.
        var planeDataEvent = new PlaneDataEvent(planeIndex, directionToSend, positionToSend, rotationToSend, (byte) planeId, planeLevel, weaponRotationToSend);
        planeDataEvent.TargetAngle = directionAngle;
        planeDataEvent.Velocity = velocity;

        Mediator.NetworkManager.SendToOthers(planeDataEvent, false, false);
    }

    private void SendActivateStallingEvent()
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new StallingActivatedEvent(planeIndex), false, true);
    }

    private void SendDeactivateStallingEvent()
    {
        var planeIndex = PlaneController.PlayerUniqueIndex;

        Mediator.NetworkManager.SendToOthers(new StallingDeactivatedEvent(planeIndex), false, true);
    }

    /// <summary>
    /// Each Unsubscribe passes the same method group used in AdditionalInit.
    /// </summary>
    private void OnDestroy()
    {
        PlaneController.OnShootingStartedEvent.Unsubscribe(SendStartFireEvent);
        PlaneController.OnShootingEndedEvent.Unsubscribe(SendStopFireEvent);
        PlaneController.OnAbilityStartedEvent.Unsubscribe(SendStartAbilityEvent);
        PlaneController.OnAbilityEndedEvent.Unsubscribe(SendStopAbilityEvent);
        PlaneController.OnDamageEnemyEvent.Unsubscribe(SendDamageEvent);
        PlaneController.OnDamageBuildingEvent.Unsubscribe(SendBuildingDamageEvent);
        PlaneController.OnSpawnedEvent.Unsubscribe(SendSpawnedEvent);
        PlaneController.OnConsumableActivatedEvent.Unsubscribe(SendConsumableActivatedEvent);
        PlaneController.OnPlaneMovedEvent.Unsubscribe(SendPlaneDataEvent);
        PlaneController.OnStallingActivatedEvent.Unsubscribe(SendActivateStallingEvent);
        PlaneController.OnStallingDeactivatedEvent.Unsubscribe(SendDeactivateStallingEvent);
        PlaneController.OnAbilityUseEvent.Unsubscribe(SendUseAbilityEvent);
    }
}
