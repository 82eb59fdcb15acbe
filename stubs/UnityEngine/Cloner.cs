// Stand-in for the Unity engine's Instantiate: copies a GameObject hierarchy with its components' serialized fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        internal static bool IsSer(Type t) => t.IsDefined(typeof(SerializableAttribute), false);
        static bool IsEvent(Type t) => t.Namespace == "UnityEngine.Events";

        /// <summary>
        /// Nested containers such as a list of lists or a jagged array pass this check, although
        /// Unity's serializer does not serialize them.
        /// </summary>
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return IsEngine(t) || IsSer(t);
        }

        internal static List<FieldInfo> Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var list)) return list;
                list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                    && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && !typeof(Transform).IsAssignableFrom(t); t = t.BaseType)
                    foreach (var f in t.GetFields(All))
                    {
                        if (IsEngine(t) ? !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            : !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType))
                            list.Add(f);
                    }
                return fieldCache[type] = list;
            }
        }

        internal static object Default(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // Nested serializable objects are built only down to depth 6 here (copies stop at 8),
            // while Unity's serializer goes to 10 levels.
            if (depth > 6 || t.IsValueType || t.IsAbstract || IsEngine(t) || typeof(Object).IsAssignableFrom(t) || !IsSer(t) || !SerializableType(t)) return null;
            var o = New(t);
            ApplyDefaults(o, depth + 1);
            return o;
        }

        internal static void ApplyDefaults(object o, int depth)
        {
            foreach (var f in Fields(o.GetType()))
                if (!IsEngine(f.DeclaringType) && f.GetValue(o) == null) f.SetValue(o, Default(f.FieldType, depth));
        }

        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);

        static object Copy(object v, Type declared, Dictionary<object, object> map, bool engine, int depth)
        {
            if (v == null) return engine ? null : Default(declared, depth);
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                var et = t.GetElementType();
                var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), et, map, engine, depth + 1), i);
                return r;
            }
            if (v is IList l && t.IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in l) r.Add(Copy(x, t.GetGenericArguments()[0], map, engine, depth + 1));
                return r;
            }
            if (v is IDictionary d && t.IsGenericType)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) r[e.Key] = Copy(e.Value, t.GetGenericArguments()[1], map, engine, depth + 1);
                return r;
            }
            if (depth > 8 || (IsEngine(t) && t.IsValueType) || !(IsEngine(t) || IsSer(t))) return v;
            var c = New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledField = sb.enabledField;
            foreach (var f in Fields(src.GetType()))
            {
                // Event fields are never copied from the original: the clone keeps the instance
                // its constructor made, or gets a new empty one, so listeners set on the original
                // are lost, whereas Unity's Instantiate copies a UnityEvent's persistent
                // listeners.
                if (IsEvent(f.FieldType)) { if (f.GetValue(dst) == null) f.SetValue(dst, Activator.CreateInstance(f.FieldType)); continue; }
                f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, IsEngine(f.DeclaringType), depth));
            }
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs, Transform parent)
        {
            var g = new GameObject(src.name) { activeField = src.activeField, layer = src.layer };
            if (src.tr is RectTransform) g.AddComponent(typeof(RectTransform));
            g.tr.CopyValues(src.tr);
            map[src] = g;
            map[src.tr] = g.tr;
            if (parent != null) { g.tr.parentTr = parent; parent.children.Add(g.tr); }
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in src.tr.children) Build(ch.go, map, pairs, g.tr);
            return g;
        }

        internal static Object Clone(Object original, Transform parent, bool stays, (Vector3 pos, Quaternion rot)? place)
        {
            var root = original as GameObject ?? (original as Component)?.go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (root == null)
            {
                var so = (Object)New(original.GetType());
                CopyFields(original, so, map, 0);
                so.name = original.name + "(Clone)";
                return so;
            }
            var pairs = new List<(Component, Component)>();
            bool prev = Headless.buildingAsset;
            Headless.buildingAsset = false;
            GameObject copy;
            try { copy = Build(root, map, pairs, null); }
            finally { Headless.buildingAsset = prev; }
            copy.name = root.name + "(Clone)";
            copy.hold = true;
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            var t = copy.tr;
            if (place == null && (parent == null || stays) && root.tr.parentTr != null)
            {
                t.position = root.tr.position;
                t.rotation = root.tr.rotation;
                t.localScale = root.tr.lossyScale;
            }
            if (parent != null) t.SetParent(parent, stays);
            if (place != null) { t.position = place.Value.pos; t.rotation = place.Value.rot; }
            copy.hold = false;
            GameObject.Refresh(copy);
            return original is GameObject ? copy : (Object)map[original];
        }
    }
}
