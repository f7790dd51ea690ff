using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.BackEnd;
using MS.Data.Entity.Chats;

/// <summary>
/// Shows one chat, oldest message first, and writes the input's text in it. The parameters name
/// it: the chat type, then the squad id, or "global" for the global chat.
/// </summary>
public class ChatPanelScript : MyPanel
{
    public GameObject ChatItem;
    public GameObject Content;
    public InputField Input;

    private ChatType ChatType;
    private string FireteamId;

    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);
        ChatType = (ChatType)parameters[0];
        FireteamId = (string)parameters[1];
        GetChat();
    }

    /// <summary>
    /// Empty text sends nothing. The input is cleared at once; the chat is read again on the
    /// reply, failed or not.
    /// </summary>
    public void SendMessageClick()
    {
        if (string.IsNullOrWhiteSpace(Input.text))
        {
            return;
        }

        Mediator.NetworkManager.SendToServer(new CreateChatMessageRequest(ChatType, FireteamId, Input.text), true, MessageSent, MessageSent);
        Input.text = "";
    }

    private void MessageSent(MsOperationResponse response)
    {
        if (!response.Success)
        {
            WarWings.Helpers.MyLogger.LogError($"CreateChatMessage error: {response.Message}");
        }

        GetChat();
    }

    private void GetChat()
    {
        // The same callback handles both success and failure.
        Mediator.NetworkManager.SendToServer(new GetChatRequest(ChatType, FireteamId), true, ChatReceived, ChatReceived);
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
            var chatItem = Instantiate(ChatItem, Content.transform);
            chatItem.GetComponent<ChatItemScript>().UpdatePanel(Mediator, message);
        }
    }
}
