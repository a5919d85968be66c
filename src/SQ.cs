using UnityEngine;

//Общие помощники: сравнение с допуском и плавное движение значения к цели
public static class SQ {
    private const float EPS = 0.001f;

    public static bool isAreaEps(float a, float b) {
        return Mathf.Abs(a - b) < EPS;
    }

    /// <summary>
    /// A destroyed engine object counts as null, as with the engine's own comparison.
    /// </summary>
    public static bool IsNoNull(object o) {
        Object engineObject = o as Object;
        return ReferenceEquals(engineObject, null) ? o != null : engineObject != null;
    }

    /// <summary>
    /// Moves value toward target at accIn per second while it moves away from zero and at accOut
    /// while it moves toward zero, stopping at the target. Returns true while it still moved,
    /// false once it stands at the target.
    /// </summary>
    public static bool ToValue(float accIn, float accOut, float target, ref float value) {
        if (value == target) {
            return false;
        }
        float direction = target > value ? 1f : -1f;
        bool isAway = value == 0 || (direction > 0) == (value > 0);
        float step = (isAway ? accIn : accOut) * Time.deltaTime;
        value = Mathf.Abs(target - value) <= step ? target : value + direction * step;
        return true;
    }

    public static bool ToValue(float acc, float target, ref float value) {
        return ToValue(acc, acc, target, ref value);
    }

    //Покомпонентно для вектора
    public static bool ToVectorVector(Vector3 accIn, Vector3 accOut, Vector3 target, ref Vector3 value) {
        bool x = ToValue(accIn.x, accOut.x, target.x, ref value.x);
        bool y = ToValue(accIn.y, accOut.y, target.y, ref value.y);
        bool z = ToValue(accIn.z, accOut.z, target.z, ref value.z);
        return x || y || z;
    }
}
