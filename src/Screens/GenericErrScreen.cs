/*
 * A message box that draws the screens beneath it but stops them updating and taking input. It
 * shows a dimmed black 800 by 400 panel with centred white text at the camera, at depths above
 * 20000, which puts it over default menu text. Pressing A on its controller closes it.
 */
using Microsoft.Xna.Framework;
using Renderer;

namespace Screens
{
    /// <summary>
    /// A message over the game, which stays still beneath it, until the given controller presses A.
    /// </summary>
    public class GenericErrScreen : Screen
    {
        int m_controller;
        string m_message;
        SpriteInstance m_bg;

        public GenericErrScreen(int controller, string message)
            : base(true, false, false)
        {
            m_controller = controller;
            m_message = message;
            m_bg = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 20000f);
            m_bg.SurfaceScale = new Vector2(800f, 400f);
            m_bg.Color = Color.Black;
            m_bg.Alpha = 0.8f;
        }

        public override void Draw(TimeTracker gameTime)
        {
            m_bg.Draw(gameTime);
            SceneRenderer.DrawStringCentered(fonts.testOut, m_message, SceneRenderer.GetCameraPosition(), Color.White, 20001f);
        }

        public override void Update(TimeTracker gameTime)
        {
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            if (ControlManager.PressedActivate(m_controller))
            {
                // This removes the top screen, which is this one unless another screen was pushed
                // above it.
                ScreenStorage.PopScreen();
            }
        }
    }
}
