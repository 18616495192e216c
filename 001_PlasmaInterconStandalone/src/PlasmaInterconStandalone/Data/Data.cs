/*
 * Holds one row of a cutting program: a header, a motion event, a frame, a group marker or a
 * transform such as repeat, rotate, mirror or nest. It also carries that row's geometry and the
 * precomputed Bezier points used for drawing. The read-only display properties (Text, XInt, XDec,
 * ColumnSpan, arrow visibilities, colours) are worked out on each read from Type and the stored
 * values. Setters that feed them raise PropertyChanged under the dependent property's name, so
 * bound table rows refresh. Clone copies the arrays and most lists and clones SubEvents
 * recursively, so a copy can be edited without changing the source.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Raises PropertyChanged only from the setters that call OnPropertyChanged; the
    /// auto-properties change silently, so a bound view will not see their changes.
    /// </summary>
    public class Data : INotifyPropertyChanged
    {
        private int _eventNumber;
        private string _jobName;
        private string _groupName;
        private int _groupNum;
        private bool _collapsed;

        private List<Point> _eventBezierPoints = new List<Point>();
        private List<Point> _leadInArcBezierPoints = new List<Point>();
        private List<Point> _leadOutArcBezierPoints = new List<Point>();
        private List<Point> _connRadBezierPoints = new List<Point>();
        private List<int> _intersectIndices = new List<int>();
        private List<int> _contoursWith = new List<int>();
        private List<Data> _subEvents = new List<Data>();
        /// <summary>
        /// Created with 25 slots, the same value SkipListArraySize reports, but the two are
        /// separate literals, so changing one does not change the other.
        /// </summary>
        private int[] _skipList = new int[25];
        private List<int> _skipEventList = new List<int>();
        private List<int> _groupEventStartList = new List<int>();
        private List<int> _numCopiesList = new List<int>();

        public Shape Type { get; set; }
        public Shape ParentType { get; set; }
        /// <summary>
        /// Defaults to -1 rather than 0, so a new instance is not mistaken for an item with UID 0.
        /// </summary>
        public int UID { get; set; } = -1;
        public int EventNumber
        {
            get => _eventNumber;
            set
            {
                _eventNumber = value;
                OnPropertyChanged("EventNumber");
            }
        }
        public string FileName { get; set; }
        public int MaxUID { get; set; }
        public string JobName
        {
            get => _jobName;
            set
            {
                _jobName = value;
                // Raises "Text" rather than "JobName" because the Header case of Text is built
                // from JobName; with JobName "A" a Header row shows "Header: A".
                OnPropertyChanged("Text");
            }
        }
        public string ProgrammerName { get; set; }
        public string ProgramDescription { get; set; }
        public string DateCreated { get; set; }
        public List<int> SkipEventList
        {
            get { return _skipEventList; }
            set { _skipEventList = value; }
        }
        public double StartX { get; set; }
        public double StartY { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }
        public double ShadowEndX { get; set; }
        public double ShadowEndY { get; set; }
        public double ShadowStartX { get; set; }
        public double ShadowStartY { get; set; }
        public string PostComment { get; set; }
        public bool SkipEvent { get; set; }
        public double ConnRad { get; set; }
        // ConnRadTo is the event number that the connecting arc will go to if the circle isn't taking up the whole screen
        public int ConnRadTo { get; set; }
        public Point ConnRadCenter { get; set; }
        public Point ConnRadEnd { get; set; }
        public double ConnRadAng { get; set; }
        /// <summary>
        /// Stored as a string that defaults to "CCW", not as a Constants.Direction like CutDir and
        /// LeadInDir.
        /// </summary>
        public string ConnRadDir { get; set; } = "CCW";
        public List<Point> ConnRadBezierPoints
        {
            get { return _connRadBezierPoints; }
            set { _connRadBezierPoints = value; }
        }
        /// <summary>
        /// Defaults to 100, an unscaled feedrate.
        /// </summary>
        public int FeedrateOverridePercentage { get; set; } = 100;


        // Frame Variables
        public Constants.FrameTypes FrameType { get; set; }

        public int StackLevel { get; set; } = -1;

        // Line, Arc Variables
        public Constants.Direction CutDir { get; set; }
        public double Angle { get; set; }
        public double Length { get; set; }


        // Arc Variables
        public Constants.ArcTypes ArcType { get; set; }
        public double ArcMidX { get; set; }
        public double ArcMidY { get; set; }
        public double ArcCentX { get; set; }
        public double ArcCentY { get; set; }
        public double ArcAngle { get; set; }
        public double ArcRad { get; set; }
        public string ArcAngleLess { get; set; }
        public List<Point> EventBezierPoints
        {
            get { return _eventBezierPoints; }
            set { _eventBezierPoints = value; }
        }


        // Circ Frame Variables
        public double CircFrameCentX { get; set; }
        public double CircFrameCentY { get; set; }
        public double CircFrameDia { get; set; }


        // Rect Frame Variables
        public Constants.PositionTypes RectFramePosType { get; set; }
        public double RectFrameCentX { get; set; }
        public double RectFrameCentY { get; set; }
        public double RectFrameLength { get; set; }
        public double RectFrameWidth { get; set; }
        public double RectFrameCornRad { get; set; }

        // Bezier Variables
        private Point[] _recCorners = new Point[4];
        private Point[] _shadowRecCornersStart = new Point[4];
        private Point[] _shadowRecCornersEnd = new Point[4];
        private Point[] _shadowRecCornersCent = new Point[4];

        private List<Point>[] _recCornersBezierPoints = new List<Point>[4];

        public Point[] RecCorners
        {
            get { return _recCorners; }
            set { _recCorners = value; }
        }
        public Point[] ShadowRecCornersStart
        {
            get { return _shadowRecCornersStart; }
            set { _shadowRecCornersStart = value; }
        }
        public Point[] ShadowRecCornersEnd
        {
            get { return _shadowRecCornersEnd; }
            set { _shadowRecCornersEnd = value; }
        }
        public Point[] ShadowRecCornersCent
        {
            get { return _shadowRecCornersCent; }
            set { _shadowRecCornersCent = value; }
        }
        public List<Point>[] RecCornersBezierPoints
        {
            get {
                // Only slot 0 is tested, so all four lists are created together the first time. An
                // array assigned through the setter with slot 0 filled but a later slot null is
                // returned unchanged.
                if(_recCornersBezierPoints[0] == null)
                {
                    for(int i = 0; i < 4; i++)
                    {
                        _recCornersBezierPoints[i] = new List<Point>();
                    }
                }
                return _recCornersBezierPoints; }
            set { _recCornersBezierPoints = value; }
        }

        // Rotate, Mirror, Repeat, Nest Variables
        public double RotDegrees { get; set; }
        public double RotMinutes { get; set; }
        public double RotSeconds { get; set; }
        public double RotDecDegrees { get; set; }

        // Lead in and Lead Out Variables
        public Constants.LeadType LeadInType { get; set; }        // Line, Arc, or None
        public Point LeadInStart { get; set; }
        public Point LeadInCent { get; set; }
        public double LeadInDistance { get; set; }
        public double LeadInAngle { get; set; }
        public Constants.Direction LeadInDir { get; set; }
        public List<Point> LeadInArcBezierPoints
        {
            get { return _leadInArcBezierPoints; }
            set { _leadInArcBezierPoints = value; }
        }
        public Constants.LeadType LeadOutType { get; set; }        // Line, Arc, or None
        public Point LeadOutEnd { get; set; }
        public Point LeadOutCent { get; set; }
        public double LeadOutDistance { get; set; }
        public double LeadOutAngle { get; set; }
        public Constants.Direction LeadOutDir { get; set; }
        public bool SafeLeadPlacement { get; set; } = true;
        public double IncrementX { get; set; } = 100000;
        public double IncrementY { get; set; } = 100000;
        public double IncrementA { get; set; } = 100000;

        /// <summary>
        /// Held by reference; Clone copies this reference through MemberwiseClone, so a clone and
        /// its source point at the same overcut event.
        /// </summary>
        public Data OverCutEvent { get; set; }
        public double OverCutDistance { get; set; }
        public int OverCutEventUID { get; set; }
        public double IncrementMidX { get; set; } = 100000;
        public double IncrementMidY { get; set; } = 100000;
        public double IncrementCentX { get; set; } = 100000;
        public double IncrementCentY { get; set; } = 100000;
        public List<Point> LeadOutArcBezierPoints
        {
            get { return _leadOutArcBezierPoints; }
            set { _leadOutArcBezierPoints = value; }
        }
        public string KerfOff { get; set; }

        // Group Variables
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                // Raises "Text" because the Group, GroupEnd and Unmodifiable cases of Text are
                // built from GroupName.
                OnPropertyChanged("Text");
            }
        }
        public int GroupNumber        // the number shows on the ui, not the UID
        {
            get => _groupNum;
            set
            {
                _groupNum = value;
                // Raises "GroupColor" because that brush becomes opaque as soon as GroupNumber is
                // above 0.
                OnPropertyChanged("GroupColor");
            }
        }
        public int MaxGroupNumber { get; set; }
        public Constants.GroupApplications GroupApplication { get; set; }
        public bool Collapsed
        {
            get => _collapsed;
            set
            {
                _collapsed = value;
                // Both arrow properties read Collapsed, so both must be refreshed. For a Group row
                // exactly one of them is visible after the change.
                OnPropertyChanged("DownArrowVis");
                OnPropertyChanged("RightArrowVis");
            }
        }
        public int GroupStartEvent { get; set; }
        public int StartEvent { get; set; }
        public int EndEvent { get; set; }
        public bool RemoveOriginal { get; set; }
        public int StartUID { get; set; }
        public int EndUID { get; set; }

        // Repeat and Nest Variables
        public List<Data> SubEvents
        {
            get { return _subEvents; }
            set { _subEvents = value; }
        }
        public int NumCopies { get; set; }
        public int[] SkipList
        {
            get { return _skipList; }
            set { _skipList = value; }
        }
        public Point RotateCenter { get; set; }
        public double StartAng { get; set; }
        public double EndAng { get; set; }
        public double AngInc { get; set; }

        // Mirror Variables
        public enum MirrorLines : uint { Horizontal, Vertical, Other }
        public MirrorLines MirrorLine { get; set; }
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public double MirrorAngle { get; set; }
        public bool SameCutDir { get; set; }

        // Nest Variables
        public double SheetLength { get; set; }
        public double SheetWidth { get; set; }
        public double NestSpacing { get; set; }

        // Shape Cutter Compensation
        public List<int> GroupEventStartList
        {
            get { return _groupEventStartList; }
            set { _groupEventStartList = value; }
        }
        public List<int> NumCopiesList
        {
            get { return _numCopiesList; }
            set { _numCopiesList = value; }
        }
        /// <summary>
        /// Static and read-only; it is not read anywhere else in this class, and _skipList is sized
        /// with its own literal.
        /// </summary>
        public static int SkipListArraySize { get; } = 25;
        public Point Translate { get; set; }
        public int Degree { get; set; }
        public int CutterCompInt { get; set; }           // Event Number that represent the shape the cutter comp is on
        public List<int> IntersectIndices
        {
            get { return _intersectIndices; }
            set { _intersectIndices = value; }
        }
        public Point PrevIntersection { get; set; } = new Point(100000, 100000);
        public Point NextIntersection { get; set; } = new Point(100000, 100000);
        public List<int> ContoursWith
        {
            get { return _contoursWith; }
            set { _contoursWith = value; }
        }

        // Displaying in ProgramTable, UserControls style
        public bool FromBezier { get; set; }
        public int BezierNum { get; set; }
        /// <summary>
        /// Returned by Text only when Type is Placeholder. The Text setter stores here whatever
        /// Type is, so for other types the value is kept but not shown.
        /// </summary>
        private string _placeholderText = "";
        public string Text
        {
            // The cases are tested in order, so a Group, Rect or Circ row is labelled by type even
            // if ConnRad is set. Only the types that reach the later branches get the ", CR"
            // suffix: a Line with ConnRad 0.5 shows "Line, CR", and with ConnRad 0 shows "Line".
            get
            {
                if(Type == Shape.Header)
                {
                    return Type.ToString() + ": " + JobName;
                }
                else if(Type == Shape.EndProg)
                {
                    return "End Prog";
                }
                else if(Type == Shape.Group)
                {
                    return "Group " + GroupName;
                }
                else if(Type == Shape.GroupEnd)
                {
                    return "Group End " + GroupName;
                }
                else if(Type == Shape.Rect)
                {
                    return "Rect. Frame";
                }
                else if(Type == Shape.Circ)
                {
                    return "Circular Frame";
                }
                else if (Type == Shape.Placeholder)
                {
                    return _placeholderText;
                }
                else if(Type == Shape.Unmodifiable)
                {
                    return GroupName;
                }
                else if(ConnRad > 0)
                {
                    return Type.ToString() + ", CR";
                }
                else
                {
                    return Type.ToString();
                }
            }
            // Only the placeholder text changes. The raised "Text" notification makes the view
            // read the getter again, which still returns the computed label for non-Placeholder
            // types.
            set
            {
                _placeholderText = value;
                OnPropertyChanged("Text");
            }
        }
        /// <summary>
        /// Header and GroupEnd span 7 columns, Group spans 6 and every other row spans 1. The
        /// setter discards its value.
        /// </summary>
        public int ColumnSpan
        {
            get
            {
                if(Type == Shape.Header || Type == Shape.GroupEnd)
                {
                    return 7;
                }
                else if(Type == Shape.Group)
                {
                    return 6;
                }
                else
                {
                    return 1;
                }
            }
            set { }
        }
        public string XInt
        {
            get
            {
                // Header, Group, GroupEnd, EndProg and Placeholder rows show no coordinate, so the
                // integer part is blank for them.
                if(Type == Shape.Header || Type == Shape.Group || Type == Shape.GroupEnd || Type == Shape.EndProg || Type == Shape.Placeholder)
                {
                    return "";
                }
                else
                {
                    // EndX is first rounded to four decimals and then split at '.', so 12.34567
                    // becomes "12.3457" and gives "12". A value like -0.5 gives "-0". The split
                    // relies on the formatted string using '.' as its decimal separator.
                    return string.Format("{0:0.0000}", EndX).Split('.')[0];
                }
            }
            set { }
        }
        public string YInt
        {
            get
            {
                if (Type == Shape.Header || Type == Shape.Group || Type == Shape.GroupEnd || Type == Shape.EndProg || Type == Shape.Placeholder)
                {
                    return "";
                }
                else
                {
                    // Same rule as XInt applied to EndY: 7.99996 rounds to "8.0000" and gives "8",
                    // so the integer part can carry a rounding step.
                    return string.Format("{0:0.0000}", EndY).Split('.')[0];
                }
            }
            set { }
        }
        public string DecPoint
        {
            get
            {
                // Same type list as XInt and YInt, so the point is blank on exactly the rows where
                // the coordinate parts are blank.
                if (Type == Shape.Header || Type == Shape.Group || Type == Shape.GroupEnd || Type == Shape.EndProg || Type == Shape.Placeholder)
                {
                    return "";
                }
                else
                {
                    return ".";
                }
            }
            set { }
        }
        /// <summary>
        /// The fractional string always has four digits, so XDec and YDec need DecAcc between 0 and
        /// 4. A larger value makes Substring throw, and a negative value does too.
        /// </summary>
        private int _decAcc = 4;
        public int DecAcc
        {
            get => _decAcc;
            set
            {
                _decAcc = value;
                // XDec and YDec are the only properties that read DecAcc, so only they are
                // refreshed.
                OnPropertyChanged("XDec");
                OnPropertyChanged("YDec");
            }
        }
        public string XDec
        {
            get
            {
                if (Type == Shape.Header || Type == Shape.Group || Type == Shape.GroupEnd || Type == Shape.EndProg || Type == Shape.Placeholder)
                {
                    return "";
                }
                else
                {
                    // Truncates the already rounded fraction: EndX 3.14159 formats as "3.1416",
                    // and with DecAcc 2 this returns "14". EndX 0.1299 with DecAcc 2 returns "12";
                    // it is not rounded again to "13".
                    return string.Format("{0:0.0000}", EndX).Split('.')[1].Substring(0, DecAcc);
                }
            }
            set { }
        }
        public string YDec
        {
            get
            {
                if (Type == Shape.Header || Type == Shape.Group || Type == Shape.GroupEnd || Type == Shape.EndProg || Type == Shape.Placeholder)
                {
                    return "";
                }
                else
                {
                    // Same steps as XDec for EndY; with DecAcc 0 it returns an empty string while
                    // DecPoint still shows ".".
                    return string.Format("{0:0.0000}", EndY).Split('.')[1].Substring(0, DecAcc);
                }
            }
            set { }
        }
        /// <summary>
        /// A Group row's line runs from 15 to 30, a GroupEnd row's from 0 to 15, and every other
        /// row's from 0 to 30.
        /// </summary>
        public double LineY1
        {
            get
            {
                if(Type == Shape.Group)
                {
                    return 15;
                }
                return 0;
            }
            set { }
        }
        /// <summary>
        /// Has no setter, unlike LineY1, so it can only be read.
        /// </summary>
        public double LineY2
        {
            get
            {
                if (Type == Shape.GroupEnd)
                {
                    return 15;
                }
                return 30;
            }
        }
        public Visibility DownArrowVis
        {
            get
            {
                // Both arrows stay hidden for every type but Group.
                if(Type == Shape.Group && !Collapsed)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }
        public Visibility RightArrowVis
        {
            get
            {
                if (Type == Shape.Group && Collapsed)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }
        public SolidColorBrush GroupColor
        {
            get
            {
                // Opaque white for any row with a GroupNumber above 0 and for group markers,
                // otherwise fully transparent. A new brush is built on each read.
                if (GroupNumber > 0 || Type == Shape.Group || Type == Shape.GroupEnd)
                {
                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
                }
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            }
        }
        public SolidColorBrush ShortLineGroupColor
        {
            get
            {
                // Unlike GroupColor this ignores GroupNumber, so only the Group and GroupEnd rows
                // get the opaque brush.
                if (Type == Shape.Group || Type == Shape.GroupEnd)
                {
                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
                }
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            }
        }
        /// <summary>
        /// Each instance builds its own default brushes; a clone shares them with its source,
        /// because Clone does not replace them.
        /// </summary>
        private SolidColorBrush _fontColor = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#ffffff"));
        private SolidColorBrush _backgroundColor = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#071f31"));
        public SolidColorBrush FontColor
        {
            get => _fontColor;
            set
            {
                _fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }
        public SolidColorBrush BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Type and ParentType use this enum, and the display properties branch on its members.
        /// </summary>
        public enum Shape : uint
        {
            Header,
            Rapid,
            Line,
            Arc,
            Circ,
            Rect,
            EndProg,
            Group,
            GroupEnd,
            Repeat,
            Rotate,
            Mirror,
            Nest,
            Placeholder,
            Bezier,
            Unmodifiable,
            OverCut
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The names passed in are plain strings and must match a property name exactly, or
        /// bindings on that property are not refreshed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, including the PropertyChanged delegate, so handlers
        /// subscribed on the source are also invoked by the copy. The lines below then replace the
        /// shared arrays and lists with copies.
        /// </summary>
        public Data Clone()
        {
            Data rtn = (Data)MemberwiseClone();
            rtn.RecCorners = RecCorners.ToArray();
            rtn.ShadowRecCornersStart = ShadowRecCornersStart.ToArray();
            rtn.ShadowRecCornersEnd = ShadowRecCornersEnd.ToArray();
            rtn.ShadowRecCornersCent = ShadowRecCornersCent.ToArray();
            // Reading RecCornersBezierPoints on the source first fills all four lists if slot 0
            // was null. The null-conditional keeps any slot that is still null as null in the
            // copy.
            rtn.RecCornersBezierPoints = RecCornersBezierPoints.Select(l => l?.ToList()).ToArray();
            rtn.SkipEventList = SkipEventList.ToList();
            rtn.SkipList = SkipList.ToArray();
            rtn.IntersectIndices = IntersectIndices.ToList();
            rtn.ConnRadBezierPoints = ConnRadBezierPoints.ToList();
            rtn.LeadInArcBezierPoints = LeadInArcBezierPoints.ToList();
            rtn.LeadOutArcBezierPoints = LeadOutArcBezierPoints.ToList();
            rtn.EventBezierPoints = EventBezierPoints.ToList();
            rtn.SubEvents = SubEvents.ToList();
            // The ToList copy is emptied at once, so the list ends up holding only the clones
            // added below. The source's sub-event objects are never placed in it.
            rtn.SubEvents.Clear();
            for(int i = 0; i < SubEvents.Count; i++)
            {
                // Each sub-event is cloned through this same method, so the copy goes down every
                // nesting level of SubEvents.
                rtn.SubEvents.Add(SubEvents[i].Clone());
            }
            return rtn;
        }
    }
}
