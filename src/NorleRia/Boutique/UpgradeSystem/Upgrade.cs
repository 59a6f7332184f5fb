namespace NorleRia.Boutique.UpgradeSystem
{
    using UnityEngine;

    /// <summary>
    /// Upgrade.
    /// </summary>
    public class Upgrade<T> : BaseUpgrade where T : UpgradeInfo
    {
        /// <summary>
        /// The UPGRAD e_ TIME.
        /// </summary>
        protected const float UPGRADE_TIME = 2f;

        /// <summary>
        /// The m_ current info.
        /// </summary>
        protected T m_CurrentInfo;

        /// <summary>
        /// The m_ start info.
        /// </summary>
        [Header("Infos")]
        [SerializeField]
        protected T m_BaseInfo;

        /// <summary>
        /// The m_ end info.
        /// </summary>
        [SerializeField]
        protected T m_UpgradedInfo;

        /// <summary>
        /// The m_ is animating.
        /// </summary>
        protected bool m_IsAnimating;

        /// <summary>
        /// The m_ upgrade time.
        /// </summary>
        protected float m_UpgradeTime;

        /// <summary>
        /// The m_ upgrade ratio.
        /// </summary>
        protected float m_UpgradeRatio;

        /// <summary>
        /// Gets the upgrade time.
        /// </summary>
        /// <value>The upgrade time.</value>
        protected virtual float UpgradeTime
        {
            get
            {
                // Subclasses may override this; the ratio in Update is computed against it.
                return UPGRADE_TIME;
            }
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        protected virtual void Update()
        {
            if (m_IsAnimating)
            {
                m_UpgradeTime += Time.deltaTime;
                // The ratio is clamped to 0..1; e.g. 1.5 s into a 2 s upgrade gives 0.75.
                m_UpgradeRatio = Mathf.Clamp01(m_UpgradeTime / this.UpgradeTime);

                this.UpdateUpgradeAnimation(m_UpgradeRatio);

                // The end test uses unclamped time, so the last frame draws at ratio 1 before
                // OnUpgradeDone.
                if (m_UpgradeTime >= this.UpgradeTime)
                {
                    this.OnUpgradeDone();
                }
            }
        }

        /// <summary>
        /// Initialize the specified assetController.
        /// </summary>
        /// <param name="assetController">Asset controller.</param>
        public override void Initialize(AssetController assetController)
        {
            base.Initialize(assetController);
            // Picks and shows the look for the current reward state as soon as the asset
            // controller is set.
            this.RefreshVisual();
        }

        /// <summary>
        /// Refreshs the visual.
        /// </summary>
        public override void RefreshVisual()
        {
            base.RefreshVisual();

            // The info must be chosen before ApplyVisual reads m_CurrentInfo.
            this.SetCurrentInfo();
            this.ApplyVisual();
        }

        /// <summary>
        /// Does the upgrade.
        /// </summary>
        /// <param name="onUpgradeDone">On upgrade done.</param>
        public override void DoUpgrade(System.Action onUpgradeDone)
        {
            base.DoUpgrade(onUpgradeDone);
            m_IsAnimating = true;
            // Timers reset before StartUpgradeAnimation so the first Update frame starts from
            // ratio 0.
            m_UpgradeTime = 0f;
            m_UpgradeRatio = 0f;

            StartUpgradeAnimation();
        }

        /// <summary>
        /// Skips the upgrade animation.
        /// </summary>
        public override void SkipUpgradeAnimation()
        {
            // Jumps straight to the end state: final frame, done handling, then a fresh visual for
            // the new reward state.
            this.UpdateUpgradeAnimation(1f);
            this.OnUpgradeAnimationDone();
            this.RefreshVisual();
        }

        /// <summary>
        /// Gets the current info.
        /// </summary>
        /// <returns>The current info.</returns>
        protected virtual T GetCurrentInfo()
        {
            // The upgraded info applies once the reward for RewardId is unlocked.
            return NorleRia.FameSystem.FameManager.Instance.IsRewardUnlocked(RewardId) ? m_UpgradedInfo : m_BaseInfo;
        }

        /// <summary>
        /// Starts the upgrade animation.
        /// </summary>
        protected virtual void StartUpgradeAnimation()
        {
        }

        /// <summary>
        /// Updates the upgrade animation.
        /// </summary>
        /// <param name="ratio">Ratio.</param>
        protected virtual void UpdateUpgradeAnimation(float ratio)
        {
        }

        /// <summary>
        /// Called when [upgrade animation done].
        /// </summary>
        protected override void OnUpgradeAnimationDone()
        {
            base.OnUpgradeAnimationDone();
            // Clearing the flag stops Update from advancing the animation.
            m_IsAnimating = false;
        }

        /// <summary>
        /// Sets the current info.
        /// </summary>
        protected override void SetCurrentInfo()
        {
            m_CurrentInfo = this.GetCurrentInfo();
        }
    }
}
