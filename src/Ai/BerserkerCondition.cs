/*
 * Reports true once either the own ship or its enemy falls below the given hit-point fraction.
 */
namespace Ai
{
    public class BerserkerCondition : ICondition
    {
        private float _percentage;

        public BerserkerCondition(float percentage)
        {
            _percentage = percentage;
        }

        public bool IsTrue(Context context)
        {
            return context.Ship.HitPoints.Percentage < _percentage || context.Enemy.HitPoints.Percentage < _percentage;
        }
    }
}
