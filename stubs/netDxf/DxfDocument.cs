// Stand-in for the netDxf library, which is not served here. It holds only what ExportDXF.cs calls:
// a document of lines, arcs, circles and splines (from Bezier curves), saved as an ASCII DXF.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using netDxf.Entities;

namespace netDxf
{
    public struct Vector2
    {
        internal readonly double X, Y;

        public Vector2(double x, double y)
        {
            X = x; Y = y;
        }
    }

    public struct Vector3
    {
        internal readonly double X, Y, Z;

        public Vector3(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }
    }

    public class BezierCurveQuadratic
    {
        internal readonly Vector3[] Points;

        public BezierCurveQuadratic(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint)
        {
            Points = new[] { startPoint, controlPoint, endPoint };
        }
    }

    public class BezierCurveCubic
    {
        internal readonly Vector3[] Points;

        public BezierCurveCubic(Vector3 startPoint, Vector3 firstControlPoint, Vector3 secondControlPoint, Vector3 endPoint)
        {
            Points = new[] { startPoint, firstControlPoint, secondControlPoint, endPoint };
        }
    }

    public class DxfDocument
    {
        public List<EntityObject> Entities { get; } = new List<EntityObject>();

        /// <summary>
        /// Writes the entities as an ASCII DXF (AutoCAD 2000 codes, model space, layer 0).
        /// </summary>
        public bool Save(string file)
        {
            // Only a header with the version and handle seed and an entities section are written,
            // with no tables, blocks or objects sections. netDxf instead writes the whole drawing
            // database.
            using (StreamWriter writer = new StreamWriter(file))
            {
                writer.NewLine = "\r\n";
                Write(writer, 0, "SECTION"); Write(writer, 2, "HEADER");
                Write(writer, 9, "$ACADVER"); Write(writer, 1, "AC1015");
                Write(writer, 9, "$HANDSEED"); Write(writer, 5, (Entities.Count + 16).ToString("X"));
                Write(writer, 0, "ENDSEC");
                Write(writer, 0, "SECTION"); Write(writer, 2, "ENTITIES");
                for (int i = 0; i < Entities.Count; i++)
                {
                    Write(writer, 0, Entities[i].DxfName);
                    Write(writer, 5, (i + 16).ToString("X"));
                    Write(writer, 100, "AcDbEntity");
                    Write(writer, 8, "0");
                    Entities[i].WriteCodes(writer);
                }
                Write(writer, 0, "ENDSEC");
                Write(writer, 0, "EOF");
            }
            return true;
        }

        internal static void Write(TextWriter writer, int code, string value)
        {
            writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            writer.WriteLine(value);
        }

        internal static void Write(TextWriter writer, int code, double value)
        {
            Write(writer, code, value.ToString("R", CultureInfo.InvariantCulture));
        }

        internal static void Write(TextWriter writer, int code, Vector3 point)
        {
            Write(writer, code, point.X);
            Write(writer, code + 10, point.Y);
            Write(writer, code + 20, point.Z);
        }
    }
}
