// The short example that does Unity's part: the start issue fills it.
namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("Host: the program does not start yet.");
            return 0;
        }
    }
}
