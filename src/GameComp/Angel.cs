/*
 * Drives one floating enemy that wanders a rectangle and carries shots until they are fired. The
 * constructor places it above the area and builds four gold glow sprites. Update steers it toward
 * a goal point that is re-picked every 0.5 to 2 seconds, swings the two wing glows and keeps every
 * glow and every armed shot on the body. Spawn asks the shared ProjectileManager for a queued shot
 * and records it. Update drops that shot once the manager no longer reports it as queued, so the
 * manager decides when a held shot leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Renderer;
using MathTools;

namespace GameComp
{
    public class Angel
    {
        Outfit m_outfit;
        Vector2 m_goalLocation;
        List<SpriteInstance> m_glow;
        Rectangle m_area;
        ProjectileManager m_projectileManager;
        int m_iTimer;
        Vector2 m_vel;
        int m_iMoveTimer;
        List<GenericProjectile> m_armedProjectiles;

        /// <summary>
        /// True until the angel first enters m_area. While it is set, Update skips the bounce and
        /// the clamp, so the angel can drift in from its start point instead of snapping onto the
        /// edge.
        /// </summary>
        bool m_bJustSpawned;

        public Angel(Rectangle area, ProjectileManager manager)
        {
            m_armedProjectiles = new List<GenericProjectile>();
            m_iTimer = 0;
            m_projectileManager = manager;
            m_area = area;
            m_iMoveTimer = 0;
            m_outfit = new Outfit(false, false);
            m_glow = new List<SpriteInstance>();
            // Half a screen height plus 50 above the camera position lies outside the rectangle
            // PlayScreen builds around the camera, so every angel enters from above.
            m_outfit.Position = SceneRenderer.GetCameraPosition() - new Vector2(0, SceneRenderer.GetScreenDim().Y / 2 + 50);
            m_bJustSpawned = true;
            // glow 1
            m_glow.Add(TextureContainer.GetSprite("images/spritesheet", new Rectangle(443, 694, 80, 58), default(Vector2), 23));
            m_glow.Last().Origin = new Vector2(-40, 0);
            m_glow.Last().WidthScale *= 1.3f;
            m_glow.Last().Color = Color.Gold;
            // glow 2
            m_glow.Add(TextureContainer.GetSprite("images/spritesheet", new Rectangle(443, 694, 80, 58), default(Vector2), 23));
            m_glow.Last().Origin = new Vector2(-40, 0);
            // Same image and origin offset as glow 1, turned half a circle so the two form a
            // mirrored pair.
            m_glow.Last().Rotation = (float)Math.PI;
            m_glow.Last().WidthScale *= 1.3f;
            m_glow.Last().Color = Color.Gold;
            // glow 3
            m_glow.Add(TextureContainer.GetSprite("images/spritesheet", new Rectangle(651, 700, 84, 72), default(Vector2), 22));
            m_glow.Last().SurfaceScale *= 3;
            m_glow.Last().Color = Color.Gold;
            // Same image as glow 3 with a slightly different last argument, drawn additively over
            // it.
            m_glow.Add(TextureContainer.GetSprite("images/spritesheet", new Rectangle(651, 700, 84, 72), default(Vector2), 22.1f));
            m_glow.Last().SurfaceScale *= 3;
            m_glow.Last().Additive = true;


            m_outfit.Color = Color.Gold;
        }

        public Vector2 Position
        {
            set { m_outfit.Position = value; }
        }

        public void Draw(TimeTracker gameTime)
        {
            for(int i = 0; i < m_glow.Count; i++)
                m_glow[i].Draw(gameTime);
            m_outfit.Draw(gameTime);
        }

        public void Update(TimeTracker gameTime)
        {
            m_iTimer += gameTime.ElapsedMilli;
            // spin glow
            m_glow[0].Rotation = 0.3f * (float)Math.Sin(m_iTimer / 500f);
            m_glow[1].Rotation = (float)Math.PI - (0.3f * (float)Math.Sin(m_iTimer / 500f));
            // move angel
            Vector2 dir = Vector2.Normalize(m_goalLocation - m_outfit.Position);
            // Drag removes 40% of velocity per second, plus another 100% per second while outside
            // m_area. The angel then gains 500 units/s² toward the goal. At FractionOfSecond
            // 0.0167, a velocity of 300 loses about 2 per frame to the first term.
            m_vel += -m_vel * 0.4f * gameTime.FractionOfSecond;
            if (!m_area.Contains((int)m_outfit.Position.X, (int)m_outfit.Position.Y))
                m_vel += -m_vel * 1f * gameTime.FractionOfSecond;
            m_vel += gameTime.FractionOfSecond * dir * 500f;
            m_outfit.Position += m_vel * gameTime.FractionOfSecond;
            if (!m_bJustSpawned)
            {
                // Leaving the area reflects only the offending velocity component. The clamp then
                // puts the position back on the edge, so the next frame does not reflect it again.
                if (m_outfit.Position.X < m_area.Left || m_outfit.Position.X > m_area.Right)
                    m_vel.X = -m_vel.X;
                if (m_outfit.Position.Y < m_area.Top || m_outfit.Position.Y > m_area.Bottom)
                    m_vel.Y = -m_vel.Y;
                m_outfit.Position = new Vector2(Math.Min(Math.Max(m_outfit.Position.X, m_area.Left), m_area.Right), Math.Min(Math.Max(m_outfit.Position.Y, m_area.Top), m_area.Bottom));
            }
            else if (m_area.Contains((int)m_outfit.Position.X, (int)m_outfit.Position.Y))
                m_bJustSpawned = false;
            m_outfit.Update(gameTime);
            // timer for changing direction
            m_iMoveTimer -= gameTime.ElapsedMilli;
            // The first Update drives the timer below zero, which picks the first goal. Adding the
            // delay keeps the overshoot: a timer of -10 plus 800 leaves 790 ms.
            if (m_iMoveTimer < 0)
            {
                m_iMoveTimer += (int)RandomGen.GetRand(500, 2000);
                m_goalLocation = new Vector2(RandomGen.GetRand(m_area.Left, m_area.Right), RandomGen.GetRand(m_area.Top, m_area.Bottom));
            }
            // update glow positions
            for (int i = 0; i < m_glow.Count; i++)
                m_glow[i].Position = m_outfit.Position;

            // update armed projectiles
            for (int i = m_armedProjectiles.Count - 1; i >= 0; i--)
            {
                m_armedProjectiles[i].Position = m_outfit.Position;
                if (!m_projectileManager.IsQueued(m_armedProjectiles[i]))
                    m_armedProjectiles.RemoveAt(i);
            }

        }

        public void Spawn()
        {
            // arm this angel
            Vector2 dir = new Vector2(0, 1);
            // This random direction only reaches the queued shot. When the manager fires, it
            // builds a new shot aimed at the player.
            dir = VectorTools.Rotate(dir, RandomGen.GetRand(0, (float)Math.PI * 2f));
            m_armedProjectiles.Add(m_projectileManager.SpawnRandom(m_outfit.Position, dir));
        }
    }
}
