// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): texts, images, buttons, toggles and
// their events, with the listeners a scene file would hold (persistent) and those added by code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        private class Persistent
        {
            public Object Target;
            public string Method;
            public object[] Arguments;
        }

        private List<Persistent> persistent = new List<Persistent>();

        /// <summary> A listener as a scene file holds it: a target object, a method name and its fixed arguments. </summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            persistent.Add(new Persistent { Target = target, Method = methodName, Arguments = arguments });
        }

        protected void InvokePersistent(object[] dynamicArguments)
        {
            foreach (Persistent p in persistent.ToList())
            {
                if (p.Target == null) continue;
                object[] args = p.Arguments.Length > 0 ? p.Arguments : dynamicArguments;
                MethodInfo m = Engine.FindMethod(p.Target.GetType(), p.Method, args.Length)
                    ?? Engine.FindMethod(p.Target.GetType(), "set_" + p.Method, args.Length);
                if (m == null && p.Arguments.Length == 0 && (m = Engine.FindMethod(p.Target.GetType(), p.Method, 0)) != null) args = new object[0];
                if (m == null) throw new MissingMethodException(p.Target.GetType().Name, p.Method);
                Engine.Call(p.Target, m, args.Length == 0 ? null : args);
            }
        }

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(p => new Persistent { Target = remap(p.Target), Method = p.Method, Arguments = p.Arguments }).ToList();
            copy.ClearRuntime();
            return copy;
        }

        protected virtual void ClearRuntime()
        {
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in listeners.ToList()) Engine.Guard(() => call());
        }

        protected override void ClearRuntime() { listeners = new List<UnityAction>(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, this class has no AddListener, so only persistent
        /// listeners receive the value.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        /// <summary> Switching one on switches the others of its group off first, as Unity's toggle does. </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // This stub has no allowSwitchOff, so a toggle in a group can always be switched
                // off; Unity keeps the last toggle of a group on when its group does not allow
                // switching off.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null)
                    foreach (Toggle other in m_Group.Members().Where(t => t != this && t.isOn).ToList())
                        other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal IEnumerable<Toggle> Members()
        {
            return Engine.Roots().SelectMany(Engine.Walk).Where(g => !g.pendingDestroy && g.activeInHierarchy)
                .Select(g => g.GetComponent<Toggle>()).Where(t => t != null && t.group == this);
        }

        public bool AnyTogglesOn() { return Members().Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return Members().Where(t => t.isOn); }
    }
}
