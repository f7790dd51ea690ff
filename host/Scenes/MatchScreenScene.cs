// Part of the start: the TeamMatchScreen and DeathMatchScreen scenes, the controls laid over a map.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WarWings.BuildingsControllers;
using WarWings.Controllers;
using WarWings.Controls;
using WarWings.Host.Prefabs;
using WarWings.Mediators;
using WarWings.Weapons;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The battle mediator (found by the name "GamePlayMediator") with the mode's controller, its
    /// plane factory and pools, the planes' group, the "waiting for other players" text, the
    /// hidden HUD with the joystick and the buttons, the hidden spawn screen with the plane tiles
    /// of the squad and a ten-second auto-spawn, the hangars a team match puts on the map's hangar
    /// points (tagged "hangar", with a box to hit), the battle's HUD (BattleHud) and the mode's
    /// results with the rewards (BattleResults).
    /// </summary>
    public static class MatchScreenScene
    {
        public static void BuildTeamMatch()
        {
            Build<TeamMatchController, ResultsScript>();
        }

        public static void BuildDeathMatch()
        {
            Build<DeathmatchController, ResultsDmScript>();
        }

        static void Build<TController, TResults>() where TController : GamePlayScreenControllerBase where TResults : ResultsPanelBase
        {
            var mediator = SceneParts.Mediator<GamePlayScreenMediator, TController>("GamePlayMediator");
            mediator.Controller = mediator.GetComponent<TController>();
            var templates = SceneParts.Templates(null);
            mediator.UsePlaneFactory = true;
            mediator.PoolManager = SceneParts.Make<PoolManager>("PoolManager");
            mediator.PoolManager.Mediator = mediator;
            WeaponPools.Add(mediator.PoolManager, templates);
            mediator.PlanesGroup = SceneParts.Make("PlanesGroup", null);
            mediator.HangarPrefabs = new List<GameObject> { Hangar("Hangar1", templates), Hangar("Hangar2", templates) };

            var canvas = SceneParts.Make("Canvas", null).transform;
            mediator.CanvasTransform = canvas;
            mediator.WaitingForOtherPlayersText = SceneParts.Text("WaitingForOtherPlayersText", canvas, "WAITING FOR OTHER PLAYERS...");
            mediator.GameplayHUD = SceneParts.Make("GameplayHUD", canvas);
            mediator.Joystick = SceneParts.Joystick(mediator.GameplayHUD.transform);
            mediator.FireButton = SceneParts.Make<FireButton>("FireButton", mediator.GameplayHUD.transform);
            mediator.AbilityButton = SceneParts.Make<AbilityButton>("AbilityButton", mediator.GameplayHUD.transform);
            mediator.StallingButton = SceneParts.Make<StallingButton>("StallingButton", mediator.GameplayHUD.transform);
            mediator.GameplayHUD.SetActive(false);

            mediator.SpawnGUI = SceneParts.Make("SpawnGUI", canvas);
            mediator.SpawnPlanePanel = SceneParts.Make<SpawnPlanePanel>("SpawnPlanePanel", mediator.SpawnGUI.transform);
            mediator.SpawnPlanePanel.AutoSpawnSeconds = 10;
            var item = SceneParts.Make<SpawnPlaneItem>("SpawnPlaneItem", templates);
            item.PlaneNamePanel = SceneParts.Make("PlaneNamePanel", item.transform);
            item.PlaneName = SceneParts.Text("PlaneName", item.PlaneNamePanel.transform);
            item.CheckImage = SceneParts.Make("CheckImage", item.transform);
            mediator.SpawnPlanePanel.SpawnPlaneItem = item.gameObject;
            SceneParts.Text("Text", SceneParts.Make<Button>("SpawnButton", mediator.SpawnGUI.transform).transform, "SPAWN");
            mediator.SpawnGUI.SetActive(false);
            BattleHud.Build(mediator, canvas, templates);
            BattleResults.Build<TResults>(mediator, canvas, templates);
        }

        /// <summary>
        /// A hangar with the label point its health label and its marker follow.
        /// </summary>
        static GameObject Hangar(string name, Transform templates)
        {
            var hangar = SceneParts.Make<HangarController>(name, templates);
            hangar.NameTextPointer = SceneParts.Make("LabelPoint", hangar.transform);
            hangar.gameObject.tag = "hangar";
            hangar.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 6, 10);
            return hangar.gameObject;
        }
    }
}
