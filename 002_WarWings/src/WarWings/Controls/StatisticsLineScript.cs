/*
 * Fills one in-match statistics row with the nickname, kills, buildings destroyed and a strip of
 * plane icons under PlanesObject that shows the lives left. The row's team decides whether the
 * friendly or the enemy sprite pair is used.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;

namespace WarWings.Controls
{
    public class StatisticsLineScript : MonoBehaviour
    {
        public GameObject PlanesObject;
        public Text NickNameText;
        public Text Kills;
        public Text Buildings;

        public Sprite MyTeamActivePlane;
        public Sprite EnemyTeamActivePlane;
        public Sprite MyTeamInactivePlane;
        public Sprite EnemyTeamInactivePlane;

        Team Team;
        private Sprite ActivePlaneSPriteToUse;
        private Sprite InactivePlaneSPriteToUse;

        private void Awake()
        {
        }

        public void PanelUpdate(string playerName, GameStatistics statLine)
        {
            // Lives per player assumed by the icon strip.
            var planesCount = 3;

            if (!GameContext.Instance.MatchContext.IsEnemy(statLine.Team))
            {
                ActivePlaneSPriteToUse = MyTeamActivePlane;
                InactivePlaneSPriteToUse = MyTeamInactivePlane;
            }
            else
            {
                ActivePlaneSPriteToUse = EnemyTeamActivePlane;
                InactivePlaneSPriteToUse = EnemyTeamInactivePlane;
            }

            // All icons are reset to active first, so a reused row does not keep icons from an
            // earlier update.
            for (int i = 0; i < PlanesObject.transform.childCount; i++)
            {         
                    PlanesObject.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = ActivePlaneSPriteToUse;
            }

            // Icons from index 3 - Deaths onward turn inactive. With three icons and one death
            // only the last icon changes; with no deaths the loop starts at 3 and changes none.
            for (int i = planesCount - statLine.Deaths; i < PlanesObject.transform.childCount; i++)
            {
                PlanesObject.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = InactivePlaneSPriteToUse;
            }

            NickNameText.text = playerName;
            Kills.text = statLine.Kills.ToString();
            Buildings.text = statLine.BuildingsDestroyed.ToString();

        }

        void Update()
        {

        }

    }
}
