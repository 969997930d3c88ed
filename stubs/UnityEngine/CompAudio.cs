// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioMixerGroup): state only, no sound output.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; 0 when unknown (a placeholder), in which case Play lasts until Stop.</summary>
        public float length { get; set; }
    }

    /// <summary>
    /// isPlaying: after Play until Stop/Pause or until the clip's length has passed (never, when looping or the
    /// length is unknown), or while a PlayOneShot clip lasts. Time is the engine's unscaled time.
    /// Plays on enable when playOnAwake and a clip is set, as the engine does.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing;
        float playStart, oneShotEnd = -1f;

        public bool isPlaying =>
            playing && (loop || !clip || clip.length <= 0 || Time.unscaledTime - playStart < clip.length / Mathf.Abs(pitch))
            || Time.unscaledTime < oneShotEnd;

        void OnEnable() { if (playOnAwake && clip) Play(); }
        void OnDisable() => Stop();

        public void Play() { playing = true; playStart = Time.unscaledTime; }
        public void Stop() { playing = false; oneShotEnd = -1f; }
        public void Pause() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip) oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length / Mathf.Abs(pitch));
        }
    }
}
