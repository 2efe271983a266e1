using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    /// <summary>
    /// Homing shot (AI type 2): pulled toward the player as it flies, with a shorter 5000 lifetime.
    /// </summary>
    public class HomingChaser : GenericProjectile
    {
        public HomingChaser(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 600,
                                                                                new Vector2(0), Color.Purple, 2, 5000,
                                                                                border, p)
        {
        }

        /// <summary>
        /// Factory matching the shared Generate signature; the projectile list goes unused.
        /// </summary>
        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new HomingChaser(pos, vel, p, border);
        }
    }
}
