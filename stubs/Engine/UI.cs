// Stand-in for the Unity engine's UI (UnityEngine.UI), events and audio mixer: components that keep
// their values, fade their alpha over game time and call their listeners. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void Invoke(T value) { foreach (Action<T> a in listeners.ToArray()) a(value); }
    }
}

namespace UnityEngine
{
    public class CanvasRenderer
    {
        internal float alpha = 1;
        public void SetAlpha(float alpha) { this.alpha = alpha; }
        public float GetAlpha() { return alpha; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [NonSerialized] CanvasRenderer renderer;
        public Color color = Color.white;
        public CanvasRenderer canvasRenderer { get { return renderer ?? (renderer = new CanvasRenderer()); } }

        /// <summary>Moves the canvas renderer's alpha to the target over the duration in game time.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer r = canvasRenderer;
            float from = r.alpha, passed = 0;
            int fade = ++fades;
            Action tick = null;
            tick = () =>
            {
                // ignoreTimeScale is ignored: the fade always advances by Time.deltaTime, whereas
                // Unity uses unscaled time when it is true.
                passed += Time.deltaTime;
                if (fade == fades && !destroyed) r.alpha = Mathf.Lerp(from, alpha, duration <= 0 ? 1 : passed / duration);
                if (fade != fades || destroyed || passed >= duration) Engine.Tick -= tick;
            };
            Engine.Tick += tick;
        }

        [NonSerialized] int fades;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = sprite.size;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        float current;
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.RoundToInt(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public AudioMixerSnapshot current { get; internal set; }
        /// <summary>
        /// Any name is stored and true is returned, whereas Unity's SetFloat returns false for a
        /// name that is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;
        /// <summary>
        /// timeToReach is ignored and the snapshot becomes current at once, whereas Unity blends to
        /// it over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { audioMixer.current = this; }
    }
}
