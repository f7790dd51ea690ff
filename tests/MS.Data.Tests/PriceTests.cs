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
            Assert.Equal(2, _storage.GetParameterValue<int>("MaxPlaneLevel"));
            Assert.Equal(1.5f, _storage.GetParameterValue<float>("StartBonus"));
            Assert.Equal("Welcome", _storage.GetParameterValue<string>("Motd"));
            Assert.True(_storage.GetParameterValue<bool>("AdsEnabled"));
        }

        [Fact]
        public void GetParameterValue_MissingNameOrUnsupportedType_Throws()
        {
            Assert.Throws<Exception>(() => _storage.GetParameterValue<int>("NoSuchParameter"));
            Assert.Throws<Exception>(() => _storage.GetParameterValue<long>("MaxPlaneLevel"));
        }

        [Fact]
        public void CardPrices_ScaleTheSlotPriceByPlayerLevel_PlaneRowWinningOverDefault()
        {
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

            Assert.Equal(10, plane.CalcRepairRemainingPrice(300));
            Assert.Equal(1, plane.CalcRepairRemainingPrice(0));
        }
    }
}
