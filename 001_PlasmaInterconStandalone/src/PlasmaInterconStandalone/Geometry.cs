/*
 * Provides the plane geometry behind the program's path editing: tolerance comparisons built on
 * Roundoff, small point, line, circle and arc types, angle conversions, intersection and tangency
 * solvers, Bezier root finding and splitting, and routines that walk lists of Data events to find
 * where a probe line or arc crosses them. The low-level solvers work on plain structs and report
 * through tuples whose first element is a count or status code, leaving points a caller should not
 * read at defaults or sentinel values. Event-level routines turn each Data shape, lead-in,
 * lead-out, overcut or connecting radius into Line2D, Arc2D, Circle2D or Bezier control points,
 * call those solvers, and round every hit to 4 decimal places. FindClosestPointToPart sits on top,
 * casting eight rays from a picked point and keeping the nearest hit. Bezier sampling reads its
 * step from MainWindow's context, so those paths need that window to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static PlasmaInterconStandalone.Data;

namespace PlasmaInterconStandalone
{
    public static class Geometry
    {
        #region --Constants--
        /// <summary>
        /// Sentinel coordinate: TG_IntLineCircle fills unreported intersection points with it, and
        /// FindClosestPointToPart uses it as the X of the far end of each unrotated probe ray.
        /// </summary>
        public const double ArbitraryLargeNum = 100000;
        /// <summary>
        /// Tolerance of 1e-9 shared by every Roundoff* predicate, by PointsEqual and by
        /// Vector.Equals; two values within it count as equal, so widening it changes tangency,
        /// parallel and on-arc decisions throughout the file.
        /// </summary>
        public const double Roundoff = .000000001;
        #endregion
        #region --Structs--
        public struct Point3D
        {
            public double X;
            public double Y;
            public double Z;
        }

        /// <summary>
        /// Center and radius of a full circle, the input and output form of the circle solvers
        /// below.
        /// </summary>
        public struct Circle2D
        {
            public Point cp;
            public double radius;
        }
        /// <summary>
        /// Circle in general form x² + y² + d·x + e·y + f = 0; TG_CPRadCircle derives cp and rad
        /// from d, e and f, while some TG_IntCircleLine modes read cp and rad directly.
        /// </summary>
        public struct CircleEQ
        {
            public Point cp;
            public double rad;
            public double d;
            public double e;
            public double f;
        }
        /// <summary>
        /// Arc by center and radius with startAngle and endAngle in degrees, the unit TG_PointOnArc
        /// compares against; every Arc2D built in this file sets angleMeasure to 0, and the sweep
        /// direction is passed separately as a Constants.Direction.
        /// </summary>
        public struct Arc2D
        {
            public Point cp;
            public double radius;
            public double angleMeasure;
            public double startAngle;
            public double endAngle;
        }

        public struct RightTriangle
        {
            public Point p1;
            public Point p2;
            public Point hp;
            public double l1;
            public double l2;
            public double hl;
        }
        /// <summary>
        /// One hit found by the event intersection routines: Index is the event's position in the
        /// list being searched, SubIndex the position inside an Unmodifiable event's SubEvents, or
        /// -1 for a top-level event.
        /// </summary>
        public struct Intersection
        {
            public int Index { get; set; }
            public int SubIndex { get; set; }
            public System.Windows.Point Point { get; set; }
        }
        #endregion
        #region --Enums--
        /// <summary>
        /// Values of the int mode taken by Angle and TG_ArcAngle; callers in this file also pass
        /// the literal 1 for adegrees.
        /// </summary>
        public enum ArcMeasType
        {
            aradians = 0,
            adegrees = 1,
            aparmtanh = 2,
        }
        #endregion
        #region --Classes--
        /// <summary>
        /// Segment from p1 to p2. It is a reference type holding Point structs, so Translate and
        /// FlipEnds change the object every holder of the reference sees, while reading p1 or p2
        /// yields a copy.
        /// </summary>
        public class Line2D
        {
            public Point p1;
            public Point p2;

            /// <summary>
            /// Converts to the nested Vector running from p1 to p2, not to System.Windows.Vector.
            /// </summary>
            public static explicit operator Vector(Line2D lineSegment) => lineSegment.ToVector();

            public Vector ToVector()
            {
                return new Vector(p2.X - p1.X, p2.Y - p1.Y);
            }

            /// <summary>
            /// Rise over run; for a vertical segment p2.X equals p1.X and double division yields an
            /// infinity or NaN instead of throwing, and that value then flows into GetYIntercept.
            /// </summary>
            public double GetSlope()
            {
                return (p2.Y - p1.Y) / (p2.X - p1.X);
            }

            /// <summary>
            /// Solves y = m·x + b at p1 for b, e.g. p1 (2, 5) with slope 2 gives 5 − 4 = 1.
            /// </summary>
            public double GetYIntercept()
            {
                double m = GetSlope();

                return p1.Y - m * p1.X;
            }

            public void Translate(double x, double y)
            {
                p1.X += x;
                p1.Y += y;
                p2.X += x;
                p2.Y += y;
            }
            /// <summary>
            /// Swapping the ends reverses ToVector and the direction the segment is read in, but
            /// not the set of points it covers.
            /// </summary>
            public void FlipEnds()
            {
                Point temp = p2;
                p2 = p1;
                p1 = temp;
            }
        }

        /// <summary>
        /// Mutable 2D vector class, distinct from System.Windows.Vector though it converts
        /// implicitly to it. Equality is tolerance-based; the instance Normalize and Rotate methods
        /// change this object while the static ones return new vectors.
        /// </summary>
        public class Vector
        {
            public double X;
            public double Y;

            public Vector() { }

            public Vector(double x, double y)
            {
                X = x;
                Y = y;
            }

            /// <summary>
            /// The setter keeps the current Direction and rescales: (3, 4) has magnitude 5, and
            /// setting 10 gives (6, 8). On a zero vector Atan2(0, 0) is 0, so setting a magnitude
            /// gives (value, 0).
            /// </summary>
            public double Magnitude
            {
                get { return Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2)); }
                set
                {
                    double direction = Direction;
                    X = value * Math.Cos(direction);
                    Y = value * Math.Sin(direction);
                }
            }

            /// <summary>
            /// Math.Atan2 returns radians between −π and π, so the remainder by 2π leaves the value
            /// as is; (0, −1) reads as −π/2. The setter keeps the magnitude and turns the vector to
            /// the new angle.
            /// </summary>
            public double Direction
            {
                get { return Math.Atan2(Y, X) % (2 * Math.PI); }
                set
                {
                    double magnitude = Magnitude;
                    X = magnitude * Math.Cos(value);
                    Y = magnitude * Math.Sin(value);
                }
            }

            /// <summary>
            /// Builds a new System.Windows.Vector from the components so these vectors can be
            /// passed where WPF's type is expected.
            /// </summary>
            public static implicit operator System.Windows.Vector(Vector vector) => new System.Windows.Vector(vector.X, vector.Y);

            public static Vector operator -(Vector vector) => Negate(vector);

            public static Vector operator +(Vector vector1, Vector vector2) => Add(vector1, vector2);

            public static Vector operator -(Vector vector1, Vector vector2) => Subtract(vector1, vector2);

            public static Vector operator *(Vector vector, double scalar) => Multiply(vector, scalar);

            public static Vector operator /(Vector vector, double scalar) => Divide(vector, scalar);

            /// <summary>
            /// object.Equals returns true for two nulls and false when only one is null, then
            /// defers to the overridden Equals, so == compares components within Roundoff rather
            /// than by reference.
            /// </summary>
            public static bool operator ==(Vector vector1, Vector vector2) => object.Equals(vector1, vector2);

            public static bool operator !=(Vector vector1, Vector vector2) => object.Equals(vector1, vector2) == false;

            /// <summary>
            /// Leaves a zero-length vector unchanged, since it has no direction to keep, and skips
            /// the division when the length is already 1 within Roundoff.
            /// </summary>
            public void Normalize()
            {
                double magnitude = Magnitude;

                if (Geometry.RoundoffZero(magnitude))
                {
                    return;
                }

                if (RoundoffEqual(magnitude, 1.0, Roundoff))
                {
                    return;
                }

                X /= magnitude;
                Y /= magnitude;
            }

            /// <summary>
            /// (x, y) becomes (−y, x); for example (1, 0) turns into (0, 1).
            /// </summary>
            public void Rotate90CCW()
            {
                double x = X;
                double y = Y;

                X = -y;
                Y = x;
            }

            /// <summary>
            /// (x, y) becomes (y, −x); for example (1, 0) turns into (0, −1).
            /// </summary>
            public void Rotate90CW()
            {
                double x = X;
                double y = Y;

                X = y;
                Y = -x;
            }

            public static Vector Negate(Vector vector)
            {
                return new Vector(-vector.X, -vector.Y);
            }

            /// <summary>
            /// Unlike the instance Normalize, a zero-length input gives a new zero vector, so the
            /// result is always a separate object.
            /// </summary>
            public static Vector Normalize(Vector vector)
            {
                double magnitude = vector.Magnitude;

                return RoundoffZero(magnitude) ? new Vector() : new Vector(vector.X / magnitude, vector.Y / magnitude);
            }

            public static Vector Rotate90CCW(Vector vector)
            {
                return new Vector(-vector.Y, vector.X);
            }

            public static Vector Rotate90CW(Vector vector)
            {
                return new Vector(vector.Y, -vector.X);
            }

            public static Vector Add(Vector vector1, Vector vector2)
            {
                return new Vector(vector1.X + vector2.X, vector1.Y + vector2.Y);
            }

            public static Vector Subtract(Vector vector1, Vector vector2)
            {
                return new Vector(vector1.X - vector2.X, vector1.Y - vector2.Y);
            }

            public static Vector Multiply(Vector vector, double scalar)
            {
                return new Vector(vector.X * scalar, vector.Y * scalar);
            }

            /// <summary>
            /// A scalar within Roundoff of zero yields a zero vector instead of infinities or NaN.
            /// </summary>
            public static Vector Divide(Vector vector, double scalar)
            {
                return RoundoffZero(scalar) == false ? new Vector(vector.X / scalar, vector.Y / scalar) : new Vector();
            }

            public static double DotProduct(Vector vector1, Vector vector2)
            {
                return vector1.X * vector2.X + vector1.Y * vector2.Y;
            }

            /// <summary>
            /// Z component of the 3D cross product: positive when vector2 lies counterclockwise of
            /// vector1, e.g. (1, 0) × (0, 1) = 1, and zero for parallel vectors.
            /// </summary>
            public static double CrossProduct(Vector vector1, Vector vector2)
            {
                return vector1.X * vector2.Y - vector2.X * vector1.Y;
            }

            /// <summary>
            /// Anything that is not this Vector type, null included, is unequal; otherwise each
            /// component must match within Roundoff.
            /// </summary>
            public override bool Equals(object any)
            {
                var vector = any as Vector;

                if (vector == null)
                {
                    return false;
                }

                return RoundoffEqual(this.X, vector.X, Roundoff) && RoundoffEqual(this.Y, vector.Y, Roundoff);
            }

            public override int GetHashCode()
            {
                return this.X.GetHashCode() ^ this.Y.GetHashCode();
            }
        }

        #endregion

        #region --Structs--
        /// <summary>
        /// Implicit line a·x + b·y + c = 0. The tangent solvers fill a and b as a unit normal and
        /// set c = −(a·px + b·py) so the line passes through a known point.
        /// </summary>
        public struct IMP_Line2D
        {
            public double a;
            public double b;
            public double c;
        }
        /// <summary>
        /// Parametric line (x0 + dx·s, y0 + dy·s). The circle intersection code reads s as a
        /// distance, which holds when (dx, dy) has unit length as TG_LineEquation and TG_NormalPLE
        /// produce.
        /// </summary>
        public struct PM_Line2D
        {
            public double x0;
            public double y0;
            public double dx;
            public double dy;
        }
        #endregion

        #region --Geometric Functions--
        /// <summary>
        /// Direction from cent to end, in degrees for adegrees and radians for any other mode.
        /// Negative Atan2 results are shifted up one turn, so the result lies in [0, 2π) or [0,
        /// 360): cent (0, 0), end (0, −1) gives −90°, returned as 270°.
        /// </summary>
        public static double Angle(int mode, Point cent, Point end)
        {
            double ang;
            double maxAngle = 6.283185307179586;

            // Coincident points have no direction; the exact comparison returns 0 rather than
            // calling Atan2(0, 0).
            if (cent.X == end.X && cent.Y == end.Y)
            {
                return 0;
            }
            else
            {
                ang = Math.Atan2(end.Y - cent.Y, end.X - cent.X);

                if (mode == (int)ArcMeasType.adegrees)
                {
                    ang = Degrees(ang);
                    maxAngle = 360;
                }

                if (ang < 0)
                {
                    ang += maxAngle;
                }
                return ang;
            }
        }

        /// <summary>
        /// Compares each coordinate separately, so the tolerance region is a square of half-width
        /// roundoff, not a circle.
        /// </summary>
        public static bool PointsEqual(Point p1, Point p2, double roundoff = Roundoff)
        {
            return RoundoffEqual(p1.X, p2.X, roundoff) && RoundoffEqual(p1.Y, p2.Y, roundoff);
        }

        /// <summary>
        /// Angle at cent between the rays to start and end, in degrees folded into 0..180. With
        /// start at 350° and end at 10°, |350 − 10| = 340 folds to 20.
        /// </summary>
        public static double BezierPointsAngle(Point start, Point cent, Point end)
        {
            var arc_bezier_theta = Angle((int)ArcMeasType.adegrees, cent, end);
            // Angle never returns a negative, so only an end direction of exactly 0 is moved to
            // 360 here.
            if (arc_bezier_theta <= 0) arc_bezier_theta += 360;
            var bangle = Math.Abs(Angle((int)ArcMeasType.adegrees, cent, start) - arc_bezier_theta);
            if (bangle > 180) bangle = 360 - bangle;
            return bangle;
        }

        /// <summary>
        /// Real roots of a·t² + b·t + c, with a nonzero since it divides by 2a. A discriminant
        /// within Roundoff of zero gives one root and a clearly negative one an empty list; a = 1,
        /// b = −3, c = 2 has discriminant 1 and returns 2 then 1.
        /// </summary>
        public static List<double> QuadraticRoots(double a, double b, double c)
        {
            List<double> roots = new List<double>();
            double discriminant = Discriminant(a, b, c);
            if (RoundoffPositive(discriminant))
            {
                roots.Add((-b + Math.Sqrt(discriminant)) / (2 * a));
                roots.Add((-b - Math.Sqrt(discriminant)) / (2 * a));
            }
            else if (RoundoffZero(discriminant))
            {
                roots.Add(-b / (2 * a));
            }

            return roots;
        }

        public static double Discriminant(double a, double b, double c)
        {
            return Math.Pow(b, 2) - 4 * a * c;
        }

        /// <summary>
        /// Inclusive: a difference of exactly roundoff still counts as equal.
        /// </summary>
        public static bool RoundoffEqual(double a, double b, double roundoff = Roundoff)
        {
            return Math.Abs(a - b) <= roundoff;
        }

        public static bool RoundoffZero(double a)
        {
            return Math.Abs(a) <= Roundoff;
        }

        public static bool RoundoffPositive(double a)
        {
            return a > Roundoff;
        }

        public static bool RoundoffNegative(double a)
        {
            return a < (-Roundoff);
        }

        /// <summary>
        /// Tiny negatives down to −Roundoff count as zero, so this means "not clearly negative";
        /// RoundoffNegativeZero below is the mirror, "not clearly positive".
        /// </summary>
        public static bool RoundoffPositiveZero(double a)
        {
            return a >= -Roundoff;
        }

        public static bool RoundoffNegativeZero(double a)
        {
            return a <= Roundoff;
        }

        /// <summary>
        /// The Greater and Less tests are strict beyond the tolerance band while RoundoffEqual
        /// accepts anything inside it, so for any two numbers exactly one of RoundoffLessThan,
        /// RoundoffEqual and RoundoffGreaterThan holds.
        /// </summary>
        public static bool RoundoffGreaterThan(double a, double b)
        {
            return a > (b + Roundoff);
        }

        public static bool RoundoffLessThan(double a, double b)
        {
            return a < (b - Roundoff);
        }

        public static bool RoundoffGreaterThanEqual(double a, double b)
        {
            return a >= (b - Roundoff);
        }

        public static bool RoundoffLessThanEqual(double a, double b)
        {
            return a <= (b + Roundoff);
        }

        /// <summary>
        /// Snaps to the nearest whole number when within Roundoff of it, so 2.9999999999 becomes 3
        /// while 2.9999 is left as is.
        /// </summary>
        public static double ConvertWithinRoundoff(double number)
        {
            if (RoundoffEqual(number, Math.Round(number), Roundoff))
            {
                number = Math.Round(number);
            }
            return number;
        }

        public static double Degrees(double radians) => radians * 180 / Math.PI;

        public static double Radians(double degrees) => degrees * Math.PI / 180;

        /// <summary>
        /// C#'s % keeps the sign of the dividend, so 370 becomes 10 but −30 stays −30;
        /// NormalizeRadians behaves the same way.
        /// </summary>
        public static double NormalizeDegrees(double degrees) => degrees % 360;

        public static double NormalizeRadians(double radians) => radians % (2 * Math.PI);

        public static double LineLength(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));
        }

        public static double LineLength(Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p2.X - p1.X, 2.0) + Math.Pow(p2.Y - p1.Y, 2.0));
        }
        /// <summary>
        /// Zero maps to 0 instead of infinity; any other value gives its reciprocal.
        /// </summary>
        public static double Inverse(double x) => (x == 0) ? 0 : 1 / x;

        /// <summary>
        /// Measures the direction from cp to ep as a quarter-turn count: the whole part is the
        /// quadrant offset 0 to 3 and the fraction is tan(θ/2) of the angle inside that quadrant,
        /// which runs 0..1 over a quarter turn. dx = 1, dy = 1 gives tan(22.5°) ≈ 0.4142. Mode
        /// aradians returns that count unchanged; adegrees and aparmtanh convert it through
        /// TG_AngleParmTan to degrees or radians, so 0.4142 becomes 45° or π/4.
        /// </summary>
        public static double TG_ArcAngle(int mode, Point cp, Point ep)
        {
            double angle = 0;
            double ret_angle = 0;
            double dx = ep.X - cp.X;
            double dy = ep.Y - cp.Y;

            // Coincident points return 0 before any division.
            if (RoundoffZero(dx) && RoundoffZero(dy)) return ret_angle;
            Point dp = new Point(dx, dy);

            // Mode 0 classifies by the signs of dp alone; angle stays 0 and is ignored.
            switch (TG_Quadrant(0, angle, dp))
            {
                case 1:
                    // Quadrant 1 measures from the +X axis with tan = dy/dx; when dx is within
                    // Roundoff of zero the point is on the +Y axis and the count is exactly 1.0.
                    if (RoundoffPositive(dx))
                    {
                        double tangent = dy / dx;
                        ret_angle = TG_TanHalfAngle(tangent);
                    }
                    else ret_angle = 1.0;
                    break;
                // Quadrant 2 measures from the +Y axis, where tan = −dx/dy: dx = −1, dy = 1 gives
                // 1 + 0.4142. A dy near zero puts the point on the −X axis, count 2.0.
                case 2:
                    if (RoundoffPositive(dy))
                    {
                        double tangent = -dx / dy;
                        ret_angle = 1.0 + TG_TanHalfAngle(tangent);
                    }
                    else ret_angle = 2.0;
                    break;
                // Quadrant 3 measures from the −X axis with tan = dy/dx, both negative; dx near
                // zero means the −Y axis, count 3.0.
                case 3:
                    if (RoundoffNegative(dx))
                    {
                        double tangent = dy / dx;
                        ret_angle = 2.0 + TG_TanHalfAngle(tangent);
                    }
                    else ret_angle = 3.0;
                    break;
                // Quadrant 4 measures from the −Y axis with tan = −dx/dy; if dy is not clearly
                // negative ret_angle stays 0.
                case 4:
                    if (RoundoffNegative(dy))
                    {
                        double tangent = -dx / dy;
                        ret_angle = 3.0 + TG_TanHalfAngle(tangent);
                    }
                    break;
            }

            // Any mode other than the three ArcMeasType values returns 0.
            switch (mode)
            {
                case (int)ArcMeasType.aradians:
                    return ret_angle;
                case (int)ArcMeasType.adegrees:
                    return TG_AngleParmTan(0, ret_angle);
                case (int)ArcMeasType.aparmtanh:
                    return TG_AngleParmTan(1, ret_angle);
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Returns a quadrant number. Mode 0 uses the signs of p: the +X and +Y axes fall in 1, −X
        /// in 2, −Y in 3. Mode 1 takes a quarter-turn count and answers only for whole counts 0..3,
        /// otherwise 0. Mode 2 takes degrees, wrapping −30 to 330 (quadrant 4) and 450 to 90
        /// (quadrant 1); any other mode takes radians.
        /// </summary>
        public static int TG_Quadrant(int mode, double angle, Point p)
        {
            switch (mode)
            {
                case 0:
                    // RoundoffPositiveZero lets values down to −Roundoff count as non-negative,
                    // which is what puts points on the axes into the quadrants listed above.
                    bool point_in_quad_one = RoundoffPositiveZero(p.X) && (RoundoffPositiveZero(p.Y));
                    bool point_in_quad_two = RoundoffNegative(p.X) && (RoundoffPositiveZero(p.Y));
                    bool point_in_quad_three = RoundoffNegativeZero(p.X) && (RoundoffNegative(p.Y));

                    if (point_in_quad_one)
                        return 1;
                    else if (point_in_quad_two)
                        return 2;
                    else if (point_in_quad_three)
                        return 3;
                    else return 4;

                // Brings the count into [0, 4) first; because the loop test uses the tolerance
                // band, 3.9999999999 wraps to about 0.
                case 1:
                    while (RoundoffNegative(angle)) angle += 4.0;
                    while (RoundoffGreaterThanEqual(angle, 4.0)) angle -= 4.0;
                    if (RoundoffZero(angle))
                        return 1;
                    else if (RoundoffEqual(angle, 1.0))
                        return 2;
                    else if (RoundoffEqual(angle, 2.0))
                        return 3;
                    else if (RoundoffEqual(angle, 3.0))
                        return 4;

                    return 0;

                // Upper bounds are inclusive, so 90 gives 1, 180 gives 2 and 270 gives 3, while 0
                // gives 1.
                case 2:
                    while (RoundoffNegative(angle)) angle += 360;
                    while (RoundoffGreaterThanEqual(angle, 360.0)) angle -= 360;
                    if (RoundoffPositiveZero(angle) && RoundoffLessThanEqual(angle, 90.0))
                        return 1;
                    else if (RoundoffGreaterThan(angle, 90.0) && RoundoffLessThanEqual(angle, 180.0))
                        return 2;
                    else if (RoundoffGreaterThan(angle, 180.0) && RoundoffLessThanEqual(angle, 270.0))
                        return 3;
                    else
                        return 4;

                // In radians the lower bound of quadrant 1 is strict, so an angle of exactly 0
                // falls through to 4.
                default:
                    while (RoundoffNegative(angle)) angle += 2 * Math.PI;
                    while (RoundoffGreaterThanEqual(angle, 2 * Math.PI)) angle -= 2 * Math.PI;

                    if (RoundoffPositive(angle) && RoundoffLessThanEqual(angle, Math.PI / 2))
                        return 1;
                    else if (RoundoffGreaterThan(angle, Math.PI / 2) && RoundoffLessThanEqual(angle, Math.PI))
                        return 2;
                    else if (RoundoffGreaterThan(angle, Math.PI) && RoundoffLessThanEqual(angle, 3 * Math.PI / 2))
                        return 3;
                    else return 4;
            }
        }

        /// <summary>
        /// Given t = tan θ returns tan(θ/2) through (√(1 + t²) − 1)/t, which equals (1 − cos θ)/sin
        /// θ for θ within a quarter turn; t = 1 gives ≈ 0.4142. A tangent within Roundoff of zero
        /// returns 0 and skips the division.
        /// </summary>
        public static double TG_TanHalfAngle(double tan)
        {
            return RoundoffZero(tan) ? 0 : ((Math.Sqrt(1 + Math.Pow(tan, 2)) - 1) / tan);
        }

        /// <summary>
        /// Inverse of TG_ArcAngle's count: the whole part picks a 0/90/180/270 offset and 2·atan of
        /// the fraction gives the angle inside the quadrant. Mode 0 returns degrees and mode 1
        /// radians, so 2.4142 gives 45° + 180° = 225°, or π/4 + π; any other mode returns 0.
        /// </summary>
        public static double TG_AngleParmTan(int mode, double tha)
        {
            // A count at or below Roundoff, any negative included, returns 0 at once.
            if (RoundoffNegativeZero(tha)) return 0;
            while (RoundoffGreaterThanEqual(tha, 4.0)) tha -= 4.0;
            // Adding Roundoff before Floor treats 0.9999999999 as 1, so a count just under a whole
            // number yields a tiny negative fraction plus the next quadrant's offset rather than
            // nearly 90° in the previous one.
            double tha_1 = 2 * Math.Atan(tha - Math.Floor(tha + Roundoff));
            double tanAngle = tha_1;
            switch (mode)
            {
                case 0:
                    double retAngle = Degrees(tanAngle);
                    if (RoundoffLessThan(tha, 1.0))
                        return retAngle;
                    else if (RoundoffGreaterThanEqual(tha, 1.0) && RoundoffLessThan(tha, 2.0))
                        return retAngle + 90.0;
                    else if (RoundoffGreaterThanEqual(tha, 2.0) && RoundoffLessThan(tha, 3.0))
                        return retAngle + 180.0;
                    else if (RoundoffGreaterThanEqual(tha, 3.0) && RoundoffLessThan(tha, 4.0))
                        return retAngle + 270.0;
                    break;
                case 1:
                    if (RoundoffLessThan(tha, 1.0))
                        return tha_1;
                    else if (RoundoffGreaterThanEqual(tha, 1.0) && RoundoffLessThan(tha, 2.0))
                        return tha_1 + Math.PI / 2;
                    else if (RoundoffGreaterThanEqual(tha, 2.0) && RoundoffLessThan(tha, 3.0))
                        return tha_1 + Math.PI;
                    else if (RoundoffGreaterThanEqual(tha, 3.0))
                        if (RoundoffLessThan(tha, 4.0))
                            return tha_1 + 3 * Math.PI / 2;
                        else return tha_1 + 3 * Math.PI / 2;
                    return tha_1 + 3 * Math.PI / 2;
                default:
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// Finds the four circles of radius r tangent to both infinite lines through l1 and l2.
        /// Each line becomes a·x + b·y + c = 0 with (a, b) = (−Δy, Δx) unscaled; shifting c by
        /// ±r·|(a, b)| gives a parallel line r away, and each sign pair is solved by Cramer's rule.
        /// Output 2 means a zero-length input, 6 parallel lines, 0 success with numCircles 4. With
        /// l1 from (0, 0) to (1, 0), l2 from (0, 0) to (0, 1) and r = 1, circ1 is centered at (−1,
        /// 1).
        /// </summary>
        public static (int output, int numCircles, Circle2D circ1, Circle2D circ2, Circle2D circ3, Circle2D circ4) TG_CirclesTan2Lines(Line2D l1, Line2D l2, double r)
        {
            int ret = 0;
            int numCircles = 0;
            int i;
            double dxn, dyn;
            double a1, b1, c1, a2, b2, c2;
            Circle2D circ1 = new Circle2D(), circ2 = new Circle2D(), circ3 = new Circle2D(), circ4 = new Circle2D();

            (int output, int numCircles, Circle2D circ1, Circle2D circ2, Circle2D circ3, Circle2D circ4) t = new (ret, numCircles, circ1, circ2, circ3, circ4);

            // normConst is 1, so the coefficients stay unnormalized; rl1 and rl2 below carry the
            // length of each normal instead.
            double normConst = 1;

            dxn = l1.p1.X - l1.p2.X;
            dyn = l1.p1.Y - l1.p2.Y;
            // A zero-length segment defines no line, so status 2 is returned with no circles.
            if (RoundoffZero(dxn) && RoundoffZero(dyn))
            {
                ret = 2;
                t.output = ret;
                return t;
            }
            a1 = -dyn * normConst;
            b1 = dxn * normConst;
            c1 = (l1.p2.X * l1.p1.Y - l1.p2.Y * l1.p1.X) * normConst;

            dxn = l2.p1.X - l2.p2.X;
            dyn = l2.p1.Y - l2.p2.Y;
            if (RoundoffZero(dxn) && RoundoffZero(dyn))
            {
                ret = 2;
                t.output = ret;
                return t;
            }
            a2 = -dyn * normConst;
            b2 = dxn * normConst;
            c2 = (l2.p2.X * l2.p1.Y - l2.p1.X * l2.p2.Y) * normConst;

            // p is the 2×2 determinant of the coefficient system with its sign reversed; near zero
            // the lines are parallel or the same line and no center exists.
            double p = a2 * b1 - a1 * b2;
            if (RoundoffZero(p))
            {
                ret = 6;
                t.output = ret;
                return t;
            }

            // Inverted once so each center below needs only multiplications.
            p = 1 / p;

            // Offsetting c by r times the normal's length moves the line exactly r, since the
            // distance from a point to a·x + b·y + c = 0 is |a·x + b·y + c| / |(a, b)|.
            double rl1 = r * Math.Sqrt((a1 * a1) + (b1 * b1));
            double rl2 = r * Math.Sqrt((a2 * a2) + (b2 * b2));

            // The loop takes the sign pairs (+, +), (+, −), (−, −), (−, +) for the two offsets,
            // one circle in each corner formed by the two lines.
            numCircles = 4;
            for (i = 0; i < numCircles; i++)
            {
                double a = 0;
                double b = 0;
                switch (i)
                {
                    case 0:
                        a = c1 + rl1;
                        b = c2 + rl2;
                        circ1.cp.X = (b2 * a - b1 * b) * p;
                        circ1.cp.Y = (a1 * b - a2 * a) * p;
                        circ1.radius = r;
                        break;
                    case 1:
                        a = c1 + rl1;
                        b = c2 - rl2;
                        circ2.cp.X = (b2 * a - b1 * b) * p;
                        circ2.cp.Y = (a1 * b - a2 * a) * p;
                        circ2.radius = r;
                        break;
                    case 2:
                        a = c1 - rl1;
                        b = c2 - rl2;
                        circ3.cp.X = (b2 * a - b1 * b) * p;
                        circ3.cp.Y = (a1 * b - a2 * a) * p;
                        circ3.radius = r;
                        break;
                    case 3:
                        a = c1 - rl1;
                        b = c2 + rl2;
                        circ4.cp.X = (b2 * a - b1 * b) * p;
                        circ4.cp.Y = (a1 * b - a2 * a) * p;
                        circ4.radius = r;
                        break;
                }
            }
            ret = 0;
            t.output = ret;
            t.numCircles = numCircles;
            t.circ1 = circ1;
            t.circ2 = circ2;
            t.circ3 = circ3;
            t.circ4 = circ4;
            return t;
        }

        // Calculates the circles of the connecting radius that are tangent to both a line and a circle
        public static (int output, int numCircles, Circle2D circ1, Circle2D circ2) TG_CircTanLnCirc(int mode, Line2D line, Circle2D circ, double connRad)
        {
            // Puts the line into unit-normal form and sets c to the signed distance of circ's
            // center from it, then flips the normal so c is at most zero for the
            // COOR_TANLINE_CIRCLE modes and at least zero for the BIG modes, which picks the side
            // of the line. The connecting circle's center must lie connRad from the line and
            // newLineIntercept from circ's center. Output 72 means no such circle; otherwise
            // output is 0 and numCircles is 1 or 2.
            int ret = 0;
            int numCircles = 0;
            Circle2D circ1 = new Circle2D();
            Circle2D circ2 = new Circle2D();

            (int output, int numCircles, Circle2D circ1, Circle2D circ2) t = new (ret, numCircles, circ1, circ2);

            Line2D _ploc = new Line2D();

            // Ordering the ends so p1 has the larger X fixes which way the normal starts out; when
            // the X values differ by no more than Roundoff the ends are always swapped.
            if (RoundoffGreaterThan(line.p1.X, line.p2.X))
            {
                _ploc = line;
            }
            else
            {
                _ploc.p1 = line.p2;
                _ploc.p2 = line.p1;
            }
            double dxn = _ploc.p1.X - _ploc.p2.X;
            double dyn = _ploc.p1.Y - _ploc.p2.Y;
            if (RoundoffZero(dxn) && RoundoffZero(dyn))
            {
                ret = 2;
                t.output = ret;
                return t;
            }

            double a = Math.Pow(dxn, 2) + Math.Pow(dyn, 2);
            double normConst = 1 / Math.Sqrt(a);

            double a1 = -dyn * normConst;
            double b1 = dxn * normConst;

            // The normalized line equation evaluated at circ's center, i.e. that center's signed
            // distance from the line.
            double c = ((_ploc.p2.X * _ploc.p1.Y) - (_ploc.p1.X * _ploc.p2.Y)) * normConst + a1 * circ.cp.X + b1 * circ.cp.Y;

            switch (mode)
            {
                // Negating a1, b1 and c together describes the same line and only changes which
                // side counts as positive.
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE:
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE_SR:
                    if (RoundoffPositiveZero(c))
                    {
                        a1 = -a1;
                        b1 = -b1;
                        c = -c;
                    }
                    break;
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE_BIG:
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE_BIG_SR:
                    if (RoundoffNegative(c))
                    {
                        a1 = -a1;
                        b1 = -b1;
                        c = -c;
                    }
                    break;
                default:
                    break;
            }

            // Required distance between the two centers: the radii added for outside contact, or
            // connRad − circ.radius, the distance for internal contact, in the _SR modes. Any
            // other mode leaves 0.
            double newLineIntercept = 0.0;
            switch (mode)
            {
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE:
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE_BIG:
                    newLineIntercept = circ.radius + connRad;
                    break;
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE_SR:
                case (int)ConnRadMenuState.COOR_TANLINE_CIRCLE_BIG_SR:
                    newLineIntercept = connRad - circ.radius;
                    break;
            }

            // In the two-solution branch the new center lies at −c_let along the normal from
            // circ's center, which is connRad from the line, and d is the squared offset along the
            // line that makes the center distance equal newLineIntercept. Example: line through
            // (10, 0) and (0, 0), circle (0, 3) radius 2, connRad 1, COOR_TANLINE_CIRCLE: c = 3
            // flips to −3, c_let = −2, d = 9 − 4 = 5.
            double c_let = c + connRad;
            double d = Math.Pow(newLineIntercept, 2) - Math.Pow(c_let, 2);

            if (RoundoffNegative(d))
            {
                ret = 72;
                t.output = ret;
                return t;
            }
            else if (RoundoffZero(d))
            {
                // d within Roundoff of zero means only one center satisfies both distances.
                numCircles = 1;
                circ1.cp.X = circ.cp.X + a1 * c_let;
                circ1.cp.Y = circ.cp.Y + b1 * c_let;
                circ1.radius = connRad;
            }
            else
            {
                // Two centers either side of the foot point (e, f), √d along the line's direction;
                // in the example above they are (2.236, 1) and (−2.236, 1), each 1 from the line
                // and 3 from (0, 3).
                numCircles = 2;
                d = Math.Sqrt(d);
                double e = circ.cp.X - a1 * c_let;
                double f = circ.cp.Y - b1 * c_let;
                double g = b1 * d;
                double h = a1 * d;
                circ1.cp.X = e - g;
                circ1.cp.Y = f + h;
                circ1.radius = connRad;
                circ2.cp.X = e + g;
                circ2.cp.Y = f - h;
                circ2.radius = connRad;
            }
            ret = 0;
            t.output = ret;
            t.numCircles = numCircles;
            t.circ1 = circ1;
            t.circ2 = circ2;
            return t;
        }


        // Calculates up to two intersection points between an arc and a line
        public static (int output, Point pointToChangeFirst, Point pointToChangeSecond) TG_IntArcLine(Arc2D arc, Line2D line, Constants.Direction arcDir)
        {
            // Intersects the segment with the arc's full circle through TG_IntLineCircle, then
            // keeps each point TG_PointOnArc accepts for arcDir; output counts the kept points.
            // When TG_IntLineCircle reports a single point, the second slot holds the
            // ArbitraryLargeNum sentinel, which the radius test rejects for any arc whose radius
            // differs from the sentinel's distance.
            int numIntercepts = 0;
            Point firstRetPoint = new Point();
            Point secondRetPoint = new Point();
            Circle2D circle = new Circle2D();
            circle.cp = arc.cp;
            circle.radius = arc.radius;
            var _r = TG_IntLineCircle(line, circle);
            if (_r.output > 0)
            {
                if (TG_PointOnArc(arc, _r.firstIntersectPoint, arcDir))
                {
                    firstRetPoint = _r.firstIntersectPoint;
                    numIntercepts++;
                }
                if (TG_PointOnArc(arc, _r.secondIntersectPoint, arcDir))
                {
                    secondRetPoint = _r.secondIntersectPoint;
                    numIntercepts++;
                }
            }

            return (numIntercepts, firstRetPoint, secondRetPoint);
        }

        /// <summary>
        /// Circle against a line in one of four Mode setups: the segment modes rebuild a unit
        /// parametric line from line's ends, the arc modes take center and radius from circEQ's d,
        /// e and f, and the infinite-line modes rescale the supplied ple. Other mode values give
        /// output 0. p1, p2 and numIntercepts arrive by value and are overwritten; results come
        /// back only in the tuple, with pointToChangeSecond filled only when output is 2.
        /// </summary>
        public static (int output, Point pointToChangeFirst, Point pointToChangeSecond) TG_IntCircleLine(int mode, CircleEQ circEQ, Line2D line, PM_Line2D ple, Point p1, Point p2, int numIntercepts)
        {
            double sqrtVal, distFromCP, dist1, dist2;
            int ret = 0;
            PM_Line2D localple = ple;
            CircleEQ localcirc = circEQ;
            numIntercepts = 0;

            (int output, Point pointToChangeFirst, Point pointToChangeSecond) t = new (ret, new Point(), new Point());

            // When a helper reports failure, the untouched input ple or circEQ is used as given.
            switch (mode)
            {
                case (int)Mode.BothAreSegments:
                    var _r = TG_LineEquation(line.p1, line.p2);
                    if (_r.output == 0)
                    {
                        localple = _r.ple;
                    }
                    break;
                case (int)Mode.ArcWithSegment:
                    var _r2 = TG_LineEquation(line.p1, line.p2);
                    if (_r2.output == 0)
                    {
                        localple = _r2.ple;
                    }

                    var _r3 = TG_CPRadCircle(localcirc);
                    if( _r3.output == 0)
                    {
                        localcirc = _r3.ce;
                    }

                    break;
                case (int)Mode.CircleWithInfiniteLine:
                    var _r4 = TG_NormalPLE(localple);
                    if (_r4.output == 0)
                    {
                        localple = _r4.ple;
                    }
                    break;
                case (int)Mode.ArcWithInfiniteLine:
                    var _r5 = TG_CPRadCircle(localcirc);
                    if (_r5.output == 0)
                    {
                        localcirc = _r5.ce;
                    }

                    var _r6 = TG_NormalPLE(localple);
                    if (_r6.output == 0)
                    {
                        localple = _r6.ple;
                    }
                    break;
                default:
                    ret = 1;
                    break;
            }
            if (ret == 0)
            {
                // Vector from the line's origin to the circle's center, with X in dist2 and Y in
                // dist1.
                dist2 = localcirc.cp.X - localple.x0;
                dist1 = localcirc.cp.Y - localple.y0;

                // Cross product of the unit direction with that vector: the perpendicular distance
                // of the center from the line, signed by side. sqrtVal = r² − distance² is the
                // squared half-chord.
                distFromCP = localple.dx * dist1 - localple.dy * dist2;
                sqrtVal = Math.Pow(localcirc.rad, 2) - Math.Pow(distFromCP, 2);

                // circle does not intersect with line
                if (RoundoffNegative(sqrtVal))
                {
                    numIntercepts = 0;
                }
                else
                {
                    // Now the dot product: how far along the line the center's foot point lies
                    // from (x0, y0); the hits sit at that distance plus or minus the half-chord.
                    distFromCP = localple.dx * dist2 + localple.dy * dist1;
                    if (RoundoffZero(sqrtVal))
                    {
                        // circle is tangent to line
                        p1.X = localple.x0 + localple.dx * distFromCP;
                        p1.Y = localple.y0 + localple.dy * distFromCP;

                        // The segment modes keep a hit only inside the segment's bounding box via
                        // TG_InBetween; the infinite-line modes keep every hit.
                        if (mode == (int)Mode.BothAreSegments || mode == (int)Mode.ArcWithSegment)
                        {
                            if (TG_InBetween(line, p1))
                            {
                                numIntercepts = 1;
                            }
                        }
                        else
                        {
                            numIntercepts = 1;
                        }
                    }
                    else
                    {
                        // circle intersects with line twice
                        sqrtVal = Math.Sqrt(sqrtVal);
                        dist1 = distFromCP - sqrtVal;
                        dist2 = distFromCP + sqrtVal;
                        p1.X = localple.x0 + localple.dx * dist1;
                        p1.Y = localple.y0 + localple.dy * dist1;
                        p2.X = localple.x0 + localple.dx * dist2;
                        p2.Y = localple.y0 + localple.dy * dist2;
                        if (mode == (int)Mode.BothAreSegments || mode == (int)Mode.ArcWithSegment)
                        {
                            if (TG_InBetween(line, p1))
                            {
                                numIntercepts++;
                            }
                            if (TG_InBetween(line, p2))
                            {
                                // If only the second hit lies on the segment it moves into p1, so
                                // a count of 1 always refers to p1.
                                if (numIntercepts == 0)
                                {
                                    p1 = p2;
                                }
                                numIntercepts++;
                            }
                        }
                        else
                        {
                            numIntercepts = 2;
                        }
                    }
                }
            }

            t.output = numIntercepts;
            if (numIntercepts > 0)
            {
                t.pointToChangeFirst = p1;
                if (numIntercepts == 2)
                {
                    t.pointToChangeSecond = p2;
                }
            }
            return t;
        }

        /// <summary>
        /// Axis-aligned bounding box test with Roundoff slack on each side, not a collinearity
        /// test; callers use it for points already on the line's extension, where it amounts to
        /// lying between the ends. For a horizontal segment the box has zero height, so Y must
        /// match within Roundoff.
        /// </summary>
        public static bool TG_InBetween(Line2D line, Point p)
        {
            Line2D _seg1 = new Line2D();

            _seg1.p1.X = Math.Min(line.p1.X, line.p2.X);
            _seg1.p1.Y = Math.Min(line.p1.Y, line.p2.Y);
            _seg1.p2.X = Math.Max(line.p1.X, line.p2.X);
            _seg1.p2.Y = Math.Max(line.p1.Y, line.p2.Y);

            if (RoundoffGreaterThanEqual(p.X, _seg1.p1.X) && RoundoffLessThanEqual(p.X, _seg1.p2.X) && RoundoffGreaterThanEqual(p.Y, _seg1.p1.Y) && RoundoffLessThanEqual(p.Y, _seg1.p2.Y))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parametric form with origin p1 and unit direction pointing from p2 toward p1: p1 (0, 0)
        /// and p2 (3, 4) give dx = −0.6, dy = −0.8. Coincident ends give status 2 and an all-zero
        /// ple.
        /// </summary>
        public static (int output, PM_Line2D ple) TG_LineEquation(Point p1, Point p2)
        {
            int ret = 0;
            PM_Line2D ple = new PM_Line2D();

            (int output, PM_Line2D ple) t = new (ret, ple);

            double dxn = p1.X - p2.X;
            double dyn = p1.Y - p2.Y;
            double rxn = p1.X;
            double ryn = p1.Y;

            if (RoundoffZero(dxn) && RoundoffZero(dyn))
            {
                ret = 2;
                t.output = ret;
                return t;
            }

            double temp = Math.Pow(dxn, 2) + Math.Pow(dyn, 2);
            double normalize = 1 / Math.Sqrt(temp);
            ple.x0 = rxn;
            ple.y0 = ryn;
            ple.dx = dxn * normalize;
            ple.dy = dyn * normalize;

            t.output = ret;
            t.ple = ple;
            return t;
        }

        /// <summary>
        /// Center (−d/2, −e/2) and radius √(d² + e² − 4f)/2 from the general circle equation: d =
        /// −2, e = −4, f = 1 gives center (1, 2) and √16/2 = 2. Status 1 means a point circle of
        /// radius 0 and 2 no real circle; the center is filled in both.
        /// </summary>
        public static (int output, CircleEQ ce) TG_CPRadCircle(CircleEQ circ)
        {
            int ret = 0;
            CircleEQ ce = new CircleEQ();

            (int output, CircleEQ ce) t = new (ret, ce);

            double d = Math.Pow(circ.d, 2) + Math.Pow(circ.e, 2) - 4 * circ.f;
            ce.cp.X = -circ.d / 2;
            ce.cp.Y = -circ.e / 2;

            if (RoundoffZero(d))
            {
                ret = 1;
                ce.rad = 0;
            }
            else if (RoundoffNegative(d))
            {
                ret = 2;
            }
            else
            {
                ce.rad = Math.Sqrt(d) / 2;
            }

            t.output = ret;
            t.ce = ce;

            return t;
        }

        /// <summary>
        /// Rescales (dx, dy) to unit length, keeping the origin. A zero direction gives status 1
        /// with an all-zero ple, origin included.
        /// </summary>
        public static (int output, PM_Line2D ple) TG_NormalPLE(PM_Line2D ple)
        {
            int ret = 0;
            PM_Line2D norml = new PM_Line2D();

            (int output, PM_Line2D ple) t = new (ret, norml);

            double len = Math.Pow(ple.dx, 2) + Math.Pow(ple.dy, 2);
            if (RoundoffZero(len))
            {
                ret = 1;
            }
            else
            {
                len = 1 / Math.Sqrt(len);
                norml.x0 = ple.x0;
                norml.y0 = ple.y0;
                norml.dx = ple.dx * len;
                norml.dy = ple.dy * len;
            }

            t.output = ret;
            t.ple = norml;
            return t;
        }

        /// <summary>
        /// Returns 1 when insideAng lies on the sweep from startAng to endAng in the given
        /// direction, else 0, with both ends inclusive and exact comparisons. A start above the end
        /// for CCW, or below it for CW, means the sweep crosses 0: CCW 350 to 10 contains 5 but not
        /// 180, CW 10 to 350 contains 5. All three angles must share one unit and one single-turn
        /// range.
        /// </summary>
        public static int AngleWithin2Angles(double startAng, double endAng, double insideAng, Constants.Direction direction)
        {
            int ret = 0;
            if (direction == Constants.Direction.CCW)
            {
                if ((startAng > endAng))
                {
                    if ((startAng <= insideAng || insideAng <= endAng))
                    {
                        ret = 1;
                    }
                }
                else
                {
                    if ((startAng <= insideAng && insideAng <= endAng))
                    {
                        ret = 1;
                    }
                }
            }
            else
            {
                if ((startAng < endAng))
                {
                    if ((startAng >= insideAng || insideAng >= endAng))
                    {
                        ret = 1;
                    }
                }
                else
                {
                    if ((startAng >= insideAng && insideAng >= endAng))
                    {
                        ret = 1;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Intersects two full circles, giving 0, 1 or 2 points; the p1 and p2 passed in come back
        /// unchanged in any slot not filled, so callers pass placeholders. Centers within Roundoff,
        /// circles too far apart, or one strictly inside the other give 0; touching circles give
        /// their contact point, otherwise both chord ends. Circles at (0, 0) and (8, 0), both
        /// radius 5, meet at (4, −3) then (4, 3).
        /// </summary>
        public static (int output, Point p1, Point p2) TG_IntCircles(Circle2D c1, Circle2D c2, Point p1, Point p2)
        {
            (int output, Point p1, Point p2) t = new (0, p1, p2);
            double c1RadSq = Math.Pow(c1.radius, 2);
            double c2RadSq = Math.Pow(c2.radius, 2);

            // Find the distance between the two centers
            double dCenNorm = c1.cp.X - c2.cp.X;
            double dCenPer = c1.cp.Y - c2.cp.Y;
            // dist holds the squared center distance D² until it is reused as 0.5/D² below.
            double dist = Math.Pow(dCenNorm, 2) + Math.Pow(dCenPer, 2);
            double distV = Math.Sqrt(dist);

            bool isPointOrLessThanZero = RoundoffLessThanEqual(distV, 0);
            // True when the radii together fall short of the center distance; the strict test lets
            // exact outside contact through to the tangent branch.
            bool isIntersectionInTwoPlaces = RoundoffLessThan(c1.radius + c2.radius, distV);
            bool isC2InsideC1 = RoundoffLessThan(distV + c1.radius, c2.radius);
            bool isC1InsideC2 = RoundoffLessThan(distV + c2.radius, c1.radius);

            if (isPointOrLessThanZero || isIntersectionInTwoPlaces || isC2InsideC1 || isC1InsideC2)
            {
                t.output = 0;
                t.p1 = p1;
                t.p2 = p2;
                return t;
            }

            double radSqSum = c1RadSq + c2RadSq;
            double radSqDiff = c2RadSq - c1RadSq;
            // root = 2(r1² + r2²)D² − D⁴ − (r2² − r1²)², which equals (2·D·h)² where h is half the
            // common chord; in the example 6400 − 4096 = 2304 = 48².
            double root = 2 * radSqSum * dist - Math.Pow(dist, 2) - Math.Pow(radSqDiff, 2);
            dist = 0.5 / dist;
            // factor = (D² + r1² − r2²) / 2D², the fraction of the way from c1 to c2 where the
            // chord crosses the center line; 0.5 in the example.
            double factor = 0.5 - radSqDiff * dist;

            // Point on the line between the centers where the chord of intersection crosses it
            double midX;
            // Adding or subtracting |Δx| by which center is further left amounts to c1 +
            // factor·(c2 − c1) in X; the Y block does the same.
            if (RoundoffLessThanEqual(c1.cp.X, c2.cp.X))
            {
                midX = c1.cp.X + Math.Abs(dCenNorm) * factor;
            }
            else
            {
                midX = c1.cp.X - Math.Abs(dCenNorm) * factor;
            }

            double midY;
            if (RoundoffLessThanEqual(c1.cp.Y, c2.cp.Y))
            {
                midY = c1.cp.Y + Math.Abs(dCenPer) * factor;
            }
            else
            {
                midY = c1.cp.Y - Math.Abs(dCenPer) * factor;
            }

            // The circles are tangent
            if (RoundoffEqual(distV + c1.radius, c2.radius) || RoundoffEqual(distV - c1.radius, c2.radius) || RoundoffEqual(distV + c2.radius, c1.radius) || RoundoffEqual(distV - c2.radius, c1.radius))
            {
                p1.X = midX;
                p1.Y = midY;
                t.output = 1;
                t.p1 = p1;
                t.p2 = p2;
                return t;
            }

            // √root · 0.5/D² = h/D, so the center difference scaled by it has length h: 48/128 =
            // 0.375 in the example, giving offsets (−3, 0).
            root = dist * Math.Sqrt(root);
            double offsetX = dCenNorm * root;
            double offsetY = dCenPer * root;

            // The chord ends sit h either way along the perpendicular (−offsetY, offsetX) from the
            // midpoint.
            p1.X = midX - offsetY;
            p1.Y = midY + offsetX;
            p2.X = midX + offsetY;
            p2.Y = midY - offsetX;

            t.output = 2;
            t.p1 = p1;
            t.p2 = p2;
            return t;
        }

        /// <summary>
        /// True when p lies on the segment within tolerance. Vertical, horizontal and single-point
        /// segments compare coordinates directly; any other segment needs p inside its box and
        /// either equal to an end or on the same slope from p1. The caller's roundoff loosens only
        /// the coordinate and slope comparisons; range checks and TG_InBetween keep Roundoff.
        /// Segment (0, 0)–(2, 1) has slope 0.5, and p (1, 0.5) gives 0.5, so it is on.
        /// </summary>
        public static bool TG_PointOnLine(Line2D line, Point p, double roundoff = Roundoff)
        {
            double dxn = line.p2.X - line.p1.X;
            double dyn = line.p2.Y - line.p1.Y;

            if (RoundoffZero(dxn))
            {
                // Segment is a single point
                if (RoundoffZero(dyn))
                {
                    return RoundoffEqual(line.p1.X, p.X, roundoff) && RoundoffEqual(line.p1.Y, p.Y, roundoff);
                }

                // Segment is a vertical line
                else if ((RoundoffGreaterThanEqual(p.Y, line.p1.Y) && RoundoffLessThanEqual(p.Y, line.p2.Y)) || (RoundoffGreaterThanEqual(p.Y, line.p2.Y) && RoundoffLessThanEqual(p.Y, line.p1.Y)))
                {
                    return RoundoffEqual(p.X, line.p1.X, roundoff);
                }

                // Point is not ON vertical line
                else
                {
                    return false;
                }
            }
            // Segment is a horizontal line
            else if (RoundoffZero(dyn))
            {
                if ((RoundoffGreaterThanEqual(p.X, line.p1.X) && RoundoffLessThanEqual(p.X, line.p2.X)) || (RoundoffGreaterThanEqual(p.X, line.p2.X) && RoundoffLessThanEqual(p.X, line.p1.X)))
                {
                    return RoundoffEqual(p.Y, line.p1.Y, roundoff);
                }
            }

            // Check if the point is in between the two end points
            else if (TG_InBetween(line, p))
            {
                // See if the point is equal to one of the end points (Line endpoints)
                if (PointsEqual(p, line.p1, Roundoff) || PointsEqual(p, line.p2, Roundoff))
                {
                    return true;
                }
                else
                {
                    // The slope from p1 to p must match the segment's within roundoff; because the
                    // tolerance is on slope rather than distance, a steep segment tolerates less
                    // sideways offset than a shallow one.
                    double slope = dyn / dxn;

                    dxn = p.X - line.p1.X;
                    dyn = p.Y - line.p1.Y;

                    // Prevent a divide by zero exception
                    if (RoundoffZero(dxn))
                    {
                        // Point is not on a vertical line
                        return false;
                    }
                    else
                    {
                        double slopecheck = dyn / dxn;
                        return RoundoffEqual(slope, slopecheck, roundoff);
                    }
                }
            }

            return false;
        }

        // This measures the angle of the arc in degrees (0-360), theoretically from zero - 360.
        // arcDir is the direction from start to end point of the arc
        public static bool TG_PointOnArc(Arc2D arc, Point p, Constants.Direction arcDir)
        {
            // Rejects p unless its distance from the center equals the radius within Roundoff,
            // then turns all angles so one end of the arc sits at 0/360 and compares on a straight
            // scale. Both ends are inclusive; a direction other than CW or CCW gives false.
            double startAngle = arc.startAngle;
            double endAngle = arc.endAngle;
            double angle = Angle((int)ArcMeasType.adegrees, arc.cp, p);

            // Check to see if the point lies on the radius
            if ((RoundoffLessThan(arc.radius, LineLength(arc.cp.X, arc.cp.Y, p.X, p.Y)))
                || (RoundoffLessThan(LineLength(arc.cp.X, arc.cp.Y, p.X, p.Y), arc.radius)))
            {
                return false;
            }

            // Check to see if the point lies on the arc segment
            if (arcDir == Constants.Direction.CW)
            {
                // CW: turning by 360 − end puts the end at 360 (0) and the start at the top of a
                // sweep down to 0, so p is on the arc when its turned angle is not above the
                // turned start. Start 90°, end 0°: p at 45° stays 45 and is on; p at 180° stays
                // 180, above 90, and is off.
                double rotateAmount = 360 - endAngle;
                startAngle = startAngle + rotateAmount;
                angle = angle + rotateAmount;

                // Sums stay below 720, so one subtraction is enough to return to [0, 360).
                if (RoundoffGreaterThanEqual(startAngle, 360))
                    startAngle = startAngle - 360;
                if (RoundoffGreaterThanEqual(angle, 360))
                    angle = angle - 360;
                if (RoundoffGreaterThan(angle, startAngle))
                    return false;
                else
                    return true;
            }
            else if (arcDir == Constants.Direction.CCW)
            {
                // CCW: turning by 360 − start moves the start to 0, and p is on the arc when its
                // turned angle is at most the turned end. Start 350°, end 10°: turn 10, end 20,
                // and p at 0° becomes 10, so it is on.
                double rotateAmount = 360 - startAngle;
                endAngle = endAngle + rotateAmount;
                angle = angle + rotateAmount;

                if (RoundoffGreaterThanEqual(endAngle, 360))
                    endAngle = endAngle - 360;
                if (RoundoffGreaterThanEqual(angle, 360))
                    angle = angle - 360;
                if (RoundoffGreaterThan(angle, endAngle))
                    return false;
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Intersects two segments by solving line1.p1 + u2·d1 = line2.p1 + u3·d2 with cross
        /// products. Output 0 with p1 set when both parameters lie in [0, 1] within Roundoff, 1
        /// when the directions are parallel (collinear overlap included), 2 when the lines cross
        /// outside a segment; p1 stays (0, 0) unless output is 0. (0, 0)–(2, 2) against (0, 2)–(2,
        /// 0): u1 = 8, u2 = u3 = 0.5, point (1, 1).
        /// </summary>
        public static (int output, Point p1) TG_IntLines(Line2D line1, Line2D line2)
        {
            // Ret = 0 => only one intersection
            int ret = 0;
            Point p3 = new Point();

            (int output, Point p1) t = new (ret, p3);


            double p1P2dxNorm = line1.p2.X - line1.p1.X;
            double p1P2dyNorm = line1.p2.Y - line1.p1.Y;

            double p3dxNorm = line2.p2.X - line2.p1.X;
            double p3dyNorm = line2.p2.Y - line2.p1.Y;

            double p3p1DeltaX = line2.p1.X - line1.p1.X;
            double p3p1DeltaY = line2.p1.Y - line1.p1.Y;

            // u1 = d2 × d1, the shared denominator; near zero the directions are parallel.
            double u1 = p3dxNorm * p1P2dyNorm - p3dyNorm * p1P2dxNorm;
            if (RoundoffZero(u1))
            {
                // The two line segments are parallel
                ret = 1;
            }
            else
            {
                // Inverse maps 0 to 0, but zero was excluded just above, so this is the plain
                // reciprocal.
                u1 = Inverse(u1);
                double u2 = (p3dxNorm * p3p1DeltaY - p3dyNorm * p3p1DeltaX) * u1;
                double u3 = (p1P2dxNorm * p3p1DeltaY - p1P2dyNorm * p3p1DeltaX) * u1;
                // Each parameter may stray outside [0, 1] by Roundoff, so segments touching at an
                // endpoint still count.
                if (RoundoffNegative(u2) || (RoundoffGreaterThan(u2, 1.0)) || RoundoffNegative(u3) || (RoundoffGreaterThan(u3, 1.0)))
                {
                    ret = 2;
                }
                else
                {
                    ret = 0;

                    // Compute the intersection of the two lines
                    p3.X = line1.p1.X + p1P2dxNorm * u2;
                    p3.Y = line1.p1.Y + p1P2dyNorm * u2;

                    // Coordinates within Roundoff of zero become exactly 0, so a result such as
                    // −1e-12 reads as 0.
                    if (RoundoffZero(p3.X)) p3.X = 0;
                    if (RoundoffZero(p3.Y)) p3.Y = 0;
                }
            }

            t.output = ret;
            if (ret == 0)
            {
                t.p1 = p3;
            }

            return t;
        }

        /// <summary>
        /// Intersects a segment with a full circle, giving 0, 1 or 2 points. Unreported points keep
        /// the (ArbitraryLargeNum, ArbitraryLargeNum) sentinel, and a single reported point is
        /// always firstIntersectPoint. Hits come from the infinite line and are then filtered with
        /// TG_InBetween.
        /// </summary>
        public static (int output, Point firstIntersectPoint, Point secondIntersectPoint) TG_IntLineCircle(Line2D line, Circle2D circ)
        {
            int numIntercepts = 0;

            Point firstIntersectPoint = new Point(ArbitraryLargeNum, ArbitraryLargeNum);
            Point secondIntersectPoint = new Point(ArbitraryLargeNum, ArbitraryLargeNum);

            (int output, Point firstIntersectPoint, Point secondIntersectPoint) t = new (numIntercepts, firstIntersectPoint, secondIntersectPoint);

            PM_Line2D ple = new PM_Line2D();

            // Compute the line equation for the line segment
            var _r = TG_LineEquation(line.p1, line.p2);
            // For a zero-length segment TG_LineEquation fails and ple stays all zero.
            if (_r.output == 0)
            {
                ple = _r.ple;
            }

            // The center of the circle relative to the end points of the line
            double dx = circ.cp.X - ple.x0;
            double dy = circ.cp.Y - ple.y0;

            // Compute the distance from the center of the circle to the line
            double dist = ple.dx * dy - ple.dy * dx;

            // Same construction as TG_IntCircleLine: dist is the signed perpendicular distance of
            // the center and sqrtVal the squared half-chord, negative when the line misses the
            // circle.
            double sqrtVal = Math.Pow(circ.radius, 2) - Math.Pow(dist, 2);

            // Check if the circle does not intersect with the line
            if (RoundoffNegative(sqrtVal))
            {
                numIntercepts = 0;
            }
            else
            {
                // Find the distance from the end points of the line to the two points where the circle intersects with the line
                dist = ple.dx * dx + ple.dy * dy;

                // Check if the circle is tangent to the line
                if (RoundoffZero(sqrtVal))
                {
                    firstIntersectPoint.X = ple.x0 + ple.dx * dist;
                    firstIntersectPoint.Y = ple.y0 + ple.dy * dist;

                    // Make sure the intermediate point actually lies within the line segment
                    if (TG_InBetween(line, firstIntersectPoint))
                    {
                        numIntercepts = 1;
                    }
                }

                else
                {
                    // Find the two intersect points of where the circle intersects with the line
                    sqrtVal = Math.Sqrt(sqrtVal);
                    // Parameters of the two hits along the line. Segment (−10, 0)–(10, 0) with
                    // circle (0, 3) radius 5: distance −3, sqrtVal 16, center projection −10,
                    // giving hits (4, 0) then (−4, 0).
                    dx = dist - sqrtVal;
                    dy = dist + sqrtVal;
                    firstIntersectPoint.X = ple.x0 + ple.dx * dx;
                    firstIntersectPoint.Y = ple.y0 + ple.dy * dx;
                    secondIntersectPoint.X = ple.x0 + ple.dx * dy;
                    secondIntersectPoint.Y = ple.y0 + ple.dy * dy;

                    // Make sure the intermediate point actually lies within the line segment
                    if (TG_InBetween(line, firstIntersectPoint))
                    {
                        numIntercepts++;
                    }
                    if (TG_InBetween(line, secondIntersectPoint))
                    {
                        // If only the second hit is inside the segment it moves to the first slot,
                        // so a count of 1 always means firstIntersectPoint.
                        if (numIntercepts == 0)
                        {
                            firstIntersectPoint = secondIntersectPoint;
                        }
                        numIntercepts++;
                    }
                }
            }
            t.output = numIntercepts;
            if (numIntercepts > 0)
            {
                t.firstIntersectPoint = firstIntersectPoint;
                if (numIntercepts == 2)
                {
                    t.secondIntersectPoint = secondIntersectPoint;
                }
            }
            return t;
        }

        /// <summary>
        /// Finds where tangent lines from p touch the circle. Output 0 when p is at the center or
        /// inside, 1 when p is on the circle (the touch point is p itself), 2 otherwise; p2 is
        /// filled only for 2. The first touch point is center + r·(a, b), where (a, b) is a unit
        /// normal with (a, b)·(center − p) = −r. p (0, 0) and circle (2, 0) radius 1 give (1.5,
        /// 0.866) and (1.5, −0.866).
        /// </summary>
        public static (int output, Point p1, Point p2) TG_TanPtCircle(Point p, Circle2D circle)
        {
            int nsln = 0;

            Line2D l1 = new Line2D(), l2 = new Line2D();
            IMP_Line2D i1 = new IMP_Line2D(), i2 = new IMP_Line2D();

            (int output, Point p1, Point p2) t = new (nsln, l1.p2, l2.p2);

            double xNorm = circle.cp.X - p.X;
            double yNorm = circle.cp.Y - p.Y;

            // Squared distance from point to circle's center
            double xsq = Math.Pow(xNorm, 2);
            double ysq = Math.Pow(yNorm, 2);
            double magsq = xsq + ysq;

            // Squared tangent length from p, |p − center|² − r²; negative means p is inside.
            double d = magsq - Math.Pow(circle.radius, 2);

            if (RoundoffZero(magsq) || RoundoffNegative(d))
            {
                nsln = 0;
                t.output = nsln;
                return t;
            }

            double invMagsq = 1 / magsq;

            if (RoundoffZero(d))
            {
                nsln = 1;
                i1.a = -circle.radius * xNorm * invMagsq;
                i1.b = -circle.radius * yNorm * invMagsq;
                i1.c = -(i1.a * p.X + i1.b * p.Y);
            }
            else
            {
                nsln = 2;
                d = Math.Sqrt(d);
                double rad = circle.radius;
                i1.a = (-yNorm * d - rad * xNorm) * invMagsq;
                i1.b = (xNorm * d - rad * yNorm) * invMagsq;
                i1.c = -(i1.a * p.X + i1.b * p.Y);
                // Negating the radius gives the other unit normal, and the second touch point
                // below is center − r·(a, b).
                rad = -rad;
                i2.a = (-yNorm * d - rad * xNorm) * invMagsq;
                i2.b = (xNorm * d - rad * yNorm) * invMagsq;
                i2.c = -(i1.a * p.X + i1.b * p.Y);
            }

            t.output = nsln;
            l1.p1 = p;
            l1.p2.X = circle.cp.X + i1.a * circle.radius;
            l1.p2.Y = circle.cp.Y + i1.b * circle.radius;
            t.p1 = l1.p2;
            if (nsln == 2)
            {
                l2.p1 = p;
                l2.p2.X = circle.cp.X + i2.a * -circle.radius;
                l2.p2.Y = circle.cp.Y + i2.b * -circle.radius;
                t.p2 = l2.p2;
            }
            return t;
        }

        /// <summary>
        /// Builds the common tangent segments of two circles, each from its touch point on the left
        /// circle to its touch point on the right one. output is the number of lines: 4 for
        /// separate circles, 3 when TG_IntCircles reports one contact, 2 for overlapping circles, 0
        /// for coinciding centers or a circle inside the other. l1 and l2 are outer tangents, l3
        /// and l4 inner ones. Circles (0, 0) and (4, 0), radius 1, give l1 from (0, 1) to (4, 1).
        /// </summary>
        public static (int output, Line2D l1, Line2D l2, Line2D l3, Line2D l4) TG_TanTwoCircles(Circle2D c1, Circle2D c2)
        {
            int ret = 0, numInts;

            Line2D l1 = new Line2D(), l2 = new Line2D(), l3 = new Line2D(), l4 = new Line2D();
            (int output, Line2D l1, Line2D l2, Line2D l3, Line2D l4) t = new (ret, l1, l2, l3, l4);
            Point p1 = new Point(), p2 = new Point();
            IMP_Line2D i1;
            Circle2D c1l, c2l;
            PM_Line2D p1a;
            double signRed, signBlue, distNum;

            // Check if the circles intersect
            var _i = TG_IntCircles(c1, c2, p1, p2);
            numInts = _i.output;

            if (numInts > 0)
            {
                p1 = _i.p1;
                if (numInts == 2)
                {
                    p2 = _i.p2;
                }
            }

            switch (numInts)
            {
                case 0:
                    // Check if the two circles are the same
                    if (PointsEqual(c1.cp, c2.cp))
                    {
                        ret = 0;
                        t.output = ret;
                        return t;
                    }
                    else
                    {
                        // If circles don't intersect but are not outer or inner tangents
                        double lineLength = LineLength(c1.cp, c2.cp);

                        if (lineLength > c1.radius && lineLength > c2.radius)
                        {
                            ret = 4;
                        }
                        break;
                    }
                case 1:
                    // Circles intersect at only 1 point, they have 1 inner tangent
                    ret = 3;
                    break;
                case 2:
                    // Circles intersect at two points, they only have outer tangents
                    ret = 2;
                    break;
            }
            // Compute outer tangent lines
            // Sorting two circles for convenience
            if (RoundoffLessThanEqual(c1.cp.X, c2.cp.X))
            {
                // Equal X falls back to Y, so the order is fixed for vertically stacked circles
                // too; c1l is the left or lower circle.
                if (RoundoffEqual(c1.cp.X, c2.cp.X))
                {
                    if (RoundoffLessThanEqual(c1.cp.Y, c2.cp.Y))
                    {
                        c1l = c1;
                        c2l = c2;
                    }
                    else
                    {
                        c1l = c2;
                        c2l = c1;
                    }
                }
                else
                {
                    c1l = c1;
                    c2l = c2;
                }
            }
            else
            {
                c1l = c2;
                c2l = c1;
            }

            // p1 is reused as the vector from c1l's center to c2l's, and signBlue briefly holds
            // its squared Y before both sign variables are reset below.
            p1.X = c2l.cp.X - c1l.cp.X;
            p1.Y = c2l.cp.Y - c1l.cp.Y;

            // Squared distance between the two centers
            double c1distNumSq = Math.Pow(p1.X, 2);
            signBlue = Math.Pow(p1.Y, 2);
            distNum = c1distNumSq + signBlue;

            if (RoundoffZero(distNum))
            {
                // Circles are essentially the same, having the same center point
                ret = 0;
                t.output = ret;
                return t;
            }

            // Solve for solutions for outer tangents
            signRed = 0.0;
            signBlue = 0.0;
            // ret bounds how many sign cases run: 2 covers the outer pair, 3 adds one inner case,
            // 4 both inner ones.
            for (int i = 0; i < ret; i++)
            {
                switch (i)
                {
                    // The line sits at signed distance −signRed from c1l's center and −signBlue
                    // from c2l's: equal signs put both circles on one side (outer tangents, cases
                    // 0 and 1), opposite signs put the line between them (inner tangents, cases 2
                    // and 3).
                    case 0:
                        signBlue = c2l.radius;
                        signRed = c1l.radius;
                        break;
                    case 1:
                        signBlue = -c2l.radius;
                        signRed = -c1l.radius;
                        break;
                    case 2:
                        signBlue = -c2l.radius;
                        signRed = c1l.radius;
                        break;
                    case 3:
                        signBlue = c2l.radius;
                        signRed = -c1l.radius;
                        break;
                }
                double _r = signBlue - signRed;
                // _rr = D² − (difference of the signed radii)², the squared length of the tangent
                // between its touch points; when negative this tangent does not exist and its
                // Line2D is left unfilled.
                double _rr = distNum - Math.Pow(_r, 2);

                if (RoundoffZero(distNum))
                {
                    ret = 0;
                }
                else if (RoundoffPositiveZero(_rr))
                {
                    if (RoundoffZero(_rr))
                    {
                        _rr = 0;
                    }

                    _rr = Math.Sqrt(Math.Max(0, _rr));
                    double invDist = 1 / distNum;
                    // (a, b) is a unit normal with a·Δx + b·Δy = −_r; with Δ = (4, 0), _r = 0, _rr
                    // = 4 and D² = 16 it is (0, 1), and c = −1 gives the line y = 1.
                    i1.a = (-_r * p1.X - p1.Y * _rr) * invDist;
                    i1.b = (-_r * p1.Y + p1.X * _rr) * invDist;
                    i1.c = -(signRed + i1.a * c1l.cp.X + i1.b * c1l.cp.Y);

                    // Converts to parametric form: (−a·c, −b·c) is the line's closest point to the
                    // origin and (b, −a) a unit direction along it, as TG_IntCircleLine_PLE
                    // expects.
                    p1a.x0 = -i1.a * i1.c;
                    p1a.y0 = -i1.b * i1.c;
                    p1a.dx = i1.b;
                    p1a.dy = -i1.a;

                    switch (i)
                    {
                        case 0:
                            // Each tangent touches its circle once, so the single reported point
                            // is the end on that circle; the c2l end is written only when that
                            // call finds contact.
                            var i0 = TG_IntCircleLine_PLE(c1l, p1a);
                            if (i0.output != 0)
                            {
                                l1.p1 = i0.p1;
                            }

                            numInts = TG_IntCircleLine_PLE(c2l, p1a).output;
                            if (numInts == 0)
                            {
                                break;
                            }
                            l1.p2 = TG_IntCircleLine_PLE(c2l, p1a).p1;
                            break;
                        case 1:
                            var i1r = TG_IntCircleLine_PLE(c1l, p1a);
                            if (i1r.output != 0)
                            {
                                l2.p1 = i1r.p1;
                            }

                            numInts = TG_IntCircleLine_PLE(c2l, p1a).output;
                            if (numInts == 0)
                            {
                                break;
                            }
                            l2.p2 = TG_IntCircleLine_PLE(c2l, p1a).p1;
                            break;
                        case 2:
                            var i2 = TG_IntCircleLine_PLE(c1l, p1a);
                            if (i2.output != 0)
                            {
                                l3.p1 = i2.p1;
                            }

                            numInts = TG_IntCircleLine_PLE(c2l, p1a).output;
                            if (numInts == 0)
                            {
                                break;
                            }
                            l3.p2 = TG_IntCircleLine_PLE(c2l, p1a).p1;
                            break;
                        case 3:
                            var i3 = TG_IntCircleLine_PLE(c1l, p1a);
                            if (i3.output != 0)
                            {
                                l4.p1 = i3.p1;
                            }

                            numInts = TG_IntCircleLine_PLE(c2l, p1a).output;
                            if (numInts == 0)
                            {
                                break;
                            }
                            l4.p2 = TG_IntCircleLine_PLE(c2l, p1a).p1;
                            break;
                    }
                }
            }

            t.output = ret;
            if (ret > 0)
            {
                t.l1 = l1;
                t.l2 = l2;
                if (ret > 2)
                {
                    t.l3 = l3;
                    if (ret == 4)
                    {
                        t.l4 = l4;
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Intersects a full circle with an infinite parametric line whose direction must be unit
        /// length, since the cross and dot products below are read as distances. Output 0, 1
        /// (tangent, p1 only) or 2, with p1 at the smaller line parameter.
        /// </summary>
        public static (int output, Point p1, Point p2) TG_IntCircleLine_PLE(Circle2D c1, PM_Line2D ple)
        {
            int ret = 0;
            Point p1 = new Point(), p2 = new Point();

            (int output, Point p1, Point p2) t = new (ret, p1, p2);

            double eps1, eps2, sqrtVal, distFromCP;
            PM_Line2D localple = ple;

            eps1 = c1.cp.X - localple.x0;
            eps2 = c1.cp.Y - localple.y0;

            distFromCP = localple.dx * eps2 - localple.dy * eps1;
            sqrtVal = Math.Pow(c1.radius, 2) - Math.Pow(distFromCP, 2);

            if (RoundoffNegative(sqrtVal))
            {
                ret = 0;
                t.output = ret;
                return t;
            }

            distFromCP = localple.dx * eps1 + localple.dy * eps2;
            if (RoundoffZero(sqrtVal))
            {
                // Circle is tangent
                ret = 1;
                p1.X = localple.x0 + localple.dx * distFromCP;
                p1.Y = localple.y0 + localple.dy * distFromCP;
                t.output = ret;
                t.p1 = p1;
                return t;
            }

            // Circle intersects twice
            ret = 2;
            sqrtVal = Math.Sqrt(sqrtVal);
            double d1 = distFromCP - sqrtVal;
            double d2 = distFromCP + sqrtVal;
            p1.X = localple.x0 + localple.dx * d1;
            p1.Y = localple.y0 + localple.dy * d1;
            p2.X = localple.x0 + localple.dx * d2;
            p2.Y = localple.y0 + localple.dy * d2;

            t.output = ret;
            t.p1 = p1;
            t.p2 = p2;
            return t;
        }

        /// <summary>
        /// Finds circles of radius rad tangent to both c1 and c2. A tangent circle's center is rad
        /// + r from a circle it touches outside and |rad − r| from one it touches inside, so four
        /// pairs of offset circles are intersected and each crossing becomes a candidate center.
        /// Candidate k is innerC[k], its touch points on c1 and c2 sit in pOut[2k] and pOut[2k +
        /// 1], and hasInter[k] marks candidates where both were found; output counts those. Circles
        /// (0, 0) and (4, 0) of radius 1 with rad 1 give innerC[0] at (2, 0), touching at (1, 0)
        /// and (3, 0).
        /// </summary>
        public static (int output, bool[] hasInter, Circle2D[] c, Point[] p) TG_SolveTAAA(Circle2D c1, Circle2D c2, double rad)
        {
            int nsln = 0;
            Circle2D[] outerC = new Circle2D[8];
            Circle2D[] innerC = new Circle2D[8];
            bool[] hasInter = new bool[8];

            // Solution points, two per candidate circle
            Point[] pOut = new Point[16];
            Point i1 = new Point(), i2 = new Point();

            (int output, bool[] hasInter, Circle2D[] c, Point[] p) t = new (nsln, hasInter, innerC, pOut);

            // Assigning fields of struct array elements writes into the array in place; even slots
            // are centered on c1 and odd ones on c2.
            outerC[0].cp = outerC[2].cp = outerC[4].cp = outerC[6].cp = c1.cp;
            outerC[1].cp = outerC[3].cp = outerC[5].cp = outerC[7].cp = c2.cp;
            outerC[0].radius = rad + c1.radius;
            outerC[1].radius = rad + c2.radius;
            outerC[2].radius = Math.Abs(rad - c1.radius);
            outerC[3].radius = Math.Abs(rad - c2.radius);
            outerC[4].radius = rad + c1.radius;
            outerC[5].radius = Math.Abs(rad - c2.radius);
            outerC[6].radius = Math.Abs(rad - c1.radius);
            outerC[7].radius = rad + c2.radius;


            for (int i = 0; i < 8; i++)
            {
                hasInter[i] = false;
            }

            // Each even/odd pair is one offset combination: a second crossing fills slot i + 1,
            // the first fills slot i, and a pair with no crossing skips both.
            for (int i = 0; i < 8; i += 2)
            {
                // i1 and i2 are carried across iterations as placeholders; they are read only
                // after TG_IntCircles has replaced them with this pair's result.
                var x = TG_IntCircles(outerC[i], outerC[i + 1], i1, i2);
                int numInts = x.output;
                if (numInts > 0)
                {
                    i1 = x.p1;
                    if (numInts == 2)
                    {
                        i2 = x.p2;
                    }
                }

                if (numInts == 2)
                {
                    innerC[i + 1].cp = i2;
                    innerC[i + 1].radius = rad;

                    Point p1 = new Point();
                    Point p2 = new Point();
                    // Touch points come from intersecting the candidate with each given circle;
                    // only the first point is stored, which is the contact point when they touch.
                    var y = TG_IntCircles(innerC[i + 1], c1, p1, p2);
                    if (y.output > 0)
                    {
                        pOut[(i + 1) * 2] = y.p1;
                    }

                    var z = TG_IntCircles(innerC[i + 1], c2, p1, p2);
                    if (z.output > 0)
                    {
                        pOut[(i + 1) * 2 + 1] = z.p1;
                    }

                    if (y.output > 0 && z.output > 0)
                    {
                        hasInter[i + 1] = true;
                        nsln++;
                    }
                }
                else if (numInts != 1)
                {
                    continue;
                }

                innerC[i].cp = i1;
                innerC[i].radius = rad;
                Point p3 = new Point();
                Point p4 = new Point();
                var m = TG_IntCircles(innerC[i], c1, p3, p4);
                if (m.output > 0)
                {
                    pOut[i * 2] = m.p1;
                }
                var v = TG_IntCircles(innerC[i], c2, p3, p4);
                if (v.output > 0)
                {
                    pOut[i * 2 + 1] = v.p1;
                }
                if (m.output > 0 && v.output > 0)
                {
                    hasInter[i] = true;
                    nsln++;
                }
            }
            t.output = nsln;
            if (nsln > 0)
            {
                t.hasInter = hasInter;
                t.c = innerC;
                t.p = pOut;
            }
            return t;
        }

        /// <summary>
        /// Rotates rotateMe about pivot by angle degrees, counterclockwise for positive angles with
        /// Y up. An angle within Roundoff of 0 or 360 returns the input untouched instead of adding
        /// sine and cosine error; rotating (1, 0) about the origin by 90 gives about (0, 1).
        /// </summary>
        public static Point TG_RotatePoint(double angle, Point pivot, Point rotateMe)
        {
            if (RoundoffZero(angle) || RoundoffEqual(angle, 360.0))
            {
                return (rotateMe);
            }

            double rectAngleDif = Radians(angle);
            double s = Math.Sin(rectAngleDif);
            double c = Math.Cos(rectAngleDif);
            Point out_ = new Point( pivot.X + (rotateMe.X - pivot.X) * c - (rotateMe.Y - pivot.Y) * s, 
                                    pivot.Y + (rotateMe.Y - pivot.Y) * c + (rotateMe.X - pivot.X) * s);
            return out_;
        }

        /// <summary>
        /// Reflects mirrorMe across the infinite line through reflectLine. coef1 and coef2 are cos
        /// 2θ and sin 2θ of the line's direction, so a line along X maps (x, y) to (x, −y) and the
        /// line y = x swaps the coordinates. A zero-length line gives 0/0 and NaN coordinates.
        /// </summary>
        public static Point TG_MirrorPoint(Point mirrorMe, Line2D reflectLine)
        {
            Point _p = new Point();
            double xsq, ysq, distNum;

            double xNorm = reflectLine.p2.X - reflectLine.p1.X;
            double yNorm = reflectLine.p2.Y - reflectLine.p1.Y;
            xsq = Math.Pow(xNorm, 2);
            ysq = Math.Pow(yNorm, 2);
            distNum = xsq + ysq;
            double coef1 = (xsq - ysq) / distNum;
            double coef2 = 2 * xNorm * yNorm / distNum;

            _p.X = coef1 * (mirrorMe.X - reflectLine.p1.X) + coef2 * (mirrorMe.Y - reflectLine.p1.Y) + reflectLine.p1.X;
            _p.Y = coef2 * (mirrorMe.X - reflectLine.p1.X) - coef1 * (mirrorMe.Y - reflectLine.p1.Y) + reflectLine.p1.Y;

            return _p;
        }

        /// <summary>
        /// The point must lie on both segments within roundoff as TG_PointOnLine applies it; the
        /// second check is skipped when the first fails.
        /// </summary>
        public static bool IsValidLineLineIntersection(Line2D line1, Line2D line2, Point p, double roundoff = Roundoff)
        {
            if (!TG_PointOnLine(line1, p, roundoff))
            {
                return false;
            }
            else
            {
                if (!TG_PointOnLine(line2, p, roundoff))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The point must be on the segment within Roundoff and on the arc for arcDir.
        /// </summary>
        public static bool IsValidLineArcIntersection(Line2D line, Arc2D arc, Point p, Constants.Direction arcDir)
        {
            if (!TG_PointOnLine(line, p, Roundoff))
            {
                return false;
            }
            else
            {
                if (!TG_PointOnArc(arc, p, arcDir))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The point must lie on both arcs, each tested with its own direction.
        /// </summary>
        public static bool IsValidArcArcIntersection(Arc2D arc1, Arc2D arc2, Point p, Constants.Direction arcDir1, Constants.Direction arcDir2)
        {
            if (!TG_PointOnArc(arc1, p, arcDir1))
            {
                return false;
            }
            else
            {
                if (!TG_PointOnArc(arc2, p, arcDir2))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decides the winding of the sub-events from their start points taken as a closed polygon.
        /// The sum of (x₂ − x₁)(y₁ + y₂) over the edges is negative for counterclockwise order with
        /// Y up: (0, 0), (1, 0), (1, 1), (0, 1) gives −2 and CCW. A zero sum or no sub-events gives
        /// CW, and a lone Circ or Rect sub-event reports its own CutDir.
        /// </summary>
        public static Constants.Direction DetermineCutDirectionOfSubEvents(Data currData)
        {
            List<Point> points = GetStartingPointsFrom(currData.SubEvents);
            if (points.Count == 0)
            {
                return Constants.Direction.CW;
            }
            else if (points.Count == 1)
            {
                if (currData.SubEvents[0].Type == Data.Shape.Circ || currData.SubEvents[0].Type == Data.Shape.Rect)
                {
                    return currData.SubEvents[0].CutDir;
                }
                else
                {
                    return Constants.Direction.CW;
                }
            }
            else
            {
                double sum = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    // The modulo pairs the last point with the first, closing the polygon.
                    sum += (points[(i + 1) % points.Count].X - points[i].X) *
                           (points[i].Y + points[(i + 1) % points.Count].Y);
                }
                if (sum < 0)
                {
                    return Constants.Direction.CCW;
                }
                else
                {
                    return Constants.Direction.CW;
                }
            }
        }

        /// <summary>
        /// One point per event in list order, from its Shadow start coordinates; an empty list
        /// gives an empty list.
        /// </summary>
        public static List<Point> GetStartingPointsFrom(List<Data> data)
        {
            var retList = new List<Point>();

            for (int i = 0; i < data.Count; i++)
            {
                retList.Add(new Point(data[i].ShadowStartX, data[i].ShadowStartY));
            }

            return retList;
        }

        /// <summary>
        /// Real roots in [0, 1] of a·t³ + b·t² + c·t + d, with the four coefficients in descending
        /// order and a nonzero. Always returns three slots, −1 marking a slot without a usable
        /// root, so callers skip −1 rather than read a count. A non-negative c2 gives one real root
        /// by Cardano's formula; a negative one gives three through the trigonometric form.
        /// </summary>
        public static double[] BezierCubicRoots(List<double> bezierCoeffs)
        {
            double a = bezierCoeffs[0];
            double b = bezierCoeffs[1];
            double c = bezierCoeffs[2];
            double d = bezierCoeffs[3];
            double a_prime = b / a;
            double b_prime = c / a;
            double c_prime = d / a;

            double a2 = (3.0 * b_prime - Math.Pow(a_prime, 2.0)) / 9.0;
            double b2 = ((9.0 * a_prime * b_prime) - (27.0 * c_prime) - (2.0 * Math.Pow(a_prime, 3.0))) / 54.0;
            double c2 = Math.Pow(a2, 3.0) + Math.Pow(b2, 2.0);

            double[] roots = new double[3];

            if (c2 >= 0)
            {
                // Math.Pow returns NaN for a negative base with a fractional exponent, so the cube
                // root is taken of the magnitude and the sign restored.
                double sm = Math.Sign(b2 + Math.Sqrt(c2)) * Math.Pow(Math.Abs(b2 + Math.Sqrt(c2)), 1.0 / 3.0);
                double ss = Math.Sign(b2 - Math.Sqrt(c2)) * Math.Pow(Math.Abs(b2 - Math.Sqrt(c2)), 1.0 / 3.0);

                roots[0] = -a_prime / 3.0 + (sm + ss);
                roots[1] = -a_prime / 3.0 - (sm + ss) / 2.0;
                roots[2] = -a_prime / 3.0 - (sm + ss) / 2.0;
                // Slots 1 and 2 hold the real part of the complex pair; they are kept only when
                // its imaginary part (√3/2)(sm − ss) is exactly zero, i.e. a repeated real root.
                if (Math.Abs((Math.Sqrt(3.0) * (sm - ss) / 2.0)) != 0.0)
                {
                    roots[1] = -1;
                    roots[2] = -1;
                }
            }
            else
            {
                double phi = Math.Acos(b2 / Math.Sqrt(-Math.Pow(a2, 3.0)));
                roots[0] = 2.0 * Math.Sqrt(-a2) * Math.Cos(phi / 3.0) - a_prime / 3.0;
                roots[1] = 2.0 * Math.Sqrt(-a2) * Math.Cos((phi + 2.0 * Math.PI) / 3.0) - a_prime / 3.0;
                roots[2] = 2.0 * Math.Sqrt(-a2) * Math.Cos((phi + 4.0 * Math.PI) / 3.0) - a_prime / 3.0;
            }

            // Anything outside the curve's parameter range 0..1 is marked −1.
            for (int i = 0; i < 3; i++)
            {
                if (roots[i] < 0 || roots[i] > 1)
                {
                    roots[i] = -1;
                }
            }
            return roots;
        }

        /// <summary>
        /// Finds where a cubic Bezier crosses a segment. bezierStartPoint is P0 and bezierPoints
        /// holds P1, P2 and P3; the curve is written as a power series in t, substituted into the
        /// line's implicit form pOne·x + pTwo·y = pThree, and the resulting cubic is solved by
        /// CubicBezierRoots. A root is kept when it lies in [0, 1] and its point passes
        /// TG_PointOnLine with 0.0001 tolerance; the returned count is the list's length.
        /// </summary>
        public static (int, List<Point>) CubicBezierIntersectWithLine(Point bezierStartPoint, List<Point> bezierPoints, Line2D line)
        {
            List<Point> points = new List<Point>();

            // Get the coefficients of the cubic
            double cubicX = 3.0 * (bezierPoints[0].X - bezierPoints[1].X) + bezierPoints[2].X - bezierStartPoint.X;
            double cubicY = 3.0 * (bezierPoints[0].Y - bezierPoints[1].Y) + bezierPoints[2].Y - bezierStartPoint.Y;
            // Power-basis form B(t) = cubic·t³ + quad·t² + lin·t + P0, with cubic = −P0 + 3P1 −
            // 3P2 + P3, quad = 3(P0 − 2P1 + P2) and lin = 3(P1 − P0).
            double quadX = 3.0 * (bezierStartPoint.X - 2.0 * bezierPoints[0].X + bezierPoints[1].X);
            double quadY = 3.0 * (bezierStartPoint.Y - 2.0 * bezierPoints[0].Y + bezierPoints[1].Y);
            double linX = 3.0 * (bezierPoints[0].X - bezierStartPoint.X);
            double linY = 3.0 * (bezierPoints[0].Y - bezierStartPoint.Y);
            double a = bezierStartPoint.X;
            double b = bezierStartPoint.Y;

            double pOne = line.p2.Y - line.p1.Y;
            double pTwo = line.p1.X - line.p2.X;
            // pOne = Δy and pTwo = −Δx form the line's normal and pThree is its value at p1; both
            // ends satisfy pOne·x + pTwo·y = pThree.
            double pThree = line.p1.X * pOne + line.p1.Y * pTwo;

            // Get the roots
            List<double> t = CubicBezierRoots(pOne * cubicX + pTwo * cubicY,
             pOne * quadX + pTwo * quadY,
             pOne * linX + pTwo * linY,
             pOne * a + pTwo * b - pThree);

            for (int i = 0; i < t.Count; i++)
            {
                Point p = new Point
                {
                    X = ((cubicX * t[i] + quadX) * t[i] + linX) * t[i] + a,
                    Y = ((cubicY * t[i] + quadY) * t[i] + linY) * t[i] + b
                };

                if ((0 <= t[i] && t[i] <= 1) && TG_PointOnLine(line, p, 0.0001))
                {
                    points.Add(p);
                }
            }
            return (points.Count, points);
        }

        /// <summary>
        /// Roots of a·t³ + b·t² + c·t + d with a nonzero, unfiltered: one real root when the
        /// discriminant is non-negative, three when it is negative. Unlike BezierCubicRoots it
        /// returns a variable-length list and leaves range checks to the caller.
        /// </summary>
        public static List<double> CubicBezierRoots(double a, double b, double c, double d)
        {
            List<double> t = new List<double>();

            double pd = b / a;
            double qd = c / a;
            double rd = d / a;
            double p = (3.0 * qd - Math.Pow(pd, 2.0)) / 9.0;
            double q = (9.0 * pd * qd - 27.0 * rd - 2.0 * Math.Pow(pd, 3.0)) / 54.0;

            double result = Math.Pow(p, 3.0) + Math.Pow(q, 2.0);
            
            if (result >= 0)
            {
                // Cube roots use the sign times |x|^(1/3) because Math.Pow gives NaN for a
                // negative base.
                double s = Math.Sign(q + Math.Sqrt(result)) * Math.Pow(Math.Abs(q + Math.Sqrt(result)), 1.0 / 3.0);
                double u = Math.Sign(q - Math.Sqrt(result)) * Math.Pow(Math.Abs(q - Math.Sqrt(result)), 1.0 / 3.0);
                t.Add(-pd / 3.0 + (s + u));
            }
            else
            {
                double theta = Math.Acos(q / Math.Sqrt(-Math.Pow(p, 3.0)));
                double r = 2.0 * Math.Sqrt(-p);

                t.Add(-pd / 3.0 + r * Math.Cos(theta / 3.0));
                t.Add(-pd / 3.0 + r * Math.Cos((theta + 2.0 * Math.PI) / 3.0));
                t.Add(-pd / 3.0 + r * Math.Cos((theta + 4.0 * Math.PI) / 3.0));
            }
            return t;
        }

        /// <summary>
        /// Finds where a quadratic Bezier (P0 = bezierStartPoint, P1 and P2 in bezierPoints)
        /// crosses a segment by solving the substituted quadratic after dividing by its leading
        /// coefficient, which must be nonzero. pThree here has the opposite sign to
        /// CubicBezierIntersectWithLine's, so the line reads pOne·x + pTwo·y + pThree = 0. Roots in
        /// [0, 1] are evaluated by nested LinearInterpolation and kept when inside the segment's
        /// range; the returned count equals the list's length.
        /// </summary>
        public static (int, List<Point>) QuadraticBezierIntersectWithLine(Point bezierStartPoint, List<Point> bezierPoints, Line2D line)
        {
            // Return points vector and count
            int retCount = 0;
            List<Point> retPoints = new List<Point>();

            // Store line info
            double pOne = line.p2.Y - line.p1.Y;
            double pTwo = line.p1.X - line.p2.X;
            double pThree = line.p1.X * (line.p1.Y - line.p2.Y) + line.p1.Y * (line.p2.X - line.p1.X);

            // QuadraticBezierCoeffs returns lowest degree first, so index 2 is the t² term.
            double[] coefficientX = QuadraticBezierCoeffs(bezierStartPoint.X, bezierPoints[0].X, bezierPoints[1].X); // X coefficients
            double[] coefficientY = QuadraticBezierCoeffs(bezierStartPoint.Y, bezierPoints[0].Y, bezierPoints[1].Y); // Y coefficients

            // Store intersection polynomial coefficients. Store in order of highest degree -> lowest degree
            List<double> intersectionPolynomialCoeffs = new List<double>();
            intersectionPolynomialCoeffs.Add(pOne * coefficientX[2] + pTwo * coefficientY[2]);
            // Dividing by the leading term leaves a monic t² + B·t + C, whose roots below are (−B
            // ± √(B² − 4C))/2.
            intersectionPolynomialCoeffs.Add((pOne * coefficientX[1] + pTwo * coefficientY[1]) / intersectionPolynomialCoeffs[0]);
            intersectionPolynomialCoeffs.Add((pOne * coefficientX[0] + pTwo * coefficientY[0] + pThree) / intersectionPolynomialCoeffs[0]);

            // Solve quadratic equation
            List<double> t = new List<double>();
            // A negative B² − 4C makes Math.Sqrt return NaN, which fails both result > 0 and
            // result == 0, so no roots are added.
            double result = Math.Sqrt((intersectionPolynomialCoeffs[1] * intersectionPolynomialCoeffs[1]) - (4 * intersectionPolynomialCoeffs[2]));

            // The polynomials have 2 real roots
            if (result > 0)
            {
                t.Add((-intersectionPolynomialCoeffs[1] + result) / 2.0);
                t.Add((-intersectionPolynomialCoeffs[1] - result) / 2.0);
            }
            // The polynomial only has one root
            else if (result == 0)
            {
                t.Add(-intersectionPolynomialCoeffs[1] / 2.0);
            }

            // Iterate through all possible roots
            for (int i = 0; i < t.Count; i++)
            {
                // Check if the root is within the valid range for a parametric
                if (0 <= t[i] && t[i] <= 1.0)
                {

                    // Based on the found parametric time 't' plug back in to
                    // original parametric equation to find the two intersection points

                    /*
                     * formula for x,y point given P1, P2, P3 and t:
                     * X = (1.0 - t)^2(P1.x) + (1.0 - t) * t * 2 * (P2.X) + (t^2) * (P3.X)
                     * Y = (1.0 - t)^2(P1.Y) + (1.0 - t) * t * 2 * (P2.Y) + (t^2) * (P3.Y)
                     * Compact form: x = LinearInterpolation(LinearInterpolation(P1.x, P2.x, t), LinearInterpolation(P2.x, P3.x, t), t)
                     * y = LinearInterpolation(LinearInterpolation(P1.y, P2.y, t), LinearInterpolation(P2.y, P3.y, t), t)
                    */
                    Point p = new Point(LinearInterpolation(
                            LinearInterpolation(bezierStartPoint.X, bezierPoints[0].X, t[i]),
                            LinearInterpolation(bezierPoints[0].X, bezierPoints[1].X, t[i]), t[i]
                            ), LinearInterpolation(
                                LinearInterpolation(bezierStartPoint.Y, bezierPoints[0].Y, t[i]),
                            LinearInterpolation(bezierPoints[0].Y, bezierPoints[1].Y, t[i]), t[i]
                            ));


                    /* Guarantees the points are on the specific line if the line is down a certain axis
                     * x or y axis check that the test point which lies on the line is also
                     * in [0, 1] => it's intermediate point
                     */
                    // x axis check
                    if (line.p1.X == line.p2.X)
                    {
                        // Vertical segment: the point already lies on the line's X, so only the Y
                        // range is checked, exactly and without tolerance.
                        if (p.Y >= Math.Min(line.p1.Y, line.p2.Y) &&
                        p.Y <= Math.Max(line.p1.Y, line.p2.Y))
                        {
                            retCount++;
                            retPoints.Add(p);
                        }
                    }
                    // y axis check
                    else if (line.p1.Y == line.p2.Y)
                    {
                        // Horizontal segment: only the X range is checked, again exactly.
                        if (p.X >= Math.Min(line.p1.X, line.p2.X) &&
                        p.X <= Math.Max(line.p1.X, line.p2.X))
                        {
                            retCount++;
                            retPoints.Add(p);
                        }
                    }
                    // General case: the point must lie within the line's bounding box
                    else
                    {
                        if (p.X >= Math.Min(line.p1.X, line.p2.X) &&
                            p.Y >= Math.Min(line.p1.Y, line.p2.Y) &&
                            p.X <= Math.Max(line.p1.X, line.p2.X) &&
                            p.Y <= Math.Max(line.p1.Y, line.p2.Y))
                        {
                            retCount++;
                            retPoints.Add(p);
                        }
                    }

                }
            }

            // Return data
            return (retCount, retPoints);
        }

        /// <summary>
        /// Power-basis coefficients of a quadratic Bezier in one coordinate, lowest degree first:
        /// P0, 2(P1 − P0), P0 − 2P1 + P2. P0 = 0, P1 = 1, P2 = 0 gives [0, 2, −2], so B(0.5) = 0.5.
        /// </summary>
        public static double[] QuadraticBezierCoeffs(double P0, double P1, double P2)
        {
            double[] coeffs = { 0, 0, P0 + (P1 * -2) + P2 };
            coeffs[1] = (P0 * -2) + (P1 * 2);
            coeffs[0] = P0;

            return coeffs;
        }

        /// <summary>
        /// Gives a at t = 0 and b at t = 1; t outside [0, 1] extrapolates.
        /// </summary>
        public static double LinearInterpolation(double a, double b, double t)
        {
            return a + (t * (b - a));
        }

        /// <summary>
        /// Component-wise p1 − p2, e.g. (5, 3) − (2, 1) = (3, 2).
        /// </summary>
        public static Point PointSubtraction(Point p1, Point p2)
        {
            Point p3 = new Point();

            p3.X = p1.X - p2.X;
            p3.Y = p1.Y - p2.Y;

            return p3;
        }

        /// <summary>
        /// Approximates an event's path as a point list: its start, then for Bezier events samples
        /// every SVGBezierCurveTolerance in t from 0 while t ≤ 1, then its end. Degree 3 uses the
        /// cubic helper and any other degree the quadratic one; non-Bezier events yield just start
        /// and end. The step must be positive or the sampling loop never ends.
        /// </summary>
        public static List<Point> CalculatePointsAlongEvent(Data dataObj)
        {
            List<Point> output = new List<Point>();
            Point point0 = new Point(dataObj.ShadowStartX, dataObj.ShadowStartY);
            Point point1 = new Point(dataObj.ShadowEndX, dataObj.ShadowEndY);

            output.Add(point0);

            if (dataObj.Type == Data.Shape.Bezier)
            {
                if (dataObj.Degree == 3)
                {
                    double x = 0;
                    while (x <= 1)
                    {
                        Point samplePoint = HelperFunctions.GetPointOfCubicBezierCurve(dataObj.EventBezierPoints, point0, x);
                        output.Add(samplePoint);
                        // Accumulated steps need not land on t = 1 exactly; the end point appended
                        // below closes the list either way.
                        x += MainWindow.mainWindow.context.SVGBezierCurveTolerance;
                    }
                }
                else
                {
                    double x = 0;
                    while (x <= 1)
                    {
                        Point samplePoint = HelperFunctions.GetPointOfQuadraticBezierCurve(dataObj.EventBezierPoints, point0, x);
                        output.Add(samplePoint);
                        x += MainWindow.mainWindow.context.SVGBezierCurveTolerance;
                    }
                }
            }

            // Append final point to the end
            output.Add(point1);

            return output;
        }

        /// <summary>
        /// Walks distance along the circle from startPoint: arc length over radius is the turn in
        /// radians, subtracted when clockwise. Radius 2 and distance π turn π/2, so start (2, 0)
        /// around the origin ends near (0, 2) counterclockwise or (0, −2) clockwise. radius must be
        /// nonzero.
        /// </summary>
        public static Point GetPointOnArcFromDistance(Point startPoint, Point centerPoint, double distance, double radius, bool clockwise)
        {
            double angle = Angle((int)ArcMeasType.aradians, centerPoint, startPoint);

            if (clockwise)
            {
                angle -= distance / radius;
            }
            else
            {
                angle += distance / radius;
            }

            double x = centerPoint.X + radius * Math.Cos(angle);
            double y = centerPoint.Y + radius * Math.Sin(angle);
            return new Point(x, y);
        }

        /// <summary>
        /// Degree 2 goes to the quadratic splitter and any other degree to the cubic one.
        /// </summary>
        public static (Data, Data) SplitBezierCurve(double t, Data bezierToSplit)
        {
            if (bezierToSplit.Degree == 2)
            {
                return SplitQuadraticBezierCurve(t, bezierToSplit);
            }

            return SplitCubicBezierCurve(t, bezierToSplit);
        }

        /// <summary>
        /// Split Cubic Bezier curve at t
        /// </summary>
        /// <param name="t"></param>
        /// <param name="bezierToSplit"></param>
        /// <returns></returns>
        static (Data, Data) SplitCubicBezierCurve(double t, Data bezierToSplit)
        {
            // de Casteljau split of the cubic at t. Left half: P0, lerp(P0, P1), the quadratic
            // point of P0–P2, and the curve point B(t); right half: B(t), the quadratic point of
            // P1–P3, lerp(P2, P3), P3. The Deriv-named variables hold these de Casteljau points.
            // Each half goes to HelperFunctions.CreateBezierEvent as a four-point list, start
            // first. With P0 (0, 0), P1 (0, 1), P2 (1, 1), P3 (1, 0) and t = 0.5, the split point
            // is (0.5, 0.75).
            Point point0 = new Point(bezierToSplit.ShadowStartX, bezierToSplit.ShadowStartY);
            Point point1 = bezierToSplit.EventBezierPoints[0];
            Point point2 = bezierToSplit.EventBezierPoints[1];
            Point point3 = bezierToSplit.EventBezierPoints[2];

            double newX = (1.0 - t) * point0.X + t * point1.X;
            double newY = (1.0 - t) * point0.Y + t * point1.Y;

            double middleFirstNewX = ((1.0 - t) * (1.0 - t) * point0.X) + (2.0 * (1.0 - t) * t *
                point1.X) + ((t * t) * point2.X);

            double middleFirstNewY = ((1.0 - t) * (1.0 - t) * point0.Y) + (2.0 * (1.0 - t) * t *
                point1.Y) + ((t * t) * point2.Y);

            double middleSecondNewX = ((1.0 - t) * (1.0 - t) * (1.0 - t) * point0.X) + (3.0 *
                (1.0 - t) * (1.0 - t) * t * point1.X) + (3.0 * (1.0 - t) * t * t * point2.X) + (t * t *
                t * point3.X);

            double middleSecondNewY = ((1.0 - t) * (1.0 - t) * (1.0 - t) * point0.Y) + (3.0 *
                (1.0 - t) * (1.0 - t) * t * point1.Y) + (3.0 * (1.0 - t) * t * t * point2.Y) + (t * t *
                t * point3.Y);

            double firstDerivXFromT = (1.0 - t) * point2.X + t * point3.X;
            double firstDerivYFromT = (1.0 - t) * point2.Y + t * point3.Y;

            double secondDerivXFromT = (1.0 - t) * (1.0 - t) * point1.X + 2.0 * (1.0 - t) * t 
                * point2.X + t * t * point3.X;

            double secondDerivYFromT = (1.0 - t) * (1.0 - t) * point1.Y + 2.0 * (1.0 - t) * t
                * point2.Y + t * t * point3.Y;

            Point newPoint = new Point(newX, newY);
            
            Point middleFirstPoint = new Point(middleFirstNewX, middleFirstNewY);
            Point middleSecondPoint = new Point(middleSecondNewX, middleSecondNewY);
            Point firstDerivPoint = new Point(firstDerivXFromT, firstDerivYFromT);
            Point secondDerivPoint = new Point(secondDerivXFromT, secondDerivYFromT);

            List<Point> splitFirstPoints = new List<Point>();
            List<Point> splitLastPoints = new List<Point>();


            // Split the points into first half
            splitFirstPoints.Add(point0);
            splitFirstPoints.Add(newPoint);
            splitFirstPoints.Add(middleFirstPoint);
            splitFirstPoints.Add(middleSecondPoint);

            // Split the points into second half
            splitLastPoints.Add(middleSecondPoint);
            splitLastPoints.Add(secondDerivPoint);
            splitLastPoints.Add(firstDerivPoint);
            splitLastPoints.Add(point3);

            return (HelperFunctions.CreateBezierEvent(splitFirstPoints), HelperFunctions.CreateBezierEvent(splitLastPoints));
        }

        /// <summary>
        /// Split Quadratic Bezier curve at t
        /// </summary>
        /// <param name="t"></param>
        /// <param name="bezierToSplit"></param>
        /// <returns></returns>
        static (Data, Data) SplitQuadraticBezierCurve(double t, Data bezierToSplit)
        {
            // Quadratic de Casteljau split: left half P0, lerp(P0, P1), B(t); right half B(t),
            // lerp(P1, P2), P2. P0 (0, 0), P1 (1, 2), P2 (2, 0) at t = 0.5 split at (1, 1) with
            // inner controls (0.5, 1) and (1.5, 1).
            Point point0 = new Point(bezierToSplit.ShadowStartX, bezierToSplit.ShadowStartY);
            Point point1 = bezierToSplit.EventBezierPoints[0];
            Point point2 = bezierToSplit.EventBezierPoints[1];

            // B(t) = ((1 - t)^2 * P0) + (2(1 - t) * t * P1) + (t^2 * P2)
            double newX = (1.0 - t) * point0.X + t * point1.X;
            double newY = (1.0 - t) * point0.Y + t * point1.Y;
            double middleNewX = ((1.0 - t) * (1.0 - t) * point0.X) + (2.0 * (1.0 - t) * t *
                point1.X) + ((t * t) * point2.X);

            double middleNewY = ((1.0 - t) * (1.0 - t) * point0.Y) + (2.0 * (1.0 - t) * t *
                point1.Y) + ((t * t) * point2.Y);

            double firstDerivXFromT = (1.0 - t) * point1.X + t * point2.X;
            double firstDerivYFromT = (1.0 - t) * point1.Y + t * point2.Y;

            Point newPoint = new Point(newX, newY);
            Point middlePoint = new Point(middleNewX, middleNewY);
            Point firstDerivPoint = new Point(firstDerivXFromT, firstDerivYFromT);

            List<Point> splitFirstPoints = new List<Point>();
            List<Point> splitLastPoints = new List<Point>();

            // Split the points into first half
            splitFirstPoints.Add(point0);
            splitFirstPoints.Add(newPoint);
            splitFirstPoints.Add(middlePoint);

            // Split the points into second half
            splitLastPoints.Add(middlePoint);
            splitLastPoints.Add(firstDerivPoint);
            splitLastPoints.Add(point2);

            return (HelperFunctions.CreateBezierEvent(splitFirstPoints), HelperFunctions.CreateBezierEvent(splitLastPoints));
        }

        /// <summary>
        /// Treats t as proportional to distance along the sampled polyline, so it is an estimate
        /// where the curve's speed varies: length 10 and distance 2.5 give 0.25. A result above 1
        /// means the distance exceeds the curve's length.
        /// </summary>
        public static double GetTimeValueFromBezierAtDistance(double distance, Data bezier)
        {
            double lengthOfBezierCurve = GetLengthOfBezierCurve(bezier);
            return distance / lengthOfBezierCurve;
        }

        /// <summary>
        /// Sum of chord lengths over CalculatePointsAlongEvent's points, so a smaller sampling step
        /// follows the curve more closely; a non-Bezier event measures as its straight start-to-end
        /// distance.
        /// </summary>
        public static double GetLengthOfBezierCurve(Data bezier)
        {
            double output = 0;
            List<Point> points = CalculatePointsAlongEvent(bezier);

            for (int i = 0; i < points.Count - 1; i++)
            {
                output += LineLength(points[i], points[i + 1]);
            }
            return output;
        }
        /// <summary>
        /// Returns Point p, but with X and Y rounded to a certain amount of decimal places
        /// </summary>
        /// <param name="p"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns></returns>
        public static Point RoundPoint(Point p, int decimalPlaces)
        {
            // Math.Round without a mode rounds midpoints to the even digit.
            return new Point(Math.Round(p.X, decimalPlaces), Math.Round(p.Y, decimalPlaces));
        }

        /// <summary>
        /// Perpendicular distance from point to the infinite line through the segment, as the
        /// triangle's height: Heron's formula gives twice the area, divided by the base. Line (0,
        /// 0)–(4, 0) and point (0, 3): sides 4, 3, 5, s = 6, 2·√36 = 12, and 12 / 4 = 3. A
        /// zero-length line divides by zero.
        /// </summary>
        public static double DistanceBetweenLineAndPoint(Line2D line, Point point)
        {
            double side1 = LineLength(line.p1, line.p2);
            double side2 = LineLength(line.p1, point);
            double side3 = LineLength(line.p2, point);
            double s = (side1 + side2 + side3) / 2;

            // Twice the area of the triangle using Heron's Formula
            double area = 2 * Math.Sqrt(s * (s - side1) * (s - side2) * (s - side3));

            // Finding the distance of the point from the line,
            // using the area
            double dist = area / side1;
            return dist;
        }

        /// <summary>
        /// Point at parameter time on an arc or Bezier event, and (0, 0) for other types. For arcs
        /// time is the fraction of the sweep: ArcAngle in degrees over 360 times the circumference
        /// is the arc length, so ArcAngle 90, ArcRad 2 and time 0.5 walk π/2, a 45° turn, clockwise
        /// when CutDir is CW and counterclockwise otherwise. Bezier events evaluate the curve at t
        /// = time by degree.
        /// </summary>
        public static Point CalculatePointAlongEventAtTime(Data dataEvent, double time)
        {
            switch (dataEvent.Type)
            {
                case Data.Shape.Arc:
                    Point arcShadowStart = new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY);
                    Point arcCenter = new Point(dataEvent.ArcCentX, dataEvent.ArcCentY);
                    double distance = (dataEvent.ArcAngle / 360) * (2 * Math.PI * dataEvent.ArcRad) * time;
                    return Geometry.GetPointOnArcFromDistance(arcShadowStart, arcCenter, distance, dataEvent.ArcRad, dataEvent.CutDir == Constants.Direction.CW);
                case Data.Shape.Bezier:
                    if (dataEvent.Degree == 3)
                    {
                        return HelperFunctions.GetPointOfCubicBezierCurve(dataEvent.EventBezierPoints, new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY), time);
                    }
                    else
                    {
                        return HelperFunctions.GetPointOfQuadraticBezierCurve(dataEvent.EventBezierPoints, new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY), time);
                    }
                default:
                    return new Point();
            }
        }

        // Determine if the angle between the center of a part and p0 is in between p1 and p2
        public static bool CalculateInteriorAngle(Point c, Point p0, Point p1, Point p2)
        {
            // All three directions are measured from c after rounding points to 4 places and
            // angles to whole degrees, and p0's angle must lie strictly inside the range. When
            // p2's angle is 0 it becomes 360 and the range runs from p1's angle up to 360;
            // otherwise the two angles are ordered so the range runs from the smaller to the
            // larger. c at the origin with p0 at 45°, p1 at 0° and p2 at 90° returns true.
            double startAng, endAng, insideAngle;

            // Get the angles from the points to the center
            // We round them because sometimes the function computes them to be
            // 359.999999999999 or 0.000000000001 - which messes up the calculation
            startAng = Math.Round(Geometry.Angle((int)Geometry.ArcMeasType.adegrees, RoundPoint(c, 4), RoundPoint(p0, 4)));
            insideAngle = Math.Round(Geometry.Angle((int)Geometry.ArcMeasType.adegrees, RoundPoint(c, 4), RoundPoint(p1, 4)));
            endAng = Math.Round(Geometry.Angle((int)Geometry.ArcMeasType.adegrees, RoundPoint(c, 4), RoundPoint(p2, 4)));

            // If the end angle is zero, treat it as 360 degrees
            if (endAng == 0)
            {
                endAng = 360;
            }
            else if (RoundoffLessThan(endAng, insideAngle))
            {
                double temp = endAng;
                endAng = insideAngle;
                insideAngle = temp;
            }

            return RoundoffLessThan(insideAngle, startAng) && RoundoffLessThan(startAng, endAng);
        }

        /// <summary>
        /// Finds the hit nearest selectedPoint. Events come from HelperFunctions.InlineSubEvents;
        /// for each event other than Header and EndProg, probe rays from the point are crossed with
        /// the lead-in from the previous event, the event itself (a Rapid as a straight segment)
        /// and its lead-out. The closest hit's point and its event's EventNumber are returned; with
        /// no hits the result is (0, 0) and event 0.
        /// </summary>
        public static (Point closestPoint, int closestEventNumber) FindClosestPointToPart(List<Data> data, Point selectedPoint, bool isHoldingAlt)
        {
            int closestEventNumber = 0;
            double closestDistance = double.MaxValue;
            Point closestPoint = new Point();
            List<Geometry.Intersection> intersections = new List<Geometry.Intersection>();
            data = HelperFunctions.InlineSubEvents(data);

            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].Type != Data.Shape.Header && data[i].Type != Data.Shape.EndProg)
                {
                    Geometry.Line2D line = new Geometry.Line2D();

                    line.p1 = selectedPoint;

                    line.p2.X = Geometry.ArbitraryLargeNum;
                    line.p2.Y = selectedPoint.Y;

                    // Each pass rotates the already-rotated ray by angle, so headings accumulate
                    // 0, 45, 135, 270, 450 ≡ 90, 315, 585 ≡ 225 and 540 ≡ 180: each multiple of
                    // 45° once per event. The ray is a finite segment.
                    for (int angle = 0; angle < 360; angle += 45)
                    {
                        line.p2 = Geometry.TG_RotatePoint(angle, line.p1, line.p2);
                        // Reads data[i − 1] for the lead-in, so every event checked needs one
                        // before it in the list.
                        intersections.AddRange(CalculateIntersectionsBetweenLineAndLeadIn(line, data[i - 1], data[i], i));

                        if (data[i].Type == Data.Shape.Rapid)
                        {
                            Data rapid = HelperFunctions.LineBetweenTwoPoints(new Point(data[i].ShadowStartX, data[i].ShadowStartY), new Point(data[i].ShadowEndX, data[i].ShadowEndY));
                            intersections.AddRange(CalculateIntersectionsBetweenLineAndEvent(line, rapid, i));
                        }
                        else
                        {
                            intersections.AddRange(CalculateIntersectionsBetweenLineAndEvent(line, data[i], i));
                        }

                        intersections.AddRange(CalculateIntersectionsBetweenLineAndLeadOut(line, data[i], i));
                    }
                }
            }

            for (int j = 0; j < intersections.Count; j++)
            {
                double dist = LineLength(selectedPoint, intersections[j].Point);
                // Without Alt the ≤ test lets a later hit at the same distance replace an earlier
                // one; with Alt the strict < keeps the first.
                if (!isHoldingAlt)
                {
                    if (LineLength(selectedPoint, intersections[j].Point) <= closestDistance)
                    {
                        closestDistance = dist;
                        // Index refers to the inlined list, so the EventNumber is looked up there.
                        closestEventNumber = data[intersections[j].Index].EventNumber;
                        closestPoint = intersections[j].Point;
                    }
                }
                else
                {
                    if (isHoldingAlt)
                    {
                        if (LineLength(selectedPoint, intersections[j].Point) < closestDistance)
                        {
                            closestDistance = dist;
                            closestEventNumber = data[intersections[j].Index].EventNumber;
                            closestPoint = intersections[j].Point;
                        }
                    }
                }
            }

            return (closestPoint, closestEventNumber);
        }

       
        /// <summary>
        /// Collects hits of the probe line with the path into currEvent. The previous event's exit
        /// is chosen by priority: overcut lead-out end, lead-out end, connecting-radius end, then
        /// its shadow end; the current event's entry is its lead-in start or shadow start. The move
        /// between them is tested only for Circ and Rect events, then the lead-in itself: an Arc
        /// lead-in as an arc from LeadInStart to the shadow start, line lead-ins as a segment.
        /// </summary>
        private static List<Intersection> CalculateIntersectionsBetweenLineAndLeadIn(Line2D line, Data prevEvent, Data currEvent, int index, int subIndex = -1)
        {
            List<Intersection> intersections = new List<Intersection>();
            Point prevEventEndPoint; // Second point of the line
            Point currEventStartPoint; // First point of the line

            // Assigns which end point
            if (prevEvent.OverCutDistance > 0 && prevEvent.OverCutEvent.LeadOutType != Constants.LeadType.None && prevEvent.OverCutEvent.LeadOutDistance > 0)
            {
                prevEventEndPoint = prevEvent.OverCutEvent.LeadOutEnd;
            }
            else if (prevEvent.LeadOutType != Constants.LeadType.None && prevEvent.LeadOutDistance > 0)
            {
                prevEventEndPoint = prevEvent.LeadOutEnd;
            }
            else if (prevEvent.ConnRad > 0)
            {
                prevEventEndPoint = prevEvent.ConnRadEnd;
            }
            else
            {
                prevEventEndPoint = new Point(prevEvent.ShadowEndX, prevEvent.ShadowEndY);
            }

            // Assigns which start point
            if (currEvent.LeadInType != Constants.LeadType.None && currEvent.LeadInDistance > 0)
            {
                currEventStartPoint = currEvent.LeadInStart;
            }
            else 
            {
                currEventStartPoint = new Point(currEvent.ShadowStartX, currEvent.ShadowStartY);
            }

            // Calculate intersections for end of event without leadOut and start of the event without leadIn
            if (prevEventEndPoint != currEventStartPoint)
            {
                if (currEvent.Type == Data.Shape.Circ || currEvent.Type == Data.Shape.Rect)
                {
                    Point currEventShadowStartPoint;

                    if (currEvent.LeadInType != Constants.LeadType.None && currEvent.LeadInDistance > 0)
                    {
                        currEventShadowStartPoint = currEvent.LeadInStart;
                    }
                    else
                    {
                        currEventShadowStartPoint = new Point(currEvent.ShadowStartX, currEvent.ShadowStartY);
                    }

                    intersections.AddRange(CalculateIntersectionsBetweenLineAndEvent(line, HelperFunctions.LineBetweenTwoPoints(prevEventEndPoint, currEventShadowStartPoint), index));
                }
            }

            // Calculate intersections for leadIn
            if (currEvent.LeadInType != Constants.LeadType.None && currEvent.LeadInDistance > 0)
            {
                switch (currEvent.LeadInType)
                {
                    case Constants.LeadType.Arc:
                        Point cent = currEvent.LeadInCent;
                        // The lead-in arc is centered at LeadInCent with LeadInDistance as its
                        // radius and angles in degrees (mode 1) as TG_PointOnArc needs; LeadInDir
                        // is its sweep direction.
                        Geometry.Arc2D arc = new Geometry.Arc2D
                        {
                            cp = cent,
                            startAngle = Geometry.Angle(1, cent, currEvent.LeadInStart),
                            endAngle = Geometry.Angle(1, cent, new Point(currEvent.ShadowStartX, currEvent.ShadowStartY)),
                            angleMeasure = 0,
                            radius = currEvent.LeadInDistance
                        };
                        var i_arc = Geometry.TG_IntLineCircle(line, new Geometry.Circle2D
                        {
                            cp = arc.cp,
                            radius = arc.radius
                        });

                        if (i_arc.output > 0)
                        {
                            if (Geometry.TG_PointOnArc(arc, i_arc.firstIntersectPoint, currEvent.LeadInDir))
                            {
                                intersections.Add(new Intersection 
                                { 
                                    Index = index, 
                                    SubIndex = subIndex, 
                                    Point = Geometry.RoundPoint(i_arc.firstIntersectPoint, 4)
                                });
                            }
                            if (i_arc.output > 1)
                            {
                                if (Geometry.TG_PointOnArc(arc, i_arc.secondIntersectPoint, currEvent.LeadInDir))
                                {
                                    intersections.Add(new Intersection 
                                    { 
                                        Index = index, 
                                        SubIndex = subIndex, 
                                        Point = Geometry.RoundPoint(i_arc.secondIntersectPoint, 4)
                                    });
                                }
                            }
                        }
                        break;
                    case Constants.LeadType.TangentLine:
                    case Constants.LeadType.PerpLine:
                        intersections.AddRange(CalculateIntersectionsBetweenLineAndEvent(line, HelperFunctions.LineBetweenTwoPoints(currEvent.LeadInStart, new Point(currEvent.ShadowStartX, currEvent.ShadowStartY)), index));
                        break;
                }
            }


            return intersections;
        }

        // Only calculate the leadOut, does not calculate the overcut
        private static List<Intersection> CalculateIntersectionsBetweenLineAndLeadOut(Line2D line, Data dataEvent, int index, int subIndex = -1)
        {
            // Walks the exit path after the event: the connecting radius as a cubic Bezier from
            // the shadow end, then either the overcut's own geometry followed by the overcut
            // lead-out, or, without such an overcut, the plain lead-out. endPoint moves along so
            // each lead-out starts where the piece before it ends.
            int roundTo = 4;
            List<Intersection> intersections = new List<Intersection>();
            Point endPoint = new Point(dataEvent.ShadowEndX, dataEvent.ShadowEndY);

            // Compute intersections between line and connecting radii
            if (dataEvent.ConnRad > 0 && dataEvent.ConnRadBezierPoints.Count > 0)
            {
                var _reti = CubicBezierIntersectWithLine(
                    new Point(dataEvent.ShadowEndX, dataEvent.ShadowEndY),
                    dataEvent.ConnRadBezierPoints, line);
                for (int i = 0; i < _reti.Item1; i++)
                {
                    intersections.Add(new Intersection 
                    { 
                        Index = index, 
                        SubIndex = subIndex, 
                        Point = RoundPoint(_reti.Item2[i],roundTo) 
                    });
                }
                // The plain lead-out then starts at the connecting radius's end instead of the
                // shadow end.
                endPoint = dataEvent.ConnRadEnd;
            }

            // Calculate intersections between overcut and leadOuts
            if (dataEvent.OverCutDistance > 0 && dataEvent.OverCutEvent.LeadOutType != Constants.LeadType.None && dataEvent.OverCutEvent.LeadOutDistance > 0)
            {
                Point overCutStart = new Point(dataEvent.OverCutEvent.ShadowStartX, dataEvent.OverCutEvent.ShadowStartY);
                Point overCutEnd = new Point(dataEvent.OverCutEvent.ShadowEndX, dataEvent.OverCutEvent.ShadowEndY);

                // The overcut is tested by its own shape; a Bezier overcut starts at this event's
                // shadow end with the overcut's control points.
                switch (dataEvent.OverCutEvent.Type)
                {
                    case Data.Shape.Line:
                        intersections.AddRange(CalculateIntersectionsBetweenLineAndEvent(line, HelperFunctions.LineBetweenTwoPoints(overCutStart, overCutEnd), index));
                        break;
                    case Data.Shape.Arc:
                        Point center = new Point(dataEvent.OverCutEvent.ArcCentX, dataEvent.OverCutEvent.ArcCentY);
                        Geometry.Arc2D arc = new Geometry.Arc2D
                        {
                            cp = center,
                            startAngle = Geometry.Angle(1, center, overCutStart),
                            endAngle = Geometry.Angle(1, center, overCutEnd),
                            angleMeasure = 0,
                            radius = dataEvent.OverCutEvent.ArcRad
                        };
                        var i_arc = Geometry.TG_IntLineCircle(line, new Geometry.Circle2D
                        {
                            cp = arc.cp,
                            radius = arc.radius
                        });

                        if (i_arc.output > 0)
                        {
                            if (Geometry.TG_PointOnArc(arc, i_arc.firstIntersectPoint, dataEvent.OverCutEvent.CutDir))
                            {
                                intersections.Add(new Intersection 
                                { 
                                    Index = index, 
                                    SubIndex = subIndex, 
                                    Point = RoundPoint(i_arc.firstIntersectPoint, roundTo)
                                });
                            }
                            if (i_arc.output > 1)
                            {
                                if (Geometry.TG_PointOnArc(arc, i_arc.secondIntersectPoint, dataEvent.OverCutEvent.CutDir))
                                {
                                    intersections.Add(new Intersection 
                                    { 
                                        Index = index, 
                                        SubIndex = subIndex, 
                                        Point = RoundPoint(i_arc.secondIntersectPoint, roundTo)
                                    });
                                }
                            }
                        }
                        break;
                    case Data.Shape.Bezier:
                        var _reti2 = CubicBezierIntersectWithLine(
                            new Point(dataEvent.ShadowEndX, dataEvent.ShadowEndY),
                            dataEvent.OverCutEvent.EventBezierPoints, line);
                        for (int i = 0; i < _reti2.Item1; i++)
                        {
                            intersections.Add(new Intersection 
                            { 
                                Index = index, 
                                SubIndex = subIndex, 
                                Point = RoundPoint(_reti2.Item2[i], roundTo) 
                            });
                        }
                        break;
                }
                // The overcut lead-out starts at the overcut's end.
                endPoint = overCutEnd;

                // Compute intersections between line and overcut leadOut
                switch (dataEvent.OverCutEvent.LeadOutType)
                {
                    case Constants.LeadType.Arc:
                        // The lead-out arc runs from endPoint to LeadOutEnd around LeadOutCent
                        // with LeadOutDistance as radius, swept in LeadOutDir.
                        Point center = dataEvent.OverCutEvent.LeadOutCent;
                        Geometry.Arc2D arc = new Geometry.Arc2D
                        {
                            cp = center,
                            startAngle = Geometry.Angle(1, center, endPoint),
                            endAngle = Geometry.Angle(1, center, dataEvent.OverCutEvent.LeadOutEnd),
                            angleMeasure = 0,
                            radius = dataEvent.OverCutEvent.LeadOutDistance
                        };
                        var i_arc = Geometry.TG_IntLineCircle(line, new Geometry.Circle2D
                        {
                            cp = arc.cp,
                            radius = arc.radius
                        });

                        if (i_arc.output > 0)
                        {
                            if (Geometry.TG_PointOnArc(arc, i_arc.firstIntersectPoint, dataEvent.OverCutEvent.LeadOutDir))
                            {
                                intersections.Add(new Intersection 
                                { 
                                    Index = index, 
                                    SubIndex = subIndex,
                                    Point = RoundPoint(i_arc.firstIntersectPoint, roundTo)
                                });
                            }
                            if (i_arc.output > 1)
                            {
                                if (Geometry.TG_PointOnArc(arc, i_arc.secondIntersectPoint, dataEvent.OverCutEvent.LeadOutDir))
                                {
                                    intersections.Add(new Intersection 
                                    { 
                                        Index = index, 
                                        SubIndex = subIndex, 
                                        Point = RoundPoint(i_arc.secondIntersectPoint, roundTo) 
                                    });
                                }
                            }
                        }
                        break;
                    case Constants.LeadType.TangentLine:
                    case Constants.LeadType.PerpLine:
                        // A line lead-out is the segment from endPoint to LeadOutEnd; parallel or
                        // missed segments add nothing.
                        Geometry.Line2D leadOutLine = new Geometry.Line2D();

                        leadOutLine.p1 = endPoint;
                        leadOutLine.p2 = dataEvent.OverCutEvent.LeadOutEnd;

                        var i_lin = Geometry.TG_IntLines(line, leadOutLine);
                        if (i_lin.output == 0)
                        {
                            intersections.Add(new Intersection 
                            { 
                                Index = index,
                                SubIndex = subIndex, 
                                Point = RoundPoint(i_lin.p1, roundTo) 
                            });
                        }
                        break;
                }
            }
            // Compute intersections between line and normal lead out
            else if (dataEvent.LeadOutType != Constants.LeadType.None && dataEvent.LeadOutDistance > 0)
            {
                // Reached when there is no overcut with a lead-out, including an event whose
                // overcut has none.
                switch (dataEvent.LeadOutType)
                {
                    case Constants.LeadType.Arc:
                        Point center = dataEvent.LeadOutCent;
                        Geometry.Arc2D arc = new Geometry.Arc2D
                        {
                            cp = center,
                            startAngle = Geometry.Angle(1, center, endPoint),
                            endAngle = Geometry.Angle(1, center, dataEvent.LeadOutEnd),
                            angleMeasure = 0,
                            radius = dataEvent.LeadOutDistance
                        };
                        var i_arc = Geometry.TG_IntLineCircle(line, new Geometry.Circle2D
                        {
                            cp = arc.cp,
                            radius = arc.radius
                        });

                        if (i_arc.output > 0)
                        {
                            if (Geometry.TG_PointOnArc(arc, i_arc.firstIntersectPoint, dataEvent.LeadOutDir))
                            {
                                intersections.Add(new Intersection 
                                { 
                                    Index = index, 
                                    SubIndex = subIndex, 
                                    Point = RoundPoint(i_arc.firstIntersectPoint, roundTo) 
                                });
                            }
                            if (i_arc.output > 1)
                            {
                                if (Geometry.TG_PointOnArc(arc, i_arc.secondIntersectPoint, dataEvent.LeadOutDir))
                                {
                                    intersections.Add(new Intersection 
                                    { 
                                        Index = index, 
                                        SubIndex = subIndex, 
                                        Point = RoundPoint(i_arc.secondIntersectPoint, roundTo) 
                                    });
                                }
                            }
                        }
                        break;
                    case Constants.LeadType.TangentLine:
                    case Constants.LeadType.PerpLine:
                        Geometry.Line2D leadOutLine = new Geometry.Line2D();

                        leadOutLine.p1 = endPoint;
                        leadOutLine.p2 = dataEvent.LeadOutEnd;

                        var i_lin = Geometry.TG_IntLines(line, leadOutLine);
                        if (i_lin.output == 0)
                        {
                            intersections.Add(new Intersection 
                            { 
                                Index = index,
                                SubIndex = subIndex, 
                                Point = RoundPoint(i_lin.p1, roundTo) 
                            });
                        }
                        break;
                }
            }

            return intersections;
        }

        /// <summary>
        /// Intersects the probe line with one event's own geometry by shape: Line by TG_IntLines,
        /// Arc and Circ through the full circle (arcs then filtered by TG_PointOnArc with CutDir,
        /// circles keep every hit), Rect as its closed corner polygon, Bezier by degree, and
        /// Unmodifiable by recursing into SubEvents with the same Index and SubIndex set to the
        /// sub-event's position. Other shapes yield nothing; every point is rounded to 4 places.
        /// </summary>
        public static List<Intersection> CalculateIntersectionsBetweenLineAndEvent(Line2D line, Data dataEvent, int index, int subIndex = -1)
        {
            int roundTo = 4;
            List<Intersection> intersections = new List<Intersection>();
            Point start = new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY);
            Point end = new Point(dataEvent.ShadowEndX, dataEvent.ShadowEndY);

            switch (dataEvent.Type)
            {
                // Line intersections
                case Data.Shape.Line:
                    Line2D eventLine = new Line2D 
                    { 
                        p1 = new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY), 
                        p2 = new Point(dataEvent.ShadowEndX, dataEvent.ShadowEndY) 
                    };
                    var i_lin = TG_IntLines(line, eventLine);
                    if (i_lin.output == 0)
                    {
                        intersections.Add(new Intersection 
                        { 
                            Index = index, 
                            SubIndex = subIndex, 
                            Point = RoundPoint(i_lin.p1, roundTo)
                        });
                    }
                    break;
                case Data.Shape.Arc:
                case Data.Shape.Circ:
                    // A Circ is converted only to read its center; its radius comes from
                    // CircFrameDia / 2 and its sweep is the full 0 to 360.
                    Data tempEvent = dataEvent.Type == Data.Shape.Circ ? Transform.ConvertCircToArc(dataEvent) : dataEvent;
                    Point center = new Point(tempEvent.ArcCentX, tempEvent.ArcCentY);
                    Geometry.Arc2D arc = new Geometry.Arc2D
                    {
                        cp = center,
                        startAngle = dataEvent.Type == Data.Shape.Circ ? 0 : Geometry.Angle(1, center, start),
                        endAngle = dataEvent.Type == Data.Shape.Circ ? 360 : Geometry.Angle(1, center, end),
                        angleMeasure = 0,
                        radius = dataEvent.Type == Data.Shape.Circ ? dataEvent.CircFrameDia / 2 : dataEvent.ArcRad
                    };
                    var i_arc = Geometry.TG_IntLineCircle(line, new Geometry.Circle2D
                    {
                        cp = arc.cp,
                        radius = arc.radius
                    });

                    if (i_arc.output > 0)
                    {
                        if (dataEvent.Type == Data.Shape.Circ || Geometry.TG_PointOnArc(arc, i_arc.firstIntersectPoint, dataEvent.CutDir))
                        {
                            intersections.Add(new Intersection 
                            { 
                                Index = index, 
                                SubIndex = subIndex, 
                                Point = RoundPoint(i_arc.firstIntersectPoint, roundTo)
                            });
                        }
                    }

                    if (i_arc.output > 1)
                    {
                        if (dataEvent.Type == Data.Shape.Circ || Geometry.TG_PointOnArc(arc, i_arc.secondIntersectPoint, dataEvent.CutDir))
                        {
                            intersections.Add(new Intersection 
                            { 
                                Index = index, 
                                SubIndex = subIndex, 
                                Point = RoundPoint(i_arc.secondIntersectPoint, roundTo) 
                            });
                        }
                    }
                    break;
                case Data.Shape.Rect:
                    Point[] rectPoints = dataEvent.RecCorners;

                    // The modulo joins the last corner back to the first, closing the rectangle; a
                    // hit exactly at a corner can be reported by both edges meeting there.
                    for (int i = 0; i < rectPoints.Length; i++)
                    {
                        Geometry.Line2D eventLine2 = new Geometry.Line2D { p1 = rectPoints[i], p2 = rectPoints[(i + 1) % rectPoints.Length] };
                        var i_lin2 = TG_IntLines(line, eventLine2);
                        if (i_lin2.output == 0)
                        {
                            intersections.Add(new Intersection 
                            { 
                                Index = index, 
                                SubIndex = subIndex, 
                                Point = RoundPoint(i_lin2.p1, roundTo) 
                            });
                        }
                    }
                    break;
                case Data.Shape.Bezier:
                    (int nums, List<Point> pts) _ret;
                    if (dataEvent.Degree == 3)
                    {
                        _ret = Geometry.CubicBezierIntersectWithLine(new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY),
                            dataEvent.EventBezierPoints, line);
                    }
                    else
                    {
                        _ret = Geometry.QuadraticBezierIntersectWithLine(new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY),
                            dataEvent.EventBezierPoints, line);
                    }
                    for (int i = 0; i < _ret.nums; i++)
                    {
                        intersections.Add(new Intersection 
                        { 
                            Index = index, 
                            SubIndex = subIndex, 
                            Point = RoundPoint(_ret.pts[i], roundTo) 
                        });
                    }
                    break;
                case Data.Shape.Unmodifiable:
                    for (int i = 0; i < dataEvent.SubEvents.Count; i++)
                    {
                        intersections.AddRange(CalculateIntersectionsBetweenLineAndEvent(line, dataEvent.SubEvents[i], index, i));
                    }
                    break;
            }
            return intersections;
        }


        /// <summary>
        /// Same shape dispatch as CalculateIntersectionsBetweenLineAndEvent, but the probe is an
        /// arc swept in arcDir and hits come back as (index, point) pairs. Lines and Rect edges
        /// meet the probe's full circle and keep points on the probe arc; arcs and circles meet it
        /// through TG_IntCircles and keep points on both arcs, a Circ skipping its own test;
        /// Beziers are sampled.
        /// </summary>
        public static List<(int, Point)> CalculateIntersectionsBetweenArcAndEvent(Arc2D arc, Constants.Direction arcDir, Data dataEvent, int index)
        {
            int roundTo = 4;
            List<(int, Point)> intersections = new List<(int, Point)>();
            Point start = new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY);
            Point end = new Point(dataEvent.ShadowEndX, dataEvent.ShadowEndY);

            switch (dataEvent.Type)
            {
                // Line intersections
                case Data.Shape.Line:
                    Line2D eventLine = new Line2D
                    {
                        p1 = new Point(dataEvent.ShadowStartX, dataEvent.ShadowStartY),
                        p2 = new Point(dataEvent.ShadowEndX, dataEvent.ShadowEndY)
                    };
                    Circle2D eventCircle = new Circle2D
                    {
                        cp = arc.cp,
                        radius = arc.radius
                    };
                    // The event segment is intersected with the probe's full circle, so each hit
                    // is then tested against the probe arc.
                    var i_arc = TG_IntLineCircle(eventLine, eventCircle);
                    if (i_arc.output > 0)
                    {
                        if (TG_PointOnArc(arc, i_arc.firstIntersectPoint, arcDir))
                        {
                            intersections.Add((index, RoundPoint(i_arc.firstIntersectPoint, roundTo)));
                        }

                    }

                    if (i_arc.output > 1)
                    {
                        if (TG_PointOnArc(arc, i_arc.secondIntersectPoint, arcDir))
                        {
                            intersections.Add((index, RoundPoint(i_arc.secondIntersectPoint, roundTo)));
                        }

                    }

                    break;
                case Data.Shape.Arc:
                case Data.Shape.Circ:
                    Data tempEvent = dataEvent.Type == Data.Shape.Circ ? Transform.ConvertCircToArc(dataEvent) : dataEvent;
                    Point center = new Point(tempEvent.ArcCentX, tempEvent.ArcCentY);
                    Geometry.Arc2D arc2 = new Geometry.Arc2D
                    {
                        cp = center,
                        startAngle = dataEvent.Type == Data.Shape.Circ ? 0 : Geometry.Angle(1, center, start),
                        endAngle = dataEvent.Type == Data.Shape.Circ ? 360 : Geometry.Angle(1, center, end),
                        angleMeasure = 0,
                        radius = dataEvent.Type == Data.Shape.Circ ? dataEvent.CircFrameDia / 2 : dataEvent.ArcRad
                    };
                    Circle2D circ1 = new Circle2D
                    {
                        cp = arc.cp,
                        radius = arc.radius
                    };
                    Circle2D circ2 = new Circle2D
                    {
                        cp = arc2.cp,
                        radius = arc2.radius
                    };
                    // The default points are placeholders; a single contact (output 1) fills only
                    // p1.
                    var i_arc2 = TG_IntCircles(circ1, circ2, default, default);
                    if (i_arc2.output > 0)
                    {
                        if (dataEvent.Type == Data.Shape.Circ || Geometry.TG_PointOnArc(arc2, i_arc2.p1, dataEvent.CutDir))
                        {
                            if (TG_PointOnArc(arc, i_arc2.p1, arcDir))
                            {
                                intersections.Add((index, RoundPoint(i_arc2.p1, roundTo)));
                            }
                        }
                    }

                    if (i_arc2.output > 1)
                    {
                        if (dataEvent.Type == Data.Shape.Circ || Geometry.TG_PointOnArc(arc2, i_arc2.p2, dataEvent.CutDir))
                        {
                            if (TG_PointOnArc(arc, i_arc2.p2, arcDir))
                            {
                                intersections.Add((index, RoundPoint(i_arc2.p2, roundTo)));
                            }
                        }
                    }
                    break;
                case Data.Shape.Rect:
                    Point[] rectPoints = dataEvent.RecCorners;

                    for (int i = 0; i < rectPoints.Length; i++)
                    {
                        Line2D eventLine3 = new Line2D { p1 = rectPoints[i], p2 = rectPoints[(i + 1) % rectPoints.Length] };
                        Circle2D eventCircle3 = new Circle2D
                        {
                            cp = arc.cp,
                            radius = arc.radius
                        };
                        var i_arc3 = TG_IntLineCircle(eventLine3, eventCircle3);
                        if (i_arc3.output > 0)
                        {
                            if (TG_PointOnArc(arc, i_arc3.firstIntersectPoint, arcDir))
                            {
                                intersections.Add((index, RoundPoint(i_arc3.firstIntersectPoint, roundTo)));
                            }

                        }

                        if (i_arc3.output > 1)
                        {
                            if (TG_PointOnArc(arc, i_arc3.secondIntersectPoint, arcDir))
                            {
                                intersections.Add((index, RoundPoint(i_arc3.secondIntersectPoint, roundTo)));
                            }

                        }
                    }
                    break;
                case Data.Shape.Bezier:
                    // The curve is sampled at the SVGBezierCurveTolerance step and a sample counts
                    // when it is within 0.0001 of the probe radius and on the probe arc, so one
                    // crossing can yield several nearby samples, or none if the step passes over
                    // it.
                    double time = 0;
                    while (time <= 1)
                    {
                        Point p;
                        if (dataEvent.Degree == 3)
                        {
                            p = HelperFunctions.GetPointOfCubicBezierCurve(dataEvent.EventBezierPoints, start, time);
                        }
                        else
                        {
                            p = HelperFunctions.GetPointOfQuadraticBezierCurve(dataEvent.EventBezierPoints, start, time);
                        }

                        if (RoundoffEqual(LineLength(p, arc.cp), arc.radius, 0.0001) && TG_PointOnArc(arc, p, arcDir))
                        {
                            intersections.Add((index, RoundPoint(p, roundTo)));
                        }

                        time += MainWindow.mainWindow.Context.SVGBezierCurveTolerance;
                    }

                    break;
                case Data.Shape.Unmodifiable:
                    for (int i = 0; i < dataEvent.SubEvents.Count; i++)
                    {
                        // Sub-event hits keep the parent's index; these tuples carry no sub-index.
                        var retData = CalculateIntersectionsBetweenArcAndEvent(arc, arcDir, dataEvent.SubEvents[i], index);

                        for (int j = 0; j < retData.Count; j++)
                        {
                            intersections.Add((retData[j].Item1, RoundPoint(retData[j].Item2, roundTo)));
                        }
                    }
                    break;
            }
            return intersections;
        }
        #endregion
    }
}
