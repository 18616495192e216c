/*
 * Backs the editor panel for one circle instruction: it holds the circle's centre, diameter and
 * lead settings, and turns typed text into numbers that drive a computed start point. Each numeric
 * value has a paired text property. The text setter parses a plain number or an "="-prefixed
 * expression, records undo state, writes the number and recomputes the start point, while the
 * sentByOther flag reverses that flow so loaded numbers are pushed into the text. Construction
 * first copies modal values from a preceding circle record and then, when editing, overwrites them
 * with the record being modified. The frame type button cycles the layout through four types and
 * broadcasts a marking or non-marking message on the shared messenger, and AddToGraph places the
 * built record into a copy of the data list.
 */
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PlasmaInterconStandalone.ViewModel
{
    internal class CircFrameViewModel : MainViewModel
    {
        /// <summary>
        /// Set only while a text setter runs CalculateStartPoint, so that a nested text update
        /// during that call skips a second recalculation.
        /// </summary>
        private bool changed = false;
        private double _circFrameCentPosX;
        private double _circFrameCentPosY;
        private double _circFrameStartX;
        private double _circFrameStartY;
        private double _circFrameDia;
        /// <summary>
        /// After every accepted edit, the stored text is rewritten with four decimal places,
        /// because the getters split it on '.' and read DecimalAccuracy characters from the
        /// fraction.
        /// </summary>
        private string _circFrameCentPosXScreen = "0.0000";
        private string _circFrameCentPosYScreen = "0.0000";
        private string _circFrameDiaScreen = "0.0000";
        private ICommand _frameTypeCommand;

        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;
        /// <summary>
        /// Grid row and tab index for each lead control. The initial numbers match the layout that
        /// ShowLeadInOutDir sets, where both lead direction rows are present.
        /// </summary>
        private int _leadInDirRow = 8;
        private int _leadInRadRow = 9;
        private int _leadOutTypeRow = 10;
        private int _leadOutDirRow = 11;
        private int _leadOutRadRow = 12;
        private int _overCutRow = 13;
        private int _leadInDirTab = 7;
        private int _leadInRadTab = 8;
        private int _leadOutTypeTab = 9;
        private int _leadOutDirTab = 10;
        private int _leadOutRadTab = 11;
        private int _overCutTab = 12;
        /// <summary>
        /// Unset visibility fields hold Visibility.Visible, the enum's default, so every control
        /// starts shown until a Load method hides some of them.
        /// </summary>
        private Visibility _diaVis;
        private Visibility _cutDirVis;
        private Visibility _leadInOutTypeVis;
        private Visibility _leadInOutDirVis;
        private Visibility _leadInOutRadVis;
        private Visibility _feedrateOverrideVis;
        /// <summary>
        /// The X and Y increment indicators start hidden, matching XInc and YInc starting false.
        /// </summary>
        private Visibility _xIncVis = Visibility.Hidden;
        private Visibility _yIncVis = Visibility.Hidden;

        /// <summary>
        /// Reference point added to incremental coordinates. It stays at the default (0, 0) when
        /// the instruction index i is 0.
        /// </summary>
        private Point currentPosition;

        /// <summary>
        /// The order of loading matters: modal values from the previous circle are read first, and
        /// the modified record is read second only when sentByMod is true, so its values win.
        /// </summary>
        public CircFrameViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.DecimalAccuracy = context.DecimalAccuracy;
            this.FrameTypeScreen = "Center Circ";

            // Index 0 has no earlier entries to take a position from.
            if (i > 0)
            {
                this.currentPosition = HelperFunctions.GetCurrentPosition(data, i);
            }

            // The instruction number is zero padded to three digits, so event 7 shows as "007".
            // When inserting from the header it comes from the event after currEvent.
            if (MainWindow.insertingFromHeader)
            {
                this.InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
            }
            else
            {
                this.InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
            }

            this.LoadModalValues(data, i);

            if (sentByMod)
            {
                this.LoadModifiedValues(data, i);
            }
        }

        /// <summary>
        /// Numeric X centre. While sentByOther is true during loading, assigning it also feeds the
        /// value into CircFrameCentPosXScreen, which formats it and recomputes the start point. In
        /// normal editing the text setter assigns this property with sentByOther false, so the two
        /// setters never call each other in a loop.
        /// </summary>
        public double CircFrameCentPosX
        {
            get
            {
                return _circFrameCentPosX;
            }

            set
            {
                _circFrameCentPosX = value;

                if (this.sentByOther)
                {
                    this.CircFrameCentPosXScreen = _circFrameCentPosX.ToString();
                }

                OnPropertyChanged("CircFrameCentPosX");
            }
        }

        public string CircFrameCentPosXScreen
        {
            get
            {
                // Trims the shown fraction to DecimalAccuracy digits, so a stored "12.3400" with
                // accuracy 2 reads "12.34". The stored text must contain a '.', which the setter's
                // final formatting supplies.
                string[] arrDec = _circFrameCentPosXScreen.Split('.');
                return arrDec[0] + "." + arrDec[1].Substring(0, this.DecimalAccuracy);
            }

            set
            {
                // Hands the raw text to CheckValueEmpty with "0.0000" as the fallback before the
                // first character is inspected.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();

                // A leading '=' marks an expression. The rest is evaluated, and a first result
                // element of 1 is treated as failure, with the value taken from the second
                // element.
                if (chars[0] == '=')
                {
                    double[] val = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (val[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        // On failure, the stored text and the number are left as they were, no
                        // change notification is raised, and the shared isNumberIssue flag is set.
                        return;
                    }
                    _circFrameCentPosXScreen = val[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !this.sentByOther)
                    {
                        // Undo state is saved before the number is updated, so it records the
                        // previous numeric value under this property's name and UID. Saving is
                        // skipped while checking, while undoing, or while loading.
                        MainWindow.editor.SaveCircState("CircFrameCentPosXScreen", _circFrameCentPosX, this.UID);
                    }

                    if (!this.sentByOther)
                    {
                        // The number has to be written before CalculateStartPoint below, otherwise
                        // the start point would use the old centre.
                        this.CircFrameCentPosX = Convert.ToDouble(_circFrameCentPosXScreen);
                    }

                    if (!this.changed)
                    {
                        this.changed = true;
                        this.CalculateStartPoint();
                        this.changed = false;
                    }
                }
                else
                {
                    // Plain text must parse as a double. The trimmed input is stored briefly and
                    // then replaced by the formatted number at the end.
                    if (!double.TryParse(value, out double val))
                    {
                        new RYOMessageBox("The X value for Center-point must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circFrameCentPosXScreen = value.Trim(' ');
                    if (!MainWindow.checking && !UndoRedo.undoing && !this.sentByOther)
                    {
                        MainWindow.editor.SaveCircState("CircFrameCentPosXScreen", _circFrameCentPosX, this.UID);
                    }

                    if (!this.sentByOther)
                    {
                        this.CircFrameCentPosX = Convert.ToDouble(_circFrameCentPosXScreen);
                    }

                    if (!this.changed)
                    {
                        this.changed = true;
                        this.CalculateStartPoint();
                        this.changed = false;
                    }
                }
                // Rebuilds the text from the stored number with four decimals, so "5" becomes
                // "5.0000" and the getter always finds a '.' to split on.
                this._circFrameCentPosXScreen = String.Format("{0:0.0000}", this._circFrameCentPosX);
                OnPropertyChanged("CircFrameCentPosXScreen");
            }
        }

        /// <summary>
        /// Follows the same flow as the X centre. The Y centre also feeds the start point's Y.
        /// </summary>
        public double CircFrameCentPosY
        {
            get
            {
                return _circFrameCentPosY;
            }

            set
            {
                _circFrameCentPosY = value;

                if (this.sentByOther)
                {
                    this.CircFrameCentPosYScreen = _circFrameCentPosY.ToString();
                }

                OnPropertyChanged("CircFrameCentPosY");
            }
        }

        public string CircFrameCentPosYScreen
        {
            get
            {
                string[] arrDec = _circFrameCentPosYScreen.Split('.');
                return arrDec[0] + "." + arrDec[1].Substring(0, this.DecimalAccuracy);
            }

            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();

                // Parsing, undo saving and recalculation match the X centre text setter, but use
                // the Y fields and the Y error message.
                if (chars[0] == '=')
                {
                    double[] val = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (val[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circFrameCentPosYScreen = val[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !this.sentByOther)
                    {
                        MainWindow.editor.SaveCircState("CircFrameCentPosYScreen", _circFrameCentPosY, this.UID);
                    }

                    if (!this.sentByOther)
                    {
                        this.CircFrameCentPosY = Convert.ToDouble(_circFrameCentPosYScreen);
                    }

                    if (!this.changed)
                    {
                        this.changed = true;
                        this.CalculateStartPoint();
                        this.changed = false;
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double val))
                    {
                        new RYOMessageBox("The Y value for Center-point must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circFrameCentPosYScreen = value.Trim(' ');
                    if (!MainWindow.checking && !UndoRedo.undoing && !this.sentByOther)
                    {
                        MainWindow.editor.SaveCircState("CircFrameCentPosYScreen", _circFrameCentPosY, this.UID);
                    }

                    if (!this.sentByOther)
                    {
                        this.CircFrameCentPosY = Convert.ToDouble(_circFrameCentPosYScreen);
                    }

                    if (!this.changed)
                    {
                        this.changed = true;
                        this.CalculateStartPoint();
                        this.changed = false;
                    }
                }
                // Keeps the four-decimal invariant the getter depends on.
                this._circFrameCentPosYScreen = String.Format("{0:0.0000}", this._circFrameCentPosY);
                OnPropertyChanged("CircFrameCentPosYScreen");
            }
        }

        /// <summary>
        /// The start point is computed rather than typed, and these setters raise no change
        /// notification.
        /// </summary>
        public double CircFrameStartX
        {
            get
            {
                return _circFrameStartX;
            }

            set
            {
                _circFrameStartX = value;
            }
        }

        public double CircFrameStartY
        {
            get
            {
                return _circFrameStartY;
            }

            set
            {
                _circFrameStartY = value;
            }
        }

        /// <summary>
        /// The diameter affects the start point only through its half added to the Y centre.
        /// </summary>
        public double CircFrameDia
        {
            get
            {
                return _circFrameDia;
            }

            set
            {
                _circFrameDia = value;

                if (this.sentByOther)
                {
                    this.CircFrameDiaScreen = _circFrameDia.ToString();
                }

                OnPropertyChanged("CircFrameDia");
            }
        }

        public string CircFrameDiaScreen
        {
            get
            {
                string[] arrDec = _circFrameDiaScreen.Split('.');
                return arrDec[0] + "." + arrDec[1].Substring(0, this.DecimalAccuracy);
            }

            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] chars = value.ToCharArray();

                // Same expression and plain-number handling as the centre setters. A new diameter
                // also moves the start point, so it recalculates too.
                if (chars[0] == '=')
                {
                    double[] val = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (val[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circFrameDiaScreen = val[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !this.sentByOther)
                    {
                        MainWindow.editor.SaveCircState("CircFrameDiaScreen", _circFrameDia, this.UID);
                    }

                    if (!this.sentByOther)
                    {
                        this.CircFrameDia = Convert.ToDouble(_circFrameDiaScreen);
                    }

                    if (!this.changed)
                    {
                        this.changed = true;
                        this.CalculateStartPoint();
                        this.changed = false;
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double val))
                    {
                        new RYOMessageBox("The value for Diameter must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circFrameDiaScreen = value.Trim(' ');
                    if (!MainWindow.checking && !UndoRedo.undoing && !this.sentByOther)
                    {
                        MainWindow.editor.SaveCircState("CircFrameDiaScreen", _circFrameDia, this.UID);
                    }

                    if (!this.sentByOther)
                    {
                        this.CircFrameDia = Convert.ToDouble(_circFrameDiaScreen);
                    }

                    if (!this.changed)
                    {
                        this.changed = true;
                        this.CalculateStartPoint();
                        this.changed = false;
                    }
                }
                // Keeps the four-decimal invariant the getter depends on.
                this._circFrameDiaScreen = String.Format("{0:0.0000}", this._circFrameDia);
                OnPropertyChanged("CircFrameDiaScreen");
            }
        }

        /// <summary>
        /// The row and tab properties raise notifications so the view re-lays out the lead controls
        /// when HideLeadInOutDir or ShowLeadInOutDir changes them.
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

        /// <summary>
        /// Visibility properties are switched in groups by the Show and Hide methods below,
        /// depending on frame type.
        /// </summary>
        public Visibility DiaVis
        {
            get
            {
                return _diaVis;
            }

            set
            {
                _diaVis = value;
                OnPropertyChanged("DiaVis");
            }
        }

        public Visibility CutDirVis
        {
            get
            {
                return _cutDirVis;
            }

            set
            {
                _cutDirVis = value;
                OnPropertyChanged("CutDirVis");
            }
        }

        public Visibility LeadInOutTypeVis
        {
            get
            {
                return _leadInOutTypeVis;
            }

            set
            {
                _leadInOutTypeVis = value;
                OnPropertyChanged("LeadInOutTypeVis");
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

        public Visibility LeadInOutRadVis
        {
            get
            {
                return _leadInOutRadVis;
            }

            set
            {
                _leadInOutRadVis = value;
                OnPropertyChanged("LeadInOutRadVis");
            }
        }

        public Visibility FeedrateOverrideVis
        {
            get
            {
                return _feedrateOverrideVis;
            }

            set
            {
                _feedrateOverrideVis = value;
                OnPropertyChanged("FeedrateOverrideVis");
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
        /// When true, CalculateStartPoint adds currentPosition on that axis. AbsInc toggles these,
        /// and loading an incremental record sets them.
        /// </summary>
        public bool XInc { get; set; }

        public bool YInc { get; set; }

        /// <summary>
        /// Created on first read and then cached. Whether it can run comes from CanExecuteCommand.
        /// </summary>
        public ICommand FrameTypeCommand
        {
            get
            {
                if (this._frameTypeCommand == null)
                {
                    this._frameTypeCommand = new RelayCommand(param => this.FrameTypeClick(), param => this.CanExecuteCommand());
                }

                return this._frameTypeCommand;
            }
        }

        /// <summary>
        /// Cycles the frame type from Center to Outside to Inside to Marking and back. Any value
        /// other than the first three, Marking included, goes to Center. Lead direction and kerf
        /// offset are then rechecked, and help is refreshed when help mode is on.
        /// </summary>
        private void FrameTypeClick()
        {
            if (this.FrameType == Constants.FrameTypes.Center)
            {
                this.LoadOutsideCirc();
            }
            else if (this.FrameType == Constants.FrameTypes.Outside)
            {
                this.LoadInsideCirc();
            }
            else if (this.FrameType == Constants.FrameTypes.Inside)
            {
                this.LoadMarkingCirc();
            }
            else
            {
                this.LoadCenterCirc();
            }

            this.CheckLeadDir();
            this.CheckKerfOff();

            if (MainWindow.mainWindow.helpMode)
            {
                Help.HelpFunction();
            }
        }

        /// <summary>
        /// The start point sits at the top of the circle. Example: centre (2, 3) with diameter 4 in
        /// absolute mode gives start (2, 5), and with YInc on and a current Y of 1 the start Y
        /// becomes 6. Each axis adds currentPosition on its own.
        /// </summary>
        private void CalculateStartPoint()
        {
            if (this.XInc)
            {
                this.CircFrameStartX = this.currentPosition.X + this.CircFrameCentPosX;
            }
            else
            {
                this.CircFrameStartX = this.CircFrameCentPosX;
            }

            if (this.YInc)
            {
                this.CircFrameStartY = this.currentPosition.Y + this.CircFrameCentPosY + (0.5 * this.CircFrameDia);
            }
            else
            {
                this.CircFrameStartY = this.CircFrameCentPosY + (0.5 * this.CircFrameDia);
            }
        }

        /// <summary>
        /// Toggles the cut direction, so any value other than "CW" becomes "CW". It then runs the
        /// same lead direction and kerf checks as a frame type change.
        /// </summary>
        public override void CutDirClick()
        {
            if (this.CutDir.Equals("CW"))
            {
                this.CutDir = "CCW";
            }
            else
            {
                this.CutDir = "CW";
            }

            this.CheckLeadDir();
            this.CheckKerfOff();
        }

        /// <summary>
        /// Layout without the lead direction rows: both direction controls go to row 0 with tab
        /// index -1, and the rest move up. For example, overcut moves from row 13, tab 12 to row
        /// 11, tab 10.
        /// </summary>
        private void HideLeadInOutDir()
        {
            this.LeadInOutDirVis = Visibility.Hidden;
            this.LeadInDirRow = 0;
            this.LeadInDirTab = -1;
            this.LeadOutDirRow = 0;
            this.LeadOutDirTab = -1;
            this.LeadInRadRow = 8;
            this.LeadInRadTab = 7;
            this.LeadOutTypeRow = 9;
            this.LeadOutTypeTab = 8;
            this.LeadOutRadRow = 10;
            this.LeadOutRadTab = 9;
            this.OverCutRow = 11;
            this.OverCutTab = 10;
        }

        /// <summary>
        /// Restores the full layout, identical to the fields' initial values.
        /// </summary>
        private void ShowLeadInOutDir()
        {
            this.LeadInOutDirVis = Visibility.Visible;
            this.LeadInDirRow = 8;
            this.LeadInDirTab = 7;
            this.LeadOutDirRow = 11;
            this.LeadOutDirTab = 10;
            this.LeadInRadRow = 9;
            this.LeadInRadTab = 8;
            this.LeadOutTypeRow = 10;
            this.LeadOutTypeTab = 9;
            this.LeadOutRadRow = 12;
            this.LeadOutRadTab = 11;
            this.OverCutRow = 13;
            this.OverCutTab = 12;
        }

        /// <summary>
        /// Outside and Inside differ only in label and FrameType. Both drop the direction rows,
        /// show the cutting fields and broadcast "CircNotMarking".
        /// </summary>
        private void LoadOutsideCirc()
        {
            this.FrameTypeScreen = "Outside Circ";
            this.FrameType = Constants.FrameTypes.Outside;
            this.HideLeadInOutDir();
            this.ShowNonMarkingVariables();
            this.simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
        }

        private void LoadInsideCirc()
        {
            this.FrameTypeScreen = "Inside Circ";
            this.FrameType = Constants.FrameTypes.Inside;
            this.HideLeadInOutDir();
            this.ShowNonMarkingVariables();
            this.simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
        }

        /// <summary>
        /// Center is the only frame type that shows the lead direction rows.
        /// </summary>
        private void LoadCenterCirc()
        {
            this.FrameTypeScreen = "Center Circ";
            this.FrameType = Constants.FrameTypes.Center;
            this.ShowLeadInOutDir();
            this.ShowNonMarkingVariables();
            this.simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
        }

        /// <summary>
        /// Marking drops the direction rows and also hides diameter, cut direction, lead type, lead
        /// radius and feedrate override. It broadcasts "CircMarking" instead.
        /// </summary>
        private void LoadMarkingCirc()
        {
            this.FrameTypeScreen = "Marking Circ";
            this.FrameType = Constants.FrameTypes.Marking;
            this.HideLeadInOutDir();
            this.HideNonMarkingVariables();
            this.simpleMessenger.RaiseMessageValueChanged("CircMarking");
        }

        private void HideNonMarkingVariables()
        {
            this.DiaVis = Visibility.Hidden;
            this.CutDirVis = Visibility.Hidden;
            this.LeadInOutTypeVis = Visibility.Hidden;
            this.LeadInOutRadVis = Visibility.Hidden;
            this.FeedrateOverrideVis = Visibility.Hidden;
        }

        private void ShowNonMarkingVariables()
        {
            this.DiaVis = Visibility.Visible;
            this.CutDirVis = Visibility.Visible;
            this.LeadInOutTypeVis = Visibility.Visible;
            this.LeadInOutRadVis = Visibility.Visible;
            this.FeedrateOverrideVis = Visibility.Visible;
        }

        /// <summary>
        /// Subscribed only in LoadModifiedValues. On "CircLoaded", an instance that is no longer
        /// the right-hand selected view model unsubscribes, while the current one re-broadcasts its
        /// marking state. Other message names are ignored.
        /// </summary>
        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "CircLoaded")
            {
                if (MainWindow.mainWindow.Context.RightSelectedViewModel != this)
                {
                    //the menu loaded is another one: this one is no longer shown and lets go of the messenger
                    this.simpleMessenger.MessageValueChanged -= this.OnSimpleMessengerValueChanged;
                }
                else if (this.FrameType == Constants.FrameTypes.Marking)
                {
                    this.simpleMessenger.RaiseMessageValueChanged("CircMarking");
                }
                else
                {
                    this.simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
                }
            }
        }

        /// <summary>
        /// Toggles absolute or incremental mode for whichever centre text box last had focus,
        /// flipping the flag and its indicator together. Other focused controls change nothing, and
        /// the start point is recomputed only on the next centre or diameter edit.
        /// </summary>
        public void AbsInc()
        {
            string controlName = (App.LastFocusedElement as System.Windows.FrameworkElement).Name;
            if (controlName == "CircFrameCentPosXScreen")
            {
                if (this.XInc)
                {
                    this.XInc = false;
                    this.XIncVis = Visibility.Hidden;
                }
                else
                {
                    this.XInc = true;
                    this.XIncVis = Visibility.Visible;
                }
            }
            else if (controlName == "CircFrameCentPosYScreen")
            {
                if (this.YInc)
                {
                    this.YInc = false;
                    this.YIncVis = Visibility.Hidden;
                }
                else
                {
                    this.YInc = true;
                    this.YIncVis = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Loads the record being modified. sentByOther stays true while values are assigned, so
        /// numeric setters push into the text, undo saving is skipped, and the text setters do not
        /// write the numbers back.
        /// </summary>
        private void LoadModifiedValues(List<Data> data, int i)
        {
            this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;
            this.sentByOther = true;
            this.InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
            this.FrameType = data[i].FrameType;

            // An IncrementCentX other than 100000 turns incremental X on and loads that value as
            // the centre. Exactly 100000 loads the absolute CircFrameCentX instead; the Y block
            // below follows the same rule.
            if (data[i].IncrementCentX != 100000)
            {
                this.XInc = true;
                this.XIncVis = Visibility.Visible;
                this.CircFrameCentPosX = data[i].IncrementCentX;
            }
            else
            {
                this.CircFrameCentPosX = data[i].CircFrameCentX;
            }

            if (data[i].IncrementCentY != 100000)
            {
                this.YInc = true;
                this.YIncVis = Visibility.Visible;
                this.CircFrameCentPosY = data[i].IncrementCentY;
            }
            else
            {
                this.CircFrameCentPosY = data[i].CircFrameCentY;
            }

            // The stored start values are applied here, but setting CircFrameDia next runs
            // CalculateStartPoint through the text setter. The start point left afterwards is
            // therefore recomputed from the loaded centre, diameter, increment flags and
            // currentPosition.
            this.CircFrameStartX = data[i].StartX;
            this.CircFrameStartY = data[i].StartY;
            this.CircFrameDia = data[i].CircFrameDia;
            this.CutDir = data[i].CutDir.ToString();
            this.FeedrateOverridePercent = data[i].FeedrateOverridePercentage;
            this.LeadInType = data[i].LeadInType;
            this.LeadInDir = data[i].LeadInDir;
            this.LeadInLengthOrRadius = data[i].LeadInDistance;
            this.LeadOutType = data[i].LeadOutType;
            this.LeadOutDir = data[i].LeadOutDir;
            this.LeadOutLengthOrRadius = data[i].LeadOutDistance;
            this.KerfOff = data[i].KerfOff;
            this.GroupNumber = data[i].GroupNumber;
            this.UID = data[i].UID;
            this.OverCutDistance = data[i].OverCutDistance;
            // Cleared before the layout methods run, since those touch only layout, labels and
            // messages.
            this.sentByOther = false;

            // Labels change only for arc leads; for any other lead type the current label is left
            // unchanged.
            if (data[i].LeadInType == Constants.LeadType.Arc)
            {
                this.LeadInLabel = "Lead-In Radius";
            }

            if (data[i].LeadOutType == Constants.LeadType.Arc)
            {
                this.LeadOutLabel = "Lead-Out Radius";
            }

            // Inside, and any value not listed, falls to LoadInsideCirc, the same mapping
            // LoadModalValues uses.
            switch (data[i].FrameType)
            {
                case Constants.FrameTypes.Center:
                    this.LoadCenterCirc();
                    break;
                case Constants.FrameTypes.Outside:
                    this.LoadOutsideCirc();
                    break;
                case Constants.FrameTypes.Marking:
                    this.LoadMarkingCirc();
                    break;
                default:
                    this.LoadInsideCirc();
                    break;
            }
        }

        /// <summary>
        /// The feedrate override is taken from earlier data. When the record just before index i is
        /// a circle, its frame type, diameter, cut direction and lead settings carry over, but its
        /// centre does not. Without such a record, rows, tabs and visibility keep their initial
        /// Center-layout values, and no message is broadcast.
        /// </summary>
        private void LoadModalValues(List<Data> data, int i)
        {
            this.FeedrateOverridePercentScreen = HelperFunctions.GetLastFeedrateOverridePercentage(data, i);

            if (i > 0 && data[i - 1].Type == Data.Shape.Circ)
            {
                this.sentByOther = true;
                this.FrameType = data[i - 1].FrameType;
                this.CircFrameDia = data[i - 1].CircFrameDia;
                this.CutDir = data[i - 1].CutDir.ToString();
                this.LeadInType = data[i - 1].LeadInType;
                this.LeadInDir = data[i - 1].LeadInDir;
                this.LeadInLengthOrRadius = data[i - 1].LeadInDistance;
                this.LeadOutType = data[i - 1].LeadOutType;
                this.LeadOutDir = data[i - 1].LeadOutDir;
                this.LeadOutLengthOrRadius = data[i - 1].LeadOutDistance;
                this.sentByOther = false;

                switch (this.FrameType)
                {
                    case Constants.FrameTypes.Center:
                        this.LoadCenterCirc();
                        break;
                    case Constants.FrameTypes.Outside:
                        this.LoadOutsideCirc();
                        break;
                    case Constants.FrameTypes.Marking:
                        this.LoadMarkingCirc();
                        break;
                    default:
                        this.LoadInsideCirc();
                        break;
                }
            }
        }

        /// <summary>
        /// Works on a new list holding the same Data objects, so the caller's list keeps its
        /// entries. Outside modify mode the record is inserted at currEvent + 1 when inserting from
        /// the header, otherwise at currEvent, which pushes the current entry down. For example,
        /// five entries with a header insert at currEvent 2 give the new record index 3 in six
        /// entries.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            List<Data> newDataSet = data.ToList();
            Data datum = AddData.AddCircData(newDataSet, currEvent, null);
            // The record's UID is kept so that later undo saves from this panel refer to it.
            this.UID = datum.UID;

            if (!MainWindow.modifyClicked)
            {
                if (MainWindow.insertingFromHeader)
                {
                    newDataSet.Insert(currEvent + 1, datum);

                }
                else
                {
                    newDataSet.Insert(currEvent, datum);
                }
            }
            else
            {
                // In modify mode the entry at currEvent is replaced, so the count stays the same.
                newDataSet[currEvent] = datum;
            }

            return newDataSet;
        }
    }
}
