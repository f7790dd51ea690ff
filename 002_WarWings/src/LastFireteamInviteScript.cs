/*
 * Shows an invitation to join a fireteam. Accepting sends a join request with the stored fireteam
 * id and the player's short info, hides the panel and sends an analytics event; rejecting only
 * hides the panel.
 */
using WarWings.Context;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using System;
using Button = UnityEngine.UI.Button;

public class LastFireteamInviteScript : MonoBehaviour
{
    public Text PlayerNickname;
    private Guid fireteamId;
    private MediatorBase mediator;

    /// <summary>
    /// Stores the data AcceptClick needs, then makes the panel visible.
    /// </summary>
    public void UpdatePanel(MediatorBase mediator, string nickname, Guid fireteamId)
    {
        this.mediator = mediator;
        PlayerNickname.text = nickname;
        this.fireteamId = fireteamId;

        gameObject.SetActive(true);
    }

    public void AcceptClick()
    {
        mediator.NetworkManager.SendToServer(new FireteamJoinRequest
        {
            FireteamId = fireteamId,
            PlayerInfo = GameContext.Instance.Player.GetShortPlayerInfo()
        }, true);
        
        gameObject.SetActive(false);
        
        GameContext.Instance.SendAnalyticsEvent(Stat.GetSocialFireteamAcceptedEvent(GameContext.Instance.Player));
    }

    public void RejectClick()
    {
        gameObject.SetActive(false);
    }
}
