using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    /// <summary>
    /// Lime shot with 1 in the slot the straight shots fill with 0, and a shorter 4000 lifetime.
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
        public new static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new BounceShotNoGrav(pos, vel, p, border);
        }
    }

    /// <summary>
    /// Yellow shot falling under a downward pull of 1000 units per second squared, with 1 in that
    /// same slot and a 4000 lifetime.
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
        public new static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new BounceShotGrav(pos, vel, p, border);
        }
    }
}
