using System.Collections.Generic;

namespace TelraTia.DataServerClientModule.Constants
{
    /// <summary>
    /// ISO 3166-1 alpha-2 country codes by the rules that apply to them.
    /// </summary>
    public static class CountryCodes
    {
        /// <summary>
        /// The countries where the GDPR applies: the European Union and the European Economic Area.
        /// </summary>
        public static readonly HashSet<string> GDPR = new HashSet<string>
        {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
            "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE",
            "IS", "LI", "NO",
        };
    }
}
