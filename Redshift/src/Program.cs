/*
 * Entry point that creates the game, runs it, and disposes it once Run returns.
 */
namespace Redshift
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (GameController game = new GameController())
            {
                game.Run();
            }
        }
    }
}
