/*
 * Converts between degree angles and unit vectors, and rotates vectors, doing the math in double
 * and casting back to float.
 */
using System;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// Angles in degrees, counter-clockwise from the x axis.
    /// </summary>
    public static class RotationHelpers
    {
        public static Vector2 Direction(float rotation)
        {
            var radians = rotation * Math.PI / 180;
            return new Vector2((float)Math.Cos(radians), (float)Math.Sin(radians));
        }

        public static float Angle(Vector2 vector)
        {
            // The result lies in -180..180, and the zero vector gives 0.
            return (float)(Math.Atan2(vector.y, vector.x) * 180 / Math.PI);
        }

        /// <summary>Rotates the vector by the angle.</summary>
        public static Vector2 Transform(Vector2 vector, float rotation)
        {
            var direction = Direction(rotation);
            // This is the standard 2D rotation; (1,0) turned 90 degrees gives about (0,1).
            return new Vector2(vector.x * direction.x - vector.y * direction.y, vector.x * direction.y + vector.y * direction.x);
        }
    }
}
