// Stand-in for reader_dxf.exe, the outside program that DXF.cs runs, which is not in the tree and not
// served here. It reads the LINE, ARC, CIRCLE, POLYLINE, LWPOLYLINE and SPLINE entities of an ASCII DXF
// and writes them beside it as <name>.xml, in the shape DXF.cs parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace reader_dxf
{
    static class Program
    {
        private class Entity
        {
            public string Type;
            public List<KeyValuePair<int, string>> Codes = new List<KeyValuePair<int, string>>();
            public List<Entity> Vertices = new List<Entity>();

            public double Number(int code) => Numbers(code).DefaultIfEmpty(0).First();

            public IEnumerable<double> Numbers(int code) =>
                Codes.Where(c => c.Key == code).Select(c => double.Parse(c.Value, CultureInfo.InvariantCulture));
        }

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: reader_dxf <file.dxf>");
                return 1;
            }
            XElement entities = new XElement("entities");
            foreach (Entity entity in ReadEntities(args[0]))
                entities.Add(ToXml(entity));

            // DXF.cs waits for the file: write it whole, then give it its name.
            string xmlFile = Path.ChangeExtension(args[0], ".xml");
            entities.Save(xmlFile + ".part");
            File.Delete(xmlFile);
            File.Move(xmlFile + ".part", xmlFile);
            return 0;
        }

        /// <summary>
        /// The entities of the ENTITIES section, with the VERTEX entities of a POLYLINE inside it.
        /// </summary>
        private static List<Entity> ReadEntities(string dxfFile)
        {
            string[] lines = File.ReadAllLines(dxfFile);
            List<Entity> entities = new List<Entity>();
            Entity current = null, polyline = null;
            bool inEntities = false;
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                int code = int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture);
                string value = lines[i + 1].Trim();
                if (code == 2 && current?.Type == "SECTION")
                    inEntities = value == "ENTITIES";
                if (code == 0 && value == "ENDSEC")
                    inEntities = false;
                if (code != 0)
                {
                    current?.Codes.Add(new KeyValuePair<int, string>(code, value));
                    continue;
                }
                current = new Entity { Type = value };
                if (!inEntities)
                    continue;
                if (value == "VERTEX" && polyline != null)
                    polyline.Vertices.Add(current);
                else
                {
                    polyline = value == "POLYLINE" ? current : null;
                    entities.Add(current);
                }
            }
            return entities;
        }

        private static IEnumerable<XElement> ToXml(Entity entity)
        {
            switch (entity.Type)
            {
                case "LINE":
                    yield return Line(entity.Number(10), entity.Number(20), entity.Number(11), entity.Number(21));
                    break;
                case "ARC":
                    yield return Arc(entity.Number(10), entity.Number(20), entity.Number(40), entity.Number(50), entity.Number(51));
                    break;
                case "CIRCLE":
                    yield return new XElement("circle",
                        new XElement("center", Point(entity.Number(10), entity.Number(20))),
                        new XElement("radius", Number(entity.Number(40))));
                    break;
                case "LWPOLYLINE":
                    List<double[]> vertices = new List<double[]>();
                    // each vertex starts with its X (10), then its Y (20) and bulge (42)
                    foreach (KeyValuePair<int, string> pair in entity.Codes.Where(c => c.Key == 10 || c.Key == 20 || c.Key == 42))
                    {
                        double value = double.Parse(pair.Value, CultureInfo.InvariantCulture);
                        if (pair.Key == 10)
                            vertices.Add(new[] { value, 0, 0 });
                        else if (vertices.Count > 0)
                            vertices.Last()[pair.Key == 20 ? 1 : 2] = value;
                    }
                    foreach (XElement element in Polyline("LWpolyline", vertices, ((int)entity.Number(70) & 1) == 1))
                        yield return element;
                    break;
                case "POLYLINE":
                    // vertices flagged 16 are spline frame points, not on the curve
                    vertices = entity.Vertices.Where(v => ((int)v.Number(70) & 16) == 0)
                        .Select(v => new[] { v.Number(10), v.Number(20), v.Number(42) }).ToList();
                    foreach (XElement element in Polyline("polyline", vertices, ((int)entity.Number(70) & 1) == 1))
                        yield return element;
                    break;
                case "SPLINE":
                    List<double> xs = entity.Numbers(10).ToList(), ys = entity.Numbers(20).ToList();
                    if (xs.Count == 0)
                        break;
                    yield return new XElement("spline",
                        xs.Select((x, i) => new XElement("controlPoint", Point(x, ys[i]))),
                        entity.Numbers(40).Select(knot => new XElement("knot", Number(knot))),
                        new XElement("degree", (int)entity.Number(71)),
                        new XElement("closed", ((int)entity.Number(70) & 1) == 1));
                    break;
            }
        }

        /// <summary>
        /// A polyline of straight segments as it is; one with bulges as its lines and arcs.
        /// </summary>
        private static IEnumerable<XElement> Polyline(string name, List<double[]> vertices, bool closed)
        {
            if (vertices.All(v => v[2] == 0))
            {
                yield return new XElement(name,
                    vertices.Select(v => new XElement("vertex", Point(v[0], v[1]))),
                    new XElement("closed", closed));
                yield break;
            }
            int segments = closed ? vertices.Count : vertices.Count - 1;
            for (int i = 0; i < segments; i++)
            {
                double[] from = vertices[i], to = vertices[(i + 1) % vertices.Count];
                yield return from[2] == 0 ? Line(from[0], from[1], to[0], to[1]) : BulgeArc(from, to);
            }
        }

        /// <summary>
        /// The arc from one polyline vertex to the next: the bulge is the tangent of a quarter of the
        /// included angle, positive counter-clockwise.
        /// </summary>
        private static XElement BulgeArc(double[] from, double[] to)
        {
            double bulge = from[2];
            double dx = to[0] - from[0], dy = to[1] - from[1];
            double chord = Math.Sqrt(dx * dx + dy * dy);
            double offset = (1 - bulge * bulge) / (4 * bulge); // centre from the chord's mid, in chords, to the left
            double centerX = (from[0] + to[0]) / 2 - dy * offset, centerY = (from[1] + to[1]) / 2 + dx * offset;
            double radius = chord * (1 + bulge * bulge) / (4 * Math.Abs(bulge));
            double fromAngle = Angle(centerX, centerY, from), toAngle = Angle(centerX, centerY, to);
            return bulge > 0 ? Arc(centerX, centerY, radius, fromAngle, toAngle) : Arc(centerX, centerY, radius, toAngle, fromAngle);
        }

        private static double Angle(double centerX, double centerY, double[] point)
        {
            double angle = Math.Atan2(point[1] - centerY, point[0] - centerX) * 180 / Math.PI;
            return angle < 0 ? angle + 360 : angle;
        }

        // DXF.cs reads a line's X both before the comma and one character short of it: a space goes before the comma.
        private static XElement Line(double startX, double startY, double endX, double endY) =>
            new XElement("line",
                new XElement("start", Number(startX) + " ," + Number(startY)),
                new XElement("end", Number(endX) + " ," + Number(endY)));

        private static XElement Arc(double centerX, double centerY, double radius, double startAngle, double endAngle) =>
            new XElement("arc",
                new XElement("center", Point(centerX, centerY)),
                new XElement("radius", Number(radius)),
                new XElement("startAngle", Number(startAngle)),
                new XElement("endAngle", Number(endAngle)));

        private static string Point(double x, double y) => Number(x) + "," + Number(y);

        private static string Number(double value) => value.ToString("R", CultureInfo.InvariantCulture);
    }
}
