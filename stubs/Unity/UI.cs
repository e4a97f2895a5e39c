// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement: UI
// components that hold what they show, events with runtime listeners and the persistent calls
// a scene wires (cloned with their objects, as Unity does), and scene loading at frame end.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using Stubs;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Dropdown, this setter neither clamps the value to the option range nor
    /// refreshes a caption, and the options are plain strings rather than option data.
    /// </summary>
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Texture texture; }
    public class Selectable : Behaviour { }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : UnityEvent { }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set { if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); } }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public class OnChangeEvent : UnityEvent<string> { }
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public class ToggleEvent : UnityEvent<bool> { }
    }

    public class Dropdown : Selectable
    {
        [SerializeField] int m_Value;
        /// <summary>
        /// Unlike Unity's Dropdown, this setter neither clamps the value to the option range nor
        /// refreshes a caption, and the options are plain strings rather than option data.
        /// </summary>
        public int value { get => m_Value; set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
        public List<string> options = new List<string>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public class DropdownEvent : UnityEvent<int> { }
    }

    /// <summary>
    /// Unlike Unity's Slider, value is a plain field here: setting it does not clamp it to a
    /// minimum or maximum, and there is no onValueChanged event to fire.
    /// </summary>
    public class Slider : Selectable { public float value; }

    /// <summary>The gradient text effect: only its enabled flag matters here.</summary>
    public class Gradient : Behaviour { }
}

// Named in the scripts' usings only.
namespace UnityEngine.EventSystems { class Named { } }
namespace UnityEngine.Networking { class Named { } }

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call the scene wires: a target object's public method, with an optional fixed argument.</summary>
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object argument)> calls = new List<(Object, string, object)>();

        public void AddPersistentListener(Object target, string method, object argument = null) => calls.Add((target, method, argument));

        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.calls = calls.Select(c => ((Object)map(c.target), c.method, map(c.argument))).ToList();
            return copy;
        }

        protected void InvokePersistent(object dynamicArgument, bool hasDynamic)
        {
            foreach (var (target, method, argument) in calls.ToList())
            {
                if (!target) continue;
                var candidates = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method).ToList();
                var oneArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 1);
                try
                {
                    if (argument != null) oneArg.Invoke(target, new[] { argument });
                    else if (hasDynamic && oneArg != null) oneArg.Invoke(target, new[] { dynamicArgument });
                    else candidates.First(m => m.GetParameters().Length == 0).Invoke(target, null);
                }
                catch (TargetInvocationException e) { Host.Log(e.InnerException); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (var l in listeners.ToList())
            {
                try { l(); }
                catch (Exception e) { Host.Log(e); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (var l in listeners.ToList())
            {
                try { l(arg0); }
                catch (Exception e) { Host.Log(e); }
            }
        }
    }
}
