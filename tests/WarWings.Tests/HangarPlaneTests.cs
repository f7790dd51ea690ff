/*
 * Drives the game end to end through a GameStart, which opens the hangar for the preset player and
 * lets a test tap named controls, read the screen as lines of path and text, wait on a condition
 * and read what was printed. Each test shapes the server's player in OpenHangar's callback, which
 * runs before the hangar opens, then taps controls and checks both the drawn lines and the
 * server's Player held in _player. Money and plane changes show only once a request's reply
 * arrives, so tests poll WaitUntil on a screen line before checking the player. One GameStart
 * belongs to each test instance and is disposed after it.
 */
using System;
using System.Linq;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using WarWings.Controls;
using WarWings.Mediators;
using Xunit;
using Object = UnityEngine.Object;

namespace WarWings.Tests
{
    /// <summary>
    /// The hangar's plane jobs from the start: the carousel (J08), profile and wallet (J09),
    /// repairs (J10, J11), evolving (J12), upgrade cards (J13), fusing (J14), unlocked planes (J18)
    /// and the catalogue (J19); then the rules they rest on. The preset player has Sparrow (player
    /// plane 101) and Hawk (102), 50 HC and 1000 SC; each test sets what else it needs on the
    /// server before the start, with every tutorial step passed.
    /// </summary>
    public class HangarPlaneTests : IDisposable
    {
        /// <summary>
        /// Player plane ids of the preset player's two planes, which the carousel's MoveTo tap
        /// takes.
        /// </summary>
        private const int Sparrow = 101;
        private const int Hawk = 102;
        /// <summary>
        /// Path prefix of every line the upgrade cards panel draws on the screen.
        /// </summary>
        private const string Upgrade = "Canvas/Panels/UpgradeCards/";

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own game
        /// and calls Dispose when done.
        /// </summary>
        private readonly GameStart _game = new GameStart();
        /// <summary>
        /// Set in OpenHangar's callback to the server's own Player, so assertions read the server's
        /// state; edits made after the start reach the game only once a later reply carries them,
        /// as the profile test relies on.
        /// </summary>
        private Player _player;

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void Carousel_ShowsTheChosenPlane_WithStarsCards_AndARepairCountdownAndPrice()
        {
            // Sparrow comes first in the carousel, so it is shown on opening; Hawk's repair began
            // 60 seconds ago.
            OpenHangar(p =>
            {
                p.Planes[0].CardsCollected = 4;
                StartRepair(p.Planes[1], 60);
            });
            string screen = _game.Screen();
            Assert.Contains("Canvas/PlaneName: Sparrow\n", screen);
            Assert.Contains("Canvas/CardsPanel/CardsText: Cards 4/20\n", screen);
            // Sparrow isn't under repair, so no repair panel line is drawn at all.
            Assert.DoesNotContain("Canvas/RepairPanel/", screen);

            _game.Tap("MainMenuController.MoveTo " + Hawk);
            screen = _game.Screen();
            Assert.Contains("Canvas/PlaneName: Hawk\n", screen);
            Assert.Contains("Canvas/CardsPanel/CardsText: Cards 0/20\n", screen);
            // Only the timer's leading digits are checked, so seconds passing during the test
            // don't change the result.
            Assert.Contains("Canvas/RepairPanel/TimerText: 00:0", screen);
            // 240 of 300 seconds left of a 5 HC repair.
            Assert.Contains("Canvas/RepairPanel/PriceText: 4\n", screen);
            var mediator = Object.FindObjectOfType<MainMenuMediator>();
            // The content's x offset once the second plane is chosen; the large box test checks
            // -450 once Falcon is chosen.
            Assert.Equal(-150, mediator.rotator.Content.anchoredPosition.x);
            Assert.Equal(mediator.StarsPanel.ActiveColor, mediator.StarsPanel.Star5.color);
            Assert.Equal(mediator.StarsPanel.InactiveColor, mediator.StarsPanel.Star4.color);

            // The untagged name taps the first carousel item, Sparrow's, while "#2" elsewhere
            // picks the second.
            _game.Tap("CarouselItem.OnToggleValueChanged True");
            Assert.Contains("Canvas/PlaneName: Sparrow\n", _game.Screen());
        }

        [Fact]
        public void Profile_AndWallet_FollowAPlayerUpdate()
        {
            // A repair begun just now, so Hawk has its full repair time left and RepairClick below
            // has something to pay for.
            OpenHangar(p => StartRepair(p.Planes[1], 0));
            // Runs the game for just over a second before the first read.
            _game.Runner.Execute("wait 1.1");
            string screen = _game.Screen();
            Assert.Contains("Canvas/PlayerPanel/IdText: ID: " + _player.Id + "\n", screen);
            Assert.Contains("Canvas/PlayerPanel/ExperienceText: 0 / 500\n", screen);
            Assert.Contains("Canvas/ProgressPanel/SmallBoxText: 5/10\n", screen);
            Assert.Contains("Canvas/SmallTokensCounter: 30 / 30\n", screen);

            // No request is under way, so the server's player may change here.
            _player.NickName = "Ace";
            _player.Experience = 120;
            _player.Rating = 25;
            // Wallet item 2 is the one drawn as SmallBoxText, 5 before this change and 7 after.
            _player.Wallet.Items[2].Quantity = 7;
            _game.Tap("MainMenuController.MoveTo " + Hawk);
            // Paying for Hawk's repair is the request whose reply brings the changed player back;
            // its full 5 HC price takes 50 to the 45 checked below.
            _game.Tap("MainMenuController.RepairClick");
            // The name is waited on because it changes only with the reply; the other lines are
            // then read at once.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/PlayerPanel/NameText: Ace\n"), 5));
            screen = _game.Screen();
            Assert.Contains("Canvas/PlayerPanel/RatingText: 25\n", screen);
            Assert.Contains("Canvas/PlayerPanel/ExperienceText: 120 / 500\n", screen);
            Assert.Contains("Canvas/ProgressPanel/HCText: 45\n", screen);
            Assert.Contains("Canvas/ProgressPanel/SmallBoxText: 7/10\n", screen);
        }

        [Fact]
        public void RepairClick_TakesTheProratedPrice_AndHidesTheRepairPanel()
        {
            OpenHangar(p => StartRepair(p.Planes[1], 60));
            _game.Tap("MainMenuController.MoveTo " + Hawk);
            Assert.Contains("Canvas/RepairPanel/PriceText: 4\n", _game.Screen());

            _game.Tap("MainMenuController.RepairClick");
            // 50 HC less the 4 HC price leaves 46, on screen, in the HC field and in wallet item
            // 0.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ProgressPanel/HCText: 46\n"), 5));
            Assert.DoesNotContain("Canvas/RepairPanel/", _game.Screen());
            Assert.Equal(46, _player.HC);
            // Wallet item 0 holds HC, so it has to move with the HC field.
            Assert.Equal(46u, _player.Wallet.Items[0].Quantity);
            Assert.False(_player.Planes[1].IsUnderRepair());
        }

        [Fact]
        public void FreeRepair_AfterTheRewardedVideo_RepairsThePlane_ForNothing()
        {
            // A repair just begun, so a paid repair would cost the full price; the free one must
            // leave HC at 50.
            OpenHangar(p => StartRepair(p.Planes[1], 0));
            _game.Tap("MainMenuController.MoveTo " + Hawk);

            _game.Tap("RepairPanelScript.FreeRepairClick");
            Assert.True(_game.WaitUntil(() => !_game.Screen().Contains("Canvas/RepairPanel/"), 5));
            // The rewarded video runs before the repair is sent, and its print shows that it ran.
            Assert.Contains("AD rewarded", _game.Printed);
            Assert.False(_player.Planes[1].IsUnderRepair());
            // The counter starts at 1.
            Assert.Equal(2, _player.Ad.RepairWatches);
            Assert.Equal(50, _player.HC);
        }

        [Fact]
        public void EvolveButton_OnTheSecondTap_EvolvesThePlane_AndOpensTheEvolvedPlanePanel()
        {
            // 25 cards against the 20 that level 2 needs; the 5 over carry into the next level's
            // count.
            OpenHangar(p => p.Planes[0].CardsCollected = 25);
            string screen = _game.Screen();
            Assert.Contains("Canvas/CardsPanel/CardsText: Cards 25/20\n", screen);
            // Evolving costs 1000 SC, which is all the preset player has.
            Assert.Contains("Canvas/CardsPanel/EvolveButton/ValueText: 1000\n", screen);
            Assert.Contains("Canvas/CardsPanel/EvolveButton/ButtonText: Evolve to level 2\n", screen);

            // The first tap only arms the button, and the plane stays at level 1 until a second
            // tap.
            _game.Tap("CurrencyButton.OnClick");
            Assert.Contains("Canvas/CardsPanel/EvolveButton/ButtonText: Tap to confirm\n", _game.Screen());
            Assert.Equal(1, _player.Planes[0].PlaneLevel);

            _game.Tap("CurrencyButton.OnClick");
            // 1000 SC less the 1000 price leaves 0, and waiting on that line waits for the reply.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ProgressPanel/SCText: 0\n"), 5));
            screen = _game.Screen();
            Assert.Contains("Canvas/Panels/EvolvePlanePanel/PlaneLevel: Level 2\n", screen);
            Assert.Contains("Canvas/Panels/EvolvePlanePanel/PlaneName: Sparrow\n", screen);
            Assert.Contains("Canvas/CardsPanel/CardsText: Cards 5/40\n", screen);
            // Evolving moves PlaneId from the level 1 model, 3, to 13.
            Assert.Equal(13, _player.Planes[0].PlaneId);
            Assert.Equal(5, _player.Planes[0].CardsCollected);
        }

        [Fact]
        public void UpgradeCard_FitsAndComesOff_AtTheLevelsPrices_AndTheSpecificationsShowItsBonus()
        {
            // Level 5 prices are the slot's times 2: fitting 100 SC gives 200, removing 2 HC gives 4.
            OpenHangar(p =>
            {
                // Level 5 gives the doubled prices named above.
                p.Level = 5;
                p.Experience = 7000;
                // A card of data set card 1 that sits on no plane.
                p.UpgradeCards.Add(new PlayerUpgradeCard { Id = 1, UpgradeCardId = 1 });
            });
            _game.Tap("MainMenuController.MoveTo " + Hawk);
            _game.Tap("MainMenuController.OnUpgradeClick");
            string screen = _game.Screen();
            Assert.Contains(Upgrade + "PlaneName: Hawk\n", screen);
            Assert.Contains(Upgrade + "CardsContent/New Game Object/UpgradeCard(Clone)/Name: Quick Trigger\n", screen);
            Assert.Contains(Upgrade + "Specifications/Damage: 100\n", screen);

            // Slot 1 is chosen first, then the card; with both picked the install button shows its
            // price.
            _game.Tap("UpgradeCardsPanelScript.SlotClick 1");
            _game.Tap("UpgradeCardsPanelScript.CardClick 1");
            Assert.Contains(Upgrade + "InstallButton/ValueText: 200\n", _game.Screen());
            _game.Tap("UpgradeCardsPanelScript.InstallUpgrade");
            // 1000 - 200 leaves 800 SC.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ProgressPanel/SCText: 800\n"), 5));
            screen = _game.Screen();
            Assert.Contains(Upgrade + "SlotsContent/AvailableSlot(Clone)/UpgradeCard(Clone)/Name: Quick Trigger\n", screen);
            Assert.DoesNotContain(Upgrade + "CardsContent/", screen);
            // The fitted card adds +5 to Damage, drawn as a coloured suffix after the base 100.
            Assert.Contains(Upgrade + "Specifications/Damage: 100<color=#FFFFFFFF>+5</color>\n", screen);
            // The server's card now records Hawk's player plane and slot 1.
            Assert.Equal((Hawk, (byte)1), (_player.UpgradeCards[0].PlayerPlaneId, _player.UpgradeCards[0].Slot));

            _game.Tap("UpgradeCardsPanelScript.SlotClick 1");
            Assert.Contains(Upgrade + "RemoveButton/ValueText: 4\n", _game.Screen());
            _game.Tap("UpgradeCardsPanelScript.RemoveUpgrade");
            // 50 - 4 leaves 46 HC.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ProgressPanel/HCText: 46\n"), 5));
            Assert.Contains(Upgrade + "Specifications/Damage: 100\n", _game.Screen());
            // A PlayerPlaneId of 0 marks the card as fitted to no plane again.
            Assert.Equal(0, _player.UpgradeCards[0].PlayerPlaneId);
        }

        [Fact]
        public void FuseCards_MakeOneCardOfTheNextRarity_ForTheFusePrice()
        {
            // Four free cards with ids 1 to 4, of data set cards 1, 1, 2 and 3.
            OpenHangar(p => AddCards(p, 1, 1, 2, 3));
            _game.Tap("MainMenuController.OnFuseClick");
            Assert.Equal(4, _game.Screen().Split('\n').Count(l => l.StartsWith("Canvas/Panels/FuseCards/CardCollection/UpgradeCard(Clone)/Name: ")));

            _game.Tap("CardCollection.CardClick 1");
            _game.Tap("CardCollection.CardClick 2");
            // Two cards are too few, so the fuse button isn't drawn.
            Assert.DoesNotContain("Canvas/Panels/FuseCards/FuseButton/", _game.Screen());
            _game.Tap("CardCollection.CardClick 3");
            string screen = _game.Screen();
            Assert.Contains("Canvas/Panels/FuseCards/FuseSlots/UpgradeCard(Clone)/Name: Armor Plates\n", screen);
            // With three picked the button shows its 100 SC price.
            Assert.Contains("Canvas/Panels/FuseCards/FuseButton/ValueText: 100\n", screen);

            _game.Tap("FuseSlotsCollection.FuseCards");
            // 1000 - 100 leaves 900 SC, and waiting on it waits for the reply.
            Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ProgressPanel/SCText: 900\n"), 5));
            Assert.DoesNotContain("Canvas/Panels/FuseCards/FuseSlots/UpgradeCard(Clone)/", _game.Screen());
            // Cards 1 to 3 are used up, card 4 stays, and the fused card takes the next id, 5.
            Assert.Equal(new[] { 4, 5 }, _player.UpgradeCards.Select(c => c.Id));
            // The result may be either data set card 3 or 4, so both are accepted.
            Assert.Contains(_player.UpgradeCards[1].UpgradeCardId, new[] { 3, 4 });
            // The collection holds two cards: the one not picked and the new one.
            Assert.Equal(2, Object.FindObjectOfType<CardCollection>().transform.childCount);
        }

        [Fact]
        public void LargeBoxes_OpenedUntilFalconUnlocks_ShowItUnlocked_AndTheCarouselAndCatalogueHaveIt()
        {
            // Four of a large box's five draws hold the 20 cards that unlock Falcon. The player owns
            // Bison, as the preset player does, so that its cards unlock nothing.
            OpenHangar(p =>
            {
                // Item 3 pays for large boxes, 10 per box as the loop counts, so 100 allows ten
                // boxes.
                p.Wallet.Items[3].Quantity = 100;
                // Bison is data set plane 2, given player plane id 103.
                PlayerPlane bison = _game.Server.Data.Storage.AssemblePlayerPlane(p.Id, 2, true);
                bison.Id = 103;
                p.Planes.Add(bison);
            });
            // Opens boxes until the unlock panel appears; tokens is the count expected after each
            // box, 90 after the first, and once all ten are spent the next pass fails the assert
            // on -10.
            for (int tokens = 90; !_game.Screen().Contains("Canvas/Panels/UnlockPlanePanel/"); tokens -= 10)
            {
                Assert.True(tokens >= 0);
                _game.Tap("MainMenuController.ShowOpenLargeChestPanel");
                // The box panel is created on demand, so the test waits for it before tapping it.
                Assert.True(_game.WaitUntil(() => Object.FindObjectOfType<OpenBoxPanelScript>() != null, 5));
                _game.Tap("OpenBoxPanelScript.chestTap");
                _game.Tap("OpenBoxPanelScript.OnClaimClick");
                Assert.True(_game.WaitUntil(() => _game.Screen().Contains("Canvas/ProgressPanel/LargeBoxText: " + tokens + "/10\n"), 5));
            }
            Assert.Contains("Canvas/Panels/UnlockPlanePanel/PlaneName: Falcon\n", _game.Screen());
            Assert.Contains("Canvas/Panels/UnlockPlanePanel/AbilityName: Barrel roll\n", _game.Screen());

            _game.Tap("UnlockPlanePanelScript.OnClaimClick");
            string screen = _game.Screen();
            Assert.DoesNotContain("Canvas/Panels/UnlockPlanePanel/", screen);
            Assert.Contains("Canvas/PlaneName: Falcon\n", screen);
            // Claiming turns the carousel to Falcon, at -450.
            Assert.Equal(-450, Object.FindObjectOfType<MainMenuMediator>().rotator.Content.anchoredPosition.x);

            _game.Tap("MainMenuController.OpenPlanesCollectionClick");
            screen = _game.Screen();
            Assert.Contains("Canvas/Panels/PlanesCollection/Content/PlanesGroup(Clone)/Planes/PlaneItem(Clone)/PlaneName: falcon\n", screen);
            // With Falcon owned, the Ace planes group, which held only Falcon, is no longer drawn.
            Assert.DoesNotContain("PlanesGroupName: Ace planes", screen);
        }

        [Fact]
        public void Catalogue_ListsOwnedAndOtherPlanesByRarity_GivesInfo_AndOpensAnOwnedPlanesCards()
        {
            OpenHangar();
            _game.Tap("MainMenuController.OpenPlanesCollectionClick");
            string screen = _game.Screen();
            const string groups = "Canvas/Panels/PlanesCollection/Content/PlanesGroup(Clone)/";
            // Owned planes come first, then the others in groups by rarity; item names are lower
            // case.
            Assert.Contains(groups + "PlanesGroupName: My planes\n" + groups + "Planes/PlaneItem(Clone)/PlaneName: hawk\n" + groups + "Planes/PlaneItem(Clone)/PlaneName: sparrow\n" +
                groups + "PlanesGroupName: Paradise pilot planes\n" + groups + "Planes/PlaneItem(Clone)/PlaneName: bison\n" +
                groups + "PlanesGroupName: Ace planes\n" + groups + "Planes/PlaneItem(Clone)/PlaneName: falcon\n", screen);

            // The third item is Bison's, which the player doesn't own, so tapping it shows its
            // group's info.
            _game.Tap("PlanesCollectionItemMainScreen#3.PlaneOnClick");
            Assert.Contains("Canvas/PlanesGroupInfoPanel/Panel/Text: Found in large boxes.\n", _game.Screen());

            // The first item is Hawk's, which the player owns, so tapping it opens Hawk's upgrade
            // cards panel.
            _game.Tap("PlanesCollectionItemMainScreen.PlaneOnClick");
            Assert.Contains(Upgrade + "PlaneName: Hawk\n", _game.Screen());
            _game.Tap("UpgradeCardsPanelScript.ClosePanel");
            // Closing that panel goes back to the catalogue.
            Assert.Contains(groups + "PlanesGroupName: My planes\n", _game.Screen());
        }

        [Fact]
        public void EvolveWithoutEnoughMoney_OpensTheShop_AndSendsNothing()
        {
            OpenHangar(p =>
            {
                p.Planes[0].CardsCollected = 25;
                p.SC = 500;
                // Wallet item 1 holds SC, so both have to fall short of the 1000 price.
                p.Wallet.Items[1].Quantity = 500;
            });

            _game.Tap("MainMenuController.EvolveClick");
            // The bank shop opens instead of a request going out.
            Assert.True(Object.FindObjectOfType<MainMenuMediator>().PanelController.IsOpen(MyPanelType.IapBank));
            // Gives any request time to land before checking that nothing changed.
            _game.Runner.Execute("wait 0.5");
            // PlaneId 3 is Sparrow's level 1 model, so the plane didn't evolve.
            Assert.Equal(3, _player.Planes[0].PlaneId);
            Assert.Equal(500, _player.SC);
        }

        [Fact]
        public void RefusedEvolve_LeavesTheWalletAsItWas()
        {
            // EvolveClick checks the money only; the server counts the cards.
            OpenHangar();

            _game.Tap("MainMenuController.EvolveClick");
            // The server's reason comes back in the printed log.
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains($"Evolve failed :Plane {Sparrow} has 0 of 20 cards"), 5));
            // One more frame, so the screen shows the failed reply before it is read.
            _game.Runner.RunFrame();
            string screen = _game.Screen();
            Assert.Contains("Canvas/ProgressPanel/SCText: 1000\n", screen);
            Assert.DoesNotContain("Canvas/Panels/EvolvePlanePanel/", screen);
            Assert.Equal(1000, _player.SC);
            Assert.Equal(3, _player.Planes[0].PlaneId);
        }

        [Fact]
        public void Fuse_TakesOnlyAFullSetOfOneCommonOrUncommonRarity()
        {
            const string fuse = "Canvas/Panels/FuseCards/";
            // Six free cards with ids 1 to 6, of data set cards 1, 1, 3, 5, 5 and 5.
            OpenHangar(p => AddCards(p, 1, 1, 3, 5, 5, 5));
            _game.Tap("MainMenuController.OnFuseClick");

            _game.Tap("CardCollection.CardClick 1");
            _game.Tap("CardCollection.CardClick 2");
            // Data set cards 1 and 3 are of different rarities, so this set is mixed.
            _game.Tap("CardCollection.CardClick 3");
            string screen = _game.Screen();
            Assert.Contains(fuse + "DisclaimerText: <color=white>Only cards of one rarity can be fused</color>\n", screen);
            Assert.DoesNotContain(fuse + "FuseButton/", screen);
            // The button is hidden; were it pressed, the server refuses the mixed set.
            _game.Tap("FuseSlotsCollection.FuseCards");
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("Fuse upgrade card error: Only common or uncommon cards of one rarity can be fused"), 5));
            Assert.Equal(6, _player.UpgradeCards.Count);
            // No card was used and no SC was taken.
            Assert.Equal(1000, _player.SC);

            // Two cards are too few: the button stays hidden and nothing goes out.
            _game.Tap("FuseSlotsCollection.CardClick 3");
            screen = _game.Screen();
            Assert.DoesNotContain(fuse + "DisclaimerText", screen);
            Assert.DoesNotContain(fuse + "FuseButton/", screen);
            _game.Tap("FuseSlotsCollection.FuseCards");
            _game.Runner.Execute("wait 0.5");
            // Only the earlier fuse error is in the log, so the second tap sent nothing.
            Assert.Single(_game.Printed.Split("Fuse upgrade card error").Skip(1));

            _game.Tap("FuseSlotsCollection.CardClick 1");
            _game.Tap("FuseSlotsCollection.CardClick 2");
            // Cards 4 to 6 are three of data set card 5, whose rarity is rare.
            _game.Tap("CardCollection.CardClick 4");
            _game.Tap("CardCollection.CardClick 5");
            _game.Tap("CardCollection.CardClick 6");
            screen = _game.Screen();
            Assert.Contains(fuse + "DisclaimerText: <color=white>Rare cards cannot be fused</color>\n", screen);
            Assert.DoesNotContain(fuse + "FuseButton/", screen);
        }

        private void OpenHangar(Action<Player> setUp = null)
        {
            // The callback runs on the server's player before the hangar opens, so setUp's changes
            // are in the first reply.
            _game.OpenHangar(r =>
            {
                _player = r.Player;
                // uint.MaxValue sets every bit, so each tutorial step counts as passed.
                _player.TutorialStatus = (TutorialStep)uint.MaxValue;
                // With no setUp the preset player is used as it is.
                setUp?.Invoke(_player);
            });
        }

        /// <summary>
        /// A repair of the plane's full time, begun that many seconds ago.
        /// </summary>
        private static void StartRepair(PlayerPlane plane, int secondsAgo)
        {
            // The start time and the remaining seconds must agree: 60 seconds ago on Hawk's 300
            // second repair leaves 240.
            plane.RepairStartedOn = DateTime.UtcNow.AddSeconds(-secondsAgo);
            plane.RepairSecondsRemaining = plane.Plane.RepairSeconds - secondsAgo;
        }

        /// <summary>
        /// Free cards of these data set cards, numbered from 1.
        /// </summary>
        private static void AddCards(Player player, params int[] upgradeCardIds)
        {
            // Ids follow the argument order from 1, and the fuse tests refer to the cards by these
            // numbers.
            for (int i = 0; i < upgradeCardIds.Length; i++)
                player.UpgradeCards.Add(new PlayerUpgradeCard { Id = i + 1, UpgradeCardId = upgradeCardIds[i] });
        }
    }
}
