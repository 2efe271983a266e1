/*
 * An orange shot is aimed at the player when created: the vel argument is ignored, and the
 * direction is p.Position minus pos, scaled to 600. With no Update override it keeps that heading
 * and does not follow later movement.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameComp
{
    public class InstantChaser : GenericProjectile
    {
        public InstantChaser(Vector2 pos, Vector2 vel, Player p, Rectangle border) : base(pos, Vector2.Normalize(p.Position - pos) * 600,
                                                                                 new Vector2(0), Color.Orange, 0, 10000,
                                                                                 border, p)
        {
        }

        public static GenericProjectile Generate(Vector2 pos, Vector2 vel, Rectangle border, Player p,
                                                     List<GenericProjectile> projectiles)
        {
            return new InstantChaser(pos, vel, p, border);
        }
    }
}
