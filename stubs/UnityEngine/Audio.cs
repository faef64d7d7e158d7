// Stand-in for the game engine: audio clips and sources (nothing is heard; every start is recorded).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        PlayRecord last;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return playing && clip != null && AudioSettings.dspTime < last.time + clip.length; }
        }

        public void Play() { Begin(AudioSettings.dspTime, false); }

        public void PlayScheduled(double time) { Begin(time, true); }

        public void Stop() { playing = false; }

        void Begin(double time, bool scheduled)
        {
            var record = new PlayRecord
            {
                source = this,
                objectName = gameObject != null ? gameObject.name : "",
                clip = clip != null ? clip.name : "(none)",
                pitch = pitch,
                volume = volume,
                time = time,
                scheduled = scheduled,
            };
            // One clip at a time: a new start replaces the sound still waiting to play, and the
            // same sound scheduled again is still that one sound.
            if (playing && last.time > AudioSettings.dspTime)
            {
                if (record.Equals(last)) return;
                Host.Sounds.Remove(last);
            }
            playing = true;
            last = record;
            Host.Sounds.Add(record);
        }
    }
}
