// Stand-in for the Unity engine's audio types (UnityEngine: AudioSource, AudioClip, AudioRolloffMode), written
// for this build. Nothing is heard: a source keeps its settings and its play state, playing through its clip
// on unscaled game time at its pitch, as Unity's audio does regardless of Time.timeScale.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Channels;
        private int m_Frequency;

        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };

        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private bool m_Loop;
        private bool m_Mute;
        private bool m_PlayOnAwake = true;
        private float m_SpatialBlend;
        private float m_MinDistance = 1f;
        private float m_MaxDistance = 500f;
        private AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;

        // Clip position (seconds) as of markTime; it runs on while playing and not paused.
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float position;
        [NonSerialized] private float markTime;
        [NonSerialized] private float oneShotEnd;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
        public float minDistance { get => m_MinDistance; set => m_MinDistance = value; }
        public float maxDistance { get => m_MaxDistance; set => m_MaxDistance = value; }
        public AudioRolloffMode rolloffMode { get => m_RolloffMode; set => m_RolloffMode = value; }

        public float pitch
        {
            get => m_Pitch;
            set
            {
                Settle();
                m_Pitch = value;
            }
        }

        private static float Now => Time.unscaledTime;

        private float ClipLength => m_Clip != null ? m_Clip.length : 0f;

        /// <summary>
        /// With a negative pitch the position still moves forward here, at the pitch's absolute
        /// rate, whereas Unity plays the clip backwards.
        /// </summary>
        private float Position => playing && !paused ? position + (Now - markTime) * Math.Abs(m_Pitch) : position;

        private void Settle()
        {
            position = Position;
            markTime = Now;
        }

        public bool isPlaying => (playing && !paused && m_Clip != null && (m_Loop || Position < ClipLength)) || Now < oneShotEnd;

        public float time
        {
            get
            {
                float len = ClipLength;
                if (len <= 0f) return 0f;
                return m_Loop ? Position % len : Math.Min(Position, len);
            }
            set
            {
                position = Math.Max(0f, value);
                markTime = Now;
            }
        }

        public void Play()
        {
            // Only a missing clip prevents the start here; Unity also refuses to play a disabled
            // source and logs a warning, which this stub does not.
            if (m_Clip == null) return;
            playing = true;
            paused = false;
            position = 0f;
            markTime = Now;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
            oneShotEnd = 0f;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            Settle();
            paused = true;
        }

        // Plays over whatever the source plays; isPlaying stays true until the shot has finished.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || m_Pitch == 0f) return;
            oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Math.Abs(m_Pitch));
        }
    }
}
