// Part of the start: the scene and resource tables that stand in for the game's built scenes and prefabs.
using UnityEngine;
using UnityEngine.SceneManagement;
using WarWings.Host.Prefabs;
using WarWings.Host.Scenes;
using WarWings.Network;
using WarWings.SceneControllers;

namespace WarWings.Host
{
    public static class HostTables
    {
        /// <summary>
        /// The company-logo scene, loaded first; it starts the services and goes on to AppStart.
        /// </summary>
        public const string FirstScene = "CompanyLogo";

        /// <summary>
        /// Fills SceneManager.SceneBuilders and Resources.Table. The scenes without code are empty.
        /// </summary>
        public static void Fill()
        {
            var scenes = SceneManager.SceneBuilders;
            scenes[FirstScene] = () => SceneParts.Make<CompanyLogoController>("CompanyLogo");
            scenes["AppStart"] = AppStartScene.Build;
            scenes["MainTutorial"] = MainTutorialScene.Build;
            scenes["MainScreen"] = MainScreenScene.Build;
            scenes["BombTutorial"] = BombTutorialScene.Build;
            scenes["Cinema"] = CinemaScene.Build;
            scenes["SquadScreen"] = SquadScreenScene.Build;
            scenes["LobbyScreen"] = LobbyScreenScene.Build;
            foreach (var map in MapScene.Names)
                scenes[map] = MapScene.Build;
            scenes["TeamMatchScreen"] = MatchScreenScene.BuildTeamMatch;
            scenes["DeathMatchScreen"] = MatchScreenScene.BuildDeathMatch;
            foreach (var name in new[] { "WhatsNew", "SettingsScreen", "BankScreen", "CreateJoinRoomScreen", "EnterRoomScreen", "SpawnScreen", "ReSpawnScreen", "ResultScreen", "SkipTimerScreen" })
                scenes[name] = () => { };

            var resources = Resources.Table;
            resources["NetworkManager"] = () => new GameObject("NetworkManager", typeof(NetworkManager));
            resources["ConnectionManager"] = () => new GameObject("ConnectionManager", typeof(ConnectionManager));
            resources["StaticResourceController"] = StaticResourcesPrefab.Build;
            resources["PlaneComponents/SpeedTrail"] = () => new GameObject("SpeedTrail", typeof(TrailRenderer));
            for (int modelId = 1; modelId <= 4; modelId++)
                resources["planes/" + modelId + "/planePrefab"] = PlanePrefab.Build;
        }
    }
}
