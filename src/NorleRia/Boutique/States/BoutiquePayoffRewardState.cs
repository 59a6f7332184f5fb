using NorleRia.Boutique.UpgradeSystem;
using NorleRia.FameSystem;
using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The reward of the gift is paid off: the camera scrolls to its upgrade, the overlay opens on
    /// it, and the upgrade plays from its old look to its new one, which it keeps.
    /// </summary>
    public class BoutiquePayoffRewardState : BoutiqueState
    {
        #region Fields

        [SerializeField]
        private float m_ScrollTime = 0.5f;

        #endregion

        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            BaseUpgrade upgrade = m_BoutiqueContext.PayoffUpgrade;
            m_BoutiqueContext.CameraController.AutoScrollTo(upgrade.PayoffTarget, m_ScrollTime);
            if (upgrade.UseOverlay)
            {
                m_BoutiqueContext.PayoffOverlay.SetOrigin(upgrade.PayoffTarget);
                m_BoutiqueContext.PayoffOverlay.RevealItem(upgrade.PayoffSize);
            }

            // The upgrade is set up while the reward is still the next payoff, then unlocked.
            upgrade.SetupUpgrade();
            FameManager.Instance.PayOff();
            m_BoutiqueContext.HasJustUpgraded = true;
            upgrade.DoUpgrade(OnUpgradeDone);
        }

        #endregion

        #region Private methods

        private void OnUpgradeDone()
        {
            m_BoutiqueContext.PayoffOverlay.HideItem();
            m_IsDone = true;
        }

        #endregion
    }
}
