/*
 * Turns pointer drags on this UI object into look movement. Start registers PointerDown, Drag and
 * PointerUp callbacks on the required EventTrigger. Each drag converts the change since the
 * previous position into a speed in pixels per second, which LookInput turns back into an offset
 * and then clears. While disabled, events are still consumed but change nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class LookPad : MonoBehaviour {
  public Vector2 touchInput;
  public Vector2 prevDelta;
  public Vector2 dragInput;
  public bool isPressed;
  private bool _isEnabled;
  public EventTrigger eventTrigger;

  public void Reset() {
    dragInput = Vector2.zero;
    touchInput = Vector2.zero;
    prevDelta = Vector2.zero;
    isPressed = false;
  }
  public bool IsEnabled {
    get { return _isEnabled; }
    set {
      // Either value clears all drag state before the flag changes, so toggling never leaves a
      // stale drag or speed behind.
      if (value) {
        Reset();
      } else {
        Reset();
      }
      _isEnabled = value;
    }
  }
  private void Start() {
    SetupListeners();
  }
  private void UpdateCustom() {
    // A move from x 200 to 210 during a 0.025 s frame stores 400 pixels per second. Several drags
    // within one frame keep only the last difference.
    touchInput = (dragInput - prevDelta) / Time.deltaTime;
    prevDelta = dragInput;
  }
  private void SetupListeners() {
    // Checks the press event of screen
    eventTrigger = gameObject.GetComponent<EventTrigger>();

    EventTrigger.TriggerEvent pointerDownEvent = new EventTrigger.TriggerEvent();
    EventTrigger.TriggerEvent pointerMoveEvent = new EventTrigger.TriggerEvent();
    EventTrigger.TriggerEvent pointerUpEvent = new EventTrigger.TriggerEvent();

    pointerDownEvent.AddListener(
        (data) => {
      var pointerData = (PointerEventData)data;
      data.Use();
      if (this.IsEnabled) {
        this.isPressed = true;
        // Starting from the touch point makes the first drag measure from there rather than from
        // an old position.
        this.prevDelta = pointerData.position;
        this.prevDelta = this.dragInput = pointerData.position;
      }
    });
    pointerMoveEvent.AddListener(
        (data) => {
      var pointerData = (PointerEventData)data;
      data.Use();
      if (this.IsEnabled && this.isPressed) {
        this.dragInput = pointerData.position;
        this.UpdateCustom();
      }
    });
    pointerUpEvent.AddListener(
        (data) => {
      data.Use();
      if (this.IsEnabled && this.isPressed) {
        this.Reset();
      }
    });

    this.eventTrigger.triggers.Add(
       new EventTrigger.Entry { callback = pointerDownEvent, eventID = EventTriggerType.PointerDown });
    this.eventTrigger.triggers.Add(
       new EventTrigger.Entry { callback = pointerMoveEvent, eventID = EventTriggerType.Drag });
    this.eventTrigger.triggers.Add(
       new EventTrigger.Entry { callback = pointerUpEvent, eventID = EventTriggerType.PointerUp });
  }
  public Vector2 LookInput() {
    // Multiplying by frame time turns the stored speed back into a per-frame offset: 600 at 0.02 s
    // gives 12 pixels. Each drag is given once, so a finger held still gives no movement.
    Vector2 touch = this.touchInput * Time.deltaTime;
    this.touchInput = Vector2.zero;
    return touch;
  }
  public bool IsPressed() {
    return this.isPressed;
  }
}
