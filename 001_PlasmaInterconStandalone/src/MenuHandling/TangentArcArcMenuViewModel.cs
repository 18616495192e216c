/*
 * Holds the inputs and results of a tangent calculation between two circles for the Tangent
 * Arc-Arc menu, and exposes each circle value both as a number and as display text. Each circle's
 * X, Y and radius screen setter accepts "UNKNOWN", a plain number, or an expression starting with
 * '='. It stores the text and then runs TryCalculations. TryCalculations rebuilds both circles
 * from the stored screen strings. Once all six are known, it hands the circles to CheckTangents,
 * which calls Geometry.TG_IntCircles and writes the first tangent point and the solution counts
 * back as text. ClearAll returns the screen values to their starting text.
 */
using System;
using System.Windows;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.ViewModel
{
    // View model for the Tangent Arc-Arc menu
    // Inherits from MainViewModel
    public class TangentArcArcMenuViewModel : MainViewModel
    {
        // Circle1 defining properities
        private double _circle1X = 100000;
        /// <summary>
        /// Every numeric circle field starts at 100000, the same value the screen setters write
        /// back when their text is reset to "UNKNOWN". TryCalculations never reads these numbers,
        /// so they do not feed the tangent result.
        /// </summary>
        private double _circle1Y = 100000;
        private double _circle1Radius = 100000;

        // Circle2 defining properties
        private double _circle2X = 100000;
        private double _circle2Y = 100000;
        private double _circle2Radius = 100000;

        //Screen translations for Circle1
        private string _circle1XScreen = "UNKNOWN";
        private string _circle1YScreen = "UNKNOWN";
        private string _circle1RadiusScreen = "UNKNOWN";

        //Screen translations for Circle2
        private string _circle2XScreen = "UNKNOWN";
        private string _circle2YScreen = "UNKNOWN";
        private string _circle2RadiusScreen = "UNKNOWN";

        // The XY coords of the tangent points
        private string _tanXScreen = "UNKNOWN";
        /// <summary>
        /// CheckTangents writes this tangent point text. Only the first point returned by the
        /// geometry routine is shown.
        /// </summary>
        private string _tanYScreen = "UNKNOWN";

        //The number of tangent solutions found
        private int _numSolutions = 0;
        //The number out of the solution that is currently displayed
        private int _displaySolution = 0;
        /// <summary>
        /// The count texts start at "0", which matches what ClearAll and CheckTangents write when
        /// no tangent is available.
        /// </summary>
        private string _numSolutionsScreen = "0";
        private string _displaySolutionScreen = "0";

        /// <summary>
        /// Set only while a TryCalculations call started by a screen setter is running, so a setter
        /// reached during that call does not start another one.
        /// </summary>
        private bool changed;

        //constructor - copies the display settings from the context
        public TangentArcArcMenuViewModel(MainViewModel context)
        {
            // Copies the three centroid colours and DivLines from the given view model so this
            // menu uses the same display settings. The circle and output values keep their field
            // defaults.
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.DivLines=context.DivLines;
        }

        // Circle1 public properties ------------------------------------------------
        public double Circle1X
        {
            get
            {
                return _circle1X;
            }
            set
            {
                // Raises the change notification on every assignment, even when the value is
                // unchanged. The screen setters assign this property after TryCalculations has
                // run, so listeners see the new number after the tangent text has already updated.
                _circle1X = value;
                OnPropertyChanged("Circle1X");
            }
        }
        public double Circle1Y
        {
            get
            {
                return _circle1Y;
            }
            set
            {
                _circle1Y = value;
                OnPropertyChanged("Circle1Y");
            }
        }
        public double Circle1Radius
        {
            get
            {
                return _circle1Radius;
            }
            set
            {
                _circle1Radius = value;
                OnPropertyChanged("Circle1Radius");
            }
        }

        // Circle2 public properties -----------------------------------------------
        public double Circle2X
        {
            get
            {
                return _circle2X;
            }
            set
            {
                _circle2X = value;
                OnPropertyChanged("Circle2X");
            }
        }
        public double Circle2Y
        {
            get
            {
                return _circle2Y;
            }
            set
            {
                _circle2Y = value;
                OnPropertyChanged("Circle2Y");
            }
        }
        public double Circle2Radius
        {
            get
            {
                return _circle2Radius;
            }
            set
            {
                _circle2Radius = value;
                OnPropertyChanged("Circle2Radius");
            }
        }

        //Output properties -------------------------------------------------------
        public int NumSolutions
        {
            get
            {
                return _numSolutions;
            }
            set
            {
                // Setting the count also refreshes NumSolutionsScreen, but not the other way
                // round. CheckTangents writes only the screen text, so this integer keeps its last
                // assigned value.
                _numSolutions = value;
                NumSolutionsScreen=_numSolutions.ToString();
                OnPropertyChanged("NumSolutions");
            }
        }
        public int DisplaySolution
        {
            get
            {
                return _displaySolution;
            }
            set
            {
                // Same pairing as NumSolutions: the screen text follows this number, so 2 becomes
                // "2".
                _displaySolution = value;
                DisplaySolutionScreen = _displaySolution.ToString();
                OnPropertyChanged("DisplaySolution");
            }
        }

        // Circle1 screen strings ---------------------------------------------------
        public string Circle1XScreen
        {
            get
            {
                // Cuts the stored text to DecimalAccuracy decimal places by splitting at the '.',
                // without rounding. The stored text must therefore contain a '.' followed by at
                // least DecimalAccuracy digits. With "12.3456" and a DecimalAccuracy of 2 the
                // result is "12.34", and "-5.5000" gives "-5.50". The setter's "0.0000" format
                // supplies four digits after the separator.
                if (_circle1XScreen.Equals("UNKNOWN")) { return _circle1XScreen; }
                string[] temp = _circle1XScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                // Before any branch looks at the input, it is passed through
                // HelperFunctions.CheckValueEmpty with "UNKNOWN" as the second argument.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                var charArray = value.ToCharArray();

                // Resetting to "UNKNOWN" also puts the number back to 100000 and returns before
                // TryCalculations, so the existing tangent text stays as it was. ClearAll relies
                // on this branch.
                if (value.Equals("UNKNOWN"))
                {
                    _circle1XScreen = value;
                    this.Circle1X = 100000;
                    OnPropertyChanged("Circle1XScreen");
                    return;
                }

                // A leading '=' marks an expression. The text after it goes to
                // TextMathEval.Evaluate, which returns an array: slot 0 equal to 1.0 is treated as
                // an error, and slot 1 holds the result. For "=2*3", if slot 1 holds 6, the setter
                // stores "6", runs the calculation, sets Circle1X to 6 and leaves "6.0000" as the
                // stored text.
                if (charArray[0] == '=')
                {
                    double[] temp = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));
                    // On error the setter shows a modal message, sets MainWindow.isNumberIssue and
                    // returns without touching the stored text or the number, so the previous
                    // value remains.
                    if (temp[0] == 1.0)
                    {
                        new MessageBox.RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // The raw result is stored before TryCalculations because that method reads
                    // this screen string, not Circle1X. Swapping these steps would make the
                    // calculation use the previous value.
                    _circle1XScreen = temp[1].ToString();
                    // changed is cleared right after the call, so the guard blocks only nested
                    // runs, not later edits.
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    this.Circle1X = Convert.ToDouble(_circle1XScreen);
                    // Reformatting to four decimals after the calculation gives whole numbers such
                    // as "6" a '.' with digits after it, which the getter's split needs.
                    _circle1XScreen = string.Format("{0:0.0000}", _circle1X);
                    OnPropertyChanged("Circle1XScreen");
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        new MessageBox.RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Only space characters are trimmed. Input such as "  12.5 " is stored as
                    // "12.5" for the calculation and becomes "12.5000" afterwards.
                    _circle1XScreen = value.Trim(' ');
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle1X = Convert.ToDouble(_circle1XScreen);
                    _circle1XScreen = string.Format("{0:0.0000}", _circle1X);
                    OnPropertyChanged("Circle1XScreen");
                }
            }
        }
        public string Circle1YScreen
        {
            get
            {
                // Same truncation as Circle1XScreen, applied to the Y text.
                if (_circle1YScreen.Equals("UNKNOWN")) { return _circle1YScreen; }
                string[] temp = _circle1YScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                // Follows the Circle1XScreen setter step for step; only the Y field and property
                // differ. Storing the string before TryCalculations matters here too.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                var charArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _circle1YScreen = value;
                    this.Circle1Y = 100000;
                    OnPropertyChanged("Circle1YScreen");
                    return;
                }

                if (charArray[0] == '=')
                {
                    double[] temp = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));
                    if (temp[0] == 1.0)
                    {
                        new MessageBox.RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _circle1YScreen = temp[1].ToString();
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    // Circle1Y is assigned after the calculation, which has already used the new
                    // text through _circle1YScreen.
                    this.Circle1Y = Convert.ToDouble(_circle1YScreen);
                    _circle1YScreen = string.Format("{0:0.0000}", _circle1Y);
                    OnPropertyChanged("Circle1YScreen");
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        new MessageBox.RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle1YScreen = value.Trim(' ');
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle1Y = Convert.ToDouble(_circle1YScreen);
                    _circle1YScreen = string.Format("{0:0.0000}", _circle1Y);
                    OnPropertyChanged("Circle1YScreen");
                }
            }
        }
        public string Circle1RadiusScreen
        {
            get
            {
                if (_circle1RadiusScreen.Equals("UNKNOWN")) { return _circle1RadiusScreen; }
                string[] temp = _circle1RadiusScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                // Radius text follows the same pattern. No range check is made, so zero or
                // negative radii reach Geometry.TG_IntCircles unchanged once both circles are
                // known.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                var charArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _circle1RadiusScreen = value;
                    this.Circle1Radius = 100000;
                    OnPropertyChanged("Circle1RadiusScreen");
                    return;
                }

                if (charArray[0] == '=')
                {
                    double[] temp = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));
                    if (temp[0] == 1.0)
                    {
                        new MessageBox.RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle1RadiusScreen = temp[1].ToString();
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                    _circle1RadiusScreen = string.Format("{0:0.0000}", _circle1Radius);
                    OnPropertyChanged("Circle1RadiusScreen");
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        new MessageBox.RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle1RadiusScreen = value.Trim(' ');
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    // As with X and Y, the numeric radius is set only after the calculation has
                    // read the new text.
                    this.Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                    _circle1RadiusScreen = string.Format("{0:0.0000}", _circle1Radius);
                    OnPropertyChanged("Circle1RadiusScreen");
                }
            }
        }

        //Circle2 screen strings ---------------------------------------------------
        public string Circle2XScreen
        {
            get
            {
                if (_circle2XScreen.Equals("UNKNOWN")) { return _circle2XScreen; }
                string[] temp = _circle2XScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                // The Circle2 setters mirror the Circle1 ones. TryCalculations needs all six
                // strings, so whichever of them is entered last is the one that first produces
                // tangent output.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                var charArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _circle2XScreen = value;
                    this.Circle2X = 100000;
                    OnPropertyChanged("Circle2XScreen");
                    return;
                }

                if (charArray[0] == '=')
                {
                    double[] temp = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));
                    if (temp[0] == 1.0)
                    {
                        new MessageBox.RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _circle2XScreen = temp[1].ToString();
                    // Until every Circle1 string is also known, this call builds circ2 but skips
                    // CheckTangents.
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    this.Circle2X = Convert.ToDouble(_circle2XScreen);
                    _circle2XScreen = string.Format("{0:0.0000}", _circle2X);
                    OnPropertyChanged("Circle2XScreen");
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        new MessageBox.RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle2XScreen = value.Trim(' ');
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle2X = Convert.ToDouble(_circle2XScreen);
                    _circle2XScreen = string.Format("{0:0.0000}", _circle2X);
                    OnPropertyChanged("Circle2XScreen");
                }
            }
        }
        public string Circle2YScreen
        {
            get
            {
                if (_circle2YScreen.Equals("UNKNOWN")) { return _circle2YScreen; }
                string[] temp = _circle2YScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                // Same sequence as Circle2XScreen, for the Y coordinate of the second circle.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                var charArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _circle2YScreen = value;
                    this.Circle2Y = 100000;
                    OnPropertyChanged("Circle2YScreen");
                    return;
                }

                if (charArray[0] == '=')
                {
                    double[] temp = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));
                    if (temp[0] == 1.0)
                    {
                        new MessageBox.RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _circle2YScreen = temp[1].ToString();
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle2Y = Convert.ToDouble(_circle2YScreen);
                    _circle2YScreen = string.Format("{0:0.0000}", _circle2Y);
                    OnPropertyChanged("Circle2YScreen");
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        new MessageBox.RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle2YScreen = value.Trim(' ');
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle2Y = Convert.ToDouble(_circle2YScreen);
                    _circle2YScreen = string.Format("{0:0.0000}", _circle2Y);
                    OnPropertyChanged("Circle2YScreen");
                }
            }
        }
        public string Circle2RadiusScreen
        {
            get
            {
                if (_circle2RadiusScreen.Equals("UNKNOWN")) { return _circle2RadiusScreen; }
                string[] temp = _circle2RadiusScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                // Same sequence for the second radius.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                var charArray = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _circle2RadiusScreen = value;
                    this.Circle2Radius = 100000;
                    OnPropertyChanged("Circle2RadiusScreen");
                    return;
                }

                // Example: circle 1 is at (0,0) with radius 5 and circle 2 is at (8,0) with radius
                // 3. Entering "=2+2" here, if the evaluator returns 4, reruns CheckTangents with
                // radius 4 read from _circle2RadiusScreen.
                if (charArray[0] == '=')
                {
                    double[] temp = TextMathEval.Evaluate(value.Substring(1, charArray.Length - 1));
                    if (temp[0] == 1.0)
                    {
                        new MessageBox.RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle2RadiusScreen = temp[1].ToString();
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                    _circle2RadiusScreen = string.Format("{0:0.0000}", _circle2Radius);
                    OnPropertyChanged("Circle2RadiusScreen");
                }
                else
                {
                    double temp;
                    if (!double.TryParse(value, out temp))
                    {
                        new MessageBox.RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle2RadiusScreen = value.Trim(' ');
                    if (changed == false)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    this.Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                    _circle2RadiusScreen = string.Format("{0:0.0000}", _circle2Radius);
                    OnPropertyChanged("Circle2RadiusScreen");
                }
            }
        }

        //Output screen strings ------------------------------------------------------
        public string TanXScreen
        {
            get
            {
                // Same truncation as the circle screens. CheckTangents writes the coordinates with
                // "0.0000", so the split finds digits after the '.'.
                if (_tanXScreen.Equals("UNKNOWN")) { return _tanXScreen; }
                string[] temp = _tanXScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                // Stores the text as given, with no validation or recalculation. Within this
                // class, only CheckTangents and ClearAll assign it.
                _tanXScreen = value;
                OnPropertyChanged("TanXScreen");
            }
        }
        public string TanYScreen
        {
            get
            {
                // Like TanXScreen, this getter needs either "UNKNOWN" or text with a '.' and
                // enough digits after it.
                if (_tanYScreen.Equals("UNKNOWN")) { return _tanYScreen; }
                string[] temp = _tanYScreen.Split('.');
                return (temp[0] + "." + temp[1].Substring(0, DecimalAccuracy));
            }
            set
            {
                _tanYScreen = value;
                OnPropertyChanged("TanYScreen");
            }
        }
        public string NumSolutionsScreen
        {
            get
            {
                return _numSolutionsScreen;
            }
            set
            {
                // Returned unformatted, unlike the coordinate strings, so any text written here is
                // shown as is.
                _numSolutionsScreen = value;
                OnPropertyChanged("NumSolutionsScreen");
            }
        }
        public string DisplaySolutionScreen
        {
            get
            {
                return _displaySolutionScreen;
            }
            set
            {
                // Also shown as written. CheckTangents sets it to "1" or "0" without touching
                // DisplaySolution.
                _displaySolutionScreen = value;
                OnPropertyChanged("DisplaySolutionScreen");
            }
        }

        /// <summary>
        /// Going through the property setters makes each circle value reset its number to 100000
        /// and skip TryCalculations. The output strings are overwritten directly, and the
        /// NumSolutions and DisplaySolution integers keep their values.
        /// </summary>
        public void ClearAll()
        {
            Circle1XScreen = "UNKNOWN";
            Circle1YScreen = "UNKNOWN";
            Circle1RadiusScreen = "UNKNOWN";
            Circle2XScreen = "UNKNOWN";
            Circle2YScreen = "UNKNOWN";
            Circle2RadiusScreen = "UNKNOWN";
            TanXScreen = "UNKNOWN";
            TanYScreen = "UNKNOWN";
            NumSolutionsScreen = "0";
            DisplaySolutionScreen = "0";
        }

        /// <summary>
        /// Rebuilds both circles from the screen strings rather than the numeric properties,
        /// because the setters call this method before updating those properties.
        /// </summary>
        public void TryCalculations()
        {
            bool knownCircle1 = false;
            bool knownCircle2 = false;
            // Both circles start fresh on each call, so nothing from an earlier run carries over.
            Geometry.Circle2D circ1 = new Geometry.Circle2D();
            Geometry.Circle2D circ2 = new Geometry.Circle2D();

            // A circle counts as known only when its X, Y and radius strings all differ from
            // "UNKNOWN".
            if (this._circle1XScreen != "UNKNOWN" && this._circle1YScreen != "UNKNOWN" && this._circle1RadiusScreen != "UNKNOWN")
            {
                knownCircle1 = true;
                circ1.cp .X= Convert.ToDouble(this._circle1XScreen);
                circ1.cp.Y = Convert.ToDouble(_circle1YScreen);
                circ1.radius = Convert.ToDouble(_circle1RadiusScreen);

            }
            if (this._circle2XScreen != "UNKNOWN" && this._circle2YScreen != "UNKNOWN" && this._circle2RadiusScreen != "UNKNOWN")
            {
                knownCircle2 = true;
                circ2.cp.X= Convert.ToDouble(this._circle2XScreen);
                circ2.cp.Y = Convert.ToDouble(_circle2YScreen);
                circ2.radius = Convert.ToDouble(_circle2RadiusScreen);
            }
            // If either circle is incomplete, nothing is written, so tangent text from an earlier
            // complete pair stays on screen.
            if (knownCircle1 & knownCircle2)
            {
                this.CheckTangents(circ1, circ2);
            }
        }

        public void CheckTangents(Geometry.Circle2D circ1, Geometry.Circle2D circ2)
        {
            // Two empty points are passed to Geometry.TG_IntCircles. The tuple it returns supplies
            // the code and both points used below.
            Point tang1 = new Point();
            Point tang2 = new Point();
            int returnInt;
            (returnInt, tang1, tang2) = Geometry.TG_IntCircles(circ1, circ2,tang1,tang2);

            // A code of 1 shows tang1 to four decimals and reports one solution, with solution 1
            // selected. Any other code sets the point to "UNKNOWN" and both counts to "0". tang2
            // is never displayed.
            if (returnInt == 1)
            {
                this.TanXScreen = string.Format("{0:0.0000}", tang1.X);
                this.TanYScreen = string.Format("{0:0.0000}", tang1.Y);
                DisplaySolutionScreen = "1";
                NumSolutionsScreen = "1";
            }
            else
            {
                this.TanXScreen = "UNKNOWN";
                this.TanYScreen = "UNKNOWN";
                DisplaySolutionScreen = "0";
                NumSolutionsScreen = "0";
            }
        }
  
    }
}
