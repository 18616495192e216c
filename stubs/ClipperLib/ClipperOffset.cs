// Stand-in for ClipperLib (Clipper 6), which is not served here: only the polygon offset that Nest.cs
// calls, handed on to the served Clipper2 library.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X, Y;

        public IntPoint(double x, double y)
        {
            X = (long)Math.Round(x); Y = (long)Math.Round(y);
        }
    }

    // The only join and end types Nest.cs uses.
    public enum JoinType { jtSquare }

    public enum EndType { etClosedPolygon }

    public class ClipperOffset
    {
        private readonly Clipper2Lib.ClipperOffset offset;

        public ClipperOffset(double miterLimit = 2, double arcTolerance = 0.25)
        {
            offset = new Clipper2Lib.ClipperOffset(miterLimit, arcTolerance, false, false);
        }

        /// <summary>
        /// Adds a closed polygon, offset later with square corners.
        /// </summary>
        public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
        {
            offset.AddPath(new Path64(path.Select(p => new Point64(p.X, p.Y))), Clipper2Lib.JoinType.Square, Clipper2Lib.EndType.Polygon);
        }

        /// <summary>
        /// Offsets the polygons added by delta (outwards when positive) into solution.
        /// </summary>
        public void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            Paths64 paths = new Paths64();
            offset.Execute(delta, paths);
            solution = paths.Select(path => path.Select(p => new IntPoint { X = p.X, Y = p.Y }).ToList()).ToList();
        }
    }
}
