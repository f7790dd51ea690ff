/*
 * Sets the loading screen's mode caption from GameContext's current game mode. The three team
 * modes share the team deathmatch label and the three deathmatch modes share the deathmatch label.
 */
using WarWings.Mediators;
using WarWings.Context;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanelScript : MonoBehaviour
{
    public Text GameModeText;

    public void UpdatePanel(LobbyScreenMediator mediator)
    {
        switch (GameContext.Instance.GameMode)
        {
            case MS.Data.Entity.GameMode.TeamPlay:
            case MS.Data.Entity.GameMode.TwoTeamsProBattle:
            case MS.Data.Entity.GameMode.TwoTeamsPrivate:
                GameModeText.text = mediator.Localize("team_deathmatch");
                GameModeText.enabled = true;
                break;

            case MS.Data.Entity.GameMode.DeathMatch:
            case MS.Data.Entity.GameMode.DmProBattle:
            case MS.Data.Entity.GameMode.DmPrivate:
                GameModeText.text = mediator.Localize("deathmatch");
                GameModeText.enabled = true;
                break;

            // Any other mode only disables the text, leaving its previous contents in place.
            default:
                GameModeText.enabled = false;
                break;
        }
    }
}
