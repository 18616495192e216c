/*
 * Edits a rectangular frame event. It keeps the frame's reference position, length, width and
 * corner radius both as numbers and as four-decimal display text, and derives four corner points,
 * a start point and rounded-corner arc data from them. Text typed into a *Screen property is
 * parsed, or evaluated after a leading '=', recorded for undo, copied into the numeric property,
 * and then drives CalculateStartPoint and CalculateCorners, which ends in CalculateCornerRads.
 * While an existing or previous event is loaded, the shared sentByOther flag lets numeric setters
 * refresh the display text without undo records. Command handlers cycle the frame type, position
 * type and cut direction, and AddToGraph puts the rectangle into a copy of the event list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;


namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Uses cut direction, lead-in/out, kerf, feedrate, UID and sentByOther members it does not
    /// declare itself, so they come from its base. A new instance is built for each opened
    /// rectangle event, and only instances opened for modification subscribe to the messenger.
    /// </summary>
    class RecFrameViewModel : MainViewModel
    {
        /// <summary>
        /// Starts at the enum's zero value. PosType cycles it, and CalculateStartPoint and
        /// CalculateCorners read it to decide which point of the rectangle the X/Y position names.
        /// </summary>
        private Constants.PositionTypes _recFramePosType = new Constants.PositionTypes();
        /// <summary>
        /// Caption beside the position fields: "Center Pos" for the Center type, "Corner Pos" for
        /// the four corner types.
        /// </summary>
        private string _recFramePosTypeLabel = "Center Pos";
        /// <summary>
        /// The CentPos fields hold whichever reference point RecFramePosType selects, not only the
        /// centre. Length runs along X and width along Y in every corner calculation below.
        /// </summary>
        private double _recFrameCentPosX, _recFrameCentPosY, _recFrameStartX, _recFrameStartY, _recFrameLength, _recFrameWidth, _recFrameCornRad;

        /// <summary>
        /// Display texts start with a '.' and four decimals because each getter splits on '.' and
        /// cuts the fractional part to DecimalAccuracy digits.
        /// </summary>
        private string _recFrameCentPosXScreen = "0.0000";
        private string _recFrameCentPosYScreen = "0.0000";
        private string _recFrameLengthScreen = "0.0000";
        private string _recFrameWidthScreen = "0.0000";
        private string _recFrameCornRadScreen = "0.0000";

        /// <summary>
        /// Re-entry guard around the CalculateStartPoint/CalculateCorners pair that the *Screen
        /// setters run after a change.
        /// </summary>
        bool changed;
        /// <summary>
        /// Corners in the order 0 (min X, min Y), 1 (min X, max Y), 2 (max X, max Y), 3 (max X, min
        /// Y). They are written element by element, which changes the stored Point structs because
        /// array elements are variables, not copies.
        /// </summary>
        private Point[] _recCorners = new Point[4];
        /// <summary>
        /// Per-corner rounding arc data from ConnectRadius.LineLineConnRad, indexed like
        /// RecCorners: arc start points here, end points and centres in the next two arrays.
        /// </summary>
        private Point[] _shadowRecCornersStart = new Point[4];
        private Point[] _shadowRecCornersEnd = new Point[4];
        private Point[] _shadowRecCornersCent = new Point[4];
        /// <summary>
        /// One Bezier point list per corner, rebuilt from the three shadow arrays at the end of
        /// CalculateCornerRads.
        /// </summary>
        private List<Point>[] _recCornersBezierPoints = new List<Point>[4];

        /// <summary>
        /// Row and tab values for the lead-in/out and overcut fields. These defaults match
        /// ShowLeadInDir, and in both layouts each shown field's tab value is its row minus one.
        /// </summary>
        private int _leadInDirRow = 11;
        private int _leadInDirTab = 10;
        private int _leadInRadRow = 12;
        private int _leadInRadTab = 11;
        private int _leadOutTypeRow = 13;
        private int _leadOutTypeTab = 12;
        private int _leadOutDirRow = 14;
        private int _leadOutDirTab = 13;
        private int _leadOutRadRow = 15;
        private int _leadOutRadTab = 14;
        private int _overCutRow = 16;
        private int _overCutTab = 15;

        /// <summary>
        /// Hidden for the Marking frame type and visible for the other three.
        /// </summary>
        private Visibility _nonMarkingVis;
        /// <summary>
        /// Visible only with the Center frame type, through ShowLeadInDir.
        /// </summary>
        private Visibility _leadInOutDirVis;

        /// <summary>
        /// Position reached by the events before this one. It stays at (0,0) when the event is
        /// first in the list, and it is added to X or Y only while XInc or YInc is on.
        /// </summary>
        Point currentPosition;
        /// <summary>
        /// Indicators for incremental X/Y entry, kept in step with XInc and YInc by AbsInc and
        /// LoadModifiedValues.
        /// </summary>
        private Visibility _xIncVis = Visibility.Hidden;
        private Visibility _yIncVis = Visibility.Hidden;

        /// <summary>
        /// Process-wide messenger used to broadcast RectMarking/RectNotMarking and, for modified
        /// events, to listen for RectLoaded.
        /// </summary>
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;



        /// <summary>
        /// DecimalAccuracy must be copied before LoadModalValues. Loading a radius runs
        /// CalculateCornerRads, which reads RecFrameCornRadScreen, and that getter truncates with
        /// DecimalAccuracy.
        /// </summary>
        public RecFrameViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {

            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DecimalAccuracy = context.DecimalAccuracy;

            FrameTypeScreen = "Center Rect";

            // Only events after the first have a preceding position to start from.
            if (i > 0)
            {
                currentPosition = HelperFunctions.GetCurrentPosition(data, i);
            }
            // When inserting from the header the new event goes after the current one, so it shows
            // the number of the event at currEvent + 1. Numbers are zero-padded to three digits,
            // e.g. 7 becomes "007".
            if (MainWindow.insertingFromHeader)
            {
                //inserting
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
            }
            else
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
            }

            // Modal values load first so that, when modifying, LoadModifiedValues overwrites them
            // with the edited event's own values.
            LoadModalValues(data, i);

            if (sentByMod)
            {
                LoadModifiedValues(data, i);
            }

        }

        /// <summary>
        /// Also raises RecFramePosTypeScreen, because that text is derived from this value.
        /// </summary>
        public Constants.PositionTypes RecFramePosType
        {
            get
            {
                return _recFramePosType;
            }
            set
            {
                _recFramePosType = value;
                OnPropertyChanged("RecFramePosType");
                OnPropertyChanged("RecFramePosTypeScreen");

            }
        }
        /// <summary>
        /// Display name of the position type. Enum values without a case fall back to their enum
        /// name, and the setter accepts and discards any value.
        /// </summary>
        public string RecFramePosTypeScreen
        {
            get
            {
                switch (RecFramePosType)
                {
                    case Constants.PositionTypes.Center:
                        return "Center";
                    case Constants.PositionTypes.LowerLeft:
                        return "Lower Left";
                    case Constants.PositionTypes.LowerRight:
                        return "Lower Right";
                    case Constants.PositionTypes.UpperLeft:
                        return "Upper Left";
                    case Constants.PositionTypes.UpperRight:
                        return "Upper Right";
                    default:
                        return RecFramePosType.ToString();
                }
            }
            set
            {
            }
        }

        public string RecFramePosTypeLabel
        {
            get
            {
                return _recFramePosTypeLabel;

            }
            set
            {
                _recFramePosTypeLabel = value;
                OnPropertyChanged("RecFramePosTypeLabel");
            }
        }

        /// <summary>
        /// While sentByOther is set, the value is pushed through RecFramePosXScreen so the display
        /// text and the geometry follow without an undo record. That setter skips writing back here
        /// in this mode, which keeps the two setters from calling each other.
        /// </summary>
        public double RecFramePosX
        {
            get
            {
                return _recFrameCentPosX;
            }
            set
            {
                _recFrameCentPosX = value;
                if (sentByOther)
                {
                    RecFramePosXScreen = _recFrameCentPosX.ToString();
                }
                OnPropertyChanged("RecFramePosX");
            }
        }
        /// <summary>
        /// The getter truncates rather than rounds: with DecimalAccuracy 2, "12.3456" shows as
        /// "12.34". It needs a '.' with at least DecimalAccuracy digits after it, which the
        /// four-decimal reformatting at the end of the setter supplies.
        /// </summary>
        public string RecFramePosXScreen
        {
            get
            {
                string[] splitter = _recFrameCentPosXScreen.Split('.');
                return splitter[0] + "." + splitter[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                // Empty input is replaced by the default text before its first character is read.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                // A leading '=' marks an expression. The rest of the text goes to
                // TextMathEval.Evaluate, whose first element 1 means failure and whose second
                // element is taken as the value.
                if (chars[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    // On failure the text and the number keep their old values, and
                    // MainWindow.isNumberIssue is raised so other code can tell the entry was
                    // refused.
                    if (result[0] == 1)
                    {
                        RYOMessageBox invalid = new RYOMessageBox("Invalid data entered");
                        invalid.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _recFrameCentPosXScreen = result[1].ToString();

                    // The undo record is taken before RecFramePosX changes, so it holds the
                    // previous number. No record is written while checking, undoing or loading.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFramePosXScreen", _recFrameCentPosX, UID);
                    }

                    // While loading, RecFramePosX has already been set, since it is the caller of
                    // this setter.
                    if (!sentByOther)
                        RecFramePosX = Convert.ToDouble(_recFrameCentPosXScreen);
                    // A position change moves the start point and all four corners, and
                    // CalculateCorners refits the corner arcs.
                    if (!changed)
                    {
                        changed = true;
                        CalculateStartPoint(); CalculateCorners();
                        changed = false;
                    }

                    // Reformatting from the stored number gives four decimals, e.g. input "3" is
                    // kept as "3.0000".
                    _recFrameCentPosXScreen = string.Format("{0:0.0000}", _recFrameCentPosX);

                    OnPropertyChanged("RecFramePosXScreen");

                    return;
                }

                // Plain input must parse as a double. Spaces are trimmed before the text is stored
                // and converted.
                double val;
                bool isNum = double.TryParse(value, out val);
                if (!isNum)
                {
                    RYOMessageBox notNum = new RYOMessageBox("The X value for position must be a number.");
                    notNum.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _recFrameCentPosXScreen = value.Trim(' ');

                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRecState("RecFramePosXScreen", _recFrameCentPosX, UID);
                }

                if (!sentByOther)
                    RecFramePosX = Convert.ToDouble(_recFrameCentPosXScreen);
                if (!changed)
                {
                    changed = true;
                    CalculateStartPoint(); CalculateCorners();
                    changed = false;
                }

                _recFrameCentPosXScreen = string.Format("{0:0.0000}", _recFrameCentPosX);

                OnPropertyChanged("RecFramePosXScreen");
            }
        }
        /// <summary>
        /// Y counterpart of RecFramePosX, with the same loading path through RecFramePosYScreen.
        /// </summary>
        public double RecFramePosY
        {
            get
            {
                return _recFrameCentPosY;
            }
            set
            {
                _recFrameCentPosY = value;
                if (sentByOther)
                {
                    RecFramePosYScreen = _recFrameCentPosY.ToString();
                }
                OnPropertyChanged("RecFramePosY");
            }
        }
        /// <summary>
        /// Same parse, evaluate, undo and recalculate flow as RecFramePosXScreen, applied to the Y
        /// position and its own undo key.
        /// </summary>
        public string RecFramePosYScreen
        {
            get
            {
                string[] splitter = _recFrameCentPosYScreen.Split('.');
                return splitter[0] + "." + splitter[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (result[0] == 1)
                    {
                        RYOMessageBox invalid = new RYOMessageBox("Invalid data entered");
                        invalid.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _recFrameCentPosYScreen = result[1].ToString();

                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFramePosYScreen", _recFrameCentPosY, UID);
                    }

                    if (!sentByOther)
                        RecFramePosY = Convert.ToDouble(_recFrameCentPosYScreen);
                    if (!changed)
                    {
                        changed = true;
                        CalculateStartPoint(); CalculateCorners();
                        changed = false;
                    }

                    _recFrameCentPosYScreen = string.Format("{0:0.0000}", _recFrameCentPosY);

                    OnPropertyChanged("RecFramePosYScreen");

                    return;
                }

                double val;
                bool isNum = double.TryParse(value, out val);
                if (!isNum)
                {
                    RYOMessageBox notNum = new RYOMessageBox("The Y value for position must be a number.");
                    notNum.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _recFrameCentPosYScreen = value.Trim(' ');

                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRecState("RecFramePosYScreen", _recFrameCentPosY, UID);
                }

                if (!sentByOther)
                    RecFramePosY = Convert.ToDouble(_recFrameCentPosYScreen);
                if (!changed)
                {
                    changed = true;
                    CalculateStartPoint(); CalculateCorners();
                    changed = false;
                }

                _recFrameCentPosYScreen = string.Format("{0:0.0000}", _recFrameCentPosY);


                OnPropertyChanged("RecFramePosYScreen");

            }
        }
        /// <summary>
        /// Start point of the cut. CalculateStartPoint and both mirrored corner methods set it to
        /// the midpoint of the edge from corner 1 to corner 2.
        /// </summary>
        public double RecFrameStartX
        {
            get
            {
                return _recFrameStartX;
            }
            set
            {
                _recFrameStartX = value;
                OnPropertyChanged("RecFrameStartX");
            }
        }
        public double RecFrameStartY
        {
            get
            {
                return _recFrameStartY;
            }
            set
            {
                _recFrameStartY = value;
                OnPropertyChanged("RecFrameStartY");
            }
        }
        /// <summary>
        /// Extent along X. Setting it while loading routes through RecFrameLengthScreen so the
        /// display text and the geometry follow.
        /// </summary>
        public double RecFrameLength
        {
            get
            {
                return _recFrameLength;
            }
            set
            {
                _recFrameLength = value;
                if (sentByOther)
                {
                    RecFrameLengthScreen = _recFrameLength.ToString();
                }
                OnPropertyChanged("RecFrameLength");
            }
        }
        /// <summary>
        /// Same flow as the position texts. A length change also moves the start point and corners,
        /// because both are measured from the reference point by half or whole lengths.
        /// </summary>
        public string RecFrameLengthScreen
        {
            get
            {
                string[] splitter = _recFrameLengthScreen.Split('.');
                return splitter[0] + "." + splitter[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (result[0] == 1)
                    {
                        RYOMessageBox invalid = new RYOMessageBox("Invalid data entered");
                        invalid.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _recFrameLengthScreen = result[1].ToString();

                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFrameLengthScreen", _recFrameLength, UID);
                    }

                    if (!sentByOther)
                        RecFrameLength = Convert.ToDouble(_recFrameLengthScreen);
                    if (!changed)
                    {
                        changed = true;
                        CalculateStartPoint(); CalculateCorners();
                        changed = false;
                    }

                    _recFrameLengthScreen = string.Format("{0:0.0000}", _recFrameLength);

                    OnPropertyChanged("RecFrameLengthScreen");

                    return;
                }

                double val;
                bool isNum = double.TryParse(value, out val);
                if (!isNum)
                {
                    RYOMessageBox notNum = new RYOMessageBox("The value for Length must be a number.");
                    notNum.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _recFrameLengthScreen = value.Trim(' ');

                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRecState("RecFrameLengthScreen", _recFrameLength, UID);
                }

                if (!sentByOther)
                    RecFrameLength = Convert.ToDouble(_recFrameLengthScreen);
                if (!changed)
                {
                    changed = true;
                    CalculateStartPoint(); CalculateCorners();
                    changed = false;
                }

                _recFrameLengthScreen = string.Format("{0:0.0000}", _recFrameLength);

                OnPropertyChanged("RecFrameLengthScreen");
            }
        }
        /// <summary>
        /// Extent along Y, with the same loading path through RecFrameWidthScreen.
        /// </summary>
        public double RecFrameWidth
        {
            get
            {
                return _recFrameWidth;
            }
            set
            {
                _recFrameWidth = value;
                if (sentByOther)
                {
                    RecFrameWidthScreen = _recFrameWidth.ToString();
                }
                OnPropertyChanged("RecFrameWidth");
            }
        }
        /// <summary>
        /// Same flow as RecFrameLengthScreen, applied to the width under its own undo key.
        /// </summary>
        public string RecFrameWidthScreen
        {
            get
            {
                string[] splitter = _recFrameWidthScreen.Split('.');
                return splitter[0] + "." + splitter[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (result[0] == 1)
                    {
                        RYOMessageBox invalid = new RYOMessageBox("Invalid data entered");
                        invalid.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _recFrameWidthScreen = result[1].ToString();

                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFrameWidthScreen", _recFrameWidth, UID);
                    }

                    if (!sentByOther)
                        RecFrameWidth = Convert.ToDouble(_recFrameWidthScreen);
                    if (!changed)
                    {
                        changed = true;
                        CalculateStartPoint(); CalculateCorners();
                        changed = false;
                    }

                    _recFrameWidthScreen = string.Format("{0:0.0000}", _recFrameWidth);

                    OnPropertyChanged("RecFrameWidthScreen");

                    return;
                }

                double val;
                bool isNum = double.TryParse(value, out val);
                if (!isNum)
                {
                    RYOMessageBox notNum = new RYOMessageBox("The value for Width must be a number.");
                    notNum.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _recFrameWidthScreen = value.Trim(' ');

                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRecState("RecFrameWidthScreen", _recFrameWidth, UID);
                }

                if (!sentByOther)
                    RecFrameWidth = Convert.ToDouble(_recFrameWidthScreen);
                if (!changed)
                {
                    changed = true;
                    CalculateStartPoint(); CalculateCorners();
                    changed = false;
                }

                _recFrameWidthScreen = string.Format("{0:0.0000}", _recFrameWidth);

                OnPropertyChanged("RecFrameWidthScreen");

            }
        }
        /// <summary>
        /// Radius used to round all four corners. A value of 0 makes CalculateCornerRads skip the
        /// corner fitting.
        /// </summary>
        public double RecFrameCornRad
        {
            get
            {
                return _recFrameCornRad;
            }
            set
            {
                _recFrameCornRad = value;
                if (sentByOther)
                {
                    RecFrameCornRadScreen = _recFrameCornRad.ToString();
                }
                OnPropertyChanged("RecFrameCornRad");
            }
        }
        /// <summary>
        /// Unlike the other fields, a radius change recomputes only the corner arcs, not the
        /// corners or the start point.
        /// </summary>
        public string RecFrameCornRadScreen
        {
            get
            {
                string[] splitter = _recFrameCornRadScreen.Split('.');
                return splitter[0] + "." + splitter[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (result[0] == 1)
                    {
                        RYOMessageBox invalid = new RYOMessageBox("Invalid data entered");
                        invalid.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // The radius may equal a side but not exceed either one: with length 10 and
                    // width 4, 4 is accepted and 4.5 is refused.
                    if (result[1] > RecFrameLength || result[1] > RecFrameWidth)
                    {
                        RYOMessageBox shorter = new RYOMessageBox("Corner radius cannot be larger than length or width.");
                        shorter.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _recFrameCornRadScreen = result[1].ToString();

                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFrameCornRadScreen", _recFrameCornRad, UID);
                    }

                    if (!sentByOther)
                        RecFrameCornRad = Convert.ToDouble(_recFrameCornRadScreen);

                    _recFrameCornRadScreen = string.Format("{0:0.0000}", _recFrameCornRad);

                    OnPropertyChanged("RecFrameCornRadScreen");
                    // CalculateCornerRads reads the radius back through RecFrameCornRadScreen, so
                    // the text has to be reformatted before this call. The radius actually used is
                    // the truncated display value, e.g. 1.2345 becomes 1.23 with DecimalAccuracy
                    // 2.
                    CalculateCornerRads();

                    return;
                }

                double val;
                bool isNum = double.TryParse(value, out val);
                if (!isNum)
                {
                    RYOMessageBox notNum = new RYOMessageBox("The value for corner radius must be a number.");
                    notNum.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                // Same side check for plain numeric input, done before any state changes.
                if (Convert.ToDouble(value) > Convert.ToDouble(RecFrameLength) || Convert.ToDouble(value) > Convert.ToDouble(RecFrameWidth))
                {
                    RYOMessageBox shorter = new RYOMessageBox("Corner radius cannot be larger than length or width.");
                    shorter.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _recFrameCornRadScreen = value.Trim(' ');

                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRecState("RecFrameCornRadScreen", _recFrameCornRad, UID);
                }

                if (!sentByOther)
                    RecFrameCornRad = Convert.ToDouble(_recFrameCornRadScreen);

                _recFrameCornRadScreen = string.Format("{0:0.0000}", _recFrameCornRad);

                OnPropertyChanged("RecFrameCornRadScreen");
                CalculateCornerRads();
            }
        }
        /// <summary>
        /// The setter notifies, but CalculateCorners writes the elements in place and so raises no
        /// RecCorners notification.
        /// </summary>
        public Point[] RecCorners
        {
            get { return _recCorners; }
            set { _recCorners = value; OnPropertyChanged("RecCorners"); }
        }

        /// <summary>
        /// These three arrays and RecCornersBezierPoints raise no change notification.
        /// LoadModifiedValues replaces them with the arrays stored on the edited event.
        /// </summary>
        public Point[] ShadowRecCornersStart
        {
            get
            {
                return _shadowRecCornersStart;
            }
            set
            {
                _shadowRecCornersStart = value;
            }
        }

        public Point[] ShadowRecCornersEnd
        {
            get
            {
                return _shadowRecCornersEnd;
            }
            set
            {
                _shadowRecCornersEnd = value;
            }
        }

        public Point[] ShadowRecCornersCent
        {
            get
            {
                return _shadowRecCornersCent;
            }
            set
            {
                _shadowRecCornersCent = value;
            }
        }

        public List<Point>[] RecCornersBezierPoints
        {
            get
            {
                return _recCornersBezierPoints;
            }
            set
            {
                _recCornersBezierPoints = value;
            }
        }

        /// <summary>
        /// The row/tab pairs below are rewritten together by HideLeadInDir and ShowLeadInDir, and
        /// each setter notifies on its own.
        /// </summary>
        public int LeadInDirRow
        {
            get
            {
                return _leadInDirRow;
            }

            set
            {
                _leadInDirRow = value;
                OnPropertyChanged("LeadInDirRow");
            }
        }

        public int LeadInDirTab
        {
            get
            {
                return _leadInDirTab;
            }

            set
            {
                _leadInDirTab = value;
                OnPropertyChanged("LeadInDirTab");
            }
        }

        public int LeadInRadRow
        {
            get
            {
                return _leadInRadRow;
            }

            set
            {
                _leadInRadRow = value;
                OnPropertyChanged("LeadInRadRow");
            }
        }

        public int LeadInRadTab
        {
            get
            {
                return _leadInRadTab;
            }

            set
            {
                _leadInRadTab = value;
                OnPropertyChanged("LeadInRadTab");
            }
        }

        public int LeadOutTypeRow
        {
            get
            {
                return _leadOutTypeRow;
            }

            set
            {
                _leadOutTypeRow = value;
                OnPropertyChanged("LeadOutTypeRow");
            }
        }

        public int LeadOutTypeTab
        {
            get
            {
                return _leadOutTypeTab;
            }

            set
            {
                _leadOutTypeTab = value;
                OnPropertyChanged("LeadOutTypeTab");
            }
        }

        public int LeadOutDirRow
        {
            get
            {
                return _leadOutDirRow;
            }

            set
            {
                _leadOutDirRow = value;
                OnPropertyChanged("LeadOutDirRow");
            }
        }

        public int LeadOutDirTab
        {
            get
            {
                return _leadOutDirTab;
            }

            set
            {
                _leadOutDirTab = value;
                OnPropertyChanged("LeadOutDirTab");
            }
        }

        public int LeadOutRadRow
        {
            get
            {
                return _leadOutRadRow;
            }

            set
            {
                _leadOutRadRow = value;
                OnPropertyChanged("LeadOutRadRow");
            }
        }

        public int LeadOutRadTab
        {
            get
            {
                return _leadOutRadTab;
            }

            set
            {
                _leadOutRadTab = value;
                OnPropertyChanged("LeadOutRadTab");
            }
        }

        public int OverCutRow
        {
            get
            {
                return _overCutRow;
            }

            set
            {
                _overCutRow = value;
                OnPropertyChanged("OverCutRow");
            }
        }

        public int OverCutTab
        {
            get
            {
                return _overCutTab;
            }

            set
            {
                _overCutTab = value;
                OnPropertyChanged("OverCutTab");
            }
        }

        public Visibility NonMarkingVis
        {
            get
            {
                return _nonMarkingVis;
            }

            set
            {
                _nonMarkingVis = value;
                OnPropertyChanged("NonMarkingVis");
            }
        }

        public Visibility LeadInOutDirVis
        {
            get
            {
                return _leadInOutDirVis;
            }

            set
            {
                _leadInOutDirVis = value;
                OnPropertyChanged("LeadInOutDirVis");
            }
        }

        /// <summary>
        /// Shown while X is entered incrementally; AbsInc and LoadModifiedValues set it together
        /// with XInc.
        /// </summary>
        public Visibility XIncVis
        {
            get
            {
                return _xIncVis;
            }

            set
            {
                _xIncVis = value;
                OnPropertyChanged("XIncVis");
            }
        }

        public Visibility YIncVis
        {
            get
            {
                return _yIncVis;
            }

            set
            {
                _yIncVis = value;
                OnPropertyChanged("YIncVis");
            }
        }

        /// <summary>
        /// When true, the X entry is relative: currentPosition.X is added before the corners and
        /// start point are computed. Plain auto-property with no notification.
        /// </summary>
        public bool XInc
        {
            get; set;
        }

        public bool YInc
        {
            get; set;
        }

        /// <summary>
        /// Created on first access and reused. Whether it can run comes from CanExecuteCommand.
        /// </summary>
        private ICommand _frameTypeCommand;
        public ICommand FrameTypeCommand
        {
            get
            {
                if (_frameTypeCommand == null)
                {
                    _frameTypeCommand = new RelayCommand(
                        param => FrameTypeClick(),
                        param => this.CanExecuteCommand()
                        );
                }
                return _frameTypeCommand;
            }
        }
        /// <summary>
        /// Cycles Center → Outside → Inside → Marking → Center, and any other frame type resets to
        /// Center. The lead-direction and kerf checks run after the new type and layout are in
        /// place.
        /// </summary>
        private void FrameTypeClick()
        {
            if (FrameType == Constants.FrameTypes.Center)
            {
                LoadOutsideRect();
            }
            else if (FrameType == Constants.FrameTypes.Outside)
            {
                LoadInsideRect();
            }
            else if (FrameType == Constants.FrameTypes.Inside)
            {
                LoadMarkingRect();
            }
            else
            {
                LoadCenterRect();
            }
            CheckLeadDir(); CheckKerfOff();
            if (MainWindow.mainWindow.helpMode)
            {
                Help.HelpFunction();
            }
        }

        private ICommand _posTypeCommand;
        public ICommand PosTypeCommand
        {
            get
            {
                if (_posTypeCommand == null)
                {
                    _posTypeCommand = new RelayCommand(
                        param => PosType(),
                        param => this.CanExecuteCommand()
                        );
                }
                return _posTypeCommand;
            }
        }
        /// <summary>
        /// Cycles Center → Upper Left → Upper Right → Lower Right → Lower Left → Center. It then
        /// recomputes the start point and corners, because the same X/Y now names a different point
        /// of the rectangle.
        /// </summary>
        private void PosType()
        {
            if (RecFramePosType == Constants.PositionTypes.Center)
            {
                RecFramePosType = Constants.PositionTypes.UpperLeft;
                RecFramePosTypeLabel = "Corner Pos";
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperLeft)
            {
                RecFramePosType = Constants.PositionTypes.UpperRight;
                RecFramePosTypeLabel = "Corner Pos";
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperRight)
            {
                RecFramePosType = Constants.PositionTypes.LowerRight;
                RecFramePosTypeLabel = "Corner Pos";
            }
            else if (RecFramePosType == Constants.PositionTypes.LowerRight)
            {
                RecFramePosType = Constants.PositionTypes.LowerLeft;
                RecFramePosTypeLabel = "Corner Pos";
            }
            else
            {
                RecFramePosType = Constants.PositionTypes.Center;
                RecFramePosTypeLabel = "Center Pos";
            }

            CalculateStartPoint(); CalculateCorners();
            if (MainWindow.mainWindow.helpMode)
            {
                Help.HelpFunction();
            }
        }

        /// <summary>
        /// Toggles between "CW" and "CCW", and any value other than "CW" becomes "CW". Corners are
        /// recomputed because CalculateCornerRads fits the arcs in an order that depends on the cut
        /// direction.
        /// </summary>
        public override void CutDirClick()
        {
            if (CutDir.Equals("CW"))
            {
                CutDir = "CCW";
            }
            else
            {
                CutDir = "CW";
            }

            CalculateCorners();
            CheckLeadDir(); CheckKerfOff();
        }

        /// <summary>
        /// For every position type the start point is the midpoint of the max-Y edge from corner 1
        /// to corner 2. Example: Center at (10, 5) with length 8 and width 4 gives start (10, 7).
        /// </summary>
        private void CalculateStartPoint()
        {
            double xCoord, yCoord;
            double x = RecFramePosX, y = RecFramePosY;
            // Incremental entry offsets the reference point by the position reached so far, e.g. X
            // 5 with currentPosition.X 2 gives 7.
            if (XInc)
            {
                x += currentPosition.X;
            }
            if (YInc)
            {
                y += currentPosition.Y;
            }
            if (RecFramePosType == Constants.PositionTypes.Center)
            {
                xCoord = x;
                yCoord = y + 0.5 * RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.LowerLeft)
            {
                xCoord = x + 0.5 * RecFrameLength;
                yCoord = y + RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperLeft)
            {
                xCoord = x + 0.5 * RecFrameLength;
                yCoord = y;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperRight)
            {
                xCoord = x - 0.5 * RecFrameLength;
                yCoord = y;
            }
            else
            {
                // The remaining case covers Lower Right and any other type. Here the reference
                // point is the max-X, min-Y corner, so the midpoint lies half a length to the left
                // and one width up.
                xCoord = x - 0.5 * RecFrameLength;
                yCoord = y + RecFrameWidth;
            }
            RecFrameStartX = xCoord;
            RecFrameStartY = yCoord;
        }
        /// <summary>
        /// Places corner 0 from the reference point and position type, then builds the others by
        /// stepping +Y by the width, +X by the length, and back to corner 0's Y. Example: Center
        /// (10, 5), length 8, width 4 gives (6,3), (6,7), (14,7), (14,3). It ends by refitting the
        /// corner arcs to the new corners.
        /// </summary>
        public void CalculateCorners()
        {
            double x = RecFramePosX, y = RecFramePosY;
            if (XInc)
            {
                x += currentPosition.X;
            }
            if (YInc)
            {
                y += currentPosition.Y;
            }
            if (RecFramePosType == Constants.PositionTypes.Center)
            {
                RecCorners[0].X = x - 0.5 * RecFrameLength;
                RecCorners[0].Y = y - 0.5 * RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.LowerLeft)
            {
                RecCorners[0].X = x;
                RecCorners[0].Y = y;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperLeft)
            {
                RecCorners[0].X = x;
                RecCorners[0].Y = y - RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperRight)
            {
                RecCorners[0].X = x - RecFrameLength;
                RecCorners[0].Y = y - RecFrameWidth;
            }
            else
            {
                RecCorners[0].X = x - RecFrameLength;
                RecCorners[0].Y = y;
            }

            RecCorners[1].X = RecCorners[0].X;
            RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

            RecCorners[2].X = RecCorners[1].X + RecFrameLength;
            RecCorners[2].Y = RecCorners[1].Y;

            RecCorners[3].X = RecCorners[2].X;
            RecCorners[3].Y = RecCorners[0].Y;
            CalculateCornerRads();
            return;
        }
        /// <summary>
        /// Variant that flips each corner type's placement in Y. The reference point becomes the
        /// corner on the other Y side, e.g. Lower Left anchors corner 1 and the rectangle extends
        /// toward −Y. Center matches CalculateCorners. Position types other than these five leave
        /// the corners as they were.
        /// </summary>
        public void CalculateHorizontalMirroredCorners()
        {
            double x = RecFramePosX, y = RecFramePosY;
            if (XInc)
            {
                x += currentPosition.X;
            }
            if (YInc)
            {
                y += currentPosition.Y;
            }
            if (RecFramePosType == Constants.PositionTypes.Center)
            {
                RecCorners[0].X = x - 0.5 * RecFrameLength;
                RecCorners[0].Y = y - 0.5 * RecFrameWidth;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.LowerLeft)
            {
                RecCorners[1].X = x;
                RecCorners[1].Y = y;

                RecCorners[0].X = RecCorners[1].X;
                RecCorners[0].Y = RecCorners[1].Y - RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperLeft)
            {
                RecCorners[0].X = x;
                RecCorners[0].Y = y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperRight)
            {
                RecCorners[3].X = x;
                RecCorners[3].Y = y;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;
            }
            else if (RecFramePosType == Constants.PositionTypes.LowerRight)
            {
                RecCorners[2].X = x;
                RecCorners[2].Y = y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;
            }
            // The start point is set from corner 1 here because CalculateStartPoint's
            // position-type offsets would give a different point for the flipped placement.
            RecFrameStartX = RecCorners[1].X + 0.5 * RecFrameLength;
            RecFrameStartY = RecCorners[1].Y;
            CalculateCornerRads();
        }
        /// <summary>
        /// Counterpart that flips the placement in X. For each corner type the reference point
        /// becomes the corner on the other X side, e.g. Lower Left anchors corner 3 and the
        /// rectangle extends toward −X. Center matches CalculateCorners.
        /// </summary>
        public void CalculateVerticalMirroredCorners()
        {
            double x = RecFramePosX, y = RecFramePosY;
            if (XInc)
            {
                x += currentPosition.X;
            }
            if (YInc)
            {
                y += currentPosition.Y;
            }
            if (RecFramePosType == Constants.PositionTypes.Center)
            {
                RecCorners[0].X = x - 0.5 * RecFrameLength;
                RecCorners[0].Y = y - 0.5 * RecFrameWidth;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.LowerLeft)
            {
                RecCorners[3].X = x;
                RecCorners[3].Y = y;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperLeft)
            {
                RecCorners[2].X = x;
                RecCorners[2].Y = y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;
            }
            else if (RecFramePosType == Constants.PositionTypes.UpperRight)
            {
                RecCorners[1].X = x;
                RecCorners[1].Y = y;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;
            }
            else if (RecFramePosType == Constants.PositionTypes.LowerRight)
            {
                RecCorners[0].X = x;
                RecCorners[0].Y = y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            RecFrameStartX = RecCorners[1].X + 0.5 * RecFrameLength;
            RecFrameStartY = RecCorners[1].Y;
            CalculateCornerRads();
        }

        /// <summary>
        /// Fits a rounding arc of the displayed radius at each corner, then turns each arc into
        /// Bezier points. LineLineConnRad gets the previous corner, the corner and the next corner
        /// in cut order: 3-0-1, 0-1-2, 1-2-3, 2-3-0 for CW, with the neighbours swapped for CCW.
        /// Its first item is a status, where 0 means success, and the next three are stored as
        /// centre, start and end.
        /// </summary>
        private void CalculateCornerRads()
        {
            double r = Convert.ToDouble(RecFrameCornRadScreen);
            // A zero radius skips the fitting, but the Bezier loop below still runs on whatever
            // arc data the shadow arrays already hold.
            if (r != 0)
            {
                int res;
                // The body runs at most once. Any failure breaks out, leaving the failing corner
                // and those after it with their previous arc data, and a full pass ends with res
                // at 0.
                do
                {
                    if (CutDir.Equals("CW"))
                    {
                        var answer = ConnectRadius.LineLineConnRad(RecCorners[3], RecCorners[0], RecCorners[1], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[0] = answer.Item2;
                        ShadowRecCornersStart[0] = answer.Item3;
                        ShadowRecCornersEnd[0] = answer.Item4;

                        answer = ConnectRadius.LineLineConnRad(RecCorners[0], RecCorners[1], RecCorners[2], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[1] = answer.Item2;
                        ShadowRecCornersStart[1] = answer.Item3;
                        ShadowRecCornersEnd[1] = answer.Item4;

                        answer = ConnectRadius.LineLineConnRad(RecCorners[1], RecCorners[2], RecCorners[3], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[2] = answer.Item2;
                        ShadowRecCornersStart[2] = answer.Item3;
                        ShadowRecCornersEnd[2] = answer.Item4;

                        answer = ConnectRadius.LineLineConnRad(RecCorners[2], RecCorners[3], RecCorners[0], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[3] = answer.Item2;
                        ShadowRecCornersStart[3] = answer.Item3;
                        ShadowRecCornersEnd[3] = answer.Item4;
                    }
                    else
                    {
                        var answer = ConnectRadius.LineLineConnRad(RecCorners[1], RecCorners[0], RecCorners[3], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[0] = answer.Item2;
                        ShadowRecCornersStart[0] = answer.Item3;
                        ShadowRecCornersEnd[0] = answer.Item4;

                        answer = ConnectRadius.LineLineConnRad(RecCorners[2], RecCorners[1], RecCorners[0], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[1] = answer.Item2;
                        ShadowRecCornersStart[1] = answer.Item3;
                        ShadowRecCornersEnd[1] = answer.Item4;

                        answer = ConnectRadius.LineLineConnRad(RecCorners[3], RecCorners[2], RecCorners[1], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[2] = answer.Item2;
                        ShadowRecCornersStart[2] = answer.Item3;
                        ShadowRecCornersEnd[2] = answer.Item4;

                        answer = ConnectRadius.LineLineConnRad(RecCorners[0], RecCorners[3], RecCorners[2], r);
                        res = answer.Item1;
                        if (res != 0)
                        {
                            break;
                        }
                        ShadowRecCornersCent[3] = answer.Item2;
                        ShadowRecCornersStart[3] = answer.Item3;
                        ShadowRecCornersEnd[3] = answer.Item4;
                    }
                } while (res != 0);

            }

            // For each corner, the angle at the arc centre between start and end is passed to
            // ArcCalc along with the radius and whether the cut direction is CW.
            for (int i = 0; i < 4; i++)
            {
                Point Cent = ShadowRecCornersCent[i];
                Point Start = ShadowRecCornersStart[i];
                Point End = ShadowRecCornersEnd[i];

                double angle = Geometry.BezierPointsAngle(Start, Cent, End);
                RecCornersBezierPoints[i] = ArcCalc.CalculateBezierPoints(Cent, Start, End, r, angle, CutDir == "CW");
            }
        }

        /// <summary>
        /// Removes both direction fields (row 0, tab −1) and packs lead-in radius, lead-out type,
        /// lead-out radius and overcut into rows 11–14 with tabs 10–13.
        /// </summary>
        private void HideLeadInDir()
        {
            LeadInOutDirVis = Visibility.Hidden;
            LeadInDirRow = 0;
            LeadInDirTab = -1;
            LeadOutDirRow = 0;
            LeadOutDirTab = -1;
            LeadInRadRow = 11;
            LeadInRadTab = 10;
            LeadOutTypeRow = 12;
            LeadOutTypeTab = 11;
            LeadOutRadRow = 13;
            LeadOutRadTab = 12;
            OverCutRow = 14;
            OverCutTab = 13;
        }

        /// <summary>
        /// Restores the full layout in rows 11–16, matching the field initializers.
        /// </summary>
        private void ShowLeadInDir()
        {
            LeadInOutDirVis = Visibility.Visible;
            LeadInDirRow = 11;
            LeadInDirTab = 10;
            LeadOutDirRow = 14;
            LeadOutDirTab = 13;
            LeadInRadRow = 12;
            LeadInRadTab = 11;
            LeadOutTypeRow = 13;
            LeadOutTypeTab = 12;
            LeadOutRadRow = 15;
            LeadOutRadTab = 14;
            OverCutRow = 16;
            OverCutTab = 15;
        }

        private void HideNonMarkingVariables()
        {
            NonMarkingVis = Visibility.Hidden;
        }

        private void ShowNonMarkingVariables()
        {
            NonMarkingVis = Visibility.Visible;
        }

        /// <summary>
        /// Outside, Inside and Center all show the non-marking fields and broadcast RectNotMarking;
        /// only Center also shows the lead directions.
        /// </summary>
        private void LoadOutsideRect()
        {
            FrameTypeScreen = "Outside Rect";
            FrameType = Constants.FrameTypes.Outside;
            HideLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
        }
        private void LoadInsideRect()
        {
            FrameTypeScreen = "Inside Rect";
            FrameType = Constants.FrameTypes.Inside;
            HideLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
        }
        private void LoadCenterRect()
        {
            FrameTypeScreen = "Center Rect";
            FrameType = Constants.FrameTypes.Center;
            ShowLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
        }
        /// <summary>
        /// Marking hides both the lead directions and the non-marking fields and broadcasts
        /// RectMarking.
        /// </summary>
        private void LoadMarkingRect()
        {
            FrameTypeScreen = "Marking Rect";
            FrameType = Constants.FrameTypes.Marking;
            HideLeadInDir();
            HideNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("RectMarking");
        }

        /// <summary>
        /// Answers a RectLoaded message. The instance that is currently selected re-broadcasts its
        /// marking state, and any other instance unsubscribes so it stops reacting to later
        /// messages.
        /// </summary>
        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "RectLoaded")
            {
                if (MainWindow.mainWindow.Context.RightSelectedViewModel != this)
                {
                    //the menu loaded is another one: this one is no longer shown and lets go of the messenger
                    simpleMessenger.MessageValueChanged -= OnSimpleMessengerValueChanged;
                }
                else if (FrameType == Constants.FrameTypes.Marking)
                {
                    simpleMessenger.RaiseMessageValueChanged("RectMarking");
                }
                else
                {
                    simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
                }
            }
        }

        /// <summary>
        /// Toggles incremental entry for whichever position box had focus last, matched by the
        /// element's Name. Focus anywhere else does nothing, and the geometry is not recomputed
        /// here.
        /// </summary>
        public void AbsInc()
        {
            FrameworkElement element = App.LastFocusedElement as FrameworkElement;
            switch (element.Name)
            {
                case "RecFramePosXScreen":
                    if (XInc)
                    {
                        XInc = false;
                        XIncVis = Visibility.Hidden;
                    }
                    else
                    {
                        XInc = true;
                        XIncVis = Visibility.Visible;
                    }
                    break;
                case "RecFramePosYScreen":
                    if (YInc)
                    {
                        YInc = false;
                        YIncVis = Visibility.Hidden;
                    }
                    else
                    {
                        YInc = true;
                        YIncVis = Visibility.Visible;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills every field from the event being modified. With sentByOther set, each numeric
        /// assignment refreshes its display text and geometry without undo records.
        /// </summary>
        private void LoadModifiedValues(List<Data> data, int i)
        {
            // Only events opened for modification subscribe; the handler unsubscribes once another
            // view model is selected.
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            sentByOther = true;
            InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
            FrameType = data[i].FrameType;
            RecFramePosType = data[i].RectFramePosType;
            // Any value other than 100000 in IncrementCentX switches on incremental X and is used
            // as the X entry, while exactly 100000 takes RectFrameCentX. XInc is set before
            // RecFramePosX so the recomputed corners include the offset.
            if (data[i].IncrementCentX != 100000)
            {
                XInc = true;
                XIncVis = Visibility.Visible;
                RecFramePosX = data[i].IncrementCentX;
            }
            else
            {
                RecFramePosX = data[i].RectFrameCentX;
            }

            if (data[i].IncrementCentY != 100000)
            {
                YInc = true;
                YIncVis = Visibility.Visible;
                RecFramePosY = data[i].IncrementCentY;
            }
            else
            {
                RecFramePosY = data[i].RectFrameCentY;
            }

            // Length and width are set before the radius so the radius check in
            // RecFrameCornRadScreen compares against the loaded sides.
            RecFrameLength = data[i].RectFrameLength;
            RecFrameWidth = data[i].RectFrameWidth;
            RecFrameCornRad = data[i].RectFrameCornRad;
            // The cut direction is compared as text ("CW"/"CCW") throughout this class, so the
            // stored value is converted with ToString.
            CutDir = data[i].CutDir.ToString();
            FeedrateOverridePercent = data[i].FeedrateOverridePercentage;
            LeadInType = data[i].LeadInType;
            LeadInDir = data[i].LeadInDir;
            LeadInLengthOrRadius = data[i].LeadInDistance;
            LeadOutType = data[i].LeadOutType;
            LeadOutDir = data[i].LeadOutDir;
            LeadOutLengthOrRadius = data[i].LeadOutDistance;
            KerfOff = data[i].KerfOff;
            GroupNumber = data[i].GroupNumber;
            // The stored arc data replaces what the recalculations above produced.
            RecCornersBezierPoints = data[i].RecCornersBezierPoints;
            ShadowRecCornersStart = data[i].ShadowRecCornersStart;
            ShadowRecCornersEnd = data[i].ShadowRecCornersEnd;
            ShadowRecCornersCent = data[i].ShadowRecCornersCent;
            UID = data[i].UID;
            OverCutDistance = data[i].OverCutDistance;
            // From here on, *Screen edits again record undo states and write back their numbers.
            sentByOther = false;
            if (data[i].RectFramePosType != Constants.PositionTypes.Center)
            {
                RecFramePosTypeLabel = "Corner Pos";
            }

            // Arc lead types relabel the distance fields as radii.
            if (data[i].LeadInType.Equals("Arc"))
            {
                LeadInLabel = "Lead-In Radius";
            }
            if (data[i].LeadOutType.Equals("Arc"))
            {
                LeadOutLabel = "Lead-Out Radius";
            }

            // Reapplies the layout and broadcasts the marking state for the stored frame type. Any
            // type other than Center, Outside or Marking is treated as Inside.
            if (data[i].FrameType == Constants.FrameTypes.Center)
            {
                LoadCenterRect();
            }
            else if (data[i].FrameType == Constants.FrameTypes.Outside)
            {
                LoadOutsideRect();
            }
            else if (data[i].FrameType == Constants.FrameTypes.Marking)
            {
                LoadMarkingRect();
            }
            else
            {
                LoadInsideRect();
            }
        }
        /// <summary>
        /// Takes the feedrate override from the events before i. When the previous event is also a
        /// rectangle, it also copies that event's frame type, position type, size, radius, cut
        /// direction and lead settings, but not its position.
        /// </summary>
        private void LoadModalValues(List<Data> data, int i)
        {
            FeedrateOverridePercentScreen = HelperFunctions.GetLastFeedrateOverridePercentage(data, i);
            // The i > 0 check keeps data[i - 1] in range.
            if (i > 0 && data[i - 1].Type == Data.Shape.Rect)
            {
                sentByOther = true;
                FrameType = data[i - 1].FrameType;
                RecFramePosType = data[i - 1].RectFramePosType;
                RecFrameLength = data[i - 1].RectFrameLength;
                RecFrameWidth = data[i - 1].RectFrameWidth;
                RecFrameCornRad = data[i - 1].RectFrameCornRad;
                CutDir = data[i - 1].CutDir.ToString();
                LeadInType = data[i - 1].LeadInType;
                LeadInDir = data[i - 1].LeadInDir;
                LeadInLengthOrRadius = data[i - 1].LeadInDistance;
                LeadOutType = data[i - 1].LeadOutType;
                LeadOutDir = data[i - 1].LeadOutDir;
                LeadOutLengthOrRadius = data[i - 1].LeadOutDistance;
                sentByOther = false;
                // Same frame-type dispatch as in LoadModifiedValues, so the layout and marking
                // broadcast match the copied type.
                if (FrameType == Constants.FrameTypes.Center)
                {
                    LoadCenterRect();
                }
                else if (FrameType == Constants.FrameTypes.Outside)
                {
                    LoadOutsideRect();
                }
                else if (FrameType == Constants.FrameTypes.Marking)
                {
                    LoadMarkingRect();
                }
                else
                {
                    LoadInsideRect();
                }
            }
        }
        /// <summary>
        /// Works on a new list holding the same entries, so the caller's list keeps its contents.
        /// The rectangle goes after currEvent when inserting from the header (currEvent 4 gives
        /// index 5) and at currEvent otherwise. When modifying, it replaces the event at currEvent.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            List<Data> editData = data.ToList<Data>();

            Data rect = AddData.AddRectData(editData, currEvent);
            // The UID comes from the built Data so later SaveRecState calls pass the new event's
            // UID.
            UID = rect.UID;
            if (!MainWindow.modifyClicked)
                if (MainWindow.insertingFromHeader)
                {
                    editData.Insert(currEvent + 1, rect);
                }
                else
                {
                    editData.Insert(currEvent, rect);
                }
            else
                editData[currEvent] = rect;
            return editData;
        }
    }
}
