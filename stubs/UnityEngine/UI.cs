// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): state only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        /// <summary>The placeholder pictures are 100 by 100 pixels.</summary>
        public void SetNativeSize() { if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(100, 100); }
    }

    public class Selectable : Behaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }

    public class Slider : Selectable
    {
        float _value;
        /// <summary>
        /// The value is clamped to 0 to 1 here and no event fires; Unity clamps to minValue and
        /// maxValue and fires onValueChanged on a change.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool _isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        /// <summary>A change fires onValueChanged.</summary>
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
    }
}
