using System.Collections;
using System.Collections.Generic;
using System.IO;
using NorleRia;
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Progression;
using TelraTia.AssetDownloader.AssetBundles;
using TelraTia.LandanoAnimations;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Game.Tests
{
    public class VisualsTests
    {
        /// <summary>
        /// A timeline event of the test that counts its triggers.
        /// </summary>
        private class CountingEvent : TimelineBaseEvent
        {
            public int Triggers;

            protected override void Trigger()
            {
                Triggers++;
            }
        }

        [Fact]
        public void AssetBundleCollectionLoadsDownloadedBundlesAndUnloadsTheOldest()
        {
            Engine.Reset();
            string folder = Path.Combine("Bundles", Application.platform.ToString());
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, folder));
            string first = Path.Combine(folder, "first.unity3d");
            string second = Path.Combine(folder, "second.unity3d");
            File.WriteAllText(Path.Combine(Application.persistentDataPath, first), "bundle");
            File.WriteAllText(Path.Combine(Application.persistentDataPath, second), "bundle");

            Assert.Equal(new[] { first, second }, new List<string>(AssetBundleCollection.DownloadedBundles).ToArray());
            AssetBundle firstBundle = AssetBundleCollection.Load(first);
            AssetBundle secondBundle = AssetBundleCollection.Load(second);
            Assert.Equal("first.unity3d", firstBundle.name);
            Assert.True(AssetBundleCollection.BundleIsLoaded(first) && AssetBundleCollection.BundleIsLoaded(second));
            Assert.Same(firstBundle, AssetBundleCollection.Load(first));

            AssetBundleCollection.UnloadOldestBundle();
            Assert.False(AssetBundleCollection.BundleIsLoaded(second));
            Assert.True(secondBundle == null);
            Assert.True(AssetBundleCollection.BundleIsLoaded(first));

            Assert.Null(AssetBundleCollection.Load(Path.Combine(folder, "missing.unity3d")));
            Assert.False(AssetBundleCollection.BundleIsLoaded(Path.Combine(folder, "missing.unity3d")));
            AssetBundleCollection.Unload(first);
            Assert.Empty(AssetBundleCollection.LoadedBundles);
        }

        [Fact]
        public void SteeredParticlesMoveTowardTheirTargetOverFrames()
        {
            Engine.Reset();
            var go = new GameObject("Particles");
            var system = go.AddComponent<ParticleSystem>();
            var main = system.main;
            main.startLifetime = 2f;
            var particles = go.AddComponent<SteeredParticles>();
            var target = new Vector3(30f, 20f, 0f);
            int reached = 0;
            int absorbed = 0;
            particles.Initialize(target, false, p => reached++, null, p => absorbed++);
            particles.Emit(Vector3.zero, 4);

            var buffer = new ParticleSystem.Particle[4];
            var distances = new List<float>();
            for (int frame = 0; frame < 50; frame++)
            {
                EngineLoop.Frame();
                Assert.Equal(4, system.GetParticles(buffer));
                distances.Add(Vector3.Distance(buffer[0].position, target));
            }
            Assert.True(distances[49] < distances[25] && distances[25] < distances[1]);
            Assert.Equal(0, absorbed);

            EngineLoop.RunUntil(() => absorbed > 0, 60);
            Assert.Equal(1, reached);
            Assert.Equal(1, absorbed);
            Assert.False(particles.IsPlayingEffect);
        }

        [Fact]
        public void TimelineAnimationStarterPausesAndResumesItsTimeline()
        {
            Engine.Reset();
            var go = new GameObject("Timeline");
            go.SetActive(false);
            var director = go.AddComponent<PlayableDirector>();
            director.duration = 1.0;
            director.extrapolationMode = DirectorWrapMode.Hold;
            var timelineEvent = new GameObject("Event").AddComponent<CountingEvent>();
            timelineEvent.transform.SetParent(go.transform, false);
            Engine.SetField(timelineEvent, "m_TriggerTime", 0.5f);
            var starter = go.AddComponent<TimelineAnimationStarter>();
            go.SetActive(true);
            bool done = false;
            starter.Play(() => done = true);

            EngineLoop.RunUntil(() => false, 6);
            starter.Pause();
            float pausedAt = starter.DirectorCurrentTime;
            EngineLoop.RunUntil(() => false, 30);
            Assert.Equal(pausedAt, starter.DirectorCurrentTime);
            Assert.Equal(0, timelineEvent.Triggers);

            starter.Resume();
            EngineLoop.RunUntil(() => false, 6);
            Assert.True(starter.DirectorCurrentTime > pausedAt);
            PauseManager.Instance.Pause();
            float gamePausedAt = starter.DirectorCurrentTime;
            EngineLoop.RunUntil(() => false, 30);
            Assert.Equal(gamePausedAt, starter.DirectorCurrentTime);
            PauseManager.Instance.Resume();

            EngineLoop.RunUntil(() => done, 60);
            Assert.True(done);
            Assert.Equal(1, timelineEvent.Triggers);
            Assert.False(starter.IsPlaying);
        }

        [Fact]
        public void CharacterAnimationComponentPlaysAReactionForAClothingItem()
        {
            Engine.Reset();
            var animations = CharacterManager.Instance.GetCharacter("CLIENT_A").AnimationComponent;
            var reactions = new ReactionListener();
            GameEvents.Register(DressupEvent.CharacterClothingReaction, reactions);
            var shirt = CatalogueManager.Instance.GetClothingData("SHIRT_001");

            animations.PlayDressUpReaction(DressUpProgression.eHardRequirementCompletion.SUCCESS, DressUpProgression.eSoftRequirementCompletion.SUCCESS, shirt);
            animations.PlayDressUpReaction(DressUpProgression.eHardRequirementCompletion.FAIL, DressUpProgression.eSoftRequirementCompletion.SUCCESS, shirt);
            animations.PlayDressUpReaction(DressUpProgression.eHardRequirementCompletion.NEUTRAL, DressUpProgression.eSoftRequirementCompletion.FAIL, shirt);
            GameEvents.Unregister(DressupEvent.CharacterClothingReaction, reactions);

            Assert.Equal(new[] { CharacterAnimationComponent.eReaction.Happy, CharacterAnimationComponent.eReaction.Unhappy, CharacterAnimationComponent.eReaction.Neutral }, reactions.Reactions.ToArray());
        }

        private class ReactionListener
        {
            public readonly List<CharacterAnimationComponent.eReaction> Reactions = new List<CharacterAnimationComponent.eReaction>();

            private void CharacterClothingReaction(object sender, params object[] args)
            {
                Reactions.Add((CharacterAnimationComponent.eReaction)args[0]);
            }
        }
    }
}
