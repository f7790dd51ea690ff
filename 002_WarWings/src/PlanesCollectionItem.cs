/*
 * Drives one plane tile in a collection list. SetPlane fills in the name, the class initial and
 * the stars, then starts a coroutine that checks the repair state once a second. Remaining time is
 * the plane's stored repair seconds minus the time since the last player update, and the tile
 * stays greyed with a countdown until that reaches zero. Disable and Enable mark the tile as
 * checked or not, and clicks go to the callback given to SetMethodToInvokeOnClick.
 */
using WarWings.Controls;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;
using MS.Data.Entity;
using System;
using System.Collections;
using WarWings.Context;

public class PlanesCollectionItem : MonoBehaviour
{
    public Image PlaneImage;
    public Text PlaneName;
    public Text ClassName;
    public StarsPanelScript StarsPanel;
    public GameObject DisabledBackground;
    public GameObject RepairingPanel;
    public Text TimerText;
    public Image AbilityImage;
    public bool IsChecked;
    public bool IsRepairing;

    private PlayerPlane SelectedPlane;
    private Action<PlayerPlane> Method;
    public Animator PulseAnimator;

    void CheckRepair()
    {
        // Seconds since the player data was last refreshed: 600 stored repair seconds with 120
        // elapsed leaves 480, shown as 00:08:00.
        int offset = (int)(DateTime.Now - GameContext.Instance.LastPlayerUpdateTime).TotalSeconds;
        if (SelectedPlane.RepairSecondsRemaining - offset > 0)
        {
            IsRepairing = true;
            DisabledBackground.SetActive(true);
            RepairingPanel.SetActive(true);
            TimeSpan time = TimeSpan.FromSeconds(SelectedPlane.RepairSecondsRemaining - offset);
            TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        }
        else
        {
            StopCoroutine("RepairPanelTimer");
            IsRepairing = false;
            // A checked tile keeps its grey background after repair ends, because Disable set it
            // and only Enable clears it.
            if (!IsChecked)
                DisabledBackground.SetActive(false);
            RepairingPanel.SetActive(false);
        }
    }

    IEnumerator RepairPanelTimer()
    {
        while (true)
        {
            CheckRepair();
            yield return new WaitForSeconds(1);
        }
    }

    public void SetPlane(MainMenuMediator mediator, PlayerPlane selectedPlane)
    {
        SelectedPlane = selectedPlane;
        PlaneName.text = selectedPlane.Plane.ServiceName;
        // Only the first character of the localized class name is shown; with a null mediator the
        // whole chain yields null and the text is cleared.
        ClassName.text = mediator?.Localize(selectedPlane.Plane.PlaneClass.ToString().ToLower())[0].ToString();
        StarsPanel.UpdatePanel(selectedPlane.PlaneLevel);
        StartCoroutine("RepairPanelTimer");
    }

    public PlayerPlane GetSelectedPlane()
    {
        return SelectedPlane;
    }

    public void SetMethodToInvokeOnClick(Action<PlayerPlane> method)
    {
        Method = method;
    }

    public void OnClick()
    {
        SetPulsingOff();
        // Method must be set through SetMethodToInvokeOnClick before any click.
        Method.Invoke(SelectedPlane);
    }

    public void Disable()
    {
        IsChecked = true;
        DisabledBackground.SetActive(true);
    }

    public void Enable()
    {
        IsChecked = false;
        DisabledBackground.SetActive(false);
    }

    public void SetPulsingOn()
    {
        PulseAnimator.SetBool("IsPulse", true);
    }

    public void SetPulsingOff()
    {
        PulseAnimator.SetBool("IsPulse", false);
    }
}
