/*
 * Checks that loading the ad wrapper registers an AdService under the name looked up in the
 * dependency container, and that initializing its advertisement completes at once while no reward
 * ad is loaded yet.
 */
using Landano.Advertisements.Services;
using Landano.AppLovin;
using TelraTia.UnityDependencyInjection;
using Xunit;

namespace Game.Tests
{
    public class AdvertisementTests
    {
        [Fact]
        public void RegisteredWrapperStartsItsSdkAndHasNoRewardAdLoaded()
        {
            Engine.Reset();

            AppLovinWrapper.Load();
            AdService service = DependencyContainer.ResolveAll<AdService>().Find(s => s.ServiceName == "APPLOVIN");
            service.Advertisement.Initialize();

            Assert.True(service.Advertisement.IsInitComplete);
            Assert.False(service.Advertisement.IsRewardAdLoaded(string.Empty));
        }
    }
}
