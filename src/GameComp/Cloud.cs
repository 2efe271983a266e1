/*
 * Spawns a cloud sprite 700 units above the camera at a random horizontal offset, moves it
 * straight down at a fixed speed, and reports once it is more than 700 units below the camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Renderer;

namespace GameComp
{
    public class Cloud
    {
        SpriteInstance m_spr;

        public Cloud()
        {
            // One random draw picks one of three spritesheet regions with roughly equal odds, and
            // each region also gets a random last argument between 1 and 3.
            float fRand = RandomGen.GetRand(0f, 1f);
            if (fRand < 0.333f)
            {
                m_spr = TextureContainer.GetSprite("images/spritesheet",
                    new Rectangle(33, 851, 304, 160), new Vector2(), RandomGen.GetRand(1f, 3f));
            }
            else if (fRand < 0.6666f)
            {
                m_spr = TextureContainer.GetSprite("images/spritesheet",
                    new Rectangle(350, 843, 362, 168), new Vector2(), RandomGen.GetRand(1f, 3f));
            }
            else
            {
                m_spr = TextureContainer.GetSprite("images/spritesheet",
                    new Rectangle(717, 882, 278, 137), new Vector2(), RandomGen.GetRand(1f, 3f));
            }

            m_spr.Position = SceneRenderer.GetCameraPosition() + new Vector2(RandomGen.GetRand(-500f, 500f), -700);
        }


        public bool Disabled()
        {
            return m_spr.Position.Y > SceneRenderer.GetCameraPosition().Y + 700;
        }

        public void Update(TimeTracker gameTime)
        {
            // Falls 800 units per second, scaled by the frame fraction; with a still camera a
            // cloud crosses the 1400-unit span to Disabled in 1.75 seconds.
            m_spr.Position += new Vector2(0, 800) * gameTime.FractionOfSecond;
        }

        public void Draw(TimeTracker gameTime)
        {
            m_spr.Draw(gameTime);
        }
    }
}
