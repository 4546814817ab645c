/*
 * Holds a gesture recognition outcome: the matched class name and its score.
 */
using UnityEngine;

namespace PDollarGestureRecognizer
{
	public struct Result
	{
		public string GestureClass;
		public float Score;
	}
}
