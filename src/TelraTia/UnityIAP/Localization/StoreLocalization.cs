using System;

namespace TelraTia.UnityIAP.Localization
{
    /// <summary>
    /// The store's current locale, taken from its products' prices once the store initializes.
    /// </summary>
    public static class StoreLocalization
    {
        #region Events

        /// <summary>
        /// Raised when the locale's currency changes.
        /// </summary>
        public static event Action<StoreLocale> LocaleChanged;

        #endregion

        #region Fields

        private static StoreLocale m_Locale = new StoreLocale(string.Empty);

        #endregion

        #region Properties

        /// <summary>
        /// Never null: an empty currency code until the store tells one. Setting null keeps the
        /// current locale.
        /// </summary>
        public static StoreLocale Locale
        {
            get { return m_Locale; }
            set
            {
                if (value != null && value.CurrencyCode != m_Locale.CurrencyCode)
                {
                    m_Locale = value;
                    if (LocaleChanged != null)
                    {
                        LocaleChanged(m_Locale);
                    }
                }
            }
        }

        #endregion
    }
}
