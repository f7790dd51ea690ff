// Part of the start: the BombTutorial scene (bomb training).
using System.Collections.Generic;
using UnityEngine;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The battle mediator (found by the name "GamePlayMediator") in the tutorials' field, the
    /// guide's text, the panel that starts a run, the status text and the rock targets: one a
    /// second, 40 units ahead of the plane on the ground, as wide as the plane flies in that time,
    /// so that the rocks make a row a bomb lands on; three hits to pass.
    /// </summary>
    public static class BombTutorialScene
    {
        public static void Build()
        {
            var mediator = SceneParts.Mediator<BombTutorialMediator, BombTutorialController>("GamePlayMediator");
            var controller = mediator.GetComponent<BombTutorialController>();
            var canvas = SceneParts.Make("Canvas", null).transform;
            var prefabs = SceneParts.Templates(null);
            mediator.Spawn = MainTutorialScene.Field(mediator, canvas, prefabs);
            mediator.ForLocalize = new List<Localized>();

            mediator.ObstaclesGroup = SceneParts.Make("Obstacles", null);
            mediator.BombObstaclePrefab = Rock(prefabs);
            controller.BombObstaclesToHit = 3;
            controller.BombOstaclesFrequencySec = 1;
            controller.FirstTargetInSec = 1;
            controller.BombObstaclesStartPointX = 40;
            controller.BombTutorialStatusKey = "bombtutorial_status";

            mediator.BombTutorialPanel = MainTutorialScene.Panel("BombTutorialPanel", canvas, mediator, "bombtutorial_tap");
            mediator.NpcTalkingArea = SceneParts.Make("NpcTalkingArea", canvas);
            mediator.NpcText = SceneParts.Text("NpcText", mediator.NpcTalkingArea.transform);
            mediator.NpcTalkingArea.SetActive(false);
            mediator.StatusText = SceneParts.Text("StatusText", canvas);
            mediator.StatusText.gameObject.SetActive(false);
        }

        /// <summary>
        /// The rock, tagged "bombtarget", carries the trigger box (square, so that its turn keeps it
        /// 20 units wide at least) and two target variants to show one of.
        /// </summary>
        static GameObject Rock(Transform prefabs)
        {
            var rock = SceneParts.Make<BombTargetController>("Rock", prefabs);
            rock.gameObject.tag = "bombtarget";
            rock.Health = 100;
            rock.Targets = new List<GameObject> { SceneParts.Make("Target1", rock.transform), SceneParts.Make("Target2", rock.transform) };
            var box = rock.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(20, 10, 20);
            box.isTrigger = true;
            return rock.gameObject;
        }
    }
}
