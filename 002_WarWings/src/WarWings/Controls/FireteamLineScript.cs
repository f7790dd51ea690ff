/*
 * Fills one fireteam roster line with a member's nickname, level and ready text. It marks the
 * leader with a " (L)" suffix and colors the whole line yellow when the member's Photon user id
 * matches the local one.
 */
using MS.Data.Entity;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class FireteamLineScript: MonoBehaviour
    {
        public Text NicknameText;
        public Text LevelText;
        public Text ReadyText;

        public void UpdatePanel(FireteamMember player, MediatorBase Mediator)
        {
            NicknameText.text = player.NickName;
            LevelText.text = player.Level.ToString();

            if (player.IsLeader)
            {
                NicknameText.text += " (L)";
            }
            if (player.IsReady)
            {
                ReadyText.text = "Ready";
            }
            else
            {
                ReadyText.text = "Not ready";
            }

            // The colors are set only on a match, and no branch restores them, so a reused line
            // keeps any yellow it was given.
            if (player.CurrentPhotonUserId == Mediator.NetworkManager.PhotonUserId)
            {
                NicknameText.color = Color.yellow;
                LevelText.color = Color.yellow;
                ReadyText.color = Color.yellow;
            }
        }
    }
}
