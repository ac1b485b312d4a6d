// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    // Silent. time is worked out from Time.time since Play: it wraps at the clip's length when
    // looping; otherwise the source stops there.
    public class AudioSource : Behaviour
    {
        // Every clip given to PlayOneShot, in order; the host drains it.
        public static readonly List<AudioClip> OneShots = new List<AudioClip>();

        static AudioSource()
        {
            Engine.OnReset += OneShots.Clear;
        }

        [SerializeField]
        AudioClip m_Clip;
        [SerializeField]
        float m_Volume = 1f;
        [SerializeField]
        bool m_Loop;
        [SerializeField]
        AudioMixerGroup m_Output;

        bool m_Playing;
        float m_StartTime;  // Time.time at playback position 0
        float m_Position;   // where Play starts when not playing

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }

        public bool isPlaying
        {
            get { return m_Playing && m_Clip != null && (m_Loop || Time.time - m_StartTime < m_Clip.length); }
        }

        public float time
        {
            get
            {
                if (!m_Playing)
                {
                    return m_Position;
                }
                if (!isPlaying)
                {
                    return 0f;
                }
                return (Time.time - m_StartTime) % m_Clip.length;
            }
            set
            {
                if (m_Playing)
                {
                    m_StartTime = Time.time - value;
                }
                else
                {
                    m_Position = value;
                }
            }
        }

        // From the set time when stopped, else from the start.
        public void Play()
        {
            m_StartTime = Time.time - (m_Playing ? 0f : m_Position);
            m_Playing = true;
            m_Position = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Position = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            OneShots.Add(clip);
        }
    }
}
