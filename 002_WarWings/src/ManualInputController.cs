/*
 * Connects the on-screen joystick to the plane by forwarding each of its movement events to
 * SteerPlane.
 */
using System;
using WarWings.PlaneControllers;
using UnityEngine;

public class ManualInputController : PlaneComponent
{
    protected override void AdditionalInit()
    {
        this.Mediator.Joystick.InitJoystick(false);

        this.Mediator.Joystick.JoystickMovementEvent.Subscribe(PlaneController.SteerPlane);
    }
}
