/*
 * Raises onEvent with the GameObject of each collider entering this trigger.
 */
using System;
using UnityEngine;

public class ColliderDetection : MonoBehaviour {
    public event Action<GameObject> onEvent;
    void OnTriggerEnter(Collider other) {
        if(onEvent != null) {
            onEvent(other.gameObject);
        }
    }
}
