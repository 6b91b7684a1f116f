/*
 * Extension helpers that turn class instances into protobuf bytes or JSON text and back. Thin
 * wrappers read and write those forms from file paths. A CSV writer builds rows by reflection over
 * public instance fields. The Load methods are plain static calls, not extension methods.
 */
using System;
using System.IO;
using System.Text;
using ProtoBuf;
using CodeTitans.JSon;
using CodeTitans.JSon.Serialization;

public static class SerializerExtension
{
    /// <summary>
    /// Serializes into a MemoryStream. ToArray copies the bytes, so the returned array outlives the
    /// disposed stream.
    /// </summary>
    public static byte[] ToProtoBuff<T>(this T obj)
        where T : class
    {
        byte[] ret;

        using (MemoryStream memStream = new MemoryStream())
        {
            ProtoBuf.Serializer.Serialize(memStream, obj);
            ret = memStream.ToArray();
        }

        return ret;
    }

    public static T FromProtoBuff<T>(this byte[] bytes)
        where T : class
    {
        // An empty array is rejected the same way as null, with ArgumentNullException, rather than
        // yielding a default object.
        if (bytes == null || bytes.Length == 0)
        {
            throw new ArgumentNullException("bytes");
        }

        T ret;
        ret = ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(bytes));

        return ret;
    }

    public static void SaveProtoBuff<T>(this T obj, string path)
        where T : class
    {
        // File.WriteAllBytes replaces any existing file at the path.
        byte[] bytes = obj.ToProtoBuff();
        File.WriteAllBytes(path, bytes);
    }

    public static T LoadProtoBuff<T>(string path)
        where T : class
    {
        // An empty file reaches FromProtoBuff as a zero-length array and throws.
        byte[] bytes = File.ReadAllBytes(path);
        return bytes.FromProtoBuff<T>();
    }


    public static string ToJSonString<T>(this T obj)
        where T : class
    {
        JSonWriter writer = new JSonWriter();
        writer.Write(obj);
        string str = writer.ToString();
        return str;
    }

    /// <summary>
    /// A null or empty string throws ArgumentNullException. Otherwise the text is parsed as a JSON
    /// object and then mapped onto T.
    /// </summary>
    public static T FromJSonString<T>(this string str)
        where T : class
    {
        if (string.IsNullOrEmpty(str))
        {
            throw new ArgumentNullException("str");
        }

        JSonReader reader = new JSonReader();
        T obj = reader.ReadAsJSonObject(str).ToObjectValue<T>();
        return obj;
    }

    public static void SaveJSonString<T>(this T obj, string path)
        where T : class
    {
        string str = obj.ToJSonString();
        File.WriteAllText(path, str);
    }

    public static T LoadJSonString<T>(string path)
        where T : class
    {
        string str = File.ReadAllText(path);
        return str.FromJSonString<T>();
    }

    /// <summary>
    /// Writes only public instance fields, not properties. The header row holds the quoted field
    /// names, followed by one row per element in the same field order. For example, fields a = 1
    /// and b = "x" give "a","b" then "1","x", each line ending in newLine. A null field value
    /// concatenates as empty text between the quotes, while a null array element makes GetValue
    /// throw.
    /// </summary>
    public static void SaveCSV<T>(this T[] objArray, string path,
        string quote = "\"", string comma = ",", string newLine = "\n")
        where T : class
    {
        StringBuilder stream = new StringBuilder();

        var fieldInfos = typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        string csvFirstLine = string.Empty;
        bool isFirst = true;

        foreach (var fieldInfo in fieldInfos)
        {
            if (!isFirst)
                csvFirstLine += comma;
            csvFirstLine += quote + fieldInfo.Name + quote;
            isFirst = false;
        }
        csvFirstLine += newLine;
        stream.Append(csvFirstLine);

        foreach (var obj in objArray)
        {
            string data = string.Empty;
            isFirst = true;
            foreach (var fieldInfo in fieldInfos)
            {
                if (!isFirst)
                    data += comma;
                data += quote + fieldInfo.GetValue(obj) + quote;
                isFirst = false;
            }
            data += newLine;
            stream.Append(data);
        }

        File.WriteAllText(path, stream.ToString());
    }
}
