using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    /// <summary>
    /// Lime shot that bounces off the border (AI type 1), with a shorter 4000 lifetime.
    /// </summary>
    public class BounceShotNoGrav : GenericProjectile
    {
        public BounceShotNoGrav(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 600,
            new Vector2(0), Color.Lime, 1, 4000, border, p)
        {
        }

        /// <summary>
        /// Factory matching the shared Generate signature; the projectile list goes unused.
        /// </summary>
        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new BounceShotNoGrav(pos, vel, p, border);
        }
    }

    /// <summary>
    /// Yellow shot falling under a downward pull of 1000 units per second squared; it also bounces
    /// off the border (AI type 1) and has a 4000 lifetime.
    /// </summary>
    public class BounceShotGrav : GenericProjectile
    {
        public BounceShotGrav(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 600,
                                                                                  new Vector2(0, 1000), Color.Yellow, 1, 4000, border,
                                                                                  p)
        {
        }

        /// <summary>
        /// Factory matching the shared Generate signature; the projectile list goes unused.
        /// </summary>
        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new BounceShotGrav(pos, vel, p, border);
        }
    }
}
