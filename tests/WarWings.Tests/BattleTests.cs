using System;
using System.Linq;
using GameServer;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Controllers;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using Xunit;

namespace WarWings.Tests
{
    /// <summary>
    /// The battle jobs from the start: spawning with a plane and a boost (J45), flying and
    /// fighting (J46), spectating (J47), leaving early (J48), the results and rewards (J49), the
    /// ad that doubles the tokens (J50) and the developer's jumps (J51); then the rules they rest
    /// on. The preset player, every tutorial step passed, takes Sparrow (index 1, team A) and Hawk
    /// into a team match on the desert with bots 2 and 3 beside him and bots 4 to 6 against him.
    /// </summary>
    public class BattleTests : IDisposable
    {
        private const string Spawn = "Canvas/SpawnGUI/";
        private const string Hud = "Canvas/GameplayHUD/";
        private const string Results = "Canvas/ResultsPanel/";
        private const string Rewards = "Canvas/RewardsPanel/";

        private readonly GameStart _game = new GameStart();
        private PlayerRecord _record;

        public void Dispose()
        {
            GameContext.Instance.GameMode = GameMode.Tdm;
            GameContext.Instance.MapName = "desert";
            GameContext.Instance.MatchInfo = null;
            _game.Dispose();
        }

        [Fact]
        public void Spawn_WithThePickedPlaneAndBoost_AtTheTeamsPoint_ShowsTheHud()
        {
            EnterTheMatch(p => p.Consumables.SpeedCount = 2);
            string screen = Screen();
            Assert.Contains(Spawn + "SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/PlaneName: Sparrow\n", screen);
            Assert.Contains(Spawn + "Boosts/Speed/Quantity: 2\n", screen);
            Assert.Contains(Spawn + "Boosts/Shield/Quantity: 0\n", screen);

            Tap("ConsumablesPanelInteractiveScript.SpeedConsClick");
            Tap("SpawnPlaneItem#2.OnClick");
            Assert.Contains(Spawn + "SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/PlaneName: Hawk\n", Screen());
            Tap("TeamMatchController.OnSpawnClick");
            screen = Screen();
            Assert.DoesNotContain(Spawn, screen);
            Assert.Contains(Hud + "PlayerHealthBar/Health: 800 / 800\n", screen);
            PlaneController me = Controller.GetMe();
            Assert.Equal(1, me.PlaneParameters.PlaneId);
            Assert.InRange(me.transform.position.x, -61, -59);
            Assert.Contains("[Analytics] Custom GameplayMatchPlane2 {player_level=1, plane_id=1", _game.Printed);
            Assert.True(_game.WaitUntil(() => _record.Player.Consumables.SpeedCount == 1, 5));
            Assert.Equal(1, GameContext.Instance.Player.Consumables.SpeedCount);
        }

        [Fact]
        public void Fight_TheJoystickSteers_TheButtonsFire_AndTheBotsFly()
        {
            EnterTheMatch();
            Tap("TeamMatchController.OnSpawnClick");
            PlaneController me = Controller.GetMe();
            Tap("JoyStickController.OnPointerDown 200,200");
            Tap("JoyStickController.OnDrag 200,250");
            _game.Runner.Execute("wait 1");
            Assert.True(me.transform.position.y > 40);

            Tap("FireButton.OnPointerDown 0,0");
            Assert.True(_game.WaitUntil(() => !Screen().Contains(Hud + "GunCapacity/AmmoCount: 35\n"), 5));
            Tap("FireButton.OnPointerUp 0,0");
            Tap("AbilityButton.OnPointerDown 0,0");
            Tap("AbilityButton.OnPointerUp 0,0");
            Assert.True(_game.WaitUntil(() => Screen().Contains(Hud + "AbilityCapacity/AmmoCount: 2/3\n"), 5));

            var bots = Controller.GetBots();
            Assert.Equal(5, bots.Count);
            Assert.True(_game.WaitUntil(() => bots.Any(b => b.PlaneParameters.IsFiring), 10));
            Assert.All(bots.Where(b => b != null), b => Assert.NotEqual(Mediator.GetSpawnPointGO(b.Team, SpawnPoint.SP1).transform.position, b.transform.position));
            Assert.DoesNotContain("Exception", _game.Printed);
        }

        [Fact]
        public void Spectate_TheArrowsFollowTheAllies_InTurn_FromTheSecond()
        {
            EnterTheMatch();
            Tap("TeamMatchController.OnSpawnClick");
            Tap("TeamMatchController.NextPlaneClick");
            var camera = Mediator.CameraController;
            Assert.Contains("Canvas/FollowingName: Bot3\n", Screen());
            Assert.Equal(3, camera.targetObjectTransform.GetComponent<PlaneController>().PlayerUniqueIndex);

            Tap("TeamMatchController.NextPlaneClick");
            Assert.Contains("Canvas/FollowingName: Pilot1\n", Screen());
            Tap("TeamMatchController.NextPlaneClick");
            Assert.Contains("Canvas/FollowingName: Bot2\n", Screen());
            Tap("TeamMatchController.PrevPlaneClick");
            Assert.Contains("Canvas/FollowingName: Pilot1\n", Screen());
        }

        [Fact]
        public void LeavingEarly_LeavesTheRoom_AndTheStartReturnsToTheHangar()
        {
            EnterTheMatch();
            Tap("TeamMatchController.OnSpawnClick");
            Tap("TeamMatchController.OnExitClicked");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            Assert.Contains("[Analytics] Custom GameplayMatchLeft", _game.Printed);
            Assert.Equal(PlayerStatus.InHangar, _game.Server.Photon.StatusOf("1"));
        }

        [Fact]
        public void Results_ContinueShowsTheRewards_AndClaimTakesThemToTheHangar()
        {
            long sc = _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.SC;
            PlayToTheResults();
            string screen = Screen();
            Assert.Contains(Results + "EndReason: Time is up\n", screen);
            Assert.Contains(Results + "MyTeamResults/ResultsLine(Clone)/NickName: Pilot1\n", screen);
            Assert.Contains(Results + "EnemyTeamResults/ResultsLine(Clone)/NickName: Bot4\n", screen);
            Assert.Contains(Results + "Rank: ", screen);

            Tap("TeamMatchController.ResultsContinue");
            Assert.True(_game.WaitUntil(() => Screen().Contains(Rewards + "RewardsContent/ScCard(Clone)/Quantity: "), 5));
            int reward = GameContext.Instance.MatchInfo.Event.Rewards.SC;
            Assert.Contains(Rewards + "RewardsContent/ScCard(Clone)/Quantity: " + reward + "\n", Screen());
            Assert.Contains(Rewards + "ClaimButton/Text: Claim\n", Screen());
            Assert.Equal(sc + reward, _record.Player.SC);

            Tap("TeamMatchController.ClaimmRewardOnClick");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            _game.Runner.RunFrame();
            Assert.Contains("Canvas/ProgressPanel/SCText: " + (sc + reward) + "\n", Screen());
        }

        [Fact]
        public void TheAd_DoublesTheTokenCard_AndTheServerGivesThemAgain()
        {
            PlayToTheResults();
            Tap("TeamMatchController.ResultsContinue");
            Assert.True(_game.WaitUntil(() => Screen().Contains(Rewards + "Getx2Button/Text: x2\n"), 5));
            uint tokens = GameContext.Instance.MatchInfo.Event.Rewards.Currencies[0].Value;
            long wallet = _record.Player.Wallet.GetAvailableQuantity(3);

            Tap("RewardsScript.Getx2Click");
            Assert.True(_game.WaitUntil(() => Screen().Contains(Rewards + "RewardsContent/SmallTokensCard(Clone)/Quantity: " + tokens * 2 + "\n"), 5));
            Assert.DoesNotContain(Rewards + "Getx2Button", Screen());
            Assert.Equal(wallet + tokens, _record.Player.Wallet.GetAvailableQuantity(3));
        }

        [Fact]
        public void TheDevelopersJump_LoadsItsScene_AfterTheTimerToggles()
        {
            EnterTheMatch();
            Tap("TeamMatchController.TimerClick");
            Tap("TeamMatchController.NextScreenTemp");
            Assert.Equal("ReSpawnScreen", GameStart.ActiveScene);
            Assert.DoesNotContain("tap:", _game.Printed);
        }

        [Fact]
        public void Hits_TakeTheTargetsHealth_DownToItsDestruction_AndTheBotTakesItsNextPlane()
        {
            EnterTheMatch();
            Tap("TeamMatchController.OnSpawnClick");
            PlaneController me = Controller.GetMe();
            PlaneController bot = Controller.AllPlanes.First(p => p.PlayerUniqueIndex == 4);
            me.OnDamageEnemyEvent.Invoke(4, WeaponClass.MachineGun, 0);
            Assert.True(_game.WaitUntil(() => bot.CurrentHealth < 800, 5));
            // Sparrow's gun does 12, 18 when critical; Hawk takes 90% of it, whole points shown.
            Assert.Contains(800 - bot.CurrentHealth, new[] { 10f, 16f });

            while (Controller.AllPlanes.Contains(bot))
            {
                me.OnDamageEnemyEvent.Invoke(4, WeaponClass.MachineGun, 0);
                _game.Runner.RunFrame();
            }

            Assert.True(_game.WaitUntil(() => Screen().Contains("Canvas/KillFeed/KillLine(Clone)/Action: <color=#79E73Eff>Pilot1</color> shot down <color=#F14141ff>Bot4</color>\n"), 2));
            Assert.Equal(8, Mediator.EnemyTeamPlanes.GetComponentsInChildren<Image>().Count(i => i.enabled));
            Assert.True(_game.WaitUntil(() => Controller.AllPlanes.Any(p => p.PlayerUniqueIndex == 4 && p.PlaneParameters.PlaneId == 3), 5));
        }

        [Fact]
        public void TheLastEnemyPlaneLost_EndsTheMatch_AndTheRankGoesToPlayerPrefs()
        {
            EnterTheMatch();
            Tap("TeamMatchController.OnSpawnClick");
            PlaneController me = Controller.GetMe();
            for (int frames = 0; !Screen().Contains(Results + "Result: "); frames++)
            {
                Assert.True(frames < 3000);
                foreach (byte enemy in new byte[] { 4, 5, 6 })
                    me.OnDamageEnemyEvent.Invoke(enemy, WeaponClass.MachineGun, 0);
                _game.Runner.RunFrame();
            }

            string screen = Screen();
            Assert.Contains(Results + "Result: Victory\n", screen);
            Assert.Contains(Results + "EndReason: Planes shot down\n", screen);
            Assert.Contains(Results + "MyTeamResults/ResultsLine(Clone)/NickName: Pilot1\n", screen);
            // All the enemy planes but none of their base: rank B of the data set.
            Assert.Contains(Results + "Rank: B\n", screen);
            Assert.Equal((int)Rank.B, PlayerPrefs.GetInt("LastReceivedRank"));
            Assert.Equal(1, PlayerPrefs.GetInt("RanksBCount"));
        }

        private static TeamMatchController Controller => UnityEngine.Object.FindObjectOfType<TeamMatchController>();

        private static GamePlayScreenMediator Mediator => UnityEngine.Object.FindObjectOfType<GamePlayScreenMediator>();

        /// <summary>
        /// A round of a second, which ends on time.
        /// </summary>
        private void PlayToTheResults()
        {
            _game.Server.Data.Storage.Parameters.First(p => p.Name == "RoundSeconds").Value = "1";
            EnterTheMatch();
            Tap("TeamMatchController.OnSpawnClick");
            Assert.True(_game.WaitUntil(() => Screen().Contains(Results + "Result: "), 20));
        }

        /// <summary>
        /// From the hangar of the preset player, set up on the server first, to the spawn screen of
        /// a team match with both his planes.
        /// </summary>
        private void EnterTheMatch(Action<Player> setUp = null)
        {
            GameContext.Instance.GameMode = GameMode.Tdm;
            GameContext.Instance.MapName = "desert";
            GameContext.Instance.MatchInfo = null;
            _record = _game.Server.Players.GetOrCreate(GameStart.PresetGuest);
            _record.Player.TutorialStatus = (TutorialStep)uint.MaxValue;
            setUp?.Invoke(_record.Player);
            _game.Launch(GameStart.PresetGuest);
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            _game.Runner.RunFrame();
            Tap("MainMenuController.onGoClicked");
            Tap("PlanesCollectionItem#1.OnClick");
            Tap("PlanesCollectionItem#2.OnClick");
            Tap("SquadPanelScript.OnGoClick");
            Assert.True(_game.WaitUntil(() => Screen().Contains(Spawn + "SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/"), 30));
            _game.Runner.RunFrame();
        }

        /// <summary>
        /// Taps as the button would, then runs a frame, so that what it starts has begun.
        /// </summary>
        private void Tap(string line)
        {
            _game.Runner.Execute("tap " + line);
            _game.Runner.RunFrame();
        }

        private string Screen()
        {
            int start = _game.Printed.Length;
            _game.Runner.Execute("screen");
            return _game.Printed.Substring(start);
        }
    }
}
