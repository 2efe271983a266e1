/*
 * Three steel-blue shots fly straight at speed 600. When DestroyShot runs, each bursts into ten
 * fragments spread evenly around a circle and appended to the projectile list supplied at
 * construction. ShrapnelGrav releases GravBullets, which fall, while ShrapnelNoGrav and
 * InstantShrapnelNoGrav release StraightShots, which keep a constant velocity.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class ShrapnelGrav : GenericProjectile
    {
        public ShrapnelGrav(Vector2 pos, Vector2 vel, Player p, Rectangle border, List<GenericProjectile> projectiles) : base(pos,
            Vector2.Normalize(vel) * 600, new Vector2(0), Color.SteelBlue, 0, 10000, border, p)
        {
            m_projectiles = projectiles;
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new ShrapnelGrav(pos, vel, p, border, projectiles);
        }

        public override void DestroyShot()
        {
            base.DestroyShot();
            // base.DestroyShot runs first, then the position is clamped into the border so the
            // burst starts inside it. For example, x = -20 with Left = 0 becomes 0; a point
            // already inside is unchanged.
            m_position.X = Math.Min(Math.Max(m_position.X, m_border.Left), m_border.Right);
            m_position.Y = Math.Min(Math.Max(m_position.Y, m_border.Top), m_border.Bottom);
            // The count is fixed at 10; changing it changes both the number of fragments and the
            // angular step.
            int iNumProjectiles = 10;
            for (int i = 0; i < iNumProjectiles; i++)
            {
                // Fragment i points at angle 2π·i/10, so fragments are 36 degrees apart: i = 0
                // gives (1, 0), and i = 1 gives about (0.809, 0.588). GravBullet rescales each one
                // to speed 600.
                m_projectiles.Add(new GravBullet(m_position,
                                                 new Vector2((float) Math.Cos(MathHelper.TwoPi * ((float) i / iNumProjectiles)),
                                                             (float) Math.Sin(MathHelper.TwoPi * ((float) i / iNumProjectiles))),
                                                 m_Target, m_border));
            }
        }
        
        /// <summary>
        /// The owner's projectile list, stored so DestroyShot can append fragments to it.
        /// </summary>
        private List<GenericProjectile> m_projectiles;
    }

    public class ShrapnelNoGrav : GenericProjectile
    {
        public ShrapnelNoGrav(Vector2 pos, Vector2 vel, Player p, Rectangle border, List<GenericProjectile> projectiles) : base(
            pos, Vector2.Normalize(vel) * 600, new Vector2(0), Color.SteelBlue,
            0, 10000, border, p)
        {
            m_projectiles = projectiles;
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new ShrapnelNoGrav(pos, vel, p, border, projectiles);
        }

        public override void DestroyShot()
        {
            base.DestroyShot();
            // Same clamp and ten-way burst as ShrapnelGrav, but the fragments are StraightShots.
            m_position.X = Math.Min(Math.Max(m_position.X, m_border.Left), m_border.Right);
            m_position.Y = Math.Min(Math.Max(m_position.Y, m_border.Top), m_border.Bottom);
            int iNumProjectiles = 10;
            for (int i = 0; i < iNumProjectiles; i++)
            {
                m_projectiles.Add(new StraightShot(m_position,
                                                   new Vector2((float) Math.Cos(MathHelper.TwoPi * ((float) i / iNumProjectiles)),
                                                               (float) Math.Sin(MathHelper.TwoPi * ((float) i / iNumProjectiles))),
                                                   m_Target, m_border));
            }
        }
        
        private List<GenericProjectile> m_projectiles;
    }

    public class InstantShrapnelNoGrav : GenericProjectile
    {
        /// <summary>
        /// The lifetime slot is 0 here, unlike the 10000 of the other two shrapnel classes; speed,
        /// color and burst are otherwise the same.
        /// </summary>
        public InstantShrapnelNoGrav(Vector2 pos, Vector2 vel, Player p, Rectangle border, List<GenericProjectile> projectiles) : base(
            pos, Vector2.Normalize(vel) * 600, new Vector2(0), Color.SteelBlue,
            0, 0, border, p)
        {
            m_projectiles = projectiles;
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new InstantShrapnelNoGrav(pos, vel, p, border, projectiles);
        }

        public override void DestroyShot()
        {
            base.DestroyShot();
            // Fragments spawn from the clamped point, so none start outside the border.
            m_position.X = Math.Min(Math.Max(m_position.X, m_border.Left), m_border.Right);
            m_position.Y = Math.Min(Math.Max(m_position.Y, m_border.Top), m_border.Bottom);
            int iNumProjectiles = 10;
            for (int i = 0; i < iNumProjectiles; i++)
            {
                m_projectiles.Add(new StraightShot(m_position,
                                                   new Vector2((float) Math.Cos(MathHelper.TwoPi * ((float) i / iNumProjectiles)),
                                                               (float) Math.Sin(MathHelper.TwoPi * ((float) i / iNumProjectiles))),
                                                   m_Target, m_border));
            }
        }
        
        private List<GenericProjectile> m_projectiles;
    }
}
