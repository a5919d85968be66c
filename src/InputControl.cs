/*
 * Passes enabling, resetting and input queries straight to a movement joystick and a look pad. The
 * enabled flag starts false and is forwarded only when it changes, so a first set to false leaves
 * both children untouched.
 */
using UnityEngine;
public class InputControl : MonoBehaviour {
  public Joystick moveJoystick;
  public LookPad lookPad;
  private bool _isEnabled;

  public bool IsEnabled {
    get { return _isEnabled; }
    set {
      if (value != _isEnabled) {
        moveJoystick.IsEnabled = value;
        lookPad.IsEnabled = value;
        _isEnabled = value;
      }
    }
  }

  public void Reset() {
    moveJoystick.Reset();
    lookPad.Reset();
  }
  public Vector3 MoveInput() {
    return moveJoystick.MoveInput();
  }
  public bool LookPressed() {
    return lookPad.IsPressed();
  }
  public Vector2 LookInput() {
    return lookPad.LookInput();
  }
}
