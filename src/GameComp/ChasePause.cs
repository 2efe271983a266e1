/*
 * A black shot lunges at the player in repeated bursts. Every 800 ms it is re-aimed at the
 * player's current position at speed 1000, and friction then slows it to a stop until the next
 * burst.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class ChasePause : GenericProjectile
    {
        public ChasePause(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 600, new Vector2(0),
                                                                              Color.Black, 0, 5000, border, p)
        {
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new ChasePause(pos, vel, p, border);
        }

        public override void Update(TimeTracker gameTime)
        {
            // The timer starts at 0, so the first Update fires a burst at once and replaces the
            // 600-speed launch velocity.
            m_iChaseTimer -= gameTime.ElapsedMilli;
            if (m_iChaseTimer <= 0)
            {
                m_iChaseTimer += m_iWait;
                Vector2 diff = m_Target.Position - Position;
                diff.Normalize();
                m_velocity = BURST_SPEED * diff;
            }

            if (m_velocity.X != 0 || m_velocity.Y != 0)
            {
                Vector2 fDrag = m_velocity;
                fDrag = -fDrag;
                fDrag.Normalize();
                fDrag = fDrag * FRICTION * gameTime.FractionOfSecond;

                // Drag is 2000 units per second squared, opposite the motion. When one frame's
                // drag would exceed the speed, velocity is zeroed rather than reversed. A 1000
                // burst halts after 0.5 s, which leaves 0.3 s at rest.
                if (m_velocity.Length() > FRICTION * gameTime.FractionOfSecond)
                {
                    m_velocity += fDrag;
                }
                else
                {
                    m_velocity = new Vector2(0);
                }
            }

            base.Update(gameTime);
        }

        private const float FRICTION = 2000f;

        private int m_iChaseTimer = 0;
        private int m_iWait = 800;
        private const int BURST_SPEED = 1000;
    }
}
