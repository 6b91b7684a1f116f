// Stand-in for the Pomelo .NET client's HeartBeatService: while s_enableHeartBeat is on, the client
// sends a heartbeat frame at the interval the server's handshake names (src/'s Cheat toggles it).
using System;
using System.Threading;

namespace Pomelo.DotNetClient
{
    public class HeartBeatService
    {
        public static bool s_enableHeartBeat = true;

        private readonly Timer _timer;

        internal HeartBeatService(int intervalSeconds, Action sendHeartBeat)
        {
            _timer = new Timer(delegate
            {
                if (!s_enableHeartBeat) return;
                try { sendHeartBeat(); }
                catch (Exception) { }
            }, null, intervalSeconds * 1000, intervalSeconds * 1000);
        }

        internal void Stop()
        {
            _timer.Dispose();
        }
    }
}
