using System;
using System.Collections.Generic;

namespace Screens
{
    /// <summary>
    /// The stack of screens, top last. Screens push and pop while they run, so each pass acts on
    /// the screens that were there when it began.
    /// </summary>
    public static class ScreenStorage
    {
        static List<Screen> m_screens = new List<Screen>();

        public static void PushScreen(Screen screen)
        {
            m_screens.Add(screen);
        }

        /// <summary>
        /// Removes the top screen; the name a screen passes when it pops itself changes nothing.
        /// </summary>
        public static void PopScreen(string name = "")
        {
            if (m_screens.Count > 0)
            {
                m_screens.RemoveAt(m_screens.Count - 1);
            }
        }

        /// <summary>
        /// The top screen, then each one beneath for as long as the screen above lets it run.
        /// </summary>
        static List<Screen> Running(Func<Screen, bool> letsBelowRun)
        {
            List<Screen> running = new List<Screen>();
            for (int i = m_screens.Count - 1; i >= 0; i--)
            {
                running.Add(m_screens[i]);
                if (!letsBelowRun(m_screens[i]))
                {
                    break;
                }
            }
            return running;
        }

        public static void Update(TimeTracker gameTime)
        {
            List<Screen> updating = Running(s => s.UpdateBelow);
            foreach (Screen screen in Running(s => s.InputBelow))
            {
                screen.HandleInput(gameTime);
            }
            foreach (Screen screen in updating)
            {
                screen.Update(gameTime);
            }
        }

        public static void Draw(TimeTracker gameTime)
        {
            foreach (Screen screen in Running(s => s.DrawBelow))
            {
                screen.Draw(gameTime);
            }
        }
    }
}
