using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MS.Data.Entity;
using planeControllers.BotControllers;
using planeControllers.BotControllers.aiActions;
using UnityEngine;
using WarWings.Context;
using WarWings.Controllers;
using WarWings.PlaneControllers;
using Xunit;

namespace WarWings.Tests
{
    /// <summary>
    /// The bots' rules in a match: a bot fires its gun and its rockets at an enemy straight ahead
    /// in range, whichever way that enemy faces; it swerves from a plane too close, wherever that
    /// plane is in the list of planes, and never from itself; a bomber keeps the sequences its
    /// start gave it. The preset player, every tutorial step passed, enters a team match on the
    /// desert with bots 2 and 3 beside him and bots 4 to 6 against him, who fly Hawk first; the
    /// bots are placed where a rule needs them, and the game's frames run their AI.
    /// </summary>
    public class BattleBotTests : IDisposable
    {
        private const string Spawn = "Canvas/SpawnGUI/";

        private readonly GameStart _game = new GameStart();

        public void Dispose()
        {
            GameContext.Instance.GameMode = GameMode.Tdm;
            GameContext.Instance.MapName = "desert";
            GameContext.Instance.MatchInfo = null;
            _game.Dispose();
        }

        [Fact]
        public void ABot_FiresItsGunAndRockets_AtAnEnemyStraightAhead_WhicheverWayTheEnemyFaces()
        {
            EnterTheMatch();
            PlaneController bot = Bot(4);
            // The enemy it chases, held head-on 35 units ahead of it, whichever way their AI would
            // turn them, below Hawk's stalling height and away from the others: in range of the
            // gun (45 units, 15°) and of Hawk's rockets (40 units, 10°).
            PlaneController enemy = bot.BotController.GetTarget().GetComponent<PlaneController>();
            bool gun = false, rockets = false;
            for (int frames = 0; frames < 30; frames++)
            {
                Place(bot, 0, 40, Vector3.right);
                Place(enemy, 35, 40, Vector3.left);
                _game.Runner.RunFrame();
                gun |= bot.PlaneParameters.IsFiring;
                rockets |= bot.PlaneParameters.IsAbilityFiring;
            }

            Assert.True(gun);
            Assert.True(rockets);
        }

        [Fact]
        public void ABot_SwervesFromAPlaneTooClose_WhereverItIsInTheList_AndNeverFromItself()
        {
            EnterTheMatch();
            List<PlaneController> planes = Bot(4).BotController.GetAllAlivePlanes().Select(p => p.GetComponent<PlaneController>()).ToList();
            // Every plane held at its point, the second and third of the bots' list of planes
            // within 5 units of each other, the first alone; a swerve is checked every 2.5 seconds.
            var points = new[] { new Vector2(-100, 40), new Vector2(0, 45), new Vector2(2, 46), new Vector2(50, 38), new Vector2(100, 52) };
            PlaneController first = planes[0], bot = planes[1];
            bool swerved = false, firstSwerved = false;
            for (int frames = 0; frames < 4 * 30; frames++)
            {
                for (int i = 0; i < planes.Count; i++)
                    planes[i].transform.position = new Vector3(points[i].x, points[i].y, planes[i].transform.position.z);
                _game.Runner.RunFrame();
                swerved |= IsSwerve(bot.MovementController.targetDirectionAngle);
                firstSwerved |= IsSwerve(first.MovementController.targetDirectionAngle);
            }

            Assert.True(swerved);
            Assert.False(firstSwerved);
        }

        [Fact]
        public void ABomberBot_KeepsItsBombingSequences_AndItsSwerve_AfterItsFirstTicks()
        {
            // The bots of the team match fly Bison, the data set's bomber, first.
            _game.Server.Data.Storage.BotsConfigs.First(b => b.Id == 1).Plane1Id = 2;
            EnterTheMatch();
            PlaneController bot = Bot(4);
            Assert.Equal(PlaneClass.Bomber, bot.PlaneParameters.PlaneClass);
            _game.Runner.Execute("wait 1");

            // The pipeline is the bot's own: no frame shows it. A start lays each sequence once, so
            // the bombing ones and the swerve are there as often as the gun's.
            List<Type> pipeline = Pipeline(bot);
            int starts = pipeline.Count(t => t == typeof(ManageGunFIre));
            Assert.Equal(starts, pipeline.Count(t => t == typeof(MoveToBombingLocation)));
            Assert.Equal(starts, pipeline.Count(t => t == typeof(OpenBombFire)));
            Assert.Equal(starts, pipeline.Count(t => t == typeof(RandomMovementIfTooClose)));
        }

        private static TeamMatchController Controller => UnityEngine.Object.FindObjectOfType<TeamMatchController>();

        private static PlaneController Bot(byte index)
        {
            return Controller.AllPlanes.First(p => p != null && p.PlayerUniqueIndex == index);
        }

        /// <summary>
        /// The plane at that point, heading that way.
        /// </summary>
        private static void Place(PlaneController plane, float x, float y, Vector3 heading)
        {
            plane.transform.position = new Vector3(x, y, plane.transform.position.z);
            plane.MovementController.ForceDirection(heading);
        }

        /// <summary>
        /// The headings a swerve takes, 30 to 330 degrees in steps of 30.
        /// </summary>
        private static bool IsSwerve(float angle)
        {
            return angle != 0 && angle % 30 == 0;
        }

        private static List<Type> Pipeline(PlaneController bot)
        {
            object pipeLine = typeof(BotController).GetField("_pipeLine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bot.BotController);
            var actions = (IEnumerable)typeof(AiPipeLine).GetField("AiActions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pipeLine);
            return actions.Cast<AiActionContainer>().Select(c => c.AiAction.GetType()).ToList();
        }

        /// <summary>
        /// From the hangar of the preset player to the spawn screen of a team match on the desert,
        /// with both his planes, where the bots have taken off.
        /// </summary>
        private void EnterTheMatch()
        {
            GameContext.Instance.GameMode = GameMode.Tdm;
            GameContext.Instance.MapName = "desert";
            GameContext.Instance.MatchInfo = null;
            _game.OpenHangar(r => r.Player.TutorialStatus = (TutorialStep)uint.MaxValue);
            _game.Tap("MainMenuController.onGoClicked");
            _game.Tap("PlanesCollectionItem#1.OnClick");
            _game.Tap("PlanesCollectionItem#2.OnClick");
            _game.Tap("SquadPanelScript.OnGoClick");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Spawn + "SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/"), 30));
            _game.Runner.RunFrame();
        }
    }
}
