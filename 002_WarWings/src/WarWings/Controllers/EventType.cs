using MS.Data;

namespace WarWings.Controllers
{
    /// <summary>
    /// Fireteam event codes, each its MsProgressOperationSubCode value. It lives here so that it
    /// does not meet UnityEngine.EventType in the controllers.
    /// </summary>
    public enum EventType : short
    {
        PlayerJoinedFireteam = MsProgressOperationSubCode.PlayerJoinedFireteam,
        PlayerLeftFireteam = MsProgressOperationSubCode.PlayerLeftFireteam,
        PlayerIsReadyToStartMatch = MsProgressOperationSubCode.PlayerIsReadyToStartMatch
    }
}
