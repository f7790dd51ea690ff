/*
 * Checks MsStorage lookups against the TestData storage: typed game parameters, localized texts,
 * model ids, currencies, plane evolutions, game-mode normalization, card prices and the repair
 * price. Misses are expected to throw System.Exception itself, because Assert.Throws matches the
 * exact type and a subclass such as KeyNotFoundException would fail the test.
 */
using System;
using MS.Data.Entity;
using Xunit;

namespace MS.Data.Tests
{
    public class PriceTests
    {
        private readonly MsStorage _storage = TestData.Storage();

        [Fact]
        public void GetParameterValue_ReadsEachSupportedType()
        {
            // Each type argument must match how the value is stored; the four names cover int,
            // float, string and bool.
            Assert.Equal(2, _storage.GetParameterValue<int>("MaxPlaneLevel"));
            Assert.Equal(1.5f, _storage.GetParameterValue<float>("StartBonus"));
            Assert.Equal("Welcome", _storage.GetParameterValue<string>("Motd"));
            Assert.True(_storage.GetParameterValue<bool>("AdsEnabled"));
        }

        [Fact]
        public void GetParameterValue_MissingNameOrUnsupportedType_Throws()
        {
            Assert.Throws<Exception>(() => _storage.GetParameterValue<int>("NoSuchParameter"));
            // long is not among the supported types, so the call throws even though the same name
            // reads as an int above.
            Assert.Throws<Exception>(() => _storage.GetParameterValue<long>("MaxPlaneLevel"));
        }

        [Fact]
        public void Lookups_FindTextsModelsAndCurrencies_OrThrow()
        {
            Assert.Equal(("Hello", "Privet", "bye"), (_storage.GetLocalizedString("hello", Locales.English),
                _storage.GetLocalizedString("hello", Locales.Russian), _storage.GetLocalizedString("bye", Locales.English)));
            Assert.Equal(10, _storage.GetModelId(1));
            Assert.Throws<Exception>(() => _storage.GetModelId(99));
            Assert.Equal((1, 2, 3, 4), (_storage.GetHC().Id, _storage.GetSC().Id, _storage.GetSmallBoxTokens().Id, _storage.GetLargeBoxTokens().Id));
            // A storage made with the parameterless constructor is expected to hold no currencies,
            // so the box-token lookup throws.
            Assert.Throws<Exception>(() => new MsStorage().GetLargeBoxTokens());
        }

        [Fact]
        public void GetNextEvolution_FindsTheNextLevel_AndThrowsAtTheMaxLevel()
        {
            // A second plane of model 10 at level 2 is added, so model 10 now runs from level 1 to
            // level 2 and level 2 is its last.
            var evolved = new Plane { Id = 2, ModelId = 10, PlaneLevel = 2 };
            _storage.Planes.Add(evolved);

            Assert.True(_storage.IsNextEvolutionExists(10, 1));
            Assert.Same(evolved, _storage.GetNextEvolution(10, 1));
            Assert.Same(evolved, _storage.GetEvolution(10, 2));
            Assert.False(_storage.IsNextEvolutionExists(10, 2));
            Assert.Throws<Exception>(() => _storage.GetNextEvolution(10, 2));
            // Model 11 has no planes, so it has no next evolution either.
            Assert.False(_storage.IsNextEvolutionExists(11, 1));
            Assert.Throws<Exception>(() => _storage.GetNextEvolution(11, 1));
        }

        [Fact]
        public void Normalize_MapsSinglePlayerModesToTheirMultiplayerOnes()
        {
            // Tutorial parameters (id 2) normalize to id 1; the single-player death match ones (id
            // 3) throw, and so does the unknown id 9.
            _storage.GameParameters.Add(new GameParameters { Id = 2, Mode = GameMode.Tutorial });
            _storage.GameParameters.Add(new GameParameters { Id = 3, Mode = GameMode.SinglePlayDeathMatch });

            Assert.Equal((1, 1), (_storage.GetNormalizedGameParametersId(1), _storage.GetNormalizedGameParametersId(2)));
            Assert.Throws<Exception>(() => _storage.GetNormalizedGameParametersId(3));
            Assert.Throws<Exception>(() => _storage.GetNormalizedGameParametersId(9));
            // By mode, SinglePlay maps to TeamPlay, while DeathMatch, Tutorial and
            // SinglePlayDeathMatch come back unchanged.
            Assert.Equal((GameMode.DeathMatch, GameMode.TeamPlay, GameMode.Tutorial, GameMode.SinglePlayDeathMatch),
                (_storage.GetNormalizedGameMode(GameMode.DeathMatch), _storage.GetNormalizedGameMode(GameMode.SinglePlay),
                    _storage.GetNormalizedGameMode(GameMode.Tutorial), _storage.GetNormalizedGameMode(GameMode.SinglePlayDeathMatch)));
        }

        [Fact]
        public void CardPrices_ScaleTheSlotPriceByPlayerLevel_PlaneRowWinningOverDefault()
        {
            // The two install calls differ only in their second argument: with 1 a row for that
            // plane applies and charges HC 60, with 2 the default row charges SC 200; removal has
            // its own price.
            Price defaultInstall = _storage.GetInstallCardPrice(3, 2, 1);
            Price planeInstall = _storage.GetInstallCardPrice(3, 1, 1);
            Price planeRemove = _storage.GetRemoveCardPrice(3, 1, 1);

            Assert.Equal((Currency.SC, 200f), (defaultInstall.Currency, defaultInstall.Value));
            Assert.Equal((Currency.HC, 60f), (planeInstall.Currency, planeInstall.Value));
            Assert.Equal((Currency.HC, 14f), (planeRemove.Currency, planeRemove.Value));
            Assert.Throws<Exception>(() => _storage.GetInstallCardPrice(9, 1, 1));
        }

        [Fact]
        public void CalcRepairRemainingPrice_IsProratedAndAtLeastOne()
        {
            PlayerPlane plane = _storage.AssemblePlayerPlane(7, 1);

            // The remaining repair price for 300 is 10; at 0 it does not fall to zero but stays at
            // the minimum of 1.
            Assert.Equal(10, plane.CalcRepairRemainingPrice(300));
            Assert.Equal(1, plane.CalcRepairRemainingPrice(0));
        }
    }
}
