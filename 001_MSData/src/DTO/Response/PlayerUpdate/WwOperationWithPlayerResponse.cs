/*
 * Base response for operations that return a player. Both constructors set
 * UpdatePlayerAfterResponse to true, and the request-based one also stores the player and the
 * serialization rules.
 */
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace MS.Data.DTO.Response.PlayerUpdate
{
    public class WwOperationWithPlayerResponse : MsOperationResponse
    {
        protected WwOperationWithPlayerResponse()
        {
            UpdatePlayerAfterResponse = true;
        }

        public WwOperationWithPlayerResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) 
            : base(request)
        {
            SetPlayer(player);
            SerializationRules = serializationRules;
            UpdatePlayerAfterResponse = true;
        }
    }
}
