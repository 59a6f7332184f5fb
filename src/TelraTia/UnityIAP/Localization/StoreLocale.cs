namespace TelraTia.UnityIAP.Localization
{
    /// <summary>
    /// Where the store sells: its currency.
    /// </summary>
    public class StoreLocale
    {
        public StoreLocale(string currencyCode)
        {
            m_CurrencyCode = currencyCode ?? string.Empty;
        }

        /// <summary>
        /// ISO 4217 currency code, e.g. GBP or USD; empty while the store has not told it.
        /// </summary>
        public string CurrencyCode
        {
            get { return m_CurrencyCode; }
        }

        private readonly string m_CurrencyCode;
    }
}
