// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject): plain managed objects that the Host stand-in wakes, updates and destroys as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Unity appends the type in parentheses, as in "Name (UnityEngine.GameObject)", but
            // this stub gives the bare name.
            return name;
        }

        public static Object Instantiate(Object original)
        {
            return Host.Clone(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Host.Clone(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Host.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Host.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Host.ScheduleDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Host.ScheduleDestroy(obj, t);
        }

        /// <summary>The stand-in has one scene that is never unloaded, so every object is kept already.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        private readonly Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_IsAsset = Host.s_Loading;
            // Every object here gets a RectTransform, where a new GameObject in Unity gets a plain
            // Transform.
            m_Transform = new RectTransform();
            m_Transform.Attach(this);
            m_Components.Add(m_Transform);
            if (!m_IsAsset)
            {
                Host.Register(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            // Only activation is acted on here, and deactivating runs nothing, whereas Unity sends
            // OnDisable to the object's enabled behaviours.
            if (!m_IsAsset && !was && activeInHierarchy)
            {
                Host.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            m_Components.Add(c);
            if (!m_IsAsset && !Host.s_Building && activeInHierarchy)
            {
                Host.SendAwake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = GetComponentsInChildren<T>(includeInactive);
            return found.Count > 0 ? found[0] : default(T);
        }

        /// <summary>Depth first: the object itself, then its children, each only while active in the hierarchy (or all, with includeInactive).</summary>
        public List<T> GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(this, list, includeInactive);
            }
            return list;
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (includeInactive || child.gameObject.activeInHierarchy)
                {
                    Collect(child.gameObject, list, includeInactive);
                }
            }
        }
    }

    public class Component : Object
    {
        private GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;

        internal void Attach(GameObject go)
        {
            m_GameObject = go;
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive).ToArray();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so switching it runs no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal Func<bool> m_Wait;
        internal bool m_Done;
        internal int m_Frame = -1;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Host.ScheduleInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Host.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Host.CancelInvoke(this, methodName);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity leaves a new ScriptableObject's name empty, but this stub names it after its
            // type.
            so.name = type.Name;
            return so;
        }
    }
}
