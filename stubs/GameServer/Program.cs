// Stand-in for the game's Pomelo server: `dotnet run --project stubs/GameServer [PORT]` listens on 127.0.0.1
// (the port in GameDefine by default) and serves until it is stopped; `-- bundle` only makes the bundle server's files
// (the build runs it).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            World world = new World(BundleData.FindFolder(AppContext.BaseDirectory));
            if (args.Length > 0 && args[0] == "battles")
            {
                TutorialBattles.Make(world);
                return 0;
            }
            if (args.Length > 0 && args[0] == "bundle") return 0; // the build's step: the bundle server's files made, nothing served
            int port = args.Length > 0 ? int.Parse(args[0]) : Singleton<GameDefine>.ins.GATE_PORT;
            Server server = new Server(port, world);
            server.Start();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
