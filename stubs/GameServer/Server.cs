// Stand-in for the game's Pomelo server (gate, connector, area and auth in one process) on 127.0.0.1: it answers
// each route the game requests from the request and a small in-memory state per user, and pushes the messages
// the client waits for. The wire format is the Pomelo stand-in's (stubs/Pomelo/PomeloProtocol.cs). The same
// port answers plain HTTP too (the analytics calls the game makes), with 200 and nothing more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Pomelo.DotNetClient;
using SimpleJson;

namespace GameServer
{
    /// <summary>One client connection.</summary>
    public class Session
    {
        readonly Stream m_stream;
        readonly object m_writeLock = new object();

        internal Session(Stream stream) { m_stream = stream; }
        internal Stream Stream { get { return m_stream; } }

        /// <summary>The user this connection logged in as (connector.entryHandler.entry), else null.</summary>
        public PlayerState Player { get; set; }

        internal void Send(JsonObject frame)
        {
            lock (m_writeLock) PomeloProtocol.WriteFrame(m_stream, frame);
        }

        /// <summary>A push the client routes by its "_r" field to a handler of the same name.</summary>
        public void Push(string route, JsonObject body)
        {
            body["_r"] = route;
            Send(new JsonObject { { "type", PomeloProtocol.Push }, { "route", route }, { "body", body } });
        }
    }

    /// <summary>What a route handler gives back: the ack the request callback gets.</summary>
    public delegate JsonObject RouteHandler(Session session, JsonObject msg);

    public class Server
    {
        public const int OK = 200;

        readonly TcpListener m_listener;
        readonly Dictionary<string, RouteHandler> m_routes = new Dictionary<string, RouteHandler>();
        volatile bool m_running;

        public Server(int port, World world)
        {
            World = world;
            m_listener = new TcpListener(IPAddress.Loopback, port);
            Routes.Register(this);
        }

        public World World { get; private set; }
        public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }
        /// <summary>The version the gate reports (major.minor must match the client's).</summary>
        public string Version = "1.7.0";

        public void On(string route, RouteHandler handler) { m_routes[route] = handler; }
        /// <summary>Whether a part answers that route already.</summary>

        public void Start()
        {
            m_listener.Start();
            m_running = true;
            Thread t = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
            t.Start();
            Log("listening on 127.0.0.1:" + Port);
        }

        public void Stop()
        {
            m_running = false;
            m_listener.Stop();
        }

        public static void Log(string text)
        {
            Console.Out.WriteLine("[server] " + text);
        }

        void AcceptLoop()
        {
            while (m_running)
            {
                TcpClient client;
                try { client = m_listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                Thread t = new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer session" };
                t.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    byte[] first = new byte[4];
                    int n = stream.Read(first, 0, 4);
                    if (n < 4) return;
                    string start = Encoding.ASCII.GetString(first);
                    if (start == "GET " || start == "POST" || start == "HEAD")
                    {
                        AnswerHttp(stream, start);
                        return;
                    }
                    Session session = new Session(new PrefixedStream(first, stream));
                    JsonObject frame;
                    while ((frame = PomeloProtocol.ReadFrame(session.Stream)) != null) Handle(session, frame);
                }
                catch (IOException) { }
                catch (Exception e) { Log("session error: " + e); }
            }
        }

        void Handle(Session session, JsonObject frame)
        {
            string type = frame["type"] as string;
            object body;
            JsonObject msg = frame.TryGetValue("body", out body) ? body as JsonObject ?? new JsonObject() : new JsonObject();
            if (type == PomeloProtocol.Handshake)
            {
                // Answers the handshake with an empty body, whereas a Pomelo server's handshake
                // reply carries a code and system settings such as the heartbeat interval.
                session.Send(new JsonObject { { "type", PomeloProtocol.Handshake }, { "body", new JsonObject() } });
                return;
            }
            if (type == PomeloProtocol.Heartbeat)
            {
                session.Send(new JsonObject { { "type", PomeloProtocol.Heartbeat } });
                return;
            }
            if (type != PomeloProtocol.Request && type != PomeloProtocol.Notify) return;
            string route = frame["route"] as string;
            Log((session.Player != null ? session.Player.UserName : "-") + " " + route);
            JsonObject ack;
            RouteHandler handler;
            lock (World)
            {
                if (!m_routes.TryGetValue(route, out handler))
                {
                    Log("no handler for " + route);
                    ack = new JsonObject { { "_c", 500 } };
                }
                else
                {
                    try { ack = handler(session, msg) ?? new JsonObject(); }
                    catch (Exception e)
                    {
                        Log(route + " failed: " + e);
                        ack = new JsonObject { { "_c", 500 } };
                    }
                }
            }
            if (!ack.ContainsKey("_c")) ack["_c"] = OK;
            ack["_t"] = World.Now;
            // every ack carries the player's hint flags (the client's WWWConnect reads "_n")
            if (session.Player != null && !ack.ContainsKey("_n")) ack["_n"] = session.Player.NotifyFlag;
            if (type == PomeloProtocol.Request)
                session.Send(new JsonObject { { "type", PomeloProtocol.Response }, { "id", frame["id"] }, { "body", ack } });
        }

        static void AnswerHttp(Stream stream, string start)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = start + reader.ReadLine();
            int length = 0;
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) int.TryParse(line.Substring(15).Trim(), out length);
            if (length > 0) reader.ReadBlock(new char[length], 0, length);
            Log("http " + requestLine);
            byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
            stream.Write(answer, 0, answer.Length);
        }

        /// <summary>The stream with the bytes already read from it put back in front.</summary>
        sealed class PrefixedStream : Stream
        {
            readonly byte[] m_prefix;
            int m_pos;
            readonly Stream m_inner;
            public PrefixedStream(byte[] prefix, Stream inner) { m_prefix = prefix; m_inner = inner; }
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (m_pos < m_prefix.Length)
                {
                    int n = Math.Min(count, m_prefix.Length - m_pos);
                    Array.Copy(m_prefix, m_pos, buffer, offset, n);
                    m_pos += n;
                    return n;
                }
                return m_inner.Read(buffer, offset, count);
            }
            public override void Write(byte[] buffer, int offset, int count) { m_inner.Write(buffer, offset, count); }
            public override void Flush() { m_inner.Flush(); }
            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }
}
