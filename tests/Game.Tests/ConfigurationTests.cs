using System.Collections;
using System.IO;
using TelraTia.AgeGates;
using TelraTia.AgeGates.Configurations;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using TelraTia.Localization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConfigurationTests
    {
        private static JSONFile LoadTestConfig()
        {
            var file = ScriptableObject.CreateInstance<JSONFile>();
            // This reads whichever file DefaultPathWithKey gives for the key; the last assertion
            // in the first test shows that this is not the plain file.
            file.Initialize(JSONFile.DefaultPathWithKey("TestConfig"));
            return file;
        }

        /// <summary>
        /// Starts the remote resources stand-in on a file holding the given JSON.
        /// </summary>
        private static SwrveComponent StartSwrve(string resourcesJson)
        {
            string path = Path.Combine(Engine.DataPath, "swrve-resources.json");
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(path, resourcesJson);
            SwrveComponent.ResourcesFilePath = path;
            return new GameObject("SwrveComponent").AddComponent<SwrveComponent>();
        }

        /// <summary>
        /// A file of the given JSON under the test configuration's key, with the remote resources
        /// stand-in started on the given JSON.
        /// </summary>
        private static JSONFile RemoteFile(string json, string resourcesJson)
        {
            Engine.Reset();
            StartSwrve(resourcesJson);
            var file = ScriptableObject.CreateInstance<JSONFile>();
            file.FileKey = "TestConfig";
            file.ParseFromString(json);
            return file;
        }

        private class TestAgeGateConfiguration : AgeGateConfiguration
        {
            /// <summary>
            /// This wrapper exposes the protected LoadFromJsonFile so that a test can feed it a
            /// parsed file directly.
            /// </summary>
            public void Read(JSONFile file)
            {
                LoadFromJsonFile(file);
            }
        }

        [Fact]
        public void JsonFilePrefersThePlatformFileAndReadsTypedValues()
        {
            Engine.Reset();
            var file = LoadTestConfig();

            Assert.Equal("TestConfig", file.FileKey);
            Assert.Equal("store", file.GetStringValue("Name"));
            Assert.Equal(7, file.GetIntValue("Level"));
            Assert.Equal(0.5f, file.GetFloatValue("Ratio"));
            Assert.True(file.GetBoolValue("Enabled"));
            // A missing key returns the default that is passed in, here -1.
            Assert.Equal(-1, file.GetIntValue("Missing", -1));
            // Passing false picks the plain file, whose Name is "plain", while the loaded file
            // reads "store".
            Assert.Equal("plain", ((Hashtable)LandanoJson.jsonDecode(Resources.Load<TextAsset>(JSONFile.DefaultPathWithKey("TestConfig", false)).text))["Name"]);
        }

        [Fact]
        public void RemoteResourceOverridesOnlyKeysTheFileHas()
        {
            Engine.Reset();
            // Overrides address a plain key, a list element by index, and a nested key by dot.
            // "Unknown" is absent from the file, so it must be dropped.
            StartSwrve("{ \"TestConfig\": { \"Level\": \"9\", \"Items[0].Price\": \"5\", \"Shop.Open\": \"true\", \"Unknown\": \"1\" } }");
            var file = LoadTestConfig();

            var merged = (Hashtable)LandanoJson.jsonDecode(file.JSONDataFromSwrve());
            Assert.Equal(9.0, merged["Level"]);
            Assert.False(merged.ContainsKey("Unknown"));
            Assert.Equal(5.0, ((Hashtable)((ArrayList)merged["Items"])[0])["Price"]);
            // JSONDataFromSwrve only returns merged text; the file keeps 7 until UpdateFromSwrve
            // is called.
            Assert.Equal(7, file.GetIntValue("Level"));

            file.UpdateFromSwrve();
            Assert.Equal(9, file.GetIntValue("Level"));
            // The string "true" becomes a bool because the existing Shop.Open value is a bool.
            Assert.True((bool)((Hashtable)file.Values["Shop"])["Open"]);
            Assert.False(file.ContainsKey("Unknown"));
        }

        [Fact]
        public void LoadedTextDecodesEntitiesAndKeepsStrayOpeners()
        {
            var file = ScriptableObject.CreateInstance<JSONFile>();
            // &#x41; is hex and &#66; is decimal, giving "AB". "&#A" has no digits, so it stays as
            // literal text.
            file.ParseFromString("{ \"Name\": \"&#x41;&#66; Q&#A\" }");

            Assert.Equal("AB Q&#A", file.GetStringValue("Name"));
        }

        [Fact]
        public void RemoteAttributeThroughAListReachesEveryElement()
        {
            // "Items.Price" has no index, so it applies to each element; element 1 changes from 4
            // to 5.
            var file = RemoteFile("{ \"Items\": [ { \"Price\": 3 }, { \"Price\": 4 } ] }", "{ \"TestConfig\": { \"Items.Price\": \"5\" } }");

            file.UpdateFromSwrve();

            Assert.Equal(5.0, ((Hashtable)((ArrayList)file.Values["Items"])[1])["Price"]);
        }

        [Fact]
        public void RemoteListEntryThatDoesNotConvertKeepsTheEntry()
        {
            // "high" cannot become a number, so Prices[1] keeps 2.
            var file = RemoteFile("{ \"Prices\": [ 1, 2 ] }", "{ \"TestConfig\": { \"Prices[1]\": \"high\" } }");

            file.UpdateFromSwrve();

            Assert.Equal(2.0, ((ArrayList)file.Values["Prices"])[1]);
        }

        [Fact]
        public void MergedJsonKeepsAValueThatDoesNotConvert()
        {
            var file = RemoteFile("{ \"Level\": 7 }", "{ \"TestConfig\": { \"Level\": \"high\" } }");

            var merged = (Hashtable)LandanoJson.jsonDecode(file.JSONDataFromSwrve());
            Assert.Equal(7.0, merged["Level"]);
        }

        [Fact]
        public void MergedJsonKeepsANullValue()
        {
            // A null value elsewhere in the file does not stop the merge; Level still becomes 9.
            var file = RemoteFile("{ \"Level\": 7, \"Note\": null }", "{ \"TestConfig\": { \"Level\": \"9\" } }");

            var merged = (Hashtable)LandanoJson.jsonDecode(file.JSONDataFromSwrve());
            Assert.Equal(9.0, merged["Level"]);
        }

        [Fact]
        public void RemoteDecimalReadsTheSameUnderAnyLocale()
        {
            var file = RemoteFile("{ \"Ratio\": 0.5 }", "{ \"TestConfig\": { \"Ratio\": \"0.25\" } }");
            // Under de-DE the decimal separator is a comma, yet "0.25" must still read as 0.25.
            Engine.InCulture("de-DE", () => file.UpdateFromSwrve());

            Assert.Equal(0.25f, file.GetFloatValue("Ratio"));
        }

        [Fact]
        public void ConfigurationReloadsWhenRemoteResourcesUpdate()
        {
            Engine.Reset();
            var swrve = StartSwrve("{}");
            var configuration = DynamicConfiguration.Create<AgeGateConfiguration>();
            int updates = 0;
            configuration.Updated += c => updates++;
            // With empty remote resources, the age gate's MaximumAge is the file's 114.
            Assert.Equal(114, configuration.MaximumAge);

            File.WriteAllText(SwrveComponent.ResourcesFilePath, "{ \"AgeGate\": { \"MaximumAge\": \"99\" } }");
            // The file is rewritten and then refreshed, so the configuration reloads to 99 and
            // raises Updated once.
            swrve.SDK.RefreshResources();

            Assert.Equal(99, configuration.MaximumAge);
            Assert.Equal(1, updates);
            Object.Destroy(configuration);
            // After Destroy, a refresh no longer raises Updated, so the count stays at 1.
            swrve.SDK.RefreshResources();
            Assert.Equal(1, updates);
        }

        [Fact]
        public void AgeGateLocationOverrideReplacesTheDefaultChallenge()
        {
            Engine.Reset();
            var file = ScriptableObject.CreateInstance<JSONFile>();
            // The default type "nonsense" matches no challenge type. The cross_promo entry is
            // written in lower case, and the SETTINGS entry has no override type.
            file.ParseFromString("{ \"DefaultAgeGateChallengeType\": \"nonsense\", \"AgeGateOverrides\": [ { \"Location\": \"cross_promo\", \"OverrideChallengeType\": \"shape_image\" }, { \"Location\": \"SETTINGS\" } ] }");
            var configuration = ScriptableObject.CreateInstance<TestAgeGateConfiguration>();

            configuration.Read(file);

            // The lookup is in upper case and still finds "cross_promo", and "shape_image" maps to
            // SHAPE_IMAGE.
            Assert.Equal(AgeGate.eChallengeType.SHAPE_IMAGE, configuration.GetLocationOverride("CROSS_PROMO"));
            Assert.Equal(AgeGate.eChallengeType.DEFAULT, configuration.GetLocationOverride("SETTINGS"));
            // An unknown default challenge type falls back to DEFAULT.
            Assert.Equal(AgeGate.eChallengeType.DEFAULT, configuration.AgeGateChallengeType);
        }

        [Fact]
        public void LocalizedTextWrapsOnWidthAndKeepsLineBreaks()
        {
            // With width 7 and length as the measure, "aa bb" is 5 but adding " cc" would be 8, so
            // it breaks. The existing newline before "dd" is kept.
            Assert.Equal("aa bb\ncc\ndd", LocalizedTextUtility.FormatMultiline("aa bb cc\ndd", 7, s => s.Length));
            // Zero-width spaces are break points and are dropped from the output: "a bcd" is 5,
            // and adding "ef" would be 7, which is over 6.
            Assert.Equal("a bcd\nef", LocalizedTextUtility.FormatMultiline("a b\u200Bcd\u200Bef", 6, s => s.Length));
        }
    }
}
