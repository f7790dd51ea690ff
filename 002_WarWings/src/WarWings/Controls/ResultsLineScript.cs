/*
 * Fills one results row with nickname, level, kills, deaths and, when the row has a Buildings
 * field, buildings destroyed. The local player's nickname is drawn in HighlightMeColor.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;

namespace WarWings.Controls
{
    public class ResultsLineScript : MonoBehaviour
    {
        public GameObject PlanesObject;
        public Text NickNameText;
        public Text Kills;
        public Text Deaths;
        public Text Buildings;
        public Text Level;
        public Color HighlightMeColor;

        public void PanelUpdate(string playerName, byte level, GameStatistics statLine)
        {
            // The color is set only for the local player, so other rows keep the prefab's nickname
            // color.
            if (GameContext.Instance.MatchContext.MyUniqueIndex == statLine.PlayerUniqueIndex)
            {
                NickNameText.color = HighlightMeColor;
            }

            NickNameText.text = playerName;
            Level.text = level.ToString();
            Kills.text = statLine.Kills.ToString();
            Deaths.text = statLine.Deaths.ToString();
            // Buildings may be left unassigned on row prefabs that have no buildings column.
            if (Buildings != null)
            {
                Buildings.text = statLine.BuildingsDestroyed.ToString();
            }
        }
    }
}
