/*
 * Shows four plane stats as text and as bars. The text carries a coloured plus or minus
 * difference, and each bar is scaled against the best value among all stored planes. The
 * difference's sign decides whether the extra fill uses the green or the red bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using MS.Data.Entity;
using WarWings.Mediators;

public class SpecificationsPanelScript : MonoBehaviour
{
    public Text Health;
    public Image HealthBar;
    public Image HealthGreenBar;
    public Image HealthRedBar;


    public Text MaxSpeed;
    public Image SpeedBar;
    public Image SpeedGreenBar;
    public Image SpeedRedBar;


    public Text Accuracy;
    public Image AccuracyBar;
    public Image AccuracyGreenBar;
    public Image AccuracyRedBar;


    public Text Damage;
    public Image DamageBar;
    public Image DamageGreenBar;
    public Image DamageRedBar;

    /// <summary>
    /// For a positive add, the bar shows the current value and green reaches the new one. Otherwise
    /// red keeps the current value and the bar drops to the new one. With value 50, max 100 and add
    /// 10, the fills are bar 0.5, green 0.6, red 0. With add -10, they are red 0.5, bar 0.4, green
    /// 0. An add of 0 takes the else path, so red equals the bar.
    /// </summary>
    private void UpdateBars(Image bar, Image green, Image red, float value, float addValue, float maxValue)
    {
        if (addValue > 0)
        {
            red.fillAmount = 0;
            bar.fillAmount = value / maxValue;
            green.fillAmount = (value + addValue) / maxValue;
        }
        else
        {
            red.fillAmount = value / maxValue;
            bar.fillAmount = (value + addValue) / maxValue;
            green.fillAmount = 0;
        }
    }

    /// <summary>
    /// Zero gives an empty string. Otherwise the amount is wrapped in a rich-text colour tag built
    /// from the RGBA hex. A negative amount shows its absolute value after a minus, so -5 appears
    /// as "-5" in decColor.
    /// </summary>
    private string GetAdditionString(float add, Color incColor, Color decColor)
    {
        string res = "";

        if (add == 0)
        {
            return res;
        }

        if (add > 0)
        {
            res = String.Format("<color=#{1}>+{0}</color>", add, ColorUtility.ToHtmlStringRGBA(incColor));
        }
        else
        {
            res = string.Format("<color=#{1}>-{0}</color>", -add, ColorUtility.ToHtmlStringRGBA(decColor));
        }
        return res;
    }

    public void UpdatePanel(MainMenuMediator mediator, float health, float healthAddition, float maxSpeed, float maxSpeedAddition, float accuracy, float accuracyAddition,
        float damagePerSecond, float damagePerSecondAddition)
    {
        // The text colours come from the matching green and red bar images, so the text and bars
        // agree.
        Health.text = String.Format("{0}{1}", health, GetAdditionString(healthAddition, HealthGreenBar.color, HealthRedBar.color));
        MaxSpeed.text = String.Format("{0}{1}", maxSpeed, GetAdditionString(maxSpeedAddition, SpeedGreenBar.color, SpeedRedBar.color));
        Accuracy.text = String.Format("{0}{1}", accuracy, GetAdditionString(accuracyAddition, AccuracyGreenBar.color, AccuracyRedBar.color));
        Damage.text = String.Format("{0}{1}", damagePerSecond, GetAdditionString(damagePerSecondAddition, DamageGreenBar.color, DamageRedBar.color));


        var healthValue = mediator.NetworkManager.Storage.Planes.Max(p => p.BodyParameters.Health);
        var speedValue = mediator.NetworkManager.Storage.Planes.Max(p => p.FlightParameters.MaxSpeed);
        // Accuracy is 100 minus ProjectileCone, so a narrower cone scores higher: a cone of 20
        // gives 80.
        var accuracyValue = mediator.NetworkManager.Storage.Planes.Max(p => 100 - p.WeaponParameters.ProjectileCone);
        // The damage scale is damage times fire rate, and only machine-gun and flame planes count
        // toward its maximum.
        var damageValue = mediator.NetworkManager.Storage.Planes.Where(p => p.WeaponParameters.WeaponClass == WeaponClass.MachineGun || p.WeaponParameters.WeaponClass == WeaponClass.Flame).Max(p => p.WeaponParameters.Damage * p.WeaponParameters.FireRate);



        // Each stat's fills are its value divided by the best stored value, so the strongest plane
        // fills its bar.
        UpdateBars(HealthBar, HealthGreenBar, HealthRedBar, health, healthAddition, healthValue);
        UpdateBars(SpeedBar, SpeedGreenBar, SpeedRedBar, maxSpeed, maxSpeedAddition, speedValue);
        UpdateBars(AccuracyBar, AccuracyGreenBar, AccuracyRedBar, accuracy, accuracyAddition, accuracyValue);
        UpdateBars(DamageBar, DamageGreenBar, DamageRedBar, damagePerSecond, damagePerSecondAddition, damageValue);

    }

}
