/*
 * Connects the match HUD controls held by the mediator to the owning plane. On AdditionalInit the
 * controls are read from the mediator and the ability icon is set from the plane's ability type.
 * Button presses and releases are bound to the plane's fire, ability and stalling actions. The
 * plane's ammo and ability events drive the two capacity gauges. OnDestroy removes the button
 * bindings.
 */
using System;
using WarWings.Controls;
using WarWings.PlaneControllers;

public class PlaneGuiController : PlaneComponent
{
    public FireButton FireButton;
    public WeaponCapacity GunCapacityController;
    public AbilityButton AbilityButton;
    public AbilityCapacity AbilityCapacityController;
    public StallingButton StallingButton;

    protected override void AdditionalInit()
    {
        Init();
    }

    private void Init()
    {
        // Every control is checked before any subscription is made, so a missing control throws
        // and nothing gets wired.
        FireButton = Mediator.FireButton;
        if (FireButton == null)
        {
            throw new Exception("FireButton is null in Mediator");
        }

        GunCapacityController = Mediator.GunCapacity;
        if (GunCapacityController == null)
        {
            throw new Exception("GunCapacity is null in Mediator");
        }

        AbilityButton = Mediator.AbilityButton;
        if (AbilityButton == null)
        {
            throw new Exception("AbilityButton is null in Mediator");
        }

        AbilityCapacityController = Mediator.AbilityCapacity;
        if (AbilityCapacityController == null)
        {
            throw new Exception("AbilityCapacity is null in Mediator");
        }

        StallingButton = Mediator.StallingButton;
        if (StallingButton == null)
        {
            throw new Exception("StallingButton is null in Mediator");
        }

        Mediator.AbilityButtonImage.sprite = Mediator.GetAbilitySprite(PlaneController.PlaneParameters.AbilityParameters.AbilityType);
        FireButton.Init();
        // Pressing the fire button maps to StartFire and releasing it maps to StopFire; the
        // ability button follows the same pattern.
        FireButton.ButtonPressed.Subscribe(PlaneController.StartFire);
        FireButton.ButtonUnpressed.Subscribe(PlaneController.StopFire);

        AbilityButton.Init();
        AbilityButton.ButtonPressed.Subscribe(PlaneController.StartAbility);
        AbilityButton.ButtonUnpressed.Subscribe(PlaneController.StopAbility);

        if (StallingButton != null)
        {
            StallingButton.Init();
            // Stalling is triggered on release only, with no handler for the press.
            StallingButton.ButtonUnpressed.Subscribe(PlaneController.ActivateStalling);
        }

        PlaneController.OnProjectileSpawnedEvent.Subscribe((int currentValue, int maxValue) =>
        {
            // The event supplies (current, max) while SetValues takes max first, so the order is
            // swapped here.
            GunCapacityController.SetValues(maxValue, currentValue);
        });
        PlaneController.OnReloadGunStartedEvent.Subscribe((timeToReload, maxAmmo) =>
        {
            // The gauge is emptied before the reload animation starts for timeToReload.
            GunCapacityController.SetValues(maxAmmo, 0);
            GunCapacityController.Reload(timeToReload);
        });
        PlaneController.OnReloadGunEndedEvent.Subscribe((maxAmmo) =>
        {
            GunCapacityController.SetValues(maxAmmo, maxAmmo);
        });
        PlaneController.OnAbilityUseEvent.Subscribe((duration, currentUse, maxUses) =>
        {
            // For the ability gauge the first argument is the duration, followed by the current
            // uses and then the maximum uses.
            AbilityCapacityController.SetValues(duration, currentUse, (int)maxUses);
        });
        PlaneController.OnAbilityUseEndedEvent.Subscribe(() =>
        {
            AbilityCapacityController.SetInactive();
        });
        PlaneController.OnReloadAbilityStartedEvent.Subscribe((timeToReload, maxUses) =>
        {
            // During a reload the gauge shows no duration and zero uses until
            // OnReloadAbilityEndedEvent refills it to maxAmmo of maxAmmo.
            AbilityCapacityController.SetValues(0, 0, maxUses);
            AbilityCapacityController.Reload(timeToReload);
        });
        PlaneController.OnReloadAbilityEndedEvent.Subscribe((maxAmmo) =>
        {
            AbilityCapacityController.SetValues(0, maxAmmo, maxAmmo);
        });
    }

    /// <summary>
    /// Fills both gauges to full using the gauge references that Init assigned.
    /// </summary>
    public void SetInitialValues(int gunCapacityMax, int abilityCapacityMax)
    {
        GunCapacityController.SetValues(gunCapacityMax, gunCapacityMax);
        AbilityCapacityController.SetValues(0, abilityCapacityMax, abilityCapacityMax, true);
    }

    private void OnDestroy()
    {
        if (StallingButton != null)
        {
            StallingButton.ButtonUnpressed.Unsubscribe(PlaneController.ActivateStalling);
        }
        FireButton.ButtonPressed.Unsubscribe(PlaneController.StartFire);
        FireButton.ButtonUnpressed.Unsubscribe(PlaneController.StopFire);

        AbilityButton.ButtonPressed.Unsubscribe(PlaneController.StartAbility);
        AbilityButton.ButtonUnpressed.Unsubscribe(PlaneController.StopAbility);
    }
}
