using PlasmaInterconStandalone.MessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone {
    class LeadInOut {
        /// <summary>
        /// Fixed reference point for LeadInLineToLine and LeadOutLineFromLine: offsets are built
        /// around (0, 0), rotated about it, then moved to the real endpoint. Point is a value type,
        /// so SetPosition gets a copy and this field stays at (0, 0) throughout the shown code.
        /// </summary>
        static Point origin = new Point(0, 0);
        /// <summary>
        /// Angle by which each vector-based arc lead turns its direction vector away from the
        /// event's line, tangent or end direction before scaling; it is converted with
        /// Geometry.Radians at each use. The circle and rectangle arc leads use SetPosition
        /// instead, so this value does not affect them.
        /// </summary>
        static readonly double rotateBy = 30; // degrees

        // **** LEAD IN ****
        public static Point LeadInLineToLine(Point start, double len, double angle, Constants.LeadType leadInType, Constants.Direction inDir) {
            // Picks an offset in the line's own frame. SetPosition with "Line" maps 4 to (-len, 0)
            // for a tangent lead, and maps 3 to (0, -len) or 1 to (0, +len) for a perpendicular
            // lead on the CW or CCW side. Any other lead type keeps position 0, which SetPosition
            // ignores, so the offset is zero and the result is at start.
            int position = 0;
            if (leadInType == Constants.LeadType.TangentLine) {   // tangent line
                position = 4;
            }
            else if (leadInType == Constants.LeadType.PerpLine) {   // 90 degree line
                if (inDir == Constants.Direction.CW) {
                    position = 3;
                }
                else if (inDir == Constants.Direction.CCW) {
                    position = 1;
                }
            }
            // The offset is built at the origin, turned by the line's angle about (0, 0), then
            // translated by start; rotating after translating would swing the point around the
            // origin instead of around start. Example: len 5, no rotation (angle 0), tangent lead
            // gives (-5, 0), so start (10, 2) yields (5, 2).
            Point lineOut = SetPosition(position, origin, len, "Line");
            lineOut = Geometry.TG_RotatePoint(angle, new Point(0, 0), lineOut);
            lineOut.X += start.X;
            lineOut.Y += start.Y;
            lineOut.X = Geometry.ConvertWithinRoundoff(lineOut.X);
            lineOut.Y = Geometry.ConvertWithinRoundoff(lineOut.Y);
            return lineOut;
        }
        /// <summary>
        /// Places the outer end of a straight lead into an arc event. v1 points from the arc's
        /// start point to its center, so a quarter turn of it gives the arc's tangent at start, and
        /// the center-start line gives the radius direction.
        /// </summary>
        public static Point LeadInLineToArc(Point start, Point center, double len, Constants.LeadType leadInType, Constants.Direction arcDir, Constants.Direction inDir) {
            Geometry.Vector v1 = new Geometry.Vector((center.X - start.X), (center.Y - start.Y));     // vector from start to center of circle/arc
            Geometry.Vector v2 = new Geometry.Vector();
            switch (leadInType) {
                case Constants.LeadType.TangentLine:   // tangent line
                    // (x, y) -> (y, -x) is a clockwise quarter turn: v1 = (0, 5), center straight
                    // above start, becomes (5, 0). It is negated for CCW arcs, so the two cut
                    // directions put the lead on opposite sides of start; normalizing then scaling
                    // makes its length len.
                    v2 = new Geometry.Vector(v1.Y, -v1.X);
                    if (arcDir == Constants.Direction.CCW) {
                        v2 = -v2;
                    }
                    v2.Normalize();
                    v2 *=  len;
                    break;
                case Constants.LeadType.PerpLine:   // 90 degree line
                    // Perpendicular lead: takes the line through center and start, which lies
                    // along the radius, and replaces its length with len. The sign is +len for a
                    // CCW lead and -len for a CW lead, then flipped again for a CCW arc. Example:
                    // CW lead on a CCW arc assigns -len, then +len.
                    Point cp = new Point(center.X, center.Y);
                    Point sp = new Point(start.X, start.Y);
                    Geometry.Line2D lineSE = new Geometry.Line2D() {
                        p1 = cp,
                        p2 = sp
                    };
                    Geometry.Vector lineSEvect = lineSE.ToVector();
                    v2 = lineSEvect;
                    if (inDir == Constants.Direction.CCW) {
                        v2.Magnitude = len;
                    }
                    else if (inDir == Constants.Direction.CW) {
                        v2.Magnitude = -len;
                    }
                    if (arcDir == Constants.Direction.CCW) {
                        v2.Magnitude = -v2.Magnitude;
                    }
                    break;
            }
            Point ps = Point.Add(start, v2);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }
        /// <summary>
        /// Chooses an axis-aligned offset from start with no rotation. For a tangent lead, CW
        /// cutting gives position 4 (-len in X) and any other cut direction gives 2 (+len in X).
        /// For a perpendicular lead, Outside frames give 1 (+len in Y), Inside frames give 3 (-len
        /// in Y), and other frame types pick by inDir. Lead types other than these two keep
        /// position 0 and return start unchanged.
        /// </summary>
        public static Point LeadInLineToCirc(Point start, double len, Constants.LeadType leadInType, Constants.FrameTypes inOut, Constants.Direction inDir, Constants.Direction cutDir) {
            int position = 0;
            switch (leadInType) {
                case Constants.LeadType.TangentLine:
                    if (cutDir == Constants.Direction.CW) {
                        position = 4;
                    }
                    else {
                        position = 2;
                    }
                    break;
                case Constants.LeadType.PerpLine:
                    if (inOut == Constants.FrameTypes.Outside) {
                        position = 1;
                    }
                    else if (inOut == Constants.FrameTypes.Inside) {
                        position = 3;
                    }
                    else if (inDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 3;
                    }
                    break;
            }
            return SetPosition(position, start, len, "Line");
        }
        /// <summary>
        /// Uses the same position table as LeadInLineToCirc, so a rectangle and a circle with the
        /// same settings get the same offset from their start points.
        /// </summary>
        public static Point LeadInLineToRect(Point start, double len, Constants.LeadType leadInType, Constants.FrameTypes inOut, Constants.Direction inDir, Constants.Direction cutDir) {
            int position = 0;
            switch (leadInType) {
                case Constants.LeadType.TangentLine:
                    if (cutDir == Constants.Direction.CW) {
                        position = 4;
                    }
                    else {
                        position = 2;
                    }
                    break;
                case Constants.LeadType.PerpLine:
                    if (inOut == Constants.FrameTypes.Outside) {
                        position = 1;
                    }
                    else if (inOut == Constants.FrameTypes.Inside) {
                        position = 3;
                    }
                    else if (inDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 3;
                    }
                    break;
            }
            return SetPosition(position, start, len, "Line");
        }
        /// <summary>
        /// Straight lead into a Bezier event, aimed along the curve's starting direction;
        /// bezierPoints[0] is compared with start, so the list must not be empty.
        /// </summary>
        public static Point LeadInLineToBezier(Point start, List<Point> bezierPoints, Constants.LeadType leadInType, double len, Constants.Direction inDir) {
            // v1 = Count * (P0 - start), which the next line negates to Count * (start - P0). The
            // factor Count scales the vector without turning it, so after Normalize only the
            // direction matters. Example: Count 4, P0 = (2, 1), start = (0, 0) gives (8, 4),
            // negated to (-8, -4).
            Geometry.Vector v1 = new Geometry.Vector((bezierPoints.Count * (bezierPoints[0].X - start.X)), (bezierPoints.Count * (bezierPoints[0].Y - start.Y)));
            v1 = -v1;   // inverse direction (because when leadin vector is calc'd the difference of (vector - vector) is always ~0)
            // A zero-length vector carries no direction. The lead then falls back to
            // LeadInLineToLine, using the angle from start to the last control point as if the
            // curve were a straight line.
            if (v1.Magnitude == 0) { // when start = A1
                double ang = Geometry.Angle(1, start, (bezierPoints[bezierPoints.Count - 1]));
                return LeadInLineToLine(start, len, ang, leadInType, inDir);
            }
            switch (leadInType) {
                case Constants.LeadType.TangentLine:   // tangent line
                    v1.Normalize();
                    v1 *= len;
                    break;
                case Constants.LeadType.PerpLine:   // 90 degree line
                    // Clockwise quarter turn (x, y) -> (y, -x) of the start direction; its length
                    // is then replaced by +len for a CCW lead or -len for a CW lead.
                    Geometry.Vector v2 = new Geometry.Vector(v1.Y, -v1.X);
                    if (inDir == Constants.Direction.CCW) {
                        v2.Magnitude = len;
                    }
                    else if (inDir == Constants.Direction.CW) {
                        v2.Magnitude = -len;
                    }
                    v1 = v2;
                    break;
            }
            Point ps = Point.Add(start, v1);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }

        /// <summary>
        /// Finds where an arc lead into a line begins. v1 points from end back to start, against
        /// the cut direction. It is turned 30 degrees (subtracted for CCW, added otherwise),
        /// normalized, scaled to inRad and added to start. Example: start (0, 0), end (10, 0) gives
        /// v1 = (-10, 0), so the result lies inRad from start, behind it and 30 degrees off the
        /// line.
        /// </summary>
        public static Point LeadInArcToLine(double inRad, Constants.Direction inDir, Point start, Point end) {
            Geometry.Vector v1 = new Geometry.Vector((start.X - end.X), (start.Y - end.Y));
            if (inDir == Constants.Direction.CCW) {
                v1.Direction -= Geometry.Radians(LeadInOut.rotateBy);
            }
            else {
                v1.Direction += Geometry.Radians(LeadInOut.rotateBy);
            }
            v1.Normalize();
            v1 *= inRad;
            Point ps = Point.Add(start, v1);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }
        /// <summary>
        /// Outer point of an arc lead into an arc event. v1 runs from start to the arc center, and
        /// v2 = (v1.Y, -v1.X) is its clockwise quarter turn, the tangent at start. The tangent is
        /// turned 30 degrees by leadDir, negated for a CCW arc, then scaled to rad. Negation and
        /// rotation commute, so swapping those two steps would not change the result.
        /// </summary>
        public static Point LeadInArcToArc(Point start, Point center, Constants.Direction arcDir, double rad, Constants.Direction leadDir) {
            Geometry.Vector v1 = new Geometry.Vector((center.X - start.X), (center.Y - start.Y));
            Geometry.Vector v2 = new Geometry.Vector(v1.Y, -v1.X);
            if (leadDir == Constants.Direction.CCW) {
                v2.Direction -= Geometry.Radians(LeadInOut.rotateBy);
            }
            else {
                v2.Direction += Geometry.Radians(LeadInOut.rotateBy);
            }
            if (arcDir == Constants.Direction.CCW) {
                v2 = -v2;
            }
            v2.Normalize();
            v2 *= rad;
            Point ps = Point.Add(start, v2);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }
        /// <summary>
        /// Maps frame type and directions to a SetPosition "Arc" diagonal offset of rad in both X
        /// and Y from start. Outside uses the upper pair (2 = (+rad, +rad) for CW, 1 = (-rad, +rad)
        /// otherwise). Inside uses the lower pair (3 = (-rad, -rad) for CW, 4 = (+rad, -rad)
        /// otherwise). Every branch assigns position, so SetPosition's default case is not reached
        /// from here.
        /// </summary>
        public static Point LeadInArcToCirc(Point start, double rad, Constants.FrameTypes inOut, Constants.Direction inDir, Constants.Direction cutDir) {
            int position;
            if (inOut == Constants.FrameTypes.Outside) {
                if (inDir == Constants.Direction.CW) {
                    position = 2;
                }
                else {
                    position = 1;
                }
            }
            else if (inOut == Constants.FrameTypes.Inside) {
                if (inDir == Constants.Direction.CW) {
                    position = 3;
                }
                else {
                    position = 4;
                }
            }
            else {
                // Other frame types combine both directions: a CW lead gives 3 with a CW cut and 2
                // otherwise; a CCW lead gives 1 with a CW cut and 4 otherwise.
                if (inDir == Constants.Direction.CW) {
                    if (cutDir == Constants.Direction.CW) {
                        position = 3;
                    }
                    else {
                        position = 2;
                    }
                }
                else {
                    if (cutDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 4;
                    }
                }
            }
            return SetPosition(position, start, rad, "Arc");
        }
        /// <summary>
        /// Same table as LeadInArcToCirc, applied to a rectangle's start point; LeadInArcCenter
        /// then finds the quarter-arc center in the same way.
        /// </summary>
        public static Point LeadInArcToRect(Point start, double rad, Constants.FrameTypes inOut, Constants.Direction inDir, Constants.Direction cutDir) {
            int position;
            if (inOut == Constants.FrameTypes.Outside) {
                if (inDir == Constants.Direction.CW) {
                    position = 2;
                }
                else {
                    position = 1;
                }
            }
            else if (inOut == Constants.FrameTypes.Inside) {
                if (inDir == Constants.Direction.CW) {
                    position = 3;
                }
                else {
                    position = 4;
                }
            }
            else {
                if (inDir == Constants.Direction.CW) {
                    if (cutDir == Constants.Direction.CW) {
                        position = 3;
                    }
                    else {
                        position = 2;
                    }
                }
                else {
                    if (cutDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 4;
                    }
                }
            }
            return SetPosition(position, start, rad, "Arc");
        }
        /// <summary>
        /// Arc lead into a Bezier event, built like LeadInArcToLine but from the curve's starting
        /// direction Count * (start - P0) rather than from a line. The 30 degree turn has the same
        /// sign for each leadDir.
        /// </summary>
        public static Point LeadInArcToBezier(Point start, List<Point> bezierPoints, double rad, Constants.Direction leadDir) {
            Geometry.Vector v1 = new Geometry.Vector((bezierPoints.Count * (bezierPoints[0].X - start.X)), (bezierPoints.Count * (bezierPoints[0].Y - start.Y)));
            v1 = -v1;   // inverse direction (because when leadin vector is calc'd the difference of (vector - vector) is always ~0)
            // When start equals the first control point there is no direction. The line version is
            // used instead, with the last control point taking the role of the line's end.
            if (v1.Magnitude == 0) { // when start = A1
                return LeadInArcToLine(rad, leadDir, start, bezierPoints[bezierPoints.Count - 1]);
            }
            if (leadDir == Constants.Direction.CCW) {
                v1.Direction -= Geometry.Radians(LeadInOut.rotateBy);
            }
            else {
                v1.Direction += Geometry.Radians(LeadInOut.rotateBy);
            }
            v1.Normalize();
            v1 *= rad;
            Point ps = Point.Add(start, v1);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }

        // **** LEAD OUT ****
        public static Point LeadOutLineFromLine(Point end, double len, double angle, Constants.LeadType leadOutType, Constants.Direction outDir) {
            // Counterpart of LeadInLineToLine at the line's end. A tangent lead uses position 2,
            // (+len, 0) before rotation, the opposite of the lead-in's (-len, 0). Perpendicular
            // leads use 3 or 1 exactly as the lead-in does. Example: len 5, no rotation, end (10,
            // 2) gives (15, 2).
            int position = 0;
            if (leadOutType == Constants.LeadType.TangentLine) {   // tangent line
                position = 2;
            }
            else if (leadOutType == Constants.LeadType.PerpLine) {   // 90 degree line
                if (outDir == Constants.Direction.CW) {
                    position = 3;
                }
                else if (outDir == Constants.Direction.CCW) {
                    position = 1;
                }
            }
            Point lineOut = SetPosition(position, origin, len, "Line");
            lineOut = Geometry.TG_RotatePoint(angle, new Point(0, 0), lineOut);
            lineOut.X += end.X;
            lineOut.Y += end.Y;
            lineOut.X = Geometry.ConvertWithinRoundoff(lineOut.X);
            lineOut.Y = Geometry.ConvertWithinRoundoff(lineOut.Y);
            return lineOut;
        }
        /// <summary>
        /// Straight lead leaving an arc at end; v1 points from end to the center. The tangent uses
        /// (-v1.Y, v1.X), the counter-clockwise quarter turn and the opposite of the lead-in's
        /// choice, and it is negated for CCW arcs. The perpendicular case follows the same
        /// radius-line and sign rules as LeadInLineToArc.
        /// </summary>
        public static Point LeadOutLineFromArc(Point end, Point center, double len, Constants.Direction arcDir, Constants.LeadType leadOutType, Constants.Direction outDir) {
            Geometry.Vector v1 = new Geometry.Vector((center.X - end.X), (center.Y - end.Y));
            Geometry.Vector v2 = new Geometry.Vector();
            switch (leadOutType) {
                case Constants.LeadType.TangentLine:   // tangent line
                    v2 = new Geometry.Vector(-v1.Y, v1.X);
                    if (arcDir == Constants.Direction.CCW) {
                        v2 = -v2;
                    }
                    v2.Normalize();
                    v2 *= len;
                    break;
                case Constants.LeadType.PerpLine:   // 90 degree line
                    Point cp = new Point(center.X, center.Y);
                    Point ep = new Point(end.X, end.Y);
                    Geometry.Line2D lineEC = new Geometry.Line2D() {
                        p1 = cp,
                        p2 = ep
                    };
                    Geometry.Vector lineECvect = lineEC.ToVector();
                    v2 = lineECvect;
                    if (outDir == Constants.Direction.CCW) {
                        v2.Magnitude = len;
                    }
                    else if (outDir == Constants.Direction.CW) {
                        v2.Magnitude = -len;
                    }
                    if (arcDir == Constants.Direction.CCW) {
                        v2.Magnitude = -v2.Magnitude;
                    }
                    break;
            }
            Point pe = Point.Add(end, v2);
            pe.X = Geometry.ConvertWithinRoundoff(pe.X);
            pe.Y = Geometry.ConvertWithinRoundoff(pe.Y);
            return pe;
        }
        /// <summary>
        /// Tangent positions are swapped relative to LeadInLineToCirc: CW cutting gives 2 (+len in
        /// X), otherwise 4 (-len in X). Perpendicular positions match the lead-in table, with
        /// outDir choosing for frames that are neither Outside nor Inside.
        /// </summary>
        public static Point LeadOutLineFromCirc(Point end, double len, Constants.LeadType leadOutType, Constants.FrameTypes inOut, Constants.Direction outDir, Constants.Direction cutDir) {
            int position = 0;
            switch (leadOutType) {
                case Constants.LeadType.TangentLine:
                    if (cutDir == Constants.Direction.CW) {
                        position = 2;
                    }
                    else {
                        position = 4;
                    }
                    break;
                case Constants.LeadType.PerpLine:
                    if (inOut == Constants.FrameTypes.Outside) {
                        position = 1;
                    }
                    else if (inOut == Constants.FrameTypes.Inside) {
                        position = 3;
                    }
                    else if (outDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 3;
                    }
                    break;
            }
            return SetPosition(position, end, len, "Line");
        }
        /// <summary>
        /// Same table as LeadOutLineFromCirc, for a rectangle's end point.
        /// </summary>
        public static Point LeadOutLineFromRect(Point end, double len, Constants.LeadType leadOutType, Constants.FrameTypes inOut, Constants.Direction outDir, Constants.Direction cutDir) {
            int position = 0;
            switch (leadOutType) {
                case Constants.LeadType.TangentLine:
                    if (cutDir == Constants.Direction.CW) {
                        position = 2;
                    }
                    else {
                        position = 4;
                    }
                    break;
                case Constants.LeadType.PerpLine:
                    if (inOut == Constants.FrameTypes.Outside) {
                        position = 1;
                    }
                    else if (inOut == Constants.FrameTypes.Inside) {
                        position = 3;
                    }
                    else if (outDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 3;
                    }
                    break;
            }
            return SetPosition(position, end, len, "Line");
        }
        /// <summary>
        /// Straight lead off the end of a Bezier event. The direction Count * (P[n-1] - P[n-2])
        /// comes from the last two control points, so the list needs at least two. The lead is
        /// added to the last control point, and start is used only by the fallback.
        /// </summary>
        public static Point LeadOutLineFromBezier(Point start, List<Point> bezierPoints, double len, Constants.LeadType leadOutType, Constants.Direction outDir) {
            Geometry.Vector v1 = new Geometry.Vector((bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].X - bezierPoints[bezierPoints.Count - 2].X)), (bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].Y - bezierPoints[bezierPoints.Count - 2].Y)));
            // Coinciding last two points give no direction. The fallback uses the angle from start
            // to the last control point and treats that point as the line's end.
            if (v1.Magnitude == 0) { // when start = A1
                double ang = Geometry.Angle(1, start, (bezierPoints[bezierPoints.Count - 1]));
                return LeadOutLineFromLine(bezierPoints[bezierPoints.Count - 1], len, ang, leadOutType, outDir);
            }
            switch (leadOutType) {
                case Constants.LeadType.TangentLine:   // tangent line
                    v1.Normalize();
                    v1 *= len;
                    break;
                case Constants.LeadType.PerpLine:   // 90 degree line
                    // Counter-clockwise quarter turn (x, y) -> (-y, x) of the end direction, the
                    // opposite of the lead-in's turn; its length becomes +len for CCW and -len for
                    // CW.
                    Geometry.Vector v2 = new Geometry.Vector(-v1.Y, v1.X);
                    if (outDir == Constants.Direction.CCW) {
                        v2.Magnitude = len;
                    }
                    else if (outDir == Constants.Direction.CW) {
                        v2.Magnitude = -len;
                    }
                    v1 = v2;
                    break;
            }
            Point ps = Point.Add(bezierPoints[bezierPoints.Count - 1], v1);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }

        /// <summary>
        /// End of an arc lead leaving a line. lineVect points along the cut, from start to end, and
        /// is turned +30 degrees for CCW and -30 otherwise, the reverse of LeadInArcToLine's signs.
        /// It is then scaled to outRad and added to end. Example: start (0, 0), end (10, 0) gives
        /// (10, 0), so the lead ends outRad beyond end, 30 degrees off the line.
        /// </summary>
        public static Point LeadOutArcFromLine(Point start, Point end, double outRad, Constants.Direction outDir) {
            Geometry.Vector lineVect = new Geometry.Vector((end.X - start.X), (end.Y - start.Y));
            if (outDir == Constants.Direction.CCW) {
                lineVect.Direction += Geometry.Radians(LeadInOut.rotateBy);
            }
            else {
                lineVect.Direction -= Geometry.Radians(LeadInOut.rotateBy);
            }
            lineVect.Normalize();
            lineVect *= outRad;
            Point ps = Point.Add(end, lineVect);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }
        /// <summary>
        /// Takes the counter-clockwise quarter turn of the end-to-center vector as the tangent at
        /// end. It turns that by +30 degrees for CCW or -30 otherwise, negates it for a CCW arc,
        /// scales it to rad and adds it to end.
        /// </summary>
        public static Point LeadOutArcFromArc(Point end, Point center, Constants.Direction arcDir, double rad, Constants.Direction leadDir) {
            Geometry.Vector v1 = new Geometry.Vector((center.X - end.X), (center.Y - end.Y));
            Geometry.Vector v2 = new Geometry.Vector(-v1.Y, v1.X);
            if (leadDir == Constants.Direction.CCW) {
                v2.Direction += Geometry.Radians(LeadInOut.rotateBy);
            }
            else {
                v2.Direction -= Geometry.Radians(LeadInOut.rotateBy);
            }
            if (arcDir == Constants.Direction.CCW) {
                v2 = -v2;
            }
            v2.Normalize();
            v2 *= rad;
            Point pe = Point.Add(end, v2);
            pe.X = Geometry.ConvertWithinRoundoff(pe.X);
            pe.Y = Geometry.ConvertWithinRoundoff(pe.Y);
            return pe;
        }
        /// <summary>
        /// Picks a diagonal SetPosition offset from end: Inside gives 4 for CW and 3 otherwise,
        /// Outside gives 1 for CW and 2 otherwise, and Center combines cutDir with outDir. A frame
        /// type not matched here keeps position 0, which the "Arc" default in SetPosition treats as
        /// 1, (-rad, +rad).
        /// </summary>
        public static Point LeadOutArcFromCirc(Point end, double rad, Constants.FrameTypes inOut, Constants.Direction outDir, Constants.Direction cutDir) {
            int position = 0;
            switch (inOut) {
                case Constants.FrameTypes.Inside:
                    if (outDir == Constants.Direction.CW) {
                        position = 4;
                    }
                    else {
                        position = 3;
                    }
                    break;
                case Constants.FrameTypes.Outside:
                    if (outDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 2;
                    }
                    break;
                case Constants.FrameTypes.Center:
                    if (cutDir == Constants.Direction.CW) {
                        if (outDir == Constants.Direction.CW) {
                            position = 4;
                        }
                        else {
                            position = 2;
                        }
                    }
                    else {
                        if (outDir == Constants.Direction.CW) {
                            position = 1;
                        }
                        else {
                            position = 3;
                        }
                    }
                    break;
            }
            return SetPosition(position, end, rad, "Arc");
        }
        /// <summary>
        /// Same table as LeadOutArcFromCirc, applied to a rectangle's end point.
        /// </summary>
        public static Point LeadOutArcFromRect(Point end, double rad, Constants.FrameTypes inOut, Constants.Direction outDir, Constants.Direction cutDir) {
            int position = 0;
            switch (inOut) {
                case Constants.FrameTypes.Inside:
                    if (outDir == Constants.Direction.CW) {
                        position = 4;
                    }
                    else {
                        position = 3;
                    }
                    break;
                case Constants.FrameTypes.Outside:
                    if (outDir == Constants.Direction.CW) {
                        position = 1;
                    }
                    else {
                        position = 2;
                    }
                    break;
                case Constants.FrameTypes.Center:
                    if (cutDir == Constants.Direction.CW) {
                        if (outDir == Constants.Direction.CW) {
                            position = 4;
                        }
                        else {
                            position = 2;
                        }
                    }
                    else {
                        if (outDir == Constants.Direction.CW) {
                            position = 1;
                        }
                        else {
                            position = 3;
                        }
                    }
                    break;
            }
            return SetPosition(position, end, rad, "Arc");
        }
        /// <summary>
        /// Arc lead off a Bezier end. It takes its direction from the last two control points and
        /// uses the lead-out turn signs of LeadOutArcFromLine. The result is measured from the last
        /// control point.
        /// </summary>
        public static Point LeadOutArcFromBezier(Point start, List<Point> bezierPoints, double rad, Constants.Direction leadDir) {
            Geometry.Vector v1 = new Geometry.Vector((bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].X - bezierPoints[bezierPoints.Count - 2].X)), (bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].Y - bezierPoints[bezierPoints.Count - 2].Y)));
            // With no end direction, start and the last control point are passed to
            // LeadOutArcFromLine as a line, so start matters only in this fallback.
            if (v1.Magnitude == 0) { // when start = A1
                return LeadOutArcFromLine(start, (bezierPoints[bezierPoints.Count - 1]), rad, leadDir);
            }
            if (leadDir == Constants.Direction.CCW) {
                v1.Direction += Geometry.Radians(LeadInOut.rotateBy);
            }
            else {
                v1.Direction -= Geometry.Radians(LeadInOut.rotateBy);
            }
            v1.Normalize();
            v1 *= rad;
            Point ps = Point.Add(bezierPoints[bezierPoints.Count - 1], v1);
            ps.X = Geometry.ConvertWithinRoundoff(ps.X);
            ps.Y = Geometry.ConvertWithinRoundoff(ps.Y);
            return ps;
        }

        /// <summary>
        /// Returns focalPoint moved by a fixed offset. For "Arc": 1 (-r, +r), 2 (+r, +r), 3 (-r,
        /// -r), 4 (+r, -r), 5 (-r, 0), and any other number falls to case 1. For "Line": 1 (0, +r),
        /// 2 (+r, 0), 3 (0, -r), 4 (-r, 0), and any other number leaves the point unchanged. Any
        /// other leadType string returns focalPoint unchanged. Example: "Arc", position 2, focal
        /// (3, 4), r 1 gives (4, 5).
        /// </summary>
        public static Point SetPosition(int position, Point focalPoint, double radOrLen, string leadType) {
            Point output = new Point();
            double xOut = focalPoint.X;
            double yOut = focalPoint.Y;
            if (leadType == "Arc") {
                switch (position) {
                    case 1:
                    default:
                        xOut -= (radOrLen);
                        yOut += (radOrLen);
                        break;
                    case 2:
                        xOut += (radOrLen);
                        yOut += (radOrLen);
                        break;
                    case 3:
                        xOut -= (radOrLen);
                        yOut -= (radOrLen);
                        break;
                    case 4:
                        xOut += (radOrLen);
                        yOut -= (radOrLen);
                        break;
                    case 5:
                        xOut -= (radOrLen);
                        break;
                }
            }
            else if (leadType == "Line") {
                switch (position) {
                    case 1:
                        yOut += (radOrLen);
                        break;
                    case 2:
                        xOut += (radOrLen);
                        break;
                    case 3:
                        yOut -= (radOrLen);
                        break;
                    case 4:
                        xOut -= (radOrLen);
                        break;
                }
            }
            output.X = xOut;
            output.Y = yOut;
            return output;
        }

        /// <summary>
        /// Finds the center of the quarter-circle lead from start (the lead's outer point) to end
        /// (the point on the frame). The quadrant of start relative to end, together with dir,
        /// chooses one axis offset of rad from end. Example: start = end + (rad, rad) with CW fails
        /// the first test, passes the second, and puts the center at end + (0, rad), rad away from
        /// both points.
        /// </summary>
        public static Point LeadInArcCenter(Point start, Point end, double rad, Constants.Direction dir) {
            Point center = new Point(0, 0);
            switch (dir) {
                case Constants.Direction.CW:
                    // The tests are checked in order, so when coordinates tie the first matching
                    // quadrant wins. For each direction the four tests together cover every case,
                    // so exactly one offset is applied.
                    if (start.X <= end.X && start.Y > end.Y) {
                        center.X -= rad;
                    }
                    else if (start.X >= end.X && start.Y > end.Y) {
                        center.Y += rad;
                    }
                    else if (start.X <= end.X && start.Y <= end.Y) {
                        center.Y -= rad;
                    }
                    else if (start.X >= end.X && start.Y <= end.Y) {
                        center.X += rad;
                    }
                    break;
                case Constants.Direction.CCW:
                    if (start.X <= end.X && start.Y >= end.Y) {
                        center.Y += rad;
                    }
                    else if (start.X >= end.X && start.Y >= end.Y) {
                        center.X += rad;
                    }
                    else if (start.X <= end.X && start.Y <= end.Y) {
                        center.X -= rad;
                    }
                    else if (start.X >= end.X && start.Y <= end.Y) {
                        center.Y -= rad;
                    }
                    break;
            }
            center.X += end.X;
            center.Y += end.Y;
            return center;
        }
        /// <summary>
        /// Counterpart for lead-outs: the quadrant of outEnd relative to eventEnd, together with
        /// dir, chooses the axis offset. Example: outEnd = eventEnd + (-rad, rad), as
        /// LeadOutArcFromCirc gives for Outside and CW, passes the first CW test and yields
        /// eventEnd + (0, rad). X comparisons here are strict, unlike LeadInArcCenter, which
        /// changes the winning test when the X values tie.
        /// </summary>
        public static Point LeadOutArcCenter(Point outEnd, Point eventEnd, double rad, Constants.Direction dir) {
            Point center = new Point(0, 0);
            switch (dir) {
                case Constants.Direction.CW:
                    if (outEnd.X < eventEnd.X && outEnd.Y > eventEnd.Y) {
                        center.Y += rad;
                    }
                    else if (outEnd.X >= eventEnd.X && outEnd.Y > eventEnd.Y) {
                        center.X += rad;
                    }
                    else if (outEnd.X < eventEnd.X && outEnd.Y <= eventEnd.Y) {
                        center.X -= rad;
                    }
                    else if (outEnd.X >= eventEnd.X && outEnd.Y <= eventEnd.Y) {
                        center.Y -= rad;
                    }
                    break;
                case Constants.Direction.CCW:
                    if (outEnd.X < eventEnd.X && outEnd.Y >= eventEnd.Y) {
                        center.X -= rad;
                    }
                    else if (outEnd.X >= eventEnd.X && outEnd.Y >= eventEnd.Y) {
                        center.Y += rad;
                    }
                    else if (outEnd.X < eventEnd.X && outEnd.Y <= eventEnd.Y) {
                        center.Y -= rad;
                    }
                    else if (outEnd.X >= eventEnd.X && outEnd.Y <= eventEnd.Y) {
                        center.X += rad;
                    }
                    break;
            }
            center.X += eventEnd.X;
            center.Y += eventEnd.Y;
            return center;
        }

        /// <summary>
        /// Fills the lead fields of one event. When OverCutDistance &gt; 0, the overcut event is
        /// processed first and gets its own leads; then the event itself is dispatched on Type.
        /// Each CalculateLeadInOut* returns an eight-value tuple that is deconstructed straight
        /// into the matching properties. Types not listed, such as Unmodifiable, leave the lead
        /// fields as they were.
        /// </summary>
        public static Data CalculateLeadInOut(Data currData) {
            // calc overcut first (middle leg)
            if (currData.OverCutDistance > 0) {   // if OverCutting
                switch (currData.OverCutEvent.Type) {
                    case Data.Shape.Line:
                        (currData.OverCutEvent.LeadInArcBezierPoints, currData.OverCutEvent.LeadInAngle, currData.OverCutEvent.LeadInStart, currData.OverCutEvent.LeadInCent,
                            currData.OverCutEvent.LeadOutArcBezierPoints, currData.OverCutEvent.LeadOutAngle, currData.OverCutEvent.LeadOutEnd, currData.OverCutEvent.LeadOutCent) = CalculateLeadInOutLine(currData.OverCutEvent);
                        break;
                    case Data.Shape.Arc:
                        (currData.OverCutEvent.LeadInArcBezierPoints, currData.OverCutEvent.LeadInAngle, currData.OverCutEvent.LeadInStart, currData.OverCutEvent.LeadInCent,
                            currData.OverCutEvent.LeadOutArcBezierPoints, currData.OverCutEvent.LeadOutAngle, currData.OverCutEvent.LeadOutEnd, currData.OverCutEvent.LeadOutCent) = CalculateLeadInOutArc(currData.OverCutEvent);
                        break;
                    case Data.Shape.Circ:
                        (currData.OverCutEvent.LeadInArcBezierPoints, currData.OverCutEvent.LeadInAngle, currData.OverCutEvent.LeadInStart, currData.OverCutEvent.LeadInCent,
                            currData.OverCutEvent.LeadOutArcBezierPoints, currData.OverCutEvent.LeadOutAngle, currData.OverCutEvent.LeadOutEnd, currData.OverCutEvent.LeadOutCent) = CalculateLeadInOutCirc(currData.OverCutEvent);
                        break;
                    case Data.Shape.Rect:
                        (currData.OverCutEvent.LeadInArcBezierPoints, currData.OverCutEvent.LeadInAngle, currData.OverCutEvent.LeadInStart, currData.OverCutEvent.LeadInCent,
                            currData.OverCutEvent.LeadOutArcBezierPoints, currData.OverCutEvent.LeadOutAngle, currData.OverCutEvent.LeadOutEnd, currData.OverCutEvent.LeadOutCent) = CalculateLeadInOutRect(currData.OverCutEvent);
                        break;
                    case Data.Shape.Bezier:
                        (currData.OverCutEvent.LeadInArcBezierPoints, currData.OverCutEvent.LeadInAngle, currData.OverCutEvent.LeadInStart, currData.OverCutEvent.LeadInCent,
                            currData.OverCutEvent.LeadOutArcBezierPoints, currData.OverCutEvent.LeadOutAngle, currData.OverCutEvent.LeadOutEnd, currData.OverCutEvent.LeadOutCent) = CalculateLeadInOutBezier(currData.OverCutEvent);
                        break;
                }
            }
            // calc non-overcut
            switch (currData.Type) {
                case Data.Shape.Line:
                    (currData.LeadInArcBezierPoints, currData.LeadInAngle, currData.LeadInStart, currData.LeadInCent, currData.LeadOutArcBezierPoints, currData.LeadOutAngle, currData.LeadOutEnd, currData.LeadOutCent) = CalculateLeadInOutLine(currData);
                    break;
                case Data.Shape.Arc:
                    (currData.LeadInArcBezierPoints, currData.LeadInAngle, currData.LeadInStart, currData.LeadInCent, currData.LeadOutArcBezierPoints, currData.LeadOutAngle, currData.LeadOutEnd, currData.LeadOutCent) = CalculateLeadInOutArc(currData);
                    break;
                case Data.Shape.Circ:
                    (currData.LeadInArcBezierPoints, currData.LeadInAngle, currData.LeadInStart, currData.LeadInCent, currData.LeadOutArcBezierPoints, currData.LeadOutAngle, currData.LeadOutEnd, currData.LeadOutCent) = CalculateLeadInOutCirc(currData);
                    break;
                case Data.Shape.Rect:
                    (currData.LeadInArcBezierPoints, currData.LeadInAngle, currData.LeadInStart, currData.LeadInCent, currData.LeadOutArcBezierPoints, currData.LeadOutAngle, currData.LeadOutEnd, currData.LeadOutCent) = CalculateLeadInOutRect(currData);
                    break;
                case Data.Shape.Bezier:
                    (currData.LeadInArcBezierPoints, currData.LeadInAngle, currData.LeadInStart, currData.LeadInCent, currData.LeadOutArcBezierPoints, currData.LeadOutAngle, currData.LeadOutEnd, currData.LeadOutCent) = CalculateLeadInOutBezier(currData);
                    break;
            }
            return currData;
        }

        /// <summary>
        /// Leads for a straight line, using its Shadow start and end. Outputs start as (0, 0)
        /// points, empty lists and 0 angles. A None lead keeps all of them, and an arc lead with
        /// distance 0 sets only its outer point.
        /// </summary>
        public static (
            List<Point> LeadInArcBezierPoints,
            double LeadInAngle,
            Point LeadInStart,
            Point LeadInCent,
            List<Point> LeadOutArcBezierPoints,
            double LeadOutAngle,
            Point LeadOutEnd,
            Point LeadOutCent
        ) CalculateLeadInOutLine(Data currData) {
            Point inStart = new Point(0.0, 0.0), inCent = new Point(0.0, 0.0),
                    outEnd = new Point(0.0, 0.0), outCent = new Point(0.0, 0.0),
                    start = new Point(currData.ShadowStartX, currData.ShadowStartY),
                    end = new Point(currData.ShadowEndX, currData.ShadowEndY);
            List<Point>? leadInArcBezierPoints = new(),
                        leadOutArcBezierPoints = new();
            double leadInAngle = 0.0, leadOutAngle = 0.0;
            switch (currData.LeadInType) {
                case Constants.LeadType.Arc:
                    inStart = LeadInArcToLine(currData.LeadInDistance, currData.LeadInDir, start, end);
                    if (currData.LeadInDistance > 0) {
                        // EPandRValues gets the lead distance as radius and returns a code, a
                        // sweep angle, a center and a fourth value; only the angle and center are
                        // used. CalculateBezierPoints then approximates the lead arc from inStart
                        // to start, with the last argument true for a CW lead.
                        var (leadInError, leadInArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadInDistance, inStart, start, currData.LeadInDir, "YES");
                        leadInAngle = leadInArcAngle;
                        inCent = leadCent;
                        leadInArcBezierPoints = ArcCalc.CalculateBezierPoints(inCent, inStart, start, currData.LeadInDistance, leadInAngle, currData.LeadInDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    // Straight leads are laid out in the line's own Angle frame; leadInAngle is
                    // then the direction from inStart to start, as given by Geometry.Angle.
                    inStart = LeadInLineToLine(start, currData.LeadInDistance, currData.Angle, currData.LeadInType, currData.LeadInDir);
                    leadInAngle = Geometry.Angle(1, inStart, start);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            switch (currData.LeadOutType) {
                case Constants.LeadType.Arc:
                    // The lead-out arc end is found from the line direction start -> end, and the
                    // arc is solved from end to outEnd.
                    outEnd = LeadOutArcFromLine(start, end, currData.LeadOutDistance, currData.LeadOutDir);
                    if (currData.LeadOutDistance > 0) {
                        var (leadOutError, leadOutArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadOutDistance, end, outEnd, currData.LeadOutDir, "YES");
                        leadOutAngle = leadOutArcAngle;
                        outCent = leadCent;
                        leadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(outCent, end, outEnd, currData.LeadOutDistance, leadOutAngle, currData.LeadOutDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    outEnd = LeadOutLineFromLine(end, currData.LeadOutDistance, currData.Angle, currData.LeadOutType, currData.LeadOutDir);
                    leadOutAngle = Geometry.Angle(1, end, outEnd);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            return (leadInArcBezierPoints, leadInAngle, inStart, inCent, leadOutArcBezierPoints, leadOutAngle, outEnd, outCent);
        }
        public static (
            List<Point> LeadInArcBezierPoints,
            double LeadInAngle,
            Point LeadInStart,
            Point LeadInCent,
            List<Point> LeadOutArcBezierPoints,
            double LeadOutAngle,
            Point LeadOutEnd,
            Point LeadOutCent
        ) CalculateLeadInOutArc(Data currData) {
            // A full 360 degree arc on a circle frame is handled as a circle, so it follows the
            // circle rules, including the lead from the frame center.
            if (currData.ArcAngle == 360 && currData.CircFrameDia > 0) {   // only for circ frames
                return CalculateLeadInOutCirc(currData);
            }
            Point inStart = new Point(0.0, 0.0), inCent = new Point(0.0, 0.0),
                    outEnd = new Point(0.0, 0.0), outCent = new Point(0.0, 0.0),
                    start = new Point(currData.ShadowStartX, currData.ShadowStartY),
                    cent = new Point(currData.ArcCentX, currData.ArcCentY),
                    end = new Point(currData.ShadowEndX, currData.ShadowEndY);
            List<Point>? leadInArcBezierPoints = new(),
                        leadOutArcBezierPoints = new();
            double leadInAngle = 0.0, leadOutAngle = 0.0;
            switch (currData.LeadInType) {
                case Constants.LeadType.Arc:
                    // Arc leads on an arc event start from the arc's tangent at start: CutDir
                    // gives the arc's direction and LeadInDir the lead's turn.
                    inStart = LeadInArcToArc(start, cent, currData.CutDir, currData.LeadInDistance, currData.LeadInDir);
                    if (currData.LeadInDistance > 0) {
                        var (leadInError, leadInArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadInDistance, inStart, start, currData.LeadInDir, "YES");
                        leadInAngle = leadInArcAngle;
                        inCent = leadCent;
                        leadInArcBezierPoints = ArcCalc.CalculateBezierPoints(inCent, inStart, start, currData.LeadInDistance, leadInAngle, currData.LeadInDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    inStart = LeadInLineToArc(start, cent, currData.LeadInDistance, currData.LeadInType, currData.CutDir, currData.LeadInDir);
                    leadInAngle = Geometry.Angle(1, inStart, start);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            switch (currData.LeadOutType) {
                case Constants.LeadType.Arc:
                    // The lead-out is solved from the tangent at the arc's end point, and the arc
                    // runs from end to outEnd.
                    outEnd = LeadOutArcFromArc(end, cent, currData.CutDir, currData.LeadOutDistance, currData.LeadOutDir);
                    if (currData.LeadOutDistance > 0) {
                        var (leadOutError, leadOutArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadOutDistance, end, outEnd, currData.LeadOutDir, "YES");
                        leadOutAngle = leadOutArcAngle;
                        outCent = leadCent;
                        leadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(outCent, end, outEnd, currData.LeadOutDistance, leadOutAngle, currData.LeadOutDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    outEnd = LeadOutLineFromArc(end, cent, currData.LeadOutDistance, currData.CutDir, currData.LeadOutType, currData.LeadOutDir);
                    leadOutAngle = Geometry.Angle(1, end, outEnd);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            return (leadInArcBezierPoints, leadInAngle, inStart, inCent, leadOutArcBezierPoints, leadOutAngle, outEnd, outCent);
        }
        public static (
            List<Point> LeadInArcBezierPoints,
            double LeadInAngle,
            Point LeadInStart,
            Point LeadInCent,
            List<Point> LeadOutArcBezierPoints,
            double LeadOutAngle,
            Point LeadOutEnd,
            Point LeadOutCent
        ) CalculateLeadInOutCirc(Data currData) {
            // The circle's attachment point is read from the Shadow end coordinates; both the
            // lead-in and the lead-out use this one local start.
            Point start = new Point(currData.ShadowEndX, currData.ShadowEndY),
                    inCent = new Point(0.0, 0.0),
                    inStart = new Point(0.0, 0.0),
                    outCent = new Point(0.0, 0.0),
                    outEnd = new Point(0.0, 0.0);
            List<Point>? leadInArcBezierPoints = new(),
                        leadOutArcBezierPoints = new();
            double leadInAngle = 0.0, leadOutAngle = 0.0;
            switch (currData.LeadInType) {
                case Constants.LeadType.Arc:
                    // Small holes: the lead arc starts at the frame center and runs to the Shadow
                    // start point. This applies when the frame diameter is at most the context's
                    // LeadInOutFromCenterDia and the frame is either Inside, or Center with the
                    // lead turning the same way as the cut.
                    if (currData.CircFrameDia <= MainWindow.mainWindow.Context.LeadInOutFromCenterDia && (currData.FrameType == Constants.FrameTypes.Inside ||      // if hole type frame then start the lead from the frame center
                        (currData.FrameType == Constants.FrameTypes.Center && currData.CutDir == currData.LeadInDir))) {
                        inStart = new Point(Convert.ToDouble(currData.CircFrameCentX), Convert.ToDouble(currData.CircFrameCentY));
                        Point leadStart = new Point(Convert.ToDouble(currData.ShadowStartX), Convert.ToDouble(currData.ShadowStartY));
                        // The arc is solved before the distance check. A non-zero code shows a
                        // modal message naming the problem, and the angle, center and Bezier list
                        // then keep their defaults while inStart stays at the frame center.
                        var (leadInError, leadInArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadInDistance, inStart, leadStart, currData.LeadInDir, "YES");
                        if (currData.LeadInDistance > 0) {
                            switch (leadInError) {
                                case 0:     // regular arc
                                    leadInAngle = leadInArcAngle;
                                    leadInArcBezierPoints = ArcCalc.CalculateBezierPoints(leadCent, inStart, leadStart, currData.LeadInDistance, leadInAngle, currData.LeadInDir == Constants.Direction.CW);
                                    inCent = leadCent;
                                    break;
                                case 1:
                                    new RYOMessageBox("Radius too small.", 0).ShowDialog();
                                    break;
                                case 2:
                                    new RYOMessageBox("CenterPoint indeterminate.", 0).ShowDialog();
                                    break;
                                case 3:
                                    new RYOMessageBox("EndPoint not on given arc.", 0).ShowDialog();
                                    break;
                                case 4:
                                    new RYOMessageBox("No Intersections Found", 0).ShowDialog();
                                    break;
                            }
                        }
                    }
                    else {  // else get it from circ frame itself
                        // Otherwise the lead is a fixed quarter circle: a diagonal offset from
                        // start, a center from LeadInArcCenter, and a sweep of 90 degrees.
                        inStart = LeadInArcToCirc(start, currData.LeadInDistance, currData.FrameType, currData.LeadInDir, currData.CutDir);
                        inCent = LeadInArcCenter(inStart, start, currData.LeadInDistance, currData.LeadInDir);
                        leadInAngle = 90;
                        // Under a Mirror, Repeat or Rotate parent, the start is moved to the top
                        // of the circle and the event's own Start, End and Shadow coordinates are
                        // overwritten to match. Example: center (5, 5), diameter 4 gives (5, 7).
                        // Because the local start changes too, the lead-out section below uses the
                        // new point.
                        if (currData.ParentType == Data.Shape.Mirror || currData.ParentType == Data.Shape.Repeat || currData.ParentType == Data.Shape.Rotate) {
                            double radius = currData.CircFrameDia / 2;
                            Point nps = new Point(currData.CircFrameCentX, currData.CircFrameCentY + radius);
                            start = nps;
                            currData.StartX = currData.EndX = nps.X;
                            currData.ShadowStartX = currData.ShadowEndX = nps.X;
                            currData.StartY = currData.EndY = nps.Y;
                            currData.ShadowStartY = currData.ShadowEndY = nps.Y;
                            inStart = LeadInArcToCirc(nps, currData.LeadInDistance, currData.FrameType, currData.LeadInDir, currData.CutDir);
                            inCent = LeadInArcCenter(inStart, nps, currData.LeadInDistance, currData.LeadInDir);
                        }
                        leadInArcBezierPoints = ArcCalc.CalculateBezierPoints(inCent, inStart, start, currData.LeadInDistance, leadInAngle, currData.LeadInDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    inStart = LeadInLineToCirc(start, currData.LeadInDistance, currData.LeadInType, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    leadInAngle = Geometry.Angle(1, inStart, start);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            switch (currData.LeadOutType) {
                case Constants.LeadType.Arc:
                    // Same small-hole rule for the lead-out, which runs from the Shadow start
                    // point to the frame center and compares LeadOutDir with CutDir.
                    if (currData.CircFrameDia <= MainWindow.mainWindow.Context.LeadInOutFromCenterDia && (currData.FrameType == Constants.FrameTypes.Inside ||      // if hole type frame then end the lead at the frame center
                        (currData.FrameType == Constants.FrameTypes.Center && currData.CutDir == currData.LeadOutDir))) {
                        outEnd = new Point(Convert.ToDouble(currData.CircFrameCentX), Convert.ToDouble(currData.CircFrameCentY));
                        Point leadStart = new Point(Convert.ToDouble(currData.ShadowStartX), Convert.ToDouble(currData.ShadowStartY));
                        var (leadOutError, leadOutArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadOutDistance, leadStart, outEnd, currData.LeadOutDir, "YES");
                        if (currData.LeadOutDistance > 0) {
                            switch (leadOutError) {
                                case 0:     // regular arc
                                    leadOutAngle = leadOutArcAngle;
                                    leadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(leadCent, leadStart, outEnd, currData.LeadOutDistance, leadOutAngle, currData.LeadOutDir == Constants.Direction.CW);
                                    outCent = leadCent;
                                    break;
                                case 1:
                                    new RYOMessageBox("Radius too small.", 0).ShowDialog();
                                    break;
                                case 2:
                                    new RYOMessageBox("CenterPoint indeterminate.", 0).ShowDialog();
                                    break;
                                case 3:
                                    new RYOMessageBox("EndPoint not on given arc.", 0).ShowDialog();
                                    break;
                                case 4:
                                    new RYOMessageBox("No Intersections Found", 0).ShowDialog();
                                    break;
                            }
                        }
                    }
                    else {  // else get it from circ frame itself
                        // Lead-out quarter circle: a diagonal offset from the shared start, a
                        // center from LeadOutArcCenter, and a 90 degree sweep; the parent-type
                        // case below moves the point to the top of the circle, as the lead-in
                        // does.
                        outEnd = LeadOutArcFromCirc(start, currData.LeadOutDistance, currData.FrameType, currData.LeadOutDir, currData.CutDir);
                        outCent = LeadOutArcCenter(outEnd, start, currData.LeadOutDistance, currData.LeadOutDir);
                        leadOutAngle = 90;
                        if (currData.ParentType == Data.Shape.Mirror || currData.ParentType == Data.Shape.Repeat || currData.ParentType == Data.Shape.Rotate) {
                            double radius = currData.CircFrameDia / 2;
                            Point nps = new Point(currData.CircFrameCentX, currData.CircFrameCentY + radius);
                            start = nps;
                            currData.StartX = currData.EndX = nps.X;
                            currData.ShadowStartX = currData.ShadowEndX = nps.X;
                            currData.StartY = currData.EndY = nps.Y;
                            currData.ShadowStartY = currData.ShadowEndY = nps.Y;
                            outEnd = LeadOutArcFromCirc(nps, currData.LeadOutDistance, currData.FrameType, currData.LeadOutDir, currData.CutDir);
                            outCent = LeadOutArcCenter(outEnd, nps, currData.LeadOutDistance, currData.LeadOutDir);
                        }
                        // The Bezier approximation runs from start, which may have been moved
                        // above, to outEnd around outCent.
                        leadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(outCent, start, outEnd, currData.LeadOutDistance, leadOutAngle, currData.LeadOutDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    // Straight leads on a circle use the axis-aligned tables, with the same start
                    // for both ends.
                    outEnd = LeadOutLineFromCirc(start, currData.LeadOutDistance, currData.LeadOutType, currData.FrameType, currData.LeadOutDir, currData.CutDir);
                    leadOutAngle = Geometry.Angle(1, start, outEnd);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            return (leadInArcBezierPoints, leadInAngle, inStart, inCent, leadOutArcBezierPoints, leadOutAngle, outEnd, outCent);
        }
        /// <summary>
        /// Leads for a rectangle, all attached at the Shadow end point. Arc leads here are always
        /// fixed quarter circles. inStart and inCent are set even when the distance is 0, while the
        /// angle stays 0 and the Bezier list stays empty.
        /// </summary>
        public static (
            List<Point> LeadInArcBezierPoints,
            double LeadInAngle,
            Point LeadInStart,
            Point LeadInCent,
            List<Point> LeadOutArcBezierPoints,
            double LeadOutAngle,
            Point LeadOutEnd,
            Point LeadOutCent
        ) CalculateLeadInOutRect(Data currData) {
            Point start = new Point(currData.ShadowEndX, currData.ShadowEndY),
                        inStart = new Point(0.0, 0.0),
                        outCent = new Point(0.0, 0.0),
                        outEnd = new Point(0.0, 0.0),
                        inCent = new Point(0.0, 0.0);
            List<Point>? leadInArcBezierPoints = new List<Point>(),
                        leadOutArcBezierPoints = new List<Point>();
            double leadInAngle = 0.0, leadOutAngle = 0.0;
            switch (currData.LeadInType) {
                case Constants.LeadType.Arc:
                    inStart = LeadInArcToRect(start, currData.LeadInDistance, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    inCent = LeadInArcCenter(inStart, start, currData.LeadInDistance, currData.LeadInDir);
                    if (currData.LeadInDistance > 0) {
                        leadInAngle = 90;
                        leadInArcBezierPoints = ArcCalc.CalculateBezierPoints(inCent, inStart, start, currData.LeadInDistance, leadInAngle, currData.LeadInDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    inStart = LeadInLineToRect(start, currData.LeadInDistance, currData.LeadInType, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    leadInAngle = Geometry.Angle(1, inStart, start);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            switch (currData.LeadOutType) {
                case Constants.LeadType.Arc:
                    // The lead-out center comes from LeadOutArcCenter with the shared start as the
                    // event end; the sweep is 90 degrees once the distance is positive.
                    outEnd = LeadOutArcFromRect(start, currData.LeadOutDistance, currData.FrameType, currData.LeadOutDir, currData.CutDir);
                    outCent = LeadOutArcCenter(outEnd, start, currData.LeadOutDistance, currData.LeadOutDir);
                    if (currData.LeadOutDistance > 0) {
                        leadOutAngle = 90;
                        leadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(outCent, start, outEnd, currData.LeadOutDistance, leadOutAngle, currData.LeadOutDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    outEnd = LeadOutLineFromRect(start, currData.LeadOutDistance, currData.LeadOutType, currData.FrameType, currData.LeadOutDir, currData.CutDir);
                    leadOutAngle = Geometry.Angle(1, start, outEnd);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            return (leadInArcBezierPoints, leadInAngle, inStart, inCent, leadOutArcBezierPoints, leadOutAngle, outEnd, outCent);
        }
        public static (
            List<Point> LeadInArcBezierPoints,
            double LeadInAngle,
            Point LeadInStart,
            Point LeadInCent,
            List<Point> LeadOutArcBezierPoints,
            double LeadOutAngle,
            Point LeadOutEnd,
            Point LeadOutCent
        ) CalculateLeadInOutBezier(Data currData) {
            // Leads for a Bezier event: directions come from EventBezierPoints, and the arc leads
            // are solved against the Shadow start and end.
            Point inStart = new Point(0.0, 0.0),
                        inCent = new Point(0.0, 0.0),
                        outEnd = new Point(0.0, 0.0),
                        outCent = new Point(0.0, 0.0),
                        start = new Point(currData.ShadowStartX, currData.ShadowStartY),
                        end = new Point(currData.ShadowEndX, currData.ShadowEndY);
            List<Point>? leadInArcBezierPoints = new List<Point>(),
                        leadOutArcBezierPoints = new List<Point>();
            double leadInAngle = 0.0, leadOutAngle = 0.0;
            switch (currData.LeadInType) {
                case Constants.LeadType.Arc:
                    inStart = LeadInArcToBezier(start, currData.EventBezierPoints, currData.LeadInDistance, currData.LeadInDir);
                    if (currData.LeadInDistance > 0) {
                        // As in the line case, the lead arc runs from inStart to start and only
                        // its angle and center are kept.
                        var (leadInError, leadInArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadInDistance, inStart, start, currData.LeadInDir, "YES");
                        leadInAngle = leadInArcAngle;
                        inCent = leadCent;
                        leadInArcBezierPoints = ArcCalc.CalculateBezierPoints(inCent, inStart, start, currData.LeadInDistance, leadInAngle, currData.LeadInDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    inStart = LeadInLineToBezier(start, currData.EventBezierPoints, currData.LeadInType, currData.LeadInDistance, currData.LeadInDir);
                    leadInAngle = Geometry.Angle(1, inStart, start);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            switch (currData.LeadOutType) {
                case Constants.LeadType.Arc:
                    // start affects outEnd only in the fallback for coinciding end points; the
                    // lead-out arc itself is solved from end to outEnd.
                    outEnd = LeadOutArcFromBezier(start, currData.EventBezierPoints, currData.LeadOutDistance, currData.LeadOutDir);
                    if (currData.LeadOutDistance > 0) {
                        var (leadOutError, leadOutArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadOutDistance, end, outEnd, currData.LeadOutDir, "YES");
                        leadOutAngle = leadOutArcAngle;
                        outCent = leadCent;
                        leadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(outCent, end, outEnd, currData.LeadOutDistance, leadOutAngle, currData.LeadOutDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    // Here too, start only affects the fallback; the lead is measured from the
                    // last control point, and its angle from end.
                    outEnd = LeadOutLineFromBezier(start, currData.EventBezierPoints, currData.LeadOutDistance, currData.LeadOutType, currData.LeadOutDir);
                    leadOutAngle = Geometry.Angle(1, end, outEnd);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            return (leadInArcBezierPoints, leadInAngle, inStart, inCent, leadOutArcBezierPoints, leadOutAngle, outEnd, outCent);
        }

        /// <summary>
        /// Applies a parent's lead settings to its sub-events: lead-in to the first and lead-out,
        /// with any overcut, to the last, each recomputed with CalculateLeadInOut. SubEvents needs
        /// at least one entry. With exactly one, both settings land on the same sub-event, and the
        /// second call recomputes its lead-in as well.
        /// </summary>
        public static Data CalculateLeadInOutUnmodifiable(Data currData) {
            // lead in
            if (currData.LeadInType != Constants.LeadType.None && currData.LeadInDistance > 0) {   // SUBEVENT
                currData.SubEvents[0].LeadInType = currData.LeadInType;
                currData.SubEvents[0].LeadInDistance = currData.LeadInDistance;
                currData.SubEvents[0].LeadInDir = currData.LeadInDir;
                currData.SubEvents[0] = CalculateLeadInOut(currData.SubEvents[0]);
            }
            else {
                // Switching the lead off only zeroes the distance; the sub-event's lead type stays
                // as it was.
                currData.SubEvents[0].LeadInDistance = 0;    // off
            }
            // lead out
            if (currData.LeadOutType != Constants.LeadType.None && currData.LeadOutDistance > 0) {   // SUBEVENT
                // The overcut is cloned onto the last sub-event before its leads are computed, so
                // CalculateLeadInOut processes that overcut too.
                if (currData.OverCutDistance > 0) {
                    currData.SubEvents[currData.SubEvents.Count - 1].OverCutEvent = currData.OverCutEvent.Clone();
                    currData.SubEvents[currData.SubEvents.Count - 1].OverCutDistance = currData.OverCutDistance;
                }
                currData.SubEvents[currData.SubEvents.Count - 1].LeadOutType = currData.LeadOutType;
                currData.SubEvents[currData.SubEvents.Count - 1].LeadOutDistance = currData.LeadOutDistance;
                currData.SubEvents[currData.SubEvents.Count - 1].LeadOutDir = currData.LeadOutDir;
                currData.SubEvents[currData.SubEvents.Count - 1] = CalculateLeadInOut(currData.SubEvents[currData.SubEvents.Count - 1]);
            }
            else {
                currData.SubEvents[currData.SubEvents.Count - 1].LeadOutDistance = 0;    // off
            }
            // Only the lead-in start and center and the lead-out end and center are copied back to
            // the parent; angles and Bezier lists stay on the sub-events.
            currData.LeadInStart = currData.SubEvents[0].LeadInStart;
            currData.LeadInCent = currData.SubEvents[0].LeadInCent;
            currData.LeadOutEnd = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutEnd;
            currData.LeadOutCent = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutCent;
            return currData;
        }

        /// <summary>
        /// Recomputes the lead-out so it leaves the end of the connecting radius. ConnRadEnd,
        /// ConnRadCenter and ConnRadDir go to the arc lead-out helpers as the arc's end, center and
        /// direction; the direction string is first converted by Constants.StringToDirection.
        /// </summary>
        public static Data CalculateLeadOutConnRad(Data currData) {
            Point start = new Point(currData.ShadowEndX, currData.ShadowEndY),
                        end = currData.ConnRadEnd, cent = currData.ConnRadCenter, connLeadOutEnd = new Point(0.0, 0.0), connLeadOutCent = new Point(0.0, 0.0);
            switch (currData.LeadOutType) {
                case Constants.LeadType.Arc:
                    connLeadOutEnd = LeadOutArcFromArc(end, cent, Constants.StringToDirection(currData.ConnRadDir), currData.LeadOutDistance, currData.LeadOutDir);
                    if (currData.LeadOutDistance > 0) {
                        var (leadOutError, leadOutArcAngle, leadCent, _) = ArcCalc.EPandRValues(currData.LeadOutDistance, end, connLeadOutEnd, currData.LeadOutDir, "YES");
                        currData.LeadOutAngle = leadOutArcAngle;
                        connLeadOutCent = leadCent;
                        currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(connLeadOutCent, end, connLeadOutEnd, currData.LeadOutDistance, currData.LeadOutAngle, currData.LeadOutDir == Constants.Direction.CW);
                    }
                    break;
                case Constants.LeadType.TangentLine:
                case Constants.LeadType.PerpLine:
                    connLeadOutEnd = LeadOutLineFromArc(end, cent, currData.LeadOutDistance, Constants.StringToDirection(currData.ConnRadDir), currData.LeadOutType, currData.LeadOutDir);
                    currData.LeadOutAngle = Geometry.Angle(1, end, connLeadOutEnd);
                    break;
                case Constants.LeadType.None:
                    break;
            }
            // Both values are written for every lead type, so a None lead sets LeadOutEnd and
            // LeadOutCent to (0, 0). An arc lead with distance 0 leaves the earlier angle and
            // Bezier points in place.
            currData.LeadOutEnd = connLeadOutEnd;
            currData.LeadOutCent = connLeadOutCent;
            return currData;
        }

        /// <summary>
        /// Builds an event covering the first overCutDistance of another event, measured along it
        /// from its Shadow start. The event is cloned, ConnRad is cleared and OverCutEventUID is
        /// set to the source's UID. Each branch clamps the distance to the shape's length.
        /// </summary>
        public static Data CreateOverCutEvent(Data eventToOverCutOnto, double overCutDistance) {
            Data overCutEvent = eventToOverCutOnto.Clone();
            overCutEvent.ConnRad = 0;
            overCutEvent.OverCutEventUID = eventToOverCutOnto.UID;
            Point start = new Point(overCutEvent.ShadowStartX, overCutEvent.ShadowStartY),
                        mid, overCutEventEnd;
            switch (overCutEvent.Type) {
                case Data.Shape.Line:
                    double lineLength = eventToOverCutOnto.Length;
                    // The distance is clamped to the line's length, and the new end is start plus
                    // that distance along the line's Angle. Example: start (0, 0), Angle 90,
                    // distance 3 gives an end of (0, 3), within floating-point error.
                    if (overCutDistance > lineLength) {
                        overCutDistance = lineLength;
                    }
                    double lineAngle = Geometry.Radians(eventToOverCutOnto.Angle);
                    overCutEvent.ShadowEndX = start.X + overCutDistance * Math.Cos(lineAngle);
                    overCutEvent.ShadowEndY = start.Y + overCutDistance * Math.Sin(lineAngle);
                    break;
                case Data.Shape.Arc:
                    double arcLength = ArcCalc.GetArcLength(overCutEvent.ArcAngle, overCutEvent.ArcRad);
                    if (overCutDistance > arcLength) {
                        overCutDistance = arcLength;
                    }
                    // The point overCutDistance along the arc becomes the candidate end.
                    // EPandRValues gets "YES" when the swept angle from start to that point is at
                    // most 180 degrees and "NO" otherwise.
                    mid = Geometry.GetPointOnArcFromDistance(start, new Point(overCutEvent.ArcCentX, overCutEvent.ArcCentY), overCutDistance, overCutEvent.ArcRad, overCutEvent.CutDir == Constants.Direction.CW);
                    var (overCutError, ocArcAngle, _, ocArcMid) = ArcCalc.EPandRValues(overCutEvent.ArcRad, new Point(overCutEvent.ShadowStartX, overCutEvent.ShadowStartY), mid, overCutEvent.CutDir, ArcCalc.GetArcAngle(new Point(overCutEvent.ShadowStartX, overCutEvent.ShadowStartY), mid, new Point(overCutEvent.ArcCentX, overCutEvent.ArcCentY), overCutEvent.CutDir == Constants.Direction.CW) <= 180 ? "YES" : "NO");
                    // Only a solved arc (code 0) updates the end, angle and mid point; any other
                    // code leaves the clone with the full arc's values. The Bezier points below
                    // are rebuilt from whichever values remain.
                    if (overCutError == 0) {   // create new arc event
                        overCutEvent.ShadowEndX = mid.X;
                        overCutEvent.ShadowEndY = mid.Y;
                        overCutEvent.ArcAngle = ocArcAngle;
                        overCutEvent.ArcMidX = ocArcMid.X;
                        overCutEvent.ArcMidY = ocArcMid.Y;
                    }
                    overCutEvent.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(overCutEvent.ArcCentX, overCutEvent.ArcCentY), new Point(overCutEvent.ShadowStartX, overCutEvent.ShadowStartY), new Point(overCutEvent.ShadowEndX, overCutEvent.ShadowEndY), overCutEvent.ArcRad, overCutEvent.ArcAngle, overCutEvent.CutDir == Constants.Direction.CW);
                    break;
                case Data.Shape.Bezier:
                    double bezLength = Geometry.GetLengthOfBezierCurve(overCutEvent);
                    if (overCutDistance > bezLength) {
                        overCutDistance = bezLength;
                    }
                    // The curve is split at the parameter value found for the distance, and only
                    // the first piece is returned.
                    double time = Geometry.GetTimeValueFromBezierAtDistance(overCutDistance, overCutEvent);
                    var (over, _) = Geometry.SplitBezierCurve(time, overCutEvent);
                    return over;
                case Data.Shape.Circ:
                    // A circle is first turned into an arc, and a rectangle into its first
                    // straight leg; the method then recurses so the Arc or Line branch does the
                    // trimming.
                    overCutEvent = Transform.ConvertCircToArc(overCutEvent);
                    return CreateOverCutEvent(overCutEvent, overCutDistance);
                case Data.Shape.Rect:
                    overCutEvent = GetFirstLegOfRect(overCutEvent);
                    return CreateOverCutEvent(overCutEvent, overCutDistance);
                // An unmodifiable event takes its overcut from its first sub-event, so the
                // returned event is a clone of that sub-event and its OverCutEventUID is the
                // sub-event's UID.
                case Data.Shape.Unmodifiable:
                    overCutEvent = CreateOverCutEvent(overCutEvent.SubEvents[0], overCutDistance);
                    return overCutEvent;
            }
            // Other shape types return the clone with only ConnRad and OverCutEventUID changed.
            return overCutEvent;
        }
        /// <summary>
        /// Returns a line from the rectangle's Shadow start to one corner: index 2 for CW cutting
        /// and 1 otherwise. The corner is taken from ShadowRecCornersStart when the corners are
        /// rounded and from RecCorners when they are square. Only KerfOff is copied from the
        /// rectangle onto the new line.
        /// </summary>
        private static Data GetFirstLegOfRect(Data rect) {
            Data ePartNew;
            Point start = new(rect.ShadowStartX, rect.ShadowStartY);
            if (rect.RectFrameCornRad > 0) {   // round corners
                if (rect.CutDir == Constants.Direction.CW) {
                    ePartNew = HelperFunctions.LineBetweenTwoPoints(start, rect.ShadowRecCornersStart[2]);
                }
                else {
                    ePartNew = HelperFunctions.LineBetweenTwoPoints(start, rect.ShadowRecCornersStart[1]);
                }
            }
            else {
                if (rect.CutDir == Constants.Direction.CW) {
                    ePartNew = HelperFunctions.LineBetweenTwoPoints(start, rect.RecCorners[2]);
                }
                else {
                    ePartNew = HelperFunctions.LineBetweenTwoPoints(start, rect.RecCorners[1]);
                }
            }
            ePartNew.KerfOff = rect.KerfOff;
            return ePartNew;
        }
    }
}
