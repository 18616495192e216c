/*
 * Imports a DXF drawing as a list of cut events. An external reader turns the DXF into an XML
 * entity list, and that list is parsed into line, arc, circle, polyline and spline events in
 * dxfEvents. The constructor then runs a fixed pipeline in order. It chains events end to start,
 * drops single points and bridges small gaps with lines. It then groups connected runs into
 * contours, gives each contour a nesting level by ray casting, orders contours innermost first
 * with rapids between them, halves every segment and drops empty groups. Failures are stored in
 * error rather than thrown, and callers read the results through the three getters.
 */
using OpenTK.Graphics.ES20;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System;
using System.IO;
using static PlasmaInterconStandalone.Geometry;
using System.Windows.Media.Media3D;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using static PlasmaInterconStandalone.SVG;
using System.Data;
using Point = System.Windows.Point;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Holds the events built from one DXF file together with the error state of that import;
    /// several static stages take a fileType label so their group names read "DXF" or "SVG".
    /// </summary>
    class DXF
    {
        /// <summary>
        /// Start/end pair used only while reading the XML, to spot line entities that repeat
        /// exactly; a line with start and end swapped does not count as a repeat.
        /// </summary>
        private class DXFLine
        {
            public Point Start { get; set; }
            public Point End { get; set; }
        }
        /// <summary>
        /// Center, radius and angle record used only to spot arc entities that repeat exactly; all
        /// four values must match with exact double equality.
        /// </summary>
        private class DXFArc
        {
            public Point Center { get; set; }
            public double Radius { get; set; }
            public double StartAngle { get; set; }
            public double EndAngle { get; set; }
        }
        /// <summary>
        /// Working event list: the Add* methods append to it during parsing, and each constructor
        /// stage then replaces it, which readonly still allows inside the constructor.
        /// </summary>
        private readonly List<Data> dxfEvents = new List<Data>();
        /// <summary>
        /// Upper limit of a gap that FillGaps bridges with a new line; a gap must also exceed
        /// gapToleranceLowerBound to be bridged.
        /// </summary>
        private readonly double gapTolerance;
        /// <summary>
        /// Distance at or below which two points count as the same point when chaining, removing
        /// single points and grouping contours; gaps this small are never bridged.
        /// </summary>
        private readonly double gapToleranceLowerBound;
        /// <summary>
        /// Set only by LoadDXFFile, to the bare temporary file name without a directory; the
        /// parsing constructor leaves it null.
        /// </summary>
        private string dxfFileName;
        /// <summary>
        /// Written by ReadXMLAndPassValues, ParseDXF and the constructor; if the file does not
        /// exist, nothing writes it and it keeps the enum's default value.
        /// </summary>
        private Constants.Errors error;
        /// <summary>
        /// With the default tolerances both at 1e-9, no gap can satisfy gap &lt;= 1e-9 and gap &gt;
        /// 1e-9, so FillGaps adds nothing unless a larger gapTolerance is passed. A missing file
        /// leaves the event list empty.
        /// </summary>
        public DXF(string dxfFileName, double vectorMinimum, double gapTolerance = .000000001, double gapToleranceLowerBound = .000000001)
        {
            this.gapTolerance = gapTolerance; this.gapToleranceLowerBound = gapToleranceLowerBound;
            if (File.Exists(dxfFileName))
            {
                // Parsing fills dxfEvents and sets error; the pipeline below runs only after a
                // parse with no error that produced at least one event.
                ParseDXF(dxfFileName, vectorMinimum);
                if (error != Constants.Errors.NoError)
                    return;
                if (dxfEvents.Count == 0)
                {
                    error = Constants.Errors.DXFEmptyFile;
                    return;
                }
                // Chaining must run before CombineContours, because grouping only joins neighbours
                // in list order and would otherwise split one contour into many groups.
                MakeContinuousCuts();
                dxfEvents = HelperFunctions.RemoveSinglePointsFrom(dxfEvents, this.gapToleranceLowerBound);
                // FillGaps also compares only list neighbours, so it relies on the order
                // MakeContinuousCuts just produced.
                dxfEvents = FillGaps(dxfEvents);
                dxfEvents = CombineContours(dxfEvents, gapToleranceLowerBound, "DXF");
                // Needs the groups from CombineContours, because nesting is computed per
                // Unmodifiable group from its first sub event.
                dxfEvents = CalculateInsideOutsideCuts(dxfEvents);
                // Returns only the groups, each one preceded by a rapid move, so any ungrouped
                // event is dropped here.
                dxfEvents = OrderEventsByStackLevel(dxfEvents, "DXF");
                dxfEvents = SplitEvents(dxfEvents);
                // Runs last so that it sees the rapid/group pairs OrderEventsByStackLevel
                // produced; it removes an empty group together with the rapid before it.
                dxfEvents = RemoveEmptyItems(dxfEvents);
            }
        }
        /// <summary>
        /// Only copies a user-chosen file to a temporary name; no parsing happens, so the event
        /// list stays empty and error keeps its default.
        /// </summary>
        public DXF() { LoadDXFFile(); }
        public String GetDXFName()
        {
            return dxfFileName;
        }
        /// <summary>
        /// Returns the field itself, so changes a caller makes to the list also change this
        /// object's events.
        /// </summary>
        public List<Data> GetEventList()
        {
            return dxfEvents;
        }
        public Constants.Errors GetError()
        {
            return error;
        }
        /// <summary>
        /// Starts the external reader without waiting for it, then polls for its XML output. It
        /// checks up to 50 times, sleeping 400 ms between checks, so it waits at most about 20
        /// seconds. After the last attempt, error keeps whatever the last attempt set.
        /// </summary>
        private void ParseDXF(string dxfFileName, double vectorMinimum)
        {
            // launches the reader_dxf
            LaunchCommandLineApp(dxfFileName);

            // since reader_dxf is being ran in plasma directory ensure current directory is there
            string currentDir = Directory.GetCurrentDirectory();
            // The reader works in the install directory, so relative file names below must resolve
            // there; the previous directory is restored only on the successful path.
            Directory.SetCurrentDirectory(@"C:\Plasma Intercon");

            // adjust file name
            int length = dxfFileName.Length;
            // The output name replaces the last three characters, so "part.dxf" becomes
            // "part.xml"; the rule assumes a three-letter extension.
            String fileName = dxfFileName.Substring(0, length - 3);
            fileName += "xml";

            // wait until the file is created by reader_dxf to proceed
            for (int i = 0; i < 50; ++i)
                if (File.Exists(fileName))
                {
                    // Each attempt clears the list first, because a retry after a partial read
                    // would otherwise append duplicates. An error or an exception, such as reading
                    // the file while it is still being written or a bad number, sleeps and
                    // retries. A clean read deletes both files and stops polling.
                    try
                    {
                        dxfEvents.Clear();
                        ReadXMLAndPassValues(fileName, vectorMinimum);
                        if (error != Constants.Errors.NoError)
                        {
                            System.Threading.Thread.Sleep(400);
                            continue;
                        }
                        File.Delete(dxfFileName);
                        File.Delete(fileName);
                        Directory.SetCurrentDirectory(currentDir);
                        break;
                    }
                    catch { error = Constants.Errors.DXFBadXML; System.Threading.Thread.Sleep(400); continue; }
                }
                else
                    System.Threading.Thread.Sleep(400);
        }
        /// <summary>
        /// Launches the reader_dxf.exe
        /// </summary>
        /// <param name="name">The name of the file for the reader to read</param>
        private static void LaunchCommandLineApp(string name)
        {
            // Start returns at once, without waiting for the reader to finish; ParseDXF's polling
            // covers the time the reader takes.
            var proc = new System.Diagnostics.Process();
            var startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            startInfo.WorkingDirectory = @"C:\Plasma Intercon\";
            startInfo.FileName = Path.Combine(startInfo.WorkingDirectory, "reader_dxf.exe");
            // The name is wrapped in quotes so that a path containing spaces reaches the reader as
            // a single argument.
            startInfo.Arguments = "\"" + name + "\"";
            proc.StartInfo = startInfo;
            proc.Start();
        }
        /// <summary>
        /// Reads the XML file with the data read from the reader_dxf
        /// </summary>
        /// <param name="fileName">file being read</param>
        /// <param name="vectorMinimum">length to round values to</param>
        private void ReadXMLAndPassValues(string fileName, double vectorMinimum)
        {
            // Works in two passes over the loaded document. The first pass deletes repeated line
            // and arc nodes, and the second turns the remaining nodes into events by element name.
            // Exceptions after loading, such as a bad number, are not caught here and reach
            // ParseDXF's catch.
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities named in
            // the XML.
            xmlDoc.XmlResolver = null;
            try
            { xmlDoc.Load(fileName); }
            catch
            {
                // A load failure returns with no events; ParseDXF treats this as a reason to
                // retry.
                error = Constants.Errors.DXFBadXML;
                return;
            }
            // Resets any error left by an earlier failed attempt, so that a successful retry
            // reports success.
            error = Constants.Errors.NoError;
            // Selecting "entities" from the document node matches only a root element of that
            // name, so the list holds zero or one node.
            var entities = xmlDoc.SelectNodes("entities");

            List<DXFLine> DXFlines = new List<DXFLine>();
            List<DXFArc> DXFarcs = new List<DXFArc>();
            // delete duplicate entities
            for (int i = 0; i < entities.Count; i++)
            {
                // RemoveChild shrinks the live ChildNodes list, so j is stepped back to avoid
                // skipping the node that moves into the removed slot.
                for (int j = 0; j < entities[i].ChildNodes.Count; j++)
                {
                    XmlNode node = entities[i].ChildNodes[j];
                    switch (node.Name)
                    {
                        case ("line"):
                            {
                                DXFLine line = new DXFLine();
                                // The duplicate check reads child nodes by position, taking the
                                // first as start and the second as end, each as "x,y" text; the
                                // later pass reads the same nodes by element name.
                                line.Start = new Point(double.Parse(node.ChildNodes[0].InnerText.Split(',')[0]), double.Parse(node.ChildNodes[0].InnerText.Split(',')[1]));
                                line.End = new Point(double.Parse(node.ChildNodes[1].InnerText.Split(',')[0]), double.Parse(node.ChildNodes[1].InnerText.Split(',')[1]));
                                if (DXFlines.Any(obj => obj.Start == line.Start && obj.End == line.End))
                                {
                                    node.ParentNode.RemoveChild(node);
                                    j--;
                                    continue;
                                }
                                else
                                {
                                    DXFlines.Add(line);
                                }
                                break;
                            }

                        case ("arc"):
                            {
                                DXFArc arc = new DXFArc();
                                arc.Center = new Point(double.Parse(node.ChildNodes[0].InnerText.Split(',')[0]), double.Parse(node.ChildNodes[0].InnerText.Split(',')[1]));
                                // Arc children are read by position in the order center, radius,
                                // start angle, end angle.
                                arc.Radius = double.Parse(node.ChildNodes[1].InnerText);
                                arc.StartAngle = double.Parse(node.ChildNodes[2].InnerText);
                                arc.EndAngle = double.Parse(node.ChildNodes[3].InnerText);
                                if (DXFarcs.Any(obj => obj.Center == arc.Center && obj.Radius == arc.Radius && obj.StartAngle == arc.StartAngle && obj.EndAngle == arc.EndAngle))
                                {
                                    node.ParentNode.RemoveChild(node);
                                    j--;
                                    continue;
                                }
                                else
                                {
                                    DXFarcs.Add(arc);
                                }
                                break;
                            }
                    }
                }
            }
            // read the entities from the xml file
            foreach (XmlNode node1 in entities)
            {
                // Elements with any other name are ignored; matched elements are added in document
                // order, which sets the starting order for chaining.
                foreach (XmlNode node in node1.ChildNodes)
                {
                    if (node.Name == ("line"))
                    {
                        double startX = 0, startY = 0, endX = 0, endY = 0;

                        // Values come from the start and end children split around the first
                        // comma; a missing child leaves that point at the origin.
                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            if (node2.Name == "start")
                            {
                                startX = Convert.ToDouble(node2.InnerText.Substring(0, node2.InnerText.IndexOf(",", 0) - 1));
                                startY = Convert.ToDouble(node2.InnerText.Substring(node2.InnerText.IndexOf(",", 0) + 1));
                            }

                            if (node2.Name == "end")
                            {
                                endX = Convert.ToDouble(node2.InnerText.Substring(0, node2.InnerText.IndexOf(",", 0) - 1));
                                endY = Convert.ToDouble(node2.InnerText.Substring(node2.InnerText.IndexOf(",", 0) + 1));
                            }
                        }

                        AddLine(startX, startY, endX, endY);
                    }

                    // The angles are in degrees; AddArc converts them with PI/180.
                    if (node.Name == ("arc"))
                    {
                        double centerX = 0, centerY = 0, radius = 0, startAngle = 0, endAngle = 0;

                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            if (node2.Name == "center")
                            {
                                var split = node2.InnerText.Split(',');
                                centerX = Convert.ToDouble(split[0]);
                                centerY = Convert.ToDouble(split[1]);
                            }

                            if (node2.Name == "radius")
                            {
                                radius = Convert.ToDouble(node2.InnerText);
                            }

                            if (node2.Name == "startAngle")
                            {
                                startAngle = Convert.ToDouble(node2.InnerText);
                            }

                            if (node2.Name == "endAngle")
                            {
                                endAngle = Convert.ToDouble(node2.InnerText);
                            }
                        }


                        AddArc(centerX, centerY, radius, startAngle, endAngle);
                    }

                    // Circles carry only a center and a radius; a missing radius gives a zero-size
                    // circle.
                    if (node.Name == ("circle"))
                    {
                        double centerX = 0, centerY = 0, radius = 0;

                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            if (node2.Name == "center")
                            {
                                var split = node2.InnerText.Split(',');
                                centerX = Convert.ToDouble(split[0]);
                                centerY = Convert.ToDouble(split[1]);
                            }

                            if (node2.Name == "radius")
                            {
                                radius = Convert.ToDouble(node2.InnerText);
                            }
                        }

                        AddCircle(centerX, centerY, radius);
                    }

                    // Both polyline element names are handled alike. Each vertex is
                    // comma-separated text, and only its first two values are used later.
                    // Convert.ToBoolean accepts "True" or "False" in any case and throws on other
                    // text.
                    if (node.Name == ("polyline") || node.Name == "LWpolyline")
                    {
                        List<double[]> vertices = new List<double[]>();
                        bool closed = false;

                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            if (node2.Name == "vertex")
                            {
                                double[] line = Array.ConvertAll(node2.InnerText.Split(','), s => double.Parse(s));
                                vertices.Add(line);
                            }

                            if (node2.Name == "dimension")
                            {
                                Convert.ToInt32(node2.InnerText);
                            }

                            if (node2.Name == "closed")
                            {
                                closed = Convert.ToBoolean(node2.InnerText);
                            }
                        }

                        AddPolyLine(vertices, closed);
                    }

                    // Knots may arrive in one or several knot elements, each holding
                    // comma-separated values, and they are appended in order; a missing degree
                    // stays 0.
                    if (node.Name == ("spline"))
                    {
                        List<double[]> control_points = new List<double[]>();
                        List<double> knotsList = new List<double>();
                        int degree = 0;
                        bool closed = false;

                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            if (node2.Name == "controlPoint")
                            {
                                double[] line = Array.ConvertAll(node2.InnerText.Split(','), s => double.Parse(s));
                                control_points.Add(line);
                            }

                            if (node2.Name == "knot")
                            {
                                foreach (double knot in Array.ConvertAll(node2.InnerText.Split(','), s => double.Parse(s)))
                                    knotsList.Add(knot);
                            }

                            if (node2.Name == "degree")
                            {
                                degree = Convert.ToInt32(node2.InnerText);
                            }

                            if (node2.Name == "closed")
                            {
                                closed = Convert.ToBoolean(node2.InnerText);
                            }
                        }

                        AddSpline(control_points, knotsList, degree, closed);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a line from the given parameters
        /// </summary>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        private void AddLine(double startX, double startY, double endX, double endY)
        {
            // Lines are appended in the order they are read, with no direction change;
            // MakeContinuousCuts reverses them later if needed.
            Data e = HelperFunctions.LineBetweenTwoPoints(new Point(startX, startY), new Point(endX, endY));

            dxfEvents.Add(e);
        }

        /// <summary>
        /// Adds an arc from the given parameters
        /// </summary>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        /// <param name="radius"></param>
        /// <param name="startAngle"></param>
        /// <param name="endAngle"></param>
        private void AddArc(double centerX, double centerY, double radius, double startAngle, double endAngle)
        {
            // A DXF arc is treated as running counter-clockwise from the start angle to the end
            // angle, so the sweep is end minus start.
            Data e = new Data
            {
                Type = Data.Shape.Arc,
                PostComment = "--- Arc CCW ---",
                KerfOff = "Center",
                LeadInDir = Constants.Direction.CW,
                ArcCentX = centerX,
                ArcCentY = centerY,
                ArcAngle = endAngle - startAngle,
                ArcRad = radius,
                CutDir = Constants.Direction.CCW, // counter-clockwise
            };
            // Brings a negative sweep into range, so start 350 and end 10 give -340 + 360 = 20
            // degrees.
            if (e.ArcAngle < 0)
                e.ArcAngle += 360;
            // Marks sweeps of 180 degrees or less; ArcCalc uses this flag to pick the minor or the
            // major arc between the same endpoints.
            e.ArcAngleLess = e.ArcAngle <= 180 ? "YES" : "NO";

            // determine start and end point
            e.StartX = e.ShadowStartX = e.ArcCentX + e.ArcRad * Math.Cos(startAngle * Math.PI / 180);
            e.StartY = e.ShadowStartY = e.ArcCentY + e.ArcRad * Math.Sin(startAngle * Math.PI / 180);
            e.EndX = e.ShadowEndX = e.ArcCentX + e.ArcRad * Math.Cos(endAngle * Math.PI / 180);
            e.EndY = e.ShadowEndY = e.ArcCentY + e.ArcRad * Math.Sin(endAngle * Math.PI / 180);

            // calculate the mid of the arc
            (var normalCompensation, var rCompensation, _, var midPoint) = ArcCalc.EPandRValues(e.ArcRad, new Point(e.ShadowStartX, e.ShadowStartY), new Point(e.ShadowEndX, e.ShadowEndY), e.CutDir, e.ArcAngleLess);
            e.ArcMidX = midPoint.X;
            e.ArcMidY = midPoint.Y;

            // The last argument is false because the arc is counter-clockwise; FlipArc passes
            // CutDir == CW when it rebuilds these points.
            e.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(e.ArcCentX, e.ArcCentY), new Point(e.ShadowStartX, e.ShadowStartY), new Point(e.ShadowEndX, e.ShadowEndY), e.ArcRad, e.ArcAngle, false);

            dxfEvents.Add(e);
        }
        /// <summary>
        /// Adds a circle from the given parameters
        /// </summary>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        /// <param name="radius"></param>
        private void AddCircle(double centerX, double centerY, double radius)
        {
            // A circle is stored as a center, a diameter and a clockwise direction, with start and
            // end at the same point.
            Data e = new Data
            {
                Type = Data.Shape.Circ,
                PostComment = "--- Center Circ Frame ---",
                KerfOff = "Center",
                LeadInDir = Constants.Direction.CW,
                CircFrameCentX = centerX,
                CircFrameCentY = centerY,
                CircFrameDia = radius * 2,
                FrameType = Constants.FrameTypes.Center,
                CutDir = Constants.Direction.CW // clockwise
            };

            // Start and end sit at the top of the circle, so center (5,5) with diameter 4 gives
            // (5,7).
            e.EndX = e.ShadowEndX = e.ShadowStartX = e.StartX = e.CircFrameCentX;
            e.EndY = e.ShadowEndY = e.ShadowStartY = e.StartY = e.CircFrameCentY + .5 * e.CircFrameDia;

            // The full 360-degree sweep and the true flag match the clockwise direction set above.
            e.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(e.CircFrameCentX, e.CircFrameCentY), new Point(e.ShadowStartX, e.ShadowStartY), new Point(e.ShadowEndX, e.ShadowEndY), radius, 360, true);

            dxfEvents.Add(e);
        }
        /// <summary>
        /// Adds a polyline from the given parameters
        /// </summary>
        /// <param name="vertices">polyline vertices</param>
        /// <param name="closed">state of the shape</param>
        private void AddPolyLine(List<double[]> vertices, bool closed)
        {
            // Each pair of consecutive vertices becomes one line, and closed adds a line from the
            // last vertex back to the first. An empty vertex list adds nothing. A single closed
            // vertex adds a zero-length line from that vertex to itself.
            Point? firstPoint = null, previousPoint = null;
            foreach (var vert in vertices)
            {
                var currentPoint = new Point(vert[0], vert[1]);

                if (firstPoint == null)
                {
                    firstPoint = currentPoint;
                }
                if (previousPoint != null)
                {
                    netDxf.Entities.Line dxfLine = new netDxf.Entities.Line();
                    dxfLine.StartPoint = new netDxf.Vector3(previousPoint.Value.X, previousPoint.Value.Y, 0);
                    dxfLine.EndPoint = new netDxf.Vector3(currentPoint.X, currentPoint.Y, 0);
                    AddLine(previousPoint.Value.X, previousPoint.Value.Y, currentPoint.X, currentPoint.Y);
                }
                previousPoint = currentPoint;
            }
            if (previousPoint != null && closed)
            {
                netDxf.Entities.Line dxfLine = new netDxf.Entities.Line();
                dxfLine.StartPoint = new netDxf.Vector3(previousPoint.Value.X, previousPoint.Value.Y, 0);
                dxfLine.EndPoint = new netDxf.Vector3(firstPoint.Value.X, firstPoint.Value.Y, 0);
                AddLine(previousPoint.Value.X, previousPoint.Value.Y, firstPoint.Value.X, firstPoint.Value.Y);
            }
        }
        /// <summary>
        /// Adds a spline from the given parameters
        /// </summary>
        /// <param name="control_points"></param>
        /// <param name="knotsList"></param>
        /// <param name="degree"></param>
        /// <param name="closed"></param>
        private void AddSpline(List<double[]> control_points, List<double> knotsList, int degree, bool closed)
        {
            // Control points are read as x,y, with any third value dropped, and are converted into
            // a spline whose points are then read as cubic pieces below.
            List<Point> controlPointsList = new List<Point>();
            for (int i = 0; i < control_points.Count; i++)
            {
                controlPointsList.Add(new Point(control_points[i][0], control_points[i][1]));
            }
            BSpline s = new BSpline(controlPointsList, knotsList, Convert.ToInt32(degree));
            s.ConvertToBezierFriendlySpline();

            var firstPoint = s.ControlPoints[0];
            var previousPoint = firstPoint;

            // Runs only when the knot at index knotsList.Count - 1 equals 1. A run of four equal
            // points is stepped over as a whole. Otherwise a point equal to the next one is
            // removed, and the catch lets the pair check still run where i + 3 is past the end.
            if (s.Knots[knotsList.Count - 1] == 1)
            {
                for (int i = 0; i < s.ControlPoints.Count - 1;)
                {
                    try
                    {
                        if (s.ControlPoints[i] == s.ControlPoints[i + 1] && s.ControlPoints[i] == s.ControlPoints[i + 2] && s.ControlPoints[i] == s.ControlPoints[i + 3])
                        {
                            i = i + 4;
                            continue;
                        }
                    }
                    catch { }
                    if (s.ControlPoints[i] == s.ControlPoints[i + 1])
                    {
                        s.ControlPoints.Remove(s.ControlPoints[i]);
                        i++;
                    }
                    else
                        i++;
                }

            }

            // Reads the points in strides of 3, with each piece going from previousPoint through
            // points i and i+1 to point i+2. For example, 7 points give pieces 0-1-2-3 and
            // 3-4-5-6, and the loop stops at i = 7.
            for (int i = 1; i < (s.ControlPoints.Count - 2); i += 3)
            {
                Line2D pointLine = new Line2D
                {
                    p1 = previousPoint,
                    p2 = s.ControlPoints[(i + 2)]
                };
                // When both inner control points lie on the chord from the piece's start to its
                // end, a plain line is emitted instead of a Bezier; the two checks use different
                // tolerances.
                if (TG_PointOnLine(pointLine, s.ControlPoints[(i)], .0001) && TG_PointOnLine(pointLine, s.ControlPoints[i + 1], .000000001))
                {
                    dxfEvents.Add(HelperFunctions.LineBetweenTwoPoints(previousPoint, s.ControlPoints[(i + 2)]));
                }
                else
                {
                    dxfEvents.Add(HelperFunctions.CreateBezierEvent(new List<Point> { previousPoint, s.ControlPoints[i], s.ControlPoints[i + 1], s.ControlPoints[i + 2] }));
                }

                previousPoint = s.ControlPoints[i + 2];
            }
            // Closing adds a straight line from the last piece's end back to the first control
            // point.
            if (closed)
                dxfEvents.Add(HelperFunctions.LineBetweenTwoPoints(previousPoint, firstPoint));
        }
        /// <summary>
        /// Opens a dxf file for editing
        /// </summary>
        public void LoadDXFFile()
        {
            // file dialogue to select stock sheet
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // Restricts the dialog to .dxf files; on cancel, dxfFileName stays null.
            dlg.DefaultExt = ".dxf"; // Default file extension
            dlg.Filter = "dxf files (.dxf)|*.dxf"; // Filter files by extension
            bool? result = dlg.ShowDialog();
            try
            {
                if (result.Value)
                {
                    String fileName = dlg.FileName;
                    // The copy goes into the reader's directory under "temp_dxf_N.dxf", with N
                    // from 0 to 999999. File.Copy does not overwrite, so a name clash throws, and
                    // the message box reports it.
                    string currentDir = @"C:\Plasma Intercon\";
                    Random rand = new Random();
                    string tempName = "temp_dxf_" + rand.Next(0, 1000000).ToString() + ".dxf";
                    File.Copy(fileName, currentDir + tempName);
                    // Only the bare name is kept, so a later parse must run with the reader's
                    // directory as the base for relative paths.
                    dxfFileName = tempName;
                }
            }
            catch (Exception ex)
            {
                new PlasmaInterconStandalone.MessageBox.RYOMessageBox(ex.Message).ShowDialog();
            }
        }
        /// <summary>
        /// Attempts to make all of the events connect to eachother
        /// </summary>
        private void MakeContinuousCuts()
        {
            // Chains events greedily. For each event i it takes the first later event that starts
            // where i ends and moves it to i+1. Failing that, it takes the first later arc or line
            // that ends there, reverses it and moves it. Other shapes are never reversed, and
            // events before i are never reattached.
            for (int i = 0; i < dxfEvents.Count; i++)
                for (int j = i + 1; j < dxfEvents.Count; j++)
                {
                    if (Geometry.PointsEqual(new Point(dxfEvents[i].ShadowEndX, dxfEvents[i].ShadowEndY), new Point(dxfEvents[j].ShadowStartX, dxfEvents[j].ShadowStartY), gapToleranceLowerBound))
                    {
                        MoveItem(j, i + 1);
                        break;
                    }
                    else if (dxfEvents[j].Type == Data.Shape.Arc && Geometry.PointsEqual(new Point(dxfEvents[i].ShadowEndX, dxfEvents[i].ShadowEndY), new Point(dxfEvents[j].ShadowEndX, dxfEvents[j].ShadowEndY), gapToleranceLowerBound))
                    {
                        // Example: A runs (0,0)-(1,0) and arc B ends at (1,0); B is reversed so
                        // that it starts at (1,0), and it then follows A.
                        FlipArc(j);
                        MoveItem(j, i + 1);
                        break;
                    }
                    else if (dxfEvents[j].Type == Data.Shape.Line && Geometry.PointsEqual(new Point(dxfEvents[i].ShadowEndX, dxfEvents[i].ShadowEndY), new Point(dxfEvents[j].ShadowEndX, dxfEvents[j].ShadowEndY), gapToleranceLowerBound))
                    {
                        FlipStartandEndAt(j);
                        // A reversed line points the other way, so its stored angle is recomputed
                        // from the new start and end.
                        dxfEvents[j].Angle = Geometry.Angle(1, new Point(dxfEvents[j].ShadowStartX, dxfEvents[j].ShadowStartY),
                            new Point(dxfEvents[j].ShadowEndX, dxfEvents[j].ShadowEndY));
                        MoveItem(j, i + 1);
                        break;
                    }

                }
        }
        /// <summary>
        /// Move an event by an index
        /// </summary>
        /// <param name="oldIndex">index of event</param>
        /// <param name="newIndex">new index</param>
        private void MoveItem(int oldIndex, int newIndex)
        {
            // The moved event is replaced by a clone, and the list slot holds a different object
            // afterwards. Callers pass oldIndex > newIndex, so removing first does not shift the
            // insert position.
            var temp = dxfEvents[oldIndex].Clone();
            dxfEvents.RemoveAt(oldIndex);
            dxfEvents.Insert(newIndex, temp);
        }
        /// <summary>
        /// Switches the start and end of a cut
        /// </summary>
        /// <param name="index">index of event within the dxfEvent list</param>
        private void FlipStartandEndAt(int index)
        {
            // All eight locals refer to the same Data object, so every assignment below writes to
            // that one event.
            Data r1 = dxfEvents[index], r2 = dxfEvents[index], r3 = dxfEvents[index], r4 = dxfEvents[index], r5 = dxfEvents[index], r6 = dxfEvents[index], r7 = dxfEvents[index], r8 = dxfEvents[index];
            // All four old end and start values are captured before any write, because setting
            // StartX first would otherwise lose the old start needed for the end.
            double realX1 = dxfEvents[index].EndX, realY1 = dxfEvents[index].EndY, shadowX1 = dxfEvents[index].ShadowEndX, shadowY1 = dxfEvents[index].ShadowEndY,
                realX2 = dxfEvents[index].StartX, realY2 = dxfEvents[index].StartY, shadowX2 = dxfEvents[index].ShadowStartX, shadowY2 = dxfEvents[index].ShadowStartY;

            r1.StartX = realX1; r2.StartY = realY1; r3.ShadowStartX = shadowX1; r4.ShadowStartY = shadowY1;
            r5.EndX = realX2; r6.EndY = realY2; r7.ShadowEndX = shadowX2; r8.ShadowEndY = shadowY2;
        }
        /// <summary>
        /// Switches the start and end of an arc
        /// </summary>
        /// <param name="indexOfArc">The index of the arc within dxfEvents</param>
        private void FlipArc(int indexOfArc)
        {
            // Swapping the endpoints and toggling the direction traces the same arc backwards. The
            // sweep and midpoint stay the same, and only the Bezier points are rebuilt for the new
            // direction.
            FlipStartandEndAt(indexOfArc);
            if (dxfEvents[indexOfArc].CutDir == Constants.Direction.CW)
                dxfEvents[indexOfArc].CutDir = Constants.Direction.CCW;
            else
                dxfEvents[indexOfArc].CutDir = Constants.Direction.CW;
            dxfEvents[indexOfArc].EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(dxfEvents[indexOfArc].ArcCentX, dxfEvents[indexOfArc].ArcCentY), new Point(dxfEvents[indexOfArc].ShadowStartX, dxfEvents[indexOfArc].ShadowStartY), new Point(dxfEvents[indexOfArc].ShadowEndX, dxfEvents[indexOfArc].ShadowEndY), dxfEvents[indexOfArc].ArcRad, dxfEvents[indexOfArc].ArcAngle, dxfEvents[indexOfArc].CutDir == Constants.Direction.CW);
        }
        /// <summary>
        /// Fills gaps by adding a line between
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<Data> FillGaps(List<Data> data)
        {
            // Bridges a gap between list neighbours with a new line when the gap is above the
            // lower bound and at most gapTolerance. For example, with tolerance 0.01 a gap of
            // 0.005 gets a line. The inserted line ends exactly at the next start, so the next
            // step measures 0 and adds nothing. The passed list is changed and returned.
            for (int i = 0; i < data.Count - 1; i++)
            {
                int j = i + 1;
                double gap = Geometry.LineLength(new Point(data[i].ShadowEndX, data[i].ShadowEndY),
                    new Point(data[j].ShadowStartX, data[j].ShadowStartY));
                if (gap <= gapTolerance && gap > gapToleranceLowerBound)
                {
                    Data line = HelperFunctions.LineBetweenTwoPoints(new Point(data[i].ShadowEndX, data[i].ShadowEndY),
                        new Point(data[j].ShadowStartX, data[j].ShadowStartY));
                    data.Insert(i + 1, line);
                }
            }
            return data;
        }
        /// <summary>
        /// Combine cuts that might be separate except that without having cuts touce, won't cut out
        /// </summary>
        /// <param name="data"></param>
        /// <param name="gapTolerance"></param>
        /// <param name="fileType">The name of the file calling it (i.e. DXF etc.)</param>
        /// <returns></returns>
        public static List<Data> CombineContours(List<Data> data, double gapTolerance, string fileType)
        {
            // Cuts the ordered list into runs in which each end meets the next start, and wraps
            // each run in a group. For A,B,C with only A-B touching, the result is group(A,B) and
            // group(C). An empty list gives no groups. Whether the last event meets the first is
            // not checked.
            List<Data> combinedData = new List<Data>();
            List<Data> mergedData = new List<Data>();
            if (data.Count == 1)
                combinedData.Add(CreateDXFSVGGroup(fileType, new List<Data> { data[0] }));
            for (int i = 0; i < data.Count - 1; i++)
            {
                mergedData.Add(data[i]);
                if (!Geometry.PointsEqual(new Point(data[i].ShadowEndX, data[i].ShadowEndY),
                    new Point(data[i + 1].ShadowStartX, data[i + 1].ShadowStartY), gapTolerance))
                {
                    // ToList copies the run, so clearing mergedData afterwards does not empty the
                    // group that was just added.
                    combinedData.Add(CreateDXFSVGGroup(fileType, mergedData.ToList()));
                    mergedData.Clear();
                    if (i == data.Count - 2)
                        combinedData.Add(CreateDXFSVGGroup(fileType, new List<Data> { data[i + 1] }));
                }
                else if (i == data.Count - 2)
                {
                    mergedData.Add(data[i + 1]);
                    combinedData.Add(CreateDXFSVGGroup(fileType, mergedData.ToList()));
                }
            }
            return combinedData;
        }
        /// <summary>
        /// Helper function to create dxf or svg groups
        /// </summary>
        /// <param name="fileType">File type of the file that the group was created by</param>
        /// <param name="subEvents">The list of events inside of the group</param>
        /// <returns>The final event</returns>
        private static Data CreateDXFSVGGroup(string fileType, List<Data> subEvents)
        {
            // Groups are marked Unmodifiable; later stages find contours by this type and ignore
            // everything else.
            Data mergedEvent = new Data
            {
                Type = Data.Shape.Unmodifiable,
                PostComment = "--- " + fileType + " Import ---",
                KerfOff = "Center",
                SubEvents = subEvents
            };
            mergedEvent.CutDir = Geometry.DetermineCutDirectionOfSubEvents(mergedEvent);
            return mergedEvent;
        }
        /// <summary>
        /// Adds a "StackLevel" attribute for all dxfEvents of type unmodifiable
        /// StackLevel: 0 === outermost cut, 
        /// StackLevel: # ===  # + 1, etc.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<Data> CalculateInsideOutsideCuts(List<Data> data)
        {
            // Casts a horizontal ray from the start of each group's first sub event toward x =
            // 100000. The nesting level is the number of other groups the ray crosses an odd
            // number of times, so a hole inside one outline gets 1. Every group needs at least one
            // sub event.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].Type == Data.Shape.Unmodifiable)
                {
                    data[i].StackLevel = 0;
                    List<Data> otherUninmodifiableData = new List<Data>();
                    // Copies all events that are of Unmodifiable, excluding the current one that we're looking at
                    for (int j = 0; j < data.Count; j++)
                    {
                        // Compares references, so only the group being measured is excluded, even
                        // when another group has equal values.
                        if (data[j] != data[i] && data[j].Type == Data.Shape.Unmodifiable)
                            otherUninmodifiableData.Add(data[j].Clone());
                    }
                    Geometry.Line2D line = new Geometry.Line2D
                    {
                        p1 = new Point(data[i].SubEvents[0].ShadowStartX, data[i].SubEvents[0].ShadowStartY),
                        p2 = new Point(100000, data[i].SubEvents[0].ShadowStartY)
                    };
                    data[i].StackLevel = CalculateStackLevel(line, otherUninmodifiableData);
                    // Sub events get their group's level, so it survives SplitEvents, which copies
                    // StackLevel onto the halves it builds.
                    for (int j = 0; j < data[i].SubEvents.Count; j++)
                    {
                        data[i].SubEvents[j].StackLevel = data[i].StackLevel;
                    }
                }
            }
            return data;
        }
        /// <summary>
        /// Calculates the interior/exterior of a given cut
        /// </summary>
        /// <param name="line">Line from zero pont to a point outside of the sheet</param>
        /// <param name="data">A "global" list of events</param>
        /// <returns>The stack level of the cut</returns>
        public static int CalculateStackLevel(Geometry.Line2D line, List<Data> data)
        {
            // Collects the points where the ray meets each group's sub events, then counts the
            // groups hit an odd number of times. For example, a group hit 3 times adds 1 and a
            // group hit 2 times adds 0. Shapes outside the cases below add no hits.
            int stackLevel = 0;
            List<Geometry.Intersection> intersectionPointList = new List<Geometry.Intersection>();
            List<Data> uninmodifiableData = data.FindAll(obj => obj.Type == Data.Shape.Unmodifiable);
            // Calculates the number of intersections
            for (int i = 0; i < uninmodifiableData.Count; i++)
            {
                // Each hit records its position in uninmodifiableData as Index and the sub event
                // as SubIndex; both are used to look the event up again below.
                List<Geometry.Intersection> a = Geometry.CalculateIntersectionsBetweenLineAndEvent(line, uninmodifiableData[i], i, -1);
                for (int j = 0; j < a.Count; j++)
                {
                    Geometry.Intersection currIntr = a[j];
                    Data currIntrSubEvent = uninmodifiableData[currIntr.Index].SubEvents[currIntr.SubIndex];
                    // A point shared by two sub events of the same group is reported twice, and
                    // only the first report is kept, so one vertex counts once.
                    if (!intersectionPointList.Any(obj => obj.Index == currIntr.Index && obj.Point == currIntr.Point))
                    {
                        switch (currIntrSubEvent.Type)
                        {
                            case Data.Shape.Line:
                            case Data.Shape.Bezier:
                                {
                                    // Neighbours wrap around the group, so the sub event before
                                    // the first one is the last one, as for a closed contour.
                                    Data prevEvent = uninmodifiableData[currIntr.Index].SubEvents[currIntr.SubIndex == 0 ? uninmodifiableData[currIntr.Index].SubEvents.Count - 1 : currIntr.SubIndex - 1];
                                    Data nextEvent = uninmodifiableData[currIntr.Index].SubEvents[currIntr.SubIndex == uninmodifiableData[currIntr.Index].SubEvents.Count - 1 ? 0 : currIntr.SubIndex + 1];
                                    // Checks if the intersection point of the whole line and the sub line
                                    if (Geometry.PointsEqual(currIntr.Point, new Point(currIntrSubEvent.ShadowStartX, currIntrSubEvent.ShadowStartY), .0001))
                                    {
                                        Point prevEventPoint, nextEventPoint;
                                        if (prevEvent.Type == Data.Shape.Line)
                                        {
                                            prevEventPoint = new Point(prevEvent.ShadowStartX, prevEvent.ShadowStartY);
                                        }
                                        else
                                        {
                                            // For a curve, a point just before its end, at time 1
                                            // minus the tolerance, stands in for its direction
                                            // into the vertex.
                                            prevEventPoint = Geometry.CalculatePointAlongEventAtTime(prevEvent, 1 - MainWindow.mainWindow.context.SVGBezierCurveTolerance);
                                        }
                                        if (currIntrSubEvent.Type == Data.Shape.Line)
                                        {
                                            nextEventPoint = new Point(currIntrSubEvent.ShadowEndX, currIntrSubEvent.ShadowEndY);
                                        }
                                        else
                                        {
                                            nextEventPoint = Geometry.CalculatePointAlongEventAtTime(currIntrSubEvent, MainWindow.mainWindow.context.SVGBezierCurveTolerance);
                                        }

                                        if (Geometry.CalculateInteriorAngle(currIntr.Point, line.p1, prevEventPoint, nextEventPoint))
                                            intersectionPointList.Add(currIntr);
                                    }
                                    else if (Geometry.PointsEqual(currIntr.Point, new Point(currIntrSubEvent.ShadowEndX, currIntrSubEvent.ShadowEndY), .0001))
                                    {
                                        Point prevEventPoint, nextEventPoint;
                                        if (currIntrSubEvent.Type == Data.Shape.Line)
                                        {
                                            prevEventPoint = new Point(currIntrSubEvent.ShadowStartX, currIntrSubEvent.ShadowStartY);
                                        }
                                        else
                                        {
                                            prevEventPoint = Geometry.CalculatePointAlongEventAtTime(currIntrSubEvent, 1 - MainWindow.mainWindow.context.SVGBezierCurveTolerance);
                                        }
                                        if (nextEvent.Type == Data.Shape.Line)
                                        {
                                            nextEventPoint = new Point(nextEvent.ShadowEndX, nextEvent.ShadowEndY);
                                        }
                                        else
                                        {
                                            nextEventPoint = Geometry.CalculatePointAlongEventAtTime(nextEvent, MainWindow.mainWindow.context.SVGBezierCurveTolerance);
                                        }

                                        if(Geometry.CalculateInteriorAngle(currIntr.Point, line.p1, prevEventPoint, nextEventPoint))
                                            intersectionPointList.Add(currIntr);
                                    }
                                    else if(currIntrSubEvent.Type == Data.Shape.Bezier)
                                    {
                                        intersectionPointList.Add(currIntr);
                                    }
                                    else
                                    {
                                        intersectionPointList.Add(currIntr);
                                    }
                                }
                                break;
                            case Data.Shape.Arc:
                            case Data.Shape.Circ:
                                {
                                    // A circle is turned into an arc so that one tangent test
                                    // covers both shapes.
                                    Data arcEvent = currIntrSubEvent.Type == Data.Shape.Circ ? Transform.ConvertCircToArc(currIntrSubEvent) : currIntrSubEvent;
                                    // A line that only touches the arc tangentially does not count as crossing it
                                    if (Math.Round(Geometry.DistanceBetweenLineAndPoint(line, new Point(arcEvent.ArcCentX, arcEvent.ArcCentY)), 4) != Math.Round(arcEvent.ArcRad, 4))
                                        intersectionPointList.Add(currIntr);
                                }
                                break;
                            // Here continue skips to the next hit, so rectangles never add to the
                            // count.
                            case Data.Shape.Rect: continue;
                        }
                    }
                }
            }
            // Get the unique index numbers
            var uniqueEvents = intersectionPointList.Select(obj => obj.Index).Distinct().ToList();
            for(int i = 0; i < uniqueEvents.Count;i++)
            {
                int intersectionsPerIndex = intersectionPointList.FindAll(obj => obj.Index == uniqueEvents[i]).Count();
                stackLevel += intersectionsPerIndex % 2;
            }
            return stackLevel;
        }
        /// <summary>
        /// Orders the stack level by distance to previous
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<Data> OrderEventsByStackLevel(List<Data> data, string fileType)
        {
            // Works from the deepest level down to 0, so inner contours come before the outlines
            // around them. Within a level it always takes the group whose first start is nearest
            // the current position, starting from the origin. Only groups and their leading rapids
            // are returned. LINQ Max throws on an empty list.
            Point currentLocation = new Point(0, 0);
            List<Data> dataList = new List<Data>();
            // Iterates over and orders based on distance to previous location
            for (int k = data.Max(obj => obj.StackLevel); k >= 0; k--)
            {
                List<Data> dataWithStackLevel = data.FindAll(obj => obj.StackLevel == k && obj.Type == Data.Shape.Unmodifiable);
                while (dataWithStackLevel.Count > 0)
                {
                    // Uses a strict comparison, so on equal distances the later group in the list
                    // wins.
                    Data min = dataWithStackLevel.Aggregate((obj, nextObj) =>
                        Geometry.LineLength(currentLocation, new Point(obj.SubEvents[0].ShadowStartX, obj.SubEvents[0].ShadowStartY)) <
                        Geometry.LineLength(currentLocation, new Point(nextObj.SubEvents[0].ShadowStartX, nextObj.SubEvents[0].ShadowStartY))
                        ? obj : nextObj);
                    // Names count the groups already emitted, so groups are numbered 1, 2, 3 in
                    // output order.
                    if (fileType.Equals("DXF"))
                        min.GroupName = "DXF Group " + (dataList.FindAll(obj => obj.Type == Data.Shape.Unmodifiable).Count + 1);
                    else
                        min.GroupName = "SVG Group " + (dataList.FindAll(obj => obj.Type == Data.Shape.Unmodifiable).Count + 1);
                    dataList.Add(HelperFunctions.RapidBetweenTwoPoints(currentLocation, new Point(min.SubEvents[0].ShadowStartX, min.SubEvents[0].ShadowStartY)));
                    dataList.Add(min);
                    dataWithStackLevel.Remove(min);
                    // The next search starts from where this group's last sub event ends.
                    currentLocation = new Point(min.SubEvents[min.SubEvents.Count - 1].ShadowEndX, min.SubEvents[min.SubEvents.Count - 1].ShadowEndY);
                }
            }
            return dataList;
        }

        /// <summary>
        /// Expects the rapid/group pairs from OrderEventsByStackLevel. When the item after i is a
        /// group with no sub events, both i and that group are skipped. For example, [rapid, empty,
        /// rapid, group] keeps [rapid, group]. Kept items are clones. The final item is kept only
        /// if it is a non-empty group, and an empty list makes data[-1] throw.
        /// </summary>
        public static List<Data> RemoveEmptyItems(List<Data> data)
        {
            List<Data> newData = new List<Data>();
            int i = 0;
            while (i < data.Count - 1)
            {
                if (data[i + 1].Type == Data.Shape.Unmodifiable && data[i + 1].SubEvents.Count == 0)
                {
                    i = i + 2;
                }
                else
                {
                    newData.Add(data[i].Clone());
                    i++;
                }
            }
            if (data[data.Count - 1].Type == Data.Shape.Unmodifiable && data[data.Count - 1].SubEvents.Count != 0)
            {
                newData.Add(data[data.Count - 1].Clone());
            }
            return newData;
        }

        /// <summary>
        /// Splits lines and arcs that have clean points in them into more sub cuts
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<Data> SplitEvents(List<Data> data)
        {
            // Halves every line, arc and Bezier, recursing into groups, so each cut becomes two
            // sub cuts that meet at its midpoint.
            List<Data> splitList = new List<Data>();

            for (int i = 0; i < data.Count; i++)
            {
                Data curr = data[i].Clone();

                // Support infinite layers of depth
                if (curr.SubEvents.Count > 0)
                {
                    // The list InlineSubEvents returns for this group is split recursively and
                    // becomes its new sub events; the group itself then reaches the default case
                    // unchanged.
                    List<Data> subEventsForSubIndex = SplitEvents(HelperFunctions.InlineSubEvents(new List<Data>() { curr }));
                    curr.SubEvents = subEventsForSubIndex;
                }
                switch (curr.Type)
                {
                    case Data.Shape.Line:
                        {
                            // Splits at the midpoint, so (0,0)-(4,2) gives (0,0)-(2,1) and
                            // (2,1)-(4,2). Both halves are clones, so they keep every other field,
                            // including StackLevel.
                            Point middlePoint = new Point((curr.ShadowStartX + curr.ShadowEndX) / 2, (curr.ShadowStartY + curr.ShadowEndY) / 2);
                            Data A = curr.Clone();
                            Data B = curr.Clone();

                            A.EndX = A.ShadowEndX = B.ShadowStartX = B.StartX = middlePoint.X;
                            A.EndY = A.ShadowEndY = B.ShadowStartY = B.StartY = middlePoint.Y;

                            splitList.Add(A);
                            splitList.Add(B);
                            break;
                        }
                    case Data.Shape.Arc:
                        {
                            // Finds a three-point midpoint for each half, first start to midpoint
                            // and then midpoint to end, using the stored arc midpoint and center.
                            var epAndRA = ArcCalc.CPandEPValues(new Point(curr.ShadowStartX, curr.ShadowStartY), new Point(curr.ArcCentX, curr.ArcCentY), new Point(curr.ArcMidX, curr.ArcMidY), curr.CutDir);
                            var epAndRB = ArcCalc.CPandEPValues(new Point(curr.ArcMidX, curr.ArcMidY), new Point(curr.ArcCentX, curr.ArcCentY), new Point(curr.ShadowEndX, curr.ShadowEndY), curr.CutDir);
                            // If either calculation reports a nonzero status, the arc is kept
                            // whole.
                            if (epAndRA.status != 0 || epAndRB.status != 0)
                            {
                                splitList.Add(data[i]);
                                break;
                            }

                            // Each half is rebuilt from its start, middle and end points, so it
                            // gets fresh arc values; the level is copied across.
                            Data aPart = SVG.BuildArc(new Point(curr.ShadowStartX, curr.ShadowStartY), epAndRA.arc3PtMidPoint, new Point(curr.ArcMidX, curr.ArcMidY));
                            Data bPart = SVG.BuildArc(new Point(curr.ArcMidX, curr.ArcMidY), epAndRB.arc3PtMidPoint, new Point(curr.ShadowEndX, curr.ShadowEndY));

                            aPart.StackLevel = curr.StackLevel;
                            bPart.StackLevel = curr.StackLevel;
                            splitList.Add(aPart);
                            splitList.Add(bPart);
                            break;
                        }
                    case Data.Shape.Bezier:
                        {
                            if (curr.Degree == 3)
                            {
                                // Splits the cubic at t = 0.5 by repeated averaging, treating the
                                // stored points as the two inner controls followed by the end. For
                                // (0,0),(0,2),(2,2),(2,0), the split point comes out as (1,1.5).
                                Point firstMidPoint = new Point((curr.EventBezierPoints[0].X + curr.EventBezierPoints[1].X) / 2, (curr.EventBezierPoints[0].Y + curr.EventBezierPoints[1].Y) / 2);
                                Point secondMidPoint = new Point((curr.ShadowStartX + curr.EventBezierPoints[0].X) / 2, (curr.ShadowStartY + curr.EventBezierPoints[0].Y) / 2);
                                Point thirdMidPoint = new Point((curr.EventBezierPoints[1].X + curr.EventBezierPoints[2].X) / 2, (curr.EventBezierPoints[1].Y + curr.EventBezierPoints[2].Y) / 2);
                                Point fourthMidPoint = new Point((secondMidPoint.X + firstMidPoint.X) / 2, (secondMidPoint.Y + firstMidPoint.Y) / 2);
                                Point fifthMidPoint = new Point((firstMidPoint.X + thirdMidPoint.X) / 2, (firstMidPoint.Y + thirdMidPoint.Y) / 2);
                                Point sixthMidPoint = new Point((fourthMidPoint.X + fifthMidPoint.X) / 2, (fourthMidPoint.Y + fifthMidPoint.Y) / 2);

                                Data LeftCut = HelperFunctions.CreateBezierEvent(new List<Point>() { new Point(curr.ShadowStartX, curr.ShadowStartY), secondMidPoint, fourthMidPoint, sixthMidPoint });
                                Data RightCut = HelperFunctions.CreateBezierEvent(new List<Point>() { sixthMidPoint, fifthMidPoint, thirdMidPoint, new Point(curr.ShadowEndX, curr.ShadowEndY) });

                                LeftCut.StackLevel = curr.StackLevel;
                                RightCut.StackLevel = curr.StackLevel;
                                splitList.Add(LeftCut);
                                splitList.Add(RightCut);
                            }
                            else
                            {
                                // Splits a quadratic at t = 0.5 the same way. For example, start
                                // (0,0), control (1,2) and end (2,0) give the split point (1,1).
                                Point middlept1 = new Point((curr.ShadowStartX + curr.EventBezierPoints[0].X) / 2, (curr.ShadowStartY + curr.EventBezierPoints[0].Y) / 2);
                                Point middlept2 = new Point((curr.EventBezierPoints[0].X + curr.EventBezierPoints[1].X) / 2, (curr.EventBezierPoints[0].Y + curr.EventBezierPoints[1].Y) / 2);

                                Point middlePoint = new Point((middlept1.X + middlept2.X) / 2, (middlept1.Y + middlept2.Y) / 2);

                                Data A = HelperFunctions.CreateBezierEvent(new List<Point>() { new Point(curr.ShadowStartX, curr.ShadowStartY), middlept1, middlePoint });
                                Data B = HelperFunctions.CreateBezierEvent(new List<Point>() { middlePoint, middlept2, new Point(curr.ShadowEndX, curr.ShadowEndY) });

                                A.StackLevel = curr.StackLevel;
                                B.StackLevel = curr.StackLevel;
                                splitList.Add(A);
                                splitList.Add(B);
                            }
                            break;
                        }
                    // Groups, circles and any other shape are passed through as clones without
                    // being split.
                    default:
                        splitList.Add(curr);
                        break;
                }
            }

            return splitList;
        }
    }
}
