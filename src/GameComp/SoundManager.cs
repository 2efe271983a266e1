/*
 * Keeps one SoundEffect per name, loaded from a wav file under the root passed to Initialize,
 * which must be called first. AddSoundToPlay queues a sound with a delay, and Update, called once
 * a frame, counts the delays down and plays the sounds that are due.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace GameComp
{
    /// <summary>
    /// Loads each sound once from Content/&lt;name&gt;.wav and plays queued sounds once their delay
    /// has passed.
    /// </summary>
    public static class SoundManager
    {
        class QueuedSound
        {
            public SoundEffect Effect;
            public float Volume, Pitch;
            public int Delay;
        }

        static string m_contentRoot;
        static Dictionary<string, SoundEffect> m_effects = new Dictionary<string, SoundEffect>();
        static List<QueuedSound> m_queue = new List<QueuedSound>();

        public static void Initialize(string contentRoot)
        {
            m_contentRoot = contentRoot;
        }

        public static SoundEffect GetSoundEffect(string name)
        {
            SoundEffect effect;
            if (!m_effects.TryGetValue(name, out effect))
            {
                // A missing file throws here before anything is cached, so the next request for
                // that name tries again.
                effect = SoundEffect.FromFile(Path.Combine(m_contentRoot, name + ".wav"));
                m_effects[name] = effect;
            }
            return effect;
        }

        /// <summary>
        /// Volume is 0 to 1, pitch -1 to 1 (an octave down or up), delay in milliseconds.
        /// </summary>
        public static void AddSoundToPlay(SoundEffect effect, float volume, float pitch, int delay)
        {
            m_queue.Add(new QueuedSound { Effect = effect, Volume = volume, Pitch = pitch, Delay = delay });
        }

        public static void Update(TimeTracker gameTime)
        {
            // The loop walks backwards, so RemoveAt does not skip the entry that would slide into
            // this slot.
            for (int i = m_queue.Count - 1; i >= 0; i--)
            {
                m_queue[i].Delay -= gameTime.ElapsedMilli;
                // A 50 ms delay over 16 ms frames goes 34, 18, 2, -14 and plays on the fourth
                // Update. A delay of 0 plays on the next Update.
                if (m_queue[i].Delay <= 0)
                {
                    m_queue[i].Effect.Play(m_queue[i].Volume, m_queue[i].Pitch, 0f);
                    m_queue.RemoveAt(i);
                }
            }
        }
    }
}
