/*
 * Tests how the store's paid state gates content. Each test completes a purchase through
 * UnityPurchasing and then reads AdStoreInfo, StoreUtilities or a pack controller to see that the
 * purchase reached it. Every test starts with Engine.Reset so that a purchase made in another test
 * cannot leak in.
 */
using System.IO;
using Landano.Advertisements.Utilities;
using NorleRia.Dressup;
using NorleRia.Purchasing;
using NorleRia.StoreScene;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        [Fact]
        public void PaidUserOnlyAfterAPurchaseGoesThrough()
        {
            // The reset matters here because the first assertion needs an unpaid start.
            Engine.Reset();

            Assert.False(AdStoreInfo.IsPaidUser());

            // CompletePurchase is expected to return true for this product id, and the paid status
            // should appear only after it.
            Assert.True(UnityPurchasing.CompletePurchase("clothing_pack"));
            Assert.True(AdStoreInfo.IsPaidUser());
        }

        [Fact]
        public void PackCategoryLockedWhileUnpaid()
        {
            Engine.Reset();

            // BAG is lockable and stays locked until the pack is bought. SHIRT is not lockable and
            // so counts as unlocked from the start.
            Assert.True(StoreUtilities.IsLockable(eClothingCategory.BAG));
            Assert.False(StoreUtilities.IsUnlocked(eClothingCategory.BAG));
            Assert.False(StoreUtilities.IsLockable(eClothingCategory.SHIRT));
            Assert.True(StoreUtilities.IsUnlocked(eClothingCategory.SHIRT));

            Assert.True(UnityPurchasing.CompletePurchase("clothing_pack"));
            Assert.True(StoreUtilities.IsUnlocked(eClothingCategory.BAG));
        }
    
        [Fact]
        public void PackVisualIsRedrawnWhenRemoteResourcesUpdate()
        {
            Engine.Reset();
            Directory.CreateDirectory(Engine.DataPath);
            // This test never writes this file, so the refresh below loads no resources and only
            // the redraw path is exercised.
            SwrveComponent.ResourcesFilePath = Path.Combine(Engine.DataPath, "no-resources.json");
            var swrve = new GameObject("SwrveComponent").AddComponent<SwrveComponent>();
            var owned = new GameObject("Owned");
            var pack = new GameObject("Pack");
            // The pack stays inactive until its private fields are set, so the controller has the
            // product id and the purchased visual when it activates.
            pack.SetActive(false);
            var controller = pack.AddComponent<NorleRiaStorePackController>();
            Engine.SetField(controller, "m_ProductID", "clothing_pack");
            Engine.SetField(controller, "m_PurchasedVisual", owned);
            pack.SetActive(true);
            EngineLoop.Frame();
            // The pack has not been bought, so the owned visual is expected to be hidden after the
            // first frame.
            Assert.False(owned.activeSelf);

            // The visual is switched on by hand so the refresh can show that the controller
            // redraws and hides it again.
            owned.SetActive(true);
            swrve.SDK.RefreshResources();
            Assert.False(owned.activeSelf);

            // After the pack is destroyed, a refresh is expected to leave the visual as it was.
            Object.Destroy(pack);
            owned.SetActive(true);
            swrve.SDK.RefreshResources();
            Assert.True(owned.activeSelf);
        }
    }
}
