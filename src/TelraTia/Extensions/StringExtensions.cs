using System.Text;

namespace TelraTia.Extensions
{
    /// <summary>
    /// Text helpers.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// An enum-style name as assets name it: "HAIR_ACCESSORY" gives "HairAccessory".
        /// </summary>
        public static string EnumToAssetName(this string enumName)
        {
            StringBuilder assetName = new StringBuilder();
            foreach (string word in enumName.Split('_'))
            {
                if (word.Length > 0)
                {
                    assetName.Append(char.ToUpperInvariant(word[0])).Append(word.Substring(1).ToLowerInvariant());
                }
            }
            return assetName.ToString();
        }
    }
}
