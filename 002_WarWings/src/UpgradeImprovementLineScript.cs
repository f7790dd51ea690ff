/*
 * UI line with text fields for an upgrade's value and name.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeImprovementLineScript : MonoBehaviour
{
    public Text ValueText;
    public Text UpgradeText;

    public void UpdatePanel(UpgradeType upgradeType, float value)
    {
    }
}
