/*
 * Asks the back end's create-chat-message endpoint to post Message in the chat that ChatType and
 * FireteamId pick. The constructor sets both the payload and the routing, so a new request is
 * ready to send.
 */
using System;
using MS.Data.Entity.Chats;

namespace MS.Data.DTO.Request.BackEnd
{
    [Serializable]
    public class CreateChatMessageRequest : MsOperationRequest
    {
        public ChatType ChatType { get; set; }
        public string FireteamId { get; set; }
        public string Message { get; set; }

        public CreateChatMessageRequest(ChatType chatType, string fireteamId, string message)
        {
            ChatType = chatType;
            FireteamId = fireteamId;
            Message = message;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.CreateChatMessageHttp;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.CreateChatMessage;
        }
    }
}
