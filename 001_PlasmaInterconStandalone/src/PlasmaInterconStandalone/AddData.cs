/*
 * Builds the Data records for a cutting program's events (header, rapid, line, arc, circular and
 * rectangular frames, repeat, rotate, mirror and imported shapes) from the settings in a menu view
 * model. Each Add method reads either the menu passed to it or the one held by
 * MainWindow.mainWindow. It resolves incremental versus absolute coordinates against the position
 * returned by HelperFunctions.GetCurrentPosition, copies feedrate, kerf and lead settings, and
 * checks the menu's UID against the list. The line, arc and frame builders then attach an overcut,
 * recompute lead-in and lead-out, and move the preceding rapid's shadow end onto the new cut's
 * start. The line and arc builders can also rewrite another event in the list when a connecting
 * radius joins the two. The repeat, rotate, mirror and import builders fill SubEvents first,
 * because SetSubProgramStartAndEnd derives the event's start and end points from that list.
 */
using System.Windows;
using System.Collections.Generic;
using Windows = System.Windows;
using System;

using PlasmaInterconStandalone.ViewModel;
using static PlasmaInterconStandalone.Constants;
using PlasmaInterconStandalone.View;
using Shape = PlasmaInterconStandalone.Data.Shape;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Stateless set of static builders; every method returns a new Data and none keeps state
    /// between calls, but several write into the list or into the Data objects they are given.
    /// </summary>
    class AddData
    {
        /// <summary>
        /// Header event built only from the header menu; data must hold at least one entry because
        /// the MaxUID is read from data[0].
        /// </summary>
        public static Data AddHeaderData(List<Data> data)
        {
            Data currData = new Data();
            HeaderMenuViewModel headerMenu = MainWindow.mainWindow.GetHeaderMenu();
            currData.Type = Shape.Header;
            // JobName and FileName both take the menu's job name before the extension check, so
            // only FileName ever gets the suffix; JobName must not be null or the Contains call
            // throws.
            currData.JobName = currData.FileName = headerMenu.JobName;
            // The test is Contains, not EndsWith, so the suffix is skipped whenever the text
            // appears anywhere: "Part1" becomes "Part1.icp", while "a.icp.old" is left as it is.
            if (!currData.FileName.Contains(".icp"))
            {
                currData.FileName += ".icp";
            }
            currData.PostComment = "--- Header ---";
            currData.ProgrammerName = headerMenu.ProgrammerName;
            currData.ProgramDescription = headerMenu.ProgramDescription;
            currData.DateCreated = headerMenu.DateCreated;
            currData.MaxGroupNumber = headerMenu.MaxGroupNumber;
            // The menu's UID is passed through UndoRedo.ValidateUID together with the current
            // list, and the value it returns is what gets stored.
            currData.UID = UndoRedo.ValidateUID(data, headerMenu.UID);
            // MaxUID is carried over from the first element of the list rather than computed here.
            currData.MaxUID = data[0].MaxUID;
            currData.EventNumber = 1;
            return currData;
        }

        /// <summary>
        /// Builds a rapid traverse; a caller may pass a menu view model so the event can be rebuilt
        /// without reading the one shown in the main window.
        /// </summary>
        public static Data AddRapidData(List<Data> data, int currEvent, RapidMenuViewModel passedMenu = null)
        {
            Data currData = new Data();
            RapidMenuViewModel rapidMenu;
            if (passedMenu == null)
            {
                rapidMenu = MainWindow.mainWindow.GetRapidMenu();
            }
            else
            {
                rapidMenu = passedMenu;
            }

            // The rapid starts wherever the program stands at currEvent; plain and shadow
            // coordinates are given the same values here.
            Point startPoint = HelperFunctions.GetCurrentPosition(data, currEvent);
            currData.StartX = currData.ShadowStartX = startPoint.X;
            currData.StartY = currData.ShadowStartY = startPoint.Y;
            currData.Type = Shape.Rapid;
            currData.PostComment = "--- Rapid Traverse ---";

            // Incremental X adds the menu value to the start: start X 2 with RapidEndX 5 gives
            // EndX 7 and IncrementX 5; absolute gives EndX 5 and stores the fixed value 100000 in
            // IncrementX instead of a delta.
            if (rapidMenu.XInc) 
            {
                currData.EndX = currData.ShadowEndX = currData.ShadowStartX + Geometry.ConvertWithinRoundoff(rapidMenu.RapidEndX);
                currData.IncrementX = Geometry.ConvertWithinRoundoff(rapidMenu.RapidEndX);
            }
            else
            {
                currData.EndX = currData.ShadowEndX = Geometry.ConvertWithinRoundoff(rapidMenu.RapidEndX);
                currData.IncrementX = 100000;
            }

            // Y follows the same rule as X, using the start Y and its own incremental flag.
            if (rapidMenu.YInc) 
            {
                currData.EndY = currData.ShadowEndY = currData.ShadowStartY + Geometry.ConvertWithinRoundoff(rapidMenu.RapidEndY);
                currData.IncrementY = Geometry.ConvertWithinRoundoff(rapidMenu.RapidEndY);
            }
            else
            {
                currData.EndY = currData.ShadowEndY = Geometry.ConvertWithinRoundoff(rapidMenu.RapidEndY);
                currData.IncrementY = 100000;
            }

            // Angle and length are copied from the menu after rounding, not derived from the
            // endpoints as the line builder does.
            currData.Angle = Geometry.ConvertWithinRoundoff(rapidMenu.RapidAng);
            currData.Length = Geometry.ConvertWithinRoundoff(rapidMenu.RapidLength);

            // Incremental rotation adds to the rotational value before currEvent: previous 30 plus
            // menu 15 gives RotDecDegrees 45 and IncrementA 15; in this branch the degree, minute
            // and second fields are not set.
            if (rapidMenu.AInc)
            {
                currData.RotDecDegrees = HelperFunctions.GetPreviousRotationalValue(data, currEvent) + rapidMenu.RotDecDegrees;
                currData.IncrementA = rapidMenu.RotDecDegrees;
            }
            else 
            {
                // Absolute rotation copies all four rotation fields from the menu, and IncrementA
                // gets 100000 as in the absolute X and Y branches.
                currData.RotDegrees = rapidMenu.RotDegrees;
                currData.RotMinutes = rapidMenu.RotMinutes;
                currData.RotSeconds = rapidMenu.RotSeconds;
                currData.RotDecDegrees = rapidMenu.RotDecDegrees;
                currData.IncrementA = 100000;
            }

            currData.GroupNumber = rapidMenu.GroupNumber;
            currData.UID = UndoRedo.ValidateUID(data, rapidMenu.UID);

            return currData;
        }

        /// <summary>
        /// Builds a line, links it to neighbouring events through connecting radii, adds any
        /// overcut and lead geometry, and may move the end of a preceding rapid.
        /// </summary>
        public static Data AddLineData(List<Data> data, int currEvent, LineMenuViewModel passedMenu = null)
        {
            // The last positional event is fetched before anything is built; it is used later both
            // for the incoming connecting radius and for the rapid adjustment.
            Data prevData = HelperFunctions.GetLastPositionEvent(data, currEvent);
            Data currData = new Data();
            LineMenuViewModel lineMenu;

            if (passedMenu == null)
            {
                lineMenu = MainWindow.mainWindow.GetLineMenu();
            }
            else
            {
                lineMenu = passedMenu;
            }
            // Start comes from the current position; each end coordinate is either added to the
            // start (incremental, delta kept in IncrementX or IncrementY) or taken as given
            // (absolute, 100000 stored).
            Point startPoint = HelperFunctions.GetCurrentPosition(data, currEvent);
            currData.ShadowStartX = currData.StartX = startPoint.X;
            currData.ShadowStartY = currData.StartY = startPoint.Y;
            currData.Type = Shape.Line;
            currData.PostComment = "--- Line ---";

            if (lineMenu.XInc) 
            {
                currData.ShadowEndX = currData.EndX = currData.ShadowStartX + Geometry.ConvertWithinRoundoff(lineMenu.LineEndX);
                currData.IncrementX = Geometry.ConvertWithinRoundoff(lineMenu.LineEndX);
            }
            else
            {
                currData.ShadowEndX = currData.EndX = Geometry.ConvertWithinRoundoff(lineMenu.LineEndX);
                currData.IncrementX = 100000;
            }

            if (lineMenu.YInc) 
            {
                currData.ShadowEndY = currData.EndY = currData.ShadowStartY + Geometry.ConvertWithinRoundoff(lineMenu.LineEndY);
                currData.IncrementY = Geometry.ConvertWithinRoundoff(lineMenu.LineEndY);
            }
            else
            {
                currData.ShadowEndY = currData.EndY = Geometry.ConvertWithinRoundoff(lineMenu.LineEndY);
                currData.IncrementY = 100000;
            }

            // Length and angle are computed from the shadow endpoints set just above, so they
            // already include any incremental offsets.
            currData.Length = Geometry.LineLength(currData.ShadowStartX, currData.ShadowStartY, currData.ShadowEndX, currData.ShadowEndY);
            currData.Angle = Geometry.Angle(1, new Point(currData.ShadowStartX, currData.ShadowStartY), new Point(currData.ShadowEndX, currData.ShadowEndY));
            // ConnRadTo is an event number, not a list index; it is converted to an index below
            // before use.
            currData.ConnRad = Geometry.ConvertWithinRoundoff(lineMenu.LineConnectRadius);
            currData.ConnRadTo = lineMenu.ConnectToEvent;

            currData.FeedrateOverridePercentage = lineMenu.FeedrateOverridePercent;

            currData.LeadInType = lineMenu.LeadInType;
            currData.LeadInDir = lineMenu.LeadInDir;
            currData.LeadInDistance = Geometry.ConvertWithinRoundoff(lineMenu.LeadInLengthOrRadius);

            currData.LeadOutType = lineMenu.LeadOutType;
            currData.LeadOutDir = lineMenu.LeadOutDir;
            currData.LeadOutDistance = Geometry.ConvertWithinRoundoff(lineMenu.LeadOutLengthOrRadius);

            currData.KerfOff = lineMenu.KerfOff;
            // Rotation follows the same incremental/absolute rule as the rapid: the delta is added
            // to the previous rotational value, or the four absolute fields are copied.
            if (lineMenu.AInc)
            {
                currData.RotDecDegrees = HelperFunctions.GetPreviousRotationalValue(data, currEvent) + lineMenu.RotDecDegrees;
                currData.IncrementA = lineMenu.RotDecDegrees;
            }
            else
            {
                currData.RotDegrees = lineMenu.RotDegrees;
                currData.RotMinutes = lineMenu.RotMinutes;
                currData.RotSeconds = lineMenu.RotSeconds;
                currData.RotDecDegrees = lineMenu.RotDecDegrees;
                currData.IncrementA = 100000;
            }
            
            currData.GroupNumber = lineMenu.GroupNumber;
            currData.UID = UndoRedo.ValidateUID(data, lineMenu.UID);

            // If the previous positional event carries a connecting radius, that radius is applied
            // between it and this line; event 0 is excluded so the first event never looks back.
            if (currEvent != 0 && prevData.ConnRad != 0)
            {
                ConnectRadius.ApplyConnectingRadiusFromLine(currData, prevData);
            }
            // Outgoing connecting radius: it is used only when a radius is set and the target
            // event number resolves to a UID other than -1.
            if (currData.ConnRad != 0 && HelperFunctions.GetUIDFromEventNumber(data, currData.ConnRadTo) != -1) // If you are creating a connecting radius
            {
                // The target must touch this line within Geometry.Roundoff, either its start at
                // this line's end or its end at this line's start; otherwise nothing is connected
                // and the target is left untouched.
                if (Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowStartX, data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowStartY),
                    new Point(currData.ShadowEndX, currData.ShadowEndY), Geometry.Roundoff) ||
                    Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowEndX, data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowEndY),
                    new Point(currData.ShadowStartX, currData.ShadowStartY), Geometry.Roundoff)) // if the point it's connecting to does connect
                {
                    // The same event-number lookup is repeated in the condition above; this index
                    // is the one used for every write into the list below.
                    int indexOfConnectingFromEvent = HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo);

                    // Only Line and Arc targets get the radius applied; for any other type the
                    // lead recalculation below still runs.
                    if (data[indexOfConnectingFromEvent].Type == Shape.Line)
                    {
                        ConnectRadius.ApplyConnectingRadiusFromLine(data[indexOfConnectingFromEvent], currData);
                    }
                    else if (data[indexOfConnectingFromEvent].Type == Shape.Arc)
                    {
                        ConnectRadius.ApplyConnectingRadiusFromArc(data[indexOfConnectingFromEvent], currData);
                    }
                    
                    // The target's leads are recomputed and the result is written back into the
                    // list, because the radius may have changed its geometry; this line's lead-out
                    // is then recomputed with the radius-aware routine.
                    data[indexOfConnectingFromEvent] = LeadInOut.CalculateLeadInOut(data[indexOfConnectingFromEvent]);
                    currData = LeadInOut.CalculateLeadOutConnRad(currData);

                    // A rapid just before the target is passed, with the target's index, to
                    // AdjustRapid, since the target was just recomputed; index 0 is skipped
                    // because there is nothing before it.
                    if (indexOfConnectingFromEvent > 0 && data[indexOfConnectingFromEvent - 1].Type == Shape.Rapid)
                    {
                        HelperFunctions.AdjustRapid(data, indexOfConnectingFromEvent - 1, indexOfConnectingFromEvent);
                    }
                }
            }

            // Overcut is taken from the menu only after the connecting-radius work, so the overcut
            // is built from the updated neighbours.
            currData.OverCutDistance = lineMenu.OverCutDistance; // Get distance for overcut
            if (currData.OverCutDistance > 0) // If there is a overcut
            {
                // Walks back from currEvent to the nearest Rapid, Header, Circ or Rect and builds
                // the overcut from the event just after it; with [Header, Rapid, LineA] and
                // currEvent 2 the loop stops at index 1 and uses LineA. If nothing matches down to
                // index 0, no overcut is set.
                for (int i = currEvent; i >= 0; i--) // go backwards and find nearest boundary or start of program
                {
                    if (data[i].Type == Shape.Rapid || data[i].Type == Shape.Header || 
                        data[i].Type == Shape.Circ || data[i].Type == Shape.Rect)
                    {
                        // The overcut event receives this line's lead-out settings, so the cut
                        // leaves from the end of the overcut rather than from the line itself.
                        currData.OverCutEvent = LeadInOut.CreateOverCutEvent(data[i + 1], currData.OverCutDistance);
                        currData.OverCutEvent.LeadOutType = currData.LeadOutType;
                        currData.OverCutEvent.LeadOutDir = currData.LeadOutDir;
                        currData.OverCutEvent.LeadOutDistance = currData.LeadOutDistance;

                        break;
                    }
                }
            }

            // Leads are computed only after the overcut exists; the returned Data replaces
            // currData, and the lead-in is then removed from the overcut event.
            currData = LeadInOut.CalculateLeadInOut(currData);

            // reshape overcut lead ins
            HelperFunctions.RemoveLeadInFromOverCutEvent(currData);

            // When the previous positional event is a rapid and a real lead-in exists, only the
            // rapid's shadow end is moved to the lead-in start; its programmed EndX and EndY are
            // left as they were.
            if (currEvent > 0 && prevData.Type == Shape.Rapid && currData.LeadInDistance > 0 && currData.LeadInType != LeadType.None)
            {
                prevData.ShadowEndX = currData.LeadInStart.X;
                prevData.ShadowEndY = currData.LeadInStart.Y;
            }
            return currData;
        }

        /// <summary>
        /// Builds an arc by the same steps as AddLineData, with a centre, a midpoint, radius and
        /// direction in place of a computed length and angle.
        /// </summary>
        public static Data AddArcData(List<Data> data, int currEvent, ArcMenuViewModel passedMenu = null)
        {
            Data prevData = HelperFunctions.GetLastPositionEvent(data, currEvent);
            Data currData = new Data();
            ArcMenuViewModel arcMenu;

            if (passedMenu == null)
            {
                arcMenu = MainWindow.mainWindow.GetArcMenu();
            }
            else
            {
                arcMenu = passedMenu;
            }
            Point startPoint = HelperFunctions.GetCurrentPosition(data, currEvent);
            currData.ShadowStartX = currData.StartX = startPoint.X;
            currData.ShadowStartY = currData.StartY = startPoint.Y;
            currData.Type = Shape.Arc;
            // The direction text from the menu is written raw into the comment, then converted
            // separately into CutDir below.
            currData.PostComment = "--- Arc " + arcMenu.ArcDir + " ---";

            // ArcType records which menu cycle the arc was entered in, so later code knows which
            // of the centre, midpoint, radius and angle inputs defined it.
            currData.ArcType = arcMenu.MenuCycle;
            // End X and Y use the incremental/absolute rule relative to the start point, with
            // 100000 stored for absolute values.
            if (arcMenu.EndXInc)
            {
                currData.ShadowEndX = currData.EndX = currData.ShadowStartX + Geometry.ConvertWithinRoundoff(arcMenu.ArcEndX);
                currData.IncrementX = Geometry.ConvertWithinRoundoff(arcMenu.ArcEndX);
            }
            else
            {
                currData.ShadowEndX = currData.EndX = Geometry.ConvertWithinRoundoff(arcMenu.ArcEndX);
                currData.IncrementX = 100000;
            }

            if (arcMenu.EndYInc)
            {
                currData.ShadowEndY = currData.EndY = currData.ShadowStartY + Geometry.ConvertWithinRoundoff(arcMenu.ArcEndY);
                currData.IncrementY = Geometry.ConvertWithinRoundoff(arcMenu.ArcEndY);
            }
            else
            {
                currData.ShadowEndY = currData.EndY = Geometry.ConvertWithinRoundoff(arcMenu.ArcEndY);
                currData.IncrementY = 100000;
            }

            // Incremental centre and midpoint offsets are measured from the arc's start, not its
            // end: start X 10 with ArcCentX -10 gives ArcCentX 0 and IncrementCentX -10.
            if (arcMenu.CentXInc)
            {
                currData.ArcCentX = currData.ShadowStartX + Geometry.ConvertWithinRoundoff(arcMenu.ArcCentX);
                currData.IncrementCentX = Geometry.ConvertWithinRoundoff(arcMenu.ArcCentX);
            }
            else
            {
                currData.ArcCentX = Geometry.ConvertWithinRoundoff(arcMenu.ArcCentX);
                currData.IncrementCentX = 100000;
            }

            if (arcMenu.CentYInc)
            {
                currData.ArcCentY = currData.ShadowStartY + Geometry.ConvertWithinRoundoff(arcMenu.ArcCentY);
                currData.IncrementCentY = Geometry.ConvertWithinRoundoff(arcMenu.ArcCentY);
            }
            else
            {
                currData.ArcCentY = Geometry.ConvertWithinRoundoff(arcMenu.ArcCentY);
                currData.IncrementCentY = 100000;
            }

            if (arcMenu.MidXInc)
            {
                currData.ArcMidX = currData.ShadowStartX + Geometry.ConvertWithinRoundoff(arcMenu.ArcMidX);
                currData.IncrementMidX = Geometry.ConvertWithinRoundoff(arcMenu.ArcMidX);
            }
            else
            {
                currData.ArcMidX = Geometry.ConvertWithinRoundoff(arcMenu.ArcMidX);
                currData.IncrementMidX = 100000;
            }

            if (arcMenu.MidYInc)
            {
                currData.ArcMidY = currData.ShadowStartY + Geometry.ConvertWithinRoundoff(arcMenu.ArcMidY);
                currData.IncrementMidY = Geometry.ConvertWithinRoundoff(arcMenu.ArcMidY);
            }
            else
            {
                currData.ArcMidY = Geometry.ConvertWithinRoundoff(arcMenu.ArcMidY);
                currData.IncrementMidY = 100000;
            }

            // Angle and radius are stored from the menu after rounding; nothing here checks them
            // against the endpoints or the centre.
            currData.ArcAngle = Geometry.ConvertWithinRoundoff(arcMenu.ArcAngle);
            currData.ArcRad = Geometry.ConvertWithinRoundoff(arcMenu.ArcRad);
            currData.CutDir = Constants.StringToDirection(arcMenu.ArcDir);

            currData.ConnRad = Geometry.ConvertWithinRoundoff(arcMenu.ArcConnRad);
            currData.ConnRadTo = arcMenu.ConnectToEvent;
            currData.ArcAngleLess = arcMenu.ArcAngleLess;

            currData.FeedrateOverridePercentage = arcMenu.FeedrateOverridePercent;

            currData.LeadInType = arcMenu.LeadInType;
            currData.LeadInDir = arcMenu.LeadInDir;
            currData.LeadInDistance = Geometry.ConvertWithinRoundoff(arcMenu.LeadInLengthOrRadius);

            currData.LeadOutType = arcMenu.LeadOutType;
            currData.LeadOutDir = arcMenu.LeadOutDir;
            currData.LeadOutDistance = Geometry.ConvertWithinRoundoff(arcMenu.LeadOutLengthOrRadius);

            currData.KerfOff = arcMenu.KerfOff;

            currData.GroupNumber = arcMenu.GroupNumber;
            // Bezier points for drawing are taken from the menu as they are, unlike the circular
            // frame, which computes its own.
            currData.EventBezierPoints = arcMenu.ArcBezierPoints;
            currData.UID = UndoRedo.ValidateUID(data, arcMenu.UID);

            // Overcut distance is read here, but the overcut itself is built only after the
            // connecting-radius step below.
            currData.OverCutDistance = arcMenu.OverCutDistance; // Get distance for overcut
            // Unlike the line builder, there is no currEvent guard here, so an incoming radius is
            // applied whenever the last positional event has one.
            if (prevData.ConnRad != 0) // If you are creating a connecting radius
            {
                ConnectRadius.ApplyConnectingRadiusFromArc(currData, prevData);
            }
            // Outgoing connecting radius, handled the same way as in AddLineData: the target must
            // exist and touch this arc at one end within Geometry.Roundoff.
            if (currData.ConnRad != 0 && HelperFunctions.GetUIDFromEventNumber(data, currData.ConnRadTo) != -1) // If you are creating a connecting radius
            {
                if (Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowStartX, data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowStartY),
                    new Point(currData.ShadowEndX, currData.ShadowEndY), Geometry.Roundoff) ||
                    Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowEndX, data[HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo)].ShadowEndY),
                    new Point(currData.ShadowStartX, currData.ShadowStartY), Geometry.Roundoff)) // if the point it's connecting to does connect
                {
                    int indexOfConnectingFromEvent = HelperFunctions.GetIndexFromEventNumber(data, currData.ConnRadTo);

                    if (data[indexOfConnectingFromEvent].Type == Shape.Line)
                    {
                        ConnectRadius.ApplyConnectingRadiusFromLine(data[indexOfConnectingFromEvent], currData);
                    }
                    else if (data[indexOfConnectingFromEvent].Type == Shape.Arc)
                    {
                        ConnectRadius.ApplyConnectingRadiusFromArc(data[indexOfConnectingFromEvent], currData);
                    }
                    // The target's recomputed leads are written back into the list, and this arc's
                    // lead-out is recomputed with the connecting radius taken into account.
                    data[indexOfConnectingFromEvent] = LeadInOut.CalculateLeadInOut(data[indexOfConnectingFromEvent]);
                    currData = LeadInOut.CalculateLeadOutConnRad(currData);

                    if (indexOfConnectingFromEvent > 0 && data[indexOfConnectingFromEvent - 1].Type == Shape.Rapid)
                    {
                        HelperFunctions.AdjustRapid(data, indexOfConnectingFromEvent - 1, indexOfConnectingFromEvent);
                    }
                }
            }

            // Overcut source is the first event after the nearest earlier Rapid, Header, Circ or
            // Rect, exactly as for lines.
            if (currData.OverCutDistance > 0) // If there is a overcut
            {
                for (int i = currEvent; i >= 0; i--) // go backwards and find nearest boundary or start of program
                {
                    if (data[i].Type == Shape.Rapid || data[i].Type == Shape.Header ||
                        data[i].Type == Shape.Circ || data[i].Type == Shape.Rect)
                    {
                        currData.OverCutEvent = LeadInOut.CreateOverCutEvent(data[i + 1], currData.OverCutDistance);
                        currData.OverCutEvent.LeadOutType = currData.LeadOutType;
                        currData.OverCutEvent.LeadOutDir = currData.LeadOutDir;
                        currData.OverCutEvent.LeadOutDistance = currData.LeadOutDistance;

                        break;
                    }
                }
            }

            currData = LeadInOut.CalculateLeadInOut(currData);

            // reshape overcut lead ins
            HelperFunctions.RemoveLeadInFromOverCutEvent(currData);

            // set end of rapid point to end of lead in
            if (currEvent > 0 && prevData.Type == Shape.Rapid && currData.LeadInDistance > 0 && currData.LeadInType != LeadType.None)
            {
                prevData.ShadowEndX = currData.LeadInStart.X;
                prevData.ShadowEndY = currData.LeadInStart.Y;
            }
            return currData;
        }

        /// <summary>
        /// Builds a full circular frame whose start and end coincide; marking frames are reduced to
        /// their centre point with no leads.
        /// </summary>
        public static Data AddCircData(List<Data> data, int currEvent, CircFrameViewModel passedMenu = null)
        {
            Data prevData = HelperFunctions.GetLastPositionEvent(data, currEvent);
            Data currData = new Data();
            CircFrameViewModel circMenu;
            if (passedMenu == null)
            {
                circMenu = MainWindow.mainWindow.GetCircMenu();
            }
            else
            {
                circMenu = passedMenu;
            }

            currData.Type = Shape.Circ;
            currData.PostComment = "--- " + circMenu.FrameTypeScreen + " Frame ---";

            currData.FrameType = circMenu.FrameType;
            // Only the centre can be incremental, relative to the current position; the start
            // point is always absolute.
            Point startPoint = HelperFunctions.GetCurrentPosition(data, currEvent);
            if (circMenu.XInc)
            {
                currData.CircFrameCentX = startPoint.X + Geometry.ConvertWithinRoundoff(circMenu.CircFrameCentPosX);
                currData.IncrementCentX = Geometry.ConvertWithinRoundoff(circMenu.CircFrameCentPosX);
            }
            else
            {
                currData.CircFrameCentX = Geometry.ConvertWithinRoundoff(circMenu.CircFrameCentPosX);
                currData.IncrementCentX = 100000;
            }

            if (circMenu.YInc)
            {
                currData.CircFrameCentY = startPoint.Y + Geometry.ConvertWithinRoundoff(circMenu.CircFrameCentPosY);
                currData.IncrementCentY = Geometry.ConvertWithinRoundoff(circMenu.CircFrameCentPosY);
            }
            else 
            {
                currData.CircFrameCentY = Geometry.ConvertWithinRoundoff(circMenu.CircFrameCentPosY);
                currData.IncrementCentY = 100000;
            }

            currData.StartX = currData.ShadowStartX = Geometry.ConvertWithinRoundoff(circMenu.CircFrameStartX);
            currData.StartY = currData.ShadowStartY = Geometry.ConvertWithinRoundoff(circMenu.CircFrameStartY);
            // End equals start because the frame is a closed loop.
            currData.EndX = currData.ShadowEndX = currData.StartX;
            currData.EndY = currData.ShadowEndY = currData.StartY;
            currData.CircFrameDia = Geometry.ConvertWithinRoundoff(circMenu.CircFrameDia);
            currData.CutDir = Constants.StringToDirection(circMenu.CutDir);

            currData.FeedrateOverridePercentage = circMenu.FeedrateOverridePercent;

            currData.LeadInType = circMenu.LeadInType;
            currData.LeadInDir = circMenu.LeadInDir;
            currData.LeadInDistance = Geometry.ConvertWithinRoundoff(circMenu.LeadInLengthOrRadius);

            currData.LeadOutType = circMenu.LeadOutType;
            currData.LeadOutDir = circMenu.LeadOutDir;
            currData.LeadOutDistance = Geometry.ConvertWithinRoundoff(circMenu.LeadOutLengthOrRadius);

            currData.OverCutDistance = circMenu.OverCutDistance;

            currData.KerfOff = circMenu.KerfOff;

            currData.GroupNumber = circMenu.GroupNumber;
            currData.UID = UndoRedo.ValidateUID(data, circMenu.UID);

            // A marking frame starts and ends at its centre, with both leads set to None and the
            // kerf set to "Center", whatever the menu holds.
            if (currData.FrameType == Constants.FrameTypes.Marking)
            {
                currData.StartX = currData.ShadowStartX = currData.EndX = currData.ShadowEndX = currData.CircFrameCentX;
                currData.StartY = currData.ShadowStartY = currData.EndY = currData.ShadowEndY = currData.CircFrameCentY;

                currData.LeadInType = Constants.LeadType.None;
                currData.LeadOutType = Constants.LeadType.None;
                currData.KerfOff = "Center";
            }
            // Curve points use half the diameter as the radius and a 360-degree sweep: diameter 4
            // gives radius 2.
            currData.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(currData.CircFrameCentX, currData.CircFrameCentY),
                new Point(currData.StartX, currData.StartY), new Point(currData.EndX, currData.EndY), currData.CircFrameDia / 2, 360, false);

            // The overcut is built from this frame itself, not by searching back through the list
            // as lines and arcs do.
            if (currData.OverCutDistance > 0)
            {
                currData.OverCutEvent = LeadInOut.CreateOverCutEvent(currData, currData.OverCutDistance);
                currData.OverCutEvent.LeadOutType = currData.LeadOutType;
                currData.OverCutEvent.LeadOutDir = currData.LeadOutDir;
                currData.OverCutEvent.LeadOutDistance = currData.LeadOutDistance;
            }

            // The result replaces currData before the overcut's lead-in is removed, so that
            // removal acts on the recomputed data.
            currData = LeadInOut.CalculateLeadInOut(currData);

            // reshape overcut lead ins
            HelperFunctions.RemoveLeadInFromOverCutEvent(currData);

            // set end of rapid point to end of lead in
            if (currEvent > 0)
            {
                if (prevData.Type == Shape.Rapid && currData.LeadInDistance > 0 && currData.LeadInType != LeadType.None)
                {
                    prevData.ShadowEndX = currData.LeadInStart.X;
                    prevData.ShadowEndY = currData.LeadInStart.Y;
                }
                else if (prevData.Type == Shape.Rapid)
                {
                    prevData.ShadowEndX = currData.StartX;
                    prevData.ShadowEndY = currData.StartY;
                }
            }
            return currData;
        }

        /// <summary>
        /// Builds a rectangular frame; the corner and curve lists come from the menu already
        /// filled, and marking frames are cut from corner 0 to corner 3.
        /// </summary>
        public static Data AddRectData(List<Data> data, int currEvent, RecFrameViewModel passedMenu = null)
        {
            Data prevData = HelperFunctions.GetLastPositionEvent(data, currEvent);
            Data currData = new Data();
            RecFrameViewModel recMenu;

            if (passedMenu == null)
            {
                recMenu = MainWindow.mainWindow.GetRecMenu();
            }
            else
            {
                recMenu = passedMenu;
            }
            Point startPoint = HelperFunctions.GetCurrentPosition(data, currEvent);
            currData.Type = Shape.Rect;
            currData.PostComment = "--- " + recMenu.FrameTypeScreen + " Frame ---";

            currData.FrameType = recMenu.FrameType;
            // RectFramePosType is stored with the position, and the X and Y below are stored as
            // RectFrameCentX and RectFrameCentY with the incremental rule applied to the current
            // position.
            currData.RectFramePosType = recMenu.RecFramePosType;
            if (recMenu.XInc)
            {
                currData.RectFrameCentX = startPoint.X + Geometry.ConvertWithinRoundoff(recMenu.RecFramePosX);
                currData.IncrementCentX = Geometry.ConvertWithinRoundoff(recMenu.RecFramePosX);
            }
            else
            {
                currData.RectFrameCentX = Geometry.ConvertWithinRoundoff(recMenu.RecFramePosX);
                currData.IncrementCentX = 100000;
            }
            if (recMenu.YInc)
            {
                currData.RectFrameCentY = startPoint.Y + Geometry.ConvertWithinRoundoff(recMenu.RecFramePosY);
                currData.IncrementCentY = Geometry.ConvertWithinRoundoff(recMenu.RecFramePosY);
            }
            else
            {
                currData.RectFrameCentY = Geometry.ConvertWithinRoundoff(recMenu.RecFramePosY);
                currData.IncrementCentY = 100000;
            }
            // Start and end are set to the same absolute point, closing the loop.
            currData.StartX = currData.ShadowStartX = currData.EndX = currData.ShadowEndX = Geometry.ConvertWithinRoundoff(recMenu.RecFrameStartX);
            currData.StartY = currData.ShadowStartY = currData.EndY = currData.ShadowEndY = Geometry.ConvertWithinRoundoff(recMenu.RecFrameStartY);

            currData.RectFrameLength = Geometry.ConvertWithinRoundoff(recMenu.RecFrameLength);
            currData.RectFrameWidth = Geometry.ConvertWithinRoundoff(recMenu.RecFrameWidth);
            currData.RectFrameCornRad = Geometry.ConvertWithinRoundoff(recMenu.RecFrameCornRad);
            currData.RecCorners = recMenu.RecCorners;
            currData.CutDir = Constants.StringToDirection(recMenu.CutDir);

            currData.FeedrateOverridePercentage = recMenu.FeedrateOverridePercent;

            currData.LeadInType = recMenu.LeadInType;
            currData.LeadInDir = recMenu.LeadInDir;
            currData.LeadInDistance = Geometry.ConvertWithinRoundoff(recMenu.LeadInLengthOrRadius);

            currData.LeadOutType = recMenu.LeadOutType;
            currData.LeadOutDir = recMenu.LeadOutDir;
            currData.LeadOutDistance = Geometry.ConvertWithinRoundoff(recMenu.LeadOutLengthOrRadius);

            currData.KerfOff = recMenu.KerfOff;

            currData.GroupNumber = recMenu.GroupNumber;
            // The corner lists are copied from the menu without any check that they match the
            // length, width or radius above.
            currData.RecCornersBezierPoints = recMenu.RecCornersBezierPoints;
            currData.ShadowRecCornersStart = recMenu.ShadowRecCornersStart;
            currData.ShadowRecCornersEnd = recMenu.ShadowRecCornersEnd;
            currData.ShadowRecCornersCent = recMenu.ShadowRecCornersCent;
            currData.OverCutDistance = recMenu.OverCutDistance;
            currData.UID = UndoRedo.ValidateUID(data, recMenu.UID);

            // Marking frames run from RecCorners[0] to RecCorners[3], so RecCorners must hold at
            // least four points; leads are cleared and the kerf is set to "Center".
            if (currData.FrameType == Constants.FrameTypes.Marking)
            {
                currData.StartX = currData.ShadowStartX = currData.RecCorners[0].X;
                currData.StartY = currData.ShadowStartY = currData.RecCorners[0].Y;

                currData.EndX = currData.ShadowEndX = currData.RecCorners[3].X;
                currData.EndY = currData.ShadowEndY = currData.RecCorners[3].Y;

                currData.LeadInType = Constants.LeadType.None;
                currData.LeadOutType = Constants.LeadType.None;
                currData.KerfOff = "Center";
            }
            // The overcut is built from the frame itself and inherits its lead-out settings.
            if (currData.OverCutDistance > 0)
            {
                currData.OverCutEvent = LeadInOut.CreateOverCutEvent(currData, currData.OverCutDistance);
                currData.OverCutEvent.LeadOutType = currData.LeadOutType;
                currData.OverCutEvent.LeadOutDir = currData.LeadOutDir;
                currData.OverCutEvent.LeadOutDistance = currData.LeadOutDistance;
            }

            currData = LeadInOut.CalculateLeadInOut(currData);

            // reshape overcut lead ins
            HelperFunctions.RemoveLeadInFromOverCutEvent(currData);

            // set end of rapid point to end of lead in
            if (currEvent > 0)
            {
                if (prevData.Type == Shape.Rapid && currData.LeadInDistance > 0 && currData.LeadInType != LeadType.None)
                {
                    prevData.ShadowEndX = currData.LeadInStart.X;
                    prevData.ShadowEndY = currData.LeadInStart.Y;
                }
                else if (prevData.Type == Shape.Rapid)
                {
                    prevData.ShadowEndX = currData.StartX;
                    prevData.ShadowEndY = currData.StartY;
                }
            }
            return currData;
        }

        /// <summary>
        /// Builds a repeat event whose copies are generated into SubEvents by
        /// RepeatMenuViewModel.RepeatDataSet.
        /// </summary>
        public static Data AddRepeatData(List<Data> data, int currEvent, RepeatMenuViewModel passedMenu = null)
        {         
            Data currData = new Data();
            RepeatMenuViewModel repeatMenu;

            if (passedMenu == null)
            {
                repeatMenu = MainWindow.mainWindow.GetRepeatMenu();
            }
            else
            {
                repeatMenu = passedMenu;
            }

            currData.Type = Shape.Repeat;
            currData.GroupNumber = repeatMenu.GroupNumber;
            currData.PostComment = "--- Repeat ---";
            currData.UID = UndoRedo.ValidateUID(data, repeatMenu.UID);

            currData.GroupStartEvent = repeatMenu.GroupStartEvent;
            currData.StartEvent = repeatMenu.StartEvent;
            currData.EndEvent = repeatMenu.EndEvent;
            // Start and end event numbers are resolved against the list with all groups expanded,
            // so they count events inside groups.
            currData.StartUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), repeatMenu.StartEvent);
            currData.EndUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), repeatMenu.EndEvent);
            currData.SkipList = repeatMenu.SkipList;
            // IncrementX and IncrementY hold the per-copy offsets here, not the 100000-or-delta
            // values used by the shape builders.
            currData.IncrementX = repeatMenu.IncrementX;
            currData.IncrementY = repeatMenu.IncrementY;
            currData.IncrementA = repeatMenu.RotIncrement;
            currData.NumCopies = repeatMenu.NumCopies;
            currData.RemoveOriginal = repeatMenu.RemoveOG;

            // SubEvents must be filled before SetSubProgramStartAndEnd, which reads them to set
            // the start and end points.
            currData.SubEvents = RepeatMenuViewModel.RepeatDataSet(currData, data, currEvent);
            SetSubProgramStartAndEnd(currData);

            return currData;
        }

        /// <summary>
        /// Builds a rotate event: a centre point, a start angle, an end angle and a step, with the
        /// copies generated by RotateMenuViewModel.RotateDataSet.
        /// </summary>
        public static Data AddRotateData(List<Data> data, int currEvent, RotateMenuViewModel passedMenu = null)
        {
            Data currData = new Data();
            RotateMenuViewModel rotateMenu;

            if (passedMenu == null)
            {
                rotateMenu = MainWindow.mainWindow.GetRotateMenu();
            }
            else
            {
                rotateMenu = passedMenu;
            }

            currData.Type = Shape.Rotate;
            currData.PostComment = "--- Rotate ---";

            currData.GroupNumber = rotateMenu.GroupNumber;
            currData.UID = UndoRedo.ValidateUID(data, rotateMenu.UID);
            currData.GroupStartEvent = rotateMenu.GroupStartEvent;
            currData.StartEvent = rotateMenu.StartEvent;
            currData.EndEvent = rotateMenu.EndEvent;
            currData.StartUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), rotateMenu.StartEvent);
            currData.EndUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), rotateMenu.EndEvent);
            currData.SkipList = rotateMenu.SkipList;
            currData.NumCopies = rotateMenu.NumCopies;

            double rotateCenterX;
            double rotateCenterY;

            Point currPosition = HelperFunctions.GetCurrentPosition(data, currEvent);
            // The centre can be incremental relative to the current position; current (5,5) with
            // CenterX 2 gives a centre X of 7. Unlike the shape builders, the centre values are
            // not passed through ConvertWithinRoundoff.
            if (rotateMenu.XInc)
            {
                rotateCenterX = currPosition.X + rotateMenu.CenterX;
                currData.IncrementCentX = rotateMenu.CenterX;
            }
            else
            {
                rotateCenterX = rotateMenu.CenterX;
                currData.IncrementCentX = 100000;
            }
            if (rotateMenu.YInc)
            {
                rotateCenterY = currPosition.Y + rotateMenu.CenterY;
                currData.IncrementCentY = rotateMenu.CenterY;
            }
            else
            {
                rotateCenterY = rotateMenu.CenterY;
                currData.IncrementCentY = 100000;
            }

            // RotateCenter is set before RotateDataSet is called, so the copy generation can use
            // it.
            currData.RotateCenter = new Point(rotateCenterX, rotateCenterY);

            currData.StartAng = rotateMenu.StartAngle;
            currData.AngInc = rotateMenu.AngleIncrement;
            currData.EndAng = rotateMenu.EndAngle;
            currData.RemoveOriginal = rotateMenu.RemoveOG;

            currData.SubEvents = RotateMenuViewModel.RotateDataSet(currData, data, currEvent);
            SetSubProgramStartAndEnd(currData);

            return currData;
        }

        /// <summary>
        /// Builds a mirror event from an offset, an angle and a mirror line; it does not depend on
        /// the current position.
        /// </summary>
        public static Data AddMirrorData(List<Data> data, int currEvent, MirrorMenuViewModel passedMenu = null)
        {
            Data currData = new Data();
            MirrorMenuViewModel mirrorMenu;

            if (passedMenu == null)
            {
                mirrorMenu = MainWindow.mainWindow.GetMirrorMenu();
            }
            else
            {
                mirrorMenu = passedMenu;
            }

            currData.Type = Shape.Mirror;
            currData.PostComment = "--- Mirror ---";

            currData.GroupNumber = mirrorMenu.GroupNumber;
            currData.UID = UndoRedo.ValidateUID(data, mirrorMenu.UID);
            currData.GroupStartEvent = mirrorMenu.GroupStartEvent;
            currData.StartEvent = mirrorMenu.StartEvent;
            currData.EndEvent = mirrorMenu.EndEvent;
            // Start and end UIDs are resolved against the list with all groups expanded, as for
            // repeat and rotate.
            currData.StartUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), mirrorMenu.StartEvent);
            currData.EndUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), mirrorMenu.EndEvent);

            currData.XOffset = mirrorMenu.XOffset;
            currData.YOffset = mirrorMenu.YOffset;
            currData.MirrorAngle = mirrorMenu.Angle;
            currData.MirrorLine = mirrorMenu.MirrorLine;
            currData.SameCutDir = mirrorMenu.SameCutDir;
            currData.RemoveOriginal = mirrorMenu.RemoveOG;

            // The mirrored events are produced by MirrorMenuViewModel.MirrorDataSet and then set
            // the event's start and end points.
            currData.SubEvents = MirrorMenuViewModel.MirrorDataSet(currData, data, currEvent);
            SetSubProgramStartAndEnd(currData);

            return currData;
        }

        /// <summary>
        /// Wraps an imported shape whose events already sit in the menu's SubEvents, applying
        /// group-wide kerf, feedrate, lead and overcut settings.
        /// </summary>
        public static Data AddUnmodifiableData(List<Data> data, int currEvent, UnmodifiableMenuViewModel passedMenu = null)
        {         
            Data currData = new Data();
            UnmodifiableMenuViewModel unmodifiableMenu;

            if (passedMenu == null)
            {
                unmodifiableMenu = MainWindow.mainWindow.GetUnmodifiableMenu();
            }
            else
            {
                unmodifiableMenu = passedMenu;
            }
            currData.Type = Shape.Unmodifiable;
            currData.PostComment = "--- DXF/SVG Import ---";

            // SubEvents is assigned from the menu, and the loop then writes kerf and feedrate into
            // each entry it holds.
            currData.SubEvents = unmodifiableMenu.SubEvents;

            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                currData.SubEvents[i].KerfOff = unmodifiableMenu.KerfOff;
                currData.SubEvents[i].FeedrateOverridePercentage = unmodifiableMenu.FeedrateOverridePercent;
            }

            currData.CutDir = Constants.StringToDirection(unmodifiableMenu.CutDir);
            currData.KerfOff = unmodifiableMenu.KerfOff;
            currData.GroupName = unmodifiableMenu.GroupName;
            currData.FeedrateOverridePercentage = unmodifiableMenu.FeedrateOverridePercent;

            currData.GroupNumber = unmodifiableMenu.GroupNumber;
            // Sub-event numbers are updated after the UID is set.
            currData.UID = UndoRedo.ValidateUID(data, unmodifiableMenu.UID);
            HelperFunctions.UpdateSubEventEventNumber(currData);

            currData.LeadInType = unmodifiableMenu.LeadInType;
            // Lead distances here are taken as entered, without ConvertWithinRoundoff as the other
            // builders apply.
            currData.LeadInDistance = unmodifiableMenu.LeadInLengthOrRadius;
            currData.LeadInDir = unmodifiableMenu.LeadInDir;

            currData.LeadOutType = unmodifiableMenu.LeadOutType;
            currData.LeadOutDistance = unmodifiableMenu.LeadOutLengthOrRadius;
            currData.LeadOutDir = unmodifiableMenu.LeadOutDir;

            currData.OverCutDistance = unmodifiableMenu.OverCutDistance;
            currData.StackLevel = unmodifiableMenu.StackLevel;
            currData.SafeLeadPlacement = unmodifiableMenu.SafeLeadPlacement;

            if (currData.OverCutDistance > 0)
            {
                currData.OverCutEvent = LeadInOut.CreateOverCutEvent(currData, currData.OverCutDistance);
                currData.OverCutEvent.LeadOutType = currData.LeadOutType;
                currData.OverCutEvent.LeadOutDir = currData.LeadOutDir;
                currData.OverCutEvent.LeadOutDistance = currData.LeadOutDistance;
            }
            // Uses the lead routine for imported shapes; its result replaces currData before the
            // overcut lead-ins are removed.
            currData = LeadInOut.CalculateLeadInOutUnmodifiable(currData);
            // reshape overcut lead ins
            HelperFunctions.RemoveLeadInFromOverCutEvent(currData);
            // The last sub-event is indexed directly, so at least one sub-event is required here,
            // and its overcut lead-in is removed as well.
            HelperFunctions.RemoveLeadInFromOverCutEvent(currData.SubEvents[currData.SubEvents.Count - 1]);

            SetSubProgramStartAndEnd(currData);
            return currData;
        }

        /// <summary>
        /// Sets an event's plain and shadow start and end from its sub-events; with an empty list
        /// the event is left unchanged.
        /// </summary>
        public static void SetSubProgramStartAndEnd(Data currData)
        {
            if (currData.SubEvents.Count > 0)
            {
                // Skips leading rapids to find the first cutting sub-event: [Rapid, Rapid, Line]
                // gives index 2; if every entry is a rapid the index reaches Count and falls back
                // to 0.
                int firstShapeIndex = 0;
                while (currData.SubEvents[firstShapeIndex].Type == Shape.Rapid) // get first lead in point of first event
                {
                    firstShapeIndex++;
                    if (firstShapeIndex == currData.SubEvents.Count)
                    {
                        firstShapeIndex = 0;
                        break;
                    }
                }

                // The start is the first sub-event's lead-in start when its lead-in is active, so
                // a preceding rapid aims at where cutting actually begins.
                if (currData.SubEvents[firstShapeIndex].LeadInType!= LeadType.None && currData.SubEvents[firstShapeIndex].LeadInDistance > 0)
                { 
                    currData.ShadowStartX = currData.StartX = currData.SubEvents[firstShapeIndex].LeadInStart.X;
                    currData.ShadowStartY = currData.StartY = currData.SubEvents[firstShapeIndex].LeadInStart.Y;
                }
                else // if there is no lead in use regular start
                {
                    currData.ShadowStartX = currData.StartX = currData.SubEvents[firstShapeIndex].ShadowStartX;
                    currData.ShadowStartY = currData.StartY = currData.SubEvents[firstShapeIndex].ShadowStartY;
                }

                // The end point comes from GetEndPointFromSubEvent, and the plain and shadow
                // fields receive the same values.
                Point endPoint =  HelperFunctions.GetEndPointFromSubEvent(currData);
                currData.ShadowEndX = currData.EndX = endPoint.X;
                currData.ShadowEndY = currData.EndY = endPoint.Y;
            }
        }
    }
}
