/*
 * Base for shots that move under constant gravity, leave a particle trail, and expire by lifetime
 * or on leaving a border rectangle. Update advances the timer, velocity and position, then applies
 * the AI type. Type 0 is deleted at the border, type 1 bounces off it, and type 2 homes toward the
 * target player and is deleted at the border like any other value. Deleting only raises the public
 * Destroy flag through the virtual DestroyShot, and PlayScreen removes flagged shots from its
 * list.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Renderer;
namespace GameComp
{
    public abstract class GenericProjectile
    {
        /// <summary>
        /// Milliseconds between trail particles.
        /// </summary>
        const int PARTICLE_RATE = 16;

        Color m_color;
        protected Vector2 m_position, m_velocity;
        Vector2 m_grav;

        int m_iTimer;
        int m_iVanishTime;
        protected Rectangle m_border;

        int m_AIType;

        int m_iParticleTimer;
        SpriteImage m_particle;

        // Homing component
        protected Player m_Target;

        // destruction bool
        public bool Destroy;

        public GenericProjectile(Vector2 pos, Vector2 vel, Vector2 grav, Color c, int aiType, int lifeTime, Rectangle border, Player p)
        {
            m_Target = p;

            if(m_particle == null)
                m_particle = TextureContainer.GetImage("images/spritesheet", new Rectangle(635, 545, 105, 105));

            m_border = border;
            m_iParticleTimer = 0;
            m_color = c;
            m_grav = grav;
            m_position = pos;
            m_velocity = vel;
            m_iTimer = 0;
            m_iVanishTime = lifeTime;
            m_AIType = aiType;
        }

        public Color Color { get { return m_color; } set { m_color = value; } }
        public Vector2 Position { get { return m_position; } set { m_position = value; } }
        public Vector2 Velocity { get { return m_velocity; } }

        
        public void Draw(TimeTracker gameTime)
        {

        }

        public virtual void Update(TimeTracker gameTime)
        {
            // update delete timer
            m_iTimer += gameTime.ElapsedMilli;
            // Raising the flag does not stop this frame: the shot is still moved and trailed once
            // more.
            if (m_iTimer > m_iVanishTime)
            {
                DestroyShot();
            }
            // adjust projectile velocity
            m_velocity += m_grav * gameTime.FractionOfSecond;
            // move the projectile
            m_position += m_velocity * gameTime.FractionOfSecond;

            // trail of particles
            m_iParticleTimer += gameTime.ElapsedMilli;
            // Catches up on long frames. 40 ms elapsed from zero emits two particles (40 to 24 to
            // 8) and carries 8 ms into the next frame.
            while (m_iParticleTimer > PARTICLE_RATE)
            {
                m_iParticleTimer -= PARTICLE_RATE;
                ParticleManager.GetParticle().Initialize(m_particle, m_position, 200.5f, 200, default(Vector2), true, m_color, m_color, 30f, 60, false, default(Vector2), 0, 0.1f, default(Vector2), true);
            }

            // homing
            if (m_AIType == 2)
            {
                // Subtracting the unit vector that points from the target to the shot accelerates
                // the shot toward the target at 2000 units/s². Speed is then capped at 800.
                m_velocity -= gameTime.FractionOfSecond * Vector2.Normalize(m_position - m_Target.Position) * 2000;
                if (m_velocity.Length() > 800)
                {
                    m_velocity.Normalize();
                    m_velocity *= 800;
                }
            }

            // check if projectile has gone past border
            if (m_position.X < m_border.Left || m_position.X > m_border.Right ||
                m_position.Y < m_border.Top || m_position.Y > m_border.Bottom)
            {
                if (m_AIType == 0) // delete
                {
                    DestroyShot();
                }
                else if (m_AIType == 1) // bounce
                {
                    // Reflects the crossed axis, then clamps onto the edge so the same overshoot
                    // cannot flip the velocity again next frame.
                    if (m_position.X < m_border.Left || m_position.X > m_border.Right)
                        m_velocity.X = -m_velocity.X;
                    if (m_position.Y < m_border.Top || m_position.Y > m_border.Bottom)
                        m_velocity.Y = -m_velocity.Y;
                    m_position.X = Math.Min(Math.Max(m_position.X, m_border.Left), m_border.Right);
                    m_position.Y = Math.Min(Math.Max(m_position.Y, m_border.Top), m_border.Bottom);
                }
                else
                    DestroyShot(); // delete
            }
        }

        /// <summary>
        /// The base only flags the shot. Derived classes can override this to add behaviour on
        /// removal.
        /// </summary>
        public virtual void DestroyShot()
        {
            this.Destroy = true;
        }
    }
}
