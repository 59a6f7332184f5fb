/*
 * Debug page for setting fame and rank. Each button reads its input field and calls the private
 * SetFame or SetLevel with a base: 0 for set, or the current value for add and remove. The result
 * is clamped at 0 and sent to FameManager along with the payoff toggle. The label, the top bar and
 * any boutique view are then refreshed.
 */
using TelraTia;
using UnityEngine;
using UnityEngine.UI;
using NorleRia.Boutique;
using NorleRia.FameSystem;

namespace NorleRia.DebugMenu
{
	public class FameMenu : DebugSubMenu
	{
        private const string CURRENT_DISPLAY_FORMAT = "Current Level: {0} \n Total Fame: {1}";

        [SerializeField]
		private Text m_CurrentDisplay;
		[SerializeField]
		private InputField m_FameInput, m_LevelInput;
		[SerializeField]
		private Toggle m_PayoffRankToggle;

		private BoutiqueContext m_BoutiqueContext;

        protected override string DebugTag { get { return "FAME_DEBUG"; } }

        public override void Initialize()
		{
			base.Initialize();

			UpdateCurrentDisplay();

			// The inputs are prefilled with the current values, so pressing Set without editing
			// keeps them unchanged.
			m_FameInput.text = FameManager.Instance.TotalFame.ToString();
			m_LevelInput.text = FameManager.Instance.CurrentRank.RankNumber.ToString();
			m_BoutiqueContext = FindObjectOfType<BoutiqueContext>();
			m_PayoffRankToggle.isOn = false;
		}

		public void SetFame()
		{
			SetFame(0, true);
		}

		public void AddFame()
		{
			SetFame(FameManager.Instance.TotalFame, true);
		}

		public void RemoveFame()
		{
			SetFame(FameManager.Instance.TotalFame, false);
		}

		public void SetLevel()
		{
			SetLevel(0, true);
		}

		public void AddLevel()
		{
			SetLevel(FameManager.Instance.CurrentRank.RankNumber, true);
		}

		public void RemoveLevel()
		{
			SetLevel(FameManager.Instance.CurrentRank.RankNumber, false);
		}

		private void SetFame(int baseFame, bool isPositive)
		{
			if (int.TryParse(m_FameInput.text, out int fameValue))
			{
				int currentRank = FameManager.Instance.CurrentRank.RankNumber;
				// Example: a total of 120 and an input of 50 give 170 for add and 70 for remove.
				// An input of 200 with remove gives -80, which is clamped to 0.
				FameManager.Instance.DEBUG_SetFame(Mathf.Clamp(isPositive ? baseFame + fameValue : baseFame - fameValue, 0, int.MaxValue), m_PayoffRankToggle.isOn);
			}
			else
			{
				// Input that cannot be parsed, such as an empty field, changes nothing, but the
				// display is still refreshed.
				TelraTia.Debug.LogWarning(DebugTag, "Could not convert '" + m_FameInput.text + "' to an int.");
			}

			UpdateCurrentDisplay();
		}

		private void SetLevel(int baseLevel, bool isPositive)
		{
			if (int.TryParse(m_LevelInput.text, out int levelValue))
			{
				int level = Mathf.Clamp(isPositive ? baseLevel + levelValue : baseLevel - levelValue, 0, int.MaxValue);
				// DEBUG_SetLevel returns false for a rank that does not exist, and that case is
				// only logged.
				if (!FameManager.Instance.DEBUG_SetLevel(level, m_PayoffRankToggle.isOn))
				{
					TelraTia.Debug.LogWarning(DebugTag, "Level '" + level + "' does not exist.");
				}
			}
			else
			{
				TelraTia.Debug.LogWarning(DebugTag, "Could not convert '" + m_LevelInput.text + "' to an int.");
			}

			UpdateCurrentDisplay();
		}

		private void UpdateCurrentDisplay()
		{
			string display = string.Format(CURRENT_DISPLAY_FORMAT, FameManager.Instance.CurrentRank.RankNumber, FameManager.Instance.TotalFame);
            m_CurrentDisplay.text = display;

            SingletonComponent<TopBarManager>.Instance.RefreshFameDisplay();

            // The boutique view is optional and is refreshed only when one was found during
            // Initialize.
            if (m_BoutiqueContext != null)
            {
                m_BoutiqueContext.Refresh();
            }
		}
	}
}
