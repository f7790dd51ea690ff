/*
 * Shows the fireteam panel when the fireteam has more than one member and fills two slots with the
 * members other than the local player. UpdatePanel stores the mediator and fireteam id that the
 * chat coroutine and chat button use later, so it must run before either. The GetChat coroutine
 * requests fireteam chat every ten seconds. GetChatCallback lights the new-messages marker when
 * the id of the last message changes. Leaving resets the game context.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Response.BackEnd;
using MS.Data.Entity;
using MS.Data.Entity.Chats;
using WarWings.Context;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class FireteamPanelScript: MonoBehaviour
    {
        private MainMenuMediator Mediator;
        public Button LeaveFireteamButton;
        public FireteamSlotScript Slot1;
        public FireteamSlotScript Slot2;

        public Image NewMessagesImage;
        private string FireteamId;
        private System.Guid LastMessageId;
        /// <summary>
        /// Set while chat polling is running, so repeated UpdatePanel calls start only one
        /// coroutine.
        /// </summary>
        private bool IsChatUpdating;

        public void UpdatePanel(MainMenuMediator mediator, List<FireteamMember> players, string fireteamId)
        {
            Mediator = mediator;
            FireteamId = fireteamId;

            // With one member or fewer the panel hides. Deactivating the object stops its
            // coroutines, so the flag is cleared to let a later call restart polling.
            if (players.Count() <= 1)
            {
                IsChatUpdating = false;
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            if (!IsChatUpdating)
            {
                StartCoroutine(GetChat());
            }

            if (GameContext.Instance.IsFireteamPlay())
            {
                LeaveFireteamButton.interactable = true;
            }
            else
            {
                LeaveFireteamButton.interactable = false;
            }
            
            Slot1.Clear();
            Slot2.Clear();
            
            // The local player is dropped from the list. For example, three members leave two
            // entries, which fill Slot1 and Slot2. Any entries after the second are not shown.
            var filtered = players.Where(p => p.CurrentPhotonUserId != mediator.NetworkManager.PhotonUserId).ToList();

            if (filtered.Count() > 0 && filtered[0] != null)
            {
                Slot1.SetMember(filtered[0]);
            }
            if (filtered.Count() > 1 && filtered[1] != null)
            {
                Slot2.SetMember(filtered[1]);
            }
        }
        
        public void LeaveFireteamClick()
        {
            IsChatUpdating = false;
            GameContext.ResetGame();
        }

        public void ChatButtonClick()
        {
            Mediator.PanelController.OpenPanel(MyPanelType.Chat, new List<object>{ChatType.FireteamChat, FireteamId});
            NewMessagesImage.enabled = false;;
        }

        private void GetChatCallback(MS.Data.DTO.Response.MsOperationResponse response)
        {
            var typedResponse = response as GetChatResponse;
            // A failed response is logged and carries no chat to read.
            if (!typedResponse.Success)
            {
                Debug.LogError($"GetChatResponse error: {typedResponse.Message}");
                return;
            }

            // The marker lights only when the last message id differs from the stored one, and the
            // stored id is then updated. As a result, the next poll with no new message turns the
            // marker off again, about ten seconds later.
            var lastMessage = typedResponse.Chat.Messages.LastOrDefault();
            if (lastMessage != null)
            {
                if (lastMessage.Id != LastMessageId)
                {
                    NewMessagesImage.enabled = true;
                    LastMessageId = lastMessage.Id;
                }
                else
                {
                    NewMessagesImage.enabled = false;
                }
            }
            else
            {
                NewMessagesImage.enabled = false;
            }
        }

        private IEnumerator GetChat()
        {
            IsChatUpdating = true;
            while (true)
            {
                // The wait comes first, so the first request goes out ten seconds after polling
                // starts.
                yield return new WaitForSeconds(10);
                Mediator.NetworkManager.SendToServer(new GetChatRequest(ChatType.FireteamChat, FireteamId), true, GetChatCallback);
            }
        }
    }
}
