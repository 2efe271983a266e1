/*
 * Shows a help screen: the angel, an ascender and the player are drawn at fixed offsets from the
 * camera above a black backdrop, with lines of instruction text. Any input leaves the screen.
 */
using Microsoft.Xna.Framework;
using Renderer;
using GameComp;
namespace Screens
{
    public class ControlsScreen : Screen
    {
        Player player;
        Ascender ascender;
        Angel angel;
        SpriteInstance m_bg;
        public ControlsScreen()
            : base(false, false, false)
        {
            // The player is built with the jets off, so no trail particles are emitted on this
            // screen.
            ascender = new Ascender(false);
            angel = new Angel(new Rectangle(-1000, -1000, 2000, 2000), null);
            // Clears particles from any earlier screen before this one starts.
            ParticleManager.ClearParticles();
            m_bg = TextureContainer.GetSprite("images/spritesheet", new Rectangle(1014, 0, 2, 1024), new Vector2(), 1f);
            // The two-pixel sprite strip is stretched to fill the screen and tinted black to make
            // the backdrop.
            m_bg.SurfaceScale = SceneRenderer.GetScreenDim();
            m_bg.Color = Color.Black;
            
            player = new Player(false);
        }

        public override void Draw(TimeTracker gameTime)
        {
            angel.Draw(gameTime);
            player.Draw(gameTime);
            ascender.Draw(gameTime);
            m_bg.Draw(gameTime);
            
            SceneRenderer.DrawString(fonts.fancyMenu50, "Avoid the shots of angels", SceneRenderer.GetCameraPosition() + new Vector2(100, 0), Color.White, new Vector2(.5f), 100f);
            SceneRenderer.DrawString(fonts.fancyMenu50, "Collide with ascenders", SceneRenderer.GetCameraPosition() + new Vector2(-330, 0), Color.White, new Vector2(.5f), 100f);
            SceneRenderer.DrawString(fonts.fancyMenu50, "Use Left Stick to move,\nand hold any button to boost upwards", SceneRenderer.GetCameraPosition() + new Vector2(-190, 155), Color.White, new Vector2(.5f), 100f);
            SceneRenderer.DrawString(fonts.fancyMenu50, "JETPACK RAPTURE", SceneRenderer.GetCameraPosition() + new Vector2(-250, -290), Color.White, 100);
        }

        public override void Update(TimeTracker gameTime)
        {
            // Positions are reset from the camera on every frame before each Update runs. Each
            // figure animates in place, and any movement from its own Update is overwritten on the
            // next frame. HandleInput is not called on the player, so its velocity stays zero.
            ascender.Position = new Vector2(-200, -100) + SceneRenderer.GetCameraPosition();
            angel.Position = new Vector2(200, -100) + SceneRenderer.GetCameraPosition();
            player.Position = new Vector2(0, 130) + SceneRenderer.GetCameraPosition();
            angel.Update(gameTime);
            ascender.Update(gameTime);
            player.Update(gameTime);
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            // DetectInput returning zero or more means some controller gave input, and the screen
            // pops itself.
            if (ControlManager.DetectInput() >= 0)
            {
                ScreenStorage.PopScreen("");
            }
        }
    }
}
