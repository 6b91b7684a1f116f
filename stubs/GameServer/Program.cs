// Stand-in for the game's Pomelo server: the start issue fills it.
namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("GameServer stand-in: nothing to serve yet.");
            return 0;
        }
    }
}
