/*
 * Applies network events to a remote plane. AdditionalInit registers one handler per event subcode
 * with the NetworkManager. Each handler deserializes its payload, drops any event whose
 * PlayerUniqueIndex is not this plane's, and forwards the rest to PlaneController or its
 * MovementController. OnDestroy unregisters the same eight handlers so that a destroyed component
 * is not called again.
 */
using System;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request.Events;
using UnityEngine;
using WarWings.PlaneControllers;

public class NetworkInputController : PlaneComponent
{
    protected override void AdditionalInit()
    {
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.PlaneDataEvent, PlaneDataIncoming);
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.StartFireEvent, StartFireIncoming);
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.StopFireEvent, StopFireIncoming);
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.StallingActivated, StallingActivatedIncoming);
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.StartAbilityEvent, StartAbilityIncoming);
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.StopAbilityEvent, StopAbilityIncoming);
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.UseAbilityEvent, UseAbilityIncoming);
        Mediator.NetworkManager.RegisterEventHandler(WwGameOperationSubCode.StallingDeactivated, StallingDeactivatedIncoming);
    }
    
    public void PlaneDataIncoming(byte[] data)
    {
        PlaneDataEvent eve = PlaneDataEvent.Deserialize(data);

        // Other planes' events reach this handler too. The index check keeps them from moving this
        // plane.
        if (eve.PlayerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;

        var position = eve.GetPosition();
        var rotation = eve.GetRotation();

        // Target angle and velocity are applied on every event, even while the plane is stalling
        // or its ability is active. The local motion keeps following them between position snaps.
        this.PlaneController.SetPlaneDirectionAngleAndVelocity(eve.TargetAngle, eve.Velocity);

        // Position is applied only when the event carries one and the plane is neither stalling
        // nor using its ability.
        if (eve.IsPositionSet && !this.PlaneController.PlaneIsStalling() && !this.PlaneController.PlaneParameters.IsAbilityActive)
        {
            // Z is pinned to a fixed depth instead of being taken from the event.
            Vector3 newPos = new Vector3(position.X, position.Y, -4.64f);
            // The plane snaps to the new position only when it is more than 5 units off. A 3-unit
            // gap is ignored and left to the local motion.
            if ((PlaneController.GetPlanePosition() - newPos).magnitude > 5f)
            {
                this.PlaneController.SetPlanePosition(newPos);
            }
        }

        // Rotation follows the same rule as position but is applied without any distance
        // threshold.
        if (eve.IsRotationSet && !this.PlaneController.PlaneIsStalling() && !this.PlaneController.PlaneParameters.IsAbilityActive)
        {
            this.PlaneController.SetPlaneRotation(new Quaternion(rotation.X, rotation.Y, rotation.Z, rotation.W));
        }
    }

    public void ConsumableActivated(byte[] data)
    {
        var eve = ConsumableActivatedEvent.Deserialize(data);
        if (eve.PlayerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;

        // The first consumable whose Type matches is used. A missing type only logs an error, and
        // nothing is activated.
        var consumable = Mediator.NetworkManager.Storage.Consumables.FirstOrDefault(c => c.Type == eve.Type);
        if (consumable != null)
        {
            PlaneController.ActivateConsumbale(consumable);
        }
        else
        {
            Debug.LogError("Consumable " + eve.Type + " was not found in storage");
        }
    }

    private void StartFireIncoming(byte[] data)
    {
        var eve = StartFireEvent.Deserialize(data);
        if (eve.PlayerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;

        this.PlaneController.StartFire();
    }

    private void StopFireIncoming(byte[] data)
    {
        var eve = StopFireEvent.Deserialize(data);
        if (eve.PlayerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;

        this.PlaneController.StopFire();
    }

    private void StallingActivatedIncoming(byte[] data)
    {
        var eve = StallingActivatedEvent.Deserialize(data);
        if (eve.PlayerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;

        // Stalling is started directly on the movement controller, without the local altitude
        // check.
        this.PlaneController.MovementController.ActivateStalling();
    }

    private void StallingDeactivatedIncoming(byte[] data)
    {
        var eve = StallingDeactivatedEvent.Deserialize(data);

        if (eve.PlayerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;

        this.PlaneController.MovementController.DeactivateStalling();
    }

    private void StartAbilityIncoming(byte[] data)
    {
        var playerUniqueIndex = StartAbilityEvent.Deserialize(data).PlayerUniqueIndex;
        if (playerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;
    }
    
    private void UseAbilityIncoming(byte[] data)
    {
        var eve = UseAbilityEvent.Deserialize(data);
        if (eve.PlayerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;

        this.PlaneController.UseAbility();
    }

    private void StopAbilityIncoming(byte[] data)
    {
        var playerUniqueIndex = StopAbilityEvent.Deserialize(data).PlayerUniqueIndex;
        if (playerUniqueIndex != PlaneController.PlayerUniqueIndex)
            return;
    }
    
    /// <summary>
    /// Handlers are removed by delegate, which mirrors the registrations made in AdditionalInit.
    /// </summary>
    private void OnDestroy()
    {
        Mediator.NetworkManager.UnregisterEventHandler(PlaneDataIncoming);
        Mediator.NetworkManager.UnregisterEventHandler(StartFireIncoming);
        Mediator.NetworkManager.UnregisterEventHandler(StopFireIncoming);
        Mediator.NetworkManager.UnregisterEventHandler(StallingActivatedIncoming);
        Mediator.NetworkManager.UnregisterEventHandler(StartAbilityIncoming);
        Mediator.NetworkManager.UnregisterEventHandler(StopAbilityIncoming);
        Mediator.NetworkManager.UnregisterEventHandler(UseAbilityIncoming);
        Mediator.NetworkManager.UnregisterEventHandler(StallingDeactivatedIncoming);
    }
}
