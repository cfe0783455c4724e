// Stand-in for the Unity engine's Resources and asset deserialization. Resources.Load(path) reads
// Resources/<path>.json beside the program: a view (the plain form of a prefab) gives a kept template GameObject,
// any other file gives an asset of the asked type filled from its fields; a Sprite, AudioClip or AnimationClip with
// no file is a blank placeholder of that name (missing art). Unset references of a view's scripts are bound by name
// to its descendants, as the engine's deserialization leaves them wired.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return ViewLoader.Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return ViewLoader.Load(path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)ViewLoader.Load(path, typeof(T));
        }
    }

    internal static class ViewLoader
    {
        internal sealed class Wire
        {
            public UnityEventBase Event;
            public Component Owner;
            public string Spec;
        }

        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private const BindingFlags k_Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Load(string path, Type type)
        {
            if (!s_Cache.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (File.Exists(file))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        JsonElement root = doc.RootElement;
                        if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _))
                        {
                            asset = LoadView(root);
                        }
                        else
                        {
                            asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                            asset.name = Path.GetFileName(path);
                            Fill(asset, root, null);
                        }
                    }
                }
                else if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(AnimationClip))
                {
                    // Unity's Resources.Load returns null when a path has no asset, but this stub
                    // gives a blank object of the asked type for these three types.
                    asset = (Object)Activator.CreateInstance(type);
                    asset.name = Path.GetFileName(path);
                }
                else
                {
                    return null;
                }
                s_Cache[path] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static GameObject LoadView(JsonElement root)
        {
            bool wasLoading = Host.s_Loading;
            Host.s_Loading = true;
            try
            {
                List<KeyValuePair<Component, JsonElement>> values = new List<KeyValuePair<Component, JsonElement>>();
                GameObject go = BuildNode(root, null, values);
                List<Wire> wires = new List<Wire>();
                foreach (KeyValuePair<Component, JsonElement> kv in values)
                {
                    Fill(kv.Key, kv.Value, wires);
                }
                foreach (Wire wire in wires)
                {
                    Connect(go, wire);
                }
                Bind(go);
                return go;
            }
            finally
            {
                Host.s_Loading = wasLoading;
            }
        }

        private static GameObject BuildNode(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> values)
        {
            GameObject go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            go.transform.SetParent(parent);
            foreach (JsonProperty p in node.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "name":
                        break;
                    case "active":
                        go.m_ActiveSelf = p.Value.GetBoolean();
                        break;
                    case "position":
                        go.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3));
                        break;
                    case "rotation":
                        go.transform.eulerAngles = (Vector3)Convert(p.Value, typeof(Vector3));
                        break;
                    case "components":
                        foreach (JsonProperty c in p.Value.EnumerateObject())
                        {
                            values.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(FindType(c.Name)), c.Value));
                        }
                        break;
                    case "children":
                        foreach (JsonElement child in p.Value.EnumerateArray())
                        {
                            BuildNode(child, go.transform, values);
                        }
                        break;
                    default:
                        throw new FormatException("View node '" + go.name + "' has an unknown key '" + p.Name + "'");
                }
            }
            return go;
        }

        private static Type FindType(string name)
        {
            if (!s_Types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                s_Types[name] = type ?? throw new FormatException("No component type '" + name + "'");
            }
            return type;
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                // Any field is found, whether public or private and with or without
                // SerializeField, and so is any writable property, whereas Unity's deserializer
                // writes only public or SerializeField fields and never properties.
                FieldInfo f = t.GetField(name, k_Members | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
                PropertyInfo p = t.GetProperty(name, k_Members | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>Sets the target's members from a JSON object; event members of a view are wired afterwards.</summary>
        internal static void Fill(object target, JsonElement obj, List<Wire> wires)
        {
            foreach (JsonProperty p in obj.EnumerateObject())
            {
                MemberInfo m = FindMember(target.GetType(), p.Name);
                if (m == null)
                {
                    // A key with no matching member throws here, whereas Unity's deserializer
                    // silently skips data for fields that no longer exist.
                    throw new FormatException(target.GetType().Name + " has no field '" + p.Name + "'");
                }
                FieldInfo f = m as FieldInfo;
                Type type = f != null ? f.FieldType : ((PropertyInfo)m).PropertyType;
                if (wires != null && typeof(UnityEventBase).IsAssignableFrom(type))
                {
                    UnityEventBase ev = (UnityEventBase)(f != null ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target));
                    wires.Add(new Wire { Event = ev, Owner = (Component)target, Spec = p.Value.GetString() });
                    continue;
                }
                object value = Convert(p.Value, type);
                if (f != null)
                {
                    f.SetValue(target, value);
                }
                else
                {
                    ((PropertyInfo)m).SetValue(target, value);
                }
            }
        }

        private static object Convert(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (t == typeof(string))
            {
                return v.GetString();
            }
            if (t == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (t.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            }
            if (t == typeof(int) || t == typeof(long) || t == typeof(float) || t == typeof(double))
            {
                return System.Convert.ChangeType(v.GetDouble(), t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return Load(v.GetString(), t) ?? throw new FormatException("No resource '" + v.GetString() + "' of type " + t.Name);
            }
            float[] n = v.ValueKind == JsonValueKind.Array && v.EnumerateArray().All(e => e.ValueKind == JsonValueKind.Number)
                ? v.EnumerateArray().Select(e => e.GetSingle()).ToArray() : null;
            if (t == typeof(Vector3))
            {
                return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
            }
            if (t == typeof(Vector2))
            {
                return new Vector2(n[0], n[1]);
            }
            if (t == typeof(Color))
            {
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            }
            if (t == typeof(AnimationCurve))
            {
                return new AnimationCurve(v.EnumerateArray().Select(k => new Keyframe(k[0].GetSingle(), k[1].GetSingle())).ToArray());
            }
            if (t.IsArray)
            {
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    a.SetValue(Convert(items[i], t.GetElementType()), i);
                }
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(Convert(item, t.GetGenericArguments()[0]));
                }
                return list;
            }
            object obj = Activator.CreateInstance(t, true);
            Fill(obj, v, null);
            return obj;
        }

        /// <summary>"Method" or "Method(arg)": a method of the nearest component, from the owner's object up, that has it.</summary>
        private static void Connect(GameObject view, Wire wire)
        {
            string spec = wire.Spec;
            int open = spec.IndexOf('(');
            string method = open < 0 ? spec : spec.Substring(0, open);
            string arg = open < 0 ? null : spec.Substring(open + 1, spec.Length - open - 2);
            bool dynamic = wire.Event.GetType().BaseType.IsGenericType;
            for (Transform t = wire.Owner.transform; t != null; t = t.m_Parent)
            {
                foreach (Component c in t.gameObject.m_Components)
                {
                    MethodInfo m = c.GetType().GetMethods(k_Members).FirstOrDefault(x => x.Name == method
                        && x.GetParameters().Length == (arg != null || dynamic ? 1 : 0));
                    if (m == null)
                    {
                        continue;
                    }
                    object[] args = arg == null ? null : new[] { Argument(view, arg, m.GetParameters()[0].ParameterType) };
                    wire.Event.m_Calls.Add(new PersistentCall { target = c, method = m, args = args });
                    return;
                }
            }
            throw new FormatException("No method '" + spec + "' above '" + wire.Owner.name + "'");
        }

        private static object Argument(GameObject view, string arg, Type type)
        {
            if (type == typeof(int))
            {
                return int.Parse(arg);
            }
            if (type == typeof(string))
            {
                return arg;
            }
            Transform node = view.transform.name == arg ? view.transform : FindDescendant(view.transform, arg);
            return type == typeof(GameObject) ? (object)node.gameObject : node.gameObject.GetComponent(type);
        }

        private static Transform FindDescendant(Transform t, string name)
        {
            foreach (Transform child in t.m_Children)
            {
                if (child.gameObject.name == name)
                {
                    return child;
                }
                Transform found = FindDescendant(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Binds each unset reference of the view's scripts to the first descendant named like the field (its
        /// component added when missing; an array to that node's children), making a blank child where none is.
        /// </summary>
        private static void Bind(GameObject view)
        {
            Queue<Component> queue = new Queue<Component>(view.GetComponentsInChildren<Component>(true));
            while (queue.Count > 0)
            {
                Component c = queue.Dequeue();
                if (c.GetType().Namespace != null && c.GetType().Namespace.StartsWith("UnityEngine"))
                {
                    continue;
                }
                foreach (FieldInfo f in Host.SerializedFields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if ((Object)f.GetValue(c) == null)
                        {
                            f.SetValue(c, BindOne(c, f.Name, ft, queue));
                        }
                    }
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        Array current = (Array)f.GetValue(c);
                        if (current == null || current.Length == 0)
                        {
                            f.SetValue(c, BindArray(c, f.Name, ft.GetElementType(), queue));
                        }
                    }
                    else if (ft == typeof(AnimationCurve) && f.GetValue(c) == null)
                    {
                        f.SetValue(c, new AnimationCurve());
                    }
                }
            }
        }

        private static bool IsNodeType(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        }

        private static Transform NodeFor(Component c, string name)
        {
            Transform node = FindDescendant(c.transform, name);
            if (node == null)
            {
                // Unity leaves a reference that the data doesn't set as null, but this stub makes
                // an empty child named after the field under the script's own object.
                node = new GameObject(name).transform;
                node.SetParent(c.transform);
            }
            return node;
        }

        private static object BindOne(Component c, string name, Type type, Queue<Component> queue)
        {
            if (!IsNodeType(type))
            {
                // Unity would leave these fields null, but here an unset Sprite, AudioClip or
                // AnimationClip gets the asset at Placeholder/<field name>, which is a blank
                // object when that file is absent; other asset types stay null.
                return type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(AnimationClip)
                    ? Load("Placeholder/" + name, type) : null;
            }
            return As(NodeFor(c, name), type, queue);
        }

        private static Array BindArray(Component c, string name, Type type, Queue<Component> queue)
        {
            if (!IsNodeType(type))
            {
                return Array.CreateInstance(type, 0);
            }
            Transform node = NodeFor(c, name);
            Array a = Array.CreateInstance(type, node.childCount);
            for (int i = 0; i < node.childCount; i++)
            {
                a.SetValue(As(node.GetChild(i), type, queue), i);
            }
            return a;
        }

        private static object As(Transform node, Type type, Queue<Component> queue)
        {
            if (type == typeof(GameObject))
            {
                return node.gameObject;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return node;
            }
            Component existing = node.gameObject.GetComponent(type);
            if (existing == null && !type.IsAbstract)
            {
                // Unity never adds a component to satisfy a reference, but this stub adds it and
                // queues it, so Bind also fills that new component's own unset references.
                existing = node.gameObject.AddComponent(type);
                queue.Enqueue(existing);
            }
            return existing;
        }
    }
}
