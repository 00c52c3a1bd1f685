// Stand-in for Unity's asset and data APIs (UnityEngine): Resources with its text prefab format,
// TextAsset, Sprite, PlayerPrefs kept in a JSON file, and JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>A blank placeholder picture that only has a name.</summary>
    public class Sprite : Object
    {
        internal static readonly Dictionary<string, Sprite> named = new Dictionary<string, Sprite>();
        internal static Sprite Named(string name) =>
            named.TryGetValue(name, out var s) ? s : named[name] = new Sprite { name = name };
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static string Root(string folder) => Path.Combine(AppContext.BaseDirectory, folder);

        /// <summary>
        /// TextAsset from path.txt, GameObject from path.prefab (an asset: its components don't run),
        /// Sprite by name; null when there is no such file.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            // Any path gives a Sprite here, one per file name whatever folder it names; Unity's
            // Resources.Load gives null when there is no such sprite asset.
            if (typeof(T) == typeof(Sprite)) return Sprite.Named(Path.GetFileName(path)) as T;
            // Only .txt files become TextAssets here; Unity also loads other text files, such as
            // .json, .csv and .bytes, as TextAssets.
            string file = Path.Combine(Root("Resources"), path + (typeof(T) == typeof(GameObject) ? ".prefab" : ".txt"));
            if (loaded.TryGetValue(file, out var o)) return o as T;
            if (!File.Exists(file)) return null;
            string text = File.ReadAllText(file);
            o = typeof(T) == typeof(GameObject) ? Prefab.Parse(text) : new TextAsset { name = Path.GetFileName(path), text = text };
            loaded[file] = o;
            return o as T;
        }
    }

    /// <summary>Reads the text prefab format: one object a line, two spaces of indent a level.</summary>
    static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Parse(string text)
        {
            var stack = new List<GameObject>();
            GameObject root = null;
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                if (raw.Trim().Length == 0 || raw.Trim().StartsWith("#")) continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                int colon = raw.IndexOf(':');
                string[] head = (colon < 0 ? raw : raw.Substring(0, colon)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var specs = colon < 0 ? new List<string>() : SplitTop(raw.Substring(colon + 1), ',');
                var parent = depth > 0 ? stack[depth - 1] : null;
                bool rect = parent?.transform is RectTransform || head.Any(h => h.StartsWith("@size="))
                    || specs.Any(s => TypeOf(Name(s))?.Namespace == "UnityEngine.UI");
                var go = new GameObject(head[0], rect, true);
                var t = go.transform;
                if (parent != null) { t._parent = parent.transform; parent.transform.children.Add(t); }
                else root = go;
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (var h in head.Skip(1))
                {
                    string key = h.Split('=')[0], val = h.Substring(key.Length).TrimStart('=');
                    switch (key)
                    {
                        case "@pos": t.localPosition = (Vector3)Convert(val, typeof(Vector3)); break;
                        case "@rot": t.localEulerAngles = (Vector3)Convert(val, typeof(Vector3)); break;
                        case "@scale": t.localScale = (Vector3)Convert(val, typeof(Vector3)); break;
                        case "@size": ((RectTransform)t).sizeDelta = (Vector2)Convert(val, typeof(Vector2)); break;
                        case "@tag": go.tag = val; break;
                        case "@layer": go.layer = int.Parse(val); break;
                        case "@off": go._active = false; break;
                    }
                }
                foreach (var spec in specs) AddComponent(go, spec.Trim());
            }
            return root;
        }

        static string Name(string spec) => spec.Split('(')[0].Trim();

        static Type TypeOf(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(x => x.Name == name && x.IsSubclassOf(typeof(Component)));
            return types[name] = t;
        }

        static void AddComponent(GameObject go, string spec)
        {
            var type = TypeOf(Name(spec));
            if (type == null) { Debug.LogError("Prefab: no component " + Name(spec)); return; }
            var c = (Component)Activator.CreateInstance(type, true);
            go.Attach(c);
            int open = spec.IndexOf('(');
            if (open < 0) return;
            foreach (var pair in SplitTop(spec.Substring(open + 1, spec.LastIndexOf(')') - open - 1), ';'))
            {
                int eq = pair.IndexOf('=');
                string member = pair.Substring(0, eq).Trim(), value = pair.Substring(eq + 1).Trim();
                for (var t = type; t != null; t = t.BaseType)
                {
                    const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    var f = t.GetField(member, all);
                    var p = f == null ? t.GetProperty(member, all) : null;
                    if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); break; }
                    if (p != null) { p.SetValue(c, Convert(value, p.PropertyType)); break; }
                }
            }
        }

        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            if (s.Substring(start).Trim().Length > 0) parts.Add(s.Substring(start));
            return parts;
        }

        static object Convert(string v, Type type)
        {
            float[] F() => v.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector3)) { var f = F(); return new Vector3(f[0], f[1], f[2]); }
            if (type == typeof(Vector2)) { var f = F(); return new Vector2(f[0], f[1]); }
            if (type == typeof(Color))
            {
                float B(int i) => System.Convert.ToInt32(v.Substring(1 + i * 2, 2), 16) / 255f;
                return new Color(B(0), B(1), B(2), v.Length > 7 ? B(3) : 1);
            }
            if (type == typeof(Sprite)) return Sprite.Named(v);
            if (type.IsEnum) return Enum.Parse(type, v);
            return System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Kept in a JSON file: PLAYERPREFS_PATH, or playerprefs.json in the working folder.</summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, string> strings = new(); }
        static Store store;
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p.Length > 0 ? p : "playerprefs.json";

        static Store Data => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), JsonUtility.options) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data.ints[key] = value;
        public static void SetString(string key, string value) => Data.strings[key] = value;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, JsonUtility.options));
        internal static void Reload() => store = null;
    }

    /// <summary>Public fields of plain classes, lists included; properties are left out as in Unity.</summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object) return;
                        // Only public fields are written here, nested classes need no Serializable
                        // attribute and dictionaries are written too; Unity's JsonUtility also
                        // writes private fields marked SerializeField, skips nested classes
                        // without Serializable and leaves dictionaries out.
                        foreach (var p in info.Properties.Where(p => !(p.AttributeProvider is FieldInfo)).ToList()) info.Properties.Remove(p);
                    }
                }
            }
        };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
