/*
 * Adds a velocity vector to the partial Ascender class and exposes it within the assembly as Vel.
 */
using Microsoft.Xna.Framework;

namespace GameComp
{
    public partial class Ascender
    {
        Vector2 m_vVel;
        internal Vector2 Vel
        {
            get
            {
                return m_vVel;
            }
            set
            {
                m_vVel = value;
            }
        }
    }
}
