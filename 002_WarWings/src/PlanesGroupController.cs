/*
 * Builds one titled group of plane cards. UpdatePanel stores the group's rarity, info key and
 * callback, localizes the header, clears old children and creates one item per plane, handing each
 * item InfoOnClick. InfoOnClick picks which info buttons to offer from the stored rarity. It
 * passes that choice, with the info key, to the callback when one was given.
 */
using System;
using System.Collections.Generic;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

public class PlanesGroupController : MonoBehaviour
{
    public Text PlanesGroupName;
    public string PlanesGroupLocKey;
    public Transform PlanesGroupContent;
    public GameObject PlaneCollectionItemPrefab;
    public GameObject InfoButton;
    
    private List<Plane> _planes;
    private MainMenuMediator _mediator;
    /// <summary>
    /// Receives the info key, then the show-upgrade, show-specification and show-full-info flags,
    /// in that order.
    /// </summary>
    private Action<string, bool, bool,bool> _infoClickCallback;
    private string _infoLockKey;
    private Rarity _rarity;

    public void UpdatePanel(MainMenuMediator mediator, Rarity rarity, List<Plane> planes, bool isMyPlanes, string groupLocKey,  string infoLocKey = null, Action<string, bool, bool, bool> clickCallback = null)
    {
        _mediator = mediator;
        _planes = planes;
        _infoClickCallback = clickCallback;
        _infoLockKey = infoLocKey;
        _rarity = rarity;
        PlanesGroupLocKey = groupLocKey;
        PlanesGroupName.text = mediator.Localize(PlanesGroupLocKey);
        // Unity defers Destroy to the end of the frame, so removing children while iterating the
        // transform does not disturb the loop.
        foreach (var c in PlanesGroupContent)
        {
            Destroy(((Transform)c).gameObject); //dieeeee
        }
        foreach (var p in _planes)
        {
            var container = Instantiate(PlaneCollectionItemPrefab);
            container.transform.SetParent(PlanesGroupContent, false);
            container.GetComponent<PlanesCollectionItemMainScreen>().UpdatePanel(mediator, p, isMyPlanes, InfoOnClick);
        }
        InfoButton.SetActive(false);
    }

    public void InfoOnClick()
    {
        bool showUpgradeBtn = true;
        bool showSpecifactionBtn = true;
        bool showFullInfoBtn = true;
        // Rarity.Звезда hides all three buttons and Rarity.Пилот_Рая hides only upgrade. Ветеран
        // and Асс keep all three. Any other value throws before the callback runs.
        switch (_rarity)
        {
            case Rarity.Звезда:
                showUpgradeBtn = false;
                showSpecifactionBtn = false;
                showFullInfoBtn = false;
                break;
            case Rarity.Пилот_Рая:
                showUpgradeBtn = false;
                break;
            case Rarity.Ветеран:
            case Rarity.Асс:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        _infoClickCallback?.Invoke(_infoLockKey, showUpgradeBtn, showSpecifactionBtn, showFullInfoBtn);
    }
}
