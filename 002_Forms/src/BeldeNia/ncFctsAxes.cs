using System;
using System.Collections.Generic;
using System.Linq;
using static BeldeNia.Geometry.ncGeom;

namespace BeldeNia
{
    public partial class ncFcts
    {
        /// <summary>Tool compensations of the moves: length (tool and holder) and radius on the material side; the radius
        /// offset goes from the previous move's to this one's, and at an outside corner (XY) the move's progress runs
        /// past 1 (TE) while the offset turns about the corner
        /// </summary> 
        public static void UpdateTools(ref List<ncMove> moves, List<ncTool> tools)
        {
            // Carries the previous move's radius offset into the next one; the first move starts
            // from 0.
            double offset = 0;
            foreach (ncMove move in moves)
            {
                // With no tool of that number, Find gives null and the move gets no length or
                // radius compensation.
                ncTool tool = tools.Find(t => t.Nb == move.ToolNb);
                double height = tool == null ? 0 : tool.HeightComp + (tool.Holder == null ? 0 : tool.Holder.HeightComp);
                double radius = tool == null ? 0 : tool.RadiusComp;
                move.KinCompensation = new ncCoord(0, 0, height);
                // The offset runs from the previous move's RO (RO0) to this move's RO.
                move.RO0 = offset;
                // Material on the left gives a negative offset, on the right a positive one, and
                // none gives 0.
                move.RO = move.MatSide == ncMove.MaterialSide.Left ? -radius : move.MatSide == ncMove.MaterialSide.Right ? radius : 0;
                // TE is reset to 1 here so that only the corner pass below sets it above 1.
                move.TE = 1;
                offset = move.RO;
            }
            // This second pass needs the next move's RO, so it runs only after every RO is set.
            for (int i = 0; i + 1 < moves.Count; i++)
            {
                ncMove move = moves[i];
                // Only a nonzero offset that goes on unchanged into the next move, in XY, on a
                // move with a length (it divides by Length below).
                if (move.RO == 0 || moves[i + 1].RO != move.RO || move.WorkPlane != ncMove.WorkingPlane.XY || move.Length <= 0) continue;
                Vector end = Tangent(move, true), next = Tangent(moves[i + 1], false);
                // Signed angle from this move's end tangent to the next move's start tangent, in
                // (-π, π] and counterclockwise positive. End (1,0) and next (0,1) give π/2.
                double turn = Math.Atan2(end.X * next.Y - end.Y * next.X, end.X * next.X + end.Y * next.Y);
                // Only when the turn has the sign of RO. Turn -π/2 on a move of length 10 gives TE
                // = 1 + 1.571/10 ≈ 1.157.
                if (turn * move.RO > 0) move.TE = 1 + Math.Abs(turn) / move.Length;
            }
        }

        /// <summary>Table kinematics: the length of a move that turns the table is its path on the part
        /// </summary> 
        public static void ComputeKinematics(ref List<ncMove> moves, ncKin kin)
        {
            foreach (ncMove move in moves)
            {
                // A move whose A X and Y are exactly unchanged keeps its length and time.
                if (move.A.X == move.A0.X && move.A.Y == move.A0.Y) continue;
                // Works on clones; an arc is first cut into 64 straight pieces.
                List<ncMove> parts = IsArc(move) ? PolygonizeArc(move.Clone(), 64) : new List<ncMove> { move.Clone() };
                // The new length is the sum of the piece lengths after the five-axis polygonizing.
                double length = PolygonizeFiveAxis(parts, kin, 64).Sum(s => Vector.Length(new Vector(s.P0, s.P)));
                // Uses the old Length, so it must come before the next line. Going from 10 to 12
                // at F 600 adds 60 × 2 / 600 = 0.2.
                if (move.F > 0) move.MoveTime += 60.0 * (length - move.Length) / move.F;
                move.Length = length;
            }
        }

        /// <summary>Travel along the axes: time of each move (from its length and feed when it has none) and the
        /// length, time and percent of the program done at its end
        /// </summary> 
        public static void UpdateAxes(ref List<ncMove> moves)
        {
            double length = 0, time = 0;
            foreach (ncMove move in moves)
            {
                // Only moves that have no time yet; a move with no time and zero feed keeps 0.
                if (move.MoveTime == 0 && move.F > 0) move.MoveTime = 60.0 * move.Length / move.F;
                length += move.Length;
                time += move.MoveTime;
                // Running totals at the end of this move.
                move.ProgressLength = length;
                move.ProgressTime = time;
            }
            // The total time is known only after the first pass. With a total of 0 every move
            // shows 100.
            foreach (ncMove move in moves) move.Progress = time > 0 ? 100.0 * move.ProgressTime / time : 100.0;
        }
    }
}
