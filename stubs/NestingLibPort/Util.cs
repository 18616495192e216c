// Stand-in for the utilities of the NestingLibPort library, which is not served here: the settings and
// the area that Nest.cs uses.
using System.Collections.Generic;
using NestingLibPort.Data;

namespace NestingLibPort.Util
{
    public class Config
    {
        /// <summary>Least distance between two parts.</summary>
        public double SPACING;
    }

    public static class GeometryUtil
    {
        /// <summary>
        /// Signed area of the outline (positive when counter-clockwise).
        /// </summary>
        public static double PolygonArea(NestPath path)
        {
            List<Segment> points = path.GetSegments();
            double area = 0;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
                area += points[j].x * points[i].y - points[i].x * points[j].y;
            return area / 2;
        }
    }
}
