/*
 * Base for end-of-match result panels. RenderStats converts the match's damage figures into whole
 * percentages of total plane and building health and writes them to the text fields. It also
 * writes accuracy and rank. The four damage texts are optional, but the accuracy and rank texts
 * are always written. PanelUpdate only renders the stats, so subclasses override it to use the
 * other arguments.
 */
using WarWings.Mediators;
using System.Collections.Generic;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public abstract class ResultsPanelBase : MonoBehaviour
{
    public Text TeamPlanesDamageText;
    public Text TeamBaseDamageText;
    public Text MyPlanesDamageText;
    public Text MyBaseDamageText;
    public Text MyAccuracyText;
    public Text RankText;
    public GameObject LineObject;
    public Text ResultText;
    public Text EndReasonText;

    protected void RenderStats(LastMatchInfo matchInfo)
    {
        // Integer math truncates: 250 damage against 1200 health gives 25000 / 1200 = 20. A zero
        // total gives 0 instead of dividing by zero.
        int teamPlanesDamagePercent = matchInfo.TotalPlanesHealth == 0 ? 0 : (100 * matchInfo.Event.TotalDamageToPlanesDone) / matchInfo.TotalPlanesHealth;
        int myPlanesDamagePercent = matchInfo.TotalPlanesHealth == 0 ? 0 : (100 * matchInfo.Event.DamageToPlanesByMe) / matchInfo.TotalPlanesHealth;
        int teamBuildingDamagePercent = matchInfo.TotalBuildingsHealth == 0 ? 0 : (100 * matchInfo.Event.TotalDamageToBuildingsDone) / matchInfo.TotalBuildingsHealth;
        int myBuildingDamagePercent = matchInfo.TotalBuildingsHealth == 0 ? 0 : (100 * matchInfo.Event.DamageTobuildingsByMe) / matchInfo.TotalBuildingsHealth;
        // Results over 100 are capped, e.g. 1500 damage against 1200 health gives 125, shown as
        // 100.
        teamPlanesDamagePercent = teamPlanesDamagePercent > 100 ? 100 : teamPlanesDamagePercent;
        myPlanesDamagePercent = myPlanesDamagePercent > 100 ? 100 : myPlanesDamagePercent;
        teamBuildingDamagePercent = teamBuildingDamagePercent > 100 ? 100 : teamBuildingDamagePercent;
        myBuildingDamagePercent = myBuildingDamagePercent > 100 ? 100 : myBuildingDamagePercent;
        if (TeamPlanesDamageText != null)
        {
            TeamPlanesDamageText.text = string.Format("{0}%", teamPlanesDamagePercent);
        }
        if (TeamBaseDamageText != null)
        {
            TeamBaseDamageText.text = string.Format("{0}%", teamBuildingDamagePercent);
        }
        if (MyPlanesDamageText != null)
        {
            MyPlanesDamageText.text = string.Format("{0}%", myPlanesDamagePercent);
        }
        if (MyBaseDamageText != null)
        {
            MyBaseDamageText.text = string.Format("{0}%", myBuildingDamagePercent);
        }

        // These two fields have no null check, so every panel must assign them.
        MyAccuracyText.text = matchInfo.Event.Accuracy + "%";
        RankText.text = matchInfo.Event.Rewards.Rank + "";
    }

    public virtual void PanelUpdate(MediatorBase mediator, LastMatchInfo matchInfo, List<GameStatistics> stats, 
        MatchEndReason endReason, Team winnerTeam)
    {
        RenderStats(matchInfo);
    }
}
