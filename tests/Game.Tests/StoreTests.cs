using Landano.Advertisements.Utilities;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        [Fact]
        public void PaidUserOnlyAfterAPurchaseGoesThrough()
        {
            Engine.Reset();

            Assert.False(AdStoreInfo.IsPaidUser());

            Assert.True(UnityPurchasing.CompletePurchase("clothing_pack"));
            Assert.True(AdStoreInfo.IsPaidUser());
        }
    }
}
