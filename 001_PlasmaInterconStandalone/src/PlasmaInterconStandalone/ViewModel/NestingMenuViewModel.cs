/*
 * Backs the nesting dialog. Sheet length, width and spacing each pair a double with a text
 * property bound to the screen, and a growing list of NestingItem rows each holds a group start
 * event and a copy count. Text typed by the user is parsed, or evaluated as an expression when it
 * starts with '='. It is then stored, recorded through MainWindow.editor.SaveNestState for undo,
 * and pushed into the matching double. The sentByOther flag reverses that direction: while it is
 * set, assigning a double writes its text form into the screen property, which then skips the undo
 * record and does not write back. Tab order gives each row two consecutive stops and keeps the
 * next free one in TabIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PlasmaInterconStandalone.Commands;
using System.Windows;
using PlasmaInterconStandalone.MessageBox;
using System.Drawing.Printing;
using System.Windows.Input;
using System.Windows.Controls;

namespace PlasmaInterconStandalone.ViewModel
{
    public class NestingMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Rows shown in the dialog. The new-instruction path starts with one row, the modify path
        /// with one row per stored group, and AddNestItemClick appends more.
        /// </summary>
        public ObservableCollection<NestingItem> NestingItems { get; set; }
        private double _sheetLength;
        private double _sheetWidth;
        /// <summary>
        /// Spacing starts at 0.2 with matching text "0.2000". The screen strings keep four decimals
        /// so their getters can cut them down to DecimalAccuracy digits.
        /// </summary>
        private double _nestSpacing = 0.2;
        private string _sheetLengthScreen = "0.0000";
        private string _sheetWidthScreen = "0.0000";
        private string _nestSpacingScreen = "0.2000";

        /// <summary>
        /// Next free tab stop after the rows. Rows start at stop 2 and use two stops each, so with
        /// one row this is 4.
        /// </summary>
        private int _tabIndex = 2;

        public int TabIndex    // Used to keep track of where the tab index should start
        {
            get { return _tabIndex; }
            set
            {
                _tabIndex = value;
                OnPropertyChanged("TabIndex");
            }
        }

        /// <summary>
        /// Copies the centroid colours and DecimalAccuracy from context. When modifyClicked is
        /// true, data[index] supplies the UID, group, event number, sheet values and one row per
        /// GroupEventStartList entry; NumCopiesList is read at the same position. Otherwise a
        /// single blank row is added.
        /// </summary>
        public NestingMenuViewModel(MainViewModel context, List<Data> data, int index = 0, bool modifyClicked = false)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DecimalAccuracy = context.DecimalAccuracy;
            NestingItems = new ObservableCollection<NestingItem>();
            // Get the Insturction Number
            if (MainWindow.insertingFromHeader)
            {
                // When inserting from the header the instruction takes the event after
                // MainWindow.currEvent, otherwise the current one. The number is padded to three
                // digits, e.g. 7 becomes "007".
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
            }
            else
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
            }

            if (modifyClicked)
            {
    
                // Held for the whole load so the sheet setters fill their screen text without
                // saving undo states. It is cleared at the end so later user edits are recorded.
                sentByOther = true;
                UID = data[index].UID;
                GroupNumber = data[index].GroupNumber;
                InstructionNumber = data[index].EventNumber.ToString().PadLeft(3, '0');
                SheetLength = data[index].SheetLength;
                SheetWidth = data[index].SheetWidth;
                NestSpacing = data[index].NestSpacing;
                // Each row gets stop Count*2+2 and TabIndex moves two further. Starting from 2,
                // three rows get stops 2, 4 and 6 and leave TabIndex at 8.
                for (int x = 0; x < data[index].GroupEventStartList.Count; x++)
                {
                    NestingItems.Add(new NestingItem { TabIndex = NestingItems.Count * 2 + 2, GroupStartEventScreen = data[index].GroupEventStartList[x].ToString(), NumCopiesScreen = data[index].NumCopiesList[x].ToString()});
                    TabIndex += 2;
                }
                sentByOther = false;
            }
            else
            {
                // The single blank row sits at stop 2, so the next free stop is 4.
                NestingItems.Add(new NestingItem { TabIndex = NestingItems.Count * 2 + 2});
                TabIndex = 4;
            }
        }

        public double SheetLength
        {
            get { return _sheetLength; }
            set
            {
                _sheetLength = value;
                // The number flows back into the text only while sentByOther is set. User edits
                // arrive through SheetLengthScreen, which assigns this property itself.
                if(sentByOther)
                {
                    SheetLengthScreen = _sheetLength.ToString();
                }
                OnPropertyChanged("SheetLength");
            }
        }
        public string SheetLengthScreen
        {
            get
            {
                // Truncates rather than rounds: stored "12.3456" with DecimalAccuracy 2 reads
                // "12.34". It needs a '.' followed by at least DecimalAccuracy digits, which the
                // setter's four-decimal format supplies.
                string[] temp1 = _sheetLengthScreen.Split('.');
                return temp1[0] + "." + temp1[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                // The default text is passed to HelperFunctions.CheckValueEmpty before the first
                // character is examined. An entry beginning with '=' has the rest evaluated by
                // TextMathEval.Evaluate, where answer[1] holds the result.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] ch = value.ToCharArray();
                if (ch[0] == '=')
                {
                    double[] answer;
                    answer = TextMathEval.Evaluate(value.Substring(1, ch.Length - 1));
                    // check for error. error value is 1
                    if (answer[0] == 1)
                    {
                        // On a failed expression the setter returns after the message and the
                        // MainWindow.isNumberIssue flag. The stored text and SheetLength keep
                        // their previous values.
                        RYOMessageBox ryo = new RYOMessageBox("Invalid data entered");
                        ryo.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _sheetLengthScreen = answer[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        // Runs before SheetLength is reassigned, so the undo state records the
                        // length held before this edit. It is skipped while MainWindow.checking is
                        // set, during undo or redo, and while loading.
                        MainWindow.editor.SaveNestState("SheetLengthScreen", _sheetLength, UID);
                    }
                    // While sentByOther is set, SheetLength already holds the value that produced
                    // this text, so it is not assigned again.
                    if (!sentByOther) { SheetLength = Convert.ToDouble(_sheetLengthScreen); }
                    // Re-formats from the double so the text carries four decimals, e.g. "3.5" is
                    // stored as "3.5000".
                    _sheetLengthScreen = string.Format("{0:0.0000}", _sheetLength);

                    OnPropertyChanged("SheetLengthScreen");
                    return;
                }
                double temp;
                bool check = double.TryParse(value, out temp);
                if (check == false)
                {
                    RYOMessageBox ryo = new RYOMessageBox("The value for length must be a number.");
                    ryo.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // Plain numbers follow the same order as the expression branch: store the trimmed
                // text, record undo with the old length, update SheetLength, then re-format.
                _sheetLengthScreen = value.Trim(' ');
                // Saving state
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveNestState("SheetLengthScreen", _sheetLength, UID);
                }
                if (!sentByOther) { SheetLength = Convert.ToDouble(_sheetLengthScreen); }
                _sheetLengthScreen = string.Format("{0:0.0000}", _sheetLength);

                OnPropertyChanged("SheetLengthScreen");
            }
        }
        /// <summary>
        /// Same two-way pattern as SheetLength, paired with SheetWidthScreen.
        /// </summary>
        public double SheetWidth
        {
            get { return _sheetWidth; }
            set
            {
                _sheetWidth = value;
                if (sentByOther)
                {
                    SheetWidthScreen = _sheetWidth.ToString();
                }
                OnPropertyChanged("SheetWidth");
            }
        }
        public string SheetWidthScreen
        {
            get
            {
                string[] temp1 = _sheetWidthScreen.Split('.');
                // Same truncation to DecimalAccuracy digits as SheetLengthScreen.
                return temp1[0] + "." + temp1[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] ch = value.ToCharArray();
                if (ch[0] == '=')
                {
                    double[] answer;
                    answer = TextMathEval.Evaluate(value.Substring(1, ch.Length - 1));
                    // check for error. error value is 1
                    if (answer[0] == 1)
                    {
                        RYOMessageBox ryo = new RYOMessageBox("Invalid data entered");
                        ryo.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _sheetWidthScreen = answer[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveNestState("SheetWidthScreen", _sheetWidth, UID);
                    }
                    if (!sentByOther) { SheetWidth = Convert.ToDouble(_sheetWidthScreen); }
                   _sheetWidthScreen = string.Format("{0:0.0000}", _sheetWidth);

                    OnPropertyChanged("SheetWidthScreen");
                    return;
                }
                double temp;
                bool check = double.TryParse(value, out temp);
                if (check == false)
                {
                    RYOMessageBox ryo = new RYOMessageBox("The value for width must be a number.");
                    ryo.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // trimming whitespace at the beginning and end of the string
                _sheetWidthScreen = value.Trim(' ');
                // Saving state
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    // Saved before SheetWidth changes, so undo gets the previous width.
                    MainWindow.editor.SaveNestState("SheetWidthScreen", _sheetWidth, UID);
                }
                if (!sentByOther) { SheetWidth = Convert.ToDouble(_sheetWidthScreen); }
                _sheetWidthScreen = string.Format("{0:0.0000}", _sheetWidth);
                OnPropertyChanged("SheetWidthScreen");
            }
        }
        /// <summary>
        /// Same pattern again for the spacing between nested parts, paired with NestSpacingScreen.
        /// </summary>
        public double NestSpacing
        {
            get { return _nestSpacing; }
            set
            {
                _nestSpacing = value;
                if (sentByOther)
                {
                    NestSpacingScreen = _nestSpacing.ToString();
                }
                OnPropertyChanged("NestSpacing");
            }
        }
        public string NestSpacingScreen
        {
            get
            {
                string[] temp1 = _nestSpacingScreen.Split('.');
                return temp1[0] + "." + temp1[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] ch = value.ToCharArray();
                if (ch[0] == '=')
                {
                    double[] answer;
                    answer = TextMathEval.Evaluate(value.Substring(1, ch.Length - 1));
                    // check for error. error value is 1
                    if (answer[0] == 1)
                    {
                        RYOMessageBox ryo = new RYOMessageBox("Invalid data entered");
                        ryo.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _nestSpacingScreen = answer[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveNestState("NestSpacingScreen", _nestSpacing, UID);
                    }
                    if (!sentByOther) { NestSpacing = Convert.ToDouble(_nestSpacingScreen); }
                    _nestSpacingScreen = string.Format("{0:0.0000}", _nestSpacing);

                    OnPropertyChanged("NestSpacingScreen");
                    return;
                }
                double temp;
                bool check = double.TryParse(value, out temp);
                if (check == false)
                {
                    RYOMessageBox ryo = new RYOMessageBox("The value for spacing must be a number.");
                    ryo.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // The text is stored without trimming here. The four-decimal re-format below
                // replaces it with the parsed value either way.
                _nestSpacingScreen = value.ToString();
                // Saving state
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                {
                    MainWindow.editor.SaveNestState("NestSpacingScreen", _nestSpacing, UID);
                }
                if (!sentByOther) { NestSpacing = Convert.ToDouble(_nestSpacingScreen); }
                _nestSpacingScreen = string.Format("{0:0.0000}", _nestSpacing);
                OnPropertyChanged("NestSpacingScreen");
            }
        }
        private ICommand _addNestItemCommand;

        public ICommand AddNestItemCommand
        {
            get
            {
                if (_addNestItemCommand == null)
                {
                    // Created on first read and reused afterwards. The base class's
                    // CanExecuteCommand decides whether the button is enabled.
                    _addNestItemCommand = new RelayCommand(param => this.AddNestItemClick(), param => this.CanExecuteCommand());
                }

                return _addNestItemCommand;
            }
        }

        /// <summary>
        /// Appends a row at stop Count*2+2 and advances TabIndex by two. With one existing row, the
        /// new row gets stop 4 and TabIndex goes from 4 to 6.
        /// </summary>
        public void AddNestItemClick()
        {
            NestingItems.Add(new NestingItem { TabIndex = NestingItems.Count * 2 + 2});
            TabIndex += 2;
        }
    }

    /// <summary>
    /// One row of the nest list: a starting event and a copy count, each with a validated text
    /// property that follows the same sentByOther pattern as the sheet values.
    /// </summary>
    public class NestingItem : MainViewModel
    {
        private int _groupStartEvent;
        private int _numCopies;
        private string _groupStartEventScreen = "0";
        private string _numCopiesScreen = "0";
        private bool changed = false;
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
                // Displayed zero-padded to four digits, e.g. stored "7" reads "0007". Longer text
                // is returned unchanged.
                return (_groupStartEventScreen.PadLeft(4, '0'));
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");
                int temp;
                // Only whole numbers pass. Text such as "3.5" shows the message, sets
                // MainWindow.isNumberIssue and leaves the previous value.
                bool check = int.TryParse(value, out temp);
                if (check == false)
                {
                    RYOMessageBox ryo = new RYOMessageBox("Must Enter a Valid Event Number");
                    ryo.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // trimming whitespace at the beginning and end of the string
                _groupStartEventScreen = value.Trim(' ');
                if (!changed && !sentByOther)
                {
                    changed = true;
                    changed = false;
                }
                if (!sentByOther) { GroupStartEvent = Convert.ToInt32(_groupStartEventScreen); }
                OnPropertyChanged("GroupStartEventScreen");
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
                return _numCopiesScreen;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0");
                int temp;
                bool check = int.TryParse(value, out temp);
                if (check == false)
                {
                    RYOMessageBox ryo = new RYOMessageBox("Must Enter a Valid Number");
                    ryo.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }
                // trimming whitespace at the beginning and end of the string
                _numCopiesScreen = value.Trim(' ');
                // The text is kept as typed, trimmed but not padded, while NumCopies receives the
                // parsed number.
                if (!sentByOther) { NumCopies = Convert.ToInt32(_numCopiesScreen); }
                OnPropertyChanged("NumCopiesScreen");
            }
        }
        /// <summary>
        /// Each row takes two consecutive tab stops: the group field at TabIndex and the copies
        /// field at TabIndex + 1, so a row at stop 4 uses 4 and 5.
        /// </summary>
        public int TabIndex { get; set; }
        public int GroupTabIndex { get { return TabIndex; } }
        public int CopiesTabIndex { get { return TabIndex + 1; } }
    }
}
