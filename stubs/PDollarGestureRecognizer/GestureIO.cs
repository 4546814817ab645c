// Stands in for the outside $P point-cloud gesture library's GestureIO (the part of the library that the
// first commit does not hold).
using System.Linq;
using System.Xml.Linq;

namespace PDollarGestureRecognizer
{
	public static class GestureIO
	{
		/// <summary>
		/// Reads &lt;Gesture Name=".."&gt;&lt;Stroke&gt;&lt;Point X=".." Y=".." T=".."/&gt;..&lt;/Stroke&gt;..&lt;/Gesture&gt;;
		/// each Stroke gets its own stroke id; T (time) is not used.
		/// </summary>
		public static Gesture ReadGestureFromXML(string xml)
		{
			var gesture = XElement.Parse(xml);
			var points = gesture.Elements("Stroke").SelectMany((stroke, id) => stroke.Elements("Point")
				.Select(p => new Point((float)p.Attribute("X"), (float)p.Attribute("Y"), id)));
			return new Gesture(points.ToArray(), (string)gesture.Attribute("Name"));
		}
	}
}
