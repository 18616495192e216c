using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;

namespace PlasmaInterconStandalone
{
   static class ArcCalc
   {
      /*******************************************************
       * ThreePtValues
       *
       * Description:
       *    This function calculates the data needed to describe an arc given three points on the arc.
       *
       * Parameters:
       *    Point arcSP:  Starting point of arc
       *    Point arcMP:  Midpoint of arc
       *    Point arcEP:  Ending point of arc
       *
       *******************************************************/
      public static (int status, double angle, double rad, Point cp, Constants.Direction direction) ThreePtValues(Point arcSP, Point arcMP, Point arcEP)
      {
         // Status codes: 0 is success. 2 means the three points are collinear or two of them
         // coincide. 1 means the radius rounds to zero. 3 means the end point lies more than
         // 0.0001 off the solved circle. angle is the swept angle in degrees along the returned
         // direction.
         int status = 0;
         double angle = 0.0;
         double rad = 0.0;
         Point cp = new Point();
         Constants.Direction direction = Constants.Direction.CW;

         Geometry.Arc2D tempArc = new Geometry.Arc2D();
         (status, tempArc) =
            TG_Arc3PT(arcSP, arcMP, arcEP, tempArc);
         cp = tempArc.cp;

         if (status != 0)
         {
            return (status = 2, angle, rad, cp, direction);
         }
            

         // If the angle of an arc is too small it will fail to convert 
         // to circles.  We therefore assign a 0.0001 roundoff tolerance
         // to the cirle which works.

         angle = Geometry.Degrees(tempArc.endAngle - tempArc.startAngle);
         Geometry.ConvertWithinRoundoff(angle);

         // endAngle minus startAngle is the counter-clockwise sweep from start to end; a negative
         // difference is wrapped into 0 to 360.
         if (Geometry.RoundoffLessThan(angle, 0.0))
         {
            angle = angle + 360.0;
         }

         double midAng = Geometry.Degrees(Geometry.Angle(2, tempArc.cp, arcMP) - tempArc.startAngle);
         if (Geometry.RoundoffLessThan(midAng, 0.0))
         {
            midAng = midAng + 360.0;
         }

         // The midpoint decides the direction. If it sits inside the counter-clockwise sweep from
         // start to end, the arc is CCW; otherwise the arc runs the other way and the sweep
         // becomes its 360 complement. Example: start (1,0), end (0,1) and mid at 315 degrees give
         // angle 90 and midAng 315, so CW with angle 270.
         if (Geometry.RoundoffLessThan(midAng, angle))
         {
            direction = Constants.Direction.CCW;
         }
         else
         {
            // With a 180 degree sweep both halves have the same angle, so the direction comes from
            // the coordinate order of the three points instead of the angle test.
            if (Geometry.RoundoffEqual(angle, 180.0, Geometry.Roundoff) || Geometry.RoundoffEqual(angle, -180.0, Geometry.Roundoff))
            {
               direction = ThreePointEdgeCase(arcSP.X, arcSP.Y, arcMP.X, arcMP.Y, arcEP.X, arcEP.Y);
            }
            else
            {
               direction = Constants.Direction.CW;
            }

            angle = 360.0 - angle;
         }

         angle = Geometry.NormalizeDegrees(angle);
         rad = Geometry.ConvertWithinRoundoff(tempArc.radius);

         if (rad == 0.0)
         {
            return (status = 1, angle, rad, cp, direction);
         }

         // This check uses a fixed 0.0001 tolerance, not Geometry.Roundoff.
         if (Math.Abs(Geometry.LineLength(cp.X, cp.Y, arcEP.X, arcEP.Y) - rad) > 0.0001)
         {
            return (status = 3, angle, rad, cp, direction);
         }

         return (status, angle, rad, cp, direction);

      }

      /*******************************************************
       * EPandRValues
       *
       * Description:
       *    It calculates the arc center and angle
       *    given the radius and start and end point for an arc.  
       *
       * Parameters:
       *    double rad: radius of the arc
       *    Point arcSP: arc start point
       *    Point arcEP: arc end point
       *    Constants.Direction ArcDir: direction of the arc
       *    string ArcAngleLess: "YES" if the angle is less than 180 degrees, "NO" otherwise
       *
       *******************************************************/
      public static (int status, double ArcAngle, Point cp, Point arc3PtMidPoint) EPandRValues(double rad,
         Point arcSP, Point arcEP,
         Constants.Direction ArcDir, string ArcAngleLess)
      {
         // The centre is found as an intersection of two circles of radius rad around the start
         // and end points. Status 2 means start and end coincide. Status 1 means the circles do
         // not meet. Otherwise the status comes from PointAngleDist. ArcAngleLess must be exactly
         // "YES" or "NO"; any other string matches neither test.
         int status = 0;
         (int status, double ArcAngle, Point cp, Point arc3PtMidPoint) result = (0, 0.0, new Point(), new Point());

         int numPoints = 0;
         double intAngle = 0.0;
         double decAngle = 90.0;
         
         Point cen1 = new Point(0, 0);
         Point cen2 = new Point(0, 0);
         Point intP1 = new Point(0, 0);
         Point intP2 = new Point(0, 0);
         Point arcMidPt = new Point(0, 0);

         Geometry.Circle2D c1 = new Geometry.Circle2D();
         Geometry.Circle2D c2 = new Geometry.Circle2D();

         c1.cp.X = arcSP.X;
         c1.cp.Y = arcSP.Y;
         c1.radius = rad;

         c2.cp.X = arcEP.X;
         c2.cp.Y = arcEP.Y;
         c2.radius = rad;

         (numPoints, intP1, intP2) = Geometry.TG_IntCircles(c1, c2, intP1, intP2);

         if (numPoints != 0)
         {
            // -0.0 compares equal to 0, so these assignments replace a negative zero with a
            // positive one.
            if (intP1.X == 0)
            {
               intP1.X = 0.0;
            }

            if (intP1.Y == 0)
            {
               intP1.Y = 0.0;
            }

            if (intP2.X == 0)
            {
               intP2.X = 0.0;
            }

            if (intP2.Y == 0)
            {
               intP2.Y = 0.0;
            }
         }

         switch (numPoints)
         {
            case 0:
               if (Geometry.RoundoffZero(Geometry.LineLength(c1.cp.X, c1.cp.Y, c2.cp.X, c2.cp.Y)))
               {
                  status = 2;
               }
               else
               {
                  status = 1;
               }

               break;

            case 1:
               // A single intersection means the chord is a diameter, so the arc is a half circle
               // centred on the chord midpoint.
               intAngle = (180.0);
               cen1 = intP1;
               break;

            case 2:
               // CW with a short arc and CCW with a long arc both take intP1, so the choice relies
               // on the order in which TG_IntCircles returns its two points.
               if ((ArcDir == Constants.Direction.CW && ArcAngleLess == "YES")
                  || (ArcDir == Constants.Direction.CCW && ArcAngleLess == "NO"))
               {
                  cen1 = intP1;
               }
               else
               {
                  cen1 = intP2;
               }

               double angStart = Geometry.Angle(1, cen1, c1.cp);

               double angEnd = Geometry.Angle(1, cen1, c2.cp);

               // The raw difference of the two centre angles is kept or replaced by its 360
               // complement so the result agrees with ArcAngleLess: above 180 for "NO", at most
               // 180 for "YES".
               if ((ArcAngleLess == "NO" && Math.Abs(angStart - angEnd) > (180.0)) || 
                  (ArcAngleLess == "YES" && Math.Abs(angStart - angEnd) <= (180.0)))
               {
                  intAngle = Math.Abs(angStart - angEnd);
               }
               else
               {
                  intAngle = (360.0) - Math.Abs(angStart - angEnd);
               }

               break;
         }
         
         if (numPoints != 0)
         {
            if (ArcDir == Constants.Direction.CW)
            {
               decAngle = (90.0);
            }
            else
            {
               decAngle = -(90.0);
            }

            // The arc midpoint lies on the radius perpendicular to the chord, at the chord
            // direction plus 90 for CW or minus 90 for CCW. Example: start (1,0), end (-1,0),
            // centre (0,0) and CW give chord angle 180, so the midpoint is at 270, which is
            // (0,-1).
            double ang = Geometry.Angle(1, arcSP, arcEP);

            arcMidPt = PointAngleDist(0, cen1, rad, ang + decAngle, out status);

            result.status = status;
            result.ArcAngle = intAngle;
            result.cp = cen1;
            result.arc3PtMidPoint = arcMidPt;
         }
         else
         {
            result.status = status;
            result.ArcAngle = intAngle;
            result.cp = cen1;
            result.arc3PtMidPoint = arcMidPt;
         }
         
         return result;
      }

      /*******************************************************************************
       * CPandAngleValues
       * 
       * Description:
       *    Used in calculation of CP and angle values with:
       *       - start point
       *       - center point
       *       - angle
       * 
       * Parameters:
       *    Point arcSP: start point
       *    Point arcCP: center point
       *    double angle: angle of arc
       *    string arcDir: direction of arc
       * 
       *******************************************************************************/
      public static (int status, double rad, Point arcEP, Point arc3PtMidPoint) CPandAngleValues(Point arcSP, Point arcCP, double angle, string arcDir)
      {
         // The radius is the start point's distance from the centre. Status is 1 when it rounds to
         // zero; otherwise it is PointAngleDist's status. arcDir is compared as text: anything
         // other than "CW" sweeps counter-clockwise, but only exactly "CCW" flips the midpoint
         // offset.
         int status = 0;
         double radius = 0.0;
         Point arcEP = new Point();
         Point arcMP = new Point();

         (int status, double rad, Point arcEP, Point arc3PtMidPoint) result = (0, 0.0, new Point(), new Point());

         // Find the radius from the CP to the arcSP
         radius = Geometry.LineLength(arcSP.X, arcSP.Y, arcCP.X, arcCP.Y);
         if (Geometry.RoundoffZero(radius))
         {
            status = 1;

            result.status = status;
            result.rad = radius;
            result.arcEP = arcEP;
            result.arc3PtMidPoint = arcMP;
            return result;
         }

         // Sovle for the Arc End Point
         double spAngle;
         if (arcDir == "CW")
         {
            // CW decreases the polar angle, so the sweep is subtracted. Example: start at 90
            // degrees swept CW by 90 ends at 0.
            spAngle = Geometry.Angle(1, arcCP, arcSP) - angle;
         }
         else // CCW
         {
            spAngle = Geometry.Angle(1, arcCP, arcSP) + angle;
         }

         arcEP = PointAngleDist(0, arcCP, radius, spAngle, out status);
         if (status != 0)
         {
            result.status = status;
            result.rad = radius;
            result.arcEP = arcEP;
            result.arc3PtMidPoint = arcMP;
            return result;
         }

         // Solve for the 3Pt Arc Angle Mid Pt - CP
         int angleFinal = 90;

         if (arcDir == "CCW")
         {
            angleFinal = -90;
         }

         double midAngle = Geometry.Angle(1, arcSP, arcEP) + angleFinal;
         arcMP = PointAngleDist(0, arcCP, radius, midAngle, out status);

         result.status = status;
         result.rad = radius;
         result.arcEP = arcEP;
         result.arc3PtMidPoint = arcMP;
         return result;
      }


      /*************************************************
       * CPandEPValues
       * 
       * Description:
       *    Used in calculation of CP and AngleValues with:
       *       - start point
       *       - center point
       *       - end point
       * 
       * Parameters:
       *    Point arcSP: start point
       *    Point arcCP: center point
       *    Point arcEP: end point
       *    Constants.Direction arcDir: direction of arc
       * 
       ************************************************/
      public static (int status, double rad, double angle, Point arc3PtMidPoint) CPandEPValues(Point arcSP, Point arcCP, Point arcEP, Constants.Direction arcDir)
      {
         // Status 1 is returned only for an exactly zero radius, with no roundoff here, unlike
         // CPandAngleValues. Status 3 is returned when the end point is more than 0.0001 off the
         // circle.
         int status = 0;
         double radius = 0.0;
         double angle = 0.0;
         Point arc3PtMidPoint = new Point();

         (int status, double rad, double angle, Point arc3PtMidPoint) result = (0, 0.0, 0.0, new Point());

         radius = Geometry.LineLength(arcCP.X, arcCP.Y, arcSP.X, arcSP.Y);
         if (radius == 0.0)
         {
            status = 1;

            result.status = status;
            result.rad = radius;
            result.angle = angle;
            result.arc3PtMidPoint = arc3PtMidPoint;
            return result;
         }

         if (Geometry.RoundoffGreaterThan(Math.Abs(Geometry.LineLength(arcCP.X, arcCP.Y, arcEP.X, arcEP.Y) - radius), 0.0001))
         {
            status = 3;

            result.status = status;
            result.rad = radius;
            result.angle = angle;
            result.arc3PtMidPoint = arc3PtMidPoint;
            return result;
         }

         Geometry.Arc2D tempArc = TG_ArcSCE(arcSP, arcCP, arcEP);
         // Equal start and end angles are read as a full 360 degree circle, not as a zero-length
         // arc.
         if ((tempArc.startAngle - tempArc.endAngle) == 0.0)
         {
            angle = (360.0);
         }
         else
         {
            // These two branches give the clockwise sweep from start to end, and CCW then takes
            // its complement. Example: start at 90 degrees and end at 0 give 90 for CW and 270 for
            // CCW.
            if (tempArc.startAngle > tempArc.endAngle)
            {
               angle = Geometry.Degrees(tempArc.startAngle - tempArc.endAngle);
            }
            else
            {
               angle = (360.0) - Geometry.Degrees((tempArc.endAngle - tempArc.startAngle));
            }
            
            if (arcDir == Constants.Direction.CCW)
            {
               angle = (360.0) - angle;
            }
         }

         //***** Solve for the 3Pt Arc Mid Pt
         int angleFinal = 90;
         if (arcDir == Constants.Direction.CCW)
         {
            angleFinal = -90;
         }

         arc3PtMidPoint = PointAngleDist(0, arcCP, radius, Geometry.Angle(1, arcSP, arcEP) + angleFinal, out status);

         result.status = status;
         result.rad = radius;
         result.angle = angle;
         result.arc3PtMidPoint = arc3PtMidPoint;
         return result;
      }

      /*******************************************************************************
       *  TG_Arc3PT
       * 
       *  Description:
       *     Uses 3 points to create an arc and solves for the following:
       *        - arc center
       *        - radius
       *        - angle
       *        - state
       *        - measure
       * 
       *  Parameters:
       *     Point p1: start point
       *     Point p2: mid point
       *     Point p3: end point
       *     Geometry.Arc2D arc: 
       *
       *******************************************************************************/
      static (int status, Geometry.Arc2D arc) TG_Arc3PT(Point p1, Point p2, Point p3, Geometry.Arc2D arc)
      {
         (int status, Geometry.Arc2D arc) result = (0, arc);
         double a, b, c, d, e, f;
         double det;

         a = p2.X - p1.X;
         b = p2.Y - p1.Y;
         c = p3.X - p1.X;
         d = p3.Y - p1.Y;

         // Working relative to p1 puts the circle through the origin, so the centre (x, y) solves
         // 2(a·x + b·y) = e and 2(c·x + d·y) = f. det is zero when the points are collinear or two
         // coincide; no circle exists then, so status 1 is returned with arc unchanged.
         det = d * a - c * b;
         if (det == 0.0)
         {
            result.status = 1;
            result.arc = arc;
            return result;
         }

         det = Geometry.Inverse(2.0 * det);
         e = a * a + b * b;
         f = c * c + d * d;
         // Cramer's rule on those two equations. Example: p1 (0,0), p2 (1,1), p3 (2,0) give a=1,
         // b=1, c=2, d=0, det=-2, e=2, f=4, so the centre is (1,0) and the radius 1.
         arc.cp.X = (det * ((e * d) - (f * b)));
         arc.cp.Y = (det * ((f * a) - (e * c)));
         // The radius is taken from the offset relative to p1, before rounding and before p1 is
         // added back. Measuring after the translation would give the distance from the origin
         // instead.
         arc.radius = Math.Sqrt(Math.Pow(arc.cp.X, 2.0) + Math.Pow(arc.cp.Y, 2.0));
         arc.cp.X = Geometry.ConvertWithinRoundoff(arc.cp.X);
         arc.cp.Y = Geometry.ConvertWithinRoundoff(arc.cp.Y);
         arc.cp.X = arc.cp.X + p1.X;
         arc.cp.Y = arc.cp.Y + p1.Y;
         // Both angles come from Geometry.Angle mode 2, whose results this file passes to Degrees,
         // hence the radians flag below.
         arc.startAngle = Geometry.Angle(2, arc.cp, p1);
         arc.endAngle = Geometry.Angle(2, arc.cp, p3);
         arc.angleMeasure = Convert.ToDouble(Geometry.ArcMeasType.aradians);

         result.status = 0;
         result.arc = arc;
         return result;
      }

      /**************************************************
      * ThreePointEdgeCase
      * 
      * Description:
      *    In the case of a three point ARC where the ANGLE == 180,
      *    we need to use this method to determine if it's a clockwise or 
      *    counter clockwise arc.
      **************************************************/
      static Constants.Direction ThreePointEdgeCase(double startX, double startY, double midX, double midY, double endX, double endY)
      {
         // Each clause is one sign pattern of the X and Y steps from start to mid to end; the
         // clauses with equalities cover steps along a horizontal or vertical line. Example: start
         // (1,0), mid (0,-1), end (-1,0) matches the CW clause where X keeps falling and Y falls
         // then rises.
         if (((startX) > (midX) && (midX) < (endX) && (startY) < (midY) && (midY) < (endY)) || ((startX) == (midX) && (midX) < (endX) && (startY) < (midY) && (midY) == (endY)) || ((startX) < (midX) && (midX) < (endX) && (startY) < (midY) && (midY) > (endY)) || ((startX) < (midX) && (midX) == (endX) && (startY) == (midY) && (midY) > (endY)) || ((startX) < (midX) && (midX) > (endX) && (startY) > (midY) && (midY) > (endY)) || ((startX) == (midX) && (midX) > (endX) && (startY) > (midY) && (midY) == (endY)) || ((startX) > (midX) && (midX) > (endX) && (startY) > (midY) && (midY) < (endY)) || ((startX) > (midX) && (midX) == (endX) && (startY) == (midY) && (midY) < (endY)))
         {
            return Constants.Direction.CW;
         }
         if (((startX) < (midX) && (midX) > (endX) && (startY) < (midY) && (midY) < (endY)) || ((startX) < (midX) && (midX) == (endX) && (startY) == (midY) && (midY) < (endY)) || ((startX) < (midX) && (midX) < (endX) && (startY) > (midY) && (midY) < (endY)) || ((startX) == (midX) && (midX) < (endX) && (startY) > (midY) && (midY) == (endY)) || ((startX) > (midX) && (midX) < (endX) && (startY) > (midY) && (midY) > (endY)) || ((startX) > (midX) && (midX) == (endX) && (startY) == (midY) && (midY) > (endY)) || ((startX) > (midX) && (midX) > (endX) && (startY) < (midY) && (midY) > (endY)) || ((startX) == (midX) && (midX) > (endX) && (startY) < (midY) && (midY) == (endY)))
         {
            return Constants.Direction.CCW;
         }
         // A pattern matching neither list, such as repeated points, falls back to CW.
         return Constants.Direction.CW;
      }


      /*******************************************************************************
       * PointAngleDist
       *
       * Description:
       *    Calculate the X and Y coordinate offset from a given Point.
       *    Use an angle and the distance to do the calculation.
       *
       * Parameters:
       *    Point otherPoint: The point that distance is being calculated from
       *    otherPoint: point used for offseting
       *    distance: dist added to otherPoint point to solve for change in X and Y
       *    ang: angle added to otherPoint point
       *    
       * Return:
       *    New point that is calculated with distance and angle
       *    
       ******************************************************************************/
      static Point PointAngleDist(int mode, Point otherPoint, double distance, double ang, out int status)
      {
         Point p = new Point(0, 0);
         status = 0;
         string[] n;
         double A, B, C, angle;
         double pi2 = 2.0 * Math.PI;

         double total, others_;

         // Modes 0 and 1 return otherPoint offset by distance along ang, with ang in degrees for
         // mode 0 and in radians for mode 1. Any mode other than 0, 1 or 2 returns status 1 and
         // the origin.
         switch (mode)
         {
            case 0:
            case 1:
               angle = ang;
               if (mode == 0)
               {
                  angle = Geometry.Radians(angle);
               }
               while (angle < 0.0) angle += pi2;
               while (angle >= pi2) angle -= pi2;
               // The angle is first reduced to [0, 2π), and each quadrant is shifted back to its
               // first-quadrant remainder. This yields the same point as (distance·cos,
               // distance·sin). Example: 200 degrees leaves 20 after subtracting π, giving (-d·cos
               // 20, -d·sin 20). A negative distance gives the point opposite ang.
               if (angle > 1.5 * Math.PI)
               {
                  angle -= (1.5 * Math.PI);
                  p.X = (distance * Math.Sin(angle));
                  p.Y = -(distance * Math.Cos(angle));
               }
               else if (angle > Math.PI)
               {
                  angle -= Math.PI;
                  p.X = -(distance * Math.Cos(angle));
                  p.Y = -(distance * Math.Sin(angle));
               }
               else if (angle > 0.5 * Math.PI)
               {
                  angle -= (0.5 * Math.PI);
                  p.X = -(distance * Math.Sin(angle));
                  p.Y = (distance * Math.Cos(angle));
               }
               else
               {
                  p.X = (distance * Math.Cos(angle));
                  p.Y = (distance * Math.Sin(angle));
               }
               p.X += otherPoint.X;
               p.Y += otherPoint.Y;
               break;

            case 2:
               angle = ang;
               while (angle < 0.0) angle += 4.0;
               while (angle >= 4.0) angle -= 4.0;
               n = angle.ToString().Split(new char[] { '.' });
               Convert.ToDouble(n[0]);
               others_ = Convert.ToDouble(n[1]);
               total = others_ * others_;
               A = Math.Abs(distance) / (1.0 + total);
               B = ((1.0 - total) * A);
               C = ((others_ + others_) * A);
               if (angle < 1.0)
               {
                  p.X = (otherPoint.X + B);
                  p.Y = (otherPoint.Y + C);
               }
               else if (angle == 1.0)
               {
                  p.X = (otherPoint.X + C);
                  p.Y = (otherPoint.Y + B);
               }
               else if (angle > 1.0 && angle < 2.0)
               {
                  p.X = (otherPoint.X - C);
                  p.Y = (otherPoint.Y + B);
               }
               else if (angle >= 2.0 && angle < 3.0)
               {
                  p.X = (otherPoint.X - B);
                  p.Y = (otherPoint.Y - C);
               }
               else if (angle == 3.0)
               {
                  p.X = (otherPoint.X - C);
                  p.Y = (otherPoint.Y - B);
               }
               else
               {
                  p.X = (otherPoint.X + C);
                  p.Y = (otherPoint.Y - B);
               }
               break;

            default:
               status = 1;
               return p;
         }

         return p;
      }

      /*******************************************************
       * TG_ArcSCE
       * 
       * Description:
       * Summary of the Variables in the Arc2D Data Structure
       * 
       * radius = distance from the start point to the center point
       * startAngle = angle from the start point to the X Axis
       * endAngle = angle from the end point to the X Axis
       * angleMeasure = arc angle measure, either in degrees or radians
       * 
       * <-(startAngle)----@
       *               -  
       *             -    
       *           -       
       *          @ cp ->  Radius
       *           -       
       *             -
       *               -
       *                 -(endAngle)-->
       * 
       * Parameters:
       *    Point sp: start point
       *    Point cp: center point
       *    Point ep: end point
       * 
       *******************************************************/
      static Geometry.Arc2D TG_ArcSCE(Point sp, Point cp, Point ep)
      {
         Geometry.Arc2D arc;
         // Only the start point sets the radius. The end point supplies just its angle and is not
         // checked to lie on the circle here.
         arc.radius = Geometry.LineLength(sp.X, sp.Y, cp.X, cp.Y);
         arc.startAngle = Geometry.Angle(2, cp, sp);
         arc.endAngle = Geometry.Angle(2, cp, ep);
         arc.angleMeasure = Convert.ToDouble(Geometry.ArcMeasType.aradians);
         arc.cp = cp;

         return arc;
      }

      /// <summary>
      /// Returns 2 list of points that represent bezier control points in the correct order for the given arc parameters.
      /// Starting point is equal to the first in the list. End point is equal to the last in the list.
      /// </summary>
      /// <param name="centerPoint">center point of the given arc</param>
      /// <param name="startPoint">start point of the given arc</param>
      /// <param name="endPoint">end point of the given arc</param>
      /// <param name="radius">radius from the center to start and end points of the given arc</param>
      /// <param name="angleDegrees">angle from the arc's start vector to end vector</param>
      /// <param name="clockwise">is the arc clockwise beginning at start with an angle sweeping to the end vector</param>
      /// <returns>
      /// A list of points that represent the bezier control points
      /// </returns>

      public static List<Point> CalculateBezierPoints(Point centerPoint, Point startPoint, Point endPoint, double radius, double angleDegrees, bool clockwise)
      {
         // Implementation of quarter-circle approximation.
         // See also https://stackoverflow.com/questions/734076/how-to-best-approximate-a-geometrical-arc-with-a-bezier-curve?answertab=scoredesc#tab-top.

         double radAngle = Geometry.Radians(angleDegrees);
         Vector startVector = new Vector(startPoint.X - centerPoint.X, startPoint.Y - centerPoint.Y);
         Vector endVector = new Vector(endPoint.X - centerPoint.X, endPoint.Y - centerPoint.Y);

         // The list never contains startPoint. It is [ctrl1, ctrl2, end] for up to 180 degrees, or
         // [ctrl1, ctrl2, mid, ctrl3, ctrl4, end] above that, so the caller supplies the start.
         List<Point> pointsList = new List<Point>();

         // If the angle is less than or equal to 180 degrees, we can approximate the arc with a single cubic Bezier curve.
         if (Math.Abs(angleDegrees) <= 180)
         {

            double k;
            // The control distance along the tangents is 4/3·r·tan(θ/4). Example: 90 degrees gives
            // about 0.5523·r and 180 degrees gives 1.3333·r.
            k = radius * 4 / 3 * Math.Tan(radAngle / 4);

            if (clockwise)
            {
               // The clockwise tangent at the start is the radius vector turned by -90, (y, -x).
               // The end control is set back along the opposite tangent.
               Vector firstCtrlVector = new Vector(startVector.Y, -startVector.X);
               firstCtrlVector.Normalize();
               firstCtrlVector *= k;
               pointsList.Add(startPoint + firstCtrlVector);
               Vector secondCtrlVector = new Vector(-endVector.Y, endVector.X);
               secondCtrlVector.Normalize();
               secondCtrlVector *= k;
               pointsList.Add(endPoint + secondCtrlVector);
               pointsList.Add(endPoint);
            }
            else
            {
               Vector firstCtrlVector = new Vector(-startVector.Y, startVector.X);
               firstCtrlVector.Normalize();
               firstCtrlVector *= k;
               pointsList.Add(startPoint + firstCtrlVector);
               Vector secondCtrlVector = new Vector(endVector.Y, -endVector.X);
               secondCtrlVector.Normalize();
               secondCtrlVector *= k;
               pointsList.Add(endPoint + secondCtrlVector);
               pointsList.Add(endPoint);
            }
         }

         // If the angle is greater than 180 degrees, we have to approximate the arc with two cubic Bezier curves.
         else
         {
            double smallK = radius * 4 / 3 * Math.Tan(Math.PI / 4);
            double largeK = radius * 4 / 3 * Math.Tan((radAngle - Math.PI) / 4);

            if (clockwise)
            {
               // Above 180 degrees the arc is split at the point opposite the start. The first
               // piece is then exactly 180 degrees with smallK = 4/3·r, and the second covers θ −
               // 180. For 270 degrees, largeK is about 0.5523·r.
               Point intermediatePoint = centerPoint - startVector;
               Vector intermediateVector = new Vector(intermediatePoint.X - centerPoint.X, intermediatePoint.Y - centerPoint.Y);

               // First cubic Bezier curve
               Vector startCtrlVector = new Vector(startVector.Y, -startVector.X);
               startCtrlVector.Normalize();
               startCtrlVector *= smallK;
               pointsList.Add(startPoint + startCtrlVector);
               Vector interCtrlVector = new Vector(-intermediateVector.Y, intermediateVector.X);
               interCtrlVector.Normalize();
               interCtrlVector *= smallK;
               pointsList.Add(intermediatePoint + interCtrlVector);
               pointsList.Add(intermediatePoint);

               // Second cubic Bezier curve
               Vector interCtrlVector2 = new Vector(intermediateVector.Y, -intermediateVector.X);
               interCtrlVector2.Normalize();
               interCtrlVector2 *= largeK;
               pointsList.Add(intermediatePoint + interCtrlVector2);
               Vector endCtrlVector = new Vector(-endVector.Y, endVector.X);
               endCtrlVector.Normalize();
               endCtrlVector *= largeK;
               pointsList.Add(endPoint + endCtrlVector);
               pointsList.Add(endPoint);
            }
            else
            {
               Point intermediatePoint = centerPoint - startVector;
               Vector intermediateVector = new Vector(intermediatePoint.X - centerPoint.X, intermediatePoint.Y - centerPoint.Y);

               // First cubic Bezier curve
               Vector startCtrlVector = new Vector(-startVector.Y, startVector.X);
               startCtrlVector.Normalize();
               startCtrlVector *= smallK;
               pointsList.Add(startPoint + startCtrlVector);
               Vector interCtrlVector = new Vector(intermediateVector.Y, -intermediateVector.X);
               interCtrlVector.Normalize();
               interCtrlVector *= smallK;
               pointsList.Add(intermediatePoint + interCtrlVector);
               pointsList.Add(intermediatePoint);

               // Second cubic Bezier curve
               Vector interCtrlVector2 = new Vector(-intermediateVector.Y, intermediateVector.X);
               interCtrlVector2.Normalize();
               interCtrlVector2 *= largeK;
               pointsList.Add(intermediatePoint + interCtrlVector2);
               Vector endCtrlVector = new Vector(endVector.Y, -endVector.X);
               endCtrlVector.Normalize();
               endCtrlVector *= largeK;
               pointsList.Add(endPoint + endCtrlVector);
               pointsList.Add(endPoint);
            }

         }

         return pointsList;
      }

      /// <summary>
      /// Returns the LEB arc angle when given the needed parameters.
      /// </summary>
      /// <returns></returns>

      public static double GetArcAngle(Point startPoint, Point endPoint, Point centerPoint, bool clockwise)
      {
         // Calculate start and end angles
         double startAngle = Geometry.Angle(1, centerPoint, startPoint);
         double endAngle = Geometry.Angle(1, centerPoint, endPoint);

         // Calculate the arc angle
         double arcAngle;
         // Angles from Geometry.Angle mode 1 are handled as degrees. Equal start and end angles
         // give 360 for clockwise and 0 for counter-clockwise. Example: start 30 and end 300 give
         // 90 CW and 270 CCW.
         if (clockwise)
         {
            if (startAngle > endAngle)
            {
               arcAngle = startAngle - endAngle;
            }
            else
            {
               arcAngle = 360 - endAngle + startAngle;
            }
         }
         else
         {
            if (startAngle > endAngle)
            {
               arcAngle = 360 - startAngle + endAngle;
            }
            else
            {
               arcAngle = endAngle - startAngle;
            }
         }
         return arcAngle;
      }

      /// <summary>
      /// Returns the length of an arc based on a provided angle and radius.
      /// </summary>
      /// <returns></returns>

      public static double GetArcLength(double angle, double radius)
      {
         // angle is in degrees. Example: 90 degrees at radius 2 gives π, about 3.1416.
         return 2 * Math.PI * radius * (angle / 360);
      }


   }
}
