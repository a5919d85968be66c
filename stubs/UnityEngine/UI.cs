// Stand-in for Unity's UI (UnityEngine.UI, CanvasGroup), its events (UnityEngine.Events) and its
// pointer events (UnityEngine.EventSystems): state and callbacks only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true, interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// In this stub minValue and maxValue are plain fields, so changing them neither re-clamps
        /// value nor fires onValueChanged; Unity's Slider re-applies its value when a bound
        /// changes.
        /// </summary>
        public float minValue, maxValue = 1f;
        float _value;

        /// <summary>Clamped to min..max; onValueChanged fires on a change.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue { get { return maxValue == minValue ? 0f : (_value - minValue) / (maxValue - minValue); } }
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth, minHeight, preferredWidth, preferredHeight;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Use here records nothing, while Unity's BaseEventData.Use sets the event's used flag.
    /// </summary>
    public class BaseEventData
    {
        /// <summary>Marks the event as handled; nothing else reads it here.</summary>
        public void Use() { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown, PointerUp, Drag, EndDrag }

    /// <summary>Calls its entries of the matching type from the pointer methods.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
        }

        public virtual void OnPointerDown(PointerEventData data) { Execute(EventTriggerType.PointerDown, data); }
        public virtual void OnPointerUp(PointerEventData data) { Execute(EventTriggerType.PointerUp, data); }
        public virtual void OnDrag(PointerEventData data) { Execute(EventTriggerType.Drag, data); }
        public virtual void OnEndDrag(PointerEventData data) { Execute(EventTriggerType.EndDrag, data); }
    }
}
