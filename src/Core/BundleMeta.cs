using System.IO;
using System.Security.Cryptography;
using System.Text;
using ProtoBuf;

/// <summary>
/// One bundle on the bundle server: its path and the MD5 of its file.
/// </summary>
[ProtoContract]
public class BundleMeta
{
    [ProtoMember(1)]
    public string path;

    [ProtoMember(2)]
    public string md5;

    /// <summary>
    /// The MD5 of a file as 32 lower-case hex digits, or an empty string where it cannot be read.
    /// </summary>
    public static string GetMD5HashFromFile(string filePath)
    {
        try
        {
            using (FileStream file = File.OpenRead(filePath))
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(file);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
        catch (IOException)
        {
            return string.Empty;
        }
    }
}
