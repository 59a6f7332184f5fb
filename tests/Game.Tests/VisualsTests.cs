/*
 * Tests the visual helpers one behaviour at a time: asset bundle bookkeeping, steered particles,
 * the timeline starter, pulse and cell moves, button effects, the hashtag icon, a
 * culture-sensitive volume parse, and character reactions. Time advances through EngineLoop.Frame
 * and EngineLoop.RunUntil. RunUntil is used with a false condition to run a set number of frames,
 * or with a real condition to wait up to a frame cap, after which the assertion decides. Private
 * fields are set through Engine.SetField, often while the GameObject is inactive so the component
 * sees the values when it activates. Small test subclasses record what the base types call on
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NorleRia;
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Progression;
using NorleRia.Dressup.Progression.VFX;
using NorleRia.Utilities.Particles;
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
            /// <summary>
            /// The tests assert exact counts, so each trigger must add exactly one.
            /// </summary>
            public int Triggers;

            protected override void Trigger()
            {
                Triggers++;
            }
        }

        /// <summary>
        /// A button effect of the test that records which of the button's events reached it.
        /// </summary>
        private class RecordingButtonEffect : UIButtonEffect
        {
            /// <summary>
            /// Entries are kept in the order UIButton invoked the overrides, which the assertion
            /// compares directly.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            protected override void OnButtonCancel() => Calls.Add("Cancel");
            protected override void OnButtonDown() => Calls.Add("Down");
            protected override void OnButtonFire() => Calls.Add("Fire");
            protected override void OnButtonUp() => Calls.Add("Up");
        }

        [Fact]
        public void AssetBundleCollectionLoadsDownloadedBundlesAndUnloadsTheOldest()
        {
            Engine.Reset();
            // DownloadedBundles is expected to report paths relative to persistentDataPath, under
            // Bundles and the platform name, so first and second are kept in that relative form.
            string folder = Path.Combine("Bundles", Application.platform.ToString());
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, folder));
            string first = Path.Combine(folder, "first.unity3d");
            string second = Path.Combine(folder, "second.unity3d");
            // The files hold only a short text, because the test checks bookkeeping rather than
            // bundle contents.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, first), "bundle");
            File.WriteAllText(Path.Combine(Application.persistentDataPath, second), "bundle");

            Assert.Equal(new[] { first, second }, new List<string>(AssetBundleCollection.DownloadedBundles).ToArray());
            AssetBundle firstBundle = AssetBundleCollection.Load(first);
            AssetBundle secondBundle = AssetBundleCollection.Load(second);
            Assert.Equal("first.unity3d", firstBundle.name);
            Assert.True(AssetBundleCollection.BundleIsLoaded(first) && AssetBundleCollection.BundleIsLoaded(second));
            // Loading a path that is already loaded is expected to return the same object.
            Assert.Same(firstBundle, AssetBundleCollection.Load(first));

            // The test expects second to be unloaded. First was loaded again just above, so by
            // last use second is the older one.
            AssetBundleCollection.UnloadOldestBundle();
            Assert.False(AssetBundleCollection.BundleIsLoaded(second));
            // Unity's overloaded == makes an unloaded object compare equal to null, so this checks
            // that the bundle itself was unloaded, not just dropped from the list.
            Assert.True(secondBundle == null);
            Assert.True(AssetBundleCollection.BundleIsLoaded(first));

            // A missing file gives null and must not be recorded as loaded.
            Assert.Null(AssetBundleCollection.Load(Path.Combine(folder, "missing.unity3d")));
            Assert.False(AssetBundleCollection.BundleIsLoaded(Path.Combine(folder, "missing.unity3d")));
            AssetBundleCollection.Unload(first);
            // Once first is unloaded as well, no loaded bundles remain.
            Assert.Empty(AssetBundleCollection.LoadedBundles);
        }

        [Fact]
        public void SteeredParticlesMoveTowardTheirTargetOverFrames()
        {
            Engine.Reset();
            var go = new GameObject("Particles");
            var system = go.AddComponent<ParticleSystem>();
            var main = system.main;
            // All four particles must still be alive through the 50 sampled frames, since every
            // frame asserts a count of 4.
            main.startLifetime = 2f;
            var particles = go.AddComponent<SteeredParticles>();
            var target = new Vector3(30f, 20f, 0f);
            int reached = 0;
            int absorbed = 0;
            // The two counters are passed as the callbacks that the assertions later read as
            // reached and absorbed. The null argument is not exercised.
            particles.Initialize(target, false, p => reached++, null, p => absorbed++);
            particles.Emit(Vector3.zero, 4);

            var buffer = new ParticleSystem.Particle[4];
            var distances = new List<float>();
            // The first particle's distance to the target is sampled each frame. Comparing frames
            // 1, 25 and 49 requires a steady approach, not a single drop.
            for (int frame = 0; frame < 50; frame++)
            {
                EngineLoop.Frame();
                Assert.Equal(4, system.GetParticles(buffer));
                distances.Add(Vector3.Distance(buffer[0].position, target));
            }
            Assert.True(distances[49] < distances[25] && distances[25] < distances[1]);
            // No particle may be absorbed within the sampled frames.
            Assert.Equal(0, absorbed);

            // Four particles were emitted, but when the first absorption happens each counter is
            // expected to be exactly 1, and the effect must report that it has stopped playing.
            EngineLoop.RunUntil(() => absorbed > 0, 60);
            Assert.Equal(1, reached);
            Assert.Equal(1, absorbed);
            Assert.False(particles.IsPlayingEffect);
        }

        [Fact]
        public void SteeredParticlesRunAgainAfterTheGamePause()
        {
            Engine.Reset();
            var go = new GameObject("Particles");
            var main = go.AddComponent<ParticleSystem>().main;
            main.startLifetime = 1f;
            var particles = go.AddComponent<SteeredParticles>();
            int absorbed = 0;
            particles.Initialize(new Vector3(30f, 20f, 0f), false, null, null, p => absorbed++);
            particles.Emit(Vector3.zero, 4);

            // Five frames of flight, five frames under the global pause, then a resume. Absorption
            // must still happen within 60 frames after the resume.
            EngineLoop.RunUntil(() => false, 5);
            PauseManager.Instance.Pause();
            EngineLoop.RunUntil(() => false, 5);
            PauseManager.Instance.Resume();
            EngineLoop.RunUntil(() => absorbed > 0, 60);
            Assert.Equal(1, absorbed);
        }

        [Fact]
        public void SteeredParticlesKeepTheirOwnPathWhenAnEarlierOneDies()
        {
            Engine.Reset();
            var go = new GameObject("Particles");
            var system = go.AddComponent<ParticleSystem>();
            var main = system.main;
            main.startLifetime = 2f;
            main.duration = 4f;
            var particles = go.AddComponent<SteeredParticles>();
            particles.Initialize(new Vector3(30f, 20f, 0f));
            // One particle a second; the emitter moves before the second leaves it.
            particles.Emit(Vector3.zero, 2, true);
            EngineLoop.RunUntil(() => false, 15);
            // The emitter moves 20 units down while the second particle is still waiting to be
            // emitted.
            go.transform.position = new Vector3(0f, -20f, 0f);

            var buffer = new ParticleSystem.Particle[2];
            // The loop waits until both particles exist, then follows the newest one.
            EngineLoop.RunUntil(() => system.GetParticles(buffer) == 2, 30);
            Vector3 last = buffer[1].position;
            float largestStep = 0f;
            for (int frame = 0; frame < 40; frame++)
            {
                EngineLoop.Frame();
                int count = system.GetParticles(buffer);
                // count - 1 always picks the last live particle, so once the first dies the index
                // still follows the second. Its largest move in one frame must stay under 3 units,
                // meaning it must not jump when the earlier particle is removed.
                largestStep = Mathf.Max(largestStep, Vector3.Distance(buffer[count - 1].position, last));
                last = buffer[count - 1].position;
            }
            // By the end the first particle has died and only the second remains.
            Assert.Equal(1, system.particleCount);
            Assert.True(largestStep < 3f, "the second particle jumped by " + largestStep);
        }

        [Fact]
        public void SteeredParticleWithoutACallbackTakesItsParticleToTheTarget()
        {
            Engine.Reset();
            var system = new GameObject("Effect").AddComponent<ParticleSystem>();
            var main = system.main;
            main.duration = 1f;
            // A single burst of one particle at time 0, with one cycle and no repeat interval.
            system.emission.SetBursts(new[] { new ParticleSystem.Burst(0f, 1, 1, 1, 0f) });
            var anchor = new GameObject("Anchor").transform;
            // The target is 300 units above the origin, and the steered particle is given no
            // callback.
            anchor.position = new Vector3(0f, 300f, 0f);
            var steered = new SteeredParticle(system, anchor, null);
            steered.Initialize(0, Vector3.zero);

            int frames = 0;
            // The 120-frame cap ends the loop even if steering never finishes, so a failure shows
            // up in the assertion instead of a hang.
            while (steered.IsSteering() && frames < 120)
            {
                EngineLoop.Frame();
                frames++;
            }
            // The particle lives 5 seconds, so it is gone early only because it reached the target.
            Assert.True(frames < 120);
        }

        [Fact]
        public void TimelineAnimationStarterPausesAndResumesItsTimeline()
        {
            Engine.Reset();
            var go = new GameObject("Timeline");
            // The object stays inactive until the director, the event and its trigger time are
            // set, so the starter sees them on activation.
            go.SetActive(false);
            var director = go.AddComponent<PlayableDirector>();
            director.duration = 1.0;
            // Hold keeps the director on its last frame at the end, rather than looping or
            // resetting.
            director.extrapolationMode = DirectorWrapMode.Hold;
            var timelineEvent = new GameObject("Event").AddComponent<CountingEvent>();
            timelineEvent.transform.SetParent(go.transform, false);
            // The trigger time is halfway through the one-second timeline.
            Engine.SetField(timelineEvent, "m_TriggerTime", 0.5f);
            var starter = go.AddComponent<TimelineAnimationStarter>();
            go.SetActive(true);
            bool done = false;
            starter.Play(() => done = true);

            EngineLoop.RunUntil(() => false, 6);
            // A pause on the starter must freeze DirectorCurrentTime for the next 30 frames. A
            // trigger count of 0 shows the six frames stayed before the trigger time.
            starter.Pause();
            float pausedAt = starter.DirectorCurrentTime;
            EngineLoop.RunUntil(() => false, 30);
            Assert.Equal(pausedAt, starter.DirectorCurrentTime);
            Assert.Equal(0, timelineEvent.Triggers);

            starter.Resume();
            EngineLoop.RunUntil(() => false, 6);
            Assert.True(starter.DirectorCurrentTime > pausedAt);
            // The global PauseManager pause must freeze the timeline in the same way as the
            // starter's own pause.
            PauseManager.Instance.Pause();
            float gamePausedAt = starter.DirectorCurrentTime;
            EngineLoop.RunUntil(() => false, 30);
            Assert.Equal(gamePausedAt, starter.DirectorCurrentTime);
            PauseManager.Instance.Resume();

            // The timeline runs to the end: the done callback fires, the event triggers exactly
            // once across both pauses, and the starter reports that it is no longer playing.
            EngineLoop.RunUntil(() => done, 60);
            Assert.True(done);
            Assert.Equal(1, timelineEvent.Triggers);
            Assert.False(starter.IsPlaying);
        }

        [Fact]
        public void TimelineAnimationStarterSkipsAnEmptyExtraEventSlot()
        {
            Engine.Reset();
            var go = new GameObject("Timeline");
            go.SetActive(false);
            go.AddComponent<PlayableDirector>().extrapolationMode = DirectorWrapMode.Hold;
            var starter = go.AddComponent<TimelineAnimationStarter>();
            // The list holds one null entry, and playing must still reach the done callback.
            Engine.SetField(starter, "m_ExtraEvents", new List<TimelineBaseEvent> { null });
            go.SetActive(true);
            bool done = false;
            starter.Play(() => done = true);

            EngineLoop.RunUntil(() => done, 60);
            Assert.True(done);
        }

        [Fact]
        public void TimelineAnimationStarterPlayedTwiceDuringItsDelayStaysStopped()
        {
            Engine.Reset();
            var go = new GameObject("Timeline");
            go.AddComponent<PlayableDirector>().extrapolationMode = DirectorWrapMode.Hold;
            var starter = go.AddComponent<TimelineAnimationStarter>();
            // A half-second delay comes before the timeline starts.
            Engine.SetField(starter, "m_PlayDelay", 0.5f);
            starter.Play();
            EngineLoop.Frame();
            // Play is called again during the delay, then ForceStop. Neither pending start may
            // make the timeline play within 30 frames.
            starter.Play();
            starter.ForceStop();

            EngineLoop.RunUntil(() => starter.IsPlaying, 30);
            Assert.False(starter.IsPlaying);
        }

        [Fact]
        public void TimelineAnimationStarterKeepsEventsSetBeforeItInitializes()
        {
            Engine.Reset();
            var go = new GameObject("Timeline");
            go.SetActive(false);
            go.AddComponent<PlayableDirector>().extrapolationMode = DirectorWrapMode.Hold;
            // One event is parented under the timeline object, and the other is passed in only
            // through SetEvents before activation. Both must fire once, so initialization must not
            // replace the events set earlier.
            var childEvent = new GameObject("Child").AddComponent<CountingEvent>();
            childEvent.transform.SetParent(go.transform, false);
            var setEvent = new GameObject("Set").AddComponent<CountingEvent>();
            var starter = go.AddComponent<TimelineAnimationStarter>();
            starter.SetEvents(new List<TimelineBaseEvent> { setEvent });
            go.SetActive(true);
            bool done = false;
            starter.Play(() => done = true);

            EngineLoop.RunUntil(() => done, 60);
            Assert.Equal(1, childEvent.Triggers);
            Assert.Equal(1, setEvent.Triggers);
        }

        [Fact]
        public void PulseCountsItsCyclesFromTheCountedPulseCall()
        {
            Engine.Reset();
            var pulse = new GameObject("Pulse").AddComponent<Pulse>();
            pulse.Speed = 3f;
            // The pulse runs for 60 frames first, so the counted pulse starts partway through a
            // cycle and must count from its own call.
            pulse.Play();
            EngineLoop.RunUntil(() => false, 60);

            // One cycle is 6 radians of the timer: 2 seconds at speed 3.
            bool done = false;
            pulse.CountedPulse(1f, () => done = true);
            EngineLoop.RunUntil(() => done, 70);
            Assert.True(done);
        }

        [Fact]
        public void PulseChainedFromItsCompletionReportsItsOwnCompletion()
        {
            Engine.Reset();
            var pulse = new GameObject("Pulse").AddComponent<Pulse>();
            pulse.Speed = 3f;
            bool second = false;
            // The second CountedPulse starts inside the first one's callback, and its own callback
            // must still arrive within 150 frames.
            pulse.CountedPulse(1f, () => pulse.CountedPulse(1f, () => second = true));

            EngineLoop.RunUntil(() => second, 150);
            Assert.True(second);
        }

        [Fact]
        public void HideCellDoneCallbackCanChainAShowMove()
        {
            Engine.Reset();
            var cell = new GameObject("Cell").AddComponent<HideCell>();
            var point = new GameObject("Point").transform;
            point.position = new Vector3(10f, 0f, 0f);
            // The offscreen position uses the same point that both moves target.
            Engine.SetField(cell, "m_OffscreenPosition", point);
            var points = new List<HideCell.TargetPoints> { new HideCell.TargetPoints { m_Position = point, m_TimeToComplete = 0.5f } };
            bool shown = false;
            // The show move starts inside the hide move's done callback, so shown becomes true
            // only if that nested move also completes.
            cell.StartHideMove(cell.transform, points, () => cell.StartShowMove(cell.transform, points, () => shown = true));

            EngineLoop.RunUntil(() => shown, 60);
            Assert.True(shown);
        }

        [Fact]
        public void MoveCellWithNoDelayCallsDoneAndComesBack()
        {
            Engine.Reset();
            var cell = new GameObject("Cell").AddComponent<MoveCell>();
            // With the delay set to zero, the done callback must arrive within 45 frames.
            Engine.SetField(cell, "m_Delay", 0f);
            var target = new GameObject("Target").transform;
            target.position = new Vector3(10f, 0f, 0f);
            bool done = false;
            cell.StartMove(target, cell.transform, () => done = true);

            EngineLoop.RunUntil(() => done, 45);
            Assert.True(done);
        }

        [Fact]
        public void UIButtonEffectHearsTheButtonsRelease()
        {
            Engine.Reset();
            var go = new GameObject("Button");
            var button = go.AddComponent<UIButton>();
            var effect = go.AddComponent<RecordingButtonEffect>();
            // A touch down followed by a touch up must reach the effect as Down, Up, Fire in that
            // order, with no Cancel.
            button.OnTouchDown();
            button.OnTouchUp();

            Assert.Equal(new[] { "Down", "Up", "Fire" }, effect.Calls.ToArray());
        }

        [Fact]
        public void HashtagIconSuccessEffectTakesTheCurrentHashtagsColour()
        {
            Engine.Reset();
            var icon = new GameObject("Hashtag").AddComponent<HashtagIcon>();
            // Both parts share one shader-less material, so reading parts[0] shows the colour the
            // effect left on the shared material.
            var material = new Material((Shader)null);
            var parts = new List<MeshRenderer>();
            for (int i = 0; i < 2; i++)
            {
                var part = new GameObject("Part").AddComponent<MeshRenderer>();
                part.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
                part.sharedMaterial = material;
                parts.Add(part);
            }
            var vfx = new GameObject("VFX");
            // The VFX object gets a FadeComponent before its VFXController is added.
            vfx.AddComponent<FadeComponent>();
            Engine.SetField(icon, "m_Sprites", parts);
            Engine.SetField(icon, "m_Text", new GameObject("Text").AddComponent<LocalizedText>());
            Engine.SetField(icon, "m_CenterSpriteAnchor", parts[1].transform);
            Engine.SetField(icon, "m_VFXController", vfx.AddComponent<VFXController>());

            // The effect plays for CASUAL and then for CUTE. The material must end up with CUTE's
            // colour, so the second play must not keep the first colour.
            icon.SetHashtag("CASUAL", false);
            icon.PlaySuccesVFX();
            icon.SetHashtag("CUTE", false);
            icon.PlaySuccesVFX();
            Assert.Equal(TagManager.GetHashtagColor("CUTE"), parts[0].sharedMaterial.color);
        }

        [Fact]
        public void CallbackExampleReadsAPointVolumeUnderACommaCulture()
        {
            Engine.Reset();
            var go = new GameObject("Callback");
            var audio = go.AddComponent<AudioSource>();
            var callback = go.AddComponent<CallbackExample>();
            // fr-FR uses a comma as its decimal separator, so a culture-dependent parse of "0.5"
            // would not give 0.5. PlaySound is not public, so it is reached through reflection.
            Engine.InCulture("fr-FR", () =>
                typeof(CallbackExample).GetMethod("PlaySound", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(callback, new object[] { "0.5" }));

            Assert.Equal(0.5f, audio.volume);
            Assert.True(audio.isPlaying);
        }

        [Fact]
        public void CharacterAnimationComponentPlaysAReactionForAClothingItem()
        {
            Engine.Reset();
            var animations = CharacterManager.Instance.GetCharacter("CLIENT_A").AnimationComponent;
            var reactions = new ReactionListener();
            // The listener is registered for CharacterClothingReaction and reads the reaction from
            // args[0].
            GameEvents.Register(DressupEvent.CharacterClothingReaction, reactions);
            var shirt = CatalogueManager.Instance.GetClothingData("SHIRT_001");

            // Three cases: success on both gives Happy, a hard failure gives Unhappy, and neutral
            // with a soft failure gives Neutral, recorded in call order.
            animations.PlayDressUpReaction(DressUpProgression.eHardRequirementCompletion.SUCCESS, DressUpProgression.eSoftRequirementCompletion.SUCCESS, shirt);
            animations.PlayDressUpReaction(DressUpProgression.eHardRequirementCompletion.FAIL, DressUpProgression.eSoftRequirementCompletion.SUCCESS, shirt);
            animations.PlayDressUpReaction(DressUpProgression.eHardRequirementCompletion.NEUTRAL, DressUpProgression.eSoftRequirementCompletion.FAIL, shirt);
            // The listener is unregistered before the assertions so that later events cannot add
            // to its list.
            GameEvents.Unregister(DressupEvent.CharacterClothingReaction, reactions);

            Assert.Equal(new[] { CharacterAnimationComponent.eReaction.Happy, CharacterAnimationComponent.eReaction.Unhappy, CharacterAnimationComponent.eReaction.Neutral }, reactions.Reactions.ToArray());
        }

        [Fact]
        public void ACharacterWithoutAnAnimatorPlaysNothingAndReturns()
        {
            Engine.Reset();
            // A bare object with no Animator.
            var animations = new GameObject("Mannequin").AddComponent<CharacterAnimationComponent>();

            animations.PlayAnimation("Idle_01");
            animations.PlayAnimation(CharacterAnimationComponent.eAnimation.PAYOFF);
            // Neither call, by name or by enum, may leave an animation queued.
            Assert.False(animations.HasQueuedAnimation);
        }

        /// <summary>
        /// The listener has no base type. Its private method, named after the event, is never
        /// called in this file; it is reached through the GameEvents registration.
        /// </summary>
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
