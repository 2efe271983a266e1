/*
 * Particle reuses one SpriteInstance for every life, and Initialize resets all of its state.
 * Update ages it by the elapsed milliseconds and turns it off at the end of its life. Otherwise
 * Update moves and turns it, with per-second rates scaled by the frame's fraction of a second.
 * Draw takes size, colour and alpha from the fraction of its life that has passed. ParticleManager
 * keeps every particle it has made and hands back the first inactive one. A particle it hands out
 * stays inactive until Initialize is called with active set to true, so two calls in a row return
 * the same particle.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Renderer
{
    /// <summary>
    /// A sprite that moves, turns, grows and changes colour over its life, then frees itself.
    /// </summary>
    public class Particle
    {
        /// <summary>
        /// Starts with no image, an empty slot until Initialize supplies one.
        /// </summary>
        SpriteInstance m_sprite = new SpriteInstance(null, Vector2.Zero, 0f);
        int m_iLifeTime, m_iAge;
        Vector2 m_velocity, m_acceleration;
        bool m_bFade;
        Color m_startColor, m_endColor;
        float m_fStartSize, m_fEndSize, m_fRotationSpeed;

        public bool Active { get; private set; }

        /// <summary>
        /// Times are in milliseconds, speeds per second; the size is the drawn width and height.
        /// A faded particle's alpha falls from 1 to 0 over its life.
        /// </summary>
        public void Initialize(SpriteImage image, Vector2 position, float depth, int lifeTime, Vector2 velocity, bool fade,
            Color startColor, Color endColor, float startSize, float endSize, bool additive, Vector2 acceleration,
            float rotation, float rotationSpeed, Vector2 origin, bool active)
        {
            // This also resets the drawn size to the image's own size, which Draw then replaces
            // with the lerped size.
            m_sprite.Initialize(image, position, depth);
            m_sprite.Additive = additive;
            m_sprite.Rotation = rotation;
            m_sprite.Origin = origin;
            m_iLifeTime = lifeTime;
            m_iAge = 0;
            m_velocity = velocity;
            m_acceleration = acceleration;
            m_bFade = fade;
            m_startColor = startColor;
            m_endColor = endColor;
            m_fStartSize = startSize;
            m_fEndSize = endSize;
            m_fRotationSpeed = rotationSpeed;
            Active = active;
        }

        public void Update(TimeTracker gameTime)
        {
            // The age is checked before the particle moves, so the last update only switches it
            // off. Because updates come before draws, an active particle is always drawn with its
            // life fraction below 1.
            m_iAge += gameTime.ElapsedMilli;
            if (m_iAge >= m_iLifeTime)
            {
                Active = false;
                return;
            }
            // Velocity changes before position, so this frame's acceleration already moves it.
            // Example: an acceleration of (0, 100) over a 0.016 s frame adds 1.6 to the Y
            // velocity.
            m_velocity += m_acceleration * gameTime.FractionOfSecond;
            m_sprite.Position += m_velocity * gameTime.FractionOfSecond;
            m_sprite.Rotation += m_fRotationSpeed * gameTime.FractionOfSecond;
        }

        public void Draw(TimeTracker gameTime)
        {
            // Example: age 250 of a 1000 ms life gives 0.25. The size is a quarter of the way from
            // start to end, and a fading particle has alpha 0.75.
            float life = (float)m_iAge / m_iLifeTime;
            m_sprite.SurfaceScale = new Vector2(MathHelper.Lerp(m_fStartSize, m_fEndSize, life));
            m_sprite.Color = Color.Lerp(m_startColor, m_endColor, life);
            m_sprite.Alpha = m_bFade ? 1f - life : 1f;
            m_sprite.Draw(gameTime);
        }
    }

    /// <summary>
    /// A pool of particles: a free one is handed out again before a new one is made.
    /// </summary>
    public static class ParticleManager
    {
        static List<Particle> m_particles = new List<Particle>();

        public static Particle GetParticle()
        {
            foreach (Particle particle in m_particles)
            {
                if (!particle.Active)
                {
                    return particle;
                }
            }
            // The pool only grows. ClearParticles is the only thing that empties it.
            m_particles.Add(new Particle());
            return m_particles[m_particles.Count - 1];
        }

        public static void ClearParticles()
        {
            // Particles already handed out stay usable, but the manager no longer updates or draws
            // them.
            m_particles.Clear();
        }

        public static void Update(TimeTracker gameTime)
        {
            foreach (Particle particle in m_particles)
            {
                if (particle.Active)
                {
                    particle.Update(gameTime);
                }
            }
        }

        public static void Draw(TimeTracker gameTime)
        {
            foreach (Particle particle in m_particles)
            {
                if (particle.Active)
                {
                    particle.Draw(gameTime);
                }
            }
        }
    }
}
