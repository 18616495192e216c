/*
 * Holds the geometry helpers: a mutable 3D vector whose static operations always return a new
 * Vector and leave their inputs alone, a transpose for 2D arrays, and a head orientation of
 * azimuth and tilt. A Vector comes from raw components, from one coordinate, or from the
 * difference of two coordinates.
 */
using System;

namespace BeldeNia.Geometry
{
    public static class ncGeom
    {
        public class Vector
        {
            public double X;
            public double Y;
            public double Z;

            public Vector(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            public Vector(ncCoord p) : this(p.X, p.Y, p.Z)
            {
            }

            /// <summary>
            /// Points from the first coordinate to the second, so (1,2,0) to (4,6,0) gives (3,4,0).
            /// </summary>
            public Vector(ncCoord from, ncCoord to) : this(to.X - from.X, to.Y - from.Y, to.Z - from.Z)
            {
            }

            public static Vector Add(Vector v1, Vector v2)
            {
                return new Vector(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
            }

            public static Vector Cross(Vector v1, Vector v2)
            {
                // Right-handed cross product: (1,0,0) crossed with (0,1,0) gives (0,0,1), and
                // swapping the arguments flips the sign.
                return new Vector(v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X);
            }

            public static double Dot(Vector v1, Vector v2)
            {
                return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
            }

            public static double Length(Vector v)
            {
                // Square root of the vector's dot product with itself, so (3,4,0) gives 5.
                return Math.Sqrt(Dot(v, v));
            }

            //A null vector stays null: callers test the length of the result
            public static Vector Normalize(Vector v)
            {
                double length = Length(v);
                if (length == 0.0)
                {
                    return new Vector(0.0, 0.0, 0.0);
                }
                // Scales by the inverse length, so (3,4,0), with length 5, becomes (0.6,0.8,0).
                return Scale(v, 1.0 / length);
            }

            public static Vector Scale(Vector v, double s)
            {
                return new Vector(v.X * s, v.Y * s, v.Z * s);
            }

            //Row-major 3x3 matrix times vector
            public static Vector Transform(double[,] m, Vector v)
            {
                // Each component is one matrix row dotted with v, so m needs at least three rows
                // and three columns.
                return new Vector(m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                    m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                    m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
            }
        }

        public static class Matrix
        {
            public static double[,] Transpose(double[,] m)
            {
                // Works for any rectangular array: a 2x3 input gives a 3x2 result, with [i,j]
                // moved to [j,i].
                double[,] t = new double[m.GetLength(1), m.GetLength(0)];
                for (int i = 0; i < m.GetLength(0); i++)
                {
                    for (int j = 0; j < m.GetLength(1); j++)
                    {
                        t[j, i] = m[i, j];
                    }
                }
                return t;
            }
        }

        /// <summary>
        /// Head orientation of a bevel move: azimuth and tilt in radians
        /// </summary>
        public class AxisAngles
        {
            public enum AngleMode
            {
                Tangential,//Azimuth follows the path
                Absolute   //Azimuth given by the program
            }
            public double Azimuth = 0;
            public double Tilt = 0;
            public AngleMode Kind = AngleMode.Absolute;

            public AxisAngles() { }

            public AxisAngles Clone()
            {
                // A shallow copy suffices because every field is a value type, so the clone
                // changes independently of the original.
                return (AxisAngles)this.MemberwiseClone();
            }
        }
    }
}
