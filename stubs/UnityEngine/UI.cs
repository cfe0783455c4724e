// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): the state that scripts set and read,
// and events with persistent listeners (wired in a view, copied with it) and runtime listeners (added by code).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    internal sealed class PersistentCall
    {
        public Object target;
        public MethodInfo method;
        public object[] args;
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> m_Calls = new List<PersistentCall>();

        /// <summary>Calls the listeners wired in the view; a call with no argument of its own takes the event's.</summary>
        internal void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall call in m_Calls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                object[] args = call.args ?? (call.method.GetParameters().Length == 0 ? null : dynamicArgs);
                try
                {
                    call.method.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in m_Listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// Copies the sprite's rect size in pixels straight into sizeDelta, whereas the engine's
        /// Image also scales it by the sprite's and canvas's pixels per unit.
        /// </summary>
        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class RawImage : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a new value raises onValueChanged, as a tap does.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
