/*
 * Checks ncKin's reverse and forward kinematics on hand-built moves. The tests cover table-table
 * angles solved from a tool direction, a singular direction that must leave the rotary angle
 * unchanged, and a machine with its table on X whose position is split between table and head
 * transforms.
 */
using System;
using System.Collections.Generic;
using BeldeNia;
using Xunit;

namespace Forms.Tests
{
    public class NcKinTests
    {
        [Fact]
        public void TableTableAnglesBringTheToolAlongTheProgrammedDirection()
        {
            ncKin kin = new ncKin();
            // A unit vector, since 0.09 + 0.16 + 0.75 = 1.
            ncCoord n = new ncCoord(0.3, -0.4, Math.Sqrt(0.75));
            List<ncMove> moves = new List<ncMove> { new ncMove { Mode = ncMove.KinMode.FiveAxisTableTable, KinDef = ncMove.KinDefinition.DirVector, P = new ncCoord(10, 20, 5), A = n } };
            // ReverseKin rewrites the move list through ref, turning the direction in A into axis
            // angles and moving P accordingly.
            kin.ReverseKin(ref moves, kin.Rot, kin.Ori);

            // The tool direction computed back from the solved angles comes out as the negated
            // input vector.
            double[] tool = kin.GetToolN(ncMove.KinMode.FiveAxisTableTable, moves[0].P, moves[0].A, kin.Rot, kin.Ori);
            Assert.Equal(-n.X, tool[0], 9);
            Assert.Equal(-n.Y, tool[1], 9);
            Assert.Equal(-n.Z, tool[2], 9);
            ncCoord p = moves[0].P;
            // Turning the table moves the point but keeps its distance from the origin: 10² + 20²
            // + 5² = 525.
            Assert.Equal(Math.Sqrt(525), Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z), 9);
        }

        // Pointing straight along the first axis, the turn is free: the table keeps its previous angle
        [Fact]
        public void TableTableSingularityKeepsThePreviousAngles()
        {
            ncKin kin = new ncKin { Rot = new[] { new ncCoord(0, 0, 1), new ncCoord(1, 0, 0) } };
            List<ncMove> moves = new List<ncMove> { new ncMove { Mode = ncMove.KinMode.FiveAxisTableTable, KinDef = ncMove.KinDefinition.DirVector,
                P = new ncCoord(10, 0, 0), A0 = new ncCoord(0.5, 0, 0), A = new ncCoord(2e-8, -2e-8, 1) } };
            // The offsets of 2e-8 still count as singular, so the first angle from A0 (0.5) is
            // kept.
            kin.ReverseKin(ref moves, kin.Rot, kin.Ori);
            Assert.Equal(0.5, moves[0].A.X, 9);
        }

        [Fact]
        public void TableOnXMovesAgainstXWhileTheHeadFollowsYZ()
        {
            ncKin kin = new ncKin { TableX = true };
            kin.Elements.Add(new ncKinElement("table.stl", System.Drawing.Color.Gray, ncKinElement.ElementType.X, ncPart.RenderStyle.SOLID, false, false, null));
            kin.Elements.Add(new ncKinElement("head.stl", System.Drawing.Color.Gray, ncKinElement.ElementType.YZ, ncPart.RenderStyle.SOLID, true, false, null));
            double[] comp = { 0, 0, 0 };
            // comp stays zero, and the position (10,20,30) is split across the two elements.
            kin.GetTransform(comp, ncMove.KinDefinition.Standard, ncMove.KinMode.Standard, new ncCoord(10, 20, 30), new ncCoord(0, 0, 0), kin.Rot, kin.Ori);
            List<double[,]> m = kin.ApplyTransform(comp, ncMove.KinMode.Standard);

            // Translations sit in row 3 of each matrix: the X table moves by -10 in X only, while
            // the YZ head takes Y 20 and Z 30.
            Assert.Equal(new[] { -10.0, 0, 0 }, new[] { m[0][3, 0], m[0][3, 1], m[0][3, 2] });
            Assert.Equal(new[] { 0.0, 20, 30 }, new[] { m[1][3, 0], m[1][3, 1], m[1][3, 2] });
        }
    }
}
