using MS.Data;

/// <summary>
/// Codes of the plane events other players send, each its WwGameOperationSubCode value.
/// </summary>
public enum MessageTypeCode : short
{
    PlaneData = WwGameOperationSubCode.PlaneDataEvent,
    StartFire = WwGameOperationSubCode.StartFireEvent,
    StopFire = WwGameOperationSubCode.StopFireEvent,
    StallingActivated = WwGameOperationSubCode.StallingActivated,
    StartAbility = WwGameOperationSubCode.StartAbilityEvent,
    StopAbility = WwGameOperationSubCode.StopAbilityEvent,
    UseAbility = WwGameOperationSubCode.UseAbilityEvent,
    StallingDeactivated = WwGameOperationSubCode.StallingDeactivated
}
