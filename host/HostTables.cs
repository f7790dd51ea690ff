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
        /// Fills SceneManager.SceneBuilders and Resources.Table. The scenes without code are empty,
        /// and so for now are those whose jobs are still to come (bomb training, squad, lobby,
        /// battle controls).
        /// </summary>
        public static void Fill()
        {
            var scenes = SceneManager.SceneBuilders;
            scenes[FirstScene] = () => SceneParts.Make<CompanyLogoController>("CompanyLogo");
            scenes["AppStart"] = AppStartScene.Build;
            scenes["MainTutorial"] = MainTutorialScene.Build;
            scenes["MainScreen"] = MainScreenScene.Build;
            foreach (var name in new[] { "BombTutorial", "WhatsNew", "SettingsScreen", "BankScreen", "SquadScreen", "LobbyScreen", "CreateJoinRoomScreen", "EnterRoomScreen", "SpawnScreen", "TeamMatchScreen", "DeathMatchScreen", "ReSpawnScreen", "ResultScreen", "SkipTimerScreen" })
                scenes[name] = () => { };

            var resources = Resources.Table;
            resources["NetworkManager"] = () => new GameObject("NetworkManager", typeof(NetworkManager));
            resources["ConnectionManager"] = () => new GameObject("ConnectionManager", typeof(ConnectionManager));
            resources["StaticResourceController"] = () => new GameObject("StaticResourceController", typeof(StaticResourceController));
            resources["PlaneComponents/SpeedTrail"] = () => new GameObject("SpeedTrail", typeof(TrailRenderer));
            for (int modelId = 1; modelId <= 4; modelId++)
                resources["planes/" + modelId + "/planePrefab"] = PlanePrefab.Build;
        }
    }
}
