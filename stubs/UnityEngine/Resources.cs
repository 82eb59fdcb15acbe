// Stand-in for the Unity engine's Resources: builds ScriptableObjects and prefabs from <program>/Resources/<path>.json, one cached instance per path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return g.GetComponent<T>();
            return o as T;
        }

        public static Object Load(string path)
        {
            path = path.Trim('/');
            if (cache.TryGetValue(path, out var hit)) return hit;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            var j = JObject.Parse(File.ReadAllText(file));
            return Headless.Prefab<Object>(() =>
            {
                string fileName = path.Split('/').Last();
                if ((j["$type"] ?? j["type"]) == null)
                {
                    var pending = new List<(Component, JObject)>();
                    var g = BuildObject(j, null, pending, fileName);
                    cache[path] = g;
                    foreach (var (c, spec) in pending) Populate(c, spec, g);
                    foreach (var (c, _) in pending) if (!Cloner.IsEngine(c.GetType())) Cloner.ApplyDefaults(c, 0);
                    return g;
                }
                var o = (Object)Activator.CreateInstance(FindType((string)(j["$type"] ?? j["type"])), true);
                o.name = fileName;
                cache[path] = o;
                Populate(o, j, null);
                if (!Cloner.IsEngine(o.GetType())) Cloner.ApplyDefaults(o, 0);
                return o;
            });
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path.Trim('/'));
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Root, f).Replace('\\', '/')[..^5])).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// Only drops the cached instance, so the next Load builds a fresh one; Unity frees the
        /// asset's memory and rejects GameObjects and components.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(k);
        }

        internal static void ClearCache() => cache.Clear();

        static GameObject BuildObject(JObject j, Transform parent, List<(Component, JObject)> pending, string defaultName)
        {
            var g = new GameObject((string)j["name"] ?? defaultName) { activeField = (bool?)j["active"] ?? true, layer = (int?)j["layer"] ?? 0 };
            if (parent != null) g.tr.SetParent(parent, false);
            foreach (JObject spec in (JArray)j["components"] ?? new JArray())
            {
                var type = FindType((string)spec["type"]);
                var c = g.comps.Find(x => x.GetType() == type && !pending.Any(p => p.Item1 == x)) ?? g.AddComponent(type);
                pending.Add((c, spec));
            }
            foreach (JObject ch in (JArray)j["children"] ?? new JArray()) BuildObject(ch, g.tr, pending, "GameObject");
            return g;
        }

        internal static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var t)) return t;
                var asms = AppDomain.CurrentDomain.GetAssemblies();
                t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                    ?? asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                        .FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x))
                    ?? throw new ArgumentException("Unknown asset type " + name);
                return types[name] = t;
            }
        }

        static void Populate(object target, JObject spec, GameObject root)
        {
            foreach (var p in spec.Properties())
            {
                if (p.Name == "$type" || (p.Name == "type" && spec["$type"] == null)) continue;
                for (var t = target.GetType(); t != null; t = t.BaseType)
                {
                    var f = t.GetField(p.Name, All);
                    if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, root)); break; }
                    var pr = t.GetProperty(p.Name, All);
                    if (pr != null && pr.CanWrite) { pr.SetValue(target, Convert(p.Value, pr.PropertyType, root)); break; }
                }
            }
        }

        static object Convert(JToken tok, Type t, GameObject root)
        {
            if (tok.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(t)) return Ref((string)tok, t, root);
            if (t.IsArray && tok is JArray arr)
            {
                var a = Array.CreateInstance(t.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], t.GetElementType(), root), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && tok is JArray arr2)
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in arr2) l.Add(Convert(x, t.GetGenericArguments()[0], root));
                return l;
            }
            if (tok is JObject o && !Cloner.IsEngine(t) && Cloner.IsSer(t) && !t.IsPrimitive && !t.IsGenericType)
            {
                object v = Cloner.New(t);
                Populate(v, o, root);
                Cloner.ApplyDefaults(v, 1);
                return v;
            }
            if (tok.Type == JTokenType.Integer && t.GetMethod("op_Implicit", new[] { typeof(int) }) is MethodInfo conv && conv.ReturnType == t)
                return conv.Invoke(null, new object[] { (int)tok });
            return tok.ToObject(t);
        }

        static object Ref(string s, Type t, GameObject root)
        {
            Object o;
            // "#Path:Type" names the component of that type on the object at Path ("#" is the root).
            int colon = s.IndexOf(':');
            if (s.StartsWith("#") && colon > 0) (t, s) = (FindType(s.Substring(colon + 1)), s.Substring(0, colon));
            if (s.StartsWith("#")) o = s.Length == 1 ? root : root?.tr.Find(s.Substring(1))?.go;
            else o = Load(s);
            if (o == null || t.IsInstanceOfType(o)) return o;
            return o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;
        }
    }
}
