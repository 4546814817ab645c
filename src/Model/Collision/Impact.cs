/*
 * Sums what collisions do to one unit in a step: damage and impulse, added field by field.
 */
using UnityEngine;

namespace Model.Collision
{
    public struct Impact
    {
        public float damage;
        public Vector2 impulse;

        public static Impact operator +(Impact a, Impact b)
        {
            return new Impact { damage = a.damage + b.damage, impulse = a.impulse + b.impulse };
        }
    }
}
