/*
 * Owns the scene's list of upgrades and the shared AssetController. Initialize hands the list to
 * the asset controller, then gives that controller to each upgrade. Lookups find an upgrade by
 * reward ID or by type. The remaining methods forward camera, idle and button events to every
 * upgrade in list order.
 */
using System;
using System.Collections.Generic;
using NorleRia.FameSystem;
using NorleRia.Rewards;
using UnityEngine;

namespace NorleRia.Boutique.UpgradeSystem
{
	public class UpgradeController : MonoBehaviour
    {
        public const string DEBUG_TAG = "BoutiqueUpgrades";

		[SerializeField]
		private AssetController m_AssetController;

        [SerializeField]
        private List<BaseUpgrade> m_Upgrades;

        public void Initialize()
        {
			// The asset controller gets the whole list before any upgrade receives it.
			m_AssetController.Initialize(m_Upgrades);
            
            for (int i = 0; i < m_Upgrades.Count; i++)
            {
                m_Upgrades[i].Initialize(m_AssetController);
            }
        }

        public BaseUpgrade GetUpgrade(BaseRewardData rewardData)
        {
            BaseUpgrade result = null;

            if (rewardData != null)
            {
                for (int i = 0; i < m_Upgrades.Count; i++)
                {
                    // First match wins, so with duplicate RewardIds the later upgrades are never
                    // returned.
                    if (m_Upgrades[i].RewardId == rewardData.ID)
                    {
                        result = m_Upgrades[i];
                        break;
                    }
                }
            }

            return result;
        }

        public IList<T> GetUpgrades< T >( bool includeInherited = true ) where T : BaseUpgrade
        {
			List<T> upgrades = new List<T>();

			if( includeInherited )
            {
				// is accepts T and any subclass of it.
				foreach(BaseUpgrade baseUpgrade in m_Upgrades)
                {
					if(baseUpgrade is T )
                    {
						upgrades.Add(baseUpgrade as T );
					}
				}
			}
            else
            {
				Type compareType = typeof(T);

				foreach(BaseUpgrade baseUpgrade in m_Upgrades)
				{
					// Exact type match, so subclasses of T are left out.
					if(baseUpgrade.GetType() == compareType )
					{
						upgrades.Add(baseUpgrade as T );
					}
				}
			}

			// Read-only wrapper, so callers cannot add or remove entries.
			return upgrades.AsReadOnly();
        }

        public void OnIdleReached()
        {
            for (int i = 0; i < m_Upgrades.Count; i++)
            {
                m_Upgrades[i].OnIdleReached();
            }
        }

		public void Refresh()
		{
			// Reruns the full setup.
			Initialize();
		}

        public void SkipUpgrades()
        {
            List<BaseRewardData> rewards = FameManager.Instance.GetAllRewards();

            // Skips animations for the rewards below the current rank; RankNumber 3 covers rewards
            // 0, 1 and 2. Each of those needs a matching upgrade, because a null from GetUpgrade
            // would throw here.
            for (int i = 0; i < rewards.Count; i++)
            {
                if (i < FameManager.Instance.CurrentRank.RankNumber)
                {
                    GetUpgrade(rewards[i]).SkipUpgradeAnimation();
                }
                else
                {
                    break;
                }
            }
        }
        

        public void OnCameraScroll()
        {
            for (int i = 0; i < m_Upgrades.Count; i++)
            {
                m_Upgrades[i].OnCameraScroll();
            }
        }

        public void DisableButtons()
        {
            for (int i = 0; i < m_Upgrades.Count; i++)
            {
                m_Upgrades[i].DisableButtons();
            }
        }
	}
}
