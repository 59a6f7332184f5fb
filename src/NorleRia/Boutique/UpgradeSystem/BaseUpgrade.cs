/*
 * Base for boutique upgrades. It holds the reward ID that pairs an upgrade with a fame reward and
 * the payoff point and size. It also has empty virtual hooks that UpgradeController calls and
 * subclasses fill in. DoUpgrade stores a completion callback and starts UpgradeVisual. A subclass
 * calls OnUpgradeDone when its animation ends; that runs the animation hook, then the callback,
 * then refreshes this upgrade and each linked one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorleRia.FameSystem;
using NorleRia.Rewards;

namespace NorleRia.Boutique.UpgradeSystem
{
	public class BaseUpgrade : MonoBehaviour
    {
		protected AssetController m_AssetController;

		Action				m_OnUpgradeDone;

		[Header("Reward")]
		[SerializeField]
		[TypeSafeEnum(typeof(eRewardId))]
		private string m_RewardId;

		[SerializeField]
		protected List<BaseUpgrade> m_LinkedRewards;

        [SerializeField]
        private BoxCollider2D m_PayoffCollider;

        public Vector3 PayoffTarget
        {
            // The collider's world-space center, or the object's position when no collider is set.
            get { return m_PayoffCollider == null ? transform.position : m_PayoffCollider.bounds.center; }
        }

        public string RewardId
        {
            get { return m_RewardId; }
        }

		[Header("Payoff")]
		[SerializeField]
		private bool m_UseOverlay = true;

		public bool UseOverlay
		{
			get { return m_UseOverlay; }
		}

        public Vector3 PayoffSize
        {
            // The collider's world-space size, or the local scale when no collider is set.
            get { return m_PayoffCollider == null ? transform.localScale : m_PayoffCollider.bounds.size; }
        }

        public bool IsSkipped { get; set; }

        public virtual void Initialize(AssetController assetController)
		{
			m_AssetController = assetController;
		}

        public virtual void ApplyVisual()
        {
        }

        public virtual void OnCameraScroll()
        {
        }

        public virtual void OnIdleReached()
        {

        }

		public virtual void SetupUpgrade()
		{
		}

		public virtual void DoUpgrade( Action onUpgradeDone)
		{
			m_OnUpgradeDone = onUpgradeDone;

			UpgradeVisual();
		}

		public virtual void RefreshVisual()
		{
		}



        public virtual void SkipUpgradeAnimation()
        {

        }

        public virtual void DisableButtons()
        {

        }

		protected virtual void SetCurrentInfo()
		{
		}

		protected virtual void UpgradeVisual()
		{
		}

        protected virtual void OnUpgradeAnimationDone()
        {

        }

		protected void OnUpgradeDone()
		{
            OnUpgradeAnimationDone();

            if (m_OnUpgradeDone != null)
            {
                m_OnUpgradeDone();
            }

			RefreshVisual();

			// Linked upgrades redraw after this one has refreshed.
			for(int i = 0; i < m_LinkedRewards.Count; i++)
			{
				m_LinkedRewards[i].RefreshVisual();
			}
		}
    }
}
