/*
 * Breaks NC moves into short segments and answers position queries on them. Circular moves are cut
 * into chords in a local frame built from the arc's plane; moves with rotary axes are split by
 * rotary change and have their points and centre carried through the machine kinematics, and the
 * segmenting routine runs the arc step before the kinematic step. The progress query re-cuts an
 * arc at 256 chords per turn and interpolates tool point and axis values by travelled length,
 * while the reverse query returns the first piece of a fine segmentation lying within a tolerance
 * of a point. Two cursor routines walk an (index, fraction) pair forward by elapsed time or by
 * distance, using id -1 with pos 1.0 as the end-of-list marker, and a tool routine gathers the
 * distinct tool numbers and copies each tool's colour onto its moves; these static methods use no
 * fields.
 */
using BeldeNia.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static BeldeNia.Geometry.ncGeom;

namespace BeldeNia
{
    public partial class ncFcts
    {

        /// <summary>
        /// Cuts one arc move into count pieces, each a clone of the move, where arcsec is the
        /// number of pieces per full turn. Example: arcsec 64 and a quarter arc give a step of
        /// about 0.0982 rad and ceil(1.5708 / 0.0982) = 16 pieces. The result is never empty: the
        /// move comes back as a single clone when no frame can be built or when no piece is
        /// produced.
        /// </summary>
        public static List<ncMove> PolygonizeArc(ncMove move, int arcsec, bool arcout = false)
        {
            List<ncMove> list = new List<ncMove>();
            // Radius vectors from the centre C to the start P0 and end P; their cross product is
            // the normal kept only when the plane is none of the four handled below.
            Vector start = new Vector(move.C, move.P0);
            Vector end = new Vector(move.C, move.P);
            Vector normal = Vector.Cross(start, end);
            // For the standard planes both radius vectors are taken from a centre moved to P0's
            // out-of-plane coordinate, and the end point is flattened onto that level, so a
            // helical move with a height change still gets an in-plane radius.
            if (move.WorkPlane == ncMove.WorkingPlane.XY)
            {
                start = new Vector(new ncCoord(move.C.X, move.C.Y, move.P0.Z), move.P0);
                end = new Vector(new ncCoord(move.C.X, move.C.Y, move.P0.Z), new ncCoord(move.P.X, move.P.Y, move.P0.Z));
                normal = Vector.Cross(start, end);
            }
            else if (move.WorkPlane == ncMove.WorkingPlane.XZ)
            {
                start = new Vector(new ncCoord(move.C.X, move.P0.Y, move.C.Z), move.P0);
                end = new Vector(new ncCoord(move.C.X, move.P0.Y, move.C.Z), new ncCoord(move.P.X, move.P0.Y, move.P.Z));
                normal = Vector.Cross(start, end);
            }
            else if (move.WorkPlane == ncMove.WorkingPlane.YZ)
            {
                start = new Vector(new ncCoord(move.P0.X, move.C.Y, move.C.Z), move.P0);
                end = new Vector(new ncCoord(move.P0.X, move.C.Y, move.C.Z), new ncCoord(move.P0.X, move.P.Y, move.P.Z));
                normal = Vector.Cross(start, end);
            }
            else if (move.WorkPlane == ncMove.WorkingPlane.CUSTOM)
            {
                // A custom plane takes its normal from the move, and start stays the unflattened
                // C-to-P0 vector, so start should lie in that plane for the frame below to be
                // orthonormal.
                normal = new Vector(move.Normal);
            }
            normal = Vector.Normalize(normal);
            double[,] toLocal = new double[3, 3] { { 1.0, 0.0, 0.0 }, { 0.0, 1.0, 0.0 }, { 0.0, 0.0, 1.0 } };
            // The standard planes then use a fixed positive unit axis as normal: Z for XY, Y for
            // XZ, X for YZ.
            if (move.WorkPlane == ncMove.WorkingPlane.XY)
            {
                normal = new Vector(new ncCoord(0.0, 0.0, 0.0), new ncCoord(0.0, 0.0, 1.0));
            }
            else if (move.WorkPlane == ncMove.WorkingPlane.XZ)
            {
                normal = new Vector(new ncCoord(0.0, 0.0, 0.0), new ncCoord(0.0, 1.0, 0.0));
            }
            else if (move.WorkPlane == ncMove.WorkingPlane.YZ)
            {
                normal = new Vector(new ncCoord(0.0, 0.0, 0.0), new ncCoord(1.0, 0.0, 0.0));
            }
            // When the normalized normal has zero length no local frame exists, so the move is
            // returned unchanged as a single clone.
            if (Vector.Length(Vector.Normalize(normal)) != 0.0)
            {
                // Local frame: x along the start radius, z along the normal, y = z × x, which puts
                // the start point at angle 0 on the local x axis.
                Vector xAxis = Vector.Normalize(start);
                Vector zAxis = Vector.Normalize(normal);
                // For the fixed positive axes this dot product is 1, so the flip below only acts
                // on a normal built from the cross product; a custom normal is never flipped.
                double orientation = Vector.Dot(new Vector(new ncCoord(1.0, 1.0, 1.0)), normal);
                if (orientation < 0.0 && move.WorkPlane != ncMove.WorkingPlane.CUSTOM)
                {
                    zAxis = Vector.Scale(zAxis, -1.0);
                }
                Vector yAxis = Vector.Cross(zAxis, xAxis);
                // The frame axes fill the rows of toLocal, so toLocal times a world vector gives
                // its local coordinates; with orthonormal rows the transpose taken below maps
                // local points back.
                toLocal[0, 0] = xAxis.X;
                toLocal[0, 1] = xAxis.Y;
                toLocal[0, 2] = xAxis.Z;
                toLocal[1, 0] = yAxis.X;
                toLocal[1, 1] = yAxis.Y;
                toLocal[1, 2] = yAxis.Z;
                toLocal[2, 0] = zAxis.X;
                toLocal[2, 1] = zAxis.Y;
                toLocal[2, 2] = zAxis.Z;
            }
            else
            {
                list.Add(move.Clone());
                return list;
            }
            Vector localStart = Vector.Transform(toLocal, start);
            Vector localEnd = Vector.Transform(toLocal, end);
            // The radius comes from the start vector alone; the end point only supplies a
            // direction.
            double radius = Vector.Length(localStart);
            double startAngle = Math.Atan2(localStart.Y, localStart.X);
            // Atan2 yields an angle in (-π, π], which the branches below turn into a signed sweep
            // whose sign follows the direction of travel.
            double endAngle = Math.Atan2(localEnd.Y, localEnd.X);
            // An end direction equal to the start means a full circle: the sweep becomes -2π for
            // clockwise and 2π for every other move type.
            if (Math.Abs(endAngle) < 1E-06)
            {
                if (move.Type == ncMove.MoveType.CircularCW)
                {
                    endAngle = -2.0 * Math.PI;
                }
                else
                {
                    endAngle = 2.0 * Math.PI;
                }
            }
            else if (Math.Abs(endAngle - Math.PI) < 1E-06)
            {
                if (move.Type == ncMove.MoveType.CircularCW)
                {
                    endAngle = -Math.PI;
                }
                else
                {
                    endAngle = Math.PI;
                }
            }
            else if (move.Type == ncMove.MoveType.CircularCW)
            {
                if (endAngle > 0.0)
                {
                    endAngle -= 2.0 * Math.PI;
                }
            }
            else if (endAngle < 0.0)
            {
                endAngle += 2.0 * Math.PI;
            }
            double step = 2.0 * Math.PI / arcsec;
            int count = (int)Math.Ceiling(Math.Abs(endAngle - startAngle) / step);
            // prevP, prevA and prevAxis hold the end state of the previous piece, so that each
            // piece's start fields chain exactly onto its predecessor's end.
            ncCoord prevP = new ncCoord(move.P0.X, move.P0.Y, move.P0.Z);
            ncCoord prevA = new ncCoord(move.A0.X, move.A0.Y, move.A0.Z);
            AxisAngles prevAxis = new AxisAngles();
            // The first piece starts from the move's own starting orientation in KinOffset.
            if (move.AxisFormat != null)
            {
                prevAxis.Azimuth = move.Clone().KinOffset.Azimuth;
                prevAxis.Tilt = move.Clone().KinOffset.Tilt;
            }
            // The transpose of toLocal maps local points back to world axes.
            double[,] inverse = Matrix.Transpose(toLocal);
            for (int i = 1; i <= count; i++)
            {
                ncMove segment = move.Clone();
                // Axis values move linearly from A0 to A by the fraction i / count, reaching A on
                // the last piece.
                segment.A = new ncCoord(move.A0.X + i * (move.A.X - move.A0.X) / count, move.A0.Y + i * (move.A.Y - move.A0.Y) / count, move.A0.Z + i * (move.A.Z - move.A0.Z) / count);
                // Unless arcout is set, each piece becomes a straight chord with its radius
                // cleared; with arcout the pieces keep the arc type.
                if (!arcout)
                {
                    segment.Type = ncMove.MoveType.Linear;
                    segment.R = 0.0;
                }
                // Angles are spaced evenly over the sweep, so every chord spans the same angle.
                double angle = startAngle + i * (endAngle - startAngle) / count;
                // For the standard planes the two in-plane coordinates come from the point (r cos,
                // r sin, 0) mapped back and shifted by C, and the third coordinate is interpolated
                // from P0 to P, giving a helix. Example in XY with an identity frame, C at the
                // origin, r = 10 and angle π/2: the point is (0, 10) at the interpolated Z.
                if (move.WorkPlane == ncMove.WorkingPlane.YZ)
                {
                    segment.P = new ncCoord(move.P0.X + i * (move.P.X - move.P0.X) / count, inverse[1, 0] * (radius * Math.Cos(angle)) + inverse[1, 1] * (radius * Math.Sin(angle)) + move.C.Y, inverse[2, 0] * (radius * Math.Cos(angle)) + inverse[2, 1] * (radius * Math.Sin(angle)) + move.C.Z);
                }
                else if (move.WorkPlane == ncMove.WorkingPlane.XZ)
                {
                    segment.P = new ncCoord(inverse[0, 0] * (radius * Math.Cos(angle)) + inverse[0, 1] * (radius * Math.Sin(angle)) + move.C.X, move.P0.Y + i * (move.P.Y - move.P0.Y) / count, inverse[2, 0] * (radius * Math.Cos(angle)) + inverse[2, 1] * (radius * Math.Sin(angle)) + move.C.Z);
                }
                else if (move.WorkPlane == ncMove.WorkingPlane.XY)
                {
                    segment.P = new ncCoord(inverse[0, 0] * (radius * Math.Cos(angle)) + inverse[0, 1] * (radius * Math.Sin(angle)) + move.C.X, inverse[1, 0] * (radius * Math.Cos(angle)) + inverse[1, 1] * (radius * Math.Sin(angle)) + move.C.Y, move.P0.Z + i * (move.P.Z - move.P0.Z) / count);
                }
                else if (move.WorkPlane == ncMove.WorkingPlane.CUSTOM)
                {
                    // A custom plane maps all three coordinates back, then lifts the point along
                    // the normal by i / count of the P0-to-P displacement measured along that
                    // normal.
                    segment.P = new ncCoord(inverse[0, 0] * (radius * Math.Cos(angle)) + inverse[0, 1] * (radius * Math.Sin(angle)) + move.C.X, inverse[1, 0] * (radius * Math.Cos(angle)) + inverse[1, 1] * (radius * Math.Sin(angle)) + move.C.Y, inverse[2, 0] * (radius * Math.Cos(angle)) + inverse[2, 1] * (radius * Math.Sin(angle)) + move.C.Z);
                    double along = (normal.X * (move.P.X - move.P0.X) + normal.Y * (move.P.Y - move.P0.Y) + normal.Z * (move.P.Z - move.P0.Z)) / Vector.Length(normal);
                    segment.P.X += (double)i / (double)count * along * normal.X;
                    segment.P.Y += (double)i / (double)count * along * normal.Y;
                    segment.P.Z += (double)i / (double)count * along * normal.Z;
                }
                segment.Length = Math.Abs(2.0 * radius * Math.Sin((endAngle - startAngle) / count / 2.0));
                // When orientation data is present, tilt moves linearly from the start orientation
                // in KinOffset to the target in AxisFormat.
                if (move.AxisFormat != null)
                {
                    segment.AxisFormat.Tilt = move.KinOffset.Tilt + i * (move.AxisFormat.Tilt - move.KinOffset.Tilt) / count;
                    // Tangential azimuth on inner pieces is the chord direction turned by a
                    // quarter turn; the last piece uses the radius through P, from P towards C for
                    // counter-clockwise and from C towards P otherwise.
                    if (move.AxisFormat.Kind == AxisAngles.AngleMode.Tangential)
                    {
                        if (i == count)
                        {
                            if (move.Type == ncMove.MoveType.CircularCCW)
                            {
                                segment.AxisFormat.Azimuth = Math.Atan2(move.C.Y - move.P.Y, move.C.X - move.P.X);
                            }
                            else
                            {
                                segment.AxisFormat.Azimuth = Math.Atan2(move.P.Y - move.C.Y, move.P.X - move.C.X);
                            }
                        }
                        else
                        {
                            segment.AxisFormat.Azimuth = Math.Atan2(segment.P.Y - prevP.Y, segment.P.X - prevP.X) + Math.PI / 2.0;
                        }
                    }
                    else
                    {
                        // Other azimuths take the shorter way round: a difference beyond ±π is
                        // wrapped by 2π. Example: 6.109 rad to 0.175 rad gives -5.934, wrapped to
                        // 0.349, a turn of about 20 degrees.
                        double delta = move.AxisFormat.Azimuth - move.KinOffset.Azimuth;
                        if (delta > Math.PI)
                        {
                            delta -= 2.0 * Math.PI;
                        }
                        else if (delta < -Math.PI)
                        {
                            delta += 2.0 * Math.PI;
                        }
                        segment.AxisFormat.Azimuth = move.KinOffset.Azimuth + i * delta / count;
                    }
                    // Each piece starts from the previous piece's end orientation, mirroring how
                    // P0 and A0 chain below.
                    segment.KinOffset = prevAxis.Clone();
                    prevAxis = segment.AxisFormat.Clone();
                }
                segment.P0 = prevP.Clone();
                segment.A0 = prevA.Clone();
                prevP = segment.P.Clone();
                prevA = segment.A.Clone();
                // Length and move time are shared equally among the pieces rather than taken from
                // each chord.
                segment.Length = move.Length / count;
                segment.MoveTime = move.MoveTime / count;
                list.Add(segment.Clone());
            }
            // If the loop produced no piece, the caller still receives the original move as a
            // clone.
            if (!list.Any())
            {
                list.Add(move.Clone());
            }
            return list;
        }

        /// <summary>
        /// Turns each move's start (KinOffset) and end (AxisFormat) azimuth and tilt into unit
        /// direction vectors stored in A0 and A, with tilt measured from +Z. Example: tilt 0 gives
        /// (0, 0, 1), tilt π/2 with azimuth 0 gives (1, 0, 0). The moves are changed in place and
        /// both orientation fields must be set on each move.
        /// </summary>
        public static void ApplyBevel(ref List<ncMove> segmove)
        {
            foreach (ncMove move in segmove)
            {
                move.A0.X = Math.Cos(move.KinOffset.Azimuth) * Math.Sin(move.KinOffset.Tilt);
                move.A0.Y = Math.Sin(move.KinOffset.Azimuth) * Math.Sin(move.KinOffset.Tilt);
                move.A0.Z = Math.Cos(move.KinOffset.Tilt);
                move.A.X = Math.Cos(move.AxisFormat.Azimuth) * Math.Sin(move.AxisFormat.Tilt);
                move.A.Y = Math.Sin(move.AxisFormat.Azimuth) * Math.Sin(move.AxisFormat.Tilt);
                move.A.Z = Math.Cos(move.AxisFormat.Tilt);
            }
        }

        /// <summary>
        /// Builds the rotation about a unit axis by angle from the axis-angle formula, storing the
        /// usual (j, i) term in matrix[i, j]; the direction of the result depends on how
        /// Vector.Transform reads the indices. Example: axis (0, 0, 1) and angle π/2 give
        /// matrix[1,0] = -1, matrix[0,1] = 1, matrix[2,2] = 1 and zeros elsewhere.
        /// </summary>
        internal static double[,] RotationMatrix(Vector axis, double angle)
        {
            double[,] matrix = new double[3, 3];
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            matrix[0, 0] = cos + axis.X * axis.X * (1.0 - cos);
            matrix[1, 0] = axis.X * axis.Y * (1.0 - cos) - axis.Z * sin;
            matrix[2, 0] = axis.X * axis.Z * (1.0 - cos) + axis.Y * sin;
            matrix[0, 1] = axis.Y * axis.X * (1.0 - cos) + axis.Z * sin;
            matrix[1, 1] = cos + axis.Y * axis.Y * (1.0 - cos);
            matrix[2, 1] = axis.Y * axis.Z * (1.0 - cos) - axis.X * sin;
            matrix[0, 2] = axis.Z * axis.X * (1.0 - cos) - axis.Y * sin;
            matrix[1, 2] = axis.Z * axis.Y * (1.0 - cos) + axis.X * sin;
            matrix[2, 2] = cos + axis.Z * axis.Z * (1.0 - cos);
            return matrix;
        }

        /// <summary>
        /// Maps a run of moves through the machine kinematics: rotary angles are spread evenly over
        /// the run, moves are first split when the rotary change per move exceeds one step of a
        /// turn divided by arcsec, and every start, end and centre is moved according to the
        /// kinematic mode. Null or empty input returns an empty list; the input moves are cloned
        /// first, so the caller's moves are left untouched.
        /// </summary>
        public static List<ncMove> PolygonizeFiveAxis(List<ncMove> segmove, ncKin kin, int arcsec, bool tcpmode = false)
        {
            List<ncMove> list = new List<ncMove>();
            if (segmove == null)
            {
                return list;
            }
            if (!segmove.Any())
            {
                return list;
            }
            segmove = segmove.Select(m => m.Clone()).ToList();
            ncMove.KinMode mode = segmove.First().Mode;
            // With tcpmode the head-head branch is forced, which only shifts points when the first
            // move is HeadRCP; otherwise points pass through unchanged.
            if (tcpmode)
            {
                mode = ncMove.KinMode.FiveAxisHeadHead;
            }
            // The centre is taken from the first move only, transformed once on the first pass and
            // then written into every output move.
            Vector center = new Vector(segmove[0].C);
            bool headRcp = false;
            if (segmove.First().KinDef == ncMove.KinDefinition.HeadRCP)
            {
                headRcp = true;
            }
            Vector compensation = new Vector(segmove.First().KinCompensation);
            // A zero-length first axis falls back to X and a zero-length second axis to Z; other
            // axes are normalized.
            Vector rot1 = new Vector(kin.Rot[0]);
            if (Vector.Length(rot1) < 1E-09)
            {
                rot1 = new Vector(1.0, 0.0, 0.0);
            }
            else
            {
                rot1 = Vector.Normalize(rot1);
            }
            Vector ori1 = new Vector(kin.Ori[0]);
            Vector rot2 = new Vector(kin.Rot[1]);
            if (Vector.Length(rot2) < 1E-09)
            {
                rot2 = new Vector(0.0, 0.0, 1.0);
            }
            else
            {
                rot2 = Vector.Normalize(rot2);
            }
            Vector ori2 = new Vector(kin.Ori[1]);
            // delta1 and delta2 are the total change of the first and second rotary angles (A.X,
            // A.Y) from the first move's start to the last move's end.
            double delta1 = segmove[segmove.Count() - 1].A.X - segmove[0].A0.X;
            double delta2 = segmove[segmove.Count() - 1].A.Y - segmove[0].A0.Y;
            double maxDelta = Math.Max(Math.Abs(delta1), Math.Abs(delta2));
            double step = 2.0 * Math.PI / arcsec;
            // Pieces per move = ceil(|largest change / number of moves| / step). Example: one move
            // turning A.X from 0 to π/2 with arcsec 64 gives 16, and each move is handed to
            // SplitMove with that count; a result of 0 or 1 leaves the moves as they are.
            int splits = (int)Math.Ceiling(Math.Abs(maxDelta / segmove.Count()) / step);
            if (splits > 1)
            {
                List<ncMove> splitMoves = new List<ncMove>();
                for (int k = 0; k < segmove.Count(); k++)
                {
                    splitMoves.AddRange(SplitMove(segmove[k], splits));
                }
                segmove = new List<ncMove>(splitMoves);
            }
            for (int i = 0; i < segmove.Count(); i++)
            {
                // The angles used for move i are its evenly spaced share of the run's total
                // change, taken from the index alone and not from the move's own A values.
                double a1Start = segmove[0].A0.X + i * (delta1 / segmove.Count());
                double a1End = segmove[0].A0.X + (i + 1) * (delta1 / segmove.Count());
                double a2Start = segmove[0].A0.Y + i * (delta2 / segmove.Count());
                double a2End = segmove[0].A0.Y + (i + 1) * (delta2 / segmove.Count());
                Vector start = new Vector(segmove[i].P0);
                double[,] m1;
                Vector offset;
                double[,] m2;
                // Table modes rotate the point about an axis through its origin point (shift by
                // -ori, rotate, shift back); head modes with HeadRCP add the compensation vector,
                // negated and rotated by the head angles. Modes outside these cases, such as
                // three-axis or bevel, leave the point unchanged.
                switch (mode)
                {
                    case ncMove.KinMode.FourAxisTable:
                        m1 = RotationMatrix(rot1, a1Start);
                        start = Vector.Add(start, Vector.Scale(ori1, -1.0));
                        start = Vector.Transform(m1, new Vector(start.X, start.Y, start.Z));
                        start = Vector.Add(start, ori1);
                        break;
                    case ncMove.KinMode.FourAxisHead:
                        if (headRcp)
                        {
                            m1 = RotationMatrix(Vector.Scale(rot1, -1.0), a1Start);
                            offset = Vector.Transform(m1, Vector.Scale(compensation, -1.0));
                            start = Vector.Add(start, offset);
                        }
                        break;
                    // Table-table applies the first table rotation, then the second about rot2 as
                    // already turned by the first rotation.
                    case ncMove.KinMode.FiveAxisTableTable:
                        m1 = RotationMatrix(rot1, a1Start);
                        m2 = RotationMatrix(Vector.Transform(m1, rot2), a2Start);
                        start = Vector.Add(start, Vector.Scale(ori1, -1.0));
                        start = Vector.Transform(m1, new Vector(start.X, start.Y, start.Z));
                        start = Vector.Add(start, ori1);
                        start = Vector.Add(start, Vector.Scale(ori2, -1.0));
                        start = Vector.Transform(m2, new Vector(start.X, start.Y, start.Z));
                        start = Vector.Add(start, ori2);
                        break;
                    // Table-head adds the head compensation turned by the second axis before
                    // rotating the point with the first, table axis.
                    case ncMove.KinMode.FiveAxisTableHead:
                        m1 = RotationMatrix(rot1, a1Start);
                        m2 = RotationMatrix(Vector.Scale(rot2, -1.0), a2Start);
                        if (headRcp)
                        {
                            offset = Vector.Transform(m2, Vector.Scale(compensation, -1.0));
                            start = Vector.Add(start, offset);
                        }
                        start = Vector.Add(start, Vector.Scale(ori1, -1.0));
                        start = Vector.Transform(m1, new Vector(start.X, start.Y, start.Z));
                        start = Vector.Add(start, ori1);
                        break;
                    case ncMove.KinMode.FiveAxisHeadHead:
                        if (headRcp)
                        {
                            m1 = RotationMatrix(Vector.Scale(rot1, -1.0), a1Start);
                            m2 = RotationMatrix(Vector.Scale(rot2, -1.0), a2Start);
                            offset = Vector.Transform(m1, Vector.Scale(compensation, -1.0));
                            offset = Vector.Transform(m2, offset);
                            start = Vector.Add(start, offset);
                        }
                        break;
                }
                // The transformed start replaces P0; the end below is handled the same way with
                // the end angles.
                segmove[i].P0 = new ncCoord(start.X, start.Y, start.Z);
                Vector end = new Vector(segmove[i].P);
                switch (mode)
                {
                    case ncMove.KinMode.FourAxisTable:
                        m1 = RotationMatrix(rot1, a1End);
                        end = Vector.Add(end, Vector.Scale(ori1, -1.0));
                        end = Vector.Transform(m1, new Vector(end.X, end.Y, end.Z));
                        end = Vector.Add(end, ori1);
                        break;
                    case ncMove.KinMode.FourAxisHead:
                        if (headRcp)
                        {
                            m1 = RotationMatrix(Vector.Scale(rot1, -1.0), a1End);
                            offset = Vector.Transform(m1, Vector.Scale(compensation, -1.0));
                            end = Vector.Add(end, offset);
                        }
                        break;
                    case ncMove.KinMode.FiveAxisTableTable:
                        m1 = RotationMatrix(rot1, a1End);
                        m2 = RotationMatrix(Vector.Transform(m1, rot2), a2End);
                        end = Vector.Add(end, Vector.Scale(ori1, -1.0));
                        end = Vector.Transform(m1, new Vector(end.X, end.Y, end.Z));
                        end = Vector.Add(end, ori1);
                        end = Vector.Add(end, Vector.Scale(ori2, -1.0));
                        end = Vector.Transform(m2, new Vector(end.X, end.Y, end.Z));
                        end = Vector.Add(end, ori2);
                        break;
                    case ncMove.KinMode.FiveAxisTableHead:
                        m1 = RotationMatrix(rot1, a1End);
                        m2 = RotationMatrix(Vector.Scale(rot2, -1.0), a2End);
                        if (headRcp)
                        {
                            offset = Vector.Transform(m2, Vector.Scale(compensation, -1.0));
                            end = Vector.Add(end, offset);
                        }
                        end = Vector.Add(end, Vector.Scale(ori1, -1.0));
                        end = Vector.Transform(m1, new Vector(end.X, end.Y, end.Z));
                        end = Vector.Add(end, ori1);
                        break;
                    case ncMove.KinMode.FiveAxisHeadHead:
                        if (headRcp)
                        {
                            m1 = RotationMatrix(Vector.Scale(rot1, -1.0), a1End);
                            m2 = RotationMatrix(Vector.Scale(rot2, -1.0), a2End);
                            offset = Vector.Transform(m1, Vector.Scale(compensation, -1.0));
                            offset = Vector.Transform(m2, offset);
                            end = Vector.Add(end, offset);
                        }
                        break;
                }
                segmove[i].P = new ncCoord(end.X, end.Y, end.Z);
                // The centre is transformed only once, skipped when its X is NaN; table modes use
                // the end angles and head modes the start angles.
                if (i == 0 && !double.IsNaN(center.X))
                {
                    switch (mode)
                    {
                        case ncMove.KinMode.FourAxisTable:
                            m1 = RotationMatrix(rot1, a1End);
                            center = Vector.Add(center, Vector.Scale(ori1, -1.0));
                            center = Vector.Transform(m1, new Vector(center.X, center.Y, center.Z));
                            center = Vector.Add(center, ori1);
                            break;
                        case ncMove.KinMode.FourAxisHead:
                            if (headRcp)
                            {
                                m1 = RotationMatrix(Vector.Scale(rot1, -1.0), a1Start);
                                offset = Vector.Transform(m1, Vector.Scale(compensation, -1.0));
                                center = Vector.Add(center, offset);
                            }
                            break;
                        case ncMove.KinMode.FiveAxisTableTable:
                            m1 = RotationMatrix(rot1, a1End);
                            m2 = RotationMatrix(Vector.Transform(m1, rot2), a2End);
                            center = Vector.Add(center, Vector.Scale(ori1, -1.0));
                            center = Vector.Transform(m1, new Vector(center.X, center.Y, center.Z));
                            center = Vector.Add(center, ori1);
                            center = Vector.Add(center, Vector.Scale(ori2, -1.0));
                            center = Vector.Transform(m2, new Vector(center.X, center.Y, center.Z));
                            center = Vector.Add(center, ori2);
                            break;
                        case ncMove.KinMode.FiveAxisTableHead:
                            m1 = RotationMatrix(rot1, a1End);
                            m2 = RotationMatrix(Vector.Scale(rot2, -1.0), a2End);
                            if (headRcp)
                            {
                                offset = Vector.Transform(m2, Vector.Scale(compensation, -1.0));
                                center = Vector.Add(center, offset);
                            }
                            center = Vector.Add(center, Vector.Scale(ori1, -1.0));
                            center = Vector.Transform(m1, new Vector(center.X, center.Y, center.Z));
                            center = Vector.Add(center, ori1);
                            break;
                        case ncMove.KinMode.FiveAxisHeadHead:
                            if (headRcp)
                            {
                                m1 = RotationMatrix(Vector.Scale(rot1, -1.0), a1Start);
                                m2 = RotationMatrix(Vector.Scale(rot2, -1.0), a2Start);
                                offset = Vector.Transform(m1, Vector.Scale(compensation, -1.0));
                                offset = Vector.Transform(m2, offset);
                                center = Vector.Add(center, offset);
                            }
                            break;
                    }
                }
                segmove[i].C = new ncCoord(center.X, center.Y, center.Z);
                list.Add(segmove[i].Clone());
            }
            return list;
        }

        /// <summary>
        /// Gives the tool point xyz and axis values abc at progress p of one move, clamping p to at
        /// most TE. Arcs are re-cut into 256 chords per turn and p is measured along the total
        /// chord length. Values for the end of the move are set first and then replaced by
        /// interpolation inside the chord that contains p·total; when no chord contains it the end
        /// values stay. If the list were empty, xyz is set to null.
        /// </summary>
        public static void GetPosFromProgress(ncMove move, ref double p, ref ncCoord xyz, ref ncCoord abc)
        {
            if (p > move.TE)
            {
                p = move.TE;
            }
            List<ncMove> list;
            if (move.Type == ncMove.MoveType.CircularCCW || move.Type == ncMove.MoveType.CircularCW || move.Type == ncMove.MoveType.CircularAPT)
            {
                list = PolygonizeArc(move.Clone(), 256);
            }
            else
            {
                list = new List<ncMove> { move.Clone() };
            }
            if (list.Any())
            {
                double total = 0.0;
                foreach (ncMove item in list)
                {
                    // Total chord length, the distance that p scales.
                    double segLength = Math.Sqrt(Math.Pow(item.P.X - item.P0.X, 2.0) + Math.Pow(item.P.Y - item.P0.Y, 2.0) + Math.Pow(item.P.Z - item.P0.Z, 2.0));
                    total += segLength;
                }
                // Default point: the last chord's end, pushed sideways by the offset RO.
                xyz = list.Last().P.Clone();
                abc = new ncCoord(0.0, 0.0, 0.0);
                Vector side = new Vector(0.0, 0.0, 0.0);
                Vector rotated = new Vector(0.0, 0.0, 0.0);
                ncMove.WorkingPlane workPlane = list.First().WorkPlane;
                ncMove.MaterialSide matSide = list.First().MatSide;
                // In the XY plane the sideways direction is the last chord turned a quarter turn
                // to the right, (y, -x), normalized; in XZ, YZ or a degenerate chord it is zero,
                // so no offset is applied.
                side = new Vector(list.Last().P0.Clone(), list.Last().P.Clone());
                if (workPlane == ncMove.WorkingPlane.XY)
                {
                    if (Vector.Length(new Vector(side.Y, -side.X, 0.0)) > 1E-09)
                    {
                        side = Vector.Normalize(new Vector(side.Y, -side.X, 0.0));
                    }
                    else
                    {
                        side = new Vector(0.0, 0.0, 0.0);
                    }
                }
                else if (workPlane == ncMove.WorkingPlane.XZ)
                {
                    side = new Vector(0.0, 0.0, 0.0);
                }
                else if (workPlane == ncMove.WorkingPlane.YZ)
                {
                    side = new Vector(0.0, 0.0, 0.0);
                }
                // Beyond p = 1 the offset vector is turned by an angle of (1 - p)·total radians,
                // the sign reversed for material on the right, before RO scales it; outside XY it
                // stays zero.
                if (p > 1.0)
                {
                    double turns = (1.0 - p) * total / 2.0 / Math.PI;
                    if (workPlane == ncMove.WorkingPlane.XY)
                    {
                        if (matSide == ncMove.MaterialSide.Right)
                        {
                            turns *= -1.0;
                        }
                        rotated = new Vector(side.X * Math.Cos(turns * 2.0 * Math.PI) - side.Y * Math.Sin(turns * 2.0 * Math.PI), side.X * Math.Sin(turns * 2.0 * Math.PI) + side.Y * Math.Cos(turns * 2.0 * Math.PI), 0.0);
                    }
                    else if (workPlane == ncMove.WorkingPlane.XZ)
                    {
                        rotated = new Vector(0.0, 0.0, 0.0);
                    }
                    else if (workPlane == ncMove.WorkingPlane.YZ)
                    {
                        rotated = new Vector(0.0, 0.0, 0.0);
                    }
                    xyz.X += rotated.X * list.Last().RO;
                    xyz.Y += rotated.Y * list.Last().RO;
                    xyz.Z += rotated.Z * list.Last().RO;
                }
                else
                {
                    xyz.X += side.X * list.Last().RO;
                    xyz.Y += side.Y * list.Last().RO;
                    xyz.Z += side.Z * list.Last().RO;
                }
                // Three-axis moves keep abc at zero. Bevel moves get a unit direction from azimuth
                // and tilt interpolated across the whole move, as in ApplyBevel.
                if (list.First().Mode != ncMove.KinMode.ThreeAxis)
                {
                    if (list.First().Mode == ncMove.KinMode.Bevel)
                    {
                        double tiltDelta = list.Last().AxisFormat.Tilt - list.First().KinOffset.Tilt;
                        double azimuthDelta = list.Last().AxisFormat.Azimuth - list.First().KinOffset.Azimuth;
                        if (azimuthDelta > Math.PI)
                        {
                            azimuthDelta = -2.0 * Math.PI + azimuthDelta;
                        }
                        if (azimuthDelta < -Math.PI)
                        {
                            azimuthDelta = 2.0 * Math.PI + azimuthDelta;
                        }
                        double tilt = list.First().KinOffset.Tilt + p * tiltDelta;
                        double azimuth = list.First().KinOffset.Azimuth + p * azimuthDelta;
                        abc.X = Math.Cos(azimuth) * Math.Sin(tilt);
                        abc.Y = Math.Sin(azimuth) * Math.Sin(tilt);
                        abc.Z = Math.Cos(tilt);
                    }
                    else
                    {
                        // Rotary changes across the whole move; head modes wrap each into [-π, π]
                        // so the head turns the short way, while table modes keep the raw
                        // difference.
                        double dA = list.Last().A.X - list.First().A0.X;
                        double dB = list.Last().A.Y - list.First().A0.Y;
                        double dC = list.Last().A.Z - list.First().A0.Z;
                        if (list.First().Mode == ncMove.KinMode.FiveAxisHeadHead || list.First().Mode == ncMove.KinMode.FourAxisHead)
                        {
                            if (dA > Math.PI)
                            {
                                dA = -2.0 * Math.PI + dA;
                            }
                            if (dA < -Math.PI)
                            {
                                dA = 2.0 * Math.PI + dA;
                            }
                            if (dB > Math.PI)
                            {
                                dB = -2.0 * Math.PI + dB;
                            }
                            if (dB < -Math.PI)
                            {
                                dB = 2.0 * Math.PI + dB;
                            }
                            if (dC > Math.PI)
                            {
                                dC = -2.0 * Math.PI + dC;
                            }
                            if (dC < -Math.PI)
                            {
                                dC = 2.0 * Math.PI + dC;
                            }
                        }
                        // Four-axis modes set only the first axis; five-axis modes also set the
                        // second, and the third stays 0 in this pass.
                        abc.X = list.First().A0.X + p * dA;
                        if (list.First().Mode != ncMove.KinMode.FourAxisTable && list.First().Mode != ncMove.KinMode.FourAxisHead)
                        {
                            abc.Y = list.First().A0.Y + p * dB;
                        }
                    }
                }
                // Walks the chords until the distance covered passes p·total. Example: chords of
                // length 3 and 5 with p = 0.5 give a target of 4, which lands 0.2 of the way along
                // the second chord.
                double covered = 0.0;
                foreach (ncMove segment in list)
                {
                    double segLength = Math.Sqrt(Math.Pow(segment.P.X - segment.P0.X, 2.0) + Math.Pow(segment.P.Y - segment.P0.Y, 2.0) + Math.Pow(segment.P.Z - segment.P0.Z, 2.0));
                    if (covered + segLength > total * p)
                    {
                        side = new Vector(segment.P0, segment.P);
                        if (workPlane == ncMove.WorkingPlane.XY)
                        {
                            if (Vector.Length(new Vector(side.Y, -side.X, 0.0)) > 1E-09)
                            {
                                side = Vector.Normalize(new Vector(side.Y, -side.X, 0.0));
                            }
                            else
                            {
                                side = new Vector(0.0, 0.0, 0.0);
                            }
                        }
                        else if (workPlane == ncMove.WorkingPlane.XZ)
                        {
                            side = new Vector(0.0, 0.0, 0.0);
                        }
                        else if (workPlane == ncMove.WorkingPlane.YZ)
                        {
                            side = new Vector(0.0, 0.0, 0.0);
                        }
                        // The point is interpolated along the chord and offset sideways by a
                        // radius offset blended from RO0 to RO by the same fraction.
                        xyz.X = segment.P0.X + (p * total - covered) / segLength * (segment.P.X - segment.P0.X);
                        xyz.Y = segment.P0.Y + (p * total - covered) / segLength * (segment.P.Y - segment.P0.Y);
                        xyz.Z = segment.P0.Z + (p * total - covered) / segLength * (segment.P.Z - segment.P0.Z);
                        xyz.X += side.X * (segment.RO0 + (p * total - covered) / segLength * (segment.RO - segment.RO0));
                        xyz.Y += side.Y * (segment.RO0 + (p * total - covered) / segLength * (segment.RO - segment.RO0));
                        xyz.Z += side.Z * (segment.RO0 + (p * total - covered) / segLength * (segment.RO - segment.RO0));
                        if (list.First().Mode != ncMove.KinMode.ThreeAxis)
                        {
                            // Per-chord axis values use the chord's own start and end, with the
                            // same bevel and wrap rules as above, and here all three axes are set.
                            if (list.First().Mode == ncMove.KinMode.Bevel)
                            {
                                double tiltDelta = segment.AxisFormat.Tilt - segment.KinOffset.Tilt;
                                double azimuthDelta = segment.AxisFormat.Azimuth - segment.KinOffset.Azimuth;
                                if (azimuthDelta > Math.PI)
                                {
                                    azimuthDelta = -2.0 * Math.PI + azimuthDelta;
                                }
                                if (azimuthDelta < -Math.PI)
                                {
                                    azimuthDelta = 2.0 * Math.PI + azimuthDelta;
                                }
                                double tilt = segment.KinOffset.Tilt + (p * total - covered) / segLength * tiltDelta;
                                double azimuth = segment.KinOffset.Azimuth + (p * total - covered) / segLength * azimuthDelta;
                                abc.X = Math.Cos(azimuth) * Math.Sin(tilt);
                                abc.Y = Math.Sin(azimuth) * Math.Sin(tilt);
                                abc.Z = Math.Cos(tilt);
                            }
                            else
                            {
                                double dA = segment.A.X - segment.A0.X;
                                double dB = segment.A.Y - segment.A0.Y;
                                double dC = segment.A.Z - segment.A0.Z;
                                if (list.First().Mode == ncMove.KinMode.FiveAxisHeadHead || list.First().Mode == ncMove.KinMode.FourAxisHead)
                                {
                                    if (dA > Math.PI)
                                    {
                                        dA = -2.0 * Math.PI + dA;
                                    }
                                    if (dA < -Math.PI)
                                    {
                                        dA = 2.0 * Math.PI + dA;
                                    }
                                    if (dB > Math.PI)
                                    {
                                        dB = -2.0 * Math.PI + dB;
                                    }
                                    if (dB < -Math.PI)
                                    {
                                        dB = 2.0 * Math.PI + dB;
                                    }
                                    if (dC > Math.PI)
                                    {
                                        dC = -2.0 * Math.PI + dC;
                                    }
                                    if (dC < -Math.PI)
                                    {
                                        dC = 2.0 * Math.PI + dC;
                                    }
                                }
                                abc.X = segment.A0.X + (p * total - covered) / segLength * dA;
                                abc.Y = segment.A0.Y + (p * total - covered) / segLength * dB;
                                abc.Z = segment.A0.Z + (p * total - covered) / segLength * dC;
                            }
                        }
                        break;
                    }
                    covered += segLength;
                }
            }
            else
            {
                xyz = null;
            }
        }

        /// <summary>
        /// Builds the fine path used for display and search: arcs are cut when arcSectors is
        /// positive, then moves in any mode but three-axis or bevel go through the kinematic
        /// mapping with tcpmode set when rotSectors is positive. With both counts at zero the
        /// original move objects are returned, not clones.
        /// </summary>
        public static List<ncMove> GetSegmentedMoveList(List<ncMove> moves, ncKin kin, int arcSectors = 0, int rotSectors = 0)
        {
            List<ncMove> list = new List<ncMove>();
            foreach (ncMove move in moves)
            {
                List<ncMove> list2;
                if (arcSectors > 0 && (move.Type == ncMove.MoveType.CircularCW || move.Type == ncMove.MoveType.CircularCCW || move.Type == ncMove.MoveType.CircularAPT))
                {
                    list2 = PolygonizeArc(move, arcSectors);
                }
                else
                {
                    list2 = new List<ncMove> { move };
                }
                if (rotSectors > 0 && move.Mode != ncMove.KinMode.ThreeAxis && move.Mode != ncMove.KinMode.Bevel)
                {
                    list2 = PolygonizeFiveAxis(list2, kin, rotSectors, true);
                }
                list.AddRange(list2);
            }
            return list;
        }

        /// <summary>
        /// Returns a clone of the first piece of the path that passes within tol of a point, or
        /// null when none does. The point, with optional axis values, is first mapped through the
        /// kinematics using a probe copied from the first move, so moves must not be empty.
        /// </summary>
        public static ncMove GetMoveFromPos(List<ncMove> moves, ncKin kin, double tol, ncCoord xyz, ncCoord abc = null)
        {
            ncMove probe = moves.First().Clone();
            // P and P0 share the same coordinate object, making the probe a zero-length move at
            // the point.
            probe.P = xyz;
            probe.P0 = xyz;
            if (abc != null)
            {
                probe.A = abc;
                probe.A0 = abc;
            }
            // arcsec 1 makes one step a full turn, so the probe is only split when its rotary
            // change exceeds 2π.
            List<ncMove> list = PolygonizeFiveAxis(new List<ncMove> { probe }, kin, 1);
            ncCoord target = list.First().P.Clone();
            // The search runs over a fine path with 64 pieces per turn for both arcs and rotary
            // moves.
            moves = GetSegmentedMoveList(moves, kin, 64, 64);
            foreach (ncMove item in moves)
            {
                ncCoord dir = new ncCoord(item.P.X - item.P0.X, item.P.Y - item.P0.Y, item.P.Z - item.P0.Z);
                ncCoord toTarget = new ncCoord(target.X - item.P0.X, target.Y - item.P0.Y, target.Z - item.P0.Z);
                double dot = dir.X * toTarget.X + dir.Y * toTarget.Y + dir.Z * toTarget.Z;
                double lengthSq = dir.X * dir.X + dir.Y * dir.Y + dir.Z * dir.Z;
                // t is the projection of the target onto the piece, clamped to [0, 1] to get the
                // nearest point on the segment. A zero-length piece gives 0/0 = NaN, so its
                // distance is NaN and it never matches.
                double t = dot / lengthSq;
                if (t < 0.0)
                {
                    t = 0.0;
                }
                if (t > 1.0)
                {
                    t = 1.0;
                }
                ncCoord closest = new ncCoord(item.P0.X + t * dir.X, item.P0.Y + t * dir.Y, item.P0.Z + t * dir.Z);
                double dx = closest.X - target.X;
                double dy = closest.Y - target.Y;
                double dz = closest.Z - target.Z;
                double distSq = dx * dx + dy * dy + dz * dz;
                // Squared distances are compared so no square root is needed; the first piece in
                // path order within tolerance wins.
                if (distSq <= tol * tol)
                {
                    return item.Clone();
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the cursor (id, pos) forward by a time interval, where pos is progress within
        /// moves[id] and Length / F is the full duration of a move. Moves flagged FilteredOut are
        /// skipped, and running off the end sets id to -1 and pos to 1.0. A non-positive interval
        /// is replaced by 0.001.
        /// </summary>
        public static void TimeIntervalIncrement(List<ncMove> moves, double interval, ref int id, ref double pos)
        {
            if (interval <= 0.0)
            {
                interval = 0.001;
            }
            while (moves[id].FilteredOut)
            {
                if (id + 1 < moves.Count())
                {
                    id++;
                }
                else
                {
                    id = -1;
                    pos = 1.0;
                    return;
                }
            }
            if (id >= moves.Count())
            {
                id = -1;
                pos = 1.0;
            }
            else
            {
                // A feed under 0.0001 is treated as 10 so a move without feed still takes finite
                // time.
                double feed = moves[id].F;
                if (feed < 0.0001)
                {
                    feed = 10.0;
                }
                // Time left in the current move. Example: Length 100, F 50, TE 1, pos 0.5 gives 1;
                // an interval of 1.5 then moves to the next move with 0.5 left to spend from its
                // TS.
                double remaining = moves[id].Length / feed * (moves[id].TE - pos);
                int guard = 0;
                // The guard stops after 1000 hops; the remaining interval is then added to the
                // current move's pos, which is not clamped to TE here.
                while (interval > remaining && guard < 1000)
                {
                    if (id + 1 < moves.Count())
                    {
                        guard++;
                        id++;
                        while (moves[id].FilteredOut)
                        {
                            if (id + 1 < moves.Count())
                            {
                                id++;
                            }
                            else
                            {
                                id = -1;
                                pos = 1.0;
                                return;
                            }
                        }
                        pos = moves[id].TS;
                        interval -= remaining;
                        feed = moves[id].F;
                        if (feed < 0.0001)
                        {
                            feed = 10.0;
                        }
                        remaining = moves[id].Length / feed * (moves[id].TE - pos);
                        continue;
                    }
                    id = -1;
                    pos = 1.0;
                    return;
                }
                // The leftover interval becomes progress as a fraction of the move's full
                // duration.
                pos = pos + interval / (moves[id].Length / feed);
            }
        }

        /// <summary>
        /// Moves the cursor (id, pos) forward by a distance l, hopping to later moves from their TS
        /// when l exceeds what remains of the current one. Unlike the time version it does not skip
        /// filtered moves. Example: Length 10, pos 0.2, TE 1 and l = 3 leave 8 remaining, so pos
        /// becomes 0.5.
        /// </summary>
        public static void LengthIntervalIncrement(List<ncMove> moves, double l, ref int id, ref double pos)
        {
            if (id < moves.Count())
            {
                double remaining = moves[id].Length * (moves[id].TE - pos);
                int guard = 0;
                // At most 1000 hops are made; past the last move the cursor gets the end marker id
                // -1, pos 1.0.
                while (l > remaining && guard < 1000)
                {
                    if (id + 1 < moves.Count())
                    {
                        guard++;
                        id++;
                        pos = moves[id].TS;
                        l -= remaining;
                        remaining = moves[id].Length * (moves[id].TE - pos);
                    }
                    else
                    {
                        id = -1;
                        pos = 1.0;
                        return;
                    }
                }
                pos = pos + l / moves[id].Length;
            }
            else
            {
                id = -1;
                pos = 1.0;
            }
        }

        /// <summary>
        /// Lists one tool per distinct tool number, in order of first use in moves, then sets each
        /// move's Color to its tool's colour. A number found in toolDBT uses that same tool object;
        /// otherwise a tool named with the prefix and the number is created with colour ARGB (0, 0,
        /// 0, 0). The moves are changed in place.
        /// </summary>
        public static List<ncTool> GetToolList(ref List<ncMove> moves, List<ncTool> toolDBT = null)
        {
            if (toolDBT == null)
            {
                toolDBT = new List<ncTool>();
            }
            List<ncTool> list = new List<ncTool>();
            // Tool numbers already handled, so each number is looked up only once.
            List<int> list2 = new List<int>();
            foreach (ncMove item in moves)
            {
                if (!list2.Contains(item.ToolNb))
                {
                    list2.Add(item.ToolNb);
                    if (list.Find((ncTool tool) => tool.Nb == item.ToolNb) == null)
                    {
                        if (toolDBT.Find((ncTool tool) => tool.Nb == item.ToolNb) == null)
                        {
                            list.Add(new ncTool(ncStrings.ToolPrefix.Get() + item.ToolNb, item.ToolNb, Color.FromArgb(0, 0, 0, 0)));
                        }
                        else
                        {
                            list.Add(toolDBT.Find((ncTool tool) => tool.Nb == item.ToolNb));
                        }
                    }
                }
            }
            foreach (ncMove item2 in moves)
            {
                if (list.Find((ncTool tool) => tool.Nb == item2.ToolNb) != null)
                {
                    item2.Color = list.Find((ncTool tool) => tool.Nb == item2.ToolNb).Color;
                }
            }
            return list;
        }

    }
}
