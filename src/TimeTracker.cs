using Microsoft.Xna.Framework;

/// <summary>
/// The length of one frame, handed to every Draw and Update.
/// </summary>
public class TimeTracker
{
    public TimeTracker(GameTime gameTime)
    {
        ElapsedMilli = (int)gameTime.ElapsedGameTime.TotalMilliseconds;
        FractionOfSecond = (float)gameTime.ElapsedGameTime.TotalSeconds;
    }

    public int ElapsedMilli { get; private set; }

    public float FractionOfSecond { get; private set; }
}
