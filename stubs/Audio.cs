// Stand-in for Unity's AudioSource: holds its clip and volume and records that it was played;
// nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
