/*
 * Holds the inputs and results of a line-and-circle intersection form. Each circle and line value
 * arrives as text through a ...Screen property and is either parsed as a number or, after a
 * leading '=', evaluated as an expression; it is then stored both as text and as a double. A
 * per-input asterisk property records that the user has supplied that value. Every accepted entry
 * calls TryCalculations, which builds a line from two points or from one point plus an angle, and
 * a circle from centre and radius, once the matching asterisks are set. When both exist,
 * CheckForIntersections writes up to two points as four-decimal text and sets UserMessage when a
 * point's X falls outside the segment's X range or nothing is found. The changed flag keeps the
 * angle that TryCalculations writes back from flagging itself or starting another calculation.
 */
using System;
using System.Windows;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Handles the interactions on the View Model Menu
    /// </summary>
    public class IntersectionLineArcMenuViewModel : MainViewModel
    {
        #region Private Members

        /// <summary>
        /// Numeric copies of the circle inputs; each starts at 100000, the same value its Screen
        /// setter restores when the input is blanked. They are written only after text is accepted,
        /// and TryCalculations reads the text fields instead, so assigning them directly changes no
        /// display and starts no calculation.
        /// </summary>
        private double _circleX = 100000;
        private double _circleY = 100000;
        private double _circleRadius = 100000;

        /// <summary>
        /// Numeric copies of the line inputs, with the same 100000 start and blank value as the
        /// circle fields.
        /// </summary>
        private double _lineX1 = 100000;
        private double _lineY1 = 100000;
        private double _lineX2 = 100000;
        private double _lineY2 = 100000;
        private double _lineAngle = 100000;

        /// <summary>
        /// Numeric intersection fields start at 100000; CheckForIntersections writes its results to
        /// the Screen strings, not to these.
        /// </summary>
        private double _intersection1X = 100000;
        private double _intersection1Y = 100000;
        private double _intersection2X = 100000;
        private double _intersection2Y = 100000;


        /// <summary>
        /// Display text for each circle input. "UNKNOWN" means no value; an accepted entry is kept
        /// as "0.0000"-formatted text so the getter can split it at the decimal point and cut the
        /// fraction.
        /// </summary>
        private string _circleXScreen = "UNKNOWN";
        private string _circleYScreen = "UNKNOWN";
        private string _circleRadiusScreen = "UNKNOWN";

        /// <summary>
        /// Display text for the line inputs, following the same "UNKNOWN" and four-decimal rules as
        /// the circle text.
        /// </summary>
        private string _lineX1Screen = "UNKNOWN";
        private string _lineY1Screen = "UNKNOWN";
        private string _lineX2Screen = "UNKNOWN";
        private string _lineY2Screen = "UNKNOWN";
        private string _lineAngleScreen = "UNKNOWN";

        /// <summary>
        /// Result text, written only by CheckForIntersections and ClearAll; unlike the inputs,
        /// their setters store whatever text they are given.
        /// </summary>
        private string _intersection1XScreen = "UNKNOWN";
        private string _intersection1YScreen = "UNKNOWN";
        private string _intersection2XScreen = "UNKNOWN";
        private string _intersection2YScreen = "UNKNOWN";

        /// <summary>
        /// Status line for the last intersection check: empty, an outside-segment warning, or a
        /// no-intersection notice. ClearAll does not reset it.
        /// </summary>
        private string _userMessage = "";


        /// <summary>
        /// Input flags: "*" once the user has supplied the matching value, "" when it is blank.
        /// TryCalculations builds the line and circle only from inputs flagged "*", so a value the
        /// code computes itself, such as the angle derived from two points, is not counted as
        /// supplied.
        /// </summary>
        private string _circleXAstScreen = "";
        private string _circleYAstScreen = "";
        private string _circleRadiusAstScreen = "";

        private string _lineX1AstScreen = "";
        private string _lineY1AstScreen = "";
        private string _lineX2AstScreen = "";
        private string _lineY2AstScreen = "";
        private string _lineAngleAstScreen = "";

        /// <summary>
        /// Re-entry guard around TryCalculations. While it is true, a Screen setter still stores
        /// and formats its value but neither sets its flag nor starts another calculation. This is
        /// how the angle that TryCalculations writes into LineAngleScreen avoids recursion and
        /// stays unflagged.
        /// </summary>
        bool changed = false;

        #endregion

        #region Constructor
        /// <summary>
        /// Takes the three centroid colours and DivLines from the given view model; every input
        /// starts blank and unflagged through the field initialisers.
        /// </summary>
        public IntersectionLineArcMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;
            DivLines = context.DivLines;
        }
        #endregion //Constructor

        #region Properties
        /// <summary>
        /// Plain notifying property. CircleXScreen writes it after validation, and setting it
        /// directly neither updates the text nor recalculates.
        /// </summary>
        public double CircleX
        {
            get
            {
                return _circleX;
            }
            set
            {
                _circleX = value;
                OnPropertyChanged("CircleX");
            }
        }

        public double CircleY
        {
            get
            {
                return _circleY;
            }
            set
            {
                _circleY = value;
                OnPropertyChanged("CircleY");
            }
        }

        /// <summary>
        /// No range check is made here or in CircleRadiusScreen, so a zero or negative radius is
        /// accepted and reaches the circle built in TryCalculations.
        /// </summary>
        public double CircleRadius
        {
            get
            {
                return _circleRadius;
            }
            set
            {
                _circleRadius = value;
                OnPropertyChanged("CircleRadius");
            }
        }


        public double LineX1
        {
            get
            {
                return _lineX1;
            }
            set
            {
                _lineX1 = value;
                OnPropertyChanged("LineX1");
            }
        }

        public double LineY1
        {
            get
            {
                return _lineY1;
            }
            set
            {
                _lineY1 = value;
                OnPropertyChanged("LineY1");
            }
        }

        public double LineX2
        {
            get
            {
                return _lineX2;
            }
            set
            {
                _lineX2 = value;
                OnPropertyChanged("LineX2");
            }
        }

        public double LineY2
        {
            get
            {
                return _lineY2;
            }
            set
            {
                _lineY2 = value;
                OnPropertyChanged("LineY2");
            }
        }

        /// <summary>
        /// Written both for a user-entered angle and for the angle TryCalculations derives from two
        /// points, since both go through LineAngleScreen.
        /// </summary>
        public double LineAngle
        {
            get
            {
                return _lineAngle;
            }
            set
            {
                _lineAngle = value;
                OnPropertyChanged("LineAngle");
            }
        }


        public double Intersection1X
        {
            get
            {
                return _intersection1X;
            }
            set
            {
                _intersection1X = value;
                OnPropertyChanged("Intersection1X");
            }
        }

        public double Intersection1Y
        {
            get
            {
                return _intersection1Y;
            }
            set
            {
                _intersection1Y = value;
                OnPropertyChanged("Intersection1Y");
            }
        }

        public double Intersection2X
        {
            get
            {
                return _intersection2X;
            }
            set
            {
                _intersection2X = value;
                OnPropertyChanged("Intersection2X");
            }
        }

        public double Intersection2Y
        {
            get
            {
                return _intersection2Y;
            }
            set
            {
                _intersection2Y = value;
                OnPropertyChanged("Intersection2Y");
            }
        }

        /// <summary>
        /// Text binding for the circle centre X. Input is a number, an expression after a leading
        /// '=', or blank. An accepted value is stored as text, flagged, fed to TryCalculations, and
        /// only then copied to CircleX and reformatted to four decimals.
        /// </summary>
        public string CircleXScreen
        {
            get
            {
                // The blank marker has no decimal point to split at, so it is returned unchanged.
                if (_circleXScreen.Equals("UNKNOWN")) return _circleXScreen;

                // Truncates rather than rounds: stored text "12.3456" with DecimalAccuracy 2 gives
                // "12.34". Substring throws if DecimalAccuracy exceeds the four digits the setter
                // stores.
                string[] screenVals = _circleXScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                // The branch tests below use the helper's result, so any input the helper turns
                // into "UNKNOWN" takes the blanking path.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                // Only the first character is inspected, to detect the leading '=' that selects
                // expression evaluation.
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    // Blanking clears the flag and resets CircleX to 100000 but does not call
                    // TryCalculations. Intersection text from an earlier calculation therefore
                    // stays on screen.
                    _circleXScreen = value;
                    CircleXAstScreen = "";
                    CircleX = 100000;
                    OnPropertyChanged("CircleXScreen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    // Everything after the '=' is evaluated. The code reads element 0 as an error
                    // flag, where 1 means invalid, and element 1 as the value.
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        // On a bad expression nothing is stored: the text, flag and number keep
                        // their previous values, and MainWindow.isNumberIssue is set.
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        // Stored first as the evaluator's plain ToString text; it is reformatted
                        // after TryCalculations has run.
                        _circleXScreen = mathOutput[1].ToString();

                        // Only the outermost setter call flags the input and recalculates; see
                        // changed.
                        if (!changed)
                        {
                            changed = true;
                            // The flag must be set before TryCalculations, which only uses inputs
                            // flagged "*". The first accepted entry of a field is what makes it
                            // count.
                            CircleXAstScreen = "*";
                            TryCalculations();
                            // Reset so the next user edit flags and recalculates again.
                            changed = false;
                        }
                        // CircleX is assigned only after the calculation, so TryCalculations never
                        // depends on it.
                        CircleX = Convert.ToDouble(_circleXScreen);
                        // Reformats to four decimals; for example, "3.5" becomes "3.5000", so the
                        // getter's split and Substring find digits to cut.
                        _circleXScreen = string.Format("{0:0.0000}",_circleX);
                        OnPropertyChanged("CircleXScreen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        // Same failure handling as the expression path: the previous text, flag
                        // and number are kept.
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Only spaces are trimmed; TryParse has already accepted the text as a whole.
                    _circleXScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        CircleXAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CircleX = Convert.ToDouble(_circleXScreen);
                    _circleXScreen = string.Format("{0:0.0000}", _circleX);
                    OnPropertyChanged("CircleXScreen");
                }
            }
        }

        /// <summary>
        /// Same flow as CircleXScreen, applied to the centre Y and writing CircleY and
        /// CircleYAstScreen.
        /// </summary>
        public string CircleYScreen
        {
            get
            {
                if (_circleYScreen.Equals("UNKNOWN")) return _circleYScreen;

                string[] screenVals = _circleYScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    _circleYScreen = value;
                    CircleYAstScreen = "";
                    // Resetting Y alone is enough to stop later calculations from building the
                    // circle until Y is entered again.
                    CircleY = 100000;
                    OnPropertyChanged("CircleYScreen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _circleYScreen = mathOutput[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            // Flagging Y can complete the circle. With X and radius already
                            // flagged and the line ready, this call is the one that reaches
                            // CheckForIntersections.
                            CircleYAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        CircleY = Convert.ToDouble(_circleYScreen);
                        _circleYScreen = string.Format("{0:0.0000}", _circleY);
                        OnPropertyChanged("CircleYScreen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circleYScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        CircleYAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CircleY = Convert.ToDouble(_circleYScreen);
                    _circleYScreen = string.Format("{0:0.0000}", _circleY);
                    OnPropertyChanged("CircleYScreen");
                }
            }
        }

        /// <summary>
        /// Same flow for the radius. Any parseable or evaluable number is flagged and used to build
        /// the circle, whatever its sign.
        /// </summary>
        public string CircleRadiusScreen
        {
            get
            {
                if (_circleRadiusScreen.Equals("UNKNOWN")) return _circleRadiusScreen;

                string[] screenVals = _circleRadiusScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    _circleRadiusScreen = value;
                    CircleRadiusAstScreen = "";
                    CircleRadius = 100000;
                    OnPropertyChanged("CircleRadiusScreen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _circleRadiusScreen = mathOutput[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            // The radius flag is the third circle condition in TryCalculations;
                            // without it no circle is built.
                            CircleRadiusAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        CircleRadius = Convert.ToDouble(_circleRadiusScreen);
                        _circleRadiusScreen = string.Format("{0:0.0000}", _circleRadius);
                        OnPropertyChanged("CircleRadiusScreen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circleRadiusScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        CircleRadiusAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CircleRadius = Convert.ToDouble(_circleRadiusScreen);
                    _circleRadiusScreen = string.Format("{0:0.0000}", _circleRadius);
                    OnPropertyChanged("CircleRadiusScreen");
                }
            }
        }


        /// <summary>
        /// Same flow for the X of the first line point.
        /// </summary>
        public string LineX1Screen
        {
            get
            {
                if (_lineX1Screen.Equals("UNKNOWN")) return _lineX1Screen;

                string[] screenVals = _lineX1Screen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    _lineX1Screen = value;
                    LineX1AstScreen = "";
                    LineX1 = 100000;
                    OnPropertyChanged("LineX1Screen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _lineX1Screen = mathOutput[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            LineX1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineX1 = Convert.ToDouble(_lineX1Screen);
                        _lineX1Screen = string.Format("{0:0.0000}", _lineX1);
                        OnPropertyChanged("LineX1Screen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _lineX1Screen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        // With LineY1 also flagged, this point together with either both
                        // LineX2/LineY2 or LineAngle completes a line.
                        LineX1AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineX1 = Convert.ToDouble(_lineX1Screen);
                    _lineX1Screen = string.Format("{0:0.0000}", _lineX1);
                    OnPropertyChanged("LineX1Screen");
                }
            }
        }

        /// <summary>
        /// Same flow for the Y of the first line point.
        /// </summary>
        public string LineY1Screen
        {
            get
            {
                if (_lineY1Screen.Equals("UNKNOWN")) return _lineY1Screen;

                string[] screenVals = _lineY1Screen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    _lineY1Screen = value;
                    LineY1AstScreen = "";
                    LineY1 = 100000;
                    OnPropertyChanged("LineY1Screen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _lineY1Screen = mathOutput[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            LineY1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineY1 = Convert.ToDouble(_lineY1Screen);
                        _lineY1Screen = string.Format("{0:0.0000}", _lineY1);
                        OnPropertyChanged("LineY1Screen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _lineY1Screen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        // Blanking this flag later drops both line cases that start from the first
                        // point.
                        LineY1AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineY1 = Convert.ToDouble(_lineY1Screen);
                    _lineY1Screen = string.Format("{0:0.0000}", _lineY1);
                    OnPropertyChanged("LineY1Screen");
                }
            }
        }

        /// <summary>
        /// Same flow for the X of the second line point.
        /// </summary>
        public string LineX2Screen
        {
            get
            {
                if (_lineX2Screen.Equals("UNKNOWN")) return _lineX2Screen;

                string[] screenVals = _lineX2Screen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    _lineX2Screen = value;
                    LineX2AstScreen = "";
                    LineX2 = 100000;
                    OnPropertyChanged("LineX2Screen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _lineX2Screen = mathOutput[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            LineX2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineX2 = Convert.ToDouble(_lineX2Screen);
                        _lineX2Screen = string.Format("{0:0.0000}", _lineX2);
                        OnPropertyChanged("LineX2Screen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _lineX2Screen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        // Once both end points are flagged, TryCalculations uses the two-point
                        // case. An angle entered earlier is overwritten with the computed one,
                        // while its own flag stays "*".
                        LineX2AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineX2 = Convert.ToDouble(_lineX2Screen);
                    _lineX2Screen = string.Format("{0:0.0000}", _lineX2);
                    OnPropertyChanged("LineX2Screen");
                }
            }
        }

        /// <summary>
        /// Same flow for the Y of the second line point.
        /// </summary>
        public string LineY2Screen
        {
            get
            {
                if (_lineY2Screen.Equals("UNKNOWN")) return _lineY2Screen;

                string[] screenVals = _lineY2Screen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    _lineY2Screen = value;
                    LineY2AstScreen = "";
                    LineY2 = 100000;
                    OnPropertyChanged("LineY2Screen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _lineY2Screen = mathOutput[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            LineY2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineY2 = Convert.ToDouble(_lineY2Screen);
                        _lineY2Screen = string.Format("{0:0.0000}", _lineY2);
                        OnPropertyChanged("LineY2Screen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _lineY2Screen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        // With LineX2 and LineAngle flagged but the first point incomplete, this
                        // flag enables the case that builds the line backwards from the second
                        // point.
                        LineY2AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineY2 = Convert.ToDouble(_lineY2Screen);
                    _lineY2Screen = string.Format("{0:0.0000}", _lineY2);
                    OnPropertyChanged("LineY2Screen");
                }
            }
        }

        /// <summary>
        /// Same flow for the line angle. This property is also written by TryCalculations when both
        /// end points are flagged. That write happens while changed is true, so it updates the text
        /// and LineAngle without touching LineAngleAstScreen or starting another calculation.
        /// </summary>
        public string LineAngleScreen
        {
            get
            {
                if (_lineAngleScreen.Equals("UNKNOWN")) return _lineAngleScreen;

                string[] screenVals = _lineAngleScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] userInput = value.ToCharArray();

                //If we are blanking out the value,
                if (value.Equals("UNKNOWN"))
                {
                    _lineAngleScreen = value;
                    LineAngleAstScreen = "";
                    LineAngle = 100000;
                    OnPropertyChanged("LineAngleScreen");
                }

                //Otherwise if the user is going to math things out for us
                else if (userInput[0] == '=')//See if we need to math the value out
                {
                    double[] mathOutput = TextMathEval.Evaluate(value.Substring(1, userInput.Length - 1));
                    if (mathOutput[0] == 1)//See if we entered an invalid value
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _lineAngleScreen = mathOutput[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            LineAngleAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineAngle = Convert.ToDouble(_lineAngleScreen);
                        // A computed angle arrives as a double's ToString text and is stored
                        // formatted; for example, "45" is kept as "45.0000".
                        _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                        OnPropertyChanged("LineAngleScreen");
                    }
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number", 0);
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // For a computed angle the text passes the same TryParse check as user input
                    // before it is stored.
                    _lineAngleScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        LineAngleAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineAngle = Convert.ToDouble(_lineAngleScreen);
                    _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                    OnPropertyChanged("LineAngleScreen");
                }
            }
        }


        /// <summary>
        /// Result text with no validation. CheckForIntersections passes "0.0000"-formatted text or
        /// "UNKNOWN", which the getter shortens or returns unchanged.
        /// </summary>
        public string Intersection1XScreen
        {
            get
            {
                if (_intersection1XScreen.Equals("UNKNOWN")) return _intersection1XScreen;

                string[] screenVals = _intersection1XScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                _intersection1XScreen = value;
                OnPropertyChanged("Intersection1XScreen");
            }
        }

        public string Intersection1YScreen
        {
            get
            {
                if (_intersection1YScreen.Equals("UNKNOWN")) return _intersection1YScreen;

                string[] screenVals = _intersection1YScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                _intersection1YScreen = value;
                OnPropertyChanged("Intersection1YScreen");
            }
        }

        public string Intersection2XScreen
        {
            get
            {
                if (_intersection2XScreen.Equals("UNKNOWN")) return _intersection2XScreen;

                string[] screenVals = _intersection2XScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                _intersection2XScreen = value;
                OnPropertyChanged("Intersection2XScreen");
            }
        }

        public string Intersection2YScreen
        {
            get
            {
                if (_intersection2YScreen.Equals("UNKNOWN")) return _intersection2YScreen;

                string[] screenVals = _intersection2YScreen.Split('.');
                return screenVals[0] + "." + screenVals[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                _intersection2YScreen = value;
                OnPropertyChanged("Intersection2YScreen");
            }
        }


        /// <summary>
        /// Written by CheckForIntersections at the start of each check and again when it has
        /// something to report.
        /// </summary>
        public string UserMessage
        {
            get
            {
                return _userMessage;
            }
            set
            {
                _userMessage = value;
                OnPropertyChanged("UserMessage");
            }
        }


        /// <summary>
        /// The flag properties raise change notifications, while TryCalculations reads the backing
        /// fields directly.
        /// </summary>
        public string CircleXAstScreen
        {
            get
            {
                return _circleXAstScreen;
            }
            set
            {
                _circleXAstScreen = value;

                OnPropertyChanged("CircleXAstScreen");
            }
        }

        public string CircleYAstScreen
        {
            get
            {
                return _circleYAstScreen;
            }
            set
            {
                _circleYAstScreen = value;

                OnPropertyChanged("CircleYAstScreen");
            }
        }

        public string CircleRadiusAstScreen
        {
            get
            {
                return _circleRadiusAstScreen;
            }
            set
            {
                _circleRadiusAstScreen = value;

                OnPropertyChanged("CircleRadiusAstScreen");
            }
        }

        public string LineX1AstScreen
        {
            get
            {
                return _lineX1AstScreen;
            }
            set
            {
                _lineX1AstScreen = value;

                OnPropertyChanged("LineX1AstScreen");
            }
        }

        public string LineY1AstScreen
        {
            get
            {
                return _lineY1AstScreen;
            }
            set
            {
                _lineY1AstScreen = value;

                OnPropertyChanged("LineY1AstScreen");
            }
        }

        public string LineX2AstScreen
        {
            get
            {
                return _lineX2AstScreen;
            }
            set
            {
                _lineX2AstScreen = value;

                OnPropertyChanged("LineX2AstScreen");
            }
        }

        public string LineY2AstScreen
        {
            get
            {
                return _lineY2AstScreen;
            }
            set
            {
                _lineY2AstScreen = value;

                OnPropertyChanged("LineY2AstScreen");
            }
        }

        public string LineAngleAstScreen
        {
            get
            {
                return _lineAngleAstScreen;
            }
            set
            {
                _lineAngleAstScreen = value;

                OnPropertyChanged("LineAngleAstScreen");
            }
        }
        #endregion

        /// <summary>
        /// Blanks every input and result. Each input's "UNKNOWN" branch also resets its number to
        /// 100000 and clears its flag without recalculating; the result setters only store the
        /// text. UserMessage and changed are not touched.
        /// </summary>
        public void ClearAll()
        {
            CircleXScreen = "UNKNOWN";
            CircleYScreen = "UNKNOWN";
            CircleRadiusScreen = "UNKNOWN";

            LineX1Screen = "UNKNOWN";
            LineY1Screen = "UNKNOWN";
            LineX2Screen = "UNKNOWN";
            LineY2Screen = "UNKNOWN";
            LineAngleScreen = "UNKNOWN";

            // Results must be blanked directly because no calculation runs during ClearAll.
            Intersection1XScreen = "UNKNOWN";
            Intersection1YScreen = "UNKNOWN";
            Intersection2XScreen = "UNKNOWN";
            Intersection2YScreen = "UNKNOWN";

            // The flags are cleared once more here; the input setters' blanking branch has already
            // done the same.
            CircleXAstScreen = "";
            CircleYAstScreen = "";
            CircleRadiusAstScreen = "";

            LineX1AstScreen = "";
            LineY1AstScreen = "";
            LineX2AstScreen = "";
            LineY2AstScreen = "";
            LineAngleAstScreen = "";
        }


        public void TryCalculations()
        {
            bool isLineReady = false;
            bool isCircleReady = false;

            Geometry.Line2D line = new Geometry.Line2D();
            // The two-point case is tested first, so when both points and an angle are all
            // flagged, the points win and the angle is recomputed from them.
            if (_lineX1AstScreen == "*" && _lineY1AstScreen == "*" && _lineX2AstScreen == "*" && _lineY2AstScreen == "*")
            {
                // we have all we need to create line

                Point p1 = new Point(Convert.ToDouble(_lineX1Screen), Convert.ToDouble(_lineY1Screen));
                // When called from a Screen setter, changed is already true, so the angle written
                // next replaces the angle text without flagging it or re-entering this method.
                Point p2 = new Point(Convert.ToDouble(_lineX2Screen), Convert.ToDouble(_lineY2Screen));

                // update angle
                LineAngleScreen = Geometry.Angle(1, p1, p2).ToString();

                // create line
                line.p1 = p1;
                line.p2 = p2;

                // Any one of the three cases sets this; if none matches, the default Line2D is
                // never used.
                isLineReady = true;
            }
            else if (_lineX1AstScreen == "*" && _lineY1AstScreen == "*" && _lineAngleAstScreen == "*")
            {
                // we have point + angle

                Point p1 = new Point(Convert.ToDouble(_lineX1Screen), Convert.ToDouble(_lineY1Screen));
                // The angle text is whichever value was written last: the user's entry or an angle
                // computed earlier from two points.
                double angle = Convert.ToDouble(_lineAngleScreen);
                // A helper point on the horizontal through p1, at X 100000, is passed with p1 and
                // the angle to TG_RotatePoint to produce the second end point. If p1.X itself
                // exceeds 100000, the helper lies to its left.
                Point p2 = new Point(100000, p1.Y);

                // calculate point 2
                p2 = Geometry.TG_RotatePoint(angle, p1, p2);

                // create line
                line.p1 = p1;
                line.p2 = p2;

                isLineReady = true;
            }
            else if (_lineX2AstScreen == "*" && _lineY2AstScreen == "*" && _lineAngleAstScreen == "*")
            {
                // we have point + angle

                Point p2 = new Point(Convert.ToDouble(_lineX2Screen), Convert.ToDouble(_lineY2Screen));
                // This is the mirror case, built from the end point when the start point is not
                // fully flagged.
                double angle = Convert.ToDouble(_lineAngleScreen);
                // This helper sits at X -100000 on the horizontal through p2, and the rotated
                // result becomes p1, so the line keeps its p1-to-p2 order.
                Point p1 = new Point(-100000, p2.Y);

                // calculate point 1
                p1 = Geometry.TG_RotatePoint(angle, p2, p1);

                // create line
                line.p1 = p1;
                // The line's end points are assigned in the same order as in the other cases,
                // which the later X-range check in CheckForIntersections relies on.
                line.p2 = p2;

                isLineReady = true;
            }

            // The circle needs all three of its flags; unlike the line, there is no alternative
            // case.
            Geometry.Circle2D circ = new Geometry.Circle2D();
            if (_circleXAstScreen == "*" && _circleYAstScreen == "*" && _circleRadiusAstScreen == "*")
            {
                // we have all we need to create circle

                Point cp = new Point(Convert.ToDouble(_circleXScreen), Convert.ToDouble(_circleYScreen));
                double radius = Convert.ToDouble(_circleRadiusScreen);

                circ.cp = cp;
                circ.radius = radius;
                isCircleReady = true;
            }

            // Both parts must be ready; if either is missing, earlier intersection text and
            // UserMessage are left untouched.
            if (isLineReady && isCircleReady)
            {
                // now ready to check for intersections
                CheckForIntersections(line, circ);
            }
        }

        /// <summary>
        /// First tests the given line against the circle. If nothing is found, it tests a long line
        /// through line.p1 in the same direction. Results go to the four intersection texts as
        /// four-decimal strings, and UserMessage reports points outside the segment's X range or no
        /// hit at all.
        /// </summary>
        public void CheckForIntersections(Geometry.Line2D line, Geometry.Circle2D circ)
        {
            // we have both the circle and line, lets make our points data and state bool/flags to check what intersections we have
            Point[] ip = new Point[2];
            // Results are cleared first so that a case with one or zero points does not leave
            // stale second-point text.
            Intersection1XScreen = "UNKNOWN";
            Intersection1YScreen = "UNKNOWN";
            Intersection2XScreen = "UNKNOWN";
            Intersection2YScreen = "UNKNOWN";
            UserMessage = "";
            (int parallel, Point i1, Point i2) intersections = Geometry.TG_IntLineCircle(line, circ);
            // The code reads parallel as a point count: above 0 means i1 is valid, and above 1
            // means i2 is valid too.
            if (intersections.parallel > 0)
            {
                // we found intersections
                ip[0] = intersections.i1;
                // Formatted to four decimals; the getter then cuts the fraction to DecimalAccuracy
                // digits.
                Intersection1XScreen = string.Format("{0:0.0000}", ip[0].X);
                Intersection1YScreen = string.Format("{0:0.0000}", ip[0].Y);

                if (intersections.parallel > 1)
                {
                    // found second point
                    ip[1] = intersections.i2;
                    Intersection2XScreen = string.Format("{0:0.0000}", ip[1].X);
                    // Found on the line as given, so no outside-segment warning is raised on this
                    // path.
                    Intersection2YScreen = string.Format("{0:0.0000}", ip[1].Y);
                }

                // done checking now
                return;
            }

            // no intersections the first time around, so extend the line far in both directions so it goes through the circle
            Point p1 = line.p1;
            // The original end points are kept in p1 and p2 for the segment check after the retry.
            Point p2 = line.p2;

            // so we have our original line points, lo calculate angle for rotation
            double angle = Geometry.Angle(1, p1, p2);

            // create 2 points way out on the left and right
            Point pL = new Point(-100000, p1.Y);
            // Helper points at X -100000 and 100000 on the horizontal through p1; both are rotated
            // about p1 by the segment's angle, per the calls below, to form the retry line.
            Point pR = new Point( 100000, p1.Y);

            // rotate this new horizontal line
            pL = Geometry.TG_RotatePoint(angle, p1, pL);
            pR = Geometry.TG_RotatePoint(angle, p1, pR);

            // this new rorated line is our new line for testing - may have intersections now
            line.p1 = pL;
            // line is reused for the retry; p1 and p2 still hold the original ends.
            line.p2 = pR;


            // Same call and same count rules as the first attempt, now on the extended line.
            intersections = Geometry.TG_IntLineCircle(line, circ);
            if (intersections.parallel > 0)
            {
                // we found intersections
                ip[0] = intersections.i1;
                Intersection1XScreen = string.Format("{0:0.0000}", ip[0].X);
                Intersection1YScreen = string.Format("{0:0.0000}", ip[0].Y);

                // this point might be out of the line segment, lets warn the user
                if (p1.X > ip[0].X || p2.X < ip[0].X)
                {
                    // The test compares X only, with p1.X as the lower bound and p2.X as the upper
                    // bound. For p1.X 0 and p2.X 5, a point at X 7 triggers the warning, while one
                    // at X 3 does not, whatever their Y.
                    UserMessage = "At least one point found outside of given line segment.";
                }

                if (intersections.parallel > 1)
                {
                    // found second point
                    ip[1] = intersections.i2;
                    Intersection2XScreen = string.Format("{0:0.0000}", ip[1].X);
                    Intersection2YScreen = string.Format("{0:0.0000}", ip[1].Y);

                    // this point might be out of the line segment, lets warn the user
                    if (p1.X > ip[1].X || p2.X < ip[1].X)
                    {
                        // Same X-only test for the second point; either point alone is enough to
                        // set the same message.
                        UserMessage = "At least one point found outside of given line segment.";
                    }
                }

                // done checking now
                return;
            }

            // well we found nothing
            UserMessage = "No intersections found.";

        }

    }
}
