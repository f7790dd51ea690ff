// Part of the start: the card prefabs of the StaticResourceController prefab, one for each card type MediatorBase.GetCard looks up.
using System.Collections.Generic;
using MS.Data.Entity;
using WarWings.Host.Scenes;

namespace WarWings.Host.Prefabs
{
    /// <summary>
    /// Made with the controller, so they are prefab assets as well: GetCard fills one in and its
    /// caller copies it into the scene. Each shows its name and quantity; the plane card has the
    /// spawner of the cards that fly to its bar.
    /// </summary>
    public static class CardPrefabs
    {
        public static List<CardBase> Build()
        {
            var plane = Card<PlaneCard>("PlaneCard", ShopItemType.PlaneCard);
            plane.gameObject.AddComponent<FlyingStuffSpawner>();
            return new List<CardBase>
            {
                Card<CurrencyCard>("HcCard", ShopItemType.HC),
                Card<CurrencyCard>("ScCard", ShopItemType.SC),
                Card<TokensCard>("SmallTokensCard", ShopItemType.SmallBoxTokens),
                Card<TokensCard>("LargeTokensCard", ShopItemType.LargeBoxTokens),
                Card<BoosterCard>("BoosterCard", ShopItemType.Consumable),
                plane,
                Card<PlaneUpgradeCard>("UpgradeCard", ShopItemType.UpgradeCard),
                Card<RatingCard>("RatingCard", ShopItemType.Rating)
            };
        }

        static CardBase Card<T>(string name, ShopItemType type) where T : CardBase
        {
            var card = SceneParts.Make<T>(name);
            card.Type = type;
            card.NameText = SceneParts.Text("Name", card.transform);
            card.QuantityText = SceneParts.Text("Quantity", card.transform);
            return card;
        }
    }
}
