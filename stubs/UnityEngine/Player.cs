// Stand-in for the Unity player (not the engine itself): builds a scene's game object, runs the
// lifecycle frame by frame at 60 frames a second, and reads the input lines from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
    public static class Player
    {
        /// <summary>Each scene's components, by type name, on one game object.</summary>
        static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]> {
            { "Game", new[] { "EGame", "UIManager", "Coherent.UI.CoherentUIView", "UnityEngine.Camera" } },
            { "testConnections", new[] { "testConnections" } },
            { "testPolygon", new[] { "testPolygon", "UnityEngine.Camera" } },
        };

        /// <summary>Input lines handled by other stand-ins, by their first word.</summary>
        public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();

        internal static bool loading, quitRequested;
        static string pendingGui;
        static bool guiPressed;
        static HashSet<string> labels = new HashSet<string>(), lastLabels = new HashSet<string>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Console.Out.Flush();
            string scene = "Game";
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "-scene") scene = args[i + 1];
            if (!scenes.ContainsKey(scene)) { Print("error: no scene " + scene); return 1; }

            SynchronizationContext.SetSynchronizationContext(frameContext);
            var go = new GameObject(scene);
            loading = true;
            foreach (string typeName in scenes[scene])
            {
                Type t = typeof(Player).Assembly.GetType(typeName);
                if (t == null) { Print("error: scene " + scene + " needs " + typeName + ", which this build lacks"); return 1; }
                go.AddComponent(t);
            }
            loading = false;
            var first = new List<Component>(go.components);
            foreach (Component c in first) Send(c, "Awake");
            foreach (Component c in first) StartOnce(c);

            string line;
            while (!quitRequested && (line = Console.In.ReadLine()) != null)
                Execute(line.Trim());
            foreach (Component c in Alive()) Send(c, "OnApplicationQuit");
            return 0;
        }

        static void Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (command)
                {
                    case "wait":
                        int frames = (int)Math.Round(float.Parse(rest) * 60);
                        for (int i = 0; i < frames && !quitRequested; i++) Frame();
                        break;
                    case "key": Input.Queue(Key(rest), 2); break;
                    case "hold": Input.Queue(Key(rest), 0); break;
                    case "release": Input.Queue(Key(rest), 1); break;
                    case "click": Input.Queue(KeyCode.Mouse0 + int.Parse(rest), 2); break;
                    case "scroll": Input.Scroll(float.Parse(rest)); break;
                    case "mouse": Input.mousePosition = new Vector3(float.Parse(words[0]), float.Parse(words[1]), 0); break;
                    case "gui": pendingGui = rest; break;
                    case "quit": quitRequested = true; break;
                    default:
                        Action<string> handler;
                        if (Commands.TryGetValue(command, out handler)) handler(rest);
                        else Print("error: unknown line: " + line);
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Print("error: bad line: " + line);
            }
        }

        static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

        /// <summary>
        /// Work posted to the main thread (as network messages are) runs at the start of the next
        /// frame. While a network peer runs, frames keep the wall clock (1/60 s each), so that two
        /// runs talk at the pace of their waits.
        /// </summary>
        class FrameContext : SynchronizationContext
        {
            readonly List<KeyValuePair<SendOrPostCallback, object>> posted = new List<KeyValuePair<SendOrPostCallback, object>>();
            public override void Post(SendOrPostCallback d, object state) { lock (posted) posted.Add(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
            public void Run()
            {
                KeyValuePair<SendOrPostCallback, object>[] due;
                lock (posted) { due = posted.ToArray(); posted.Clear(); }
                foreach (var p in due)
                    try { p.Key(p.Value); }
                    catch (Exception e) { Print("error: " + e.GetType().Name + ": " + e.Message); Console.Error.WriteLine(e); }
            }
        }

        static readonly FrameContext frameContext = new FrameContext();
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double nextFrameAt;

        static void Frame()
        {
            if (Lidgren.Network.NetPeer.Running > 0)
            {
                double now = clock.Elapsed.TotalSeconds;
                if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
                nextFrameAt = Math.Max(nextFrameAt, now) + 1.0 / 60;
            }
            frameContext.Run();
            // Time advances a fixed 1/60 s a frame even while frames are paced to the wall clock
            // above, unlike Unity, where it follows the real elapsed time.
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            foreach (Component c in Alive()) StartOnce(c);
            // No FixedUpdate is sent here, unlike Unity, which calls it on its own fixed time step
            // of fixedDeltaTime.
            foreach (Component c in Alive()) Send(c, "Update");
            foreach (Component c in Alive()) Send(c, "LateUpdate");
            // Every enabled behaviour gets all three each frame, whereas Unity sends OnPostRender
            // only to scripts on a camera and OnDrawGizmos only in the editor.
            foreach (Component c in Alive()) { Send(c, "OnRenderObject"); Send(c, "OnPostRender"); Send(c, "OnDrawGizmos"); }
            guiPressed = false;
            labels = new HashSet<string>();
            // OnGUI runs once a frame here; Unity calls it at least twice a frame, for layout and
            // repaint, and again for input events.
            foreach (Component c in Alive()) Send(c, "OnGUI");
            if (pendingGui != null && !guiPressed) Print("gui: no button " + pendingGui);
            pendingGui = null;
            lastLabels = labels;
            GameObject.all.RemoveAll(g => g.destroyed);
        }

        /// <summary>The enabled behaviours of live objects, as they stand at the call.</summary>
        static List<Component> Alive()
        {
            var list = new List<Component>();
            foreach (GameObject g in GameObject.all.ToArray())
                if (!g.destroyed)
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) list.Add(c);
            return list;
        }

        static void StartOnce(Component c)
        {
            var m = c as MonoBehaviour;
            if (m == null || m.started) return;
            m.started = true;
            Send(c, "Start");
        }

        /// <summary>Calls the component's own parameterless method of that name, if it has one.</summary>
        internal static void Send(Component c, string message)
        {
            MethodInfo m;
            string key = c.GetType().FullName + ":" + message;
            if (!messages.TryGetValue(key, out m))
            {
                for (Type t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e)
            {
                Print("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static bool GuiButton(string text)
        {
            if (text != pendingGui || guiPressed) return false;
            guiPressed = true;
            return true;
        }

        internal static void GuiLabel(string text)
        {
            labels.Add(text);
            if (!lastLabels.Contains(text)) Print("gui: " + text);
        }

        public static void Print(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }
}
