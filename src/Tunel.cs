using System.Collections.Generic;
using UnityEngine;

//Труба из повторяющихся сегментов, которые двигаются вверх вместе с уровнем
public class Tunel : MonoBehaviour {
    // The pipe covers y from BOTTOM to TOP; each segment is SEGMENT_HEIGHT tall, below its origin.
    private const float TOP = 40f;
    private const float BOTTOM = -100f;
    private const float SEGMENT_HEIGHT = 10f;

    private List<Transform> segments = new List<Transform>();

    public void StartCustom() {
        for (float y = TOP; y > BOTTOM; y -= SEGMENT_HEIGHT) {
            Transform segment = Singleton<ItemManager>.Instance.GetTunel().transform;
            segment.SetParent(transform, false);
            segment.localPosition = new Vector3(0, y, 0);
            segments.Add(segment);
        }
    }

    /// <summary>
    /// A segment that leaves either end comes back at the other, so the pipe runs both ways.
    /// </summary>
    public void UpdateCustom(float speed) {
        float length = segments.Count * SEGMENT_HEIGHT;
        foreach (Transform segment in segments) {
            Vector3 position = segment.localPosition;
            position.y += speed * Time.deltaTime;
            if (position.y > TOP) {
                position.y -= length;
            } else if (position.y <= TOP - length) {
                position.y += length;
            }
            segment.localPosition = position;
        }
    }
}
