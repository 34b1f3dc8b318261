// Stand-in for Unity's UI package (UnityEngine.UI Image and Slider, UnityEngine.EventSystems pointer
// types): state only, nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Keeps its value within min and max; the fill and handle anchors follow the value.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Slider : MonoBehaviour
    {
        private float _minValue;
        private float _maxValue = 1f;
        private float _value;

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }

        public float minValue
        {
            get => _minValue;
            // In this stub a new bound that clamps the value fires no onValueChanged, while
            // Unity's Slider invokes it in that case.
            set
            {
                _minValue = value;
                Set(_value);
            }
        }

        public float maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public float value
        {
            get => _value;
            set
            {
                if (Set(value))
                {
                    onValueChanged.Invoke(_value);
                }
            }
        }

        private bool Set(float input)
        {
            float clamped = Mathf.Clamp(input, _minValue, _maxValue);
            bool changed = clamped != _value;
            _value = clamped;
            float normalized = _maxValue > _minValue ? (_value - _minValue) / (_maxValue - _minValue) : 0f;
            if (fillRect != null)
            {
                fillRect.anchorMin = new Vector2(0f, 0f);
                fillRect.anchorMax = new Vector2(normalized, 1f);
            }
            if (handleRect != null)
            {
                handleRect.anchorMin = new Vector2(normalized, 0f);
                handleRect.anchorMax = new Vector2(normalized, 1f);
            }
            return changed;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>
    /// This stub is empty and built with no arguments, while Unity's takes an EventSystem and holds
    /// pointer position and button data.
    /// </summary>
    public class PointerEventData
    {
    }
}
