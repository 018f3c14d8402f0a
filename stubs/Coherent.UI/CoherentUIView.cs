// Stand-in for the Coherent UI HTML middleware (not the middleware itself): the view component.
// Its page "loads" on its first Update (and on the Update after Reload), raising ReadyForBindings
// then FinishLoad; the player's input line `ui NAME ARG…` (NAME plain or "quoted", each ARG a JSON
// value) makes the page's call to the handler bound under NAME.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Coherent.UI
{
    public delegate void ReadyForBindingsHandler(int frameId, string path, bool isMainFrame);
    public delegate void ErrorHandler(ViewError error);
    public delegate void DrawHandler(CoherentHandle handle, bool usesSharedMemory, int width, int height);
    public delegate void FinishLoadHandler(int frameId, string validatedPath, bool isMainFrame, int statusCode, HTTPHeader[] headers);

    public class UnityViewListener
    {
#pragma warning disable CS0067 // no page errors, no drawing
        public event ReadyForBindingsHandler ReadyForBindings;
        public event ErrorHandler Error;
        public event DrawHandler Draw;
        public event FinishLoadHandler FinishLoad;
#pragma warning restore CS0067

        internal void Load(string path)
        {
            if (ReadyForBindings != null) ReadyForBindings(0, path, true);
            if (FinishLoad != null) FinishLoad(0, path, true, 200, new HTTPHeader[0]);
        }
    }

    public class CoherentUIView : MonoBehaviour
    {
        public const string Page = "coui://UIResources/index.html";

        public bool ReceivesInput;
        public UnityViewListener Listener = new UnityViewListener();
        public View View { get; private set; }
        /// <summary>
        /// The width and height are fixed at 1280 by 720 in this stub, whereas Coherent UI's view
        /// component lets the game set its size.
        /// </summary>
        public int Width { get { return 1280; } }
        public int Height { get { return 720; } }
        bool loaded;

        public float WidthToCamWidthRatio(float camWidth) { return Width / camWidth; }
        public float HeightToCamHeightRatio(float camHeight) { return Height / camHeight; }

        /// <summary>The page loads again on the next Update, with no calls bound.</summary>
        public void Reload(bool bypassCache) { loaded = false; }

        void Awake() { UnityPlayer.Player.Commands["ui"] = Call; }

        void Update()
        {
            if (loaded) return;
            loaded = true;
            if (View == null) View = new View(); else View.Clear();
            Listener.Load(Page);
        }

        static void Print(string line) { UnityPlayer.Player.Print(line); }

        void Call(string line)
        {
            List<string> tokens;
            try { tokens = Json.Split(line); }
            catch (FormatException e) { Print("error: ui: " + e.Message); return; }
            if (tokens.Count == 0) { Print("error: ui: no call name"); return; }
            string name = tokens[0];
            if (name.StartsWith("\""))
                try { name = Json.Unquote(name); }
                catch (Exception) { Print("error: ui: bad call name " + name); return; }
            Delegate handler = View == null ? null : View.Find(name);
            if (handler == null) { Print("error: ui: no call " + name); return; }

            MethodInfo invoke = handler.GetType().GetMethod("Invoke");
            ParameterInfo[] parameters = invoke.GetParameters();
            if (tokens.Count - 1 != parameters.Length)
            {
                Print("error: ui: " + name + " takes " + parameters.Length + " argument(s), not " + (tokens.Count - 1));
                return;
            }
            var args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                try { args[i] = Json.Read(tokens[i + 1], parameters[i].ParameterType); }
                catch (Exception)
                {
                    Print("error: ui: " + name + ": argument " + (i + 1) + " is not a valid " + parameters[i].ParameterType.Name + ": " + tokens[i + 1]);
                    return;
                }

            object result;
            try { result = handler.DynamicInvoke(args); }
            catch (TargetInvocationException e)
            {
                Print("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                Console.Error.WriteLine(e.InnerException);
                return;
            }
            catch (Exception e) { Print("error: ui: " + name + ": " + e.Message); return; }
            if (invoke.ReturnType != typeof(void)) Print("ui: " + name + " returns " + Json.Write(result));
        }
    }
}
