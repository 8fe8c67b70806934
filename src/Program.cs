namespace GGJGoodHydrations
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Run blocks; the game is disposed as soon as it returns.
            using (var game = new Game())
                game.Run();
        }
    }
}
