using UnityEngine;

namespace Model
{
    public static class Geometry
    {
        /// <summary>
        /// Where a bullet of the given speed fired from origin meets a target moving with constant
        /// velocity, and when; false when it never does.
        /// </summary>
        public static bool GetTargetPosition(Vector2 targetPosition, Vector2 targetVelocity, Vector2 origin, float bulletVelocity, out Vector2 position, out float time)
        {
            var distance = targetPosition - origin;
            // |distance + targetVelocity t| = bulletVelocity t, as a t + 2 b t + c = 0.
            var a = Dot(targetVelocity, targetVelocity) - bulletVelocity * bulletVelocity;
            var b = Dot(distance, targetVelocity);
            var c = Dot(distance, distance);
            time = -1;
            if (Mathf.Abs(a) < 1e-6f)
            {
                if (b < 0)
                    time = -c / (2 * b);
            }
            else if (b * b - a * c >= 0)
            {
                var root = Mathf.Sqrt(b * b - a * c);
                var t1 = (-b - root) / a;
                var t2 = (-b + root) / a;
                time = t1 > 0 && (t1 < t2 || t2 <= 0) ? t1 : t2;
            }
            position = targetPosition + targetVelocity * time;
            return time > 0;
        }

        /// <summary>
        /// An elastic collision of two bodies: the impulses (weight times velocity change) that
        /// each gets; zero when they are moving apart.
        /// </summary>
        public static void ElasticCollision(Vector2 position1, Vector2 velocity1, float weight1, Vector2 position2, Vector2 velocity2, float weight2, out Vector2 impulse1, out Vector2 impulse2)
        {
            var normal = position2 - position1;
            var distance = normal.magnitude;
            var speed = distance > 0 ? Dot(velocity1 - velocity2, normal) / distance : 0;
            impulse1 = impulse2 = Vector2.zero;
            if (speed <= 0)
                return;

            impulse2 = normal * (2 * weight1 * weight2 / (weight1 + weight2) * speed / distance);
            impulse1 = -impulse2;
        }

        private static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }
    }
}
