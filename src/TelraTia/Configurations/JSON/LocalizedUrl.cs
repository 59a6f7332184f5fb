/*
 * Chooses the key this UrlMap looks up for the current language: a language code from
 * LocalizationManager, refined by a custom locale only when the map holds an entry for it.
 */
using Landano;

using UnityEngine;

namespace TelraTia.Configurations.JSON
{
	public class LocalizedUrl : UrlMap
	{
		#region Constant/Static Fields

		private const string DEBUG_TAG = "LocalizedUrl";

		#endregion

		#region Constructors

		public LocalizedUrl() : base()
		{
		}

		#endregion

		#region Protected Method Overrides

		protected override string GetKey()
		{
			// Stays empty when no LocalizationManager instance exists.
			string key = string.Empty;

			if (!LocalizationManager.IsInstanceNull)
			{
				// Get language name from localization manager.
				var systemLanguage = LocalizationManager.Instance.CurrentSystemLanguage;
				key = LocalizationManager.Instance.GetLanguageCodeFromSystemLanguage(systemLanguage, string.Empty);

				if (LocalizationManager.Instance.UseCustomLocale)
				{
					// With code "en" and custom locale "GB", "en_GB" is used only if m_UrlMap has
					// that key; otherwise "en" is kept, so a missing locale falls back to its
					// language.
					var customKey = key + "_" + LocalizationManager.Instance.CustomLocale;

					if (m_UrlMap.ContainsKey(customKey))
					{
						key = customKey;
					}
				}
			}

			return key;
		}

		#endregion
	}
}
