/*
 * Tests whether two points are strictly closer than a given distance in the x-y plane, ignoring z,
 * by comparing squares.
 */
using UnityEngine;

public static class MathUtils
{
    public static bool CheckDistance2D(Vector3 a, Vector3 b, float distToCheck)
    {
        return Mathf.Pow(a.x - b.x, 2) + Mathf.Pow(a.y - b.y, 2) < Mathf.Pow(distToCheck, 2);
    }
}
