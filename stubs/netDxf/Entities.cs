// Stand-in for the entities of the netDxf library, which is not served here: the line, arc, circle
// and spline that ExportDXF.cs (and DXF.cs) build, each writing its own DXF group codes.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        internal abstract string DxfName { get; }

        internal abstract void WriteCodes(TextWriter writer);
    }

    public class Line : EntityObject
    {
        public Vector3 StartPoint { get; set; }
        public Vector3 EndPoint { get; set; }

        public Line() { }

        public Line(Vector2 startPoint, Vector2 endPoint)
        {
            StartPoint = new Vector3(startPoint.X, startPoint.Y, 0);
            EndPoint = new Vector3(endPoint.X, endPoint.Y, 0);
        }

        internal override string DxfName => "LINE";

        internal override void WriteCodes(TextWriter writer)
        {
            DxfDocument.Write(writer, 100, "AcDbLine");
            DxfDocument.Write(writer, 10, StartPoint);
            DxfDocument.Write(writer, 11, EndPoint);
        }
    }

    public class Circle : EntityObject
    {
        private readonly Vector2 center;
        private readonly double radius;

        public Circle(Vector2 center, double radius)
        {
            this.center = center; this.radius = radius;
        }

        internal override string DxfName => "CIRCLE";

        internal override void WriteCodes(TextWriter writer)
        {
            DxfDocument.Write(writer, 100, "AcDbCircle");
            DxfDocument.Write(writer, 10, new Vector3(center.X, center.Y, 0));
            DxfDocument.Write(writer, 40, radius);
        }
    }

    /// <summary>
    /// An arc drawn counter-clockwise from the start angle to the end angle (degrees).
    /// </summary>
    public class Arc : Circle
    {
        private readonly double startAngle, endAngle;

        public Arc(Vector2 center, double radius, double startAngle, double endAngle) : base(center, radius)
        {
            this.startAngle = startAngle; this.endAngle = endAngle;
        }

        internal override string DxfName => "ARC";

        internal override void WriteCodes(TextWriter writer)
        {
            base.WriteCodes(writer);
            DxfDocument.Write(writer, 100, "AcDbArc");
            DxfDocument.Write(writer, 50, startAngle);
            DxfDocument.Write(writer, 51, endAngle);
        }
    }

    /// <summary>
    /// A B-spline joining Bezier curves end to end: each curve is one span, its inner knots have the
    /// full multiplicity, so the spline passes through the ends of every curve.
    /// </summary>
    public class Spline : EntityObject
    {
        private readonly int degree;
        private readonly List<Vector3> controlPoints = new List<Vector3>();
        private readonly List<double> knots = new List<double>();

        public Spline(IEnumerable<BezierCurveQuadratic> curves) : this(curves.Select(c => c.Points).ToList(), 2) { }

        public Spline(IEnumerable<BezierCurveCubic> curves) : this(curves.Select(c => c.Points).ToList(), 3) { }

        private Spline(List<Vector3[]> curves, int degree)
        {
            this.degree = degree;
            knots.Add(0);
            for (int i = 0; i < curves.Count; i++)
            {
                controlPoints.AddRange(curves[i].Skip(i == 0 ? 0 : 1));
                knots.AddRange(Enumerable.Repeat((double)i / curves.Count, degree));
            }
            knots.AddRange(Enumerable.Repeat(1.0, degree + 1));
        }

        internal override string DxfName => "SPLINE";

        internal override void WriteCodes(TextWriter writer)
        {
            DxfDocument.Write(writer, 100, "AcDbSpline");
            DxfDocument.Write(writer, 70, "8"); // planar
            DxfDocument.Write(writer, 71, degree.ToString());
            DxfDocument.Write(writer, 72, knots.Count.ToString());
            DxfDocument.Write(writer, 73, controlPoints.Count.ToString());
            DxfDocument.Write(writer, 74, "0");
            foreach (double knot in knots)
                DxfDocument.Write(writer, 40, knot);
            foreach (Vector3 point in controlPoints)
                DxfDocument.Write(writer, 10, point);
        }
    }
}
