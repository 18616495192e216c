/*
 * Backs the repeat-instruction editor. Each numeric field has a text "Screen" property that
 * validates input, shows a dialog and sets MainWindow.isNumberIssue on bad input, records the
 * prior value through MainWindow.editor.SaveRepeatState unless checking or undoing, and then
 * writes the parsed value to a typed property. With sentByOther set the flow runs the other way:
 * typed setters push values into the text properties and no undo entry is recorded, which is how
 * the constructor loads an existing event. The shared changed flag stops the group, start and end
 * setters and the skip-list handler from retriggering each other. The static methods build the
 * repeated geometry: RepeatDataSet collects the source events and start position, RepeatEvents
 * clones and offsets them copy by copy, and the Translate helpers move every coordinate and
 * rebuild derived Bezier points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    class RepeatMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Event number of the group whose members are repeated; 0 means the range was entered
        /// directly as start and end events, since editing either one resets this to 0.
        /// </summary>
        private int _groupStartEvent;
        /// <summary>
        /// Text behind GroupStartEventScreen; the getter pads it to four digits, so a stored "5"
        /// displays as "0005".
        /// </summary>
        private string _groupStartEventScreen = "0";
        private int _startEvent;
        private string _startEventScreen = "0";
        private int _endEvent;
        private string _endEventScreen = "0";
        /// <summary>
        /// Per-copy X offset; RepeatEvents applies it again for each copy, so copy k sits k times
        /// this distance from the source.
        /// </summary>
        private double _incrementX;
        /// <summary>
        /// Rewritten in the "0.0000" format after every accepted edit, which the getter relies on
        /// to cut off DecimalAccuracy fractional digits.
        /// </summary>
        private string _incrementXScreen = "0.0000";
        private double _incrementY;
        private string _incrementYScreen = "0.0000";
        /// <summary>
        /// Number of copies, capped at 100 by NumCopiesScreen; zero or negative values are kept and
        /// make RepeatEvents produce nothing.
        /// </summary>
        private int _numCopies;
        private string _numCopiesScreen = "0";
        /// <summary>
        /// One-based copy numbers to omit; 0 marks an unused slot, because RepeatEvents tests i +
        /// 1, which is never 0.
        /// </summary>
        private int[] _skipList = new int[Data.SkipListArraySize];
        /// <summary>
        /// Display text for each skip slot: "---" when empty, otherwise a three-digit number; user
        /// edits arrive through SkipListChanged.
        /// </summary>
        private ObservableCollection<string> _skipListScreen = new ObservableCollection<string>();
        /// <summary>
        /// Tab-order numbers for the skip slots, renumbered by RenumberSkipListTab when the
        /// rotation field is shown or hidden.
        /// </summary>
        private ObservableCollection<int> _skipListTab = new ObservableCollection<int>();
        /// <summary>
        /// These default tab and row numbers equal the values HideRotaryAxis sets; ShowRotaryAxis
        /// raises each by one.
        /// </summary>
        private int _numCopiesTab = 5;
        private int _removeOGTab = 6;
        private int _numCopiesRow = 6;
        private int _removeOGRow = 7;
        private int _skipListR1 = 8;
        private int _skipListR2 = 9;
        private int _skipListR3 = 10;
        private int _skipListR4 = 11;
        private int _skipListR5 = 12;
        private int _skipListR6 = 13;
        /// <summary>
        /// Rotary angle added per copy; it advances RotDecDegrees of Rapid and Line events and sets
        /// the cumulative angle on the rapid inserted before each copy.
        /// </summary>
        private double _rotIncrement;
        private string _rotIncrementScreen = "0.0000";
        /// <summary>
        /// Stays hidden unless the parent context reports a rotary axis.
        /// </summary>
        private Visibility _rotIncrementVis = Visibility.Hidden;

        /// <summary>
        /// Event list used to validate group numbers and find group members; it is the list passed
        /// to the constructor, not MainWindow's DataSet.
        /// </summary>
        private readonly List<Data> data;
        /// <summary>
        /// Re-entrancy flag, set while one setter writes another field or the skip handler writes
        /// back into its collection, so that write is not treated as a fresh user edit: no extra
        /// undo record, no reset of the group number and no recursive skip handling.
        /// </summary>
        private bool changed;

        // Set ViewModel Properties
        public RepeatMenuViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {
            // Copies display colours and decimal accuracy from the parent view model; only with
            // sentByMod is data[i] read, otherwise fields keep their defaults.
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.DecimalAccuracy = context.DecimalAccuracy;
            this.data = data;

            // Filled before the CollectionChanged handlers are attached, so these initial Adds
            // neither run SkipListChanged nor raise SkipListTab notifications.
            for (int j = 0; j < Data.SkipListArraySize; j++)
            {
                this._skipListScreen.Add("---");
                this._skipListTab.Add(j);
            }
            this._skipListScreen.CollectionChanged += this.SkipListChanged;
            this._skipListTab.CollectionChanged += this.SkipListTabChanged;

            // Compares against the literal text "Yes"; any other value selects the layout without
            // the rotation field.
            if (context.RotaryAxis.Equals("Yes")) this.ShowRotaryAxis();
            else this.HideRotaryAxis();

            // The instruction number comes from MainWindow's DataSet, one position after the
            // current event when inserting from the header, padded to three digits, e.g. event 7
            // gives "007".
            if (MainWindow.insertingFromHeader)
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
            else
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');

            // While sentByOther is set, each typed setter below pushes its value into the matching
            // Screen setter, which validates and formats it but records no undo entry and writes
            // nothing back to the typed property.
            if (sentByMod)
            {
                this.sentByOther = true;
                InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
                GroupStartEvent = data[i].GroupStartEvent;
                StartEvent = data[i].StartEvent;
                EndEvent = data[i].EndEvent;
                NumCopies = data[i].NumCopies;
                // Assigning the array writes each entry into SkipListScreen and SkipListChanged
                // pads it, so an unused 0 slot shows as "000"; the loop below turns those back
                // into "---".
                SkipList = data[i].SkipList;
                IncrementX = data[i].IncrementX;
                IncrementY = data[i].IncrementY;
                RotIncrement = data[i].IncrementA;
                RemoveOG = data[i].RemoveOriginal;
                // RemoveOGScreen is only set when the flag is true; otherwise it keeps its
                // existing value.
                if (this.RemoveOG) RemoveOGScreen = "YES";
                GroupNumber = data[i].GroupNumber;
                UID = data[i].UID;
                for (int j = 0; j < Data.SkipListArraySize; j++)
                {
                    if (this._skipListScreen[j].Equals("000"))
                        this._skipListScreen[j] = "---";
                }
                // Cleared last so later edits from the view go through validation, undo recording
                // and write-back again.
                this.sentByOther = false;
            }
        }

        // Standard Getter/Setters
        public int GroupStartEvent
        {
            get => this._groupStartEvent;
            // Updates the text field only while loading (sentByOther); in normal editing the text
            // setter drives this one.
            set
            {
                this._groupStartEvent = value;
                if (sentByOther) GroupStartEventScreen = _groupStartEvent.ToString();
                OnPropertyChanged("GroupStartEvent");
            }
        }

        public string GroupStartEventScreen
        {
            get => this._groupStartEventScreen.PadLeft(4, '0');
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");

                // Accepts 0, which clears the group, or the number of an event whose type is
                // Group; while loading, the type test is waived.
                if (!int.TryParse(value, out int intRes) || (intRes != 0 && this.data[HelperFunctions.GetIndexFromEventNumber(this.data, intRes)].Type != Data.Shape.Group && !this.sentByOther))
                {
                    RYOMessageBox msg = new RYOMessageBox("Must Enter a Valid Event Number");
                    msg.ShowDialog();
                    // Signals that a field was rejected; the stored text and typed value keep
                    // their previous contents.
                    MainWindow.isNumberIssue = true;
                    return;
                }
                this._groupStartEventScreen = value.Trim(' ');

                // Index in data of the chosen group, found by its event number.
                int targetIndex = HelperFunctions.GetIndexFromEventNumber(this.data, Convert.ToInt32(_groupStartEventScreen));
                // Only a direct edit fills start and end from the group; when changed is already
                // set, this call comes from StartEventScreen or EndEventScreen resetting the group
                // to 0.
                if (!this.changed && !this.sentByOther)
                {
                    this.changed = true;
                    // init marks that the start event was already set, so the default of group
                    // number + 1 further down is skipped.
                    bool init = false;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        // Records the typed value as it was before this edit, because
                        // GroupStartEvent is only updated at the end of the setter.
                        MainWindow.editor.SaveRepeatState(nameof(GroupStartEventScreen), this._groupStartEvent, UID);
                    }
                    // A collapsed group holds its members in SubEvents: start becomes the first
                    // member and end the second-to-last, leaving out the final sub-event.
                    if (this.data[targetIndex].Collapsed)
                    {
                        StartEventScreen = this.data[targetIndex].SubEvents[0].EventNumber.ToString();
                        EndEventScreen = this.data[targetIndex].SubEvents[this.data[targetIndex].SubEvents.Count - 2].EventNumber.ToString();
                        init = true;
                    }
                    else
                    {
                        // Uses the group's event number as an index into data and walks forward
                        // until the entry before i is a GroupEnd, then sets end to i - 1; e.g.
                        // group 5 with a GroupEnd at index 7 stops at i = 8 and sets end to 7.
                        for (int i = Convert.ToInt32(this._groupStartEventScreen); i < this.data.Count; i++)
                        {
                            // Group 0 (cleared) sets both start and end to 0.
                            if (i == 0)
                            {
                                StartEventScreen = EndEventScreen = "0";
                                init = true;
                                break;
                            }
                            if (this.data[i - 1].Type == Data.Shape.GroupEnd)
                            {
                                EndEventScreen = (i - 1).ToString();
                                break;
                            }
                        }
                    }
                    // Start defaults to the event right after the group, e.g. group 5 gives start
                    // 6; either assignment can still be refused by its own setter with a dialog.
                    if (!init) StartEventScreen = (Convert.ToInt32(this._groupStartEventScreen) + 1).ToString();
                    // Reset only after both assignments, so their setters skip the undo record and
                    // leave the group number alone.
                    this.changed = false;
                }
                if (!this.sentByOther) GroupStartEvent = Convert.ToInt32(this._groupStartEventScreen);
                OnPropertyChanged("GroupStartEventScreen");
            }
        }

        public int StartEvent
        {
            get => this._startEvent;
            set
            {
                this._startEvent = value;
                if (sentByOther) StartEventScreen = _startEvent.ToString();
                OnPropertyChanged("StartEvent");
            }
        }

        public string StartEventScreen
        {
            get => this._startEventScreen.PadLeft(4, '0');
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");

                // Rejects non-numbers and numbers above the last event's EventNumber; negative
                // numbers are not rejected by this test.
                if (!int.TryParse(value, out int intRes) || intRes > this.data[this.data.Count - 1].EventNumber)
                {
                    RYOMessageBox msg = new RYOMessageBox("Must Enter a Valid Event Number");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // EventRangeCheck gets mode 0 for the start side together with the current end; a
                // true result refuses the value.
                if (EventRangeCheck(0, Convert.ToInt32(value), EndEvent))
                {
                    RYOMessageBox msg = new RYOMessageBox("Cannot include event in Repeat range");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                this._startEventScreen = value.Trim(' ');

                // A direct start edit detaches the range from any group by setting
                // GroupStartEventScreen to "0"; because changed is set, that call skips its own
                // start and end fill.
                if (!this.changed)
                {
                    this.changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRepeatState(nameof(StartEventScreen), this._startEvent, UID);
                    }
                    GroupStartEventScreen = "0";
                    this.changed = false;
                }
                if (!this.sentByOther) StartEvent = Convert.ToInt32(this._startEventScreen);
                OnPropertyChanged("StartEventScreen");
            }
        }

        public int EndEvent
        {
            get => this._endEvent;
            set
            {
                this._endEvent = value;
                if (sentByOther) EndEventScreen = _endEvent.ToString();
                OnPropertyChanged("EndEvent");
            }
        }

        public string EndEventScreen
        {
            get => this._endEventScreen.PadLeft(4, '0');
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");

                if (!int.TryParse(value, out int intRes) || intRes > this.data[this.data.Count - 1].EventNumber)
                {
                    RYOMessageBox msg = new RYOMessageBox("Must Enter a Valid Event Number");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // Same check as for the start, with mode 1 and the current StartEvent.
                if (EventRangeCheck(1, Convert.ToInt32(value), StartEvent))
                {
                    RYOMessageBox msg = new RYOMessageBox("Cannot include event in Repeat range");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                this._endEventScreen = value.Trim(' ');

                // A direct end edit likewise clears the group number, and changed stops the group
                // setter from overwriting start and end.
                if (!this.changed)
                {
                    this.changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRepeatState(nameof(EndEventScreen), this._endEvent, UID);
                    }
                    GroupStartEventScreen = "0";
                    this.changed = false;
                }
                if (!this.sentByOther) EndEvent = Convert.ToInt32(this._endEventScreen);
                OnPropertyChanged("EndEventScreen");
            }
        }

        public double IncrementX
        {
            get => this._incrementX;
            set
            {
                this._incrementX = value;
                // While loading, the raw double goes through the text setter, which reformats it
                // to four decimals.
                if (this.sentByOther) IncrementXScreen = this._incrementX.ToString();
                OnPropertyChanged("IncrementX");
            }
        }

        public string IncrementXScreen
        {
            get
            {
                // Shows the integer part plus the first DecimalAccuracy fractional digits of the
                // stored text, e.g. "2.5000" at accuracy 2 shows "2.50"; digits are cut, not
                // rounded.
                string[] split = this._incrementXScreen.Split('.');
                return split[0] + "." + split[1].Substring(0, this.DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] checkChars = value.ToCharArray();
                // A leading '=' sends the rest to TextMathEval.Evaluate; a first result element of
                // 1 refuses the input, and the second element is the value used.
                if (checkChars[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.Substring(1, checkChars.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        RYOMessageBox msg = new RYOMessageBox("Invalid data entered");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    this._incrementXScreen = evaluated[1].ToString();
                    // Saved before IncrementX is assigned, so the undo entry holds the previous
                    // value.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRepeatState(nameof(IncrementXScreen), this._incrementX, UID);
                    }
                    if (!this.sentByOther) IncrementX = Convert.ToDouble(this._incrementXScreen);
                    // Reformatted from the parsed double so the getter always finds four
                    // fractional digits; e.g. a result of 3 is stored as "3.0000".
                    this._incrementXScreen = string.Format("{0:0.0000}", this._incrementX);
                    OnPropertyChanged("IncrementXScreen");
                    return;
                }
                if (!double.TryParse(value, out double doubleRes))
                {
                    RYOMessageBox msg = new RYOMessageBox("The value for x increment must be a number.");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                this._incrementXScreen = value.Trim(' ');
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRepeatState(nameof(IncrementXScreen), this._incrementX, UID);
                }
                if (!this.sentByOther) IncrementX = Convert.ToDouble(this._incrementXScreen);
                this._incrementXScreen = string.Format("{0:0.0000}", this._incrementX);
                OnPropertyChanged("IncrementXScreen");
            }
        }

        public double IncrementY
        {
            get => this._incrementY;
            set
            {
                this._incrementY = value;
                if (this.sentByOther) IncrementYScreen = this._incrementY.ToString();
                OnPropertyChanged("IncrementY");
            }
        }

        public string IncrementYScreen
        {
            get
            {
                // Same display rule as IncrementXScreen: integer part plus DecimalAccuracy cut
                // fractional digits.
                string[] split = this._incrementYScreen.Split('.');
                return split[0] + "." + split[1].Substring(0, this.DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] checkChars = value.ToCharArray();
                // Same '=' expression path as IncrementXScreen, applied to the Y offset.
                if (checkChars[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.Substring(1, checkChars.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        RYOMessageBox msg = new RYOMessageBox("Invalid data entered");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    this._incrementYScreen = evaluated[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRepeatState(nameof(IncrementYScreen), this._incrementY, UID);
                    }
                    if (!this.sentByOther) IncrementY = Convert.ToDouble(this._incrementYScreen);
                    this._incrementYScreen = string.Format("{0:0.0000}", this._incrementY);
                    OnPropertyChanged("IncrementYScreen");
                    return;
                }
                if (!double.TryParse(value, out double doubleRes))
                {
                    RYOMessageBox msg = new RYOMessageBox("The value for y increment must be a number.");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                this._incrementYScreen = value.Trim(' ');
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRepeatState(nameof(IncrementYScreen), this._incrementY, UID);
                }
                if (!this.sentByOther) IncrementY = Convert.ToDouble(this._incrementYScreen);
                this._incrementYScreen = string.Format("{0:0.0000}", this._incrementY);
                OnPropertyChanged("IncrementYScreen");
            }
        }

        public int NumCopies
        {
            get => this._numCopies;
            set
            {
                this._numCopies = value;
                if (sentByOther) NumCopiesScreen = this._numCopies.ToString();
                OnPropertyChanged("NumCopies");
            }
        }

        public string NumCopiesScreen
        {
            get => this._numCopiesScreen;
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");

                if (!int.TryParse(value, out int intRes))
                {
                    RYOMessageBox msg = new RYOMessageBox("Must Enter a Valid Number");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                this._numCopiesScreen = value.Trim(' ');
                // Values above 100 are cut to 100, e.g. "250" becomes "100"; the undo entry still
                // records the previous typed count.
                if (Convert.ToInt32(this._numCopiesScreen) > 100)
                {
                    this._numCopiesScreen = "100";
                }
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRepeatState(nameof(NumCopiesScreen), this._numCopies, UID);
                }
                if (!this.sentByOther) NumCopies = Convert.ToInt32(this._numCopiesScreen);
                OnPropertyChanged("NumCopiesScreen");
            }
        }

        public int[] SkipList
        {
            get => this._skipList;
            set
            {
                // Stores the given array itself; while loading, each entry is written as text into
                // SkipListScreen, raising SkipListChanged once per slot, so the array needs at
                // least SkipListArraySize entries.
                this._skipList = value;
                if (sentByOther)
                {
                    for (int i = 0; i < Data.SkipListArraySize; i++)
                    {
                        this.SkipListScreen[i] = _skipList[i].ToString();
                    }
                }
                OnPropertyChanged("SkipList");
            }
        }

        public ObservableCollection<string> SkipListScreen => this._skipListScreen;

        public ObservableCollection<int> SkipListTab => this._skipListTab;

        /// <summary>
        /// This and the tab and row properties below only store layout numbers and raise change
        /// notifications; ShowRotaryAxis and HideRotaryAxis move them by one.
        /// </summary>
        public int NumCopiesTab
        {
            get => this._numCopiesTab;
            set
            {
                this._numCopiesTab = value;
                OnPropertyChanged("NumCopiesTab");
            }
        }

        public int RemoveOGTab
        {
            get => this._removeOGTab;
            set
            {
                this._removeOGTab = value;
                OnPropertyChanged("RemoveOGTab");
            }
        }

        public double RotIncrement
        {
            get => this._rotIncrement;
            set
            {
                this._rotIncrement = value;
                // While loading, the angle goes through RotIncrementScreen, which formats it to
                // four decimals.
                if (sentByOther) RotIncrementScreen = _rotIncrement.ToString();
                OnPropertyChanged("RotIncrement");
            }
        }

        public string RotIncrementScreen
        {
            get
            {
                string[] split = this._rotIncrementScreen.Split('.');
                return split[0] + "." + split[1].Substring(0, this.DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] checkChars = value.ToCharArray();
                if (checkChars[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.Substring(1, checkChars.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        RYOMessageBox msg = new RYOMessageBox("Invalid data entered");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    this._rotIncrementScreen = evaluated[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRepeatState(nameof(RotIncrementScreen), this._rotIncrement, UID);
                    }
                    if (!this.sentByOther) RotIncrement = Convert.ToDouble(this._rotIncrementScreen);
                    this._rotIncrementScreen = string.Format("{0:0.0000}", this._rotIncrement);
                    OnPropertyChanged("RotIncrementScreen");
                    return;
                }
                if (!double.TryParse(value, out double doubleRes))
                {
                    RYOMessageBox msg = new RYOMessageBox("Please enter a number");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                this._rotIncrementScreen = value.Trim(' ');
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveRepeatState(nameof(RotIncrementScreen), this._rotIncrement, UID);
                }
                if (!this.sentByOther) RotIncrement = Convert.ToDouble(this._rotIncrementScreen);
                this._rotIncrementScreen = string.Format("{0:0.0000}", this._rotIncrement);
                OnPropertyChanged("RotIncrementScreen");
            }
        }

        public Visibility RotIncrementVis
        {
            get => this._rotIncrementVis;
            set
            {
                this._rotIncrementVis = value;
                OnPropertyChanged("RotIncrementVis");
            }
        }

        public int NumCopiesRow
        {
            get => this._numCopiesRow;
            set
            {
                this._numCopiesRow = value;
                OnPropertyChanged("NumCopiesRow");
            }
        }

        public int RemoveOGRow
        {
            get => this._removeOGRow;
            set
            {
                this._removeOGRow = value;
                OnPropertyChanged("RemoveOGRow");
            }
        }

        /// <summary>
        /// The six skip-list rows follow RemoveOGRow consecutively in both layouts.
        /// </summary>
        public int SkipListR1
        {
            get => this._skipListR1;
            set
            {
                this._skipListR1 = value;
                OnPropertyChanged("SkipListR1");
            }
        }
        
        public int SkipListR2
        {
            get => this._skipListR2;
            set
            {
                this._skipListR2 = value;
                OnPropertyChanged("SkipListR2");
            }
        }
        
        public int SkipListR3
        {
            get => this._skipListR3;
            set
            {
                this._skipListR3 = value;
                OnPropertyChanged("SkipListR3");
            }
        }

        public int SkipListR4
        {
            get => this._skipListR4;
            set
            {
                this._skipListR4 = value;
                OnPropertyChanged("SkipListR4");
            }
        }

        public int SkipListR5
        {
            get => this._skipListR5;
            set
            {
                this._skipListR5 = value;
                OnPropertyChanged("SkipListR5");
            }
        }

        public int SkipListR6
        {
            get => this._skipListR6;
            set
            {
                this._skipListR6 = value;
                OnPropertyChanged("SkipListR6");
            }
        }

        private void SkipListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Writes this handler makes are wrapped in changed and stop here, so replacing a
            // slot's text does not recurse.
            if (this.changed) return;
            // An indexer assignment raises a Replace event carrying the new text at
            // NewStartingIndex; a Clear reset carries no NewItems and is ignored.
            if (e.NewItems != null)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    string newValue = e.NewItems[i] as string;
                    int newIndex = e.NewStartingIndex + i;
                    newValue = HelperFunctions.CheckValueEmpty(newValue, "---");

                    // Text that is neither an integer nor "---" is refused and the slot reset to
                    // "---"; the int array keeps its old values.
                    if (!int.TryParse(newValue, out int intRes) && !newValue.Equals("---"))
                    {
                        RYOMessageBox msg = new RYOMessageBox("Must Enter a Valid Number");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        this.changed = true;
                        this._skipListScreen[newIndex] = "---";
                        this.changed = false;
                        OnPropertyChanged("SkipListScreen");
                    }
                    else
                    {
                        // Numbers are shown with three digits, e.g. "7" becomes "007"; "---" is
                        // left unchanged by the padding.
                        newValue = newValue.PadLeft(3, '0');
                        if (!this.sentByOther)
                        {
                            // Rebuilds every int slot from the current texts, which already
                            // include the new value; "---" fails Convert.ToInt32 and becomes 0,
                            // the unused-slot marker.
                            for (int j = 0; j < Data.SkipListArraySize; j++)
                            {
                                try
                                {
                                    this.SkipList[j] = Convert.ToInt32(this._skipListScreen[j]);
                                }
                                catch
                                {
                                    this.SkipList[j] = 0;
                                }
                            }
                        }
                        // Writes the padded text back under the changed guard so this replacement
                        // does not run the handler again.
                        this.changed = true;
                        this._skipListScreen[newIndex] = newValue;
                        this.changed = false;
                        OnPropertyChanged("SkipListScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Raises SkipListTab only for additions; the reset from Clear in RenumberSkipListTab is
        /// covered by the Adds that follow it.
        /// </summary>
        private void SkipListTabChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                OnPropertyChanged("SkipListTab");
            }
        }

        public static List<Data> RepeatDataSet(Data currData, List<Data> data, int currEvent)
        {
            // Source events for the repeat and the position at currEvent, which serves as the
            // start point for the first inserted rapid.
            List<Data> baseEvents = HelperFunctions.GetPointsFromDataSet(currData, data);
            Point lastPoint = HelperFunctions.GetCurrentPosition(data, currEvent);
            // With RemoveOriginal, the source range is marked skipped and the start point
            // recomputed ignoring skipped events.
            if (currData.RemoveOriginal)
            {
                HelperFunctions.SetSkipEventTrueForRange(currData, data);
                lastPoint = HelperFunctions.SetCurrentPositionIgnoringSkippedEvents(data, currEvent);
            }
            List<Data> retval = RepeatEvents(baseEvents, currData.IncrementX, currData.IncrementY, currData.IncrementA, currData.NumCopies, currData.SkipList, lastPoint);
            // After all copies are built, FixRapids runs over the whole result using the same
            // start point.
            HelperFunctions.FixRapids(retval, lastPoint);
            return retval;
        }

        public static List<Data> RepeatEvents(List<Data> events, double incrementX, double incrementY, double incrementA, int numCopies, int[] skipList, Point endPoint)
        {
            List<Data> repeated = new List<Data>();
            // deg accumulates incrementA, so copy k's rapid gets k * incrementA degrees, e.g. 15
            // per copy gives 15, 30, 45.
            double deg = 0;
            for (int i = 0; i < numCopies; i++)
            {
                bool skip = false;
                bool dontFix = false;
                deg += incrementA;
                // Skip numbers are one-based copy numbers, so i + 1 is tested; a skipped copy is
                // still translated, so later copies keep their positions.
                if (skipList.Contains(i + 1)) skip = true;

                for (int j = 0; j < events.Count; j++)
                {
                    // Each pass clones the entry left in events by the previous copy, which is why
                    // offsets accumulate.
                    Data temp = events[j].Clone();
                    if (temp.SubEvents.Count > 0)
                    {
                        // Sub-events are flattened and each moved once by the increments;
                        // RepeatEventsWithoutRapid inserts no rapids between them.
                        List<Data> repeatedSubs = RepeatEventsWithoutRapid(HelperFunctions.InlineSubEvents(new List<Data>() { temp }), incrementX, incrementY, incrementA);
                        temp.SubEvents = repeatedSubs;
                        // If the first event's sub-events begin with a rapid, no extra rapid is
                        // inserted for this copy; when nothing has been added yet, that rapid is
                        // instead fixed against endPoint.
                        if (j == 0 && temp.SubEvents[0].Type == Data.Shape.Rapid)
                        {
                            dontFix = true;
                            if (repeated.Count == 0)
                                HelperFunctions.FixRapids(temp.SubEvents, endPoint);
                        }
                    }
                    //--------------------------------
                    // General Preprocessing to Clone
                    //--------------------------------
                    temp = TranslateStartAndEnd(temp, incrementX, incrementY);
                    // TranslateStartAndEnd on the line above runs first because the shape helpers
                    // rebuild Bezier points from the already moved shadow start and end, so that
                    // order must stay.
                    switch (temp.Type)
                    {
                        // Rapids and lines carry no extra geometry; only their rotary angle
                        // advances by incrementA.
                        case Data.Shape.Rapid:
                        case Data.Shape.Line:
                            temp = TranslateFourthAxis(temp, incrementA);
                            break;
                        case Data.Shape.Arc:
                            temp = TranslateArc(temp, incrementX, incrementY);
                            break;
                        case Data.Shape.Circ:
                            temp = TranslateCirc(temp, incrementX, incrementY);
                            break;
                        case Data.Shape.Rect:
                            temp = TranslateRect(temp, incrementX, incrementY);
                            break;
                        case Data.Shape.Bezier:
                            temp = TranslateBezier(temp, incrementX, incrementY);
                            break;
                    }
                    // Lead-ins and lead-outs are moved only when they have a type other than None
                    // and a positive distance.
                    if (events[j].LeadInType != Constants.LeadType.None && events[j].LeadInDistance > 0)
                    {
                        temp = TranslateLeadIn(temp, incrementX, incrementY);
                    }
                    if (events[j].LeadOutType != Constants.LeadType.None && events[j].LeadOutDistance > 0)
                    {
                        temp = TranslateLeadOut(temp, incrementX, incrementY);
                    }
                    // A positive connection radius means its centre, end and Bezier points must be
                    // moved as well.
                    if (temp.ConnRad > 0.0)
                    {
                        temp = TranslateConnRad(temp, incrementX, incrementY);
                    }
                    // The first event of each kept copy gets a rapid from InsertRapidBefore, and
                    // the last element of repeated after that call receives the cumulative angle
                    // deg.
                    if (j == 0 && !skip && !dontFix)
                    {
                        HelperFunctions.InsertRapidBefore(repeated, temp, endPoint);
                        repeated[repeated.Count - 1].RotDecDegrees = deg;
                    }
                    // Writes the translated clone back into the caller's list so the next copy
                    // starts from this one: with incrementX 2 and three copies they sit at +2, +4
                    // and +6, and skipping copy 2 still leaves copy 3 at +6.
                    events[j] = temp;
                    if (!skip) repeated.Add(temp);
                }
            }
            return repeated;
        }
        /// <summary>
        /// Moves every event once by the increments with no rapids and no accumulation; entries of
        /// the input list are not replaced.
        /// </summary>
        public static List<Data> RepeatEventsWithoutRapid(List<Data> events, double incrementX, double incrementY, double incrementA)
        {
            List<Data> retval = new List<Data>();
            for (int j = 0; j < events.Count; j++)
            {
                Data temp = events[j].Clone();
                // An event with sub-events is added with its flattened sub-events moved
                // recursively, and the loop ends there, so entries after it are not added.
                if (temp.SubEvents.Count > 0)
                {
                    List<Data> repeatedSubs = RepeatEventsWithoutRapid(HelperFunctions.InlineSubEvents(new List<Data>() { temp }), incrementX, incrementY, incrementA);
                    temp.SubEvents = repeatedSubs;
                    retval.Add(temp);
                    break;
                }
                temp = TranslateStartAndEnd(temp, incrementX, incrementY);
                switch (temp.Type)
                {
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                        temp = TranslateFourthAxis(temp, incrementA);
                        break;
                    case Data.Shape.Arc:
                        temp = TranslateArc(temp, incrementX, incrementY);
                        break;
                    case Data.Shape.Circ:
                        temp = TranslateCirc(temp, incrementX, incrementY);
                        break;
                    case Data.Shape.Rect:
                        temp = TranslateRect(temp, incrementX, incrementY);
                        break;
                    case Data.Shape.Bezier:
                        temp = TranslateBezier(temp, incrementX, incrementY);
                        break;
                }
                if (events[j].LeadInType != Constants.LeadType.None && events[j].LeadInDistance > 0)
                {
                    temp = TranslateLeadIn(temp, incrementX, incrementY);
                }
                if (events[j].LeadOutType != Constants.LeadType.None && events[j].LeadOutDistance > 0)
                {
                    temp = TranslateLeadOut(temp, incrementX, incrementY);
                }
                if (temp.ConnRad > 0.0)
                {
                    temp = TranslateConnRad(temp, incrementX, incrementY);
                }
                retval.Add(temp);
            }
            return retval;
        }

        /// <summary>
        /// Modifies the passed object and returns it; the real and shadow start and end points all
        /// move by the same offset.
        /// </summary>
        public static Data TranslateStartAndEnd(Data shifted, double incrementX, double incrementY)
        {
            shifted.ShadowStartX += incrementX;
            shifted.ShadowStartY += incrementY;
            shifted.StartX += incrementX;
            shifted.StartY += incrementY;
            shifted.ShadowEndX += incrementX;
            shifted.ShadowEndY += incrementY;
            shifted.EndX += incrementX;
            shifted.EndY += incrementY;
            return shifted;
        }

        /// <summary>
        /// Adds incrementA to the rotary angle; called once per copy on the carried-forward event,
        /// so the angle grows with the copy number.
        /// </summary>
        public static Data TranslateFourthAxis(Data shifted, double incrementA)
        {
            shifted.RotDecDegrees += incrementA;
            return shifted;
        }

        /// <summary>
        /// Moves the arc centre and midpoint, then recalculates its Bezier points from the centre,
        /// the moved shadow start and end, and the stored radius, angle and direction.
        /// </summary>
        public static Data TranslateArc(Data shifted, double incrementX, double incrementY)
        {
            shifted.ArcCentX += incrementX;
            shifted.ArcCentY += incrementY;
            shifted.ArcMidX += incrementX;
            shifted.ArcMidY += incrementY;
            shifted.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(shifted.ArcCentX, shifted.ArcCentY),
                                                                        new Point(shifted.ShadowStartX, shifted.ShadowStartY),
                                                                        new Point(shifted.ShadowEndX, shifted.ShadowEndY),
                                                                        shifted.ArcRad, shifted.ArcAngle, shifted.CutDir == Constants.Direction.CW);
            return shifted;
        }

        /// <summary>
        /// Moves the circle's frame centre and redraws it as a full 360-degree arc of radius
        /// CircFrameDia / 2 between the shadow start and end.
        /// </summary>
        public static Data TranslateCirc(Data shifted, double incrementX, double incrementY)
        {
            shifted.CircFrameCentX += incrementX;
            shifted.CircFrameCentY += incrementY;

            shifted.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(shifted.CircFrameCentX, shifted.CircFrameCentY),
                                                                        new Point(shifted.ShadowStartX, shifted.ShadowStartY),
                                                                        new Point(shifted.ShadowEndX, shifted.ShadowEndY),
                                                                        shifted.CircFrameDia / 2, 360, shifted.CutDir == Constants.Direction.CW);
            return shifted;
        }

        /// <summary>
        /// Moves the rectangle centre and all four corners in every corner set, then rebuilds each
        /// rounded corner as a 90-degree arc of radius RectFrameCornRad.
        /// </summary>
        public static Data TranslateRect(Data shifted, double incrementX, double incrementY)
        {
            shifted.RectFrameCentX += incrementX;
            shifted.RectFrameCentY += incrementY;

            for (int i = 0; i < 4; i++)
            {
                shifted.RecCorners[i].X += incrementX;
                shifted.RecCorners[i].Y += incrementY;
                shifted.ShadowRecCornersStart[i].X += incrementX;
                shifted.ShadowRecCornersStart[i].Y += incrementY;
                shifted.ShadowRecCornersCent[i].X += incrementX;
                shifted.ShadowRecCornersCent[i].Y += incrementY;
                shifted.ShadowRecCornersEnd[i].X += incrementX;
                shifted.ShadowRecCornersEnd[i].Y += incrementY;
                shifted.RecCornersBezierPoints[i] = ArcCalc.CalculateBezierPoints(shifted.ShadowRecCornersCent[i],
                                                                                    shifted.ShadowRecCornersStart[i],
                                                                                    shifted.ShadowRecCornersEnd[i],
                                                                                    shifted.RectFrameCornRad, 90, shifted.CutDir == Constants.Direction.CW);
            }
            return shifted;
        }

        /// <summary>
        /// Builds a new list with every Bezier point shifted and replaces the old list; an empty
        /// list stays empty.
        /// </summary>
        public static Data TranslateBezier(Data shifted, double incrementX, double incrementY)
        {
            List<Point> bezier = new List<Point>();
            for (int i = 0; i < shifted.EventBezierPoints.Count; i++)
            {
                bezier.Add(new Point(shifted.EventBezierPoints[i].X + incrementX, shifted.EventBezierPoints[i].Y + incrementY));
            }
            shifted.EventBezierPoints = bezier;
            return shifted;
        }

        /// <summary>
        /// Moves the lead-in start; an arc lead-in also moves its centre and is redrawn to end at
        /// the shadow start, so TranslateStartAndEnd must have run first.
        /// </summary>
        public static Data TranslateLeadIn(Data shifted, double incrementX, double incrementY)
        {
            shifted.LeadInStart = new Point(shifted.LeadInStart.X + incrementX, shifted.LeadInStart.Y + incrementY);
            if (shifted.LeadInType == Constants.LeadType.Arc)
            {
                shifted.LeadInCent = new Point(shifted.LeadInCent.X + incrementX, shifted.LeadInCent.Y + incrementY);
                shifted.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(shifted.LeadInCent, shifted.LeadInStart,
                                                                                new Point(shifted.ShadowStartX, shifted.ShadowStartY),
                                                                                shifted.LeadInDistance, shifted.LeadInAngle,
                                                                                shifted.LeadInDir == Constants.Direction.CW);
            }
            return shifted;
        }

        /// <summary>
        /// With an overcut, the nested OverCutEvent is moved through RepeatEventsWithoutRapid with
        /// no angle change and the lead-out end is left as it is; otherwise the lead-out end moves,
        /// and for arcs the centre and Bezier points too.
        /// </summary>
        public static Data TranslateLeadOut(Data shifted, double incrementX, double incrementY)
        {
            if (shifted.OverCutDistance > 0)
            {
                shifted.OverCutEvent = RepeatEventsWithoutRapid(new List<Data>() { shifted.OverCutEvent }, incrementX, incrementY, 0)[0];
            }
            else
            {
                shifted.LeadOutEnd = new Point(shifted.LeadOutEnd.X + incrementX, shifted.LeadOutEnd.Y + incrementY);
                if (shifted.LeadOutType == Constants.LeadType.Arc)
                {
                    shifted.LeadOutCent = new Point(shifted.LeadOutCent.X + incrementX, shifted.LeadOutCent.Y + incrementY);
                    shifted.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(shifted.LeadOutCent,
                                                                                    new Point(shifted.ShadowEndX, shifted.ShadowEndY),
                                                                                    shifted.LeadOutEnd,
                                                                                    shifted.LeadOutDistance, shifted.LeadOutAngle,
                                                                                    shifted.LeadOutDir == Constants.Direction.CW);
                }
            }
            return shifted;
        }

        /// <summary>
        /// Moves the connection arc's centre and end and redraws it from the shadow end; its
        /// direction is compared as the text "CW", unlike the enum used by the other helpers.
        /// </summary>
        public static Data TranslateConnRad(Data shifted, double incrementX, double incrementY)
        {
            shifted.ConnRadCenter = new Point(shifted.ConnRadCenter.X + incrementX, shifted.ConnRadCenter.Y + incrementY);
            shifted.ConnRadEnd = new Point(shifted.ConnRadEnd.X + incrementX, shifted.ConnRadEnd.Y + incrementY);
            shifted.ConnRadBezierPoints = ArcCalc.CalculateBezierPoints(shifted.ConnRadCenter,
                                                                        new Point(shifted.ShadowEndX, shifted.ShadowEndY), shifted.ConnRadEnd,
                                                                        shifted.ConnRad, shifted.ConnRadAng, shifted.ConnRadDir == "CW");
            return shifted;
        }

        /// <summary>
        /// Replaces the tab numbers with SkipListArraySize consecutive values starting at
        /// tabStartsAt, e.g. 8 gives 8, 9, 10 and so on.
        /// </summary>
        private void RenumberSkipListTab(int tabStartsAt)
        {
            this.SkipListTab.Clear();
            for (int i = tabStartsAt; i < tabStartsAt + Data.SkipListArraySize; i++)
            {
                this.SkipListTab.Add(i);
            }
        }
        /// <summary>
        /// Shows the rotation field and moves every later tab and row number up by one compared
        /// with HideRotaryAxis.
        /// </summary>
        private void ShowRotaryAxis()
        {
            this.RotIncrementVis = Visibility.Visible;
            this.NumCopiesTab = 6;
            this.RemoveOGTab = 7;
            this.RenumberSkipListTab(8);

            this.NumCopiesRow = 7;
            this.RemoveOGRow = 8;
            this.SkipListR1 = 9;
            this.SkipListR2 = 10;
            this.SkipListR3 = 11;
            this.SkipListR4 = 12;
            this.SkipListR5 = 13;
            this.SkipListR6 = 14;
        }
        /// <summary>
        /// Hides the rotation field and restores the layout numbers, which match the field
        /// defaults.
        /// </summary>
        private void HideRotaryAxis()
        {
            this.RotIncrementVis = Visibility.Hidden;
            this.NumCopiesTab = 5;
            this.RemoveOGTab = 6;
            this.RenumberSkipListTab(7);

            this.NumCopiesRow = 6;
            this.RemoveOGRow = 7;
            this.SkipListR1 = 8;
            this.SkipListR2 = 9;
            this.SkipListR3 = 10;
            this.SkipListR4 = 11;
            this.SkipListR5 = 12;
            this.SkipListR6 = 13;
        }

        /// <summary>
        /// Works on clones of every entry, so the caller's list and its objects stay unchanged; the
        /// returned list carries the new repeat event.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            var temp = new List<Data>();
            foreach (var d in data)
            {
                temp.Add(d.Clone());
            }
            // The new event's UID is kept so later edits in this view model record undo state
            // against it.
            Data add = AddData.AddRepeatData(temp, currEvent);
            UID = add.UID;
            // A new event goes after currEvent when inserting from the header and at currEvent
            // otherwise; when modifying, it replaces the entry at currEvent.
            if (!MainWindow.modifyClicked)
            {
                if (MainWindow.insertingFromHeader)
                    temp.Insert(currEvent + 1, add);
                else
                    temp.Insert(currEvent, add);
            }
            else
                temp[currEvent] = add;
            return temp;
        }
    }
}
