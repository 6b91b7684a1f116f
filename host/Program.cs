// The short example that does Unity's part: it sets up the scenes as the scene files would (the first scene
// "Splash", then "Startup" when the game loads it), runs the engine stand-in's frame loop and reads the
// commands typed on standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Host
{
    public class Player
    {
        readonly string m_firstScript;

        /// <param name="firstScript">The script of the first scene's object: Splash, or a tool such as CKBulletinEditor.</param>
        public Player(string firstScript = "Splash")
        {
            m_firstScript = string.IsNullOrEmpty(firstScript) ? "Splash" : firstScript;
            // Scenes the game loads later go through SetUpScene too, so every scene gets its
            // camera and script object the same way.
            Engine.SceneLoader = SetUpScene;
        }

        /// <summary>Sets up the first scene.</summary>
        public void Start()
        {
            SetUpScene(m_firstScript == "Splash" ? "Splash" : m_firstScript);
        }

        /// <summary>A scene: its camera and the object carrying its script.</summary>
        void SetUpScene(string level)
        {
            Console.Out.WriteLine("[host] scene " + level);
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            // "Startup" carries GameMain, "Splash" carries the first script (so a tool stands in
            // for Splash), and any other level carries the script of its own name.
            string script = level == "Startup" ? "GameMain" : level == "Splash" ? m_firstScript : level;
            Type type = Engine.FindType(script);
            // With no such type the camera is still made, but the scene gets no script object.
            if (type == null)
            {
                Console.Out.WriteLine("[host] no script named " + script);
                return;
            }
            new GameObject(level, type);
        }

        /// <summary>Runs one typed command; false for quit.</summary>
        public bool Execute(string line)
        {
            // At most three parts, so the last keeps its spaces: "send A M B" gives ["send", "A",
            // "M B"], and "type NAME two words" keeps "two words" whole.
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            switch (parts[0])
            {
                case "frames":
                    int n;
                    // A missing or non-numeric count runs one frame.
                    Engine.RunFrames(parts.Length > 1 && int.TryParse(parts[1], out n) ? n : 1);
                    break;
                case "click":
                    if (parts.Length > 1) Click(parts[1], parts.Length > 2 ? parts[2] : null);
                    break;
                case "send":
                    if (parts.Length > 2)
                    {
                        // parts[2] is never empty here, so rest[0] (the method) always exists;
                        // rest[1] is the optional argument.
                        string[] rest = parts[2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        Send(parts[1], rest[0], rest.Length > 1 ? rest[1] : null);
                    }
                    break;
                case "drag":
                    if (parts.Length > 2) Drag(parts[1], parts[2]);
                    break;
                case "type":
                    if (parts.Length > 1) Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                    break;
                case "touch":
                    // the finger on the screen: "touch X Y" puts it down (or moves it) there, "touch up" lifts it
                    float tx, ty;
                    // X and Y are rebuilt from parts 1 and 2; extra words leave more than two
                    // pieces and fall through to the usage line.
                    string[] txy = parts.Length > 2 ? (parts[1] + " " + parts[2]).Split(' ') : new string[0];
                    if (parts.Length > 1 && parts[1] == "up") Input.Release();
                    else if (txy.Length == 2 && float.TryParse(txy[0], out tx) && float.TryParse(txy[1], out ty)) Input.Touch(tx, ty);
                    else Console.Out.WriteLine("[host] touch X Y, or touch up");
                    break;
                case "key":
                    KeyCode key;
                    if (parts.Length > 1 && Enum.TryParse(parts[1], true, out key)) Input.PressKey(key);
                    else Console.Out.WriteLine("[host] unknown key");
                    break;
                case "dump":
                    Console.Out.Write(Dump());
                    break;
                case "load":
                    if (parts.Length > 1) Load(parts[1]);
                    break;
                case "gui":
                    // the GUI button of that label, also where an object has that name (the debug console's "Cheat")
                    if (parts.Length > 1) { GUI.PressButton(line.Trim().Substring(4)); Engine.RunFrames(1); }
                    break;
                case "tap":
                    // tap NAME X Y: a tap on that object at X,Y, as the UI camera reports the hit (the hidden sequence)
                    string[] xy = parts.Length > 2 ? parts[2].Split(' ') : new string[0];
                    float x, y;
                    if (xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y))
                    {
                        // The hit is set before the click so the OnClick handler can read the
                        // tapped point.
                        UICamera.lastHit = new RaycastHit { point = new Vector3(x, y, 0f) };
                        Click(parts[1], "OnClick");
                    }
                    break;
                case "quit":
                    return false;
                default:
                    Console.Out.WriteLine("[host] commands: frames N, click NAME [METHOD], send NAME METHOD ARG, drag NAME NAME, type NAME TEXT, touch X Y, touch up, key NAME, dump, load PATH, gui LABEL, tap NAME X Y, quit");
                    break;
            }
            // Any command may have asked the engine to quit; the loop stops then as for "quit".
            return !Engine.QuitRequested;
        }

        /// <summary>A tap on the object of that name: the message goes to it as the UI camera would send it (no METHOD:
        /// pressed, released and clicked); where no object has that name, the GUI button of that label is pressed at the next OnGUI.</summary>
        public void Click(string name, string method)
        {
            GameObject go = FindNth(name);
            // Nothing of that name: treated as a GUI label, and one frame runs so OnGUI handles
            // it.
            if (go == null)
            {
                GUI.PressButton(name);
                Engine.RunFrames(1);
                return;
            }
            if (method != null)
            {
                go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
                return;
            }
            // The current camera is set before the messages so handlers that read UICamera.current
            // see the object's own layer camera.
            UICamera.current = UICamera.FindCameraForLayer(go.layer);
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>METHOD sent to the object NAME with the object ARG as its parameter, as a UIButtonMessage on ARG
        /// sends it (a tapped list node to its menu); a number ARG goes as it is (a wheel's chosen index).</summary>
        public void Send(string name, string method, string arg)
        {
            int number;
            // A numeric ARG goes as an int, anything else as the object of that name; an unfound
            // name leaves null and is reported below.
            object value = arg == null ? null : int.TryParse(arg, out number) ? (object)number : FindNth(arg);
            GameObject go = FindNth(name);
            if (go == null || (arg != null && value == null))
            {
                Console.Out.WriteLine("[host] nothing named " + (go == null ? name : arg));
                return;
            }
            go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>NAME#N: the Nth (from 1) active object of that name or path in screen (dump) order; NAME alone:
        /// the active object of that name.</summary>
        public static GameObject FindNth(string name)
        {
            // "OK#2" means the second match. A '#' with no number after it falls back to
            // FindActive on the whole name.
            int hash = name.LastIndexOf('#'), n;
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) return FindActive(name);
            List<GameObject> found = new List<GameObject>();
            // Walks from roots down, depth first, in the same order Dump prints.
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
                if (((GameObject)o).transform.parent == null) Collect(((GameObject)o).transform, name.Substring(0, hash), found);
            // A zero, negative or too-large N gives null.
            return n >= 1 && n <= found.Count ? found[n - 1] : null;
        }

        static void Collect(Transform t, string name, List<GameObject> found)
        {
            // An inactive object hides its whole subtree, as in Dump.
            if (!t.gameObject.activeInHierarchy) return;
            // The leading "/" makes a path match whole names only: "Panel/OK" matches
            // "/Root/Panel/OK" but not "/Root/MyPanel/OK".
            if (t.name == name || Path(t).EndsWith("/" + name)) found.Add(t.gameObject);
            foreach (Transform child in t) Collect(child, name, found);
        }

        /// <summary>A prefab of Resources put into the scene, as a tool's scene file holds it: the empty fields of the
        /// scene's scripts that take one of its components point at them, as the scene's references would.</summary>
        public static void Load(string path)
        {
            UnityEngine.Object prefab = Resources.Load(path);
            if (prefab == null)
            {
                Console.Out.WriteLine("[host] no resource named " + path);
                return;
            }
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
            // Named after the file, so "UI/Foo" becomes "Foo" and later commands can find it by
            // that name.
            go.name = System.IO.Path.GetFileName(path);
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            {
                GameObject root = (GameObject)o;
                // Only scripts on root objects are wired, never the new object's own.
                if (root.transform.parent != null || root == go) continue;
                foreach (MonoBehaviour script in root.GetComponents<MonoBehaviour>())
                    foreach (System.Reflection.FieldInfo f in script.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                        if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(script) == null && go.GetComponent(f.FieldType) != null)
                            f.SetValue(script, go.GetComponent(f.FieldType));
            }
        }

        /// <summary>A drag of the first object dropped on the second, as the UI camera sends it: press, drag,
        /// release over the second (its collider the last hit), drop.</summary>
        public void Drag(string from, string to)
        {
            GameObject a = FindActive(from), b = FindActive(to);
            if (a == null || b == null)
            {
                Console.Out.WriteLine("[host] no object named " + (a == null ? from : to));
                return;
            }
            UICamera.current = UICamera.FindCameraForLayer(a.layer);
            a.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            a.SendMessage("OnDrag", Vector2.zero, SendMessageOptions.DontRequireReceiver);
            // The drop target is made the last hit before the release, so the release handler sees
            // the second object under the finger.
            UICamera.lastHit = new RaycastHit { collider = b.GetComponent<Collider>() };
            a.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnDrop", a, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Text typed into the UIInput of that object (NAME gui: into the GUI text field).</summary>
        public void Type(string name, string text)
        {
            // "gui" is reserved: an object of that name can't be typed into.
            if (name == "gui")
            {
                GUI.TypeText(text);
                return;
            }
            GameObject go = FindActive(name);
            UIInput input = go == null ? null : go.GetComponent<UIInput>();
            if (input == null)
            {
                Console.Out.WriteLine("[host] no input named " + name);
                return;
            }
            // The text is set directly; no key events are sent.
            input.text = text;
        }

        /// <summary>The active object of that name (or path), the latest made first.</summary>
        public static GameObject FindActive(string name)
        {
            UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
            // Walked from the end, so where names repeat, the last object in the list wins.
            for (int i = all.Length - 1; i >= 0; i--)
            {
                GameObject go = (GameObject)all[i];
                if (go.name == name || Path(go.transform).EndsWith("/" + name)) return go;
            }
            return null;
        }

        static string Path(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
            // Paths start with "/", e.g. "/Root/Panel/OK".
            return "/" + path;
        }

        /// <summary>The screen: the active objects, with the text of their labels and inputs, and what OnGUI drew.</summary>
        public static string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            {
                GameObject go = (GameObject)o;
                if (go.transform.parent == null) DumpTree(go.transform, 0, sb);
            }
            foreach (string item in GUI.LastFrame) sb.Append("[gui] ").Append(item).Append('\n');
            return sb.ToString();
        }

        static void DumpTree(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            UILabel label = t.GetComponent<UILabel>();
            // Newlines are escaped so each object stays on one line; a disabled or empty label
            // shows only the name.
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            UIInput input = t.GetComponent<UIInput>();
            // An input is shown even with empty text.
            if (input != null) sb.Append(" [input \"").Append(input.text).Append("\"]");
            sb.Append('\n');
            foreach (Transform child in t) DumpTree(child, depth + 1, sb);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            Player player = new Player(args.Length > 0 ? args[0] : "Splash");
            player.Start();

            // Standard input is read on its own thread so frames keep running while no command is
            // typed.
            BlockingCollection<string> commands = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) commands.Add(line);
                // End of input completes the queue; the loop ends once the queued commands are
                // done.
                commands.CompleteAdding();
            });
            // A background thread, so a blocked ReadLine doesn't keep the process alive.
            reader.IsBackground = true;
            reader.Start();

            while (!Engine.QuitRequested)
            {
                string line;
                // One command per pass; a frame runs only when none is waiting, so commands don't
                // advance time unless they run frames themselves.
                if (commands.TryTake(out line))
                {
                    Console.Out.WriteLine("> " + line);
                    if (!player.Execute(line)) break;
                }
                else if (commands.IsCompleted) break;
                else Engine.RunFrames(1);
            }
            return 0;
        }
    }
}
