/*
 * Backs the rotate-copy editor and builds the rotated events it describes. Each editable value is
 * kept twice, as a typed property and as a string "Screen" property bound to a text box. A Screen
 * setter validates the text, can evaluate an "=" expression, records an undo step, cascades to
 * dependent fields (group start to start/end events; start angle, increment, copy count and end
 * angle to each other) and then writes the typed property. When sentByOther is set, as the
 * constructor does while loading an existing record, each typed setter instead pushes its value
 * into the matching Screen setter. The shared changed flag stops these cross-updates from
 * recursing. The static methods rotate an event range once per copy by StartAng + AngInc × copy
 * around RotateCenter, and AddToGraph places the rotate record into a cloned dataset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PlasmaInterconStandalone.ViewModel
{
	/// <summary>
	/// Typed properties hold the values the rest of the program reads. The Screen strings for
	/// coordinates and angles are always stored with at least four decimal places, so their getters
	/// can cut them to DecimalAccuracy digits.
	/// </summary>
	class RotateMenuViewModel : MainViewModel
	{
        private int _groupStartEvent;
        private int _startEvent;
        private int _endEvent;
        private double _centerX;
        private double _centerY;
        private int _numCopies;
        /// <summary>
        /// One integer per skip slot. SkipListChanged overwrites its elements in place from the
        /// screen strings and writes 0 for an empty or unparseable slot.
        /// </summary>
        private int[] _skipList = new int[Data.SkipListArraySize];
        private double _startAngle;
        private double _angleIncrement;
        private double _endAngle;
        /// <summary>
        /// These defaults have the same shape the getters expect: whole-number strings for event
        /// numbers, and four decimal places for coordinates and angles, so that Split('.') always
        /// yields a fractional part.
        /// </summary>
        private string _groupStartEventScreen = "0";
        private string _startEventScreen = "0";
        private string _endEventScreen = "0";
        private string _centerXScreen = "0.0000";
        private string _centerYScreen = "0.0000";
        private string _numCopiesScreen = "0";
        /// <summary>
        /// One display string per skip slot. "---" marks an empty slot and is the placeholder the
        /// constructor fills in.
        /// </summary>
        private ObservableCollection<string> _skipListScreen = new ObservableCollection<string>();
        private string _startAngleScreen = "0.0000";
        private string _angleIncrementScreen = "0.0000";
        private string _endAngleScreen = "0.0000";
        /// <summary>
        /// The increment marker stays hidden until AbsInc or the loaded data switches the matching
        /// centre coordinate to incremental.
        /// </summary>
        private Visibility _xIncVis = System.Windows.Visibility.Hidden;
        private Visibility _yIncVis = System.Windows.Visibility.Hidden;
        /// <summary>
        /// The dataset that the event-number setters use to check entered numbers and to find group
        /// ranges.
        /// </summary>
        private readonly List<Data> data;
        /// <summary>
        /// A reentrancy guard shared by the Screen setters and SkipListChanged. While it is true, a
        /// setter stores its own value but skips its cascade and undo step, so two setters that
        /// update each other cannot recurse without end.
        /// </summary>
        private bool changed;
        /// <summary>
        /// The colours and DecimalAccuracy come from the calling view model. With sentByMod the
        /// fields are loaded from data[i]; otherwise they keep their defaults for a new entry.
        /// </summary>
        public RotateMenuViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DecimalAccuracy = context.DecimalAccuracy;

            this.data = data;
            // The placeholders are added before SkipListChanged is subscribed, so filling the
            // slots triggers no validation.
            for (int j = 0; j < Data.SkipListArraySize; j++)
            {
                _skipListScreen.Add("---");
            }
            _skipListScreen.CollectionChanged += SkipListChanged;

            // When inserting from the header, the new entry goes after the current event, so the
            // number shown is the next event's number, zero-padded to three digits.
            if (MainWindow.insertingFromHeader)
            {
                InstructionNumber = (MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber).ToString().PadLeft(3, '0');
            }
            else
            {
                InstructionNumber = (MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber).ToString().PadLeft(3, '0');
            }
            
            // sentByOther makes each typed setter below also call its Screen setter. Those Screen
            // setters then skip undo recording and skip writing back to the typed property. The
            // number taken from data[i] replaces the one set just above.
            if (sentByMod)
            {
                sentByOther = true;
                InstructionNumber = (data[i].EventNumber).ToString().PadLeft(3, '0');
                GroupStartEvent = data[i].GroupStartEvent;
                StartEvent = data[i].StartEvent;
                EndEvent = data[i].EndEvent;
                NumCopies = data[i].NumCopies;
                SkipList = data[i].SkipList;

                // Any IncrementCentX other than 100000 turns on incremental X: the flag is set,
                // the marker is shown, and the increment value is shown instead of RotateCenter.X.
                if (data[i].IncrementCentX != 100000)
                {
                    XInc = true;
                    XIncVis = System.Windows.Visibility.Visible;
                    CenterX = data[i].IncrementCentX;
                }
                else
                {
                    CenterX = data[i].RotateCenter.X;
                }

                if (data[i].IncrementCentY != 100000)
                {
                    YInc = true;
                    YIncVis = System.Windows.Visibility.Visible;
                    CenterY = data[i].IncrementCentY;
                }
                else
                {
                    CenterY = data[i].RotateCenter.Y;
                }

                StartAngle = data[i].StartAng;
                AngleIncrement = data[i].AngInc;
                EndAngle = data[i].EndAng;
                // RemoveOGScreen is changed only for a true value, so a false flag leaves whatever
                // default it already has.
                RemoveOG = data[i].RemoveOriginal;
                if (RemoveOG)
                {
                    RemoveOGScreen = "YES";
                }
                GroupNumber = data[i].GroupNumber;

                // Later SaveRotateState calls identify the record being edited by this UID.
                UID = data[i].UID;

                // Loading the skip list writes each int as a string, and SkipListChanged pads it
                // to three digits, so an empty slot stored as 0 shows as "000". Here such slots
                // are turned back into "---".
                for (int k = 0; k < Data.SkipListArraySize; k++)
                {
                    if (_skipListScreen[k].Equals("000"))
                    {
                        _skipListScreen[k] = "---";
                    }
                }
                // Cleared last, so that every edit after loading takes the normal path with undo
                // recording and cascades.
                sentByOther = false;
            }
        }

        /// <summary>
        /// The field is always stored. Only while loading (sentByOther) is the value also pushed
        /// into the Screen setter. In normal editing it is the Screen setter that calls this
        /// setter, so the two never call each other in a loop.
        /// </summary>
        public int GroupStartEvent
        {
            get
            {
                return _groupStartEvent;
            }
            set
            {
                _groupStartEvent = value;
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
                // Shown with four digits, for example 12 as "0012".
                return _groupStartEventScreen.PadLeft(4, '0');
            }
            set
            {
                // "0" is the fallback handed to CheckValueEmpty, and the result is parsed below.
                value = HelperFunctions.CheckValueEmpty(value, "0");

                // The value is rejected if it is not an integer, or if it is a nonzero number
                // whose event is not a Group (this type check is skipped while loading). A
                // rejection shows a message, sets isNumberIssue and returns with nothing stored.
                if (!Int32.TryParse(value, out int valueInt) || (valueInt != 0 && data[HelperFunctions.GetIndexFromEventNumber(data, valueInt)].Type != Data.Shape.Group && !sentByOther))
                {
                    var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Must Enter a Valid Event Number", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                    _ = messageBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                _groupStartEventScreen = value.Trim(' ');

                int index = HelperFunctions.GetIndexFromEventNumber(data, Convert.ToInt32(_groupStartEventScreen));
                // The start and end events are filled only for a user edit. changed stays true
                // meanwhile, so the StartEventScreen and EndEventScreen setters do not reset the
                // group start back to "0".
                if (!changed && !sentByOther)
                {
                    //changed is used as a guard to not reach stackoverflow exception from
                    //StartEventScreen's setter updating the value of GroupStartEventScreen to "0"
                    changed = true;

                    bool rangeFound = false;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        // The undo step receives _groupStartEvent before this edit changes it,
                        // because the typed property is written only at the end of the setter.
                        MainWindow.editor.SaveRotateState("GroupStartEventScreen", _groupStartEvent, UID);
                    }

                    // For a collapsed group, the range runs from its first sub-event to its
                    // second-to-last sub-event.
                    if (data[index].Collapsed)
                    {
                        StartEventScreen = data[index].SubEvents[0].EventNumber.ToString();
                        EndEventScreen = data[index].SubEvents[data[index].SubEvents.Count - 2].EventNumber.ToString();
                        rangeFound = true;
                    }
                    else
                    {
                        // Otherwise the loop walks forward, using the entered number as a list
                        // index. The first position whose preceding entry is a GroupEnd sets the
                        // end event. For example, group 5 with a GroupEnd at index 7 stops at i =
                        // 8 and gives end "7"; the start then becomes "6" below.
                        for (int i = Convert.ToInt32(_groupStartEventScreen); i < data.Count; i++)
                        {
                            // Group number 0 clears both the start and the end to "0".
                            if (i == 0)
                            {
                                StartEventScreen = EndEventScreen = "0";
                                rangeFound = true;
                                break;
                            }
                            if (data[i - 1].Type == Data.Shape.GroupEnd)
                            {
                                EndEventScreen = (i - 1).ToString();
                                break;
                            }
                        }
                    }
                    // For a range found by the walk, the start is the event right after the group
                    // start.
                    if (!rangeFound)
                    {
                        StartEventScreen = (Convert.ToInt32(_groupStartEventScreen) + 1).ToString();
                    }
                    changed = false;
                }
                // Skipped while loading, because the typed value was already set and is the one
                // feeding this setter.
                if (!sentByOther)
                {
                    GroupStartEvent = Convert.ToInt32(_groupStartEventScreen);
                }
                OnPropertyChanged("GroupStartEventScreen");
            }
        }

        public int StartEvent
        {
            get
            {
                return _startEvent;
            }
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
                // Shown with four digits, for example 7 as "0007".
                return _startEventScreen.PadLeft(4, '0');
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");
                // Accepts only integers that do not exceed the event number of the last entry in
                // data.
                if (!Int32.TryParse(value, out int valueInt) || valueInt > data[data.Count - 1].EventNumber)
                {
                    var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Must Enter a Valid Event Number", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                    _ = messageBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // EventRangeCheck is called with mode 0, the new start and the current EndEvent. A
                // true result rejects the value in the same way as a parse failure.
                if (EventRangeCheck(0, Convert.ToInt32(value), EndEvent))
                {
                    var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Cannot include event in Rotate range", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                    _ = messageBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _startEventScreen = value.Trim(' ');
                if (!changed)
                {
                    //changed is used as a guard to not reach stackoverflow exception from
                    //GroupStartEventScreen's setter updating the value of StartEventScreen
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRotateState("StartEventScreen", _startEvent, UID);
                    }
                    // Entering a start event by hand detaches the range from any group. "0" always
                    // passes the group validation, and changed keeps that setter from rewriting
                    // this start.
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

        public int EndEvent
        {
            get
            {
                return _endEvent;
            }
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
                return _endEventScreen.PadLeft(4, '0');
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");
                // Same limits as the start event: an integer no higher than the last event number.
                if (!Int32.TryParse(value, out int valueInt) || valueInt > data[data.Count - 1].EventNumber)
                {
                    var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Must Enter a Valid Event Number", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                    _ = messageBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // Mode 1 with the current StartEvent checks the new end. A true result rejects it.
                if (EventRangeCheck(1, Convert.ToInt32(value), StartEvent))
                {
                    var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Cannot include event in Rotate range", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                    _ = messageBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _endEventScreen = value.Trim(' ');
                if (!changed)
                {
                    //changed is used as a guard to not reach stackoverflow exception from
                    //GroupStartEventScreen's setter updating the value of EndEventScreen
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRotateState("EndEventScreen", _endEvent, UID);
                    }
                    // As with the start event, a hand-entered end clears the group start to "0".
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

        public double CenterX
        {
            get
            {
                return _centerX;
            }
            set
            {
                _centerX = value;
                if (sentByOther)
                {
                    CenterXScreen = _centerX.ToString();
                }
                OnPropertyChanged("CenterX");
            }
        }

        public string CenterXScreen
        {
            get
            {
                // Keeps DecimalAccuracy digits after the point by cutting, not rounding. For
                // example, "12.3456" with DecimalAccuracy 2 shows "12.34". This works only while
                // the stored string has a point and at least DecimalAccuracy fractional digits,
                // which the four-place reformatting below provides.
                string[] splitNumber = _centerXScreen.Split('.');
                return splitNumber[0] + "." + splitNumber[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                // "0.0000" is handed to CheckValueEmpty as the fallback.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] val = value.ToCharArray();
                // A leading "=" marks an expression. The text after it goes to
                // TextMathEval.Evaluate, whose result holds an error flag in slot 0 and the value
                // in slot 1.
                if (val[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, val.Length - 1));
                    // A flag of 1 rejects the input, with the same message and isNumberIssue
                    // handling as a parse failure.
                    if (result[0] == 1)
                    {
                        var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                        _ = messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _centerXScreen = result[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        // The undo step records _centerX before the new value is written.
                        MainWindow.editor.SaveRotateState("CenterXScreen", _centerX, UID);
                    }
                    if (!sentByOther)
                    {
                        CenterX = Convert.ToDouble(_centerXScreen);
                    }
                    // The value is reformatted from the typed field, so the stored text always has
                    // four decimals whatever was entered.
                    _centerXScreen = string.Format("{0:0.0000}", _centerX);
                    OnPropertyChanged("CenterXScreen");
                    return;
                }

                // Without "=", the text must parse as a double.
                if (!Double.TryParse(value, out double valueDouble))
                {
					var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for center-point must be a number.", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
					_ = messageBox.ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
                _centerXScreen = value.Trim(' ');
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRotateState("CenterXScreen", _centerX, UID);
                }
                if (!sentByOther)
                {
                    CenterX = Convert.ToDouble(_centerXScreen);
                }
                // While loading, CenterX is not reassigned, but _centerX already holds the loaded
                // value. For example, a loaded 5 arrives here as "5" and is stored as "5.0000".
                _centerXScreen = string.Format("{0:0.0000}", _centerX);
                OnPropertyChanged("CenterXScreen");
            }
        }

        public double CenterY
        {
            get
            {
                return _centerY;
            }
            set
            {
                _centerY = value;
                if (sentByOther)
                {
                    CenterYScreen = _centerY.ToString();
                }
                OnPropertyChanged("CenterY");
            }
        }

        public string CenterYScreen
        {
            get
            {
                // Same cutting rule as CenterXScreen, applied to the Y coordinate.
                string[] splitNumber = _centerYScreen.Split('.');
                return splitNumber[0] + "." + splitNumber[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] val = value.ToCharArray();
                // The expression, undo and reformatting handling here mirrors CenterXScreen for
                // the Y coordinate.
                if (val[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, val.Length - 1));
                    if (result[0] == 1)
                    {
                        var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                        _ = messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _centerYScreen = result[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRotateState("CenterYScreen", _centerY, UID);
                    }
                    if (!sentByOther)
                    {
                        CenterY = Convert.ToDouble(_centerYScreen);
                    }
                    _centerYScreen = string.Format("{0:0.0000}", _centerY);
                    OnPropertyChanged("CenterYScreen");
                    return;
                }

                if (!Double.TryParse(value, out double valueDouble))
                {
					var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The Y value for center-point must be a number.", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
					_ = messageBox.ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
                _centerYScreen = value.Trim(' ');
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRotateState("CenterYScreen", _centerY, UID);
                }
                if (!sentByOther)
                {
                    CenterY = Convert.ToDouble(_centerYScreen);
                }
                _centerYScreen = string.Format("{0:0.0000}", _centerY);
                OnPropertyChanged("CenterYScreen");
            }
        }

        public int NumCopies
        {
            get
            {
                return _numCopies;
            }
            set
            {
                _numCopies = value;
                if (sentByOther)
                {
                    NumCopiesScreen = _numCopies.ToString();
                }
                OnPropertyChanged("NumCopies");
            }
        }

        public string NumCopiesScreen
        {
            get
            {
                // Returned as stored, with no padding.
                return _numCopiesScreen;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");
                if (!Int32.TryParse(value, out int valueInt))
                {
					var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Must Enter a Valid Number", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
					_ = messageBox.ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
                _numCopiesScreen = value.Trim(' ');
                // The count is capped, so for example "250" is stored as "100".
                if (Convert.ToInt32(_numCopiesScreen) > 100)
                {
                    _numCopiesScreen = "100";
                }
                if (!changed)
                {
                    //changed is used as a guard to not reach stackoverflow exception from
                    //EndAngleScreen's setter updating the value of NumCopiesScreen to "2"
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRotateState("NumCopiesScreen", _numCopies, UID);
                    }
                    // The end angle follows the entered count, with start and increment fixed. For
                    // example, start 0, increment 30 and 4 copies give an end of 90. changed keeps
                    // the end-angle setter from recomputing the increment from it.
                    EndAngleScreen = (StartAngle + (Convert.ToInt32(value) - 1) * AngleIncrement).ToString();
                    changed = false;
                }
                if (!sentByOther)
                {
                    NumCopies = Convert.ToInt32(_numCopiesScreen);
                }
                OnPropertyChanged("NumCopiesScreen");
            }
        }

        public int[] SkipList
        {
            get
            {
                return _skipList;
            }
            set
            {
                // While loading, each element is written into SkipListScreen. Each write raises
                // CollectionChanged, so SkipListChanged pads the text for display.
                _skipList = value;
                if (sentByOther)
                {
                    for (int i = 0; i < Data.SkipListArraySize; i++)
                    {
                        SkipListScreen[i] = _skipList[i].ToString();
                    }
                }
                OnPropertyChanged("SkipList");
            }
        }

        public ObservableCollection<string> SkipListScreen
        {
            // No setter: the bound view edits individual slots, and each replacement reaches
            // SkipListChanged.
            get { return _skipListScreen; }
        }

        public double StartAngle
        {
            get
            {
                return _startAngle;
            }
            set
            {
                _startAngle = value;
                if (sentByOther)
                {
                    StartAngleScreen = _startAngle.ToString();
                }
                OnPropertyChanged("StartAngle");
            }
        }

        public string StartAngleScreen
        {
            get
            {
                // Cuts to DecimalAccuracy digits in the same way as CenterXScreen.
                string[] splitNumber = _startAngleScreen.Split('.');
                return splitNumber[0] + "." + splitNumber[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] val = value.ToCharArray();
                // The expression path must cascade the evaluated value itself, because the raw
                // text still starts with "=".
                if (val[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, val.Length - 1));
                    if (result[0] == 1)
                    {
                        var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                        _ = messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _startAngleScreen = result[1].ToString();
                    if (!changed)
                    {
                        //changed is used as a guard to not reach stackoverflow exception from
                        //EndAngleScreen's setter updating the value of AngleIncrementScreen
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveRotateState("StartAngleScreen", _startAngle, UID);
                        }
                        // Changing the start keeps the increment and copy count, and moves the
                        // end. For example, start 10, 3 copies and increment 45 give an end of
                        // 100.
                        double endAngle = result[1] + (NumCopies - 1) * AngleIncrement;
                        EndAngleScreen = endAngle.ToString();
                        changed = false;
                    }
                    if (!sentByOther)
                    {
                        StartAngle = Convert.ToDouble(_startAngleScreen);
                    }
                    _startAngleScreen = string.Format("{0:0.0000}", _startAngle);
                    OnPropertyChanged("StartAngleScreen");
                    return;
                }

                if (!Double.TryParse(value, out double valueDouble))
                {
					var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The value for start angle must be a number.", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
					_ = messageBox.ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
                _startAngleScreen = value.Trim(' ');
                if (!changed)
                {
                    //changed is used as a guard to not reach stackoverflow exception from
                    //EndAngleScreen's setter updating the value of AngleIncrementScreen
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRotateState("StartAngleScreen", _startAngle, UID);
                    }
                    // Same rule for plain input: end = start + (NumCopies − 1) × AngleIncrement.
                    double endAngle = Convert.ToDouble(value) + (NumCopies - 1) * AngleIncrement;
                    EndAngleScreen = endAngle.ToString();
                    changed = false;
                }
                if (!sentByOther)
                {
                    StartAngle = Convert.ToDouble(_startAngleScreen);
                }
                _startAngleScreen = string.Format("{0:0.0000}", _startAngle);
                OnPropertyChanged("StartAngleScreen");
            }
        }

        public double AngleIncrement
        {
            get
            {
                return _angleIncrement;
            }
            set
            {
                _angleIncrement = value;
                if (sentByOther)
                {
                    AngleIncrementScreen = _angleIncrement.ToString();
                }
                OnPropertyChanged("AngleIncrement");
            }
        }

        public string AngleIncrementScreen
        {
            get
            {
                // Cuts to DecimalAccuracy digits in the same way as CenterXScreen.
                string[] splitNumber = _angleIncrementScreen.Split('.');
                return splitNumber[0] + "." + splitNumber[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] val = value.ToCharArray();
                if (val[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, val.Length - 1));
                    if (result[0] == 1)
                    {
                        var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                        _ = messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _angleIncrementScreen = result[1].ToString();
                    if (!changed)
                    {
                        //changed is used as a guard to not reach stackoverflow exception from
                        //EndAngleScreen's setter updating the value of AngleIncrementScreen
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveRotateState("AngleIncrementScreen", _angleIncrement, UID);
                        }
                        // Changing the increment moves the end with the start fixed. For example,
                        // start 0, 5 copies and increment 20 give an end of 80.
                        double endAngle = StartAngle + (NumCopies - 1) * result[1];
                        EndAngleScreen = endAngle.ToString();
                        changed = false;
                    }
                    if (!sentByOther)
                    {
                        AngleIncrement = Convert.ToDouble(_angleIncrementScreen);
                    }
                    _angleIncrementScreen = string.Format("{0:0.0000}", _angleIncrement);
                    OnPropertyChanged("AngleIncrementScreen");
                    return;
                }

                if (!Double.TryParse(value, out double valueDouble))
                {
					var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The value for angle increment must be a number.", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
					_ = messageBox.ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
                _angleIncrementScreen = value.Trim(' ');
                if (!changed)
                {
                    //changed is used as a guard to not reach stackoverflow exception from
                    //EndAngleScreen's setter updating the value of AngleIncrementScreen
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRotateState("AngleIncrementScreen", _angleIncrement, UID);
                    }
                    // Same rule for plain input. Because changed is true, the end-angle setter
                    // stores the result without recomputing the increment.
                    double endAngle = StartAngle + (NumCopies - 1) * Convert.ToDouble(value);
                    EndAngleScreen = endAngle.ToString();
                    changed = false;
                }
                if (!sentByOther)
                {
                    AngleIncrement = Convert.ToDouble(_angleIncrementScreen);
                }
                _angleIncrementScreen = string.Format("{0:0.0000}", _angleIncrement);
                OnPropertyChanged("AngleIncrementScreen");
            }
        }

        public double EndAngle
        {
            get
            {
                return _endAngle;
            }
            set
            {
                _endAngle = value;
                if (sentByOther)
                {
                    EndAngleScreen = _endAngle.ToString();
                }
                OnPropertyChanged("EndAngle");
            }
        }

        public string EndAngleScreen
        {
            get
            {
                // Cuts to DecimalAccuracy digits in the same way as CenterXScreen.
                string[] splitNumber = _endAngleScreen.Split('.');
                return splitNumber[0] + "." + splitNumber[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] val = value.ToCharArray();
                if (val[0] == '=')
                {
                    double[] result = TextMathEval.Evaluate(value.Substring(1, val.Length - 1));
                    if (result[0] == 1)
                    {
                        var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
                        _ = messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _endAngleScreen = result[1].ToString();
                    // The undo step is recorded only for a direct edit. When another setter
                    // cascades here with changed set, no separate step is saved.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !changed)
                    {
                        MainWindow.editor.SaveRotateState("EndAngleScreen", _endAngle, UID);
                    }
                    if (!changed)
                    {
                        //changed is used as a guard to not reach stackoverflow exception from
                        //NumCopiesScreen's setter updating the value of EndAngleScreen
                        changed = true;
                        // With a single copy the increment formula would divide by zero, so the
                        // count is raised to 2 first. changed keeps NumCopiesScreen from
                        // recomputing the end, and NumCopies becomes 2 unless loading.
                        if (NumCopies == 1)
                        {
                            NumCopiesScreen = "2";
                        }
                        // The increment spreads the span over the gaps between copies. For
                        // example, start 0, end 90 and 4 copies give 30.
                        double angleInc = (result[1] - StartAngle) / (NumCopies - 1);
                        AngleIncrementScreen = angleInc.ToString();
                        changed = false;
                    }
                    if (!sentByOther)
                    {
                        EndAngle = Convert.ToDouble(_endAngleScreen);
                    }
                    _endAngleScreen = string.Format("{0:0.0000}", EndAngle);
                    OnPropertyChanged("EndAngleScreen");
                    return;
                }
                if (!Double.TryParse(value, out double valueDouble))
                {
					var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The value for end angle must be a number.", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
					_ = messageBox.ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
                _endAngleScreen = value.Trim(' ');
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !changed)
                {
                    MainWindow.editor.SaveRotateState("EndAngleScreen", _endAngle, UID);
                }
                if (!changed)
                {
                    //changed is used as a guard to not reach stackoverflow exception from
                    //NumCopiesScreen's setter updating the value of EndAngleScreen
                    changed = true;
                    // On plain input, a single copy sets the increment to "0" and leaves the count
                    // unchanged, unlike the expression path.
                    if (NumCopies == 1)
                    {
                        AngleIncrementScreen = "0";
                    }
                    else
                    {
                        // For example, start 15, end 135 and 5 copies give (135 − 15) / 4 = 30.
                        double angleInc = (Convert.ToDouble(value) - StartAngle) / (NumCopies - 1);
                        AngleIncrementScreen = angleInc.ToString();
                    }
                    changed = false;
                }
                if (!sentByOther)
                {
                    EndAngle = Convert.ToDouble(_endAngleScreen);
                }
                _endAngleScreen = string.Format("{0:0.0000}", EndAngle);
                OnPropertyChanged("EndAngleScreen");
            }
        }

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
        /// These flags raise no change notification. The UI reflects them only through XIncVis and
        /// YIncVis, which are set next to them.
        /// </summary>
        public bool XInc { get; set; }

        public bool YInc { get; set; }

        /// <summary>
        /// Validates and normalises each slot the user replaces. Writes made by this handler set
        /// changed first, so they pass straight through the early return.
        /// </summary>
        private void SkipListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (changed)
            {
                return;
            }
            // NewItems is null for removals and resets, and those pass with no action.
            if(e.NewItems != null)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    string item = e.NewItems[i] as string;
                    int itemIndex = e.NewStartingIndex + i;

                    item = HelperFunctions.CheckValueEmpty(item, "---");
                    // Any text that is neither an integer nor "---" is rejected, and that slot
                    // goes back to "---".
                    if (!Int32.TryParse(item, out int itemInt) && !item.Equals("---"))
                    {
						var messageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Must Enter a Valid Number", PlasmaInterconStandalone.MessageBox.RYOMessageBox.MessageType.Ok);
						_ = messageBox.ShowDialog();
						MainWindow.isNumberIssue = true;
						changed = true;
						_skipListScreen[itemIndex] = "---";
						changed = false;
						OnPropertyChanged("SkipListScreen");
					}
                    else
                    {
                        // Numbers are shown with three digits, for example "7" as "007". "---" is
                        // already three characters and stays as it is.
                        item = item.PadLeft(3, '0');
                        if (!sentByOther)
                        {
                            // Each slot of the int array is rebuilt from the screen strings. The
                            // collection already holds the raw new text at this point, and a "---"
                            // slot makes Convert throw, which the catch turns into 0. The array is
                            // changed in place, so the SkipList change notification is not raised.
                            for (int j = 0; j < Data.SkipListArraySize; j++)
                            {
                                try
                                {
                                    SkipList[j] = Convert.ToInt32(_skipListScreen[j]);
                                }
                                catch (Exception)
                                {
                                    SkipList[j] = 0;
                                }
                            }
                        }
                        // The padded text is written back under the guard, so this write does not
                        // reach validation again.
                        changed = true;
                        _skipListScreen[itemIndex] = item;
                        changed = false;
                        OnPropertyChanged("SkipListScreen");
                    }
                }
            }            
        }

        //Create a list of the new events after rotating
        public static List<Data> RotateDataSet(Data currData, List<Data> data, int currEvent)
        {
            // Collects the events that the rotate record covers, and the tool position at the
            // current event, which the rotated copies start from.
            List<Data> eventsToRotate = HelperFunctions.GetPointsFromDataSet(currData, data);
            Point endPoint = HelperFunctions.GetCurrentPosition(data, currEvent);

            // With RemoveOriginal, the source range is marked as skipped and the start position is
            // recomputed without those events.
            if (currData.RemoveOriginal)
            {
                HelperFunctions.SetSkipEventTrueForRange(currData, data);
                endPoint = HelperFunctions.SetCurrentPositionIgnoringSkippedEvents(data, currEvent);
            }

            // The result holds every rotated copy. The source list is not changed, because
            // RotateEvents works on clones.
            List<Data> rotated = RotateEvents(eventsToRotate, currData, endPoint);

            // FixRapids is applied to the whole rotated list, using the same start position.
            HelperFunctions.FixRapids(rotated, endPoint);

            return rotated;
        }

        //Rotate all of the events
        public static List<Data> RotateEvents(List<Data> events, Data currData, Point endPoint)
        {
            // Builds the output copy by copy. Copy i uses angle StartAng + AngInc × i, so StartAng
            // 15 and AngInc 30 place copy 2 at 75.
            List<Data> eventRange = new();

            for (int i = 0; i < currData.NumCopies; i++)
            {
                bool skipped = false;
                bool connectedToRapid = false;

                // Skip entries count copies from 1. With 4 copies and 2 in the skip list, copy
                // index 1 is left out. A skipped copy is still computed but is never added.
                if (currData.SkipList.Contains(i + 1))
                {
                    skipped = true;
                }

                for (int j = 0; j < events.Count; j++)
                {
                    // The rotation methods write into the object they receive, so every copy works
                    // on a fresh clone of the source event.
                    Data current = events[j].Clone();

                    if (current.SubEvents.Count > 0)
                    {
                        // Sub-events are flattened and rotated for the same copy, with no rapids
                        // added.
                        List<Data> rotatedSubEvents = RotateEventsWithoutRapid(HelperFunctions.InlineSubEvents(new List<Data> { current }), currData, i);
                        current.SubEvents = rotatedSubEvents;
                        // If the copy's first event already starts with a Rapid sub-event, that
                        // rapid is fixed up instead of inserting another one. The first output
                        // uses the incoming endPoint, and later ones use the position at the end
                        // of the output so far.
                        if (j == 0 && current.SubEvents[0].Type == Data.Shape.Rapid)
                        {
                            connectedToRapid = true;
                            if (eventRange.Count == 0)
                            {
                                HelperFunctions.FixRapids(current.SubEvents, endPoint);
                            }
                            else
                            {
                                HelperFunctions.FixRapids(current.SubEvents, HelperFunctions.GetCurrentPosition(eventRange, eventRange.Count));
                            }
                        }
                    }

                    // Start and end points must be rotated first, because the arc and circle steps
                    // read the already rotated points.
                    current = RotateStartAndEnd(current, currData, i);
                    switch (current.Type)
                    {
                        case Data.Shape.Arc:
                            current = RotateArc(current, currData, i);
                            break;
                        case Data.Shape.Circ:
                            current = RotateCirc(current, currData, i);
                            break;
                        case Data.Shape.Rect:
                            current = RotateRect(current, currData, i);
                            break;
                        case Data.Shape.Bezier:
                            current = RotateBezier(current, currData, i);
                            break;
                    }

                    // A lead-in is rotated only when it has a type and a positive distance. The
                    // lead-out check below follows the same rule.
                    if (current.LeadInType != Constants.LeadType.None && current.LeadInDistance > 0)
                    {
                        current = RotateLeadIn(current, currData, i);
                    }

                    if (current.LeadOutType != Constants.LeadType.None && current.LeadOutDistance > 0)
                    {
                        current = RotateLeadOut(current, currData, i);
                    }

                    // The connection radius needs the event's position in the source list to reach
                    // the next source event.
                    if (current.ConnRad > 0)
                    {
                        current = RotateConnRad(current, currData, i, events, j);
                    }

                    //AddRapid Way inside the RotateEvents for loop
                    if (j == 0 && !skipped && !connectedToRapid)
                    {
                        // Only the first event of a kept copy gets an inserted rapid, positioned
                        // from the original endPoint.
                        HelperFunctions.InsertRapidBefore(eventRange, current, endPoint);
                    }
                    //end AddRapid Way

                    if (!skipped)
                    {
                        // Every event of a copy is added after its rapid, so each copy appears as
                        // one contiguous block in order.
                        eventRange.Add(current);
                    }
                }
            }
            return eventRange;
        }


        /// <summary>
        /// Applies the same per-event rotation as RotateEvents for a single copy, with no skip list
        /// and no rapid insertion. It is used for sub-events and overcut events. An event that has
        /// sub-events is added with only its sub-events rotated, and its own points are left
        /// unchanged.
        /// </summary>
        public static List<Data> RotateEventsWithoutRapid(List<Data> events, Data currData, int copy)
        {
            List<Data> eventRange = new();

            for (int j = 0; j < events.Count; j++)
            {
                Data current = events[j].Clone();

                if (current.SubEvents.Count > 0)
                {
                    List<Data> rotatedSubEvents = RotateEventsWithoutRapid(HelperFunctions.InlineSubEvents(new List<Data> { current }), currData, copy);
                    current.SubEvents = rotatedSubEvents;
                    eventRange.Add(current);
                    continue;
                }
                current = RotateStartAndEnd(current, currData, copy);
                switch (current.Type)
                {
                    case Data.Shape.Arc:
                        current = RotateArc(current, currData, copy);
                        break;
                    case Data.Shape.Circ:
                        current = RotateCirc(current, currData, copy);
                        break;
                    case Data.Shape.Rect:
                        current = RotateRect(current, currData, copy);
                        break;
                    case Data.Shape.Bezier:
                        current = RotateBezier(current, currData, copy);
                        break;
                }

                if (current.LeadInType != Constants.LeadType.None && current.LeadInDistance > 0)
                {
                    current = RotateLeadIn(current, currData, copy);
                }

                if (current.LeadOutType != Constants.LeadType.None && current.LeadOutDistance > 0)
                {
                    current = RotateLeadOut(current, currData, copy);
                }

                if (current.ConnRad > 0)
                {
                    current = RotateConnRad(current, currData, copy, events, j);
                }

                eventRange.Add(current);
            }
            return eventRange;
        }

        /// <summary>
        /// Rotates the start, end, shadow start and shadow end by the copy's angle around
        /// RotateCenter. The same object is changed and returned.
        /// </summary>
        public static Data RotateStartAndEnd(Data rotated, Data currData, int copy)
        {
            Point newStart = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.StartX, rotated.StartY));
            Point newShadowStart = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.ShadowStartX, rotated.ShadowStartY));

            Point newEnd = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.EndX, rotated.EndY));
            Point newShadowEnd = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.ShadowEndX, rotated.ShadowEndY));

            rotated.StartX = newStart.X;
            rotated.StartY = newStart.Y;
            rotated.ShadowStartX = newShadowStart.X;
            rotated.ShadowStartY = newShadowStart.Y;

            rotated.EndX = newEnd.X;
            rotated.EndY = newEnd.Y;
            rotated.ShadowEndX = newShadowEnd.X;
            rotated.ShadowEndY = newShadowEnd.Y;

            return rotated;
        }

        /// <summary>
        /// Reads the start and end, which RotateStartAndEnd has already rotated. It rotates the arc
        /// centre and midpoint, then rebuilds the arc's bezier points with the stored radius, sweep
        /// and direction.
        /// </summary>
        public static Data RotateArc(Data rotated, Data currData, int copy)
        {
            Point newStart = new(rotated.StartX, rotated.StartY);
            Point newEnd = new(rotated.EndX, rotated.EndY);

            Point newArcCent = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.ArcCentX, rotated.ArcCentY));
            Point newArcMid = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.ArcMidX, rotated.ArcMidY));
            rotated.ArcCentX = newArcCent.X;
            rotated.ArcCentY = newArcCent.Y;
            rotated.ArcMidX = newArcMid.X;
            rotated.ArcMidY = newArcMid.Y;

            rotated.EventBezierPoints = ArcCalc.CalculateBezierPoints(
                        newArcCent,
                        newStart,
                        newEnd,
                        rotated.ArcRad,
                        rotated.ArcAngle,
                        rotated.CutDir == Constants.Direction.CW);

            return rotated;
        }
        /// <summary>
        /// Rotates the frame centre and rebuilds a full 360-degree curve with radius CircFrameDia /
        /// 2, between the already rotated shadow start and shadow end.
        /// </summary>
        public static Data RotateCirc(Data rotated, Data currData, int copy)
        {
            Point newStart = new(rotated.ShadowStartX, rotated.ShadowStartY);
            Point newEnd = new(rotated.ShadowEndX, rotated.ShadowEndY);

            Point newCircFrameCent = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.CircFrameCentX, rotated.CircFrameCentY));
            rotated.CircFrameCentX = newCircFrameCent.X;
            rotated.CircFrameCentY = newCircFrameCent.Y;

            rotated.EventBezierPoints = ArcCalc.CalculateBezierPoints(
                        newCircFrameCent,
                        newStart,
                        newEnd,
                        rotated.CircFrameDia / 2,
                        360,
                        rotated.CutDir == Constants.Direction.CW);
            return rotated;
        }
        /// <summary>
        /// Rotates the frame centre and, for each corner, the corner point and its shadow start,
        /// end and centre. It then rebuilds a 90-degree corner arc of radius RectFrameCornRad. The
        /// shadow arrays are indexed by RecCorners.Length, so they must be at least that long.
        /// </summary>
        public static Data RotateRect(Data rotated, Data currData, int copy)
        {
            Point newCircFrameCent = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new Point(rotated.RectFrameCentX, rotated.RectFrameCentY));
            rotated.RectFrameCentX = newCircFrameCent.X;
            rotated.RectFrameCentY = newCircFrameCent.Y;

            for (int k = 0; k < rotated.RecCorners.Length; k++)
            {
                rotated.RecCorners[k] = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.RecCorners[k]);

                rotated.ShadowRecCornersStart[k] = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.ShadowRecCornersStart[k]);
                rotated.ShadowRecCornersEnd[k] = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.ShadowRecCornersEnd[k]);
                rotated.ShadowRecCornersCent[k] = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.ShadowRecCornersCent[k]);

                rotated.RecCornersBezierPoints[k] = ArcCalc.CalculateBezierPoints(
                        rotated.ShadowRecCornersCent[k],
                        rotated.ShadowRecCornersStart[k],
                        rotated.ShadowRecCornersEnd[k],
                        rotated.RectFrameCornRad,
                        90,
                        rotated.CutDir == Constants.Direction.CW);
            }
            return rotated;
        }
        /// <summary>
        /// Every stored control point is rotated, and the list is replaced by a new one.
        /// </summary>
        public static Data RotateBezier(Data rotated, Data rotateData, int copy)
        {
            List<Point> newControlPoints = new();
            for (int k = 0; k < rotated.EventBezierPoints.Count; k++)
            {
                newControlPoints.Add(Geometry.TG_RotatePoint(rotateData.StartAng + (rotateData.AngInc * copy), rotateData.RotateCenter, rotated.EventBezierPoints[k]));
            }

            rotated.EventBezierPoints = newControlPoints;
            return rotated;
        }
        /// <summary>
        /// The lead-in start is always rotated. An arc lead-in also rotates its centre and rebuilds
        /// a 90-degree arc, with radius LeadInDistance, from that start to the already rotated
        /// shadow start.
        /// </summary>
        public static Data RotateLeadIn(Data rotated, Data currData, int copy)
        {
            Point newShadowStart = new(rotated.ShadowStartX, rotated.ShadowStartY);
            Point newLeadInStart = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.LeadInStart);
            rotated.LeadInStart = newLeadInStart;
            if (rotated.LeadInType == Constants.LeadType.Arc)
            {
                Point newLeadInCent = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.LeadInCent);
                rotated.LeadInCent = newLeadInCent;
                rotated.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(newLeadInCent, newLeadInStart, newShadowStart, rotated.LeadInDistance, 90, rotated.LeadInDir == Constants.Direction.CW);
            }

            return rotated;
        }
        public static Data RotateLeadOut(Data rotated, Data currData, int copy)
        {
            // With an overcut, the overcut event is rotated as an event of its own and the
            // lead-out points are left as they are. Otherwise the lead-out end, and for an arc its
            // centre and 90-degree curve, are rotated from the shadow end.
            if (rotated.OverCutDistance > 0)
            {
                rotated.OverCutEvent = RotateEventsWithoutRapid(new List<Data> { rotated.OverCutEvent }, currData, copy)[0];
            }
            else
            {
                Point newShadowEnd = new(rotated.ShadowEndX, rotated.ShadowEndY);
                Point newLeadEnd = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.LeadOutEnd);
                rotated.LeadOutEnd = newLeadEnd;
                if (rotated.LeadOutType == Constants.LeadType.Arc)
                {
                    Point newLeadCent = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.LeadOutCent);
                    rotated.LeadOutCent = newLeadCent;
                    rotated.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(newLeadCent, newShadowEnd, newLeadEnd, rotated.LeadOutDistance, 90, rotated.LeadOutDir == Constants.Direction.CW);
                }
            }
            return rotated;
        }
        /// <summary>
        /// i is the event's index in the source list.
        /// </summary>
        public static Data RotateConnRad(Data rotated, Data currData, int copy, List<Data> events, int i)
        {
            if (i < events.Count - 1)
            {
                Point newShadowEnd = new(rotated.ShadowEndX, rotated.ShadowEndY);

                rotated.ConnRadCenter = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, rotated.ConnRadCenter);

                // The next event in the list is still unrotated, so its shadow start is rotated
                // here to find where the connecting arc ends.
                Point newNextStart = Geometry.TG_RotatePoint(currData.StartAng + (currData.AngInc * copy), currData.RotateCenter, new(events[i + 1].ShadowStartX, events[i + 1].ShadowStartY));

                rotated.ConnRadBezierPoints = ArcCalc.CalculateBezierPoints(rotated.ConnRadCenter, newShadowEnd, newNextStart, rotated.ConnRad, rotated.ConnRadAng, rotated.ConnRadDir == "CW");
            }
            else if (i == events.Count - 1)
            {
                // The last event of a copy has no following event, so its connection radius is
                // dropped and its shadow end is reset to its plain end point.
                rotated.ConnRad = 0;
                rotated.ConnRadBezierPoints.Clear();
                rotated.ShadowEndX = rotated.EndX;
                rotated.ShadowEndY = rotated.EndY;
            }

            return rotated;
        }
        /// <summary>
        /// Toggles absolute or incremental mode for whichever centre coordinate box last had focus,
        /// by its element name. Focus on any other element does nothing.
        /// </summary>
        public void AbsInc()
        {
            // Assumes the last focused element is a FrameworkElement; the cast throws otherwise.
            string element = ((FrameworkElement)App.LastFocusedElement).Name;
            switch (element)
            {
                case "CenterXScreen":
                    if (XInc)
                    {
                        XInc = false;
                        XIncVis = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        XInc = true;
                        XIncVis = System.Windows.Visibility.Visible;
                    }
                    return;
                case "CenterYScreen":
                    if (YInc)
                    {
                        YInc = false;
                        YIncVis = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        YInc = true;
                        YIncVis = System.Windows.Visibility.Visible;
                    }
                    return;
            }
        }
        /// <summary>
        /// Returns a new list of clones with the rotate record placed in it, and leaves the passed
        /// list's membership unchanged.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            List<Data> cloned = new List<Data>();
            for (int i = 0; i < data.Count; i++)
            {
                cloned.Add(data[i].Clone());
            }
            // The record is built from the cloned list. Its UID is kept so that later undo states
            // refer to this record.
            Data currData = AddData.AddRotateData(cloned, currEvent, null);
            UID = currData.UID;

            // For a new entry, the record is inserted after currEvent when inserting from the
            // header, otherwise at currEvent. When modifying, it replaces the entry at currEvent.
            if(!MainWindow.modifyClicked)
            {
                if (MainWindow.insertingFromHeader)
                {
                    cloned.Insert(currEvent + 1, currData);
                }
                else
                {
                    cloned.Insert(currEvent, currData);
                }
            }
            else
            {
                cloned[currEvent] = currData;
            }

            return cloned;
        }
    }
}
