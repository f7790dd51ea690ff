/*
 * Plays the tutorials through the GameStart harness by tapping named handlers, given as
 * "Type.Method" and sometimes with pointer coordinates. It then polls on-screen texts, scene names
 * and the server's player flags with WaitUntil. Server data is set before launch, either on the
 * player record or through the callback OpenHangar takes, so each test starts from a chosen
 * tutorial state. TutorialStep values are combined with | and checked through
 * IsTutorialStepCompleted and TutorialStatus. TextOf returns null for an absent object, so a poll
 * can begin before its text exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controls;
using WarWings.Mediators;
using WarWings.Weapons;
using Xunit;
using Object = UnityEngine.Object;

namespace WarWings.Tests
{
    /// <summary>
    /// The tutorials from the start, against the server stand-in: the first flight and shooting
    /// course (J04), bomb training (J05), the hangar hints and the tutorial box (J06, J16) and the
    /// intro cutscene (J07); then
    /// the rules they rest on: a completed step skips its hint, step flags combine, the bomb step is
    /// recorded once, a target hit explodes once, and before the box panel step the hangar shows
    /// the tutorial plane.
    /// </summary>
    public class TutorialTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class anew for every test, so each test has its own harness, server and
        /// stored progress.
        /// </summary>
        private readonly GameStart _game = new GameStart();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void NewPlayer_FliesTheFirstTutorial_AndTheNextStartReachesMainScreen()
        {
            // A fresh launch has no tutorial progress, so the start must lead to MainTutorial.
            _game.Launch();
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainTutorial", 20));
            _game.Tap("MainTutorialController.StartGameAndCloseComix");
            // ComixPanel is checked right after the tap with no wait, so closing the comic has to
            // remove it in the same step.
            Assert.Null(GameObject.Find("ComixPanel"));
            Assert.True(_game.WaitUntil(() => TextOf("NpcText") == "Hello, pilot! I am your instructor.", 5));
            _game.Tap("MainTutorialController.NextTap");
            Assert.Equal("You are our new pilot.", TextOf("MeText"));
            _game.Tap("MainTutorialController.NextTap");
            // The two taps pass the last dialogue lines, and one extra frame lets
            // FlightTutorialPanel appear before it is looked up.
            _game.Tap("MainTutorialController.NextTap");
            _game.Runner.RunFrame();
            Assert.NotNull(GameObject.Find("FlightTutorialPanel"));

            _game.Tap("MainTutorialController.NextTap");
            // The balloon counter is polled at 2/3 for up to 15 s, then the instructor's praise
            // for up to 5 s more.
            Assert.True(_game.WaitUntil(() => TextOf("StatusText") == "Balloons: 2/3", 15));
            Assert.True(_game.WaitUntil(() => TextOf("NpcText") == "Good flying!", 5));
            _game.Tap("MainTutorialController.NextTap");
            _game.Tap("MainTutorialController.NextTap");
            // Fire is pressed and not released, so shooting goes on until the counter reads 2/2
            // and the praise appears. The release comes only after that.
            _game.Tap("FireButton.OnPointerDown 0,0");
            Assert.True(_game.WaitUntil(() => TextOf("NpcText") == "Great shooting!", 30));
            _game.Runner.Execute("screen");
            // The status line is read from the full screen dump and anchored by \n, so a longer
            // count cannot match it.
            Assert.Contains("Canvas/StatusText: Tanks destroyed: 2/2\n", _game.Printed);

            _game.Tap("FireButton.OnPointerUp 0,0");
            _game.Tap("MainTutorialController.NextTap");
            // After the last tap the step goes to the server. The record found through the stored
            // GuestId must show Main completed.
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            Assert.Contains("Tutorial updated successfully", _game.Printed);
            Assert.True(_game.Server.Players.GetOrCreate(PlayerPrefs.GetString("GuestId")).Player.IsTutorialStepCompleted(TutorialStep.Main));
        }

        [Fact]
        public void BombTraining_HitsTheRocks_RecordsTheStep_AndReturnsToTheHangar()
        {
            // OpenHangar launches as the preset guest and leaves the game in the hangar.
            _game.OpenHangar();
            _game.Tap("MainMenuController.OnStartTrainingClick");
            Assert.True(_game.WaitUntil(() => TextOf("NpcText") == "Drop bombs on the targets below.", 5));
            Assert.Equal("BombTutorial", GameStart.ActiveScene);
            _game.Tap("BombTutorialController.NextTap");
            Assert.NotNull(GameObject.Find("BombTutorialPanel"));

            // A dive into the ground ends the run; the next starts over.
            _game.Tap("BombTutorialController.TutorialPanelTap");
            // Pressing at 200,200 and dragging to 200,150 moves the stick 50 units along y, the
            // input that ends this run on the ground.
            _game.Tap("JoyStickController.OnPointerDown 200,200");
            _game.Tap("JoyStickController.OnDrag 200,150");
            Assert.True(_game.WaitUntil(() => TextOf("NpcText") == "Your plane is down. Try again.", 10));
            _game.Tap("BombTutorialController.NextTap");
            _game.Tap("BombTutorialController.TutorialPanelTap");
            // The stick is released before bombing, and the counter must still read 0/3 after the
            // failed run.
            _game.Tap("JoyStickController.OnPointerUp 200,200");
            Assert.Equal("Targets hit: 0/3", TextOf("StatusText"));
            // The ability button is held until all three targets are hit, which may take up to 60
            // s.
            _game.Tap("AbilityButton.OnPointerDown 0,0");
            Assert.True(_game.WaitUntil(() => TextOf("NpcText") == "Well done! All targets hit.", 60));
            Assert.Equal("Targets hit: 3/3", TextOf("StatusText"));
            // The step must reach the server within 2 s of the last hit, and the preset guest's
            // record must then show BombTraining.
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("Tutorial updated successfully"), 2));
            Assert.True(_game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.IsTutorialStepCompleted(TutorialStep.BombTraining));

            _game.Tap("AbilityButton.OnPointerUp 0,0");
            _game.Tap("BombTutorialController.NextTap");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
        }

        [Fact]
        public void BombTraining_ATargetHit_ExplodesOnce_ThoughItsTimeRunsOutLater()
        {
            _game.OpenHangar();
            _game.Tap("MainMenuController.OnStartTrainingClick");
            Assert.True(_game.WaitUntil(() => GameObject.Find("NpcTalkingArea") != null, 5));
            _game.Tap("BombTutorialController.NextTap");
            // Each explosion is put down to the target it stands at.
            var exploded = new List<BombTargetController>();
            // Each enabled unit of the HangarExplosion pool is matched to the target at exactly
            // its position. Single throws if no target, or more than one, stands there.
            Object.FindObjectsOfType<Pool>().Single(p => p.PoolName == "HangarExplosion").UnitEnabled.Subscribe(unit =>
                exploded.Add(Object.FindObjectsOfType<BombTargetController>().Single(t => t.transform.position == unit.transform.position)));
            _game.Tap("BombTutorialController.TutorialPanelTap");
            _game.Tap("AbilityButton.OnPointerDown 0,0");
            // Bombing stops after the first hit, so any later explosions come from targets whose
            // time ran out.
            Assert.True(_game.WaitUntil(() => TextOf("StatusText") == "Targets hit: 1/3", 60));
            _game.Tap("AbilityButton.OnPointerUp 0,0");

            // Every target's 15 seconds have run out by then.
            _game.Runner.Execute("wait 20");
            Assert.NotEmpty(exploded);
            // A target that exploded twice appears twice. For example [A, A] has a Count of 2 but
            // a Distinct count of 1, and the test fails.
            Assert.Equal(exploded.Count, exploded.Distinct().Count());
        }

        [Fact]
        public void BeforeTheBoxPanelStep_TheHangarShowsTheTutorialPlane_WhereverItIsInTheList()
        {
            // The player's plane list is reversed before the hangar opens. Sparrow must still be
            // shown, so list order does not decide the plane.
            _game.OpenHangar(r => r.Player.Planes.Reverse());

            Assert.Contains("Canvas/PlaneName: Sparrow\n", _game.Screen());
        }

        [Fact]
        public void HangarHints_MarkTheirStepsOnTheServer()
        {
            Player player = _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player;
            _game.OpenHangar();
            // The hint panel is taken from the MainMenuMediator and must become active within 2 s,
            // with its tap-to-continue text enabled.
            StaticTutorialPanel hint = Object.FindObjectOfType<MainMenuMediator>().LeftUpperTutorialPanel;
            Assert.True(_game.WaitUntil(() => hint.gameObject.activeSelf, 2));
            Assert.Equal("Welcome to the hangar, pilot!", hint.TutorialText.text);
            Assert.True(hint.TapToContinueText.enabled);

            // One tap moves the hint to its next text and marks HangarIntro on the server within 2
            // s.
            _game.Tap("StaticTutorialPanel.PanelTap");
            Assert.Equal("Tap Fight to take off.", hint.TutorialText.text);
            Assert.True(_game.WaitUntil(() => player.IsTutorialStepCompleted(TutorialStep.HangarIntro), 2));
        }

        [Fact]
        public void FirstMatch_ItsEnd_OpensTheTutorialBox_TheTwoPlaneSquad_AndThenTheWholeCarousel()
        {
            // A round of a second, from the squad that offers the first plane only.
            _game.Server.Data.Storage.Parameters.First(p => p.Name == "RoundSeconds").Value = "1";
            // Starting with Main and HangarIntro already done puts the player right before the
            // match and box steps. The Player returned is the server's own record.
            Player player = _game.OpenHangar(r => r.Player.TutorialStatus = TutorialStep.Main | TutorialStep.HangarIntro).Player;
            _game.Tap("MainMenuController.onGoClicked");
            // At this stage the squad offers exactly one collection item.
            Assert.Single(Object.FindObjectsOfType<PlanesCollectionItem>());
            _game.Tap("PlanesCollectionItem.OnClick");
            _game.Tap("SquadPanelScript.OnGoClick");
            // The match flow runs from spawn, through the results, to the reward claim, and each
            // button is awaited before it is tapped.
            Assert.True(_game.WaitUntil(() => GameObject.Find("SpawnButton") != null, 30));
            _game.Tap("TeamMatchController.OnSpawnClick");
            Assert.True(_game.WaitUntil(() => GameObject.Find("ContinueButton") != null, 20));
            _game.Tap("TeamMatchController.ResultsContinue");
            Assert.True(_game.WaitUntil(() => GameObject.Find("ClaimButton") != null, 5));
            _game.Tap("TeamMatchController.ClaimmRewardOnClick");
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));

            // The box hint, then the tutorial box from the small box button, whose cards end the
            // training.
            StaticTutorialPanel hint = Object.FindObjectOfType<MainMenuMediator>().LeftUpperTutorialPanel;
            // Back in the hangar, the box hint must appear within 3 s.
            Assert.True(_game.WaitUntil(() => hint.TutorialText.text == "Open a box to get rewards.", 3));
            _game.Tap("MainMenuController.ShowOpenChestPanel");
            Assert.True(_game.WaitUntil(() => Object.FindObjectOfType<OpenBoxPanelScript>() != null, 5));
            _game.Tap("OpenBoxPanelScript.chestTap");
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/Panels/OpenChest/Cards/"), 5));
            // Once the cards are shown, the hint switches to the final training text, and the test
            // skips it.
            Assert.True(_game.WaitUntil(() => hint.TutorialText.text == "Training is over. Good luck, pilot!", 5));
            _game.Tap("StaticTutorialPanel.SkipClick");
            _game.Tap("OpenBoxPanelScript.OnClaimClick");
            // Complete and OpenFirstPlane are checked together as one flag value once the claim is
            // recorded.
            Assert.True(_game.WaitUntil(() => player.IsTutorialStepCompleted(TutorialStep.Complete | TutorialStep.OpenFirstPlane), 5));

            _game.Tap("MainMenuController.onGoClicked");
            // After the box, the first two collection items can both be selected, which the two
            // SelectedPlane entries confirm.
            _game.Tap("PlanesCollectionItem#1.OnClick");
            _game.Tap("PlanesCollectionItem#2.OnClick");
            Assert.Equal(2, Regex.Matches(_game.Screen(), "SquadPanel/SelectedPlanes/SelectedPlane").Count);
            _game.Tap("SquadPanelScript.ClosePanel");
            // No exception may be printed anywhere in the flow.
            Assert.DoesNotContain("Exception", _game.Printed);

            // The next entry to the hangar marks the box panel step, and the carousel shows every
            // plane from the one after it on.
            for (int start = 0; start < 2; start++)
            {
                // Each relaunch waits for MainScreen with carousel items present. The loop
                // launches twice.
                _game.Launch(GameStart.PresetGuest);
                Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen" && Object.FindObjectsOfType<CarouselItem>().Length > 0, 20));
            }
            // After the second launch the carousel holds exactly two items.
            Assert.Equal(2, Object.FindObjectsOfType<CarouselItem>().Length);
        }

        [Fact]
        public void Cinema_RunsItsDialogueAndExplosion_ToTheLogo()
        {
            // The Cinema scene is loaded directly through the runner, without the start sequence.
            _game.Runner.Execute("scene Cinema");
            CinemaController cinema = Object.FindObjectOfType<CinemaController>();
            Assert.True(_game.WaitUntil(() => cinema.Scum1Panel.activeSelf, 2));
            _game.Runner.Execute("screen");
            Assert.Contains("Canvas/Scum1Panel/Text: DROP DA BOOOOOMB!!!!\n", _game.Printed);

            // At the explosion the bottom text must read (click) and the bomb mesh must be hidden.
            // The logo must follow within 5 s.
            Assert.True(_game.WaitUntil(() => cinema.Explosion.activeSelf, 30));
            Assert.Equal("(click)", cinema.BottomText1.text);
            Assert.False(cinema.BombMesh.activeSelf);
            Assert.True(_game.WaitUntil(() => cinema.Logo.activeSelf, 5));
            // The camera must end level with the Cachalot object in y.
            Assert.Equal(cinema.Cachalot.transform.position.y, cinema.Camera.transform.position.y);
        }

        [Fact]
        public void CompletedStep_SkipsItsHint()
        {
            // Both hint steps are marked done on the server record before the hangar opens.
            _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.TutorialStatus |= TutorialStep.HangarIntro | TutorialStep.FirstFlightIntro;
            _game.OpenHangar();
            // The hint shows up within 2 s when it is due, so an inactive panel after 2.5 s means
            // it was skipped.
            _game.Runner.Execute("wait 2.5");

            Assert.False(Object.FindObjectOfType<MainMenuMediator>().LeftUpperTutorialPanel.gameObject.activeSelf);
        }

        [Fact]
        public void StepFlags_Combine_AndAirCombatIsTheStepTheStartChecks()
        {
            Player player = _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player;
            _game.OpenHangar();
            TutorialManager tutorial = Object.FindObjectOfType<MainMenuMediator>().TutorialManager;

            // Setting BombTraining | Squad and then Main must leave all three flags stored, not
            // only the last one set.
            tutorial.SetTutorialStep(TutorialStep.BombTraining | TutorialStep.Squad);
            tutorial.SetTutorialStep(TutorialStep.Main);

            Assert.True(_game.WaitUntil(() => player.TutorialStatus == (TutorialStep.Main | TutorialStep.BombTraining | TutorialStep.Squad), 2));
        }

        [Fact]
        public void BombStep_IsRecordedOnce()
        {
            // BombTraining is marked done before the hangar opens.
            _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.TutorialStatus |= TutorialStep.BombTraining;
            _game.OpenHangar();
            _game.Tap("MainMenuController.OnStartTrainingClick");
            Assert.True(_game.WaitUntil(() => GameObject.Find("BombTutorialPanel") != null, 5));
            // With the step already done, the training opens straight on its panel, with no
            // instructor dialogue.
            Assert.Null(GameObject.Find("NpcTalkingArea"));

            _game.Tap("BombTutorialController.TutorialPanelTap");
            _game.Tap("AbilityButton.OnPointerDown 0,0");
            // A counter of 4/3 shows that bombing goes on past three hits. The 90 s allows for the
            // extra target.
            Assert.True(_game.WaitUntil(() => TextOf("StatusText") == "Targets hit: 4/3", 90));
            _game.Tap("AbilityButton.OnPointerUp 0,0");

            Assert.Equal("Well done! All targets hit.", TextOf("NpcText"));
            // No success line is printed, so a step already completed is not sent to the server
            // again.
            Assert.DoesNotContain("Tutorial updated successfully", _game.Printed);
        }

        /// <summary>
        /// The text of the live object at that name or path, or null when there is none.
        /// </summary>
        private static string TextOf(string name)
        {
            // GameObject.Find returns only active objects, so a hidden text also reads as null
            // here.
            GameObject go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<Text>().text;
        }
    }
}
