// Stand-in for the Unity engine's player loop and for the device around it: Host is the host's part. It keeps the
// scene, sends the engine's messages (found by reflection, whatever their access), runs coroutines, Invoke timers
// and destroys frame by frame, copies objects for Instantiate, and shows the screen as text (the renderer's
// stand-in) and takes taps by object name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Seconds of one frame.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>Names of the clips played, in order.</summary>
        public static readonly List<string> Played = new List<string>();

        internal static bool s_Loading;
        internal static bool s_Building;

        private sealed class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        private sealed class Doom
        {
            public Object Target;
            public float At;
        }

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Timer> s_Invokes = new List<Timer>();
        private static readonly List<Doom> s_Destroys = new List<Doom>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return s_Objects.Where(go => !go.m_Destroyed).ToList();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                list.AddRange(go.m_Components.OfType<MonoBehaviour>());
            }
            return list;
        }

        private static bool Live(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        #region Messages
        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (!s_Methods.TryGetValue((type, name, argc), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                }
                s_Methods[(type, name, argc)] = found;
            }
            return found;
        }

        internal static object Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null)
            {
                return null;
            }
            // An exception thrown inside a message is rethrown to the caller, so a failing Start,
            // Update or LateUpdate stops the rest of Frame. Unity instead logs the exception and
            // goes on with the other scripts and later frames.
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        internal static void SendAwake(Component c)
        {
            if (c.m_Awoken)
            {
                return;
            }
            c.m_Awoken = true;
            Send(c, "Awake");
        }

        /// <summary>Wakes the components of an object that has become active, and of its active children.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy || go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                SendAwake(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }
        #endregion

        #region Frames
        /// <summary>One frame: Start, Update, coroutines, Invoke timers, LateUpdate, then the destroys that are due.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts exactly FrameTime (0.02 seconds), so deltaTime is always FrameTime
            // times timeScale and unscaledDeltaTime is always FrameTime; in Unity the frame time
            // varies with the actual frame rate.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;

            foreach (MonoBehaviour b in Behaviours())
            {
                if (Live(b) && b.m_Awoken && !b.m_Started)
                {
                    b.m_Started = true;
                    if (Send(b, "Start") is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Live(b) && b.m_Started)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                Step(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
            foreach (Timer t in s_Invokes.ToArray())
            {
                if (t.At <= Time.time && s_Invokes.Remove(t) && t.Owner != null)
                {
                    Send(t.Owner, t.Method);
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Live(b) && b.m_Started)
                {
                    Send(b, "LateUpdate");
                }
            }
            foreach (Doom d in s_Destroys.ToArray())
            {
                if (d.At <= Time.time && s_Destroys.Remove(d))
                {
                    DestroyNow(d.Target);
                }
            }
        }

        public static void Run(float seconds)
        {
            for (float t = FrameTime / 2f; t < seconds; t += FrameTime)
            {
                Frame();
            }
        }

        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                Send(b, "OnApplicationFocus", focus);
            }
        }

        public static void Pause(bool pause)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                Send(b, "OnApplicationPause", pause);
            }
        }

        /// <summary>Destroys every object of the scene, drops what is pending and restarts the clock: a fresh start for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            Played.Clear();
            Time.timeScale = 1f;
            Time.time = Time.realtimeSinceStartup = 0f;
        }
        #endregion

        #region Coroutines and timers
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == owner)
                {
                    co.m_Done = true;
                }
            }
        }

        private static void Step(Coroutine co)
        {
            if (co.m_Done || co.m_Frame == Time.frameCount)
            {
                return;
            }
            // A coroutine stops with its behaviour: destroyed or made inactive.
            if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
            {
                co.m_Done = true;
                return;
            }
            if (co.m_Wait != null && co.m_Wait())
            {
                return;
            }
            Advance(co);
        }

        private static void Advance(Coroutine co)
        {
            co.m_Frame = Time.frameCount;
            co.m_Wait = null;
            while (co.m_Stack.Count > 0 && !co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                // An exception inside a coroutine marks it done and is rethrown out of Frame or
                // StartCoroutine. Unity instead logs the exception, stops only that coroutine and
                // carries on with the frame.
                try
                {
                    more = top.MoveNext();
                }
                catch
                {
                    co.m_Done = true;
                    throw;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        float at = Time.time + w.m_Seconds;
                        co.m_Wait = () => Time.time < at;
                        return;
                    case WaitWhile w:
                        if (w.m_Predicate())
                        {
                            co.m_Wait = w.m_Predicate;
                            return;
                        }
                        continue;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    case Coroutine other:
                        co.m_Wait = () => !other.m_Done;
                        return;
                    default:
                        return;
                }
            }
            co.m_Done = true;
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_Invokes.Add(new Timer { Owner = owner, Method = method, At = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(t => ReferenceEquals(t.Owner, owner) && (method == null || t.Method == method));
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj != null)
            {
                s_Destroys.Add(new Doom { Target = obj, At = Time.time + delay });
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                }
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                if (c.m_Awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }
        #endregion

        #region Instantiate
        /// <summary>The fields the engine serializes: public or [SerializeField], not [NonSerialized], no delegates.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false)
                            && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                }
                fields = list.ToArray();
                s_Fields[type] = fields;
            }
            return fields;
        }

        /// <summary>Copies the object with its children and components; references inside the copy point at the copies.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original is Component comp ? comp.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = s_Building, wasLoading = s_Loading;
            s_Building = true;
            s_Loading = false;
            GameObject copy;
            try
            {
                copy = CloneTree(src, map);
                foreach (KeyValuePair<Object, Object> kv in map.ToArray())
                {
                    if (kv.Key is Component sc && !(sc is Transform))
                    {
                        foreach (FieldInfo f in SerializedFields(sc.GetType()))
                        {
                            f.SetValue(kv.Value, CopyValue(f.GetValue(sc), map));
                        }
                    }
                }
            }
            finally
            {
                s_Building = wasBuilding;
                s_Loading = wasLoading;
            }
            copy.name = src.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent);
            }
            AwakeTree(copy);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            dst.transform.eulerAngles = src.transform.eulerAngles;
            ((RectTransform)dst.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.m_Components)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(dst);
                    dst.m_Components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in src.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(dst.transform);
            }
            return dst;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase ev:
                    UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(ev.GetType(), true);
                    foreach (PersistentCall call in ev.m_Calls)
                    {
                        copy.m_Calls.Add(new PersistentCall { target = (Object)CopyValue(call.target, map), method = call.method, args = call.args });
                    }
                    return copy;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        na.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return na;
                case IList list when value.GetType().IsGenericType:
                    IList nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        nl.Add(CopyValue(item, map));
                    }
                    return nl;
                // Values that are not engine objects, events, arrays or generic lists are returned
                // as they are. A plain serializable class held in a field is therefore shared by
                // the original and the copy here, whereas Unity's Instantiate gives the copy its
                // own instance.
                default:
                    return value;
            }
        }
        #endregion

        #region Screen and taps
        private static bool IsEngineType(Type t)
        {
            return t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        /// <summary>The outermost object below the scene root that holds a script of the game: the window.</summary>
        private static string GroupOf(GameObject go)
        {
            string group = null;
            for (Transform t = go.transform; t.m_Parent != null; t = t.m_Parent)
            {
                if (t.gameObject.m_Components.Any(c => !IsEngineType(c.GetType())))
                {
                    group = t.gameObject.name;
                }
            }
            return (group ?? go.transform.Root().gameObject.name).Replace("(Clone)", string.Empty);
        }

        private static bool Shown(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.m_Parent)
            {
                if (t.localScale == Vector3.zero)
                {
                    return false;
                }
            }
            return go.activeInHierarchy;
        }

        /// <summary>Prints and returns the screen: each text (name: text) and tappable button ([name]) of the shown objects, by window.</summary>
        public static string Screen()
        {
            List<string> order = new List<string>();
            Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
            foreach (GameObject go in SceneObjects())
            {
                if (!Shown(go))
                {
                    continue;
                }
                List<string> items = new List<string>();
                Button button = go.GetComponent<Button>();
                if (button != null && button.enabled && button.interactable)
                {
                    items.Add("[" + go.name + "]");
                }
                Toggle toggle = go.GetComponent<Toggle>();
                if (toggle != null && toggle.interactable)
                {
                    items.Add("[" + go.name + (toggle.isOn ? ": on]" : ": off]"));
                }
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    items.Add(go.name + ": " + text.text);
                }
                if (items.Count == 0)
                {
                    continue;
                }
                string group = GroupOf(go);
                if (!groups.ContainsKey(group))
                {
                    groups[group] = new List<string>();
                    order.Add(group);
                }
                groups[group].AddRange(items);
            }
            StringBuilder sb = new StringBuilder();
            foreach (string group in order)
            {
                sb.Append(group).Append(" | ").AppendLine(string.Join("  ", groups[group]));
            }
            string screen = sb.ToString();
            Console.Write(screen);
            return screen;
        }

        /// <summary>Taps the active, interactable Button (or flips the Toggle) of that name, the most recently made first.</summary>
        public static bool Click(string name)
        {
            List<GameObject> objects = SceneObjects();
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                GameObject go = objects[i];
                if (go.name != name || !go.activeInHierarchy)
                {
                    continue;
                }
                Button button = go.GetComponent<Button>();
                if (button != null && button.enabled && button.interactable)
                {
                    button.onClick.Invoke();
                    return true;
                }
                Toggle toggle = go.GetComponent<Toggle>();
                if (toggle != null && toggle.interactable)
                {
                    toggle.isOn = !toggle.isOn;
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
