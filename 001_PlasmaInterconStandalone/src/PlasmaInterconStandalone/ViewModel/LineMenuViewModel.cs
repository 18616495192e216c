/*
 * Backs the line-entry menu. It holds a straight line's end point, angle, length and connect
 * radius twice: as doubles and as display strings, and it keeps the two in step. Setting the end
 * point recomputes angle and length from the start position (currX, currY). Setting angle or
 * length recomputes the end point, and the changed flag stops those setters from calling each
 * other back and forth. The sentByOther flag marks values pushed in from data rather than typed:
 * the double setters then mirror into the screen strings, and no undo state is saved. The
 * constructor loads context and, when modifying, the stored event through SetModifiedValues;
 * AddToGraph then places the built line into a copy of the event list.
 */
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Sets many members inherited from MainViewModel directly, among them sentByOther, UID,
    /// DecimalAccuracy, InstructionNumber and the lead and rotary properties.
    /// </summary>
    internal class LineMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Committed numeric values. They are written through the double setters below, which the
        /// screen setters call once input has parsed.
        /// </summary>
        private double _lineEndX;
        private double _lineEndY;
        private double _lineAngle;
        private double _lineLength;
        private double _lineConnectRadius;
        /// <summary>
        /// Display text for each value. Every successful screen set ends by re-formatting it to
        /// four decimals from its double, and the getters depend on that. With 12.3456 and
        /// DecimalAccuracy 2 the user sees 12.34, because the digits are truncated, not rounded.
        /// </summary>
        private string _lineEndXScreen = "0.0000";
        private string _lineEndYScreen = "0.0000";
        private string _lineAngleScreen = "0.0000";
        private string _lineLengthScreen = "0.0000";
        private string _lineConnectRadiusScreen = "0.0000";
        /// <summary>
        /// Start point of the line, from which angle and length are measured. It stays at 0,0 when
        /// the constructor gets an index of 0.
        /// </summary>
        private readonly double currX;
        private readonly double currY;
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;
        /// <summary>
        /// Re-entrancy guard, set while one setter updates the dependent values. For example, when
        /// the X setter sets LineAngleScreen, the angle setter does not recompute X and Y again.
        /// </summary>
        private bool changed;
        /// <summary>
        /// True until the first LineEndXScreenBindingChanged message, so LineFocus is raised only
        /// once per instance.
        /// </summary>
        private bool newViewModel = true;

        /// <summary>
        /// The indicators start Hidden and are shown when rotary axis or the matching Inc flag is
        /// switched on.
        /// </summary>
        private System.Windows.Visibility _rotaryAxisVis = System.Windows.Visibility.Hidden;
        private System.Windows.Visibility _xIncVis = System.Windows.Visibility.Hidden;
        private System.Windows.Visibility _yIncVis = System.Windows.Visibility.Hidden;

        private System.Windows.Visibility _aIncVis = System.Windows.Visibility.Hidden;

        /// <summary>
        /// i indexes data for the kerf offset, feedrate, modified values and start point. sentByMod
        /// loads the stored event's values over the defaults.
        /// </summary>
        public LineMenuViewModel(MainViewModel context, System.Collections.Generic.List<Data> data, int i, bool sentByMod = false)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;

            // Copied before any screen getter can run, since the getters cut the fraction to this
            // many digits.
            DecimalAccuracy = context.DecimalAccuracy;
            // The subscription is dropped in OnSimpleMessengerValueChanged once another view model
            // becomes the right-hand selection.
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            // Rotary axis is enabled only by the exact string Yes, and the A axis then starts with
            // AInc on.
            if (context.RotaryAxis.Equals("Yes"))
            {
                RotaryAxisVis = System.Windows.Visibility.Visible;
                simpleMessenger.RaiseMessageValueChanged("LineRotaryAxis");

                AInc = true;
                AIncVis = System.Windows.Visibility.Visible;
            }

            // When inserting from the header, the line follows the current event, so its number
            // comes from the entry after currEvent. Event number 7 gives InstructionNumber 007 and
            // ConnectToEvent 8.
            if (MainWindow.insertingFromHeader)
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
                // sentByOther is raised around ConnectToEvent as for other values set from data,
                // then lowered so later edits count as typed.
                sentByOther = true;
                ConnectToEvent = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber + 1;
                sentByOther = false;
            }
            else
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
                sentByOther = true;
                ConnectToEvent = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber + 1;
                sentByOther = false;
            }

            // Seeded before SetModifiedValues runs, so a modified event's own kerf offset and
            // feedrate replace these.
            KerfOff = HelperFunctions.GetLastKerfOffset(data, i);
            FeedrateOverridePercentScreen = HelperFunctions.GetLastFeedrateOverridePercentage(data, i);

            if (sentByMod)
            {
                SetModifiedValues(data, i, context.RotaryAxis.Equals("Yes"));
            }

            // currX and currY are readonly, so only the constructor can set them. With i of 0 they
            // keep their default of 0.
            if (i > 0)
            {
                var point = HelperFunctions.GetCurrentPosition(data, i);
                currX = point.X;
                currY = point.Y;
            }
        }

        /// <summary>
        /// Setting the double mirrors it into LineEndXScreen only while sentByOther is true; typed
        /// edits flow the other way, from the screen setter into this property.
        /// </summary>
        public double LineEndX
        {
            get
            {
                return _lineEndX;
            }
            set
            {
                _lineEndX = value;
                if (sentByOther)
                {
                    LineEndXScreen = _lineEndX.ToString();
                }
                OnPropertyChanged("LineEndX");
            }
        }

        public string LineEndXScreen
        {
            get
            {
                // This needs a '.' and at least DecimalAccuracy digits after it. The four-decimal
                // format written at the end of the setter provides this for DecimalAccuracy up to
                // 4.
                string[] vs = _lineEndXScreen.Split('.');
                string val = vs[0] + "." + vs[1].Substring(0, DecimalAccuracy);

                return val;
            }
            set
            {
                // Input beginning with '=' is evaluated as an expression; any other input must
                // parse as a number.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    // Element 0 of the result equal to 1 flags an error, and element 1 holds the
                    // value. Only the text after '=' is passed in.
                    double[] vals = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));

                    if (vals[0] == 1)//error found from user
                    {
                        // On error the field keeps its previous text and double, and
                        // MainWindow.isNumberIssue is raised.
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _lineEndXScreen = vals[1].ToString();

                    // The undo entry records _lineEndX before this edit, because the double is
                    // only updated further down. No entry is saved during checks, undo/redo replay
                    // or data-driven sets.
                    if (!changed)
                    {
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            if (!sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineEndXScreen", _lineEndX, UID);
                            }
                        }

                        // Angle and length are recomputed from the start point to the new end
                        // point. changed is true here, so those setters do not project the end
                        // point back. Start (0,0) and end (3,4) give length 5.
                        double angle = Geometry.Angle(1, new System.Windows.Point(currX, currY), new System.Windows.Point(System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen)));
                        LineAngleScreen = angle.ToString();
                        double length = Geometry.LineLength(currX, currY, System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen));
                        LineLengthScreen = length.ToString();
                        changed = false;
                    }

                    // Only typed input commits the double. When sentByOther is set, LineEndX
                    // already holds the value and is what called this setter.
                    if (!sentByOther)
                    {
                        LineEndX = System.Convert.ToDouble(_lineEndXScreen);
                    }
                    // Re-formatting from the double keeps the stored text at four decimals for the
                    // getter. When sentByOther is set, it also replaces any derived text with the
                    // loaded value.
                    _lineEndXScreen = string.Format("{0:0.0000}", _lineEndX);
                    OnPropertyChanged("LineEndXScreen");
                    return;
                }

                // Rejected text leaves both the field and the double unchanged.
                if (!double.TryParse(value, out _))
                {
                    RYOMessageBox msgBox = new RYOMessageBox("The X value for End-point must be a number.");
                    msgBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                // The text is stored before the recomputation because Geometry reads both end
                // coordinates from the screen fields.
                _lineEndXScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing)
                    {
                        if (!sentByOther)
                        {
                            MainWindow.editor.SaveLineState("LineEndXScreen", _lineEndX, UID);
                        }
                    }

                    // Same recomputation as the expression branch, using the trimmed text just
                    // stored and the current Y text.
                    double angle = Geometry.Angle(1, new System.Windows.Point(currX, currY), new System.Windows.Point(System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen)));
                    LineAngleScreen = angle.ToString();
                    double length = Geometry.LineLength(currX, currY, System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen));
                    LineLengthScreen = length.ToString();
                    changed = false;
                }
                if (!sentByOther)
                {
                    LineEndX = System.Convert.ToDouble(_lineEndXScreen);
                }
                _lineEndXScreen = string.Format("{0:0.0000}", _lineEndX);
                OnPropertyChanged("LineEndXScreen");
            }
        }

        public double LineEndY
        {
            get
            {
                return _lineEndY;
            }
            set
            {
                _lineEndY = value;
                if (sentByOther)
                {
                    LineEndYScreen = _lineEndY.ToString();
                }
                OnPropertyChanged("LineEndY");
            }
        }

        /// <summary>
        /// Follows LineEndXScreen for Y: the same expression handling, undo recording and
        /// recomputation of angle and length from the updated end point.
        /// </summary>
        public string LineEndYScreen
        {
            get
            {
                string[] vs = _lineEndYScreen.Split('.');
                string val = vs[0] + "." + vs[1].Substring(0, DecimalAccuracy);

                return val;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] vals = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));

                    if (vals[0] == 1)//error found from user
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // The evaluated result replaces the text before angle and length are derived
                    // from it.
                    _lineEndYScreen = vals[1].ToString();

                    if (!changed)
                    {
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            if (!sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineEndYScreen", _lineEndY, UID);
                            }
                        }

                        double angle = Geometry.Angle(1, new System.Windows.Point(currX, currY), new System.Windows.Point(System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen)));
                        LineAngleScreen = angle.ToString();
                        double length = Geometry.LineLength(currX, currY, System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen));
                        LineLengthScreen = length.ToString();
                        changed = false;
                    }

                    if (!sentByOther)
                    {
                        LineEndY = System.Convert.ToDouble(_lineEndYScreen);
                    }
                    _lineEndYScreen = string.Format("{0:0.0000}", _lineEndY);
                    OnPropertyChanged("LineEndYScreen");
                    return;
                }

                if (!double.TryParse(value, out _))
                {
                    RYOMessageBox msgBox = new RYOMessageBox("The Y value for End-point must be a number.");
                    msgBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                // Y is stored first so the angle and length below use the new end point together
                // with the current X text.
                _lineEndYScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing)
                    {
                        if (!sentByOther)
                        {
                            MainWindow.editor.SaveLineState("LineEndYScreen", _lineEndY, UID);
                        }
                    }

                    double angle = Geometry.Angle(1, new System.Windows.Point(currX, currY), new System.Windows.Point(System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen)));
                    LineAngleScreen = angle.ToString();
                    double length = Geometry.LineLength(currX, currY, System.Convert.ToDouble(_lineEndXScreen), System.Convert.ToDouble(_lineEndYScreen));
                    LineLengthScreen = length.ToString();
                    changed = false;
                }
                if (!sentByOther)
                {
                    LineEndY = System.Convert.ToDouble(_lineEndYScreen);
                }
                // Leaves four decimals for the getter, formatted from the committed or loaded Y.
                _lineEndYScreen = string.Format("{0:0.0000}", _lineEndY);
                OnPropertyChanged("LineEndYScreen");
            }
        }

        public double LineAngle
        {
            get
            {
                return _lineAngle;
            }
            set
            {
                _lineAngle = value;
                if (sentByOther)
                {
                    LineAngleScreen = _lineAngle.ToString();
                }
                OnPropertyChanged("LineAngle");
            }
        }

        /// <summary>
        /// An angle edit keeps the current length and moves the end point around the start point.
        /// </summary>
        public string LineAngleScreen
        {
            get
            {
                string[] vs = _lineAngleScreen.Split('.');
                string val = vs[0] + "." + vs[1].Substring(0, DecimalAccuracy);

                return val;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] vals = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));

                    if (vals[0] == 1)//error found from user
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _lineAngleScreen = vals[1].ToString();

                    if (!changed)
                    {
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            if (!sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineAngleScreen", _lineAngle, UID);
                            }
                        }

                        // Degrees are converted to radians, and the current length is projected
                        // from the start point. Start (2,3), angle 0 and length 5 give end (7,3).
                        // The nested end-point setters see changed set, so they do not recompute
                        // angle and length.
                        double angle = Geometry.Radians(System.Convert.ToDouble(_lineAngleScreen));
                        double length = System.Convert.ToDouble(_lineLengthScreen);
                        double x = currX + length * System.Math.Cos(angle);
                        double y = currY + length * System.Math.Sin(angle);

                        LineEndXScreen = x.ToString();
                        LineEndYScreen = y.ToString();

                        changed = false;
                    }

                    if (!sentByOther)
                    {
                        LineAngle = System.Convert.ToDouble(_lineAngleScreen);
                    }
                    _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                    OnPropertyChanged("LineAngleScreen");
                    return;
                }

                if (!double.TryParse(value, out _))
                {
                    RYOMessageBox msgBox = new RYOMessageBox("The value for Angle must be a number.");
                    msgBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _lineAngleScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing)
                    {
                        if (!sentByOther)
                        {
                            MainWindow.editor.SaveLineState("LineAngleScreen", _lineAngle, UID);
                        }
                    }

                    double angle = Geometry.Radians(System.Convert.ToDouble(_lineAngleScreen));
                    // Length is read from the raw field, with all four stored decimals, not
                    // through the truncating getter.
                    double length = System.Convert.ToDouble(_lineLengthScreen);
                    double x = currX + length * System.Math.Cos(angle);
                    double y = currY + length * System.Math.Sin(angle);

                    LineEndXScreen = x.ToString();
                    LineEndYScreen = y.ToString();

                    changed = false;
                }
                if (!sentByOther)
                {
                    LineAngle = System.Convert.ToDouble(_lineAngleScreen);
                }
                // The angle shown is always the committed double, at four decimals.
                _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                OnPropertyChanged("LineAngleScreen");
            }
        }

        public double LineLength
        {
            get
            {
                return _lineLength;
            }
            set
            {
                _lineLength = value;
                if (sentByOther)
                {
                    LineLengthScreen = _lineLength.ToString();
                }
                OnPropertyChanged("LineLength");
            }
        }

        /// <summary>
        /// A length edit keeps the current angle and moves the end point along it.
        /// </summary>
        public string LineLengthScreen
        {
            get
            {
                string[] vs = _lineLengthScreen.Split('.');
                string val = vs[0] + "." + vs[1].Substring(0, DecimalAccuracy);

                return val;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] vals = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));

                    if (vals[0] == 1)//error found from user
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _lineLengthScreen = vals[1].ToString();

                    if (!changed)
                    {
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing)
                        {
                            if (!sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineLengthScreen", _lineLength, UID);
                            }
                        }

                        // The angle is read through the LineAngleScreen getter, so it is already
                        // truncated to DecimalAccuracy digits before the end point is projected.
                        double angle = Geometry.Radians(System.Convert.ToDouble(LineAngleScreen));
                        double length = System.Convert.ToDouble(_lineLengthScreen);
                        double x = currX + length * System.Math.Cos(angle);
                        LineEndXScreen = x.ToString();
                        double y = currY + length * System.Math.Sin(angle);
                        LineEndYScreen = y.ToString();
                        changed = false;
                    }

                    if (!sentByOther)
                    {
                        LineLength = System.Convert.ToDouble(_lineLengthScreen);
                    }
                    _lineLengthScreen = string.Format("{0:0.0000}", _lineLength);
                    OnPropertyChanged("LineLengthScreen");
                    return;
                }

                if (!double.TryParse(value, out _))
                {
                    RYOMessageBox msgBox = new RYOMessageBox("The value for Length must be a number.");
                    msgBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _lineLengthScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    if (!MainWindow.checking && !UndoRedo.undoing)
                    {
                        if (!sentByOther)
                        {
                            MainWindow.editor.SaveLineState("LineLengthScreen", _lineLength, UID);
                        }
                    }

                    // Same projection as the expression branch. With angle 90 and length 10 from
                    // (0,0), the end X is a tiny non-zero value that the four-decimal format shows
                    // as 0.0000.
                    double angle = Geometry.Radians(System.Convert.ToDouble(LineAngleScreen));
                    double length = System.Convert.ToDouble(_lineLengthScreen);
                    double x = currX + length * System.Math.Cos(angle);
                    LineEndXScreen = x.ToString();
                    double y = currY + length * System.Math.Sin(angle);
                    LineEndYScreen = y.ToString();
                    changed = false;
                }

                if (!sentByOther)
                {
                    LineLength = System.Convert.ToDouble(_lineLengthScreen);
                }
                _lineLengthScreen = string.Format("{0:0.0000}", _lineLength);
                OnPropertyChanged("LineLengthScreen");
            }
        }

        public double LineConnectRadius
        {
            get
            {
                return _lineConnectRadius;
            }
            set
            {
                _lineConnectRadius = value;
                if (sentByOther)
                {
                    LineConnectRadiusScreen = _lineConnectRadius.ToString();
                }
                OnPropertyChanged("LineConnectRadius");
            }
        }

        /// <summary>
        /// Connect radius affects no other field, so it needs no changed guard; only the undo entry
        /// and the commit remain.
        /// </summary>
        public string LineConnectRadiusScreen
        {
            get
            {
                string[] vs = _lineConnectRadiusScreen.Split('.');
                string val = vs[0] + "." + vs[1].Substring(0, DecimalAccuracy);

                return val;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();
                if (chars[0] == '=')
                {
                    double[] vals = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));

                    if (vals[0] == 1)//error found from user
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // The evaluated value is stored as text, and the undo entry still holds the
                    // radius from before the edit.
                    _lineConnectRadiusScreen = vals[1].ToString();

                    if (!MainWindow.checking)
                    {
                        if (!UndoRedo.undoing)
                        {
                            if (!sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineConnectRadiusScreen", _lineConnectRadius, UID);
                            }
                        }
                    }

                    if (!sentByOther)
                    {
                        LineConnectRadius = System.Convert.ToDouble(_lineConnectRadiusScreen);
                    }
                    _lineConnectRadiusScreen = string.Format("{0:0.0000}", _lineConnectRadius);
                    OnPropertyChanged("LineConnectRadiusScreen");
                    return;
                }

                if (!double.TryParse(value, out _))
                {
                    RYOMessageBox msgBox = new RYOMessageBox("The value for Connect Radius must be a number.");
                    msgBox.ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _lineConnectRadiusScreen = value.Trim(' ');
                if (!MainWindow.checking)
                {
                    if (!UndoRedo.undoing)
                    {
                        if (!sentByOther)
                        {
                            MainWindow.editor.SaveLineState("LineConnectRadiusScreen", _lineConnectRadius, UID);
                        }
                    }
                }

                // As in the other setters, the double is committed only for typed input.
                if (!sentByOther)
                {
                    LineConnectRadius = System.Convert.ToDouble(_lineConnectRadiusScreen);
                }
                _lineConnectRadiusScreen = string.Format("{0:0.0000}", _lineConnectRadius);
                OnPropertyChanged("LineConnectRadiusScreen");
            }
        }

        public System.Windows.Visibility RotaryAxisVis
        {
            get
            {
                return _rotaryAxisVis;
            }
            set
            {
                _rotaryAxisVis = value;
                OnPropertyChanged("RotaryAxisVis");
            }
        }

        public System.Windows.Visibility XIncVis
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

        public System.Windows.Visibility YIncVis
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

        public System.Windows.Visibility AIncVis
        {
            get
            {
                return _aIncVis;
            }
            set
            {
                _aIncVis = value;
                OnPropertyChanged("AIncVis");
            }
        }

        /// <summary>
        /// The Inc flags raise no change notification. The matching visibility properties, set
        /// alongside them, carry the change to the view.
        /// </summary>
        public bool XInc { get; set; }
        public bool YInc { get; set; }
        public bool AInc { get; set; }



        /// <summary>
        /// Re-applies the stored X through its screen setter with undoing set, so angle and length
        /// are refreshed from the current end point without adding an undo entry.
        /// </summary>
        public void CheckValues()
        {
            UndoRedo.undoing = true;
            LineEndXScreen = _lineEndX.ToString();
            UndoRedo.undoing = false;
        }

        /// <summary>
        /// Reacts to two message names; every other message is ignored.
        /// </summary>
        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            //This makes sure that the RotaryAxisInfo UserControl is set to the correct visibility.
            if (e.PropertyName.Equals("LineLoaded"))
            {
                if (MainWindow.mainWindow.Context.RightSelectedViewModel != this)
                {
                    //the menu loaded is another one: this one is no longer shown and lets go of the messenger
                    simpleMessenger.MessageValueChanged -= OnSimpleMessengerValueChanged;
                }
                else if (RotaryAxisVis == System.Windows.Visibility.Visible)
                {
                    // Tells listeners which rotary state to show for the selected line menu.
                    simpleMessenger.RaiseMessageValueChanged("LineRotaryAxis");
                }
                else
                {
                    simpleMessenger.RaiseMessageValueChanged("NoLineRotaryAxis");
                }
            }


            // Only the first binding change for this instance raises LineFocus, guarded by
            // newViewModel.
            if (e.PropertyName.Equals("LineEndXScreenBindingChanged"))
            {
                if (newViewModel)
                {
                    newViewModel = false;
                    simpleMessenger.RaiseMessageValueChanged("LineFocus");
                }
            }
        }

        /// <summary>
        /// Flips the Inc flag and its indicator together for the input that last had focus, chosen
        /// by the element's Name. Names outside the cases change nothing.
        /// </summary>
        public void AbsInc()
        {
            switch ((((System.Windows.FrameworkElement)App.LastFocusedElement).Name))
            {
                case ("LineEndXScreen"):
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
                    break;
                case ("LineEndYScreen"):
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
                    break;
                // All four rotary inputs share the single AInc flag.
                case ("RotDegreesScreen"):
                case ("RotMinutesScreen"):
                case ("RotSecondsScreen"):
                case ("RotDecDegreesScreen"):
                    if (AInc)
                    {
                        AInc = false;
                        AIncVis = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        AInc = true;
                        AIncVis = System.Windows.Visibility.Visible;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the properties to the modified event's properties.
        /// </summary>
        private void SetModifiedValues(System.Collections.Generic.List<Data> data, int i, bool rotaryAxis)
        {
            // sentByOther stays true until every value is loaded, so each double setter also fills
            // its screen string and no undo entries are saved.
            sentByOther = true;

            InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');

            // An IncrementX other than 100000 is loaded as the end X and switches XInc on;
            // otherwise EndX is loaded. Y follows the same rule.
            if (data[i].IncrementX != 100000)
            {
                LineEndX = data[i].IncrementX;
                XInc = true;
                XIncVis = System.Windows.Visibility.Visible;
            }
            else
            {
                LineEndX = data[i].EndX;
            }

            if (data[i].IncrementY != 100000)
            {
                LineEndY = data[i].IncrementY;
                YInc = true;
                YIncVis = System.Windows.Visibility.Visible;
            }
            else
            {
                LineEndY = data[i].EndY;
            }
            // Angle and length are loaded after the end point. While sentByOther is set, each
            // screen setter ends by formatting its own double, so values derived on the way do not
            // replace the loaded ones.
            LineAngle = data[i].Angle;
            LineLength = data[i].Length;
            LeadInType = data[i].LeadInType;
            LeadInDir = data[i].LeadInDir;
            LeadOutType = data[i].LeadOutType;
            LeadOutDir = data[i].LeadOutDir;
            LineConnectRadius = data[i].ConnRad;
            // A stored ConnRadTo of 0 falls back to InstructionNumber plus one, so 007 gives 8.
            ConnectToEvent = (data[i].ConnRadTo == 0) ? System.Convert.ToInt32(InstructionNumber) + 1 : data[i].ConnRadTo;
            FeedrateOverridePercent = data[i].FeedrateOverridePercentage;
            LeadInLengthOrRadius = data[i].LeadInDistance;
            LeadOutLengthOrRadius = data[i].LeadOutDistance;
            KerfOff = data[i].KerfOff;
            OverCutDistance = data[i].OverCutDistance;

            // The A increment is used only when the rotary axis is on. Otherwise AInc is cleared,
            // overriding the constructor's default, and the four stored rotary values are copied
            // as they are.
            if (data[i].IncrementA != 100000 && rotaryAxis)
            {
                RotDecDegrees = data[i].IncrementA;
                CalculateRotDegreesMinutesSeconds();
                AInc = true;
                AIncVis = System.Windows.Visibility.Visible;
            }
            else
            {
                AInc = false;
                AIncVis = System.Windows.Visibility.Hidden;
                RotDegrees = data[i].RotDegrees;
                RotMinutes = data[i].RotMinutes;
                RotSeconds = data[i].RotSeconds;
                RotDecDegrees = data[i].RotDecDegrees;
            }

            GroupNumber = data[i].GroupNumber;
            UID = data[i].UID;
            // Lowered before the labels because they are not data values to mirror.
            sentByOther = false;

            // Labels change only for Arc lead types; other types keep their current labels.
            if (data[i].LeadInType == Constants.LeadType.Arc)
            {
                LeadInLabel = "Lead-In Radius";
            }

            if (data[i].LeadOutType == Constants.LeadType.Arc)
            {
                LeadOutLabel = "Lead-Out Radius";
            }
        }

        /// <summary>
        /// Works on a new list, so the caller's list keeps its order and the returned list must be
        /// used in its place. The built line's UID is kept on this view model.
        /// </summary>
        public System.Collections.Generic.List<Data> AddToGraph(System.Collections.Generic.List<Data> data, int currEvent)
        {
            System.Collections.Generic.List<Data> holdData = System.Linq.Enumerable.ToList(data);
            Data d = AddData.AddLineData(holdData, currEvent, null);
            UID = d.UID;
            // When not modifying, the line is inserted after the current event if inserting from
            // the header (currEvent 3 puts it at index 4), or else at currEvent. When modifying,
            // it replaces the event at currEvent.
            if (!MainWindow.modifyClicked)
            {
                if (MainWindow.insertingFromHeader)
                {
                    holdData.Insert(currEvent + 1, d);
                }
                else
                {
                    holdData.Insert(currEvent, d);
                }
            }
            else
            {
                holdData[currEvent] = d;
            }
            return holdData;
        }
    }
}
