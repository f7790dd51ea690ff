// Part of the start: the MainTutorial scene (first flight and shooting lessons).
using UnityEngine;
using WarWings.CameraControllers;
using WarWings.Levels;
using WarWings.Mediators;
using WarWings.Weapons;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The battle mediator (found by the name "GamePlayMediator") with its plane factory and
    /// pools, the battle camera, the stalling border and the talk texts.
    /// </summary>
    public static class MainTutorialScene
    {
        public static void Build()
        {
            var mediator = SceneParts.Mediator<MainTutorialMediator, MainTutorialController>("GamePlayMediator");
            mediator.UsePlaneFactory = true;
            mediator.PoolManager = SceneParts.Make<PoolManager>("PoolManager");
            mediator.PoolManager.Mediator = mediator;
            SceneParts.Make("planeMainCamera", null, typeof(Camera), typeof(CameraController), typeof(CloudMover), typeof(AudioListener));
            SceneParts.Make<StallingBorderController>("StallingBorder");
            SceneParts.Make<LevelBorders>("LevelBorders");

            var canvas = SceneParts.Make("Canvas", null).transform;
            mediator.NpcTalkingArea = SceneParts.Make("NpcTalkingArea", canvas);
            mediator.NpcText = SceneParts.Text("NpcText", mediator.NpcTalkingArea.transform);
            mediator.MeTalkingArea = SceneParts.Make("MeTalkingArea", canvas);
            mediator.MeText = SceneParts.Text("MeText", mediator.MeTalkingArea.transform);
            var status = SceneParts.Text("StatusText", canvas);
            status.gameObject.SetActive(false);
            mediator.GetComponent<MainTutorialController>().StatusText = status;
        }
    }
}
