// Stand-in for the game engine, not the engine itself: the UI controls, events and text that the
// game's scripts call.
using System;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// A listener with no argument.
    /// </summary>
    public delegate void UnityAction();

    /// <summary>
    /// A listener with one argument.
    /// </summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// An event that calls its listeners in the order they were added.
    /// </summary>
    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    /// <summary>
    /// An event with one argument.
    /// </summary>
    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A button; a click invokes onClick.
    /// </summary>
    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    /// <summary>
    /// A slider whose value stays between minValue and maxValue; onValueChanged fires only when
    /// the value changes.
    /// </summary>
    public class Slider : Behaviour
    {
        private float current;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }
}

namespace TMPro
{
    /// <summary>
    /// A UI text.
    /// </summary>
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}
