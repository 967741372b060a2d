// One run of the game: the frame loop, the scenes' builders and the typed commands (wait, Type[#n].Method args, screen, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    public sealed class GameHost
    {
        public GameHost(string saveDir, IDictionary<string, string> remote)
        {
            EngineHost.Reset();
            GameServer.LeaderboardServer.Install();
            GameData.Reset();
            Directory.CreateDirectory(saveDir);
            Application.persistentDataPath = System.IO.Path.GetFullPath(saveDir);
            foreach (var pair in remote) RemoteSettings.SetValue(pair.Key, pair.Value);
            Scenes.Register();
            SceneManager.LoadScene(0);
        }

        public bool Quitted
        {
            get { return EngineHost.QuitRequested; }
        }

        public List<Exception> Exceptions
        {
            get { return EngineHost.Exceptions; }
        }

        public void Quit()
        {
            Application.Quit();
        }

        public void Wait(float seconds)
        {
            EngineHost.RunSeconds(seconds);
        }

        // Runs one typed line; returns what it prints.
        public string Execute(string line)
        {
            if (line.TrimStart().StartsWith("#")) return null;
            List<string> words = Tokens(line);
            if (words.Count == 0) return null;
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    return null;
                case "screen":
                    return Screen();
                case "quit":
                    Quit();
                    return null;
            }
            int dot = words[0].LastIndexOf('.');
            if (dot < 0) throw new ArgumentException("unknown command: " + words[0]);
            object result = Call(words[0].Substring(0, dot), words[0].Substring(dot + 1), words.Skip(1).ToList());
            return result == null ? null : result.ToString();
        }

        private static List<string> Tokens(string line)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                if (ch == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (any || current.Length > 0) words.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else current.Append(ch);
            }
            if (any || current.Length > 0) words.Add(current.ToString());
            return words;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly a in new[] { typeof(SceneLoader).Assembly, typeof(GameObject).Assembly })
            {
                Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && !x.IsNested) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            throw new ArgumentException("no type " + name);
        }

        // "Type" or "Type#n": the n-th active instance (first by default).
        public static Object Find(string spec)
        {
            string[] parts = spec.Split('#');
            Type type = FindType(parts[0]);
            int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            Object[] found = Object.FindObjectsOfType(type);
            if (n >= found.Length) throw new ArgumentException("no active " + spec);
            return found[n];
        }

        public object Call(string target, string method, List<string> args)
        {
            Type type = FindType(target.Split('#')[0]);
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == method && x.GetParameters().Length >= args.Count)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            if (m == null) throw new ArgumentException("no method " + target + "." + method + " taking " + args.Count + " arguments");
            object instance = m.IsStatic ? null : Find(target);
            ParameterInfo[] ps = m.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                values[i] = i < args.Count ? Parse(args[i], ps[i].ParameterType) : Missing(ps[i]);
            try
            {
                return m.Invoke(instance, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static object Missing(ParameterInfo p)
        {
            if (p.HasDefaultValue) return p.DefaultValue;
            Type t = p.ParameterType;
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
            return null;
        }

        private static object Parse(string text, Type t)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (t == typeof(string)) return text;
            if (t.IsEnum) return Enum.Parse(t, text);
            if (t == typeof(bool)) return bool.Parse(text);
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(double.Parse(text, inv), t, inv);
            if (t == typeof(GameObject)) return ((Component)Find(text)).gameObject;
            if (typeof(Object).IsAssignableFrom(t)) return Find(text);
            throw new ArgumentException("cannot pass " + text + " as " + t.Name);
        }

        // What is on screen: every active text with its object path, then the buttons.
        public string Screen()
        {
            var sb = new StringBuilder();
            foreach (Component c in Object.FindObjectsOfType<Component>())
            {
                if (c is Behaviour b && !b.enabled) continue;
                string text = ScreenText(c);
                if (text != null) sb.AppendLine(Path(c.transform) + ": " + text.Replace("\n", " / "));
            }
            foreach (Component c in Object.FindObjectsOfType<Component>())
            {
                string button = ScreenButton(c);
                if (button != null) sb.AppendLine("[button] " + Path(c.transform) + button);
            }
            return sb.ToString().TrimEnd();
        }

        internal static string Path(Transform t)
        {
            return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
        }

        private static string ScreenText(Component c)
        {
            if (c is UnityEngine.UI.Text text) return text.text;
            if (c is TMPro.TMP_Text tmp) return tmp.text;
            return null;
        }

        private static string ScreenButton(Component c)
        {
            if (!(c is UnityEngine.UI.Button b)) return null;
            return b.isActiveAndEnabled && b.interactable ? "" : " (off)";
        }
    }
}
