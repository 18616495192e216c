/*
 * Builds a kerf-compensated tool path from a list of cutting events, and does all of its work in
 * the constructor. ParseData first breaks lines, arcs, circles, rectangles and Bezier curves into
 * plain line and arc events in CurrentData; if every kept event's KerfOff is null or "Center",
 * that list is returned unchanged as OffsetData. Otherwise each event gets a unique comp number,
 * and crossings of the unshifted geometry are recorded on BrokenData. Every line and arc is then
 * shifted by half the passed offset, and neighbors are joined by computed intersection points,
 * tangent extensions or bridging lines before trimming and lead recalculation. BrokenData starts
 * as a second list over the same Data objects, and every later insertion or removal is made in
 * both lists at the same index, so BrokenData[i] stays the record for slot i. Offsetting and
 * trimming move only the Shadow coordinates, and intersection points wait in PrevIntersection and
 * NextIntersection until a trim method applies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;


namespace PlasmaInterconStandalone
{
    /// <summary>
    /// All processing runs inside the constructor, so each input list and offset needs a new
    /// instance; afterwards OffsetData holds the result, and CurrentData and BrokenData are the
    /// lists the steps worked on.
    /// </summary>
    internal class CutterComp
    {
        /// <summary>
        /// Distance each line and arc is shifted, set to half the offset passed to the constructor;
        /// it is also the radius of marking-frame corner arcs and the length of the tangent
        /// extensions added when neighbors cannot meet.
        /// </summary>
        private readonly double offsetAmt;
        /// <summary>
        /// Parameter step for sampling Bezier curves in BreakBezier: samples are taken at
        /// curveTolerance, twice that, and so on while the sum stays at or below 1.0, so 0.25 gives
        /// samples at 0.25, 0.5, 0.75 and 1.0.
        /// </summary>
        private readonly double curveTolerance;
        /// <summary>
        /// Input list as returned by HelperFunctions.InlineSubEventsWithComments; the Break methods
        /// read from it, and BreakCircle, BreakRectangle and InsertRapidBefore use indices into it
        /// to find the position before a frame.
        /// </summary>
        private readonly List<Data> data;
        /// <summary>
        /// Window size for the searches that compare each event with the events after it; lines
        /// from one Bezier curve widen the window in CheckIntersectionsBetweenAllEvents and
        /// CheckIntersectionsBetweenAllEventsNoRemoval, so one curve does not fill it.
        /// </summary>
        private readonly int lookAhead;
        /// <summary>
        /// Next comp number to hand out; as an int field it starts at 0, so numbering begins at 0.
        /// </summary>
        private int maxCutterCompNum;
        /// <summary>
        /// Number stamped on every line produced from one Bezier curve and advanced once per curve,
        /// so consecutive lines with FromBezier set and equal BezierNum came from the same curve.
        /// </summary>
        private int bezNum;
        /// <summary>
        /// Working list: filled by ParseData, then offset, extended and trimmed in place.
        /// </summary>
        public List<Data> CurrentData { get; set; }
        /// <summary>
        /// In both outcomes of the constructor this is the same list object as CurrentData.
        /// </summary>
        public List<Data> OffsetData { get; set; }
        /// <summary>
        /// Kept parallel to CurrentData by index: it starts as a copy over the same Data objects,
        /// and wherever CurrentData gets an inserted line it gets a GroupEnd placeholder, so
        /// IntersectIndices and ContoursWith lookups by slot stay aligned.
        /// </summary>
        public List<Data> BrokenData { get; set; }
        /// <summary>
        /// Stays true unless ParseData meets a non-skipped event whose KerfOff is set and is not
        /// "Center"; one such event sends the whole list through compensation.
        /// </summary>
        bool noCompRequired = true;

        #region Constructors
        /// <summary>
        /// cutterCompGapTolerance is used only as the probe length passed to
        /// MatchIntersectionsWithinReason.
        /// </summary>
        public CutterComp(List<Data> passedData, double passedOffset, double curveTolerance, int lookAhead, double cutterCompGapTolerance)
        {
            // The constructor works on the list returned by InlineSubEventsWithComments, not on
            // passedData itself.
            data = HelperFunctions.InlineSubEventsWithComments(passedData);
            // Halved because each edge of the cut moves by half the passed width, e.g. a passed
            // offset of 0.06 shifts every line and arc by 0.03.
            offsetAmt = passedOffset / 2;
            this.curveTolerance = curveTolerance;
            this.lookAhead = lookAhead;
            CurrentData = new List<Data>();
            // Must run before the test below, since ParseData is what clears noCompRequired.
            ParseData();

            if (noCompRequired)
            {
                // The parsed events are handed out as they are, with no shift applied.
                OffsetData = CurrentData;
            }
            else
            {
                // Numbers are assigned before BrokenData is made; both lists hold the same
                // objects, so each BrokenData entry reports the same number.
                AssignCutterCompNumForFullDataSet();
                // ToList makes a new list but not new events, so a change to an event through
                // either list is seen through the other until insertions make their slots differ.
                BrokenData = CurrentData.ToList();
                // Runs on the unshifted geometry, so the crossings and closing pairs it records
                // describe the shape as drawn; later passes compare against these records to tell
                // crossings created by offsetting from ones that were already there.
                CheckIntersectionsBetweenAllEventsNoRemoval(BrokenData);
                // Zero-length lines are dropped before offsetting, from both lists at once.
                RemoveSinglePoints();
                OffsetEvents();
                // After the shift, neighbors no longer touch, so each neighbor pair now gets an
                // intersection point, tangent extensions or a bridging line.
                CheckIntersectionsBetweenNeighbors();
                // Runs before the general trim, and trims the pairs it matches right away.
                MatchIntersectionsWithinReason(cutterCompGapTolerance);
                // Applies the stored PrevIntersection and NextIntersection points to every line
                // and arc.
                TrimAllIntersections();
                // Trimming can collapse a line to a single point, so such lines are removed again.
                RemoveSinglePoints();
                // Removes the stretches cut off by crossings that offsetting created; it runs
                // after trimming, so it sees final endpoints.
                CheckIntersectionsBetweenAllEvents();

                // Leads are rebuilt last so they are computed from the trimmed geometry, and the
                // rapid before each changed event is re-aligned.
                RecalculateLeadInOut();

                OffsetData = CurrentData;
            }
        }
        #endregion

        #region Break Shapes

        //Method assigns new cutter comp numbers to every event in the data list.
        //This is used when we cannot match an offset event to another event (ex. corners).
        private void AssignCutterCompNumForFullDataSet()
        {
            // Every event gets a distinct number in list order (0, 1, 2 and so on), including
            // rapids and headers.
            for (int i = 0; i < CurrentData.Count; i++)
            {
                CurrentData[i].CutterCompInt = CreateNewCutterCompNum();
            }
        }
        private int CreateNewCutterCompNum()
        {
            // Returns the current counter and then advances it, so the first call returns 0 and
            // the second returns 1.
            int newVal = maxCutterCompNum;
            maxCutterCompNum++;
            return newVal;
        }

        //Method steps through each event in data and breaks up lines, arcs, and bezier events.
        //All other events are copied over as-is.
        //If every cut has kerf offset "Center", pass all events as-is to OffsetData and return immediately.
        private void ParseData()
        {
            for (int i = 0; i < data.Count; i++)
            {
                // Skipped events produce no output and cannot switch compensation on.
                if (!data[i].SkipEvent)
                {
                    // A null KerfOff is treated like "Center"; any other value, not only Left or
                    // Right, marks the run as needing compensation.
                    if (data[i].KerfOff != null && !data[i].KerfOff.Equals("Center"))
                    {
                        noCompRequired = false;
                    }

                    switch (data[i].Type)
                    {
                        // These three types are added as the same objects, not copies, so any
                        // later change to them through CurrentData is also a change to the events
                        // in data.
                        case Data.Shape.Header:
                        case Data.Shape.Rapid:
                        case Data.Shape.EndProg:
                            CurrentData.Add(data[i]);
                            break;
                        case Data.Shape.Line:
                            BreakLine(data[i]);
                            break;
                        case Data.Shape.Arc:
                            BreakArc(data[i]);
                            break;
                        case Data.Shape.Circ:
                            // Circles and rectangles take the index rather than the event because
                            // they look back in data for the last position and may need to add a
                            // rapid first.
                            BreakCircle(i);
                            break;
                        case Data.Shape.Rect:
                            BreakRectangle(i);
                            break;
                        case Data.Shape.Bezier:
                            BreakBezier(data[i]);
                            break;
                        // Any other type is not added to CurrentData.
                        default:
                            break;
                    }
                }
            }
        }

        //Method dispatches to any of BreakLine, BreakArc, or BreakBezier.
        //Over cut event has its over cut distance and comment cleared before being broken up.
        private void BreakOverCutEvent(Data overCutEvent)
        {
            // Zeroing the distance means the Break method called below will not follow this
            // event's own OverCutEvent, so overcut breaking stops after one level; clearing
            // PostComment keeps the comment off the overcut pieces. Both changes are made on the
            // passed object itself.
            overCutEvent.OverCutDistance = 0;
            overCutEvent.PostComment = "";
            // Only lines, arcs and Bezier curves are broken as overcut paths; other types are
            // ignored.
            switch (overCutEvent.Type)
            {
                case Data.Shape.Line:
                    BreakLine(overCutEvent);
                    break;
                case Data.Shape.Arc:
                    BreakArc(overCutEvent);
                    break;
                case Data.Shape.Bezier:
                    BreakBezier(overCutEvent);
                    break;
                default:
                    break;
            }
        }

        //Method processes each full line event into a sub-event representing part of the main line.
        //A new event is created and all data values are distributed to determine where the sub-event lies.
        //If there is a lead in/out that is not over cut, it gets broken out and added as its own event.
        private void BreakLine(Data fullLine)
        {
            // A fresh event is built so the source event in data is not changed; only the fields
            // set below and any lead data are carried over.
            Data newLine = new Data();
            // Lead-in data is copied only when a lead-in type is set and the distance is positive.
            if (fullLine.LeadInType != Constants.LeadType.None && fullLine.LeadInDistance > 0)
            {
                newLine = BreakLeadIn(newLine, fullLine);
            }

            newLine.Type = Data.Shape.Line;
            newLine.ParentType = fullLine.ParentType;
            newLine.EventNumber = fullLine.EventNumber;
            newLine.KerfOff = fullLine.KerfOff;
            newLine.PostComment = fullLine.PostComment;
            // The plain and Shadow coordinates both start from the source's Shadow values, so each
            // pair matches until offsetting moves the Shadow one.
            newLine.StartX = newLine.ShadowStartX = fullLine.ShadowStartX;
            newLine.StartY = newLine.ShadowStartY = fullLine.ShadowStartY;
            newLine.EndX = newLine.ShadowEndX = fullLine.ShadowEndX;
            newLine.EndY = newLine.ShadowEndY = fullLine.ShadowEndY;
            newLine.Angle = fullLine.Angle;
            newLine.Length = fullLine.Length;
            newLine.RotDecDegrees = fullLine.RotDecDegrees;
            newLine.FeedrateOverridePercentage = fullLine.FeedrateOverridePercentage;

            // With a connecting radius whose target is not the program end, the line is added and
            // BreakConnRad appends the radius arc right after it; lead-out and overcut are then
            // handled on that arc rather than on the line. The event-number lookup runs only when
            // ConnRad is positive, because && stops at the first false operand.
            if (fullLine.ConnRad > 0 && data[HelperFunctions.GetIndexFromEventNumber(data, fullLine.ConnRadTo)].Type != Data.Shape.EndProg)
            {
                CurrentData.Add(newLine);
                BreakConnRad(fullLine);
            }
            else if (fullLine.LeadOutType != Constants.LeadType.None && fullLine.LeadOutDistance > 0)
            {
                // When a lead-out is present and an overcut distance is set, the line is added
                // without lead-out fields and the overcut path is broken and appended after it;
                // the overcut is looked at only inside this lead-out branch.
                if (fullLine.OverCutDistance > 0)
                {
                    CurrentData.Add(newLine);
                    BreakOverCutEvent(fullLine.OverCutEvent);
                }
                else
                {
                    // Without an overcut, the lead-out fields go onto the line itself.
                    newLine = BreakLeadOut(newLine, fullLine);

                    CurrentData.Add(newLine);
                }
            }
            else
            {
                CurrentData.Add(newLine);
            }
        }

        //Method processes each full arc event into a sub-event representing part of the main arc.
        //A new event is created and all data values are distributed to determine where the sub-event lies.
        //If there is a lead in/out that is not over cut, it gets broken out and added as its own event.
        private void BreakArc(Data fullArc)
        {
            // Built the same way as in BreakLine, with the arc geometry copied across.
            Data newArc = new Data();

            if (fullArc.LeadInType != Constants.LeadType.None && fullArc.LeadInDistance > 0)
            {
                newArc = BreakLeadIn(newArc, fullArc);
            }

            newArc.Type = Data.Shape.Arc;
            newArc.ParentType = fullArc.ParentType;
            newArc.EventNumber = fullArc.EventNumber;
            newArc.KerfOff = fullArc.KerfOff;
            newArc.PostComment = fullArc.PostComment;
            // Unlike BreakLine, the plain Start and End come from the source's own Start and End,
            // not its Shadow values, so the two pairs match only if they already matched in the
            // source.
            newArc.ShadowEndX = fullArc.ShadowEndX;
            newArc.ShadowEndY = fullArc.ShadowEndY;
            newArc.EndX = fullArc.EndX;
            newArc.EndY = fullArc.EndY;
            newArc.StartX = fullArc.StartX;
            newArc.StartY = fullArc.StartY;
            newArc.ShadowStartX = fullArc.ShadowStartX;
            newArc.ShadowStartY = fullArc.ShadowStartY;
            newArc.ArcCentX = fullArc.ArcCentX;
            newArc.ArcCentY = fullArc.ArcCentY;
            newArc.ArcMidX = fullArc.ArcMidX;
            newArc.ArcMidY = fullArc.ArcMidY;
            newArc.ArcAngle = fullArc.ArcAngle;
            newArc.ArcAngleLess = fullArc.ArcAngleLess;
            newArc.ArcRad = fullArc.ArcRad;
            newArc.CutDir = fullArc.CutDir;
            newArc.FeedrateOverridePercentage = fullArc.FeedrateOverridePercentage;

            // Same connecting-radius, overcut and lead-out choice as in BreakLine, with the arc in
            // place of the line.
            if (fullArc.ConnRad > 0 && data[HelperFunctions.GetIndexFromEventNumber(data, fullArc.ConnRadTo)].Type != Data.Shape.EndProg)
            {
                CurrentData.Add(newArc);
                BreakConnRad(fullArc);
            }
            else if (fullArc.LeadOutType != Constants.LeadType.None && fullArc.LeadOutDistance > 0)
            {
                if (fullArc.OverCutDistance > 0)
                {
                    CurrentData.Add(newArc);
                    BreakOverCutEvent(fullArc.OverCutEvent);
                }
                else
                {
                    newArc = BreakLeadOut(newArc, fullArc);

                    CurrentData.Add(newArc);
                }
            }
            else
            {
                CurrentData.Add(newArc);
            }
        }

        //Method breaks circle frame events into arcs by convertion to an Arc with 360 degrees.
        //Also copies frame data of circle.
        private void BreakCircle(int index)
        {
            // The last position event before this circle decides whether a rapid must be inserted
            // to reach the circle's start.
            Data lastPosition = HelperFunctions.GetLastPositionEvent(data, index);
            // The circle becomes one 360 degree arc; the frame fields are copied onto it below.
            Data newArc = Transform.ConvertCircToArc(data[index]);

            // When the previous motion was not a rapid, InsertRapidBefore adds one and that rapid
            // takes the circle's PostComment; otherwise the comment goes on the arc.
            if (lastPosition.Type != Data.Shape.Rapid)
            {
                InsertRapidBefore(index);
            }
            else
            {
                newArc.PostComment = data[index].PostComment;
            }

            if (data[index].LeadInType != Constants.LeadType.None && data[index].LeadInDistance > 0)
            {
                newArc = BreakLeadIn(newArc, data[index]);
            }

            newArc.FrameType = data[index].FrameType;
            newArc.ParentType = data[index].ParentType;
            newArc.CircFrameCentX = data[index].CircFrameCentX;
            newArc.CircFrameCentY = data[index].CircFrameCentY;
            newArc.CircFrameDia = data[index].CircFrameDia;

            // With an overcut, the arc gets no lead-out and the overcut path follows it; otherwise
            // any lead-out is attached to the arc itself.
            if (data[index].OverCutDistance > 0)
            {
                CurrentData.Add(newArc);
                BreakOverCutEvent(data[index].OverCutEvent);
            }
            else
            {
                if (data[index].LeadOutType != Constants.LeadType.None && data[index].LeadOutDistance > 0)
                {
                    newArc = BreakLeadOut(newArc, data[index]);
                }
                CurrentData.Add(newArc);
            }
        }

        //Method processes each frame event into rapids, lines, arcs, and inserts them into current events.
        private void BreakRectangle(int index)
        {
            // Position before the rectangle, used only to decide whether a rapid is inserted
            // first.
            Data lastPosition = HelperFunctions.GetLastPositionEvent(data, index);

            // Marking frames are not cut along their sides. Each corner gets a 360 degree
            // clockwise arc of radius offsetAmt whose start, end and center are all the corner
            // point, and rapids move between corners, giving seven events: arc, rapid, arc, rapid,
            // arc, rapid, arc.
            if (data[index].FrameType == Constants.FrameTypes.Marking)
            {
                Data[] arc = new[] { new Data(), new Data(), new Data(), new Data() };
                Data[] rapid = new[] { new Data(), new Data(), new Data() };
                if (lastPosition.Type != Data.Shape.Rapid)
                {
                    InsertRapidBefore(index);
                }
                else
                {
                    arc[0].PostComment = data[index].PostComment;
                }

                // RecCorners is read at indices 0 to 3, and rapid i runs from corner i to corner
                // i+1, so three rapids join the four corners in index order.
                for (int i = 0; i < arc.Count(); i++)
                {
                    arc[i].Type = Data.Shape.Arc;
                    arc[i].EventNumber = data[index].EventNumber;
                    arc[i].FrameType = Constants.FrameTypes.Marking;
                    arc[i].KerfOff = data[index].KerfOff;
                    arc[i].EndX = arc[i].ArcCentX = arc[i].ShadowEndX = arc[i].StartX = arc[i].ShadowStartX = data[index].RecCorners[i].X;
                    arc[i].EndY = arc[i].ArcCentY = arc[i].ShadowEndY = arc[i].StartY = arc[i].ShadowStartY = data[index].RecCorners[i].Y;
                    arc[i].ArcRad = offsetAmt;
                    arc[i].ArcAngle = 360;
                    arc[i].ArcAngleLess = "NO";
                    arc[i].CutDir = Constants.Direction.CW;

                    if (i < 3)
                    {
                        rapid[i].Type = Data.Shape.Rapid;
                        rapid[i].EventNumber = data[index].EventNumber;
                        rapid[i].ShadowStartX = rapid[i].StartX = data[index].RecCorners[i].X;
                        rapid[i].ShadowStartY = rapid[i].StartY = data[index].RecCorners[i].Y;
                        rapid[i].ShadowEndX = rapid[i].EndX = data[index].RecCorners[i + 1].X;
                        rapid[i].ShadowEndY = rapid[i].EndY = data[index].RecCorners[i + 1].Y;
                    }
                }

                CurrentData.Add(arc[0]);
                CurrentData.Add(rapid[0]);
                CurrentData.Add(arc[1]);
                CurrentData.Add(rapid[1]);
                CurrentData.Add(arc[2]);
                CurrentData.Add(rapid[2]);
                CurrentData.Add(arc[3]);
            }
            else
            {
                // Five lines cover four sides because the start point sits on the side from corner
                // 1 to corner 2: line[0] leaves the start point, line[4] returns to it, and the
                // two are joined at that point below.
                Data[] line = new[] { new Data(), new Data(), new Data(), new Data(), new Data() };
                if (lastPosition.Type != Data.Shape.Rapid)
                {
                    InsertRapidBefore(index);
                }
                else
                {
                    // The comment goes on whichever line is output first: line[0] for clockwise
                    // cuts and line[4] for counter-clockwise ones.
                    if (data[index].CutDir == Constants.Direction.CW)
                    {
                        line[0].PostComment = data[index].PostComment;
                    }
                    else
                    {
                        line[4].PostComment = data[index].PostComment;
                    }
                }

                // Lead-in goes on the first line output and, below, lead-out on the last one, with
                // the roles of line[0] and line[4] swapped for counter-clockwise cuts; lead-out is
                // not set when an overcut follows.
                if (data[index].LeadInType != Constants.LeadType.None && data[index].LeadInDistance > 0)
                {
                    if (data[index].CutDir == Constants.Direction.CW)
                    {
                        line[0] = BreakLeadIn(line[0], data[index]);
                    }
                    else
                    {
                        line[4] = BreakLeadIn(line[4], data[index]);
                    }
                }
                if (data[index].OverCutDistance <= 0 && data[index].LeadOutType != Constants.LeadType.None && data[index].LeadOutDistance > 0)
                {
                    if (data[index].CutDir == Constants.Direction.CW)
                    {
                        line[4] = BreakLeadOut(line[4], data[index]);
                    }
                    else
                    {
                        line[0] = BreakLeadOut(line[0], data[index]);
                    }
                }

                // line[0] starts and line[4] ends at the frame's start point; the
                // counter-clockwise rounded branch below reassigns these ends.
                line[0].ShadowStartX = line[0].StartX = line[4].ShadowEndX = line[4].EndX = data[index].ShadowStartX;
                line[0].ShadowStartY = line[0].StartY = line[4].ShadowEndY = line[4].EndY = data[index].ShadowStartY;

                // A non-zero corner radius adds a 90 degree arc at each corner, between two line
                // pieces.
                if (data[index].RectFrameCornRad != 0)
                {
                    // Clockwise order from the start point: line[0] to the start of corner 2, then
                    // corners 2, 3, 0 and 1 joined by lines, then line[4] back to the start point.
                    if (data[index].CutDir == Constants.Direction.CW)
                    {
                        // Each arc runs from its ShadowRecCornersStart entry to its
                        // ShadowRecCornersEnd entry around ShadowRecCornersCent; ArcAngleLess is
                        // "YES" since every corner is a quarter turn.
                        Data[] arc = new[] { new Data(), new Data(), new Data(), new Data() };
                        for (int i = 0; i < arc.Length; i++)
                        {
                            arc[i].Type = Data.Shape.Arc;
                            arc[i].EventNumber = data[index].EventNumber;
                            arc[i].KerfOff = data[index].KerfOff;
                            arc[i].CutDir = data[index].CutDir;
                            arc[i].ArcRad = data[index].RectFrameCornRad;
                            arc[i].ArcAngle = 90;
                            arc[i].ArcAngleLess = "YES";
                            arc[i].ShadowStartX = arc[i].StartX = data[index].ShadowRecCornersStart[i].X;
                            arc[i].ShadowStartY = arc[i].StartY = data[index].ShadowRecCornersStart[i].Y;
                            arc[i].ShadowEndX = arc[i].EndX = data[index].ShadowRecCornersEnd[i].X;
                            arc[i].ShadowEndY = arc[i].EndY = data[index].ShadowRecCornersEnd[i].Y;
                            arc[i].ArcCentX = data[index].ShadowRecCornersCent[i].X;
                            arc[i].ArcCentY = data[index].ShadowRecCornersCent[i].Y;
                            arc[i].FeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                        }

                        // Each middle line runs from the end of one corner arc to the start of the
                        // next corner arc in output order.
                        for (int i = 0; i < line.Length; i++)
                        {
                            line[i].Type = Data.Shape.Line;
                            line[i].EventNumber = data[index].EventNumber;
                            line[i].KerfOff = data[index].KerfOff;
                            line[i].FeedrateOverridePercentage = data[index].FeedrateOverridePercentage;

                            switch (i)
                            {
                                case 0:
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[2].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[2].Y;
                                    break;
                                case 1:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[2].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[2].Y;
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[3].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[3].Y;
                                    break;
                                case 2:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[3].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[3].Y;
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[0].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[0].Y;
                                    break;
                                case 3:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[0].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[0].Y;
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[1].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[1].Y;
                                    break;
                                case 4:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[1].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[1].Y;
                                    break;
                            }

                            // Angle and Length are recomputed from the final endpoints of each
                            // piece.
                            var start = new Point(line[i].StartX, line[i].StartY);
                            var end = new Point(line[i].EndX, line[i].EndY);
                            line[i].Angle = Geometry.Angle(1, start, end);
                            line[i].Length = Geometry.LineLength(start.X, start.Y, end.X, end.Y);
                        }
                        // Nine events: the five lines interleaved with the arcs in corner order 2,
                        // 3, 0, 1.
                        CurrentData.Add(line[0]);
                        CurrentData.Add(arc[2]);
                        CurrentData.Add(line[1]);
                        CurrentData.Add(arc[3]);
                        CurrentData.Add(line[2]);
                        CurrentData.Add(arc[0]);
                        CurrentData.Add(line[3]);
                        CurrentData.Add(arc[1]);
                        CurrentData.Add(line[4]);
                    }
                    else
                    {
                        // Counter-clockwise visits the corners in the order 1, 0, 3, 2 and outputs
                        // line[4] first; each arc still runs from its Start entry to its End
                        // entry, and the lines join one arc's End to the next arc's Start in that
                        // order.
                        Data[] arc = new[] { new Data(), new Data(), new Data(), new Data() };
                        for (int i = 0; i < arc.Length; i++)
                        {
                            arc[i].Type = Data.Shape.Arc;
                            arc[i].ParentType = data[index].ParentType;
                            arc[i].EventNumber = data[index].EventNumber;
                            arc[i].KerfOff = data[index].KerfOff;
                            arc[i].CutDir = data[index].CutDir;
                            arc[i].ArcRad = data[index].RectFrameCornRad;
                            arc[i].ArcAngle = 90;
                            arc[i].ArcAngleLess = "YES";
                            arc[i].ShadowStartX = arc[i].StartX = data[index].ShadowRecCornersStart[i].X;
                            arc[i].ShadowStartY = arc[i].StartY = data[index].ShadowRecCornersStart[i].Y;
                            arc[i].ShadowEndX = arc[i].EndX = data[index].ShadowRecCornersEnd[i].X;
                            arc[i].ShadowEndY = arc[i].EndY = data[index].ShadowRecCornersEnd[i].Y;
                            arc[i].ArcCentX = data[index].ShadowRecCornersCent[i].X;
                            arc[i].ArcCentY = data[index].ShadowRecCornersCent[i].Y;
                            arc[i].FeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                        }

                        for (int i = 0; i < line.Length; i++)
                        {
                            line[i].Type = Data.Shape.Line;
                            line[i].EventNumber = data[index].EventNumber;
                            line[i].KerfOff = data[index].KerfOff;
                            line[i].FeedrateOverridePercentage = data[index].FeedrateOverridePercentage;

                            // Here line[4] leaves the frame's start point and line[0] returns to
                            // it, replacing the shared values set above.
                            switch (i)
                            {
                                case 0:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[2].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[2].Y;
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowStartX;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowStartY;
                                    break;
                                case 1:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[3].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[3].Y;
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[2].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[2].Y;
                                    break;
                                case 2:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[0].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[0].Y;
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[3].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[3].Y;
                                    break;
                                case 3:
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowRecCornersEnd[1].X;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowRecCornersEnd[1].Y;
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[0].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[0].Y;
                                    break;
                                case 4:
                                    line[i].ShadowEndX = line[i].EndX = data[index].ShadowRecCornersStart[1].X;
                                    line[i].ShadowEndY = line[i].EndY = data[index].ShadowRecCornersStart[1].Y;
                                    line[i].ShadowStartX = line[i].StartX = data[index].ShadowStartX;
                                    line[i].ShadowStartY = line[i].StartY = data[index].ShadowStartY;
                                    break;
                            }

                            var start = new Point(line[i].StartX, line[i].StartY);
                            var end = new Point(line[i].EndX, line[i].EndY);
                            line[i].Angle = Geometry.Angle(1, start, end);
                            line[i].Length = Geometry.LineLength(start.X, start.Y, end.X, end.Y);
                        }
                        // Output order is the reverse of the clockwise branch: line[4], arc 1,
                        // line[3], arc 0, line[2], arc 3, line[1], arc 2, line[0].
                        CurrentData.Add(line[4]);
                        CurrentData.Add(arc[1]);
                        CurrentData.Add(line[3]);
                        CurrentData.Add(arc[0]);
                        CurrentData.Add(line[2]);
                        CurrentData.Add(arc[3]);
                        CurrentData.Add(line[1]);
                        CurrentData.Add(arc[2]);
                        CurrentData.Add(line[0]);
                    }
                }
                else
                {
                    // Sharp corners: the lines run between the RecCorners points and, taken in
                    // index order, go from the start point to corners 2, 3, 0 and 1 and back.
                    for (int i = 0; i < line.Length; i++)
                    {
                        line[i].Type = Data.Shape.Line;
                        line[i].ParentType = data[index].ParentType;
                        line[i].EventNumber = data[index].EventNumber;
                        line[i].KerfOff = data[index].KerfOff;
                        line[i].FeedrateOverridePercentage = data[index].FeedrateOverridePercentage;

                        switch (i)
                        {
                            case 0:
                                line[i].ShadowEndX = line[i].EndX = data[index].RecCorners[2].X;
                                line[i].ShadowEndY = line[i].EndY = data[index].RecCorners[2].Y;
                                break;
                            case 1:
                                line[i].ShadowStartX = line[i].StartX = data[index].RecCorners[2].X;
                                line[i].ShadowStartY = line[i].StartY = data[index].RecCorners[2].Y;
                                line[i].ShadowEndX = line[i].EndX = data[index].RecCorners[3].X;
                                line[i].ShadowEndY = line[i].EndY = data[index].RecCorners[3].Y;
                                break;
                            case 2:
                                line[i].ShadowStartX = line[i].StartX = data[index].RecCorners[3].X;
                                line[i].ShadowStartY = line[i].StartY = data[index].RecCorners[3].Y;
                                line[i].ShadowEndX = line[i].EndX = data[index].RecCorners[0].X;
                                line[i].ShadowEndY = line[i].EndY = data[index].RecCorners[0].Y;
                                break;
                            case 3:
                                line[i].ShadowStartX = line[i].StartX = data[index].RecCorners[0].X;
                                line[i].ShadowStartY = line[i].StartY = data[index].RecCorners[0].Y;
                                line[i].ShadowEndX = line[i].EndX = data[index].RecCorners[1].X;
                                line[i].ShadowEndY = line[i].EndY = data[index].RecCorners[1].Y;
                                break;
                            case 4:
                                line[i].ShadowStartX = line[i].StartX = data[index].RecCorners[1].X;
                                line[i].ShadowStartY = line[i].StartY = data[index].RecCorners[1].Y;
                                break;
                        }

                        // Length here uses the plain coordinates, which equal the Shadow ones for
                        // these new lines.
                        var start = new Point(line[i].StartX, line[i].StartY);
                        var end = new Point(line[i].EndX, line[i].EndY);
                        line[i].Angle = Geometry.Angle(1, start, end);
                        line[i].Length = Geometry.LineLength(line[i].StartX, line[i].StartY, line[i].EndX, line[i].EndY);
                    }

                    // Clockwise cuts output the lines in index order: start, corner 2, 3, 0, 1,
                    // back to start.
                    if (data[index].CutDir == Constants.Direction.CW)
                    {
                        for (int i = 0; i < line.Length; i++)
                        {
                            CurrentData.Add(line[i]);
                        }
                    }
                    else
                    {
                        // Counter-clockwise reverses each line with FlipEnds and outputs them last
                        // to first, so the path becomes start, corner 1, 0, 3, 2, back to start.
                        // The lead-in set on line[4] and the lead-out set on line[0] stay on those
                        // objects, so they land on the first and last lines output.
                        line = FlipEnds(line);
                        for (int i = line.Length - 1; i >= 0; i--)
                        {
                            CurrentData.Add(line[i]);
                        }
                    }
                }

                // The overcut path is broken after all side pieces, so it follows the closing
                // line.
                if (data[index].OverCutDistance > 0)
                {
                    BreakOverCutEvent(data[index].OverCutEvent);
                }
            }
        }

        //Method processes each full bezier event into a sub-event representing a line that will track the curve.
        //Lines are checked against the bezier's curveTolerance.
        //A new event is created and all data values are distributed to determine where the sub-event lies.
        //If there is a lead in/out that is not over cut, it gets broken out and added as its own event.
        private void BreakBezier(Data fullBezier)
        {
            // Set when the curve is handled as one straight line.
            bool line = false;
            // Curve parameter of the next sample point, starting one step in.
            double passedTolerance = curveTolerance;
            Point start = new Point(fullBezier.ShadowStartX, fullBezier.ShadowStartY);
            Point lastPoint = start;
            // Built from the offset between the first control point and the start, scaled by the
            // number of control points; only whether it is zero is used. EventBezierPoints must
            // hold at least one point.
            Geometry.Vector calculator = new Geometry.Vector(fullBezier.EventBezierPoints.Count * (fullBezier.EventBezierPoints[0].X - fullBezier.ShadowStartX),
                fullBezier.EventBezierPoints.Count * (fullBezier.EventBezierPoints[0].Y - fullBezier.ShadowStartY));

            // When the first control point sits on the start point, no samples are taken and the
            // curve becomes one line from start to end.
            if (calculator.Magnitude == 0)
            {
                line = true;
            }

            // True until the first sample line is made, so only that line receives lead-in data.
            bool metLeadInDistance = true;
            // Each pass makes a line from the previous sample to the point at passedTolerance. The
            // steps are summed in floating point: with a step of 0.1 the tenth sum is
            // 0.9999999999999999, which still passes, and the next sum exceeds 1.0.
            while (!line && passedTolerance <= 1.0)
            {
                Point newPoint;
                //If bezier is on 3rd degree
                if (fullBezier.Degree == 3)
                {
                    // Degree 3 uses the cubic evaluator; any other degree uses the quadratic one.
                    newPoint = HelperFunctions.GetPointOfCubicBezierCurve(fullBezier.EventBezierPoints, start, passedTolerance);
                }
                //If bezier is on 2nd degree
                else
                {
                    newPoint = HelperFunctions.GetPointOfQuadraticBezierCurve(fullBezier.EventBezierPoints, start, passedTolerance);
                }

                // Each sample line takes the curve's event number, kerf side and bezNum, and is
                // marked FromBezier so the intersection searches can count the lines of one curve
                // together.
                Data result = HelperFunctions.LineBetweenTwoPoints(lastPoint, newPoint);
                result.BezierNum = bezNum;
                result.ParentType = fullBezier.ParentType;
                result.EventNumber = fullBezier.EventNumber;
                result.KerfOff = fullBezier.KerfOff;
                result.FeedrateOverridePercentage = fullBezier.FeedrateOverridePercentage;
                result.FromBezier = true;

                // The lead-in fields are copied whatever the lead-in type is, since BreakLeadIn
                // does no checks of its own.
                if (metLeadInDistance)
                {
                    metLeadInDistance = false;
                    result = BreakLeadIn(result, fullBezier);
                }

                CurrentData.Add(result);

                lastPoint = newPoint;
                // The step is added each time rather than multiplied, so rounding builds up as
                // described above.
                passedTolerance += curveTolerance;
            }

            // The closing line runs from the last sample to the curve's Shadow end; if the last
            // sample already lands on that end, the line has zero length, and when compensation
            // runs RemoveSinglePoints drops it.
            Data final = HelperFunctions.LineBetweenTwoPoints(lastPoint, new Point(fullBezier.ShadowEndX, fullBezier.ShadowEndY));
            final.BezierNum = bezNum;
            final.EventNumber = fullBezier.EventNumber;
            final.KerfOff = fullBezier.KerfOff;
            final.LeadOutType = fullBezier.LeadOutType;
            final.LeadOutDir = fullBezier.LeadOutDir;
            final.LeadOutDistance = fullBezier.LeadOutDistance;
            final.FeedrateOverridePercentage = fullBezier.FeedrateOverridePercentage;
            // Advanced here so the next curve's lines get a different number.
            bezNum++;
            final.FromBezier = true;

            // A curve taken as a straight line has no sample lines, so the lead-in goes on this
            // closing line.
            if (line)
            {
                final.LeadInDistance = fullBezier.LeadInDistance;
                final = BreakLeadIn(final, fullBezier);
            }

            // With an overcut, the closing line gets no lead-out and the overcut path follows;
            // otherwise the lead-out fields are copied onto it.
            if (fullBezier.OverCutDistance > 0)
            {
                CurrentData.Add(final);
                BreakOverCutEvent(fullBezier.OverCutEvent);
            }
            else
            {
                final = BreakLeadOut(final, fullBezier);
                CurrentData.Add(final);
            }
        }

        //Method copies Lead In values from the full event onto the given event.
        private Data BreakLeadIn(Data currData, Data fullData)
        {
            // Copies onto currData itself and returns the same object; ParentType is copied too.
            // No check is made of the lead-in type or distance, so callers that need one test them
            // first.
            currData.ParentType = fullData.ParentType;
            currData.LeadInType = fullData.LeadInType;
            currData.LeadInStart = fullData.LeadInStart;
            currData.LeadInCent = fullData.LeadInCent;
            currData.LeadInDistance = fullData.LeadInDistance;
            currData.LeadInAngle = fullData.LeadInAngle;
            currData.LeadInDir = fullData.LeadInDir;
            return currData;
        }

        //Method copies Lead Out values from the full event onto the given event.
        private Data BreakLeadOut(Data currData, Data fullData)
        {
            // Works like BreakLeadIn for the lead-out fields: copies them onto currData and
            // returns it.
            currData.ParentType = fullData.ParentType;
            currData.LeadOutType = fullData.LeadOutType;
            currData.LeadOutEnd = fullData.LeadOutEnd;
            currData.LeadOutCent = fullData.LeadOutCent;
            currData.LeadOutDistance = fullData.LeadOutDistance;
            currData.LeadOutAngle = fullData.LeadOutAngle;
            currData.LeadOutDir = fullData.LeadOutDir;

            return currData;
        }

        //Method, breaks ConnRad arcs off of the last event of a contour.
        //Also breaks Lead Out values off if it exists.
        private void BreakConnRad(Data fullData)
        {
            // The connecting arc starts at the event's Shadow end and ends at ConnRadEnd around
            // ConnRadCenter, turning in the direction given by ConnRadDir. ArcAngleLess holds the
            // text of (ConnRadAng <= 180), so 90 gives "True" and 270 gives "False".
            Data newArc = new Data
            {
                Type = Data.Shape.Arc,
                EventNumber = fullData.EventNumber,
                KerfOff = fullData.KerfOff,
                CutDir = Constants.StringToDirection(fullData.ConnRadDir),
                ArcRad = fullData.ConnRad,
                ArcAngle = fullData.ConnRadAng,
                ArcAngleLess = (fullData.ConnRadAng <= 180).ToString(),
                StartX = fullData.ShadowEndX,
                ShadowStartX = fullData.ShadowEndX,
                StartY = fullData.ShadowEndY,
                ShadowStartY = fullData.ShadowEndY,
                ArcCentX = fullData.ConnRadCenter.X,
                ArcCentY = fullData.ConnRadCenter.Y,
                EndX = fullData.ConnRadEnd.X,
                ShadowEndX = fullData.ConnRadEnd.X,
                EndY = fullData.ConnRadEnd.Y,
                ShadowEndY = fullData.ConnRadEnd.Y,
                FeedrateOverridePercentage = fullData.FeedrateOverridePercentage
            };

            // With an overcut, the arc is added and the overcut path follows it; without one, any
            // lead-out is copied field by field onto the arc.
            if (fullData.OverCutDistance > 0)
            {
                CurrentData.Add(newArc);
                BreakOverCutEvent(fullData.OverCutEvent);
            }
            else
            {
                if (fullData.LeadOutType != Constants.LeadType.None && fullData.LeadOutDistance > 0)
                {
                    newArc.LeadOutType = fullData.LeadOutType;
                    newArc.LeadOutEnd = fullData.LeadOutEnd;
                    newArc.LeadOutCent = fullData.LeadOutCent;
                    newArc.LeadOutDistance = fullData.LeadOutDistance;
                    newArc.LeadOutAngle = fullData.LeadOutAngle;
                    newArc.LeadOutDir = fullData.LeadOutDir;
                }
                CurrentData.Add(newArc);
            }
        }
        #endregion

        #region Line and Arc Manipulation

        //Method flips the start and end positions of a series of events.
        public static Data[] FlipEnds(Data[] list)
        {
            // Reverses each event in place and returns the same array. The new start comes from
            // the Shadow end and the new end from the plain start, so this is an exact reversal
            // only when the plain and Shadow coordinates match, as they do for the rectangle lines
            // BreakRectangle passes in.
            foreach (Data currEvent in list)
            {
                Point tempP = new Point(currEvent.StartX, currEvent.StartY);

                currEvent.StartX = currEvent.ShadowStartX = currEvent.ShadowEndX;
                currEvent.StartY = currEvent.ShadowStartY = currEvent.ShadowEndY;

                currEvent.EndX = currEvent.ShadowEndX = tempP.X;
                currEvent.EndY = currEvent.ShadowEndY = tempP.Y;
            }

            return list;
        }
        
        //Method inserts rapid event before provided event.
        private void InsertRapidBefore(int index)
        {
            // Builds a rapid from the position before data[index] to where that event's cutting
            // begins; the rapid is appended, so callers add it before appending the event's
            // pieces.
            Data rapid = new Data();
            Point tempPoint = HelperFunctions.GetCurrentPosition(data, index);

            rapid.StartX = rapid.ShadowStartX = tempPoint.X;
            rapid.StartY = rapid.ShadowStartY = tempPoint.Y;

            rapid.Type = Data.Shape.Rapid;
            rapid.EventNumber = data[index].EventNumber;
            // The event's PostComment moves to this rapid, which is why the Break methods put the
            // comment on the shape's first piece only when no rapid is inserted.
            rapid.PostComment = data[index].PostComment;

            // The rapid ends at the lead-in start when a lead-in exists, otherwise at the event's
            // Shadow start.
            if (data[index].LeadInType != Constants.LeadType.None && data[index].LeadInDistance > 0)
            {
                rapid.EndX = rapid.ShadowEndX = data[index].LeadInStart.X;
                rapid.EndY = rapid.ShadowEndY = data[index].LeadInStart.Y;
            }
            else
            {
                rapid.EndX = rapid.ShadowEndX = data[index].ShadowStartX;
                rapid.EndY = rapid.ShadowEndY = data[index].ShadowStartY;
            }

            CurrentData.Add(rapid);
        }
        #endregion

        #region Intersections
        //Method checks the intersections between neighbors of event.
        //Assumes current data is fully broken and ordered with a rapid preceding and following each group of cutting events.
        //Anything that is sorted before OffsetEvents is called needs to be re-sorted.
        private void CheckIntersectionsBetweenNeighbors()
        {
            // Index of the first cutting event of the current contour, taken as the event after
            // the last rapid seen; it is 1 until a rapid is reached.
            int lastRapidIndex = 1;
            // Type of that first event, recorded when the rapid is passed; below it decides
            // whether an inserted tangent shifted the contour's events.
            var lastShape = Data.Shape.Line;
            //Process each event (not including the last one)
            for (int i = 0; i < CurrentData.Count - 1; i++)
            {
                //Skip headers
                if (CurrentData[i].Type != Data.Shape.Header)
                {
                    // A rapid is aligned with the event after it, which is already offset, and
                    // marks the start of a new contour.
                    if (CurrentData[i].Type == Data.Shape.Rapid)
                    {
                        HelperFunctions.AdjustRapid(CurrentData, i, i + 1);
                        lastRapidIndex = i + 1;
                        lastShape = CurrentData[lastRapidIndex].Type;
                    }
                    //This is the last event of a contour.  It intersects with the first event of the contour.
                    else if (CurrentData[i + 1].Type == Data.Shape.Rapid || CurrentData[i + 1].Type == Data.Shape.EndProg)
                    {
                        // The last event is joined back to the first only for closed contours: the
                        // pre-offset pass must have recorded that the first event meets this one
                        // and that this event ends where the first one begins.
                        if ((BrokenData[lastRapidIndex].IntersectIndices.Contains(CurrentData[i].CutterCompInt)) && BrokenData[lastRapidIndex].ContoursWith.Contains(CurrentData[i].CutterCompInt))
                        {
                            // If the offset ends do not meet, tangent extensions are added to the
                            // last event's end and the first event's start before trying again.
                            if (!CheckIntersectionSwitch(CurrentData[i], CurrentData[lastRapidIndex]))
                            {
                                AddTangentLine(i, lastRapidIndex);

                                // If the first event is an arc, AddTangentToArc inserted a new
                                // line at lastRapidIndex, moving the arc and every later event,
                                // including event i, up one place. i is advanced so it still
                                // points at the last event, and the lead data moves from the arc
                                // to the new line so the contour still begins with its lead-in.
                                if (lastShape == Data.Shape.Arc)
                                {
                                    i++;
                                    CurrentData[lastRapidIndex].ParentType = CurrentData[lastRapidIndex + 1].ParentType;
                                    CurrentData[lastRapidIndex].LeadInType = CurrentData[lastRapidIndex + 1].LeadInType;
                                    CurrentData[lastRapidIndex].LeadInStart = CurrentData[lastRapidIndex + 1].LeadInStart;
                                    CurrentData[lastRapidIndex].LeadInCent = CurrentData[lastRapidIndex + 1].LeadInCent;
                                    CurrentData[lastRapidIndex].LeadInDistance = CurrentData[lastRapidIndex + 1].LeadInDistance;
                                    CurrentData[lastRapidIndex].LeadInAngle = CurrentData[lastRapidIndex + 1].LeadInAngle;
                                    CurrentData[lastRapidIndex].LeadInDir = CurrentData[lastRapidIndex + 1].LeadInDir;

                                    CurrentData[lastRapidIndex].LeadOutType = CurrentData[lastRapidIndex + 1].LeadOutType;
                                    CurrentData[lastRapidIndex].LeadOutEnd = CurrentData[lastRapidIndex + 1].LeadOutEnd;
                                    CurrentData[lastRapidIndex].LeadOutCent = CurrentData[lastRapidIndex + 1].LeadOutCent;
                                    CurrentData[lastRapidIndex].LeadOutDistance = CurrentData[lastRapidIndex + 1].LeadOutDistance;
                                    CurrentData[lastRapidIndex].LeadOutAngle = CurrentData[lastRapidIndex + 1].LeadOutAngle;
                                    CurrentData[lastRapidIndex].LeadOutDir = CurrentData[lastRapidIndex + 1].LeadOutDir;

                                    // The arc no longer carries leads, and its previous
                                    // intersection becomes its join with the new tangent line,
                                    // which ends at the arc's start.
                                    CurrentData[lastRapidIndex + 1].LeadInType = Constants.LeadType.None;
                                    CurrentData[lastRapidIndex + 1].LeadOutType = Constants.LeadType.None;
                                    CurrentData[lastRapidIndex + 1].PrevIntersection = new Point(CurrentData[lastRapidIndex].ShadowEndX, CurrentData[lastRapidIndex].ShadowEndY);
                                }

                                // If the extended ends still do not meet, a line bridging the last
                                // event's end to the first event's start is inserted right after
                                // the last event, and the switch runs again to record the join
                                // points.
                                if (!CheckIntersectionSwitch(CurrentData[i], CurrentData[lastRapidIndex]))
                                {
                                    AddIntersectingLine(i, lastRapidIndex, 1);
                                    CheckIntersectionSwitch(CurrentData[i], CurrentData[lastRapidIndex]);
                                }
                            }
                        }
                    }
                    //General case for each event in the middle of the contour.
                    else
                    {
                        // General case: try the offset neighbors directly, then with tangent
                        // extensions, then with a bridging line inserted between them. When event
                        // i is an arc, its tangent line is inserted at i+1 and starts exactly at
                        // the arc's end, so the recheck succeeds through the endpoint test and the
                        // next pass of the loop pairs that tangent line with the following event.
                        if (!CheckIntersectionSwitch(CurrentData[i], CurrentData[i + 1]))
                        {
                            AddTangentLine(i, i + 1);

                            if (!CheckIntersectionSwitch(CurrentData[i], CurrentData[i + 1]))
                            {
                                AddIntersectingLine(i, i + 1);
                                CheckIntersectionSwitch(CurrentData[i], CurrentData[i + 1]);
                            }
                        }
                    }
                }
            }
        }

        //Method will check for intersections between any individual event and its neighbors.
        //Offset events that can reach their respective intersections do so.
        //If a neighbor event cannot reach the current event due to the offset, tangent lines/arcs are added in depending on which event fails to reach.
        private bool CheckIntersectionSwitch(Data firstEvent, Data checkEvent)
        {
            // Two events first count as joined when their ends touch within 0.0001 in either
            // order: first's end on check's start, or check's end on first's start. Only when
            // neither holds are the shape-specific calculations used.
            Point firstShadowStart = new Point(firstEvent.ShadowStartX, firstEvent.ShadowStartY);
            Point firstShadowEnd = new Point(firstEvent.ShadowEndX, firstEvent.ShadowEndY);
            Point checkShadowStart = new Point(checkEvent.ShadowStartX, checkEvent.ShadowStartY);
            Point checkShadowEnd = new Point(checkEvent.ShadowEndX, checkEvent.ShadowEndY);

            if (Geometry.RoundoffEqual(firstShadowEnd.X, checkShadowStart.X, 0.0001) && Geometry.RoundoffEqual(firstShadowEnd.Y, checkShadowStart.Y, 0.0001))
            {
                firstEvent.NextIntersection = firstShadowEnd;
                checkEvent.PrevIntersection = firstShadowEnd;
                return true;
            }
            else if (Geometry.RoundoffEqual(checkShadowEnd.X, firstShadowStart.X, 0.0001) && Geometry.RoundoffEqual(checkShadowEnd.Y, firstShadowStart.Y, 0.0001))
            {
                // In the reversed case the roles flip: checkEvent gets the next intersection and
                // firstEvent the previous one.
                checkEvent.NextIntersection = checkShadowEnd;
                firstEvent.PrevIntersection = checkShadowEnd;
                return true;
            }


            // The helpers below store the point as firstEvent's next intersection and checkEvent's
            // previous one.
            if (firstEvent.Type == Data.Shape.Line)
            {
                if (checkEvent.Type == Data.Shape.Line)
                {
                    return LineLineIntersection(firstEvent, checkEvent);
                }
                else if (checkEvent.Type == Data.Shape.Arc)
                {
                    return LineArcIntersection(firstEvent, checkEvent);
                }
            }
            else if (firstEvent.Type == Data.Shape.Arc)
            {
                if (checkEvent.Type == Data.Shape.Line)
                {
                    return ArcLineIntersection(firstEvent, checkEvent);
                }
                else if (checkEvent.Type == Data.Shape.Arc)
                {
                    return ArcArcIntersection(firstEvent, checkEvent);
                }
            }
            // Any pair that is not a line or an arc on both sides, such as one with a rapid, never
            // intersects here.
            return false;
        }

        //Method calculates and finds point for intersection of two lines.
        //Assigns points to events at intersection or determines false if intersection was not successful.
        private bool LineLineIntersection(Data firstEvent, Data checkEvent)
        {
            // Starts at (0,0) and is overwritten in the cases that can succeed.
            Point intersection = new Point();
            Geometry.Line2D firstLine = new Geometry.Line2D();
            Geometry.Line2D checkLine = new Geometry.Line2D();
            firstLine.p1 = new Point(firstEvent.ShadowStartX, firstEvent.ShadowStartY);
            firstLine.p2 = new Point(firstEvent.ShadowEndX, firstEvent.ShadowEndY);
            checkLine.p1 = new Point(checkEvent.ShadowStartX, checkEvent.ShadowStartY);
            checkLine.p2 = new Point(checkEvent.ShadowEndX, checkEvent.ShadowEndY);

            // A line whose ends coincide has no direction, so it cannot intersect.
            if (Geometry.PointsEqual(firstLine.p1, firstLine.p2, Geometry.Roundoff) || Geometry.PointsEqual(checkLine.p1, checkLine.p2, Geometry.Roundoff))
            {
                return false;
            }

            // A count of 0 from TG_IntLines is the case whose returned point is taken; a count of
            // 1 is accepted only if an endpoint of one line lies on the other; any larger count
            // fails.
            var (intCountLine, intersectionPointLine) = Geometry.TG_IntLines(firstLine, checkLine);
            if (intCountLine == 0)
            {
                intersection = intersectionPointLine;
            }
            if (intCountLine <= 1)
            {
                if (intCountLine == 1)
                {
                    if (Geometry.TG_PointOnLine(firstLine, checkLine.p1, Geometry.Roundoff)
                        || Geometry.TG_PointOnLine(firstLine, checkLine.p2, Geometry.Roundoff)
                        || Geometry.TG_PointOnLine(checkLine, firstLine.p1, Geometry.Roundoff)
                        || Geometry.TG_PointOnLine(checkLine, firstLine.p2, Geometry.Roundoff))
                    {
                        // The point used pairs the larger of the two smaller X values with the
                        // larger of the two smaller Y values. For (0,0)-(4,0) and (2,0)-(6,0) this
                        // gives X = max(0,2) = 2 and Y = max(0,0) = 0, so (2,0).
                        double mX = Math.Min(firstLine.p1.X, firstLine.p2.X);
                        double cX = Math.Min(checkLine.p1.X, checkLine.p2.X);
                        double mY = Math.Min(firstLine.p1.Y, firstLine.p2.Y);
                        double cY = Math.Min(checkLine.p1.Y, checkLine.p2.Y);
                        intersection.X = Math.Max(mX, cX);
                        intersection.Y = Math.Max(mY, cY);
                    }
                    else
                    {
                        return false;
                    }
                }
                // The point must still pass the validity check at a 0.0001 tolerance before it is
                // stored.
                if (!Geometry.IsValidLineLineIntersection(firstLine, checkLine, intersection, 0.0001))
                {
                    return false;
                }
                firstEvent.NextIntersection = intersection;
                checkEvent.PrevIntersection = intersection;
                return true;
            }
            return false;
        }

        //Method calculates and finds point for intersection of a line and an arc.
        //Assigns points to events at intersection or determines false if intersection was not successful.
        //Used int 'mode' to make the first event always be the one in need of trimming so it doesn't matter which event is first or second, it will always trim the mover.
        private bool TG_LineArcIntersection(int mode, Data firstEvent, Data checkEvent)
        {
            Geometry.Line2D lineShape = new Geometry.Line2D();
            Point startPoint;
            Point endPoint;

            Data mTrim;
            Data aTrim;
            // Mode 1 means firstEvent is the arc and checkEvent the line; mode 0 means the
            // reverse. The geometry is read from clones, and the results are written to the
            // original events.
            if (mode == 1)
            {
                mTrim = checkEvent.Clone();
                aTrim = firstEvent.Clone();
            }
            else
            {
                mTrim = firstEvent.Clone();
                aTrim = checkEvent.Clone();
            }

            // The line is described by its Shadow endpoints, as offset and possibly extended.
            lineShape.p1 = new Point(mTrim.ShadowStartX, mTrim.ShadowStartY);
            lineShape.p2 = new Point(mTrim.ShadowEndX, mTrim.ShadowEndY);

            Geometry.Arc2D arcShape = new Geometry.Arc2D();
            arcShape.cp = new Point(aTrim.ArcCentX, aTrim.ArcCentY);
            arcShape.radius = aTrim.ArcRad;

            Point arcStart = new Point(aTrim.ShadowStartX, aTrim.ShadowStartY);
            Point arcEnd = new Point(aTrim.ShadowEndX, aTrim.ShadowEndY);
            // Start and end angles are measured from the center to the Shadow endpoints, and the
            // sweep comes from ArcAngle.
            arcShape.startAngle = Geometry.Angle(1, arcShape.cp, arcStart);
            arcShape.endAngle = Geometry.Angle(1, arcShape.cp, arcEnd);
            arcShape.angleMeasure = aTrim.ArcAngle;

            //Direction of ARC
            Constants.Direction arcDir = aTrim.CutDir;

            // A zero-length line is a single point, which counts only if it lies on the arc.
            if (Geometry.PointsEqual(lineShape.p1, lineShape.p2, Geometry.Roundoff))
            {
                if (Geometry.TG_PointOnArc(arcShape, lineShape.p1, arcDir))
                {
                    startPoint = endPoint = lineShape.p1;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Otherwise the line is first met with the full circle: no circle hit means no
                // intersection, and a single hit gives one candidate used twice.
                Geometry.Circle2D circleShape;
                circleShape.cp = arcShape.cp;
                circleShape.radius = arcShape.radius;

                var (intCountCircle, startIntersecCircle, endIntersecCircle) = Geometry.TG_IntLineCircle(lineShape, circleShape);
                if (intCountCircle == 0)
                {
                    return false;
                }
                startPoint = startIntersecCircle;
                if (intCountCircle == 1)
                {
                    endPoint = startPoint;
                }
                else
                {
                    endPoint = endIntersecCircle;
                }
            }


            // Counts the candidates that pass IsValidLineArcIntersection.
            int intCountFinal = 0;
            if (Geometry.IsValidLineArcIntersection(lineShape, arcShape, startPoint, arcDir))
            {
                intCountFinal++;
            }
            // When both candidates are the same point, only the first check matters, and the two
            // mode branches store it the same way.
            if (Geometry.PointsEqual(startPoint, endPoint, Geometry.Roundoff))
            {
                if (intCountFinal > 0)
                {
                    if (mode == 0)
                    {
                        firstEvent.NextIntersection = startPoint;
                        checkEvent.PrevIntersection = startPoint;
                    }
                    else
                    {
                        firstEvent.NextIntersection = startPoint;
                        checkEvent.PrevIntersection = startPoint;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (Geometry.IsValidLineArcIntersection(lineShape, arcShape, endPoint, arcDir))
            {
                intCountFinal++;
            }

            // With two distinct candidates, at least one of which passed, the one nearer the
            // line's joining end is chosen: its start p1 when the line comes second (mode 1) and
            // its end p2 when it comes first (mode 0). For a line from (0,0) to (10,0) and a
            // circle of radius 2 centered at (5,0), the candidates are (3,0) and (7,0); mode 0
            // picks (7,0) and mode 1 picks (3,0).
            if (intCountFinal > 0)
            {
                if (mode == 1)
                {
                    if (Geometry.LineLength(lineShape.p1.X, lineShape.p1.Y, startPoint.X, startPoint.Y) < Geometry.LineLength(lineShape.p1.X, lineShape.p1.Y, endPoint.X, endPoint.Y))
                    {
                        firstEvent.NextIntersection = startPoint;
                        checkEvent.PrevIntersection = startPoint;
                    }
                    else
                    {
                        firstEvent.NextIntersection = endPoint;
                        checkEvent.PrevIntersection = endPoint;
                    }
                }
                else
                {
                    if (Geometry.LineLength(lineShape.p2.X, lineShape.p2.Y, startPoint.X, startPoint.Y) < Geometry.LineLength(lineShape.p2.X, lineShape.p2.Y, endPoint.X, endPoint.Y))
                    {
                        firstEvent.NextIntersection = startPoint;
                        checkEvent.PrevIntersection = startPoint;
                    }
                    else
                    {
                        firstEvent.NextIntersection = endPoint;
                        checkEvent.PrevIntersection = endPoint;
                    }
                }
                return true;
            }
            return false;
        }

        //Method defaults to calling TG_LineArcIntersection using 0 as the mode.
        //An explanation of modes is in TG_LineArcIntersection.
        private bool LineArcIntersection(Data firstEvent, Data checkEvent)
        {
            // Used when the line comes before the arc in the path.
            return TG_LineArcIntersection(0, firstEvent, checkEvent);
        }

        //Method defaults to calling TG_LineArcIntersection using 1 as the mode.
        //An explanation of modes is in TG_LineArcIntersection.
        private bool ArcLineIntersection(Data firstEvent, Data checkEvent)
        {
            // Used when the arc comes before the line; firstEvent still receives the next
            // intersection.
            return TG_LineArcIntersection(1, firstEvent, checkEvent);
        }

        //Method calculates and finds point for intersection of two arcs.
        //Assigns points to events at intersection or determines false if intersection was not successful.
        private bool ArcArcIntersection(Data firstEvent, Data checkEvent)
        {
            // Fields not set below, such as angleMeasure, keep the default values given here.
            Geometry.Circle2D firstCircle;
            Geometry.Circle2D checkCircle;
            Geometry.Arc2D firstArc;
            Geometry.Arc2D checkArc;
            firstArc = default;
            checkArc = default;

            Point startPoint;
            Point endPoint;
            startPoint = default;
            endPoint = default;

            // Each arc is described by its center, its radius and the angles from the center to
            // its Shadow endpoints.
            firstCircle.cp = firstArc.cp = new Point(firstEvent.ArcCentX, firstEvent.ArcCentY);
            firstCircle.radius = firstArc.radius = firstEvent.ArcRad;
            firstArc.startAngle = Geometry.Angle(1, firstArc.cp, new Point(firstEvent.ShadowStartX, firstEvent.ShadowStartY));
            firstArc.endAngle = Geometry.Angle(1, firstArc.cp, new Point(firstEvent.ShadowEndX, firstEvent.ShadowEndY));
            //Direction of ARC1
            Constants.Direction firstDir = firstEvent.CutDir;

            checkCircle.cp = checkArc.cp = new Point(checkEvent.ArcCentX, checkEvent.ArcCentY);
            checkCircle.radius = checkArc.radius = checkEvent.ArcRad;
            checkArc.startAngle = Geometry.Angle(1, checkArc.cp, new Point(checkEvent.ShadowStartX, checkEvent.ShadowStartY));
            checkArc.endAngle = Geometry.Angle(1, checkArc.cp, new Point(checkEvent.ShadowEndX, checkEvent.ShadowEndY));
            //Direction of ARC2
            Constants.Direction checkDir = checkEvent.CutDir;

            // Circle-circle hits give zero, one or two candidates; zero ends the check.
            var (intCountCircles, startIntersecCircles, endIntersecCircles) = Geometry.TG_IntCircles(firstCircle, checkCircle, startPoint, endPoint);
            if (intCountCircles == 0)
            {
                return false;
            }
            if (intCountCircles == 1)
            {
                endPoint = startPoint = startIntersecCircles;
            }
            else if (intCountCircles == 2)
            {
                startPoint = startIntersecCircles;
                endPoint = endIntersecCircles;
            }


            // The counter is reused to count candidates that pass IsValidArcArcIntersection.
            intCountCircles = 0;
            bool validStart = false, validEnd = false;
            if (Geometry.IsValidArcArcIntersection(firstArc, checkArc, startPoint, firstDir, checkDir))
            {
                intCountCircles++;
                validStart = true;
            }

            // A single touching point that passed is stored straight away.
            if (Geometry.PointsEqual(startPoint, endPoint, Geometry.Roundoff) && intCountCircles > 0)
            {
                firstEvent.NextIntersection = startPoint;
                checkEvent.PrevIntersection = startPoint;
                return true;
            }
            else if (Geometry.IsValidArcArcIntersection(firstArc, checkArc, endPoint, firstDir, checkDir))
            {
                intCountCircles++;
                validEnd = true;
            }

            // With exactly one valid candidate, that candidate is stored.
            if (intCountCircles == 1)
            {
                if (validStart)
                {
                    firstEvent.NextIntersection = startPoint;
                    checkEvent.PrevIntersection = startPoint;
                }
                else if (validEnd)
                {
                    firstEvent.NextIntersection = endPoint;
                    checkEvent.PrevIntersection = endPoint;
                }
                return true;
            }
            else if (intCountCircles == 2)
            {
                // With two valid candidates, the one nearer firstEvent's current Shadow end is
                // used. For an end at (5,5) and candidates (4,5) and (0,0), the distances 1 and
                // about 7.07 pick (4,5).
                if (Geometry.LineLength(startPoint.X, startPoint.Y, firstEvent.ShadowEndX, firstEvent.ShadowEndY) < Geometry.LineLength(endPoint.X, endPoint.Y, firstEvent.ShadowEndX, firstEvent.ShadowEndY))
                {
                    firstEvent.NextIntersection = startPoint;
                    checkEvent.PrevIntersection = startPoint;
                }
                else
                {
                    firstEvent.NextIntersection = endPoint;
                    checkEvent.PrevIntersection = endPoint;
                }
                return true;
            }
            return false;
        }

        //Method removes single length line events.
        private void RemoveSinglePoints()
        {
            // Only lines are checked; arcs with matching ends are kept.
            for (int i = 0; i < CurrentData.Count; i++)
            {
                if (CurrentData[i].Type == Data.Shape.Line)
                {
                    Point start = new Point(CurrentData[i].ShadowStartX, CurrentData[i].ShadowStartY);
                    Point end = new Point(CurrentData[i].ShadowEndX, CurrentData[i].ShadowEndY);

                    if (Geometry.PointsEqual(start, end, Geometry.Roundoff))
                    {
                        // Removed from both lists at the same index to keep them aligned, and i
                        // steps back so the element that moved into this slot is checked too.
                        CurrentData.RemoveAt(i);
                        BrokenData.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        //Method determines if each event is a line or arc then calls OffsetLine or OffsetArc.
        private void OffsetEvents()
        {
            for (int i = 0; i < CurrentData.Count; i++)
            {
                // Only lines and arcs are shifted; rapids, headers and the end marker keep their
                // positions.
                switch (CurrentData[i].Type)
                {
                    case Data.Shape.Arc:
                        OffsetArc(i);
                        break;
                    case Data.Shape.Line:
                        OffsetLine(i);
                        break;
                    default:
                        break;
                }
            }
        }

        //Method assigns cardinal directions to each line event based upon the start and end points.
        //Uses these cardinal directions to handle calculation of the offset, taking in account if the cut direction is clockwise or counter clockwise.
        private void OffsetLine(int index)
        {
            // Shifts the line's Shadow endpoints sideways by offsetAmt. In the cases below, Right
            // is the side reached by turning clockwise from the direction of travel when +Y is
            // drawn upward: a line moving in +Y with Right moves to +X, and a line moving in +X
            // with Right moves to -Y.
            double xSquared, ySquared, slopeSquared;
            Point offsetSlope;
            Point offsetCardinal;
            offsetSlope = default;
            offsetCardinal = default;

            // Lines with no side set, or set to "Center", are left where they are.
            if (CurrentData[index].KerfOff == null || CurrentData[index].KerfOff.Equals("Center"))
            {
                return;
            }

            //Vertical
            if (Geometry.RoundoffEqual(CurrentData[index].ShadowStartX, CurrentData[index].ShadowEndX, Geometry.Roundoff))
            {
                // If Y is also exactly equal, the line has zero length and no side to shift to.
                if (CurrentData[index].ShadowStartY == CurrentData[index].ShadowEndY)
                {
                    return;
                }
                else
                {
                    // Right going up, or Left going down, moves in +X; the other cases move in -X.
                    // A negative offsetAmt flips the result through its sign.
                    if ((Geometry.RoundoffLessThan(CurrentData[index].ShadowStartY, CurrentData[index].ShadowEndY) && CurrentData[index].KerfOff.Equals("Right"))
                         || (Geometry.RoundoffGreaterThan(CurrentData[index].ShadowStartY, CurrentData[index].ShadowEndY) && CurrentData[index].KerfOff.Equals("Left")))
                    {
                        offsetCardinal.X = offsetAmt;
                    }
                    else
                    {
                        offsetCardinal.X = -(offsetAmt);
                    }
                    CurrentData[index].ShadowStartX += offsetCardinal.X;
                    CurrentData[index].ShadowEndX += offsetCardinal.X;
                }
            }
            //Horizontal
            else if (Geometry.RoundoffEqual(CurrentData[index].ShadowStartY, CurrentData[index].ShadowEndY, Geometry.Roundoff))
            {
                // Right going in +X, or Left going in -X, moves in -Y; otherwise the line moves in
                // +Y.
                if ((Geometry.RoundoffLessThan(CurrentData[index].ShadowStartX, CurrentData[index].ShadowEndX) && CurrentData[index].KerfOff.Equals("Right"))
                    || (Geometry.RoundoffGreaterThan(CurrentData[index].ShadowStartX, CurrentData[index].ShadowEndX) && CurrentData[index].KerfOff.Equals("Left")))
                {
                    offsetCardinal.Y = -(offsetAmt);
                }
                else
                {
                    offsetCardinal.Y = offsetAmt;
                }


                CurrentData[index].ShadowStartY += offsetCardinal.Y;
                CurrentData[index].ShadowEndY += offsetCardinal.Y;
            }
            //Angled
            else
            {

                // Start minus end, used only through the ratio of its components.
                offsetSlope.X = CurrentData[index].ShadowStartX - CurrentData[index].ShadowEndX;
                offsetSlope.Y = CurrentData[index].ShadowStartY - CurrentData[index].ShadowEndY;

                // With dx and dy from above and r = offsetAmt, xSquared = r²·dy²/(dx²+dy²) and
                // ySquared = r²·dx²/(dx²+dy²), so (x, y) has length r and is perpendicular to the
                // line. Example: start (0,0), end (3,4) and offsetAmt 0.5 give slopeSquared
                // 0.5625, xSquared 0.16 and ySquared 0.09, so magnitudes 0.4 and 0.3.
                slopeSquared = Math.Pow(offsetSlope.X / offsetSlope.Y, 2);
                double offsetAmountSqrd = Math.Pow(offsetAmt, 2);

                xSquared = offsetAmountSqrd / (1 + slopeSquared);
                ySquared = offsetAmountSqrd - xSquared;

                // Both magnitudes come from square roots and are never negative, so the direction
                // of the shift, including the effect of a negative offsetAmt, is set only by the
                // sign choices below.
                offsetCardinal.X = Math.Sqrt(Math.Abs(xSquared));
                offsetCardinal.Y = Math.Sqrt(Math.Abs(ySquared));

                // Signs for a positive offsetAmt (a negative one swaps Left and Right): up-right
                // gives (+x, -y) for Right and (-x, +y) for Left; up-left gives (+x, +y) for Right
                // and (-x, -y) for Left. In the example, travel from (0,0) to (3,4) with Right
                // gives (0.4, -0.3), perpendicular since 3·0.4 + 4·(-0.3) = 0.
                if (Geometry.RoundoffLessThan(CurrentData[index].ShadowStartY, CurrentData[index].ShadowEndY))
                {
                    if (Geometry.RoundoffLessThan(CurrentData[index].ShadowStartX, CurrentData[index].ShadowEndX))
                    {
                        if (CurrentData[index].KerfOff.Equals("Right") && offsetAmt > 0 || CurrentData[index].KerfOff.Equals("Left") && offsetAmt < 0)
                        {
                            offsetCardinal.Y = -(offsetCardinal.Y);
                        }
                        else
                        {
                            offsetCardinal.X = -(offsetCardinal.X);
                        }
                    }
                    else if (CurrentData[index].KerfOff.Equals("Left") && offsetAmt > 0 || CurrentData[index].KerfOff.Equals("Right") && offsetAmt < 0)
                    {
                        offsetCardinal.X = -(offsetCardinal.X);
                        offsetCardinal.Y = -(offsetCardinal.Y);
                    }
                }
                else if (Geometry.RoundoffLessThan(CurrentData[index].ShadowStartX, CurrentData[index].ShadowEndX))
                {
                    // Down-right: Right gives (-x, -y) and Left leaves (+x, +y).
                    if (CurrentData[index].KerfOff.Equals("Right") && offsetAmt > 0 || CurrentData[index].KerfOff.Equals("Left") && offsetAmt < 0)
                    {
                        offsetCardinal.X = -(offsetCardinal.X);
                        offsetCardinal.Y = -(offsetCardinal.Y);
                    }
                }
                else if ((CurrentData[index].KerfOff.Equals("Right") && offsetAmt > 0) || (CurrentData[index].KerfOff.Equals("Left") && offsetAmt < 0))
                {
                    // Down-left: Right gives (-x, +y) here and Left gives (+x, -y) below.
                    offsetCardinal.X = -(offsetCardinal.X);
                }
                else
                {
                    offsetCardinal.Y = -offsetCardinal.Y;
                }

                // Both ends move by the same vector, so the line keeps its direction and length.
                CurrentData[index].ShadowStartX += offsetCardinal.X;
                CurrentData[index].ShadowStartY += offsetCardinal.Y;
                CurrentData[index].ShadowEndX += offsetCardinal.X;
                CurrentData[index].ShadowEndY += offsetCardinal.Y;
            }
        }

        //Method offsets arc distance from center point.
        private void OffsetArc(int index)
        {
            double radSquared, newRad;
            Point arcStartPoint;
            Point arcEndPoint;
            arcStartPoint = default;
            arcEndPoint = default;

            if (CurrentData[index].KerfOff == null || CurrentData[index].KerfOff.Equals("Center"))
            {
                return;
            }

            // Clockwise with Left, or counter-clockwise with Right, grows the radius by offsetAmt;
            // every other combination shrinks it. A clockwise arc of radius 2 with Left and
            // offsetAmt 0.03 gets radius 2.03.
            newRad = CurrentData[index].ArcRad;
            if ((CurrentData[index].CutDir == Constants.Direction.CW && CurrentData[index].KerfOff.Equals("Left"))
                || (CurrentData[index].CutDir == Constants.Direction.CCW && CurrentData[index].KerfOff.Equals("Right")))
            {
                newRad += offsetAmt;
            }
            else
            {
                newRad -= offsetAmt;
            }

            // Holds the old radius; the endpoints are scaled about the center by newRad divided by
            // this value.
            radSquared = CurrentData[index].ArcRad;
            arcStartPoint.X = CurrentData[index].ShadowStartX - CurrentData[index].ArcCentX;
            arcStartPoint.Y = CurrentData[index].ShadowStartY - CurrentData[index].ArcCentY;

            // Scaling the center-to-point vector moves each endpoint along its radius: center
            // (0,0), start (2,0), old radius 2 and new radius 2.5 put the start at (2.5,0). The
            // center and ArcAngle stay as they were.
            arcEndPoint.X = arcStartPoint.X * (newRad / radSquared);
            arcEndPoint.Y = arcStartPoint.Y * (newRad / radSquared);

            CurrentData[index].ShadowStartX = CurrentData[index].ArcCentX + arcEndPoint.X;
            CurrentData[index].ShadowStartY = CurrentData[index].ArcCentY + arcEndPoint.Y;

            arcStartPoint.X = CurrentData[index].ShadowEndX - CurrentData[index].ArcCentX;
            arcStartPoint.Y = CurrentData[index].ShadowEndY - CurrentData[index].ArcCentY;

            arcEndPoint.X = arcStartPoint.X * (newRad / radSquared);
            arcEndPoint.Y = arcStartPoint.Y * (newRad / radSquared);

            CurrentData[index].ShadowEndX = CurrentData[index].ArcCentX + arcEndPoint.X;
            CurrentData[index].ShadowEndY = CurrentData[index].ArcCentY + arcEndPoint.Y;

            CurrentData[index].ArcRad = newRad;

            // If a shrink exceeds the radius, newRad is negative, the endpoints have been scaled
            // by a negative factor onto the other side of the center, and only the magnitude is
            // kept. Radius 0.02 shrunk by 0.03 gives newRad -0.01, moves a start at (0.02,0) to
            // (-0.01,0) and stores ArcRad 0.01.
            if (CurrentData[index].ArcRad < 0)
            {
                CurrentData[index].ArcRad = -(CurrentData[index].ArcRad);
            }
        }

        //Add tangent lines for any events that cannot create a valid intersection.
        private void AddTangentLine(int index, int checkIndex)
        {
            // The earlier event gets an extension at its end (mode 2) and the later one at its
            // start (mode 1).
            switch (CurrentData[index].Type)
            {
                case Data.Shape.Line:
                    AddTangentToLine(2, index);
                    break;
                case Data.Shape.Arc:
                    AddTangentToArc(2, index);
                    // A line is extended in place, but an arc gets a new line inserted after it,
                    // so a check index past it moves up by one.
                    if (checkIndex > index)
                    {
                        checkIndex++;
                    }
                    break;
                default:
                    break;
            }
            // When the check event is an arc, its new line is inserted before it, which also
            // shifts index if index is larger; the closing case in
            // CheckIntersectionsBetweenNeighbors advances its index when the contour's first event
            // is an arc.
            switch (CurrentData[checkIndex].Type)
            {
                case Data.Shape.Line:
                    AddTangentToLine(1, checkIndex);
                    break;
                case Data.Shape.Arc:
                    AddTangentToArc(1, checkIndex);
                    break;
                default:
                    break;
            }
        }

        //Add tangent line to line event.
        private void AddTangentToLine(int mode, int index)
        {
            // Moves one end of the line by a point that LeadInOut.SetPosition builds for position
            // code 4 (start) or 2 (end) at distance offsetAmt, turned by the line's angle about
            // the origin. No event is inserted: the line's own Shadow start or end takes the new
            // point.
            Point offsetToUse;
            Point point = new Point(0, 0);
            if (mode == 1)
            {
                offsetToUse = LeadInOut.SetPosition(4, point, offsetAmt, "Line");
            }
            else
            {
                offsetToUse = LeadInOut.SetPosition(2, point, offsetAmt, "Line");
            }
            offsetToUse = Geometry.TG_RotatePoint(CurrentData[index].Angle, new Point(0, 0), offsetToUse);

            if (mode == 1)
            {
                offsetToUse.X += CurrentData[index].ShadowStartX;
                offsetToUse.Y += CurrentData[index].ShadowStartY;
            }
            else
            {
                offsetToUse.X += CurrentData[index].ShadowEndX;
                offsetToUse.Y += CurrentData[index].ShadowEndY;
            }
            // The new coordinates pass through Geometry.ConvertWithinRoundoff before they are
            // stored.
            offsetToUse.X = Geometry.ConvertWithinRoundoff(offsetToUse.X);
            offsetToUse.Y = Geometry.ConvertWithinRoundoff(offsetToUse.Y);
            if (mode == 1)
            {
                CurrentData[index].ShadowStartX = offsetToUse.X;
                CurrentData[index].ShadowStartY = offsetToUse.Y;
            }
            else
            {
                CurrentData[index].ShadowEndX = offsetToUse.X;
                CurrentData[index].ShadowEndY = offsetToUse.Y;
            }
            // Length is recomputed; Angle is left as it was.
            CurrentData[index].Length = Geometry.LineLength(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY,
                CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY);
        }

        //Add tangent line to arc event.
        private void AddTangentToArc(int mode, int index)
        {
            // Inserts a line offsetAmt long, along the arc's tangent at its start (mode 1) or its
            // end (mode 2).
            Geometry.Vector radVect;
            Point trans;
            Data newData;
            Data group;
            if (mode == 1)
            {
                // A vector perpendicular to center-minus-point lies along the tangent at that
                // point; the two modes use opposite perpendiculars, so at the same point they
                // point in opposite senses.
                Geometry.Vector arcFirstVect = new Geometry.Vector(CurrentData[index].ArcCentX - CurrentData[index].ShadowStartX, CurrentData[index].ArcCentY - CurrentData[index].ShadowStartY);
                radVect = new Geometry.Vector(arcFirstVect.Y, -(arcFirstVect.X));
            }
            else
            {
                Geometry.Vector arcFirstVect = new Geometry.Vector(CurrentData[index].ArcCentX - CurrentData[index].ShadowEndX, CurrentData[index].ArcCentY - CurrentData[index].ShadowEndY);
                radVect = new Geometry.Vector(-arcFirstVect.Y, arcFirstVect.X);
            }

            // Counter-clockwise arcs reverse the tangent in both modes.
            if (CurrentData[index].CutDir == Constants.Direction.CCW)
            {
                radVect = -radVect;
            }
            // Scaled to offsetAmt. Example: a clockwise arc centered at (0,0) ending at (1,0) with
            // offsetAmt 0.03 has center minus end (-1,0), a mode 2 vector of (0,-1), and a new
            // line from (1,0) to (1,-0.03); at a start of (1,0) the mode 1 vector would be (0,1).
            radVect.Normalize();
            radVect *= offsetAmt;

            if (mode == 1)
            {
                trans = Point.Add(new Point(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY), radVect);
            }
            else
            {
                trans = Point.Add(new Point(CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY), radVect);
            }
            trans.X = Geometry.ConvertWithinRoundoff(trans.X);
            trans.Y = Geometry.ConvertWithinRoundoff(trans.Y);

            // The new line shares the arc's event number, comment, kerf side and comp number; only
            // its Shadow coordinates are set.
            newData = new Data
            {
                Type = Data.Shape.Line,
                EventNumber = CurrentData[index].EventNumber,
                PostComment = CurrentData[index].PostComment,
                KerfOff = CurrentData[index].KerfOff,
                CutterCompInt = CurrentData[index].CutterCompInt
            };
            if (mode == 1)
            {
                newData.ShadowStartX = trans.X;
                newData.ShadowStartY = trans.Y;
                newData.ShadowEndX = CurrentData[index].ShadowStartX;
                newData.ShadowEndY = CurrentData[index].ShadowStartY;
                newData.Angle = Geometry.Angle(1, new Point(newData.ShadowStartX, newData.ShadowStartY), new Point(newData.ShadowEndX, newData.ShadowEndY));
                newData.Length = offsetAmt;

                // Mode 1 inserts the line before the arc, moving the arc to index+1; BrokenData
                // gets a GroupEnd entry at the same place that shares the intersection list found
                // at index before the insertion.
                CurrentData.Insert(index, newData);
                group = new Data
                {
                    Type = Data.Shape.GroupEnd,
                    IntersectIndices = BrokenData[index].IntersectIndices
                };
                BrokenData.Insert(index, group);
            }
            else
            {
                newData.ShadowStartX = CurrentData[index].ShadowEndX;
                newData.ShadowStartY = CurrentData[index].ShadowEndY;
                newData.ShadowEndX = trans.X;
                newData.ShadowEndY = trans.Y;
                newData.Angle = Geometry.Angle(1, new Point(newData.ShadowStartX, newData.ShadowStartY), new Point(newData.ShadowEndX, newData.ShadowEndY));
                newData.Length = offsetAmt;

                // At the end, a lead-out moves from the arc to the new line, which now finishes
                // the cut, and the arc's lead-out fields are cleared.
                if (CurrentData[index].LeadOutDistance != 0 && CurrentData[index].LeadOutType != Constants.LeadType.None)
                {
                    newData = BreakLeadOut(newData, CurrentData[index]);
                    CurrentData[index].LeadOutType = Constants.LeadType.None;
                    CurrentData[index].LeadOutDistance = 0;
                    CurrentData[index].LeadOutAngle = 0;
                    CurrentData[index].LeadOutEnd = new Point(0, 0);
                    CurrentData[index].LeadOutCent = new Point(0, 0);
                }

                // Inserted right after the arc, with a matching GroupEnd entry in BrokenData that
                // shares the intersection list of the event that followed.
                CurrentData.Insert(index + 1, newData);
                group = new Data
                {
                    Type = Data.Shape.GroupEnd,
                    IntersectIndices = BrokenData[index + 1].IntersectIndices
                };
                BrokenData.Insert(index + 1, group);
            }
        }

        //Add line as intersection solution between foreign events that do not have an intersection in each others current path.
        private void AddIntersectingLine(int index, int checkIndex, int mode = 0)
        {
            // The bridging line runs from index's Shadow end to checkIndex's Shadow start with
            // equal plain and Shadow coordinates, and takes index's event number, comp number and
            // kerf side.
            Data result = new Data
            {
                Type = Data.Shape.Line,
                EventNumber = CurrentData[index].EventNumber,
                CutterCompInt = CurrentData[index].CutterCompInt,
                KerfOff = CurrentData[index].KerfOff
            };

            result.StartX = result.ShadowStartX = CurrentData[index].ShadowEndX;
            result.StartY = result.ShadowStartY = CurrentData[index].ShadowEndY;
            result.EndX = result.ShadowEndX = CurrentData[checkIndex].ShadowStartX;
            result.EndY = result.ShadowEndY = CurrentData[checkIndex].ShadowStartY;
            result.Length = Geometry.LineLength(result.ShadowStartX, result.ShadowStartY, result.ShadowEndX, result.ShadowEndY);
            result.Angle = Geometry.Angle(1, new Point(result.ShadowStartX, result.ShadowStartY), new Point(result.ShadowEndX, result.ShadowEndY));

            // A lead-out on index moves onto the bridge, which now ends the cut, and is cleared
            // from index.
            if (CurrentData[index].LeadOutType != Constants.LeadType.None && CurrentData[index].LeadOutDistance != 0)
            {
                result = BreakLeadOut(result, CurrentData[index]);
                CurrentData[index].LeadOutDistance = 0;
                CurrentData[index].LeadOutType = Constants.LeadType.None;
                CurrentData[index].LeadOutAngle = 0;
                CurrentData[index].LeadOutCent = new Point(0, 0);
                CurrentData[index].LeadOutEnd = new Point(0, 0);
            }

            // The BrokenData placeholder shares checkIndex's intersection list.
            Data group = new Data
            {
                Type = Data.Shape.GroupEnd,
                IntersectIndices = BrokenData[checkIndex].IntersectIndices
            };

            // When checkIndex comes later, the line goes between the two, just before checkIndex.
            // When it comes earlier, mode 1 (contour closing) puts the line right after index and
            // mode 0 puts it before index.
            if (index < checkIndex)
            {
                CurrentData.Insert(checkIndex, result);
                BrokenData.Insert(checkIndex, group);
            }
            else
            {
                if (mode == 1)
                {
                    CurrentData.Insert(index + 1, result);
                    BrokenData.Insert(index + 1, group);
                }
                else
                {
                    CurrentData.Insert(index, result);
                    BrokenData.Insert(index, group);
                }
            }
        }

        //Go through all intersection trim points calculated and apply to current events.
        private void TrimAllIntersections()
        {
            // Runs after the intersection points are stored, so each event is trimmed at both ends
            // in one pass.
            for (int i = 0; i < CurrentData.Count; i++)
            {
                TrimIntersectionAtIndex(i);
            }
        }

        //Call respective trimming method for the current event shape.
        private void TrimIntersectionAtIndex(int i)
        {
            switch (CurrentData[i].Type)
            {
                // The start is trimmed first, then the rapid or event before it is aligned to the
                // new start, then the end is trimmed.
                case Data.Shape.Arc:
                    TrimArcToPreviousIntersection(i);
                    HelperFunctions.AdjustRapid(CurrentData, i - 1, i);
                    TrimArcToNextIntersection(i);
                    break;
                case Data.Shape.Line:
                    TrimLineToPreviousIntersection(i);
                    HelperFunctions.AdjustRapid(CurrentData, i - 1, i);
                    TrimLineToNextIntersection(i);
                    break;
                default:
                    break;
            }
        }

        //If line event has a previous intersection to trim, remove the length up to but not including the intersection and adjust angle and length properties.
        private void TrimLineToPreviousIntersection(int index)
        {
            // Geometry.ArbitraryLargeNum in X marks a missing intersection and leaves the start
            // alone; otherwise the Shadow start moves to the point and Length and Angle are
            // recomputed.
            if (CurrentData[index].PrevIntersection.X != Geometry.ArbitraryLargeNum)
            {
                CurrentData[index].ShadowStartX = CurrentData[index].PrevIntersection.X;
                CurrentData[index].ShadowStartY = CurrentData[index].PrevIntersection.Y;

                CurrentData[index].Length = Geometry.LineLength(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY
                    , CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY);

                CurrentData[index].Angle = Geometry.Angle(1, new Point(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY)
                    , new Point(CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY));
            }
        }

        //If line event has a next intersection to trim, remove the length after the intersection and adjust angle and length properties.
        private void TrimLineToNextIntersection(int index)
        {
            // Same as the previous-intersection trim, applied to the end.
            if (CurrentData[index].NextIntersection.X != Geometry.ArbitraryLargeNum)
            {
                CurrentData[index].ShadowEndX = CurrentData[index].NextIntersection.X;
                CurrentData[index].ShadowEndY = CurrentData[index].NextIntersection.Y;

                CurrentData[index].Length = Geometry.LineLength(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY
                    , CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY);

                CurrentData[index].Angle = Geometry.Angle(1, new Point(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY)
                    , new Point(CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY));
            }
        }

        //If arc event has a previous intersection to trim, remove the length up to but not including the intersection and adjust angle and mid values.
        private void TrimArcToPreviousIntersection(int index)
        {
            // Moves the Shadow start to the intersection and recomputes the sweep and midpoint
            // from start, center, end and direction; center and radius are kept.
            if (CurrentData[index].PrevIntersection.X != Geometry.ArbitraryLargeNum)
            {
                CurrentData[index].ShadowStartX = CurrentData[index].PrevIntersection.X;
                CurrentData[index].ShadowStartY = CurrentData[index].PrevIntersection.Y;

                var (status, _, arcAngle, arcMid) = ArcCalc.CPandEPValues(new Point(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY), new Point(CurrentData[index].ArcCentX, CurrentData[index].ArcCentY),
                    new Point(CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY), CurrentData[index].CutDir);

                // Only a status of 0 updates ArcAngle and the midpoint; the new start is kept
                // whatever the status.
                if (status == 0)
                {
                    CurrentData[index].ArcAngle = arcAngle;
                    CurrentData[index].ArcMidX = arcMid.X;
                    CurrentData[index].ArcMidY = arcMid.Y;
                }
            }
        }

        //If arc event has a next intersection to trim, remove the length after the intersection and adjust angle and mid values.
        private void TrimArcToNextIntersection(int index)
        {
            // Same as the previous-intersection trim, applied to the end.
            if (CurrentData[index].NextIntersection.X != Geometry.ArbitraryLargeNum)
            {
                CurrentData[index].ShadowEndX = CurrentData[index].NextIntersection.X;
                CurrentData[index].ShadowEndY = CurrentData[index].NextIntersection.Y;
                var (status, _, arcAngle, arcMid) = ArcCalc.CPandEPValues(new Point(CurrentData[index].ShadowStartX, CurrentData[index].ShadowStartY), new Point(CurrentData[index].ArcCentX, CurrentData[index].ArcCentY),
                    new Point(CurrentData[index].ShadowEndX, CurrentData[index].ShadowEndY), CurrentData[index].CutDir);

                if (status == 0)
                {
                    CurrentData[index].ArcAngle = arcAngle;
                    CurrentData[index].ArcMidX = arcMid.X;
                    CurrentData[index].ArcMidY = arcMid.Y;
                }
            }
        }

        //Method calls CheckIntersectionSwitch between all points that are close enough to be relevant to each other in order to check for an intersection.
        private void CheckIntersectionsBetweenAllEvents()
        {
            // Index of the most recent rapid, so the Bezier case can count events from the contour
            // start.
            int lastRapidIndex = 0;
            // BezierNum of the last event seen in the window, used to spot lines of the same
            // curve.
            int lastBezInd = 0;
            //for every event in CurrentData, check all events outside close neighbors and lookahead for intersections
            for (int i = 1; i < CurrentData.Count; i++)
            {
                //j allows for lookAhead to skip bezier points as they are added to CurrentData as lines
                for (int j = 0, k = i + 2; k < CurrentData.Count && k < i + lookAhead + j; k++)
                {
                    // A rapid at i is recorded as the contour start, and nothing is compared with
                    // it. Neighbors at i+1 are left to CheckIntersectionsBetweenNeighbors, so the
                    // window starts at i+2 and runs while k < i + lookAhead + j; e.g. i = 10 with
                    // lookAhead 5 checks 12 to 14.
                    if (CurrentData[i].Type == Data.Shape.Rapid)
                    {
                        lastRapidIndex = i;
                        break;
                    }
                    else
                    {
                        // Each event that continues the curve of the event before it raises j,
                        // widening the window by one so a Bezier's many short lines count as fewer
                        // events.
                        if (CurrentData[k].FromBezier && CurrentData[k].BezierNum == lastBezInd)
                        {
                            j++;
                        }
                        else
                        {
                            lastBezInd = CurrentData[k].BezierNum;
                        }

                        //  if bezier ending before match found, delete all the lines in between and move along main loop
                        bool result = CheckIntersectionSwitch(CurrentData[i], CurrentData[k]);
                        // Only crossings with an event whose comp number was not already in i's
                        // pre-offset list count; crossings that existed before offsetting,
                        // including ends that already touched, are passed over.
                        if (result && !BrokenData[i].IntersectIndices.Contains(CurrentData[k].CutterCompInt))
                        {
                            //if both lines are a bezier curve track points to see which one terminates sooner
                            if (CurrentData[i].FromBezier && CurrentData[k].FromBezier)
                            {
                                // endPoint counts the steps from i to k; currPosition counts the
                                // events from the contour start to i plus those from k to the next
                                // rapid. Example: last rapid 0, i = 3, k = 20, next rapid 24 give
                                // 17 against 3 + 4 = 7, so indices 1 and 2 are removed, the
                                // indices drop by 2, and the events between the new k (18) and the
                                // rapid (22) are removed.
                                int endPoint = k - i;
                                int nextRapidCheck = FindNextRapid(k);
                                int currPosition = (i - lastRapidIndex) + (nextRapidCheck - k);
                                //if first curve terminates sooner, delete main event and second curve points up to curve termination point in second curve
                                if (endPoint > currPosition)
                                {
                                    // deletes bezier pieces up to main index
                                    int numPointsRemoved = RemoveEventsBetween(lastRapidIndex, i);
                                    // adjust indices to keep references to current pair
                                    i -= numPointsRemoved;
                                    // i, k and nextRapidCheck are lowered by the count removed
                                    // before them so they still point at the same events.
                                    k -= numPointsRemoved;
                                    j -= numPointsRemoved;
                                    nextRapidCheck -= numPointsRemoved;
                                    // deletes bezier pieces between indices and next rapid after check index, not accounting for rapid
                                    RemoveEventsBetween(k, nextRapidCheck);
                                }
                                //if main curve ends sooner, delete pieces between main index and termination point in main curve
                                else
                                {
                                    // Otherwise everything strictly between i and k is removed,
                                    // leaving the crossing events side by side; k and j drop by
                                    // the number removed.
                                    int numPointsRemoves = RemoveEventsBetween(i, k);
                                    k -= numPointsRemoves;
                                    j -= numPointsRemoves;
                                }
                            }
                            else
                            {
                                int numPointsRemoves = RemoveEventsBetween(i, k);
                                k -= numPointsRemoves;
                                j -= numPointsRemoves;
                            }
                            // If i opens its contour, it takes k's previous intersection and k
                            // takes i's next one, and the other two are set to the no-intersection
                            // marker before both events are trimmed.
                            if (CurrentData[i - 1].Type == Data.Shape.Rapid || CurrentData[i - 1].Type == Data.Shape.Header)
                            {
                                CurrentData[i].PrevIntersection = CurrentData[k].PrevIntersection;
                                CurrentData[k].NextIntersection = CurrentData[i].NextIntersection;
                                CurrentData[k].PrevIntersection = CurrentData[i].NextIntersection = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                            }
                            // Trimmed at once, so later comparisons in this pass see the new
                            // endpoints.
                            TrimIntersectionAtIndex(i);
                            TrimIntersectionAtIndex(k);
                        }
                    }
                }
            }
        }

        //Method calls CheckIntersectionSwitch between all points offset individually to account for the possibility of intersections appearing after the new offset line.
        private void CheckIntersectionsBetweenAllEventsNoRemoval(List<Data> workingData)
        {
            //for every event in workingData, check all events outside close neighbors and lookahead for intersections
            Parallel.For(1, workingData.Count, i =>
            {
                // Widens the window past lines from the same Bezier, as in
                // CheckIntersectionsBetweenAllEvents.
                int bezAdjust = 0; //allows for lookAhead to skip bezier points as they are added to CurrentData as lines
                int lastBezInd = 0;
                // Unlike the later pass, the window starts at i+1, so touching neighbors are
                // recorded as crossings as well.
                for (int k = i + 1; k < workingData.Count && k < i + lookAhead + bezAdjust; k++)
                {
                    // Nothing is compared with a rapid.
                    if (workingData[i].Type == Data.Shape.Rapid)
                    {
                        break;
                    }
                    else
                    {
                        // This reads CurrentData; at the constructor's call it holds the same
                        // objects in the same order as workingData.
                        if (CurrentData[k].FromBezier && CurrentData[k].BezierNum == lastBezInd)
                        {
                            bezAdjust++;
                        }
                        else
                        {
                            lastBezInd = CurrentData[k].BezierNum;
                        }

                        // if an intersection exists between events, add matching event to intersection lists and point to trim to if appropriate
                        if (CheckIntersectionSwitch(workingData[i], workingData[k]))
                        {
                            // Iterations for different i run in parallel, so the shared lists are
                            // changed under a lock on workingData. The points just stored are
                            // overwritten with the no-intersection marker: this pass records only
                            // which comp numbers cross, and trimming does not use points from the
                            // unshifted geometry.
                            lock (workingData)
                            {
                                workingData[i].IntersectIndices.Add(workingData[k].CutterCompInt);
                                workingData[i].NextIntersection = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                                workingData[i].PrevIntersection = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                                workingData[k].NextIntersection = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                                workingData[k].PrevIntersection = new Point(Geometry.ArbitraryLargeNum, Geometry.ArbitraryLargeNum);
                            }
                            // When i starts where k ends, k closes a loop back to i, and each
                            // event records the other's comp number in ContoursWith;
                            // CheckIntersectionsBetweenNeighbors uses this to join a contour's
                            // last event to its first.
                            if (Geometry.RoundoffEqual(workingData[i].ShadowStartX, workingData[k].ShadowEndX, Geometry.Roundoff)
                                && Geometry.RoundoffEqual(workingData[i].ShadowStartY, workingData[k].ShadowEndY, Geometry.Roundoff))
                            {
                                lock (workingData)
                                {
                                    workingData[i].ContoursWith.Add(workingData[k].CutterCompInt);
                                    workingData[k].ContoursWith.Add(workingData[i].CutterCompInt);
                                }
                            }
                        }
                    }
                }
            });
        }

        //Removes elements in CurrenData and BrokenData excluding indices provided, returns number of elements removed
        private int RemoveEventsBetween(int index, int checkIndex)
        {
            // Removes the events strictly between the two indices from both lists: index 4 and
            // checkIndex 8 remove 5, 6 and 7 and return 3, and adjacent indices remove nothing. A
            // checkIndex below index gives a negative count, which List.RemoveRange rejects with
            // an exception.
            int rangeDiff = checkIndex - index - 1;
            CurrentData.RemoveRange(index + 1, rangeDiff);
            BrokenData.RemoveRange(index + 1, rangeDiff);
            return rangeDiff;
        }

        //Return index of next rapid after index
        private int FindNextRapid(int startIndex)
        {
            // The search includes startIndex itself.
            for (int i = startIndex; i < CurrentData.Count; i++)
            {
                if (CurrentData[i].Type == Data.Shape.Rapid)
                {
                    return i;
                }
            }
            // With no later rapid, the last index is returned, so a contour running to the end of
            // the list is bounded by its final event.
            return CurrentData.Count - 1;
        }

        //Method works out kerf adjusted Lead In/Out arc lengths for each compensated event.
        //Then recalculates the Lead In/Out and adjusts the preceding rapid.
        private void RecalculateLeadInOut()
        {
            // Only events that have a lead and a KerfOff other than null or "Center" are changed.
            for (int i = 0; i < CurrentData.Count; i++)
            {
                if (CurrentData[i].LeadInType != Constants.LeadType.None || CurrentData[i].LeadOutType != Constants.LeadType.None)
                {
                    if (CurrentData[i].KerfOff != null && !CurrentData[i].KerfOff.Equals("Center"))
                    {
                        double leadInAmount = CurrentData[i].LeadInDistance;
                        double leadOutAmount = CurrentData[i].LeadOutDistance;
                        // Arc leads change length by offsetAmt using the same side rule as
                        // OffsetArc: clockwise with Left or counter-clockwise with Right grows the
                        // length, otherwise it shrinks. A clockwise arc lead-in of 0.25 with Left
                        // and offsetAmt 0.03 becomes 0.28; distances of zero or less are not
                        // changed.
                        if (leadInAmount > 0)
                        {
                            switch (CurrentData[i].LeadInType)
                            {
                                case Constants.LeadType.Arc:
                                    if ((CurrentData[i].LeadInDir == Constants.Direction.CW && CurrentData[i].KerfOff.Equals("Left"))
                                        || (CurrentData[i].LeadInDir == Constants.Direction.CCW && CurrentData[i].KerfOff.Equals("Right")))
                                    {
                                        leadInAmount += offsetAmt;
                                    }
                                    else
                                    {
                                        leadInAmount -= offsetAmt;
                                    }
                                    break;
                                // Straight leads keep their distance.
                                case Constants.LeadType.TangentLine:
                                case Constants.LeadType.PerpLine:
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The lead-out follows the same rule using LeadOutDir.
                        if (leadOutAmount > 0)
                        {
                            switch (CurrentData[i].LeadOutType)
                            {
                                case Constants.LeadType.Arc:
                                    if ((CurrentData[i].LeadOutDir == Constants.Direction.CW && CurrentData[i].KerfOff.Equals("Left"))
                                        || (CurrentData[i].LeadOutDir == Constants.Direction.CCW && CurrentData[i].KerfOff.Equals("Right")))
                                    {
                                        leadOutAmount += offsetAmt;
                                    }
                                    else
                                    {
                                        leadOutAmount -= offsetAmt;
                                    }
                                    break;
                                case Constants.LeadType.TangentLine:
                                case Constants.LeadType.PerpLine:
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Distances are written back even when unchanged;
                        // LeadInOut.CalculateLeadInOut is then given the event with these
                        // distances, and its result replaces the entry in CurrentData.
                        CurrentData[i].LeadInDistance = leadInAmount;
                        CurrentData[i].LeadOutDistance = leadOutAmount;
                        CurrentData[i] = LeadInOut.CalculateLeadInOut(CurrentData[i]);
                        // The rapid before the event is aligned with its new lead.
                        HelperFunctions.AdjustRapid(CurrentData, i - 1, i);
                    }
                }
            }
        }

        //Method checks if any headers or rapids are becoming unassigned because offsetAmt is larger than the entire shape.
        //If offsetAmt is slightly greater than the break between two events, end is advanced by offset to see if that new point will intersect with the next valid data.
        private void MatchIntersectionsWithinReason(double fairlyClose)
        {
            //Goes through data checking distance from each end point to find close points.
            for (int i = 1; i < CurrentData.Count - 1; i++)
            {
                // Rapids get no probe; every other event from index 1 to the one before last does.
                if (CurrentData[i].Type != Data.Shape.Rapid)
                {
                    // The probe starts at the event's Shadow end and runs fairlyClose further
                    // along the direction of travel.
                    double endX = CurrentData[i].ShadowEndX;
                    double endY = CurrentData[i].ShadowEndY;
                    Geometry.Line2D aheadLine = new Geometry.Line2D();
                    aheadLine.p1 = new Point(endX, endY);
                    double aheadEndX = 0, aheadEndY = 0;
                    if (CurrentData[i].Type == Data.Shape.Line)
                    {
                        // Lines extend along Angle, which passes through Geometry.Radians before
                        // Cos and Sin.
                        aheadEndX = endX + fairlyClose * Math.Cos(Geometry.Radians(CurrentData[i].Angle));
                        aheadEndY = endY + fairlyClose * Math.Sin(Geometry.Radians(CurrentData[i].Angle));
                    }
                    else if (CurrentData[i].Type == Data.Shape.Arc)
                    {
                        // Arcs extend along the tangent at their end, built as in AddTangentToArc
                        // mode 2: for a clockwise arc centered at (0,0) ending at (1,0), a
                        // fairlyClose of 0.05 gives a probe from (1,0) to (1,-0.05).
                        Geometry.Vector arcVect = new Geometry.Vector(CurrentData[i].ArcCentX - CurrentData[i].ShadowEndX, CurrentData[i].ArcCentY - CurrentData[i].ShadowEndY);
                        Geometry.Vector trans = new Geometry.Vector(-arcVect.Y, arcVect.X);
                        if (CurrentData[i].CutDir == Constants.Direction.CCW)
                        {
                            trans = -trans;
                        }
                        trans.Normalize();
                        trans *= fairlyClose;

                        Point newPoint = Point.Add(aheadLine.p1, trans);
                        aheadEndX = newPoint.X;
                        aheadEndY = newPoint.Y;
                        // A probe that did not move, as when fairlyClose is 0, is skipped here;
                        // for lines the same case fails later at LineLineIntersection's
                        // zero-length check.
                        if (Geometry.PointsEqual(aheadLine.p1, newPoint, Geometry.Roundoff))
                        {
                            continue;
                        }
                    }
                    aheadLine.p2 = new Point(aheadEndX, aheadEndY);
                    // A temporary event holding only the probe's Shadow coordinates; it is passed
                    // as the first event, so a hit lands in its NextIntersection.
                    Data spoof = new Data
                    {
                        ShadowStartX = aheadLine.p1.X,
                        ShadowStartY = aheadLine.p1.Y,
                        ShadowEndX = aheadLine.p2.X,
                        ShadowEndY = aheadLine.p2.Y
                    };
                    // Targets start two events ahead and stop before i + lookAhead; rapids are not
                    // tested.
                    for (int j = i + 2; j < CurrentData.Count && j < i + lookAhead; j++)
                    {
                        if (CurrentData[j].Type != Data.Shape.Rapid)
                        {
                            bool valid = false;
                            switch (CurrentData[j].Type)
                            {
                                case Data.Shape.Line:
                                    valid = LineLineIntersection(spoof, CurrentData[j]);
                                    break;
                                case Data.Shape.Arc:
                                    // Mode 0, since the probe line comes before the arc.
                                    valid = TG_LineArcIntersection(0, spoof, CurrentData[j]);
                                    break;
                                default:
                                    break;
                            }
                            if (valid == true)
                            {
                                //if spoofed line was added to create an intersection throw corresponding event and corresponding intersection into CheckIntersectionSwitch so both points get properly trimmed
                                if (CurrentData[i].Type == Data.Shape.Line)
                                {
                                    // A line's end is moved onto the hit so the switch below can
                                    // join it with the target; an arc keeps its end and relies on
                                    // the switch alone.
                                    CurrentData[i].ShadowEndX = spoof.NextIntersection.X;
                                    CurrentData[i].ShadowEndY = spoof.NextIntersection.Y;
                                }
                                CheckIntersectionSwitch(CurrentData[i], CurrentData[j]);
                                TrimIntersectionAtIndex(i);
                                TrimIntersectionAtIndex(j);
                                // Everything between i and j is removed, and j drops by the count,
                                // so the loop goes on with the event after the one that was hit.
                                j -= RemoveEventsBetween(i, j);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
