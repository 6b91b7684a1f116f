// Stand-in for CLZF2, the public C# port of the LZF compressor: only what src/ calls
// (Compress, Decompress). Written from the LZF format: a control byte below 32 starts a literal
// run of (ctrl + 1) bytes; otherwise its top 3 bits are the match length - 2 (7 means "add the
// next byte"), its low 5 bits and the following byte the 13-bit distance - 1 back into the output.
using System;
using System.IO;

/// <summary>
/// Compresses and decompresses byte arrays in the LZF format. Compress finds three-byte repeats
/// through a 16384-entry hash table of last positions and writes literal runs of up to 32 bytes, or
/// back-references of up to 264 bytes reaching at most 8192 bytes back. Decompress replays those
/// codes into a buffer that Grow doubles as needed, and throws InvalidDataException when the input
/// ends inside a code or a reference points before the output's start.
/// </summary>
public static class CLZF2
{
    const int HashBits = 14;
    const int MaxLiteral = 32;
    const int MaxOffset = 1 << 13;          // 8192
    const int MaxMatch = 2 + 7 + 255;       // 264

    public static byte[] Compress(byte[] input)
    {
        int n = input.Length;
        MemoryStream output = new MemoryStream(n / 2 + 16);
        int[] table = new int[1 << HashBits];
        for (int i = 0; i < table.Length; i++) table[i] = -1;

        int litStart = 0;   // start of the pending literal run
        int pos = 0;
        while (pos + 2 < n)
        {
            uint key = (uint)(input[pos] << 16 | input[pos + 1] << 8 | input[pos + 2]);
            int h = (int)((key * 2654435761u) >> (32 - HashBits));
            int candidate = table[h];
            table[h] = pos;
            int distance = pos - candidate;
            if (candidate >= 0 && distance <= MaxOffset
                && input[candidate] == input[pos] && input[candidate + 1] == input[pos + 1] && input[candidate + 2] == input[pos + 2])
            {
                int len = 3;
                int limit = Math.Min(MaxMatch, n - pos);
                while (len < limit && input[candidate + len] == input[pos + len]) len++;

                FlushLiterals(output, input, litStart, pos);
                int code = len - 2;
                int off = distance - 1;
                if (code < 7)
                {
                    output.WriteByte((byte)((code << 5) | (off >> 8)));
                }
                else
                {
                    output.WriteByte((byte)((7 << 5) | (off >> 8)));
                    output.WriteByte((byte)(code - 7));
                }
                output.WriteByte((byte)off);

                pos += len;
                litStart = pos;
            }
            else
            {
                pos++;
            }
        }
        FlushLiterals(output, input, litStart, n);
        return output.ToArray();
    }

    static void FlushLiterals(MemoryStream output, byte[] input, int start, int end)
    {
        while (start < end)
        {
            int run = Math.Min(MaxLiteral, end - start);
            output.WriteByte((byte)(run - 1));
            output.Write(input, start, run);
            start += run;
        }
    }

    public static byte[] Decompress(byte[] input)
    {
        byte[] output = new byte[Math.Max(64, input.Length * 2)];
        int outPos = 0;
        int pos = 0;
        while (pos < input.Length)
        {
            int ctrl = input[pos++];
            if (ctrl < 32)
            {
                int run = ctrl + 1;
                if (pos + run > input.Length) throw new InvalidDataException("LZF literal run past the end of the input");
                Grow(ref output, outPos + run);
                Buffer.BlockCopy(input, pos, output, outPos, run);
                pos += run;
                outPos += run;
            }
            else
            {
                int len = ctrl >> 5;
                if (len == 7)
                {
                    if (pos >= input.Length) throw new InvalidDataException("LZF match length past the end of the input");
                    len += input[pos++];
                }
                len += 2;
                if (pos >= input.Length) throw new InvalidDataException("LZF match offset past the end of the input");
                int from = outPos - (((ctrl & 0x1f) << 8) | input[pos++]) - 1;
                if (from < 0) throw new InvalidDataException("LZF back-reference before the start of the output");
                Grow(ref output, outPos + len);
                for (int i = 0; i < len; i++) output[outPos++] = output[from++];   // may overlap
            }
        }
        byte[] result = new byte[outPos];
        Buffer.BlockCopy(output, 0, result, 0, outPos);
        return result;
    }

    static void Grow(ref byte[] buffer, int needed)
    {
        if (needed <= buffer.Length) return;
        int size = buffer.Length;
        while (size < needed) size *= 2;
        Array.Resize(ref buffer, size);
    }
}
