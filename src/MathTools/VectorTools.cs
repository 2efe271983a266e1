using System;
using Microsoft.Xna.Framework;

namespace MathTools
{
    public static class VectorTools
    {
        /// <summary>
        /// Turns the vector by the angle in radians, the same way a sprite of that rotation turns.
        /// </summary>
        public static Vector2 Rotate(Vector2 vector, float radians)
        {
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            return new Vector2(vector.X * cos - vector.Y * sin, vector.X * sin + vector.Y * cos);
        }
    }
}
