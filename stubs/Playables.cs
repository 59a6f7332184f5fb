// Stand-in for Unity's timeline player (UnityEngine.Playables.PlayableDirector): no timeline is
// evaluated; a played director runs its time over the frames of EngineLoop up to its duration,
// then stops and raises stopped; with the Hold wrap mode it holds its last frame instead, playing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode
    {
        Hold,
        None,
    }

    public class PlayableDirector : Behaviour
    {
        private static readonly List<PlayableDirector> s_Playing = new List<PlayableDirector>();

        /// Stand-in only: the timeline's length in seconds (Unity reads it from the timeline asset).
        public double duration { get; set; } = 1.0;

        public double time { get; set; }

        public double initialTime { get; set; }

        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;

        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            if (!s_Playing.Contains(this))
            {
                s_Playing.Add(this);
            }
        }

        public void Pause()
        {
            s_Playing.Remove(this);
        }

        public void Resume() => Play();

        public void Stop()
        {
            Pause();
            time = 0.0;
            stopped?.Invoke(this);
        }

        /// Applies the current time; there is nothing to apply it to.
        public void Evaluate()
        {
        }

        // Advances the playing directors of live, enabled objects by the frame's time.
        internal static void Tick()
        {
            foreach (PlayableDirector d in s_Playing.ToArray())
            {
                if (!d)
                {
                    s_Playing.Remove(d);
                    continue;
                }
                if (!d.enabled || !d.gameObject.activeInHierarchy)
                {
                    continue;
                }
                d.time += Time.deltaTime;
                if (d.time >= d.duration && d.extrapolationMode == DirectorWrapMode.Hold)
                {
                    d.time = d.duration;
                }
                else if (d.time >= d.duration)
                {
                    d.Stop();
                }
            }
        }

        internal static void Reset() => s_Playing.Clear();
    }
}
