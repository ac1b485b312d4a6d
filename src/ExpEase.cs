using UnityEngine;

// Exponential easing: each call moves one frame's step of the way toward the target.
public static class ExpEase
{
    public static Vector3 Out(Vector3 current, Vector3 target, float coeff = -4f)
    {
        return target + (current - target) * (float)System.Math.Exp(coeff * Time.deltaTime);
    }
}
