/*
 * Builds one mail row. It finds the scene object named "Mediator" and its MainMenuMediator, and
 * throws if either is missing. It fills in the message date and handles only friend-request
 * messages; any other NotificationType throws. For a friend request, the sender's ID is parsed
 * from Parameter2, the sender's name from Parameter1 goes into the localized text, and two buttons
 * are wired to accept or reject. Both actions send a FriendRequest carrying the message Id, and
 * the reject adds Reject = true. Neither passes a callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;

namespace WarWings.Controls
{
    public class MailListLineScript : MonoBehaviour
    {
        public Text MessageText;
        public Text CreateOnText;
        public Button Button1;
        public Button Button2;
        public Text Button1Text;
        public Text Button2Text;

        MainMenuMediator Mediator;

        public void UpdatePanel(MailMessage message)
        {
            GameObject mediatorObject = GameObject.Find("Mediator");
            if (mediatorObject == null)
                throw new Exception("Mediator was not found!");
            Mediator = mediatorObject.GetComponent<MainMenuMediator>();
            if (Mediator == null)
                throw new Exception("Mediator component was not found on GO");

            // The date is written as two-digit day, two-digit month and four-digit year, separated
            // by dots.
            CreateOnText.text = message.CreatedOn.ToString("dd.MM.yyyy");
            switch (message.Type)
            {
                case NotificationType.FriendRequest:
                    MessageText.text = Mediator.Localize("friend_request");
                    int playerId;
                    // Parameter2 must hold the sender's integer ID, or the row throws before any
                    // buttons are set up.
                    if (!int.TryParse(message.Parameter2, out playerId))
                        throw new Exception("PlayerId is not included in message");
                    // This line replaces the text set above, with {0} filled from Parameter1.
                    MessageText.text = Mediator.Localize("friend_request").Replace("{0}", message.Parameter1);
                    Button1Text.text = Mediator.Localize("accept_friend_request");
                    Button2Text.text = Mediator.Localize("reject_friend_request");
                    Button1.gameObject.SetActive(true);
                    Button2.gameObject.SetActive(true);
                    // Listeners are added without clearing existing ones. Each lambda captures
                    // this message's sender ID and message Id.
                    Button1.onClick.AddListener(() => AddToFriends(playerId, message.Id));
                    Button2.onClick.AddListener(() => RejectRequest(playerId, message.Id));
                    // The reject button is tinted red through its Image component.
                    Button2.gameObject.GetComponent<Image>().color = Color.red;
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Accepts a friend request: the current player is PlayerId, the sender is FriendId, and
        /// the message Id ties the answer to the mail.
        /// </summary>
        public void AddToFriends(int playerId, int messageId)
        {
            Mediator.NetworkManager.SendToServer(new FriendRequest()
            {
                MessageId = messageId,
                PlayerId = GameContext.Instance.Player.Id,
                FriendId = playerId
            }, true);
        }

        /// <summary>
        /// Sends the same request shape as AddToFriends, with Reject set to true.
        /// </summary>
        public void RejectRequest(int playerId, int messageId)
        {
            Mediator.NetworkManager.SendToServer(new FriendRequest()
            {
                MessageId = messageId,
                Reject = true,
                PlayerId = GameContext.Instance.Player.Id,
                FriendId = playerId
            }, true);
        }
    }
}
