/*
 * Lets the player install and remove upgrade cards on one plane. OpenPanel takes the plane and an
 * optional return-to-list flag, then starts the UpdatePanel coroutine. That coroutine redraws the
 * plane info, the uninstalled cards, one slot per upgrade slot of the model's highest level, the
 * stats and the buttons. Slot and card clicks set _selectedSlot and _selectedCardId and rerun
 * UpdatePanel. UpdateButtons caches the price that the install and remove handlers check before
 * sending a request, and each successful reply clears the slot, lowers the drawer and redraws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MS.Data.DTO.Request.Upgrades;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Controls;
using WarWings.Helpers;

public class UpgradeCardsPanelScript : MyPanel
{
    public Text UpgradeDisclaimer;
    public Image PlaneImage;
    public CurrencyButton InstallButton;
    public CurrencyButton RemoveButton;
    public CurrencyButton EvolveButton;
    public GameObject CancelButton;
    public float CardScale;
    public float CardsScale = 0.5f;
    public GameObject AvailableSlot;
    public GameObject UnavailableSlot;
    public Animator CardsPanelAnimator;
    public GameObject SlotsContent;
    public GameObject CardsContent;
    public SpecificationsPanelScript Specifications;
    public Text PlaneName;
    public GameObject NoCardsText;
    public Text PlaneClass;
    public Text AbilityName;
    public Text AbilityDescription;
    public Image AbilityIcon;
    public CardsPanelWithEvolveScript CardsPanel;
    public WarWings.Controls.StarsPanelScript StarsPanel;
    public Text PlaneLevel;
    public InfoPanel PlaneDescription;

    /// <summary>
    /// Selected slot number. Slots are numbered from 1, so 0 means none is selected.
    /// </summary>
    private int _selectedSlot;
    private List<PlayerUpgradeCard> _cards;
    /// <summary>
    /// Whether the cards drawer is in. RemoveCardsPanel plays the out animation only while this is
    /// true.
    /// </summary>
    private bool _panelIsUp;
    /// <summary>
    /// Price and currency cached by UpdateButtons for the button now shown. Null makes both the
    /// install and remove handlers return early.
    /// </summary>
    private float? _currentPrice;
    private Currency? _currentCurrency;
    /// <summary>
    /// Id of the chosen collection card. 0 means none, and GetSelectedCard then returns null.
    /// </summary>
    private int _selectedCardId;
    private PlayerPlane _plane;
    /// <summary>
    /// Slot cards built hidden in UpdatePanel, which are scaled to their containers after the
    /// frame's layout.
    /// </summary>
    private List<GameObject> _currentSlotCards = new List<GameObject>();
    private bool _isReturnToPlanesList;

    /// <summary>
    /// parameters[0] must be a PlayerPlane, and an optional bool in parameters[1] makes ClosePanel
    /// go back to the planes collection. _panelIsUp is set first so that RemoveCardsPanel plays the
    /// out animation on open.
    /// </summary>
    public override void OpenPanel(List<object> parameters = null)
    {
        this.gameObject.SetActive(true);
        
        _panelIsUp = true;
        
        // Without parameters the panel is shown, but nothing is reset or redrawn.
        if (parameters == null || !parameters.Any())
        {
            MyLogger.LogError("Upgrade panel was opened without parameters");
            return;
        }
        _plane = (PlayerPlane)parameters[0];
        if (parameters.Count() > 1)
        {
            _isReturnToPlanesList = (bool) parameters[1];
        }
        _selectedSlot = 0;
        _selectedCardId = 0;
        RemoveCardsPanel();
        StartCoroutine(UpdatePanel());
    }

    public override void ClosePanel()
    {
        RemoveCardsPanel();
        // The flag is cleared so that a later open without the second parameter closes normally.
        if (_isReturnToPlanesList)
        {
            _isReturnToPlanesList = false;
            Mediator.PanelController.OpenPanel(MyPanelType.PlanesCollection);
        }
        else
        {
            base.ClosePanel();
        }
    }

    private void RedrawCardsCollection()
    {
        // Cards with PlayerPlaneId 0 are not installed on any plane, so only those are offered.
        _cards = GameContext.Instance.Player.UpgradeCards.Where(c => c.PlayerPlaneId == 0).ToList();
        NoCardsText.SetActive(!_cards.Any());
        foreach (var c in CardsContent.transform)
        {
            Destroy(((Transform)c).gameObject); //dieeeee
        }

        foreach (var c in _cards)
        {
            // Each card sits in an empty RectTransform wrapper that the grid sizes. The card is
            // offset half a cell right and down from the wrapper's anchor, so a 120x160 cell gives
            // (60, -80).
            var container = new GameObject();
            container.AddComponent<RectTransform>();
            container.transform.SetParent(CardsContent.transform, false);
        
            var card = Instantiate(Mediator.GetCard(ShopItemType.UpgradeCard, 1, c.UpgradeCardId, CardsScale));
            card.transform.SetParent(container.transform, false);
            
            var cellSize = CardsContent.GetComponent<GridLayoutGroup>().cellSize;
            card.GetComponent<RectTransform>().anchoredPosition = new Vector3(cellSize.x / 2, -cellSize.y / 2, 0);
            // The card reports clicks to CardClick with its player-card id. It draws as selected
            // when that id matches _selectedCardId.
            card.GetComponent<PlaneUpgradeCard>().UpdateCard(c.Id, CardClick, _selectedCardId == c.Id);
        }
    }

    public void SlotClick(int slotId)
    {
        _selectedSlot = slotId;
        // Whether the slot is empty is read before UpdatePanel runs, from the player's cards on
        // this plane.
        var freeSlot = GameContext.Instance.Player.UpgradeCards.FirstOrDefault(c => c.PlayerPlaneId == _plane.Id && c.Slot == GetSelectedSlot()) == null;
        // StartCoroutine runs UpdatePanel up to its first yield at once. So UpdateButtons has
        // already run when the branches below set the buttons.
        StartCoroutine(UpdatePanel());
        // An empty slot raises the drawer only if it is down. An occupied slot lowers the drawer
        // and shows Remove and Cancel in place of Evolve and Install.
        if (!_panelIsUp && freeSlot)
        {
            ShowCardsPanel();
        }
        else if(!freeSlot)
        {
            RemoveCardsPanel();
            EvolveButton.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(true);
            RemoveButton.gameObject.SetActive(true);
            InstallButton.gameObject.SetActive(false);
        }
     }

    public void CardClick(int cardId)
    {
        _selectedCardId = cardId;
        
        StartCoroutine(UpdatePanel());

        // Install is shown after the redraw, whatever UpdateButtons decided for the current slot.
        InstallButton.gameObject.SetActive(true);
    }

    public void CancelClick()
    {
        // Clears both selections and lowers the drawer before redrawing, so no slot or card stays
        // highlighted.
        _selectedCardId = 0;
        _selectedSlot = 0;
        RemoveCardsPanel();
        StartCoroutine(UpdatePanel());
    }

    public void ResetSelection()
    {
        // Clears only the slot; the selected card id is kept.
        _selectedSlot = 0;
    }

    public int GetSelectedSlot()
    {
        return _selectedSlot;
    }


    public void UpdateButtons()
    {
        var card = GetSelectedCard();
        var slotNum = GetSelectedSlot();
        // With neither a card nor a slot chosen, both price buttons are hidden and the cached
        // price is cleared.
        if (card == null && slotNum == 0)
        {
            InstallButton.gameObject.SetActive(false);
            RemoveButton.gameObject.SetActive(false);
            _currentPrice = null;
            _currentCurrency = null;
        }
        else
        {
            
            
            // A card already in the selected slot takes precedence and offers removal. Otherwise a
            // chosen card and a slot of 1 or more offer installation. Any other mix leaves the
            // buttons and cached price as they were.
            var installedCard = GameContext.Instance.Player.UpgradeCards
                .FirstOrDefault(c => c.PlayerPlaneId == _plane.Id && c.Slot == slotNum);
            if (installedCard != null)
            {
                // Prices come from storage by player level, plane and slot; a missing entry
                // throws.
                var price = Mediator.NetworkManager.Storage.GetRemoveCardPrice(GameContext.Instance.Player.Level, _plane.PlaneId, installedCard.Slot);
                if (price == null)
                {
                    throw new Exception($"Can not find slot price for slot {installedCard.Slot} and plane {_plane.PlaneId}");
                }
                RemoveButton.UpdatePanel(Mediator, price.Currency, price.Value, "", RemoveUpgrade, "");
                RemoveButton.gameObject.SetActive(true);
                InstallButton.gameObject.SetActive(false);
                _currentPrice = price.Value;
                _currentCurrency = price.Currency;
            }
            else if (card != null && slotNum > 0)
            {
                // The slot number is narrowed to byte for both the price lookup and the install
                // request.
                var price = Mediator.NetworkManager.Storage.GetInstallCardPrice(GameContext.Instance.Player.Level, _plane.PlaneId, (byte)slotNum);
                if (price == null)
                {
                    throw new Exception($"Can not find slot price for slot {slotNum} and plane {_plane.PlaneId}");
                }
                InstallButton.UpdatePanel(Mediator, price.Currency, price.Value, "", InstallUpgrade, "");
                InstallButton.gameObject.SetActive(true);
                RemoveButton.gameObject.SetActive(false);
                _currentPrice = price.Value;
                _currentCurrency = price.Currency;
            }
        }
    }

    public void RemoveUpgrade()
    {
        var slotNum = GetSelectedSlot();
        var installedCard = GameContext.Instance.Player.UpgradeCards
            .FirstOrDefault(c => c.PlayerPlaneId == _plane.Id && c.Slot == slotNum);
        // Needs the price cached by UpdateButtons. The price is truncated to int for the money
        // check, so 12.7 is checked as 12.
        if (_currentPrice == null || _currentCurrency == null)
        {
            return;
        }
        if (installedCard != null && 
            Mediator.Controller.IsEnoughMoneyOpenIap(_currentCurrency.Value, (int)_currentPrice.Value))
        {
            // The request carries only the installed card's id; OnOperationComplete handles the
            // reply.
            Mediator.NetworkManager.SendToServer
                (new RemoveUpgradeCardRequest(installedCard.Id), true, OnOperationComplete);
        }
    }

    public PlayerUpgradeCard GetSelectedCard()
    {
        // Searches _cards, which RedrawCardsCollection fills with uninstalled cards only.
        if (_selectedCardId > 0)
        {
            return _cards.FirstOrDefault(c => c.Id == _selectedCardId);
        }
        return null;
    }

    public void InstallUpgrade()
    {
        var currentUpgradeCard = GetSelectedCard();
        var slotNum = GetSelectedSlot();
        if (_currentPrice == null || _currentCurrency == null)
        {
            return;
        }
        // Once the money check passes, sends the selected card id, this player plane's id and the
        // slot number.
        if (Mediator.Controller.IsEnoughMoneyOpenIap(_currentCurrency.Value, (int)_currentPrice.Value))
        {
            Mediator.NetworkManager.SendToServer
                (new InstallUpgradeCardRequest(currentUpgradeCard.Id, _plane.Id, (byte)slotNum), true, OnOperationComplete);
        }
    }

    private void OnOperationComplete(MsOperationResponse resp)
    {
        if (!resp.Success)
        {
            // On failure the message is logged, and the selection and drawer stay as they are.
            MyLogger.LogError("Install/Remove upgrade error: " + resp.Message);
        }
        else
        {
            ResetSelection();
            RemoveCardsPanel();
            StartCoroutine(UpdatePanel());
        }
    }

    private void ShowCardsPanel()
    {
        _panelIsUp = true;
        // Sets PanelIn and clears PanelOut, the reverse of what RemoveCardsPanel does.
        CardsPanelAnimator.SetBool("PanelOut", false);
        CardsPanelAnimator.SetBool("PanelIn", true);
     
        EvolveButton.gameObject.SetActive(false);
        InstallButton.gameObject.SetActive(false);
        RemoveButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Lowers the drawer if it is up, then restores the default buttons: Evolve visible, and
    /// Install, Remove and Cancel hidden.
    /// </summary>
    private void RemoveCardsPanel()
    {
        if (_panelIsUp)
        {
            _panelIsUp = false;
           // animate down
           CardsPanelAnimator.SetBool("PanelIn", false);
           CardsPanelAnimator.SetBool("PanelOut", true);
        }
        EvolveButton.gameObject.SetActive(true);
        InstallButton.gameObject.SetActive(false);
        RemoveButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback given to CardsPanel.UpdatePanel. Below the MaxPlaneLevel parameter, it shows the
    /// plane's pure stats with the gain to the next evolution as bonuses. Speed and DPS are rounded
    /// to one decimal away from zero, so 3.25 becomes 3.3.
    /// </summary>
    private void firstEvolveTapped()
    {
        var currPlane = GameContext.Instance.Player.Planes.FirstOrDefault(p => p.Id == _plane.Id);
        if (currPlane.PlaneLevel < Mediator.NetworkManager.Storage.GetParameterValue<int>("MaxPlaneLevel"))
        {
            var nextPlane = Mediator.NetworkManager.Storage.GetNextEvolution(currPlane.ModelId, currPlane.PlaneLevel);
            // Assembles a player plane from the next evolution only to read its pure stats.
            var futurePlane = Mediator.NetworkManager.Storage.AssemblePlayerPlane(0, nextPlane.Id, false);
            Specifications.UpdatePanel(Mediator,
                currPlane.HealthPure, futurePlane.HealthPure - currPlane.HealthPure,
                (float) Math.Round(currPlane.MaxSpeedPure, 1, MidpointRounding.AwayFromZero),
                (float) Math.Round(futurePlane.MaxSpeedPure - currPlane.MaxSpeedPure, 1, MidpointRounding.AwayFromZero),
                currPlane.AccuracyPure, futurePlane.AccuracyPure - currPlane.AccuracyPure,
                (float) Math.Round(currPlane.DpsPure, 1, MidpointRounding.AwayFromZero),
                (float) Math.Round(futurePlane.DpsPure - currPlane.DpsPure, 1, MidpointRounding.AwayFromZero));
        }
    }
    
    public void ResetFirstEvolveTapped()
    {
        // Redrawing puts the current stats back into Specifications before the cards panel's first
        // evolve click is reset.
        StartCoroutine(UpdatePanel());
        CardsPanel.ResetFirstEvolveClick();
    }

    /// <summary>
    /// Everything before the yield runs synchronously inside StartCoroutine. After the frame ends,
    /// each installed-slot card is scaled and shown.
    /// </summary>
    public IEnumerator UpdatePanel()
    {
        PlaneImage.sprite = Mediator.GetPlaneImageFromResourceByPlaneId(_plane.PlaneId);
        PlaneName.text = Mediator.Localize($"{_plane.Plane.ServiceName}_name");
        PlaneClass.text = Mediator.Localize(_plane.Plane.PlaneClass.ToString().ToLower());
        AbilityName.text = Mediator.Localize($"{_plane.AbilityType.ToString()}_ability_header");
        AbilityDescription.text = Mediator.Localize($"{_plane.AbilityType.ToString()}_ability");
        AbilityIcon.sprite = Mediator.GetAbilitySprite(_plane.AbilityParameters.AbilityType);
        CardsPanel.UpdatePanel(Mediator, _plane, "", firstEvolveTapped);
        StarsPanel.UpdatePanel(_plane.PlaneLevel);
        PlaneLevel.text = $"{Mediator.Localize("plane_level")} {_plane.PlaneLevel}";
        RedrawCardsCollection();

        var currentPlaneId = _plane.Id;
        var installedCards = GameContext.Instance.Player.UpgradeCards
            .Where(c => c.PlayerPlaneId == currentPlaneId).ToList();
        _currentSlotCards.Clear();
        foreach (var t in SlotsContent.transform)
        {
            Destroy(((Transform)t).gameObject); //dieeeee
        }

        // The slot count comes from the highest-level plane of the same model, so locked future
        // slots are drawn too. If no such plane exists, an error is logged and the redraw stops.
        var maxPlane =
            Mediator.NetworkManager.Storage.Planes.OrderByDescending(p => p.PlaneLevel).FirstOrDefault(p => p.ModelId == _plane.Plane.ModelId);
        if (maxPlane == null)
        {
            MyLogger.LogError("Maximum plane was not found. ModelId = " + _plane.Plane.ModelId);
            yield break;
        }
        
        for (int i = 1; i <= maxPlane.UpgradeSlots; i++)
        {
            var installedCard = installedCards.FirstOrDefault(s => s.Slot == i);
            if (installedCard != null)
            {
                var container = Instantiate(AvailableSlot);
                container.transform.SetParent(SlotsContent.transform, false);
                
                var card = Instantiate(Mediator.GetCard(ShopItemType.UpgradeCard, 1, installedCard.UpgradeCardId, CardsScale));
                card.transform.SetParent(container.transform, false);
                card.GetComponent<PlaneUpgradeCard>().UpdateCard(i, SlotClick, _selectedSlot == i);
                // Kept hidden until the post-layout pass scales it.
                card.SetActive(false);
                _currentSlotCards.Add(card);
            }
            else
            {
                GameObject container = null;
                // Empty slots up to the current plane's UpgradeSlots are clickable, and higher
                // ones are locked. With a model maximum of 4 and a current value of 2, slots 1 and
                // 2 are open and 3 and 4 are locked, unless a card occupies one.
                if (i <= _plane.Plane.UpgradeSlots)
                {
                    container = Instantiate(AvailableSlot);
                    container.GetComponent<AvailableSlotScript>().Init(_selectedSlot == i, i, SlotClick);
                }
                else
                {
                    container = Instantiate(UnavailableSlot);
                }
                container.transform.SetParent(SlotsContent.transform, false);
            }
        }

       
        var currentPlane = GameContext.Instance.Player.Planes.FirstOrDefault(p => p.Id == _plane.Id);
        // Pure values are the base stats, and each bonus is the total minus the pure value. Health
        // 1200 with HealthPure 1000 shows 1000 plus 200.
        Specifications.UpdatePanel(Mediator, 
            currentPlane.HealthPure, currentPlane.Health - currentPlane.HealthPure,
            (float) Math.Round(currentPlane.MaxSpeedPure, 1, MidpointRounding.AwayFromZero),
            (float) Math.Round(currentPlane.MaxSpeed - currentPlane.MaxSpeedPure, 1, MidpointRounding.AwayFromZero),
            currentPlane.AccuracyPure, currentPlane.Accuracy - currentPlane.AccuracyPure,
            (float) Math.Round(currentPlane.DpsPure, 1, MidpointRounding.AwayFromZero),
            (float) Math.Round(currentPlane.Dps - currentPlane.DpsPure, 1, MidpointRounding.AwayFromZero));

        UpdateButtons();

        // Waits for the end of the frame so the new slot containers have their laid-out sizes
        // before the cards are fitted.
        yield return new WaitForEndOfFrame();

        foreach (var s in _currentSlotCards)
        {
            var parent = s.transform.parent;
            var width = s.gameObject.GetComponent<RectTransform>().rect.width;
            var height = s.gameObject.GetComponent<RectTransform>().rect.height;
            var parentWidth = parent.gameObject.GetComponent<RectTransform>().rect.width;
            var parentHeight = parent.gameObject.GetComponent<RectTransform>().rect.height;
            // Stretches each card to fill its slot, so a 100x150 card in a 200x300 slot gets scale
            // (2, 2, 1). It then sits half the slot's size right and down from its anchor.
            s.transform.localScale = new Vector3(parentWidth / width, parentHeight / height, 1);
            s.SetActive(true);
            s.GetComponent<RectTransform>().anchoredPosition = new Vector2(parentWidth/2, -parentHeight/2);
        }
    }

    public void ShowPlaneInfo()
    {
        PlaneDescription.Show(Mediator.Localize($"{_plane.Plane.ServiceName}_desc"));
    }
}
