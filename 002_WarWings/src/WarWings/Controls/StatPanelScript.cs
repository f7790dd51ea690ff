/*
 * Shows four damage figures as "damage/health (percent%)": team totals and "my" figures, each
 * against total plane or building health. It also shows accuracy as a percent and the rank.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class StatPanelScript: MonoBehaviour
    {
        public Text TotalPlanesText;
        public Text TotalBuildingsText;
        public Text MyPlanesText;
        public Text MyBuildingsText;
        public Text AccuracyText;
        public Text RankText;

        public void UpdatePanel(ushort totalPlanesHealth, ushort totalBuildingsHealth, ushort totalPlanesDamage, ushort totalBuildingsDamage, ushort myPlanesDamage, ushort myBuildingsDamage,
            byte accuracy, Rank rank)
        {
            // The ushort operands are promoted to int, so multiplying by 100 cannot overflow, and
            // the percent rounds down. For example, 1234 damage of 5000 health gives 123400 / 5000
            // = 24%. A health of zero throws DivideByZeroException.
            var totalPlanesPercentDamage = totalPlanesDamage * 100 / totalPlanesHealth;
            var myPlanesPercentDamage = myPlanesDamage * 100 / totalPlanesHealth;
            var totalBuildingsPercentDamage = totalBuildingsDamage * 100 / totalBuildingsHealth;
            var myBuildingsPercentDamage = myBuildingsDamage * 100 / totalBuildingsHealth;

            TotalPlanesText.text = $"{totalPlanesDamage}/{totalPlanesHealth} ({totalPlanesPercentDamage}%)";
            TotalBuildingsText.text = $"{totalBuildingsDamage}/{totalBuildingsHealth} ({totalBuildingsPercentDamage}%)";
            MyPlanesText.text = $"{myPlanesDamage}/{totalPlanesHealth} ({myPlanesPercentDamage}%)";
            MyBuildingsText.text = $"{myBuildingsDamage}/{totalBuildingsHealth} ({myBuildingsPercentDamage}%)";
            AccuracyText.text = $"{accuracy}%";
            // The rank is printed by its enum member name.
            RankText.text = $"{rank}";
        }
    }
}
