// Stands in for the outside $P point-cloud gesture library's PointCloudRecognizer (the part of the
// library that the first commit does not hold).
using System;

namespace PDollarGestureRecognizer
{
	public static class PointCloudRecognizer
	{
		/// <summary>
		/// The template nearest to the candidate. Score is 1 less the mean distance between matched
		/// points (in units of the gesture's size): 1 for a perfect match, never below 0.
		/// </summary>
		public static Result Classify(Gesture candidate, Gesture[] templates)
		{
			var result = new Result { GestureClass = string.Empty };
			var best = float.MaxValue;
			foreach (var template in templates)
			{
				var distance = CloudMatch(candidate.Points, template.Points);
				if (distance < best)
				{
					best = distance;
					result.GestureClass = template.Name;
				}
			}
			result.Score = Math.Max(0, 1 - best);
			return result;
		}

		// Greedy matching tried from several starting points, both ways round; the best try counts.
		static float CloudMatch(Point[] a, Point[] b)
		{
			var step = (int)Math.Sqrt(a.Length);
			var best = float.MaxValue;
			for (var start = 0; start < a.Length; start += step)
				best = Math.Min(best, Math.Min(CloudDistance(a, b, start), CloudDistance(b, a, start)));
			return best;
		}

		// Each point of a, from start on, takes the nearest point of b not yet taken. Early matches have
		// the freest choice, so they weigh more. Returns the weighted mean distance.
		static float CloudDistance(Point[] a, Point[] b, int start)
		{
			var taken = new bool[b.Length];
			float sum = 0, weights = 0;
			for (var k = 0; k < a.Length; k++)
			{
				var point = a[(start + k) % a.Length];
				var nearest = -1;
				var min = float.MaxValue;
				for (var j = 0; j < b.Length; j++)
				{
					if (taken[j])
						continue;
					var d = Geometry.EuclideanDistance(point, b[j]);
					if (d < min)
					{
						min = d;
						nearest = j;
					}
				}
				taken[nearest] = true;
				var weight = 1 - (float)k / a.Length;
				sum += weight * min;
				weights += weight;
			}
			return sum / weights;
		}
	}
}
