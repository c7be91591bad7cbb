/*
 * Computes launch angles, directions, velocities and speeds that carry a projectile under constant
 * gravity from a start point to a target. The Vector3 methods split the offset into a horizontal
 * distance and a vertical rise and pass them to the two-dimensional solvers. They then rebuild a
 * 3D direction by adding the tangent of the chosen angle as an upward part to the unit horizontal
 * direction. Gravity is a positive magnitude throughout.
 */
using UnityEngine;

public class Ballistics
{
    /// <summary>
    /// params: x, y, g (gravity 9.8m/s), v (vel)
    /// return: possible lower and upper angle, in radians, to hit.
    /// 
    /// Trajectory formula is:
    /// x^2 = (v/(g*tan(t)))^2 * (1- cos(2*t)) + 2*h*(v^2/(g*tan(t))) * (1 + cos(2*t))
    /// 
    /// where t is angle, x is hori dist, h is hori - vert dist, v is vel, g is grav
    /// 
    /// solving for t results in:
    /// t = atan((v^2±sqrt(v^4-g*(g*x^2+2*y*v^2)))/(g*x))
    /// </summary>

    public static Vector2 AnglesToHitCoord(float x, float y, float g, float v)
    {
        // th is the square root of the quadratic's discriminant. For x = 10, y = 0, g = 10 and v =
        // 10 it is sqrt(10000 - 10000) = 0, so both angles are atan(100/100) = π/4, the single
        // maximum-range shot. When the target is out of reach the discriminant is negative, and
        // Mathf.Sqrt yields NaN, which flows into every result.
        float th = Mathf.Sqrt((v * v) * (v * v) - g * (g * x * x + 2 * y * v * v));
        float thA = Mathf.Atan(((v * v) + th) / (g * x));
        float thB = Mathf.Atan(((v * v) - th) / (g * x));
        return new Vector2(thA, thB);
    }

    public static float SmallestAngleToHitCoord(float x, float y, float g, float v)
    {
        Vector2 t = AnglesToHitCoord(x, y, g, v);
        // Picks the smaller value rather than a fixed slot, so callers need not know which root is
        // larger.
        return Mathf.Min(t[0], t[1]);
    }

    public static float LargestAngleToHitCoord(float x, float y, float g, float v)
    {
        Vector2 t = AnglesToHitCoord(x, y, g, v);
        return Mathf.Max(t[0], t[1]);
    }

    public static Vector3 DirectionToHitTarget_LowAngle(Vector3 startPosition, Vector3 targetPosition, float gravity, float speed)
    {
        Vector3 diff = targetPosition - startPosition;
        float diffVert = diff.y;
        diff.y = 0;
        float diffHorMag = diff.magnitude;

        float angle = SmallestAngleToHitCoord(diffHorMag, diffVert, gravity, speed);
        // Adding tan(angle) upward to a unit horizontal vector gives a vector whose elevation is
        // exactly that angle, and normalizing makes it a unit direction.
        return (diff.normalized + Vector3.up * Mathf.Tan(angle)).normalized;
    }
    public static Vector3 DirectionToHitTarget_HighAngle(Vector3 startPosition, Vector3 targetPosition, float gravity, float speed)
    {
        Vector3 diff = targetPosition - startPosition;
        float diffVert = diff.y;
        diff.y = 0;
        float diffHorMag = diff.magnitude;

        float angle = LargestAngleToHitCoord(diffHorMag, diffVert, gravity, speed);
        return (diff.normalized + Vector3.up * Mathf.Tan(angle)).normalized;
    }

    public static Vector3 VelocityToHitTarget_LowAngle(Vector3 startPosition, Vector3 targetPosition, float gravity, float speed)
    {
        return DirectionToHitTarget_LowAngle(startPosition, targetPosition, gravity, speed) * speed;
    }
    public static Vector3 VelocityToHitTarget_HighAngle(Vector3 startPosition, Vector3 targetPosition, float gravity, float speed)
    {
        return DirectionToHitTarget_HighAngle(startPosition, targetPosition, gravity, speed) * speed;
    }

    /// <summary>
    /// Given g = gravity and launch angle, find speed.
    /// </summary>
    public static float SpeedToHitCoordWithAngle(float x, float y, float g, float angleRadians)
    {
        float t = Mathf.Tan(angleRadians);

        // Rearranges y = x·tan − g·x²(1+tan²)/(2v²) for v². With x = 10, y = 0, g = 10 and 45°,
        // this gives −2000 / −20 = 100, so the speed is 10. If y is at or above x·tan, the ratio
        // is not positive and there is no real speed.
        float numerator = -g * x * x * (t * t + 1);
        float denominator = (-x * t + y) * 2;
        return Mathf.Sqrt(numerator / denominator);
    }

    public static float SpeedToHitTargetWithAngle(Vector3 startPosition, Vector3 targetPosition, float gravity, float angleRadians)
    {
        Vector3 diff = targetPosition - startPosition;
        float diffVert = diff.y;
        diff.y = 0;
        float diffHorMag = diff.magnitude;

        return SpeedToHitCoordWithAngle(diffHorMag, diffVert, gravity, angleRadians);
    }

    public static Vector3 VelocityToHitTargetWithAngle(Vector3 startPosition, Vector3 targetPosition, float gravity, float angleRadians)
    {
        Vector3 diff = targetPosition - startPosition;
        float diffVert = diff.y;
        diff.y = 0;
        float diffHorMag = diff.magnitude;

        float speed = SpeedToHitCoordWithAngle(diffHorMag, diffVert, gravity, angleRadians);

        Vector3 adjusted = new Vector3(0, Mathf.Tan(angleRadians), 0);
        diff = (diff.normalized + adjusted);

        return diff.normalized * speed;
    }
}
