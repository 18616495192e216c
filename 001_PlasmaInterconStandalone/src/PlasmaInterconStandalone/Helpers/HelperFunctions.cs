/*
 * Static helpers for the editable list of Data events that forms a cut path: they find where the
 * tool is before or after an event, flatten nested features and groups into one run, keep rapid
 * moves joined to the events around them, reverse, translate and build events, and search for lead
 * placements that cross no other path. Position queries start at GetLastPositionEvent and
 * GetCurrentPosition. End points come from GetEndPointFromEvent and GetEndPointFromSubEvent, which
 * call each other down to the last leaf, and FixRapids, InsertRapidBefore and TranslateEvents
 * build on them. Skipped events are kept as UIDs in the SkipEventList of a list's final element:
 * SetSkipEventTrueForRange writes them and SetCurrentPositionIgnoringSkippedEvents reads them.
 * Helpers that do not call Clone change the Data objects they are given, and the overcut and
 * stack-level checks also read the shared MainWindow context.
 */
using PlasmaInterconStandalone.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Has no fields of its own, and it must stay static for RealKey to work as an extension
    /// method.
    /// </summary>
    internal static class HelperFunctions
    {
        /// <summary>
        /// Returns where the tool stands just before event i. It uses the event that
        /// GetLastPositionEvent picks, so expanded Group and GroupEnd markers are passed over and a
        /// collapsed group counts through one of its subevents.
        /// </summary>
        public static Point GetCurrentPosition(List<Data> data, int i)
        {
            Point point = new Point();

            Data last = GetLastPositionEvent(data, i);

            // GetLastPositionEvent returns data[0] for index 0, so the position before the first
            // event is that event's own entry point: its lead-in start when it has a lead-in,
            // otherwise its start.
            if (i == 0) // first event
            {
                if (last.LeadInType != 0 && last.LeadInDistance > 0)
                {
                    point = last.LeadInStart;
                }
                else
                {
                    point.X = last.StartX;
                    point.Y = last.StartY;
                }

                return point;
            }
            else if (last.SubEvents.Count > 0)
            {
                // Grouped or feature events end where their deepest last subevent ends.
                return GetEndPointFromSubEvent(last);
            }
            else if (last.Type != 0 && last.Type != Data.Shape.Rapid)
            {
                // For cutting events with an active lead-out, the tool finishes at the lead-out
                // end. With an overcut, the lead-out belongs to the overcut event, so that event's
                // lead-out end is used instead.
                if ((last.LeadOutType != 0) && (last.LeadOutDistance > 0))
                {
                    if (last.OverCutDistance > 0)
                    {
                        point = last.OverCutEvent.LeadOutEnd;
                    }
                    else
                    {
                        point = last.LeadOutEnd;
                    }
                }
                else
                {
                    point.X = last.EndX;
                    point.Y = last.EndY;
                }
            }
            else
            {
                // Rapids, and events whose Type is 0, end at EndX/EndY. Both branches read
                // EndX/EndY rather than the shadow end that GetEndPointFromEvent uses.
                point.X = last.EndX;
                point.Y = last.EndY;
            }

            return point;
        }

        /// <summary>
        /// The rotation before currentIndex is the RotDecDegrees of the event GetLastPositionEvent
        /// picks, so collapsed groups and group markers are treated the same way as for positions.
        /// </summary>
        public static double GetPreviousRotationalValue(List<Data> data, int currentIndex)
        {
            /* We only need last event for rotation value */
            Data last = GetLastPositionEvent(data, currentIndex);

            return last.RotDecDegrees;
        }

        /// <summary>
        /// Returns control ("0.0000" by default) when str is empty or holds only whitespace. Any
        /// other input comes back unchanged, including any surrounding spaces.
        /// </summary>
        public static string CheckValueEmpty(string str, string control = "0.0000")
        {
            if (str.Trim().Equals(""))
            {
                str = control;
            }
            return str;
        }

        /// <summary>
        /// Walks backwards from the element before currentIndex down to index 1, skipping the Group
        /// and GroupEnd markers of expanded groups; a collapsed group yields its second-to-last
        /// subevent. Index 0 is never tested in the loop but is the fallback, so currentIndex 0 or
        /// 1, or a run of only markers, returns data[0]. Example: for [Header, Line, Group
        /// (expanded), GroupEnd, Rapid] with currentIndex 4, the walk skips GroupEnd and Group and
        /// returns the Line.
        /// </summary>
        public static Data GetLastPositionEvent(List<Data> data, int currentIndex)
        {
            for (int ii = currentIndex - 1; ii > 0; ii--)
            {
                if (data[ii].Type == Data.Shape.Group
                    && data[ii].Collapsed == true) 
                {
                    return data[ii].SubEvents[data[ii].SubEvents.Count - 2];
                }
                else if (data[ii].Type != Data.Shape.Group
                        && data[ii].Type != Data.Shape.GroupEnd)
                {
                    return data[ii];
                }
                
            }
            return data[0]; //if nothing comes up return first event
        }
        
        /// <summary>
        /// Forward counterpart of GetLastPositionEvent: a collapsed group yields its first subevent
        /// and expanded Group and GroupEnd markers are skipped. When nothing qualifies after
        /// currentIndex, the last element is returned, even if it is a marker.
        /// </summary>
        public static Data GetNextPositionEvent(List<Data> data, int currentIndex)
        {
            for (int i = currentIndex + 1; i < data.Count; i++)
            {
                if (data[i].Type == Data.Shape.Group
                    && data[i].Collapsed == true)
                {
                    return data[i].SubEvents[0];
                }
                else if (data[i].Type != Data.Shape.Group
                        && data[i].Type != Data.Shape.GroupEnd)
                {
                    return data[i];
                }

            }
            return data[data.Count - 1]; //if nothing comes up return last event
        }

        /* Use this function to update the endpoint of the rapid to the right position whenever we add, subtract or move something in the queue. */
        public static void AdjustRapid(List<Data> dataList, int rapidIndex, int adjustToIndex)
        {
            // Only rapids are touched; for any other type at rapidIndex the call does nothing. The
            // rapid's shadow end moves to where the target starts cutting: its lead-in start if it
            // has a lead-in, otherwise its shadow start. EndX/EndY keep their old values.
            if (dataList[rapidIndex].Type == Data.Shape.Rapid)
            {
                if ((dataList[adjustToIndex].LeadInType != 0) && (dataList[adjustToIndex].LeadInDistance > 0))
                {
                    dataList[rapidIndex].ShadowEndX = dataList[adjustToIndex].LeadInStart.X;
                    dataList[rapidIndex].ShadowEndY = dataList[adjustToIndex].LeadInStart.Y;
                }
                else
                {
                    dataList[rapidIndex].ShadowEndX = dataList[adjustToIndex].ShadowStartX;
                    dataList[rapidIndex].ShadowEndY = dataList[adjustToIndex].ShadowStartY;
                }
            }
        }
        
        /// <summary>
        /// Also copies the new shadow end into EndX/EndY so both end coordinates agree. AdjustRapid
        /// must run first, because the copy reads the values it writes.
        /// </summary>
        public static void AdjustRapidScreen(List<Data> dataList, int rapidIndex, int adjustToIndex)
        {
            AdjustRapid(dataList, rapidIndex, adjustToIndex);

            dataList[rapidIndex].EndX = dataList[rapidIndex].ShadowEndX;
            dataList[rapidIndex].EndY = dataList[rapidIndex].ShadowEndY;
        }

        /// <summary>
        /// Flattens the tree into one list in path order by recursing into Repeat, Rotate, Mirror,
        /// Nest and Unmodifiable features and into collapsed groups. Leaf events, GroupEnd markers
        /// and expanded Group markers are added as they are, and types named in no case are left
        /// out. The result holds the same Data objects, not clones, so changing it changes the
        /// source.
        /// </summary>
        public static List<Data> InlineSubEvents(List<Data> data)
        {
            //inline everything into single path regardless of features
            List<Data> inlineSubEventsData = new List<Data>();

            for (int i = 0; i < data.Count; i++)
            {
                switch (data[i].Type)
                {
                    case Data.Shape.Header:
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                    case Data.Shape.Arc:
                    case Data.Shape.Circ:
                    case Data.Shape.Rect:
                    case Data.Shape.EndProg:
                    case Data.Shape.GroupEnd:
                    case Data.Shape.Bezier:
                        /* If single event or a rapid or end program event add it to the list */
                        inlineSubEventsData.Add(data[i]);
                        break;
                    case Data.Shape.Repeat:
                    case Data.Shape.Rotate:
                    case Data.Shape.Mirror:
                    case Data.Shape.Nest:
                    case Data.Shape.Unmodifiable:
                        /* Any feature that has subevents we need to dive down into the subevents to set the shadowstart and end data for them also */
                        inlineSubEventsData.AddRange(InlineSubEvents(data[i].SubEvents));
                        break;
                    case Data.Shape.Group:
                        if (data[i].Collapsed)
                        {
                            inlineSubEventsData.AddRange(InlineSubEvents(data[i].SubEvents));
                        }
                        else
                        {
                            inlineSubEventsData.Add(data[i]);
                        }
                        break;
                }
            }

            return inlineSubEventsData;
        }

        /// <summary>
        /// Gives every descendant, at any depth, the EventNumber of currData, and does the same for
        /// the overcut event of each descendant that has an overcut distance. The overcut event of
        /// currData itself is not changed here.
        /// </summary>
        public static void UpdateSubEventEventNumber(Data currData)
        {
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                currData.SubEvents[i].EventNumber = currData.EventNumber;
                if (currData.SubEvents[i].SubEvents.Count > 0)
                {
                    UpdateSubEventEventNumber(currData.SubEvents[i]);
                }
                if (currData.SubEvents[i].OverCutDistance > 0)
                {
                    currData.SubEvents[i].OverCutEvent.EventNumber = currData.EventNumber;
                }
            }
        }

        /// <summary>
        /// Each child takes the Type of its direct parent. In a Mirror holding a collapsed group,
        /// the group gets Mirror and the group's children get Group.
        /// </summary>
        public static void UpdateSubEventParentType(Data currData)
        {
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                currData.SubEvents[i].ParentType = currData.Type;
                if (currData.SubEvents[i].SubEvents.Count > 0)
                {
                    UpdateSubEventParentType(currData.SubEvents[i]);
                }
            }
        }

        /// <summary>
        /// Follows the last subevent down until it reaches one with no subevents, and returns that
        /// leaf's end from GetEndPointFromEvent. currData must have at least one subevent.
        /// </summary>
        public static Point GetEndPointFromSubEvent(Data currData)
        {
            if (currData.SubEvents[currData.SubEvents.Count - 1].SubEvents.Count > 0)
            {
                return GetEndPointFromSubEvent(currData.SubEvents[currData.SubEvents.Count - 1]);
            }
            else
            {
                return GetEndPointFromEvent(currData.SubEvents[currData.SubEvents.Count - 1]);
            }
        }

        public static Point GetEndPointFromEvent(Data currData)
        {
            Point point = new Point();

            // Events with subevents end where their last leaf ends, so this hands over to
            // GetEndPointFromSubEvent.
            if (currData.SubEvents.Count > 0)
            {
                return GetEndPointFromSubEvent(currData);
            }
            else if ((currData.LeadOutType != 0) && (currData.LeadOutDistance > 0))
            {
                // With an overcut, the lead-out belongs to the overcut event, so that event's
                // lead-out end is where the tool stops.
                if (currData.OverCutDistance > 0)
                {
                    point = currData.OverCutEvent.LeadOutEnd;
                }
                else
                {
                    point = currData.LeadOutEnd;
                }
            }
            else
            {
                // Without a lead-out, the end is the shadow end (the drawn geometry) rather than
                // EndX/EndY.
                point.X = currData.ShadowEndX;
                point.Y = currData.ShadowEndY;
            }

            return point;
        }

        /// <summary>
        /// Returns clones of every top-level event, and of every subevent of a collapsed group,
        /// whose EventNumber lies between currData.StartEvent and currData.EndEvent inclusive;
        /// deeper levels are not searched. Event numbers are expected to rise along the list.
        /// Example: StartEvent 3 and EndEvent 5 over numbers 1 to 8 collects 3, 4 and 5 and stops
        /// at 6.
        /// </summary>
        public static List<Data> GetPointsFromDataSet(Data currData, List<Data> data)
        {
            List<Data> subsetData = new List<Data>();
            for (int i = 0; i < data.Count; i++)
            {
                /* if the current event is group we need to add it in */
                if (currData.StartEvent <= data[i].EventNumber && data[i].EventNumber <= currData.EndEvent)
                {
                    subsetData.Add(data[i].Clone());
                }

                // Subevents are checked even when the group itself is outside the range, so a
                // collapsed group can contribute members on their own.
                if (data[i].Type == Data.Shape.Group && data[i].Collapsed)
                {
                    for (int j = 0; j < data[i].SubEvents.Count; j++)
                    {
                        if (currData.StartEvent <= data[i].SubEvents[j].EventNumber && data[i].SubEvents[j].EventNumber <= currData.EndEvent)
                        {
                            subsetData.Add(data[i].SubEvents[j].Clone());
                        }
                    }
                }

                // This test runs after the event has been considered for collection, so the first
                // event beyond the range is never collected, and the loop ends there.
                if (data[i].EventNumber > currData.EndEvent)
                {
                    break;
                }
            }
            return subsetData;
        }

        /// <summary>
        /// Uses the same range and traversal as GetPointsFromDataSet. Instead of copying, it
        /// appends the UIDs of matching events to the SkipEventList of the list's final element,
        /// which SetCurrentPositionIgnoringSkippedEvents later reads. The SkipEvent flags are not
        /// changed here.
        /// </summary>
        public static void SetSkipEventTrueForRange(Data currData, List<Data> data)
        {
            /* We will set the skip event variable to true for all events within this range */
            for (int i = 0; i < data.Count; i++)
            {
                if (currData.StartEvent <= data[i].EventNumber && data[i].EventNumber <= currData.EndEvent)
                {
                    data[data.Count - 1].SkipEventList.Add(data[i].UID);
                }

                if (data[i].Type == Data.Shape.Group && data[i].Collapsed)
                {
                    for (int j = 0; j < data[i].SubEvents.Count; j++)
                    {
                        if (currData.StartEvent <= data[i].SubEvents[j].EventNumber && data[i].SubEvents[j].EventNumber <= currData.EndEvent)
                        {
                            data[data.Count - 1].SkipEventList.Add(data[i].SubEvents[j].UID);
                        }
                    }
                }

                if (data[i].EventNumber > currData.EndEvent)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Sets SkipEvent on every event at every depth; the method below clears it the same way.
        /// </summary>
        public static void SetSkipEventTrueAllEvents(List<Data> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i].SkipEvent = true;
                if (data[i].SubEvents.Count > 0)
                {
                    SetSkipEventTrueAllEvents(data[i].SubEvents);
                }
            }
        }

        public static void SetSkipEventFalseAllEvents(List<Data> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i].SkipEvent = false;
                if (data[i].SubEvents.Count > 0)
                {
                    SetSkipEventFalseAllEvents(data[i].SubEvents);
                }
            }
        }
       
        /// <summary>
        /// Builds a rapid from where the already collected path ends to where shifted starts
        /// cutting, and appends it to the end of shiftedEvents. shifted itself is not added.
        /// </summary>
        public static void InsertRapidBefore(List<Data> shiftedEvents, Data shifted, Point endPoint)
        {
            Data rapid = new Data();
            rapid.Type = Data.Shape.Rapid;
            rapid.PostComment = "--- Rapid Traverse ---";

            /* Start will be from the last event end point calculated on the fly */
            if (shiftedEvents.Count > 0)
            {
                // The start is the last collected event's end, following subevents down to the
                // deepest last leaf for grouped events. endPoint is used only when shiftedEvents
                // is empty.
                if (shiftedEvents[shiftedEvents.Count - 1].SubEvents.Count > 0)
                {
                    Point CalculatedEndPoint = HelperFunctions.GetEndPointFromSubEvent(shiftedEvents[shiftedEvents.Count - 1]);

                    rapid.StartX = rapid.ShadowStartX = CalculatedEndPoint.X;
                    rapid.StartY = rapid.ShadowStartY = CalculatedEndPoint.Y;
                }
                else
                {
                    /* Start will be from last event end point */
                    Point endPt = HelperFunctions.GetEndPointFromEvent(shiftedEvents[shiftedEvents.Count - 1]);
                    rapid.StartX = rapid.ShadowStartX = endPt.X;
                    rapid.StartY = rapid.ShadowStartY = endPt.Y;
                }
            }
            else
            {
                rapid.StartX = rapid.ShadowStartX = endPoint.X;
                rapid.StartY = rapid.ShadowStartY = endPoint.Y;
            }

            // Both the plain and the shadow end get the same point here: the lead-in start when
            // shifted has a lead-in, otherwise its shadow start. FixRapids differs: it keeps EndX
            // on the next event's shadow start.
            if (shifted.LeadInType != 0 && shifted.LeadInDistance > 0)
            {
                rapid.EndX = rapid.ShadowEndX = shifted.LeadInStart.X;
                rapid.EndY = rapid.ShadowEndY = shifted.LeadInStart.Y;
            }
            else
            {
                /* End will be from next shifted events start point or lead start point*/
                rapid.EndX = rapid.ShadowEndX = shifted.ShadowStartX;
                rapid.EndY = rapid.ShadowEndY = shifted.ShadowStartY;
            }

            // Angle and Length are measured on the shadow points and must be refreshed whenever
            // those points change.
            rapid.Angle = Geometry.Angle(1, new Point(rapid.ShadowStartX, rapid.ShadowStartY), new Point(rapid.ShadowEndX, rapid.ShadowEndY));
            rapid.Length = Geometry.LineLength(rapid.ShadowStartX, rapid.ShadowStartY, rapid.ShadowEndX, rapid.ShadowEndY);

            /* Put the rapid in the list now */
            shiftedEvents.Add(rapid);
        }

        /// <summary>
        /// Repairs rapids in place after the list changes. A leading rapid starts at startPoint,
        /// each rapid in the middle starts at the end of the element before it and ends at the
        /// element after it, and consecutive rapids are merged. The same is then done inside every
        /// subevent list. The final element is never adjusted as a rapid because nothing follows
        /// it.
        /// </summary>
        public static void FixRapids(List<Data> data, Point startPoint)
        {
            /* This method will need to be called when the underlying data changes.  This basically will find all rapids and update its start and end points seamlessly.    Put this method at the end of an EventsMenu function.   EG. AddEvent, RemoveEvent, SelectEvent */

            /* First check if we have rapids at the beginning of the file */
            if (data.Count > 2)
            {
                if (data[0].Type == Data.Shape.Rapid)
                {
                    //first rapid
                    /* Update the start of the rapid to the start point */
                    data[0].StartX = data[0].ShadowStartX = startPoint.X;
                    data[0].StartY = data[0].ShadowStartY = startPoint.Y;
                    // With a lead-in, the shadow end (used for drawing, Angle and Length) goes to
                    // the lead-in start, while EndX/EndY stay on the next event's shadow start.
                    // The two ends therefore differ by the lead-in.
                    if (data[1].LeadInType != 0 && data[1].LeadInDistance > 0)
                    {
                        /* Update the end of the rapid to be the next leadStart point */
                        data[0].ShadowEndX = data[1].LeadInStart.X;
                        data[0].ShadowEndY = data[1].LeadInStart.Y;
                        data[0].EndX = data[1].ShadowStartX;
                        data[0].EndY = data[1].ShadowStartY;
                    }
                    else
                    {
                        /* Update the end of the rapid to be the next shadow start point */
                        data[0].EndX = data[0].ShadowEndX = data[1].ShadowStartX;
                        data[0].EndY = data[0].ShadowEndY = data[1].ShadowStartY;
                    }

                    data[0].Angle = Geometry.Angle(1, new Point(data[0].ShadowStartX, data[0].ShadowStartY), new Point(data[0].ShadowEndX, data[0].ShadowEndY));
                    data[0].Length = Geometry.LineLength(data[0].ShadowStartX, data[0].ShadowStartY, data[0].ShadowEndX, data[0].ShadowEndY);
                }
            }

            /* Now check for consecutive rapids and rapids mixed with other events and fix them */
            for (int i = 1; i < data.Count - 1; i++)
            {
                // Each rapid needs a neighbour on both sides, hence the index range. The previous
                // element is read as it stands, so a Group marker there is measured through
                // GetEndPointFromEvent like any other event.
                switch (data[i].Type)
                {
                    case Data.Shape.Rapid:
                        /* Start point of rapid is the last event end point calculated on the fly */
                        /* Start will be from last event end point */
                        Point endPt = HelperFunctions.GetEndPointFromEvent(data[i - 1]);
                        data[i].StartX = data[i].ShadowStartX = endPt.X;
                        data[i].StartY = data[i].ShadowStartY = endPt.Y;

                        /* End will be from next events start point or lead start point*/
                        if (data[i + 1].LeadInType != 0 && data[i + 1].LeadInDistance > 0)
                        {
                            data[i].ShadowEndX = data[i + 1].LeadInStart.X;
                            data[i].ShadowEndY = data[i + 1].LeadInStart.Y;
                            data[i].EndX = data[i + 1].ShadowStartX;
                            data[i].EndY = data[i + 1].ShadowStartY;
                        }
                        else
                        {
                            data[i].EndX = data[i].ShadowEndX = data[i + 1].ShadowStartX;
                            data[i].EndY = data[i].ShadowEndY = data[i + 1].ShadowStartY;
                        }
                        data[i].Angle = Geometry.Angle(1, new Point(data[i].ShadowStartX, data[i].ShadowStartY), new Point(data[i].ShadowEndX, data[i].ShadowEndY));
                        data[i].Length = Geometry.LineLength(data[i].ShadowStartX, data[i].ShadowStartY, data[i].ShadowEndX, data[i].ShadowEndY);
                        break;
                }
                // This runs after the current rapid was recomputed, so its start already equals
                // the previous rapid's end. Example: rapid A (0,0)->(5,0) followed by rapid B, now
                // (5,0)->(10,2), leaves A as (0,0)->(10,2) with a new Angle and Length, and B is
                // removed.
                if (data[i - 1].Type == Data.Shape.Rapid  && data[i].Type == Data.Shape.Rapid)
                {
                    /* If there are two consecutive rapids mixed in with other events they need to be merged into one */
                    data[i - 1].EndX = data[i].EndX;
                    data[i - 1].EndY = data[i].EndY;
                    data[i - 1].ShadowEndX = data[i].ShadowEndX;
                    data[i - 1].ShadowEndY = data[i].ShadowEndY;
                    data[i - 1].Angle = Geometry.Angle(1, new Point(data[i - 1].ShadowStartX, data[i - 1].ShadowStartY), new Point(data[i - 1].ShadowEndX, data[i - 1].ShadowEndY));
                    data[i - 1].Length = Geometry.LineLength(data[i - 1].ShadowStartX, data[i - 1].ShadowStartY, data[i - 1].ShadowEndX, data[i - 1].ShadowEndY);
                    // Removing shifts later elements down one place. Decrementing i makes the loop
                    // revisit this index, so a third rapid in a row is recomputed from A's new end
                    // and merged into A as well.
                    data.Remove(data[i]);
                    //next loop will affect next data so need to adjust to go backwards
                    i--;
                }
            }

            // Subevent lists are fixed only after this level is settled, because
            // GetCurrentPosition reads the repaired ends of earlier elements. The first element's
            // children start at startPoint; later children start at the position reached before
            // their parent.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].SubEvents.Count > 0)
                {
                    /* for the first event we will use the event end point as start otherwise use the previous index current position */
                    if (i == 0)
                    {
                        FixRapids(data[i].SubEvents, startPoint);
                    }
                    else
                    {
                        /* Get the current position before this point to be the new start point for this rapid */
                        FixRapids(data[i].SubEvents, GetCurrentPosition(data, i));
                    }
                }
            }
        }
        
        /// <summary>
        /// Flattens like InlineSubEvents but returns clones of leaf events and carries each
        /// container's PostComment into the output. A group marker's or feature's comment is joined
        /// to the comment of the first event that follows it with "\n;", and the source comment is
        /// restored afterwards; for group markers this happens only when the saved comment is not
        /// empty. GroupEnd is handled like Group here, and Mirror features emit clones of their
        /// subevents.
        /// </summary>
        public static List<Data> InlineSubEventsWithComments(List<Data> data)
        {
            //inline everything into single path regardless of features
            List<Data> inlineSubEventsData = new List<Data>();
            // Holds the original PostComment of the event after the last uncollapsed group marker,
            // so the block after the switch can restore it on the next pass.
            string comment = "";

            for (int i = 0; i < data.Count; i++)
            {
                switch (data[i].Type)
                {
                    case Data.Shape.Header:
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                    case Data.Shape.Arc:
                    case Data.Shape.Circ:
                    case Data.Shape.Rect:
                    case Data.Shape.EndProg:
                    case Data.Shape.Bezier:
                        /* If single event or a rapid or end program event add it to the list */
                        inlineSubEventsData.Add(data[i].Clone());
                        break;
                    case Data.Shape.Group:
                    case Data.Shape.GroupEnd:
                        // A collapsed Group or GroupEnd is flattened through the feature branch.
                        // comment is cleared so nothing is restored on the following pass.
                        if (data[i].Collapsed)
                        {
                            comment = "";
                            goto case Data.Shape.Repeat;
                        }

                        // The next event's comment is saved and then prefixed with the marker's
                        // comment. When the marker is last, data[i + 1] throws and the catch
                        // leaves comment empty. The marker itself is added in finally either way,
                        // as the source object rather than a clone.
                        try
                        {
                            comment = data[i + 1].PostComment;
                            data[i + 1].PostComment = data[i].PostComment + "\n;" + data[i + 1].PostComment;
                        }
                        catch
                        {
                            comment = "";
                        }
                        finally
                        {
                            inlineSubEventsData.Add(data[i]);
                        }
                        break;
                    case Data.Shape.Repeat:
                    case Data.Shape.Rotate:
                    case Data.Shape.Mirror:
                    case Data.Shape.Nest:
                    case Data.Shape.Unmodifiable:
                        /* Any feature that has subevents we need to dive down into the subevents to set the shadowstart and end data for them also */
                        string tempComment = data[i].SubEvents[0].PostComment;
                        // The first subevent's comment is prefixed with the feature's comment
                        // before recursing, so the clone made for the output carries both texts.
                        try
                        {
                            data[i].SubEvents[0].PostComment = data[i].PostComment + "\n;" + data[i].SubEvents[0].PostComment;
                        }
                        catch 
                        {
                        }
                        finally
                        { 
                            List<Data> subEvents = data[i].SubEvents;
                            // For a Mirror, clones are used so the direction swap leaves the
                            // source alone. Only Circ subevents have LeadInDir and LeadOutDir
                            // swapped between CW and CCW; other directions stay as they are.
                            if (data[i].Type == Data.Shape.Mirror)
                            {
                                subEvents = data[i].SubEvents.Select(sub => sub.Clone()).ToList();
                                foreach (Data ev in subEvents)
                                {
                                    if (ev.Type == Data.Shape.Circ)
                                    {
                                        if (ev.LeadInDir == Constants.Direction.CW)
                                            ev.LeadInDir = Constants.Direction.CCW;
                                        else if (ev.LeadInDir == Constants.Direction.CCW)
                                            ev.LeadInDir = Constants.Direction.CW;

                                        if (ev.LeadOutDir == Constants.Direction.CW)
                                            ev.LeadOutDir = Constants.Direction.CCW;
                                        else if (ev.LeadOutDir == Constants.Direction.CCW)
                                            ev.LeadOutDir = Constants.Direction.CW;
                                    }
                                }
                            }
                            inlineSubEventsData.AddRange(InlineSubEventsWithComments(subEvents));
                            // Putting tempComment back restores the source subevent's text, while
                            // the output clones keep the joined comment.
                            data[i].SubEvents[0].PostComment = tempComment;
                        }
                        break;
                }
                // Runs on the pass after an uncollapsed group marker. The leaf was already cloned
                // with the joined comment in the switch, so restoring comment here changes only
                // the source. Example: Group "A" then Line "B" outputs the Line with "A\n;B",
                // while the source Line goes back to "B". At index 0, reading data[i - 1] throws
                // and the empty catch moves on.
                try
                {
                    if (data[i - 1].Type == Data.Shape.Group ||
                        data[i - 1].Type == Data.Shape.GroupEnd)
                    {
                        if (!string.IsNullOrEmpty(comment))
                        {
                            data[i].PostComment = comment;
                        }
                    }
                }
                catch { }
            }

            return inlineSubEventsData;
        }

        /// <summary>
        /// Renders element into a 96 DPI Pbgra32 bitmap sized to its RenderSize, with width and
        /// height truncated to whole pixels. The element is painted through a VisualBrush onto a
        /// DrawingVisual rectangle at (0,0), so the capture starts at the element's own top-left
        /// corner rather than at its offset within its parent.
        /// </summary>
        public static BitmapSource ConvertToBitmapSource(UIElement element)
        {
            var target = new RenderTargetBitmap(
                (int)element.RenderSize.Width,
                (int)element.RenderSize.Height,
                96,
                96,
                PixelFormats.Pbgra32
            );
            var brush = new VisualBrush(element);

            var visual = new DrawingVisual();
            var drawingContext = visual.RenderOpen();

            drawingContext.DrawRectangle(brush, null,
                new Rect(new Point(0, 0), new Point(element.RenderSize.Width, element.RenderSize.Height)));
            // The drawing context must be closed before Render so that the drawn content is
            // committed to the visual.
            drawingContext.Close();

            target.Render(visual);
            return target;
        }

        /// <summary>
        /// Builds a standalone Line with Center kerf, no lead-in and identical plain and shadow
        /// coordinates; Angle and Length are computed from its two ends.
        /// </summary>
        public static Data LineBetweenTwoPoints(Point startPoint, Point endPoint)
        {
            Data line = new Data();
            line.Type = Data.Shape.Line;
            line.PostComment = "--- Line ---";
            line.KerfOff = "Center";
            line.LeadInDir = Constants.Direction.CW;
            line.LeadInType = Constants.LeadType.None;

            line.StartX = line.ShadowStartX = startPoint.X;
            line.StartY = line.ShadowStartY = startPoint.Y;

            line.EndX = line.ShadowEndX = endPoint.X;
            line.EndY = line.ShadowEndY = endPoint.Y;

            line.Angle = Geometry.Angle(1, new Point(line.StartX, line.StartY), new Point(line.EndX, line.EndY));
            line.Length = Geometry.LineLength(line.StartX, line.StartY, line.EndX, line.EndY);

            return line;
        }

        /// <summary>
        /// Same construction as LineBetweenTwoPoints, but for a Rapid with no kerf or lead
        /// settings.
        /// </summary>
        public static Data RapidBetweenTwoPoints(Point startPoint, Point endPoint)
        {
            Data rapid = new Data();
            rapid.Type = Data.Shape.Rapid;
            rapid.PostComment = "--- Rapid ---";

            rapid.StartX = rapid.ShadowStartX = startPoint.X;
            rapid.StartY = rapid.ShadowStartY = startPoint.Y;

            rapid.EndX = rapid.ShadowEndX = endPoint.X;
            rapid.EndY = rapid.ShadowEndY = endPoint.Y;

            rapid.Angle = Geometry.Angle(1, new Point(rapid.StartX, rapid.StartY), new Point(rapid.EndX, rapid.EndY));
            rapid.Length = Geometry.LineLength(rapid.StartX, rapid.StartY, rapid.EndX, rapid.EndY);

            return rapid;
        }

        /* Create an event.   To be used to create an event that will then be drawn on the design window */
        public static Data CreateBezierEvent(List<Point> points)
        {
            /* 
             * Number of points dictates which type of bezier to draw 
             * If 3 points and start point then its a quadratic bezier.
             * If 4 points and start point then its a cubic bezier.
             */

            Data bezier = new Data();
            // points[0] becomes the start and every later point goes into EventBezierPoints, so
            // the final entry doubles as the end point and Degree counts the stored points.
            // Example: four points give Degree 3 (cubic), with two control points and the end
            // stored, which is the layout GetPointOfCubicBezierCurve expects. At least one point
            // is required.
            bezier.Type = Data.Shape.Bezier;
            bezier.KerfOff = "Center";

            /* Degree of the curve will be the number of bezier points */
            bezier.Degree = points.Count - 1;

            /* Set the start point of the bezier */
            bezier.ShadowStartX = bezier.StartX = points[0].X;
            bezier.ShadowStartY = bezier.StartY = points[0].Y;

            /* Add the points onto the bezier */
            for (int i = 1; i < points.Count; i++)
            {
                bezier.EventBezierPoints.Add(points[i]);
            }

            /* Set the end point of the bezier curve */
            bezier.ShadowEndX = bezier.EndX = points[points.Count - 1].X;
            bezier.ShadowEndY = bezier.EndY = points[points.Count - 1].Y;

            return bezier;
        }

        /// <summary>
        /// Evaluates the cubic Bernstein form with startPoint as P0 and points[0], points[1],
        /// points[2] as P1, P2, P3, matching EventBezierPoints, which leaves out the start. time 0
        /// gives startPoint and time 1 gives points[2]. At time 0.5 the weights are 1/8, 3/8, 3/8,
        /// 1/8, so start (0,0), controls (0,4) and (4,4) and end (4,0) give (2,3).
        /// </summary>
        public static Point GetPointOfCubicBezierCurve(List<Point> points, Point startPoint, double time)
        {
            /* Point math courtesy of Wikipedia - https://en.wikipedia.org/wiki/B%C3%A9zier_curve */
            double Px1 = Math.Pow(1 - time, 3) * startPoint.X;
            double Px2 = 3 * Math.Pow(1 - time, 2) * time * points[0].X;
            double Px3 = 3 * (1 - time) * Math.Pow(time, 2) * points[1].X;
            double Px4 = Math.Pow(time, 3) * points[2].X;

            double Py1 = Math.Pow(1 - time, 3) * startPoint.Y;
            double Py2 = 3 * Math.Pow(1 - time, 2) * time * points[0].Y;
            double Py3 = 3 * (1 - time) * Math.Pow(time, 2) * points[1].Y;
            double Py4 = Math.Pow(time, 3) * points[2].Y;

            double X = Px1 + Px2 + Px3 + Px4;
            double Y = Py1 + Py2 + Py3 + Py4;

            Point point = new Point(X, Y);

            return point;
        }

        /// <summary>
        /// Quadratic form with startPoint as P0, points[0] as the control and points[1] as the end.
        /// At time 0.5 the weights are 1/4, 1/2, 1/4, so start (0,0), control (2,4) and end (4,0)
        /// give (2,2).
        /// </summary>
        public static Point GetPointOfQuadraticBezierCurve(List<Point> points, Point startPoint, double time)
        {
            /* Point math courtesy of Wikipedia - https://en.wikipedia.org/wiki/B%C3%A9zier_curve */
            double PX1 = Math.Pow(1 - time, 2) * startPoint.X;
            double PX2 = 2 * (1 - time) * time * points[0].X;
            double PX3 = Math.Pow(time, 2) * points[1].X;

            double PY1 = Math.Pow(1 - time, 2) * startPoint.Y;
            double PY2 = 2 * (1 - time) * time * points[0].Y;
            double PY3 = Math.Pow(time, 2) * points[1].Y;

            double X = PX1 + PX2 + PX3;
            double Y = PY1 + PY2 + PY3;

            Point point = new Point(X, Y);

            return point;
        }

        /* This function removes all events with a tolerance limit on difference of the start and endpoints for lines and arcs. */
        public static List<Data> RemoveSinglePointsFrom(List<Data> workingDataSet, double tolerance = 1e-09)
        {
            // Returns a new list without the Lines, and the Arcs other than full 360-degree ones,
            // whose shadow start and end match within tolerance. Every other event is kept as the
            // original object, and subevents are not examined.
            List<Data> workingDataSetTemp = new List<Data>();
            for (int i = 0; i < workingDataSet.Count; i++)
            {
                switch (workingDataSet[i].Type)
                {
                    case Data.Shape.Line:
                        if (Geometry.PointsEqual(new Point(workingDataSet[i].ShadowStartX, workingDataSet[i].ShadowStartY), new Point(workingDataSet[i].ShadowEndX, workingDataSet[i].ShadowEndY), tolerance))
                        {
                            /* Do not add this single event to the list */
                            continue;
                        }
                        break;
                    case Data.Shape.Arc:
                        if (Geometry.PointsEqual(new Point(workingDataSet[i].ShadowStartX, workingDataSet[i].ShadowStartY), new Point(workingDataSet[i].ShadowEndX, workingDataSet[i].ShadowEndY), tolerance))
                        {
                            // An arc of exactly 360 degrees has matching ends by design and is
                            // kept.
                            if (workingDataSet[i].ArcAngle != 360)
                            {
                                /* Do not add this single event to the list */
                                continue;
                            }
                        }
                        break;
                }
                workingDataSetTemp.Add(workingDataSet[i]);
            }

            return workingDataSetTemp;
        }

        /* This function finds the current position of the last event compared to what is currently skipped */
        public static Point SetCurrentPositionIgnoringSkippedEvents(List<Data> data, int currEvent)
        {
            // While the final element's SkipEventList holds the UID of the event before the
            // current index, the index steps back by one and the preceding event is looked up
            // again, stopping at index 0. Example: currEvent 5, with data[4] skipped and data[3]
            // not, ends with shift -1, and GetCurrentPosition(data, 4) returns where data[3]
            // finishes.
            int UID = GetLastPositionEvent(data, currEvent).UID;
            int shift = 0;
            while (data[data.Count - 1].SkipEventList.Contains(UID) && currEvent + shift > 0)
            {
                shift--;
                UID = GetLastPositionEvent(data, currEvent + shift).UID;
            }
            /* Shift is then the real events prior to the events to be skipped, index with this as GetCurrentPosition() already does last event calculation */
            return GetCurrentPosition(data, currEvent + shift);
        }

        /// <summary>
        /// Returns the first top-level index with this EventNumber, or -1; subevents are not
        /// searched.
        /// </summary>
        public static int GetIndexFromEventNumber(List<Data> data, int eventNumber)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].EventNumber == eventNumber)
                {
                    /* Return index where event number is found */
                    return i;
                }
            }
            /* Return -1 if not found */
            return -1;
        }
        
        /// <summary>
        /// Clones the top level, then turns each collapsed group into an expanded one by inserting
        /// its subevents right after it and emptying its SubEvents. The loop visits the inserted
        /// items next, so collapsed groups nested inside are expanded in turn. Example: [Line,
        /// Group (collapsed: Arc, Line2)] becomes [Line, Group, Arc, Line2].
        /// </summary>
        public static List<Data> ExpandAllGroups(List<Data> data)
        {
            List<Data> dataCopy = new List<Data>();
            
            for (int i = 0; i < data.Count; i++)
            {
                dataCopy.Add(data[i].Clone());
            }
            
            for (int i = 0; i < dataCopy.Count; i++)
            {
                if (dataCopy[i].Type == Data.Shape.Group && dataCopy[i].Collapsed)
                {
                    dataCopy[i].Collapsed = false;
                    // InsertRange must run before Clear, which empties the very list being
                    // inserted.
                    dataCopy.InsertRange(i + 1, dataCopy[i].SubEvents);
                    dataCopy[i].SubEvents.Clear();
                }
            }
            return dataCopy;
        }

        /// <summary>
        /// Returns the EventNumber, not the index, of the first top-level event with this UID, or
        /// -1.
        /// </summary>
        public static int GetEventNumberFromUID(List<Data> data, int uid)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].UID == uid)
                {
                    /* Return index where event with UID is found */
                    return data[i].EventNumber;
                }
            }
            /* Return -1 if not found */
            return -1;
        }

        /// <summary>
        /// Lookup in the opposite direction to GetEventNumberFromUID: returns the UID of the first
        /// top-level match, or -1 when there is none.
        /// </summary>
        public static int GetUIDFromEventNumber(List<Data> data, int eventNumber)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].EventNumber == eventNumber)
                {
                    /* Return UID where event with eventnumber is found */
                    return data[i].UID;
                }
            }
            /* Return -1 if not found */
            return -1;
        }

        /// <summary>
        /// Looks only at the element directly before currentEvent: a Line or Arc gives its KerfOff,
        /// and anything else, or currentEvent 0, gives "Center".
        /// </summary>
        public static string GetLastKerfOffset(List<Data> data, int currentEvent)
        {
            if (currentEvent > 0)
            {
                if (data[currentEvent - 1].Type == Data.Shape.Line || 
                    data[currentEvent - 1].Type == Data.Shape.Arc)
                {
                    return data[currentEvent - 1].KerfOff;
                }
            }
            return "Center";
        }

        /// <summary>
        /// currentEvent is taken as an index into the list with every group expanded, so members of
        /// collapsed groups count as positions. Only the directly preceding element is checked: a
        /// Line, Arc, Circ, Rect or Unmodifiable gives its FeedrateOverridePercentage as text, and
        /// anything else, or index 0, gives "100".
        /// </summary>
        public static string GetLastFeedrateOverridePercentage(List<Data> data, int currentEvent)
        {
            List<Data> dataCopy = ExpandAllGroups(data);

            if (currentEvent > 0)
            {
                if (dataCopy[currentEvent - 1].Type == Data.Shape.Line ||
                    dataCopy[currentEvent - 1].Type == Data.Shape.Arc ||
                    dataCopy[currentEvent - 1].Type == Data.Shape.Circ ||
                    dataCopy[currentEvent - 1].Type == Data.Shape.Rect ||
                    dataCopy[currentEvent - 1].Type == Data.Shape.Unmodifiable)
                {
                    return dataCopy[currentEvent - 1].FeedrateOverridePercentage.ToString();
                }
            }
            return "100";
        }

        /// <summary>
        /// RectFrameCentX/Y holds the point named by RectFramePosType, and the centre is found by
        /// moving half the length along X and half the width along Y from it. Example: UpperLeft at
        /// (10, 20) with length 8 and width 4 gives (14, 18). An unlisted position type returns (0,
        /// 0).
        /// </summary>
        public static Point GetCenterPointOfRect(Data recData)
        {
            double rectLength = recData.RectFrameLength / 2;
            double rectWidth = recData.RectFrameWidth / 2;
            
            switch (recData.RectFramePosType)
            {
                case Constants.PositionTypes.Center:
                    return new Point(recData.RectFrameCentX, recData.RectFrameCentY);
                case Constants.PositionTypes.UpperLeft:
                    return new Point(recData.RectFrameCentX + rectLength, recData.RectFrameCentY - rectWidth);
                case Constants.PositionTypes.UpperRight:
                    return new Point(recData.RectFrameCentX - rectLength, recData.RectFrameCentY - rectWidth);
                case Constants.PositionTypes.LowerLeft:
                    return new Point(recData.RectFrameCentX + rectLength, recData.RectFrameCentY + rectWidth);
                case Constants.PositionTypes.LowerRight:
                    return new Point(recData.RectFrameCentX - rectLength, recData.RectFrameCentY + rectWidth);
            }

            return new Point();
        }

        /// <summary>
        /// Reverses the cutting order in place and returns the same object. The subevent list is
        /// reversed, leads are exchanged between the new first and last subevents, each subevent's
        /// start and end swap, and each shape's direction-dependent data is rebuilt. Data is a
        /// reference type, so every temporary Data variable below is another name for one of the
        /// subevents.
        /// </summary>
        public static Data ReverseDirectionOfSubEvents(Data data)
        {
            /* Reverse the order of all supplied subevents and adjust lead in/outs appropriately */

            data.SubEvents.Reverse();

            /* Temporarily store the first and last subevent leads prior to reversal */
            Data tempFirstLeadIn = data.SubEvents[0];
            Data tempFirstLeadOut = data.SubEvents[0];
            Data tempSwitchTemp = data.SubEvents[0];
            Data tempLastLeadIn = data.SubEvents[data.SubEvents.Count - 1];
            Data tempLastLeadOut = data.SubEvents[data.SubEvents.Count - 1];
            Data tempSwitchTemp2 = data.SubEvents[data.SubEvents.Count - 1];
            // After Reverse, index 0 holds the former last subevent. The lead values of both ends
            // are read into locals before any write, so the exchange below sees the original
            // values.
            Constants.LeadType leadInTypeTemp = data.SubEvents[data.SubEvents.Count - 1].LeadInType;
            double leadOutDistanceTemp = data.SubEvents[data.SubEvents.Count - 1].LeadOutDistance;
            double leadInDistanceTemp = data.SubEvents[data.SubEvents.Count - 1].LeadInDistance;
            Constants.LeadType leadInTypeTemp2 = data.SubEvents[0].LeadInType;
            double leadOutDistanceTemp2 = data.SubEvents[0].LeadOutDistance;
            double leadInDistanceTemp2 = data.SubEvents[0].LeadInDistance;

            /* Switch the lead in/out on the start and end */
            tempFirstLeadIn.LeadInType = leadInTypeTemp;
            // The new first subevent gets the new last one's lead-in type, with the last one's
            // lead-out distance as its lead-in distance and the last one's lead-in distance as its
            // lead-out distance. The new last subevent receives the first one's original values
            // the same way. Lead-out types are not exchanged. With a single subevent both ends are
            // one object, which ends up with its own lead-in and lead-out distances swapped.
            tempFirstLeadOut.LeadInDistance = leadOutDistanceTemp;
            tempSwitchTemp.LeadOutDistance = leadInDistanceTemp;
            tempLastLeadIn.LeadInType = leadInTypeTemp2;
            tempLastLeadOut.LeadInDistance = leadOutDistanceTemp2;
            tempSwitchTemp2.LeadOutDistance = leadInDistanceTemp2;

            /* Swap the start and end of all the sub events */
            for (int i = 0; i < data.SubEvents.Count; i++)
            {
                /* Temporarily store all the data from the current sub event */
                tempLastLeadIn = data.SubEvents[i];
                tempLastLeadOut = data.SubEvents[i];
                tempSwitchTemp2 = data.SubEvents[i];
                tempFirstLeadIn = data.SubEvents[i];
                tempFirstLeadOut = data.SubEvents[i];
                Data tempSwitchTemp3 = data.SubEvents[i];
                Data tempSwitchTemp4 = data.SubEvents[i];
                Data tempSwitchTemp5 = data.SubEvents[i];
                // All eight coordinates are copied before any is written, so StartX/StartY trade
                // places with EndX/EndY and ShadowStart trades places with ShadowEnd without
                // reading an overwritten value.
                leadOutDistanceTemp2 = data.SubEvents[i].EndX;
                leadOutDistanceTemp = data.SubEvents[i].EndY;
                leadInDistanceTemp = data.SubEvents[i].ShadowEndX;
                leadInDistanceTemp2 = data.SubEvents[i].ShadowEndY;
                double firstLeadInTemp = data.SubEvents[i].StartX;
                double firstLeadInTemp2 = data.SubEvents[i].StartY;
                double firstLeadInTemp3 = data.SubEvents[i].ShadowStartX;
                double firstLeadInTemp4 = data.SubEvents[i].ShadowStartY;

                /* Switch the start with end and end with start */
                tempLastLeadIn.StartX = leadOutDistanceTemp2;
                tempLastLeadOut.StartY = leadOutDistanceTemp;
                tempSwitchTemp2.ShadowStartX = leadInDistanceTemp;
                tempFirstLeadIn.ShadowStartY = leadInDistanceTemp2;
                tempFirstLeadOut.EndX = firstLeadInTemp;
                tempSwitchTemp3.EndY = firstLeadInTemp2;
                tempSwitchTemp4.ShadowEndX = firstLeadInTemp3;
                tempSwitchTemp5.ShadowEndY = firstLeadInTemp4;

                // A Line needs only a new Angle, since its Length is the same either way. An Arc
                // flips CutDir (any value other than CW becomes CW) and rebuilds EventBezierPoints
                // from the swapped shadow ends. Circ and Rect are handled by their own helpers.
                switch (data.SubEvents[i].Type)
                {
                    case Data.Shape.Line:
                        data.SubEvents[i].Angle = Geometry.Angle(1, new Point(data.SubEvents[i].ShadowStartX, data.SubEvents[i].ShadowStartY), new Point(data.SubEvents[i].ShadowEndX, data.SubEvents[i].ShadowEndY));
                        break;
                    case Data.Shape.Arc:
                        if (data.SubEvents[i].CutDir == Constants.Direction.CW)
                            data.SubEvents[i].CutDir = Constants.Direction.CCW;
                        else
                            data.SubEvents[i].CutDir = Constants.Direction.CW;

                        data.SubEvents[i].EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(data.SubEvents[i].ArcCentX, data.SubEvents[i].ArcCentY), new Point(data.SubEvents[i].ShadowStartX, data.SubEvents[i].ShadowStartY), new Point(data.SubEvents[i].ShadowEndX, data.SubEvents[i].ShadowEndY), data.SubEvents[i].ArcRad, data.SubEvents[i].ArcAngle, data.SubEvents[i].CutDir == Constants.Direction.CW);
                        break;
                    case Data.Shape.Circ:
                        data.SubEvents[i] = ReverseCircle(data.SubEvents[i]);
                        break;
                    case Data.Shape.Rect:
                        data.SubEvents[i] = ReverseRectangle(data.SubEvents[i]);
                        break;
                    case Data.Shape.Bezier:
                        // Start S with controls C1, C2 and end E is stored as [C1, C2, E]. After
                        // the swap the start is E and the shadow end is S, so reversing gives [E,
                        // C2, C1], adding S gives [E, C2, C1, S], and dropping the first entry
                        // leaves [C2, C1, S], the same curve run backwards.
                        data.SubEvents[i].EventBezierPoints.Reverse();
                        data.SubEvents[i].EventBezierPoints.Add(new Point(data.SubEvents[i].ShadowEndX, data.SubEvents[i].ShadowEndY));
                        data.SubEvents[i].EventBezierPoints.RemoveAt(0);
                        break;
                }
            }

            return data;
        }
        
        /// <summary>
        /// Flips CutDir in place and returns the same object; any value other than CW becomes CW.
        /// The circle's points are not changed.
        /// </summary>
        public static Data ReverseCircle(Data circle)
        {
            if (circle.CutDir == Constants.Direction.CW)
                circle.CutDir = Constants.Direction.CCW;
            else
                circle.CutDir = Constants.Direction.CW;

            return circle;
        }

        /// <summary>
        /// Flips CutDir, then for each of the four corners swaps the shadow corner start and end
        /// and rebuilds that corner's 90-degree arc Bezier points for the new direction.
        /// </summary>
        public static Data ReverseRectangle(Data rec)
        {
            if (rec.CutDir == Constants.Direction.CW)
                rec.CutDir = Constants.Direction.CCW;
            else
                rec.CutDir = Constants.Direction.CW;

            for (int i = 0; i < 4; i++)
            {
                // The ref locals write straight into the corner arrays. The plain copies taken
                // next hold the old values, because Point is a struct, so the swap never reads a
                // value it has just overwritten.
                ref Point cornerStart = ref rec.ShadowRecCornersStart[i];
                ref Point cornerEnd = ref rec.ShadowRecCornersEnd[i];
                Point ogCornerEnd = rec.ShadowRecCornersEnd[i];
                Point ogCornerStart = rec.ShadowRecCornersStart[i];
                cornerStart = ogCornerEnd;
                cornerEnd = ogCornerStart;

                rec.RecCornersBezierPoints[i] = ArcCalc.CalculateBezierPoints(rec.ShadowRecCornersCent[i], rec.ShadowRecCornersStart[i], rec.ShadowRecCornersEnd[i], rec.RectFrameCornRad, 90, rec.CutDir == Constants.Direction.CW);
            }

            return rec;
        }
        
        /// <summary>
        /// Returns clones of events shifted by (incrementX, incrementY) through the
        /// RepeatMenuViewModel helpers, with leads, connection radii and rapids kept consistent
        /// with the moved geometry.
        /// </summary>
        public static List<Data> TranslateEvents(List<Data> events, double incrementX, double incrementY)
        {
            List<Data> events_new = new List<Data>();
            
            for (int i = 0; i < events.Count; i++)
            {
                Data currData = events[i].Clone();
                /* need to loop through grouped sub events */
                if (currData.SubEvents.Count > 0)
                {
                    // An event with subevents has them replaced by a translated list built from
                    // InlineSubEvents on that event alone, so nested features and collapsed groups
                    // come back as one flat list.
                    List<Data> subData = TranslateEvents(HelperFunctions.InlineSubEvents(new List<Data>() { currData }), incrementX, incrementY);
                    currData.SubEvents = subData;
                }
                // Headers and Groups keep their start and end; every other type, including rapids,
                // is moved.
                if ((currData.Type != Data.Shape.Header) && (currData.Type != Data.Shape.Group))
                {
                    currData = RepeatMenuViewModel.TranslateStartAndEnd(currData, incrementX, incrementY);
                }

                switch (currData.Type)
                {
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                        /* Translate fourth axis of line type events by 0 */
                        currData = RepeatMenuViewModel.TranslateFourthAxis(currData, 0);
                        break;
                    case Data.Shape.Arc:
                        //expensive but required for arc rotation
                        currData = RepeatMenuViewModel.TranslateArc(currData, incrementX, incrementY);
                        break;
                    case Data.Shape.Circ:
                        currData = RepeatMenuViewModel.TranslateCirc(currData, incrementX, incrementY);
                        break;
                    case Data.Shape.Rect:
                        currData = RepeatMenuViewModel.TranslateRect(currData, incrementX, incrementY);
                        break;
                    case Data.Shape.Bezier:
                        currData = RepeatMenuViewModel.TranslateBezier(currData, incrementX, incrementY);
                        break;
                }
                /* needs to be outside switch because all events can have lead ins for 2D execution */
                if ((events[i].LeadInType != 0) && (events[i].LeadInDistance > 0))
                {
                    // The lead checks read the untranslated source event. A lead counts only when
                    // its type is not 0 and its distance is positive, the same rule the position
                    // helpers use.
                    currData = RepeatMenuViewModel.TranslateLeadIn(currData, incrementX, incrementY);
                }
                if ((events[i].LeadOutType != 0) && (events[i].LeadOutDistance > 0))
                {
                    currData = RepeatMenuViewModel.TranslateLeadOut(currData, incrementX, incrementY);
                }
                // Connection radius data is moved only when ConnRad is positive.
                if (currData.ConnRad > 0)
                {
                    currData = RepeatMenuViewModel.TranslateConnRad(currData, incrementX, incrementY);
                }
                
                // After each append, FixRapids reruns over the list built so far, with the first
                // event's shadow start as its start point, so rapids point at the new positions.
                // Until three events are present, only subevent lists are repaired.
                events_new.Add(currData);
                
                /* Make sure rapids are right position */
                FixRapids(events_new, new Point(events_new[0].ShadowStartX, events_new[0].ShadowStartY));
            }

            return events_new;
        }

        /// <summary>
        /// Outside: a CW cut gives a CCW lead-in and Left kerf, and a CCW cut gives CW and Right.
        /// Inside: CW gives CW and Right, and CCW gives CCW and Left. Center: CW lead-in and Center
        /// kerf. Any other frame type keeps the CW lead-in and follows the Outside kerf rule. A cut
        /// direction other than CW is treated as CCW.
        /// </summary>
        public static (Constants.Direction dir, string KO) CheckLeadInDirAndKerfOffsetForFrame(Constants.FrameTypes frameType, Constants.Direction cutDirection)
        {
            Constants.Direction leadInDirection = Constants.Direction.CW;
            string kerfOffset = "Center";

            if (frameType == Constants.FrameTypes.Outside)
            {
                if (cutDirection == Constants.Direction.CW)
                    leadInDirection = Constants.Direction.CCW;
                else
                    leadInDirection = Constants.Direction.CW;
            }
            else if (frameType == Constants.FrameTypes.Inside)
            {
                if (cutDirection == Constants.Direction.CW)
                    leadInDirection = Constants.Direction.CW;
                else
                    leadInDirection = Constants.Direction.CCW;
            }

            if (frameType == Constants.FrameTypes.Center)
            {
                kerfOffset = "Center";
            }
            else if (frameType == Constants.FrameTypes.Inside)
            {
                if (cutDirection == Constants.Direction.CW)
                {
                    kerfOffset = "Right";
                }
                else
                {
                    kerfOffset = "Left";
                }
            }
            else
            {
                if (cutDirection == Constants.Direction.CW)
                {
                    kerfOffset = "Left";
                }
                else
                {
                    kerfOffset = "Right";
                }
            }
            return (leadInDirection, kerfOffset);
        }
        
        /// <summary>
        /// Extension on WPF KeyEventArgs that returns the key actually pressed, reading the
        /// matching substitute property when Key only reports System, ImeProcessed or
        /// DeadCharProcessed.
        /// </summary>
        public static System.Windows.Input.Key RealKey(this System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                //Handle system keys (e.g. alt key combinations)
                case System.Windows.Input.Key.System:
                    return e.SystemKey;

                //Handle IME keys (e.g. using non-western keyboard layouts)
                case System.Windows.Input.Key.ImeProcessed:
                    return e.ImeProcessedKey;
                
                //In some cases (e.g. in combination with CTRL) dead chars are sent by the keyboard that are not such. These are marked with 
                //the DeadCharProcessed key. To get the actual pressed key, we have to use the DeadCharProcessedKey property
                case System.Windows.Input.Key.DeadCharProcessed:
                    return e.DeadCharProcessedKey;

                //In all other cases we can savely use the original key
                default:
                    return e.Key;
            }
        }
        
        /* test each lead in out position to ensure they do not collide with other paths */
        public static Data FindSafeLeadPlacement(Data dataEvent, List<Data> data)
        {
            // event_in is the same object as dataEvent, so every rotation below also reorders the
            // caller's event. Each pass, at most one per subevent, moves the first subevent to the
            // end and recalculates leads. It then checks the new first lead-in and last lead-out
            // against every event in data for crossings and for the expected stack level. The
            // first order that passes sets SafeLeadPlacement to true and is returned. If none
            // passes, SafeLeadPlacement is false and dataEvent is returned in the order the last
            // pass left.
            Data event_in = new List<Data>() { dataEvent }.ToList()[0];
            for (int i = 0; i < dataEvent.SubEvents.Count; i++)
            {
                event_in = RecalculateLeadInOut(event_in);
                bool isValid = true;
                
                /* First group check new lead in out lines for intersections */
                Data currData = event_in.SubEvents[0];
                // Lead types other than Arc, TangentLine and PerpLine are not tested and leave
                // isValid true.
                switch (currData.LeadInType)
                {
                    case Constants.LeadType.Arc:
                    {
                        //Check if there is an intersection with any other spline with new lead in
                        Geometry.Arc2D leadArc = new Geometry.Arc2D()
                        {
                            cp = currData.LeadInCent,
                            radius = currData.LeadInDistance,
                            startAngle = Geometry.Angle(1, currData.LeadInCent, currData.LeadInStart),
                            endAngle = Geometry.Angle(1, currData.LeadInCent, new Point(currData.ShadowStartX, currData.ShadowStartY)),
                            angleMeasure = 0
                        };

                        // Only a crossing at the lead's own join with the path, the shadow start,
                        // is allowed; any other crossing rejects this order.
                        isValid = CheckArcLeadInOutIntersections(data, currData.LeadInDir, new Point(currData.ShadowStartX, currData.ShadowStartY), leadArc);

                        /* check that lead in lines up with current stack level */
                        if (isValid == true)
                        {
                            // The stack test uses a horizontal segment from the arc lead's
                            // midpoint (its Bezier evaluated at time 0.5) out to X = 100000. The
                            // crossing count must then fit this event's StackLevel as
                            // CheckLeadInOutStackLevel requires.
                            Point intersectionPoint = GetPointOfCubicBezierCurve(currData.LeadInArcBezierPoints, currData.LeadInStart, 0.5);

                            isValid = CheckLeadInOutStackLevel(new Geometry.Line2D()
                            {
                                p1 = intersectionPoint,
                                p2 = new Point(100000, intersectionPoint.Y)
                            }, data, event_in.StackLevel);
                        }
                        break;
                    }
                    case Constants.LeadType.TangentLine:
                    case Constants.LeadType.PerpLine:
                    {
                        Geometry.Line2D leadLine = new Geometry.Line2D()
                        {
                            p1 = currData.LeadInStart,
                            p2 = new Point(currData.ShadowStartX, currData.ShadowStartY)
                        };
                        
                        isValid = CheckLineLeadInOutIntersections(data, new Point(currData.ShadowStartX, currData.ShadowStartY), leadLine);

                        /* check that lead in lines up with current stack level */
                        if (isValid == true)
                        {
                            // Straight leads use the midpoint of the lead-in start and the shadow
                            // start; for example, (0,0) and (4,2) give (2,1).
                            Point intersectionPoint = new Point((currData.ShadowStartX + currData.LeadInStart.X) / 2, (currData.ShadowStartY + currData.LeadInStart.Y) / 2);

                            isValid = CheckLeadInOutStackLevel(new Geometry.Line2D()
                            {
                                p1 = intersectionPoint,
                                p2 = new Point(100000, intersectionPoint.Y)
                            }, data, event_in.StackLevel);
                        }
                        break;
                    }
                }

                /* only test intersections and stack level if first valid already */
                if (isValid == true)
                {
                    /* Test the last events lead out line */
                    currData = event_in.SubEvents[event_in.SubEvents.Count - 1];
                    // The last subevent's lead-out gets the same two tests, with the shadow end as
                    // the allowed join and the lead-out Bezier starting from the shadow end.
                    switch (currData.LeadOutType)
                    {
                        case Constants.LeadType.Arc:
                        {
                            //Check if there is an intersection with any other spline with new lead out
                            Geometry.Arc2D leadArc = new Geometry.Arc2D()
                            {
                                cp = currData.LeadOutCent,
                                radius = currData.LeadOutDistance,
                                startAngle = Geometry.Angle(1, currData.LeadOutCent, new Point(currData.ShadowEndX, currData.ShadowEndY)),
                                endAngle = Geometry.Angle(1, currData.LeadOutCent, currData.LeadOutEnd),
                                angleMeasure = 0
                            };

                            isValid = CheckArcLeadInOutIntersections(data, currData.LeadOutDir, new Point(currData.ShadowEndX, currData.ShadowEndY), leadArc);

                            /* check that lead out lines up with current stack level */
                            if (isValid == true)
                            {
                                Point intersectionPoint = GetPointOfCubicBezierCurve(currData.LeadOutArcBezierPoints, new Point(currData.ShadowEndX, currData.ShadowEndY), 0.5);

                                isValid = CheckLeadInOutStackLevel(new Geometry.Line2D()
                                {
                                    p1 = intersectionPoint,
                                    p2 = new Point(100000, intersectionPoint.Y)
                                }, data, event_in.StackLevel);
                            }

                            break;
                        }
                        case Constants.LeadType.TangentLine:
                        case Constants.LeadType.PerpLine:
                        {
                            Geometry.Line2D leadLine = new Geometry.Line2D()
                            {
                                p1 = new Point(currData.ShadowEndX, currData.ShadowEndY),
                                p2 = currData.LeadOutEnd
                            };

                            isValid = CheckLineLeadInOutIntersections(data, new Point(currData.ShadowEndX, currData.ShadowEndY), leadLine);

                            /* check that lead out lines up with current stack level */
                            if (isValid == true)
                            {
                                Point intersectionPoint = new Point((currData.ShadowEndX + currData.LeadOutEnd.X) / 2, (currData.ShadowEndY + currData.LeadOutEnd.Y) / 2);

                                isValid = CheckLeadInOutStackLevel(new Geometry.Line2D()
                                {
                                    p1 = intersectionPoint,
                                    p2 = new Point(100000, intersectionPoint.Y)
                                }, data, event_in.StackLevel);
                            }
                            break;
                        }
                    }
                }
                
                // isValid is still true when neither end has an Arc or straight lead, so such an
                // order is accepted on the first pass.
                if (isValid == true)
                {
                    dataEvent.SafeLeadPlacement = isValid;
                    return event_in;
                }
            }
            dataEvent.SafeLeadPlacement = false;
            return dataEvent;
        }

        /// <summary>
        /// Clears the lead type and distance on the first and last subevents, then rotates the
        /// order by one, [A, B, C] becoming [B, C, A'], where A' is a clone of A.
        /// LeadInOut.CalculateLeadInOutUnmodifiable then computes leads for the new ends, and its
        /// result is returned. Clearing first keeps old leads off subevents that are no longer at
        /// an end. At least one subevent is required.
        /// </summary>
        public static Data RecalculateLeadInOut(Data unmodEvent)
        {
            unmodEvent.SubEvents[0].LeadInType = Constants.LeadType.None;
            unmodEvent.SubEvents[0].LeadOutType = Constants.LeadType.None;
            unmodEvent.SubEvents[unmodEvent.SubEvents.Count - 1].LeadInType = Constants.LeadType.None;
            unmodEvent.SubEvents[unmodEvent.SubEvents.Count - 1].LeadOutType = Constants.LeadType.None;
            unmodEvent.SubEvents[0].LeadInDistance = 0;
            unmodEvent.SubEvents[0].LeadOutDistance = 0;
            unmodEvent.SubEvents[unmodEvent.SubEvents.Count - 1].LeadInDistance = 0;
            unmodEvent.SubEvents[unmodEvent.SubEvents.Count - 1].LeadOutDistance = 0;

            /* move first subevent to last */
            Data firstSubEventTemp = unmodEvent.SubEvents[0].Clone();
            unmodEvent.SubEvents.RemoveAt(0);
            unmodEvent.SubEvents.Add(firstSubEventTemp);

            /* recalculate leads with new subevent order */
            unmodEvent = LeadInOut.CalculateLeadInOutUnmodifiable(unmodEvent);

            return unmodEvent;
        }

        /* Detect if leadArc intersects with any event EXCEPT the arc at startArc */
        private static bool CheckArcLeadInOutIntersections(List<Data> data, Constants.Direction leadDir, Point leadPoint, Geometry.Arc2D leadArc)
        {
            /* Check for intersections of potential leads with all other splines */
            for (int j = 0; j < data.Count; j++)
            {
                /* Return list of intersection points with the event */
                List<(int UID, Point intPoint)> intersections = Geometry.CalculateIntersectionsBetweenArcAndEvent(leadArc, leadDir, data[j], j);

                /* Check all intersections with this spline */
                for (int k = 0; k < intersections.Count; k++)
                {
                    /* if the intPoint is not the startpoint or endpoint of the lead then there is an intersection */
                    if (!Geometry.PointsEqual(intersections[k].intPoint, leadPoint, 0.0001))
                    {
                        // The 0.0001 tolerance lets the arc touch its own path at leadPoint. An
                        // intersection anywhere else, with any event in data, including the one
                        // the lead belongs to, makes the placement invalid.
                        return false;
                    }
                }
            }

            return true;
        }

        /* Detect if leadLine intersects with any event EXCEPT at the lead point */
        private static bool CheckLineLeadInOutIntersections(List<Data> data, Point leadPoint, Geometry.Line2D leadLine)
        {
            /* Check for intersections of potential leads with all other splines */
            for (int j = 0; j < data.Count; j++)
            {
                /* Return list of intersection points with the event */
                List<Geometry.Intersection> intersections = Geometry.CalculateIntersectionsBetweenLineAndEvent(leadLine, data[j], j, -1);

                /* Check all intersections with this spline */
                for (int k = 0; k < intersections.Count; k++)
                {
                    /* if the intPoint is not the startpoint or endpoint of the lead then there is an intersection */
                    if (!Geometry.PointsEqual(intersections[k].Point, leadPoint, 0.0001))
                    {
                        // Same rule as for arc leads: only crossings within 0.0001 of leadPoint
                        // are allowed.
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Compares the crossing count from DXF.CalculateStackLevel with the event's stack level,
        /// using parity rules that depend on the shared DXFSheetIncluded flag. With a sheet, an
        /// even level needs level + 1 crossings and an odd level needs exactly level. Without a
        /// sheet, an even level needs level and an odd level needs level + 1. Example: level 2
        /// needs 3 with a sheet and 2 without; level 1 needs 1 with a sheet and 2 without.
        /// </summary>
        private static bool CheckLeadInOutStackLevel(Geometry.Line2D line, List<Data> data, int unmodStackLevel)
        {
            int numIntersect = DXF.CalculateStackLevel(line, data);

            /* check that lead in lines up with current stack level - even or uneven */
            if (MainWindow.mainWindow.Context.DXFSheetIncluded == true)
            {
                if (unmodStackLevel % 2 == 0)
                {
                    if (numIntersect != unmodStackLevel + 1)
                    {
                        return false;
                    }
                }
                else
                {
                    if (numIntersect != unmodStackLevel)
                    {
                        return false;
                    }
                }

            }
            else
            {
                if (unmodStackLevel % 2 == 0)
                {
                    if (numIntersect != unmodStackLevel)
                    {
                        return false;
                    }
                }
                else
                {
                    if (numIntersect != unmodStackLevel + 1)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only events with a positive overcut distance have their OverCutEvent changed; its
        /// lead-in type and distance are reset.
        /// </summary>
        public static void RemoveLeadInFromOverCutEvent(Data currData)
        {
            if (currData.OverCutDistance > 0)
            {
                /* Clear overcut events leadin if lead is exceeding stack level - this is done after so group events are not affected by it */
                currData.OverCutEvent.LeadInType = Constants.LeadType.None;
                currData.OverCutEvent.LeadInDistance = 0;
            }
        }

        /// <summary>
        /// Builds a throwaway Data carrying only the event range and reuses GetPointsFromDataSet on
        /// a new list copied from the shared DataSet. Only top-level events and collapsed groups'
        /// subevents in startEvent..endEvent are checked, and the method returns true as soon as
        /// one has a positive OverCutDistance.
        /// </summary>
        public static bool DataWillContainOvercutEvents(int startEvent, int endEvent)
        {
            /* Get a subset of events to check for overcut */
            Data currData = new Data();
            currData.StartEvent = startEvent;
            currData.EndEvent = endEvent;
            List<Data> data = HelperFunctions.GetPointsFromDataSet(currData, MainWindow.mainWindow.Context.DataSet.ToList());
            
            for (int i = 0; i < data.Count; i++)
            {
                /* Return true if overcut distance is greater than 0 */
                if (data[i].OverCutDistance > 0)
                    return true;
            }

            /* Return false if no overcut events present */
            return false;
        }
    }
}
