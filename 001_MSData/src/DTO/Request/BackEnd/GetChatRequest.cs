/*
 * Asks the back end's get-chat endpoint for the chat that ChatType and FireteamId pick. All
 * routing fields are set in the constructor, so callers pass only these two values.
 */
using System;
using MS.Data.Entity.Chats;

namespace MS.Data.DTO.Request.BackEnd
{
    [Serializable]
    public class GetChatRequest : MsOperationRequest
    {
        public ChatType ChatType { get; set; }
        public string FireteamId { get; set; }

        public GetChatRequest(ChatType chatType, string fireteamId)
        {
            ChatType = chatType;
            FireteamId = fireteamId;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetChatHttp;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.GetChat;
        }
    }
}
