namespace Screens
{
    /// <summary>
    /// A screen goes on top of ScreenStorage as it is made. Each flag lets the screen beneath it
    /// keep drawing, updating or taking input while this one is up.
    /// </summary>
    public abstract class Screen
    {
        protected Screen(bool drawBelow, bool updateBelow, bool inputBelow)
        {
            DrawBelow = drawBelow;
            UpdateBelow = updateBelow;
            InputBelow = inputBelow;
            ScreenStorage.PushScreen(this);
        }

        public bool DrawBelow { get; private set; }

        public bool UpdateBelow { get; private set; }

        public bool InputBelow { get; private set; }

        public abstract void Draw(TimeTracker gameTime);

        public abstract void Update(TimeTracker gameTime);

        public abstract void HandleInput(TimeTracker gameTime);
    }
}
