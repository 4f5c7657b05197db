// Stand-in for the Unity engine (UnityEngine): Resources and TextAsset. Text assets are files under EngineHost.ResourcesPath;
// a prefab is a blank placeholder GameObject (an asset, not in the scene), given components, fields and layers by
// <ResourcesPath>/prefabs.txt where that file has a [path] section for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> Cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>A text file as a TextAsset; else a prefab (untyped or GameObject); else a blank asset of the type asked.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (Cache.TryGetValue(key, out var cached) && cached) return cached;
            Object result = null;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var text = ReadText(path);
            bool untyped = systemTypeInstance == typeof(Object);
            if (text != null && (untyped || systemTypeInstance == typeof(TextAsset)))
                result = new TextAsset(text) { name = name };
            else if (untyped || systemTypeInstance == typeof(GameObject))
                result = PrefabFile.Build(path, name);
            else if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract
                     && !typeof(Component).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(TextAsset))
            {
                // Any other non-abstract, non-Component Object type gives a fresh blank instance
                // even when nothing exists at the path, where Unity returns null for a missing
                // asset.
                result = (Object)Activator.CreateInstance(systemTypeInstance, true);
                result.name = name;
            }
            return Cache[key] = result;
        }

        static string ReadText(string path)
        {
            // The path is tried first with .txt appended and then as given, but only if it has an
            // extension, so a file with any other extension is found only when the path includes
            // that extension; Unity takes paths without an extension and loads .json, .bytes and
            // other text files by their bare name.
            foreach (var file in new[] { Path.Combine(EngineHost.ResourcesPath, path + ".txt"), Path.Combine(EngineHost.ResourcesPath, path) })
                if (Path.HasExtension(file) && File.Exists(file)) return File.ReadAllText(file);
            return null;
        }

        internal static void Clear()
        {
            Cache.Clear();
            PrefabFile.Clear();
        }
    }

    /// <summary>A mistake in prefabs.txt: not logged like a script's exception but thrown to the host, to be seen.</summary>
    internal sealed class PrefabFileException : FormatException
    {
        internal PrefabFileException(string message, Exception inner = null) : base(message, inner) { }
    }

    // <ResourcesPath>/prefabs.txt: "[path]" opens a prefab's section; in it each line is "layer N" or
    // "TypeName member=value ...", optionally prefixed by "child/path: ". A mistake is an error naming the line.
    internal static class PrefabFile
    {
        static Dictionary<string, List<(int number, string text)>> _sections;
        static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        internal static void Clear() => _sections = null;

        internal static GameObject Build(string path, string name)
        {
            // A GameObject comes back for any path, and a path with no section in prefabs.txt
            // gives an empty one, where Unity's Resources.Load returns null when no prefab exists
            // at the path.
            var prefab = new GameObject(name, true) { isPlaceholder = true };
            if (Sections().TryGetValue(path, out var lines))
                foreach (var (number, text) in lines)
                {
                    try { ApplyLine(prefab, text); }
                    catch (Exception e) { throw LineError(number, text, e); }
                }
            return prefab;
        }

        static Dictionary<string, List<(int, string)>> Sections()
        {
            if (_sections != null) return _sections;
            _sections = new Dictionary<string, List<(int, string)>>();
            var file = Path.Combine(EngineHost.ResourcesPath, "prefabs.txt");
            if (!File.Exists(file)) return _sections;
            List<(int, string)> current = null;
            var lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i].Trim();
                if (line == "" || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var path = line.Substring(1, line.Length - 2).Trim();
                    if (!_sections.TryGetValue(path, out current)) _sections[path] = current = new List<(int, string)>();
                }
                else if (current == null) throw new PrefabFileException("prefabs.txt line " + (i + 1) + " (" + line + "): no [path] section opened before it");
                else current.Add((i + 1, line));
            }
            return _sections;
        }

        static void ApplyLine(GameObject prefab, string line)
        {
            var target = prefab;
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            if (colon > 0 && line.IndexOfAny(new[] { '=', '"' }, 0, colon) < 0)
            {
                target = prefab.transform.Find(line.Substring(0, colon).Trim()).gameObject;
                line = line.Substring(colon + 2);
            }
            var tokens = Tokenize(line);
            if (tokens[0] == "layer")
            {
                if (tokens.Count != 2) throw new FormatException("expected: layer N");
                target.layer = int.Parse(tokens[1], CultureInfo.InvariantCulture);
                return;
            }
            var type = FindType(tokens[0]);
            SetMembers(target.FindComponent(type) ?? target.AddComponent(type), tokens);
        }

        // The "[*]" section: members that every component of a type gets when it is added to a blank placeholder
        // (what blank art stands for), before a prefab's own line sets its values.
        internal static void ApplyDefaults(Component component)
        {
            if (!Sections().TryGetValue("*", out var lines)) return;
            foreach (var (number, text) in lines)
            {
                try
                {
                    var tokens = Tokenize(text);
                    if (FindType(tokens[0]).IsInstanceOfType(component)) SetMembers(component, tokens);
                }
                catch (Exception e) { throw LineError(number, text, e); }
            }
        }

        static PrefabFileException LineError(int number, string text, Exception e) =>
            new PrefabFileException("prefabs.txt line " + number + " (" + text.Trim() + "): " + e.Message, e);

        static void SetMembers(Component component, List<string> tokens)
        {
            foreach (var token in tokens.Skip(1))
            {
                int eq = token.IndexOf('=');
                if (eq <= 0) throw new FormatException("expected member=value, got '" + token + "'");
                SetMember(component, token.Substring(0, eq), token.Substring(eq + 1));
            }
        }

        // Whitespace separates tokens, except inside "double quotes".
        static List<string> Tokenize(string line)
        {
            var tokens = new List<string>();
            var current = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"') quoted = !quoted;
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (current.Length > 0) tokens.Add(current.ToString());
                    current.Clear();
                }
                else current.Append(c);
            }
            if (quoted) throw new FormatException("unclosed quote");
            if (current.Length > 0) tokens.Add(current.ToString());
            return tokens;
        }

        static Type FindType(string name)
        {
            if (Types.TryGetValue(name, out var found)) return found;
            var matches = Candidates(name);
            if (matches.Count == 0)
            {
                // An assembly the program references but has not loaded yet (the game's, in a test) may hold it.
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().ToArray())
                    foreach (var reference in asm.GetReferencedAssemblies())
                        try { Assembly.Load(reference); } catch (Exception) { }
                matches = Candidates(name);
            }
            if (matches.Count == 0) throw new FormatException("unknown component type '" + name + "'");
            if (matches.Count > 1) throw new FormatException("ambiguous component type '" + name + "': " + string.Join(", ", matches.Select(t => t.FullName)));
            return Types[name] = matches[0];
        }

        static List<Type> Candidates(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(LoadableTypes)
            .Where(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            .Distinct().ToList();

        static IEnumerable<Type> LoadableTypes(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // An instance field (public or private, in the class or a base), else a settable property.
        static void SetMember(Component component, string member, string text)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = component.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                var field = t.GetField(member, flags);
                if (field != null) { field.SetValue(component, Parse(text, field.FieldType)); return; }
            }
            var property = component.GetType().GetProperty(member, flags & ~BindingFlags.DeclaredOnly);
            if (property?.GetSetMethod(true) == null) throw new FormatException(component.GetType().Name + " has no field or settable property '" + member + "'");
            property.SetValue(component, Parse(text, property.PropertyType));
        }

        static object Parse(string text, Type type)
        {
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
            if (type == typeof(string)) return text;
            if (type == typeof(bool))
                return text == "true" ? true : text == "false" ? (object)false : throw new FormatException("'" + text + "' is not true or false");
            if (type.IsEnum)
            {
                long bits = 0;
                foreach (var part in text.Split('|'))
                {
                    if (!Enum.IsDefined(type, part.Trim())) throw new FormatException("'" + part + "' is not a member of " + type.Name);
                    bits |= Convert.ToInt64(Enum.Parse(type, part.Trim()));
                }
                return Enum.ToObject(type, bits);
            }
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(int)) return int.Parse(text, NumberStyles.Integer, inv);
            if (type == typeof(long)) return long.Parse(text, NumberStyles.Integer, inv);
            if (type == typeof(float)) return float.Parse(text, NumberStyles.Float, inv);
            if (type == typeof(double)) return double.Parse(text, NumberStyles.Float, inv);
            if (type == typeof(Vector2)) { var f = Floats(text, 2, 2); return new Vector2(f[0], f[1]); }
            if (type == typeof(Vector3)) { var f = Floats(text, 3, 3); return new Vector3(f[0], f[1], f[2]); }
            if (type == typeof(Color)) { var f = Floats(text, 3, 4); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f); }
            if (type == typeof(Rect)) { var f = Floats(text, 4, 4); return new Rect(f[0], f[1], f[2], f[3]); }
            if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)) return Resources.Load(text, type); // an asset by its path
            if (type.IsArray)
            {
                var items = Items(text, type.GetElementType());
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in Items(text, type.GetGenericArguments()[0])) list.Add(item);
                return list;
            }
            throw new FormatException("a value of type " + type.Name + " cannot be written here");
        }

        static List<object> Items(string text, Type elementType) =>
            text == "" ? new List<object>() : text.Split(';').Select(item => Parse(item, elementType)).ToList();

        static float[] Floats(string text, int min, int max)
        {
            var parts = text.Split(',');
            if (parts.Length < min || parts.Length > max) throw new FormatException("'" + text + "' needs " + (min == max ? "" + min : min + " or " + max) + " comma-separated numbers");
            return parts.Select(p => float.Parse(p, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
