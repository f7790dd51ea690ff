// Part of the start: the MainScreen scene (the hangar).
using UnityEngine.UI;
using WarWings.Controllers;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The mediator (found by the name "Mediator"), the profile and wallet panels and the panel
    /// controller with the panels made so far.
    /// </summary>
    public static class MainScreenScene
    {
        public static void Build()
        {
            // All objects below hang off this mediator and the single canvas made next.
            var mediator = SceneParts.Mediator<MainMenuMediator, MainMenuController>("Mediator");
            // GetComponent reads the MainMenuController back from the mediator's own object; if
            // none is there, Controller is null.
            mediator.Controller = mediator.GetComponent<MainMenuController>();
            var canvas = SceneParts.Make("Canvas", null).transform;

            var player = SceneParts.Make<PlayerPanelScript>("PlayerPanel", canvas);
            player.Mediator = mediator;
            player.NameText = SceneParts.Text("NameText", player.transform);
            player.LevelText = SceneParts.Text("LevelText", player.transform);
            player.RatingText = SceneParts.Text("RatingText", player.transform);
            player.IdText = SceneParts.Text("IdText", player.transform);
            player.ExperienceText = SceneParts.Text("ExperienceText", player.transform);
            // ExperienceFiller is an Image, unlike the player panel's other fields, which are
            // texts.
            player.ExperienceFiller = SceneParts.Make<Image>("ExperienceFiller", player.transform);

            var progress = SceneParts.Make<ProgressPanelScript>("ProgressPanel", canvas);
            // The progress panel's mediator field is _mediator, unlike the player panel's
            // Mediator.
            progress._mediator = mediator;
            progress.SCText = SceneParts.Text("SCText", progress.transform);
            progress.HCText = SceneParts.Text("HCText", progress.transform);
            progress.SmallBoxText = SceneParts.Text("SmallBoxText", progress.transform);
            progress.LargeBoxText = SceneParts.Text("LargeBoxText", progress.transform);
            MainScreenPlanes.Hangar(mediator, canvas);
            mediator.LeftUpperTutorialPanel = MainScreenTutorial.HintPanel(canvas);

            // MainScreenSocial.Build takes only the canvas and never touches the panel controller,
            // so it can run before the controller exists.
            MainScreenSocial.Build(mediator, canvas);
            MainScreenEconomy.MessageBoxes(mediator, canvas);

            // Panels is a child of the canvas, so the controller's parent, where the game mode
            // label and repairing message go, is the canvas itself. The assignment must come
            // before the array, because ChooseGameModePanel and SquadPanel read
            // mediator.PanelController.transform.parent.
            mediator.PanelController = SceneParts.Make<PanelController>("Panels", canvas);
            // The elements are made one after another in this order; each call builds its panel
            // and fills its part of the mediator before the finished array is stored.
            mediator.PanelController.Panels = new MyPanel[]
            {
                SceneParts.Panel<MainPanelScript>(mediator, MyPanelType.MainPanel),
                MainScreenSocial.FriendsPanel(mediator),
                MainScreenSocial.MailPanel(mediator),
                MainScreenSocial.ChatPanel(mediator),
                MainScreenSocial.RatingsPanel(mediator),
                MainScreenSettings.Settings(mediator),
                SceneParts.Panel<SpinPanel>(mediator, MyPanelType.SpinPanel),
                MainScreenSettings.RateUs(mediator),
                MainScreenMatch.ChooseGameModePanel(mediator),
                MainScreenMatch.SquadPanel(mediator),
                MainScreenPlanes.UpgradeCards(mediator),
                MainScreenPlanes.EvolvePlane(mediator),
                MainScreenPlanes.FuseCards(mediator),
                MainScreenPlanes.UnlockPlane(mediator),
                MainScreenPlanes.PlanesCollection(mediator),
                MainScreenEconomy.OpenChest(mediator),
                MainScreenEconomy.Iap(mediator),
                MainScreenEconomy.Goals(mediator),
                MainScreenEconomy.NewLevel(mediator)
            };
        }
    }
}
