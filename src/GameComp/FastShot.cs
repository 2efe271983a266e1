/*
 * A red shot flies straight along vel at speed 900, which is 1.5 times StraightShot's 600, with
 * zero acceleration; its Generate ignores the projectile list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class FastShot : GenericProjectile
    {
        public FastShot(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 900, new Vector2(0),
                                                                            Color.Red, 0, 10000, border, p)
        {
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new FastShot(pos, vel, p, border);
        }
    }
}
