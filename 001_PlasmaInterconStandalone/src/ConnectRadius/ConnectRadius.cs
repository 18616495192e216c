/*
 * Computes connecting arcs of a fixed radius (fillets) between consecutive cut segments: line to
 * line, line to arc, arc to line and arc to arc. Each solver returns an error code (0 found, -1 no
 * usable arc, -2 the pieces already run on with the same heading or the arc would have zero
 * length), then a centre, two contact points and a "CW"/"CCW" direction. ArcLineConnRad reuses
 * LineArcConnRad by reversing the direction of travel. The two ApplyConnectingRadius methods pick
 * a solver from the event types, store the arc on the previous Data event, trim both events'
 * shadow endpoints to the contact points and rebuild Bezier points. CalculateCornerRadius chains
 * four line-line solves around a quadrilateral. FindEllipticCornerRadiusOfRect intersects a
 * rectangle's sides, moved to the origin, with an ellipse and returns line and Bezier events
 * mapped back into place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Has only static methods and no fields, so calls share no state. The solvers only compute
    /// results, while the Apply methods change the Data objects they are passed.
    /// </summary>
    class ConnectRadius
    {
        /// <summary>
        /// Calculates the connecting radius between two Lines.
        /// </summary>
        /// <param name="event1Start">Starting point of the first line</param>
        /// <param name="intersect">End point of the frist line and start point of the second line.</param>
        /// <param name="event2End">End point of the second line.</param>
        /// <param name="radius">Connecting radius.</param>
        public static (int, Point, Point, Point, string) LineLineConnRad(Point event1Start, Point intersect,
                                                                         Point event2End, double radius)
        {
            // Returns (error, centre, contact on the first segment, contact on the second segment,
            // direction). error is 0 on success, -1 when a segment has zero length or no candidate
            // circle touches both segments within their extents, and -2 when the segments keep the
            // same heading or the two contacts coincide. Every failure except the same-heading
            // case returns default points and "CW".
            int error = 0;
            Point rco1 = new Point();
            Point rco2 = new Point();
            Point rco = new Point();
            string dir = "CW";

            // CircleEQ copy of each candidate, refilled inside the loop because TG_IntCircleLine
            // takes this form rather than Circle2D.
            Geometry.CircleEQ pC1 = new Geometry.CircleEQ();

            // Four candidate slots: on success all four are assigned from the tuple, but only the
            // first nSol are read.
            Geometry.Circle2D[] C = new Geometry.Circle2D[4];

            Geometry.Line2D L1 = new Geometry.Line2D();
            Geometry.Line2D L2 = new Geometry.Line2D();
            int nSol = 0;

            Point pIs = new Point(0, 0);
            Geometry.PM_Line2D Side = new Geometry.PM_Line2D();
            int nC = 0;
            bool found = false;

            Point L1VMax = new Point();
            Point L2VMax = new Point();
            Point L1VMin = new Point();
            Point L2VMin = new Point();

            // A zero-length segment has no heading (Math.Atan2(0, 0) gives 0, not a real
            // direction), so either segment collapsing within Roundoff fails at once with -1.
            if ((Geometry.RoundoffEqual(event1Start.X, intersect.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(event1Start.Y, intersect.Y, Geometry.Roundoff)) ||
                (Geometry.RoundoffEqual(intersect.X, event2End.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(intersect.Y, event2End.Y, Geometry.Roundoff)))
            {
                error = -1;

                return (error, rco1, rco2, rco, dir);
            }

            // Headings in radians from Math.Atan2, in the range -π to π; for example (0,0)→(10,0)
            // gives 0 and (10,0)→(10,10) gives π/2.
            double directionAngleLine1 = Math.Atan2(intersect.Y - event1Start.Y, intersect.X - event1Start.X);
            double directionAngleLine2 = Math.Atan2(event2End.Y - intersect.Y, event2End.X - intersect.X);

            // A difference of 0 means both segments point the same way; a difference of 2π covers
            // headings that sit on either side of the ±π seam, which are also the same direction.
            double directionAngleDelta = Math.Abs(directionAngleLine1 - directionAngleLine2);

            // If the lines are colinear return a smooth connecting radius
            if (Geometry.RoundoffZero(directionAngleDelta) ||
                Geometry.RoundoffEqual(directionAngleDelta, 2 * Math.PI, Geometry.Roundoff))
            {
                // All three points collapse onto the corner. -2 keeps this case apart from -1, but
                // every caller in this class treats any non-zero code as no fillet.
                rco = rco2 = rco1 = intersect;
                dir = "CW";
                error = -2;

                return (error, rco1, rco2, rco, dir);
            }

            // Find Maximum and minimum x & y values for lines to verify results as they will be invalid if they dont fall on the shape
            L1VMax.X = Math.Max(event1Start.X, intersect.X);
            L1VMax.Y = Math.Max(event1Start.Y, intersect.Y);
            L1VMin.X = Math.Min(event1Start.X, intersect.X);
            L1VMin.Y = Math.Min(event1Start.Y, intersect.Y);

            L2VMax.X = Math.Max(event2End.X, intersect.X);
            L2VMax.Y = Math.Max(event2End.Y, intersect.Y);
            L2VMin.X = Math.Min(event2End.X, intersect.X);
            L2VMin.Y = Math.Min(event2End.Y, intersect.Y);

            // create lines for geometry calculation
            L1.p1 = event1Start;
            L1.p2 = intersect;
            L2.p1 = intersect;
            L2.p2 = event2End;

            // When Item1 is non-zero, nSol stays 0, the loop does not run, found stays false and
            // the method ends with -1.
            var tangentCircles = Geometry.TG_CirclesTan2Lines(L1, L2, radius);
            if (tangentCircles.Item1 == 0)
            {
                nSol = tangentCircles.Item2;
                C[0] = tangentCircles.Item3;
                C[1] = tangentCircles.Item4;
                C[2] = tangentCircles.Item5;
                C[3] = tangentCircles.Item6;
            }

            // Candidates are tried in the order returned, and the first whose two contacts lie on
            // their segments wins. That order therefore decides between several valid fits.
            for (int i = 0; i < nSol; i++)
            {
                // rco1 is the candidate centre; rco2 and rco become its contacts with L1 and L2.
                rco1 = C[i].cp;
                pC1.cp = C[i].cp;
                pC1.rad = C[i].radius;

                // Only Item2, the first root returned, is used as the contact point on L1.
                var intersection = Geometry.TG_IntCircleLine(0, pC1, L1, Side, rco2, pIs, nC);
                nC = intersection.Item1;
                if (nC > 0)
                {
                    rco2 = intersection.Item2;
                }

                // nC is overwritten here, so the nC > 0 test below reflects only the L2
                // intersection.
                intersection = Geometry.TG_IntCircleLine(0, pC1, L2, Side, rco, pIs, nC);
                nC = intersection.Item1;
                if (nC > 0)
                {
                    rco = intersection.Item2;
                }

                // Example: start (0,0), corner (10,0), end (10,10), radius 2. A candidate centred
                // at (8,2) meets L1 at (8,0), inside x 0..10 and y 0..0, and meets L2 at (10,2),
                // inside x 10..10 and y 0..10, so it is accepted.
                if (nC > 0 &&
                    Geometry.RoundoffGreaterThanEqual(rco2.X, L1VMin.X) && Geometry.RoundoffLessThanEqual(rco2.X, L1VMax.X) &&
                    Geometry.RoundoffGreaterThanEqual(rco2.Y, L1VMin.Y) && Geometry.RoundoffLessThanEqual(rco2.Y, L1VMax.Y) &&
                    Geometry.RoundoffGreaterThanEqual(rco.X, L2VMin.X) && Geometry.RoundoffLessThanEqual(rco.X, L2VMax.X) &&
                    Geometry.RoundoffGreaterThanEqual(rco.Y, L2VMin.Y) && Geometry.RoundoffLessThanEqual(rco.Y, L2VMax.Y))
                {
                    found = true;
                    break;
                }
            }

            if (found)
            {
                // A contact equal to the centre, as with radius 0, gives no radial heading for the
                // direction test, so it is rejected with -1 together with a zero-length first
                // segment.
                if ((Geometry.RoundoffEqual(event1Start.X, intersect.X, Geometry.Roundoff) &&
                    Geometry.RoundoffEqual(event1Start.Y, intersect.Y, Geometry.Roundoff)) ||
                    (Geometry.RoundoffEqual(rco2.X, rco1.X, Geometry.Roundoff) &&
                    Geometry.RoundoffEqual(rco2.Y, rco1.Y, Geometry.Roundoff)))
                {
                    error = -1;

                    return (error, new Point(), new Point(), new Point(), "CW");
                }

                directionAngleLine1 = Math.Atan2(intersect.Y - event1Start.Y, intersect.X - event1Start.X);
                // The radius direction from the centre to the L1 contact, plus π/2, is the heading
                // of a counter-clockwise arc at that point. In the example, (8,2)→(8,0) points at
                // -π/2; adding π/2 gives 0, which matches the heading of (0,0)→(10,0), so dir is
                // CCW. Any mismatch gives CW.
                directionAngleLine2 = Math.Atan2(rco2.Y - rco1.Y, rco2.X - rco1.X) + (Math.PI / 2);

                directionAngleDelta = Math.Abs(directionAngleLine2 - directionAngleLine1);

                if (Geometry.RoundoffZero(directionAngleDelta) ||
                    Geometry.RoundoffEqual(directionAngleDelta, 2 * Math.PI, Geometry.Roundoff))
                {
                    dir = "CCW";
                }
                else
                {
                    dir = "CW";
                }

                // Coinciding contacts would make a fillet of zero length; this is reported as -2
                // with default points.
                if (Geometry.RoundoffEqual(rco2.X, rco.X, Geometry.Roundoff) &&
                    Geometry.RoundoffEqual(rco2.Y, rco.Y, Geometry.Roundoff))
                {
                    error = -2;

                    return (error, new Point(), new Point(), new Point(), "CW");
                }

                error = 0;

                return (error, rco1, rco2, rco, dir);
            }
            else
            {
                // No candidate had both contacts within their segment boxes.
                error = -1;

                return (error, new Point(), new Point(), new Point(), "CW");
            }
        }

        /// <summary>
        /// Fits an arc of radius connArcRad between a line ending at lineEnd and an arc that starts
        /// at lineEnd and runs about arcCenter in arcDir to arcEnd. Returns (error, centre, contact
        /// on the line, contact on the arc, direction). 0 is success; -1 means degenerate input or
        /// no candidate survives; -2 means the line and arc already share a heading at lineEnd, or
        /// the two contacts coincide.
        /// </summary>
        public static (int, Point, Point, Point, string) LineArcConnRad(Point lineStart, Point lineEnd, Point arcEnd, Point arcCenter,
                                                                        double arcRad, Constants.Direction arcDir, double connArcRad)
        {

            int error = 0;
            Point rco1 = new Point();
            Point rco2 = new Point();
            Point rco = new Point();
            string dir = "CW";

            Geometry.Line2D Line = new Geometry.Line2D();
            // Circle2D must be a value type, because Arc is used after being set field by field
            // without new. Assigning it to CS1, CS2, CS12 or CS[] therefore stores copies.
            Geometry.Circle2D Arc;
            int nCirc;
            int nC2 = 0;
            Geometry.Circle2D C, Cxc;

            // 0 ... n solutions 
            int nSol = 0;

            // the n circles through which the two arcs coiuld pass throug
            Geometry.Circle2D[] CS = new Geometry.Circle2D[8];

            Geometry.Circle2D CS1 = new Geometry.Circle2D(); // possible circle 1
            Geometry.Circle2D CS2 = new Geometry.Circle2D(); // posiible circle 2
            Geometry.Circle2D CS12 = new Geometry.Circle2D(); // possible circle when CS1 and CS2 intersect
            Geometry.PM_Line2D Side = new Geometry.PM_Line2D();
            int nC = 0;


            // Scratch points reused by every intersection call. pcOnA12 receives the second root
            // from both the line and the circle intersections.
            Point pcOnL1 = new Point(0, 0);
            Point pcOnA12 = new Point(0, 0);
            Point pcOnA1 = new Point(0, 0);
            
            Point L1VMin = new Point(0, 0);
            Point L1VMax = new Point(0, 0);
            Geometry.CircleEQ pC = new Geometry.CircleEQ();

            // Rejects a zero-length line, and a line that ends on the arc centre, where the arc's
            // radial heading at lineEnd is undefined.
            if ((Geometry.RoundoffEqual(lineStart.X, lineEnd.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(lineStart.Y, lineEnd.Y, Geometry.Roundoff)) ||
                (Geometry.RoundoffEqual(lineEnd.X, arcCenter.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(lineEnd.Y, arcCenter.Y, Geometry.Roundoff)))
            {
                error = -1;

                return (error, rco1, rco2, rco, dir);
            }

            double directionAngleLine1 = Math.Atan2(lineEnd.Y - lineStart.Y, lineEnd.X - lineStart.X);
            // The arc's heading at lineEnd is its radial angle turned by -π/2 for CW travel or
            // +π/2 for CCW. For example, centre (0,0), lineEnd (5,0) and CCW give 0 + π/2, heading
            // straight up.
            double directionAngleArc1 = Math.Atan2(lineEnd.Y - arcCenter.Y, lineEnd.X - arcCenter.X);

            if (arcDir == Constants.Direction.CW)
            {
                directionAngleArc1 -= Math.PI / 2;
            }
            else
            {
                directionAngleArc1 += Math.PI / 2;
            }

            // A difference of 0 or 2π means the line already enters the arc tangentially; -2
            // returns lineEnd for all three points.
            double directionAngleDelta = Math.Abs(directionAngleArc1 - directionAngleLine1);

            if (Geometry.RoundoffZero(directionAngleDelta) ||
                Geometry.RoundoffEqual(directionAngleDelta, 2 * Math.PI, Geometry.Roundoff))
            {
                error = -2;

                rco = rco2 = rco1 = lineEnd;
                dir = "CW";

                return (error, rco1, rco2, rco, dir);
            }

            Line.p1 = lineStart;
            Line.p2 = lineEnd;

            Arc.cp = arcCenter;
            Arc.radius = arcRad;

            // Line bounding box, used as in LineLineConnRad to keep contacts on the segment.
            L1VMin.X = Math.Min(lineStart.X, lineEnd.X);
            L1VMin.Y = Math.Min(lineStart.Y, lineEnd.Y);
            L1VMax.X = Math.Max(lineStart.X, lineEnd.X);
            L1VMax.Y = Math.Max(lineStart.Y, lineEnd.Y);
            // Angular positions of the arc's start (lineEnd) and its end about arcCenter. They
            // bound the span that an arc contact must fall within.
            double angle1 = Geometry.Angle(1, arcCenter, lineEnd);
            double angle2 = Geometry.Angle(1, arcCenter, arcEnd);

            if (Geometry.RoundoffEqual(lineStart.X, lineEnd.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(lineStart.Y, lineEnd.Y, Geometry.Roundoff))
            {
                error = -1;

                return (error, rco1, rco2, rco, dir);
            }

            directionAngleLine1 = Math.Atan2(lineEnd.Y - lineStart.Y, lineEnd.X - lineStart.X);

            // Each of the four TG_CircTanLnCirc cases is queried. nCirc 0 gives results: with nC2
            // of 1 only C is used, with 2 both C and Cxc. nCirc 2 ends the whole method with -1,
            // and any other value adds no candidates.
            for (int i = 1; i <= 4; i++)
            {
                (nCirc, nC2, C, Cxc) = Geometry.TG_CircTanLnCirc(i, Line, Arc, connArcRad);

                if (nCirc == 0)
                {
                    CS1 = C;
                    if (nC2 == 2)
                    {
                        CS2 = Cxc;
                    }
                }
                else if (nCirc == 2)
                {
                    error = -1;

                    return (error, rco1, rco2, rco, dir);
                }
                else
                {
                    nC2 = 0;
                }

                for (int j = 1; j <= nC2; j++)
                {


                    // CS12 takes the one or two circles from this case in turn.
                    if (j == 1)
                    {
                        CS12 = CS1;
                    }
                    else if (j == 2)
                    {
                        CS12 = CS2;
                    }

                    pC.cp = CS12.cp;
                    pC.rad = CS12.radius;

                    // The first root is the line contact tested below. When the circle misses the
                    // line, both scratch points are set to the ArbitraryLargeNum sentinel.
                    var lineIntersection = Geometry.TG_IntCircleLine(0, pC, Line, Side, pcOnL1, pcOnA12, nC);
                    if (lineIntersection.Item1 > 0)
                    {
                        pcOnL1 = lineIntersection.Item2;
                        if (lineIntersection.Item1 > 1)
                        {
                            pcOnA12 = lineIntersection.Item3;
                        }
                    }
                    else
                    {
                        pcOnL1 = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                        pcOnA12 = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                    }

                    // ON LINE
                    if (Geometry.RoundoffGreaterThanEqual(pcOnL1.X, L1VMin.X) && Geometry.RoundoffLessThanEqual(pcOnL1.X, L1VMax.X) &&
                        Geometry.RoundoffGreaterThanEqual(pcOnL1.Y, L1VMin.Y) && Geometry.RoundoffLessThanEqual(pcOnL1.Y, L1VMax.Y))
                    {
                        // Only a circle that touches the line inside the segment is intersected
                        // with the arc's circle. Its first root is the contact tested against the
                        // arc span.
                        var arcIntersection = Geometry.TG_IntCircles(CS12, Arc, pcOnA1, pcOnA12);
                        if (arcIntersection.Item1 > 0)
                        {
                            pcOnA1 = arcIntersection.Item2;
                            if (arcIntersection.Item1 > 1)
                            {
                                pcOnA12 = arcIntersection.Item3;
                            }
                        }
                        else
                        {
                            pcOnA1 = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                            pcOnA12 = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                        }

                        // CHECK IF ON ARC
                        if (pcOnA1.X != Geometry.ArbitraryLargeNum && pcOnA1.Y != Geometry.ArbitraryLargeNum)
                        {
                            // angle3 is the contact's angular position about the arc centre. A
                            // non-zero result from AngleWithin2Angles accepts it as lying between
                            // the arc's start and end in arcDir.
                            double angle3 = Geometry.Angle(1, Arc.cp, pcOnA1);

                            if (Geometry.AngleWithin2Angles(angle1, angle2, angle3, arcDir) != 0)
                            {

                                CS[nSol++] = CS12;
                            }
                        }
                    }
                }
            }


            // there should be at least one solution
            if (nSol == 0)
            {
                // Every candidate missed the segment or the arc span.
                error = -1;

                return (error, rco1, rco2, rco, dir);
            }

            double directionAngleLine2, directionAngleLine3, directionAngleArc2;

            // Sort solution circles to prioritize circles closer to the intersection point of the lines.
            bool isValid = false;
            int strt = 0;
            // Each pass picks the remaining candidate whose centre is nearest lineEnd; ties keep
            // the lower index because of the strict <. It then checks tangency at both contacts.
            // On failure it removes that candidate and tries again, returning -1 once none remain.
            while (!isValid)
            {
                strt = 0;
                CS2 = CS[strt];
                for (int i = 1; i < nSol; i++)
                {
                    if (Geometry.LineLength(CS[i].cp.X, CS[i].cp.Y, lineEnd.X, lineEnd.Y) < Geometry.LineLength(CS2.cp.X, CS2.cp.Y, lineEnd.X, lineEnd.Y))
                    {
                        CS2 = CS[i];
                        strt = i;
                    }
                }

                // Contacts are recomputed for the chosen circle: rco lies on the line and rco2 on
                // the arc's circle.
                rco1 = CS2.cp;

                // Line-connArc radial intersection
                pC.cp = CS2.cp;
                pC.rad = CS2.radius;

                var lineIntersection = Geometry.TG_IntCircleLine(0, pC, Line, Side, pcOnL1, pcOnA12, nC);
                if (lineIntersection.Item1 > 0)
                {
                    pcOnL1 = lineIntersection.Item2;
                }

                rco = pcOnL1;

                var arcIntersection = Geometry.TG_IntCircles(CS2, Arc, pcOnA1, pcOnA12);
                if (arcIntersection.Item1 > 0)
                {
                    pcOnA1 = arcIntersection.Item2;
                }

                rco2 = pcOnA1;

                // this solution does not change the direction of the line, but at its end it is a direction reversal point (ambiguous)
                // check if both directions are the same
                angle1 = Geometry.Angle(1, CS2.cp, rco);
                angle2 = Geometry.Angle(1, CS2.cp, rco2);
                // Exactly opposite contacts are ambiguous by angle alone. The direction then comes
                // from the tangent: if the radius direction to rco plus π/2 equals the line
                // heading, dir is CCW.
                if (Math.Abs(angle1 - angle2) == 180)
                {
                    // A line contact at the fillet centre leaves no radius direction, so it is
                    // rejected with -1.
                    if (Geometry.RoundoffEqual(rco.X, CS2.cp.X, Geometry.Roundoff) && Geometry.RoundoffEqual(rco.Y, CS2.cp.Y, Geometry.Roundoff))
                    {
                        error = -1;

                        return (error, new Point(), new Point(), new Point(), "CW");
                    }

                    directionAngleLine2 = Math.Atan2(rco.Y - CS2.cp.Y, rco.X - CS2.cp.X);

                    directionAngleDelta = Math.Abs(directionAngleLine2 + (Math.PI / 2) - directionAngleLine1);

                    if (Geometry.RoundoffZero(directionAngleDelta) || Geometry.RoundoffEqual(directionAngleDelta, 2 * Math.PI, Geometry.Roundoff))
                    {
                        dir = "CCW";
                    }
                    else
                    {
                        dir = "CW";
                    }
                }
                else if (angle1 > angle2)
                {
                    if (Math.Abs(angle1 - angle2) > 180)
                    {
                        dir = "CCW";
                    }
                    else
                    {
                        dir = "CW";
                    }
                }
                else
                {
                    if (Math.Abs(angle1 - angle2) > 180)
                    {
                        dir = "CW";
                    }
                    else
                    {
                        dir = "CCW";
                    }
                }

                // check for non-tangential transition to 1st arc
                if ((Geometry.RoundoffEqual(rco.X, rco1.X, Geometry.Roundoff) && Geometry.RoundoffEqual(rco.Y, rco1.Y, Geometry.Roundoff)))
                {
                    error = -1;

                    return (error, new Point(), new Point(), new Point(), "CW");
                }

                // Tangency at the line: the fillet's heading at rco, its radius direction turned
                // ±π/2 by dir, must equal the line heading. Otherwise the candidate meets the line
                // at an angle.
                directionAngleLine2 = Math.Atan2(rco.Y - rco1.Y, rco.X - rco1.X);

                if (dir == "CCW")
                {
                    directionAngleLine3 = directionAngleLine2 + (Math.PI / 2);
                }
                else
                {
                    directionAngleLine3 = directionAngleLine2 - (Math.PI / 2);
                }


                directionAngleDelta = Math.Abs(directionAngleLine3 - directionAngleLine1);

                if (Geometry.RoundoffZero(directionAngleDelta) ||
                    Geometry.RoundoffEqual(directionAngleDelta, 2 * Math.PI, Geometry.Roundoff))
                {
                    isValid = true;
                }

                
                // check for non-tangential transition to 2nd arc
                if (isValid)
                {
                    // Tangency at the arc: the fillet's heading at rco2 must equal the original
                    // arc's heading there, found the same way from arcCenter and arcDir. isValid
                    // is cleared first, so it ends true only if both checks pass.
                    isValid = false;

                    if ((Geometry.RoundoffEqual(rco2.X, rco1.X, Geometry.Roundoff) &&
                        Geometry.RoundoffEqual(rco2.Y, rco1.Y, Geometry.Roundoff)))
                    {
                        error = -1;

                        return (error, new Point(), new Point(), new Point(), "CW");
                    }

                    directionAngleLine2 = Math.Atan2(rco2.Y - rco1.Y, rco2.X - rco1.X);

                    if (dir == "CCW")
                    {
                        directionAngleLine3 = directionAngleLine2 + (Math.PI / 2);
                    }
                    else
                    {
                        directionAngleLine3 = directionAngleLine2 - (Math.PI / 2);
                    }

                    // An arc contact at arcCenter has no radial heading, so it is rejected with
                    // -1.
                    if (Geometry.RoundoffEqual(rco2.X, arcCenter.X, Geometry.Roundoff) &&
                        Geometry.RoundoffEqual(rco2.Y, arcCenter.Y, Geometry.Roundoff))
                    {
                        error = -1;

                        return (error, new Point(), new Point(), new Point(), "CW");
                    }

                    directionAngleArc1 = Math.Atan2(rco2.Y - arcCenter.Y, rco2.X - arcCenter.X);

                    if (arcDir == Constants.Direction.CCW)
                    {
                        directionAngleArc2 = directionAngleArc1 + (Math.PI / 2);
                    }
                    else
                    {
                        directionAngleArc2 = directionAngleArc1 - (Math.PI / 2);
                    }

                    directionAngleDelta = Math.Abs(directionAngleLine3 - directionAngleArc2);

                    if (Geometry.RoundoffZero(directionAngleDelta) ||
                        Geometry.RoundoffEqual(directionAngleDelta, 2 * Math.PI, Geometry.Roundoff))
                    {
                        isValid = true;
                    }
                }

                // The failed candidate is dropped by shifting later entries down over index strt,
                // so the next pass chooses among the rest.
                if (!isValid)
                {
                    for (int i = strt; i < nSol - 1; i++)
                    {
                        CS[i] = CS[i + 1];
                    }

                    nSol--;

                    if (nSol == 0)
                    {
                        error = -1;

                        return (error, new Point(), new Point(), new Point(), "CW");
                    }
                }
            }

            // A line contact equal to the arc contact leaves a zero-length fillet, reported as -2.
            if ((Geometry.RoundoffEqual(rco.X, rco2.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(rco.Y, rco2.Y, Geometry.Roundoff)))
            {
                error = -2;

                return (error, new Point(), new Point(), new Point(), "CW");
            }

            error = 0;

            // The order is centre, line contact, arc contact. ArcLineConnRad depends on this order
            // when it swaps the last two.
            return (error, rco1, rco, rco2, dir);
        }

        /// <summary>
        /// Solves arc-to-line by running LineArcConnRad in reverse. The line is passed as
        /// lineEnd→lineStart, so lineStart becomes the shared point. The arc is treated as starting
        /// there and ending at arcStart, with its direction flipped. The centre is kept, the two
        /// contacts are swapped so the tuple reads centre, arc contact, line contact, and dir is
        /// flipped because travel runs the other way.
        /// </summary>
        public static (int, Point, Point, Point, string) ArcLineConnRad(Point arcStart, Point arcEnd, Point arcCenter, Point lineStart,
                                                                        Point lineEnd, double arcRad, Constants.Direction arcDir, double connArcRad)
        {

            int error = 0;
            Point rco1 = new Point();
            Point rco2 = new Point();
            Point rco = new Point();
            string dir = "CW";

            // Travelling the arc backwards reverses its turning direction.
            if (arcDir == Constants.Direction.CCW)
            {
                arcDir = Constants.Direction.CW;
            }
            else
            {
                arcDir = Constants.Direction.CCW;
            }

            var result = LineArcConnRad(lineEnd, lineStart, arcStart, arcCenter, arcRad, arcDir, connArcRad);
            error = result.Item1;
            if (error == 0)
            {
                rco1 = result.Item2;
                rco = result.Item3;
                rco2 = result.Item4;
                dir = result.Item5;
            }

            // dir is flipped even on failure, but the failure return below always gives "CW".
            if (dir == "CCW")
            {
                dir = "CW";
            }
            else
            {
                dir = "CCW";
            }

            if (error == 0)
            {
                // LineArcConnRad returned (centre, line contact, arc contact). They are returned
                // here as centre, arc contact, line contact, to match the forward direction of
                // travel.
                return (error, rco1, rco2, rco, dir);
            }

            return (error, new Point(), new Point(), new Point(), "CW");
        }

        /// <summary>
        /// Fits an arc of radius connArcRad between arc 1 (arc1Start to arc1End about arc1Cent in
        /// arc1Direction) and arc 2, which is taken to start at arc1End and run to arc2End about
        /// arc2Cent. Returns (error, centre, contact on arc 1, contact on arc 2, direction). Every
        /// non-zero result carries arc1End in both contact slots.
        /// </summary>
        public static (int, Point, Point, Point, string) ArcArcConnRad(Point arc1Start, Point arc1End, Point arc1Cent, double arc1Rad, Constants.Direction arc1Direction,
                                                                       Point arc2End, Point arc2Cent, double arc2Rad, Constants.Direction arc2Direction,
                                                                       double connArcRad)
        {
            int error = 0;
            Point rco1 = new Point();
            Point rco = arc1End;
            Point rco12 = arc1End;
            string dir = "CW";

            Geometry.Circle2D A1;
            Geometry.Circle2D A2;
            Geometry.Circle2D CS = new Geometry.Circle2D();

            Geometry.Circle2D[] C = new Geometry.Circle2D[8];
            Geometry.Circle2D[] xC = new Geometry.Circle2D[4];

            int nSol = 0;
            int i;
            int idir;
            int order = 0;
            int nC = 0;
            int nC2 = 0;
            Point pcOnArc1 = new Point();
            Point pcOnArc12 = new Point();
            Point pcOnArc2 = new Point();
            
            double angle1 = 0;
            double angle2 = 0;
            double angle3 = 0;
            double directionAngleArc3 = 0;


            // An arc1End lying on either centre has no radial heading for that arc, so -1 is
            // returned.
            if ((Geometry.RoundoffEqual(arc1End.X, arc1Cent.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(arc1End.Y, arc1Cent.Y, Geometry.Roundoff)) ||
                (Geometry.RoundoffEqual(arc1End.X, arc2Cent.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(arc1End.Y, arc2Cent.Y, Geometry.Roundoff)))
            {
                error = -1;

                return (error, rco1, rco, rco12, dir);
            }

            // Headings of both arcs at arc1End: each radial angle is turned -π/2 for CW or +π/2
            // for CCW. Equal headings, or headings 2π apart, mean the arcs already join
            // tangentially, and -2 returns arc1End everywhere.
            double directionAngleArc1 = Math.Atan2(arc1End.Y - arc1Cent.Y, arc1End.X - arc1Cent.X);
            double directionAngleArc2 = Math.Atan2(arc1End.Y - arc2Cent.Y, arc1End.X - arc2Cent.X);

            if (arc1Direction == Constants.Direction.CW)
            {
                directionAngleArc1 -= Math.PI / 2;
            }
            else
            {
                directionAngleArc1 += Math.PI / 2;
            }
            if (arc2Direction == Constants.Direction.CW)
            {
                directionAngleArc2 -= Math.PI / 2;
            }
            else
            {
                directionAngleArc2 += Math.PI / 2;
            }

            if (Geometry.RoundoffEqual(directionAngleArc1, directionAngleArc2, Geometry.Roundoff) ||
                Geometry.RoundoffEqual(Math.Abs(directionAngleArc1 - directionAngleArc2), 2 * Math.PI, Geometry.Roundoff))
            {
                rco12 = rco = rco1 = arc1End;
                dir = "CW";
                error = -2;
                
                return (error, rco1, rco, rco12, dir);
            }

            A1.cp = arc1Cent;
            A1.radius = arc1Rad;
            A2.cp = arc2Cent;
            A2.radius = arc2Rad;

            // A circle of radius connArcRad that touches a circle of radius r about c has its
            // centre at distance connArcRad + r from c (outside contact) or |connArcRad − r|
            // (inside contact). xC[0] and xC[2] are these offset circles about arc 1's centre;
            // xC[1] and xC[3] are about arc 2's. For example, r1 = 10 and connArcRad = 2 give
            // radii 12 and 8.
            xC[0].cp = xC[2].cp = A1.cp;
            xC[0].radius = connArcRad + A1.radius;
            xC[2].radius = Math.Abs(connArcRad - A1.radius);

            xC[1].cp = xC[3].cp = A2.cp;
            xC[1].radius = connArcRad + A2.radius;
            xC[3].radius = Math.Abs(connArcRad - A2.radius);

            // Pairs (0,1), (1,2), (2,3) and (3,0) each combine one offset circle about arc 1 with
            // one about arc 2. Together they cover outer/outer, inner-1/outer-2, inner/inner and
            // outer-1/inner-2. Each crossing point is a candidate centre.
            for (int k = 0; k < 4; k++)
            {
                var intersection = Geometry.TG_IntCircles(xC[k], xC[(k + 1) % 4], pcOnArc1, pcOnArc12);
                nC = intersection.Item1;
                if (nC > 0)
                {
                    pcOnArc1 = intersection.Item2;
                    if (nC > 1)
                    {
                        pcOnArc12 = intersection.Item3;
                    }
                }


                // The candidates are copied first, because pcOnArc1 and pcOnArc12 are overwritten
                // by the contact intersections inside this loop.
                Point candidate1 = pcOnArc1, candidate2 = pcOnArc12;
                for (int j = 1; j <= nC; j++)
                {
                    if (j == 1)
                    {
                        CS.cp = candidate1;
                    }
                    else if (j == 2)
                    {
                        CS.cp = candidate2;
                    }
                    // CS holds the candidate centre with the fillet radius. Since it is stored by
                    // value into C, reusing CS for the next candidate leaves accepted entries
                    // unchanged.
                    CS.radius = connArcRad;

                    //Arc 1 intersection
                    intersection = Geometry.TG_IntCircles(CS, A1, pcOnArc1, pcOnArc12);
                    nC2 = intersection.Item1;

                    if (nC2 > 0)
                    {
                        pcOnArc1 = intersection.Item2;
                        if (nC2 > 1)
                        {
                            pcOnArc12 = intersection.Item3;
                        }
                    }

                    // on arc 
                    angle1 = Geometry.Angle(1, A1.cp, arc1Start);
                    angle2 = Geometry.Angle(1, A1.cp, arc1End);
                    angle3 = Geometry.Angle(1, A1.cp, pcOnArc1);

                    // The contact with arc 1 must lie within arc 1's span from arc1Start to
                    // arc1End; AngleWithin2Angles must return exactly 1, not just non-zero.
                    idir = Geometry.AngleWithin2Angles(angle1, angle2, angle3, arc1Direction);

                    if (idir == 1)
                    {
                        //Arc 2 intersection
                        intersection = Geometry.TG_IntCircles(CS, A2, pcOnArc2, pcOnArc12);
                        nC2 = intersection.Item1;

                        if (nC2 > 0)
                        {
                            pcOnArc2 = intersection.Item2;
                            if (nC2 > 1)
                            {
                                pcOnArc12 = intersection.Item3;
                            }
                        }

                        // on arc 
                        angle1 = Geometry.Angle(1, A2.cp, arc1End);
                        // Arc 2's span runs from arc1End, the shared point, to arc2End about
                        // arc2Cent.
                        angle2 = Geometry.Angle(1, A2.cp, arc2End);
                        angle3 = Geometry.Angle(1, A2.cp, pcOnArc2);


                        idir = Geometry.AngleWithin2Angles(angle1, angle2, angle3, arc2Direction);
                    }

                    // idir keeps arc 1's result when that test failed. It can therefore equal 1
                    // here only when both arcs accept their contacts.
                    if (idir == 1)
                    {
                        C[nSol++] = CS;
                    }
                }
            }

            // there should be at least one solution
            if (nSol == 0)
            {
                // No candidate centre had contacts within both arc spans.
                error = -1;

                return (error, rco1, rco, rco12, dir);
            }

            // sort the solutions circles to move the ones that are closer to the arc1end to the front
            order = 0;
            // Same selection as in LineArcConnRad: the centre nearest arc1End is tried first,
            // order becomes 1 only when both contacts are tangent, and otherwise the candidate is
            // removed and the next nearest is tried.
            while (order != 1)
            {
                i = 0;
                CS = C[i];
                for (int j = 1; j < nSol; j++)
                {
                    if (Geometry.LineLength(C[j].cp.X, C[j].cp.Y, arc1End.X, arc1End.Y) < Geometry.LineLength(CS.cp.X, CS.cp.Y, arc1End.X, arc1End.Y))
                    {
                        CS = C[j]; i = j;
                    }
                }

                // rco is the contact on arc 1 and rco12 the contact on arc 2, each the first root
                // returned by TG_IntCircles.
                rco1 = CS.cp;

                // arc 1 
                var arcIntersection = Geometry.TG_IntCircles(CS, A1, rco, pcOnArc1);
                nC2 = arcIntersection.Item1;
                if (nC2 > 0)
                {
                    rco = arcIntersection.Item2;
                }

                // arc 2
                arcIntersection = Geometry.TG_IntCircles(CS, A2, rco12, pcOnArc1);
                nC2 = arcIntersection.Item1;
                if (nC2 > 0)
                {
                    rco12 = arcIntersection.Item2;
                }

                // this solution does not change the direction of the arc, but at its end it is a direction reversal point (ambiguous)
                // check if both directions are the same
                angle1 = Geometry.Angle(1, CS.cp, rco);
                angle2 = Geometry.Angle(1, CS.cp, rco12);
                // For opposite contacts, the fillet's CCW heading at rco (radius direction plus
                // π/2) is compared with arc 1's heading there; a match gives CCW. A contact on
                // either centre leaves no radius direction and gives -1.
                if (Math.Abs(angle1 - angle2) == 180)
                {
                    if ((Geometry.RoundoffEqual(rco.X, CS.cp.X, Geometry.Roundoff) &&
                        Geometry.RoundoffEqual(rco.Y, CS.cp.Y, Geometry.Roundoff)) ||
                        (Geometry.RoundoffEqual(rco.X, arc1Cent.X, Geometry.Roundoff) &&
                        Geometry.RoundoffEqual(rco.Y, arc1Cent.Y, Geometry.Roundoff)))
                    {
                        error = -1;

                        return (error, new Point(), arc1End, arc1End, "CW");
                    }

                    directionAngleArc1 = Math.Atan2(rco.Y - CS.cp.Y, rco.X - CS.cp.X);
                    directionAngleArc2 = Math.Atan2(rco.Y - arc1Cent.Y, rco.X - arc1Cent.X);

                    if (arc1Direction == Constants.Direction.CW)
                    {
                        directionAngleArc3 = directionAngleArc2 - (Math.PI / 2);
                    }
                    else
                    {
                        directionAngleArc3 = directionAngleArc2 + (Math.PI / 2);
                    }

                    double directionAngleDelta = Math.Abs(directionAngleArc1 + (Math.PI / 2) - directionAngleArc3);

                    if (Geometry.RoundoffZero(directionAngleDelta) ||
                        Geometry.RoundoffEqual(directionAngleDelta, 2 * Math.PI, Geometry.Roundoff))
                    {
                        dir = "CCW";
                    }
                    else
                    {
                        dir = "CW";
                    }
                }
                else if (angle1 > angle2)
                {
                    if (Math.Abs(angle1 - angle2) > 180)
                    {
                        dir = "CCW";
                    }
                    else
                    {
                        dir = "CW";
                    }
                }
                else
                {
                    if (Math.Abs(angle1 - angle2) > 180)
                    {
                        dir = "CW";
                    }
                    else
                    {
                        dir = "CCW";
                    }
                }

                // check for non-tangential transition to 1st arc
                if ((Geometry.RoundoffEqual(rco.X, rco1.X, Geometry.Roundoff) && Geometry.RoundoffEqual(rco.Y, rco1.Y, Geometry.Roundoff)) ||
                    (Geometry.RoundoffEqual(rco.X, arc1Cent.X, Geometry.Roundoff) && Geometry.RoundoffEqual(rco.Y, arc1Cent.Y, Geometry.Roundoff)))
                {
                    // A contact at the fillet centre or at arc 1's centre has no radial heading
                    // for the tangency test below.
                    error = -1;

                    return (error, new Point(), arc1End, arc1End, "CW");
                }

                // The fillet's heading at rco is its radius direction turned ±π/2 by dir. Arc 1's
                // heading there is its radius direction turned ±π/2 by arc1Direction. They must
                // agree for a smooth join.
                directionAngleArc1 = Math.Atan2(rco.Y - rco1.Y, rco.X - rco1.X);

                if (dir == "CCW")
                {
                    directionAngleArc2 = directionAngleArc1 + (Math.PI / 2);
                }
                else
                {
                    directionAngleArc2 = directionAngleArc1 - (Math.PI / 2);
                }

                directionAngleArc1 = Math.Atan2(rco.Y - arc1Cent.Y, rco.X - arc1Cent.X);

                if (arc1Direction == Constants.Direction.CCW)
                {
                    directionAngleArc3 = directionAngleArc1 + (Math.PI / 2);
                }
                else
                {
                    directionAngleArc3 = directionAngleArc1 - (Math.PI / 2);
                }

                double angleDelta = Math.Abs(directionAngleArc2 - directionAngleArc3);

                if (Geometry.RoundoffZero(angleDelta) || Geometry.RoundoffEqual(angleDelta, 2 * Math.PI, Geometry.Roundoff))
                {
                    order = 1;
                }

                if (order == 1)
                {

                    // order is cleared so that the arc 2 test alone decides whether it ends as 1.
                    order = 0;
                    // check for nom-tangential transition to 2nd arc
                    if ((Geometry.RoundoffEqual(rco12.X, rco1.X, Geometry.Roundoff) && Geometry.RoundoffEqual(rco12.Y, rco1.Y, Geometry.Roundoff)) ||
                        (Geometry.RoundoffEqual(rco12.X, arc2Cent.X, Geometry.Roundoff) && Geometry.RoundoffEqual(rco12.Y, arc2Cent.Y, Geometry.Roundoff)))
                    {
                        error = -1;

                        return (error, new Point(), arc1End, arc1End, "CW");
                    }

                    directionAngleArc1 = Math.Atan2(rco12.Y - rco1.Y, rco12.X - rco1.X);

                    if (dir == "CCW")
                    {
                        directionAngleArc2 = directionAngleArc1 + (Math.PI / 2);
                    }
                    else
                    {
                        directionAngleArc2 = directionAngleArc1 - (Math.PI / 2);
                    }

                    // Arc 2's heading at rco12, from arc2Cent and arc2Direction, must match the
                    // fillet's heading there.
                    directionAngleArc1 = Math.Atan2(rco12.Y - arc2Cent.Y, rco12.X - arc2Cent.X);

                    if (arc2Direction == Constants.Direction.CCW)
                    {
                        directionAngleArc3 = directionAngleArc1 + (Math.PI / 2);
                    }
                    else
                    {
                        directionAngleArc3 = directionAngleArc1 - (Math.PI / 2);
                    }

                    angleDelta = Math.Abs(directionAngleArc2 - directionAngleArc3);

                    if (Geometry.RoundoffZero(angleDelta) || Geometry.RoundoffEqual(angleDelta, 2 * Math.PI, Geometry.Roundoff))
                    {
                        order = 1;
                    }
                }

                if (order == 0)
                {
                    // Removes the failed candidate at index i by shifting the later entries down.
                    for (int j = i; j < nSol - 1; j++)
                    {
                        C[j] = C[j + 1];
                    }

                    nSol--;

                    if (nSol == 0)
                    {
                        error = -1;

                        return (error, new Point(), arc1End, arc1End, "CW");
                    }
                }
            }

            if ((Geometry.RoundoffEqual(rco.X, rco12.X, Geometry.Roundoff) && Geometry.RoundoffEqual(rco.Y, rco12.Y, Geometry.Roundoff)))
            {
                // Contacts on both arcs at the same point would give a zero-length fillet,
                // reported as -2.
                error = -2;

                return (error, new Point(), arc1End, arc1End, "CW");
            }

            error = 0;

            // The order is centre, arc 1 contact, arc 2 contact.
            return (error, rco1, rco, rco12, dir);
        }

        /// <summary>
        /// Applies connecting radius using line-line 
        /// </summary>
        /// <param name="primaryEvent">The primary event</param>
        /// <param name="previousEvent">The previous event</param>
        public static void ApplyConnectingRadiusFromLine(Data primaryEvent, Data previousEvent)
        {
            // primaryEvent is a line, and its start is the shared corner for both solvers. The
            // fillet radius is taken from previousEvent.ConnRad. On success the fillet is stored
            // on previousEvent and both events are trimmed to its contacts; on failure neither
            // event is changed.
            int connSolution = -1;
            Point connCenter = new Point(), connStart = new Point(), connEnd = new Point();
            string connDir = "";

            Point previousEventStart = new Point(previousEvent.StartX, previousEvent.StartY);
            Point previousEventEnd = new Point(previousEvent.EndX, previousEvent.EndY);
            Point eventStart = new Point(primaryEvent.StartX, primaryEvent.StartY);
            Point eventEnd = new Point(primaryEvent.EndX, primaryEvent.EndY);
            double connRadius = 0;

            // Any previous type other than Line or Arc leaves connSolution at -1, so the failure
            // path is taken.
            if (previousEvent.Type == Data.Shape.Line)
            {
                connRadius = previousEvent.ConnRad;
                (connSolution, connCenter, connStart, connEnd, connDir) = LineLineConnRad(previousEventStart, eventStart, eventEnd, connRadius);
            }
            else if (previousEvent.Type == Data.Shape.Arc)
            {// Need to use Arc-Line connecting radius
                connRadius = previousEvent.ConnRad;

                // The previous arc's centre. Its start and end are the arc's endpoints passed to
                // ArcLineConnRad.
                Point arcEndCenter = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);
                (connSolution, connCenter, connStart, connEnd, connDir) = ArcLineConnRad(previousEventStart, previousEventEnd, arcEndCenter, eventStart, eventEnd, previousEvent.ArcRad, previousEvent.CutDir, connRadius);
            }

            // Only the centre, end and direction are stored here; the fillet's start survives as
            // previousEvent's shadow end below.
            if (connSolution == 0)
            {
                previousEvent.ConnRadCenter = connCenter;
                previousEvent.ConnRadEnd = connEnd;
                previousEvent.ConnRadDir = connDir;
            }
            else
            {
                // The dialog and checkFailed are set only while MainWindow.checking is on and the
                // main window's cuttingItems is off. Either way the method returns with the events
                // untouched.
                if (MainWindow.checking && !MainWindow.mainWindow.cuttingItems)
                {
                    MainWindow.mainWindow.checkFailed = true;
                    new MessageBox.RYOMessageBox("Invalid connecting radius detected.", 0).ShowDialog();
                }
                return;
            }

            //If the previous event overshoots, make it a shadow event
            previousEvent.ShadowEndX = connStart.X;
            previousEvent.ShadowEndY = connStart.Y;

            // The primary line now starts where the fillet ends, so the fillet replaces the sharp
            // corner between the two events.
            primaryEvent.ShadowStartX = connEnd.X;
            primaryEvent.ShadowStartY = connEnd.Y;

            // The angle from the fillet's start, centre and end feeds CalculateBezierPoints;
            // connDir == "CW" chooses the winding of the approximation.
            double connRadiusAngle = Geometry.BezierPointsAngle(connStart, connCenter, connEnd);
            previousEvent.ConnRadAng = connRadiusAngle;
            previousEvent.ConnRadBezierPoints = ArcCalc.CalculateBezierPoints(connCenter, connStart, connEnd, connRadius, connRadiusAngle, connDir == "CW");

            // Trimming an arc's end changes its sweep, so its Bezier list is rebuilt from its
            // current shadow start to the new shadow end.
            if (previousEvent.Type == Data.Shape.Arc) //Recalculate shadow arc bezier points
            {
                Point arcCentre = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);
                Point arcStart = new Point(previousEvent.ShadowStartX, previousEvent.ShadowStartY);
                Point arcEnd = new Point(previousEvent.ShadowEndX, previousEvent.ShadowEndY);

                double remAng = Geometry.BezierPointsAngle(arcStart, arcCentre, arcEnd);

                previousEvent.EventBezierPoints.Clear();

                previousEvent.EventBezierPoints = ArcCalc.CalculateBezierPoints(arcCentre, arcStart, arcEnd, previousEvent.ArcRad, remAng, previousEvent.CutDir == Constants.Direction.CW);
            }

        }

        /// <summary>
        /// Applies connecting radius using line-arc
        /// </summary>
        /// <param name="primaryEvent">The primary event</param>
        /// <param name="previousEvent">The previous event</param>
        public static void ApplyConnectingRadiusFromArc(Data primaryEvent, Data previousEvent)
        {
            // primaryEvent is an arc whose start is taken to be previousEvent's end. A line before
            // it uses LineArcConnRad and an arc uses ArcArcConnRad, both with
            // previousEvent.ConnRad. Unlike the line version, the primary arc's own Bezier points
            // are rebuilt at the end, because moving its start changes its sweep.
            int connSolution = -1;
            Point connCenter = new Point(), connStart = new Point(), connEnd = new Point();
            string connDir = "";
            double connRadius = 0;

            Point previousEventStart = new Point(previousEvent.StartX, previousEvent.StartY);
            Point previousEventEnd = new Point(previousEvent.EndX, previousEvent.EndY);
            Point eventEnd = new Point(primaryEvent.EndX, primaryEvent.EndY);
            Point eventArcCenter = new Point(primaryEvent.ArcCentX, primaryEvent.ArcCentY);

            if (previousEvent.Type == Data.Shape.Line)
            {
                connRadius = previousEvent.ConnRad;

                (connSolution, connCenter, connStart, connEnd, connDir) = LineArcConnRad(previousEventStart, previousEventEnd, eventEnd, eventArcCenter, primaryEvent.ArcRad, primaryEvent.CutDir, connRadius);
            }
            else if (previousEvent.Type == Data.Shape.Arc)
            {
                connRadius = previousEvent.ConnRad;
                Point arcEndCenter = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);

                (connSolution, connCenter, connStart, connEnd, connDir) = ArcArcConnRad(previousEventStart, previousEventEnd, arcEndCenter, previousEvent.ArcRad, previousEvent.CutDir,
                                                                                         eventEnd, eventArcCenter, primaryEvent.ArcRad, primaryEvent.CutDir, connRadius);
            }

            // Storage and failure handling match ApplyConnectingRadiusFromLine: on failure nothing
            // is changed.
            if (connSolution == 0)
            {
                previousEvent.ConnRadCenter = connCenter;
                previousEvent.ConnRadEnd = connEnd;
                previousEvent.ConnRadDir = connDir;
            }
            else
            {
                if (MainWindow.checking && !MainWindow.mainWindow.cuttingItems)
                {
                    MainWindow.mainWindow.checkFailed = true;
                    new MessageBox.RYOMessageBox("Invalid connecting radius detected.", 0).ShowDialog();
                }
                return;
            }

            //If the previous event overshoots, make it a shadow event
            previousEvent.ShadowEndX = connStart.X;
            previousEvent.ShadowEndY = connStart.Y;

            primaryEvent.ShadowStartX = connEnd.X;
            primaryEvent.ShadowStartY = connEnd.Y;

            double connRadAng = Geometry.BezierPointsAngle(connStart, connCenter, connEnd);
            previousEvent.ConnRadAng = connRadAng;
            previousEvent.ConnRadBezierPoints = ArcCalc.CalculateBezierPoints(connCenter, connStart, connEnd, connRadius, connRadAng, connDir == "CW");

            if (previousEvent.Type == Data.Shape.Arc)
            {
                Point arcCentre = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);
                Point arcStart = new Point(previousEvent.ShadowStartX, previousEvent.ShadowStartY);
                Point arcEnd = new Point(previousEvent.ShadowEndX, previousEvent.ShadowEndY);

                double remAng = Geometry.BezierPointsAngle(arcStart, arcCentre, arcEnd);

                previousEvent.EventBezierPoints.Clear();

                previousEvent.EventBezierPoints = ArcCalc.CalculateBezierPoints(arcCentre, arcStart, arcEnd, previousEvent.ArcRad, remAng, previousEvent.CutDir == Constants.Direction.CW);
            }

            // The primary arc is redrawn from its new shadow start, the fillet's end, to its
            // current shadow end.
            Point eventArcStart = new Point(primaryEvent.ShadowStartX, primaryEvent.ShadowStartY);
            Point pEventArcCenter = new Point(primaryEvent.ArcCentX, primaryEvent.ArcCentY);
            Point eventArcEnd = new Point(primaryEvent.ShadowEndX, primaryEvent.ShadowEndY);


            double remAngPr = Geometry.BezierPointsAngle(eventArcStart, pEventArcCenter, eventArcEnd);
            // Any exception from Clear, for example on a null list, is ignored; the list is
            // replaced on the next statement either way.
            try
            {
                primaryEvent.EventBezierPoints.Clear();
            }
            catch
            {

            }

            primaryEvent.EventBezierPoints = ArcCalc.CalculateBezierPoints(pEventArcCenter, eventArcStart, eventArcEnd, primaryEvent.ArcRad, remAngPr, primaryEvent.CutDir == Constants.Direction.CW);

        }

        /// <summary>
        /// Rounds all four corners of a quadrilateral, given as corners[0..3], with line-line
        /// fillets of one radius. With "CW" each corner is solved from its previous to its next
        /// index (corner 0 uses 3, 0, 1); any other cutDir walks the other way (corner 0 uses 1, 0,
        /// 3). Returns the first non-zero error, any corners filled before it, and Bezier points
        /// for all four slots.
        /// </summary>
        public static (int error, Point[] connCenters, Point[] connStarts, Point[] connEnds, List<Point>[] bezierPoints) CalculateCornerRadius(double radius, string cutDir, Point[] corners)
        {
            (int, Point, Point, Point, string) conn;
            int error = 0;
            Point[] connCenters = new Point[4];
            Point[] connStarts = new Point[4];
            Point[] connEnds = new Point[4];
            List<Point>[] bezierPoints = new List<Point>[4];

            // A zero radius skips solving entirely, so error stays 0 and every centre, start and
            // end keeps its default Point value.
            if (radius != 0)
            {
                // The do/while runs a single pass. A failing corner breaks out with its error
                // kept, and success leaves error at 0, which ends the loop.
                do
                {
                    if (cutDir.Equals("CW"))
                    {
                        conn = LineLineConnRad(corners[3], corners[0], corners[1], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        // LineLineConnRad gives (error, centre, contact on the incoming side,
                        // contact on the outgoing side, dir). Its dir is not used, because cutDir
                        // sets the Bezier winding below.
                        connCenters[0] = conn.Item2;
                        connStarts[0] = conn.Item3;
                        connEnds[0] = conn.Item4;

                        conn = LineLineConnRad(corners[0], corners[1], corners[2], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        connCenters[1] = conn.Item2;
                        connStarts[1] = conn.Item3;
                        connEnds[1] = conn.Item4;

                        conn = LineLineConnRad(corners[1], corners[2], corners[3], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        connCenters[2] = conn.Item2;
                        connStarts[2] = conn.Item3;
                        connEnds[2] = conn.Item4;

                        conn = LineLineConnRad(corners[2], corners[3], corners[0], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        connCenters[3] = conn.Item2;
                        connStarts[3] = conn.Item3;
                        connEnds[3] = conn.Item4;
                    }
                    else
                    {
                        // Reverse winding: each corner keeps its index, but its incoming side now
                        // comes from the next corner.
                        conn = LineLineConnRad(corners[1], corners[0], corners[3], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        connCenters[0] = conn.Item2;
                        connStarts[0] = conn.Item3;
                        connEnds[0] = conn.Item4;

                        conn = LineLineConnRad(corners[2], corners[1], corners[0], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        connCenters[1] = conn.Item2;
                        connStarts[1] = conn.Item3;
                        connEnds[1] = conn.Item4;

                        conn = LineLineConnRad(corners[3], corners[2], corners[1], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        connCenters[2] = conn.Item2;
                        connStarts[2] = conn.Item3;
                        connEnds[2] = conn.Item4;

                        conn = LineLineConnRad(corners[0], corners[3], corners[2], radius);
                        error = conn.Item1;
                        if (error != 0) { break; }
                        connCenters[3] = conn.Item2;
                        connStarts[3] = conn.Item3;
                        connEnds[3] = conn.Item4;
                    }
                } while (error != 0);
            }

            // Bezier points are built for all four slots whatever the error, so slots that were
            // never solved are built from default points.
            for (int i = 0; i < 4; i++)
            {
                Point connStart = connStarts[i], connCenter = connCenters[i], connEnd = connEnds[i];
                double connRadiusAngle = Geometry.BezierPointsAngle(connStart, connCenter, connEnd);
                bezierPoints[i] = ArcCalc.CalculateBezierPoints(connCenter, connStart, connEnd, radius, connRadiusAngle, cutDir == "CW");
            }
            return (error, connCenters, connStarts, connEnds, bezierPoints);
        }

        public static void EllipseTangentToTwoLines()
        {
            throw new Exception("Not Implemented");
        }

        /// <summary>
        /// Intersects the segment line with the ellipse x²/a² + y²/b² = 1 centred at the origin.
        /// Returns state 1 when the quadratic has no real roots, 2 when there are roots but none
        /// lies on the segment, and 0 with one or two points otherwise.
        /// </summary>
        public static (int state, List<Point> points) IntersectionBetweenEllipseAndLine(double a, double b, Geometry.Line2D line)
        {
            List<Point> points = new List<Point>();
            double slope = line.GetSlope();
            double yIntercept = line.GetYIntercept();

            Point point1, point2;

            /*
             * here we have 2 equations
             * equation of a straight line
             * Ax + By = C  ...eqn.(i)
             * equation of an Ellipse
             * ((x - h)^2/a^2) + ((y - k)^2/b^2) = 1 ...eqn.(ii)
             * from eqn.(i), we have x = (C - By)/A,
             * putting it in eqn.(ii)
             * (((C - By)/A) - h)^2/a^2 + ((y - k)^2/b^2) = 1
             * Now solve and you will get the quadratic equation.
             * This logic equally works for 3D
             * soln: https://www.wolframalpha.com/input/?i=substitution+method,+Ax+%2B+By+%3D+C,((x+-+h)%5E2%2Fa%5E2)+%2B+((y+-+k)%5E2%2Fb%5E2)+%3D+1
            */

            double A = (b * b) + (a * a) * (slope * slope);
            // Substituting y = m·x + c and multiplying by a²b² gives (b² + a²m²)x² + 2a²mc·x +
            // a²c² − a²b² = 0. A, B and C are these coefficients, the roots are x values, and no
            // centre offset appears, so the ellipse sits at the origin.
            double B = (2) * (slope) * (a * a) * (yIntercept);
            double C = ((a * a) * (yIntercept * yIntercept)) - ((a * a) * (b * b));

            // These are the general coefficients with m = 0, written out directly. For example, a
            // = 2, b = 1 and the line y = 0.5 give A = 1, B = 0 and C = 4·(0.25 − 1) = −3, so x =
            // ±√3 ≈ ±1.732.
            if (line.p1.Y == line.p2.Y) //Horizontal Line
            {
                A = (b * b);
                B = 0;
                C = (a * a) * ((yIntercept * yIntercept) - (b * b));
            }

            // A vertical line has no slope, so the roles swap. For fixed x, a²y² + b²x² − a²b² =
            // 0, and the roots are y values, used below as (x, root).
            if (line.p1.X == line.p2.X) //Vertical Line
            {
                double x = line.p1.X;
                A = (a * a);
                B = 0;
                C = (b * b) * ((x * x) - (a * a));
            }

            List<double> sol = Geometry.QuadraticRoots(A, B, C);

            if (sol.Count == 0)
            {
                return (1, new List<Point>());
            }

            // Each root becomes a point on the extended line. It is kept only if TG_PointOnLine
            // places it on the segment within Roundoff.
            point1 = line.p1.X == line.p2.X ? new Point(line.p1.X, sol[0]) : new Point(sol[0], (slope * sol[0]) + yIntercept);

            if (Geometry.TG_PointOnLine(line, point1, Geometry.Roundoff))
            {
                points.Add(point1);
            }

            if (sol.Count == 2)
            {
                point2 = line.p1.X == line.p2.X ? new Point(line.p1.X, sol[1]) : new Point(sol[1], (slope * sol[1]) + yIntercept);
                if (Geometry.TG_PointOnLine(line, point2, Geometry.Roundoff))
                {
                    points.Add(point2);
                }
            }

            if (points.Count != 0)
            {
                return (0, points);
            }
            else
            {
                return (2, new List<Point>());
            }
        }

        /// <summary>
        /// Moves a rectangle's sides so its centre is at the origin and intersects them with an
        /// ellipse of radii rx and ry. It joins the crossings with side pieces and cubic Bezier
        /// pieces, then moves the result back. Returns four events, or an empty list when neither
        /// the top/right pair nor the bottom/left pair is crossed twice on both sides.
        /// </summary>
        public static List<Data> FindEllipticCornerRadiusOfRect(Data recData, double rx, double ry)
        {
            Point center = HelperFunctions.GetCenterPointOfRect(recData);

            Geometry.Line2D[] lines = new Geometry.Line2D[4]; // 0: top, 1: right , 2: bottom, 3: left

            lines[0] = new Geometry.Line2D();
            lines[1] = new Geometry.Line2D();
            lines[2] = new Geometry.Line2D();
            lines[3] = new Geometry.Line2D();

            // In both directions lines[0] joins corners 0 and 1, lines[2] joins corners 1 and 2,
            // lines[1] joins corners 2 and 3, and lines[3] joins corners 3 and 0. The cut
            // direction only decides which end is p1.
            if (recData.CutDir == Constants.Direction.CW)
            {
                lines[3].p2 = lines[0].p1 = recData.RecCorners[0];
                lines[0].p2 = lines[2].p1 = recData.RecCorners[1];
                lines[2].p2 = lines[1].p1 = recData.RecCorners[2];
                lines[1].p2 = lines[3].p1 = recData.RecCorners[3];
            }
            else
            {
                lines[0].p2 = lines[3].p1 = recData.RecCorners[0];
                lines[3].p2 = lines[1].p1 = recData.RecCorners[3];
                lines[1].p2 = lines[2].p1 = recData.RecCorners[2];
                lines[2].p2 = lines[0].p1 = recData.RecCorners[1];
            }

            //Move the line to the origin
            lines[0].Translate(-center.X, -center.Y);
            lines[1].Translate(-center.X, -center.Y);
            lines[2].Translate(-center.X, -center.Y);
            lines[3].Translate(-center.X, -center.Y);

            // verse records the quarter turn below, so that the same turn can be undone at the
            // end.
            bool verse = false;

            // When rx > ry, the radii are swapped and every side point is rotated by (x, y) → (y,
            // −x). The side array is then reordered to {3, 2, 0, 1}. For example, rx = 4 and ry =
            // 2 become rx = 2 and ry = 4, and the point (5, 1) becomes (1, −5); the rotated
            // ellipse has x radius 2 and y radius 4, matching the swap.
            if (rx > ry)
            {
                verse = true;
                double temp = ry;
                ry = rx;
                rx = temp;
                //turn the sides the other way, so that they come back to their places with the corners
                for (int i = 0; i < lines.Length; i++)
                {
                    lines[i].p1 = new Point(lines[i].p1.Y, -lines[i].p1.X);
                    lines[i].p2 = new Point(lines[i].p2.Y, -lines[i].p2.X);
                }
                lines = new Geometry.Line2D[] { lines[3], lines[2], lines[0], lines[1] };
            }

            //Now find the points where an ellipse atches the rectangle in a circular fashion
            //Circles to their respective rectangle corners in proper order: top right, bottom right, etc
            int state1, state2, state3, state4;
            List<Point> points1, points2, points3, points4;
            bool top = false, bottom = false, left = false, right = false;
            (state1, points1) = IntersectionBetweenEllipseAndLine(rx, ry, lines[0]);
            (state2, points2) = IntersectionBetweenEllipseAndLine(rx, ry, lines[1]);
            (state3, points3) = IntersectionBetweenEllipseAndLine(rx, ry, lines[2]);
            (state4, points4) = IntersectionBetweenEllipseAndLine(rx, ry, lines[3]);

            // A side counts only when it has two crossings, which then replace its endpoints. The
            // ordering is per side: top by increasing Y, right by decreasing Y, bottom by
            // increasing X, left by decreasing X.
            if (state1 == 0 && points1.Count == 2)
            {
                top = true;

                if (points1[0].Y < points1[1].Y)
                {
                    lines[0].p1 = points1[0];
                    lines[0].p2 = points1[1];
                }
                else
                {
                    lines[0].p1 = points1[1];
                    lines[0].p2 = points1[0];
                }
            }

            if (state2 == 0 && points2.Count == 2)
            {
                right = true;

                if (points2[0].Y > points2[1].Y)
                {
                    lines[1].p1 = points2[0];
                    lines[1].p2 = points2[1];
                }
                else
                {
                    lines[1].p1 = points2[1];
                    lines[1].p2 = points2[0];
                }
            }

            if (state3 == 0 && points3.Count == 2)
            {
                bottom = true;

                if (points3[0].X < points3[1].X)
                {
                    lines[2].p1 = points3[0];
                    lines[2].p2 = points3[1];
                }
                else
                {
                    lines[2].p1 = points3[1];
                    lines[2].p2 = points3[0];
                }
            }

            if (state4 == 0 && points4.Count == 2)
            {
                left = true;

                if (points4[0].X > points4[1].X)
                {
                    lines[3].p1 = points4[0];
                    lines[3].p2 = points4[1];
                }
                else
                {
                    lines[3].p1 = points4[1];
                    lines[3].p2 = points4[0];
                }
            }


            // ka scales the two radii into the Bezier control-point offsets ox and oy used for
            // every corner piece.
            double ka = 0.5522848;
            double ox = rx * ka;
            double oy = ry * ka;

            List<Data> rCornerEvents = new List<Data>();

            // Only the top-right or the bottom-left pair is built. Each gives a side piece, a
            // Bezier to the next side, that side's piece and a Bezier back to the first, four
            // events that close a loop.
            if (top && right)
            {
                rCornerEvents.Add(HelperFunctions.LineBetweenTwoPoints(lines[0].p1, lines[0].p2));

                // theta is the ellipse's parametric angle at a crossing: for x = rx·cos t and y =
                // ry·sin t, (y/x)·(rx/ry) = tan t. Control points sit ox·cos θ and oy·sin θ from
                // each end. For example, rx = 2, ry = 4 and the crossing (1, 2√3) give tan t = √3,
                // so t = π/3.
                double theta1 = Math.Atan((lines[0].p2.Y / lines[0].p2.X) * (rx / ry));
                double theta2 = Math.Atan((lines[1].p1.Y / lines[1].p1.X) * (rx / ry));

                double dx1 = (Math.Cos(theta1)) * ox;
                double dy1 = (Math.Sin(theta1)) * oy;
                double dy2 = (Math.Sin(theta2)) * oy;

                rCornerEvents.Add(HelperFunctions.CreateBezierEvent(
                    new List<Point> { lines[0].p2, new Point(lines[0].p2.X + dx1, lines[0].p2.Y - dy1),
                new Point(lines[1].p1.X - dx1, lines[1].p1.Y + dy2), lines[1].p1 }));

                rCornerEvents.Add(HelperFunctions.LineBetweenTwoPoints(lines[1].p1, lines[1].p2));

                theta1 = Math.Atan((lines[1].p2.Y / lines[1].p2.X) * (rx / ry));
                theta2 = Math.Atan((lines[0].p1.Y / lines[0].p1.X) * (rx / ry));
                dx1 = (Math.Cos(theta1)) * ox;
                dy1 = (Math.Sin(theta1)) * oy;
                dy2 = (Math.Sin(theta2)) * oy;

                rCornerEvents.Add(HelperFunctions.CreateBezierEvent(
                    new List<Point> { lines[1].p2, new Point(lines[1].p2.X - dx1, lines[1].p2.Y + dy1),
                new Point(lines[0].p1.X + dx1, lines[0].p1.Y - dy2), lines[0].p1 }));
            }
            else if (bottom && left)
            {
                rCornerEvents.Add(HelperFunctions.LineBetweenTwoPoints(lines[2].p1, lines[2].p2));

                // Same construction for the bottom/left pair, using the crossings at the end of
                // lines[2] and the start of lines[3].
                double theta1 = Math.Atan((lines[2].p2.Y / lines[2].p2.X) * (rx / ry));
                double theta2 = Math.Atan((lines[3].p1.Y / lines[3].p1.X) * (rx / ry));

                double dx1 = (Math.Cos(theta1)) * ox;
                double dy1 = (Math.Sin(theta1)) * oy;
                double dy2 = (Math.Sin(theta2)) * oy;

                rCornerEvents.Add(HelperFunctions.CreateBezierEvent(
                    new List<Point> { lines[2].p2, new Point(lines[2].p2.X + dx1, lines[2].p2.Y - dy1),
                new Point(lines[3].p1.X + dx1, lines[3].p1.Y - dy2), lines[3].p1 }));

                rCornerEvents.Add(HelperFunctions.LineBetweenTwoPoints(lines[3].p1, lines[3].p2));

                theta1 = Math.Atan((lines[3].p2.Y / lines[3].p2.X) * (rx / ry));
                theta2 = Math.Atan((lines[2].p1.Y / lines[2].p1.X) * (rx / ry));
                dx1 = (Math.Cos(theta1)) * ox;
                dy1 = (Math.Sin(theta1)) * oy;
                dy2 = (Math.Sin(theta2)) * oy;

                rCornerEvents.Add(HelperFunctions.CreateBezierEvent(
                    new List<Point> { lines[3].p2, new Point(lines[3].p2.X - dx1, lines[3].p2.Y + dy1),
                new Point(lines[2].p1.X - dx1, lines[2].p1.Y + dy2), lines[2].p1 }));
            }
            else
            {
                // Any other combination returns an empty list, with no corner events.
                return new List<Data>();
            }


            //Reverse the matrix transformation to move the corner ellispe to its intended place
            double[] revMatrix;
            // revMatrix is [a, b, c, d, e, f], with x′ = a·x + c·y + e and y′ = b·x + d·y + f.
            // With verse it is the quarter turn (x, y) → (−y, x), which undoes the earlier
            // rotation, plus the move back to the rectangle centre; without verse it is only the
            // move. For example, (1, −5) turns back to (5, 1) before the centre is added.
            if (verse)
            {
                revMatrix = new double[] { Math.Cos(Geometry.Radians(90)), Math.Sin(Geometry.Radians(90)),
                                   -Math.Sin(Geometry.Radians(90)), Math.Cos(Geometry.Radians(90)),
                                   center.X, center.Y };
            }
            else
            {
                revMatrix = new double[] { 1, 0, 0, 1, center.X, center.Y };
            }


            // Start, end and both shadow coordinates are mapped for every event. Bezier events
            // also have each EventBezierPoints entry replaced with its mapped point.
            for (int i = 0; i < rCornerEvents.Count; i++)
            {
                double newX = revMatrix[0] * rCornerEvents[i].StartX + revMatrix[2] * rCornerEvents[i].StartY + revMatrix[4];
                double newY = revMatrix[1] * rCornerEvents[i].StartX + revMatrix[3] * rCornerEvents[i].StartY + revMatrix[5];
                rCornerEvents[i].StartX = newX;
                rCornerEvents[i].StartY = newY;

                newX = revMatrix[0] * rCornerEvents[i].ShadowStartX + revMatrix[2] * rCornerEvents[i].ShadowStartY + revMatrix[4];
                newY = revMatrix[1] * rCornerEvents[i].ShadowStartX + revMatrix[3] * rCornerEvents[i].ShadowStartY + revMatrix[5];
                rCornerEvents[i].ShadowStartX = newX;
                rCornerEvents[i].ShadowStartY = newY;

                newX = revMatrix[0] * rCornerEvents[i].EndX + revMatrix[2] * rCornerEvents[i].EndY + revMatrix[4];
                newY = revMatrix[1] * rCornerEvents[i].EndX + revMatrix[3] * rCornerEvents[i].EndY + revMatrix[5];
                rCornerEvents[i].EndX = newX;
                rCornerEvents[i].EndY = newY;

                newX = revMatrix[0] * rCornerEvents[i].ShadowEndX + revMatrix[2] * rCornerEvents[i].ShadowEndY + revMatrix[4];
                newY = revMatrix[1] * rCornerEvents[i].ShadowEndX + revMatrix[3] * rCornerEvents[i].ShadowEndY + revMatrix[5];
                rCornerEvents[i].ShadowEndX = newX;
                rCornerEvents[i].ShadowEndY = newY;

                if (rCornerEvents[i].Type == Data.Shape.Bezier)
                {
                    for (int j = 0; j < rCornerEvents[i].EventBezierPoints.Count; j++)
                    {
                        rCornerEvents[i].EventBezierPoints[j] = new Point((revMatrix[0] * rCornerEvents[i].EventBezierPoints[j].X) + (revMatrix[2] * rCornerEvents[i].EventBezierPoints[j].Y) + revMatrix[4],
                                                                          (revMatrix[1] * rCornerEvents[i].EventBezierPoints[j].X) + (revMatrix[3] * rCornerEvents[i].EventBezierPoints[j].Y) + revMatrix[5]);
                    }
                }
            }
 
            return rCornerEvents;
        }
    }
}
