// Stands in for the outside $P point-cloud gesture library's Gesture (the part of the library that the
// first commit does not hold).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PDollarGestureRecognizer
{
	/// <summary>
	/// A named point cloud, normalized so that clouds compare whatever their size, place and point
	/// density: scaled into the unit square, resampled to a fixed count, centred on the centroid.
	/// </summary>
	public class Gesture
	{
		public const int SamplingResolution = 32;

		public readonly Point[] Points;
		public readonly string Name;

		public Gesture(Point[] points, string name = "")
		{
			Name = name;
			Points = Translate(Resample(Scale(points), SamplingResolution));
		}

		static Point[] Scale(Point[] points)
		{
			float minX = points.Min(p => p.X), minY = points.Min(p => p.Y);
			var size = Math.Max(points.Max(p => p.X) - minX, points.Max(p => p.Y) - minY);
			if (size == 0)
				size = 1;
			return points.Select(p => new Point((p.X - minX) / size, (p.Y - minY) / size, p.StrokeID)).ToArray();
		}

		static Point[] Translate(Point[] points)
		{
			float x = points.Average(p => p.X), y = points.Average(p => p.Y);
			return points.Select(p => new Point(p.X - x, p.Y - y, p.StrokeID)).ToArray();
		}

		// Evenly spaced points along the strokes; the gap between two strokes is not part of the path.
		static Point[] Resample(Point[] points, int count)
		{
			var length = 0f;
			for (var i = 1; i < points.Length; i++)
				if (points[i].StrokeID == points[i - 1].StrokeID)
					length += Geometry.EuclideanDistance(points[i - 1], points[i]);

			var interval = length / (count - 1);
			var result = new List<Point> { points[0] };
			var covered = 0f;
			for (var i = 1; i < points.Length && interval > 0; i++)
			{
				if (points[i].StrokeID != points[i - 1].StrokeID)
					continue;
				Point a = points[i - 1], b = points[i];
				var d = Geometry.EuclideanDistance(a, b);
				while (covered + d >= interval && result.Count < count)
				{
					var t = (interval - covered) / d;
					a = new Point(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y), b.StrokeID);
					result.Add(a);
					d -= interval - covered;
					covered = 0;
				}
				covered += d;
			}
			while (result.Count < count)
				result.Add(points[points.Length - 1]);
			return result.ToArray();
		}
	}
}
