using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Media;

namespace MusicPlayer
{
    /// <summary>
    /// Plays a list of songs one after another through MediaPlayer.
    /// </summary>
    public static class Mp3MusicPlayer
    {
        static string m_contentRoot;
        static Dictionary<string, Song> m_loaded = new Dictionary<string, Song>();
        static List<Song> m_songs = new List<Song>();
        static int m_iSong;
        static bool m_bRepeat;
        static bool m_bPlaying;
        static float m_fFadeTime, m_fFadeLeft;

        public static void Initialize(string contentRoot)
        {
            m_contentRoot = contentRoot;
        }

        /// <summary>
        /// Starts the list from its first song at full volume, in random order when shuffled; a
        /// repeated list starts again after its last song.
        /// </summary>
        public static void Initialize(List<string> songs, bool shuffle, bool repeat)
        {
            IEnumerable<string> order = shuffle ? songs.OrderBy(song => RandomGen.GetRand(0f, 1f)) : songs;
            m_songs = order.Select(GetSong).ToList();
            m_bRepeat = repeat;
            m_fFadeTime = 0f;
            MediaPlayer.Volume = 1f;
            Play(0);
        }

        /// <summary>
        /// Loads each song once from Content/&lt;name&gt;.ogg.
        /// </summary>
        static Song GetSong(string name)
        {
            Song song;
            if (!m_loaded.TryGetValue(name, out song))
            {
                song = Song.FromUri(name, new Uri(Path.GetFullPath(Path.Combine(m_contentRoot, name + ".ogg"))));
                m_loaded[name] = song;
            }
            return song;
        }

        static void Play(int song)
        {
            m_iSong = song;
            m_bPlaying = true;
            MediaPlayer.Play(m_songs[song]);
        }

        public static void Pause()
        {
            m_bPlaying = false;
            MediaPlayer.Pause();
        }

        /// <summary>
        /// The volume falls to nothing over the given milliseconds, then the music pauses.
        /// </summary>
        public static void FadeOut(float milliseconds)
        {
            m_fFadeTime = m_fFadeLeft = milliseconds;
        }

        public static void Update(TimeTracker gameTime)
        {
            if (m_fFadeTime > 0f)
            {
                m_fFadeLeft -= gameTime.ElapsedMilli;
                MediaPlayer.Volume = Math.Max(0f, m_fFadeLeft / m_fFadeTime);
                if (m_fFadeLeft <= 0f)
                {
                    m_fFadeTime = 0f;
                    Pause();
                }
            }
            // A song that has played to its end leaves the player stopped.
            if (m_bPlaying && MediaPlayer.State == MediaState.Stopped)
            {
                if (m_iSong + 1 < m_songs.Count)
                {
                    Play(m_iSong + 1);
                }
                else if (m_bRepeat)
                {
                    Play(0);
                }
                else
                {
                    m_bPlaying = false;
                }
            }
        }
    }
}
