// Part of the start: the MainTutorial scene (first flight and shooting lessons).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WarWings.CameraControllers;
using WarWings.Controls;
using WarWings.Host.Prefabs;
using WarWings.Levels;
using WarWings.Mediators;
using WarWings.Weapons;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The battle mediator (found by the name "GamePlayMediator") in the field both tutorials fly
    /// in, the talk texts, the comic, the two lessons' help panels and their targets: balloons to
    /// fly through and flying tanks of two bullets' health to shoot, one a second 40 units ahead of
    /// the plane, three of each to pass (the shooting lesson takes the flight's number and height
    /// spread too).
    /// </summary>
    public static class MainTutorialScene
    {
        public static void Build()
        {
            var mediator = SceneParts.Mediator<MainTutorialMediator, MainTutorialController>("GamePlayMediator");
            var controller = mediator.GetComponent<MainTutorialController>();
            var canvas = SceneParts.Make("Canvas", null).transform;
            var prefabs = SceneParts.Templates(null);
            mediator.Spawn = Field(mediator, canvas, prefabs);
            mediator.ForLocalize = new List<Localized>();

            controller.ObstaclesGroup = SceneParts.Make("Obstacles", null);
            controller.FlightObstaclePrefab = Target("Balloon", "tutorialtarget", prefabs);
            var tank = Target("FlyingTank", "flyingtank", prefabs).AddComponent<FlyingTankController>();
            tank.Health = 24;
            controller.ShootObstaclePrefab = tank.gameObject;
            controller.FlightObstaclesToHit = 3;
            controller.ShootObstaclesToHit = 2;
            controller.FlightOstaclesFrequencySec = controller.ShootOstaclesFrequencySec = 1;
            controller.FlightObstaclesYDelta = 1;
            controller.FlightObstaclesStartPointX = controller.ShootObstaclesStartPointX = 40;
            controller.FlightTutorialStatusKey = "tutorial_flightstatus";
            controller.ShootTutorialStatusKey = "tutorial_shootstatus";

            mediator.ComixPanel = Panel("ComixPanel", canvas, mediator, "tutorial_start");
            mediator.ComixPanel.SetActive(true);
            mediator.FlightTutorialPanel = Panel("FlightTutorialPanel", canvas, mediator, "tutorial_flighttutorialhelp");
            mediator.ShotTutorialPanel = Panel("ShotTutorialPanel", canvas, mediator, "tutorial_shoottutorialhelp");
            mediator.NpcTalkingArea = SceneParts.Make("NpcTalkingArea", canvas);
            mediator.NpcText = SceneParts.Text("NpcText", mediator.NpcTalkingArea.transform);
            mediator.NpcTalkingArea.SetActive(false);
            mediator.MeTalkingArea = SceneParts.Make("MeTalkingArea", canvas);
            mediator.MeText = SceneParts.Text("MeText", mediator.MeTalkingArea.transform);
            mediator.MeTalkingArea.SetActive(false);
            controller.StatusText = SceneParts.Text("StatusText", canvas);
            controller.StatusText.gameObject.SetActive(false);
        }

        /// <summary>
        /// What both tutorials fly in: the plane factory, the pool manager with the weapons' pools,
        /// the battle camera, the stalling border, level borders that leave the course room along
        /// x, the ground along them, tagged "terminator", 5 units high where a diving plane levels
        /// off, and the joystick and the fire and ability buttons, hidden until a lesson shows them.
        /// Returns the spawn point, 30 units up, where the plane starts each run heading along x.
        /// </summary>
        public static Transform Field(GamePlayScreenMediator mediator, Transform canvas, Transform prefabs)
        {
            mediator.UsePlaneFactory = true;
            mediator.PoolManager = SceneParts.Make<PoolManager>("PoolManager");
            mediator.PoolManager.Mediator = mediator;
            WeaponPools.Add(mediator.PoolManager, prefabs);
            SceneParts.Make("planeMainCamera", null, typeof(Camera), typeof(CameraController), typeof(CloudMover), typeof(AudioListener));
            SceneParts.Make<StallingBorderController>("StallingBorder");

            var borders = SceneParts.Make<LevelBorders>("LevelBorders");
            borders.leftBorderObject = SceneParts.Point("Left", borders.transform, -100, 0);
            borders.rightBorderObject = SceneParts.Point("Right", borders.transform, 5000, 0);
            borders.topBorderObject = SceneParts.Point("Top", borders.transform, 0, 150);
            borders.bottomBorderObject = SceneParts.Point("Bottom", borders.transform, 0, 0);
            borders.stallingAltitudeObject = SceneParts.Point("StallingAltitude", borders.transform, 0, 60);
            var ground = SceneParts.Make("Ground", null, typeof(BoxCollider));
            ground.tag = "terminator";
            ground.transform.position = new Vector3(2450, 0, 0);
            ground.GetComponent<BoxCollider>().size = new Vector3(5200, 10, 10);

            mediator.Joystick = SceneParts.Joystick(canvas);
            mediator.Joystick.gameObject.SetActive(false);
            mediator.FireButton = SceneParts.Make<FireButton>("FireButton", canvas);
            mediator.FireButton.gameObject.SetActive(false);
            mediator.AbilityButton = SceneParts.Make<AbilityButton>("AbilityButton", canvas);
            mediator.AbilityButton.gameObject.SetActive(false);
            return SceneParts.Point("Spawn", null, 0, 30);
        }

        /// <summary>
        /// A hidden panel with a text the mediator localizes by key.
        /// </summary>
        public static GameObject Panel(string name, Transform canvas, MediatorBase mediator, string key)
        {
            var panel = SceneParts.Make(name, canvas);
            var text = SceneParts.Make("Text", panel.transform, typeof(Text), typeof(Localized));
            text.GetComponent<Localized>().LocKey = key;
            mediator.ForLocalize.Add(text.GetComponent<Localized>());
            panel.SetActive(false);
            return panel;
        }

        /// <summary>
        /// A tagged trigger box of 4 units, larger than the course's random height offset.
        /// </summary>
        static GameObject Target(string name, string tag, Transform prefabs)
        {
            var target = SceneParts.Make(name, prefabs, typeof(BoxCollider));
            target.tag = tag;
            target.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
            target.GetComponent<BoxCollider>().isTrigger = true;
            return target;
        }
    }
}
