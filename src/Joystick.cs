using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class Joystick : MonoBehaviour {
  // Drag distance in pixels that gives a full deflection.
  public float radius = 100f;
  public Vector2 pressPosition;
  public Vector2 dragPosition;
  public bool isPressed;
  private bool _isEnabled;
  public EventTrigger eventTrigger;

  public void Reset() {
    pressPosition = Vector2.zero;
    dragPosition = Vector2.zero;
    isPressed = false;
  }
  public bool IsEnabled {
    get { return _isEnabled; }
    set {
      Reset();
      _isEnabled = value;
    }
  }
  private void Start() {
    SetupListeners();
  }
  private void SetupListeners() {
    eventTrigger = gameObject.GetComponent<EventTrigger>();

    EventTrigger.TriggerEvent pointerDownEvent = new EventTrigger.TriggerEvent();
    EventTrigger.TriggerEvent pointerMoveEvent = new EventTrigger.TriggerEvent();
    EventTrigger.TriggerEvent pointerUpEvent = new EventTrigger.TriggerEvent();

    pointerDownEvent.AddListener(
        (data) => {
      data.Use();
      if (this.IsEnabled) {
        this.isPressed = true;
        this.pressPosition = this.dragPosition = ((PointerEventData)data).position;
      }
    });
    pointerMoveEvent.AddListener(
        (data) => {
      data.Use();
      if (this.IsEnabled && this.isPressed) {
        this.dragPosition = ((PointerEventData)data).position;
      }
    });
    pointerUpEvent.AddListener(
        (data) => {
      data.Use();
      this.Reset();
    });

    this.eventTrigger.triggers.Add(
       new EventTrigger.Entry { callback = pointerDownEvent, eventID = EventTriggerType.PointerDown });
    this.eventTrigger.triggers.Add(
       new EventTrigger.Entry { callback = pointerMoveEvent, eventID = EventTriggerType.Drag });
    this.eventTrigger.triggers.Add(
       new EventTrigger.Entry { callback = pointerUpEvent, eventID = EventTriggerType.PointerUp });
    this.eventTrigger.triggers.Add(
       new EventTrigger.Entry { callback = pointerUpEvent, eventID = EventTriggerType.EndDrag });
  }
  // The drag offset from the press point in radii, at most 1 long, as (x, 0, y).
  public Vector3 MoveInput() {
    Vector2 offset = (this.dragPosition - this.pressPosition) / this.radius;
    if (offset.magnitude > 1f) {
      offset = offset / offset.magnitude;
    }
    return new Vector3(offset.x, 0, offset.y);
  }
}
