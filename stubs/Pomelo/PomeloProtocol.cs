// Stand-in for the Pomelo .NET client (namespace Pomelo.DotNetClient): the wire format that this
// stand-in client and the stand-in game server (stubs/GameServer) share. Not the real Pomelo
// protocol: each frame is a 4-byte big-endian length followed by that many bytes of UTF-8 JSON,
//   client -> server  {"type":"handshake","body":{...}}
//                     {"type":"request","id":N,"route":"...","body":{...}}
//                     {"type":"notify","route":"...","body":{...}}
//                     {"type":"heartbeat"}
//   server -> client  {"type":"handshake","body":{...}}   (optional "heartbeat": seconds in body)
//                     {"type":"response","id":N,"body":{...}}
//                     {"type":"push","route":"...","body":{...}}
//                     {"type":"heartbeat"}
using System;
using System.IO;
using System.Text;
using SimpleJson;

namespace Pomelo.DotNetClient
{
    public static class PomeloProtocol
    {
        public const string Handshake = "handshake";
        public const string Request = "request";
        public const string Notify = "notify";
        public const string Response = "response";
        public const string Push = "push";
        public const string Heartbeat = "heartbeat";

        // Writes one frame. Callers that share a stream between threads lock around it.
        public static void WriteFrame(Stream stream, JsonObject frame)
        {
            // The real Pomelo package header is one type byte and a 3-byte big-endian body length,
            // not this 4-byte length with the type inside the JSON.
            byte[] payload = Encoding.UTF8.GetBytes(frame.ToString());
            byte[] buffer = new byte[4 + payload.Length];
            buffer[0] = (byte)(payload.Length >> 24);
            buffer[1] = (byte)(payload.Length >> 16);
            buffer[2] = (byte)(payload.Length >> 8);
            buffer[3] = (byte)payload.Length;
            Buffer.BlockCopy(payload, 0, buffer, 4, payload.Length);
            stream.Write(buffer, 0, buffer.Length);
            stream.Flush();
        }

        // Reads one frame; null when the stream ends cleanly between frames.
        public static JsonObject ReadFrame(Stream stream)
        {
            byte[] header = new byte[4];
            if (!ReadExactly(stream, header, true)) return null;
            int length = header[0] << 24 | header[1] << 16 | header[2] << 8 | header[3];
            byte[] payload = new byte[length];
            ReadExactly(stream, payload, false);
            JsonObject frame = SimpleJson.SimpleJson.DeserializeObject(Encoding.UTF8.GetString(payload)) as JsonObject;
            if (frame == null) throw new InvalidDataException("Pomelo frame is not a JSON object");
            return frame;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, bool endAllowed)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    if (read == 0 && endAllowed) return false;
                    throw new EndOfStreamException("Pomelo connection closed inside a frame");
                }
                read += n;
            }
            return true;
        }
    }
}
