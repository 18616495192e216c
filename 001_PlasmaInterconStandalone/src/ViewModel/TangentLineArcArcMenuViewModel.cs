/*
 * Works out the lines tangent to two circles entered as text, and lets the user step through them.
 * Each circle input setter accepts a plain number or an "="-prefixed expression, stores the text,
 * and then calls TryCalculations, which parses the stored text of all six inputs and, once both
 * circles are complete, hands them to TG_TanTwoCircles. Up to four resulting lines are cached in
 * an array, their count is kept as a string in NumSolutionsScreen, and DisplayTangents writes one
 * line's endpoints into the four tangent read-outs. NextSolution and PreviousSolution read the
 * count and the shown position back from those screen strings, so the strings themselves hold the
 * navigation state.
 */
using System;
using System.Windows;
using PlasmaInterconStandalone.MessageBox;
using static PlasmaInterconStandalone.Geometry;

namespace PlasmaInterconStandalone.ViewModel
{
    public class TangentLineArcArcMenuViewModel : MainViewModel
    {
        /// <summary>
        /// The numeric circle values start at 100000, and each screen setter puts the same 100000
        /// back when its input is set to "UNKNOWN". These doubles are written only after a
        /// calculation has run; TryCalculations never reads them and parses the screen strings
        /// instead.
        /// </summary>
        private double _circle1X = 100000d;
        private double _circle1Y = 100000d;
        private double _circle1Radius = 100000d;

        private double _circle2X = 100000d;
        private double _circle2Y = 100000d;
        private double _circle2Radius = 100000d;

        /// <summary>
        /// These ints copy themselves into NumSolutionsScreen and DisplaySolutionScreen when set,
        /// but the calculation and navigation code write the screen strings directly, so they do
        /// not update these fields.
        /// </summary>
        private int _numSolutions = 0;
        private int _displaySolution = 0;

        /// <summary>
        /// Re-entry guard: a screen setter sets it to true around its TryCalculations call, so any
        /// circle setter reached while that calculation runs skips starting another one.
        /// </summary>
        bool changed = false;

        /// <summary>
        /// Cache of the tangent lines from the last calculation that found at least one solution;
        /// four slots because two circles have at most four common tangent lines. Only the first
        /// NumSolutionsScreen entries are ever shown, and later slots may still hold lines from an
        /// earlier calculation.
        /// </summary>
        private readonly Line2D[] lines = new Line2D[4];

        /// <summary>
        /// "UNKNOWN" marks an input that has not been entered; TryCalculations waits until all
        /// three strings of a circle differ from it.
        /// </summary>
        private string _circle1XScreen = "UNKNOWN";
        private string _circle1YScreen = "UNKNOWN";
        private string _circle1RadiusScreen = "UNKNOWN";

        private string _circle2XScreen = "UNKNOWN";
        private string _circle2YScreen = "UNKNOWN";
        private string _circle2RadiusScreen = "UNKNOWN";

        /// <summary>
        /// Endpoints of the tangent line currently displayed, written by DisplayTangents with four
        /// decimals, or "UNKNOWN" when there is no solution.
        /// </summary>
        private string _tan1XScreen = "UNKNOWN";
        private string _tan1YScreen = "UNKNOWN";

        private string _tan2XScreen = "UNKNOWN";
        private string _tan2YScreen = "UNKNOWN";

        private string _numSolutionsScreen = "0";
        private string _displaySolutionScreen = "0";

        /// <summary>
        /// Uses the parameterless base constructor and then copies the three centroid colours and
        /// DivLines from the given view model, so these settings match that context rather than
        /// whatever the base constructor leaves.
        /// </summary>
        public TangentLineArcArcMenuViewModel(MainViewModel context) : base()
        {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.DivLines = context.DivLines;
        }

        #region Properties

        #region DATA
        /// <summary>
        /// Plain stored values with change notification; the screen setters assign them after
        /// calculating and read the backing field only to reformat the text.
        /// </summary>
        public double Circle1X
        {
            get { return _circle1X; }
            set { _circle1X = value; OnPropertyChanged(nameof(Circle1X)); }
        }
        public double Circle1Y
        {
            get { return _circle1Y; }
            set { _circle1Y = value; OnPropertyChanged(nameof(Circle1Y)); }
        }
        public double Circle1Radius
        {
            get { return _circle1Radius; }
            set { _circle1Radius = value; OnPropertyChanged(nameof(Circle1Radius)); }
        }
        public double Circle2X
        {
            get { return _circle2X; }
            set { _circle2X = value; OnPropertyChanged(nameof(Circle2X)); }
        }
        public double Circle2Y
        {
            get { return _circle2Y; }
            set { _circle2Y = value; OnPropertyChanged(nameof(Circle2Y)); }
        }
        public double Circle2Radius
        {
            get { return _circle2Radius; }
            set { _circle2Radius = value; OnPropertyChanged(nameof(Circle2Radius)); }
        }
        /// <summary>
        /// Setting the count or the shown position also refreshes its screen string, so bindings to
        /// either form stay in step.
        /// </summary>
        public int NumSolutions
        {
            get { return _numSolutions; }
            set
            {
                _numSolutions = value;
                NumSolutionsScreen = _numSolutions.ToString();
                OnPropertyChanged(nameof(NumSolutions));
            }
        }
        public int DisplaySolution
        {
            get { return _displaySolution; }
            set
            {
                _displaySolution = value;
                DisplaySolutionScreen = _displaySolution.ToString();
                OnPropertyChanged(nameof(DisplaySolution));
            }
        }
        #endregion

        #region SCREEN


        /// <summary>
        /// The getter truncates, not rounds, the stored text to DecimalAccuracy digits after the
        /// '.', e.g. stored "12.5678" with DecimalAccuracy 2 gives "12.56". It relies on the stored
        /// text having a '.' and at least DecimalAccuracy decimals, which the "0.0000" format
        /// applied at the end of the setter gives for up to four.
        /// </summary>
        public string Circle1XScreen
        {
            get
            {
                if (_circle1XScreen.Equals("UNKNOWN"))
                    return _circle1XScreen;
                string[] parts = _circle1XScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            // Three cases after the input passes through HelperFunctions.CheckValueEmpty:
            // "UNKNOWN" clears the input, a leading '=' evaluates the rest as an expression, and
            // anything else must parse as a double. In both numeric cases the text is stored
            // first, TryCalculations runs on it, and only then is Circle1X set and the text
            // reformatted to four decimals.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                // Clearing does not recalculate, so the earlier tangent results stay on screen.
                if (value.Equals("UNKNOWN"))
                {
                    _circle1XScreen = value;
                    Circle1X = 100000;
                    OnPropertyChanged(nameof(Circle1XScreen));
                }
                else if (chars[0] == '=')
                {
                    // The leading '=' is dropped before evaluation; a first result element of 1 is
                    // treated as an error, otherwise the second element is taken as the value.
                    double[] valueCell = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (valueCell[0] == 1)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        // On a failed expression the stored text and Circle1X keep their previous
                        // values, and MainWindow.isNumberIssue is raised.
                        return;
                    }
                    else
                        _circle1XScreen = valueCell[1].ToString();
                    // The text must already hold the new value here, because TryCalculations
                    // parses _circle1XScreen rather than Circle1X.
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle1X = Convert.ToDouble(_circle1XScreen);
                    // Reformatting after the calculation turns, e.g., an evaluated 3.5 into the
                    // stored text "3.5000", which the getter then truncates to DecimalAccuracy
                    // digits.
                    _circle1XScreen = String.Format("{0:0.0000}", _circle1X);
                    OnPropertyChanged(nameof(Circle1XScreen));
                }
                else
                {
                    bool result = double.TryParse(value, out double _blank);
                    if (!result)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        // On a non-numeric entry nothing is stored and no calculation runs; only
                        // the message and the MainWindow.isNumberIssue flag result.
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed before storing, e.g. " 42 " becomes "42", and after
                        // the calculation "42.0000".
                        _circle1XScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle1X = Convert.ToDouble(_circle1XScreen);
                        _circle1XScreen = String.Format("{0:0.0000}", _circle1X);
                        OnPropertyChanged(nameof(Circle1XScreen));
                    }
                }
            }
        }

        /// <summary>
        /// Same parsing, calculation order and truncating getter as Circle1XScreen, here for the
        /// first circle's centre Y.
        /// </summary>
        public string Circle1YScreen
        {
            get
            {
                if (_circle1YScreen.Equals("UNKNOWN"))
                    return _circle1YScreen;
                string[] parts = _circle1YScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle1YScreen = value;
                    Circle1Y = 100000;
                    OnPropertyChanged(nameof(Circle1YScreen));
                }
                else if (chars[0] == '=')
                {
                    double[] valueCell = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (valueCell[0] == 1)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                        _circle1YScreen = valueCell[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle1Y = Convert.ToDouble(_circle1YScreen);
                    _circle1YScreen = String.Format("{0:0.0000}", _circle1Y);
                    OnPropertyChanged(nameof(Circle1YScreen));
                }
                else
                {
                    bool result = double.TryParse(value, out double _blank);
                    if (!result)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle1YScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle1Y = Convert.ToDouble(_circle1YScreen);
                        _circle1YScreen = String.Format("{0:0.0000}", _circle1Y);
                        OnPropertyChanged(nameof(Circle1YScreen));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Circle1XScreen, here for the first circle's radius.
        /// </summary>
        public string Circle1RadiusScreen
        {
            get
            {
                if (_circle1RadiusScreen.Equals("UNKNOWN"))
                    return _circle1RadiusScreen;
                string[] parts = _circle1RadiusScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle1RadiusScreen = value;
                    Circle1Radius = 100000;
                    OnPropertyChanged(nameof(Circle1RadiusScreen));
                }
                else if (chars[0] == '=')
                {
                    double[] valueCell = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (valueCell[0] == 1)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                        _circle1RadiusScreen = valueCell[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                    _circle1RadiusScreen = String.Format("{0:0.0000}", _circle1Radius);
                    OnPropertyChanged(nameof(Circle1RadiusScreen));
                }
                else
                {
                    bool result = double.TryParse(value, out double _blank);
                    if (!result)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle1RadiusScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                        _circle1RadiusScreen = String.Format("{0:0.0000}", _circle1Radius);
                        OnPropertyChanged(nameof(Circle1RadiusScreen));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Circle1XScreen, here for the second circle's centre X.
        /// </summary>
        public string Circle2XScreen
        {
            get
            {
                if (_circle2XScreen.Equals("UNKNOWN"))
                    return _circle2XScreen;
                string[] parts = _circle2XScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2XScreen = value;
                    Circle2X = 100000;
                    OnPropertyChanged(nameof(Circle2XScreen));
                }
                else if (chars[0] == '=')
                {
                    double[] valueCell = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (valueCell[0] == 1)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                        _circle2XScreen = valueCell[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2X = Convert.ToDouble(_circle2XScreen);
                    _circle2XScreen = String.Format("{0:0.0000}", _circle2X);
                    OnPropertyChanged(nameof(Circle2XScreen));
                }
                else
                {
                    bool result = double.TryParse(value, out double _blank);
                    if (!result)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2XScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle2X = Convert.ToDouble(_circle2XScreen);
                        _circle2XScreen = String.Format("{0:0.0000}", _circle2X);
                        OnPropertyChanged(nameof(Circle2XScreen));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Circle1XScreen, here for the second circle's centre Y.
        /// </summary>
        public string Circle2YScreen
        {
            get
            {
                if (_circle2YScreen.Equals("UNKNOWN"))
                    return _circle2YScreen;
                string[] parts = _circle2YScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2YScreen = value;
                    Circle2Y = 100000;
                    OnPropertyChanged(nameof(Circle2YScreen));
                }
                else if (chars[0] == '=')
                {
                    double[] valueCell = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (valueCell[0] == 1)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                        _circle2YScreen = valueCell[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2Y = Convert.ToDouble(_circle2YScreen);
                    _circle2YScreen = String.Format("{0:0.0000}", _circle2Y);
                    OnPropertyChanged(nameof(Circle2YScreen));
                }
                else
                {
                    bool result = double.TryParse(value, out double _blank);
                    if (!result)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2YScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle2Y = Convert.ToDouble(_circle2YScreen);
                        _circle2YScreen = String.Format("{0:0.0000}", _circle2Y);
                        OnPropertyChanged(nameof(Circle2YScreen));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Circle1XScreen, here for the second circle's radius.
        /// </summary>
        public string Circle2RadiusScreen
        {
            get
            {
                if (_circle2RadiusScreen.Equals("UNKNOWN"))
                    return _circle2RadiusScreen;
                string[] parts = _circle2RadiusScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] chars = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2RadiusScreen = value;
                    Circle2Radius = 100000;
                    OnPropertyChanged(nameof(Circle2RadiusScreen));
                }
                else if (chars[0] == '=')
                {
                    double[] valueCell = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
                    if (valueCell[0] == 1)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                        _circle2RadiusScreen = valueCell[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                    _circle2RadiusScreen = String.Format("{0:0.0000}", _circle2Radius);
                    OnPropertyChanged(nameof(Circle2RadiusScreen));
                }
                else
                {
                    bool result = double.TryParse(value, out double _blank);
                    if (!result)
                    {
                        RYOMessageBox RMB = new RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok);
                        RMB.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2RadiusScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                        _circle2RadiusScreen = String.Format("{0:0.0000}", _circle2Radius);
                        OnPropertyChanged(nameof(Circle2RadiusScreen));
                    }
                }
            }
        }

        /// <summary>
        /// The tangent read-outs have plain setters with no parsing or calculation;
        /// DisplayTangents, CheckTangentLines and ClearAll write them, and the getter truncates
        /// like the circle inputs.
        /// </summary>
        public string Tan1XScreen 
        { 
            get
            {
                if (_tan1XScreen.Equals("UNKNOWN"))
                    return _tan1XScreen;
                string[] parts = _tan1XScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set { _tan1XScreen = value; OnPropertyChanged(nameof(Tan1XScreen)); }
        }
        public string Tan1YScreen 
        { 
            get
            {
                if (_tan1YScreen.Equals("UNKNOWN"))
                    return _tan1YScreen;
                string[] parts = _tan1YScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set { _tan1YScreen = value; OnPropertyChanged(nameof(Tan1YScreen)); }
        }
        public string Tan2XScreen 
        { 
            get
            {
                if (_tan2XScreen.Equals("UNKNOWN"))
                    return _tan2XScreen;
                string[] parts = _tan2XScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set { _tan2XScreen = value; OnPropertyChanged(nameof(Tan2XScreen)); }

        }
        public string Tan2YScreen 
        { 
            get
            {
                if (_tan2YScreen.Equals("UNKNOWN"))
                    return _tan2YScreen;
                string[] parts = _tan2YScreen.Split('.');
                return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
            }
            set { _tan2YScreen = value; OnPropertyChanged(nameof(Tan2YScreen)); }
        }
        /// <summary>
        /// The solution count as text; NextSolution and PreviousSolution parse it with
        /// Convert.ToInt32, so it must hold a whole number.
        /// </summary>
        public string NumSolutionsScreen 
        { 
            get { return _numSolutionsScreen; }
            set { _numSolutionsScreen = value; OnPropertyChanged(nameof(NumSolutionsScreen)); }
        }
        /// <summary>
        /// 1-based position of the displayed solution, e.g. "1" for lines[0]; the navigation
        /// methods subtract 1 to get the array index.
        /// </summary>
        public string DisplaySolutionScreen 
        { 
            get { return _displaySolutionScreen; }
            set { _displaySolutionScreen = value; OnPropertyChanged(nameof(DisplaySolutionScreen)); }
        }

        #endregion

        #endregion

        #region Functions


        /// <summary>
        /// Resets every input and read-out through its property setter. The chained assignment runs
        /// right to left, each setter receiving "UNKNOWN"; for the circle inputs that also sets the
        /// numeric values back to 100000 without recalculating. The lines array is left as it is,
        /// but with the count at "0" the navigation methods do nothing.
        /// </summary>
        public void ClearAll()
        {
            Circle1XScreen = Circle1RadiusScreen = Circle1YScreen = Circle2XScreen = Circle2RadiusScreen = Circle2YScreen = Tan1XScreen = Tan1YScreen
                = Tan2XScreen = Tan2YScreen = "UNKNOWN";
            NumSolutionsScreen = DisplaySolutionScreen = "0";
        }

        public void TryCalculations()
        {
            bool circle1Ready = false;
            bool circle2Ready = false;

            Circle2D circle1 = new Circle2D();
            Circle2D circle2 = new Circle2D();

            if (_circle1XScreen != "UNKNOWN" && _circle1YScreen != "UNKNOWN" && _circle1RadiusScreen != "UNKNOWN")
            {
                circle1Ready = true;
                circle1.cp.X = Convert.ToDouble(_circle1XScreen);
                circle1.cp.Y = Convert.ToDouble(_circle1YScreen);
                circle1.radius = Convert.ToDouble(_circle1RadiusScreen);
            }

            if (_circle2XScreen != "UNKNOWN" && _circle2YScreen != "UNKNOWN" && _circle2RadiusScreen != "UNKNOWN")
            {
                circle2Ready = true;
                circle2.cp.X = Convert.ToDouble(_circle2XScreen);
                circle2.cp.Y = Convert.ToDouble(_circle2YScreen);
                circle2.radius = Convert.ToDouble(_circle2RadiusScreen);
            }

            // E.g. circle 1 complete but circle 2 radius still "UNKNOWN": circle2Ready stays false
            // and nothing is calculated.
            if (circle1Ready && circle2Ready)
                CheckTangentLines(circle1, circle2);
        }

        /// <summary>
        /// Copies the tangent lines from the TG_TanTwoCircles tuple into the cache and shows the
        /// first, or clears the read-outs when the count is zero or less.
        /// </summary>
        private void CheckTangentLines(Circle2D circ1, Circle2D circ2)
        {
            var output = TG_TanTwoCircles(circ1, circ2);
            // Item1 is the count; Items 2 to 5 hold up to four lines, and only the first count of
            // them are copied.
            int count = output.Item1;
            if (count > 0)
            {
                lines[0] = output.Item2;
                NumSolutionsScreen = "1";
                // The nested checks leave NumSolutionsScreen equal to the count for 1 to 3; the
                // fourth line is copied only when the count is exactly 4. E.g. a count of 2 copies
                // Item2 and Item3 and leaves "2".
                if (count > 1)
                {
                    lines[1] = output.Item3;
                    NumSolutionsScreen = "2";
                    if (count > 2)
                    {
                        lines[2] = output.Item4;
                        NumSolutionsScreen = "3";
                        if (count == 4)
                        {
                            lines[3] = output.Item5;
                            NumSolutionsScreen = "4";
                        }
                    }
                }
                // Display always restarts at the first solution after a new calculation.
                DisplayTangents(0);
            }
            else
            {
                // A count of "0" makes the navigation methods return at once.
                NumSolutionsScreen = DisplaySolutionScreen = "0";
                Tan1XScreen = Tan1YScreen = Tan2XScreen = Tan2YScreen = "UNKNOWN";
            }
        }

        /// <summary>
        /// Advances one solution and wraps to the first after the last. E.g. with four solutions
        /// and "4" displayed: index 3 becomes 4, reaches the count, and wraps to 0, so "1" is
        /// shown.
        /// </summary>
        public void NextSolution()
        {
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
            {
                return;
            }
            // Converts the 1-based display string into the 0-based index into lines.
            int currentSolution = Convert.ToInt32(_displaySolutionScreen) - 1;

            currentSolution++;
            if (currentSolution >= Convert.ToInt32(_numSolutionsScreen))
            {
                currentSolution = 0;
            }
            DisplayTangents(currentSolution);
        }

        /// <summary>
        /// Steps back one solution and wraps to the last before the first. E.g. with three
        /// solutions and "1" displayed: index 0 becomes -1 and is set to 2, so "3" is shown.
        /// </summary>
        public void PreviousSolution()
        {
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
            {
                return;
            }
            int currentSolution = Convert.ToInt32(_displaySolutionScreen) - 1;

            currentSolution--;
            if (currentSolution < 0)
            {
                currentSolution = Convert.ToInt32(_numSolutionsScreen) - 1;
            }
            DisplayTangents(currentSolution);
        }

        /// <summary>
        /// Shows lines[index], which must be below the current count; callers keep it in range
        /// through their wrap-around logic or by passing 0 after a solution is found.
        /// </summary>
        public void DisplayTangents(int index)
        {
            // Focus goes back to App.LastFocusedElement before the read-outs change.
            App.LastFocusedElement.Focus(); 

            // Stored 1-based, so index 0 shows "1".
            DisplaySolutionScreen = (index + 1).ToString();
            // Four decimals keep the '.' that the Tan getters split on; p1 fills the first
            // endpoint and p2 the second.
            Tan1XScreen = String.Format("{0:0.0000}", lines[index].p1.X);
            Tan1YScreen = String.Format("{0:0.0000}", lines[index].p1.Y);
            Tan2XScreen = String.Format("{0:0.0000}", lines[index].p2.X);
            Tan2YScreen = String.Format("{0:0.0000}", lines[index].p2.Y);
        }

        #endregion
    }
}
