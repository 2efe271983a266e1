namespace JetpackRapture
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game when the loop ends releases its graphics and content resources.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
