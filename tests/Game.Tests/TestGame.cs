using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The program as the host starts it (the Splash scene, then Startup), against a stand-in game
    /// server of its own on a free port, in a fresh data folder.</summary>
    public sealed partial class TestGame : IDisposable
    {
        public readonly Server Server;
        public readonly Host.Player Player;

        /// <param name="data">The data folder of a device used before (a second run of the program there).</param>
        public TestGame(bool mobage = false, string data = null)
        {
            // The engine and the instance of every closed Singleton<> subclass are reset, so
            // nothing carries over from an earlier TestGame.
            Engine.Reset();
            foreach (Type t in typeof(GameMain).Assembly.GetTypes())
            {
                // ResetInstance cannot be invoked on an open generic type.
                if (t.ContainsGenericParameters) continue;
                // The whole base chain is walked, so a type that reaches Singleton<X> through
                // another class is reset too.
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>) && !b.ContainsGenericParameters)
                        b.GetMethod("ResetInstance").Invoke(null, null);
            }
            Engine.Paced = false;
            // the game's lists kept in statics start empty, as in a new run of the program
            UITabFriendList.s_lastUpdateTime = ServerTime.CPP_TIME_0;
            // A new folder per test under the temp path, unless data is given, in which case an
            // earlier run's files are reused.
            data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Application.SetPersistentDataPath(data);
            CKResMgr.ChangeBundleLocalPath(data + "/CKBundles/Android/");

            // Port 0 lets the system pick a free port; Server.Port below gives the one it chose.
            Server = new Server(0, new World(BundleData.FindFolder(AppContext.BaseDirectory)));
            Server.Start();
            GameDefine settings = Singleton<GameDefine>.ins;
            settings.MOBAGE = mobage;
            // The settings are written before Player.Start, so the game connects to this local
            // server from its first frame.
            settings.GATE_IP = settings.AUTH_IP = "127.0.0.1";
            settings.GATE_PORT = settings.AUTH_PORT = Server.Port;
            settings.DMP_HOST = "127.0.0.1:" + Server.Port;

            Player = new Host.Player();
            Player.Start();
        }

        /// <summary>Runs frames until the condition holds (false when it never did).</summary>
        public bool RunUntil(Func<bool> condition, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                // The condition is checked before each frame, so one that is already true costs no
                // frame.
                if (condition()) return true;
                Engine.RunFrames(1);
                // The sleep gives the server time to answer between frames; with the default 2000
                // frames the wait is at least 10 s.
                System.Threading.Thread.Sleep(5);
            }
            // One last check after the final frame.
            return condition();
        }

        public void Do(params string[] commands)
        {
            foreach (string c in commands) Player.Execute(c);
        }

        /// <summary>Logs in with the user name and password typed into the login screen.</summary>
        public void LogIn(string user, string password)
        {
            Assert.True(RunUntil(() => Singleton<MenuLogin>.ins.IsShown), "the login screen opens");
            Do("frames 5", "click MenuLogin OnClickBackground", "frames 5",
               "type m_inUserName " + user, "type m_inPassword " + password, "click MenuLogin OnClickLoginButton");
        }

        public GameState State { get { return MonoSingleton<GameStateManager>.ins.CurState; } }
        public string Screen { get { return Host.Player.Dump(); } }
        public string MessageBoxText
        {
            get
            {
                // Null while the box is hidden, so text left over from an earlier box is never
                // read.
                UIMenuMessageBox box = Singleton<MenuMessageBox>.ins.IsShown ? Singleton<MenuMessageBox>.ins.Controller as UIMenuMessageBox : null;
                return box == null ? null : box.m_lbText.text;
            }
        }

        public void Dispose()
        {
            // The engine is reset before the server stops, and reset again by the next TestGame's
            // constructor.
            Engine.Reset();
            Server.Stop();
        }
    }
}
