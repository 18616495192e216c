/*
 * Solves a triangle ABC whose angle at A is held at 90 degrees. It takes whatever the user knows
 * among the coordinates of A, B and C, the angles at B and C and the three side lengths, and fills
 * in the rest. Each of those values has a bound text property, a numeric mirror and an asterisk
 * flag; the text setter checks a typed number or '=' formula, marks the field '*', runs
 * TryCalculations and stores the value at four decimals. TryCalculations tries an ordered series
 * of known-value cases and writes results back through the same setters, and the shared changed
 * flag stops those nested writes from solving again or being marked as typed. FindLengthsAndAngle
 * and FindMissingLength derive sides from an angle and a side or from two sides, and ClearAll sets
 * the coordinates, the B and C angles and the lengths back to UNKNOWN.
 */
using System;
using System.Windows;
using System.Windows.Media;
using NestingLibPort;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Derives from MainViewModel, so OnPropertyChanged, DecimalAccuracy, DivLines and the centroid
    /// colors used here are inherited from that base rather than declared in this class.
    /// </summary>
    public class TriangleRightMenuViewModel:MainViewModel
    {
        /// <summary>
        /// Numeric mirrors of the text fields start at 100000, the same value each text setter
        /// writes back when its field returns to UNKNOWN; angle A alone starts at 90.
        /// TryCalculations reads the text fields, not these doubles.
        /// </summary>
        private double _aXValue = 100000;
        private double _aYValue = 100000;
        private double _aAngle = 90;

        private double _bXValue = 100000;
        private double _bYValue = 100000;
        private double _bAngle = 100000;

        private double _cXValue = 100000;
        private double _cYValue = 100000;
        private double _cAngle = 100000;

        private double _lengthAB = 100000;
        private double _lengthBC = 100000;
        private double _lengthCA = 100000;

        /// <summary>
        /// Direction angles handed to MathHelp.FindEndPoint when a point is placed from a
        /// neighbour. TryCalculations refreshes them with MHFindAngle for A to B, B to C and C to
        /// A. With the starting values, B is placed from A at 0 and C from A at 360 - 270 = 90, so
        /// the two legs start 90 apart, matching the 90 held for angle A.
        /// </summary>
        private double _secretAngA;
        private double _secretAngB;
        private double _secretAngC = 270;

        /// <summary>
        /// Re-entrancy guard: set while a typed value drives TryCalculations, so the text setters
        /// the solver calls just store their results, without starting another pass or taking an
        /// asterisk.
        /// </summary>
        private bool changed;

        /// <summary>
        /// Copies the three centroid colors, DivLines and DecimalAccuracy from the given view
        /// model. DecimalAccuracy has to be in place before any text getter runs, because it
        /// decides how many decimals those getters show.
        /// </summary>
        public TriangleRightMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;
            DivLines = context.DivLines;
            DecimalAccuracy = context.DecimalAccuracy;
        }

        #region Point A coordinates

        /// <summary>
        /// Numeric X of A; written by AXValueScreen after parsing, and setting it only raises a
        /// change notification, with no recalculation.
        /// </summary>
        public double AXValue
        {
            get { return _aXValue; }
            set
            {
                _aXValue = value;
                OnPropertyChanged("AXValue");
            }
        }

        /// <summary>
        /// Raw text for A's X: UNKNOWN, the trimmed typed text or a formula result, until the
        /// setter rewrites it at four decimals.
        /// </summary>
        private string _aXValueScreen = "UNKNOWN";

        public string AXValueScreen
        {
            get
            {
                // UNKNOWN has no fractional part to cut, so it is returned as is.
                if (_aXValueScreen.Equals("UNKNOWN"))
                    return _aXValueScreen;
                // Truncates rather than rounds: with DecimalAccuracy 2, stored 12.3456 splits into
                // 12 and 3456 and shows 12.34. This depends on the stored text having a '.'
                // followed by at least DecimalAccuracy digits, which the setter's 0.0000
                // formatting supplies.
                string[] parts = _aXValueScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0,DecimalAccuracy);
            }
            set
            {
                // Input is first passed through HelperFunctions.CheckValueEmpty with UNKNOWN as
                // the fallback, so the UNKNOWN test below sees that text.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                // Returning to UNKNOWN clears the asterisk, puts AXValue back to its starting
                // 100000 and returns before TryCalculations, so clearing a field does not
                // recalculate the others.
                if (value.Equals("UNKNOWN"))
                {
                    _aXValueScreen = value;
                    AXAstScreen = "";
                    AXValue = 100000;
                    OnPropertyChanged("AXValueScreen");
                    return;
                }
                // A leading '=' marks a formula. The rest goes to TextMathEval.Evaluate, whose
                // first element equal to 1 flags a failure and whose second element holds the
                // result.
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        // On a bad formula the dialog shows, MainWindow.isNumberIssue is raised
                        // and the previous text stays, since nothing has been stored yet.
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _aXValueScreen = answer[1].ToString();
                }
                else
                {
                    // Plain text only has to parse as a double here; it is stored with spaces
                    // trimmed and converted again further down.
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _aXValueScreen = value.Trim(' ');

                }
                // Only a top-level edit runs the solver. It marks this field '*' as typed and sets
                // the guard, so every setter TryCalculations calls finds changed set and merely
                // stores its value.
                if (!changed)
                {
                    changed = true;
                    AXAstScreen = "*";
                    // The finally clears the guard even if TryCalculations throws, so later edits
                    // still recalculate.
                    try
                    {
                        // _aXValueScreen already holds the new text at this point, so the solver
                        // works with it. The numeric value and the four-decimal text are only set
                        // afterwards.
                        TryCalculations();
                    }
                    finally
                    {
                        changed = false;
                    }
                }
                // Converts the stored text and rewrites it through the 0.0000 format; typed 5
                // becomes 5.0000, which keeps the getter's split valid.
                AXValue = Convert.ToDouble(_aXValueScreen);
                _aXValueScreen = string.Format("{0:0.0000}", _aXValue);
                OnPropertyChanged("AXValueScreen");

            }
        }

        /// <summary>
        /// Numeric Y of A; written by AYValueScreen and by nothing else in this class.
        /// </summary>
        public double AYValue
        {
            get { return _aYValue; }
            set
            {
                _aYValue = value;
                OnPropertyChanged("AYValue");
            }
        }

        private string _aYValueScreen = "UNKNOWN";

        /// <summary>
        /// Text for A's Y, following the same steps as AXValueScreen: UNKNOWN resets, '=' evaluates
        /// a formula, other text must parse, and a top-level edit marks '*' and solves before the
        /// value is stored.
        /// </summary>
        public string AYValueScreen
        {
            get
            {
                if (_aYValueScreen.Equals("UNKNOWN"))
                    return _aYValueScreen;
                string[] parts = _aYValueScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _aYValueScreen = value;
                    AYAstScreen = "";
                    AYValue = 100000;
                    OnPropertyChanged("AYValueScreen");
                    return;
                }

                // Formula input is evaluated without the leading '='; a failure leaves the old Y
                // text in place.
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _aYValueScreen = answer[1].ToString();
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _aYValueScreen = value.Trim(' ');
                }

                // Sets the guard and the asterisk before the solver, and clears the guard once
                // TryCalculations returns.
                if (!changed)
                {
                    changed = true;
                    AYAstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                // The four-decimal rewrite comes after the solver, which already read the raw
                // text.
                AYValue = Convert.ToDouble(_aYValueScreen);
                _aYValueScreen = string.Format("{0:0.0000}", _aYValue);
                OnPropertyChanged("AYValueScreen");

            }
        }

        /// <summary>
        /// Angle A is not changed anywhere in this class; every third-angle step reads its text,
        /// which stays 90.0000.
        /// </summary>
        public double AAngle
        {
            get { return _aAngle; }
            set
            {
                _aAngle = value;
                OnPropertyChanged("AAngle");
            }
        }

        /// <summary>
        /// Starts already formatted, so the getter's split finds a fractional part.
        /// </summary>
        private string _aAngleScreen = "90.0000";

        public string AAngleScreen
        {
            get
            {
                // Cuts the shown decimals to DecimalAccuracy, like the other text getters.
                string[] parts = _aAngleScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            // Stores the text as given: no parsing, no asterisk and no recalculation.
            set
            {
                _aAngleScreen = value;
                OnPropertyChanged("AAngleScreen");
            }
        }

        #endregion

        #region Point B details

        /// <summary>
        /// Numeric X of B, written by BXValueScreen.
        /// </summary>
        public double BXValue
        {
            get { return _bXValue; }
            set
            {
                _bXValue = value;
                OnPropertyChanged("BXValue");
            }
        }

        private string _bXValueScreen = "UNKNOWN";

        /// <summary>
        /// Text for B's X. When TryCalculations places B, it writes here with changed set, so a
        /// computed B gets no asterisk.
        /// </summary>
        public string BXValueScreen
        {
            get
            {
                if (_bXValueScreen.Equals("UNKNOWN"))
                    return _bXValueScreen;
                string[] parts = _bXValueScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _bXValueScreen = value;
                    BXAstScreen = "";
                    BXValue = 100000;
                    OnPropertyChanged("BXValueScreen");
                    return;
                }
                // Here the formula and typed branches each carry their own copy of the guard,
                // solver call and store, where AXValueScreen shares one tail; both routes take the
                // same steps.
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _bXValueScreen = answer[1].ToString();
                    // Marks B's X as typed. TryCalculations keeps B exactly as given only when
                    // both BXAstScreen and BYAstScreen hold '*'.
                    if (!changed)
                    {
                        changed = true;
                        BXAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    BXValue = Convert.ToDouble(_bXValueScreen);
                    _bXValueScreen = string.Format("{0:0.0000}", _bXValue);
                    OnPropertyChanged("BXValueScreen");
                    
                }
                else
                {
                    // Text that is neither UNKNOWN nor a formula must parse as a double before
                    // anything is stored.
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _bXValueScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        BXAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    // Numeric value first, then the four-decimal text, then the notification the
                    // bound view reads.
                    BXValue = Convert.ToDouble(_bXValueScreen);
                    _bXValueScreen = string.Format("{0:0.0000}", _bXValue);
                    OnPropertyChanged("BXValueScreen");
                }
            }
        }

        /// <summary>
        /// Numeric Y of B, written by BYValueScreen.
        /// </summary>
        public double BYValue
        {
            get { return _bYValue; }
            set
            {
                _bYValue = value;
                OnPropertyChanged("BYValue");
            }
        }

        private string _bYValueScreen = "UNKNOWN";

        /// <summary>
        /// Text for B's Y, with the same validation, guard and storage steps as BXValueScreen.
        /// </summary>
        public string BYValueScreen
        {
            get
            {
                if (_bYValueScreen.Equals("UNKNOWN"))
                    return _bYValueScreen;
                string[] parts = _bYValueScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _bYValueScreen = value;
                    BYAstScreen = "";
                    BYValue = 100000;
                    OnPropertyChanged("BYValueScreen");
                    return;
                }
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _bYValueScreen = answer[1].ToString();
                    // A formula result is marked '*' like typed text; both count as user input for
                    // the solver.
                    if (!changed)
                    {
                        changed = true;
                        BYAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    BYValue = Convert.ToDouble(_bYValueScreen);
                    _bYValueScreen = string.Format("{0:0.0000}", _bYValue);
                    OnPropertyChanged("BYValueScreen");
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    
                    _bYValueScreen = value.Trim(' ');
                    // Nested writes from the solver skip this block, since changed is already set.
                    if (!changed)
                    {
                        changed = true;
                        BYAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    BYValue = Convert.ToDouble(_bYValueScreen);
                    _bYValueScreen = string.Format("{0:0.0000}", _bYValue);
                    OnPropertyChanged("BYValueScreen");
                }
            }
        }

        /// <summary>
        /// Numeric angle at B, starting at 100000 like the other unknowns.
        /// </summary>
        public double BAngle
        {
            get { return _bAngle; }
            set
            {
                _bAngle = value;
                OnPropertyChanged("BAngle");
            }
        }

        private string _bAngleScreen = "UNKNOWN";

        /// <summary>
        /// Text for the angle at B. Besides the number check, plain typed values must lie strictly
        /// between 0 and 90.
        /// </summary>
        public string BAngleScreen
        {
            get
            {
                if (_bAngleScreen.Equals("UNKNOWN"))
                    return _bAngleScreen;
                string[] parts = _bAngleScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _bAngleScreen = value;
                    BAngleAstScreen = "";
                    BAngle = 100000;
                    OnPropertyChanged("BAngleScreen");
                    return;
                }
                // The formula branch stores its result without the 0 to 90 test that the plain
                // branch applies below.
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _bAngleScreen = answer[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        BAngleAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    BAngle = Convert.ToDouble(_bAngleScreen);
                    _bAngleScreen = string.Format("{0:0.0000}", _bAngle);
                    OnPropertyChanged("BAngleScreen");
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("Angle B must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // A plain value of 0 or less, or of 90 or more, is dropped silently: no
                    // dialog, no flag and nothing stored. Writes from TryCalculations also come
                    // through this branch, so a computed angle outside that range is not stored
                    // either.
                    if (Convert.ToDouble(value) >= 90 || Convert.ToDouble(value) <= 0)
                    {
                        return;
                    }

                    // With A fixed at 90, the angles at B and C share the remaining 90, which is
                    // why each must sit inside 0 to 90.
                    _bAngleScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        BAngleAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    BAngle = Convert.ToDouble(_bAngleScreen);
                    _bAngleScreen = string.Format("{0:0.0000}", _bAngle);
                    OnPropertyChanged("BAngleScreen");

                }
            }
        }

        #endregion

        #region Point C Details

        /// <summary>
        /// Numeric X of C, written by CXValueScreen.
        /// </summary>
        public double CXValue
        {
            get { return _cXValue; }
            set
            {
                _cXValue = value;
                OnPropertyChanged("CXValue");
            }
        }

        private string _cXValueScreen = "UNKNOWN";

        /// <summary>
        /// Text for C's X. The solver keeps a typed C and turns or places the other points around
        /// it when both C flags are '*'.
        /// </summary>
        public string CXValueScreen
        {
            get
            {
                if (_cXValueScreen.Equals("UNKNOWN"))
                    return _cXValueScreen;
                string[] parts = _cXValueScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _cXValueScreen = value;
                    CXAstScreen = "";
                    CXValue = 100000;
                    OnPropertyChanged("CXValueScreen");
                    return;
                }
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Formula result stored as raw text; the four-decimal rewrite follows after
                    // solving.
                    _cXValueScreen = answer[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        CXAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CXValue = Convert.ToDouble(_cXValueScreen);
                    _cXValueScreen = string.Format("{0:0.0000}", _cXValue);
                    OnPropertyChanged("CXValueScreen");
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // Typed text is trimmed of spaces before the solver reads it.
                    _cXValueScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        CXAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CXValue = Convert.ToDouble(_cXValueScreen);
                    _cXValueScreen = string.Format("{0:0.0000}", _cXValue);
                    OnPropertyChanged("CXValueScreen");
                }
            }
        }
        /// <summary>
        /// Numeric Y of C, written by CYValueScreen.
        /// </summary>
        public double CYValue
        {
            get { return _cYValue; }
            set
            {
                _cYValue = value;
                OnPropertyChanged("CYValue");
            }
        }

        private string _cYValueScreen = "UNKNOWN";

        /// <summary>
        /// Text for C's Y, following the shared text-setter steps.
        /// </summary>
        public string CYValueScreen
        {
            get
            {
                if (_cYValueScreen.Equals("UNKNOWN"))
                    return _cYValueScreen;
                string[] parts = _cYValueScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _cYValueScreen = value;
                    CYAstScreen = "";
                    CYValue = 100000;
                    OnPropertyChanged("CYValueScreen");
                    return;
                }
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Formula result for C's Y, handled like the typed branch below.
                    _cYValueScreen = answer[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        CYAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CYValue = Convert.ToDouble(_cYValueScreen);
                    _cYValueScreen = string.Format("{0:0.0000}", _cYValue);
                    OnPropertyChanged("CYValueScreen");
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // Stored before the solver runs, so TryCalculations sees C's new Y.
                    _cYValueScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        CYAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CYValue = Convert.ToDouble(_cYValueScreen);
                    _cYValueScreen = string.Format("{0:0.0000}", _cYValue);
                    OnPropertyChanged("CYValueScreen");

                }
            }
        }

        /// <summary>
        /// Numeric angle at C.
        /// </summary>
        public double CAngle
        {
            get { return _cAngle; }
            set
            {
                _cAngle = value;
                OnPropertyChanged("CAngle");
            }
        }

        private string _cAngleScreen = "UNKNOWN";

        /// <summary>
        /// Text for the angle at C, with the same open 0 to 90 limit on plain values as the angle
        /// at B.
        /// </summary>
        public string CAngleScreen
        {
            get
            {
                if (_cAngleScreen.Equals("UNKNOWN"))
                    return _cAngleScreen;
                string[] parts = _cAngleScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _cAngleScreen = value;
                    CAngleAstScreen = "";
                    CAngle = 100000;
                    OnPropertyChanged("CAngleScreen");
                    return;
                }
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // A formula value skips the range test that plain values get.
                    _cAngleScreen = answer[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        CAngleAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CAngle = Convert.ToDouble(_cAngleScreen);
                    _cAngleScreen = string.Format("{0:0.0000}", _cAngle);
                    OnPropertyChanged("CAngleScreen");

                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("Angles must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // Out-of-range plain values return without a message and leave the previous
                    // angle in place.
                    if (Convert.ToDouble(value) >= 90 || Convert.ToDouble(value) <= 0)
                    {
                        return;
                    }

                    _cAngleScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        CAngleAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CAngle = Convert.ToDouble(_cAngleScreen);
                    _cAngleScreen = string.Format("{0:0.0000}", _cAngle);
                    OnPropertyChanged("CAngleScreen");

                }
            }
        }

        #endregion

        #region Line Lengths

        /// <summary>
        /// Numeric length of side AB.
        /// </summary>
        public double LengthAB
        {
            get { return _lengthAB; }
            set
            {
                _lengthAB = value;
                OnPropertyChanged("LengthAB");
            }
        }

        private string _lengthABScreen = "UNKNOWN";

        /// <summary>
        /// Text for side AB. With A at 90, AB is one of the two sides meeting at the right angle.
        /// </summary>
        public string LengthABScreen
        {
            get
            {
                if (_lengthABScreen.Equals("UNKNOWN"))
                    return _lengthABScreen;
                string[] parts = _lengthABScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lengthABScreen = value;
                    LengthABAstScreen = "";
                    LengthAB = 100000;
                    OnPropertyChanged("LengthABScreen");
                    return;
                }
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Formula result for AB, later used by FindLengthsAndAngle or
                    // FindMissingLength.
                    _lengthABScreen = answer[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        LengthABAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LengthAB = Convert.ToDouble(_lengthABScreen);
                    _lengthABScreen = string.Format("{0:0.0000}", _lengthAB);
                    OnPropertyChanged("LengthABScreen");
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    
                    // A typed length is only checked to parse; sign and size are not tested here.
                    _lengthABScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        LengthABAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LengthAB = Convert.ToDouble(_lengthABScreen);
                    _lengthABScreen = string.Format("{0:0.0000}", _lengthAB);
                    OnPropertyChanged("LengthABScreen");
                }
            }
        }

        /// <summary>
        /// Numeric length of side BC.
        /// </summary>
        public double LengthBC
        {
            get { return _lengthBC; }
            set
            {
                _lengthBC = value;
                OnPropertyChanged("LengthBC");
            }
        }

        private string _lengthBCScreen = "UNKNOWN";

        /// <summary>
        /// Text for side BC, the side facing the 90 degree angle at A.
        /// </summary>
        public string LengthBCScreen
        {
            get
            {
                if (_lengthBCScreen.Equals("UNKNOWN"))
                    return _lengthBCScreen;
                string[] parts = _lengthBCScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lengthBCScreen = value;
                    LengthBCAstScreen = "";
                    LengthBC = 100000;
                    OnPropertyChanged("LengthBCScreen");
                    return;
                }
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Formula result for BC.
                    _lengthBCScreen = answer[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        LengthBCAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LengthBC = Convert.ToDouble(_lengthBCScreen);
                    _lengthBCScreen = string.Format("{0:0.0000}", _lengthBC);
                    OnPropertyChanged("LengthBCScreen");
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    
                    // Typed BC stored trimmed, then solved from.
                    _lengthBCScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        LengthBCAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LengthBC = Convert.ToDouble(_lengthBCScreen);
                    _lengthBCScreen = string.Format("{0:0.0000}", _lengthBC);
                    OnPropertyChanged("LengthBCScreen");
                }
            }
        }

        /// <summary>
        /// Numeric length of side CA.
        /// </summary>
        public double LengthCA
        {
            get { return _lengthCA; }
            set
            {
                _lengthCA = value;
                OnPropertyChanged("LengthCA");
            }
        }

        private string _lengthCAScreen = "UNKNOWN";

        /// <summary>
        /// Text for side CA, the other side meeting at A.
        /// </summary>
        public string LengthCAScreen
        {
            get
            {
                if (_lengthCAScreen.Equals("UNKNOWN"))
                    return _lengthCAScreen;
                string[] parts = _lengthCAScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lengthCAScreen = value;
                    LengthCAAstScreen = "";
                    LengthCA = 100000;
                    OnPropertyChanged("LengthCAScreen");
                    return;
                }
                if (chars[0] == '=')
                {
                    double[] answer = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (answer[0].Equals(1))
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Formula result for CA.
                    _lengthCAScreen = answer[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        LengthCAAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LengthCA = Convert.ToDouble(_lengthCAScreen);
                    _lengthCAScreen = string.Format("{0:0.0000}", _lengthCA);
                    OnPropertyChanged("LengthCAScreen");
                }
                else
                {
                    if (!double.TryParse(value, out _))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // Typed CA stored trimmed, then solved from.
                    _lengthCAScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        LengthCAAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LengthCA = Convert.ToDouble(_lengthCAScreen);
                    _lengthCAScreen = string.Format("{0:0.0000}", _lengthCA);
                    OnPropertyChanged("LengthCAScreen");

                }
            }
        }
        #endregion

        #region Formatting

        /// <summary>
        /// Asterisk flags: '*' means the user entered the value, and an empty string means it is
        /// unknown or was computed. The view shows them next to each field, and TryCalculations
        /// reads the X and Y pairs to decide whether a point is kept as given.
        /// </summary>
        private string _aXAstScreen = "";

        public string AXAstScreen
        {
            get { return _aXAstScreen; }
            set
            {
                _aXAstScreen = value;
                OnPropertyChanged("AXAstScreen");
            }
        }

        private string _aYAstScreen = "";

        public string AYAstScreen
        {
            get { return _aYAstScreen; }
            set
            {
                _aYAstScreen = value;
                OnPropertyChanged("AYAstScreen");
            }
        }

        private string _bXAstScreen = "";

        public string BXAstScreen
        {
            get { return _bXAstScreen; }
            set
            {
                _bXAstScreen = value;
                OnPropertyChanged("BXAstScreen");
            }
        }

        private string _bYAstScreen = "";

        public string BYAstScreen
        {
            get { return _bYAstScreen; }
            set
            {
                _bYAstScreen = value;
                OnPropertyChanged("BYAstScreen");
            }
        }

        /// <summary>
        /// Flag for the angle at B; set on entry like the coordinate flags.
        /// </summary>
        private string _bAngleAstScreen = "";

        public string BAngleAstScreen
        {
            get { return _bAngleAstScreen; }
            set
            {
                _bAngleAstScreen = value;
                OnPropertyChanged("BAngleAstScreen");
            }
        }

        private string _cXAstScreen = "";

        public string CXAstScreen
        {
            get { return _cXAstScreen; }
            set
            {
                _cXAstScreen = value;
                OnPropertyChanged("CXAstScreen");
            }
        }

        private string _cYAstScreen = "";

        public string CYAstScreen
        {
            get { return _cYAstScreen; }
            set
            {
                _cYAstScreen = value;
                OnPropertyChanged("CYAstScreen");
            }
        }

        /// <summary>
        /// Flag for the angle at C.
        /// </summary>
        private string _cAngleAstScreen = "";

        public string CAngleAstScreen
        {
            get { return _cAngleAstScreen; }
            set
            {
                _cAngleAstScreen = value;
                OnPropertyChanged("CAngleAstScreen");
            }
        }

        /// <summary>
        /// Flags for the three lengths, set when a length is typed.
        /// </summary>
        private string _lengthABAstScreen = "";

        public string LengthABAstScreen
        {
            get { return _lengthABAstScreen; }
            set
            {
                _lengthABAstScreen = value;
                OnPropertyChanged("LengthABAstScreen");
            }
        }

        private string _lengthBCAstScreen = "";

        public string LengthBCAstScreen
        {
            get { return _lengthBCAstScreen; }
            set
            {
                _lengthBCAstScreen = value;
                OnPropertyChanged("LengthBCAstScreen");
            }
        }

        private string _lengthCAAstScreen = "";

        public string LengthCAAstScreen
        {
            get { return _lengthCAAstScreen; }
            set
            {
                _lengthCAAstScreen = value;
                OnPropertyChanged("LengthCAAstScreen");
            }
        }

        #endregion

        //--------------------------------------------------------------Backend-------------------------------------//
        #region Calculation functions

        void TryCalculations()
        {
            // Solver: tries its cases in a fixed order and returns after the first that applies,
            // except for the lengths-plus-angle step further down, which falls through. It reads
            // the raw text fields and writes results through the text setters, which update those
            // same fields, so later checks in a pass see what earlier steps wrote. First case: all
            // three points are known, so angles and lengths are measured from them.
            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" &&
                _bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" &&
                _cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
            {
                Point pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                Point pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                Point pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                // Refreshes the stored B to C and C to A directions from the given points;
                // _secretAngA keeps its earlier value in this case.
                _secretAngB = MathHelp.MHFindAngle(pointB, pointC);
                _secretAngC = MathHelp.MHFindAngle(pointC, pointA);
                // Internal angle at B is measured from the three points. C's angle is then derived
                // from A's fixed angle and this value, not measured.
                double internalAngB = MathHelp.CalculateInternalAngle(pointB, pointA, pointC);
                BAngleScreen = string.Format("{0:0.0000}", internalAngB);
                CAngleScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), internalAngB));
                // All three sides are measured directly and overwrite any typed lengths.
                LengthABScreen = string.Format("{0:0.0000}", Geometry.LineLength(pointA, pointB));
                LengthBCScreen = string.Format("{0:0.0000}", Geometry.LineLength(pointB, pointC));
                LengthCAScreen = string.Format("{0:0.0000}", Geometry.LineLength(pointA, pointC));
                return;
            }
            //AC distance 
            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN")
            {
                // Second case: A known, with at least one side and one of the angles at B or C.
                // FindLengthsAndAngle turns that side and angle into all three sides and writes
                // them together with the other angle.
                if (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN")
                {
                    if (_bAngleScreen != "UNKNOWN" || _cAngleScreen != "UNKNOWN")
                    {
                        Point pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                        double lenAB = 0;
                        double lenBC = 0;
                        double lenCA = 0;
                        FindLengthsAndAngle(ref lenAB, ref lenBC, ref lenCA);
                        
                        // B and C are first placed from A along the stored directions: B at
                        // _secretAngA and C at 360 - _secretAngC, which with the starting values 0
                        // and 270 gives 0 and 90.
                        Point pointB = MathHelp.FindEndPoint(pointA, lenAB, _secretAngA);
                        Point pointC = MathHelp.FindEndPoint(pointA, lenCA, 360 - _secretAngC);
                        //AB and CA angle
                        if (_bXAstScreen == "*" && _bYAstScreen == "*")
                        {
                            pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                            pointC = Geometry.TG_RotatePoint(Geometry.Angle(1, pointA, pointB), pointA, pointC);
                        }
                        //BC and CA angle
                        else if (_cXAstScreen == "*" && _cYAstScreen == "*")
                        {
                            pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                            pointB = Geometry.TG_RotatePoint(Geometry.Angle(1, pointA, pointC), pointA, pointB);
                        }
                        // Directions are refreshed from the points just built, so later placements
                        // start from this shape.
                        _secretAngA = MathHelp.MHFindAngle(pointA, pointB);
                        _secretAngB = MathHelp.MHFindAngle(pointB, pointC);
                        _secretAngC = MathHelp.MHFindAngle(pointC, pointA);

                        // Coordinates pass through Geometry.ConvertWithinRoundoff before being
                        // written back.
                        pointB.X = Geometry.ConvertWithinRoundoff(pointB.X);
                        pointB.Y = Geometry.ConvertWithinRoundoff(pointB.Y);
                        pointC.X = Geometry.ConvertWithinRoundoff(pointC.X);
                        pointC.Y = Geometry.ConvertWithinRoundoff(pointC.Y);

                        // These writes run with changed set, so B and C are stored and formatted
                        // without another solver pass or a new asterisk.
                        BXValueScreen = pointB.X.ToString();
                        BYValueScreen = pointB.Y.ToString();
                        CXValueScreen = pointC.X.ToString();
                        CYValueScreen = pointC.Y.ToString();
                        return;
                    }
                }
            }
            //BC distance
            if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN")
            {
                // Third case: B known, with a side and an angle. The second case returns whenever
                // A is known alongside these, so here A is not fully known. A is placed from B at
                // 360 - _secretAngA, and C from that A.
                if (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN")
                {
                    if (_bAngleScreen != "UNKNOWN" || _cAngleScreen != "UNKNOWN")
                    {
                        Point pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                        double lenAB = 0;
                        double lenBC = 0;
                        double lenCA = 0;
                        FindLengthsAndAngle(ref lenAB, ref lenBC, ref lenCA);

                        Point pointA = MathHelp.FindEndPoint(pointB, lenAB, 360 - _secretAngA);
                        //AC and BC angle
                        Point pointC = MathHelp.FindEndPoint(pointA, lenCA, 360 - _secretAngC);

                        // With A typed, A is kept and C is turned about A by the A to B direction.
                        // With C typed, C is kept and A is turned about B by 360 minus that
                        // direction.
                        if (_aXAstScreen == "*" && _aYAstScreen == "*")
                        {
                            pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                            pointC = Geometry.TG_RotatePoint(MathHelp.MHFindAngle(pointA, pointB), pointA, pointC);
                        }
                        //AB and AC angle
                        else if (_cXAstScreen == "*" && _cYAstScreen == "*")
                        {
                            pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                            double angA = MathHelp.MHFindAngle(pointA, pointB);
                            pointA = Geometry.TG_RotatePoint(360 - angA, pointB, pointA);
                        }
                        // Only the B to C and C to A directions are refreshed here.
                        _secretAngB = MathHelp.MHFindAngle(pointB, pointC);
                        _secretAngC = MathHelp.MHFindAngle(pointC, pointA);
                        pointA.X = Geometry.ConvertWithinRoundoff(pointA.X);
                        pointA.Y = Geometry.ConvertWithinRoundoff(pointA.Y);
                        pointC.X = Geometry.ConvertWithinRoundoff(pointC.X);
                        pointC.Y = Geometry.ConvertWithinRoundoff(pointC.Y);
                        AXValueScreen = pointA.X.ToString();
                        AYValueScreen = pointA.Y.ToString();
                        CXValueScreen = pointC.X.ToString();
                        CYValueScreen = pointC.Y.ToString();
                        return;
                    }
                }
            }
            //CA distance
            if (_cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
            {
                if (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN")
                {
                    if (_bAngleScreen != "UNKNOWN" || _cAngleScreen != "UNKNOWN")
                    {
                        // Fourth case: C known with a side and an angle, reached only when neither
                        // A nor B is fully known. A is placed from C at _secretAngC and B from A
                        // at _secretAngA, with no typed-point adjustment.
                        Point pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                        double lenAB = 0;
                        double lenBC = 0;
                        double lenCA = 0;
                        FindLengthsAndAngle(ref lenAB, ref lenBC, ref lenCA);

                        Point pointA = MathHelp.FindEndPoint(pointC, lenCA, _secretAngC);
                        Point pointB = MathHelp.FindEndPoint(pointA, lenAB, _secretAngA);

                        // Directions to and from C are refreshed from the new points.
                        _secretAngB = MathHelp.MHFindAngle(pointB, pointC);
                        _secretAngC = MathHelp.MHFindAngle(pointC, pointA);

                        pointA.X = Geometry.ConvertWithinRoundoff(pointA.X);
                        pointA.Y = Geometry.ConvertWithinRoundoff(pointA.Y);
                        pointB.X = Geometry.ConvertWithinRoundoff(pointB.X);
                        pointB.Y = Geometry.ConvertWithinRoundoff(pointB.Y);

                        // Interpolated strings give the same four-decimal text as string.Format.
                        AXValueScreen = $"{pointA.X:0.0000}";
                        AYValueScreen = $"{pointA.Y:0.0000}";
                        BXValueScreen = $"{pointB.X:0.0000}";
                        BYValueScreen = $"{pointB.Y:0.0000}";
                        return;
                    }
                }
            }
            // Fifth case: A known, plus either B with angle B or C with angle C. Since the second
            // case returns when A comes with a side and an angle, reaching these branches means no
            // side was given.
            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN")
            {
                Point pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN")
                {
                    Point pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                    CAngleScreen = MathHelp
                        .CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), Convert.ToDouble(_bAngleScreen))
                        .ToString();
                    // AB is measured from the two points, then CA = AB * tan(B), the ratio at B
                    // when A is 90. B = 45 and AB = 10 give CA = 10.
                    var sideAB = Geometry.LineLength(pointA.X, pointA.Y, pointB.X, pointB.Y);
                    LengthABScreen = string.Format("{0:0.0000}", sideAB);
                    double bAngle = Math.Tan(Geometry.Radians(Convert.ToDouble(_bAngleScreen)));
                    var sideCA = sideAB * bAngle;
                    // C is placed from A at _secretAngC; if both of C's coordinates were typed,
                    // those replace it.
                    Point pointC = MathHelp.FindEndPoint(pointA, sideCA, _secretAngC);
                    if (_cXAstScreen == "*" && _cYAstScreen == "*")
                    {
                        pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                    }

                    CXValueScreen = string.Format("{0:0.0000}", pointC.X);
                    CYValueScreen = string.Format("{0:0.0000}", pointC.Y);
                    LengthABScreen = string.Format("{0:0.0000}", sideAB);
                    LengthCAScreen = string.Format("{0:0.0000}", sideCA);
                    // BC comes from CalculateThirdLength with false. Throughout this class false
                    // is passed when the result is BC, the side facing A, and true when the result
                    // is AB or CA.
                    LengthBCScreen = string.Format("{0:0.0000}", MathHelp.CalculateThirdLength(sideAB, sideCA, false));
                    return;
                }
                else if (_cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")
                {
                    // Mirror case for C: angle B is derived, CA is measured, and AB = CA * tan(C),
                    // since tan C = AB / CA.
                    Point pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                    BAngleScreen = string.Format("{0:0.0000}",
                        MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen),
                            Convert.ToDouble(_cAngleScreen)));


                    var sideCA = Geometry.LineLength(pointA.X, pointA.Y, pointC.X, pointC.Y);
                    double cAngle = Math.Tan(Geometry.Radians(Convert.ToDouble(_cAngleScreen)));
                    var sideAB = sideCA * cAngle;
                    // B is placed from A at _secretAngA unless both of B's coordinates were typed.
                    Point pointB = MathHelp.FindEndPoint(pointA, sideAB, _secretAngA);
                    if (_bXAstScreen == "*" && _bYAstScreen == "*")
                    {
                        pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                    }
                    BXValueScreen = string.Format("{0:0.0000}", pointB.X);
                    BYValueScreen = string.Format("{0:0.0000}", pointB.Y);
                    LengthABScreen = string.Format("{0:0.0000}", sideAB);
                    LengthCAScreen = string.Format("{0:0.0000}", sideCA);
                    LengthBCScreen = string.Format("{0:0.0000}", MathHelp.CalculateThirdLength(sideAB, sideCA, false));
                    return;
                }
            }
            else if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" &&
                     _cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
            {
                // A not fully known but B and C are, with one of their angles: BC is measured and
                // serves as the side facing the right angle.
                if (_bAngleScreen != "UNKNOWN" || _cAngleScreen != "UNKNOWN")
                {
                    Point pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                    Point pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));

                    double sideBC = Geometry.LineLength(pointB, pointC);
                    LengthBCScreen = string.Format("{0:0.0000}", sideBC);

                    double bAng, cAng;
                    double sideCA, sideAB;
                    // With angle B: CA = BC * sin(B), so B = 30 and BC = 8 give CA = 4. AB then
                    // comes from CalculateThirdLength with true.
                    if (_bAngleScreen != "UNKNOWN")
                    {
                        cAng = MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen),
                            Convert.ToDouble(_bAngleScreen));
                        bAng = Convert.ToDouble(_bAngleScreen);
                        CAngleScreen = string.Format("{0:0.0000}", cAng);
                        sideCA = sideBC * Math.Sin(Geometry.Radians(bAng));
                        sideAB = MathHelp.CalculateThirdLength(sideBC, sideCA, true);

                        LengthABScreen = string.Format("{0:0.0000}", sideAB);
                        LengthCAScreen = string.Format("{0:0.0000}", sideCA);

                        // A is placed from B at 360 - _secretAngA, and typed A coordinates take
                        // precedence.
                        Point pointA = MathHelp.FindEndPoint(pointB, sideAB, 360 - _secretAngA);
                        if (_aXAstScreen == "*" && _aYAstScreen == "*")
                        {
                            pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                        }

                        AXValueScreen = string.Format("{0:0.0000}", pointA.X);
                        AYValueScreen = string.Format("{0:0.0000}", pointA.Y);
                        return;
                    }
                    else
                    {
                        // With angle C instead: AB = BC * sin(C), and CA follows. The text is
                        // written unformatted here, and the setters bring it to four decimals.
                        bAng = MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen),
                            Convert.ToDouble(_cAngleScreen));
                        cAng = Convert.ToDouble(_cAngleScreen);
                        BAngleScreen = bAng.ToString();
                        sideAB = sideBC * Math.Sin(Geometry.Radians(cAng));
                        sideCA = MathHelp.CalculateThirdLength(sideAB, sideBC, true);

                        LengthABScreen = sideAB.ToString();
                        LengthCAScreen = sideCA.ToString();

                        Point pointA = MathHelp.FindEndPoint(pointB, sideAB, 360 - _secretAngA);
                        if (_aXAstScreen == "*" && _aYAstScreen == "*")
                        {
                            pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                        }
                        AXValueScreen = pointA.X.ToString();
                        AYValueScreen = pointA.Y.ToString();
                        return;
                    }
                }
            }
            // If an angle and a side are known but no point is (the earlier cases take every
            // combination with a known point), all three sides and the other angle are filled in.
            // The returned lengths are not used, and control carries on.
            if (_bAngleScreen != "UNKNOWN" || _cAngleScreen != "UNKNOWN")
            {
                if (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN")
                {
                    double lenAB = 0, lenBC = 0, lenCA = 0;
                    FindLengthsAndAngle(ref lenAB, ref lenBC, ref lenCA);
                }
            }
            //Finally calculate all unknown variables
            //X and Y of point A given
            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN")
            {
                //Two lengths are known
                if ((_lengthABScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN") ||
                    (_lengthABScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN") ||
                    (_lengthBCScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN"))
                {
                    // Two-sides case for a known A, reached with no angle at B or C, since an
                    // angle would have sent A plus a side to the second case. FindMissingLength
                    // supplies the third side, and B and C are placed and adjusted for typed
                    // points as in the second case.
                    Point pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                    double lenAB = 0, lenBC = 0, lenCA = 0;
                    FindMissingLength(ref lenAB, ref lenBC, ref lenCA);

                    Point pointB = MathHelp.FindEndPoint(pointA, lenAB, _secretAngA);
                    Point pointC = MathHelp.FindEndPoint(pointA, lenCA, 360 - _secretAngC);

                    if (_bXAstScreen == "*" && _bYAstScreen == "*")
                    {
                        pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                        pointC = Geometry.TG_RotatePoint(Geometry.Angle(1, pointA, pointB), pointA, pointC);
                    }
                    else if (_cXAstScreen == "*" && _cYAstScreen == "*")
                    {
                        pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                        pointB = Geometry.TG_RotatePoint(Geometry.Angle(1, pointA, pointC), pointA, pointB);
                    }

                    BXValueScreen = string.Format("{0:0.0000}", pointB.X);
                    BYValueScreen = string.Format("{0:0.0000}", pointB.Y);
                    CXValueScreen = string.Format("{0:0.0000}", pointC.X);
                    CYValueScreen = string.Format("{0:0.0000}", pointC.Y);

                    // With no angle given, the angle at B is measured from the placed points, and
                    // C's angle follows from it and A's 90.
                    var bAngle = MathHelp.CalculateInternalAngle(pointB, pointA, pointC);
                    var cAngle = MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), bAngle);
                    BAngleScreen = string.Format("{0:0.0000}", bAngle);
                    CAngleScreen = string.Format("{0:0.0000}", cAngle);
                    return;
                }
            }

            //X and Y of point B given
            if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN")
            {
                //Two lengths are known
                if ((_lengthABScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN") ||
                    (_lengthABScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN") ||
                    (_lengthBCScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN"))
                {
                    // Same for a known B: A is placed from B at 360 - _secretAngA and C from A,
                    // with typed A or C handled as in the third case.
                    Point pointB = new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
                    double lenAB = 0, lenBC = 0, lenCA = 0;
                    FindMissingLength(ref lenAB, ref lenBC, ref lenCA);

                    Point pointA = MathHelp.FindEndPoint(pointB, lenAB, 360 - _secretAngA);
                    Point pointC = MathHelp.FindEndPoint(pointA, lenCA, 360 - _secretAngC);

                    if (_aXAstScreen == "*" && _aYAstScreen == "*")
                    {
                        pointA = new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
                        pointC = Geometry.TG_RotatePoint(MathHelp.MHFindAngle(pointA, pointB), pointA, pointC);
                    }
                    else if (_cXAstScreen == "*" && _cYAstScreen == "*")
                    {
                        pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                        double angA = MathHelp.MHFindAngle(pointA, pointB);
                        pointA = Geometry.TG_RotatePoint(360 - angA, pointB, pointA);
                    }

                    AXValueScreen = string.Format("{0:0.0000}", pointA.X);
                    AYValueScreen = string.Format("{0:0.0000}", pointA.Y);
                    CXValueScreen = string.Format("{0:0.0000}", pointC.X);
                    CYValueScreen = string.Format("{0:0.0000}", pointC.Y);

                    var bAngle = MathHelp.CalculateInternalAngle(pointB, pointA, pointC);
                    var cAngle = MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), bAngle);
                    BAngleScreen = string.Format("{0:0.0000}", bAngle);
                    CAngleScreen = string.Format("{0:0.0000}", cAngle);
                    return;
                }
            }
            //X and Y of point C given
            if (_cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
            {
                //Two lengths are known
                if ((_lengthABScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN") ||
                    (_lengthABScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN") ||
                    (_lengthBCScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN"))
                {
                    // Same for a known C, without typed-point adjustment. None of these three
                    // two-sides cases refreshes the stored directions.
                    Point pointC = new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
                    double lenAB = 0, lenBC = 0, lenCA = 0;
                    FindMissingLength(ref lenAB, ref lenBC, ref lenCA);

                    Point pointA = MathHelp.FindEndPoint(pointC, lenCA, _secretAngC);
                    Point pointB = MathHelp.FindEndPoint(pointA, lenAB, _secretAngA);


                    AXValueScreen = string.Format("{0:0.0000}", pointA.X);
                    AYValueScreen = string.Format("{0:0.0000}", pointA.Y);
                    BXValueScreen = string.Format("{0:0.0000}", pointB.X);
                    BYValueScreen = string.Format("{0:0.0000}", pointB.Y);

                    var bAngle = MathHelp.CalculateInternalAngle(pointB, pointA, pointC);
                    var cAngle = MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), bAngle);
                    BAngleScreen = string.Format("{0:0.0000}", bAngle);
                    CAngleScreen = string.Format("{0:0.0000}", cAngle);
                    return;
                }
            }

            //Find the missing values
            if (_bAngleScreen != "UNKNOWN")
            {
                // Fallback steps with no early return, each able to use what the previous ones
                // wrote. First the missing angle at B or C follows from the known one and A's 90,
                // B taking priority.
                CAngleScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), Convert.ToDouble(_bAngleScreen)));
            }
            else if (_cAngleScreen != "UNKNOWN")
            {
                BAngleScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), Convert.ToDouble(_cAngleScreen)));
            }

            // Sides between two fully known points are measured.
            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _bXValueScreen != "UNKNOWN" &&
                _bYValueScreen != "UNKNOWN")
            {
                LengthABScreen = string.Format("{0:0.0000}",
                    Geometry.LineLength(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen),
                        Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen)));
            }

            if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && _cXValueScreen != "UNKNOWN" &&
                _cYValueScreen != "UNKNOWN")
            {
                LengthBCScreen = string.Format("{0:0.0000}",
                    Geometry.LineLength(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen),
                        Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen)));
            }

            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _cXValueScreen != "UNKNOWN" &&
                _cYValueScreen != "UNKNOWN")
            {
                LengthCAScreen = string.Format("{0:0.0000}",
                    Geometry.LineLength(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen),
                        Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen)));
            }

            // With two sides known the third follows. AB with CA is tried first, then AB with BC,
            // then BC with CA.
            if (_lengthABScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN")
            {
                LengthBCScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdLength(Convert.ToDouble(_lengthABScreen),
                        Convert.ToDouble(_lengthCAScreen), false));
            }
            else if (_lengthBCScreen != "UNKNOWN" && _lengthABScreen != "UNKNOWN")
            {
                LengthCAScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdLength(Convert.ToDouble(_lengthABScreen),
                        Convert.ToDouble(_lengthBCScreen), true));
            }
            else if (_lengthBCScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN")
            {
                LengthABScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdLength(Convert.ToDouble(_lengthCAScreen),
                        Convert.ToDouble(_lengthBCScreen), true));
            }

            //One of two points of a line is known with its length and the other point is unknown
            //AB distance
            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _lengthABScreen != "UNKNOWN" &&
                _bXValueScreen == "UNKNOWN" && _bYValueScreen == "UNKNOWN")
            {
                // A point still unknown is placed when a neighbour and their shared side are
                // known. Here B goes at distance AB from A along _secretAngA, only when both of
                // B's coordinates are UNKNOWN.
                Point pointB = MathHelp.FindEndPoint(
                    new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen)),
                    Convert.ToDouble(_lengthABScreen), _secretAngA);
                BXValueScreen = string.Format("{0:0.0000}", pointB.X);
                BYValueScreen = string.Format("{0:0.0000}", pointB.Y);
            }

            //AC distance
            if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN" &&
                _cXValueScreen == "UNKNOWN" && _cYValueScreen == "UNKNOWN")
            {
                // C from A along 360 - _secretAngC, as in the earlier cases.
                Point pointC = MathHelp.FindEndPoint(
                    new Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen)),
                    Convert.ToDouble(_lengthCAScreen), 360 - _secretAngC);
                CXValueScreen = string.Format("{0:0.0000}", pointC.X);
                CYValueScreen = string.Format("{0:0.0000}", pointC.Y);
            }

            //BA distance
            if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && _lengthABScreen != "UNKNOWN" &&
                _aXValueScreen == "UNKNOWN" && _aYValueScreen == "UNKNOWN")
            {
                // A from B along 360 - _secretAngA.
                Point pointA = MathHelp.FindEndPoint(
                    new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen)),
                    Convert.ToDouble(_lengthABScreen), 360 - _secretAngA);
                AXValueScreen = string.Format("{0:0.0000}", pointA.X);
                AYValueScreen = string.Format("{0:0.0000}", pointA.Y);
            }

            //BC distance
            if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN" &&
                _cXValueScreen == "UNKNOWN" && _cYValueScreen == "UNKNOWN")
            {
                // C from B along _secretAngB. A point placed by an earlier step here already
                // counts as known for the checks that follow.
                Point pointC = MathHelp.FindEndPoint(
                    new Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen)),
                    Convert.ToDouble(_lengthBCScreen), _secretAngB);
                CXValueScreen = string.Format("{0:0.0000}", pointC.X);
                CYValueScreen = string.Format("{0:0.0000}", pointC.Y);
            }

            //CA distance
            if (_cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN" &&
                _aXValueScreen == "UNKNOWN" && _aYValueScreen == "UNKNOWN")
            {
                // A from C along _secretAngC.
                Point pointA = MathHelp.FindEndPoint(
                    new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen)),
                    Convert.ToDouble(_lengthCAScreen), _secretAngC);
                AXValueScreen = string.Format("{0:0.0000}", pointA.X);
                AYValueScreen = string.Format("{0:0.0000}", pointA.Y);
            }

            //CB distance
            if (_cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN" &&
                _bXValueScreen == "UNKNOWN" && _bYValueScreen == "UNKNOWN")
            {
                // B from C along 360 - _secretAngB.
                Point pointB = MathHelp.FindEndPoint(
                    new Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen)),
                    Convert.ToDouble(_lengthBCScreen), 360 - _secretAngB);
                BXValueScreen = string.Format("{0:0.0000}", pointB.X);
                BYValueScreen = string.Format("{0:0.0000}", pointB.Y);
            }
        }

        /// <summary>
        /// From one angle and one side, derives all three sides with the ratios of a triangle
        /// right-angled at A, and writes them along with the other angle. Angle B wins over angle
        /// C, and AB over BC over CA. If no side is known the lengths stay 0 and 0.0000 is written,
        /// so callers check for a side first.
        /// </summary>
        void FindLengthsAndAngle(ref double lenAB, ref double lenBC, ref double lenCA)
        {
            if (_bAngleScreen != "UNKNOWN")
            {
                var bAngle = Convert.ToDouble(_bAngleScreen);
                if (_lengthABScreen != "UNKNOWN")
                {
                    lenAB = Convert.ToDouble(_lengthABScreen);
                    // tan B = CA / AB, so AB = 10 and B = 30 give CA = 10 * 0.5774 = 5.7735.
                    lenCA = lenAB * Math.Tan(Geometry.Radians(bAngle));
                    lenBC = MathHelp.CalculateThirdLength(lenAB, lenCA, false);
                }
                else if (_lengthBCScreen != "UNKNOWN")
                {
                    lenBC = Convert.ToDouble(_lengthBCScreen);
                    // sin B = CA / BC, with BC facing the right angle at A.
                    lenCA = lenBC * Math.Sin(Geometry.Radians(bAngle));
                    lenAB = MathHelp.CalculateThirdLength(lenBC, lenCA, true);
                }
                else if (_lengthCAScreen != "UNKNOWN")
                {
                    lenCA = Convert.ToDouble(_lengthCAScreen);
                    // Dividing by tan B reverses the first branch: CA = 5.7735 and B = 30 give AB
                    // = 10.
                    lenAB = lenCA / Math.Tan(Geometry.Radians(bAngle));
                    lenBC = MathHelp.CalculateThirdLength(lenAB, lenCA, false);
                }

                // The angle at C is written from A's 90 and the given B.
                CAngleScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), Convert.ToDouble(_bAngleScreen)));
            }
            else if (_cAngleScreen != "UNKNOWN")
            {
                var cAngle = Convert.ToDouble(_cAngleScreen);
                if (_lengthABScreen != "UNKNOWN")
                {
                    lenAB = Convert.ToDouble(_lengthABScreen);
                    // tan C = AB / CA, so CA = AB / tan C.
                    lenCA = lenAB / Math.Tan(Geometry.Radians(cAngle));
                    lenBC = MathHelp.CalculateThirdLength(lenAB, lenCA, false);
                }
                else if (_lengthBCScreen != "UNKNOWN")
                {
                    lenBC = Convert.ToDouble(_lengthBCScreen);
                    // sin C = AB / BC.
                    lenAB = lenBC * Math.Sin(Geometry.Radians(cAngle));
                    lenCA = MathHelp.CalculateThirdLength(lenAB, lenBC, true);
                }
                else if (_lengthCAScreen != "UNKNOWN")
                {
                    lenCA = Convert.ToDouble(_lengthCAScreen);
                    // AB = CA * tan C.
                    lenAB = lenCA * Math.Tan(Geometry.Radians(cAngle));
                    lenBC = MathHelp.CalculateThirdLength(lenAB, lenCA, false);
                }

                // The angle at B is written from A's 90 and the given C.
                BAngleScreen = string.Format("{0:0.0000}",
                    MathHelp.CalculateThirdAngle(Convert.ToDouble(_aAngleScreen), Convert.ToDouble(_cAngleScreen)));
            }

            // All three lengths go through ConvertWithinRoundoff and are written at four decimals.
            // This runs only inside a solver pass, so the setters find changed set.
            lenAB = Geometry.ConvertWithinRoundoff(lenAB);
            lenBC = Geometry.ConvertWithinRoundoff(lenBC);
            lenCA = Geometry.ConvertWithinRoundoff(lenCA);
            LengthABScreen = string.Format("{0:0.0000}", lenAB);
            LengthBCScreen = string.Format("{0:0.0000}", lenBC);
            LengthCAScreen = string.Format("{0:0.0000}", lenCA);
        }

        /// <summary>
        /// From two known sides finds the third. Only the new one is rounded and written; the known
        /// two come back through the refs as parsed. Pairs are tried AB with BC, then AB with CA,
        /// then BC with CA, so with all three known CA is recomputed from AB and BC. With fewer
        /// than two known, nothing is set.
        /// </summary>
        void FindMissingLength(ref double lenAB, ref double lenBC, ref double lenCA)
        {
            //lengths are known
            if (_lengthABScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN")
            {
                lenAB = Convert.ToDouble(_lengthABScreen);
                lenBC = Convert.ToDouble(_lengthBCScreen);
                // AB and BC known: CA from the true form, since CA is a side meeting at A.
                lenCA = MathHelp.CalculateThirdLength(lenAB, lenBC, true);
                lenCA = Geometry.ConvertWithinRoundoff(lenCA);
                LengthCAScreen = string.Format("{0:0.0000}", lenCA);
            }
            else if (_lengthABScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN")
            {
                lenAB = Convert.ToDouble(_lengthABScreen);
                lenCA = Convert.ToDouble(_lengthCAScreen);
                // AB and CA known: BC from the false form, as the side facing A.
                lenBC = MathHelp.CalculateThirdLength(lenAB, lenCA, false);
                lenBC = Geometry.ConvertWithinRoundoff(lenBC);
                LengthBCScreen = string.Format("{0:0.0000}", lenBC);
            }
            else if (_lengthBCScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN")
            {
                lenBC = Convert.ToDouble(_lengthBCScreen);
                lenCA = Convert.ToDouble(_lengthCAScreen);
                // BC and CA known: AB from the true form.
                lenAB = MathHelp.CalculateThirdLength(lenBC, lenCA, true);
                lenAB = Geometry.ConvertWithinRoundoff(lenAB);
                LengthABScreen = string.Format("{0:0.0000}", lenAB);
            }
        }

        /// <summary>
        /// Each UNKNOWN write takes its setter's reset branch, which clears that field's asterisk
        /// and puts its numeric value back to 100000 without solving. Angle A stays at 90, and the
        /// _secretAng directions keep their last values, so the next placements start from them.
        /// </summary>
        public void ClearAll()
        {
            //Point A
            AXValueScreen = "UNKNOWN";
            AYValueScreen = "UNKNOWN";
            //Point B
            BXValueScreen = "UNKNOWN";
            BYValueScreen = "UNKNOWN";
            BAngleScreen = "UNKNOWN";
            //Point C
            CXValueScreen = "UNKNOWN";
            CYValueScreen = "UNKNOWN";
            CAngleScreen = "UNKNOWN";
            //Line Lengths
            LengthABScreen = "UNKNOWN";
            LengthBCScreen = "UNKNOWN";
            LengthCAScreen = "UNKNOWN";

            // Asterisks are also cleared directly here, one by one for every field.
            AXAstScreen = "";
            AYAstScreen = "";
            BXAstScreen = "";
            BYAstScreen = "";
            BAngleAstScreen = "";
            CXAstScreen = "";
            CYAstScreen = "";
            CAngleAstScreen = "";
            LengthABAstScreen = "";
            LengthBCAstScreen = "";
            LengthCAAstScreen = "";
        }
        #endregion
    }
}
