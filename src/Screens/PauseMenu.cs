/*
 * Pause overlay that lists text entries, each with a matching action. Up and down move a wrapping
 * highlight, and activate runs the highlighted action. Back, Start or B resume by popping this
 * screen. Each update drops the Purchase entry once the game is no longer a trial. The navigation
 * actions pop screens from ScreenStorage and construct the next screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Renderer;

namespace Screens
{
    public class PauseMenu : Screen
    {
        private delegate void ButtonAction();

        /// <summary>
        /// Parallel to m_buttonActions: entry i is drawn from m_text[i] and runs
        /// m_buttonActions[i], so both lists must be added to and removed from at the same index.
        /// </summary>
        List<String> m_text;
        List<ButtonAction> m_buttonActions;
        SpriteInstance m_bg;
        /// <summary>
        /// Index into both lists, kept within 0..Count-1 by the wrap logic in HandleInput and reset
        /// to 0 when an entry is removed.
        /// </summary>
        int m_iSelected;

        public PauseMenu()
            : base(false, false, false)
        {
            m_bg = TextureContainer.GetSprite("images/spritesheet", new Rectangle(1014, 0, 2, 1024));
            m_bg.SurfaceScale = SceneRenderer.GetScreenDim();

            ParticleManager.ClearParticles();
            m_buttonActions = new List<ButtonAction>();

            m_text = new List<String>();
            m_text.Add("Resume");
            m_buttonActions.Add(Resume);

            m_text.Add("Return to Start Screen");
            m_buttonActions.Add(ReturnTitle);

            m_text.Add("Controls");
            m_buttonActions.Add(ShowControls);

            m_text.Add("Credits");
            m_buttonActions.Add(Credits );

            m_text.Add("Purchase");
            m_buttonActions.Add(Purchase);

            m_text.Add("Exit");
            m_buttonActions.Add(Exit);

            m_iSelected = 0;
        }

        public void Resume()
        {
            ScreenStorage.PopScreen();
        }

        public void ShowControls()
        {
            new ControlsScreen();
        }

        public void Credits()
        {
            new CreditsScreen();
        }

        /// <summary>
        /// Restarts music with a two-track list, pops two screens, then constructs a new
        /// PlayScreen.
        /// </summary>
        public void Restart()
        {
            List<String> songList = new List<string>();
            songList.Add("incompetech/Virtutes Vocis");
            songList.Add("incompetech/Virtutes Instrumenti");
            MusicPlayer.Mp3MusicPlayer.Initialize(songList, true, true);
            ScreenStorage.PopScreen();
            ScreenStorage.PopScreen();
            new PlayScreen();
        }

        /// <summary>
        /// Pauses the music, pops this menu and the screen beneath it, then constructs a
        /// TitleScreen.
        /// </summary>
        public void ReturnTitle()
        {
            MusicPlayer.Mp3MusicPlayer.Pause();
            ScreenStorage.PopScreen();
            ScreenStorage.PopScreen();
            new TitleScreen();
        }

        public void Exit()
        {
            Game1.ExitGame();
        }

        public void Purchase()
        {
            Game1.ShowPurchaseScreen(ControlManager.ActiveMenuIndex);
        }


        public override void Draw(TimeTracker gameTime)
        {

            m_bg.Draw(gameTime);
            for (int i = 0; i < m_text.Count; i++)
            {
                float fScale = 0.6f;
                if( i == m_iSelected )
                {
                    fScale = 1f;
                }

                // Entries start at y -200 and step 70 apart, so the fourth entry sits at y 10; the
                // highlighted entry is drawn at full scale and the rest at 0.6.
                SceneRenderer.DrawStringCentered(fonts.StartScreen, m_text[i], new Vector2(0, -200 + i * 70), Color.Black, new Vector2(fScale, fScale));
            }
        }

        public override void Update(TimeTracker gameTime)
        {
            // Delegate equality compares target and method, so IndexOf finds the stored Purchase
            // delegate; after removal it returns -1, so this block runs only once. With six
            // entries, Purchase at index 4 is dropped and Exit moves to index 4.
            if (!Game1.IsTrial() && m_buttonActions.IndexOf(Purchase) >= 0)
            {
                int val = m_buttonActions.IndexOf(Purchase);
                m_buttonActions.RemoveAt(val);
                m_text.RemoveAt(val);
                m_iSelected = 0;
            }
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            // After Resume runs here, the later input checks still run in the same call.
            if (ControlManager.PressedBackButton(ControlManager.ActiveMenuIndex) ||
                ControlManager.PressedStart(ControlManager.ActiveMenuIndex) ||
                ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Buttons.B ))
            {
                Resume();
            }

            if (ControlManager.PressedUp(ControlManager.ActiveMenuIndex))
            {
                m_iSelected--;
                if (m_iSelected < 0)
                {
                    m_iSelected = m_text.Count - 1;
                }
            }

            if (ControlManager.PressedDown(ControlManager.ActiveMenuIndex))
            {
                m_iSelected++;
                if (m_iSelected >= m_text.Count)
                {
                    m_iSelected = 0;
                }
            }

            if (ControlManager.PressedActivate(ControlManager.ActiveMenuIndex))
            {
                m_buttonActions[m_iSelected]();
            }
        }        
    }
}
