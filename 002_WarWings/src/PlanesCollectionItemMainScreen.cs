/*
 * Fills one main-screen plane card with the plane's name, class initial, images and active marker.
 * Clicking an inactive card runs the info callback. Clicking an active card looks up the player's
 * own copy of the plane by id and opens the plane panel with it.
 */
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;
using MS.Data.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using WarWings.Context;
using Plane = MS.Data.Entity.Plane;

public class PlanesCollectionItemMainScreen : MonoBehaviour
{
    public Image PlaneImage;
    public Image AbilityImage;
    public GameObject ActiveImage;
    public Text PlaneName;
    public Text PlaneClass;

    private bool _isActive;
    private MainMenuMediator _mediator;
    private Plane _plane;
    private Action _infoOnClick;

    public void UpdatePanel(MainMenuMediator mediator, Plane plane, bool isActive, Action infoOnClick)
    {
        _isActive = isActive;
        _mediator = mediator;
        _plane = plane;
        _infoOnClick = infoOnClick;

        PlaneName.text = plane.ServiceName;
        // Shows only the first character of the localized class name as a one-letter badge.
        PlaneClass.text = mediator.Localize(plane.PlaneClass.ToString().ToLower())[0].ToString();
        PlaneImage.sprite = mediator.GetPlaneImageFromResourceByPlaneId(plane.Id);
        AbilityImage.sprite = mediator.GetAbilitySprite(plane.AbilityParameters.AbilityType);
        if (_isActive)
        {
            ActiveImage.SetActive(true);
        }
        else
        {
            ActiveImage.SetActive(false);
        }
    }

    public void PlaneOnClick()
    {
        if (!_isActive)
        {
            // The callback may be null, in which case clicking an inactive card does nothing.
            _infoOnClick?.Invoke();
        }
        else
        {
            // Active cards are expected to match a plane the player owns; if no owned plane has
            // this id, an error is logged and no panel opens.
            var playerPlane = GameContext.Instance.Player.Planes.FirstOrDefault(p => p.PlaneId == _plane.Id);
            if (playerPlane == null)
            {
                WarWings.Helpers.MyLogger.LogError($"PlanesCollectionItemMainScreen.PlaneOnClick error: " +
                                          $"can not find plane {_plane.Id} " +
                                          $"in player's collection");
                return;
            }
            // The panel receives the owned plane followed by true as its arguments.
            _mediator.PanelController.OpenPanel(MyPanelType.PlanePanel, new List<object>() { playerPlane , true });
        }
    }
}
