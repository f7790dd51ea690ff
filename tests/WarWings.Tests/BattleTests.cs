using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using GameServer;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using planeControllers.BotControllers;
using planeControllers.BotControllers.aiActions;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Controllers;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;
using Xunit;

namespace WarWings.Tests
{
    /// <summary>
    /// The battle jobs from the start: spawning with a plane and a boost (J45), flying and
    /// fighting (J46), spectating (J47), leaving early (J48), the results and rewards (J49), the
    /// ad that doubles the tokens (J50) and the developer's jumps (J51); then the rules they rest
    /// on. The preset player, every tutorial step passed, takes Sparrow (index 1, team A) and Hawk
    /// into a team match on the desert with bots 2 and 3 beside him and bots 4 to 6 against him;
    /// the ad is seen after a death match, and another player of his squad, played by the test
    /// over its own Photon link, takes index 1 before him. The bots' rules: a bot fires its gun and
    /// rockets at an enemy straight ahead whichever way that enemy faces, swerves from a plane too
    /// close wherever it is in the list and never from itself, and a bomber keeps the sequences
    /// its start gave it; the bots are placed where a rule needs them.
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
            GameContext.Instance.GameMode = GameMode.TeamPlay;
            GameContext.Instance.MapName = "desert";
            GameContext.Instance.MatchInfo = null;
            _game.Dispose();
        }

        [Fact]
        public void Spawn_WithThePickedPlaneAndBoost_AtTheTeamsPoint_ShowsTheHud()
        {
            EnterTheMatch(p => p.Consumables.SpeedCount = 2);
            string screen = _game.Screen();
            Assert.Contains(Spawn + "SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/PlaneName: Sparrow\n", screen);
            Assert.Contains(Spawn + "Boosts/Speed/Quantity: 2\n", screen);
            Assert.Contains(Spawn + "Boosts/Shield/Quantity: 0\n", screen);

            _game.Tap("ConsumablesPanelInteractiveScript.SpeedConsClick");
            _game.Tap("SpawnPlaneItem#2.OnClick");
            Assert.Contains(Spawn + "SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/PlaneName: Hawk\n", _game.Screen());
            _game.Tap("TeamMatchController.OnSpawnClick");
            screen = _game.Screen();
            Assert.DoesNotContain(Spawn, screen);
            Assert.Contains(Hud + "PlayerHealthBar/Health: 800 / 800\n", screen);
            PlaneController me = Controller.GetMe();
            Assert.Equal(1, me.PlaneParameters.PlaneId);
            Assert.InRange(me.transform.position.x, -61, -59);
            Assert.Contains("[Analytics] Custom GameplayMatchPlane2 {player_level=1, plane_id=1", _game.Printed);
            // The boost taken at spawn works on the player's own plane too.
            Assert.Equal(ConsumableType.Speed, me.ActiveConsumable.Type);
            Assert.True(_game.WaitUntil(() => _record.Player.Consumables.SpeedCount == 1, 5));
            Assert.Equal(1, GameContext.Instance.Player.Consumables.SpeedCount);
        }

        [Fact]
        public void Fight_TheJoystickSteers_TheButtonsFire_AndTheBotsFly()
        {
            EnterTheMatch();
            _game.Tap("TeamMatchController.OnSpawnClick");
            PlaneController me = Controller.GetMe();
            _game.Tap("JoyStickController.OnPointerDown 200,200");
            _game.Tap("JoyStickController.OnDrag 200,250");
            _game.Runner.Execute("wait 1");
            Assert.True(me.transform.position.y > 40);
            // Nose up, the stall lasts its three seconds, in which the ability is kept back.
            _game.Tap("StallingButton.OnPointerUp 0,0");
            Assert.True(me.PlaneIsStalling());
            _game.Runner.Execute("wait 3");

            _game.Tap("FireButton.OnPointerDown 0,0");
            Assert.True(_game.WaitUntil(() => !_game.Screen().Contains(Hud + "GunCapacity/AmmoCount: 35\n"), 5));
            _game.Tap("FireButton.OnPointerUp 0,0");
            // Still nose up above StallingHeight, the plane stalls again whenever a stall ends: the
            // press comes between two. Held until used: the ability's timer takes its first charge
            // on its own thread.
            Assert.True(_game.WaitUntil(() => !me.PlaneIsStalling(), 5));
            _game.Tap("AbilityButton.OnPointerDown 0,0");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Hud + "AbilityCapacity/AmmoCount: 2/3\n"), 5));
            _game.Tap("AbilityButton.OnPointerUp 0,0");

            // A bot that crashed is back in its next plane at once.
            var bots = Controller.GetBots();
            Assert.True(_game.WaitUntil(() => (bots = Controller.GetBots()).Count == 5, 5));
            Assert.True(_game.WaitUntil(() => bots.Any(b => b.PlaneParameters.IsFiring), 10));
            Assert.All(bots.Where(b => b != null), b => Assert.NotEqual(Mediator.GetSpawnPointGO(b.Team, SpawnPoint.SpawnPoint1).transform.position, b.transform.position));
            Assert.DoesNotContain("Exception", _game.Printed);
        }

        [Fact]
        public void Fire_HeldAtTheNearestBot_ShootsAtTheGunsRate_AndAHitShowsItsDamage()
        {
            EnterTheMatch();
            // The gun's timer runs on the wall clock, as the start's frames do.
            _game.Runner.KeepPace = true;
            _game.Tap("TeamMatchController.OnSpawnClick");
            PlaneController me = Controller.GetMe();
            // Bullets hit the allies in their way too, which the server leaves unharmed.
            var hit = new List<(PlaneController plane, float health)>();
            me.OnDamageEnemyEvent.Subscribe((index, weapon, distance) =>
                hit.AddRange(Controller.AllPlanes.Where(p => p != null && p.PlayerUniqueIndex == index && p.Team != me.Team).Select(p => (p, p.CurrentHealth))));
            _game.Tap("JoyStickController.OnPointerDown 200,200");
            var clock = System.Diagnostics.Stopwatch.StartNew();
            _game.Tap("FireButton.OnPointerDown 0,0");
            // Sparrow's clip of 35 falls by 8 rounds a second at most, the first at once; a busy
            // machine may fire fewer.
            Assert.True(AimAtTheNearestEnemy(me, 10, () =>
            {
                int fired = 35 - int.Parse(_game.Screen().Split('\n').First(l => l.StartsWith(Hud + "GunCapacity/AmmoCount: ")).Split(' ')[1]);
                Assert.InRange(fired, 0, 8 * clock.Elapsed.TotalSeconds + 2);
                return fired >= 12;
            }));

            // A number lasts a second, and the bots fire too: the damage of a new hit is shown.
            hit.Clear();
            Assert.True(AimAtTheNearestEnemy(me, 30, () => hit.Count > 0));
            (PlaneController bot, float health) = hit[0];
            Assert.True(_game.WaitUntil(() => bot.CurrentHealth < health, 5));
            Assert.Contains("Canvas/FlyingNumbers_(Enabled)/Value: ", _game.Screen());
        }

        [Fact]
        public void AnotherPlayer_IsAskedForWhenUnseen_MovesByHisData_AndHisNextPlaneComesWithHisSpawn()
        {
            using (TcpClient link = EnterTheMatchWithTheOtherPlayer())
            {
                // His first spawn reaches the server only, as when this client was still loading
                // the map: his plane data makes it ask for his plane, shown where he said he was.
                Room room = _game.Server.Photon.RoomOf("2");
                lock (room.Match)
                    room.Match.Raised(room.Members.First(m => m.UserId == "2"), Frame(new SpawnedEvent(1, 3, 1)));
                Raise(link, Moved(0, 50));
                Assert.True(_game.WaitUntil(() => Other() != null, 5));
                PlaneController plane = Other();
                Assert.Equal(3, plane.PlaneParameters.PlaneId);
                Assert.NotNull(plane.GetComponent<NetworkInputController>());
                Assert.True(Vector3.Distance(plane.transform.position, new Vector3(0, 50, plane.transform.position.z)) < 2);
                Raise(link, Moved(30, 70));
                Assert.True(_game.WaitUntil(() => Vector3.Distance(plane.transform.position, new Vector3(30, 70, -4.64f)) < 2, 2));

                // He crashes; his next plane comes with his spawn, filled in by the server.
                Raise(link, new DamageEvent(1, 1, WeaponClass.Terminator, 0));
                Assert.True(_game.WaitUntil(() => Other() == null, 5));
                Raise(link, new SpawnedEvent(1, 1, 1));
                Assert.True(_game.WaitUntil(() => Other() != null, 5));
                Assert.Equal(1, Other().PlaneParameters.PlaneId);
                Assert.NotNull(Other().GetComponent<NetworkInputController>());
                Assert.DoesNotContain("Exception", _game.Printed);
            }
        }

        [Fact]
        public void AnotherPlayer_SpendsAChargeOnHisUseNotHisStop_AndHisBombIsPooledAtItsFirstHit()
        {
            using (TcpClient link = EnterTheMatchWithTheOtherPlayer())
            {
                Raise(link, new SpawnedEvent(1, 3, 1));
                Assert.True(_game.WaitUntil(() => Other() != null, 5));
                PlaneController plane = Other();
                // His stop leaves his Sparrow's three charges here, as the move he sends after it
                // shows.
                Raise(link, new StopAbilityEvent(1));
                Raise(link, Moved(30, 70));
                Assert.True(_game.WaitUntil(() => Vector3.Distance(plane.transform.position, new Vector3(30, 70, -4.64f)) < 2, 5));
                Assert.Equal(3, plane.PlaneParameters.CurrentAbilityClipSize);

                // His use, low over their first hangar, spends one: the bomb it drops here explodes
                // on the hangar's box and goes back to its pool at once.
                int explosions = 0;
                UnityEngine.Object.FindObjectsOfType<Pool>().First(p => p.PoolName == Mediator.ResourceController.BombExplosionPoolName)
                    .UnitEnabled.Subscribe(unit => explosions++);
                Raise(link, Moved(97, 5));
                Raise(link, new UseAbilityEvent(1));
                Assert.True(_game.WaitUntil(() => plane.PlaneParameters.CurrentAbilityClipSize == 2, 5));
                Assert.True(_game.WaitUntil(() => explosions > 0, 5));
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<NewBombProjectileController>());
            }
        }

        [Fact]
        public void AnotherPlayer_StallsOnHisEvent_AndFliesOnAtOnceOnHisStallsEnd()
        {
            using (TcpClient link = EnterTheMatchWithTheOtherPlayer())
            {
                Raise(link, new SpawnedEvent(1, 3, 1));
                Assert.True(_game.WaitUntil(() => Other() != null, 5));
                PlaneController plane = Other();
                // A stall lasts its three seconds on the wall clock, as the frames do now.
                _game.Runner.KeepPace = true;
                Raise(link, new StallingActivatedEvent(1));
                Assert.True(_game.WaitUntil(() => plane.PlaneIsStalling(), 5));
                Raise(link, new StallingDeactivatedEvent(1));
                Assert.True(_game.WaitUntil(() => !plane.PlaneIsStalling(), 1));
            }
        }

        [Fact]
        public void Spectate_OpensWithTheLastPlaneLost_AndTheArrowsFollowTheAllies_InTurn_FromTheSecond()
        {
            EnterTheMatch();
            for (int plane = 0; plane < 2; plane++)
            {
                _game.Tap("TeamMatchController.OnSpawnClick");
                PlaneController me = Controller.GetMe();
                Assert.DoesNotContain("Canvas/NoPlanesRemainingPanel/", _game.Screen());
                me.OnDamageEnemyEvent.Invoke(me.PlayerUniqueIndex, WeaponClass.Terminator, 0);
                Assert.True(_game.WaitUntil(() => Controller.GetMe() == null, 5));
            }

            string screen = _game.Screen();
            Assert.Contains("Canvas/NoPlanesRemainingPanel/Text: NO PLANES LEFT\n", screen);
            Assert.Contains("Canvas/FollowingName: Bot3\n", screen);
            Assert.Equal(3, Mediator.CameraController.targetObjectTransform.GetComponent<PlaneController>().PlayerUniqueIndex);
            _game.Tap("TeamMatchController.NextPlaneClick");
            Assert.Contains("Canvas/FollowingName: Bot2\n", _game.Screen());
            _game.Tap("TeamMatchController.PrevPlaneClick");
            Assert.Contains("Canvas/FollowingName: Bot3\n", _game.Screen());
        }

        [Fact]
        public void LeavingEarly_LeavesTheRoom_AndTheStartReturnsToTheHangar()
        {
            EnterTheMatch();
            _game.Tap("TeamMatchController.OnSpawnClick");
            _game.Tap("TeamMatchController.OnExitClicked");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            Assert.Contains("[Analytics] Custom GameplayMatchLeft", _game.Printed);
            Assert.Equal(PlayerStatus.InHangar, _game.Server.Photon.StatusOf("1"));
        }

        [Fact]
        public void Results_ContinueShowsTheRewards_AndClaimTakesThemToTheHangar()
        {
            long sc = _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.SC;
            PlayToTheResults();
            string screen = _game.Screen();
            Assert.Contains(Results + "EndReason: Time is up\n", screen);
            Assert.Contains(Results + "MyTeamResults/ResultsLine(Clone)/NickName: Pilot1\n", screen);
            Assert.Contains(Results + "EnemyTeamResults/ResultsLine(Clone)/NickName: Bot4\n", screen);
            Assert.Contains(Results + "Rank: ", screen);

            _game.Tap("TeamMatchController.ResultsContinue");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Rewards + "RewardsContent/ScCard(Clone)/Quantity: "), 5));
            int reward = GameContext.Instance.MatchInfo.Event.Rewards.SC;
            Assert.Contains(Rewards + "RewardsContent/ScCard(Clone)/Quantity: " + reward + "\n", _game.Screen());
            Assert.Contains(Rewards + "ClaimButton/Text: Claim\n", _game.Screen());
            Assert.Equal(sc + reward, _record.Player.SC);

            _game.Tap("TeamMatchController.ClaimmRewardOnClick");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            _game.Runner.RunFrame();
            Assert.Contains("Canvas/ProgressPanel/SCText: " + (sc + reward) + "\n", _game.Screen());
        }

        [Fact]
        public void TheAd_DoublesTheTokenCard_AndTheServerGivesThemAgain()
        {
            // In a death match, whose one table ranks by place and whose time out shows a defeat.
            PlayToTheResults(true);
            string screen = _game.Screen();
            Assert.Contains(Results + "Result: Defeat\n", screen);
            Assert.Equal(MatchResult.Lose, GameContext.Instance.MatchInfo.Event.MatchResult);
            Assert.Contains(Results + "AllResults/ResultsLine(Clone)/NickName: Pilot1\n", screen);
            _game.Tap("DeathmatchController.ResultsContinue");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Rewards + "Getx2Button/Text: x2\n"), 5));
            uint tokens = GameContext.Instance.MatchInfo.Event.Rewards.Currencies[0].Value;
            long wallet = _record.Player.Wallet.GetAvailableQuantity(3);

            _game.Tap("RewardsScript.Getx2Click");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Rewards + "RewardsContent/SmallTokensCard(Clone)/Quantity: " + tokens * 2 + "\n"), 5));
            Assert.DoesNotContain(Rewards + "Getx2Button", _game.Screen());
            Assert.Equal(wallet + tokens, _record.Player.Wallet.GetAvailableQuantity(3));
        }

        [Fact]
        public void TheDevelopersJump_LoadsItsScene_AfterTheTimerToggles()
        {
            EnterTheMatch();
            _game.Tap("TeamMatchController.TimerClick");
            _game.Tap("TeamMatchController.NextScreenTemp");
            Assert.Equal("ReSpawnScreen", GameStart.ActiveScene);
            Assert.DoesNotContain("tap:", _game.Printed);
        }

        [Fact]
        public void Hits_TakeTheTargetsHealth_DownToItsDestruction_AndTheBotTakesItsNextPlane()
        {
            EnterTheMatch();
            _game.Tap("TeamMatchController.OnSpawnClick");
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

            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/KillFeed/KillLine(Clone)/Action: <color=#79E73Eff>Pilot1</color> shot down <color=#F14141ff>Bot4</color>\n"), 2));
            Assert.Equal(8, Mediator.EnemyTeamPlanes.GetComponentsInChildren<Image>().Count(i => i.enabled));
            Assert.True(_game.WaitUntil(() => Controller.AllPlanes.Any(p => p.PlayerUniqueIndex == 4 && p.PlaneParameters.PlaneId == 3), 5));

            // Their first hangar, of 5000, falls to Sparrow's thirteenth bomb of 400.
            for (int bombs = 0; bombs < 13; bombs++)
                me.OnDamageBuildingEvent.Invoke(2, WeaponClass.Bomb, 0);
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/KillFeed/KillLine(Clone)/Action: <color=#79E73Eff>Pilot1</color> destroyed <color=#F14141ff>Ангар</color>\n"), 5));
            Assert.Equal(1, Mediator.EnemyTeamHangars.GetComponentsInChildren<Image>().Count(i => i.enabled));
        }

        [Fact]
        public void AHangarDestroyedByMe_WhileIHaveNoPlaneUp_ShowsInTheKillFeed()
        {
            // Their first hangar falls to one of Sparrow's bombs of 400.
            _game.Server.Data.Storage.GameParameters.First(p => p.Mode == GameMode.TeamPlay).HangarHealth = 400;
            EnterTheMatch();
            // My Sparrow's spawn and its bomb reach the server only, as a bomb that lands after
            // its plane is lost here: the hangar falls to my index while I am at the spawn panel.
            Room room = _game.Server.Photon.RoomOf("1");
            PhotonClient me = room.Members.First(m => m.UserId == "1");
            lock (room.Match)
            {
                room.Match.Raised(me, Frame(new SpawnedEvent(1, 3, 1)));
                room.Match.Raised(me, Frame(new DestructibleObjectDamageEvent(1, 2, WeaponClass.Bomb, 0, 0)));
            }

            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/KillFeed/KillLine(Clone)/Action: <color=#79E73Eff>Pilot1</color> destroyed <color=#F14141ff>Ангар</color>\n"), 5));
            Assert.Null(Controller.GetMe());
            Assert.DoesNotContain("Exception", _game.Printed);
        }

        [Fact]
        public void ADamageBoost_TakenAtTheSpawn_RaisesTheDamageOfAHit_ByItsPercent()
        {
            EnterTheMatch(p => p.Consumables.DamageCount = 1);
            _game.Tap("ConsumablesPanelInteractiveScript.DamageConsClick");
            _game.Tap("TeamMatchController.OnSpawnClick");
            PlaneController bot = Controller.AllPlanes.First(p => p.PlayerUniqueIndex == 4);
            Controller.GetMe().OnDamageEnemyEvent.Invoke(4, WeaponClass.MachineGun, 0);
            Assert.True(_game.WaitUntil(() => bot.CurrentHealth < 800, 5));
            // Sparrow's 12, 18 when critical, 20% more; Hawk takes 90% of it.
            Assert.Contains(800 - bot.CurrentHealth, new[] { 12f, 19f });
        }

        [Fact]
        public void APlaneCrashed_IsUnderRepairInTheHangar_WithItsCountdownAndPrice()
        {
            EnterTheMatch();
            _game.Tap("TeamMatchController.OnSpawnClick");
            PlaneController me = Controller.GetMe();
            // What the plane says when it hits the ground.
            me.OnDamageEnemyEvent.Invoke(me.PlayerUniqueIndex, WeaponClass.Terminator, 0);
            Assert.True(_game.WaitUntil(() => _record.Player.Planes[0].IsUnderRepair(), 5));
            _game.Tap("TeamMatchController.OnExitClicked");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            // Sparrow's repair of 300 seconds, for 5 HC.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/RepairPanel/TimerText: 00:04:"), 5));
            Assert.Contains("Canvas/RepairPanel/PriceText: 5\n", _game.Screen());
        }

        [Fact]
        public void AMatchPlayed_CompletesItsDailyGoal_WhichTheHangarOffersToClaim()
        {
            _game.Server.Players.GetOrCreate(GameStart.PresetGuest).DailyGoals[0].CurrentGoalValue = 2;
            PlayToTheResults();
            _game.Tap("TeamMatchController.ResultsContinue");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Rewards + "ClaimButton/Text: Claim\n"), 5));
            _game.Tap("TeamMatchController.ClaimmRewardOnClick");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ClaimGoalMessage/Panel/GoalText: Play 3 matches\n"), 20));

            long sc = _record.Player.SC;
            _game.Tap("ClaimGoalMessageBoxScript.GetPrizes");
            Assert.True(_game.WaitUntil(() => _record.DailyGoals[0].Completed, 5));
            Assert.Equal(sc + 100, _record.Player.SC);
        }

        [Fact]
        public void ALevelReachedAtTheMatchsEnd_IsPushed_AndGoesOnToTheAnalytics()
        {
            _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.Experience = 480;
            PlayToTheResults();
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("[Facebook] LogAppEvent ProgressionLevelUpReceived {player_level=1, player_new_level=2}"), 2));
            Assert.Contains("[Analytics] Custom ProgressionLevelUpReceived {player_level=1, player_new_level=2}", _game.Printed);
        }

        [Fact]
        public void TheLastEnemyPlaneLost_EndsTheMatch_AndTheRankGoesToPlayerPrefs()
        {
            EnterTheMatch();
            _game.Tap("TeamMatchController.OnSpawnClick");
            PlaneController me = Controller.GetMe();
            for (int frames = 0; !_game.Screen().Contains(Results + "Result: "); frames++)
            {
                Assert.True(frames < 3000);
                foreach (byte enemy in new byte[] { 4, 5, 6 })
                    me.OnDamageEnemyEvent.Invoke(enemy, WeaponClass.MachineGun, 0);
                _game.Runner.RunFrame();
            }

            string screen = _game.Screen();
            Assert.Contains(Results + "Result: Victory\n", screen);
            Assert.Contains(Results + "EndReason: Planes shot down\n", screen);
            Assert.Contains(Results + "MyTeamResults/ResultsLine(Clone)/NickName: Pilot1\n", screen);
            // All the enemy planes but none of their base: rank B of the data set.
            Assert.Contains(Results + "Rank: B\n", screen);
            Assert.Equal((int)Rank.B, PlayerPrefs.GetInt("LastReceivedRank"));
            Assert.Equal(1, PlayerPrefs.GetInt("RanksBCount"));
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
            // The heading a bot takes at its start, which may be 30 or 330, is over within the
            // first second and a half; 90 and 270 are also the climb and dive that keep a bot off
            // the ground, the ceiling and the rocks.
            var points = new[] { new Vector2(-100, 40), new Vector2(0, 45), new Vector2(2, 46), new Vector2(50, 38), new Vector2(100, 52) };
            PlaneController first = planes[0], bot = planes[1];
            bool swerved = false, firstSwerved = false;
            for (int frames = 0; frames < 5 * 30; frames++)
            {
                for (int i = 0; i < planes.Count; i++)
                    planes[i].transform.position = new Vector3(points[i].x, points[i].y, planes[i].transform.position.z);
                _game.Runner.RunFrame();
                if (frames < 45)
                    continue;
                swerved |= IsSwerve(bot.MovementController.targetDirectionAngle);
                float firstAngle = first.MovementController.targetDirectionAngle;
                firstSwerved |= IsSwerve(firstAngle) && firstAngle != 90 && firstAngle != 270;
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

        private static GamePlayScreenMediator Mediator => UnityEngine.Object.FindObjectOfType<GamePlayScreenMediator>();

        /// <summary>
        /// A round of a second, which ends on time.
        /// </summary>
        private void PlayToTheResults(bool deathMatch = false)
        {
            _game.Server.Data.Storage.Parameters.First(p => p.Name == "RoundSeconds").Value = "1";
            EnterTheMatch(deathMatch: deathMatch);
            _game.Tap((deathMatch ? "DeathmatchController" : "TeamMatchController") + ".OnSpawnClick");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Results + "Result: "), 20));
        }

        /// <summary>
        /// From the hangar of the preset player, set up on the server first, to the spawn screen of
        /// a team match (or a death match) with both his planes; inHangar runs in the hangar.
        /// </summary>
        private void EnterTheMatch(Action<Player> setUp = null, Action inHangar = null, bool deathMatch = false)
        {
            GameContext.Instance.GameMode = GameMode.TeamPlay;
            GameContext.Instance.MapName = "desert";
            GameContext.Instance.MatchInfo = null;
            _record = _game.OpenHangar(r =>
            {
                r.Player.TutorialStatus = (TutorialStep)uint.MaxValue;
                setUp?.Invoke(r.Player);
            });
            inHangar?.Invoke();
            _game.Tap(deathMatch ? "MainMenuController.OnDmButtonClick" : "MainMenuController.onGoClicked");
            _game.Tap("PlanesCollectionItem#1.OnClick");
            _game.Tap("PlanesCollectionItem#2.OnClick");
            _game.Tap("SquadPanelScript.OnGoClick");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains(Spawn + "SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/"), 30));
            _game.Runner.RunFrame();
        }

        /// <summary>
        /// Holds the joystick toward the nearest enemy plane, as a player steers at what he sees,
        /// until done or for so many seconds; false when not done by then.
        /// </summary>
        private bool AimAtTheNearestEnemy(PlaneController me, float seconds, Func<bool> done)
        {
            for (int frames = (int)(seconds * 30); !done(); frames--)
            {
                if (frames <= 0)
                    return false;
                PlaneController enemy = Controller.AllPlanes.Where(p => p != null && p.Team != me.Team)
                    .OrderBy(p => Vector3.Distance(p.transform.position, me.transform.position)).First();
                Vector3 toward = (enemy.transform.position - me.transform.position).normalized * 50;
                _game.Runner.Execute(FormattableString.Invariant($"tap JoyStickController.OnDrag {200 + toward.x:0},{200 + toward.y:0}"));
                _game.Runner.RunFrame();
            }
            return true;
        }

        /// <summary>
        /// Into the match with another player of his squad, played over the link returned: ready
        /// first, he waits in the room of the mode, so that he takes index 1.
        /// </summary>
        private TcpClient EnterTheMatchWithTheOtherPlayer()
        {
            PlayerRecord other = _game.Server.Players.GetOrCreate("other-guest");
            TcpClient link = _game.SignIn(other);
            // What the server sends him is read and left, however long he waits.
            link.ReceiveTimeout = 0;
            Task.Run(() => { while (PhotonFrame.Read(link.GetStream()) != null) { } });
            EnterTheMatch(inHangar: () =>
            {
                _game.JoinTheSquadOf(_record, other);
                Assert.True(_game.Send(other, new PlayerIsReadyToStartMatchRequest { UserId = "2" }).Success);
                Assert.True(_game.WaitUntil(() => GameContext.Instance.Fireteam.Count(m => m.IsReady) == 1, 5));
                new PhotonFrame { Kind = PhotonFrame.JoinRandomRoom, Params = new[] { ((byte)GameContext.Instance.GameMode).ToString(), "2", "Pilot2", "other-guest", "1", "201,202" } }.Write(link.GetStream());
            });
            Raise(link, new PlayerIsReadyEvent());
            return link;
        }

        /// <summary>
        /// The plane of the other player, at index 1; null while he has none here.
        /// </summary>
        private static PlaneController Other()
        {
            return Controller.AllPlanes.FirstOrDefault(p => p != null && p.PlayerUniqueIndex == 1);
        }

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

        private static void Raise(TcpClient link, MsOperationRequest ev)
        {
            Frame(ev).Write(link.GetStream());
        }

        private static PhotonFrame Frame(MsOperationRequest ev)
        {
            return new PhotonFrame { Kind = PhotonFrame.RaiseEvent, OperationCode = ev.OperationCode, OperationSubCode = ev.OperationSubCode, Data = ev.Serialize() };
        }

        /// <summary>
        /// The other player's Sparrow, said to be at that point.
        /// </summary>
        private static PlaneDataEvent Moved(float x, float y)
        {
            return new PlaneDataEvent(1, null, new Position(x, y, 0), null, 3, 1, null);
        }
    }
}
