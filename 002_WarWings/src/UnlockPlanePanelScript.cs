/*
 * Popup for newly unlocked planes. It takes a list of player plane ids and shows the first plane's
 * name, image, stats and ability. Each claim drops the shown id and opens the next one. After the
 * last id it rebuilds the player's plane collection, moves to that plane and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Helpers;

public class UnlockPlanePanelScript : MyPanel
{
    public Text PlaneName;
    public Image PlaneImage;
    public SpecificationsPanelScript SpecificationPanel;
    public Image AbilityImage;
    public Text AbilityDescription;
    public Text AbilityName;
    List<object> inputParameters = new List<object>();
    private int playerPlaneId;


    public void OnClaimClick()
    {
        // The list works as a queue: with [5, 8] plane 5 shows, a claim leaves [8] and shows plane
        // 8, and the next claim moves to plane 8 and closes.
        if (inputParameters.Count > 1)
        {
            inputParameters.RemoveAt(0);
            OpenPanel(inputParameters);
            return;
        }

        Mediator.Controller.InitPlayerPlaneCollection();
        Mediator.Controller.MoveTo(playerPlaneId);
        ClosePanel();
    }

    public override void OpenPanel(List<object> parameters = null)
    {
        
        playerPlaneId = 0;
        gameObject.SetActive(true);
        // The first parameter is read through ToString and int.TryParse, so a boxed int and a
        // numeric string both work; otherwise the panel stays shown but is not filled.
        if (parameters == null || parameters.Count == 0 ||
            !int.TryParse(parameters[0].ToString(),
                out playerPlaneId)
           )
        {
            MyLogger.LogError("NewPlaneUnlockedPanel: Plane Parameter is missing");
            return;
        }
        
        // The caller's list itself is kept, so the removals in OnClaimClick act on that same list.
        inputParameters = parameters;
        UpdatePanel(playerPlaneId);
    }

    private void UpdatePanel(int playerPlaneId)
    {
        PlayerPlane playerPlane =
            GameContext.Instance.Player.Planes.FirstOrDefault(
                p => p.Id == playerPlaneId);

        if (playerPlane == null)
        {
            MyLogger.LogError(
                $"NewPlaneUnlockedPanel: Plane {playerPlaneId} was not found in player collection");
            return;
        }
       
        PlaneName.text = playerPlane.Plane.UiName;
        // Speed and DPS are rounded to one decimal with midpoints away from zero, so 12.25 becomes
        // 12.3; health and accuracy are passed unrounded.
        SpecificationPanel.UpdatePanel(Mediator,
            playerPlane.HealthPure,
            0, (float) Math.Round(playerPlane.MaxSpeedPure, 1, MidpointRounding.AwayFromZero),
            0,
            playerPlane.AccuracyPure, 0,
            (float) Math.Round(playerPlane.DpsPure, 1, MidpointRounding.AwayFromZero), 0);
        PlaneImage.sprite = Mediator.GetPlaneImageFromResourceByModelId(playerPlane.ModelId);

        switch (playerPlane.AbilityParameters.AbilityType)
        {
        case AbilityType.AirStrike:
            AbilityImage.sprite = Mediator.ResourceController.BombSprite;
            break;
        case AbilityType.GroundStrike:
            AbilityImage.sprite = Mediator.ResourceController.BombSprite;
            break;
        case AbilityType.FireRocket:
            AbilityImage.sprite = Mediator.ResourceController.RocketSprite;
            break;
        case AbilityType.BigBoost:
        case AbilityType.TornadoBoost:
        case AbilityType.WindMillBoost:
            AbilityImage.sprite = Mediator.ResourceController.BoostSprite;
            break;
        case AbilityType.Cover:
            AbilityImage.sprite = Mediator.ResourceController.CloudSprite;
            break;
        // StopBoost and SpeedBoost keep whatever sprite the image already had, while unlisted
        // types fall back to the boost sprite.
        case AbilityType.StopBoost:
            break;
        case AbilityType.SpeedBoost:
            break;
        default:
            AbilityImage.sprite = Mediator.ResourceController.BoostSprite;
            break;
        }
        // Localization keys are built from the ability type name; FireRocket gives
        // FireRocket_ability and FireRocket_ability_name.
        AbilityDescription.text = Mediator.Localize($"{playerPlane.AbilityParameters.AbilityType}_ability");
        AbilityName.text = Mediator.Localize($"{playerPlane.AbilityParameters.AbilityType}_ability_name");
    }
}
