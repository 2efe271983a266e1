/*
 * A black shot launched at speed 600 along vel is pulled by a constant acceleration of (0, 1000).
 * In screen coordinates, where Y points down, its path curves downward. ShrapnelGrav scatters ten
 * of these.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class GravBullet : GenericProjectile
    {
        public GravBullet(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(vel) * 600,
                                                                              new Vector2(0, 1000), Color.Black, 0, 10000, border,
                                                                              p)
        {
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new GravBullet(pos, vel, p, border);
        }
    }
}
