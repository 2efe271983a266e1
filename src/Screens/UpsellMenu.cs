/*
 * Trial-limit screen that shows a two-line message above a Purchase entry and a Return to Title
 * entry. Up and down give a wrapping selection, and activate runs the highlighted entry's action.
 * It has no back-button handling. Each update pops it once the game is no longer a trial.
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
    public class UpsellMenu : Screen
    {
        private delegate void ButtonAction();

        /// <summary>
        /// Kept parallel with m_buttonActions by index: the entry drawn from m_text[i] runs
        /// m_buttonActions[i].
        /// </summary>
        List<String> m_text;
        List<ButtonAction> m_buttonActions;
        SpriteInstance m_bg;
        int m_iSelected;

        public UpsellMenu()
            : base(false, false, false)
        {
            m_bg = TextureContainer.GetSprite("images/spritesheet", new Rectangle(1014, 0, 2, 1024));
            m_bg.SurfaceScale = SceneRenderer.GetScreenDim();

            ParticleManager.ClearParticles();
            m_buttonActions = new List<ButtonAction>();

            m_text = new List<String>();
            m_text.Add("Purchase");
            m_buttonActions.Add(Purchase);

            m_text.Add("Return to Title");
            m_buttonActions.Add(ReturnTitle);

            m_iSelected = 0;
        }

        public void Resume()
        {
            ScreenStorage.PopScreen();
        }

        /// <summary>
        /// Pauses the music, pops this screen and the one beneath it, then constructs a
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

            // The message lines sit at y -200 and -130, above the entries, which start at y 0 and
            // step 70, so Return to Title is at y 70.
            SceneRenderer.DrawStringCentered(fonts.StartScreen, "This is as high as you go...", new Vector2(0, -200), Color.Black);
            SceneRenderer.DrawStringCentered(fonts.StartScreen, "Purhcase the full game to keep climbing", new Vector2(0, -130), Color.Black);

            for (int i = 0; i < m_text.Count; i++)
            {
                float fScale = 0.6f;
                if (i == m_iSelected)
                {
                    fScale = 1f;
                }

                SceneRenderer.DrawStringCentered(fonts.StartScreen, m_text[i], new Vector2(0, i * 70), Color.Black, new Vector2(fScale, fScale));
            }
        }

        public override void Update(TimeTracker gameTime)
        {
            // Once the game is no longer a trial, Resume pops this screen and uncovers the one
            // beneath it.
            if( !Game1.IsTrial() )
            {
                Resume();
            }
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            // Both directions wrap: up from 0 goes to the last entry, and down from the last entry
            // returns to 0.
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
                // Invokes the action stored at the same index as the highlighted text.
                m_buttonActions[m_iSelected]();
            }
        }        
    }
}
