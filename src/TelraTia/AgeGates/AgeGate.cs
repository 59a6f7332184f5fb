using System;

namespace TelraTia.AgeGates
{
    /// <summary>
    /// The kinds of challenge an age gate asks.
    /// </summary>
    public static class AgeGate
    {
        public enum eChallengeType
        {
            DEFAULT,
            SHAPE_IMAGE,
        }

        /// <summary>
        /// The challenge type named by the text, ignoring case, or DEFAULT when it names none.
        /// </summary>
        public static eChallengeType GetChallengeType(string challengeType)
        {
            eChallengeType type;
            return Enum.TryParse(challengeType, true, out type) && Enum.IsDefined(typeof(eChallengeType), type) ? type : eChallengeType.DEFAULT;
        }
    }
}
