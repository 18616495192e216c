/*
 * Checks the arc solvers behind four ways of entering an arc, plus line leads onto a Bezier,
 * against one worked quarter circle. Each ArcCalc call returns a tuple whose status is 0 for a
 * valid arc, along with the derived centre, radius, sweep, end point or mid point. The last arc
 * test checks for non-zero statuses on inputs that cannot form an arc.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Xunit;
using PlasmaInterconStandalone;

namespace PlasmaInterconStandalone.Tests
{
    // The Arc menu's four entry modes, on the quarter circle of radius 10 round the origin
    // from (10,0) to (0,10): counter-clockwise it sweeps 90 degrees, clockwise 270.
    public class ArcCalcTests
    {
        private static readonly Point Start = new Point(10, 0);
        private static readonly Point End = new Point(0, 10);
        private static readonly Point Center = new Point(0, 0);
        /// <summary>
        /// The mid point of either arc is at radius 10 on a diagonal: 10/√2 ≈ 7.071 per coordinate,
        /// negated for the clockwise arc's mid point at 225 degrees.
        /// </summary>
        private static readonly double Half = 10 / Math.Sqrt(2);

        /// <summary>
        /// Compares both coordinates to six decimal places, since the expected points come from
        /// square roots and trigonometry; other test classes share it through using static.
        /// </summary>
        internal static void Near(Point expected, Point actual)
        {
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
        }

        [Fact]
        public void ThreePointsGiveCenterRadiusAngleAndDirection()
        {
            // A mid point at 45 degrees makes the short counter-clockwise arc.
            var ccw = ArcCalc.ThreePtValues(Start, new Point(Half, Half), End);
            Assert.Equal(0, ccw.status);
            Assert.Equal(90, ccw.angle, 6);
            Assert.Equal(10, ccw.rad, 6);
            Near(Center, ccw.cp);
            Assert.Equal(Constants.Direction.CCW, ccw.direction);

            // A mid point at 225 degrees forces the long way round, 270 degrees clockwise.
            var cw = ArcCalc.ThreePtValues(Start, new Point(-Half, -Half), End);
            Assert.Equal(270, cw.angle, 6);
            Assert.Equal(Constants.Direction.CW, cw.direction);
        }

        [Fact]
        public void EndPointAndRadiusPickTheCenterByDirectionAndSize()
        {
            // The last argument picks between the two possible centres: YES gives the 90 degree
            // arc around the origin.
            var small = ArcCalc.EPandRValues(10, Start, End, Constants.Direction.CCW, "YES");
            Assert.Equal(0, small.status);
            Assert.Equal(90, small.ArcAngle, 6);
            Near(Center, small.cp);
            Near(new Point(Half, Half), small.arc3PtMidPoint);

            // NO gives the origin reflected across the chord, (10,10), around which going
            // counter-clockwise from (10,0) to (0,10) sweeps 270 degrees.
            var large = ArcCalc.EPandRValues(10, Start, End, Constants.Direction.CCW, "NO");
            Assert.Equal(270, large.ArcAngle, 6);
            Near(new Point(10, 10), large.cp);
        }

        [Fact]
        public void CenterAndAngleGiveTheEndPointInTheDirection()
        {
            var ccw = ArcCalc.CPandAngleValues(Start, Center, 90, "CCW");
            Assert.Equal(0, ccw.status);
            Assert.Equal(10, ccw.rad, 6);
            Near(End, ccw.arcEP);
            Near(new Point(Half, Half), ccw.arc3PtMidPoint);

            // Clockwise, 90 degrees from (10,0) around the origin ends at (0,-10).
            Near(new Point(0, -10), ArcCalc.CPandAngleValues(Start, Center, 90, "CW").arcEP);
        }

        [Fact]
        public void CenterAndEndPointGiveRadiusAndAngle()
        {
            var ccw = ArcCalc.CPandEPValues(Start, Center, End, Constants.Direction.CCW);
            Assert.Equal(0, ccw.status);
            Assert.Equal(10, ccw.rad, 6);
            Assert.Equal(90, ccw.angle, 6);
            Near(new Point(Half, Half), ccw.arc3PtMidPoint);

            // The same points taken clockwise sweep 360 - 90 = 270.
            Assert.Equal(270, ArcCalc.CPandEPValues(Start, Center, End, Constants.Direction.CW).angle, 6);
        }

        [Fact]
        public void ImpossibleArcsReportAnError()
        {
            // (5,5) lies on the chord between the ends, so the three points are collinear.
            Assert.NotEqual(0, ArcCalc.ThreePtValues(Start, new Point(5, 5), End).status);
            // Radius 1 is shorter than half the chord, about 7.07.
            Assert.Equal(1, ArcCalc.EPandRValues(1, Start, End, Constants.Direction.CCW, "YES").status);
            // A start at the centre gives radius 0.
            Assert.Equal(1, ArcCalc.CPandAngleValues(Center, Center, 90, "CCW").status);
            // The end (0,5) is 5 from the centre while the start is 10 away, so the end is off the
            // circle.
            Assert.Equal(3, ArcCalc.CPandEPValues(Start, Center, new Point(0, 5), Constants.Direction.CCW).status);
        }

        // A perpendicular line lead on a diagonal Bezier stands square to the curve, on the left when CCW
        [Fact]
        public void PerpendicularLeadsOnABezierStandSquareToIt()
        {
            // A lead length of √2 spans one diagonal step along y = x.
            List<Point> diagonal = new List<Point> { new Point(1, 1), new Point(2, 2), new Point(3, 3) };
            // The lead in to (0,0) starts at (-1,1), square to the y = x direction and on its
            // left.
            Near(new Point(-1, 1), LeadInOut.LeadInLineToBezier(new Point(0, 0), diagonal, Constants.LeadType.PerpLine, Math.Sqrt(2), Constants.Direction.CCW));
            // The lead out ends at (2,4), one diagonal step to the left of the curve's last point
            // (3,3).
            Near(new Point(2, 4), LeadInOut.LeadOutLineFromBezier(new Point(0, 0), diagonal, Math.Sqrt(2), Constants.LeadType.PerpLine, Constants.Direction.CCW));
        }
    }
}
