/*
 * Starts and cancels stalling for a plane on each physics step. While the plane is not stalling, a
 * stall is triggered once the plane is at or above its StallingHeight, unless an active Fog or
 * Samurai ability is running. While the plane is stalling with one of those two abilities active,
 * the stall is cancelled.
 */
using UnityEngine;
using WarWings.PlaneControllers;

public class StallingController : PlaneComponent
{
    private float initialAltitude;
    private bool FirstOccurrence = true;

    /// <summary>
    /// Сбрасывает флаг для следующего входа в штопор
    /// </summary>
    private void WipeOccurrenceFlag()
    {
        FirstOccurrence = true;
    }

    /// <summary>
    /// Проверяем, достигнута ли высота штопора (только при первом входе)
    /// </summary>
    private bool IsStallingAltitudeReach()
    {
        if (!FirstOccurrence)
            return false;

        // For example, with a StallingHeight of 100, a plane at y = 102 passes this check and its
        // altitude is recorded.
        if(transform.position.y >= PlaneController.PlaneParameters.StallingHeight)
        {
            FirstOccurrence = false;
            initialAltitude = transform.position.y;
            return true;
        }
        return false;
    }

    void FixedUpdate()
    {
        if (!PlaneController.PlaneIsStalling())
        {
            WipeOccurrenceFlag();

            if (IsStallingAltitudeReach() && (!PlaneController.PlaneParameters.IsAbilityActive ||
                (PlaneController.PlaneParameters.AbilityParameters.AbilityType != MS.Data.Entity.AbilityType.Fog &&
                PlaneController.PlaneParameters.AbilityParameters.AbilityType != MS.Data.Entity.AbilityType.Samurai)))
                PlaneController.ActivateStalling();
        }
        else if (PlaneController.PlaneIsStalling() && PlaneController.PlaneParameters.IsAbilityActive)
        {
            // These two abilities end a stall that is already in progress and clear the flag for
            // the next entry.
            if(PlaneController.PlaneParameters.AbilityParameters.AbilityType == MS.Data.Entity.AbilityType.Fog ||
                PlaneController.PlaneParameters.AbilityParameters.AbilityType == MS.Data.Entity.AbilityType.Samurai)
            {
                WipeOccurrenceFlag();
                PlaneController.DeactivateStalling();
            }
        }
    }

    /// <summary>
    /// No setup is done beyond what the base class does.
    /// </summary>
    protected override void AdditionalInit() 
    {
    }
}
