// Part of the start: the LobbyScreen scene (waiting for a match).
using WarWings.Controllers;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The countdown text, the team match panel (my team, their team) and the death match panel
    /// with the rows of the players, and the hidden loaders shown while the map loads.
    /// </summary>
    public static class LobbyScreenScene
    {
        /// <summary>
        /// Builds the lobby's objects and hands each to the mediator; the match panels and all
        /// loaders start inactive.
        /// </summary>
        public static void Build()
        {
            // The controller type is given with the mediator, so one object named "Mediator"
            // carries both.
            var mediator = SceneParts.Mediator<LobbyScreenMediator, LobbyScreenController>("Mediator");
            var canvas = SceneParts.Make("Canvas", null).transform;
            mediator.WholePanel = SceneParts.Make("WholePanel", canvas);
            // The countdown and both match panels sit under WholePanel, so hiding it hides them
            // all at once.
            var whole = mediator.WholePanel.transform;
            mediator.CountdownTimer = SceneParts.Text("CountdownTimer", whole);
            mediator.TeamMatchPanel = SceneParts.Make("TeamMatchPanel", whole);
            mediator.MyTeamPanel = SceneParts.Make("MyTeamPanel", mediator.TeamMatchPanel.transform);
            mediator.TheirTeamPanel = SceneParts.Make("TheirTeamPanel", mediator.TeamMatchPanel.transform);
            // Both match panels start inactive, so neither shows until code turns one on.
            mediator.TeamMatchPanel.SetActive(false);
            mediator.DeathMatchPanel = SceneParts.Make("DeathMatchPanel", whole);
            mediator.AllPlayerPanel = SceneParts.Make("AllPlayerPanel", mediator.DeathMatchPanel.transform);
            mediator.DeathMatchPanel.SetActive(false);
            // The back button panel hangs from the canvas, not from WholePanel, so it stays
            // visible when WholePanel is hidden.
            mediator.BackButtonPanel = SceneParts.Make("BackButtonPanel", canvas);

            // The player row template, with its nickname and level texts, is kept under the
            // canvas's Templates object.
            var line = SceneParts.Make<LobbyPlayerLine>("LobbyPlayerLine", SceneParts.Templates(canvas));
            line.PlayerNickname = SceneParts.Text("PlayerNickname", line.transform);
            line.PlayerLevelText = SceneParts.Text("PlayerLevelText", line.transform);
            mediator.lobbyPlayerLine = line.gameObject;

            mediator.LoaderPanel = SceneParts.Hidden("LoaderPanel", canvas);
            // The game mode text is wired into the loader panel's LoadingPanelScript.
            mediator.LoaderPanel.AddComponent<LoadingPanelScript>().GameModeText = SceneParts.Text("GameModeText", mediator.LoaderPanel.transform);
            // The tutorial panel and each mode's loader are created hidden.
            mediator.TutorialPanel = SceneParts.Hidden("TutorialPanel", canvas);
            mediator.TeamPlayLoader = SceneParts.Hidden("TeamPlayLoader", canvas);
            mediator.DeathMatchLoader = SceneParts.Hidden("DeathMatchLoader", canvas);
            mediator.BoostersDeathMatchLoader = SceneParts.Hidden("BoostersDeathMatchLoader", canvas);
        }
    }
}
