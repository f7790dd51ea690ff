using MS.Data;

namespace WarWings.Controllers
{
    /// <summary>
    /// Codes of the events the server pushes outside a match, each its MsProgressOperationSubCode
    /// value.
    /// </summary>
    public enum PhotonOperationCode : short
    {
        StatReceivedEvent = MsProgressOperationSubCode.SendStat
    }
}
