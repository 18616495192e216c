/*
 * Keeps a circle (centre and radius) and a point as text the user types, and shows the one or two
 * points that Geometry.TG_TanPtCircle returns for them. Each of the five input setters takes a
 * plain number or an "=" expression. It stores the text, reruns TryCalculations, and then keeps
 * the value both as a double and as four-decimal text. TryCalculations goes on only when all five
 * inputs are known, and CheckForTangents caches the results in intercepts. NextSolution and
 * PreviousSolution step through that cache using the 1-based number in DisplaySolutionScreen, and
 * DisplayTangentPoint writes the chosen point to the output strings.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace PlasmaInterconStandalone.ViewModel
{
    public class TangentLineArcMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Numeric copies of the inputs; each returns to 100000 whenever its text becomes
        /// "UNKNOWN". TryCalculations reads the text fields, not these.
        /// </summary>
        private double _circleX = 100000;
        private double _circleY = 100000;
        private double _radius = 100000;
        private double _lineX = 100000;
        private double _lineY = 100000;

        /// <summary>
        /// Backing values for NumSolutions and DisplaySolution; CheckForTangents and the stepping
        /// methods work on the matching screen strings instead.
        /// </summary>
        private int _numSolutions;
        private int _displaySolution;

        /// <summary>
        /// Results of the last TG_TanPtCircle call. Slot 1 is written only when two points came
        /// back, so with one result it can hold an older point, which stepping never reaches
        /// because it wraps at the count.
        /// </summary>
        private readonly Point[] intercepts = new Point[2];

        /// <summary>
        /// Set while an input setter runs TryCalculations, so a setter reached again during that
        /// run does not start a second calculation.
        /// </summary>
        private bool changed;

        /// <summary>
        /// Input text, where "UNKNOWN" marks a missing value. Any other value is left as
        /// four-decimal text once its setter finishes, which the getters rely on when they split at
        /// the dot.
        /// </summary>
        private string _circleXScreen = "UNKNOWN";
        private string _circleYScreen = "UNKNOWN";
        private string _radiusScreen = "UNKNOWN";
        private string _lineXScreen = "UNKNOWN";
        private string _lineYScreen = "UNKNOWN";

        /// <summary>
        /// Output text for the result on show; "UNKNOWN" when there is none.
        /// </summary>
        private string _tanXScreen = "UNKNOWN";
        private string _tanYScreen = "UNKNOWN";

        /// <summary>
        /// Count of results and 1-based number of the one on show, as text; "0" when there are
        /// none.
        /// </summary>
        private string _numSolutionsScreen = "0";
        private string _displaySolutionScreen = "0";

		/// <summary>
		/// Copies the three centroid colours and DivLines from the given view model so this menu
		/// uses the same ones; no input or result state is copied.
		/// </summary>
		public TangentLineArcMenuViewModel(MainViewModel context)
		{
			this.centroidBlueColor = context.centroidBlueColor;
			this.centroidWhiteColor = context.centroidWhiteColor;
			this.centroidYellowColor = context.centroidYellowColor;
			this.DivLines = context.DivLines;
		}

		#region "Calculations"

		/// <summary>
		/// Setting a numeric input only raises change notification; it neither rewrites the text
		/// nor reruns the calculation.
		/// </summary>
		public double CircleX
        {
            get { return _circleX; }
            set
            {
                _circleX = value;
                this.OnPropertyChanged("CircleX");
            }
        }
        public double CircleY
        {
            get { return _circleY; }
            set
            {
                _circleY = value;
                this.OnPropertyChanged("CircleY");
            }
        }

        public double Radius
        {
            get { return _radius; }
            set
            {
                _radius = value;
                this.OnPropertyChanged("Radius");
            }
        }

        public double LineX
        {
            get { return _lineX; }
            set
            {
                _lineX = value;
                this.OnPropertyChanged("LineX");
            }
        }

        public double LineY
        {
            get { return _lineY; }
            set
            {
                _lineY = value;
                this.OnPropertyChanged("LineY");
            }
        }

        /// <summary>
        /// Setting the count also rewrites NumSolutionsScreen, so the number and its text stay in
        /// step.
        /// </summary>
        public int NumSolutions
        {
            get { return _numSolutions; }
            set
            {
                _numSolutions = value;
                NumSolutionsScreen = _numSolutions.ToString();
                this.OnPropertyChanged("NumSolutions");
            }
        }

        /// <summary>
        /// Setting the shown number also rewrites DisplaySolutionScreen in the same way.
        /// </summary>
        public int DisplaySolution
        {
            get { return _displaySolution; }
            set
            {
                _displaySolution = value;
                DisplaySolutionScreen = _displaySolution.ToString();
                this.OnPropertyChanged("DisplaySolution");
            }
        }
        #endregion

        #region "Getter/Setter for Screen Numbers"
        /// <summary>
        /// The getter cuts the stored text to DecimalAccuracy digits after the dot without
        /// rounding: with DecimalAccuracy 2, an input of 3.14159 is stored as "3.1416" and shown as
        /// "3.14". The stored text must hold a dot with at least DecimalAccuracy digits after it.
        /// </summary>
        public string CircleXScreen
        {
            get
            {
                if (_circleXScreen.Equals("UNKNOWN"))
                    return _circleXScreen;
                else
                {
                    string[] array = _circleXScreen.Split('.');
                    return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                // After HelperFunctions.CheckValueEmpty, the literal "UNKNOWN" clears the field
                // instead of being parsed.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valCharArray = value.ToCharArray();

                // Clearing resets the number to 100000 but does not rerun TryCalculations, so
                // results already on screen stay until ClearAll or the next complete calculation.
                if (value.Equals("UNKNOWN"))
                {
                    _circleXScreen = value;
                    CircleX = 100000;
                    this.OnPropertyChanged("CircleXScreen");
                }
                else
                {
                    // A leading "=" marks an expression. The rest goes to TextMathEval.Evaluate,
                    // whose first element equal to 1 is handled as failure and whose second holds
                    // the value.
                    if (valCharArray[0] == '=')
                    {
                        double[] results = TextMathEval.Evaluate(value.Substring(1, valCharArray.Length - 1));
                        if (results[0] == 1)
                        {
                            // On failure the stored text and number stay as they were, a message
                            // is shown and MainWindow.isNumberIssue is set.
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        // The unformatted result is stored before calculating because
                        // TryCalculations reads the text fields, so it works with the
                        // full-precision value.
                        _circleXScreen = results[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();

                            changed = false;
                        }

                        // Only after the calculation are the double and the four-decimal text
                        // brought up to date.
                        CircleX = Convert.ToDouble(_circleXScreen);
                        _circleXScreen = string.Format("{0:0.0000}", _circleX);
                        this.OnPropertyChanged("CircleXScreen");
                    }
                    else
                    {
                        double dblValue;
                        // Double.TryParse uses the current culture; if it fails nothing is stored
                        // and no calculation runs.
                        if (!Double.TryParse(value, out dblValue))
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;
                            return;
                        }

                        // Spaces are trimmed before storing. For example, " 2.5 " is stored as
                        // "2.5", converted by TryCalculations, and then kept as 2.5 and "2.5000".
                        _circleXScreen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();

                            changed = false;
                        }

                        CircleX = Convert.ToDouble(_circleXScreen);
                        _circleXScreen = string.Format("{0:0.0000}", _circleX);
                        this.OnPropertyChanged("CircleXScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as CircleXScreen for the centre's Y: truncating getter, then store,
        /// calculate, convert and format in that order.
        /// </summary>
        public string CircleYScreen
        {
            get
            {
                if (_circleYScreen.Equals("UNKNOWN"))
                    return _circleYScreen;
                else
                {
                    string[] array = _circleYScreen.Split('.');
                    return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valCharArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circleYScreen = value;
                    // Like the X field, clearing resets the number without recalculating.
                    CircleY = 100000;
                    this.OnPropertyChanged("CircleYScreen");
                }
                else
                {
                    if (valCharArray[0] == '=')
                    {
                        double[] results = TextMathEval.Evaluate(value.Substring(1, valCharArray.Length - 1));
                        if (results[0] == 1)
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _circleYScreen = results[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            // Runs with the new Y text and whatever the other four fields hold;
                            // any "UNKNOWN" among them makes it return without results.
                            TryCalculations();

                            changed = false;
                        }

                        CircleY = Convert.ToDouble(_circleYScreen);
                        _circleYScreen = string.Format("{0:0.0000}", _circleY);
                        this.OnPropertyChanged("CircleYScreen");
                    }
                    else
                    {
                        double dblValue;
                        if (!Double.TryParse(value, out dblValue))
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _circleYScreen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();

                            changed = false;
                        }

                        CircleY = Convert.ToDouble(_circleYScreen);
                        _circleYScreen = string.Format("{0:0.0000}", _circleY);
                        this.OnPropertyChanged("CircleYScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as CircleXScreen for the radius; the converted value goes into
        /// Circle2D.radius as given.
        /// </summary>
        public string RadiusScreen
        {
            get
            {
                if (_radiusScreen.Equals("UNKNOWN"))
                    return _radiusScreen;
                else
                {
                    string[] array = _radiusScreen.Split('.');
                    return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valCharArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _radiusScreen = value;
                    Radius = 100000;
                    this.OnPropertyChanged("RadiusScreen");
                }
                else
                {
                    if (valCharArray[0] == '=')
                    {
                        double[] results = TextMathEval.Evaluate(value.Substring(1, valCharArray.Length - 1));
                        if (results[0] == 1)
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _radiusScreen = results[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            // The circle is complete only once this and both centre fields are
                            // known, so entering the radius last triggers the first calculation.
                            TryCalculations();

                            changed = false;
                        }

                        Radius = Convert.ToDouble(_radiusScreen);
                        _radiusScreen = string.Format("{0:0.0000}", _radius);
                        this.OnPropertyChanged("RadiusScreen");
                    }
                    else
                    {
                        double dblValue;
                        if (!Double.TryParse(value, out dblValue))
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _radiusScreen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();

                            changed = false;
                        }

                        Radius = Convert.ToDouble(_radiusScreen);
                        _radiusScreen = string.Format("{0:0.0000}", _radius);
                        this.OnPropertyChanged("RadiusScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as CircleXScreen for the point's X coordinate.
        /// </summary>
        public string LineXScreen
        {
            get
            {
                if (_lineXScreen.Equals("UNKNOWN"))
                    return _lineXScreen;
                else
                {
                    string[] array = _lineXScreen.Split('.');
                    return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valCharArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _lineXScreen = value;
                    LineX = 100000;
                    this.OnPropertyChanged("LineXScreen");
                }
                else
                {
                    if (valCharArray[0] == '=')
                    {
                        double[] results = TextMathEval.Evaluate(value.Substring(1, valCharArray.Length - 1));
                        if (results[0] == 1)
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _lineXScreen = results[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            // The point is complete only when LineYScreen is known as well.
                            TryCalculations();

                            changed = false;
                        }

                        LineX = Convert.ToDouble(_lineXScreen);
                        _lineXScreen = string.Format("{0:0.0000}", _lineX);
                        this.OnPropertyChanged("LineXScreen");
                    }
                    else
                    {
                        double dblValue;
                        if (!Double.TryParse(value, out dblValue))
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _lineXScreen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();

                            changed = false;
                        }

                        LineX = Convert.ToDouble(_lineXScreen);
                        _lineXScreen = string.Format("{0:0.0000}", _lineX);
                        this.OnPropertyChanged("LineXScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as CircleXScreen for the point's Y coordinate.
        /// </summary>
        public string LineYScreen
        {
            get
            {
                if (_lineYScreen.Equals("UNKNOWN"))
                    return _lineYScreen;
                else
                {
                    string[] array = _lineYScreen.Split('.');
                    return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valCharArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _lineYScreen = value;
                    LineY = 100000;
                    this.OnPropertyChanged("LineYScreen");
                }
                else
                {
                    if (valCharArray[0] == '=')
                    {
                        double[] results = TextMathEval.Evaluate(value.Substring(1, valCharArray.Length - 1));
                        if (results[0] == 1)
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _lineYScreen = results[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();

                            changed = false;
                        }

                        LineY = Convert.ToDouble(_lineYScreen);
                        _lineYScreen = string.Format("{0:0.0000}", _lineY);
                        this.OnPropertyChanged("LineYScreen");
                    }
                    else
                    {
                        double dblValue;
                        if (!Double.TryParse(value, out dblValue))
                        {
                            new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
                            MainWindow.isNumberIssue = true;

                            return;
                        }

                        _lineYScreen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            // With all five inputs known, this reaches CheckForTangents and
                            // refreshes the outputs and the intercepts cache.
                            TryCalculations();

                            changed = false;
                        }

                        LineY = Convert.ToDouble(_lineYScreen);
                        _lineYScreen = string.Format("{0:0.0000}", _lineY);
                        this.OnPropertyChanged("LineYScreen");
                    }
                }
            }
        }

        /// <summary>
        /// Output only: the setter stores text unchanged. DisplayTangentPoint supplies four-decimal
        /// text, and CheckForTangents or ClearAll supply "UNKNOWN", which are the two forms the
        /// getter handles.
        /// </summary>
        public string TanXScreen
        {
            get
            {
                if (_tanXScreen.Equals("UNKNOWN"))
                    return _tanXScreen;
                else
                {
                    string[] array = _tanXScreen.Split('.');
                    return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tanXScreen = value;
                this.OnPropertyChanged("TanXScreen");
            }
        }

        /// <summary>
        /// Same as TanXScreen for the Y coordinate of the result on show.
        /// </summary>
        public string TanYScreen
        {
            get
            {
                if (_tanYScreen.Equals("UNKNOWN"))
                    return _tanYScreen;
                else
                {
                    string[] array = _tanYScreen.Split('.');
                    return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tanYScreen = value;
                this.OnPropertyChanged("TanYScreen");
            }
        }

        /// <summary>
        /// Set directly by CheckForTangents and ClearAll, not through NumSolutions; NextSolution
        /// and PreviousSolution parse this text for the count.
        /// </summary>
        public string NumSolutionsScreen
        {
            get { return _numSolutionsScreen; }
            set
            {
                _numSolutionsScreen = value;
                this.OnPropertyChanged("NumSolutionsScreen");
            }
        }

        /// <summary>
        /// 1-based number of the result on show; the stepping methods subtract 1 from it to index
        /// intercepts.
        /// </summary>
        public string DisplaySolutionScreen
        {
            get { return _displaySolutionScreen; }
            set
            {
                _displaySolutionScreen = value;
                this.OnPropertyChanged("DisplaySolutionScreen");
            }
        }
        #endregion

        /// <summary>
        /// Resets through the public setters, so each input's number also returns to 100000 and
        /// bindings are notified. intercepts keeps its points, but a count of "0" makes the
        /// stepping methods return at once.
        /// </summary>
        public void ClearAll()
        {
            CircleXScreen = "UNKNOWN";
            CircleYScreen = "UNKNOWN";
            RadiusScreen = "UNKNOWN";
            LineXScreen = "UNKNOWN";
            LineYScreen = "UNKNOWN";

            TanXScreen = "UNKNOWN";
            TanYScreen = "UNKNOWN";

            NumSolutionsScreen = "0";
            DisplaySolutionScreen = "0";
        }

        /// <summary>
        /// Builds the circle only when centre and radius are all known, and the point only when
        /// both coordinates are known. It converts the text fields rather than the double
        /// properties, because the setters update those only after calling here.
        /// </summary>
        public void TryCalculations()
        {
            bool circleGood = false;
            bool pointGood = false;

            Point inPoint = new Point();
             Geometry.Circle2D inCircle = new Geometry.Circle2D();

            if (!_circleXScreen.Equals("UNKNOWN") && !_circleYScreen.Equals("UNKNOWN") && !_radiusScreen.Equals("UNKNOWN"))
            {
                circleGood = true;

                inCircle.cp.X = Convert.ToDouble(_circleXScreen);
                inCircle.cp.Y = Convert.ToDouble(_circleYScreen);
                inCircle.radius = Convert.ToDouble(_radiusScreen);
            }

            if (!_lineXScreen.Equals("UNKNOWN") && !_lineYScreen.Equals("UNKNOWN"))
            {
                pointGood = true;

                inPoint.X = Convert.ToDouble(_lineXScreen);
                inPoint.Y = Convert.ToDouble(_lineYScreen);
            }

            // With any input missing nothing is called, so the outputs keep their earlier values.
            if (circleGood && pointGood)
                CheckForTangents(inPoint, inCircle);
        }

        /// <summary>
        /// Takes a count and two points from Geometry.TG_TanPtCircle. The count is stored as text
        /// and read back as a number for the tests. For example, a count of 2 caches both points
        /// and shows "1" with the first point's coordinates.
        /// </summary>
        public void CheckForTangents(Point p, Geometry.Circle2D c)
        {
            var (count, one, two) = Geometry.TG_TanPtCircle(p, c);
            NumSolutionsScreen = count.ToString();
            if (Convert.ToDouble(NumSolutionsScreen) > 0)
            {
                intercepts[0] = one;
                // A count of 1 fills only slot 0, and the stepping methods then stay on it.
                if (Convert.ToDouble(NumSolutionsScreen) == 2)
                    intercepts[1] = two;

                // The first result is shown at once; the user steps to the other with NextSolution
                // or PreviousSolution.
                DisplayTangentPoint(0);
            }
            else
            {
                // No result: the shown number goes back to "0" and both coordinates to "UNKNOWN".
                DisplaySolutionScreen = "0";
                TanXScreen = "UNKNOWN";
                TanYScreen = "UNKNOWN";
            }
        }        

        /// <summary>
        /// Turns the 1-based shown number into an index, moves forward and wraps to 0 at the count.
        /// For example, with count 2 and "2" shown, n goes 1, then 2, which wraps to 0, so "1" is
        /// shown next; with count 1 it stays on "1".
        /// </summary>
        public void NextSolution()
        {
            // Without results there is nothing to step through, and intercepts may hold old
            // points.
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
                return;

            int n = Convert.ToInt32(_displaySolutionScreen) - 1;

            n++;

            if (n >= Convert.ToInt32(_numSolutionsScreen))
                n = 0;

            DisplayTangentPoint(n);
        }

        /// <summary>
        /// Same index conversion, stepping back and wrapping to the last result. For example, with
        /// count 2 and "1" shown, n goes 0, then -1, which becomes 1, so "2" is shown.
        /// </summary>
        public void PreviousSolution()
        {
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
                return;

            int n = Convert.ToInt32(_displaySolutionScreen) - 1;

            n--;

            if (n < 0)
                n = Convert.ToInt32(_numSolutionsScreen) - 1;

            DisplayTangentPoint(n);
        }

        /// <summary>
        /// index is 0-based and must be 0 or 1 to fit intercepts; the shown number is index + 1.
        /// Focus moves to App.LastFocusedElement before the outputs are written.
        /// </summary>
        public void DisplayTangentPoint(int index)
        {
			App.LastFocusedElement.Focus();
			DisplaySolutionScreen = (index+1).ToString();
            // Four-decimal text is what the TanXScreen and TanYScreen getters expect to cut down
            // to DecimalAccuracy digits.
            TanXScreen = string.Format("{0:0.0000}", intercepts[index].X);
            TanYScreen = string.Format("{0:0.0000}", intercepts[index].Y);
        }
    }
}
