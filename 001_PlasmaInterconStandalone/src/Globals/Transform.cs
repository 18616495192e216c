/*
 * Applies 2D affine transforms to shape records (Data) and returns new, transformed records. Every
 * kind of transform is first reduced by ConvertToMatrix to six affine coefficients. ApplyTransform
 * then sends each record, by its shape, to a routine that maps every stored point through those
 * coefficients and rescales radii where needed. Under a matrix, a rectangle is first split into
 * line segments by BreakRect and a circle is turned into a full arc by ConvertCircToArc, so the
 * result holds only lines, arcs and Bezier records. Combine merges two transforms into one matrix
 * so that both can be applied in a single pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Holds one transform either in parametric form (TransformType with Point and/or Angle) or in
    /// matrix form (Matrix), together with the static routines that apply and compose transforms.
    /// </summary>
    public class Transform
    {
        /// <summary>
        /// Selects which of Point, Angle or Matrix ConvertToMatrix reads; None is treated as
        /// identity everywhere.
        /// </summary>
        public TransformTypes TransformType { get; set; }
        /// <summary>
        /// Means the x,y shift for Translate, the x,y scale factors for Scale and the pivot for
        /// Rotate; the other types ignore it.
        /// </summary>
        public Point Point { get; set; }
        /// <summary>
        /// Coefficients map a point as x' = [0]*x + [2]*y + [4] and y' = [1]*x + [3]*y + [5]. The
        /// setter stores the caller's array itself, so later writes to that array change this
        /// transform.
        /// </summary>
        public double[] Matrix { get { return _matrix; } set { _matrix = value; } }

        /// <summary>
        /// In degrees; read only for Rotate, SkewX and SkewY.
        /// </summary>
        public double Angle { get; set; }
        private double[] _matrix = new double[6];

        public enum TransformTypes
        {
            None, Matrix, Translate, Scale, Rotate, SkewX, SkewY
        }

        /// <summary>
        /// Flattens the per-record results in input order, so the output can be longer than the
        /// input (a rectangle yields five lines) or shorter.
        /// </summary>
        public static List<Data> ApplyTransform(Transform transform, List<Data> data)
        {
            List<Data> transformedData = new List<Data>();
            for (int i = 0; i < data.Count; i++)
            {
                transformedData.AddRange(ApplyTransform(transform, data[i]));
            }
            return transformedData;
        }
        public static List<Data> ApplyTransform(Transform transform, Data currData)
        {
            List<Data> transformedData = new List<Data>();
            // The identity case returns the same Data object, not a copy, so the caller's record
            // and the result are shared.
            if (transform.TransformType == TransformTypes.None)
            {
                transformedData.Add(currData);
                return transformedData;
            }
            // ConvertToMatrix yields a Matrix-type transform for every other enum value (an
            // existing Matrix transform is returned as is), so the Matrix case below handles them
            // all; the default branch is taken only for a value outside the enum.
            Transform matTransform = ConvertToMatrix(transform);

            switch (matTransform.TransformType)
            {
                case TransformTypes.Matrix: //apply matrix transform
                    // A shape other than Line, Arc, Circ, Rect or Bezier adds nothing here, so
                    // that record is absent from the returned list.
                    if(currData.Type == Data.Shape.Line)
                    {
                        transformedData.Add(ApplyMatrixToLine(matTransform, currData));
                    }
                    else if(currData.Type == Data.Shape.Arc)
                    {
                        transformedData.Add(ApplyMatrixToArc(matTransform, currData));
                    }
                    else if(currData.Type == Data.Shape.Circ)
                    {
                        transformedData.Add(ApplyMatrixToCircle(matTransform, currData));
                    }
                    else if(currData.Type == Data.Shape.Rect)
                    {
                        // A rectangle is not transformed as a whole: its five edge segments from
                        // BreakRect are each mapped as an independent line.
                        List<Data> Rectdata = Transform.BreakRect(currData);
                        for(int i = 0; i < Rectdata.Count; ++i)
                            transformedData.Add(ApplyMatrixToLine(matTransform, Rectdata[i]));
                    }
                    else if (currData.Type == Data.Shape.Bezier)
                    {
                        transformedData.Add(ApplyMatrixToBezier(matTransform, currData));
                    }
                    return transformedData;
                default:
                    transformedData.Add(currData);
                    return transformedData;//return unchanged for now
            }

        }

        /// <summary>
        /// Mapping only the endpoints and control points is enough because an affine map sends a
        /// Bezier curve to the Bezier curve of the mapped control points. Only Type, Degree and the
        /// points are carried over to the new record.
        /// </summary>
        public static Data ApplyMatrixToBezier(Transform transform, Data currData)
        {
            Data transformedData = new Data();
            transformedData.Type = Data.Shape.Bezier;
            transformedData.Degree = currData.Degree;
            transformedData.StartX = transform.Matrix[0] * currData.StartX + transform.Matrix[2] * currData.StartY + transform.Matrix[4];
            transformedData.StartY = transform.Matrix[1] * currData.StartX + transform.Matrix[3] * currData.StartY + transform.Matrix[5];
            transformedData.ShadowStartX = transform.Matrix[0] * currData.ShadowStartX + transform.Matrix[2] * currData.ShadowStartY + transform.Matrix[4];
            transformedData.ShadowStartY = transform.Matrix[1] * currData.ShadowStartX + transform.Matrix[3] * currData.ShadowStartY + transform.Matrix[5];
            transformedData.EndX = transform.Matrix[0] * currData.EndX + transform.Matrix[2] * currData.EndY + transform.Matrix[4];
            transformedData.EndY = transform.Matrix[1] * currData.EndX + transform.Matrix[3] * currData.EndY + transform.Matrix[5];
            transformedData.ShadowEndX = transform.Matrix[0] * currData.ShadowEndX + transform.Matrix[2] * currData.ShadowEndY + transform.Matrix[4];
            transformedData.ShadowEndY = transform.Matrix[1] * currData.ShadowEndX + transform.Matrix[3] * currData.ShadowEndY + transform.Matrix[5];
            // Each entry of currData.EventBezierPoints is mapped with the same formula and added
            // in the same order, so the list must not be null.
            for (int i = 0; i < currData.EventBezierPoints.Count; i++)
            {
                Point currPoint = new Point();
                currPoint.X = transform.Matrix[0] * currData.EventBezierPoints[i].X + transform.Matrix[2] * currData.EventBezierPoints[i].Y + transform.Matrix[4];
                currPoint.Y = transform.Matrix[1] * currData.EventBezierPoints[i].X + transform.Matrix[3] * currData.EventBezierPoints[i].Y + transform.Matrix[5];
                transformedData.EventBezierPoints.Add(currPoint);
            }
            return transformedData;
        }

        /// <summary>
        /// Maps both the real and the shadow endpoints, then recomputes Angle and Length from the
        /// mapped shadow points rather than transforming the old values, because rotation and skew
        /// change them.
        /// </summary>
        public static Data ApplyMatrixToLine(Transform transform, Data currData)
        {
            Data transformedData = new Data();
            transformedData.Type = Data.Shape.Line;
            transformedData.KerfOff = currData.KerfOff;
            if (true)//apply transform
            {
                // Both coordinates of each pair are read from currData, so the Y line uses the
                // untransformed X and the assignment order does not matter.
                transformedData.StartX = transform.Matrix[0] * currData.StartX + transform.Matrix[2] * currData.StartY + transform.Matrix[4];
                transformedData.StartY = transform.Matrix[1] * currData.StartX + transform.Matrix[3] * currData.StartY + transform.Matrix[5];
                transformedData.ShadowStartX = transform.Matrix[0] * currData.ShadowStartX + transform.Matrix[2] * currData.ShadowStartY + transform.Matrix[4];
                transformedData.ShadowStartY = transform.Matrix[1] * currData.ShadowStartX + transform.Matrix[3] * currData.ShadowStartY + transform.Matrix[5];
                transformedData.EndX = transform.Matrix[0] * currData.EndX + transform.Matrix[2] * currData.EndY + transform.Matrix[4];
                transformedData.EndY = transform.Matrix[1] * currData.EndX + transform.Matrix[3] * currData.EndY + transform.Matrix[5];
                transformedData.ShadowEndX = transform.Matrix[0] * currData.ShadowEndX + transform.Matrix[2] * currData.ShadowEndY + transform.Matrix[4];
                transformedData.ShadowEndY = transform.Matrix[1] * currData.ShadowEndX + transform.Matrix[3] * currData.ShadowEndY + transform.Matrix[5];
                //Set angle and length based off new start/end points
                transformedData.Angle = Geometry.Angle(1, new Point(transformedData.ShadowStartX, transformedData.ShadowStartY), new Point(transformedData.ShadowEndX, transformedData.ShadowEndY));
                transformedData.Length = Geometry.LineLength(transformedData.ShadowStartX, transformedData.ShadowStartY, transformedData.ShadowEndX, transformedData.ShadowEndY);
                
                // The connection radius and its center are only set when the source has a positive
                // radius; otherwise they keep the new record's defaults.
                if (currData.ConnRad > 0)//rounded corner
                {
                    // Scales by the square root of the absolute determinant. For Scale(2,2), det =
                    // 4 and sqrt = 2, so a radius of 5 becomes 10. Under non-uniform scale this is
                    // the geometric mean of the two factors.
                    transformedData.ConnRad = currData.ConnRad * Math.Sqrt(Math.Abs(transform.Matrix[0] * transform.Matrix[3] - transform.Matrix[1] * transform.Matrix[2]));
                    transformedData.ConnRadCenter = new Point(transform.Matrix[0] * currData.ConnRadCenter.X + transform.Matrix[2] * currData.ConnRadCenter.Y + transform.Matrix[4],
                                                              transform.Matrix[1] * currData.ConnRadCenter.X + transform.Matrix[3] * currData.ConnRadCenter.Y + transform.Matrix[5]);
                }
            }
            return transformedData;
        }


        /// <summary>
        /// Flips direction on mirroring, scales the radius by sqrt(|det|), maps every stored point
        /// and then rebuilds the arc's Bezier approximation from the mapped values.
        /// </summary>
        public static Data ApplyMatrixToArc(Transform transform, Data currData)
        {
            Data transformedData = new Data();
            transformedData.Type = Data.Shape.Arc;
            transformedData.KerfOff = currData.KerfOff;
            // A negative determinant means the map includes a reflection, which reverses the
            // winding of any curve.
            double det = transform.Matrix[0] * transform.Matrix[3] - transform.Matrix[1] * transform.Matrix[2];
            // Example: Scale(-1,1) gives det = -1, so a CW arc becomes CCW and a CCW arc becomes
            // CW; any other direction value is kept.
            transformedData.CutDir = (det < 0 && currData.CutDir == Constants.Direction.CW) ? Constants.Direction.CCW : (det < 0 && currData.CutDir == Constants.Direction.CCW) ? Constants.Direction.CW : currData.CutDir;
            transformedData.ArcRad = currData.ArcRad * Math.Sqrt(Math.Abs(det));
            // The sweep angle is kept unchanged. ArcAngleLess follows from it: 90 gives "YES" and
            // 270 or 360 give "NO".
            transformedData.ArcAngle = currData.ArcAngle;
            transformedData.ArcAngleLess = (transformedData.ArcAngle <= 180) ? "YES" : "NO";
            if (true)//apply transform
            {
                transformedData.StartX = transform.Matrix[0] * currData.StartX + transform.Matrix[2] * currData.StartY + transform.Matrix[4];
                transformedData.StartY = transform.Matrix[1] * currData.StartX + transform.Matrix[3] * currData.StartY + transform.Matrix[5];
                transformedData.ShadowStartX = transform.Matrix[0] * currData.ShadowStartX + transform.Matrix[2] * currData.ShadowStartY + transform.Matrix[4];
                transformedData.ShadowStartY = transform.Matrix[1] * currData.ShadowStartX + transform.Matrix[3] * currData.ShadowStartY + transform.Matrix[5];
                transformedData.EndX = transform.Matrix[0] * currData.EndX + transform.Matrix[2] * currData.EndY + transform.Matrix[4];
                transformedData.EndY = transform.Matrix[1] * currData.EndX + transform.Matrix[3] * currData.EndY + transform.Matrix[5];
                transformedData.ShadowEndX = transform.Matrix[0] * currData.ShadowEndX + transform.Matrix[2] * currData.ShadowEndY + transform.Matrix[4];
                transformedData.ShadowEndY = transform.Matrix[1] * currData.ShadowEndX + transform.Matrix[3] * currData.ShadowEndY + transform.Matrix[5];
                transformedData.ArcCentX = transform.Matrix[0] * currData.ArcCentX + transform.Matrix[2] * currData.ArcCentY + transform.Matrix[4];
                transformedData.ArcCentY = transform.Matrix[1] * currData.ArcCentX + transform.Matrix[3] * currData.ArcCentY + transform.Matrix[5];
                transformedData.ArcMidX = transform.Matrix[0] * currData.ArcMidX + transform.Matrix[2] * currData.ArcMidY + transform.Matrix[4];
                transformedData.ArcMidY = transform.Matrix[1] * currData.ArcMidX + transform.Matrix[3] * currData.ArcMidY + transform.Matrix[5];
                // Must run after CutDir and ArcRad are set above, because it reads the already
                // adjusted radius and direction. The source's Bezier points are not reused but
                // replaced by this freshly computed list.
                transformedData.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(transformedData.ArcCentX, transformedData.ArcCentY),
                                                                                  new Point(transformedData.ShadowStartX, transformedData.ShadowStartY),
                                                                                  new Point(transformedData.ShadowEndX, transformedData.ShadowEndY),
                                                                                  transformedData.ArcRad, transformedData.ArcAngle, transformedData.CutDir == Constants.Direction.CW);
            }
            return transformedData;
        }

        /// <summary>
        /// Reuses the arc path by first turning the circle into a 360 degree arc.
        /// </summary>
        public static Data ApplyMatrixToCircle(Transform transform, Data currData)
        {
            return Transform.ApplyMatrixToArc(transform, Transform.ConvertCircToArc(currData));
        }

        /// <summary>
        /// Splits a rectangle into five line records. The shape's start point lies on the edge
        /// between RecCorners[1] and RecCorners[2], so that edge becomes two segments. The path
        /// runs start, corner 2, 3, 0, 1 and back to start. RecCorners must hold at least four
        /// points.
        /// </summary>
        public static List<Data> BreakRect(Data currData)
        {
            List<Data> RectData = new List<Data>()
            {
                new Data(),
                new Data(),
                new Data(),
                new Data(),
                new Data()
            };
            
            // Segment 0 begins and segment 4 ends at the rectangle's shadow start, which closes
            // the loop.
            RectData[4].EndX = RectData[4].ShadowEndX = RectData[0].ShadowStartX = RectData[0].StartX = currData.ShadowStartX;
            RectData[4].EndY = RectData[4].ShadowEndY = RectData[0].ShadowStartY = RectData[0].StartY = currData.ShadowStartY;

            for (int i = 0; i < RectData.Count; ++i)
            {
                RectData[i].Type = Data.Shape.Line;
                RectData[i].KerfOff = currData.KerfOff;
                switch (i)
                {
                    case 0: //left
                        RectData[i].ShadowEndX = RectData[i].EndX = currData.RecCorners[2].X;
                        RectData[i].ShadowEndY = RectData[i].EndY = currData.RecCorners[2].Y;
                        break;
                    case 1: //top
                        RectData[i].ShadowStartX = RectData[i].StartX = currData.RecCorners[2].X;
                        RectData[i].ShadowStartY = RectData[i].StartY = currData.RecCorners[2].Y;
                        RectData[i].ShadowEndX = RectData[i].EndX = currData.RecCorners[3].X;
                        RectData[i].ShadowEndY = RectData[i].EndY = currData.RecCorners[3].Y;
                        break;
                    case 2: //right
                        RectData[i].ShadowStartX = RectData[i].StartX = currData.RecCorners[3].X;
                        RectData[i].ShadowStartY = RectData[i].StartY = currData.RecCorners[3].Y;
                        RectData[i].ShadowEndX = RectData[i].EndX = currData.RecCorners[0].X;
                        RectData[i].ShadowEndY = RectData[i].EndY = currData.RecCorners[0].Y;
                        break;
                    case 3: //bottom
                        RectData[i].ShadowStartX = RectData[i].StartX = currData.RecCorners[0].X;
                        RectData[i].ShadowStartY = RectData[i].StartY = currData.RecCorners[0].Y;
                        RectData[i].ShadowEndX = RectData[i].EndX = currData.RecCorners[1].X;
                        RectData[i].ShadowEndY = RectData[i].EndY = currData.RecCorners[1].Y;
                        break;
                    case 4: //top/left
                        RectData[i].ShadowStartX = RectData[i].StartX = currData.RecCorners[1].X;
                        RectData[i].ShadowStartY = RectData[i].StartY = currData.RecCorners[1].Y;
                        break;
                }
                // Angle and Length come from Start/End, which equal the shadow values set in the
                // switch above.
                Point currShadowStartPoint, currShadowEndPoint;
                currShadowStartPoint = new Point(RectData[i].StartX, RectData[i].StartY);
                currShadowEndPoint = new Point(RectData[i].EndX, RectData[i].EndY);
                RectData[i].Angle = Geometry.Angle(1, currShadowStartPoint, currShadowEndPoint);
                RectData[i].Length = Geometry.LineLength(RectData[i].StartX, RectData[i].StartY, RectData[i].EndX, RectData[i].EndY);
            }
            // For a CCW rectangle, the segment list is passed through CutterComp.FlipEnds and the
            // list it returns replaces the built one.
            if (currData.CutDir == Constants.Direction.CCW)
            {
                RectData = CutterComp.FlipEnds(RectData.ToArray()).ToList();
            }
            // Corner radius is applied to four of the five segments: indices 0 to 3 for CW and
            // indices 1 to 4 otherwise.
            if (currData.RectFrameCornRad > 0)
            {
                if (currData.CutDir == Constants.Direction.CW)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        RectData[i].ConnRad = currData.RectFrameCornRad;
                    }
                }
                else
                {
                    for (int i = 4; i > 0; i--)
                    {
                        RectData[i].ConnRad = currData.RectFrameCornRad;
                    }
                }
            }
            return RectData;
        }

        /// <summary>
        /// Builds a full-circle arc: center from CircFrameCentX/Y, radius as half of CircFrameDia,
        /// and start and end equal to the circle's. EventBezierPoints is the same list object as
        /// the input's, not a copy.
        /// </summary>
        public static Data ConvertCircToArc(Data currData)
        {
            Data circArc = new Data()
            {
                Type = Data.Shape.Arc,
                EventNumber = currData.EventNumber,
                KerfOff = currData.KerfOff,
                ShadowEndX = currData.ShadowEndX,
                ShadowEndY = currData.ShadowEndY,
                EndX = currData.EndX,
                EndY = currData.EndY,
                StartX = currData.StartX,
                StartY = currData.StartY,
                ShadowStartX = currData.ShadowStartX,
                ShadowStartY = currData.ShadowStartY,
                ArcCentX = currData.CircFrameCentX,
                ArcCentY = currData.CircFrameCentY,
                ArcAngle = 360.0,
                ArcAngleLess = "NO",
                ArcRad = currData.CircFrameDia / 2,
                CutDir = currData.CutDir,
                FeedrateOverridePercentage = currData.FeedrateOverridePercentage,
                EventBezierPoints = currData.EventBezierPoints,
                GroupNumber = currData.GroupNumber,
                UID = currData.UID
            };
            return circArc;

        }

        //the transform that applies inner first and then outer
        public static Transform Combine(Transform outer, Transform inner)
        {
            // When either side is identity, the other Transform object is returned as is, without
            // a copy. With both None, the result is None.
            if (outer.TransformType == TransformTypes.None)
            {
                return inner;
            }
            if (inner.TransformType == TransformTypes.None)
            {
                return outer;
            }
            // Multiplies outer by inner as 3x3 affine matrices. Example: inner Translate(5,0) is
            // {1,0,0,1,5,0} and outer Scale(2,2) is {2,0,0,2,0,0}, which gives {2,0,0,2,10,0}. The
            // point (1,1) goes to (6,1) under inner and then to (12,2), which equals 2*1+10 and
            // 2*1.
            double[] a = ConvertToMatrix(outer).Matrix, b = ConvertToMatrix(inner).Matrix;
            return new Transform
            {
                TransformType = TransformTypes.Matrix,
                Matrix = new double[6] { a[0] * b[0] + a[2] * b[1], a[1] * b[0] + a[3] * b[1], a[0] * b[2] + a[2] * b[3], a[1] * b[2] + a[3] * b[3],
                                         a[0] * b[4] + a[2] * b[5] + a[4], a[1] * b[4] + a[3] * b[5] + a[5] }
            };
        }

        /// <summary>
        /// Produces a new Matrix-type transform for the parametric types. For None or Matrix, the
        /// input object itself is returned.
        /// </summary>
        public static Transform ConvertToMatrix(Transform transform)
        {
            Transform outTransform = new Transform();
            outTransform.TransformType = TransformTypes.Matrix;
            switch (transform.TransformType)
            {
                case TransformTypes.Translate:
                    // Example: Point (3,-2) gives {1,0,0,1,3,-2}, so (0,0) maps to (3,-2).
                    outTransform.Matrix = new double[6] { 1, 0, 0, 1, transform.Point.X, transform.Point.Y };//Point = x,y shift in translation
                    break;
                case TransformTypes.Scale:
                    // Example: Point (2,0.5) doubles x and halves y about the origin.
                    outTransform.Matrix = new double[6] { transform.Point.X, 0, 0, transform.Point.Y, 0, 0};//Point = x,y scale in scaling
                    break;
                case TransformTypes.Rotate:
                    // The translation terms keep Point fixed: px maps to cos*px - sin*py + px -
                    // cos*px + sin*py = px. Example: 90 degrees about (1,0) gives e = 1 and f =
                    // -1, so (2,0) maps to (1,1).
                    double cos = Math.Cos(Geometry.Radians(transform.Angle)), sin = Math.Sin(Geometry.Radians(transform.Angle));
                    outTransform.Matrix = new double[6] {cos, sin, -sin, cos,
                                                        transform.Point.X - cos * transform.Point.X + sin * transform.Point.Y,
                                                        transform.Point.Y - sin * transform.Point.X - cos * transform.Point.Y };//angle of rotation in degrees, about Point
                    break;
                case TransformTypes.SkewX:
                    // x' = x + tan(Angle)*y, so 45 degrees shifts each point right by its y value;
                    // SkewY below shifts y by tan(Angle)*x in the same way.
                    outTransform.Matrix = new double[6] {1, 0, Math.Tan(Geometry.Radians(transform.Angle)), 1, 0, 0 };//angle also in degrees
                    break;
                case TransformTypes.SkewY:
                    outTransform.Matrix = new double[6] { 1, Math.Tan(Geometry.Radians(transform.Angle)), 0, 1, 0, 0 };//angle also in degrees
                    break;
                default:                                                                                //TransformTypes.None, shouldn't be sent to this method anyways
                    // Returns the same object, not a copy, so for a Matrix transform the caller's
                    // coefficients are used directly.
                    return transform;
            }

            return outTransform;
        }

    }
}
