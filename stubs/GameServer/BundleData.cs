// Stand-in game server: makes the bundle server's binary files from the readable ones beside them, with the
// game's own SerializerExtension and CLZF2 – Configure.bytes from the tables in Configure/, BundleInfo.bytes from the
// bundle files present and BundleVersion.txt.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace GameServer
{
    public static class BundleData
    {
        const string PLATFORM = "Android";

        /// <summary>The checkout's BundleServer folder, the nearest one above the given folder.</summary>
        public static string FindFolder(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "BundleServer");
                if (Directory.Exists(candidate)) return candidate;
            }
            throw new DirectoryNotFoundException("No BundleServer folder above " + start);
        }

        /// <summary>Writes Configure.bytes and BundleInfo.bytes; gives back the tables.</summary>
        public static StaticConfigure Make(string bundleFolder)
        {
            string platform = Path.Combine(bundleFolder, PLATFORM);
            StaticConfigure configure = ReadTables(Path.Combine(platform, "Configure"));
            configure.version = int.Parse(File.ReadAllText(Path.Combine(platform, "ConfigureVersion.txt")).Trim());
            WriteIfChanged(Path.Combine(platform, "Configure.bytes"), CLZF2.Compress(configure.ToProtoBuff()));

            BundleInfo info = new BundleInfo();
            info.version = int.Parse(File.ReadAllText(Path.Combine(platform, "BundleVersion.txt")).Trim());
            List<string> bundles = new List<string>(Directory.GetFiles(platform, "*.unity3d", SearchOption.AllDirectories));
            bundles.Sort(System.StringComparer.Ordinal);
            foreach (string file in bundles)
            {
                string path = Path.GetRelativePath(platform, file).Replace('\\', '/');
                path = path.Substring(0, path.Length - ".unity3d".Length);
                info.metaList.Add(new BundleMeta { path = path, md5 = BundleMeta.GetMD5HashFromFile(file) });
            }
            // the server's own files beside the bundles (banners, bulletins), which CKResMgr loads as "../WWWLoad/..."
            string wwwLoad = Path.Combine(bundleFolder, "WWWLoad");
            string bulletins = Path.Combine(wwwLoad, "BulletinRes", "bulletins.json");
            if (File.Exists(bulletins))
                WriteIfChanged(Path.ChangeExtension(bulletins, ".bytes"), File.ReadAllText(bulletins).FromJSonString<List<CKBulletin>>().ToProtoBuff());
            if (Directory.Exists(wwwLoad))
            {
                List<string> files = new List<string>(Directory.GetFiles(wwwLoad, "*", SearchOption.AllDirectories));
                files.Sort(System.StringComparer.Ordinal);
                foreach (string file in files)
                {
                    if (file.EndsWith(".json")) continue;
                    string path = "../" + Path.GetRelativePath(bundleFolder, file).Replace('\\', '/');
                    path = path.Substring(0, path.Length - Path.GetExtension(file).Length);
                    info.metaList.Add(new BundleMeta { path = path, md5 = BundleMeta.GetMD5HashFromFile(file) });
                }
            }
            WriteIfChanged(Path.Combine(platform, "BundleInfo.bytes"), info.ToProtoBuff());
            StaticConfigure.CreateByBytes(File.ReadAllBytes(Path.Combine(platform, "Configure.bytes")));
            return configure;
        }

        /// <summary>The tables: Configure/NAME.jsonl holds the rows of table NAME, one JSON object a line;
        /// Configure/NAME.json the value of a single member. A table without a file is empty.</summary>
        static StaticConfigure ReadTables(string folder)
        {
            StaticConfigure configure = (StaticConfigure)System.Activator.CreateInstance(typeof(StaticConfigure), true);
            foreach (FieldInfo f in typeof(StaticConfigure).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                string rows = Path.Combine(folder, f.Name + ".jsonl");
                string single = Path.Combine(folder, f.Name + ".json");
                if (f.FieldType.IsArray)
                {
                    System.Type element = f.FieldType.GetElementType();
                    List<object> list = new List<object>();
                    if (File.Exists(rows))
                        foreach (string line in File.ReadAllLines(rows))
                            if (line.Trim().Length > 0) list.Add(FromJson(line, element));
                    System.Array array = System.Array.CreateInstance(element, list.Count);
                    for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
                    f.SetValue(configure, array);
                }
                else if (File.Exists(single)) f.SetValue(configure, FromJson(File.ReadAllText(single), f.FieldType));
                else if (!f.FieldType.IsValueType && f.GetValue(configure) == null) f.SetValue(configure, System.Activator.CreateInstance(f.FieldType, true));
            }
            return configure;
        }

        static object FromJson(string json, System.Type type)
        {
            MethodInfo read = typeof(SerializerExtension).GetMethod("FromJSonString").MakeGenericMethod(type);
            return read.Invoke(null, new object[] { json });
        }

        static void WriteIfChanged(string path, byte[] bytes)
        {
            if (File.Exists(path))
            {
                byte[] old = File.ReadAllBytes(path);
                if (old.Length == bytes.Length && System.Linq.Enumerable.SequenceEqual(old, bytes)) return;
            }
            File.WriteAllBytes(path, bytes);
        }
    }
}
