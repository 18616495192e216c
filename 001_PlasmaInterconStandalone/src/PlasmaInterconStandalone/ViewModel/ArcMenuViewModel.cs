/*
 * Backs the arc entry menu by holding an arc's mid, end and center points, its angle, radius,
 * direction and connect radius, each both as a number and as screen text, and by switching between
 * four input modes: end point and radius, center and angle, center and end point, and three
 * points. Each Screen setter parses typed text or an '=' expression, records the previous number
 * for undo, stores the new number and, once the fields the current mode depends on have been
 * edited, calls RecalculateParams to derive the rest through ArcCalc from the current tool
 * position. The number setters run the other way only while the shared sentByOther flag is raised:
 * they push text to the screen without undo or recalculation, which is how SetModifiedValues
 * reloads a saved event. The mode loaders set which fields show, their grid rows and their tab
 * order. AddToGraph places the finished event into a copy of the data list.
 */
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;
using PlasmaInterconStandalone.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using static PlasmaInterconStandalone.Constants;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// This is the ViewModel that handles the updates for the Arc Menu
    /// </summary>
    public class ArcMenuViewModel : MainViewModel
    {
        #region Private Variables
        /// <summary>
        /// Numeric arc values as last stored; the matching Screen properties hold their text form.
        /// For a field flagged incremental, the value is an offset that RecalculateParams adds to
        /// the current position rather than an absolute coordinate.
        /// </summary>
        private double _arcMidX, _arcMidY, _arcEndX, _arcEndY, _arcCentX, _arcCentY, _arcAngle, _arcRad;
        private double _arcConnRad;
        /// <summary>
        /// A Screen setter raises its flag when its trimmed text differs from the last accepted
        /// text. These flags are only ever set to true in this class, so once a field group has
        /// been edited it keeps qualifying for recalculation on every later edit.
        /// </summary>
        private bool midChanged, endChanged, centChanged, angleChanged, radChanged;
        /// <summary>
        /// Grid rows for the optional fields. The loaders use 0 for a field that the current mode
        /// does not place.
        /// </summary>
        private int _midXRow = 0, _midYRow = 0, _centXRow = 0, _centYRow = 0, _angleRow = 0;

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        private ICommand _arcTypeCommand;
        private ICommand _dirCommand;
        private ICommand _lessCommand;

        //set visibility defaults
        private Visibility _endVis = Visibility.Visible, _radVis = Visibility.Visible, _lessVis = Visibility.Visible, _dirVis = Visibility.Visible;

        /// <summary>
        /// Current tool position, used as the arc's start point. It is assigned only in the
        /// constructor and stays 0,0 when the event index is 0.
        /// </summary>
        private readonly double currX, currY;
        /// <summary>
        /// Reentry guard, set while a Screen setter runs RecalculateParams, so that a Screen setter
        /// reached again during that work does not start a nested recalculation.
        /// </summary>
        private bool changed;
        /// <summary>
        /// Result code of the last CheckStatus run.
        /// </summary>
        private int _status;
        /// <summary>
        /// Last accepted text of each field. Each starts null, so the first entry into any field
        /// always counts as a change.
        /// </summary>
        private string oldMidX, oldMidY, oldEndX, oldEndY, oldCentX, oldCentY, oldAngle, oldRad;
        /// <summary>
        /// Shared messenger instance; the constructor uses it to raise the "ArcFocus" message.
        /// </summary>
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;

        //tab order defaults
        private int _midXTab = -1, _midYTab = -1, _endXTab = 1, _endYTab = 2, _centXTab = -1, _centYTab = -1,
            _angleTab = 3, _radTab = 4, _dirTab = 5, _angleLessTab = 6, _connRadTab = 7, _connRadToEventTab = 8, _feedrateOverrideTab = 9, _leadInTypeTab = 10, _leadInDirTab = 11, _leadInRadTab = 12, _leadOutTypeTab = 13, _leadOutDirTab = 14,
            _leadOutRadTab = 15, _overCutTab = 16, _kerfOffTab = 17;

        /// <summary>
        /// The row defaults, like the tab and visibility defaults above, match the layout
        /// LoadEPandR sets, because the menu opens in that mode.
        /// </summary>
        private int _endXRow = 2, _endYRow = 3, _radRow = 4, _dirRow = 5, _angLessRow = 6;
        #endregion
        /// <summary>
        /// Builds the menu for the event at index i of data. It copies the user's colors and
        /// decimal accuracy from the calling view model, so the Screen getters truncate to the same
        /// number of digits as the rest of the program. Kerf offset and feedrate override carry
        /// over from earlier events; when sentByMod is true, the saved event is loaded over them.
        /// The start position is read last, and loading these arc values does not call
        /// RecalculateParams.
        /// </summary>
        public ArcMenuViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {
            //shares the user's colors with the menu
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DecimalAccuracy = context.DecimalAccuracy;

            // The menu announces itself through the shared messenger before any value is loaded.
            simpleMessenger.RaiseMessageValueChanged("ArcFocus");

            // New menus open in end point and radius mode, matching the field defaults for
            // visibility, rows and tab order.
            MenuCycle = ArcTypes.EPandR;

            // When inserting from the header, the new arc goes after currEvent, so the number
            // shown and the connect target come from the following entry in the data set.
            if (MainWindow.insertingFromHeader)
            {
                // PadLeft(3, '0') only widens short numbers: event 7 shows as "007", while event
                // 1234 stays "1234".
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');//display event number

                // sentByOther is raised only around this assignment; it is the same flag this
                // class's setters use to tell loaded values from typed ones.
                sentByOther = true;
                ConnectToEvent = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber + 1;
                sentByOther = false;
            }
            else
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');//display event number

                sentByOther = true;
                ConnectToEvent = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber + 1;
                sentByOther = false;
            }

            // Kerf offset and feedrate override come from the last values in effect before index
            // i; SetModifiedValues overwrites both when modifying.
            KerfOff = HelperFunctions.GetLastKerfOffset(data, i);
            FeedrateOverridePercentScreen = HelperFunctions.GetLastFeedrateOverridePercentage(data, i);

            // Modification loads every saved value and the saved mode layout before the start
            // position is read below.
            if (sentByMod)
            {
                SetModifiedValues(data, i);
            }
            // For i == 0, currX and currY keep their default 0, so RecalculateParams starts the
            // arc at the origin.
            if (i > 0)
            {
                // The current position at index i becomes the arc's start point for every later
                // recalculation; because currX and currY are readonly, it cannot change while this
                // menu exists.
                Point startPoint = HelperFunctions.GetCurrentPosition(data, i);
                currX = startPoint.X;
                currY = startPoint.Y;
            }
        }

        #region Attributes
        /// <summary>
        /// 0 means the last recalculation succeeded; 1 to 4 are the failures CheckStatus reports
        /// with a message.
        /// </summary>
        public int Status
        {
            get 
            { 
                return _status; 
            }
            set 
            { 
               _status = value; 
            }
        }

        /// <summary>
        /// The active input mode. ArcTypeButton_Click cycles it, and each Load method sets it
        /// together with ArcType.
        /// </summary>
        public ArcTypes MenuCycle { get; set; }

        /// <summary>
        /// This is the switch for the arc mode
        /// there are four types of arc that can be selected by the user
        /// </summary>
        private string _arcType = "EP & R";
        /// <summary>
        /// The text name of the mode. RecalculateParams and the Screen setters branch on this
        /// string, so it has to stay one of "EP &amp; R", "CP &amp; A", "CP &amp; EP" or "3-POINT".
        /// </summary>
        public string ArcType
        {
            get
            {
                return _arcType;
            }
            set
            {
                _arcType = value;
                // Only notifies the view; changing the mode by itself does not recalculate
                // anything.
                OnPropertyChanged("ArcType");
            }
        }


        #region ArcMidX
        /// <summary>
        /// Setting the number while sentByOther is raised also rewrites ArcMidXScreen from it,
        /// which is how loaded values reach the screen text. Typed input instead arrives through
        /// ArcMidXScreen and comes here with sentByOther false, so nothing loops back.
        /// </summary>
        public double ArcMidX
        {
            get
            {
                return _arcMidX;
            }
            set
            {
                _arcMidX = value;
                if (sentByOther)
                {
                    // Re-enters ArcMidXScreen with the number's default string form: 2.5 becomes
                    // "2.5", which that setter then reformats to "2.5000".
                    ArcMidXScreen = _arcMidX.ToString();
                }
                OnPropertyChanged("ArcMidX");
            }
        }
        private string _arcMidXScreen = "0.0000";
        /// <summary>
        /// The mid-point's x value that will be shown on the GUI
        /// </summary>
        public string ArcMidXScreen
        {
            // Truncates rather than rounds to DecimalAccuracy digits. With "12.3456" stored and an
            // accuracy of 2, this returns "12.34". It relies on the stored text having a '.'
            // followed by at least that many digits, which the setter's four-digit format provides
            // for accuracies up to four.
            get
            {
                string[] splitToDecimal = _arcMidXScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                // Input is first passed to CheckValueEmpty, with "0.0000" as the fallback text.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                // A leading '=' marks an arithmetic expression, and everything after it goes to
                // TextMathEval. A first result of 1 is treated as invalid input; otherwise the
                // second result is taken as the value.
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        // On rejected input, the stored number and text stay as they were, and
                        // only MainWindow.isNumberIssue is raised.
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcMidXScreen = results[1].ToString();
                        // Unlike the typed-number branch, the expression branch does not set
                        // midChanged, and its undo save and store run only when no recalculation
                        // is already in progress.
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                if (!sentByOther)
                                {
                                    // The undo entry records _arcMidX before the new value is
                                    // stored, so undo gets the previous number together with this
                                    // event's UID.
                                    MainWindow.editor.SaveArcState("ArcMidXScreen", _arcMidX, UID);
                                }
                            }
                            if (!sentByOther)
                            {
                                ArcMidX = Convert.ToDouble(_arcMidXScreen);
                            }
                            // A mid-point only affects the result in three-point mode, and only
                            // once a mid or end field has been edited.
                            if (midChanged || endChanged)
                            {
                                if (ArcType == "3-POINT")
                                    RecalculateParams();
                            }
                            changed = false;
                        }
                        // The evaluated text becomes the reference for change detection. The
                        // display text is then rebuilt from the stored number with four decimals,
                        // so 2.5 shows as "2.5000".
                        oldMidX = _arcMidXScreen;//used to tell if the value changed
                        _arcMidXScreen = string.Format("{0:0.0000}", _arcMidX);
                        OnPropertyChanged("ArcMidXScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for Mid-point must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcMidXScreen = value.Trim(' ');
                    // Because the comparison is against the last accepted text, re-entering
                    // identical text does not raise midChanged by itself; the first entry always
                    // does, because oldMidX starts null.
                    if (_arcMidXScreen != oldMidX)
                    {
                        midChanged = true;
                    }
                    // With sentByOther raised, the caller has already set the number, so only the
                    // text is refreshed: there is no undo entry, no store and no recalculation.
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcMidXScreen", _arcMidX, UID);
                        }
                        // ArcMidX is set here with sentByOther false, so it does not write back
                        // into the screen text; this setter formats the text itself afterwards.
                        ArcMidX = Convert.ToDouble(_arcMidXScreen);
                        if (!changed)
                        {
                            changed = true;
                            if (midChanged || endChanged)
                            {
                                if (ArcType == "3-POINT")
                                    RecalculateParams();

                            }
                        }
                        changed = false;
                    }
                    oldMidX = _arcMidXScreen;//used to tell if the value changed
                    // Reformatting from _arcMidX rather than from the typed text normalizes the
                    // display, so typing "3" shows "3.0000".
                    _arcMidXScreen = string.Format("{0:0.0000}", _arcMidX);
                    OnPropertyChanged("ArcMidXScreen");
                }
            }
        }
        #endregion

        #region ArcMidY
        /// <summary>
        /// The Y half of the mid-point; with sentByOther raised, it pushes its text into
        /// ArcMidYScreen just as ArcMidX does.
        /// </summary>
        public double ArcMidY
        {
            get
            {
                return _arcMidY;
            }
            set
            {
                _arcMidY = value;
                if (sentByOther)
                {
                    ArcMidYScreen = _arcMidY.ToString();
                }
                OnPropertyChanged("ArcMidY");
            }
        }
        private string _arcMidYScreen = "0.0000";
        /// <summary>
        /// Follows the same steps as ArcMidXScreen for the Y coordinate: parse or evaluate the
        /// text, save the old number for undo, store the new one, and recalculate in three-point
        /// mode after a mid or end edit.
        /// </summary>
        public string ArcMidYScreen
        {
            get
            {
                string[] splitToDecimal = _arcMidYScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                // As in the X setter, expression input skips the midChanged test.
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcMidYScreen = results[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                if (!sentByOther)
                                {
                                    MainWindow.editor.SaveArcState("ArcMidYScreen", _arcMidY, UID);
                                }
                            }
                            if (!sentByOther)
                            {
                                ArcMidY = Convert.ToDouble(_arcMidYScreen);
                            }
                            if (midChanged || endChanged)
                            {
                                if (ArcType == "3-POINT")
                                    RecalculateParams();
                            }
                            changed = false;
                        }
                        oldMidY = _arcMidYScreen;//used to tell if the value changed
                        _arcMidYScreen = string.Format("{0:0.0000}", _arcMidY);
                        OnPropertyChanged("ArcMidYScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The Y value for Mid-point must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcMidYScreen = value.Trim(' ');
                    // Any differing text raises the shared midChanged flag, so editing either mid
                    // coordinate qualifies the mid-point as changed.
                    if (_arcMidYScreen != oldMidY)
                    {
                        midChanged = true;
                    }
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcMidYScreen", _arcMidY, UID);
                        }
                        // The store happens after the undo save, so the saved value is the number
                        // from before this edit.
                        ArcMidY = Convert.ToDouble(_arcMidYScreen);
                        if (!changed)
                        {
                            changed = true;
                            if (midChanged || endChanged)
                            {
                                if (ArcType == "3-POINT")
                                    RecalculateParams();
                            }
                            changed = false;
                        }
                    }
                    oldMidY = _arcMidYScreen;//used to tell if the value changed
                    _arcMidYScreen = string.Format("{0:0.0000}", _arcMidY);
                    OnPropertyChanged("ArcMidYScreen");
                }
            }
        }
        #endregion

        #region ArcEndX
        /// <summary>
        /// End-point X; with sentByOther raised, it pushes its text into ArcEndXScreen.
        /// </summary>
        public double ArcEndX
        {
            get
            {
                return _arcEndX;
            }
            set
            {
                _arcEndX = value;
                if (sentByOther)
                {
                    ArcEndXScreen = _arcEndX.ToString();
                }
                OnPropertyChanged("ArcEndX");
            }
        }
        private string _arcEndXScreen = "0.0000";
        /// <summary>
        /// The end point is an input in three of the four modes, so this setter's recalculation
        /// test covers three points, end point and radius, and center and end point.
        /// </summary>
        public string ArcEndXScreen
        {
            get
            {
                string[] splitToDecimal = _arcEndXScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcEndXScreen = results[1].ToString();
                        // In the end-point expression branch, the whole store-and-recalculate step
                        // is skipped while sentByOther is raised, whereas the mid-point version
                        // skips only the store.
                        if (!sentByOther)
                        {
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                MainWindow.editor.SaveArcState("ArcEndXScreen", _arcEndX, UID);
                            }
                            ArcEndX = Convert.ToDouble(_arcEndXScreen);
                            if (!changed)
                            {
                                changed = true;
                                // Each mode recalculates only after one of its own input groups
                                // has changed. For example, in "CP & EP" an end edit qualifies
                                // through endChanged, but radChanged alone would not, because the
                                // radius is an output there.
                                if ((ArcType == "3-POINT" && (midChanged || endChanged)) || (ArcType == "EP & R" && (endChanged || radChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                    RecalculateParams();
                                changed = false;
                            }
                        }
                        oldEndX = _arcEndXScreen;//used to tell if the value changed
                        _arcEndXScreen = string.Format("{0:0.0000}", _arcEndX);
                        OnPropertyChanged("ArcEndXScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcEndXScreen = value.Trim(' ');
                    // endChanged is shared by the X and Y end fields and also unlocks
                    // recalculation from the radius and mid-point setters.
                    if (_arcEndXScreen != oldEndX)
                    {
                        endChanged = true;
                    }
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcEndXScreen", _arcEndX, UID);
                        }
                        ArcEndX = Convert.ToDouble(_arcEndXScreen);
                        if (!changed)
                        {
                            changed = true;
                            // Same mode test as the expression branch. "CP & A" is absent because
                            // its end point is an output of RecalculateParams, not an input.
                            if ((ArcType == "3-POINT" && (midChanged || endChanged)) || (ArcType == "EP & R" && (endChanged || radChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                RecalculateParams();
                            changed = false;
                        }
                    }
                    oldEndX = _arcEndXScreen;//used to tell if the value changed
                    _arcEndXScreen = string.Format("{0:0.0000}", _arcEndX);
                    OnPropertyChanged("ArcEndXScreen");
                }
            }
        }
        #endregion

        #region ArcEndY
        /// <summary>
        /// End-point Y; it mirrors ArcEndX for the second coordinate.
        /// </summary>
        public double ArcEndY
        {
            get
            {
                return _arcEndY;
            }
            set
            {
                _arcEndY = value;
                if (sentByOther)
                {
                    ArcEndYScreen = _arcEndY.ToString();
                }
                OnPropertyChanged("ArcEndY");
            }
        }
        private string _arcEndYScreen = "0.0000";
        /// <summary>
        /// Same flow as ArcEndXScreen, sharing endChanged and the same three-mode recalculation
        /// test.
        /// </summary>
        public string ArcEndYScreen
        {
            get
            {
                string[] splitToDecimal = _arcEndYScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcEndYScreen = results[1].ToString();
                        if (!sentByOther)
                        {
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                MainWindow.editor.SaveArcState("ArcEndYScreen", _arcEndY, UID);
                            }
                            ArcEndY = Convert.ToDouble(_arcEndYScreen);
                            if (!changed)
                            {
                                changed = true;
                                if ((ArcType == "3-POINT" && (midChanged || endChanged)) || (ArcType == "EP & R" && (endChanged || radChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                    RecalculateParams();
                                changed = false;
                            }
                        }
                        oldEndY = _arcEndYScreen;//used to tell if the value changed
                        _arcEndYScreen = string.Format("{0:0.0000}", _arcEndY);
                        OnPropertyChanged("ArcEndYScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The Y value for End-point must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcEndYScreen = value.Trim(' ');
                    if (_arcEndYScreen != oldEndY)
                    {
                        endChanged = true;
                    }
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcEndYScreen", _arcEndY, UID);
                        }
                        // Stored before the recalculation below, so ArcCalc sees the new end Y
                        // together with the current end X.
                        ArcEndY = Convert.ToDouble(_arcEndYScreen);
                        if (!changed)
                        {
                            changed = true;
                            if ((ArcType == "3-POINT" && (midChanged || endChanged)) || (ArcType == "EP & R" && (endChanged || radChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                RecalculateParams();
                            changed = false;
                        }
                    }
                    oldEndY = _arcEndYScreen;//used to tell if the value changed
                    _arcEndYScreen = string.Format("{0:0.0000}", _arcEndY);
                    OnPropertyChanged("ArcEndYScreen");
                }
            }
        }
        #endregion

        #region ArcCentX
        /// <summary>
        /// Center X; with sentByOther raised, it pushes its text into ArcCentXScreen.
        /// </summary>
        public double ArcCentX 
        {
            get
            {
                return _arcCentX;
            }
            set
            {
                _arcCentX = value;
                if (sentByOther)
                {
                    ArcCentXScreen = _arcCentX.ToString();
                }
                OnPropertyChanged("ArcCentX");
            }
        }
        private string _arcCentXScreen = "0.0000";
        /// <summary>
        /// The center point is an input only in "CP &amp; A" and "CP &amp; EP", so only those modes
        /// appear in this setter's recalculation test.
        /// </summary>
        public string ArcCentXScreen
        {
            get
            {
                string[] splitToDecimal = _arcCentXScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcCentXScreen = results[1].ToString();
                        if (!sentByOther)
                        {
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                MainWindow.editor.SaveArcState("ArcCentXScreen", _arcCentX, UID);
                            }
                            ArcCentX = Convert.ToDouble(_arcCentXScreen);
                            if (!changed)
                            {
                                changed = true;
                                // In "CP & A", a center edit recalculates after a center or angle
                                // change; in "CP & EP", after a center or end change.
                                if ((ArcType == "CP & A" && (centChanged || angleChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                    RecalculateParams();
                                changed = false;
                            }
                        }
                        oldCentX = _arcCentXScreen;//used to tell if the value changed
                        _arcCentXScreen = string.Format("{0:0.0000}", _arcCentX);
                        OnPropertyChanged("ArcCentXScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for Center-point must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcCentXScreen = value.Trim(' ');
                    // centChanged is shared by both center coordinates and also unlocks
                    // recalculation from the angle setter.
                    if (_arcCentXScreen != oldCentX)
                    {
                        centChanged = true;
                    }
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcCentXScreen", _arcCentX, UID);
                        }
                        ArcCentX = Convert.ToDouble(_arcCentXScreen);
                        if (!changed)
                        {
                            changed = true;
                            if ((ArcType == "CP & A" && (centChanged || angleChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                RecalculateParams();
                            changed = false;
                        }
                    }
                    oldCentX = _arcCentXScreen;//used to tell if the value changed
                    _arcCentXScreen = string.Format("{0:0.0000}", _arcCentX);
                    OnPropertyChanged("ArcCentXScreen");
                }
            }
        }
        #endregion

        #region ArcCentY
        /// <summary>
        /// Center Y; it mirrors ArcCentX for the second coordinate.
        /// </summary>
        public double ArcCentY
        {
            get
            {
                return _arcCentY;
            }
            set
            {
                _arcCentY = value;
                if (sentByOther)
                {
                    ArcCentYScreen = _arcCentY.ToString();
                }
                OnPropertyChanged("ArcCentY");
            }
        }
        private string _arcCentYScreen = "0.0000";
        /// <summary>
        /// Same flow as ArcCentXScreen, sharing centChanged and the same two-mode test.
        /// </summary>
        public string ArcCentYScreen
        {
            get
            {
                string[] splitToDecimal = _arcCentYScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcCentYScreen = results[1].ToString();
                        if (!sentByOther)
                        {
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                MainWindow.editor.SaveArcState("ArcCentYScreen", _arcCentY, UID);
                            }
                            ArcCentY = Convert.ToDouble(_arcCentYScreen);
                            if (!changed)
                            {
                                changed = true;
                                if ((ArcType == "CP & A" && (centChanged || angleChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                    RecalculateParams();
                                changed = false;
                            }
                        }
                        oldCentY = _arcCentYScreen;//used to tell if the value changed
                        _arcCentYScreen = string.Format("{0:0.0000}", _arcCentY);
                        OnPropertyChanged("ArcCentYScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The Y value for Center-point must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcCentYScreen = value.Trim(' ');
                    if (_arcCentYScreen != oldCentY)
                    {
                        centChanged = true;
                    }
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcCentYScreen", _arcCentY, UID);
                        }
                        ArcCentY = Convert.ToDouble(_arcCentYScreen);
                        if (!changed)
                        {
                            changed = true;
                            if ((ArcType == "CP & A" && (centChanged || angleChanged)) || (ArcType == "CP & EP" && (centChanged || endChanged)))
                                RecalculateParams();
                            changed = false;
                        }
                    }
                    oldCentY = _arcCentYScreen;//used to tell if the value changed
                    _arcCentYScreen = string.Format("{0:0.0000}", _arcCentY);
                    OnPropertyChanged("ArcCentYScreen");
                }
            }
        }
        #endregion

        #region ArcAngle
        /// <summary>
        /// Sweep angle in degrees. It is an input in "CP &amp; A" and an output of
        /// RecalculateParams in the other modes.
        /// </summary>
        public double ArcAngle
        {
            get
            {
                return _arcAngle;
            }
            set
            {
                _arcAngle = value;
                if (sentByOther)
                {
                    ArcAngleScreen = _arcAngle.ToString();
                }
                OnPropertyChanged("ArcAngle");
            }
        }
        private string _arcAngleScreen = "0.0000";
        /// <summary>
        /// Before storing, this setter wraps angles into the range 0 to 360 in both its expression
        /// and its typed-number branch.
        /// </summary>
        public string ArcAngleScreen
        {
            get
            {
                string[] splitToDecimal = _arcAngleScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        double tempAngle = results[1];
                        // Wraps out-of-range angles by whole turns: 725 becomes 365 and then 5,
                        // and -30 becomes 330. Exactly 360 and exactly 0 are kept as entered.
                        while (tempAngle > 360)//for angle out of bounds.
                        {
                            tempAngle -= 360;
                        }
                        while (tempAngle < 0)
                        {
                            tempAngle += 360;
                        }
                        _arcAngleScreen = tempAngle.ToString();
                        if (!sentByOther)
                        {
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                MainWindow.editor.SaveArcState("ArcAngleScreen", _arcAngle, UID);
                            }
                            ArcAngle = Convert.ToDouble(_arcAngleScreen);
                            if (!changed)
                            {
                                changed = true;
                                // Only "CP & A" takes the angle as an input, so only that mode
                                // recalculates here.
                                if (angleChanged || centChanged)
                                {
                                    if (ArcType == "CP & A")
                                    {
                                        RecalculateParams();
                                    }
                                }
                                changed = false;
                            }
                        }
                        oldAngle = _arcAngleScreen;//used to tell if the value changed
                        _arcAngleScreen = string.Format("{0:0.0000}", _arcAngle);
                        OnPropertyChanged("ArcAngleScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The value for Angle must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcAngleScreen = value.Trim(' ');
                    // The typed text is normalized before the change test, so entering 370 is
                    // compared and stored as "10".
                    double tempAngle = Convert.ToDouble(_arcAngleScreen);
                    while (tempAngle > 360)//for angle out of bounds.
                    {
                        tempAngle -= 360;
                    }
                    while (tempAngle < 0)
                    {
                        tempAngle += 360;
                    }
                    _arcAngleScreen = tempAngle.ToString();
                    // A wrapped value that equals the last accepted text does not raise
                    // angleChanged; for example, entering 370 after 10 had been accepted leaves
                    // the flag as it was.
                    if (_arcAngleScreen != oldAngle)
                    {
                        angleChanged = true;
                    }
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcAngleScreen", _arcAngle, UID);
                        }
                        ArcAngle = Convert.ToDouble(_arcAngleScreen);
                        if (!changed)
                        {
                            changed = true;
                            if (angleChanged || centChanged)
                            {
                                if (ArcType == "CP & A")
                                {
                                    RecalculateParams();
                                }
                            }
                            changed = false;
                        }
                    }
                    oldAngle = _arcAngleScreen;//used to tell if the value changed
                    _arcAngleScreen = string.Format("{0:0.0000}", _arcAngle);
                    OnPropertyChanged("ArcAngleScreen");
                }
            }
        }
        #endregion

        #region ArcRad
        /// <summary>
        /// Arc radius; with sentByOther raised, it pushes its text into ArcRadScreen.
        /// </summary>
        public double ArcRad
        {
            get
            {
                return _arcRad;
            }
            set
            {
                _arcRad = value;
                if (sentByOther)
                {
                    ArcRadScreen = _arcRad.ToString();
                }
                OnPropertyChanged("ArcRad");
            }
        }
        private string _arcRadScreen = "0.0000";
        /// <summary>
        /// The radius is an input only in "EP &amp; R"; in the other modes, RecalculateParams
        /// writes it.
        /// </summary>
        public string ArcRadScreen
        {
            get
            {
                string[] splitToDecimal = _arcRadScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcRadScreen = results[1].ToString();
                        if (!sentByOther)
                        {
                            if (!MainWindow.checking && !UndoRedo.undoing)
                            {
                                MainWindow.editor.SaveArcState("ArcRadScreen", _arcRad, UID);
                            }
                            ArcRad = Convert.ToDouble(_arcRadScreen);
                            if (!changed)
                            {
                                changed = true;
                                // A radius or end edit triggers recalculation, and only in end
                                // point and radius mode.
                                if (radChanged || endChanged)
                                {
                                    if (ArcType == "EP & R")
                                    {
                                        RecalculateParams();
                                    }
                                }
                                changed = false;
                            }
                        }
                        oldRad = _arcRadScreen;//used to tell if the value changed
                        _arcRadScreen = string.Format("{0:0.0000}", _arcRad);
                        OnPropertyChanged("ArcRadScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double test))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The value for Radius must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _arcRadScreen = value.Trim(' ');
                    // radChanged also counts toward the end-point setters' test for "EP & R".
                    if (_arcRadScreen != oldRad)
                    {
                        radChanged = true;
                    }
                    if (!sentByOther)
                    {
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            MainWindow.editor.SaveArcState("ArcRadScreen", _arcRad, UID);
                        }
                        ArcRad = Convert.ToDouble(_arcRadScreen);
                        if (!changed)
                        {
                            changed = true;
                            if (radChanged || endChanged)
                            {
                                if (ArcType == "EP & R")
                                {
                                    RecalculateParams();
                                }
                            }
                            changed = false;
                        }
                    }
                    oldRad = _arcRadScreen;//used to tell if the value changed
                    _arcRadScreen = string.Format("{0:0.0000}", _arcRad);
                    OnPropertyChanged("ArcRadScreen");
                }
            }
        }
        #endregion

        /// <summary>
        /// Cut direction, held as the text "CW" or "CCW". RecalculateParams converts it with
        /// Constants.StringToDirection for most modes and compares it to "CW" for the Bezier
        /// points.
        /// </summary>
        private string _arcDir = "CW";
        public string ArcDir
        {
            get
            {
                return _arcDir;
            }
            set
            {
                _arcDir = value;
                OnPropertyChanged("ArcDir");
            }
        }

        #region ArcConnRad
        /// <summary>
        /// Connect radius, with no mode dependency; with sentByOther raised, it pushes its text
        /// into ArcConnRadScreen.
        /// </summary>
        public double ArcConnRad
        {
            get
            {
                return _arcConnRad;
            }
            set
            {
                _arcConnRad = value;
                if (sentByOther)
                {
                    ArcConnRadScreen = _arcConnRad.ToString();
                }
                OnPropertyChanged("ArcConnRad");
            }
        }
        private string _arcConnRadScreen = "0.0000";
        /// <summary>
        /// This setter only records undo and stores the value. It has no change flag and never
        /// calls RecalculateParams.
        /// </summary>
        public string ArcConnRadScreen
        {
            get
            {
                string[] splitToDecimal = _arcConnRadScreen.Split('.');
                string resultString = splitToDecimal[0] + "." + splitToDecimal[1].Substring(0, DecimalAccuracy);
                return resultString;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] results = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (results[0] == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _arcConnRadScreen = results[1].ToString();
                        // Undo is recorded only for user edits made outside checking and undo
                        // replay, using the value held before this edit.
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            if (!sentByOther)
                            {
                                MainWindow.editor.SaveArcState("ArcConnRadScreen", _arcConnRad, UID);
                            }
                        }
                        if (!sentByOther)
                        {
                            ArcConnRad = Convert.ToDouble(_arcConnRadScreen);
                        }
                        _arcConnRadScreen = string.Format("{0:0.0000}", _arcConnRad);
                        OnPropertyChanged("ArcConnRadScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The value for Connect Radius must be a number.");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Unlike the arc-point fields, there is no comparison with a previous text
                    // here, so every accepted entry saves an undo state.
                    _arcConnRadScreen = value.Trim(' ');
                    if (!MainWindow.checking && !UndoRedo.undoing)
                    {
                        if (!sentByOther)
                        {
                            MainWindow.editor.SaveArcState("ArcConnRadScreen", _arcConnRad, UID);
                        }
                    }
                    if (!sentByOther)
                    {
                        ArcConnRad = Convert.ToDouble(_arcConnRadScreen);
                    }
                    _arcConnRadScreen = string.Format("{0:0.0000}", _arcConnRad);
                    OnPropertyChanged("ArcConnRadScreen");
                }
            }
        }
        #endregion

        /// <summary>
        /// YES when the arc sweeps 180 degrees or less. UpdateArcAngleLess rewrites it after every
        /// recalculation, and in "EP &amp; R" it is passed to ArcCalc as an input.
        /// </summary>
        private string _arcAngleLess = "YES";
        /// <summary>
        /// False equals "No" (angular width > 180).
        /// </summary>
        public string ArcAngleLess
        {
            get
            {
                return _arcAngleLess;
            }
            set
            {
                _arcAngleLess = value;
                OnPropertyChanged("ArcAngleLess");
            }
        }

        /// <summary>
        /// Points for drawing the arc, replaced on every RecalculateParams call.
        /// </summary>
        public List<Point> ArcBezierPoints { get; set; }
        #endregion

        #region Row/Visibility/Inc/Tabbing/InputBindingCommands

        /// <summary>
        /// Visibility of XY Mid-Point
        /// </summary>
        private Visibility _midVis = Visibility.Hidden;
        /// <summary>
        /// Changing a parent visibility also notifies its two Inc markers, because their getters
        /// depend on it.
        /// </summary>
        public Visibility MidVis
        {
            get
            {
                return _midVis;
            }
            set
            {
                _midVis = value;
                OnPropertyChanged("MidVis");
                OnPropertyChanged("MidXIncVis");
                OnPropertyChanged("MidYIncVis");
            }
        }
        private Visibility _cenVis = Visibility.Hidden;
        /// <summary>
        /// The center fields start hidden, because the default mode does not use them.
        /// </summary>
        public Visibility CenVis
        {
            get
            {
                return _cenVis;
            }
            set
            {
                _cenVis = value;
                OnPropertyChanged("CenVis");
                OnPropertyChanged("CentXIncVis");
                OnPropertyChanged("CentYIncVis");
            }
        }
        /// <summary>
        /// The angle field also starts hidden, for the same reason.
        /// </summary>
        private Visibility _angVis = Visibility.Hidden;

        /// <summary>
        /// Visibility of End-point
        /// </summary>
        public Visibility EndVis
        {
            get
            {
                return _endVis;
            }
            // Also notifies the end-point Inc markers, whose getters read EndVis.
            set
            {
                _endVis = value;
                OnPropertyChanged("EndVis");
                OnPropertyChanged("EndXIncVis");
                OnPropertyChanged("EndYIncVis");
            }
        }

        /// <summary>
        /// Visibility of Radius
        /// </summary>
        public Visibility RadVis
        {
            get
            {
                return _radVis;
            }
            set
            {
                _radVis = value;
                OnPropertyChanged("RadVis");
            }
        }
        /// <summary>
        /// Visibility of Angle <180
        /// </summary>
        public Visibility LessVis
        {
            get
            {
                return _lessVis;
            }
            set
            {
                _lessVis = value;
                OnPropertyChanged("LessVis");
            }
        }
        /// <summary>
        /// Visibility of Angle
        /// </summary>
        public Visibility AngVis
        {
            get
            {
                return _angVis;
            }
            set
            {
                _angVis = value;
                OnPropertyChanged("AngVis");
            }
        }

        /// <summary>
        /// Visibility of Dir
        /// </summary>
        public Visibility DirVis
        {
            get
            {
                return _dirVis;
            }
            set
            {
                _dirVis = value;
                OnPropertyChanged("DirVis");
            }
        }

        /// <summary>
        /// Visibility of Inc for XY Mid-point
        /// </summary>
        private Visibility _midXIncVis = Visibility.Hidden, _midYIncVis = Visibility.Hidden, _centXIncVis = Visibility.Hidden, _centYIncVis = Visibility.Hidden,
            _endXIncVis = Visibility.Hidden, _endYIncVis = Visibility.Hidden;
        /// <summary>
        /// The incremental marker shows only when both its own flag and the mid-point fields are
        /// visible. Switching to a mode without a mid-point hides the marker but does not clear
        /// MidXInc.
        /// </summary>
        public Visibility MidXIncVis
        {
            get
            {
                if (_midXIncVis == Visibility.Visible && MidVis == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set
            {
                _midXIncVis = value;

                OnPropertyChanged("MidXIncVis");
            }
        }
        public Visibility MidYIncVis
        {
            get
            {
                if (_midYIncVis == Visibility.Visible && MidVis == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set
            {
                _midYIncVis = value;

                OnPropertyChanged("MidYIncVis");
            }
        }
        /// <summary>
        /// Same rule for the center point: a marker set earlier reappears when a center mode is
        /// loaded again.
        /// </summary>
        public Visibility CentXIncVis
        {
            get
            {
                if (_centXIncVis == Visibility.Visible && CenVis == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set
            {
                _centXIncVis = value;

                OnPropertyChanged("CentXIncVis");
            }
        }
        public Visibility CentYIncVis
        {
            get
            {
                if (_centYIncVis == Visibility.Visible && CenVis == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set
            {
                _centYIncVis = value;

                OnPropertyChanged("CentYIncVis");
            }
        }
        /// <summary>
        /// Same rule for the end point, which is hidden only in "CP &amp; A".
        /// </summary>
        public Visibility EndXIncVis
        {
            get
            {
                if (_endXIncVis == Visibility.Visible && EndVis == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set
            {
                _endXIncVis = value;

                OnPropertyChanged("EndXIncVis");
            }
        }
        public Visibility EndYIncVis
        {
            get
            {
                if (_endYIncVis == Visibility.Visible && EndVis == Visibility.Visible)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set
            {
                _endYIncVis = value;

                OnPropertyChanged("EndYIncVis");
            }
        }

        /// <summary>
        /// Incremental flags: when one is true, RecalculateParams adds the current position to the
        /// matching coordinate, so an end X of 2 with currX 10 gives an end point at X 12. AbsInc
        /// toggles them, and SetModifiedValues sets them from saved increments.
        /// </summary>
        public bool MidXInc { get; set; }
        public bool MidYInc { get; set; }
        public bool CentXInc { get; set; }
        public bool CentYInc { get; set; }
        public bool EndXInc { get; set; }
        public bool EndYInc { get; set; }


        /// <summary>
        /// Tab Index of XY Mid-point.
        /// </summary>
        public int MidXTab
        {
            get
            {
                return _midXTab;
            }
            set
            {
                _midXTab = value;
                OnPropertyChanged("MidXTab");
            }
        }
        public int MidYTab
        {
            get
            {
                return _midYTab;
            }
            set
            {
                _midYTab = value;
                OnPropertyChanged("MidYTab");
            }
        }
        public int EndXTab
        {
            get
            {
                return _endXTab;
            }
            set
            {
                _endXTab = value;
                OnPropertyChanged("EndXTab");
            }
        }
        public int EndYTab
        {
            get
            {
                return _endYTab;
            }
            set
            {
                _endYTab = value;
                OnPropertyChanged("EndYTab");
            }
        }
        public int CentXTab
        {
            get
            {
                return _centXTab;
            }
            set
            {
                _centXTab = value;
                OnPropertyChanged("CentXTab");
            }
        }
        public int CentYTab
        {
            get
            {
                return _centYTab;
            }
            set
            {
                _centYTab = value;
                OnPropertyChanged("CentYTab");
            }
        }
        public int AngleTab
        {
            get
            {
                return _angleTab;
            }
            set
            {
                _angleTab = value;
                OnPropertyChanged("AngleTab");
            }
        }
        public int RadTab
        {
            get
            {
                return _radTab;
            }
            set
            {
                _radTab = value;
                OnPropertyChanged("RadTab");
            }
        }
        public int DirTab
        {
            get
            {
                return _dirTab;
            }
            set
            {
                _dirTab = value;
                OnPropertyChanged("DirTab");
            }
        }

        /// <summary>
        /// Tab positions after the arc-specific fields shift with the mode, because each loader
        /// numbers its sequence from 1 upward and gives -1 to the fields it leaves out.
        /// </summary>
        public int ConnRadTab
        {
            get
            {
                return _connRadTab;
            }
            set
            {
                _connRadTab = value;
                OnPropertyChanged("ConnRadTab");
            }
        }
        public int ConnRadToEventTab
        {
            get
            {
                return _connRadToEventTab;
            }
            set
            {
                _connRadToEventTab = value;
                OnPropertyChanged("ConnRadToEventTab");
            }
        }
        public int AngleLessTab
        {
            get
            {
                return _angleLessTab;
            }
            set
            {
                _angleLessTab = value;
                OnPropertyChanged("AngleLessTab");
            }
        }
        public int FeedrateOverrideTab
        {
            get
            {
                return _feedrateOverrideTab;
            }
            set
            {
                _feedrateOverrideTab = value;
                OnPropertyChanged("FeedrateOverrideTab");
            }
        }
        public int LeadInTypeTab
        {
            get
            {
                return _leadInTypeTab;
            }
            set
            {
                _leadInTypeTab = value;
                OnPropertyChanged("LeadInTypeTab");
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
        public int KerfOffTab
        {
            get
            {
                return _kerfOffTab;
            }
            set
            {
                _kerfOffTab = value;
                OnPropertyChanged("KerfOffTab");
            }
        }

        /// <summary>
        /// Row of XY Mid-point.
        /// </summary>
        public int MidXRow
        {
            get
            {
                return _midXRow;
            }
            set
            {
                _midXRow = value;
                OnPropertyChanged("MidXRow");
            }
        }
        public int MidYRow
        {
            get
            {
                return _midYRow;
            }
            set
            {
                _midYRow = value;
                OnPropertyChanged("MidYRow");
            }
        }
        public int EndXRow
        {
            get
            {
                return _endXRow;
            }
            set
            {
                _endXRow = value;
                OnPropertyChanged("EndXRow");
            }
        }
        public int EndYRow
        {
            get
            {
                return _endYRow;
            }
            set
            {
                _endYRow = value;
                OnPropertyChanged("EndYRow");
            }
        }
        public int CentXRow
        {
            get
            {
                return _centXRow;
            }
            set
            {
                _centXRow = value;
                OnPropertyChanged("CentXRow");
            }
        }
        public int CentYRow
        {
            get
            {
                return _centYRow;
            }
            set
            {
                _centYRow = value;
                OnPropertyChanged("CentYRow");
            }
        }
        /// <summary>
        /// As with the other row properties, 0 is the value the loaders use for a field the current
        /// mode does not lay out.
        /// </summary>
        public int AngleRow
        {
            get
            {
                return _angleRow;
            }
            set
            {
                _angleRow = value;
                OnPropertyChanged("AngleRow");
            }
        }
        public int RadRow
        {
            get
            {
                return _radRow;
            }
            set
            {
                _radRow = value;
                OnPropertyChanged("RadRow");
            }
        }
        public int DirRow
        {
            get
            {
                return _dirRow;
            }
            set
            {
                _dirRow = value;
                OnPropertyChanged("DirRow");
            }
        }
        public int AngleLessRow
        {
            get
            {
                return _angLessRow;
            }
            set
            {
                _angLessRow = value;
                OnPropertyChanged("AngleLessRow");
            }
        }

        /// <summary>
        /// Lazily creates a RelayCommand that runs ArcTypeButton_Click, gated by CanExecuteCommand
        /// from the base view model.
        /// </summary>
        public ICommand ArcTypeCommand
        {
            get
            {
                if (_arcTypeCommand == null)
                {
                    _arcTypeCommand = new RelayCommand(
                        param => ArcTypeButton_Click(),
                        param => CanExecuteCommand()
                        );
                }

                return _arcTypeCommand;
            }
        }
        /// <summary>
        /// Steps through the modes in a fixed cycle: end point and radius, center and angle, center
        /// and end point, three points, then back to the start. An unrecognized value returns to
        /// end point and radius. The values already entered are kept, and no recalculation runs on
        /// the switch.
        /// </summary>
        public void ArcTypeButton_Click()
        {
            //click events for "Arc Type Button"
            switch (MenuCycle)
            {
                case ArcTypes.EPandR:
                    LoadCPandA();
                    break;
                case ArcTypes.CPandA:
                    LoadCPandEP();
                    break;
                case ArcTypes.CPandEP:
                    Load3Point();
                    break;
                case ArcTypes.ThreePoint:
                default:
                    LoadEPandR();
                    break;
            }
        }

        /// <summary>
        /// Three-point mode shows only the mid and end points. Center, angle, radius, direction and
        /// the angle-less toggle are hidden with tab -1 and row 0, and the end fields move down to
        /// rows 4 and 5 below the mid-point.
        /// </summary>
        void Load3Point()
        {
            MenuCycle = ArcTypes.ThreePoint;
            ArcType = "3-POINT";
            MidVis = Visibility.Visible;
            CenVis = Visibility.Hidden;
            EndVis = Visibility.Visible;
            RadVis = Visibility.Hidden;
            LessVis = Visibility.Hidden;
            AngVis = Visibility.Hidden;
            DirVis = Visibility.Hidden;
            MidXTab = 1;
            MidYTab = 2;
            EndXTab = 3;
            EndYTab = 4;
            CentXTab = -1;
            CentYTab = -1;
            AngleTab = -1;
            RadTab = -1;
            DirTab = -1;
            ConnRadTab = 5;
            ConnRadToEventTab = 6;
            AngleLessTab = -1;
            FeedrateOverrideTab = 7;
            LeadInTypeTab = 8;
            LeadInDirTab = 9;
            LeadInRadTab = 10;
            LeadOutTypeTab = 11;
            LeadOutDirTab = 12;
            LeadOutRadTab = 13;
            OverCutTab = 14;
            KerfOffTab = 15;
            MidXRow = 2;
            MidYRow = 3;
            EndXRow = 4;
            EndYRow = 5;
            CentXRow = 0;
            CentYRow = 0;
            AngleRow = 0;
            RadRow = 0;
            DirRow = 0;
            AngleLessRow = 0;
        }

        /// <summary>
        /// Restores the default layout: end point in rows 2 and 3, then radius, direction and the
        /// angle-less toggle in rows 4 to 6, with the shared fields after them from tab 7 to 17.
        /// </summary>
        void LoadEPandR()
        {
            MenuCycle = ArcTypes.EPandR;
            ArcType = "EP & R";
            MidVis = Visibility.Hidden;
            CenVis = Visibility.Hidden;
            EndVis = Visibility.Visible;
            RadVis = Visibility.Visible;
            LessVis = Visibility.Visible;
            AngVis = Visibility.Hidden;
            DirVis = Visibility.Visible;
            MidXTab = -1;
            MidYTab = -1;
            EndXTab = 1;
            EndYTab = 2;
            CentXTab = -1;
            CentYTab = -1;
            AngleTab = 3;
            RadTab = 4;
            DirTab = 5;
            AngleLessTab = 6;
            ConnRadTab = 7;
            ConnRadToEventTab = 8;
            FeedrateOverrideTab = 9;
            LeadInTypeTab = 10;
            LeadInDirTab = 11;
            LeadInRadTab = 12;
            LeadOutTypeTab = 13;
            LeadOutDirTab = 14;
            LeadOutRadTab = 15;
            OverCutTab = 16;
            KerfOffTab = 17;
            MidXRow = 0;
            MidYRow = 0;
            EndXRow = 2;
            EndYRow = 3;
            CentXRow = 0;
            CentYRow = 0;
            AngleRow = 0;
            RadRow = 4;
            DirRow = 5;
            AngleLessRow = 6;
        }

        /// <summary>
        /// Center and angle mode: center in rows 2 and 3, angle in row 4 and direction in row 5.
        /// The end point and radius become outputs and are hidden.
        /// </summary>
        void LoadCPandA()
        {
            MenuCycle = ArcTypes.CPandA;
            ArcType = "CP & A";
            MidVis = Visibility.Hidden;
            CenVis = Visibility.Visible;
            EndVis = Visibility.Hidden;
            RadVis = Visibility.Hidden;
            LessVis = Visibility.Hidden;
            AngVis = Visibility.Visible;
            DirVis = Visibility.Visible;
            MidXTab = -1;
            MidYTab = -1;
            EndXTab = -1;
            EndYTab = -1;
            CentXTab = 1;
            CentYTab = 2;
            AngleTab = 3;
            RadTab = -1;
            DirTab = 4;
            ConnRadTab = 5;
            ConnRadToEventTab = 6;
            FeedrateOverrideTab = 7;
            LeadInTypeTab = 8;
            LeadInDirTab = 9;
            LeadInRadTab = 10;
            LeadOutTypeTab = 11;
            LeadOutDirTab = 12;
            LeadOutRadTab = 13;
            OverCutTab = 14;
            KerfOffTab = 15;
            MidXRow = 0;
            MidYRow = 0;
            EndXRow = 0;
            EndYRow = 0;
            CentXRow = 2;
            CentYRow = 3;
            AngleRow = 4;
            RadRow = 0;
            DirRow = 5;
            AngleLessRow = 0;
        }
        /// <summary>
        /// Center and end point mode: end point first, then center, then direction in row 6. The
        /// shared fields that follow sit one tab position later than in the three-point layout.
        /// </summary>
        void LoadCPandEP()
        {
            MenuCycle = ArcTypes.CPandEP;
            ArcType = "CP & EP";
            MidVis = Visibility.Hidden;
            CenVis = Visibility.Visible;
            EndVis = Visibility.Visible;
            RadVis = Visibility.Hidden;
            LessVis = Visibility.Hidden;
            AngVis = Visibility.Hidden;
            DirVis = Visibility.Visible;
            MidXTab = -1;
            MidYTab = -1;
            EndXTab = 1;
            EndYTab = 2;
            CentXTab = 3;
            CentYTab = 4;
            AngleTab = -1;
            RadTab = -1;
            DirTab = 5;
            ConnRadTab = 6;
            ConnRadToEventTab = 7;
            AngleLessTab = -1;
            FeedrateOverrideTab = 8;
            LeadInTypeTab = 9;
            LeadInDirTab = 10;
            LeadInRadTab = 11;
            LeadOutTypeTab = 12;
            LeadOutDirTab = 13;
            LeadOutRadTab = 14;
            OverCutTab = 15;
            KerfOffTab = 16;
            MidXRow = 0;
            MidYRow = 0;
            EndXRow = 2;
            EndYRow = 3;
            CentXRow = 4;
            CentYRow = 5;
            AngleRow = 0;
            RadRow = 0;
            DirRow = 6;
            AngleLessRow = 0;
        }
        
        /// <summary>
        /// Lazily creates the direction toggle command, gated like the other commands.
        /// </summary>
        public ICommand DirCommand
        {
            get
            {
                if (_dirCommand == null)
                {
                    _dirCommand = new RelayCommand(
                        param => DirClick(),
                        param => CanExecuteCommand()
                        );
                }

                return _dirCommand;
            }
        }
        /// <summary>
        /// Toggles between "CW" and "CCW"; any value other than "CW" becomes "CW". No recalculation
        /// runs here, and in help mode the click also calls Help.HelpFunction.
        /// </summary>
        public void DirClick()
        {
            if (ArcDir.Equals("CW"))
            {
                ArcDir = "CCW";
            }
            else
            {
                ArcDir = "CW";
            }
            if (MainWindow.mainWindow.helpMode)
                Help.HelpFunction();
        }
        /// <summary>
        /// Lazily creates the angle-less toggle command.
        /// </summary>
        public ICommand LessCommand
        {
            get
            {
                if (_lessCommand == null)
                {
                    _lessCommand = new RelayCommand(
                        param => LessClick(),
                        param => CanExecuteCommand()
                        );
                }

                return _lessCommand;
            }
        }
        /// <summary>
        /// Toggles the angle-less choice. The new value is only read by the next recalculation,
        /// which then overwrites it from the computed angle.
        /// </summary>
        public void LessClick()
        {
            if (ArcAngleLess.Equals("YES"))
            {
                ArcAngleLess = "NO";
            }
            else
            {
                ArcAngleLess = "YES";
            }
        }
        #endregion

        #region Calculate Arcs

        /// <summary>
        /// Will determine the Radius of the Arc
        /// Will also determine the CenterPoint
        /// </summary>
        public int RecalculateParams()
        {
            // Derives the missing arc values for the current mode through ArcCalc, starting from
            // (currX, currY). Each ArcCalc call returns a status first; only 0 copies its results
            // into the number properties, while 1 to 4 leave them unchanged for CheckStatus to
            // report. The number properties refresh their screen text only while sentByOther is
            // raised. An unmatched mode returns 0 without computing anything.
            int status = 0;
            string type = ArcType;
            Point CP = new Point(), EP = new Point(), StartPoint = new Point(currX, currY), MP = new Point();
            double r = 0, angle = 0;
            switch (type)
            {
                case "3-POINT":
                    //calculate the center point
                    //calculate the radius
                    //calculate the arc angle
                    MP = new Point(ArcMidX, ArcMidY);
                    EP = new Point(ArcEndX, ArcEndY);
                    // Incremental coordinates are offsets from the start point: with MidXInc set,
                    // ArcMidX 2 and currX 10, the mid-point used is X 12.
                    if (MidXInc) MP.X += currX;
                    if (MidYInc) MP.Y += currY;
                    if (EndXInc) EP.X += currX;
                    if (EndYInc) EP.Y += currY;
                    // ThreePtValues returns status, sweep angle, radius, center and direction in
                    // that order. Here the direction is taken from the result rather than from
                    // ArcDir.
                    var threePointResult = ArcCalc.ThreePtValues(StartPoint, MP, EP);
                    status = threePointResult.Item1;
                    if (status == 0)
                    {
                        angle = threePointResult.Item2;
                        r = threePointResult.Item3;
                        CP = threePointResult.Item4;
                        String direction = threePointResult.Item5.ToString();

                        ArcAngle = angle;
                        ArcRad = r;
                        ArcCentX = CP.X;
                        ArcCentY = CP.Y;
                        ArcDir = direction;
                    }
                    break;
                case "EP & R":
                    //calculate the center point
                    //calculate the arc angle
                    //calculate the mid point
                    EP = new Point(ArcEndX, ArcEndY);
                    // The radius is used as entered and never offset. Along with the direction,
                    // ArcAngleLess is passed in as an input in this mode.
                    r = ArcRad;
                    if (EndXInc) EP.X += currX;
                    if (EndYInc) EP.Y += currY;
                    var endRadiusResult = ArcCalc.EPandRValues(r, StartPoint, EP, Constants.StringToDirection(ArcDir), ArcAngleLess);
                    status = endRadiusResult.Item1;
                    if (status == 0)
                    {
                        angle = endRadiusResult.Item2;
                        CP = endRadiusResult.Item3;
                        MP = endRadiusResult.Item4;
                        ArcAngle = angle;
                        ArcCentX = CP.X;
                        ArcCentY = CP.Y;
                        ArcMidX = MP.X;
                        ArcMidY = MP.Y;
                    }
                    break;
                case "CP & A":
                    //calculate the radius
                    //calculate the endpoint
                    //calculate the mid point
                    CP = new Point(ArcCentX, ArcCentY);
                    // The angle is used as entered, and the direction is passed as its text,
                    // unlike the other modes, which convert it with StringToDirection.
                    angle = ArcAngle;
                    if (CentXInc) CP.X += currX;
                    if (CentYInc) CP.Y += currY;
                    var centerAngleResult = ArcCalc.CPandAngleValues(StartPoint, CP, angle, ArcDir);
                    status = centerAngleResult.Item1;
                    if (status == 0)
                    {
                        r = centerAngleResult.Item2;
                        EP = centerAngleResult.Item3;
                        MP = centerAngleResult.Item4;
                        ArcRad = r;
                        ArcEndX = EP.X;
                        ArcEndY = EP.Y;
                        ArcMidX = MP.X;
                        ArcMidY = MP.Y;
                    }
                    break;
                case "CP & EP":
                    //calculate the radius
                    //calculate the arc angle
                    //calculate the mid point
                    CP = new Point(ArcCentX, ArcCentY);
                    EP = new Point(ArcEndX, ArcEndY);
                    if (CentXInc) CP.X += currX;
                    if (CentYInc) CP.Y += currY;
                    if (EndXInc) EP.X += currX;
                    if (EndYInc) EP.Y += currY;
                    // CPandEPValues returns status, radius, sweep angle and mid-point, and the
                    // results are copied only on status 0.
                    var centerEndResult = ArcCalc.CPandEPValues(StartPoint, CP, EP, Constants.StringToDirection(ArcDir));
                    status = centerEndResult.Item1;
                    if (status == 0)
                    {
                        r = centerEndResult.Item2;
                        angle = centerEndResult.Item3;
                        MP = centerEndResult.Item4;
                        ArcRad = r;
                        ArcAngle = angle;
                        ArcMidX = MP.X;
                        ArcMidY = MP.Y;
                    }
                    break;
            }
            //Calculate the points for Bezier change
            ArcBezierPoints = ArcCalc.CalculateBezierPoints(CP, StartPoint, EP, r, angle, ArcDir == "CW");
            // The angle-less choice is then reset from ArcAngle, so a manual toggle lasts only
            // until the next recalculation.
            UpdateArcAngleLess();
            return status;
        }

        /// <summary>
        /// Runs a recalculation, stores its code in Status and shows the matching message for codes
        /// 1 to 4, returning true for those. A code of 0, or any other code, returns false with no
        /// message.
        /// </summary>
        private bool CheckStatus()
        {
            Status = RecalculateParams();
            if (Status == 1)
            {
                RYOMessageBox messageBoxStatusOne = new RYOMessageBox("Radius too small.");
                messageBoxStatusOne.ShowDialog();
                return true;
            }
            if (Status == 2)
            {
                RYOMessageBox messageBoxStatusTwo = new RYOMessageBox("CenterPoint indeterminate.");
                messageBoxStatusTwo.ShowDialog();
                return true;
            }
            if (Status == 3)
            {
                RYOMessageBox messageBoxStatusThree = new RYOMessageBox("EndPoint not on given arc.");
                messageBoxStatusThree.ShowDialog();
                return true;
            }
            if (Status == 4)
            {
                RYOMessageBox messageBoxStatusFour = new RYOMessageBox("No Intersections Found");
                messageBoxStatusFour.ShowDialog();
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function will try all inputs for Arc Types.
        /// </summary>
        /// <returns>True if the values are acceptable</returns>
        public bool AllValuesAcceptable(string type)
        {
            // Re-enters the current numbers through two of the mode's input Screen setters,
            // running CheckStatus after each, and stops at the first failure. Going through the
            // setters repeats their recalculation and, outside checking or undo replay, records an
            // undo entry for each re-entry. An unrecognized type returns true without checking
            // anything.
            bool error = false;
            switch (type)
            {
                case ("EP & R"):
                    // The end X re-entry recalculates only if this mode's change flags qualify;
                    // CheckStatus then recalculates in any case and reports the code.
                    ArcEndXScreen = _arcEndX.ToString();
                    error = CheckStatus();
                    if (error)
                    {
                        // error is true here, so the method returns false and skips the second
                        // field.
                        return !error;
                    }
                    ArcRadScreen = _arcRad.ToString();
                    error = CheckStatus();
                    return !error;
                case ("CP & A"):
                    ArcCentXScreen = _arcCentX.ToString();
                    error = CheckStatus();
                    if (error)
                    {
                        return !error;
                    }
                    ArcAngleScreen = _arcAngle.ToString();
                    error = CheckStatus();
                    return !error;
                case ("CP & EP"):
                    ArcEndXScreen = _arcEndX.ToString();
                    error = CheckStatus();
                    if (error)
                    {
                        return !error;
                    }
                    ArcCentXScreen = _arcCentX.ToString();
                    error = CheckStatus();
                    return !error;
                case ("3-POINT"):
                    ArcEndXScreen = _arcEndX.ToString();
                    error = CheckStatus();
                    if (error)
                    {
                        return !error;
                    }
                    ArcMidXScreen = _arcMidX.ToString();
                    error = CheckStatus();
                    return !error;
            }
            return !error;
        }

        #endregion

        #region Modify
        /// <summary>
        /// Updates the GUI to show the already saved inputs
        /// </summary>
        /// <param name="data">The main data list</param>
        /// <param name="i">The counter from the MainWindow</param>
        private void SetModifiedValues(List<Data> data, int i)
        {
            // sentByOther stays raised for every value assignment below, so each number pushes its
            // text to the screen without undo entries or recalculation. It is lowered before the
            // layout loaders run.
            sentByOther = true;//so that it will not overwrite the label.

            InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');//display event number
            // MenuCycle is copied first, but the layout and the ArcType string come from the
            // loader calls after the values. End point and radius needs no loader call, because it
            // is the constructor default.
            MenuCycle = data[i].ArcType;

            // A stored increment other than 100000 is loaded as an incremental offset, with its
            // flag and marker turned on; otherwise the absolute coordinate is loaded.
            if (data[i].IncrementMidX != 100000)
            {
                ArcMidX = data[i].IncrementMidX; MidXInc = true;
                MidXIncVis = Visibility.Visible;
            }
            else ArcMidX = data[i].ArcMidX;

            if (data[i].IncrementMidY != 100000)
            {
                ArcMidY = data[i].IncrementMidY; MidYInc = true;
                MidYIncVis = Visibility.Visible;
            }
            else ArcMidY = data[i].ArcMidY;

            if (data[i].IncrementX != 100000)
            {
                ArcEndX = data[i].IncrementX; EndXInc = true;
                EndXIncVis = Visibility.Visible;
            }
            else ArcEndX = data[i].EndX;

            if (data[i].IncrementY != 100000)
            {
                ArcEndY = data[i].IncrementY; EndYInc = true;
                EndYIncVis = Visibility.Visible;
            }
            else ArcEndY = data[i].EndY;

            if (data[i].IncrementCentX != 100000)
            {
                ArcCentX = data[i].IncrementCentX; CentXInc = true;
                CentXIncVis = Visibility.Visible;
            }
            else ArcCentX = data[i].ArcCentX;

            if (data[i].IncrementCentY != 100000)
            {
                ArcCentY = data[i].IncrementCentY; CentYInc = true;
                CentYIncVis = Visibility.Visible;
            }
            else ArcCentY = data[i].ArcCentY;

            ArcAngle = data[i].ArcAngle;
            ArcRad = data[i].ArcRad;
            ArcDir = data[i].CutDir.ToString();
            ArcConnRad = data[i].ConnRad;
            // A connect target of 0 falls back to the next event: with InstructionNumber "012",
            // the target becomes 13.
            ConnectToEvent = data[i].ConnRadTo == 0 ? (Convert.ToInt32(InstructionNumber) + 1) : data[i].ConnRadTo;
            ArcAngleLess = data[i].ArcAngleLess;
            LeadInType = data[i].LeadInType;
            LeadInDir = data[i].LeadInDir;
            LeadInLengthOrRadius = data[i].LeadInDistance;
            LeadOutType = data[i].LeadOutType;
            LeadOutDir = data[i].LeadOutDir;
            LeadOutLengthOrRadius = data[i].LeadOutDistance;
            KerfOff = data[i].KerfOff;
            FeedrateOverridePercent = data[i].FeedrateOverridePercentage;
            GroupNumber = data[i].GroupNumber;
            // UID is passed with every SaveArcState call from the Screen setters, so later undo
            // entries carry this event's identifier.
            UID = data[i].UID;
            OverCutDistance = data[i].OverCutDistance;
            sentByOther = false;

            //Load the arc type using loading methods
            if (data[i].ArcType == ArcTypes.CPandA)
            {
                LoadCPandA();
            }
            else if (data[i].ArcType == ArcTypes.CPandEP)
            {
                LoadCPandEP();
            }
            else if (data[i].ArcType == ArcTypes.ThreePoint)
            {
                Load3Point();
            }

            // Arc lead types relabel their distance field as a radius; other lead types keep
            // whatever label is already set.
            if (data[i].LeadInType == LeadType.Arc)
            {
                LeadInLabel = "Lead-In Radius";
            }
            if (data[i].LeadOutType == LeadType.Arc)
            {
                LeadOutLabel = "Lead-Out Radius";
            }
        }
        #endregion

        #region Clean-Up
        /// <summary>
        /// Will check and updated Angle Less based upon ArcAngle
        /// </summary>

        void UpdateArcAngleLess()
        {
            //update Angle Less
            if (Convert.ToDouble(ArcAngle) <= 180)
            {
                // Exactly 180 counts as YES, while 180.5 would give NO.
                ArcAngleLess = "YES";
            }
            else
            {
                ArcAngleLess = "NO";
            }
        }
        #endregion

        #region Absolute & Incremental inputs
        /// <summary>
        /// mimics the shift key while selected
        /// this switches from absolute to incremental entry.
        /// </summary>
        public void AbsInc()
        {
            // Toggles absolute or incremental entry for the field that last had focus, matched by
            // its element name; focus on any other element changes nothing. The stored number is
            // not converted, so the same value is read as an offset or as an absolute coordinate
            // at the next recalculation.
            switch(((FrameworkElement)App.LastFocusedElement).Name)
            {
                case ("ArcEndXScreen"):
                    if (EndXInc) { EndXInc = false; EndXIncVis = Visibility.Hidden; }
                    else { EndXInc = true; EndXIncVis = Visibility.Visible; }
                    break;
                case ("ArcEndYScreen"):
                    if (EndYInc) { EndYInc = false; EndYIncVis = Visibility.Hidden; }
                    else { EndYInc = true; EndYIncVis = Visibility.Visible; }
                    break;
                case ("ArcMidXScreen"):
                    if (MidXInc) { MidXInc = false; MidXIncVis = Visibility.Hidden; }
                    else { MidXInc = true; MidXIncVis = Visibility.Visible; }
                    break;
                case ("ArcMidYScreen"):
                    if (MidYInc) { MidYInc = false; MidYIncVis = Visibility.Hidden; }
                    else { MidYInc = true; MidYIncVis = Visibility.Visible; }
                    break;
                case ("ArcCentXScreen"):
                    if (CentXInc) { CentXInc = false; CentXIncVis = Visibility.Hidden; }
                    else { CentXInc = true; CentXIncVis = Visibility.Visible; }
                    break;
                case ("ArcCentYScreen"):
                    if (CentYInc) { CentYInc = false; CentYIncVis = Visibility.Hidden; }
                    else { CentYInc = true; CentYIncVis = Visibility.Visible; }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Returns the data list with this arc inserted or replaced at currEvent.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            // Works on a new list, so the caller's list keeps its entries; the Data objects
            // themselves are shared between both lists.
            List<Data> newData = data.ToList();

            // AddData.AddArcData builds the new arc record, and its UID is kept on this view
            // model.
            Data temp = AddData.AddArcData(newData, currEvent);
            UID = temp.UID;
            // New arcs are inserted, while modifications replace in place. With currEvent 3, an
            // insert from the header lands at index 4; a normal insert lands at index 3 and pushes
            // the old entry to 4; a modify overwrites index 3.
            if (!MainWindow.modifyClicked)
            {
                if (MainWindow.insertingFromHeader)
                {
                    newData.Insert(currEvent + 1, temp);
                }
                else
                {
                    newData.Insert(currEvent, temp);
                }
            }
            else
            {
                newData[currEvent] = temp;
            }
            return newData;
        }

    }
}
