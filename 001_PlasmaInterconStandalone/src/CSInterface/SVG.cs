/*
 * Reads an SVG drawing picked through a file dialog and turns its shapes into a list of Data cut
 * events for the plasma program. SelectSVGFile loads the XML into the doc field. ParseFile(out
 * units) then walks the document and sends each recognised element to a shape parser, and each
 * parser applies the transform that GetTransform gathers from the element and its ancestors. Path
 * text is read with a cursor: ReadNumber, ReadPoint and SkipWhiteSpace each return the unread rest
 * of the string, and every caller must carry that rest forward. The public ParseFile overload
 * passes the raw events through FlipImage, ScaleDown and the shared DXF clean-up steps, so a
 * document must be loaded before it is called.
 */
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.MessageBox;
using PlasmaInterconStandalone.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Xml.Linq;
using static PlasmaInterconStandalone.Geometry;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Instance members depend on the loaded document. The static members (path parsing, flipping,
    /// unit conversion) work only on strings and Data lists, so they can run without a loaded file.
    /// </summary>
    public class SVG
    {
        /// <summary>
        /// The loaded SVG document. It stays null until SelectSVGFile succeeds, and ParseFile(out
        /// units) calls doc.Descendants() without a null check, so callers check IsDocValid first.
        /// </summary>
        private XDocument doc;
        /// <summary>
        /// Drawing units per inch when the file's units are "Other", so 72 units become one inch.
        /// </summary>
        public const double convertToInDefault = 72;
        /// <summary>
        /// Drawing units per inch when the file declares "px", so 96 px become one inch.
        /// </summary>
        public const double convertToInSpecial = 96;
        /// <summary>
        /// Millimetres per inch, used by InToMM, MMToIn and PixToMM.
        /// </summary>
        public const double convertINtoMM = 25.4;
        /// <summary>
        /// Full path of the loaded file, set just after doc. It stays empty until a load succeeds.
        /// </summary>
        string docName = "";
        public SVG()
        {
        }

        /// <summary>
        /// Returns the path exactly as chosen in the dialog, or an empty string when nothing has
        /// been loaded.
        /// </summary>
        public string GetDocPath() { return docName; }

        public string GetDocName()
        {
            // Takes the last backslash-separated segment and drops its last four characters, so
            // C:\parts\bracket.svg gives bracket. The drop assumes a four-character extension such
            // as .svg. With no file loaded the segment is empty and Substring throws
            // ArgumentOutOfRangeException.
            var path = docName.Split('\\');
            string temp = path[path.Count()-1];
            temp = temp.Substring(0,temp.Length-4);
            return temp;
        }
        /// <summary>
        /// Mirrors every event across the horizontal line through the middle of the drawing's
        /// bounding box. The result fills the same box upside down, which turns SVG's
        /// downward-growing y axis into an upward one. Events are processed and returned in input
        /// order.
        /// </summary>
        public static List<Data> FlipImage(List<Data> workingData)
        {
            List<Data> returnData = new List<Data>();
            // The axis is computed once from the unmirrored drawing, so every event is reflected
            // about the same line.
            Line2D mirrorLine = GetMirrorLine(workingData);

            for (int i = 0; i < workingData.Count; i++)
            {
                // Each event is cloned first. Every mirror helper then takes and returns a Data,
                // and the variable is reassigned step by step.
                Data event2Mirror = workingData[i].Clone();
                // The generic steps (FlipArcs, then the start and end points) run on every event
                // before the shape-specific switch, and each later step receives the previous
                // step's output.
                event2Mirror = MirrorMenuViewModel.FlipArcs(event2Mirror);
                event2Mirror = MirrorMenuViewModel.MirrorStartAndEnd(event2Mirror, mirrorLine);

                // Only arcs, circles, rectangles and Béziers have an extra mirror step. Lines,
                // rapids and other types rely on the start/end mirroring alone.
                switch (event2Mirror.Type)
                {
                    case Data.Shape.Arc:
                        event2Mirror = MirrorMenuViewModel.MirrorArc(event2Mirror, mirrorLine);
                        break;
                    case Data.Shape.Circ:
                        event2Mirror = MirrorMenuViewModel.MirrorCirc(event2Mirror, mirrorLine);
                        break;
                    case Data.Shape.Rect:
                        event2Mirror = MirrorMenuViewModel.MirrorRect(event2Mirror, mirrorLine);
                        break;
                    case Data.Shape.Bezier:
                        event2Mirror = MirrorMenuViewModel.MirrorBezier(event2Mirror, mirrorLine);
                        break;
                }

                // A lead-in is mirrored only when its type is not None and its distance is
                // positive. A zero distance skips the step even if a type is set. The lead-out
                // test below follows the same rule.
                if (event2Mirror.LeadInType != Constants.LeadType.None && event2Mirror.LeadInDistance > 0)
                {
                    event2Mirror = MirrorMenuViewModel.MirrorLeadIn(event2Mirror, mirrorLine);
                }

                if (event2Mirror.LeadOutType != Constants.LeadType.None && event2Mirror.LeadOutDistance > 0)
                {
                    event2Mirror = MirrorMenuViewModel.MirrorLeadOut(event2Mirror, mirrorLine);
                }

                if(event2Mirror.ConnRad > 0)
                {
                    // A connecting radius depends on neighbouring events, so the whole original
                    // list and index i are passed. The neighbours are read from workingData, not
                    // from the mirrored returnData.
                    event2Mirror = MirrorMenuViewModel.MirrorConnRad(event2Mirror, mirrorLine, workingData, i);
                }
                // Results keep the input order, so index i in returnData matches index i in
                // workingData.
                returnData.Add(event2Mirror);
            }
            return returnData;
        }

        /// <summary>
        /// Builds the mirror axis. Its y is the mean of the bounding box's bottom and top, and its
        /// x runs from -100000 to 100000 at that same y, so the line is horizontal.
        /// </summary>
        private static Line2D GetMirrorLine(List<Data> workingData)
        {
            Rect boundBox = MainWindow.GetBoundingBoxOfDrawing(workingData);
            // Example: a box from y = 10 to y = 50 gives y = 30, so a point at y = 10 maps to y =
            // 50 and back.
            double horizontalLineY = (boundBox.BottomLeft.Y + boundBox.TopRight.Y) / 2;


            Line2D mirrorLine = new Line2D
            {
                p1 = new Point(-100000, horizontalLineY),
                p2 = new Point(100000, horizontalLineY)
            };
            return mirrorLine;
        }

        /// <summary>
        /// Full import. The innermost call reads the raw events and the file's units. The events
        /// are then flipped and converted from the file's units into machineUnits. After that they
        /// pass through RemoveSinglePointsFrom with tolerance 1e-09, CombineContours with
        /// gapTolerance, CalculateInsideOutsideCuts, OrderEventsByStackLevel and SplitEvents, in
        /// that order. Flipping runs before scaling, so the mirror axis is found in file units.
        /// </summary>
        public List<Data> ParseFile(string machineUnits, double gapTolerance)
        {
            // Receives the units read from the file, such as "mm", "px", "Other" or null. It is
            // passed to ScaleDown as the source units, with machineUnits as the target.
            string ourUnits;
            return DXF.SplitEvents(DXF.OrderEventsByStackLevel(DXF.CalculateInsideOutsideCuts(DXF.CombineContours(HelperFunctions.RemoveSinglePointsFrom(ScaleDown(FlipImage(ParseFile(out ourUnits)), ourUnits, machineUnits), 1e-09), gapTolerance, "SVG")), "SVG"));
        }

        /// <summary>
        /// Walks every element of the loaded document in document order and collects each
        /// recognised shape's events in that same order. Elements are matched by local name only,
        /// so namespace prefixes do not matter. Anything unmatched, such as groups or text, adds
        /// nothing, and units starts as "Other".
        /// </summary>
        public List<Data> ParseFile(out string units)
        {
            List<Data> returnData = new List<Data>();
            units = "Other";
            //LINQ query, gets all the description of all elements of the doc, and searches
            //them for shapes
            foreach(XElement node in doc.Descendants())
            {
                // Descendants is recursive, so shapes nested inside groups are reached directly. A
                // group's own transform is picked up later by GetTransform through the ancestor
                // chain.
                switch(node.Name.LocalName)
                {
                    // Each namedview overwrites units, so the last one in document order decides.
                    // A namedview without the document-units attribute sets units to null, and
                    // ConvertToUnits then leaves every value unscaled.
                    case "namedview":
                        units = ParsePathUnits(node);
                        break;
                    case "path":
                        returnData.AddRange(ParsePath(node));
                        break;
                    case "line":
                        returnData.AddRange(ParseLine(node));
                        break;
                    case "circle":
                        returnData.AddRange(ParseCircle(node));
                        break;
                    case "rect":
                        returnData.AddRange(ParseRect(node));
                        break;
                    case "ellipse":
                        returnData.AddRange(ParseEllipse(node));
                        break;
                    case "polyline":
                        returnData.AddRange(ParsePolyLine(node));
                        break;
                    case "polygon":
                        returnData.AddRange(ParsePolygon(node));
                        break;
                }
            }

            return returnData;
        }

        private List<Data> ParseLine(XElement node)
        {
            string x1Text = (string)node.Attribute("x1");

            string y1Text = (string)node.Attribute("y1");

            string x2Text = (string)node.Attribute("x2");

            string y2Text = (string)node.Attribute("y2");

            Point start = new Point(Convert.ToDouble(x1Text), Convert.ToDouble(y1Text));

            Point end = new Point(Convert.ToDouble(x2Text), Convert.ToDouble(y2Text));

            return Transform.ApplyTransform(GetTransform(node), HelperFunctions.LineBetweenTwoPoints(start, end));
        }

        /// <summary>
        /// Builds one Circ event for a full 360-degree cut, with a Center frame, clockwise cut and
        /// clockwise lead-in. Start and end share one point, so the frame closes on itself rather
        /// than forming an arc. Example: cx = 10, cy = 20, r = 5 gives diameter 10 and a start and
        /// end at (10, 25).
        /// </summary>
        private List<Data> ParseCircle(XElement node)
        {
            string xText = (string)node.Attribute("cx");

            string yText = (string)node.Attribute("cy");

            string radText = (string)node.Attribute("r");

            Data data = new Data
            {
                Type = Data.Shape.Circ,
                PostComment = "--- Center Circ Frame ---",
                KerfOff = "Center",
                LeadInDir = Constants.Direction.CW,
                CircFrameCentX = Convert.ToDouble(xText),
                CircFrameCentY = Convert.ToDouble(yText),
                CircFrameDia = 2 * Convert.ToDouble(radText),
                FrameType = Constants.FrameTypes.Center,
                CutDir = Constants.Direction.CW
            };
            data.EndX = data.ShadowEndX = data.StartX = data.ShadowStartX = data.CircFrameCentX;

            // Since SVG y grows downward, cy + r is the point below the centre in file
            // coordinates. After FlipImage it becomes the point above it.
            double y1 = data.CircFrameCentY + 0.5 * data.CircFrameDia;
            data.EndY = data.ShadowEndY = data.StartY = data.ShadowStartY = y1; //same as start to make full so cut, not arc for end of frame
            // The outline Bézier points come from the centre, the shared start/end point, the
            // radius in file units and a 360-degree sweep, with the clockwise flag set.
            data.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(data.CircFrameCentX, data.CircFrameCentY), new Point(data.ShadowStartX, data.ShadowStartY), new Point(data.ShadowEndX, data.ShadowEndY), Convert.ToDouble(radText), 360, true);

            // The transform is applied only after the event is fully built, so until this call the
            // centre, diameter and Bézier points are in untransformed file coordinates.
            return Transform.ApplyTransform(GetTransform(node), data);
        }

        /// <summary>
        /// Turns an SVG rect into a Rect frame. It fills a RecFrameViewModel as if the values had
        /// been typed on screen and lets it compute corners, start point, lead values and corner
        /// Bézier points. Rounded corners are handled only when both rx and ry are present. With
        /// only one of them, the rectangle keeps sharp corners.
        /// </summary>
        private List<Data> ParseRect(XElement node)
        {
            // Set by the rx/ry test and read after the frame is built, to choose among the
            // elliptic, circle and plain return paths.
            bool ellipticCorners = false, isCircle = false;
            //get all the attributes that are important to us
            string xText = (string)node.Attribute("x");

            string yText = (string)node.Attribute("y");

            string widthText = (string)node.Attribute("width");

            string heightText = (string)node.Attribute("height");

            string rxText = (string)node.Attribute("rx");

            string ryText = (string)node.Attribute("ry");
            //make an svg model that we can use to generate all the necessary data we need
            RecFrameViewModel svgRectVM = new RecFrameViewModel(new MainViewModel(), new List<Data>(), 0, false);
            // The view model gets a fresh MainViewModel and an empty event list and serves only as
            // a calculator for this rectangle. Its fields are filled through the same string
            // properties the screen uses, starting with a Center frame type.
            svgRectVM.FrameTypeScreen = Constants.FrameTypes.Center.ToString();
            // The SVG x and y attributes give the corner with the smallest coordinates, so the
            // position type is LowerLeft.
            svgRectVM.RecFramePosType = Constants.PositionTypes.LowerLeft;
            double x = Convert.ToDouble(xText);
            double y = Convert.ToDouble(yText);
            svgRectVM.RecFramePosXScreen = x.ToString();
            svgRectVM.RecFramePosYScreen = y.ToString();
            // SVG height goes into the view model's width field and SVG width into its length
            // field. The Data built below reads RectFrameWidth and RectFrameLength back from those
            // same fields.
            svgRectVM.RecFrameWidthScreen = heightText;
            svgRectVM.RecFrameLengthScreen = widthText;
            if(!String.IsNullOrEmpty(rxText) && !String.IsNullOrEmpty(ryText))
            {
                double rx = Convert.ToDouble(rxText);
                double ry = Convert.ToDouble(ryText);
                double width = Convert.ToDouble(widthText);
                // Only width is compared, not height. With width 20: rx = ry = 5 gives a corner
                // radius of 5, rx = ry = 20 or more marks a circle, and rx = 5, ry = 3 marks
                // elliptic corners.
                if(rx == ry && rx < width)
                {
                    // Equal radii below the width become a uniform corner radius, passed as the
                    // original attribute text.
                    svgRectVM.RecFrameCornRadScreen = rxText;
                }
                else if(rx == ry && rx >= width)
                {
                    isCircle = true;
                }
                else
                {
                    ellipticCorners = true;
                }
            }
            // The cut direction is fixed to clockwise, as in ParseCircle.
            svgRectVM.CutDir = Constants.Direction.CW.ToString();
            // Must run after every screen field is set, because the corners, start point, lead
            // values and corner Bézier points copied into Data come from this calculation.
            svgRectVM.CalculateCorners();
            //Once all the data is gathered in the svg vm we put it into our model
            Data data = new Data
            {
                Type = Data.Shape.Rect,
                PostComment = "--- " + svgRectVM.FrameTypeScreen + " Frame ---",
                FrameType = svgRectVM.FrameType,
                RectFramePosType = svgRectVM.RecFramePosType,
                RectFrameCentX = ConvertWithinRoundoff(svgRectVM.RecFramePosX),
                RectFrameCentY = ConvertWithinRoundoff(svgRectVM.RecFramePosY),
                RectFrameLength = ConvertWithinRoundoff(svgRectVM.RecFrameLength),
                RectFrameWidth = ConvertWithinRoundoff(svgRectVM.RecFrameWidth),
                RectFrameCornRad = ConvertWithinRoundoff(svgRectVM.RecFrameCornRad),
                RecCorners = svgRectVM.RecCorners,
                CutDir = Constants.StringToDirection(svgRectVM.CutDir),
                LeadInType = svgRectVM.LeadInType,
                LeadInDir = svgRectVM.LeadInDir,
                LeadInDistance = ConvertWithinRoundoff(svgRectVM.LeadInLengthOrRadius),
                LeadOutDistance = ConvertWithinRoundoff(svgRectVM.LeadOutLengthOrRadius),
                KerfOff = svgRectVM.KerfOff,
                GroupNumber = svgRectVM.GroupNumber,
                RecCornersBezierPoints = svgRectVM.RecCornersBezierPoints,
                ShadowRecCornersStart = svgRectVM.ShadowRecCornersStart,
                ShadowRecCornersEnd = svgRectVM.ShadowRecCornersEnd,
                ShadowRecCornersCent = svgRectVM.ShadowRecCornersCent
            };
            // Start and end both take the frame's start point, which makes the rectangle a closed
            // loop.
            data.StartX = data.ShadowStartX = ConvertWithinRoundoff(svgRectVM.RecFrameStartX);
            data.EndX = data.ShadowEndX = data.ShadowStartX;
            data.StartY = data.ShadowStartY = ConvertWithinRoundoff(svgRectVM.RecFrameStartY);
            data.EndY = data.ShadowEndY = data.ShadowStartY;
            if (ellipticCorners)
            {
                // Elliptic corners return early and so skip CalculateLeadInOutRect. Whatever
                // FindEllipticCornerRadiusOfRect returns for the given rx and ry is transformed as
                // it is.
                return Transform.ApplyTransform(GetTransform(node), ConnectRadius.FindEllipticCornerRadiusOfRect(data, Convert.ToDouble(rxText), Convert.ToDouble(ryText)));
            }
            else if (isCircle)
            {
                // The rect event is retyped in place as a Center circle. Its centre comes from the
                // rectangle, and its existing start point serves as both ends of a 360-degree
                // outline.
                data.Type = Data.Shape.Circ;
                data.FrameType = Constants.FrameTypes.Center;
                data.PostComment = "--- " + data.FrameType.ToString() + " Frame ---";
                Point cent = HelperFunctions.GetCenterPointOfRect(data);
                data.CircFrameCentX = cent.X;
                data.CircFrameCentY = cent.Y;
                // The diameter is the SVG width alone, which matches the rx >= width test that
                // chose this branch. For example, width 20 with rx = ry = 20 gives diameter 20 and
                // radius 10 for the Bézier outline.
                data.CircFrameDia = Convert.ToDouble(widthText);
                data.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(data.CircFrameCentX, data.CircFrameCentY), new Point(data.StartX, data.StartY), new Point(data.EndX, data.EndY), data.CircFrameDia / 2.0d, 360.0d, false);
            }
            // Lead-in and lead-out geometry is filled in for both the plain rectangle and the
            // circle before the transform is applied.
            LeadInOut.CalculateLeadInOutRect(data);
            return Transform.ApplyTransform(GetTransform(node), data);
        }

        /// <summary>
        /// Approximates the ellipse with four cubic Bézier events, one per quarter. Each quarter
        /// ends where the next begins, so together they form a closed loop that starts and ends at
        /// the leftmost point (cx - rx, cy). The order runs from the left point to (cx, cy - ry),
        /// then to the right point, then to (cx, cy + ry), and back to the left.
        /// </summary>
        private List<Data> ParseEllipse(XElement node)
        {
            string cxText = (string)node.Attribute("cx");

            string cyText = (string)node.Attribute("cy");

            string rxText = (string)node.Attribute("rx");

            string ryText = (string)node.Attribute("ry");

            List<Data> returnData = new List<Data>();
            double centerX = Convert.ToDouble(cxText);
            double centerY = Convert.ToDouble(cyText);
            double rx = Convert.ToDouble(rxText);
            double ry = Convert.ToDouble(ryText);
            double LowX = centerX - rx;
            double LowY = centerY - ry;
            // Handle length as a fraction of each radius. 0.5522848 is the usual cubic Bézier
            // factor for a quarter circle, 4/3(√2 − 1). With rx = 10 and ry = 5, handles sit about
            // 5.52 units along x and 2.76 along y from the quadrant points.
            double handleModifier = 0.5522848;
            double handleModX = rx * handleModifier;
            double handleModY = ry * handleModifier;
            // HighX and HighY are the far edges, and MidX and MidY equal the centre. With cx = 0
            // and rx = 10 this gives LowX = -10, MidX = 0 and HighX = 10.
            double HighX = LowX + (rx * 2);
            double HighY = LowY + (ry * 2);
            double MidX = LowX + rx;
            double MidY = LowY + ry;
            // Each quarter's first handle leaves its start point along the ellipse's tangent, and
            // its second handle arrives at its end point along the tangent, which keeps the joins
            // between quarters smooth.
            Point r1p0 = new Point(LowX, MidY);
            Point r1p1 = new Point(LowX, MidY - handleModY);
            Point r1p2 = new Point(MidX - handleModX, LowY);
            Point r1p3 = new Point(MidX, LowY);
            Point r2p0 = new Point(MidX, LowY);
            Point r2p1 = new Point(MidX + handleModX, LowY);
            Point r2p2 = new Point(HighX, MidY - handleModY);
            Point r2p3 = new Point(HighX, MidY);
            Point r3p0 = new Point(HighX, MidY);
            Point r3p1 = new Point(HighX, MidY + handleModY);
            Point r3p2 = new Point(MidX + handleModX, HighY);
            Point r3p3 = new Point(MidX, HighY);
            Point r4p0 = new Point(MidX, HighY);
            Point r4p1 = new Point(MidX - handleModX, HighY);
            Point r4p2 = new Point(LowX, MidY + handleModY);
            Point r4p3 = new Point(LowX, MidY);
            // Each list is ordered start, first handle, second handle, end, the same order the
            // cubic path parsers pass to CreateBezierEvent.
            List<Point> pts1 = new List<Point> { r1p0, r1p1, r1p2, r1p3 };
            List<Point> pts2 = new List<Point> { r2p0,r2p1,r2p2,r2p3 };
            List<Point> pts3 = new List<Point> { r3p0,r3p1,r3p2,r3p3 };
            List<Point> pts4 = new List<Point> { r4p0,r4p1,r4p2,r4p3 };
            returnData.Add(HelperFunctions.CreateBezierEvent(pts1));
            returnData.Add(HelperFunctions.CreateBezierEvent(pts2));
            returnData.Add(HelperFunctions.CreateBezierEvent(pts3));
            returnData.Add(HelperFunctions.CreateBezierEvent(pts4));
            // One transform lookup covers all four quarters.
            return Transform.ApplyTransform(GetTransform(node), returnData);
        }
        /// <summary>
        /// Reads the points attribute as x,y pairs until the string is used up, then joins
        /// consecutive points with line events. n points give n − 1 lines, and a single point gives
        /// none. points[0] is read without a count check, so an empty attribute throws there.
        /// </summary>
        private List<Data> ParsePolyLine(XElement node)
        {
            string usp = (string)node.Attribute("points");

            List<Point> points = new List<Point>();
            List<Data> returnData = new List<Data>();
            while (usp.Length > 0)
            {
                // ReadPoint skips leading separators and reads two numbers. The following
                // SkipWhiteSpace removes trailing spaces and commas, so the loop ends exactly when
                // nothing is left.
                points.Add(ReadPoint(usp, out usp));

                SkipWhiteSpace(usp, true, out usp);
            }
            Point start = points[0];
            for(int i = 1; i < points.Count;i++)
            {
                returnData.Add(HelperFunctions.LineBetweenTwoPoints(start,points[i]));
                // The next line starts where this one ended, so the lines form one connected
                // chain.
                start = points[i];
            }
            return Transform.ApplyTransform(GetTransform(node),returnData);
        }

        /// <summary>
        /// Reuses ParsePolyLine and adds a closing line from the last end point back to the first
        /// start point. The polyline result is already transformed, so the closing line is built
        /// from transformed coordinates and needs no transform of its own. At least two points are
        /// needed, because with fewer the list is empty and data.Count - 1 is not a valid index.
        /// </summary>
        private List<Data> ParsePolygon(XElement node)
        {
            List<Data> data = ParsePolyLine(node);
            Point lastPoint = new Point(data[data.Count-1].ShadowEndX, data[data.Count - 1].ShadowEndY);
            Point firstPoint = new Point(data[0].ShadowStartX, data[0].ShadowStartY);
            data.Add(HelperFunctions.LineBetweenTwoPoints(lastPoint, firstPoint));
            return data;
        }

        private List<Data> ParsePath(XElement node)
        {
            //get the raw data from the path and pass it to our parse path function
            string usp = (string)node.Attribute("d");
            // The string overload does the parsing, and this wrapper applies the element's
            // transform to all of the resulting events at once.
            return Transform.ApplyTransform(GetTransform(node), ParsePath(usp));
        }
        private string ParsePathUnits(XElement node)
        {
            // Reads Inkscape's document-units attribute by its namespaced name. If the attribute
            // is absent, the cast yields null.
            string usp = (string)node.Attribute("{http://www.inkscape.org/namespaces/inkscape}document-units");
            return (usp);
        }
        /// <summary>
        /// Parses SVG path data with a cursor: each step reads from the front of path and reassigns
        /// path to the unread rest. lastPoint2 is the current pen position, which every segment
        /// starts from and updates. lastPoint is the start of the current subpath, set only by M or
        /// m and used by Z to close. After a command letter, the inner loops keep consuming
        /// argument groups while the next character is a digit, '-' or '.'.
        /// </summary>
        public static List<Data> ParsePath(string path)
        {
            List<Data> returnData = new List<Data>();
            Point lastPoint = new Point();      //the last point in every event
            Point lastPoint2 = new Point();     //the first point in every event
            Point lastControl = new Point();    //the second to last control point of proccessed c or C event
            Data newData;                       //event to return
            char lastTyp = ' ';                 //used to determine which s or c command we support during shortcut read look
            // The loop ends once the string is consumed, and trailing separators end it through
            // the empty check below.
            while (!String.IsNullOrEmpty(path))
            {
                
                // Separators before a command letter are skipped without commas, so a stray comma
                // here becomes the command character and is dropped.
                SkipWhiteSpace(path, false, out path);
                if (String.IsNullOrEmpty(path))
                {
                    break;
                }
                char t = path[0];
                // The character is removed before the switch. Every pass therefore consumes at
                // least one character, and any character matching no case is simply discarded.
                path = path.Substring(1);
                SkipWhiteSpace(path, false, out path);
                int i;
                switch (t)
                {
                    // Relative move: the pair is offset from the current pen position, which is
                    // (0, 0) when the path starts with m. So m10,10 at the start behaves like
                    // M10,10.
                    case 'm':
                        lastPoint = ReadPoint(path, out path);
                        lastPoint = new Point(lastPoint.X + lastPoint2.X, lastPoint.Y + lastPoint2.Y);
                        if (returnData.Count > 0)
                        {
                            // Once events exist, a rapid links the old pen position to the new
                            // point, so the event list stays a continuous travel path. Before the
                            // first event, no rapid is added.
                            returnData.Add(HelperFunctions.RapidBetweenTwoPoints(lastPoint2, lastPoint));
                        }
                        // The moved-to point becomes both the pen position and the subpath start
                        // used by Z.
                        lastPoint2 = lastPoint;
                        lastTyp = 'M';
                        SkipWhiteSpace(path, true, out path);
                        // Extra pairs after a move are implicit line commands: relative after m,
                        // absolute after M. For example, m 0,0 10,0 0,10 yields lines to (10, 0)
                        // and then (10, 10).
                        while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')))
                        {
                            returnData.Add(RelativeLine(path, lastPoint2, out path, out lastPoint2));
                            lastTyp = 'L';
                            SkipWhiteSpace(path, true, out path);
                        }
                        break;
                    // Absolute move. Like m, it adds a rapid only when earlier events exist.
                    case 'M':
                        lastPoint = ReadPoint(path, out path);
                        if (returnData.Count > 0)
                        {
                            returnData.Add(HelperFunctions.RapidBetweenTwoPoints(lastPoint2, lastPoint));
                        }
                        lastPoint2 = lastPoint;
                        lastTyp = 'M';
                        SkipWhiteSpace(path, true, out path);
                        while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')))
                        {
                            returnData.Add(AbsoluteLine(path, lastPoint2, out path, out lastPoint2));
                            lastTyp = 'L';
                            SkipWhiteSpace(path, true, out path);
                        }
                        break;
                    // Relative cubic. Each group's three pairs are offsets from the pen position
                    // at the start of that group. lastControl keeps the group's absolute second
                    // control for a following S or s.
                    case 'c':
                        do
                        {
                            returnData.Add(RelativeCubicBezier(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            lastTyp = 'C';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Absolute cubic, with the same repetition rule as c.
                    case 'C':
                        do
                        {
                            returnData.Add(AbsoluteCubicBezier(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            lastTyp = 'C';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Smooth cubic. The previous second control is passed only when the last
                    // command was C or S; otherwise the first control equals the pen position.
                    // After the first group lastTyp is S, so later groups in the same run always
                    // reflect the control just produced.
                    case 'S':
                        do
                        {
                            if (lastTyp.Equals('C') || lastTyp.Equals('S'))
                            {
                                returnData.Add(AbsoluteSmoothCubicBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl, lastControl));
                            }
                            else
                            {
                                returnData.Add(AbsoluteSmoothCubicBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            }
                            lastTyp = 'S';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;

                    // Relative smooth cubic: the same reflection rule as S, with the read points
                    // offset from the pen position.
                    case 's':
                        do
                        {
                            if (lastTyp.Equals('C') || lastTyp.Equals('S'))
                            {
                                returnData.Add(RelativeSmoothCubicBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl, lastControl));
                            }
                            else
                            {
                                returnData.Add(RelativeSmoothCubicBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            }
                            lastTyp = 'S';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Absolute quadratic. lastControl keeps the single control point so that T or
                    // t can reflect it.
                    case 'Q':
                        do
                        {
                            returnData.Add(AbsoluteQuadraticBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            lastTyp = 'Q';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Relative quadratic: the control and end point are offsets from the pen
                    // position.
                    case 'q':
                        do
                        {
                            returnData.Add(RelativeQuadraticBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            lastTyp = 'Q';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Smooth quadratic. The stored control is reflected only after Q or T.
                    // Otherwise the control equals the pen position, which makes the segment a
                    // straight line.
                    case 'T':
                        do
                        {
                            if (lastTyp.Equals('Q') || lastTyp.Equals('T'))
                            {
                                returnData.Add(AbsoluteSmoothQuadraticBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl, lastControl));
                            }
                            else
                            {
                                returnData.Add(AbsoluteSmoothQuadraticBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            }
                            lastTyp = 'T';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Relative smooth quadratic, with the same reflection rule as T.
                    case 't':
                        do
                        {
                            if (lastTyp.Equals('Q') || lastTyp.Equals('T'))
                            {
                                returnData.Add(RelativeSmoothQuadraticBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl, lastControl));
                            }
                            else
                            {
                                returnData.Add(RelativeSmoothQuadraticBezierCurve(path, lastPoint2, out path, out lastPoint2, out lastControl));
                            }
                            lastTyp = 'T';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Relative lines. Each pair is an offset from the end of the previous line, so
                    // l 10 0 0 10 from (0, 0) ends at (10, 10).
                    case 'l':
                        do
                        {
                            newData = RelativeLine(path, lastPoint2, out path, out lastPoint2);
                            returnData.Add(newData);
                            lastTyp = 'L';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Absolute lines. Each pair is an end point, and each line starts where the
                    // previous one ended.
                    case 'L':
                        do
                        {
                            newData = AbsoluteLine(path, lastPoint2, out path, out lastPoint2);
                            returnData.Add(newData);
                            lastTyp = 'L';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Horizontal lines take one number per group and keep the pen's y.
                    case 'H':
                        do
                        {
                            newData = AbsoluteHorizontalLine(path, lastPoint2, out path, out lastPoint2);
                            returnData.Add(newData);
                            lastTyp = 'H';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Relative horizontal lines: each number is an x offset from the current pen.
                    case 'h':
                        do
                        {
                            newData = RelativeHorizontalLine(path, lastPoint2, out path, out lastPoint2);
                            returnData.Add(newData);
                            lastTyp = 'H';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Vertical lines take one number per group and keep the pen's x.
                    case 'V':
                        do
                        {
                            newData = AbsoluteVerticalLine(path, lastPoint2, out path, out lastPoint2);
                            returnData.Add(newData);
                            lastTyp = 'V';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    // Relative vertical lines: each number is a y offset from the current pen.
                    case 'v':
                        do
                        {
                            newData = RelativeVerticalLine(path, lastPoint2, out path, out lastPoint2);
                            returnData.Add(newData);
                            lastTyp = 'V';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    case 'Z':
                    case 'z':
                        // Closes the subpath with a line from the pen back to its start and moves
                        // the pen there. Z takes no arguments, so there is no repeat loop. If the
                        // pen already sits at the start, the line has zero length.
                        newData = HelperFunctions.LineBetweenTwoPoints(lastPoint2, lastPoint);
                        returnData.Add(newData);
                        lastPoint2 = lastPoint;
                        lastTyp = 'Z';
                        break;
                    case 'A':
                        do
                        {
                            newData = AbsoluteArc(path, lastPoint2, out path, out lastPoint2);
                            // An arc whose geometry cannot be solved comes back as a Header event
                            // and is not added. The pen still moves to the arc's end point, so the
                            // next segment starts there.
                            if(newData.Type != Data.Shape.Header)
                            {
                                returnData.Add(newData);
                            }
                            lastTyp = 'A';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;
                    case 'a':
                        do
                        {
                            // Relative arcs follow the same rule: a Header result is dropped while
                            // the pen still advances.
                            newData = RelativeArc(path, lastPoint2, out path, out lastPoint2);
                            if (newData.Type != Data.Shape.Header)
                            {
                                returnData.Add(newData);
                            }
                            lastTyp = 'A';
                            SkipWhiteSpace(path, true, out path);
                        } while (!String.IsNullOrEmpty(path) && (int.TryParse(path[0].ToString(), out i) || path[0].Equals('-') || path[0].Equals('.')));
                        break;

                }
            }
            return returnData;
        }

        /// <summary>
        /// Builds a rapid from the end of the last event in workingData back to the origin (0, 0).
        /// With an empty list the rapid starts at (0, 0) as well.
        /// </summary>
        private Data CreateRapid(List<Data> workingData)
        {
            Data data = new Data
            {
                Type = Data.Shape.Rapid,
                PostComment = "--- Rapid ---"
            };
            Point currentPos = new Point(0, 0);
            if (workingData.Count > 0)
            {
                // HelperFunctions.GetCurrentPosition is asked for the position at the last index.
                currentPos = HelperFunctions.GetCurrentPosition(workingData, workingData.Count - 1);
            }
            data.StartX = data.ShadowStartX = currentPos.X;
            data.StartY = data.ShadowStartY = currentPos.Y;
            data.EndX = data.ShadowEndX = 0;
            data.EndY = data.ShadowEndY = 0;
            return data;
        }

        /// <summary>
        /// Reads one x,y pair as the end point and returns a line from lastPoint to it. endPoint
        /// and newPath go back to the caller so it can advance both the pen and the cursor.
        /// </summary>
        public static Data AbsoluteLine(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the ending point of the line segment
            endPoint = ReadPoint(path, out newPath);
            return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
        }

        public static Data RelativeLine(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the ending point of the relative line segment
            endPoint = ReadPoint(path, out newPath);
            // The pair is an offset: from (5, 5), the pair 3,-2 ends at (8, 3).
            endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);
            return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
        }

        /// <summary>
        /// Reads one number as the new x while y stays at the pen's y, so H 20 from (5, 7) ends at
        /// (20, 7).
        /// </summary>
        public static Data AbsoluteHorizontalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the ending point
            double xVal = ReadNumber(path, out newPath);
            endPoint = new Point(xVal, lastPoint.Y);
            return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
        }

        public static Data RelativeHorizontalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the ending point and make it relative from the last
            double xVal = ReadNumber(path, out newPath);
            // The number is an x offset: h -5 from (5, 7) ends at (0, 7).
            endPoint = new Point(xVal + lastPoint.X, lastPoint.Y);
            return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
        }

        /// <summary>
        /// Reads one number as the new y while x stays at the pen's x.
        /// </summary>
        public static Data AbsoluteVerticalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the ending point
            double yVal = ReadNumber(path, out newPath);
            endPoint = new Point(lastPoint.X, yVal);
            return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
        }

        public static Data RelativeVerticalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the ending point and make it relative
            double yVal = ReadNumber(path, out newPath);
            // The number is a y offset: v 4 from (5, 7) ends at (5, 11).
            endPoint = new Point(lastPoint.X, yVal + lastPoint.Y);
            return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
        }

        /// <summary>
        /// Reads the first control, the second control and the end point in that order, and builds
        /// a four-point Bézier event starting at lastPoint. lastControl returns the second control
        /// so that a following smooth command can reflect it.
        /// </summary>
        public static Data AbsoluteCubicBezier(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
        {
            //read the 2end control and end points from the path
            Point control = ReadPoint(path, out path);
            lastControl = ReadPoint(path, out path);
            endPoint = ReadPoint(path, out newPath);
            // The list order (start, first control, second control, end) fixes the curve's shape.
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, control, lastControl, endPoint });
        }

        /// <summary>
        /// All three pairs are offsets from lastPoint, not from each other. From (10, 10), c 1,0
        /// 2,0 3,3 gives controls (11, 10) and (12, 10) and the end (13, 13).
        /// </summary>
        public static Data RelativeCubicBezier(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
        {
            //read the 2end control and end points from the path and make them relative
            Point control = ReadPoint(path, out path);
            lastControl = ReadPoint(path, out path);
            endPoint = ReadPoint(path, out newPath);
            // Offsets are added only after all three pairs are read, so each one is measured from
            // the same start point.
            control = new Point(control.X + lastPoint.X, control.Y + lastPoint.Y);
            lastControl = new Point(lastControl.X + lastPoint.X, lastControl.Y + lastPoint.Y);
            endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, control, lastControl, endPoint });
        }

        /// <summary>
        /// Smooth cubic. The first control is the reflection of the previous second control through
        /// lastPoint, or lastPoint itself when none is passed. Only the second control and the end
        /// point are read from the path, and the second control is returned as the next reflection
        /// source.
        /// </summary>
        public static Data AbsoluteSmoothCubicBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
        {
            //create the first point of the event relative from the previous event
            Point firstControl;
            if(lastControl == null)
            {
                firstControl = lastPoint;
            }
            else
            {
                firstControl = CreateFirstControl(lastControl.Value, lastPoint);
            }
            //read the 2end control and end points from the path
            newLastControl = ReadPoint(path, out path);
            endPoint = ReadPoint(path, out newPath);
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, firstControl, newLastControl, endPoint });
        }

        /// <summary>
        /// Works like the absolute version, except the read second control and end point are
        /// offsets from lastPoint. The reflected first control is already absolute and is not
        /// offset.
        /// </summary>
        public static Data RelativeSmoothCubicBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
        {
            //create the first point of the event relative from the previous event
            Point firstControl;
            if (lastControl == null)
            {
                firstControl = lastPoint;
            }
            else
            {
                firstControl = CreateFirstControl(lastControl.Value, lastPoint);
            }
            //read the 2end control and end points from the path and make them relative
            newLastControl = ReadPoint(path, out path);
            endPoint = ReadPoint(path, out newPath);
            // With lastPoint (10, 10), a read control of 2,0 becomes (12, 10), and the returned
            // control is absolute so the next reflection works.
            newLastControl = new Point(newLastControl.X + lastPoint.X, newLastControl.Y + lastPoint.Y);
            endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, firstControl, newLastControl, endPoint });
        }

        /// <summary>
        /// Reads the control and end point and builds a three-point Bézier event. The control comes
        /// back through lastControl for T and t.
        /// </summary>
        public static Data AbsoluteQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
        {
            //read the control and end points from the path
            lastControl = ReadPoint(path, out path);
            endPoint = ReadPoint(path, out newPath);
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, lastControl, endPoint });
        }

        /// <summary>
        /// The control and end point are both offsets from lastPoint. From (10, 10), q 5,0 10,10
        /// gives control (15, 10) and end (20, 20).
        /// </summary>
        public static Data RelativeQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
        {
            //read the 2end control and end points from the path and make them relative
            lastControl = ReadPoint(path, out path);
            endPoint = ReadPoint(path, out newPath);
            lastControl = new Point(lastControl.X + lastPoint.X, lastControl.Y + lastPoint.Y);
            endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, lastControl, endPoint });
        }

        /// <summary>
        /// The single control is derived, not read: it is the reflection of the previous control,
        /// or lastPoint when none is passed. It is returned through newLastControl, so a run of T
        /// commands keeps reflecting each new control.
        /// </summary>
        public static Data AbsoluteSmoothQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
        {
            //create the first point of the event relative from the previous event
            if (lastControl == null)
            {
                newLastControl = lastPoint;
            }
            else
            {
                newLastControl = CreateFirstControl(lastControl.Value, lastPoint);
            }

            //read the 2end control and end points from the path
            endPoint = ReadPoint(path, out newPath);
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, newLastControl, endPoint });
        }

        /// <summary>
        /// Only the end point is an offset. The derived control is already absolute.
        /// </summary>
        public static Data RelativeSmoothQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
        {
            //create the first point of the event relative from the previous event
            if (lastControl == null)
            {
                newLastControl = lastPoint;
            }
            else
            {
                newLastControl = CreateFirstControl(lastControl.Value, lastPoint);
            }

            //read the 2end control and end points from the path
            endPoint = ReadPoint(path, out newPath);
            // From (10, 10), t 5,5 ends at (15, 15).
            endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);
            return HelperFunctions.CreateBezierEvent(new List<Point> { lastPoint, newLastControl, endPoint });
        }

        /// <summary>
        /// Reads the arc values in SVG order: rx, ry, x-axis rotation, large-arc flag, sweep flag,
        /// then the end point, so the cursor lands after the end point. The radius is the mean of
        /// rx and ry, so rx = 4 and ry = 6 give 5.
        /// </summary>
        public static Data AbsoluteArc(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the parameters for the event
            double rx = ReadNumber(path, out path);
            double ry = ReadNumber(path, out path);
            double xAngle = ReadNumber(path, out path);
            // Flags are read as numbers and truncated to int, so 0 and 1 map directly.
            int largeArc = (int)ReadNumber(path, out path);
            int sweep = (int)ReadNumber(path, out path);
            endPoint = ReadPoint(path, out newPath);

            //handles only circles small radius
            double radius = ((rx + ry) / 2);
            Constants.Direction dir;
            // Sweep flag 0 maps to CW and any other value to CCW. Below, large-arc flag 0 maps to
            // "YES" and any other value to "NO".
            if (sweep == 0)
            {
                dir = Constants.Direction.CW;
            }
            else
            {
                dir = Constants.Direction.CCW;
            }
            string angle;
            if (largeArc == 0)
            {
                angle = "YES"; //yes is <180 matches with the function we're getting these numbers from
            }
            else
            {
                angle = "NO";
            }
            (int err, double arcAngle, Point center,  Point apex1) = ArcCalc.EPandRValues(radius,lastPoint,endPoint, dir, angle);
            // EPandRValues solves the arc from the radius, both end points, the direction and the
            // size choice. Only its apex point is used, as the middle point passed to BuildArc,
            // and BuildArc can still fail on its own.
            if (err == 0)
            {
                return BuildArc(lastPoint, apex1, endPoint);
            }
            // A Header event marks failure. ParsePath recognises it by its Type and leaves it out
            // of the result.
            return new Data { Type = Data.Shape.Header};
        }

        /// <summary>
        /// Same as AbsoluteArc, except the end point is an offset from lastPoint before the arc is
        /// solved. The returned endPoint is absolute, so the pen advances correctly.
        /// </summary>
        public static Data RelativeArc(string path, Point lastPoint, out string newPath, out Point endPoint)
        {
            //get the parameters for the event
            double rx = ReadNumber(path, out path);
            double ry = ReadNumber(path, out path);
            double xAngle = ReadNumber(path, out path);
            int largeArc = (int)ReadNumber(path, out path);
            int sweep = (int)ReadNumber(path, out path);
            endPoint = ReadPoint(path, out newPath);
            endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);

            //handles only circles small radius
            double radius = ((rx + ry) / 2);
            Constants.Direction dir;
            if (sweep == 0)
            {
                dir = Constants.Direction.CW;
            }
            else
            {
                dir = Constants.Direction.CCW;
            }
            string angle;
            if (largeArc == 0)
            {
                angle = "YES"; //yes is <180 matches with the function we're getting these numbers from
            }
            else
            {
                angle = "NO";
            }
            (int err, double arcAngle, Point center, Point apex1) = ArcCalc.EPandRValues(radius,lastPoint,endPoint, dir, angle);
            if (err == 0)
            {
                return BuildArc(lastPoint, apex1, endPoint);
            }
            return new Data { Type = Data.Shape.Header};
        }

        /// <summary>
        /// Reflects lastControl through lastPoint: 2·lastPoint − lastControl. With lastPoint (10,
        /// 10) and lastControl (8, 6) the result is (12, 14), which keeps the tangent continuous
        /// across the join.
        /// </summary>
        public static Point CreateFirstControl(Point lastControl, Point lastPoint)
        {
            double x = 2 * lastPoint.X - lastControl.X;
            double y = 2 * lastPoint.Y - lastControl.Y;
            return new Point(x, y);
        }

        /// <summary>
        /// Builds an Arc event through three points. ThreePtValues supplies angle, radius, centre
        /// and direction, and a nonzero error returns a Header event instead. The stored angle is
        /// kept at or below 180 degrees: an angle above 180 is replaced by 360 minus it and the
        /// direction is reversed, so 270 CW becomes 90 CCW, and ArcAngleLess is always "YES".
        /// </summary>
        public static Data BuildArc(Point startPoint, Point midPoint, Point endPoint)
        {
            Data data = new Data
            {
                Type = Data.Shape.Arc,
                PostComment = "--- Arc ---",
                KerfOff = "Center",
                LeadInDir = Constants.Direction.CW
            };
            //get the center and radius of the arc given three points we're using for bez control points
            Point center;
            (int err, double angle, double rad, Point arcCenter, Constants.Direction dir) = ArcCalc.ThreePtValues(startPoint, midPoint, endPoint);
            if (err == 0)
            {
                data.ArcAngle = angle;
                data.ArcRad = rad;
                center = arcCenter;
                data.ArcCentX = center.X;
                data.ArcCentY = center.Y;
                data.CutDir = dir;
            }
            else
            {
                return new Data { Type = Data.Shape.Header};
            }
            data.ArcAngleLess = "YES";

            if (data.ArcAngle > 180)
            {
                data.ArcAngle = 360 - data.ArcAngle;
                if (data.CutDir == Constants.Direction.CW)
                {
                    data.CutDir = Constants.Direction.CCW;
                }
                else
                {
                    data.CutDir = Constants.Direction.CW;
                }
            }
            // The Bézier points are computed after that adjustment, so they follow the stored
            // ArcAngle and CutDir.
            data.EventBezierPoints = ArcCalc.CalculateBezierPoints(center, startPoint, endPoint, data.ArcRad, data.ArcAngle, data.CutDir == Constants.Direction.CW);
            data.StartX = data.ShadowStartX = startPoint.X;
            data.StartY = data.ShadowStartY = startPoint.Y;
            data.EndX = data.ShadowEndX = endPoint.X;
            data.EndY = data.ShadowEndY = endPoint.Y;
            // The given middle point is stored as ArcMidX/Y. ScaleDown later converts it along
            // with the centre and radius.
            data.ArcMidX = midPoint.X;
            data.ArcMidY = midPoint.Y;
            return data;
        }

        /// <summary>
        /// Reads x then y. Separators before x are skipped here, and ReadNumber skips spaces or
        /// commas before y, so "3,4", "3 4" and ", 3 ,4" all give (3, 4).
        /// </summary>
        public static Point ReadPoint(string path, out string newPath)
        {
            SkipWhiteSpace(path, true, out path);
            double x = ReadNumber(path, out path);
            double y = ReadNumber(path, out newPath);
            return new Point(x, y);
        }

        /// <summary>
        /// Reads one number from the front of path and returns the rest through newPath. It takes
        /// characters while they fit: a sign only at the start or right after E/e, one decimal
        /// point, any E/e, and digits. So "10-5" reads 10 and leaves "-5", and "1.5.5" reads 1.5
        /// and leaves ".5", which matches SVG's packed number syntax.
        /// </summary>
        public static double ReadNumber(string path, out string newPath)
        {
            string numString = "";
            SkipWhiteSpace(path, true, out path);
            for (int i = 0; i < path.Length; i++)
            {
                if (i == 0 || path[i - 1].Equals('E') || path[i - 1].Equals('e'))
                {
                    if (path[i].Equals('-') || path[i].Equals('+'))
                    {
                        numString += path[i].ToString();
                        continue;
                    }
                }

                // A second '.' fails this test and the digit check below, so the number ends
                // there.
                if ((path[i].Equals('.') && !numString.Contains('.')) || path[i].Equals('E') || path[i].Equals('e'))
                {
                    numString += path[i].ToString();
                    continue;
                }

                if (!int.TryParse(path[i].ToString(), out _))
                {
                    if (path[i].Equals('I'))
                    {
                        numString += "Infinity";
                        newPath = path.Substring(numString.Length);
                        return double.PositiveInfinity;
                    }
                    else if(path[i].Equals('N')){
                        numString += "NaN";
                        newPath = path.Substring(numString.Length);
                        return double.NaN;
                    }
                    // Any other character ends the number and stays at the front of the remainder.
                    break;
                }

                numString += path[i].ToString();
            }

            newPath = path.Substring(numString.Length);
            // The invariant culture makes '.' the decimal separator whatever the machine's
            // regional settings are.
            return Convert.ToDouble(numString, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Removes the leading run of spaces, tabs, CR and LF, plus commas when skipCommas is true,
        /// and returns the text after it. A comma stops the run when skipCommas is false, so "  ,5"
        /// gives "5" with commas skipped and ",5" without.
        /// </summary>
        public static void SkipWhiteSpace(string path, bool skipCommas, out string newPath)
        {
            string numString = "";
            for (int i = 0; i < path.Length; i++)
            {
                bool end = false;
                switch (path[i])
                {
                    case ' ':
                    case '\r':
                    case '\n':
                    case '\t':
                        numString += path[i].ToString();
                        break;
                    case ',':
                        if (skipCommas)
                        {
                            numString += path[i].ToString();
                        }
                        else
                        {
                            end = true;
                        }

                        break;
                    default:
                        end = true;
                        break;
                }
                if (end)
                {
                    break;
                }
            }

            // The skipped characters are collected only to measure the run, and its length is what
            // gets cut from the front.
            newPath = path.Substring(numString.Length);
        }

        /// <summary>
        /// Gathers the transform attributes of the element and each ancestor, nearest first, into
        /// one Transform that starts as None. Each attribute's entries are folded left to right
        /// into listed, which is then combined with what nearer nodes produced. A name is matched
        /// on its first five letters, and its arguments start at a fixed offset just past '(', so
        /// the name must be followed directly by the parenthesis.
        /// </summary>
        private Transform GetTransform(XElement node)
        {
            //get any transform information we need for this node, and any transforms it's parents may have
            Transform combined = new Transform { TransformType = Transform.TransformTypes.None };

            //go through each of the nodes in our tree
            foreach (XElement temp in node.AncestorsAndSelf())
            {
                //go through each of the attributes this node has
                foreach (XAttribute attr in temp.Attributes())
                {
                    //we only care about transform attributes
                    if (attr.Name.LocalName.Equals("transform"))
                    {
                        //get the value of this transform, and initilize our transform object
                        string text = (string)attr;
                        //a list applies its last transform first, and a node's parents apply theirs after the node's own
                        Transform listed = new Transform { TransformType = Transform.TransformTypes.None };
                        // Parsing of an attribute stops when fewer than five characters remain, or
                        // at the first entry whose type is still None after the switch.
                        while (text.Length >= 5)
                        {
                            Transform transform = new Transform();
                            // find which type of transform this is
                            switch (text.Substring(0, 5))
                            {
                                case "matri":
                                    transform.TransformType = Transform.TransformTypes.Matrix;
                                    // Skips "matrix(" (seven characters) and reads the six values
                                    // a to f in order.
                                    text = text.Substring(7);
                                    transform.Matrix = new double[] { ReadNumber(text, out text), ReadNumber(text, out text), ReadNumber(text, out text), ReadNumber(text, out text), ReadNumber(text, out text), ReadNumber(text, out text) };
                                    break;
                                case "trans":
                                    transform.TransformType = Transform.TransformTypes.Translate;
                                    // Skips "translate(" (ten characters). The y value stays 0
                                    // unless a second number comes before ')', so translate(5)
                                    // moves by (5, 0).
                                    text = text.Substring(10);
                                    transform.Point = new Point(ReadNumber(text, out text), 0);
                                    SkipWhiteSpace(text, true, out text);
                                    if (!String.IsNullOrEmpty(text))
                                    {
                                        if (!text[0].Equals(')'))
                                        {
                                            transform.Point = new Point(transform.Point.X, ReadNumber(text, out text));
                                        }
                                    }
                                    break;
                                case "scale":
                                    transform.TransformType = Transform.TransformTypes.Scale;
                                    // Skips "scale(". One value scales both axes, so scale(2)
                                    // gives (2, 2) and scale(2,3) gives (2, 3).
                                    text = text.Substring(6);
                                    double x = ReadNumber(text, out text);
                                    SkipWhiteSpace(text, true, out text);
                                    if (!String.IsNullOrEmpty(text) && !text[0].Equals(')'))
                                    {
                                        transform.Point = new Point(x, ReadNumber(text, out text));
                                    }
                                    else
                                    {
                                        transform.Point = new Point(x, x);
                                    }
                                    break;
                                case "rotat":
                                    transform.TransformType = Transform.TransformTypes.Rotate;
                                    // Skips "rotate(" and reads the angle first. The optional
                                    // centre defaults to (0, 0), so rotate(90 10 20) turns about
                                    // (10, 20).
                                    text = text.Substring(7);
                                    transform.Angle = ReadNumber(text, out text);
                                    SkipWhiteSpace(text, true, out text);
                                    if (!String.IsNullOrEmpty(text) && !text[0].Equals(')'))
                                    {
                                        transform.Point = new Point(ReadNumber(text, out text), ReadNumber(text, out text));
                                    }
                                    else
                                    {
                                        transform.Point = new Point(0, 0);
                                    }
                                    break;
                                case "skewX":
                                    transform.TransformType = Transform.TransformTypes.SkewX;
                                    // Skips "skewX(" and reads one angle. The closing parenthesis
                                    // is removed by the trim below.
                                    text = text.Substring(6);
                                    transform.Angle = ReadNumber(text, out text);
                                    break;
                                case "skewY":
                                    transform.TransformType = Transform.TransformTypes.SkewY;
                                    // Skips "skewY(" and reads one angle, the same way as skewX.
                                    text = text.Substring(6);
                                    transform.Angle = ReadNumber(text, out text);
                                    break;
                                default:
                                    break;
                            }
                            if (transform.TransformType == Transform.TransformTypes.None)
                            {
                                break;
                            }
                            // listed is the first argument and the new entry the second, so
                            // entries are combined in the order they are written.
                            listed = Transform.Combine(listed, transform);
                            // Removes the closing parenthesis and separators so the next entry
                            // starts at its name. After translate(10,20) in "translate(10,20)
                            // scale(2)", the text left is "scale(2)".
                            text = text.TrimStart(')', ',', ' ', '\t', '\r', '\n');
                        }
                        // This attribute's list is the first argument and the result from nearer
                        // nodes the second, so each ancestor's list is placed ahead of everything
                        // gathered below it.
                        combined = Transform.Combine(listed, combined);
                    }
                }
            }
            return combined;
        }
        /// <summary>
        /// Shows an open dialog limited to .svg files. On OK it loads the XML into doc and records
        /// the path in docName. Cancelling changes nothing.
        /// </summary>
        public void SelectSVGFile()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.DefaultExt = ".svg";
            openFileDialog.Filter = "svg files (.svg)|*.svg";

            Nullable<bool> result = openFileDialog.ShowDialog();

            try
            {
                if (result == true)
                {
                    // docName is set only after Load returns. If loading throws, both doc and
                    // docName keep their previous values and the exception message is shown in a
                    // message box.
                    doc = XDocument.Load(openFileDialog.FileName);
                    docName = openFileDialog.FileName;
                }
            }
            catch (Exception e)
            {
                RYOMessageBox messageBox = new RYOMessageBox(e.Message, 0);
                messageBox.ShowDialog();
            }
        }
        /// <summary>
        /// True once any document has loaded. ParseFile needs this before it runs.
        /// </summary>
        public bool IsDocValid()
        {
            if(doc == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Converts every coordinate, length and radius of each event from theirUnits to ourUnits
        /// in place, and returns a new list holding the same event objects. Points are structs, so
        /// each one is copied, converted and written back; converting the copy alone would change
        /// nothing. Angles are not scaled, since a uniform scale leaves them unchanged.
        /// </summary>
        public static List<Data> ScaleDown(List<Data> svgData, string theirUnits, string ourUnits)
        {
            List<Data> returnData = new List<Data>();
            foreach(Data line in svgData)
            {
                // Each Bézier point list is converted only when it has entries, and an empty list
                // is skipped.
                if(line.EventBezierPoints.Count > 0)
                {
                    for(int i = 0; i < line.EventBezierPoints.Count; i++)
                    {
                        Point temp = line.EventBezierPoints[i];
                        temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                        temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                        line.EventBezierPoints[i] = temp;
                    }
                }
                if (line.LeadInArcBezierPoints.Count > 0)
                {
                    for (int i = 0; i < line.LeadInArcBezierPoints.Count; i++)
                    {
                        Point temp = line.LeadInArcBezierPoints[i];
                        temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                        temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                        line.LeadInArcBezierPoints[i] = temp;
                    }
                }
                if (line.LeadOutArcBezierPoints.Count > 0)
                {
                    for (int i = 0; i < line.LeadOutArcBezierPoints.Count; i++)
                    {
                        Point temp = line.LeadOutArcBezierPoints[i];
                        temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                        temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                        line.LeadOutArcBezierPoints[i] = temp;
                    }
                }
                if (line.ConnRadBezierPoints.Count > 0)
                {
                    for (int i = 0; i < line.ConnRadBezierPoints.Count; i++)
                    {
                        Point temp = line.ConnRadBezierPoints[i];
                        temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                        temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                        line.ConnRadBezierPoints[i] = temp;
                    }
                }
                if (line.SubEvents.Count > 0)
                {
                    // Sub-events are converted in place by the recursive call, so its returned
                    // list is not needed.
                    ScaleDown(line.SubEvents, theirUnits, ourUnits);
                }
                // The converted start and end are kept in local points so the line case below can
                // recompute angle and length from them.
                Point startPt = new Point(ConvertToUnits(line.StartX, theirUnits, ourUnits), ConvertToUnits(line.StartY, theirUnits, ourUnits));
                Point shadowStartPt = new Point(ConvertToUnits(line.ShadowStartX, theirUnits, ourUnits), ConvertToUnits(line.ShadowStartY, theirUnits, ourUnits));
                Point endPt = new Point(ConvertToUnits(line.EndX, theirUnits, ourUnits), ConvertToUnits(line.EndY, theirUnits, ourUnits));
                Point shadowEndPt = new Point(ConvertToUnits(line.ShadowEndX, theirUnits, ourUnits), ConvertToUnits(line.ShadowEndY, theirUnits, ourUnits));
                line.StartX = startPt.X;
                line.StartY = startPt.Y;
                line.ShadowStartX = shadowStartPt.X;
                line.ShadowStartY = shadowStartPt.Y;
                line.EndX = endPt.X;
                line.EndY = endPt.Y;
                line.ShadowEndX = shadowEndPt.X;
                line.ShadowEndY = shadowEndPt.Y;
                // Lead distances and the connecting radius are plain lengths and scale like
                // coordinates.
                line.LeadInDistance = ConvertToUnits(line.LeadInDistance, theirUnits, ourUnits);
                line.LeadOutDistance = ConvertToUnits(line.LeadOutDistance, theirUnits, ourUnits);

                Point leadInStart = new Point(ConvertToUnits(line.LeadInStart.X, theirUnits, ourUnits), ConvertToUnits(line.LeadInStart.Y, theirUnits, ourUnits));
                Point leadOutEnd = new Point(ConvertToUnits(line.LeadOutEnd.X, theirUnits, ourUnits), ConvertToUnits(line.LeadOutEnd.Y, theirUnits, ourUnits));
                Point leadInCent = new Point(ConvertToUnits(line.LeadInCent.X, theirUnits, ourUnits), ConvertToUnits(line.LeadInCent.Y, theirUnits, ourUnits));
                Point leadOutCent = new Point(ConvertToUnits(line.LeadOutCent.X, theirUnits, ourUnits), ConvertToUnits(line.LeadOutCent.Y, theirUnits, ourUnits));
                line.LeadInStart = leadInStart;
                line.LeadOutEnd = leadOutEnd;
                line.LeadInCent = leadInCent;
                line.LeadOutCent = leadOutCent;
                Point center = new Point(ConvertToUnits(line.ConnRadCenter.X, theirUnits, ourUnits), ConvertToUnits(line.ConnRadCenter.Y, theirUnits, ourUnits));
                line.ConnRadCenter = center;
                line.ConnRad = ConvertToUnits(line.ConnRad, theirUnits, ourUnits);
                line.XOffset = ConvertToUnits(line.XOffset, theirUnits, ourUnits);
                line.YOffset = ConvertToUnits(line.YOffset, theirUnits, ourUnits);
                switch (line.Type)
                {
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                        // For lines and rapids, Angle and Length are recomputed from the converted
                        // end points rather than scaled.
                        line.Angle = Geometry.Angle(1, startPt, endPt);
                        line.Length = Geometry.LineLength(startPt, endPt);
                        break;
                    // Arcs convert their centre, mid point and radius. ArcAngle stays as it is.
                    case Data.Shape.Arc:
                        line.ArcCentX = ConvertToUnits(line.ArcCentX, theirUnits, ourUnits);
                        line.ArcCentY = ConvertToUnits(line.ArcCentY, theirUnits, ourUnits);
                        line.ArcMidX = ConvertToUnits(line.ArcMidX, theirUnits, ourUnits);
                        line.ArcMidY = ConvertToUnits(line.ArcMidY, theirUnits, ourUnits);
                        line.ArcRad = ConvertToUnits(line.ArcRad, theirUnits, ourUnits);
                        break;
                    case Data.Shape.Circ:
                        line.CircFrameCentX = ConvertToUnits(line.CircFrameCentX, theirUnits, ourUnits);
                        line.CircFrameCentY = ConvertToUnits(line.CircFrameCentY, theirUnits, ourUnits);
                        line.CircFrameDia = ConvertToUnits(line.CircFrameDia, theirUnits, ourUnits);
                        break;
                    // Rect frames hold four corners in each of four arrays, and all four arrays
                    // are converted entry by entry over indexes 0 to 3.
                    case Data.Shape.Rect:
                        line.RectFrameLength = ConvertToUnits(line.RectFrameLength, theirUnits, ourUnits);
                        line.RectFrameWidth = ConvertToUnits(line.RectFrameWidth, theirUnits, ourUnits);
                        line.RectFrameCentX = ConvertToUnits(line.RectFrameCentX, theirUnits, ourUnits);
                        line.RectFrameCentY = ConvertToUnits(line.RectFrameCentY, theirUnits, ourUnits);
                        for (int i = 0; i < 4; i++)
                        {
                            line.RecCorners[i] = new Point(ConvertToUnits(line.RecCorners[i].X, theirUnits, ourUnits), ConvertToUnits(line.RecCorners[i].Y, theirUnits, ourUnits));
                            line.ShadowRecCornersStart[i] = new Point(ConvertToUnits(line.ShadowRecCornersStart[i].X, theirUnits, ourUnits), ConvertToUnits(line.ShadowRecCornersStart[i].Y, theirUnits, ourUnits));
                            line.ShadowRecCornersCent[i] = new Point(ConvertToUnits(line.ShadowRecCornersCent[i].X, theirUnits, ourUnits), ConvertToUnits(line.ShadowRecCornersCent[i].Y, theirUnits, ourUnits));
                            line.ShadowRecCornersEnd[i] = new Point(ConvertToUnits(line.ShadowRecCornersEnd[i].X, theirUnits, ourUnits), ConvertToUnits(line.ShadowRecCornersEnd[i].Y, theirUnits, ourUnits));
                        }

                        // Corner Bézier points and the corner radius are converted only when the
                        // radius is positive. With sharp corners they are left as they are.
                        if (line.RectFrameCornRad > 0)
                        {
                            for (int i = 0; i < line.RecCornersBezierPoints.Length; i++)
                            {
                                for (int j = 0; j < line.RecCornersBezierPoints[i].Count; j++)
                                {
                                    Point temp2 = line.RecCornersBezierPoints[i][j];
                                    temp2.X = ConvertToUnits(line.RecCornersBezierPoints[i][j].X, theirUnits, ourUnits);
                                    temp2.Y = ConvertToUnits(line.RecCornersBezierPoints[i][j].Y, theirUnits, ourUnits);
                                    line.RecCornersBezierPoints[i][j] = temp2;
                                }
                            }
                            line.RectFrameCornRad = ConvertToUnits(line.RectFrameCornRad, theirUnits, ourUnits);
                        }
                        break;

                }
                returnData.Add(line);
            }
            return returnData;
        }

        /// <summary>
        /// Converts one value from the file's units to the machine's. "in" changes only when the
        /// target is "Millimeters", and "mm" only when it is "Inches". "px" and "Other" always
        /// change: to inches for "Inches", and to millimetres for any other target. So 96 px
        /// becomes 1 inch, and 72 "Other" units become 25.4 mm. Any other unit string, including
        /// null, returns val unchanged.
        /// </summary>
        public static double ConvertToUnits(double val, string theirUnits, string ourUnits)
        {
            switch (theirUnits)
            {
                case "in":
                    if(ourUnits == "Millimeters")
                    {
                        val = InToMM(val);
                    }
                    break;
                case "mm":
                    if(ourUnits == "Inches")
                    {
                        val = MMToIn(val);
                    }
                    break;
                case "px":
                    if(ourUnits == "Inches")
                    {
                        val = PixtoIn(val, true);
                    }
                    else
                    {
                        val = PixToMM(val, true);
                    }
                    break;
                case "Other":
                    if(ourUnits == "Inches")
                    {
                        val = PixtoIn(val, false);
                    }
                    else
                    {
                        val = PixToMM(val, false);
                    }
                    break;

            }
            return val;
        }

        /// <summary>
        /// Divides by 96 when overRidePPI is true and by 72 otherwise, so 144 gives 1.5 or 2
        /// inches.
        /// </summary>
        public static double PixtoIn(double pixels, bool overRidePPI)
        {
            double scaleConstant = convertToInDefault;
            if (overRidePPI)
            {
                scaleConstant = convertToInSpecial;
            }
            return pixels / scaleConstant;
        }
        /// <summary>
        /// Converts to inches with the same choice of 96 or 72, then multiplies by 25.4. With
        /// overRidePPI false, 36 gives 12.7 mm.
        /// </summary>
        public static double PixToMM(double pixels, bool overRidePPI)
        {
            double scaleConstant = convertToInDefault;
            if(overRidePPI)
            {
                scaleConstant = convertToInSpecial;
            }
            return (pixels / scaleConstant) * convertINtoMM;
        }

        /// <summary>
        /// Multiplies by 25.4, so 2 in gives 50.8 mm.
        /// </summary>
        public static double InToMM(double inches)
        {
            return inches * convertINtoMM;
        }

        /// <summary>
        /// Divides by 25.4, so 127 mm gives 5 in.
        /// </summary>
        public static double MMToIn(double mm)
        {
            return mm / convertINtoMM;
        }
    }
}
