/*
 * Holds age gate settings: age bounds, close button options, an age-entered delay and a default
 * challenge type, plus per-location challenge overrides. LoadFromJsonFile overwrites each setting,
 * passing its Defaults constant as the fallback, and rebuilds the override map.
 * GetLocationOverride consults that map before falling back to the default challenge type. Fields
 * start at the Defaults values, so a null file leaves them as they were.
 */
using TelraTia.Configurations;
using TelraTia.Extensions;
using TelraTia.JsonUtilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.AgeGates.Configurations
{
    [CreateAssetMenu(fileName = "AgeGateConfiguration", menuName = "ScriptableObjects/BelnoTra/AgeGateConfiguration", order = 0)]
    public class AgeGateConfiguration : SwrveDynamicConfiguration
    {
        private const string CONFIG_FILENAME = "AgeGate";

        /// <summary>
        /// JSON key names read by LoadFromJsonFile; the last two name fields inside each entry of
        /// the AgeGateOverrides list.
        /// </summary>
        private static class Keys
        {
            public const string MAXIMUM_AGE = "MaximumAge";
            public const string MINIMUM_AGE = "MinimumAge";
            public const string SHOW_CLOSE_BUTTON = "ShowCloseButton";
            public const string AGE_ENTERED_DELAY = "AgeEnteredDelay";
            public const string FULL_SCREEN_CLOSE_BUTTON_ENABLED = "FullScreenCloseButtonEnabled";
            public const string DEFAULT_AGE_GATE_CHALLENGE_TYPE = "DefaultAgeGateChallengeType";
            public const string AGE_GATE_OVERRIDES = "AgeGateOverrides";
            public const string OVERRIDE_LOCATION = "Location";
            public const string OVERRIDE_CHALLENGE_TYPE = "OverrideChallengeType";
        }

        /// <summary>
        /// Fallback values serve both as field initializers and as the per-key load defaults, so a
        /// fresh asset and a file missing a key agree.
        /// </summary>
        private class Defaults
        {
            public const int MAXIMUM_AGE = 114;
            public const int MINIMUM_AGE = 0;
            public const bool SHOW_CLOSE_BUTTON = true;
            public const float AGE_ENTERED_DELAY = 0f;
            public const bool FULL_SCREEN_CLOSE_BUTTON_ENABLED = true;
            public const AgeGate.eChallengeType DEFAULT_AGE_GATE_CHALLENGE_TYPE = AgeGate.eChallengeType.DEFAULT;
        }

        private int m_MaximumAge = Defaults.MAXIMUM_AGE;
        private int m_MinimumAge = Defaults.MINIMUM_AGE;

        private bool m_ShowCloseButton = Defaults.SHOW_CLOSE_BUTTON;

        private float m_AgeEnteredDelay = Defaults.AGE_ENTERED_DELAY;

        private bool m_FullScreenCloseButtonEnabled = Defaults.FULL_SCREEN_CLOSE_BUTTON_ENABLED;

        private AgeGate.eChallengeType m_ChallengeType = Defaults.DEFAULT_AGE_GATE_CHALLENGE_TYPE;
        /// <summary>
        /// Maps an upper-cased location to its challenge type; filled only from the
        /// AgeGateOverrides list in LoadFromJsonFile.
        /// </summary>
        private Dictionary<string, AgeGate.eChallengeType> m_OverridenChallengeLocations = new Dictionary<string, AgeGate.eChallengeType>();

        public int MaximumAge
        {
            get { return m_MaximumAge; }
            set { m_MaximumAge = value; }
        }

        public int MinimumAge
        {
            get { return m_MinimumAge; }
            set { m_MinimumAge = value; }
        }

        public bool ShowCloseButton
        {
            get { return m_ShowCloseButton; }
            set { m_ShowCloseButton = value; }
        }

        public float AgeEnteredDelay
        {
            get { return m_AgeEnteredDelay; }
            set { m_AgeEnteredDelay = value; }
        }

        public bool FullScreenCloseButtonEnabled
        {
            get { return m_FullScreenCloseButtonEnabled; }
            set { m_FullScreenCloseButtonEnabled = value; }
        }

        public AgeGate.eChallengeType AgeGateChallengeType
        {
            get { return m_ChallengeType; }
            set { m_ChallengeType = value; }
        }

        protected override string Key { get { return CONFIG_FILENAME; } }

        /// <summary>
        /// Gets the Challenge Type associated with an <see cref="AgeGate"/> Location.
        /// If there lies an override to the Challenge Type, then this function will
        /// return the override.  Otherwise it will return the existing default challenge type.
        /// </summary>
        /// <returns>The location override.</returns>
        /// <param name="location">Location.</param>
        public AgeGate.eChallengeType GetLocationOverride(string location)
        {
            // Keys were upper-cased when loaded and the lookup is exact, so only an upper-case
            // location matches. An override loaded for "shop" is found with "SHOP", but "Shop"
            // gets the default type. A null location throws from ContainsKey.
            if (m_OverridenChallengeLocations.ContainsKey(location))
            {
                return m_OverridenChallengeLocations[location];
            }

            return m_ChallengeType;
        }

        /// <summary>
        /// Nothing changes when the file or its Values table is null; otherwise every scalar
        /// setting is overwritten, each read passing its Defaults constant as the GetValue
        /// fallback.
        /// </summary>
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                Hashtable jsonHashtable = jsonFile.Values;

                if (jsonHashtable != null)
                {
                    m_MaximumAge = jsonHashtable.GetValue(Keys.MAXIMUM_AGE, Defaults.MAXIMUM_AGE);
                    m_MinimumAge = jsonHashtable.GetValue(Keys.MINIMUM_AGE, Defaults.MINIMUM_AGE);
                    m_ShowCloseButton = jsonHashtable.GetValue(Keys.SHOW_CLOSE_BUTTON, Defaults.SHOW_CLOSE_BUTTON);
                    m_AgeEnteredDelay = jsonHashtable.GetValue(Keys.AGE_ENTERED_DELAY, Defaults.AGE_ENTERED_DELAY);
                    m_FullScreenCloseButtonEnabled = jsonHashtable.GetValue(Keys.FULL_SCREEN_CLOSE_BUTTON_ENABLED, Defaults.FULL_SCREEN_CLOSE_BUTTON_ENABLED);
                    // The stored value, or the default enum when none is given, is turned into a
                    // string and parsed by AgeGate.GetChallengeType, so the JSON can name the
                    // type; the default enum becomes "DEFAULT" through ToString.
                    m_ChallengeType = AgeGate.GetChallengeType(jsonHashtable.GetValue(Keys.DEFAULT_AGE_GATE_CHALLENGE_TYPE, Defaults.DEFAULT_AGE_GATE_CHALLENGE_TYPE).ToString());

                    // The override list is used only when it is exactly an ArrayList; if the key
                    // is missing, null or of another type, the map from an earlier load stays
                    // untouched.
                    if (jsonHashtable.ContainsKey(Keys.AGE_GATE_OVERRIDES) &&
                        jsonHashtable[Keys.AGE_GATE_OVERRIDES] != null &&
                        jsonHashtable[Keys.AGE_GATE_OVERRIDES].GetType() == typeof(ArrayList))
                    {
                        ArrayList challengeList = (ArrayList)jsonHashtable[Keys.AGE_GATE_OVERRIDES];

                        // Clearing happens here and not earlier, so a file without a valid list
                        // keeps the previous overrides, while a valid list replaces them all, even
                        // when it is empty.
                        m_OverridenChallengeLocations.Clear();
                        for (int index = 0; index < challengeList.Count; index++)
                        {
                            // Each entry is expected to be a Hashtable. Entries lacking a location
                            // or a challenge type are logged and skipped, and the loop goes on
                            // with the rest.
                            Hashtable challenge = challengeList[index] as Hashtable;
                            if (!challenge.Contains(Keys.OVERRIDE_LOCATION))
                            {
                                Debug.LogWarning("Attempting to override Age Gate without a location");
                            }
                            else if (!challenge.Contains(Keys.OVERRIDE_CHALLENGE_TYPE))
                            {
                                Debug.LogWarning("Attempting to override Age Gate without an overriden Challenge Type");
                            }
                            else
                            {
                                // Upper-casing merges case variants: "shop" and "Shop" both become
                                // the key "SHOP".
                                string overriding_location = challenge[Keys.OVERRIDE_LOCATION].ToString().ToUpper();

                                AgeGate.eChallengeType overridding_challengeType = AgeGate.GetChallengeType(challenge[Keys.OVERRIDE_CHALLENGE_TYPE].ToString());
                                // A later override for the same location, in any case, replaces
                                // the earlier one.
                                m_OverridenChallengeLocations[overriding_location] = overridding_challengeType;
                            }
                        }
                    }
                }
            }
        }
    }
}
