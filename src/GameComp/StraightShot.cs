/*
 * The plain black projectile: speed 600 along vel, zero acceleration, 10000 in the lifetime slot
 * and no Update override. BomberShot and the no-gravity shrapnel spawn it as fragments, so its
 * speed sets theirs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class StraightShot : GenericProjectile
    {
        public StraightShot(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 600,
                                                                                new Vector2(0), Color.Black, 0, 10000,
                                                                                border, p)
        {
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new StraightShot(pos, vel, p, border);
        }
    }
}
