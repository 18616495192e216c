/*
 * Edits the parameters of a mirror event and reflects a run of cut events across a line built from
 * them. The instance side keeps each parameter twice, as a number and as display text. The text
 * setters check the input, record an undo snapshot of the old value, then write the number. The
 * shared changed flag and the inherited sentByOther flag stop setters from cascading into each
 * other or re-checking stored values. The static side starts at MirrorDataSet, which collects the
 * events, optionally marks the originals skipped, and runs either the forward path (MirrorEvents)
 * or the reversed path (MirrorReverse) before adjusting rapids; AddToGraph then puts the mirror
 * event into a cloned data set.
 */
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Uses members it does not declare, such as sentByOther, UID, DecimalAccuracy, RemoveOG,
    /// RemoveOGScreen, InstructionNumber, GroupNumber, EventRangeCheck and OnPropertyChanged, from
    /// its MainViewModel base.
    /// </summary>
    class MirrorMenuViewModel : MainViewModel
    {
        /// <summary>
        /// The event list given to the constructor. Only the reference is kept, so the screen
        /// setters check event numbers and search group bounds against the caller's list as it is
        /// at the moment of the edit.
        /// </summary>
        List<Data> data;

        /// <summary>
        /// Re-entry guard for the event-range setters. A user edit sets it, and any screen setter
        /// reached from inside that edit skips its undo save and its own cascade. Example: typing 5
        /// into GroupStartEventScreen sets changed, then assigns StartEventScreen; that nested
        /// setter sees changed is true and does not reset GroupStartEventScreen to "0", which would
        /// otherwise cancel the group just chosen.
        /// </summary>
        bool changed = false;

        #region MIRROR PARAMETERS
        #region Variables
        /// <summary>
        /// Numeric event values written by the screen setters; 0 in _groupStartEvent is accepted as
        /// "no group" and skips the group-type check.
        /// </summary>
        private int _groupStartEvent = 0;
        private int _startEvent = 0;
        private int _endEvent = 0;
        private double _xOffset = 0;
        private double _yOffset = 0;
        private double _angle = 0;
        /// <summary>
        /// Layout defaults for the Horizontal mirror line, the same values LoadHorizontal writes:
        /// the Y offset sits at row 5 with tab 4, X offset and angle get row 0 and tab -1, and the
        /// last two inputs follow at rows 6 and 7.
        /// </summary>
        private int _xOffTab = -1;
        private int _yOffTab = 4;
        private int _angleTab = -1;
        private int _removeOGTab = 5;
        private int _sameCutDirTab = 6;
        private int _xOffRow = 0;
        private int _yOffRow = 5;
        private int _angleRow = 0;
        private int _removeOGRow = 6;
        private int _sameCutDirRow = 7;
        private Visibility _xOffVis = Visibility.Hidden;
        /// <summary>
        /// Left at the Visibility default, which is Visible, so the Y offset input shows for the
        /// initial Horizontal line.
        /// </summary>
        private Visibility _yOffVis;
        private Visibility _angleVis = Visibility.Hidden;

        /// <summary>
        /// Public field, so assigning it raises no change notification; the bound text is
        /// MirrorLineScreen, which the Load methods set together with it.
        /// </summary>
        public Data.MirrorLines MirrorLine = Data.MirrorLines.Horizontal;

        /// <summary>
        /// Display text backing fields. The offset and angle strings must contain a '.' and at
        /// least DecimalAccuracy digits after it, because their getters split on '.' and cut the
        /// fraction; the four-decimal defaults and the four-decimal format the setters store meet
        /// this for accuracies up to 4.
        /// </summary>
        private string _groupStartEventScreen = "0";
        private string _startEventScreen = "0";
        private string _endEventScreen = "0";
        private string _xOffsetScreen = "0.0000";
        private string _yOffsetScreen = "0.0000";
        private string _angleScreen = "0.0000";
        private string _mirrorLineScreen = "Horizontal";
        private string _sameCutDirScreen = "NO";
        /// <summary>
        /// Only spaces are trimmed from accepted input.
        /// </summary>
        private char[] charsToTrim = { ' ' };
        #endregion

        #region Commands
        /// <summary>
        /// Created on first access by the command getters and reused after that.
        /// </summary>
        private ICommand _mirrorLineCommand;
        private ICommand _sameCutDirCommand;
        #endregion

        #region Properties
        /// <summary>
        /// Number side of the group start. User edits reach it through GroupStartEventScreen; when
        /// sentByOther is set, as while loading a stored event, the value flows the other way into
        /// the text.
        /// </summary>
        public int GroupStartEvent
        {
            get { return _groupStartEvent; }
            set
            {
                _groupStartEvent = value;
                // Calling the text setter here cannot loop back, because that setter only assigns
                // GroupStartEvent when sentByOther is false.
                if (sentByOther)
                {
                    GroupStartEventScreen = _groupStartEvent.ToString();
                }
                OnPropertyChanged("GroupStartEvent");
            }
        }

        public string GroupStartEventScreen
        {
            get
            {
                // Pads to four digits and stores the padded text back, e.g. "7" becomes "0007";
                // longer text is left as it is.
                _groupStartEventScreen = _groupStartEventScreen.PadLeft(4, '0');
                return _groupStartEventScreen;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                int userGiven;
                // Rejects text that is not a whole number and, for user input, any nonzero number
                // whose event in data is not a Group; 0 passes and means no group.
                if (!Int32.TryParse(value, out userGiven) || (userGiven != 0 && data[HelperFunctions.GetIndexFromEventNumber(data, userGiven)].Type != Data.Shape.Group && !sentByOther))
                {
                    new RYOMessageBox("Must Enter a Valid Event Number", RYOMessageBox.MessageType.Ok).ShowDialog();
                    // On rejection a message box is shown, the shared MainWindow.isNumberIssue
                    // flag is raised and the old value stays.
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _groupStartEventScreen = value.Trim(charsToTrim);
                // Position in data of the chosen event, found by event number; the Collapsed test
                // below reads it.
                int index = HelperFunctions.GetIndexFromEventNumber(data, Convert.ToInt32(_groupStartEventScreen));


                // The cascade runs only for a user edit that is not already nested inside another
                // setter's cascade.
                if (!changed && !sentByOther)
                {
                    changed = true;

                    bool check = false;
                    // The snapshot takes _groupStartEvent before GroupStartEvent is assigned at
                    // the end, so it holds the old value. It is skipped while MainWindow.checking
                    // is set, during undo or redo replay, and when loading.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveMirrorState("GroupStartEventScreen", _groupStartEvent, UID);
                    }

                    //First instance of event will inherit the constraints of group
                    if (data[index].Collapsed)
                    {
                        // A collapsed group supplies its range from its sub-events: start is the
                        // first sub-event's number and end is the second-to-last one's, so the
                        // last sub-event stays out. Example: sub-events numbered 11 to 15 give
                        // start 11 and end 14. These nested assignments run with changed set, so
                        // they keep the group link.
                        StartEventScreen = data[index].SubEvents[0].EventNumber.ToString();
                        EndEventScreen = data[index].SubEvents[data[index].SubEvents.Count - 2].EventNumber.ToString();
                        check = true;
                    }
                    else
                    {
                        // For an expanded group, the group's event number is used directly as a
                        // list position and the walk goes forward until the item before i is a
                        // GroupEnd; EndEventScreen becomes that item's position. Example: group 3
                        // with a GroupEnd at position 6 stops at i = 7 and sets end to "6". If
                        // none is found, the end is left unchanged.
                        for (int i = Convert.ToInt32(_groupStartEventScreen); i < data.Count; i++)
                        {
                            // Only reached when the group number is 0, the "no group" case: start
                            // and end both reset to "0", and check keeps the start from being set
                            // again below.
                            if (i == 0)
                            {
                                StartEventScreen = EndEventScreen = "0";
                                check = true;
                                break;
                            }
                            if (data[i - 1].Type == Data.Shape.GroupEnd)
                            {
                                EndEventScreen = (i - 1).ToString();
                                break;
                            }
                        }
                    }

                    if (!check)
                    {
                        // Start becomes the event right after the group event, e.g. group 3 gives
                        // start "4".
                        StartEventScreen = (Convert.ToInt32(_groupStartEventScreen) + 1).ToString();
                    }
                    changed = false;
                }
                if (!sentByOther)
                {
                    // The number is written last, so the undo snapshot above kept the previous
                    // value.
                    GroupStartEvent = Convert.ToInt32(_groupStartEventScreen);
                }
                OnPropertyChanged("GroupStartEventScreen");
            }
        }

        /// <summary>
        /// Same pattern as GroupStartEvent: when sentByOther is set it writes the text side,
        /// otherwise StartEventScreen is what assigns it.
        /// </summary>
        public int StartEvent
        {
            get { return _startEvent; }
            set
            {
                _startEvent = value;
                if (sentByOther)
                {
                    StartEventScreen = _startEvent.ToString();
                }
                OnPropertyChanged("StartEvent");
            }
        }

        public string StartEventScreen
        {
            get
            {
                _startEventScreen = _startEventScreen.PadLeft(4, '0');
                return _startEventScreen;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                int userGiven;
                // Accepts whole numbers no greater than the event number of the last item in data.
                if (!Int32.TryParse(value, out userGiven) || userGiven > data[data.Count - 1].EventNumber)
                {
                    new RYOMessageBox("Must Enter a Valid Event Number", RYOMessageBox.MessageType.Ok).ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // The inherited EventRangeCheck, given mode 0, the new start and the current
                // EndEvent, can refuse the range; EndEventScreen makes the same call with mode 1
                // and StartEvent.
                if (EventRangeCheck(0, Convert.ToInt32(value), EndEvent))
                {
                    new RYOMessageBox("Cannot include event in Mirror range", RYOMessageBox.MessageType.Ok).ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _startEventScreen = value.Trim(charsToTrim);


                if (!changed)
                {
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveMirrorState("StartEventScreen", _startEvent, UID);
                    }
                    // Editing the start directly clears the group link. Because changed is set at
                    // this point, the nested GroupStartEventScreen setter only stores 0 and does
                    // not recompute start and end.
                    GroupStartEventScreen = "0";

                    changed = false;
                }
                if (!sentByOther)
                {
                    StartEvent = Convert.ToInt32(_startEventScreen);
                }
                OnPropertyChanged("StartEventScreen");
            }
        }

        /// <summary>
        /// Counterpart of StartEvent for the end of the range.
        /// </summary>
        public int EndEvent
        {
            get { return _endEvent; }
            set
            {
                _endEvent = value;
                if (sentByOther)
                {
                    EndEventScreen = _endEvent.ToString();
                }
                OnPropertyChanged("EndEvent");
            }
        }

        public string EndEventScreen
        {
            get
            {
                _endEventScreen = _endEventScreen.PadLeft(4, '0');
                return _endEventScreen;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                int userGiven;
                // Same bounds as StartEventScreen: a whole number no greater than the last event
                // number in data.
                if (!Int32.TryParse(value, out userGiven) || userGiven > data[data.Count - 1].EventNumber)
                {
                    new RYOMessageBox("Must Enter a Valid Event Number", RYOMessageBox.MessageType.Ok).ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                if (EventRangeCheck(1, Convert.ToInt32(value), StartEvent))
                {
                    new RYOMessageBox("Cannot include event in Mirror range", RYOMessageBox.MessageType.Ok).ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _endEventScreen = value.Trim(charsToTrim);


                if (!changed)
                {
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveMirrorState("EndEventScreen", _endEvent, UID);
                    }
                    // As in StartEventScreen, a direct end edit drops the group link without
                    // running the group cascade.
                    GroupStartEventScreen = "0";
                    
                    changed = false;
                }
                if (!sentByOther)
                {
                    EndEvent = Convert.ToInt32(_endEventScreen);
                }
                OnPropertyChanged("EndEventScreen");
            }
        }

        /// <summary>
        /// Loaded values flow through XOffsetScreen, which reformats them, e.g. 2.5 is stored as
        /// the text "2.5000".
        /// </summary>
        public double XOffset
        {
            get { return _xOffset; }
            set
            {
                _xOffset = value;
                if (sentByOther)
                {
                    XOffsetScreen = _xOffset.ToString();
                }
                OnPropertyChanged("XOffset");
            }
        }

        public string XOffsetScreen
        {
            get
            {
                // Cuts the fraction to DecimalAccuracy digits without rounding: "12.3456" with an
                // accuracy of 2 reads as "12.34".
                string[] temps = _xOffsetScreen.Split('.');
                return (temps[0] + "." + temps[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] charArray = value.ToCharArray();

                // A leading '=' marks an expression. The text after it goes to
                // TextMathEval.Evaluate, whose result the code reads as an error flag in
                // output[0], where 1 rejects the input, and the value in output[1].
                if (charArray[0] == '=')
                {
                    double[] output = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));

                    if (output[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        // The evaluated number is held as text only until it is converted into
                        // XOffset; the undo snapshot between the two records the old _xOffset.
                        _xOffsetScreen = output[1].ToString();
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveMirrorState("XOffsetScreen", _xOffset, UID);
                        }
                        if (!sentByOther)
                        {
                            XOffset = Convert.ToDouble(_xOffsetScreen);
                        }
                        // The display text is rebuilt from _xOffset with four decimals, so it
                        // shows what was stored rather than the typed form, e.g. "3" becomes
                        // "3.0000". When sentByOther is set, _xOffset was already assigned by the
                        // caller.
                        _xOffsetScreen = string.Format("{0:0.0000}", _xOffset);
                        OnPropertyChanged("XOffsetScreen");
                        return;
                    }
                }

                double userGiven;
                // Plain input must parse as a double; the trimmed text is then converted again
                // below.
                if (!Double.TryParse(value, out userGiven))
                {
                    new RYOMessageBox("The X value for offset must be a number.", RYOMessageBox.MessageType.Ok).ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _xOffsetScreen = value.Trim(charsToTrim);

                // Snapshot of the old value under the same conditions as in the expression branch,
                // taken before XOffset changes.
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveMirrorState("XOffsetScreen", _xOffset, UID);
                }
                if (!sentByOther)
                {
                    XOffset = Convert.ToDouble(_xOffsetScreen);
                }
                _xOffsetScreen = string.Format("{0:0.0000}", _xOffset);
                OnPropertyChanged("XOffsetScreen");
            }
        }

        /// <summary>
        /// Same pattern as XOffset, for the Y offset.
        /// </summary>
        public double YOffset
        {
            get { return _yOffset; }
            set
            {
                _yOffset = value;
                if (sentByOther)
                {
                    YOffsetScreen = _yOffset.ToString();
                }
                OnPropertyChanged("YOffset");
            }
        }

        /// <summary>
        /// Same flow as XOffsetScreen, for the offset that places a Horizontal line and the pivot
        /// of an Other line.
        /// </summary>
        public string YOffsetScreen
        {
            get
            {
                string[] temps = _yOffsetScreen.Split('.');
                return (temps[0] + "." + temps[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] charArray = value.ToCharArray();

                if (charArray[0] == '=')
                {
                    double[] output = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));

                    if (output[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _yOffsetScreen = output[1].ToString();
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveMirrorState("YOffsetScreen", _yOffset, UID);
                        }
                        if (!sentByOther)
                        {
                            YOffset = Convert.ToDouble(_yOffsetScreen);
                        }
                        _yOffsetScreen = string.Format("{0:0.0000}", _yOffset);
                        OnPropertyChanged("YOffsetScreen");
                        return;
                    }
                }

                double userGiven;
                if (!Double.TryParse(value, out userGiven))
                {
                    new RYOMessageBox("The Y value for offset must be a number.", RYOMessageBox.MessageType.Ok).ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _yOffsetScreen = value.Trim(charsToTrim);

                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveMirrorState("YOffsetScreen", _yOffset, UID);
                }
                if (!sentByOther)
                {
                    YOffset = Convert.ToDouble(_yOffsetScreen);
                }
                _yOffsetScreen = string.Format("{0:0.0000}", _yOffset);
                OnPropertyChanged("YOffsetScreen");
            }
        }

        /// <summary>
        /// Loaded from Data.MirrorAngle in the constructor; MakeMirrorLine reads that field to turn
        /// an Other line about the offset point.
        /// </summary>
        public double Angle
        {
            get { return _angle; }
            set
            {
                _angle = value;
                if (sentByOther)
                {
                    AngleScreen = _angle.ToString();
                }
                OnPropertyChanged("Angle");
            }
        }

        /// <summary>
        /// Same flow and four-decimal formatting as XOffsetScreen, for the mirror angle.
        /// </summary>
        public string AngleScreen
        {
            get
            {
                string[] temps = _angleScreen.Split('.');
                return (temps[0] + "." + temps[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] charArray = value.ToCharArray();

                if (charArray[0] == '=')
                {
                    double[] output = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));

                    if (output[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _angleScreen = output[1].ToString();
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveMirrorState("AngleScreen", _angle, UID);
                        }
                        if (!sentByOther)
                        {
                            Angle = Convert.ToDouble(_angleScreen);
                        }
                        _angleScreen = string.Format("{0:0.0000}", _angle);
                        OnPropertyChanged("AngleScreen");
                        return;
                    }
                }

                double userGiven;
                if (!Double.TryParse(value, out userGiven))
                {
                    new RYOMessageBox("The X value for End-point must be a number.", RYOMessageBox.MessageType.Ok).ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _angleScreen = value.Trim(charsToTrim);

                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveMirrorState("AngleScreen", _angle, UID);
                }
                if (!sentByOther)
                {
                    Angle = Convert.ToDouble(_angleScreen);
                }
                _angleScreen = string.Format("{0:0.0000}", _angle);
                OnPropertyChanged("AngleScreen");
            }
        }

        /// <summary>
        /// Written by the Load methods alongside MirrorLine.
        /// </summary>
        public string MirrorLineScreen
        {
            get { return _mirrorLineScreen; }
            set
            {
                _mirrorLineScreen = value;
                OnPropertyChanged("MirrorLineScreen");
            }
        }

        /// <summary>
        /// Shows "YES" or "NO" for SameCutDir; set by SameCutDirClick and when loading.
        /// </summary>
        public string SameCutDirScreen
        {
            get { return _sameCutDirScreen; }
            set
            {
                _sameCutDirScreen = value;
                OnPropertyChanged("SameCutDirScreen");
            }
        }

        /// <summary>
        /// The Tab, Row and Vis properties are written only by LoadHorizontal, LoadVertical and
        /// LoadOther and are exposed for binding; a hidden input gets row 0 and tab -1.
        /// </summary>
        public int XOffTab
        {
            get { return _xOffTab; }
            set
            {
                _xOffTab = value;
                OnPropertyChanged("XOffTab");
            }
        }

        public int YOffTab
        {
            get { return _yOffTab; }
            set
            {
                _yOffTab = value;
                OnPropertyChanged("YOffTab");
            }
        }

        public int AngleTab
        {
            get { return _angleTab; }
            set
            {
                _angleTab = value;
                OnPropertyChanged("AngleTab");
            }
        }

        public int RemoveOGTab
        {
            get { return _removeOGTab; }
            set
            {
                _removeOGTab = value;
                OnPropertyChanged("RemoveOGTab");
            }
        }

        public int SameCutDirTab
        {
            get { return _sameCutDirTab; }
            set
            {
                _sameCutDirTab = value;
                OnPropertyChanged("SameCutDirTab");
            }
        }

        public int XOffRow
        {
            get { return _xOffRow; }
            set
            {
                _xOffRow = value;
                OnPropertyChanged("XOffRow");
            }
        }

        public int YOffRow
        {
            get { return _yOffRow; }
            set
            {
                _yOffRow = value;
                OnPropertyChanged("YOffRow");
            }
        }

        public int AngleRow
        {
            get { return _angleRow; }
            set
            {
                _angleRow = value;
                OnPropertyChanged("AngleRow");
            }
        }

        public int RemoveOGRow
        {
            get { return _removeOGRow; }
            set
            {
                _removeOGRow = value;
                OnPropertyChanged("RemoveOGRow");
            }
        }

        public int SameCutDirRow
        {
            get { return _sameCutDirRow; }
            set
            {
                _sameCutDirRow = value;
                OnPropertyChanged("SameCutDirRow");
            }
        }

        /// <summary>
        /// Hidden for a Horizontal line, since MakeMirrorLine ignores XOffset in that case.
        /// </summary>
        public Visibility XOffVis
        {
            get { return _xOffVis; }
            set
            {
                _xOffVis = value;
                OnPropertyChanged("XOffVis");
            }
        }

        /// <summary>
        /// Hidden for a Vertical line, whose position depends only on XOffset.
        /// </summary>
        public Visibility YOffVis
        {
            get { return _yOffVis; }
            set
            {
                _yOffVis = value;
                OnPropertyChanged("YOffVis");
            }
        }

        /// <summary>
        /// Visible only for an Other line, the one case in which MakeMirrorLine reads the angle.
        /// </summary>
        public Visibility AngleVis
        {
            get { return _angleVis; }
            set
            {
                _angleVis = value;
                OnPropertyChanged("AngleVis");
            }
        }

        /// <summary>
        /// Built once with RelayCommand; both commands use the inherited CanExecuteCommand to
        /// decide whether they can run.
        /// </summary>
        public ICommand MirrorLineCommand
        {
            get
            {
                if(_mirrorLineCommand == null)
                {
                    _mirrorLineCommand = new RelayCommand(param => MirrorLineClick(), param => CanExecuteCommand());
                }
                return _mirrorLineCommand;
            }
        }

        /// <summary>
        /// Toggles the same-cut-direction choice through SameCutDirClick.
        /// </summary>
        public ICommand SameCutDirCommand
        {
            get
            {
                if (_sameCutDirCommand == null)
                {
                    _sameCutDirCommand = new RelayCommand(param => SameCutDirClick(), param => CanExecuteCommand());
                }
                return _sameCutDirCommand;
            }
        }

        /// <summary>
        /// Auto property with no change notification; the screen shows SameCutDirScreen instead.
        /// The Data.SameCutDir field of the same name is what makes MirrorDataSet take the reversed
        /// path.
        /// </summary>
        public bool SameCutDir { get; set; }

        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Copies the display colours and DecimalAccuracy from context. InstructionNumber comes
        /// from the main window's current event, or the one after it when inserting from the
        /// header, padded to three digits, e.g. 7 becomes "007". Only when sentByMod is true are i
        /// and the stored values in data[i] used; otherwise the field defaults stand.
        /// </summary>
        public MirrorMenuViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DecimalAccuracy = context.DecimalAccuracy;
            this.data = data;
            if (MainWindow.insertingFromHeader)
            {
                InstructionNumber = (MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber).ToString().PadLeft(3, '0');
            }
            else
            {
                InstructionNumber = (MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber).ToString().PadLeft(3, '0');
            }
            if (sentByMod)
            {
                // sentByOther stays set while loading, so the setters skip group-type checks, undo
                // snapshots and cascades; it is cleared at the end.
                sentByOther = true;

                InstructionNumber = (data[i].EventNumber).ToString().PadLeft(3, '0');
                GroupStartEvent = data[i].GroupStartEvent;
                // StartEvent is loaded before EndEvent, so the range check inside StartEventScreen
                // runs against the EndEvent value held before this load.
                StartEvent = data[i].StartEvent;
                EndEvent = data[i].EndEvent;
                XOffset = data[i].XOffset;
                YOffset = data[i].YOffset;
                Angle = data[i].MirrorAngle;
                MirrorLine = data[i].MirrorLine;
                SameCutDir = data[i].SameCutDir;
                RemoveOG = data[i].RemoveOriginal;
                // The texts are set only for true flags; a false flag leaves its text as it was.
                if (RemoveOG)
                {
                    RemoveOGScreen = "YES";
                }
                if (SameCutDir)
                {
                    SameCutDirScreen = "YES";
                }
                UID = data[i].UID;
                GroupNumber = data[i].GroupNumber;


                // Applies the layout and line text for the stored line; any value other than
                // Horizontal or Vertical is treated as Other.
                if (MirrorLine == Data.MirrorLines.Horizontal)
                {
                    LoadHorizontal();
                }
                else if (MirrorLine == Data.MirrorLines.Vertical)
                {
                    LoadVertical();
                }
                else
                {
                    LoadOther();
                }
                sentByOther = false;
            }
        }
        #endregion




        #region Command Methods
        /// <summary>
        /// Cycles Horizontal to Vertical to Other and back to Horizontal; offsets and angle keep
        /// their values and no undo snapshot is recorded. When help mode is on, Help.HelpFunction
        /// runs after the switch.
        /// </summary>
        private void MirrorLineClick()
        {
            if (MirrorLine == Data.MirrorLines.Horizontal)
            {
                LoadVertical();
            }
            else if (MirrorLine == Data.MirrorLines.Vertical)
            {
                LoadOther();
            }
            else
            {
                LoadHorizontal();
            }

            if(MainWindow.mainWindow.helpMode)
            {
                Help.HelpFunction();
            }
        }

        /// <summary>
        /// Flips the flag and its text together so the two stay matched.
        /// </summary>
        private void SameCutDirClick()
        {
            if (!SameCutDir)
            {
                SameCutDirScreen = "YES";
                SameCutDir = true;
            }
            else
            {
                SameCutDirScreen = "NO";
                SameCutDir = false;
            }
        }
        #endregion




        #region Params Helpers
        /// <summary>
        /// A Horizontal line uses only YOffset, so only the Y input is shown, at row 5 and tab 4,
        /// with the remove-original and same-direction inputs after it at rows 6 and 7.
        /// </summary>
        private void LoadHorizontal()
        {
            MirrorLine = Data.MirrorLines.Horizontal;
            MirrorLineScreen = "Horizontal";

            XOffRow = 0;
            XOffTab = -1;
            XOffVis = Visibility.Hidden;
            YOffRow = 5;
            YOffTab = 4;
            YOffVis = Visibility.Visible;
            AngleRow = 0;
            AngleTab = -1;
            AngleVis = Visibility.Hidden;
            RemoveOGRow = 6;
            RemoveOGTab = 5;
            SameCutDirRow = 7;
            SameCutDirTab = 6;
        }

        /// <summary>
        /// A Vertical line uses only XOffset, so the X input takes the row and tab that Y has in
        /// the Horizontal layout.
        /// </summary>
        private void LoadVertical()
        {
            MirrorLine = Data.MirrorLines.Vertical;
            MirrorLineScreen = "Vertical";

            XOffRow = 5;
            XOffTab = 4;
            XOffVis = Visibility.Visible;
            YOffRow = 0;
            YOffTab = -1;
            YOffVis = Visibility.Hidden;
            AngleRow = 0;
            AngleTab = -1;
            AngleVis = Visibility.Hidden;
            RemoveOGRow = 6;
            RemoveOGTab = 5;
            SameCutDirRow = 7;
            SameCutDirTab = 6;
        }

        /// <summary>
        /// An Other line needs X, Y and angle at rows 5 to 7, which pushes the last two inputs down
        /// to rows 8 and 9 and tabs 7 and 8.
        /// </summary>
        private void LoadOther()
        {
            MirrorLine = Data.MirrorLines.Other;
            MirrorLineScreen = "Other";

            XOffRow = 5;
            XOffTab = 4;
            XOffVis = Visibility.Visible;
            YOffRow = 6;
            YOffTab = 5;
            YOffVis = Visibility.Visible;
            AngleRow = 7;
            AngleTab = 6;
            AngleVis = Visibility.Visible;
            RemoveOGRow = 8;
            RemoveOGTab = 7;
            SameCutDirRow = 9;
            SameCutDirTab = 8;
        }
        #endregion


        #region Mirror Calculations
        /// <summary>
        /// The main driver of Mirror, Figures out the group of events being Mirrored and any modifiers, then starts the calculations
        /// </summary>
        /// <param name="currData"> The data object that has the Mirror parameters to reference</param>
        /// <param name="data"> The entire Data Set, so we can grabs events from it</param>
        /// <param name="currEvent"> The current event being looked at, the position in the list of the event, not the actual Event Number</param>
        /// <returns>returns a list of mirrored events</returns>
        public static List<Data> MirrorDataSet(Data currData, List<Data> data, int currEvent)
        {
            // The events to reflect come from HelperFunctions.GetPointsFromDataSet using
            // currData's range; incomingPosition is taken from the data set at currEvent.
            List<Data> events = HelperFunctions.GetPointsFromDataSet(currData, data);
            Point incomingPosition = HelperFunctions.GetCurrentPosition(data, currEvent);
            // With RemoveOriginal, the source range is marked skipped in the caller's data and the
            // incoming position is recomputed with skipped events left out, so the start point
            // does not come from events that will be skipped.
            if (currData.RemoveOriginal)
            {
                HelperFunctions.SetSkipEventTrueForRange(currData, data);
                incomingPosition = HelperFunctions.SetCurrentPositionIgnoringSkippedEvents(data, currEvent);
            }
            List<Data> mirroredData;
            // SameCutDir picks the reversed path, which also runs the events in the opposite order
            // so the result keeps the original CW or CCW sense; otherwise each event keeps its
            // place and its directions are flipped.
            if (currData.SameCutDir)
            {
                mirroredData = MirrorReverse(events, currData, incomingPosition);
            }
            else
            {
                mirroredData = MirrorEvents(events, currData, incomingPosition);
            }
            // Final pass over the rapids of the result, given the incoming position.
            HelperFunctions.FixRapids(mirroredData, incomingPosition);
            return mirroredData;
        }

        /// <summary>
        /// Handles the Mirroring of the event, does this by passing it off to component function that handle events
        /// </summary>
        /// <param name="events"> The events to Mirror</param>
        /// <param name="currData"> The data with the Mirror parameters to reference</param>
        /// <param name="endPoint"> The position preceding the incoming events</param>
        /// <returns>returns a list of Mirrored events</returns>
        public static List<Data> MirrorEvents(List<Data> events, Data currData, Point endPoint)
        {
            List<Data> mirroredEvents = new List<Data>();
            Geometry.Line2D mirrorLine = MakeMirrorLine(currData);
            // Set when the first event's own sub-events already begin with a Rapid, so no extra
            // rapid is inserted for it below.
            bool incRapid = false;

            for (int i = 0; i < events.Count; i++)
            {
                // All changes below go to a clone of each event.
                Data mirrored = events[i].Clone();

                //Flips Kerf left to right and vice versa
                if (mirrored.KerfOff != null)
                {
                    // A reflection swaps left and right, so a Left kerf becomes Right and the
                    // other way round; any other value, and null, is left alone.
                    if (mirrored.KerfOff.Equals("Left"))
                    {
                        mirrored.KerfOff = "Right";
                    }
                    else if (mirrored.KerfOff.Equals("Right"))
                    {
                        mirrored.KerfOff = "Left";
                    }
                }

                // A reflection also reverses rotation sense, so every CW and CCW direction on the
                // event is swapped.
                mirrored = FlipArcs(mirrored);

                // Container events have their sub-events inlined and mirrored by
                // MirrorEventsWithoutRapid; the container's own endpoints and shape data are then
                // mirrored below as for any other event.
                if (mirrored.SubEvents.Count > 0)
                {
                    List<Data> inlined = HelperFunctions.InlineSubEvents(new List<Data>() { mirrored });
                    List<Data> newSubEvents = MirrorEventsWithoutRapid(inlined, mirrorLine);
                    mirrored.SubEvents = newSubEvents;
                    // If the very first event's first sub-event is a Rapid, that rapid is kept,
                    // adjusted to endPoint through FixRapids, and takes the place of the one that
                    // would be inserted.
                    if (i == 0 && mirrored.SubEvents[0].Type == Data.Shape.Rapid)
                    {
                        incRapid = true;
                        if (mirroredEvents.Count == 0)
                        {
                            HelperFunctions.FixRapids(mirrored.SubEvents, endPoint);
                        }
                    }
                }

                // Endpoints are mirrored before the shape steps, since MirrorArc, MirrorLeadIn and
                // MirrorConnRad read the already mirrored start and end values.
                mirrored = MirrorStartAndEnd(mirrored, mirrorLine);

                // Types with no case here, such as lines, need nothing beyond their mirrored
                // endpoints.
                switch (mirrored.Type)
                {
                    case Data.Shape.Arc:
                        mirrored = MirrorArc(mirrored, mirrorLine);
                        break;
                    case Data.Shape.Circ:
                        mirrored = MirrorCirc(mirrored, mirrorLine);
                        break;
                    case Data.Shape.Rect:
                        mirrored = MirrorRect(mirrored, mirrorLine);
                        break;
                    case Data.Shape.Bezier:
                        mirrored = MirrorBezier(mirrored, mirrorLine);
                        break;
                }
                // Leads are mirrored only when they have a type and a positive distance.
                if (mirrored.LeadInType != Constants.LeadType.None && mirrored.LeadInDistance > 0)
                {
                    mirrored = MirrorLeadIn(mirrored, mirrorLine);
                }
                if (mirrored.LeadOutType != Constants.LeadType.None && mirrored.LeadOutDistance > 0)
                {
                    mirrored = MirrorLeadOut(mirrored, mirrorLine);
                }
                // Takes events and i because the connecting arc ends at the next event's start.
                if (mirrored.ConnRad > 0)
                {
                    mirrored = MirrorConnRad(mirrored, mirrorLine, events, i);
                }
                // The first event gets a rapid from endPoint through
                // HelperFunctions.InsertRapidBefore, applied to the output list before the event
                // itself is appended.
                if (i == 0 && !incRapid)
                {
                    HelperFunctions.InsertRapidBefore(mirroredEvents, mirrored, endPoint);
                }
                mirroredEvents.Add(mirrored);
            }

            return mirroredEvents;
        }

        /// <summary>
        /// Same as MirrorEvents but uses a precalculated Line, and doesn't insert a rapid
        /// </summary>
        /// <param name="events">The events to Mirror</param>
        /// <param name="mirrorLine">The Line to Mirror over</param>
        /// <returns>returns a list of Mirrored events</returns>
        public static List<Data> MirrorEventsWithoutRapid(List<Data> events, Geometry.Line2D mirrorLine)
        {
            List<Data> mirroredEvents = new List<Data>();

            for (int i = 0; i < events.Count; i++)
            {
                // Each event is cloned before any change, as in MirrorEvents.
                Data mirrored = events[i].Clone();

                //Flips Kerf left to right and vice versa
                if (mirrored.KerfOff != null)
                {
                    if (mirrored.KerfOff.Equals("Left"))
                    {
                        mirrored.KerfOff = "Right";
                    }
                    else if (mirrored.KerfOff.Equals("Right"))
                    {
                        mirrored.KerfOff = "Left";
                    }
                }

                mirrored = FlipArcs(mirrored);

                // Unlike MirrorEvents, a container is appended right after its sub-events are
                // mirrored; its own endpoints, shape data, leads and connecting radius are not
                // touched.
                if (mirrored.SubEvents.Count > 0)
                {
                    List<Data> inlined = HelperFunctions.InlineSubEvents(new List<Data>() { mirrored });
                    // Recursion handles containers nested to any depth.
                    List<Data> newSubEvents = MirrorEventsWithoutRapid(inlined, mirrorLine);
                    mirrored.SubEvents = newSubEvents;
                    mirroredEvents.Add(mirrored);
                }
                else
                {
                    mirrored = MirrorStartAndEnd(mirrored, mirrorLine);

                    switch (mirrored.Type)
                    {
                        case Data.Shape.Arc:
                            mirrored = MirrorArc(mirrored, mirrorLine);
                            break;
                        case Data.Shape.Circ:
                            mirrored = MirrorCirc(mirrored, mirrorLine);
                            break;
                        case Data.Shape.Rect:
                            mirrored = MirrorRect(mirrored, mirrorLine);
                            break;
                        case Data.Shape.Bezier:
                            mirrored = MirrorBezier(mirrored, mirrorLine);
                            break;
                    }
                    if (mirrored.LeadInType != Constants.LeadType.None && mirrored.LeadInDistance > 0)
                    {
                        mirrored = MirrorLeadIn(mirrored, mirrorLine);
                    }
                    if (mirrored.LeadOutType != Constants.LeadType.None && mirrored.LeadOutDistance > 0)
                    {
                        mirrored = MirrorLeadOut(mirrored, mirrorLine);
                    }
                    if (mirrored.ConnRad > 0)
                    {
                        // The same events list is passed, so the connecting arc reaches the next
                        // item at this level.
                        mirrored = MirrorConnRad(mirrored, mirrorLine, events, i);
                    }
                    mirroredEvents.Add(mirrored);
                }
            }

            return mirroredEvents;
        }

        /// <summary>
        /// Flips the cut, lead-in, lead-out and connecting radius directions between CW and CCW.
        /// </summary>
        /// <param name="flipMe">Event to flip</param>
        /// <returns>Event with flipped directions</returns>
        public static Data FlipArcs(Data flipMe)
        {
            // Each of the four direction fields is swapped on its own; a value that is neither CW
            // nor CCW stays. The argument is changed in place and also returned.
            if (flipMe.CutDir == Constants.Direction.CW)
            {
                flipMe.CutDir = Constants.Direction.CCW;
            }
            else if (flipMe.CutDir == Constants.Direction.CCW)
            {
                flipMe.CutDir = Constants.Direction.CW;
            }

            if (flipMe.LeadInDir == Constants.Direction.CW)
            {
                flipMe.LeadInDir = Constants.Direction.CCW;
            }
            else if (flipMe.LeadInDir == Constants.Direction.CCW)
            {
                flipMe.LeadInDir = Constants.Direction.CW;
            }

            if (flipMe.LeadOutDir == Constants.Direction.CW)
            {
                flipMe.LeadOutDir = Constants.Direction.CCW;
            }
            else if (flipMe.LeadOutDir == Constants.Direction.CCW)
            {
                flipMe.LeadOutDir = Constants.Direction.CW;
            }

            // ConnRadDir is a string, so it is compared with the texts "CW" and "CCW" rather than
            // the enum.
            if (flipMe.ConnRadDir == "CW")
            {
                flipMe.ConnRadDir = "CCW";
            }
            else if (flipMe.ConnRadDir == "CCW")
            {
                flipMe.ConnRadDir = "CW";
            }
            return flipMe;
        }

        /// <summary>
        /// Makes a line to Mirror over in a seperate method to lessen code duplication
        /// </summary>
        /// <param name="currData">The data with the Mirror parameters to reference</param>
        /// <returns>Line constructed with new data set</returns>
        public static Geometry.Line2D MakeMirrorLine(Data currData)
        {
            // The line is a segment 200000 units long. Vertical puts it at x = XOffset from y
            // -100000 to 100000 and ignores YOffset; Horizontal puts it at y = YOffset and ignores
            // XOffset.
            Geometry.Line2D mirrorLine = new Geometry.Line2D();
            if (currData.MirrorLine == Data.MirrorLines.Vertical)
            {
                mirrorLine.p1 = new Point(currData.XOffset, -100000);
                mirrorLine.p2 = new Point(currData.XOffset, 100000);
            }
            else if (currData.MirrorLine == Data.MirrorLines.Horizontal)
            {
                mirrorLine.p1 = new Point(-100000, currData.YOffset);
                mirrorLine.p2 = new Point(100000, currData.YOffset);
            }
            else
            {
                // For Other, a horizontal segment through (XOffset, YOffset) is turned by
                // MirrorAngle about that point. Example: offsets 2 and 3 give ends (-99998, 3) and
                // (100002, 3) before the turn.
                Point rotationOrigin = new Point(currData.XOffset, currData.YOffset);
                mirrorLine.p1 = new Point(-100000 + currData.XOffset, currData.YOffset);
                mirrorLine.p2 = new Point(100000 + currData.XOffset, currData.YOffset);
                mirrorLine.p1 = Geometry.TG_RotatePoint(currData.MirrorAngle, rotationOrigin, mirrorLine.p1);
                mirrorLine.p2 = Geometry.TG_RotatePoint(currData.MirrorAngle, rotationOrigin, mirrorLine.p2);
            }
            return mirrorLine;
        }

        /// <summary>
        /// Mirrors the start, end and shadow start and end points of the event
        /// </summary>
        /// <param name="mirrored">The event to Mirror</param>
        /// <param name="mirrorLine">The Line Mirror over</param>
        /// <returns>event with Mirrored start and end points</returns>
        public static Data MirrorStartAndEnd(Data mirrored, Geometry.Line2D mirrorLine)
        {
            // All four points are reflected from their unchanged values before any field is
            // written, and start stays start, so the event runs in the same order along its
            // reflected path.
            Point tempMirrorStart = Geometry.TG_MirrorPoint(new Point(mirrored.StartX, mirrored.StartY), mirrorLine);
            Point tempMirrorShadStart = Geometry.TG_MirrorPoint(new Point(mirrored.ShadowStartX, mirrored.ShadowStartY), mirrorLine);
            Point tempMirrorEnd = Geometry.TG_MirrorPoint(new Point(mirrored.EndX, mirrored.EndY), mirrorLine);
            Point tempMirrorShadEnd = Geometry.TG_MirrorPoint(new Point(mirrored.ShadowEndX, mirrored.ShadowEndY), mirrorLine);
            mirrored.StartX = tempMirrorStart.X;
            mirrored.StartY = tempMirrorStart.Y;
            mirrored.EndX = tempMirrorEnd.X;
            mirrored.EndY = tempMirrorEnd.Y;
            mirrored.ShadowStartX = tempMirrorShadStart.X;
            mirrored.ShadowStartY = tempMirrorShadStart.Y;
            mirrored.ShadowEndX = tempMirrorShadEnd.X;
            mirrored.ShadowEndY = tempMirrorShadEnd.Y;
            return mirrored;
        }

        /// <summary>
        /// The component function to Mirror the spline event, modifies the event
        /// </summary>
        /// <param name="mirrored">the event to Mirror</param>
        /// <param name="mirrorLine">The Line to Mirror over</param>
        /// <returns>Mirrored spline event</returns>
        public static Data MirrorBezier(Data mirrored, Geometry.Line2D mirrorLine)
        {
            // Replaces the control points with a new list of their reflections in the same order.
            List<Point> MBP = new List<Point>();
            for (int j = 0; j < mirrored.EventBezierPoints.Count; j++)
            {
                MBP.Add(Geometry.TG_MirrorPoint(mirrored.EventBezierPoints[j], mirrorLine));
            }
            mirrored.EventBezierPoints = MBP;
            return mirrored;
        }

        /// <summary>
        /// Same as MirrorBezier but for calculating Arc
        /// </summary>
        /// <param name="mirrored">the event to Mirror</param>
        /// <param name="mirrorLine">The Line to Mirror over</param>
        /// <returns>Mirrored arc event</returns>
        public static Data MirrorArc(Data mirrored, Geometry.Line2D mirrorLine)
        {
            // Start and end are read as they are now, so this must run after MirrorStartAndEnd or
            // its reversed form.
            Point tempStartPoint = new Point(mirrored.StartX, mirrored.StartY);
            Point tempEndPoint = new Point(mirrored.EndX, mirrored.EndY);
            Point tempMirrorCenter = Geometry.TG_MirrorPoint(new Point(mirrored.ArcCentX, mirrored.ArcCentY), mirrorLine);
            Point tempMirrorMid = Geometry.TG_MirrorPoint(new Point(mirrored.ArcMidX, mirrored.ArcMidY), mirrorLine);
            mirrored.ArcCentX = tempMirrorCenter.X;
            mirrored.ArcCentY = tempMirrorCenter.Y;
            mirrored.ArcMidX = tempMirrorMid.X;
            mirrored.ArcMidY = tempMirrorMid.Y;
            // The curve is rebuilt about the reflected centre with the unchanged radius and sweep,
            // since a reflection keeps lengths and angle sizes; the CW choice uses the current
            // CutDir, already swapped on the forward path.
            mirrored.EventBezierPoints = ArcCalc.CalculateBezierPoints(tempMirrorCenter, tempStartPoint,
                tempEndPoint, mirrored.ArcRad, mirrored.ArcAngle, mirrored.CutDir == Constants.Direction.CW);
            return mirrored;
        } 
            
        /// <summary>
        /// Rebuilds a full circle of radius CircFrameDia / 2 about the reflected frame centre, from
        /// the already mirrored shadow start to shadow end; a diameter of 10 gives radius 5 with a
        /// 360 sweep.
        /// </summary>
        public static Data MirrorCirc(Data mirrored, Geometry.Line2D mirrorLine)
        {
            Point tempStartPoint = new Point(mirrored.ShadowStartX, mirrored.ShadowStartY);
            Point tempEndPoint = new Point(mirrored.ShadowEndX, mirrored.ShadowEndY);
            Point tempMirrorCenter = Geometry.TG_MirrorPoint(new Point(mirrored.CircFrameCentX, mirrored.CircFrameCentY), mirrorLine);
            mirrored.CircFrameCentX = tempMirrorCenter.X;
            mirrored.CircFrameCentY = tempMirrorCenter.Y;
            mirrored.EventBezierPoints = ArcCalc.CalculateBezierPoints(tempMirrorCenter, tempStartPoint,
                tempEndPoint, mirrored.CircFrameDia / 2, 360, mirrored.CutDir == Constants.Direction.CW);
            return mirrored;
        }

        /// <summary>
        /// Reflects the frame centre and corners, rebuilding the 90-degree corner arcs when the
        /// corners are rounded.
        /// </summary>
        public static Data MirrorRect(Data mirrored, Geometry.Line2D mirrorLine)
        {
            Point tempMirrorCenter = Geometry.TG_MirrorPoint(new Point(mirrored.RectFrameCentX, mirrored.RectFrameCentY), mirrorLine);
            mirrored.RectFrameCentX = tempMirrorCenter.X;
            mirrored.RectFrameCentY = tempMirrorCenter.Y;
            // Copies are taken first because the arrays are overwritten in place: at i = 2 the
            // loop reads position 1, which was already replaced at i = 1.
            List<Point> tempRecCorners = mirrored.RecCorners.ToList();
            List<Point> tempRecStartCorners = mirrored.ShadowRecCornersStart.ToList();
            List<Point> tempRecEndCorners = mirrored.ShadowRecCornersEnd.ToList();
            List<Point> tempRecCentCorners = mirrored.ShadowRecCornersCent.ToList();
            for (int i = 0; i < 4; i++)
            {
                // Corner i comes from original corner 3 - i, so corner 0 takes corner 3; a
                // reflection runs the corners around the frame the other way, and this keeps their
                // order matching.
                mirrored.RecCorners[i] = Geometry.TG_MirrorPoint(tempRecCorners[3 - i], mirrorLine);

                // Shadow corner points and arcs are reflected only for rounded frames.
                if (mirrored.RectFrameCornRad > 0)
                {
                    mirrored.ShadowRecCornersStart[i] = Geometry.TG_MirrorPoint(tempRecStartCorners[3 - i],
                        mirrorLine);
                    mirrored.ShadowRecCornersEnd[i] = Geometry.TG_MirrorPoint(tempRecEndCorners[3 - i],
                        mirrorLine);
                    mirrored.ShadowRecCornersCent[i] = Geometry.TG_MirrorPoint(tempRecCentCorners[3 - i],
                        mirrorLine);
                    mirrored.RecCornersBezierPoints[i] = ArcCalc.CalculateBezierPoints(mirrored.ShadowRecCornersCent[i],
                        mirrored.ShadowRecCornersStart[i], mirrored.ShadowRecCornersEnd[i], mirrored.RectFrameCornRad,
                        90, mirrored.CutDir == Constants.Direction.CW);
                }
            }
            return mirrored;
        }

        /// <summary>
        /// Rebuilds the arc joining this event to the next one in the list.
        /// </summary>
        public static Data MirrorConnRad(Data mirrored, Geometry.Line2D mirrorLine, List<Data> events, int i)
        {
            if (i < events.Count - 1)
            {
                // The next event has not been processed yet, so its shadow start is reflected
                // here; this event's shadow end is already reflected.
                Point tempCenter = Geometry.TG_MirrorPoint(mirrored.ConnRadCenter, mirrorLine);
                Point tempNextStart = Geometry.TG_MirrorPoint(new Point(events[i + 1].ShadowStartX, events[i + 1].ShadowStartY), mirrorLine);
                Point tempEnd = new Point(mirrored.ShadowEndX, mirrored.ShadowEndY);
                mirrored.ConnRadCenter = tempCenter;
                mirrored.ConnRadBezierPoints = ArcCalc.CalculateBezierPoints(tempCenter, tempEnd, tempNextStart, mirrored.ConnRad,
                    mirrored.ConnRadAng, mirrored.ConnRadDir == "CW");
            }
            else if (i == events.Count - 1)
            {
                // The last event has nothing to join, so its connecting radius is removed and its
                // shadow end reset to its end. Example: with 3 events, index 2 is cleared.
                mirrored.ConnRad = 0;
                mirrored.ConnRadBezierPoints.Clear();
                mirrored.ShadowEndX = mirrored.EndX;
                mirrored.ShadowEndY = mirrored.EndY;
            }
            return mirrored;
        }

        /// <summary>
        /// Reflects the lead-in start; for arc lead-ins also the centre, and a 90-degree arc of
        /// radius LeadInDistance is rebuilt from the lead-in start to the already mirrored shadow
        /// start.
        /// </summary>
        public static Data MirrorLeadIn(Data mirrored, Geometry.Line2D mirrorLine)
        {
            Point tempLeadInStart = Geometry.TG_MirrorPoint(mirrored.LeadInStart, mirrorLine);
            mirrored.LeadInStart = tempLeadInStart;
            if (mirrored.LeadInType == Constants.LeadType.Arc)
            {
                Point tempLeadInCent = Geometry.TG_MirrorPoint(mirrored.LeadInCent, mirrorLine);
                Point tempStartPoint = new Point(mirrored.ShadowStartX, mirrored.ShadowStartY);
                mirrored.LeadInCent = tempLeadInCent;
                mirrored.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(tempLeadInCent, tempLeadInStart,
                    tempStartPoint, mirrored.LeadInDistance, 90, mirrored.LeadInDir == Constants.Direction.CW);
            }
            return mirrored;
        }

        public static Data MirrorLeadOut(Data mirrored, Geometry.Line2D mirrorLine)
        {
            // With an overcut, only the overcut event is reflected, as a one-item list through
            // MirrorEventsWithoutRapid; the lead-out end and arc are left as they were.
            if (mirrored.OverCutDistance > 0)
            {
                mirrored.OverCutEvent = MirrorEventsWithoutRapid(new List<Data>() { mirrored.OverCutEvent }, mirrorLine)[0];
            }
            else
            {
                // Otherwise the lead-out end is reflected, and arc lead-outs also get a reflected
                // centre and a 90-degree arc from the shadow end to the new lead-out end.
                Point tempLeadOutEnd = Geometry.TG_MirrorPoint(mirrored.LeadOutEnd, mirrorLine);
                mirrored.LeadOutEnd = tempLeadOutEnd;
                if (mirrored.LeadOutType == Constants.LeadType.Arc)
                {
                    Point tempLeadOutCent = Geometry.TG_MirrorPoint(mirrored.LeadOutCent, mirrorLine);
                    Point tempEndPoint = new Point(mirrored.ShadowEndX, mirrored.ShadowEndY);
                    mirrored.LeadOutCent = tempLeadOutCent;
                    mirrored.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(tempLeadOutCent, tempEndPoint,
                        tempLeadOutEnd, mirrored.LeadOutDistance, 90, mirrored.LeadOutDir == Constants.Direction.CW);
                }
            }
            return mirrored;
        }
        #endregion




        #region Reverse Mirror Calculations
        /// <summary>
        /// Reflects the events and runs them in the opposite order, with each event's start and end
        /// swapped. Reflecting flips rotation sense and reversing flips it back, so unlike
        /// MirrorEvents there is no FlipArcs call and no kerf swap, and CW or CCW values carry over
        /// unchanged.
        /// </summary>
        private static List<Data> MirrorReverse(List<Data> events, Data currData, Point endPoint)
        {
            // Reverses the caller's list in place before cloning, so MirrorDataSet's events list
            // is left in reversed order.
            events.Reverse();
            List<Data> mirroredEvents = new List<Data>();
            bool incRapid = false;
            Geometry.Line2D mirrorLine = MakeMirrorLine(currData);

            for (int i = 0; i < events.Count; i++)
            {
                Data mirrored = events[i].Clone();

                // Containers go through MirrorReverseWithoutRapid, so their sub-events are
                // reversed too.
                if (mirrored.SubEvents.Count > 0)
                {
                    List<Data> inlined = HelperFunctions.InlineSubEvents(new List<Data>() { mirrored });
                    List<Data> newSubEvents = MirrorReverseWithoutRapid(inlined, mirrorLine);
                    mirrored.SubEvents = newSubEvents;
                    if (i == 0 && mirrored.SubEvents[0].Type == Data.Shape.Rapid)
                    {
                        incRapid = true;
                        if (mirroredEvents.Count == 0)
                        {
                            HelperFunctions.FixRapids(mirrored.SubEvents, endPoint);
                        }
                    }
                }

                // Start and end swap roles here, and the reversed shape steps below depend on
                // that.
                mirrored = MirrorStartAndEndReverse(mirrored, mirrorLine);

                switch (mirrored.Type)
                {
                    case Data.Shape.Arc:
                        mirrored = MirrorArc(mirrored, mirrorLine);
                        break;
                    case Data.Shape.Circ:
                        mirrored = MirrorCirc(mirrored, mirrorLine);
                        break;
                    case Data.Shape.Rect:
                        // Takes events and i to read the original corners from the list item,
                        // since the clone is overwritten during the loop.
                        mirrored = MirrorRectReverse(mirrored, mirrorLine, events, i);
                        break;
                    case Data.Shape.Bezier:
                        // Control points are reversed in place on the clone and then reflected.
                        mirrored.EventBezierPoints.Reverse();
                        mirrored = MirrorBezier(mirrored, mirrorLine);
                        break;
                }
                // Both leads are handled in one call, since the old lead-out becomes the new
                // lead-in and the other way round.
                if (mirrored.LeadInType != Constants.LeadType.None || mirrored.LeadOutType != Constants.LeadType.None)
                {
                    if (mirrored.LeadInDistance > 0 || mirrored.LeadOutDistance > 0)
                    {
                        mirrored = MirrorLeadInOutReverse(mirrored, mirrorLine);
                    }
                }

                // A connecting radius is stored on the event cut first of the two it joins. After
                // reversal, the event at i + 1 was originally cut just before this one, so its
                // radius now belongs to this event and MirrorConnRadReverse moves it over.
                if (i < events.Count - 1)
                {
                    if (events[i + 1].ConnRad > 0)
                    {
                        mirrored = MirrorConnRadReverse(mirrored, mirrorLine, events, i);
                    }
                }
                else if (i == events.Count - 1)
                {
                    // The new last event has nothing to join, so any radius it carries is dropped.
                    mirrored.ConnRad = 0;
                    mirrored.ConnRadBezierPoints.Clear();
                    mirrored.ShadowEndX = mirrored.EndX;
                    mirrored.ShadowEndY = mirrored.EndY;
                }

                if (i == 0 && !incRapid)
                {
                    HelperFunctions.InsertRapidBefore(mirroredEvents, mirrored, endPoint);
                }
                mirroredEvents.Add(mirrored);
            }

            return mirroredEvents;
        }

        /// <summary>
        /// Nested form of MirrorReverse: it reverses and reflects a sub-event list but adds no
        /// rapid.
        /// </summary>
        private static List<Data> MirrorReverseWithoutRapid(List<Data> events, Geometry.Line2D mirrorLine)
        {
            // Reverses the inlined list in place.
            events.Reverse();
            List<Data> mirroredEvents = new List<Data>();

            for (int i = 0; i < events.Count; i++)
            {
                Data mirrored = events[i].Clone();

                if (mirrored.SubEvents.Count > 0)
                {
                    List<Data> inlined = HelperFunctions.InlineSubEvents(new List<Data>() { mirrored });
                    List<Data> newSubEvents = MirrorReverseWithoutRapid(inlined, mirrorLine);
                    mirrored.SubEvents = newSubEvents;
                    // When the first container at this level starts with a Rapid after reversal,
                    // that rapid is removed.
                    if (i == 0 && mirrored.SubEvents[0].Type == Data.Shape.Rapid)
                    {
                        mirrored.SubEvents.RemoveAt(0);
                    }
                }

                mirrored = MirrorStartAndEndReverse(mirrored, mirrorLine);

                switch (mirrored.Type)
                {
                    case Data.Shape.Arc:
                        mirrored = MirrorArc(mirrored, mirrorLine);
                        break;
                    case Data.Shape.Circ:
                        mirrored = MirrorCirc(mirrored, mirrorLine);
                        break;
                    case Data.Shape.Rect:
                        mirrored = MirrorRectReverse(mirrored, mirrorLine, events, i);
                        break;
                    case Data.Shape.Bezier:
                        // Bezier points go through MirrorBezierReverse here, not the
                        // reverse-then-reflect used at the top level.
                        mirrored = MirrorBezierReverse(mirrored, mirrorLine);
                        break;
                }
                if (mirrored.LeadInType != Constants.LeadType.None || mirrored.LeadOutType != Constants.LeadType.None)
                {
                    if (mirrored.LeadInDistance > 0 || mirrored.LeadOutDistance > 0)
                    {
                        mirrored = MirrorLeadInOutReverse(mirrored, mirrorLine);
                    }
                }

                if (i < events.Count - 1)
                {
                    if (events[i + 1].ConnRad > 0)
                    {
                        // Same radius hand-over as in MirrorReverse.
                        mirrored = MirrorConnRadReverse(mirrored, mirrorLine, events, i);
                    }
                }
                else if (i == events.Count - 1)
                {
                    mirrored.ConnRad = 0;
                    mirrored.ConnRadBezierPoints.Clear();
                    mirrored.ShadowEndX = mirrored.EndX;
                    mirrored.ShadowEndY = mirrored.EndY;
                }

                mirroredEvents.Add(mirrored);
            }

            return mirroredEvents;
        }

        /// <summary>
        /// Reflects the points and swaps start with end, and shadow start with shadow end. Example:
        /// start (1, 0) and end (4, 0) over the line y = 2 reflect to (1, 4) and (4, 4), so the
        /// event now starts at (4, 4) and ends at (1, 4).
        /// </summary>
        private static Data MirrorStartAndEndReverse(Data mirrored, Geometry.Line2D mirrorLine)
        {
            Point tempMirrorStart = Geometry.TG_MirrorPoint(new Point(mirrored.StartX, mirrored.StartY), mirrorLine);
            Point tempMirrorShadStart = Geometry.TG_MirrorPoint(new Point(mirrored.ShadowStartX, mirrored.ShadowStartY), mirrorLine);
            Point tempMirrorEnd = Geometry.TG_MirrorPoint(new Point(mirrored.EndX, mirrored.EndY), mirrorLine);
            Point tempMirrorShadEnd = Geometry.TG_MirrorPoint(new Point(mirrored.ShadowEndX, mirrored.ShadowEndY), mirrorLine);
            mirrored.StartX = tempMirrorEnd.X;
            mirrored.StartY = tempMirrorEnd.Y;
            mirrored.EndX = tempMirrorStart.X;
            mirrored.EndY = tempMirrorStart.Y;
            mirrored.ShadowStartX = tempMirrorShadEnd.X;
            mirrored.ShadowStartY = tempMirrorShadEnd.Y;
            mirrored.ShadowEndX = tempMirrorShadStart.X;
            mirrored.ShadowEndY = tempMirrorShadStart.Y;
            return mirrored;
        }

        /// <summary>
        /// Reflects the frame with the corner order reversed, reading the source from events[i]
        /// rather than from the clone being written.
        /// </summary>
        private static Data MirrorRectReverse(Data mirrored, Geometry.Line2D mirrorLine, List<Data> events, int i)
        {
            Point tempMirrorCenter = Geometry.TG_MirrorPoint(new Point(mirrored.RectFrameCentX, mirrored.RectFrameCentY), mirrorLine);
            mirrored.RectFrameCentX = tempMirrorCenter.X;
            mirrored.RectFrameCentY = tempMirrorCenter.Y;
            for (int j = 0; j < 4; j++)
            {
                // Corner j comes from original corner 3 - j, as in MirrorRect.
                mirrored.RecCorners[j] = Geometry.TG_MirrorPoint(events[i].RecCorners[3 - j], mirrorLine);

                if (mirrored.RectFrameCornRad > 0)
                {
                    // The traversal runs the other way, so each corner arc's start is the
                    // reflection of its old end and its end the reflection of its old start; its
                    // centre is reflected as it is.
                    Point tempStart = events[i].ShadowRecCornersStart[3 - j];
                    Point tempEnd = events[i].ShadowRecCornersEnd[3 - j];
                    mirrored.ShadowRecCornersStart[j] = Geometry.TG_MirrorPoint(tempEnd, mirrorLine);
                    mirrored.ShadowRecCornersEnd[j] = Geometry.TG_MirrorPoint(tempStart, mirrorLine);
                    mirrored.ShadowRecCornersCent[j] = Geometry.TG_MirrorPoint(events[i].ShadowRecCornersCent[3 - j],
                        mirrorLine);
                    mirrored.RecCornersBezierPoints[j] = ArcCalc.CalculateBezierPoints(mirrored.ShadowRecCornersCent[j],
                        mirrored.ShadowRecCornersStart[j], mirrored.ShadowRecCornersEnd[j], mirrored.RectFrameCornRad,
                        90, mirrored.CutDir == Constants.Direction.CW);
                }
            }

            return mirrored;
        }

        /// <summary>
        /// Reflects every control point but the last, reverses them, and ends the list with the
        /// shadow end, which MirrorStartAndEndReverse already set to the reflected old shadow
        /// start. Example: four points P0 to P3 become P2', P1', P0' and the new shadow end, still
        /// four points.
        /// </summary>
        private static Data MirrorBezierReverse(Data mirrored, Geometry.Line2D mirrorLine)
        {
            List<Point> MBP = new List<Point>();
            for (int j = 0; j < mirrored.EventBezierPoints.Count - 1; j++)
            {
                MBP.Add(Geometry.TG_MirrorPoint(mirrored.EventBezierPoints[j], mirrorLine));
            }

            MBP.Reverse();
            MBP.Add(new Point(mirrored.ShadowEndX, mirrored.ShadowEndY));

            mirrored.EventBezierPoints = MBP;
            return mirrored;
        }

        /// <summary>
        /// Takes the radius, sweep and direction from events[i + 1]; the direction is copied
        /// unchanged, since reflecting and reversing cancel out.
        /// </summary>
        private static Data MirrorConnRadReverse(Data mirrored, Geometry.Line2D mirrorLine, List<Data> events, int i)
        {
            mirrored.ConnRadDir = events[i + 1].ConnRadDir;
            mirrored.ConnRad = events[i + 1].ConnRad;
            mirrored.ConnRadAng = events[i + 1].ConnRadAng;
            // The arc runs from this event's new shadow end, the reflection of its old shadow
            // start, to the reflected old shadow end of events[i + 1], which is where that event
            // now starts.
            Point tempCenter = Geometry.TG_MirrorPoint(events[i + 1].ConnRadCenter, mirrorLine);
            Point tempNewStart = Geometry.TG_MirrorPoint(new Point(events[i + 1].ShadowEndX, events[i + 1].ShadowEndY), mirrorLine);
            Point tempNewEnd = new Point(mirrored.ShadowEndX, mirrored.ShadowEndY);
            mirrored.ConnRadCenter = tempCenter;
            mirrored.ConnRadBezierPoints = ArcCalc.CalculateBezierPoints(tempCenter, tempNewEnd, tempNewStart, mirrored.ConnRad,
                mirrored.ConnRadAng, mirrored.ConnRadDir == "CW");
            // The radius is then cleared on events[i + 1] itself, not on a clone, so when that
            // item is cloned on the next pass it does not keep the radius that has just moved;
            // these writes change the items of the list passed in.
            events[i + 1].ConnRad = 0.0;
            events[i + 1].ConnRadAng = 0;
            events[i + 1].ConnRadCenter = new Point(0, 0);
            events[i + 1].ConnRadBezierPoints.Clear();
            return mirrored;
        }

        /// <summary>
        /// Turns the old lead-out into the new lead-in and the old lead-in into the new lead-out,
        /// with each lead keeping its distance, type and direction.
        /// </summary>
        private static Data MirrorLeadInOutReverse(Data mirrored, Geometry.Line2D mirrorLine)
        {
            Point tempLeadOutStart = new Point();
            Point tempLeadOutCent = new Point();
            List<Point> tempLeadOutBezList = new List<Point>();
            // The old lead-out end, reflected, becomes the new lead-in start, and an arc lead is
            // rebuilt from there to the new shadow start. The arc test reads LeadOutType before
            // the swap below, so it checks the type of the lead being converted.
            if (mirrored.LeadOutDistance > 0)
            {
                tempLeadOutStart = Geometry.TG_MirrorPoint(mirrored.LeadOutEnd, mirrorLine);
                if (mirrored.LeadOutType == Constants.LeadType.Arc)
                {
                    tempLeadOutCent = Geometry.TG_MirrorPoint(mirrored.LeadOutCent, mirrorLine);
                    Point tempStartPoint = new Point(mirrored.ShadowStartX, mirrored.ShadowStartY);
                    tempLeadOutBezList = ArcCalc.CalculateBezierPoints(tempLeadOutCent, tempLeadOutStart,
                        tempStartPoint, mirrored.LeadOutDistance, 90, mirrored.LeadOutDir == Constants.Direction.CW);
                }
            }
            // A lead with zero distance leaves these at a default Point and an empty list, and
            // those values are written below.
            Point tempLeadInStart = new Point();
            Point tempLeadInCent = new Point();
            List<Point> tempLeadInBezList = new List<Point>();
            // The old lead-in start, reflected, becomes the new lead-out end, and an arc lead runs
            // from the new shadow end to it.
            if (mirrored.LeadInDistance > 0)
            {
                tempLeadInStart = Geometry.TG_MirrorPoint(mirrored.LeadInStart, mirrorLine);
                if (mirrored.LeadInType == Constants.LeadType.Arc)
                {
                    tempLeadInCent = Geometry.TG_MirrorPoint(mirrored.LeadInCent, mirrorLine);
                    Point tempEndPoint = new Point(mirrored.ShadowEndX, mirrored.ShadowEndY);
                    tempLeadInBezList = ArcCalc.CalculateBezierPoints(tempLeadInCent, tempEndPoint, tempLeadInStart,
                        mirrored.LeadInDistance, 90, mirrored.LeadInDir == Constants.Direction.CW);
                }
            }
            // Distances, types and directions trade places between the two leads; directions are
            // not flipped, since reflection and reversal cancel out.
            double tempLeadInDistance = mirrored.LeadInDistance;
            mirrored.LeadInDistance = mirrored.LeadOutDistance;
            mirrored.LeadOutDistance = tempLeadInDistance;
            Constants.LeadType tempLeadInType = mirrored.LeadInType;
            mirrored.LeadInType = mirrored.LeadOutType;
            mirrored.LeadOutType = tempLeadInType;
            Constants.Direction tempLeadInDir = mirrored.LeadInDir;
            mirrored.LeadInDir = mirrored.LeadOutDir;
            mirrored.LeadOutDir = tempLeadInDir;
            mirrored.LeadInStart = tempLeadOutStart;
            mirrored.LeadInCent = tempLeadOutCent;
            mirrored.LeadInArcBezierPoints = tempLeadOutBezList;
            mirrored.LeadOutEnd = tempLeadInStart;
            mirrored.LeadOutCent = tempLeadInCent;
            mirrored.LeadOutArcBezierPoints = tempLeadInBezList;

            return mirrored;
        }
        #endregion


        #region Graph Add
        /// <summary>
        /// Helper function called from MainViewModel in order to add the Mirrored events to the Data Set
        /// </summary>
        /// <param name="data"> The Data Set with all events currently</param>
        /// <param name="currEvent"> The position of the a current event that is being interacted with</param>
        /// <returns> The data set with the Mirrored events added</returns>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            // Works on a clone of every item, so the caller's list is not changed.
            List<Data> tempData = new List<Data>();
            for (int i = 0; i < data.Count; i++)
            {
                tempData.Add(data[i].Clone());
            }

            // AddData.AddMirrorData builds the mirror event from the copy, and its UID is kept on
            // this view model.
            Data guiEv = AddData.AddMirrorData(tempData, currEvent, null);

            UID = guiEv.UID;

            // For a new event, inserting from the header puts it after currEvent and otherwise at
            // currEvent, ahead of the current item; with currEvent 3 it lands at position 4 or 3.
            // When modifying, it replaces the item at currEvent.
            if (!MainWindow.modifyClicked)
            {
                if (MainWindow.insertingFromHeader)
                {
                    tempData.Insert(currEvent + 1, guiEv);
                }
                else
                {
                    tempData.Insert(currEvent, guiEv);
                }
            }
            else
            {
                tempData[currEvent] = guiEv;
            }

            return tempData;
        }
        #endregion
    }
}
