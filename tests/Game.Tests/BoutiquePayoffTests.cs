/*
 * Drives the boutique's fame payoff from test code. A helper opens a fresh boutique with fame
 * credited but not yet paid off. The tests then tap the gift and popup buttons, step frames, and
 * read the payoff's state, the unlocked rewards and the upgraded scene objects. Private fields are
 * read and written through Engine.GetField and SetField. Application.Quit followed by
 * BoutiqueTests.OpenBoutique serves as a restart of the game that keeps its save.
 */
using System.Linq;
using NorleRia;
using NorleRia.Boutique;
using NorleRia.Boutique.Payoff;
using NorleRia.Boutique.UpgradeSystem;
using NorleRia.Dressup;
using NorleRia.FameSystem;
using NorleRia.Utilities;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class BoutiquePayoffTests
    {
        /// <summary>
        /// A new start on the boutique with that much fame earned and not paid off, run until the
        /// boutique reaches the state.
        /// </summary>
        private static BoutiqueContext OpenWithFame(int fame, string stateId)
        {
            // This clears the saved requests, camera position and fame and marks the first client
            // done, so the fame credited below is the only fame pending when the boutique opens.
            BoutiqueTests.StartWithNoClients(true);
            return BoutiqueTests.OpenBoutique(stateId, () =>
            {
                // This runs inside OpenBoutique after its engine reset and before the flow
                // launches, so the boutique's first states already see this fame as unpaid.
                FameManager.Instance.OnRequestCompleted(fame);
            });
        }

        /// <summary>
        /// Sends the touch down and the touch up in the same frame, with no frame stepped between
        /// them.
        /// </summary>
        private static void Tap(UIButton button)
        {
            button.OnTouchDown();
            button.OnTouchUp();
        }

        /// <summary>
        /// Taps the running payoff's gift and its popup's close button each frame until the
        /// boutique is idle.
        /// </summary>
        internal static void TapThroughPayoffs(BoutiqueContext boutique)
        {
            // First picks a payoff whose flow is not done and throws if there is none, so this
            // helper needs a boutique that still has a payoff to run.
            var payoff = Object.FindObjectsOfType<BaseBoutiquePayoffContext>().First(x => !x.IsFlowDone);
            // Comparing the result with the limit asserts that the boutique reached idle before
            // 3000 frames ran out.
            Assert.True(EngineLoop.RunUntil(() =>
            {
                // Tapping both buttons on every frame lets one loop cover the gift taps and the
                // popup close without tracking which step the payoff is in.
                Tap(payoff.Gift.Button);
                Tap(Engine.GetField<UIButton>(payoff.ActivePopup, "m_CloseButton"));
                return boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE;
            }, 3000) < 3000);
        }

        private static string WallMaterial()
        {
            // Returns the material name of the scene's MaterialUpgrade, which the tests expect to
            // be Wall before the wall reward and WallUpgraded after it.
            return Object.FindObjectOfType<MaterialUpgrade>().AssetRenderer.sharedMaterial.name;
        }

        private static string PayoffStateAfter(BaseBoutiquePayoffContext payoff, UIButton button, int frames)
        {
            if (button != null)
            {
                Tap(button);
            }
            // The condition is never true, so this always runs the full number of frames before
            // the state is read.
            EngineLoop.RunUntil(() => false, frames);
            // Null means the payoff has no current state, which the tests read as its flow having
            // ended or never started.
            return payoff.CurrentState == null ? null : payoff.CurrentState.StateId;
        }

        [Fact]
        public void FameReachingARewardRunsTheGiftThroughItsTapsAndUnlocksTheUpgradeKeptAfterReopening()
        {
            // Fame 150 makes the boutique stop in its payoff popup state with a gift to run.
            var boutique = OpenWithFame(150, eBoutiqueStateId.PAYOFF_POPUP_STATE);
            var payoff = Object.FindObjectOfType<BaseBoutiquePayoffContext>();
            // The state ids are cast to string so that both arguments of Assert.Equal have the
            // same type.
            Assert.Equal((string)eBoutiquePayoffStateId.START_STATE, payoff.CurrentState.StateId);
            // After 60 frames with no tap the gift has come in, and the wall still shows its base
            // material.
            Assert.Equal((string)eBoutiquePayoffStateId.GIFT_IN_STATE, PayoffStateAfter(payoff, null, 60));
            Assert.Equal("Wall", WallMaterial());

            // Each tap moves the payoff on by one state within a frame: the first tap to the tap
            // state, the second to the burst.
            Assert.Equal((string)eBoutiquePayoffStateId.GIFT_TAP_STATE, PayoffStateAfter(payoff, payoff.Gift.Button, 1));
            Assert.Equal((string)eBoutiquePayoffStateId.GIFT_BURST_STATE, PayoffStateAfter(payoff, payoff.Gift.Button, 1));
            // The popup comes up within 120 frames of the burst without any tap, and closing it
            // ends the payoff's flow within 60 frames.
            Assert.Equal((string)eBoutiquePayoffStateId.POPUP_STATE, PayoffStateAfter(payoff, null, 120));
            Assert.Null(PayoffStateAfter(payoff, Engine.GetField<UIButton>(payoff.ActivePopup, "m_CloseButton"), 60));

            // Only after the payoff ends does the boutique return to idle. By then the wall reward
            // is unlocked, no payoff is pending and the material is swapped.
            Assert.True(EngineLoop.RunUntil(() => boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE, 600) < 600);
            Assert.True(FameManager.Instance.IsRewardUnlocked("WALL"));
            Assert.False(FameManager.Instance.HasPayoff);
            Assert.Equal("WallUpgraded", WallMaterial());

            // Quitting and reopening checks that the upgraded material comes from the saved unlock
            // and not from the run that unlocked it.
            Application.Quit();
            BoutiqueTests.OpenBoutique();
            Assert.Equal("WallUpgraded", WallMaterial());
        }

        [Fact]
        public void TheGiftWaitsWithItsHintWhileItIsNotTapped()
        {
            OpenWithFame(100, eBoutiqueStateId.PAYOFF_POPUP_STATE);
            var payoff = Object.FindObjectOfType<BaseBoutiquePayoffContext>();
            // The hint animation is held in a private field of the inactivity hint controller.
            var hint = Engine.GetField<TimelineAnimationStarter>(Object.FindObjectOfType<InactivityHintTimelineController>(), "m_HintAnimation");

            Assert.False(hint.IsPlaying);
            // Without any tap the hint starts within 600 frames. After 600 more frames the gift is
            // still waiting in its gift-in state, and the reward is still locked.
            Assert.True(EngineLoop.RunUntil(() => hint.IsPlaying, 600) < 600);
            Assert.Equal((string)eBoutiquePayoffStateId.GIFT_IN_STATE, PayoffStateAfter(payoff, null, 600));
            Assert.False(FameManager.Instance.IsRewardUnlocked("WALL"));
        }

        [Fact]
        public void AGiftAnimationStartedAgainFromItsDoneCallbackCallsItsNewCallback()
        {
            Engine.Reset();
            // This is an animation with empty start, end and step values, built by hand after an
            // engine reset.
            var animation = new TransformHelperContainer { StartValues = new TransformHelper(), Values = new System.Collections.Generic.List<TransformHelper>(), EndValues = new TransformHelper() };
            animation.Initialize(new GameObject("Gift").transform);
            bool isRestartDone = false;
            // The first done callback restarts the same container with a second callback. After
            // two updates that second callback must have run, so the test fails if the restart is
            // lost or the old callback is kept.
            animation.StartAnimation(Time.time, () => animation.StartAnimation(Time.time, () => isRestartDone = true));
            animation.UpdateAnimation();
            animation.UpdateAnimation();
            Assert.True(isRestartDone);
        }

        [Fact]
        public void TheMannequinUpgradeDressesItsMannequinWithTheRewardsClothes()
        {
            // Fame 900 is expected to reach the mannequin reward, and TapThroughPayoffs runs the
            // gift and popup taps until the boutique is idle again.
            var boutique = OpenWithFame(900, eBoutiqueStateId.PAYOFF_POPUP_STATE);
            TapThroughPayoffs(boutique);

            Assert.True(FameManager.Instance.IsRewardUnlocked("MANNEQUIN"));
            var mannequin = Engine.GetField<Character>(Object.FindObjectOfType<MannequinUpgrade>(), "m_Mannequin");
            // The IDs are sorted so the check does not depend on the order in which the clothing
            // values come.
            Assert.Equal(new[] { "PANTS_001", "SHIRT_001" }, mannequin.PartCache.CharacterClothing.Values.Select(x => x.ID).OrderBy(x => x));
        }

        [Fact]
        public void TheClothesShowTheBaseLightUntilTheFloorIsUnlockedThenOnlyTheUpgradeLight()
        {
            var boutique = OpenWithFame(0, eBoutiqueStateId.IDLE_STATE);
            var upgrade = Object.FindObjectOfType<ClothesUpgrade>();
            // The upgrade's light settings are read from a private field, given test prefab paths,
            // and stored back on the upgrade before it loads them.
            var lights = Engine.GetField<sLightSprite>(upgrade, "m_LightSprite");
            lights.m_BaseLightPrefabPath = "BaseLight";
            lights.m_UpgradeLightPrefabPath = "UpgradeLight";
            Engine.SetField(upgrade, "m_LightSprite", lights);
            // The templates are built under an inactive root and registered in Resources under the
            // boutique upgrade prefab folder, with the same paths set above, so the upgrade can
            // load them by those paths.
            var prefabs = new GameObject("Lights");
            prefabs.SetActive(false);
            foreach (string path in new[] { "BaseLight", "UpgradeLight" })
            {
                var light = SceneContent.Part<AtlasSprite>(prefabs, path);
                light.MeshRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
                Resources.Add("Prefabs/BoutiqueUpgrades/" + path, light.gameObject);
            }
            // The first refresh runs at fame 0. DEBUG_SetFame then sets fame to 400, and the
            // second refresh runs with the floor unlocked, so only the upgrade light should remain
            // shown.
            boutique.Refresh();
            FameManager.Instance.DEBUG_SetFame(400, false);
            boutique.Refresh();

            var shown = Engine.GetField<sLightSprite>(upgrade, "m_LightSprite").AllSprites.Select(x => x.gameObject.activeSelf);
            // AllSprites lists the base light first and the upgrade light second, so the expected
            // result is base hidden and upgrade shown.
            Assert.Equal(new[] { false, true }, shown);
        }

        [Fact]
        public void APurchasableUpgradeStaysLockedWhileUnpaidAndUnlocksAfterThePurchase()
        {
            var boutique = OpenWithFame(0, eBoutiqueStateId.IDLE_STATE);
            // Single throws unless the boutique has exactly one purchasable upgrade.
            var upgrade = boutique.GetPurchasableUpgrades().Single();
            // Each upgrade keeps a base info and an upgraded info. Only the root matching the
            // purchase state is active.
            var locked = Engine.GetField<PurchaseableUpgradeInfo>(upgrade, "m_BaseInfo").Root;
            var unlocked = Engine.GetField<PurchaseableUpgradeInfo>(upgrade, "m_UpgradedInfo").Root;
            Assert.True(locked.activeSelf);
            Assert.False(unlocked.activeSelf);

            // CompletePurchase is expected to return true for the clothing_pack product, and the
            // two roots swap on the refresh that follows.
            Assert.True(UnityPurchasing.CompletePurchase("clothing_pack"));
            boutique.Refresh();
            Assert.False(locked.activeSelf);
            Assert.True(unlocked.activeSelf);
        }

        [Fact]
        public void ALockedBoxShownOnScreenTeasesItsUnlockWithinTwentySeconds()
        {
            OpenWithFame(0, eBoutiqueStateId.IDLE_STATE);
            // The box animator is built by hand. Its root is its own object, and it has three
            // one-second clips, including the IdleTapUnlock tease the test waits for.
            var animator = new GameObject("Box").AddComponent<TelraTia.LandanoAnimations.LandanoAnimator>();
            Engine.SetField(animator, "m_Root", animator.gameObject);
            animator.AllAnimations.AddRange(new[] { "IdleFixe", "Idle", "IdleTapUnlock" }.Select(x => new AnimationClip { name = x, length = 1f }));
            // Scaling by (1, 1, 0) keeps the camera's x and y and sets z to 0, which puts the box
            // in the middle of the view so that it is shown on screen.
            animator.transform.position = Vector3.Scale(CameraManager.Instance.MainCamera.transform.position, new Vector3(1f, 1f, 0f));
            new BoxAnimation(animator).SetActive(true, true);

            // The tease must start within 630 frames of the box being activated.
            Assert.True(EngineLoop.RunUntil(() => animator.IsPlaying("IdleTapUnlock"), 630) < 630);
        }

        [Fact]
        public void FameReachingNoNewRewardIsPaidOffAndTheBoutiqueGoesBackToIdle()
        {
            // Fame 50 stops the boutique in its remaining-fame payoff state, and the payoff
            // context has no current state because no gift is run for it.
            var boutique = OpenWithFame(50, eBoutiqueStateId.PAYOFF_REMAINING_FAME_STATE);
            Assert.Null(Object.FindObjectOfType<BaseBoutiquePayoffContext>().CurrentState);

            // The boutique returns to idle within 300 frames, with the 50 fame kept, nothing
            // pending and the wall still locked.
            Assert.True(EngineLoop.RunUntil(() => boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE, 300) < 300);
            Assert.False(FameManager.Instance.HasPayoff);
            Assert.Equal(50, FameManager.Instance.TotalFame);
            Assert.False(FameManager.Instance.IsRewardUnlocked("WALL"));
        }
    }
}
