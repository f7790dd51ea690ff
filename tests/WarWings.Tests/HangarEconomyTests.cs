/*
 * Drives the hangar through GameStart the way a player would. Each test opens the hangar with a
 * preset player, whose record it may edit first, taps UI handlers and waits for the answers. It
 * then checks three things: the dumped screen text, the printed log, and the record, which tells
 * what was kept apart from GameContext's own copy. The expected numbers follow from the preset
 * player's 1000 SC, 50 HC and 5 small box tokens, and from a box that costs 10 tokens.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Wallet;
using UnityEngine.Purchasing;
using WarWings.Context;
using WarWings.Controls;
using Xunit;
using Object = UnityEngine.Object;

namespace WarWings.Tests
{
    /// <summary>
    /// The hangar's economy jobs from the start: open a box (J16), re-roll it for an ad (J17), buy
    /// in the shop (J20), claim daily goals (J21), new goals for an ad (J22) and the level-up
    /// notice (J38); then the rules they rest on: too few tokens, a goal not yet done, a refused
    /// purchase, and real money, which is never granted.
    /// </summary>
    public class HangarEconomyTests : IDisposable
    {
        /// <summary>
        /// Prefixes of the screen dump's lines, each of which reads path, field name, colon and
        /// value and ends with a newline.
        /// </summary>
        private const string Chest = "Canvas/Panels/OpenChest/";
        private const string Shop = "Canvas/Panels/IapBank/Content/ShopItem(Clone)/";
        private const string Goal = "Canvas/Panels/GoalsPanel/Goals/Goal(Clone)/";
        private const string Wallet = "Canvas/ProgressPanel/";
        /// <summary>
        /// The wallet currency id passed to GetAvailableQuantity to read the small box tokens.
        /// </summary>
        private const int SmallTokens = 3;

        /// <summary>
        /// xUnit creates a new instance for every test, so each test runs its own game, which
        /// Dispose ends.
        /// </summary>
        private readonly GameStart _game = new GameStart();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void OpenBox_ShowsTheDrawnCards_AndTheClaimAddsThemForTheTokens()
        {
            // 12 tokens pay for one box of 10 and leave 2, which the wallet, the SmallBoxText and
            // the record all check after the claim.
            PlayerRecord record = OpenHangar(r => SetWallet(r.Player, CurrencyType.SmallBoxTokens, 12));
            Player player = GameContext.Instance.Player;
            int sc = player.SC;
            int sparrowCards = player.Planes.First(p => p.ModelId == 3).CardsCollected;
            int upgradeCards = player.UpgradeCards.Count;

            _game.Tap("MainMenuController.ShowOpenChestPanel");
            Assert.True(_game.WaitUntil(() => Object.FindObjectOfType<OpenBoxPanelScript>() != null, 5));
            _game.Tap("OpenBoxPanelScript.chestTap");
            var cards = Object.FindObjectsOfType<CardBase>().Select(c => c.Type).ToList();
            Assert.Equal(2, cards.Count);
            string screen = _game.Screen();
            // Each pair of booleans checks that a reward is on screen exactly when its card was
            // drawn: 150 SC, Sparrow plane cards, or the Quick Trigger upgrade card.
            Assert.Equal(cards.Contains(ShopItemType.SC), screen.Contains(Chest + "Cards/ScCard(Clone)/Quantity: 150\n"));
            Assert.Equal(cards.Contains(ShopItemType.PlaneCard), screen.Contains(Chest + "Cards/PlaneCard(Clone)/Name: Sparrow\n"));
            Assert.Equal(cards.Contains(ShopItemType.UpgradeCard), screen.Contains(Chest + "Cards/UpgradeCard(Clone)/Name: Quick Trigger\n"));
            Assert.Contains("[Analytics] Custom MainScreenBoxOpened", _game.Printed);

            _game.Tap("OpenBoxPanelScript.OnClaimClick");
            // Waits on the client's wallet; RunFrame then lets the panels refresh before the
            // screen is read.
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Player.Wallet.GetAvailableQuantity(SmallTokens) == 2, 5));
            _game.Runner.RunFrame();
            player = GameContext.Instance.Player;
            // Each total grows by the drawn card's amount (150 SC, 3 cards for the Sparrow with
            // ModelId 3, or one upgrade card) and stays the same for a card that was not drawn.
            Assert.Equal(sc + (cards.Contains(ShopItemType.SC) ? 150 : 0), player.SC);
            Assert.Equal(sparrowCards + (cards.Contains(ShopItemType.PlaneCard) ? 3 : 0), player.Planes.First(p => p.ModelId == 3).CardsCollected);
            Assert.Equal(upgradeCards + (cards.Contains(ShopItemType.UpgradeCard) ? 1 : 0), player.UpgradeCards.Count);
            screen = _game.Screen();
            Assert.Contains(Wallet + "SmallBoxText: 2/10\n", screen);
            Assert.Contains(Wallet + "SCText: " + player.SC + "\n", screen);
            Assert.DoesNotContain(Chest, screen);
            Assert.Equal(2u, record.Player.Wallet.GetAvailableQuantity(SmallTokens));
        }

        [Fact]
        public void OpenBox_WithTooFewTokens_ShowsHowManyItTakes()
        {
            OpenHangar();

            _game.Tap("MainMenuController.ShowOpenChestPanel");
            // The preset's 5 small tokens and 0 large tokens are both below the 10 a box needs, so
            // only the info text shows and no box panel opens.
            Assert.Contains("Canvas/EmptyBoxInfo/Panel/Text: Small box tokens: 5/10\n", _game.Screen());
            _game.Tap("MainMenuController.ShowOpenLargeChestPanel");
            Assert.Contains("Canvas/EmptyBoxInfo/Panel/Text: Large box tokens: 0/10\n", _game.Screen());
            Assert.Null(Object.FindObjectOfType<OpenBoxPanelScript>());
            Assert.DoesNotContain("MainScreenBoxOpened", _game.Printed);
        }

        [Fact]
        public void Reroll_AfterTheVideo_DrawsAnew_AndTheClaimTakesTheNewDraw()
        {
            PlayerRecord record = OpenHangar(r => SetWallet(r.Player, CurrencyType.SmallBoxTokens, 10));
            _game.Tap("MainMenuController.ShowOpenChestPanel");
            Assert.True(_game.WaitUntil(() => Object.FindObjectOfType<OpenBoxPanelScript>() != null, 5));
            _game.Tap("OpenBoxPanelScript.chestTap");
            CardBase[] first = Object.FindObjectsOfType<CardBase>();
            Assert.Contains(Chest + "RerollButton/Text: REROLL\n", _game.Screen());

            // One video, one request.
            _game.Tap("OpenBoxPanelScript.OnRerollClick");
            // Intersect compares objects, so an empty result means every card of the first draw
            // has been replaced by a new object.
            Assert.True(_game.WaitUntil(() => Object.FindObjectsOfType<CardBase>().Length == 2 && !Object.FindObjectsOfType<CardBase>().Intersect(first).Any(), 5));
            // The extra half second gives a second request or analytics event time to arrive, so
            // the single-match check below would catch it.
            _game.Runner.Execute("wait 0.5");
            Assert.Equal(2, record.Player.Ad.IncreasePrizeWatches);
            // Regex.Matches counts every occurrence in the log, so Single shows that exactly one
            // video was reported.
            Assert.Single(Regex.Matches(_game.Printed, "Custom EconomyADWatched"));
            Assert.Contains("[Analytics] Custom EconomyADWatched {player_level=1, reason=chest_reroll}", _game.Printed);
            Assert.Contains(Chest + "Cards/", _game.Screen());

            // The claim names the new opening; the old one is gone.
            _game.Tap("OpenBoxPanelScript.OnClaimClick");
            // There were exactly 10 tokens, so claiming the new draw leaves 0.
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Player.Wallet.GetAvailableQuantity(SmallTokens) == 0, 5));
        }

        [Fact]
        public void ShopCurrencyItem_TakesThePrice_AndGivesTheItem()
        {
            PlayerRecord record = OpenHangar();

            _game.Tap("MainMenuController.ShowSCIapPanel");
            string screen = _game.Screen();
            Assert.Contains(Shop + "Name: Pack of credits\n" + Shop + "Price: 10\n" + Shop + "Quantity: 1000\n", screen);
            Assert.Contains(Shop + "Name: Crate of credits\n", screen);
            Assert.DoesNotContain("Handful of gold", screen);

            _game.Tap("IapShopItemScript.BuyClick");
            // The credits pack costs 10 HC and gives 1000 SC: 1000 + 1000 = 2000 SC, and 50 − 10 =
            // 40 HC.
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Player.SC == 2000, 5));
            _game.Runner.RunFrame();
            screen = _game.Screen();
            Assert.Contains(Wallet + "SCText: 2000\n", screen);
            Assert.Contains(Wallet + "HCText: 40\n", screen);
            Assert.Equal(40, record.Player.HC);
            Assert.Contains("[Analytics] Custom BankScreenOpened", _game.Printed);
            Assert.Contains("[Analytics] Custom BankPurchaseAttempted", _game.Printed);
            Assert.False(GameContext.Instance.Purchaser.IsLocked);
        }

        [Fact]
        public void ShopBox_OpensTheBoxPanelWithItsDraw_AndTheClaimKeepsTheTokens()
        {
            PlayerRecord record = OpenHangar();
            _game.Tap("MainMenuController.ShowSCIapPanel");
            _game.Tap("IapPanelScript.BoxTabClick");
            Assert.Contains(Shop + "Name: Small box\n" + Shop + "Price: 30\n", _game.Screen());

            _game.Tap("IapShopItemScript.BuyClick");
            Assert.True(_game.WaitUntil(() => Object.FindObjectOfType<OpenBoxPanelScript>() != null, 5));
            // The small box costs 30 HC, so the record drops from 50 to 20 before the draw is
            // claimed.
            Assert.Equal(20, record.Player.HC);
            _game.Tap("OpenBoxPanelScript.chestTap");
            Assert.Equal(2, Object.FindObjectsOfType<CardBase>().Length);

            _game.Tap("OpenBoxPanelScript.OnClaimClick");
            Assert.Null(Object.FindObjectOfType<OpenBoxPanelScript>());
            // Gains sums the record's SC and cards, so its rise shows that the claimed draw
            // reached the record.
            Assert.True(_game.WaitUntil(() => Gains(record.Player) > 1000, 5));
            // A box bought in the shop is paid in HC, so the preset's 5 tokens stay.
            Assert.Equal(5u, record.Player.Wallet.GetAvailableQuantity(SmallTokens));
            Assert.Contains(Wallet + "HCText: 20\n", _game.Screen());
        }

        [Fact]
        public void ShopItem_ThePlayerCantPay_IsRefused_AndTheLockIsReleased()
        {
            // SetWallet sets both the HC wallet item and Player.HC to 20, which is 10 short of the
            // small box's 30.
            PlayerRecord record = OpenHangar(r => SetWallet(r.Player, CurrencyType.HC, 20));
            _game.Tap("MainMenuController.ShowSCIapPanel");
            _game.Tap("IapPanelScript.BoxTabClick");

            _game.Tap("IapShopItemScript.BuyClick");
            // The refusal arrives as a printed buy error that names the shortfall; the box panel
            // never opens.
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("Buy error: Not enough HC: 20 of 30"), 5));
            Assert.Contains("Buy unsuccessfull", _game.Printed);
            Assert.Null(Object.FindObjectOfType<OpenBoxPanelScript>());
            Assert.False(GameContext.Instance.Purchaser.IsLocked);
            Assert.Equal(20, record.Player.HC);
            Assert.Contains(Wallet + "HCText: 20\n", _game.Screen());
        }

        [Fact]
        public void RealMoney_TheStoreAnswersUnpaid_NothingIsGiven_AndTheLockIsReleased()
        {
            PlayerRecord record = OpenHangar();
            _game.Tap("MainMenuController.ShowHCIapPanel");
            Assert.Contains(Shop + "Name: Handful of gold\n" + Shop + "Price: $0.99\n", _game.Screen());

            _game.Tap("IapShopItemScript.BuyClick");
            Assert.Contains("[Analytics] Custom BankPurchaseFailed", _game.Printed);
            Assert.Contains("Buy error: OnPurchaseFailed: FAIL. Product: 'hc_100', PurchaseFailureReason: PaymentDeclined", _game.Printed);
            // A failed store purchase must release the lock, which the successful SC purchase
            // below then proves.
            Assert.False(GameContext.Instance.Purchaser.IsLocked);

            // The next purchase goes through.
            _game.Tap("MainMenuController.ShowSCIapPanel");
            _game.Tap("IapShopItemScript.BuyClick");
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Player.SC == 2000, 5));
            Assert.Equal(40, record.Player.HC);
        }

        [Fact]
        public void RealMoney_PaidButTheReceiptIsRefused_NothingIsGiven()
        {
            PlayerRecord record = OpenHangar();
            _game.Tap("MainMenuController.ShowHCIapPanel");

            // The StandInStore flag makes the next store purchase report as paid, and it is
            // cleared once used.
            StandInStore.NextPurchasePaid = true;
            _game.Tap("IapShopItemScript.BuyClick");
            _game.Runner.Execute("wait 1");
            Assert.False(StandInStore.NextPurchasePaid);
            Assert.Contains("IAP error: bad receipt for receipt stand-in receipt for hc_100", _game.Printed);
            Assert.DoesNotContain("Buy unsuccessfull", _game.Printed);
            Assert.Empty(StandInStore.ConfirmedPurchases);
            Assert.False(GameContext.Instance.Purchaser.IsLocked);
            // The receipt is refused, so HC stays at the preset's 50 and no purchase is confirmed
            // with the store.
            Assert.Equal(50, GameContext.Instance.Player.HC);
            Assert.Contains(Wallet + "HCText: 50\n", _game.Screen());

            // Nor does the server give it for a store token and transaction it can't check.
            BuyResponse refused = null;
            // Calls the purchase API directly with a token and a transaction id the server can't
            // check; it must refuse these as well.
            GameContext.Instance.ConnectionManager.net.Storage.Buy(1, r => refused = r, "stand-in token", 1, "stand-in-transaction-1");
            Assert.True(_game.WaitUntil(() => refused != null, 5));
            Assert.False(refused.Success);
            Assert.Equal(50, record.Player.HC);
        }

        [Fact]
        public void DailyGoals_ShowTheirProgress_AndADoneGoalGivesItsGiftOnce()
        {
            // A value of 3 completes goal 0, Play 3 matches, so its button offers Take.
            PlayerRecord record = OpenHangar(r => r.DailyGoals[0].CurrentGoalValue = 3);

            _game.Tap("MainMenuController.ShowGoalsPanel");
            string screen = _game.Screen();
            // The whole row is matched as one string, so the order of its texts is checked too.
            Assert.Contains(Goal + "Name: Play 3 matches\n" + Goal + "Button/Text: Take\n" + Goal + "GiftValue: 100\n" + Goal + "ExpValue: 50\n", screen);
            Assert.Contains(Goal + "Name: Shoot down 10 planes\n" + Goal + "Button/Text: 0 / 10\n", screen);
            Assert.Contains("[Analytics] Custom MainScreenGoalsOpened", _game.Printed);

            // The first row's button, whose handler is its listener.
            _game.Runner.Execute("click " + Goal + "Button#1");
            // The gift is 100 SC, so 1000 + 100 = 1100; the panel is then reopened to show the
            // claimed state.
            Assert.True(_game.WaitUntil(() => GameContext.Instance.Player.SC == 1100, 5));
            _game.Tap("MainMenuController.ShowGoalsPanel");
            screen = _game.Screen();
            Assert.Contains(Goal + "Name: Play 3 matches\n" + Goal + "GiftValue: 100\n" + Goal + "ExpValue: 50\n" + Goal + "Claimed/Text: CLAIMED\n", screen);
            Assert.Contains(Wallet + "SCText: 1100\n", screen);
            // Experience is 0 + 50 from the goal, against the 500 needed for the next level.
            Assert.Contains("Canvas/PlayerPanel/ExperienceText: 50 / 500\n", screen);
            Assert.True(record.DailyGoals[0].Completed);
            Assert.Equal(1100, record.Player.SC);
        }

        [Fact]
        public void AGoalNotYetDone_CantBeClaimed()
        {
            PlayerRecord record = OpenHangar();
            _game.Tap("MainMenuController.ShowGoalsPanel");
            // The second goal is at 0 of 10, so its button is not interactable and the click is
            // refused.
            _game.Runner.Execute("click " + Goal + "Button#2");
            Assert.Contains("click: " + Goal + "Button#2 is not interactable", _game.Printed);

            // The claim box keeps the goal it is given, even one it doesn't show.
            var mediator = Object.FindObjectOfType<WarWings.Mediators.MainMenuMediator>();
            // The undone goal is handed to the claim box directly, past the disabled button, so
            // the refusal that follows comes from the claim request's response.
            mediator.ClaimGoalMessage.UpdatePanel(mediator, GameContext.Instance.DailyGoals[1]);
            _game.Tap("ClaimGoalMessageBoxScript.GetPrizes");
            Assert.True(_game.WaitUntil(() => _game.Printed.Contains("Claim daily goal gift response error: Daily goal 2 is at 0 of 10"), 5));
            Assert.False(record.DailyGoals[1].Completed);
            Assert.Equal(50, record.Player.HC);
            Assert.DoesNotContain("Canvas/ClaimGoalMessage/Panel/", _game.Screen());
        }

        [Fact]
        public void NewGoals_ForAVideo_ReplaceTheClaimedOnes()
        {
            // Every goal is filled to its GoalValue and marked completed, which makes the
            // new-goals button appear.
            PlayerRecord record = OpenHangar(r => r.DailyGoals.ForEach(g => { g.CurrentGoalValue = g.DailyGoal.GoalValue; g.Completed = true; }));
            _game.Tap("MainMenuController.ShowGoalsPanel");
            Assert.Contains("Canvas/Panels/GoalsPanel/GetNewGoals/Text: NEW GOALS\n", _game.Screen());

            _game.Tap("GoalsPanelScript.GetNewGoalsClick");
            // The first goal's Id turns into 4 once the new goals have arrived; RunFrame then lets
            // the panel redraw.
            Assert.True(_game.WaitUntil(() => GameContext.Instance.DailyGoals[0].Id == 4, 5));
            _game.Runner.RunFrame();
            string screen = _game.Screen();
            Assert.Contains(Goal + "Name: Deal 5000 damage\n" + Goal + "Button/Text: 0 / 5000\n", screen);
            Assert.Contains(Goal + "Name: Play 3 matches\n" + Goal + "Button/Text: 0 / 3\n", screen);
            Assert.DoesNotContain("CLAIMED", screen);
            Assert.DoesNotContain("NEW GOALS", screen);
            Assert.Contains("[Analytics] Custom EconomyADWatched {player_level=1, reason=daily_goal}", _game.Printed);
            // Goal 4 takes the first place, while goals 1 and 2 stay in the list, and goal 1 is
            // shown back at 0 of 3.
            Assert.Equal(new[] { 4, 1, 2 }, record.DailyGoals.Select(g => g.Id));
            Assert.Equal(2, record.Player.Ad.RefreshDailyGoalWatches);
        }

        [Fact]
        public void LevelUp_FromAGoalsExperience_ShowsTheNewLevelAndItsRewards()
        {
            // 480 + 50 experience from the goal passes level 1's 500, so claiming the goal raises
            // the player to level 2.
            PlayerRecord record = OpenHangar(r =>
            {
                r.Player.Experience = 480;
                r.DailyGoals[0].CurrentGoalValue = 3;
            });
            // A goal that is already done when the hangar opens brings up the claim message
            // without any tap.
            Assert.Contains("Canvas/ClaimGoalMessage/Panel/GoalText: Play 3 matches\n", _game.Screen());

            _game.Tap("ClaimGoalMessageBoxScript.GetPrizes");
            Assert.True(_game.WaitUntil(() => Object.FindObjectOfType<NewLevelPanelScript>() != null, 5));
            string screen = _game.Screen();
            Assert.Contains("Canvas/Panels/NewLevelPanel/NewLevelText: 2\n", screen);
            Assert.Contains("Canvas/Panels/NewLevelPanel/SC/Count: 500\n", screen);
            Assert.Contains("Canvas/Panels/NewLevelPanel/HC/Count: 5\n", screen);
            Assert.Contains("Canvas/PlayerPanel/LevelText: 2\n", screen);
            Assert.DoesNotContain("Canvas/ClaimGoalMessage/Panel/", screen);
            // 1000 SC + 100 from the goal + 500 for the new level = 1600; 50 HC + 5 for the level
            // = 55.
            Assert.Equal(1600, record.Player.SC);
            Assert.Equal(55, record.Player.HC);

            _game.Tap("NewLevelPanelScript.OnClaimClick");
            Assert.Null(Object.FindObjectOfType<NewLevelPanelScript>());
            Assert.Contains(Wallet + "SCText: 1600\n", _game.Screen());
        }

        /// <summary>
        /// The preset player, past every tutorial step, in the hangar; setUp changes its record first.
        /// </summary>
        private PlayerRecord OpenHangar(Action<PlayerRecord> setUp = null)
        {
            return _game.OpenHangar(r =>
            {
                // Setting every bit marks every tutorial step completed; setUp runs after this, so
                // a test can still change it.
                r.Player.TutorialStatus = (TutorialStep)uint.MaxValue;
                setUp?.Invoke(r);
            });
        }

        /// <summary>
        /// What a box can give, summed: SC, upgrade cards and plane cards.
        /// </summary>
        private static int Gains(Player player)
        {
            return player.SC + player.UpgradeCards.Count + player.Planes.Sum(p => p.CardsCollected);
        }

        /// <summary>
        /// The wallet's item of the currency, and HC beside it.
        /// </summary>
        private static void SetWallet(Player player, CurrencyType currency, uint quantity)
        {
            // First throws if the wallet has no item whose CurrencyId equals the enum's value. The
            // player also keeps HC as its own field, so for HC the quantity is written to both.
            player.Wallet.Items.First(i => i.CurrencyId == (int)currency).Quantity = quantity;
            if (currency == CurrencyType.HC)
                player.HC = (int)quantity;
        }
    }
}
