// Stand-in for the Coherent UI HTML middleware (not the middleware itself): a view with no page.
// Events the game triggers on the page print as `ui: NAME ARG…` (the arguments as JSON); the calls
// the game binds are made by the player's `ui NAME ARG…` input line (see CoherentUIView).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Coherent.UI.Binding;
using LitJson;

namespace Coherent.UI.Binding
{
    public class BoundEventHandle
    {
        public readonly string Name;
        internal readonly Delegate Handler;

        internal BoundEventHandle(string name, Delegate handler) { Name = name; Handler = handler; }
    }
}

namespace Coherent.UI
{
    public class CoherentUISystem { }
    public class CoherentHandle { }
    public class HTTPHeader { }
    public class ViewError { public string Error; }

    public class View
    {
        readonly Dictionary<string, BoundEventHandle> calls = new Dictionary<string, BoundEventHandle>();

        internal View() { }

        /// <summary>Binds the handler to the page's calls of that name; the latest binding wins.</summary>
        public BoundEventHandle BindCall(string name, Delegate handler)
        {
            return calls[name] = new BoundEventHandle(name, handler);
        }

        /// <summary>Removes the binding, unless a later one has replaced it.</summary>
        public void UnbindCall(BoundEventHandle h)
        {
            BoundEventHandle cur;
            if (h != null && calls.TryGetValue(h.Name, out cur) && cur == h) calls.Remove(h.Name);
        }

        public void UnregisterFromEvent(BoundEventHandle h) { }

        readonly Dictionary<string, string> lastPrinted = new Dictionary<string, string>();

        /// <summary>Prints the event; one fired again with the same arguments as its last firing is not printed again.</summary>
        public void TriggerEvent(string name, params object[] args)
        {
            if (args == null) args = new object[] { null };
            var sb = new StringBuilder("ui: " + name);
            foreach (object a in args) sb.Append(' ').Append(Json.Write(a));
            string line = sb.ToString(), last;
            if (lastPrinted.TryGetValue(name, out last) && last == line) return;
            lastPrinted[name] = line;
            UnityPlayer.Player.Print(line);
        }

        // A lone array argument stays one argument, as the middleware's typed overloads keep it.
        public void TriggerEvent<T1>(string name, T1 a1) { TriggerEvent(name, new object[] { a1 }); }

        public bool IsMouseOnView() { return false; }
        public void IssueMouseOnUIQuery(float x, float y) { }
        public void FetchMouseOnUIQuery() { }

        internal Delegate Find(string name)
        {
            BoundEventHandle h;
            return calls.TryGetValue(name, out h) ? h.Handler : null;
        }

        internal void Clear() { calls.Clear(); }
    }

    /// <summary>JSON for the printed events and the typed input lines, through LitJson where it can.</summary>
    static class Json
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>LitJson writes no bare value, so each goes in a one-element array; what it cannot
        /// write (a Vector2, whose normalized recurses) falls back to the public fields.</summary>
        public static string Write(object o, int depth = 0)
        {
            if (o == null) return "null";
            try { string s = JsonMapper.ToJson(new object[] { o }); return s.Substring(1, s.Length - 2); }
            catch (Exception) { }
            if (depth > 8) return Quote(o.ToString());
            if (o is IDictionary)
            {
                var d = (IDictionary)o;
                return "{" + string.Join(",", d.Keys.Cast<object>().Select(k => Quote("" + k) + ":" + Write(d[k], depth + 1))) + "}";
            }
            if (o is IEnumerable) return "[" + string.Join(",", ((IEnumerable)o).Cast<object>().Select(e => Write(e, depth + 1))) + "]";
            FieldInfo[] fields = o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            if (fields.Length == 0) return Quote(o.ToString());
            return "{" + string.Join(",", fields.Select(f => Quote(f.Name) + ":" + Write(f.GetValue(o), depth + 1))) + "}";
        }

        static string Quote(string s) { return Write(s); }

        /// <summary>Splits at white space outside double quotes and brackets.</summary>
        public static List<string> Split(string s)
        {
            var list = new List<string>();
            int i = 0;
            while (true)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i >= s.Length) return list;
                int start = i, depth = 0;
                bool quoted = false;
                for (; i < s.Length; i++)
                {
                    char c = s[i];
                    if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; }
                    else if (c == '"') quoted = true;
                    else if (c == '{' || c == '[') depth++;
                    else if (c == '}' || c == ']') { if (--depth < 0) break; }
                    else if (depth == 0 && char.IsWhiteSpace(c)) break;
                }
                if (quoted || depth != 0) throw new FormatException("unbalanced quotes or brackets: " + s.Substring(start));
                list.Add(s.Substring(start, i - start));
            }
        }

        public static string Unquote(string token)
        {
            return ((string[])JsonMapper.ToObject("[" + token + "]", typeof(string[])))[0];
        }

        /// <summary>A JSON value as the type; a string or enum may also be given without quotes.</summary>
        public static object Read(string token, Type t)
        {
            Type under = Nullable.GetUnderlyingType(t);
            if (token == "null")
            {
                if (t.IsValueType && under == null) throw new FormatException("null");
                return null;
            }
            if (under != null) t = under;
            bool quoted = token.StartsWith("\"");
            if (t == typeof(string)) return quoted ? Unquote(token) : token;
            if (t.IsEnum) return Enum.Parse(t, quoted ? Unquote(token) : token);
            if (t == typeof(bool))
            {
                if (token == "true" || token == "false") return token == "true";
                throw new FormatException(token);
            }
            if (t == typeof(float) || t == typeof(double))
                return Convert.ChangeType(double.Parse(token, NumberStyles.Float, Inv), t, Inv);
            if ((t.IsPrimitive && t != typeof(char)) || t == typeof(decimal))
            {
                decimal d = decimal.Parse(token, NumberStyles.Float, Inv);
                if (d != decimal.Truncate(d)) throw new FormatException(token);
                return Convert.ChangeType(d, t, Inv);
            }
            return ((Array)JsonMapper.ToObject("[" + token + "]", t.MakeArrayType())).GetValue(0);
        }
    }
}
