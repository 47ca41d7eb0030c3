/*
 * Geometry helpers that measure and move in the x/y plane, ignoring z except that a move puts the
 * mover at the target's z.
 */
using UnityEngine;

public static class AIUtils
{
    // Static methods
    public static float Distance2D(Vector3 a, Vector3 b)
    {
        Vector2 pointA = new Vector2(a.x, a.y);
        Vector2 pointB = new Vector2(b.x, b.y);
        return Vector2.Distance(pointA, pointB);
    }

    /// <summary>
    /// Skips the square root, for comparison with squared thresholds.
    /// </summary>
    public static float Distance2DSqr(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return dx * dx + dy * dy;
    }

    public static void MoveTowards2D(ref Vector3 current, Vector3 target, float speed, float dt)
    {
        Vector2 currentFlat = new Vector2(current.x, current.y);
        Vector2 dir = new Vector2(target.x, target.y) - currentFlat;
        float maxDist = dir.magnitude;
        // Within 0.01 units the mover snaps fully onto the target.
        if (maxDist < 0.01f)
        {
            current.x = target.x;
            current.y = target.y;
            current.z = target.z;
            return;
        }
        dir.Normalize();
        // The step is speed × dt, clipped to the remaining distance; e.g. from (0,0) toward (3,4)
        // at speed 2 and dt 0.5 the step is 1 unit, giving (0.6, 0.8).
        Vector2 delta = dir * speed * dt;
        if (delta.magnitude > maxDist)
        {
            delta = dir * maxDist;
        }
        current.x += delta.x;
        current.y += delta.y;
        current.z = target.z;
    }
}
