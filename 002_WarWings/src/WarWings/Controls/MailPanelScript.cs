/*
 * Shows the player's mail. OpenPanel activates the panel and requests the messages, with
 * GetMailCallback in both callback positions. The callback logs a failure and then rebuilds one
 * MailListLine row per message. ResetPanel removes the rows without hiding the panel, while
 * HidePanel only deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using WarWings.Context;

namespace WarWings.Controls
{
    public class MailPanelScript : MyPanel
    {
        public GameObject MailListPanel;
        public GameObject MailListLine;

        void GetMailCallback(MsOperationResponse response)
        {
            GetMailResponse resp = response as GetMailResponse;
            if (!resp.Success)
                Debug.LogError($"GetMailResponse error: {resp.Message}");
            UpdatePanel(resp.Messages);
        }

        public override void OpenPanel(List<object> parameters = null)
        {
            gameObject.SetActive(true);

            Mediator.NetworkManager.SendToServer(new GetMailRequest()
            {
                PlayerId = GameContext.Instance.Player.Id
            }, true, GetMailCallback, GetMailCallback);
        }

        /// <summary>
        /// Each row's UpdatePanel throws on a message that is not a friend request. Such a message
        /// stops this loop, and later messages get no row.
        /// </summary>
        public void UpdatePanel(List<MailMessage> messageList)
        {
            foreach (Transform child in MailListPanel.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            
            foreach (var item in messageList)
            {
                var line = Instantiate(MailListLine, MailListPanel.transform);
                line.GetComponent<MailListLineScript>().UpdatePanel(item);
            }
        }

        public void ResetPanel()
        {
            foreach (Transform child in MailListPanel.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        public void HidePanel()
        {
            gameObject.SetActive(false);
        }

    }
}
