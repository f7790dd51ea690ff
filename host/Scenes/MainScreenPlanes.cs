// Part of the start: the hangar's planes, the carousel with its repair and evolve parts and the plane panels.
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controls;
using WarWings.Mediators;
using WarWings.Utils;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// What MainMenuController shows of the current plane, and the panels for upgrade cards,
    /// evolving, fusing, unlocked planes and the catalogue. Rows are copied from templates kept
    /// under an inactive "Templates" object, so that only the copies are live.
    /// </summary>
    public static class MainScreenPlanes
    {
        /// <summary>
        /// The carousel (items are as wide as the blank plane item, 100, plus 50 between them), the
        /// current plane's name, stars, card bar with the evolve button and repair panel, the daily
        /// small token counter and the catalogue's info box.
        /// </summary>
        public static void Hangar(MainMenuMediator mediator, Transform canvas)
        {
            mediator.Carousel = SceneParts.Make("Carousel", canvas, typeof(ToggleGroup));
            mediator.PlaneUIContent = SceneParts.Make("PlaneUIContent", mediator.Carousel.transform);
            mediator.rotator = mediator.Carousel.AddComponent<CarouselRotator>();
            mediator.rotator.Content = (RectTransform)mediator.PlaneUIContent.transform;
            mediator.rotator.ItemWidth = 150;
            mediator.PlaneName = SceneParts.Text("PlaneName", canvas);

            mediator.StarsPanel = SceneParts.Make<StarsPanelScript>("StarsPanel", canvas);
            mediator.StarsPanel.ActiveColor = Color.yellow;
            mediator.StarsPanel.InactiveColor = Color.black;

            mediator.CardsPanelWithEvolve = SceneParts.Make<CardsPanelWithEvolveScript>("CardsPanel", canvas);
            mediator.CardsPanelWithEvolve.CardsText = SceneParts.Text("CardsText", mediator.CardsPanelWithEvolve.transform);
            mediator.CardsPanelWithEvolve.CurrencyButton = CurrencyButton("EvolveButton", mediator.CardsPanelWithEvolve.transform);

            mediator.RepairPanel = SceneParts.Make<RepairPanelScript>("RepairPanel", canvas);
            mediator.RepairPanel.TimerText = SceneParts.Text("TimerText", mediator.RepairPanel.transform);
            mediator.RepairPanel.PriceText = SceneParts.Text("PriceText", mediator.RepairPanel.transform);

            mediator.SmallTokensOnPlayerButtonCounter = SceneParts.Text("SmallTokensCounter", canvas);

            mediator.PlanesGroupInfoPanel = SceneParts.Info("PlanesGroupInfoPanel", canvas, true);
        }

        /// <summary>
        /// The plane with its slots and fitted cards, the free cards, the install and remove
        /// buttons with their prices and the specifications with the cards' bonus.
        /// </summary>
        public static MyPanel UpgradeCards(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<UpgradeCardsPanelScript>(mediator, MyPanelType.UpgradeCards);
            panel.PlaneName = SceneParts.Text("PlaneName", panel.transform);
            panel.PlaneLevel = SceneParts.Text("PlaneLevel", panel.transform);
            panel.SlotsContent = SceneParts.Make("SlotsContent", panel.transform);
            panel.CardsContent = SceneParts.Make("CardsContent", panel.transform, typeof(GridLayoutGroup));
            panel.InstallButton = CurrencyButton("InstallButton", panel.transform);
            panel.RemoveButton = CurrencyButton("RemoveButton", panel.transform);
            panel.Specifications = Specifications(panel.transform);
            return panel;
        }

        public static MyPanel EvolvePlane(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<EvolvePlanePanelScript>(mediator, MyPanelType.EvolvePlanePanel);
            panel.PlaneName = SceneParts.Text("PlaneName", panel.transform);
            panel.PlaneLevel = SceneParts.Text("PlaneLevel", panel.transform);
            panel.SpecificationPanel = Specifications(panel.transform);
            return panel;
        }

        /// <summary>
        /// The collection and the fuse slots, each knowing the other; the slots' button shows the
        /// fuse price.
        /// </summary>
        public static MyPanel FuseCards(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<FuseCardsPanelScript>(mediator, MyPanelType.FuseCards);
            panel.CardCollection = SceneParts.Make<CardCollection>("CardCollection", panel.transform);
            panel.FuseSlots = SceneParts.Make<FuseSlotsCollection>("FuseSlots", panel.transform);
            panel.FuseSlots.Button = CurrencyButton("FuseButton", panel.transform);
            panel.FuseSlots.DisclaimerText = SceneParts.Text("DisclaimerText", panel.transform);
            panel.CardCollection.FuseSlots = panel.FuseSlots;
            panel.FuseSlots.CardCollection = panel.CardCollection;
            return panel;
        }

        public static MyPanel UnlockPlane(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<UnlockPlanePanelScript>(mediator, MyPanelType.UnlockPlanePanel);
            panel.PlaneName = SceneParts.Text("PlaneName", panel.transform);
            panel.AbilityName = SceneParts.Text("AbilityName", panel.transform);
            return panel;
        }

        /// <summary>
        /// Groups of plane items, each with its name; an item shows the plane's name.
        /// </summary>
        public static MyPanel PlanesCollection(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<PlaneCollectionPanelScript>(mediator, MyPanelType.PlanesCollection);
            panel.ContentTransform = SceneParts.Make("Content", panel.transform).transform;

            var templates = SceneParts.Templates(panel.transform);
            var item = SceneParts.Make<PlanesCollectionItemMainScreen>("PlaneItem", templates);
            item.PlaneName = SceneParts.Text("PlaneName", item.transform);
            var group = SceneParts.Make<PlanesGroupController>("PlanesGroup", templates);
            group.PlanesGroupName = SceneParts.Text("PlanesGroupName", group.transform);
            group.PlanesGroupContent = SceneParts.Make("Planes", group.transform).transform;
            group.PlaneCollectionItemPrefab = item.gameObject;
            panel.PlanesGroupPrefab = group.gameObject;
            return panel;
        }

        static CurrencyButton CurrencyButton(string name, Transform parent)
        {
            var button = SceneParts.Make<CurrencyButton>(name, parent);
            button.ValueText = SceneParts.Text("ValueText", button.transform);
            button.ButtonText = SceneParts.Text("ButtonText", button.transform);
            return button;
        }

        static SpecificationsPanelScript Specifications(Transform parent)
        {
            var specifications = SceneParts.Make<SpecificationsPanelScript>("Specifications", parent);
            specifications.Health = SceneParts.Text("Health", specifications.transform);
            specifications.MaxSpeed = SceneParts.Text("MaxSpeed", specifications.transform);
            specifications.Accuracy = SceneParts.Text("Accuracy", specifications.transform);
            specifications.Damage = SceneParts.Text("Damage", specifications.transform);
            return specifications;
        }
    }
}
