/*
 * Exercises the move-level helpers of ncFcts on hand-built ncMove values. The helpers covered are:
 * stepping a time cursor across a move list, reading a position back from that cursor, splitting a
 * bevel arc into segments, and cutting rotary four-axis moves into parts. Each expected number
 * below is worked from the move geometry, not read from a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeNia;
using Xunit;
using static BeldeNia.Geometry.ncGeom;

namespace Forms.Tests
{
    public class NcFctsTests
    {
        /// <summary>
        /// Length equal to F gives every move built here the same duration, so the time steps in
        /// the first test land on simple fractions of a move.
        /// </summary>
        static ncMove Line(double x0, double y0, double x1, double y1)
        {
            return new ncMove { Type = ncMove.MoveType.Linear, P0 = new ncCoord(x0, y0, 0), P = new ncCoord(x1, y1, 0), Length = 10, F = 10 };
        }

        [Fact]
        public void SimulationRunsEachMoveFromTSToTE()
        {
            List<ncMove> moves = new List<ncMove> { Line(0, 0, 10, 0), Line(10, 0, 10, 10) };
            int id = 0;
            double pos = 0;
            // Half a move's time leaves the cursor on move 0 at progress 0.5.
            ncFcts.TimeIntervalIncrement(moves, 0.5, ref id, ref pos);
            Assert.Equal((0, 0.5), (id, pos));
            // A further full move's time gives 0.5 + 1.0 = 1.5, which ends on move 1 at progress
            // 0.5: the leftover carries into the next move instead of snapping to its start.
            ncFcts.TimeIntervalIncrement(moves, 1.0, ref id, ref pos);
            Assert.Equal((1, 0.5), (id, pos));

            ncCoord xyz = null, abc = null;
            // xyz and abc start null and are filled by the call; halfway along the line from
            // (10,0) to (10,10) is (10,5).
            ncFcts.GetPosFromProgress(moves[1], ref pos, ref xyz, ref abc);
            Assert.Equal(new[] { 10.0, 5.0, 0.0 }, new[] { xyz.X, xyz.Y, xyz.Z });
        }

        [Fact]
        public void BevelArcSegmentsShareOutTheTiltAndLeaveTheMove()
        {
            ncMove arc = new ncMove
            {
                Type = ncMove.MoveType.CircularCCW, Mode = ncMove.KinMode.Bevel, P0 = new ncCoord(10, 0, 0), P = new ncCoord(0, 10, 0),
                AxisFormat = new AxisAngles { Tilt = 0.4 }, KinOffset = new AxisAngles()
            };
            // With 16 passed in, this quarter circle of radius 10 yields four segments, as the
            // tilt lists below show.
            List<ncMove> segments = ncFcts.PolygonizeArc(arc, 16);

            // The total tilt of 0.4 is shared in equal steps of 0.1, and each segment's KinOffset
            // tilt is where the previous one ended, starting at 0; rounding to 9 places hides the
            // error of repeated additions.
            Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.4 }, segments.Select(s => Math.Round(s.AxisFormat.Tilt, 9)));
            Assert.Equal(new[] { 0.0, 0.1, 0.2, 0.3 }, segments.Select(s => Math.Round(s.KinOffset.Tilt, 9)));
            Assert.All(segments, s => Assert.Equal(10, Math.Sqrt(s.P.X * s.P.X + s.P.Y * s.P.Y), 9));
            // The source arc keeps its own tilt after the split.
            Assert.Equal(0.4, arc.AxisFormat.Tilt);
        }

        [Fact]
        public void RotaryMoveIsCutIntoPartsThatTurnWithTheTable()
        {
            ncKin kin = new ncKin();
            // Start and end coincide, so only the A axis turns, by pi, which is half a revolution.
            ncMove turn = new ncMove { Type = ncMove.MoveType.Linear, Mode = ncMove.KinMode.FourAxisTable, P0 = new ncCoord(0, 10, 0), P = new ncCoord(0, 10, 0), A = new ncCoord(Math.PI, 0, 0) };
            List<ncMove> parts = ncFcts.PolygonizeFiveAxis(new List<ncMove> { turn }, kin, 4);

            // Passing 4 gives two parts for this half turn. After the first quarter turn the point
            // at Y 10 has swung onto the Z axis, and Abs covers either sense of rotation. After
            // the second it lands at Y -10. Each part starts where the previous one ended.
            Assert.Equal(2, parts.Count);
            Assert.Equal(10, Math.Abs(parts[0].P.Z), 9);
            Assert.Equal(-10, parts[1].P.Y, 9);
            Assert.Equal(parts[0].P.Z, parts[1].P0.Z, 9);
        }

        // A head turning A by 90 degrees with its compensation: the end is compensated at the end angle, the caller's move stays
        [Fact]
        public void HeadRcpEndIsCompensatedAtTheEndAngleAndTheMoveStays()
        {
            ncMove turn = new ncMove { Type = ncMove.MoveType.Linear, Mode = ncMove.KinMode.FourAxisHead, KinDef = ncMove.KinDefinition.HeadRCP,
                KinCompensation = new ncCoord(0, 0, 10), A = new ncCoord(Math.PI / 2, 0, 0) };
            List<ncMove> parts = ncFcts.PolygonizeFiveAxis(new List<ncMove> { turn }, new ncKin(), 1);

            // At A = 90 degrees the compensation (0,0,10) turns from Z into Y, so the end lies at
            // Z 0 with |Y| 10.
            Assert.Equal(0, parts[0].P.Z, 9);
            Assert.Equal(10, Math.Abs(parts[0].P.Y), 9);
            // The caller's move still has P0 Z at 0 after the call.
            Assert.Equal(0, turn.P0.Z, 9);
        }
    }
}
