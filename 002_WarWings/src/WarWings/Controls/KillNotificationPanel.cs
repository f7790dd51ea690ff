/*
 * Adds a line to the kill feed for a kill, a suicide or a destroyed object. AddNotification trims
 * the list to MaxMessages and instantiates a NotificationLine under NotificationList. It then
 * resolves both sides' names and enemy flags from the match context, localizes the action word
 * through the mediator, and hands everything to the line's KillNotification. The list keeps the
 * lines oldest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class KillNotificationPanel : MonoBehaviour
    {
        public int MaxMessages = 3;
        public GameObject NotificationList;
        public GameObject NotificationLine;

        public GamePlayScreenMediator Mediator;

        //messages
        private List<GameObject> notifications = new List<GameObject>();

        public void AddNotification(KillNotificationType type, byte index1, byte? index2 = null)
        {
            // The oldest line goes before a new one would pass MaxMessages, so with MaxMessages 3
            // at most 3 lines stay listed.
            if (notifications.Count >= MaxMessages)
            {
                Destroy(notifications[0]);
                notifications.RemoveAt(0);
            }

            var newNotif = Instantiate(NotificationLine);
            newNotif.transform.SetParent(NotificationList.transform, false);
            newNotif.SetActive(true);
            notifications.Add(newNotif);

            string action;
            string name2;

            var isEnemy2 = false;

            // If GetPlayer returns null for the first index the method throws, so index1 must name
            // a player in the match.
            var player1 = GameContext.Instance.MatchContext.GameParameters.GetPlayer(index1);
            if (player1 == null)
                throw new Exception($"Player {index1} was not found");
            var name1 = player1.NickName;
            var myId = GameContext.Instance.MatchContext.MyUniqueIndex;
            // A player counts as an enemy only when it is not the local player and its team is an
            // enemy team.
            var isEnemy1 = player1.PlayerUniqueIndex != myId && GameContext.Instance.MatchContext.IsEnemy(player1.Team);

            // With no second index, only ObjectDestroyed fills the second name, using the Ru text
            // of the "building" entry; Kill and Suicide leave it empty.
            if (index2 == null)
            {
                if (type == KillNotificationType.ObjectDestroyed)
                {
                    name2 = Mediator.NetworkManager.Storage.Localizations.FirstOrDefault(m => m.Key.Equals("building")).Ru;
                    // The building is treated as belonging to the side opposite the first player.
                    isEnemy2 =!isEnemy1 ;
                }
                else
                    name2 = string.Empty;
            }
            else
            {
                var player2 = GameContext.Instance.MatchContext.GameParameters.GetPlayer(index2.Value);
                if (player2 == null)
                    throw new Exception($"Player {index2} was not found");
                isEnemy2 = player2.PlayerUniqueIndex != myId && GameContext.Instance.MatchContext.IsEnemy(player2.Team);
                name2 = player2.NickName;
            }

            // Each type maps to one localization key, and an unknown type throws.
            switch (type)
            {
                case KillNotificationType.Kill:
                    action = Mediator.Localize("killed");
                    break;
                case KillNotificationType.Suicide:
                    action = Mediator.Localize("suicided");
                    break;
                case KillNotificationType.ObjectDestroyed:
                    action = Mediator.Localize("destroyed");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var notification = newNotif.GetComponent<KillNotification>();
            notification.SetParameters(name1, isEnemy1, action, name2, isEnemy2);
        }
    }
}
