/*
 * Tests the telemetry layer. Services are created through TelemetryServiceManager, events are sent
 * through Telemetry and LandanoTelemetry, and the events and calls recorded on Amplitude.Instance
 * show what reached Amplitude. A remote resources file, loaded by SwrveComponent, supplies an
 * event blacklist. User properties are checked on two services at once. Further tests cover the
 * install date under another culture, a wrapper that is garbage-collected, and a second Flurry
 * tracker placed in the scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Landano.Telemetry.Amplitude;
using TelraTia.Telemetry;
using TelraTia.Telemetry.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TelemetryTests
    {
        /// <summary>
        /// A second service that keeps the user properties the manager hands it.
        /// </summary>
        private class RecordingService : TelemetryService
        {
            /// <summary>
            /// The assertions read keys upper-cased, so the manager is expected to pass
            /// "favourite_style" on as "FAVOURITE_STYLE".
            /// </summary>
            public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

            public override string Name { get { return "Recording"; } }
            public override void SetUserProperty(string key, string value) { Properties[key] = value; }
            public override void RemoveUserProperty(string key) { Properties.Remove(key); }
            public override void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null) { }
            public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null) { }
            public override void AddUserProperty(string key, Dictionary<string, string> parameters) { }
            public override void AppendUserProperty(string key, Dictionary<string, string> parameters) { }
            public override void UpdateUserProperties() { }
            public override bool CanLogEvent(string eventName) { return false; }
            public override void LogEvent(string eventName, Dictionary<string, string> parameters = null) { }
            public override void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId) { }
        }

        [Fact]
        public void WhitelistAndBlacklistHoldEventsBack()
        {
            Engine.Reset();
            string path = Path.Combine(Engine.DataPath, "telemetry-resources.json");
            Directory.CreateDirectory(Engine.DataPath);
            // CloseKittyGram is blacklisted here, so it must not reach Amplitude even though it is
            // logged below.
            File.WriteAllText(path, "{ \"Amplitude\": { \"TelemetryBlacklist\": \"CloseKittyGram\" } }");
            // The path is set before the component is added on the next line; the test relies on
            // the blacklist being in effect once it exists.
            SwrveComponent.ResourcesFilePath = path;
            new GameObject("SwrveComponent").AddComponent<SwrveComponent>();
            TelemetryServiceManager.CreateService<AmplitudeTelemetryService>("Telemetry");

            Telemetry.LevelUp();
            Telemetry.CloseKittyGram("3", "12");
            // NotWhitelisted is expected to be dropped. The cross-promo call below, which passes
            // true as its third argument, is expected to get through.
            LandanoTelemetry.LogEvent("NotWhitelisted");
            LandanoTelemetry.LogEvent("CrossPromo.AppPressed.7", null, true);
            // The path is cleared so that later tests do not pick up this file.
            SwrveComponent.ResourcesFilePath = null;

            // The check is exact: only these two keys, in this order.
            Assert.Equal(new[] { "LevelUp", "CrossPromo.AppPressed.7" }, Amplitude.Instance.Events.ConvertAll(e => e.Key));
        }

        [Fact]
        public void UserPropertiesReachEveryService()
        {
            Engine.Reset();
            TelemetryServiceManager.CreateService<AmplitudeTelemetryService>("Telemetry");
            // A second service of the test's own type shows that a property reaches more than the
            // Amplitude service.
            var recorder = TelemetryServiceManager.CreateService<RecordingService>("Telemetry");
            // The LANGUAGE = "EN" values asserted below depend on this language setup.
            LocalizationManager.Instance.InitWithSavedLanguage();

            TelemetryServiceManager.SetUserProperty("favourite_style", "boho");
            // The recorder keeps its dictionary after it is destroyed, so the assertions read what
            // it received while it was registered.
            TelemetryServiceManager.DestroyService<RecordingService>();

            Assert.Equal("boho", recorder.Properties["FAVOURITE_STYLE"]);
            Assert.Equal("EN", recorder.Properties["LANGUAGE"]);
            Assert.Equal("boho", Amplitude.Instance.UserProperties["FAVOURITE_STYLE"]);
            Assert.Equal("EN", Amplitude.Instance.UserProperties["LANGUAGE"]);
        }

        [Fact]
        public void InstallDateKeepsItsSlashesUnderAnyLocale()
        {
            Directory.CreateDirectory(Engine.DataPath);
            // Deleting the save file makes this run a first install, which is what produces the
            // NewInstall event read below.
            File.Delete(Path.Combine(Engine.DataPath, SaveManager.FILE_NAME));
            // The default date format for de-DE uses dots, so the pattern below checks that the
            // date still comes out as two digits, a slash, two digits, a slash and four digits.
            Engine.InCulture("de-DE", () =>
            {
                Engine.Reset();
                // The service is destroyed and recreated inside the culture block so that it
                // starts under de-DE.
                TelemetryServiceManager.DestroyService<AmplitudeTelemetryService>();
                TelemetryServiceManager.CreateService<AmplitudeTelemetryService>("Telemetry");
                AmplitudeWrapper.Configuration.Load();
            });

            var install = Amplitude.Instance.Events.Find(e => e.Key == "NewInstall");
            Assert.Matches(@"^\d\d/\d\d/\d{4}$", (string)install.Value["FIRST_INSTALL_DATE"]);
        }

        [Fact]
        public void CollectedWrapperLeavesAmplitudeAsStarted()
        {
            Engine.Reset();
            TelemetryServiceManager.CreateService<AmplitudeTelemetryService>("Telemetry");
            // The wrapper is created inside a lambda so that no local keeps it alive, which lets
            // the collection and finalizers below run on it.
            new Action(() => new AmplitudeWrapper())();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Calls made during setup are cleared so the final assertion sees only what happened
            // after finalization.
            Amplitude.Instance.Calls.Clear();

            Telemetry.LevelUp();

            Assert.Equal(new[] { "LevelUp" }, Amplitude.Instance.Events.ConvertAll(e => e.Key));
            // Finalizing the wrapper must not send a new init call.
            Assert.DoesNotContain(Amplitude.Instance.Calls, c => c.StartsWith("init"));
        }

        [Fact]
        public void PlacedFlurryTrackerGivesWayToTheKeptOne()
        {
            Engine.Reset();
            // The kept instance is read first so that it exists before the placed tracker is
            // added.
            var kept = FlurryTracking.Instance;
            var placed = new GameObject("Placed");
            // A second tracker is placed on a scene object. Destroying it after a frame must leave
            // the kept instance in place.
            placed.AddComponent<FlurryTracking>();
            EngineLoop.Frame();
            UnityEngine.Object.Destroy(placed);
            EngineLoop.Frame();

            Assert.False(FlurryTracking.IsInstanceNull);
            Assert.Same(kept, FlurryTracking.Instance);
        }
    }
}
