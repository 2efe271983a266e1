/*
 * Holds six SpriteFonts loaded through the content pipeline from the fonts folder.
 * Game1.LoadContent calls Load before the title screen is made, so every screen can draw text.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    public static class fonts
    {
        public static SpriteFont ONE, StartScreen, testOut, fancyMenu50, bold50, font1;

        public static void Load(ContentManager content)
        {
            ONE = content.Load<SpriteFont>("fonts/ONE");
            StartScreen = content.Load<SpriteFont>("fonts/StartScreen");
            testOut = content.Load<SpriteFont>("fonts/testOut");
            fancyMenu50 = content.Load<SpriteFont>("fonts/fancyMenu50");
            bold50 = content.Load<SpriteFont>("fonts/bold50");
            font1 = content.Load<SpriteFont>("fonts/font1");
        }
    }
}
