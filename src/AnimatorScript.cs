using UnityEngine;

/// <summary>
/// The player model's own script; PlayerController only keeps a reference to it.
/// </summary>
public class AnimatorScript : MonoBehaviour {
}
