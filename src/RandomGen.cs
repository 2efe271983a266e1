using System;

public static class RandomGen
{
    static Random m_random = new Random();

    /// <summary>
    /// Uniform in [min, max); max itself never comes back, so a truncated result can index a list
    /// of max entries.
    /// </summary>
    public static float GetRand(float min, float max)
    {
        float value = (float)(min + m_random.NextDouble() * (max - min));
        return max > min ? Math.Min(value, MathF.BitDecrement(max)) : min;
    }

    /// <summary>
    /// Uniform in [min, max).
    /// </summary>
    public static int GetRandInt(int min, int max)
    {
        return m_random.Next(min, max);
    }
}
