/*
 * Lists a player's upgrade cards as child views and tracks which one was clicked. Init clears the
 * children and builds one view per card, giving each view CardClick as its click callback.
 * CardClick records the id and hands the card to FuseSlots when FuseSlots is set and does not
 * already hold it. It then rebuilds the list so the highlights match. With FuseSlots set, a card
 * is highlighted when it is chosen for fuse; without FuseSlots, only the single clicked card is
 * highlighted.
 */
using WarWings.Mediators;
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using UnityEngine;
using Object = UnityEngine.Object;

public class CardCollection : MonoBehaviour
{
    private MainMenuMediator _mediator;
    /// <summary>
    /// Zero means nothing is selected, and GetSelectedCard returns null in that case.
    /// </summary>
    private int _selectedCardId;
    private List<PlayerUpgradeCard> _cards; 

    public GameObject CardCollectionItem;

    public FuseSlotsCollection FuseSlots;

    public float CardsScale;

    public UpgradeCardsPanelScript UpgradeCardsPanel;

    public PlayerUpgradeCard GetSelectedCard()
    {
        if (_selectedCardId > 0)
        {
            return _cards.FirstOrDefault(c => c.Id == _selectedCardId);
        }
        return null;
    }

    public void CardClick(int cardId)
    {
        _selectedCardId = cardId;
        if (FuseSlots != null)
        {
            var card = _cards.FirstOrDefault(c => c.Id == _selectedCardId);
            if (card != null && !FuseSlots.IsCardSelectedForFuse(card.Id))
            {
                FuseSlots.AddCard(card);
            }
        }
        // The rebuild reuses the stored mediator and list, so Init must run before any click
        // arrives.
        this.Init(_mediator, _cards);
    }

    public void ResetSelection()
    {
        _selectedCardId = 0;
    }

    public void Init(MainMenuMediator mediator, List<PlayerUpgradeCard> cards)
    {
        _mediator = mediator;
        _cards = cards;

        // Old views are removed first so that repeated calls don't stack duplicates.
        foreach (Transform tran in transform)
        {
            Destroy(tran.gameObject);
        }

        foreach (var card in cards)
        {
            var newCard = Instantiate(mediator.GetCard(ShopItemType.UpgradeCard, 1, card.UpgradeCardId, CardsScale));
            newCard.transform.SetParent(transform ,false);

            if (FuseSlots == null)
            {
                newCard.GetComponent<PlaneUpgradeCard>().UpdateCard(card.Id, CardClick, _selectedCardId == card.Id);
            }
            else
            {
                newCard.GetComponent<PlaneUpgradeCard>().UpdateCard(card.Id, CardClick, FuseSlots.IsCardSelectedForFuse(card.Id));
            }
        }
    }
}
