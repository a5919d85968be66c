/*
 * Holds an integer amount; GetBonus attaches one to each pickup child.
 */
using UnityEngine;

public class CashBonus : MonoBehaviour {
    public int value;
}
