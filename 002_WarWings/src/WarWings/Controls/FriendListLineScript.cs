/*
 * Fills one friend-list line with a player's nickname, rating, level and localized status, and
 * arms an invite-to-fireteam button only for eligible friends. UpdatePanel finds the main menu
 * mediator through the scene object named "Mediator" and throws when that object or its component
 * is missing. The button calls AddToFireteam, which sends the invite request, marks the line as
 * invited and reports an analytics event.
 */
using System;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using WarWings.Context;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class FriendListLineScript: MonoBehaviour
    {
        public Text NickName;
        public Text Rating;
        public Text Level;
        public Image StatusField;
        public Text Status;
        public Button ToFTButton;

        private MainMenuMediator Mediator;

        public void UpdatePanel(ShortPlayerInfo player)
        {
            var mediatorObject = GameObject.Find("Mediator");
            if (mediatorObject == null)
            {
                throw new Exception("Mediator was not found!");
            }
            Mediator = mediatorObject.GetComponent<MainMenuMediator>();
            if (Mediator == null)
            {
                throw new Exception("Mediator component was not found on GO");
            }
            NickName.text = player.NickName;
            Rating.text = player.Rating.ToString();
            Level.text = player.Level.ToString();

            // Any status other than these three throws, so a new status value needs a case here
            // and in the switch below.
            switch (player.Status)
            {
                case PlayerStatus.InHangar:
                    Status.text = Mediator.Localize("status_invite_to_ft");
                    break;
                case PlayerStatus.InFight:
                    Status.text = Mediator.Localize("status_fighting");
                    break;
                case PlayerStatus.Offline:
                    Status.text = Mediator.Localize("status_offline");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Only an in-hangar friend who is not the local player, is not already in the fireteam
            // and would join a fireteam of fewer than three gets a click listener. With a fireteam
            // of three members, for example, the button is disabled.
            switch (player.Status)
            {
                case PlayerStatus.Offline:
                    ToFTButton.interactable = false;
                    break;

                case PlayerStatus.InHangar:
                    if (player.CurrentPhotonUserId != Mediator.NetworkManager.PhotonUserId
                        && !GameContext.Instance.Fireteam.Exists(p => p.CurrentPhotonUserId == player.CurrentPhotonUserId) 
                        && GameContext.Instance.Fireteam.Count < 3)
                    {
                        // The listener captures this friend's user id. Existing listeners are not
                        // removed here.
                        ToFTButton.onClick.AddListener(() => AddToFireteam(player.CurrentPhotonUserId));
                    }
                    else
                    {
                        ToFTButton.interactable = false;
                    }
                    break;

                case PlayerStatus.InFight:
                    ToFTButton.interactable = false;
                    break;
            }
        }

        /// <summary>
        /// Sends the invite without a callback. The status text changes at once rather than on a
        /// server reply, and the button is disabled so this line cannot invite again.
        /// </summary>
        public void AddToFireteam(string playerUserId)
        {
            Mediator.NetworkManager.SendToServer(new FireteamInviteRequest
            {
                UserId = Mediator.NetworkManager.PhotonUserId,
                TargetUserId = playerUserId
            }, true);
            Status.text = Mediator.Localize("status_invited");
            ToFTButton.interactable = false;
            GameContext.Instance.SendAnalyticsEvent(Stat.GetSocialFireteamInvitedEvent(GameContext.Instance.Player));
        }
    }
}
