/*
 * A black shot flies in a fixed direction at speed 600. Every 350 milliseconds of game time it
 * releases two StraightShots at right angles to its path into the projectile list it was handed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class BomberShot : GenericProjectile
    {
        public BomberShot(Vector2 pos, Vector2 vel, Player p, Rectangle border, List<GenericProjectile> projectiles) : base(pos,
                                                                                   Vector2.Normalize(vel) * 600, new Vector2(0),
                                                                                   Color.Black, 0, 10000, border, p)
        {
            m_projectiles = projectiles;
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new BomberShot(pos, vel, p, border, projectiles);
        }

        public override void Update(TimeTracker gameTime)
        {
            base.Update(gameTime);
            m_iTimer += gameTime.ElapsedMilli;
            if (m_iTimer > SHOT_TIME)
            {
                // Subtracting instead of zeroing keeps the leftover time, so the 350 ms rhythm
                // does not drift. Only one pair spawns per Update, even after a long frame.
                m_iTimer -= SHOT_TIME;
                // (vy, -vx) is the velocity turned 90 degrees. With velocity (600, 0), this shot
                // heads along (0, -600) and the next along (0, 600); StraightShot rescales both to
                // 600.
                m_projectiles.Add(new StraightShot(m_position, new Vector2(m_velocity.Y, -m_velocity.X), m_Target, m_border));
                m_projectiles.Add(new StraightShot(m_position, -new Vector2(m_velocity.Y, -m_velocity.X), m_Target, m_border));
            }
        }

        private const int SHOT_TIME = 350;

        private int m_iTimer = 0;

        private List<GenericProjectile> m_projectiles;
    }
}
