// Part of the start: the MainScreen's box, shop, daily goals and new level panels and its box and goal message boxes.
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The objects that the economy panels' handlers use. Rows are copied from templates kept
    /// under an inactive "Templates" object, so that only the copies are live.
    /// </summary>
    public static class MainScreenEconomy
    {
        /// <summary>
        /// The box that tells how many tokens a box takes, and the claim box of a finished daily
        /// goal, both closed.
        /// </summary>
        public static void MessageBoxes(MainMenuMediator mediator, Transform canvas)
        {
            mediator.EmptyBoxInfo = SceneParts.Info("EmptyBoxInfo", canvas, true);

            var claim = SceneParts.Info("ClaimGoalMessage", canvas, false);
            mediator.ClaimGoalMessage = claim.gameObject.AddComponent<ClaimGoalMessageBoxScript>();
            mediator.ClaimGoalMessage.GoalText = SceneParts.Text("GoalText", claim.PanelObject.transform);
            mediator.ClaimGoalMessage.GiftValue = SceneParts.Text("GiftValue", claim.PanelObject.transform);
            mediator.ClaimGoalMessage.ExpValue = SceneParts.Text("ExpValue", claim.PanelObject.transform);
        }

        /// <summary>
        /// The panel the drawn cards are copied to, and the reroll button.
        /// </summary>
        public static MyPanel OpenChest(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<OpenBoxPanelScript>(mediator, MyPanelType.OpenChest, "OpenChest");
            panel.CardsPanel = SceneParts.Make("Cards", panel.transform);
            panel.RerollButton = SceneParts.Make<Button>("RerollButton", panel.transform);
            SceneParts.Text("Text", panel.RerollButton.transform, "REROLL");
            return panel;
        }

        /// <summary>
        /// The shop's rows, each with its item's name, price and quantity.
        /// </summary>
        public static MyPanel Iap(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<IapPanelScript>(mediator, MyPanelType.IapBank, "IapBank");
            panel.Content = SceneParts.Make("Content", panel.transform).transform;
            var item = SceneParts.Make<IapShopItemScript>("ShopItem", SceneParts.Templates(panel.transform));
            item.ShopItemName = SceneParts.Text("Name", item.transform);
            item.PriceText = SceneParts.Text("Price", item.transform);
            item.QuantityText = SceneParts.Text("Quantity", item.transform);
            panel.Item = item.gameObject;
            return panel;
        }

        /// <summary>
        /// The goal rows (name, a button showing the progress or taking the gift, the gift, the
        /// experience and a claimed mark, closed) and the new goals button, closed.
        /// </summary>
        public static MyPanel Goals(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<GoalsPanelScript>(mediator, MyPanelType.GoalsPanel, "GoalsPanel");
            panel.GoalsListTransform = SceneParts.Make("Goals", panel.transform).transform;
            var row = SceneParts.Make<GoalsItemScript>("Goal", SceneParts.Templates(panel.transform));
            row.Name = SceneParts.Text("Name", row.transform);
            row.Btn = SceneParts.Make<Button>("Button", row.transform);
            row.ButtonText = SceneParts.Text("Text", row.Btn.transform);
            row.GiftValue = SceneParts.Text("GiftValue", row.transform);
            row.ExpValue = SceneParts.Text("ExpValue", row.transform);
            row.ClaimedPanel = SceneParts.Make("Claimed", row.transform);
            SceneParts.Text("Text", row.ClaimedPanel.transform, "CLAIMED");
            row.ClaimedPanel.SetActive(false);
            panel.GoalItemPrefab = row.gameObject;

            panel.GetNewGoals = SceneParts.Make<Button>("GetNewGoals", panel.transform);
            SceneParts.Text("Text", panel.GetNewGoals.transform, "NEW GOALS");
            panel.GetNewGoals.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>
        /// The new level and the rows of its rewards.
        /// </summary>
        public static MyPanel NewLevel(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<NewLevelPanelScript>(mediator, MyPanelType.NewLevelPanel, "NewLevelPanel");
            panel.NewLevelText = SceneParts.Text("NewLevelText", panel.transform);
            panel.SC = SceneParts.Make("SC", panel.transform);
            panel.ScCountText = SceneParts.Text("Count", panel.SC.transform);
            panel.HC = SceneParts.Make("HC", panel.transform);
            panel.HcCountText = SceneParts.Text("Count", panel.HC.transform);
            panel.Box = SceneParts.Make("Box", panel.transform);
            panel.BoxCountText = SceneParts.Text("Count", panel.Box.transform);
            return panel;
        }
    }
}
