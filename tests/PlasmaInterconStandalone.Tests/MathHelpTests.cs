using System;
using System.Windows;
using Xunit;
using PlasmaInterconStandalone;
using static PlasmaInterconStandalone.Tests.ArcCalcTests;

namespace PlasmaInterconStandalone.Tests
{
    // The maths behind Math Help's nine solvers, each on a figure worked out by hand.
    public class MathHelpTests
    {
        /// <summary>
        /// The radius 5 circle round the origin is shared by several solvers below.
        /// </summary>
        private static readonly Geometry.Circle2D Circle = new Geometry.Circle2D { cp = new Point(0, 0), radius = 5 };
        private static readonly double Root3Half = Math.Sqrt(3) / 2;

        private static Geometry.Circle2D CircleAt(double x, double y, double radius) =>
            new Geometry.Circle2D { cp = new Point(x, y), radius = radius };

        private static Geometry.Line2D LineFrom(double x1, double y1, double x2, double y2) =>
            new Geometry.Line2D { p1 = new Point(x1, y1), p2 = new Point(x2, y2) };

        // Tangent line-arc: the tangents from (10,0) to the circle of radius 5 round the origin
        // touch it where cos = 5/10, at (2.5, -4.330) and (2.5, 4.330).
        [Fact]
        public void TangentLineArcFindsBothTangentPoints()
        {
            var tangents = Geometry.TG_TanPtCircle(new Point(10, 0), Circle);
            double y = 5 * Math.Sqrt(3) / 2;
            // output counts the solutions. p1 is the lower tangent point.
            Assert.Equal(2, tangents.output);
            Assert.Equal(2.5, tangents.p1.X, 6);
            Assert.Equal(-y, tangents.p1.Y, 6);
            Assert.Equal(2.5, tangents.p2.X, 6);
            Assert.Equal(y, tangents.p2.Y, 6);
        }

        [Fact]
        public void TangentLineArcHasOneSolutionOnTheCircleAndNoneInside()
        {
            // From a point on the circle the only tangent point is the point itself; from inside
            // there is none.
            var onCircle = Geometry.TG_TanPtCircle(new Point(5, 0), Circle);
            Assert.Equal(1, onCircle.output);
            Assert.Equal(5, onCircle.p1.X, 6);
            Assert.Equal(0, onCircle.p1.Y, 6);

            Assert.Equal(0, Geometry.TG_TanPtCircle(new Point(1, 0), Circle).output);
        }

        // Right triangle: the 3-4-5 triangle; its acute angles atan(3/4) and atan(4/3) make 90 together.
        [Fact]
        public void TriangleRightSolvesTheSidesAndAnglesOfA345Triangle()
        {
            // With false both lengths are legs and the hypotenuse comes out; with true the first
            // length is the hypotenuse.
            Assert.Equal(5, MathHelp.CalculateThirdLength(4, 3, false), 9);
            Assert.Equal(4, MathHelp.CalculateThirdLength(5, 3, true), 9);
            // The third angle is 180 - 90 - atan(3/4) = atan(4/3).
            Assert.Equal(Geometry.Degrees(Math.Atan(4.0 / 3)), MathHelp.CalculateThirdAngle(90, Geometry.Degrees(Math.Atan(3.0 / 4))), 9);
        }

        // Other triangle: A(0,0), B(4,0), C(1,3) has the angles atan(3) = 71.565 at A, 45 at B and
        // 63.435 at C; C stands sqrt(10) from A in the direction of 71.565 degrees.
        [Fact]
        public void TriangleOtherFindsTheAnglesAndPlacesAPointByLengthAndDirection()
        {
            Point a = new Point(0, 0), b = new Point(4, 0), c = new Point(1, 3);
            double atan3 = Geometry.Degrees(Math.Atan(3));
            // The angle is measured at the first point, between the rays to the other two.
            Assert.Equal(atan3, MathHelp.CalculateInternalAngle(a, b, c), 9);
            Assert.Equal(45, MathHelp.CalculateInternalAngle(b, c, a), 9);
            Assert.Equal(180 - 45 - atan3, MathHelp.CalculateInternalAngle(c, a, b), 9);
            Point at350 = new Point(Math.Cos(Geometry.Radians(350)), Math.Sin(Geometry.Radians(350)));
            Point at10 = new Point(Math.Cos(Geometry.Radians(10)), Math.Sin(Geometry.Radians(10)));
            // The rays at 350 and 10 degrees lie across 0, and the angle between them must be 20,
            // not 340.
            Assert.Equal(20, MathHelp.CalculateInternalAngle(a, at350, at10), 9);

            Assert.Equal(atan3, MathHelp.MHFindAngle(a, c), 9);
            // The direction is given in degrees: sqrt(10) at 71.565 degrees from A lands on C.
            Near(c, MathHelp.FindEndPoint(a, Math.Sqrt(10), atan3));
        }

        // A value typed as "=expression" in any field: a leading or bracketed minus is a negative number,
        // an unmatched ")" gives the error flag
        [Fact]
        public void ExpressionsWithANegativeNumberOrAStrayParenGiveAValueOrTheErrorFlag()
        {
            // Evaluate returns the error flag first, then the value; 0 means no error.
            Assert.Equal(new double[] { 0, -5 }, TextMathEval.Evaluate("-5"));
            Assert.Equal(new double[] { 0, -5 }, TextMathEval.Evaluate("(-5)"));
            Assert.Equal(new double[] { 1, 0 }, TextMathEval.Evaluate("3)"));
        }

        // Tangent arc-arc: circles of radius 3 at the origin and 2 at (5,0) touch at (3,0).
        [Fact]
        public void TangentArcArcFindsWhereTwoCirclesTouch()
        {
            // The centres are 5 apart, which is 3 + 2, so the circles meet once.
            var touch = Geometry.TG_IntCircles(CircleAt(0, 0, 3), CircleAt(5, 0, 2), new Point(), new Point());
            Assert.Equal(1, touch.output);
            Near(new Point(3, 0), touch.p1);
        }

        // Tangent line-arc-arc: unit circles at the origin and at (4,0) have the outer tangents y = 1 and
        // y = -1, and two inner tangents through (2,0) touching them at (0.5, ±0.866) and (3.5, ∓0.866).
        [Fact]
        public void TangentLineArcArcFindsTheOuterAndInnerTangents()
        {
            var tangents = Geometry.TG_TanTwoCircles(CircleAt(0, 0, 1), CircleAt(4, 0, 1));
            // Four tangents: l1 is the upper outer one, l2 the lower outer one, and l3 an inner
            // one.
            Assert.Equal(4, tangents.output);
            Near(new Point(0, 1), tangents.l1.p1);
            Near(new Point(4, 1), tangents.l1.p2);
            Near(new Point(0, -1), tangents.l2.p1);
            Near(new Point(4, -1), tangents.l2.p2);
            Near(new Point(0.5, Root3Half), tangents.l3.p1);
            Near(new Point(3.5, -Root3Half), tangents.l3.p2);
        }

        // Tangent arc-arc-arc: an arc of radius 1.5 touching the unit circles at the origin and at (4,0)
        // from outside has its centre 2.5 from both, at (2, ±1.5), and touches them at (0.8, ±0.6) and (3.2, ±0.6).
        [Fact]
        public void TangentArcArcArcFindsTheArcsOfAGivenRadiusTouchingTwoCircles()
        {
            // 1.5 + 1 = 2.5, and sqrt(2² + 1.5²) = 2.5, so both centres (2, ±1.5) are 2.5 from
            // each circle.
            var arcs = Geometry.TG_SolveTAAA(CircleAt(0, 0, 1), CircleAt(4, 0, 1), 1.5);
            Assert.Equal(2, arcs.output);
            Assert.True(arcs.hasInter[0] && arcs.hasInter[1]);
            Near(new Point(2, -1.5), arcs.c[0].cp);
            Near(new Point(2, 1.5), arcs.c[1].cp);
            Assert.Equal(1.5, arcs.c[1].radius);
            // The touching points lie 1/2.5 of the way from each unit centre towards (2,1.5).
            Near(new Point(0.8, 0.6), arcs.p[2]);
            Near(new Point(3.2, 0.6), arcs.p[3]);
        }

        // Intersection line-line: the diagonals of the square (0,0)-(4,4) cross at (2,2);
        // the segment (0,0)-(1,1) stops short of the other diagonal.
        [Fact]
        public void IntersectionLineLineFindsTheCrossingAndTellsASegmentThatStopsShort()
        {
            var crossing = Geometry.TG_IntLines(LineFrom(0, 0, 4, 4), LineFrom(0, 4, 4, 0));
            // An output of 0 is a crossing within both segments; 2 is a crossing at (2,2), beyond
            // the end (1,1) of the short segment.
            Assert.Equal(0, crossing.output);
            Near(new Point(2, 2), crossing.p1);

            Assert.Equal(2, Geometry.TG_IntLines(LineFrom(0, 0, 1, 1), LineFrom(0, 4, 4, 0)).output);
        }

        // Intersection line-arc: the X axis from -10 to 10 crosses the circle of radius 5 at (5,0) and (-5,0);
        // the segment from 0 to 10 only at (5,0).
        [Fact]
        public void IntersectionLineArcFindsTheCrossingsWithinTheSegment()
        {
            var both = Geometry.TG_IntLineCircle(LineFrom(-10, 0, 10, 0), Circle);
            Assert.Equal(2, both.output);
            Near(new Point(5, 0), both.firstIntersectPoint);
            Near(new Point(-5, 0), both.secondIntersectPoint);

            // The segment starts at the centre, so it meets the circle only once.
            var one = Geometry.TG_IntLineCircle(LineFrom(0, 0, 10, 0), Circle);
            Assert.Equal(1, one.output);
            Near(new Point(5, 0), one.firstIntersectPoint);
        }

        // Intersection arc-arc: circles of radius 5 at the origin and at (6,0) cross at (3,-4) and (3,4).
        [Fact]
        public void IntersectionArcArcFindsBothCrossings()
        {
            // 3² + 4² = 25, so (3, ±4) is 5 from both centres.
            var crossings = Geometry.TG_IntCircles(Circle, CircleAt(6, 0, 5), new Point(), new Point());
            Assert.Equal(2, crossings.output);
            Near(new Point(3, -4), crossings.p1);
            Near(new Point(3, 4), crossings.p2);
        }
    }
}
