// Part of the start: the hangar's match set-up, the level chooser and the squad panel.
using UnityEngine.UI;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The two panels of MainScreen that lead to a match, with the hangar objects they change.
    /// </summary>
    public static class MainScreenMatch
    {
        /// <summary>
        /// Also the hangar's game mode label, which choosing a tile changes.
        /// </summary>
        public static MyPanel ChooseGameModePanel(MainMenuMediator mediator)
        {
            // The label goes under the panel controller's parent, beside the panels rather than
            // inside this one. So mediator.PanelController must already be set when this runs, as
            // MainScreenScene arranges.
            mediator.GameModeName = SceneParts.Text("GameModeName", mediator.PanelController.transform.parent);
            var panel = SceneParts.Panel<ChooseGameModePanelScript>(mediator, MyPanelType.ChooseGameMode);
            // LevelItemsCollection is an empty child of the panel; the tile built below is kept
            // apart as LevelItemPrefab.
            panel.LevelItemsCollection = SceneParts.Make("LevelItems", panel.transform);

            // The tile is built under the panel's Templates holder, away from LevelItems.
            var item = SceneParts.Make<ChooseLevelItemScript>("LevelItem", SceneParts.Templates(panel.transform));
            item.GameModeName = SceneParts.Text("GameModeName", item.transform);
            item.MapName = SceneParts.Text("MapName", item.transform);
            item.GameModeButton = SceneParts.Make<Button>("GameModeButton", item.transform);
            item.LockImage = SceneParts.Make<Image>("LockImage", item.transform);
            // PriceText and CurrencyImage are children of GetCurrencyPanel, so turning that panel
            // off hides both.
            item.GetCurrencyPanel = SceneParts.Make("GetCurrencyPanel", item.transform);
            item.PriceText = SceneParts.Text("PriceText", item.GetCurrencyPanel.transform);
            item.CurrencyImage = SceneParts.Make<Image>("CurrencyImage", item.GetCurrencyPanel.transform);
            item.TimerText = SceneParts.Text("TimerText", item.transform);
            item.TimerPriceText = SceneParts.Text("TimerPriceText", item.transform);
            item.TimerPriceImage = SceneParts.Make<Image>("TimerPriceImage", item.transform);
            // The panel receives the tile's GameObject, not its ChooseLevelItemScript.
            panel.LevelItemPrefab = item.gameObject;
            return panel;
        }

        /// <summary>
        /// Also the message that a plane under repair brings up.
        /// </summary>
        public static MyPanel SquadPanel(MainMenuMediator mediator)
        {
            // The repairing message is also a child of the panel controller's parent, so it has
            // the same precondition as the game mode label.
            var repairing = SceneParts.Info("PlaneIsRepairingMessage", mediator.PanelController.transform.parent, false);
            // The message component is added to the info panel's own object, while its two texts
            // go under repairing.PanelObject.
            mediator.PlaneIsRepairingMessage = repairing.gameObject.AddComponent<PlaneIsRepairingMessage>();
            mediator.PlaneIsRepairingMessage.PlaneName = SceneParts.Text("PlaneName", repairing.PanelObject.transform);
            mediator.PlaneIsRepairingMessage.TimerText = SceneParts.Text("TimerText", repairing.PanelObject.transform);

            var panel = SceneParts.Panel<SquadPanelScript>(mediator, MyPanelType.SquadPanel);
            panel.PlayerPlanesCollection = SceneParts.Make("PlayerPlanes", panel.transform);
            panel.SelectedPlanesCollection = SceneParts.Make("SelectedPlanes", panel.transform);
            panel.ButtonGo = SceneParts.Make<Button>("ButtonGo", panel.transform);
            panel.BUttonGoText = SceneParts.Text("Text", panel.ButtonGo.transform);
            panel.BadPlanesCount = SceneParts.Info("BadPlanesCount", panel.transform, true);

            // One Templates holder serves the plane item and both slot templates.
            var templates = SceneParts.Templates(panel.transform);
            panel.PlayerPlanesCollectionItem = MatchParts.PlaneItem(templates);
            (panel.SelectedPlanesCollectionItem, panel.EmptyPlaneSlot) = MatchParts.Slots(templates);
            return panel;
        }
    }
}
