/*
 * Hooks UpdatePackVisual to SwrveComponent's resources-updated callback on Start and unhooks it on
 * OnDestroy, so pack visuals refresh whenever that callback fires.
 */
using TelraTia.StoreFront;
using System;

namespace NorleRia.StoreScene
{
    public class NorleRiaStorePackController : StorePackController
    {
        protected override void Start()
        {
            base.Start();
            SwrveComponent.ResourcesUpdatedCallback += new Action(UpdatePackVisual);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SwrveComponent.ResourcesUpdatedCallback -= new Action(UpdatePackVisual);
        }
    }
}
