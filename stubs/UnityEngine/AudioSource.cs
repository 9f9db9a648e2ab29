// Stand-in for the Unity engine (UnityEngine.AudioClip and AudioSource): nothing is heard; a played clip counts as
// playing until its length has passed in Time.time or it is stopped.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool playing;
        private float startedAt;

        public bool isPlaying
        {
            get { return this.playing && this.clip != null && Time.time - this.startedAt < this.clip.length; }
        }

        public void Play()
        {
            this.playing = this.clip != null;
            this.startedAt = Time.time;
        }

        public void Stop() { this.playing = false; }
    }
}
