using RenreTra.TransferModels.DTOs;
using Xunit;

namespace CyraRex.Tests
{
    public class TransferModelsTests
    {
        [Fact]
        public void InventoryArticleDetectionFollowsQuantitiesForMassArticlesAndFlagOtherwise()
        {
            var single = new InventoryArticleDto { IsDetected = true };
            Assert.Equal(1, single.DetectedQuantity);
            single.IsDetected = false;
            Assert.Equal(0, single.DetectedQuantity);

            var mass = new InventoryArticleDto { IsMassArticle = true, TargetQuantity = 5, DetectedQuantity = 3, IsDetected = true };
            Assert.False(mass.IsDetected);
            mass.DetectedQuantity = 5;
            Assert.True(mass.IsDetected);
            Assert.False(new InventoryArticleDto { IsMassArticle = true }.IsDetected);
        }

        [Fact]
        public void EventAddressJoinsStreetZipAndCityWithoutStrayPunctuation()
        {
            Assert.Equal("Main St 1, 12345 Town", new ProcessDto { EventStreet = "Main St 1", EventZipcode = "12345", EventCity = "Town" }.EventAddress);
            Assert.Equal("12345 Town", new ProcessDto { EventZipcode = "12345", EventCity = "Town" }.EventAddress);
            Assert.Equal("", new ProcessDto().EventAddress);
        }
    }
}
