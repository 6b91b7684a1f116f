// Stand-in for the Pomelo .NET client's PomeloClient: only what src/ calls. Talks to the stand-in
// game server over TCP with the frames of PomeloProtocol. As with the real client, every callback
// (connect, request, on) runs on the client's receive thread; src/'s WWWConnect queues them to the
// main thread itself.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using SimpleJson;

namespace Pomelo.DotNetClient
{
    public class PomeloClient
    {
        private TcpClient _tcp;
        private NetworkStream _stream;
        private readonly object _sendLock = new object();
        private readonly Dictionary<long, Action<JsonObject>> _pending = new Dictionary<long, Action<JsonObject>>();
        private readonly Dictionary<string, Action<JsonObject>> _handlers = new Dictionary<string, Action<JsonObject>>();
        private Action<JsonObject> _onHandshake;
        private HeartBeatService _heartBeat;
        private long _nextId;
        private volatile bool _closed = true;

        // True once init has opened the connection, false again after disconnect.
        public bool bInit { get; private set; }

        // Opens the TCP connection to host:port; false when it cannot be opened.
        public bool init(string host, int port)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                tcp.NoDelay = true;
                if (!tcp.ConnectAsync(host, port).Wait(5000))
                {
                    tcp.Close();
                    return false;
                }
            }
            catch (Exception)
            {
                tcp.Close();
                return false;
            }
            _tcp = tcp;
            _stream = tcp.GetStream();
            _closed = false;
            bInit = true;
            Thread receive = new Thread(ReceiveLoop);
            receive.IsBackground = true;
            receive.Name = "PomeloClient receive";
            receive.Start();
            return true;
        }

        // Sends the handshake (user may be null); the callback gets the server's handshake answer.
        public bool connect(JsonObject user, Action<JsonObject> handshakeCallback)
        {
            if (_closed) return false;
            _onHandshake = handshakeCallback;
            try
            {
                Send(new JsonObject { { "type", PomeloProtocol.Handshake }, { "body", user ?? new JsonObject() } });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Sends a request; the callback gets the body of the server's response to it.
        // Throws when the connection is closed.
        public void request(string route, JsonObject msg, Action<JsonObject> action)
        {
            long id = Interlocked.Increment(ref _nextId);
            lock (_pending)
            {
                _pending[id] = action;
            }
            try
            {
                Send(new JsonObject { { "type", PomeloProtocol.Request }, { "id", id }, { "route", route }, { "body", msg ?? new JsonObject() } });
            }
            catch (Exception)
            {
                lock (_pending)
                {
                    _pending.Remove(id);
                }
                throw;
            }
        }

        // Sends a message that gets no response.
        public void notify(string route, JsonObject msg)
        {
            Send(new JsonObject { { "type", PomeloProtocol.Notify }, { "route", route }, { "body", msg ?? new JsonObject() } });
        }

        // Registers a handler for the server's pushes on the route.
        public void on(string route, Action<JsonObject> action)
        {
            lock (_handlers)
            {
                Action<JsonObject> existing;
                _handlers.TryGetValue(route, out existing);
                _handlers[route] = existing + action;
            }
        }

        // Closes the connection; safe to call at any time, from any thread, any number of times.
        public void disconnect()
        {
            _closed = true;
            bInit = false;
            if (_heartBeat != null)
            {
                _heartBeat.Stop();
                _heartBeat = null;
            }
            if (_tcp != null)
            {
                _tcp.Close();
            }
        }

        // True when there is no open connection (never opened, disconnected, or closed by the server).
        public bool Closed()
        {
            return _closed;
        }

        private void Send(JsonObject frame)
        {
            if (_closed) throw new InvalidOperationException("PomeloClient is not connected");
            lock (_sendLock)
            {
                try
                {
                    PomeloProtocol.WriteFrame(_stream, frame);
                }
                catch (Exception)
                {
                    disconnect();
                    throw;
                }
            }
        }

        private void ReceiveLoop()
        {
            try
            {
                while (!_closed)
                {
                    JsonObject frame = PomeloProtocol.ReadFrame(_stream);
                    if (frame == null) break;
                    Dispatch(frame);
                }
            }
            catch (Exception e)
            {
                if (!_closed) Console.WriteLine("PomeloClient: connection lost: " + e.Message);
            }
            disconnect();
        }

        private void Dispatch(JsonObject frame)
        {
            object value;
            string type = frame.TryGetValue("type", out value) ? value as string : null;
            JsonObject body = frame.TryGetValue("body", out value) ? value as JsonObject : null;
            Action<JsonObject> callback = null;
            if (type == PomeloProtocol.Handshake)
            {
                if (body != null && body.TryGetValue("heartbeat", out value) && Convert.ToInt32(value) > 0 && _heartBeat == null)
                {
                    _heartBeat = new HeartBeatService(Convert.ToInt32(value),
                        () => Send(new JsonObject { { "type", PomeloProtocol.Heartbeat } }));
                }
                callback = _onHandshake;
                _onHandshake = null;
            }
            else if (type == PomeloProtocol.Response)
            {
                long id = frame.TryGetValue("id", out value) ? Convert.ToInt64(value) : 0;
                lock (_pending)
                {
                    if (_pending.TryGetValue(id, out callback)) _pending.Remove(id);
                }
            }
            else if (type == PomeloProtocol.Push)
            {
                string route = frame.TryGetValue("route", out value) ? value as string : null;
                lock (_handlers)
                {
                    if (route != null) _handlers.TryGetValue(route, out callback);
                }
            }
            if (callback == null) return;
            try
            {
                callback(body);
            }
            catch (Exception e)
            {
                Console.WriteLine("PomeloClient: callback threw: " + e);
            }
        }
    }
}
