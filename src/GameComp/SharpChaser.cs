/*
 * A black shot flies straight until it passes the player side-on. It then turns 90 degrees once,
 * choosing the side that heads toward the player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class SharpChaser : GenericProjectile
    {
        public SharpChaser(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 600,
                                                                               new Vector2(0), Color.Black, 0, 10000,
                                                                               border, p)
        {
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new SharpChaser(pos, vel, p, border);
        }

        public override void Update(TimeTracker gameTime)
        {
            if (!m_bChangedDirection)
            {
                Vector2 diff = Position - m_Target.Position;
                // |dot| < 0.1 means the path is within about 6 degrees of perpendicular to the
                // line from the player to the shot.
                if (Math.Abs(Vector2.Dot(Vector2.Normalize(diff), Vector2.Normalize(m_velocity))) < .1f)
                {
                    float fLength = m_velocity.Length();
                    m_velocity = Vector2.Normalize(new Vector2(m_velocity.Y, -m_velocity.X)) * fLength;
                    // diff points from the player to the shot, so a component that shares its sign
                    // is moving away, and the turn is flipped. Components of magnitude 1 or less
                    // are ignored. Example: player (0,0), shot (0,100), velocity (600,0) turns to
                    // (0,-600), which already heads inbound.
                    if ((Math.Abs(m_velocity.Y) > 1 && Math.Sign(diff.Y) == Math.Sign(m_velocity.Y)) ||
                        (Math.Abs(m_velocity.X) > 1 && Math.Sign(diff.X) == Math.Sign(m_velocity.X)))
                    {
                        m_velocity = -m_velocity;
                    }

                    m_bChangedDirection = true;
                }
            }

            base.Update(gameTime);
        }

        private bool m_bChangedDirection = false;
    }
}
