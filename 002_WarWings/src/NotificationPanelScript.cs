using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

/// <summary>
/// Lists the notifications the server pushes in the main menu, newest last, and drops the oldest
/// beyond MaxMessages.
/// </summary>
public class NotificationPanelScript : MonoBehaviour
{
    public int MaxMessages = 3;
    public GameObject NotificationList;
    public GameObject NotificationLine;

    public MainMenuMediator Mediator;

    private List<GameObject> notifications = new List<GameObject>();

    /// <summary>
    /// The text is localized by the type in snake case (FriendRequest gives "friend_request"), and
    /// parameter i replaces "{i}" in it. A squad invite also fills the prompt that accepts it: its
    /// parameters are the inviter's name and the squad id.
    /// </summary>
    public void AddNotification(Notification notification)
    {
        // Shown first: the new line's Text is looked up among active objects only.
        gameObject.SetActive(true);
        if (notifications.Count >= MaxMessages)
        {
            Destroy(notifications[0]);
            notifications.RemoveAt(0);
        }

        var text = Mediator.Localize(Regex.Replace(notification.Type.ToString(), "(?<!^)([A-Z])", "_$1").ToLower());
        for (int i = 0; i < notification.Parameters.Count; i++)
        {
            text = text.Replace("{" + i + "}", notification.Parameters[i]);
        }

        var line = Instantiate(NotificationLine);
        line.transform.SetParent(NotificationList.transform, false);
        line.SetActive(true);
        line.GetComponentInChildren<Text>().text = text;
        notifications.Add(line);

        if (notification.Type == NotificationType.FireteamInvite)
        {
            Mediator.LastFireteamInvite.UpdatePanel(Mediator, notification.Parameters[0], new Guid(notification.Parameters[1]));
        }
    }
}
