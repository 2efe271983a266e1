/*
 * Shows a static credits page: a stretched background with a fixed list of lines stacked below its
 * top edge. The page returns to the previous screen when the player presses Start, Back, A or B.
 * Nothing animates, so Update does nothing.
 */
using System.Collections.Generic;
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
    public class CreditsScreen : Screen
    {
        SpriteInstance m_bg;
        List<string> m_text;

        public CreditsScreen()
            : base(false, false, false)
        {
            // A 2-pixel-wide strip of the sprite sheet is stretched to the full screen size to
            // serve as a plain background.
            m_bg = TextureContainer.GetSprite("images/spritesheet", new Rectangle(1014, 0, 2, 1024), new Vector2(), 1f);
            m_bg.SurfaceScale = SceneRenderer.GetScreenDim();


            // Empty strings are still drawn in their slot, so each one leaves a blank line between
            // groups.
            m_text = new List<string>();
            m_text.Add("Design and Development by");
            m_text.Add("Alex Doe");
            m_text.Add("www.studio.example");
            m_text.Add("");
            m_text.Add("Music by");
            m_text.Add("Kevin MacLeod");
            m_text.Add("www.incompetech.com");
            m_text.Add("Licensed under Creative Commons \"Attribution 3.0\"");
            m_text.Add("creativecommons.org/licenses/by/3.0/");
            m_text.Add("");
        }

        public override void Draw(TimeTracker gameTime)
        {
            m_bg.Draw(gameTime);

            for (int i = 0; i < m_text.Count; i++)
            {
                // The first line sits 120 units below the background's top edge, and each later
                // line is 35 units lower. At index 4 the offset is 120 + 140 = 260.
                SceneRenderer.DrawStringCentered(fonts.testOut, m_text[i],
                    m_bg.Position - new Vector2(0f, m_bg.SurfaceScale.Y / 2f - 120f - i * 35f),
                    Color.Black, new Vector2(.8f, .8f), 1000f);
                
            }
        }

        public override void Update(TimeTracker gameTime)
        {
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            if (ControlManager.PressedStart(ControlManager.ActiveMenuIndex)
                 || ControlManager.PressedBackButton(ControlManager.ActiveMenuIndex)
                 || ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Buttons.B)
                 || ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Buttons.A))
            {
                // Removes this screen so the one beneath it becomes active again.
                Screens.ScreenStorage.PopScreen("");
            }
        }
    }
}
