using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Xunit;
using PlasmaInterconStandalone;
using static PlasmaInterconStandalone.Tests.ArcCalcTests;

namespace PlasmaInterconStandalone.Tests
{
    // What the DXF and SVG imports read before they make events.
    public class ImportTests
    {
        // A cubic spline with a double knot at 0.5 becomes Bezier-friendly by one more knot there:
        // the new control point lies on the old polygon, at (3.5, 2), and no point comes twice.
        [Fact]
        public void SplineWithADoubleKnotGetsItsBezierPointsFromTheRightNeighbours()
        {
            List<Point> points = new List<Point> { new Point(0, 0), new Point(1, 2), new Point(3, 3), new Point(4, 1), new Point(6, 0), new Point(7, 2) };
            BSpline spline = new BSpline(points, new List<double> { 0, 0, 0, 0, 0.5, 0.5, 1, 1, 1, 1 }, 3);
            spline.ConvertToBezierFriendlySpline();

            Assert.Equal(7, spline.ControlPoints.Count);
            Near(new Point(3.5, 2), spline.ControlPoints[3]);
            Assert.Equal(7, spline.ControlPoints.Distinct().Count());
        }

        // SVG path data may run numbers together: a second dot starts the next number
        [Fact]
        public void CompactSvgNumbersEndAtASecondDot()
        {
            Assert.Equal(0.5, SVG.ReadNumber("0.5.5", out string rest));
            Assert.Equal(".5", rest);
        }

        // SVG gives a rotation in degrees, about the origin or about a point of its own: a quarter turn
        // about (10,0) keeps that point and takes (20,0) to (10,10), the same way as about the origin
        [Fact]
        public void SvgRotationTurnsByDegreesAboutItsPoint()
        {
            double[] aboutOrigin = Transform.ConvertToMatrix(new Transform { TransformType = Transform.TransformTypes.Rotate, Angle = 90 }).Matrix;
            double[] aboutPoint = Transform.ConvertToMatrix(new Transform { TransformType = Transform.TransformTypes.Rotate, Angle = 90, Point = new Point(10, 0) }).Matrix;
            double[] expected = { 0, 1, -1, 0, 10, -10 };
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(i < 4 ? expected[i] : 0, aboutOrigin[i], 6);
                Assert.Equal(expected[i], aboutPoint[i], 6);
            }
        }
    }
}
