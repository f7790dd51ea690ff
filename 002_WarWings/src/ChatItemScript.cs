/*
 * Fills one chat row with the sender name, the message and a localized relative-age text.
 */
using WarWings.Mediators;
using MS.Data.Entity.Chats;
using UnityEngine;
using UnityEngine.UI;

public class ChatItemScript : MonoBehaviour
{
    public Text PlayerName;
    public Text Time;
    public Text Message;

    private MediatorBase Mediator;

    public void UpdatePanel(MediatorBase mediator, ChatMessage message)
    {
        Mediator = mediator;

        PlayerName.text = message.PlayerName;
        Time.text = GetTimeText(message.SecondsFromCreate);
        Message.text = message.Message;
    }

    /// <summary>
    /// Buckets: up to 10 s is "just now" and 11–59 s is under a minute. 60–3599 s gives whole
    /// minutes, e.g. 150 gives 2. 3600–35999 s gives whole hours, e.g. 7200 gives 2. 36000 s (ten
    /// hours) and above is "long ago". Negative input falls into the first bucket.
    /// </summary>
    private string GetTimeText(int secs)
    {
        if (secs <= 10)
        {
            return Mediator.Localize("just_now");
        }

        if (secs > 10 && secs < 60)
        {
            return Mediator.Localize("less_minute");
        }

        if (secs < 3600 && secs >= 60)
        {
            var minutes = secs / 60;
            return Mediator.Localize("n_minutes").Replace("{0}",minutes.ToString());
        }

        if (secs >= 3600 && secs < 36000)
        {
            var hours = secs / 3600;
            return Mediator.Localize("n_hours").Replace("{0}", hours.ToString());
        }

        return Mediator.Localize("long_ago");
    }
}
