using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Controls;
using WarWings.Helpers;

/// <summary>
/// Shows the plane that has just evolved: its name, new level and stars and its base stats. The
/// first parameter is the player's plane id.
/// </summary>
public class EvolvePlanePanelScript : MyPanel
{
    public Text PlaneName;
    public Text PlaneLevel;
    public StarsPanelScript StarsPanel;
    public SpecificationsPanelScript SpecificationPanel;

    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);
        PlayerPlane playerPlane = GameContext.Instance.Player.Planes.FirstOrDefault(p => p.Id == (int)parameters[0]);
        if (playerPlane == null)
        {
            MyLogger.LogError($"EvolvePlanePanelScript: Plane {parameters[0]} was not found in player collection");
            return;
        }

        PlaneName.text = playerPlane.Plane.UiName;
        PlaneLevel.text = $"{Mediator.Localize("plane_level")} {playerPlane.PlaneLevel}";
        StarsPanel.UpdatePanel(playerPlane.PlaneLevel);
        SpecificationPanel.UpdatePanel(Mediator,
            playerPlane.HealthPure, 0,
            (float) Math.Round(playerPlane.MaxSpeedPure, 1, MidpointRounding.AwayFromZero), 0,
            playerPlane.AccuracyPure, 0,
            (float) Math.Round(playerPlane.DpsPure, 1, MidpointRounding.AwayFromZero), 0);
    }
}
