using UnityEngine;
using System.Collections.Generic;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.BackEnd;
using MS.Data.Entity.Chats;

/// <summary>
/// Shows one chat, oldest message first. The parameters name it: the chat type, then the squad
/// id, or "global" for the global chat.
/// </summary>
public class ChatPanelScript : MyPanel
{
    public GameObject ChatItem;
    public GameObject Content;

    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);
        // The same callback handles both success and failure.
        Mediator.NetworkManager.SendToServer(new GetChatRequest((ChatType)parameters[0], (string)parameters[1]), true, ChatReceived, ChatReceived);
    }

    private void ChatReceived(MsOperationResponse response)
    {
        GetChatResponse resp = response as GetChatResponse;
        // A failed response is only logged, and the list is still rebuilt from its chat.
        if (!resp.Success)
        {
            WarWings.Helpers.MyLogger.LogError($"GetChatResponse error: {resp.Message}");
        }

        foreach (Transform item in Content.transform)
        {
            Destroy(item.gameObject);
        }

        foreach (var message in resp.Chat.Messages)
        {
            var obj = Instantiate(ChatItem, Content.transform);
            obj.GetComponent<ChatItemScript>().UpdatePanel(Mediator, message);
        }
    }
}
