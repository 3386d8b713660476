// Stand-in for the Unity engine's UI: texts, images, sliders, toggles, events and pointer handlers.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public Color color;
        /// <summary>
        /// The count only splits on newlines, whereas Unity's generator counts the lines left after
        /// word wrapping to the text's width.
        /// </summary>
        public TextGenerator cachedTextGenerator => new TextGenerator { lineCount = text.Split('\n').Length };
    }

    public class TextGenerator
    {
        public int lineCount;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;

        /// <summary>
        /// A null sprite throws here, where Unity's SetNativeSize leaves the size unchanged.
        /// </summary>
        public void SetNativeSize() => ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
    }

    public class Slider : Behaviour
    {
        float current, min, max = 1;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value { get => current; set => Set(value); }
        public float minValue { get => min; set { min = value; Set(current); } }
        public float maxValue { get => max; set { max = value; Set(current); } }

        void Set(float input)
        {
            float v = input < min ? min : input > max ? max : input;
            if (wholeNumbers) v = (float)System.Math.Round(v);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Behaviour
    {
        bool on;
        ToggleGroup inGroup;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => inGroup;
            set
            {
                inGroup?.toggles.Remove(this);
                inGroup = value;
                inGroup?.toggles.Add(this);
            }
        }

        // As in Unity: a toggle of a group that can't be switched off stays on.
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (inGroup != null && (on || !inGroup.AnyTogglesOn() && !inGroup.allowSwitchOff))
                {
                    on = true;
                    foreach (Toggle t in inGroup.toggles.ToArray())
                        if (t != this && t != null) t.isOn = false;
                }
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff;

        public bool AnyTogglesOn() => toggles.Exists(t => t != null && t.isOn);
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public float spacing;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
