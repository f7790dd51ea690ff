/*
 * Builds fixed sample data for the data-layer tests. Storage fills an MsStorage with a few rows
 * per list, Plane and Card build the entities that the storage and the player both use, and Player
 * builds a player whose ids and level match those rows. Each call creates new objects, so a test
 * can change what it gets without touching another test's copy. With no argument Storage gets
 * version "v1", which is also TestSender.Version's default, so a sender and a default storage
 * report the same version.
 */
using System.Collections.Generic;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.GamePlay;
using MS.Data.Entity.Upgrades;
using MS.Data.Entity.Wallet;

namespace MS.Data.Tests
{
    /// <summary>
    /// A small storage with one row in every list, and a player whose ids point into it.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// version becomes DatabaseVersion, so tests can build storages that differ only in
        /// version.
        /// </summary>
        public static MsStorage Storage(string version = "v1")
        {
            // Ids here match each other and Player(): BotsConfigs' Plane1Id 1 is Plane(),
            // PlayerLevel Level 3 is the player's level, and currency id 3 is SmallBoxTokens. The
            // two slot-1 price rows differ in PlaneId (0 and 1), currency and price (100 SC
            // against 30 HC), so a test can tell which row a lookup picked. The four Parameters
            // hold an integer, a decimal, a text and a boolean, all written as strings.
            return new MsStorage
            {
                DatabaseVersion = version,
                ShopItems = new List<ShopItem> { new ShopItem { Id = 1, Name = "Gold", ExternalId = "gold_1", ItemType = ShopItemType.HC, ItemQuantity = 100, Price = 0.99f, Currency = Currency.Real } },
                PlayerLevels = new List<PlayerLevel> { new PlayerLevel { Id = 1, Level = 3, UpgradePriceCoefficient = 2 } },
                Localizations = new List<Localization> { new Localization { Key = "hello", En = "Hello", Ru = "Privet" } },
                Planes = new List<Plane> { Plane() },
                BotsConfigs = new List<BotConfig> { new BotConfig { Id = 1, Plane1Id = 1, GameMode = GameMode.TeamPlay } },
                Leagues = new List<League> { new League { Id = 1 } },
                Consumables = new List<Consumable>
                {
                    new Consumable { Type = ConsumableType.Speed, ActiveTime = 5, Percent = 20 },
                    new Consumable { Type = ConsumableType.Damage, ActiveTime = 5, Percent = 15 },
                    new Consumable { Type = ConsumableType.Shield, ActiveTime = 5, Percent = 10 }
                },
                DailyGoals = new List<DailyGoal> { new DailyGoal { GoalValue = 3, TextKey = "goal_3", Experience = 50 } },
                Boxes = new List<Box> { new Box { Id = 1 } },
                UpgradeSlotPrices = new List<UpgradeSlotPrice>
                {
                    new UpgradeSlotPrice { PlaneId = 0, Slot = 1, InstallUpgradeCardCurrency = Currency.SC, InstallUpgradeCardPrice = 100, RemoveUpgraedCardCurrency = Currency.HC, RemoveUpgradeCardPrice = 5 },
                    new UpgradeSlotPrice { PlaneId = 1, Slot = 1, InstallUpgradeCardCurrency = Currency.HC, InstallUpgradeCardPrice = 30, RemoveUpgraedCardCurrency = Currency.HC, RemoveUpgradeCardPrice = 7 }
                },
                GameParameters = new List<GameParameters> { new GameParameters { Id = 1, Mode = GameMode.TeamPlay, MaxPlanesCount = 3, Players = { new PlayerGameData { PlayerGameId = "p1", NickName = "Ace" } } } },
                Parameters = new List<GlobalParameter>
                {
                    new GlobalParameter { Name = "MaxPlaneLevel", Value = "2" },
                    new GlobalParameter { Name = "StartBonus", Value = "1.5" },
                    new GlobalParameter { Name = "Motd", Value = "Welcome" },
                    new GlobalParameter { Name = "AdsEnabled", Value = "true" }
                },
                Maps = new List<Map> { new Map { Id = 1, Name = "Coast", Mode = GameMode.TeamPlay } },
                UpgradeCards = new List<UpgradeCard> { Card() },
                BoxSequences = new List<BoxSequence> { new BoxSequence { Id = 1 } },
                Currencies = new List<CurrencyNew>
                {
                    new CurrencyNew { Id = 1, Type = CurrencyType.HC },
                    new CurrencyNew { Id = 2, Type = CurrencyType.SC },
                    new CurrencyNew { Id = 3, Type = CurrencyType.SmallBoxTokens },
                    new CurrencyNew { Id = 4, Type = CurrencyType.LargeBoxTokens }
                },
                SandboxPoints = new List<SandboxPoints> { new SandboxPoints { Id = 1 } },
                SandboxModifiers = new List<SandboxModifiers> { new SandboxModifiers { Id = 1 } }
            };
        }

        /// <summary>
        /// Gun: 50 damage, 2 rounds at 50 shots a second, 0.05 s reload. The FireBuff ability swaps
        /// in an 80-damage gun while active: 2 uses at 5 a second, 0.05 s each, 0.05 s reload.
        /// </summary>
        public static Plane Plane()
        {
            // Id 1 is the plane that BotsConfigs and the player's PlayerPlane.PlaneId point at.
            // The ability nests its own weapon and flight blocks with Id 2, kept apart from the
            // plane's own blocks with Id 1.
            return new Plane
            {
                Id = 1, ModelId = 10, PlaneLevel = 1, UiName = "Hawk", ServiceName = "hawk", RepairPrice = 40, RepairSeconds = 1200,
                BodyParameters = new BodyParameters { Id = 1, Health = 1000, MachineGunArmor = 30 },
                FlightParameters = new FlightParameters { Id = 1, MaxSpeed = 100, MinSpeed = 20 },
                WeaponParameters = new WeaponParameters { Id = 1, WeaponClass = WeaponClass.MachineGun, Damage = 50, ClipSize = 2, FireRate = 50, ReloadTime = 0.05f },
                AbilityParameters = new AbilityParameters
                {
                    Id = 1, AbilityType = AbilityType.FireBuff, ClipSize = 1, FireRate = 1, Duration = 0.05f, ReloadTime = 0.05f,
                    PlaneParameters1 = new WeaponParameters { Id = 2, WeaponClass = WeaponClass.Flame, Damage = 80, ClipSize = 2, FireRate = 5 },
                    PlaneParameters2 = new FlightParameters { Id = 2, MaxSpeed = 150 }
                }
            };
        }

        /// <summary>
        /// +10 % damage, +20 % speed, +10 gun armor, and a unique effect.
        /// </summary>
        public static UpgradeCard Card()
        {
            // Id 1 is the card that the player's PlayerUpgradeCard.UpgradeCardId refers to; the
            // three parameter/value pairs fill all three slots.
            return new UpgradeCard
            {
                Id = 1, NameKey = "card_1", Rarity = Rarity.Rare, SuportedPlaneClasses = SupportedPlaneClass.Fighter,
                Parameter1 = UpgradeParameter.Damage, Value1 = 10,
                Parameter2 = UpgradeParameter.Speed, Value2 = 20,
                Parameter3 = UpgradeParameter.GunArmor, Value3 = 10,
                UniqueEffect = UpgradeUniqueEffect.FlamingBullets
            };
        }

        /// <summary>
        /// Player 7 owns PlayerPlane 70 (PlaneId 1, Plane()), with card 700 (UpgradeCardId 1,
        /// Card()) in slot 1 of that plane. The wallet holds 4 of currency id 3. HC and SC are set
        /// as plain fields beside the wallet. TutorialStatus joins two flags with |, so
        /// IsTutorialStepCompleted finds Squad, and Consumables and Ad each set one counter that
        /// WireTests reads back.
        /// </summary>
        public static Player Player()
        {
            return new Player
            {
                Id = 7, NickName = "Ace", GuestId = "guest-7", Level = 3, Experience = 1200, HC = 100, SC = 500,
                TutorialStatus = TutorialStep.Main | TutorialStep.Squad,
                Wallet = new PlayerWallet { Items = { new WalletItem { CurrencyId = 3, Quantity = 4 } } },
                Consumables = new PlayerConsumables { SpeedCount = 2 },
                Ad = new PlayerAd { TotalWatches = 5 },
                Planes = { new PlayerPlane { Id = 70, PlayerId = 7, PlaneId = 1, Unlocked = true } },
                UpgradeCards = { new PlayerUpgradeCard { Id = 700, UpgradeCardId = 1, PlayerPlaneId = 70, Slot = 1 } }
            };
        }
    }
}
