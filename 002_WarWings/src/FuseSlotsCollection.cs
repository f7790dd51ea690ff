/*
 * Manages the set of upgrade cards chosen for fusing, capped by the CommonCardsCountToFuse
 * parameter. Each change rebuilds the slot row through Init, which places a card for each selected
 * card and an empty placeholder for each free slot. UpdateButton then uses the cards' rarity to
 * show either a disclaimer or a priced fuse button. FuseCards sends the selected ids to the
 * server, and a success clears this selection and the CardCollection's, then reloads the player's
 * cards not attached to a plane.
 */
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request.Upgrades;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using WarWings.Context;
using WarWings.Helpers;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

public class FuseSlotsCollection : MonoBehaviour
{
	MainMenuMediator _mediator;
	List<PlayerUpgradeCard> _cards = new List<PlayerUpgradeCard>();
	public CurrencyButton Button;
	public GameObject CardCollectionItem;
	public CardCollection CardCollection;
	public Text DisclaimerText;
	public GameObject UncommonGameObject;
	public GameObject RareGameObject;
	public float CardsScale;

	public void CardClick(int cardId)
	{
		// Removes the card by player card id and refreshes CardCollection with the cards whose
		// PlayerPlaneId is 0.
		_cards.RemoveAll(c => c.Id == cardId);
		Init(_mediator, _cards);
		CardCollection.Init(_mediator,
			GameContext.Instance.Player.UpgradeCards
				.Where(c => c.PlayerPlaneId == 0)
				.ToList());
	}

	public void ResetSelection()
	{
		_cards = new List<PlayerUpgradeCard>();
		Init(_mediator, _cards);
	}

	public void AddCard(PlayerUpgradeCard card)
	{
		// A card added once the fuse count is reached is ignored.
		if (_cards.Count >= _mediator.NetworkManager.Storage.GetParameterValue<int>("CommonCardsCountToFuse"))
		{
			return;
		}

		_cards.Add(card);
		Init(_mediator, _cards);
	}

	public bool IsCardSelectedForFuse(int playerCardId)
	{
		return _cards.Any(c => c.Id == playerCardId);
	}

	public void Init(MainMenuMediator mediator, List<PlayerUpgradeCard> cards)
	{
		_mediator = mediator;
		_cards = cards;

		// Destroys every existing slot before rebuilding from _cards.
		foreach (var child in transform)
		{
			Destroy(((Transform) child).gameObject);
		}

		// i ends at the card count plus one, so the placeholder loop fills the remaining slots.
		// For example, with a fuse count of 3 and one card, i becomes 2 and placeholders are made
		// for j = 2 and 3.
		int i = 1;
		foreach (var c in _cards)
		{
			i++;
			var card = Instantiate(mediator.GetCard(ShopItemType.UpgradeCard, 1, c.UpgradeCardId, CardsScale));
			card.transform.SetParent(transform, false);
			card.GetComponent<PlaneUpgradeCard>().UpdateCard(c.Id, CardClick, false);
		}

		for (int j = i; j <= _mediator.NetworkManager.Storage.GetParameterValue<int>("CommonCardsCountToFuse"); j++)
		{
			var card = Instantiate(CardCollectionItem);
			card.transform.SetParent(transform, false);
			card.GetComponent<CardCollectionItem>().Init(mediator, null, 0, CardClick, false);
		}

		UpdateButton();
	}

	/// <summary>
	/// Compares each card's rarity with the first card's. A null or empty selection counts as not
	/// the same.
	/// </summary>
	bool SameRarity()
	{
		if (_cards == null || _cards.Count == 0)
		{
			return false;
		}

		var rarity = _cards.FirstOrDefault().Card.Rarity;
		var allSameRarity = true;
		foreach (var playerUpgradeCard in _cards)
		{
			if (rarity != playerUpgradeCard.Card.Rarity)
			{
				allSameRarity = false;
				break;
			}

			rarity = playerUpgradeCard.Card.Rarity;
		}

		return allSameRarity;
	}

	public void UpdateButton()
	{
		UncommonGameObject.SetActive(false);
		RareGameObject.SetActive(false);
		// Mixed rarities hide the button and show the cards_bad_rarity text. A same-rarity
		// selection that is not yet full only hides the button.
		if (_cards.Count > 0 && !SameRarity())
		{
			DisclaimerText.text = "<color=white>" + _mediator.Localize("cards_bad_rarity") + "</color>";
			DisclaimerText.gameObject.SetActive(true);
			Button.gameObject.SetActive(false);
		}
		else
		{
			DisclaimerText.text = "";
			DisclaimerText.gameObject.SetActive(false);
			if (_cards.Count >= _mediator.NetworkManager.Storage.GetParameterValue<int>("CommonCardsCountToFuse"))
			{
				var rarity = _cards.FirstOrDefault().Card.Rarity;

				// A full selection of rare cards shows the rare_fuse text instead of the button.
				if (rarity == Rarity.Rare)
				{
					DisclaimerText.text = "<color=white>" + _mediator.Localize("rare_fuse") + "</color>";
					DisclaimerText.gameObject.SetActive(true);
					Button.gameObject.SetActive(false);
				}
				else
				{
					DisclaimerText.text = "";
					DisclaimerText.gameObject.SetActive(false);

					int price = 0;
					Currency currency;
					// Price and currency come from parameters for each rarity. Common activates
					// UncommonGameObject, Uncommon activates RareGameObject, and any other rarity
					// throws.
					switch (rarity)
					{
						case Rarity.Common:
							price = _mediator.NetworkManager.Storage
								.GetParameterValue<int>("CommonCardFusePrice");
							currency = (Currency) _mediator.NetworkManager.Storage
								.GetParameterValue<int>("CommonCardFuseCurrency");
							UncommonGameObject.SetActive(true);
							RareGameObject.SetActive(false);
							break;
						case Rarity.Uncommon:
							price = _mediator.NetworkManager.Storage
								.GetParameterValue<int>("UncommonCardFusePrice");
							currency = (Currency) _mediator.NetworkManager.Storage
								.GetParameterValue<int>("UncommonCardFuseCurrency");
							UncommonGameObject.SetActive(false);
							RareGameObject.SetActive(true);
							break;
						default:
							throw new System.Exception($"Rarity {rarity} is not supported for fuse");
					}

					Button.UpdatePanel(_mediator, currency, price, "", null, "");
					Button.gameObject.SetActive(true);
				}
			}
			else
			{
				Button.gameObject.SetActive(false);
			}
		}
	}

	public void FuseCards()
	{
		// Sends the request only when the selection holds exactly the fuse count.
		if (_cards.Count == _mediator.NetworkManager.Storage.GetParameterValue<int>("CommonCardsCountToFuse"))
		{
			_mediator.NetworkManager.SendToServer(
				new FuseUpgradeCardRequest(_cards
					.Select(c => c.Id)
					.ToList()),
				true,
				OnOperationComplete);
		}
	}

	private void OnOperationComplete(MsOperationResponse resp)
	{
		if (!resp.Success)
		{
			MyLogger.LogError("Fuse upgrade card error: " + resp.Message);
			return;
		}

		ResetSelection();
		CardCollection.ResetSelection();

		CardCollection.Init(_mediator,
			GameContext.Instance.Player.UpgradeCards
				.Where(c => c.PlayerPlaneId == 0)
				.ToList());
		Button.gameObject.SetActive(false);
	}
}
