/*
 * A 2D point tagged with the ID of the stroke it belongs to.
 */
namespace PDollarGestureRecognizer
{
    public class Point
    {
        public float X, Y;
        public int StrokeID;

        public Point(float x, float y, int strokeId)
        {
            X = x;
            Y = y;
            StrokeID = strokeId;
        }
    }
}
