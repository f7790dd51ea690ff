using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// Sent by the match to each player when it ends; written and read by the request base.
    /// </summary>
    [Serializable]
    public class FightRewardsEvent : MsOperationRequest
    {
        public MatchEndReason EndReason { get; set; }
        public MatchResult MatchResult { get; set; }
        public int TotalDamageToPlanesDone { get; set; }
        public int DamageToPlanesByMe { get; set; }
        public int TotalDamageToBuildingsDone { get; set; }
        public int DamageTobuildingsByMe { get; set; }
        public int Accuracy { get; set; }
        public MatchRewards Rewards { get; set; }

        public FightRewardsEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.FightRewardsEvent;
        }

        public static FightRewardsEvent Deserialize(byte[] param)
        {
            return Deserialize<FightRewardsEvent>(param);
        }
    }
}
