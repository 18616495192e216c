/*
 * Represents one grouped event whose sub-events can be reordered or reversed as a whole. The
 * constructor copies one entry of an event list into the inherited properties and builds its own
 * list of cloned sub-events. The methods that move the start point or flip the direction work on
 * that list, clear the leads at its ends and redraw through MainWindow.mainWindow.PreviewGraph.
 * AddToGraph builds a new event list that holds this event, either inserted into it or replacing
 * an existing entry.
 */
using System.Collections.Generic;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
    internal class UnmodifiableMenuViewModel : MainViewModel
    {
        private string _groupName;

        public Constants.WasteDir WasteDir { get; set; }

        public int StackLevel { get; set; }

        public bool SafeLeadPlacement { get; set; }

        /// <summary>
        /// The index i must be valid for data, otherwise the indexer throws. sentByOther stays true
        /// while the inherited properties are filled and is set back to false before the lead
        /// labels are chosen.
        /// </summary>
        public UnmodifiableMenuViewModel(MainViewModel context, List<Data> data, int i)
        {
            centroidBlueColor   = context.centroidBlueColor;
            centroidWhiteColor  = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;

            DecimalAccuracy     = context.DecimalAccuracy;
            DivLines            = context.DivLines;

            sentByOther         = true;

            // The event number is padded to three digits, so 7 becomes "007"; numbers of three or
            // more digits are left as they are.
            InstructionNumber   = data[i].EventNumber.ToString().PadLeft(3, '0');
            GroupName           = data[i].GroupName;
            GroupNumber         = data[i].GroupNumber;
            UID                 = data[i].UID;

            KerfOff                   = data[i].KerfOff;
            FeedrateOverridePercent   = data[i].FeedrateOverridePercentage;
            // The enum text "CW" or "CCW" is stored, and CutDirClick compares against these
            // strings.
            CutDir                    = data[i].CutDir.ToString();
            LeadInType                = data[i].LeadInType;
            LeadInDir                 = data[i].LeadInDir;
            LeadInLengthOrRadius      = data[i].LeadInDistance;
            LeadOutType               = data[i].LeadOutType;
            LeadOutDir                = data[i].LeadOutDir;
            LeadOutLengthOrRadius     = data[i].LeadOutDistance;
            OverCutDistance           = data[i].OverCutDistance;
            StackLevel                = data[i].StackLevel;
            SafeLeadPlacement         = data[i].SafeLeadPlacement;
            // A fresh list is filled with the Clone() of each sub-event, so rotating or reversing
            // this list never changes the order of data[i].SubEvents.
            SubEvents                 = new List<Data>();
            for (int j = 0; j < data[i].SubEvents.Count; j++)
            {
                SubEvents.Add(data[i].SubEvents[j].Clone());
            }
            sentByOther               = false;
            // Only arc leads change their labels; any other lead type keeps the inherited default
            // label.
            if (data[i].LeadInType == Constants.LeadType.Arc)
                LeadInLabel = "Lead-In Radius";
            if (data[i].LeadOutType == Constants.LeadType.Arc)
                LeadOutLabel = "Lead-Out Radius";
        }

        public string GroupName
        {
            get
            {
                return _groupName;
            }
            set
            {
                _groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public List<Data> SubEvents { get; set; }

        /// <summary>
        /// Rotates the list left by one, so [A,B,C] becomes [B,C,A] and B is cut first. An empty
        /// list throws at index 0.
        /// </summary>
        public void MoveStartForward()
        {
            ClearLeadInOutInformationInSubEvents();
            Data start = SubEvents[0].Clone();
            SubEvents.RemoveAt(0);
            SubEvents.Add(start);
            MainWindow.mainWindow.PreviewGraph();
        }

        /// <summary>
        /// Rotates the list right by one, so [A,B,C] becomes [C,A,B] and the old last sub-event
        /// becomes the start.
        /// </summary>
        public void MoveStartBackward()
        {
            ClearLeadInOutInformationInSubEvents();
            Data end = SubEvents[SubEvents.Count - 1].Clone();
            SubEvents.RemoveAt(SubEvents.Count - 1);
            SubEvents.Insert(0, end);
            MainWindow.mainWindow.PreviewGraph();
        }

        /// <summary>
        /// Only the first and last sub-events touch the start point, so only their lead types and
        /// distances are reset. With a single sub-event, both statements reset the same item.
        /// </summary>
        private void ClearLeadInOutInformationInSubEvents()
        {
            SubEvents[0].LeadInType = Constants.LeadType.None;
            SubEvents[0].LeadOutType = Constants.LeadType.None;
            SubEvents[0].LeadInDistance = 0;
            SubEvents[0].LeadOutDistance = 0;
            SubEvents[SubEvents.Count - 1].LeadInType = Constants.LeadType.None;
            SubEvents[SubEvents.Count - 1].LeadOutType = Constants.LeadType.None;
            SubEvents[SubEvents.Count - 1].LeadInDistance = 0;
            SubEvents[SubEvents.Count - 1].LeadOutDistance = 0;
        }

        /// <summary>
        /// Any CutDir value other than "CW" becomes "CW". The leads are cleared before the
        /// reversal, while the first and last items are still the ends that touch the old start
        /// point.
        /// </summary>
        public override void CutDirClick()
        {
            if (CutDir.Equals("CW"))
                CutDir = "CCW";
            else
                CutDir = "CW";

            ClearLeadInOutInformationInSubEvents();

            // flip subevents 
            ReverseDirectionOfSubEvents();

            // re-calculate whatever else
            MainWindow.mainWindow.PreviewGraph();
        }

        /// <summary>
        /// reverses the direction of subevents in a retangle/contour 
        /// </summary>
        private void ReverseDirectionOfSubEvents()
        {
            // Reversing the list makes the old last segment the first one cut. Each segment's own
            // endpoints are then swapped so that consecutive segments still join end to start.
            SubEvents.Reverse();

            for(int i=0;i<SubEvents.Count; i++ )
            {

                // swap event start point with end point  
                double endX        = SubEvents[i].EndX;
                // The old end values are saved first because the end fields are overwritten before
                // the start fields receive them. Both the plain and the shadow coordinates are
                // swapped.
                double endY        = SubEvents[i].EndY;
                double shadowEndX  = SubEvents[i].ShadowEndX;
                double shadowEndY  = SubEvents[i].ShadowEndY;
                SubEvents[i].EndX       = SubEvents[i].StartX;
                SubEvents[i].EndY       = SubEvents[i].StartY;
                SubEvents[i].ShadowEndX = SubEvents[i].ShadowStartX;
                SubEvents[i].ShadowEndY = SubEvents[i].ShadowStartY;
                SubEvents[i].StartX  = endX;
                SubEvents[i].StartY  = endY;
                SubEvents[i].ShadowStartX  = shadowEndX;
                SubEvents[i].ShadowStartY  = shadowEndY;

                switch(SubEvents[i].Type)
                {
                    // A line's angle is recalculated from the new shadow start to the new shadow
                    // end.
                    case Data.Shape.Line:
                        SubEvents[i].Angle = Geometry.Angle(1, new Point(SubEvents[i].ShadowStartX, SubEvents[i].ShadowStartY), new Point(SubEvents[i].ShadowEndX, SubEvents[i].ShadowEndY));
                        break;
                    // An arc keeps its centre, radius and ArcAngle. Its Bezier points are rebuilt
                    // from the swapped shadow points, with the clockwise flag taken from the newly
                    // flipped CutDir.
                    case Data.Shape.Arc:
                        // reverse cut direction of arc
                        if (SubEvents[i].CutDir == Constants.Direction.CW)
                            SubEvents[i].CutDir = Constants.Direction.CCW;
                        else
                            SubEvents[i].CutDir = Constants.Direction.CW;

                        
                            SubEvents[i].EventBezierPoints = ArcCalc.CalculateBezierPoints(
                            new Point(SubEvents[i].ArcCentX, SubEvents[i].ArcCentY),
                            new Point(SubEvents[i].ShadowStartX, SubEvents[i].ShadowStartY),
                            new Point(SubEvents[i].ShadowEndX, SubEvents[i].ShadowEndY),
                            SubEvents[i].ArcRad, SubEvents[i].ArcAngle,
                            SubEvents[i].CutDir == Constants.Direction.CW ? true : false);
                        break;
                    // A circle needs only its direction flipped, because its endpoints were
                    // already swapped above.
                    case Data.Shape.Circ:

                        // reverse cut direction of circle
                        if (SubEvents[i].CutDir == Constants.Direction.CW)
                            SubEvents[i].CutDir = Constants.Direction.CCW;
                        else
                            SubEvents[i].CutDir = Constants.Direction.CW;
                        break;
                    // Each of the four corners swaps its start and end, then rebuilds its Bezier
                    // points with a 90-degree sweep, RectFrameCornRad and the new direction.
                    case Data.Shape.Rect:
                        // reverse cut direction of rectangle
                        if (SubEvents[i].CutDir == Constants.Direction.CW)
                            SubEvents[i].CutDir = Constants.Direction.CCW;
                        else
                            SubEvents[i].CutDir = Constants.Direction.CW;

                        for (int j = 0; j < 4; j++)
                        {
                            Point cornerStart = SubEvents[i].ShadowRecCornersStart[j];
                            SubEvents[i].ShadowRecCornersStart[j] = SubEvents[i].ShadowRecCornersEnd[j];
                            SubEvents[i].ShadowRecCornersEnd[j] = cornerStart;

                            SubEvents[i].RecCornersBezierPoints[j] = ArcCalc.CalculateBezierPoints(
                                SubEvents[i].ShadowRecCornersCent[j],
                                SubEvents[i].ShadowRecCornersStart[j],
                                SubEvents[i].ShadowRecCornersEnd[j],
                                SubEvents[i].RectFrameCornRad,
                                90.0,
                                SubEvents[i].CutDir == Constants.Direction.CW);
                        }
                        break;
                    // The stored points are reversed, the new shadow end is added and the first
                    // point is dropped. For example, [a,b,c] becomes [c,b,a], then [c,b,a,E] with
                    // E the new shadow end, and finally [b,a,E].
                    case Data.Shape.Bezier:
                        SubEvents[i].EventBezierPoints.Reverse();

                        SubEvents[i].EventBezierPoints.Add(new Point(SubEvents[i].ShadowEndX, SubEvents[i].ShadowEndY));
                        SubEvents[i].EventBezierPoints.RemoveAt(0);
                        break;
                }
            }
        }

        /// <summary>
        /// The caller's list is left unchanged, and a new list of clones is returned. The new
        /// event's UID is recorded on this view model before the event is placed in that list.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            List<Data> dataCopy = new List<Data>();
            for (int i = 0; i < data.Count; i++)
            {
                dataCopy.Add(data[i].Clone());
            }

            Data newData = AddData.AddUnmodifiableData(dataCopy, currEvent, null);
            UID = newData.UID;
            // When not modifying, an insert from the header places the event after currEvent: with
            // currEvent 2 it goes to index 3. Otherwise it goes at index 2 and shifts the old
            // entry down. When modifying, the entry at currEvent is replaced.
            if (!MainWindow.modifyClicked)
            {
                if (MainWindow.insertingFromHeader)
                    dataCopy.Insert(currEvent + 1, newData);
                else
                    dataCopy.Insert(currEvent, newData);
            }
            else
                dataCopy[currEvent] = newData;

            return dataCopy;
        }
    }
}
