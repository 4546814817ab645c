/*
 * Holds a value that starts full at a maximum. Get clamps into 0..max and never fails, while
 * TryGet takes only when enough is left.
 */
using UnityEngine;

namespace Model
{
    public class ResourcePoints : IResourcePoints
    {
        public ResourcePoints(float maxValue)
        {
            _maxValue = maxValue;
            Value = maxValue;
        }

        public float Value { get; private set; }

        /// <summary>
        /// A zero maximum gives 0 instead of dividing by zero.
        /// </summary>
        public float Percentage { get { return _maxValue > 0 ? Value / _maxValue : 0; } }

        public void Get(float amount)
        {
            Value = Mathf.Clamp(Value - amount, 0, _maxValue);
        }

        public bool TryGet(float amount)
        {
            // Taking exactly Value succeeds and leaves 0.
            if (Value < amount)
                return false;
            Value -= amount;
            return true;
        }

        private readonly float _maxValue;
    }
}
