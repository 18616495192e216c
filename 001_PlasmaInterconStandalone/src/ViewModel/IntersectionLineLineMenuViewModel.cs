/*
 * Backs a form that finds where two lines cross. Each input is kept twice, as display text and as
 * a number. A parallel '*' marker records which inputs the user typed, as opposed to values the
 * code filled in. Every direct user entry stores its text, sets its marker and calls
 * TryCalculations. TryCalculations picks a case from the marked inputs, builds both lines from end
 * points or from a point plus an angle, and asks CheckForIntersections for the crossing. Computed
 * values go back through the same text properties while the changed flag is raised, so they are
 * reformatted and shown but neither marked nor allowed to start another calculation.
 */
using System;
using System.Windows;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    public class IntersectionLineLineMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Re-entrancy guard shared by all ten input setters. It is raised around each
        /// TryCalculations call, so when TryCalculations writes computed values back through those
        /// same setters, they skip the '*' marking and the nested call. Without it, a written-back
        /// value would re-run TryCalculations from inside itself and would be recorded as a user
        /// entry.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// 100000 is the numeric value used for "not entered" in every input. The Screen setters
        /// put it back whenever their text becomes "UNKNOWN". The same number also appears as the
        /// far coordinate of helper points in TryCalculations and CheckForIntersections.
        /// </summary>
        private double _line1X1 = 100000;
        private double _line1Y1 = 100000;
        private double _line1X2 = 100000;
        private double _line1Y2 = 100000;
        /// <summary>
        /// Angles are held like coordinates. The numeric value is set from the text only after any
        /// TryCalculations call in the setter has returned, and it starts at the same 100000
        /// placeholder.
        /// </summary>
        private double _line1Angle = 100000;

        private double _line2X1 = 100000;
        private double _line2Y1 = 100000;
        private double _line2X2 = 100000;
        private double _line2Y2 = 100000;
        private double _line2Angle = 100000;

        private double _intersectionX = 100000;
        private double _intersectionY = 100000;

        /// <summary>
        /// Display text for each input. "UNKNOWN" means no value. Any other content is left in the
        /// 0.0000 form produced by the setters, and the getters' split on '.' depends on that form.
        /// </summary>
        private string _line1X1Screen = "UNKNOWN";
        private string _line1Y1Screen = "UNKNOWN";
        private string _line1X2Screen = "UNKNOWN";
        private string _line1Y2Screen = "UNKNOWN";
        private string _line1AngleScreen = "UNKNOWN";

        private string _line2X1Screen = "UNKNOWN";
        private string _line2Y1Screen = "UNKNOWN";
        private string _line2X2Screen = "UNKNOWN";
        private string _line2Y2Screen = "UNKNOWN";
        private string _line2AngleScreen = "UNKNOWN";

        /// <summary>
        /// Intersection text is written by CheckForIntersections, already formatted to four
        /// decimals, or reset to "UNKNOWN" there and in ClearAll.
        /// </summary>
        private string _intersectionXScreen = "UNKNOWN";
        private string _intersectionYScreen = "UNKNOWN";

        /// <summary>
        /// Status line set by CheckForIntersections. It is empty when the given segments cross;
        /// otherwise it says the crossing lies outside the segments or that none was found.
        /// </summary>
        private string _userMessage = "";

        /// <summary>
        /// '*' marks an input the user supplied. "" means the input is empty or was filled in by
        /// the code. TryCalculations chooses its case only from these markers, never from whether a
        /// text field is "UNKNOWN".
        /// </summary>
        private string _line1X1AstScreen = "";
        private string _line1Y1AstScreen = "";
        private string _line1X2AstScreen = "";
        private string _line1Y2AstScreen = "";
        private string _line1AngleAstScreen = "";

        private string _line2X1AstScreen = "";
        private string _line2Y1AstScreen = "";
        private string _line2X2AstScreen = "";
        private string _line2Y2AstScreen = "";
        private string _line2AngleAstScreen = "";

        /// <summary>
        /// Copies the three centroid colours and DivLines from the given view model into the
        /// inherited members. No input is filled in, so every field keeps its unknown default.
        /// </summary>
        public IntersectionLineLineMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;

            DivLines = context.DivLines;
        }

        #region Property Setters & Getters
        /// <summary>
        /// Numeric mirror of Line1X1Screen. The Screen setter assigns it only after TryCalculations
        /// has returned, so calculations read the text field, not this property. Setting it
        /// directly raises a change notice but neither recalculates nor updates the text.
        /// </summary>
        public double Line1X1
        {
            get { return _line1X1; }
            set { _line1X1 = value; OnPropertyChanged("Line1X1"); }
        }

        public double Line1Y1
        {
            get { return _line1Y1; }
            set { _line1Y1 = value; OnPropertyChanged("Line1Y1"); }
        }

        public double Line1X2
        {
            get { return _line1X2; }
            set { _line1X2 = value; OnPropertyChanged("Line1X2"); }
        }

        public double Line1Y2
        {
            get { return _line1Y2; }
            set { _line1Y2 = value; OnPropertyChanged("Line1Y2"); }
        }

        public double Line1Angle
        {
            get { return _line1Angle; }
            set { _line1Angle = value; OnPropertyChanged("Line1Angle"); }
        }


        public double Line2X1
        {
            get { return _line2X1; }
            set { _line2X1 = value; OnPropertyChanged("Line2X1"); }
        }

        public double Line2Y1
        {
            get { return _line2Y1; }
            set { _line2Y1 = value; OnPropertyChanged("Line2Y1"); }
        }

        public double Line2X2
        {
            get { return _line2X2; }
            set { _line2X2 = value; OnPropertyChanged("Line2X2"); }
        }

        public double Line2Y2
        {
            get { return _line2Y2; }
            set { _line2Y2 = value; OnPropertyChanged("Line2Y2"); }
        }

        public double Line2Angle
        {
            get { return _line2Angle; }
            set { _line2Angle = value; OnPropertyChanged("Line2Angle"); }
        }


        /// <summary>
        /// Numeric intersection pair. CheckForIntersections publishes its result through
        /// IntersectionXScreen and IntersectionYScreen below.
        /// </summary>
        public double IntersectionX
        {
            get { return _intersectionX; }
            set { _intersectionX = value; OnPropertyChanged("IntersectionX"); }
        }

        public double IntersectionY
        {
            get { return _intersectionY; }
            set { _intersectionY = value; OnPropertyChanged("IntersectionY"); }
        }


        public string Line1X1Screen
        {
            // Returns the stored text cut, not rounded, to DecimalAccuracy fraction digits. With
            // "12.3456" stored and DecimalAccuracy at 2, the view gets "12.34". The stored text
            // itself keeps four decimals.
            get 
            {
                if (_line1X1Screen.Equals("UNKNOWN"))
                    return _line1X1Screen;

                // Splitting on '.' needs the stored text to have a fraction part at least
                // DecimalAccuracy long, which the setter's 0.0000 formatting supplies. "UNKNOWN"
                // is returned before this point because it has no '.'.
                string[] savedScreen = _line1X1Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                // The input is first passed through HelperFunctions.CheckValueEmpty with "UNKNOWN"
                // as the second argument, and every check below works on that result.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                // Clearing path: the text becomes "UNKNOWN", the user marker is dropped and the
                // number goes back to 100000. TryCalculations is not called here, so values
                // already computed from this input stay on screen.
                if (value.Equals("UNKNOWN"))
                {
                    _line1X1Screen = value;
                    Line1X1AstScreen = "";
                    Line1X1 = 100000;
                    OnPropertyChanged("Line1X1Screen");
                    return;
                }
                
                double[] textMath;

                // A leading '=' turns the rest of the text into an expression for TextMathEval.
                // Its result array carries 1 in the first element on failure and the value in the
                // second.
                if (check[0] == '=')
                {
                    // The substring is everything after the '=' character.
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    // On a failed expression a dialog is shown and MainWindow.isNumberIssue is
                    // raised. The field keeps its previous text, number and marker, because the
                    // method returns before anything is stored.
                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line1X1Screen = textMath[1].ToString();

                    // Only a direct user entry arrives here with changed false. It marks the field
                    // as user supplied and runs TryCalculations with the guard raised. When
                    // TryCalculations itself writes this property, changed is already true, so the
                    // value is stored and formatted but stays unmarked and starts no further
                    // calculation.
                    if (!changed)
                    {
                        changed = true;

                        Line1X1AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    // Order matters: TryCalculations above read the raw text, and only now are the
                    // number and the four-decimal text updated.
                    Line1X1 = Convert.ToDouble(_line1X1Screen);
                    _line1X1Screen = String.Format("{0:0.0000}", Line1X1);
                    OnPropertyChanged("Line1X1Screen");
                    return;
                }

                double output;

                // Plain input must parse as a double. Otherwise the same dialog-and-flag handling
                // as a failed expression applies and nothing is stored.
                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line1X1Screen = value.Trim(' ');
                
                // Same guard as in the expression path: the '*' mark and the calculation happen
                // only for a direct entry.
                if (!changed)
                {
                    changed = true;

                    Line1X1AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                // Example: input "3.5" is parsed as 3.5 by the calculation, then stored here as
                // the number 3.5 and the text "3.5000".
                Line1X1 = Convert.ToDouble(_line1X1Screen);
                _line1X1Screen = String.Format("{0:0.0000}", Line1X1);
                OnPropertyChanged("Line1X1Screen");
            }
        }

        public string Line1Y1Screen
        {
            get 
            {
                if (_line1Y1Screen.Equals("UNKNOWN"))
                    return _line1Y1Screen;

                string[] savedScreen = _line1Y1Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line1Y1Screen = value;
                    Line1Y1AstScreen = "";
                    Line1Y1 = 100000;
                    OnPropertyChanged("Line1Y1Screen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line1Y1Screen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line1Y1AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line1Y1 = Convert.ToDouble(_line1Y1Screen);
                    _line1Y1Screen = String.Format("{0:0.0000}", Line1Y1);
                    OnPropertyChanged("Line1Y1Screen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line1Y1Screen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line1Y1AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line1Y1 = Convert.ToDouble(_line1Y1Screen);
                _line1Y1Screen = String.Format("{0:0.0000}", Line1Y1);
                OnPropertyChanged("Line1Y1Screen");
            }
        }

        public string Line1X2Screen
        {
            get 
            {
                if (_line1X2Screen.Equals("UNKNOWN"))
                    return _line1X2Screen;

                string[] savedScreen = _line1X2Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line1X2Screen = value;
                    Line1X2AstScreen = "";
                    Line1X2 = 100000;
                    OnPropertyChanged("Line1X2Screen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line1X2Screen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line1X2AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line1X2 = Convert.ToDouble(_line1X2Screen);
                    _line1X2Screen = String.Format("{0:0.0000}", Line1X2);
                    OnPropertyChanged("Line1X2Screen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line1X2Screen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line1X2AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line1X2 = Convert.ToDouble(_line1X2Screen);
                _line1X2Screen = String.Format("{0:0.0000}", Line1X2);
                OnPropertyChanged("Line1X2Screen");
            }
        }

        public string Line1Y2Screen
        {
            get 
            {
                if (_line1Y2Screen.Equals("UNKNOWN"))
                    return _line1Y2Screen;

                string[] savedScreen = _line1Y2Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line1Y2Screen = value;
                    Line1Y2AstScreen = "";
                    Line1Y2 = 100000;
                    OnPropertyChanged("Line1Y2Screen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line1Y2Screen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line1Y2AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line1Y2 = Convert.ToDouble(_line1Y2Screen);
                    _line1Y2Screen = String.Format("{0:0.0000}", Line1Y2);
                    OnPropertyChanged("Line1Y2Screen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line1Y2Screen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line1Y2AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line1Y2 = Convert.ToDouble(_line1Y2Screen);
                _line1Y2Screen = String.Format("{0:0.0000}", Line1Y2);
                OnPropertyChanged("Line1Y2Screen");
            }
        }

        public string Line1AngleScreen
        {
            get 
            {
                if (_line1AngleScreen.Equals("UNKNOWN"))
                    return _line1AngleScreen;

                string[] savedScreen = _line1AngleScreen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line1AngleScreen = value;
                    Line1AngleAstScreen = "";
                    Line1Angle = 100000;
                    OnPropertyChanged("Line1AngleScreen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line1AngleScreen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line1AngleAstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line1Angle = Convert.ToDouble(_line1AngleScreen);
                    _line1AngleScreen = String.Format("{0:0.0000}", Line1Angle);
                    OnPropertyChanged("Line1AngleScreen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line1AngleScreen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;
                    
                    Line1AngleAstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line1Angle = Convert.ToDouble(_line1AngleScreen);
                _line1AngleScreen = String.Format("{0:0.0000}", Line1Angle);
                OnPropertyChanged("Line1AngleScreen");
            }
        }

        public string Line2X1Screen
        {
            get 
            {
                if (_line2X1Screen.Equals("UNKNOWN"))
                    return _line2X1Screen;

                string[] savedScreen = _line2X1Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line2X1Screen = value;
                    Line2X1AstScreen = "";
                    Line2X1 = 100000;
                    OnPropertyChanged("Line2X1Screen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line2X1Screen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line2X1AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line2X1 = Convert.ToDouble(_line2X1Screen);
                    _line2X1Screen = String.Format("{0:0.0000}", Line2X1);
                    OnPropertyChanged("Line2X1Screen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line2X1Screen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line2X1AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line2X1 = Convert.ToDouble(_line2X1Screen);
                _line2X1Screen = String.Format("{0:0.0000}", Line2X1);
                OnPropertyChanged("Line2X1Screen");
            }
        }

        public string Line2Y1Screen
        {
            get 
            {
                if (_line2Y1Screen.Equals("UNKNOWN"))
                    return _line2Y1Screen;

                string[] savedScreen = _line2Y1Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line2Y1Screen = value;
                    Line2Y1AstScreen = "";
                    Line2Y1 = 100000;
                    OnPropertyChanged("Line2Y1Screen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line2Y1Screen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line2Y1AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line2Y1 = Convert.ToDouble(_line2Y1Screen);
                    _line2Y1Screen = String.Format("{0:0.0000}", Line2Y1);
                    OnPropertyChanged("Line2Y1Screen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line2Y1Screen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line2Y1AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line2Y1 = Convert.ToDouble(_line2Y1Screen);
                _line2Y1Screen = String.Format("{0:0.0000}", Line2Y1);
                OnPropertyChanged("Line2Y1Screen");
            }
        }

        public string Line2X2Screen
        {
            get 
            {
                if (_line2X2Screen.Equals("UNKNOWN"))
                    return _line2X2Screen;

                string[] savedScreen = _line2X2Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line2X2Screen = value;
                    Line2X2AstScreen = "";
                    Line2X2 = 100000;
                    OnPropertyChanged("Line2X2Screen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line2X2Screen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line2X2AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line2X2 = Convert.ToDouble(_line2X2Screen);
                    _line2X2Screen = String.Format("{0:0.0000}", Line2X2);
                    OnPropertyChanged("Line2X2Screen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line2X2Screen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line2X2AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line2X2 = Convert.ToDouble(_line2X2Screen);
                _line2X2Screen = String.Format("{0:0.0000}", Line2X2);
                OnPropertyChanged("Line2X2Screen");
            }
        }

        public string Line2Y2Screen
        {
            get 
            {
                if (_line2Y2Screen.Equals("UNKNOWN"))
                    return _line2Y2Screen;

                string[] savedScreen = _line2Y2Screen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line2Y2Screen = value;
                    Line2Y2AstScreen = "";
                    Line2Y2 = 100000;
                    OnPropertyChanged("Line2Y2Screen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line2Y2Screen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line2Y2AstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line2Y2 = Convert.ToDouble(_line2Y2Screen);
                    _line2Y2Screen = String.Format("{0:0.0000}", Line2Y2);
                    OnPropertyChanged("Line2Y2Screen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line2Y2Screen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line2Y2AstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line2Y2 = Convert.ToDouble(_line2Y2Screen);
                _line2Y2Screen = String.Format("{0:0.0000}", Line2Y2);
                OnPropertyChanged("Line2Y2Screen");
            }
        }

        public string Line2AngleScreen
        {
            get 
            {
                if (_line2AngleScreen.Equals("UNKNOWN"))
                    return _line2AngleScreen;

                string[] savedScreen = _line2AngleScreen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] check = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    _line2AngleScreen = value;
                    Line2AngleAstScreen = "";
                    Line2Angle = 100000;
                    OnPropertyChanged("Line2AngleScreen");
                    return;
                }

                double[] textMath;

                if (check[0] == '=')
                {
                    textMath = TextMathEval.Evaluate(value.Substring(1, check.Length - 1));

                    if (textMath[0] == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _line2AngleScreen = textMath[1].ToString();

                    if (!changed)
                    {
                        changed = true;

                        Line2AngleAstScreen = "*";
                        TryCalculations();

                        changed = false;
                    }
                    
                    Line2Angle = Convert.ToDouble(_line2AngleScreen);
                    _line2AngleScreen = String.Format("{0:0.0000}", Line2Angle);
                    OnPropertyChanged("Line2AngleScreen");
                    return;
                }

                double output;

                if (!double.TryParse(value, out output))
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                    return;
                }

                _line2AngleScreen = value.Trim(' ');
                
                if (!changed)
                {
                    changed = true;

                    Line2AngleAstScreen = "*";
                    TryCalculations();
                    changed = false;
                }
                
                Line2Angle = Convert.ToDouble(_line2AngleScreen);
                _line2AngleScreen = String.Format("{0:0.0000}", Line2Angle);
                OnPropertyChanged("Line2AngleScreen");
            }
        }


        /// <summary>
        /// Unlike the input properties, this setter stores whatever it is given, without parsing or
        /// recalculating. CheckForIntersections formats the value to four decimals before setting
        /// it, which the getter's split on '.' depends on.
        /// </summary>
        public string IntersectionXScreen
        {
            get 
            {
                if (_intersectionXScreen.Equals("UNKNOWN"))
                    return _intersectionXScreen;

                string[] savedScreen = _intersectionXScreen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                _intersectionXScreen = value;
                OnPropertyChanged("IntersectionXScreen");
            }
        }

        /// <summary>
        /// Same contract as IntersectionXScreen, for the Y of the crossing.
        /// </summary>
        public string IntersectionYScreen
        {
            get
            {
                if (_intersectionYScreen.Equals("UNKNOWN"))
                    return _intersectionYScreen;

                string[] savedScreen = _intersectionYScreen.Split('.');
                return savedScreen[0] + "." + savedScreen[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                _intersectionYScreen = value;
                OnPropertyChanged("IntersectionYScreen");
            }
        }

        /// <summary>
        /// Only CheckForIntersections and ClearAll set this message.
        /// </summary>
        public string UserMessage
        {
            get { return _userMessage; }
            set
            {
                _userMessage = value;
                OnPropertyChanged("UserMessage");
            }
        }

        /// <summary>
        /// Marker properties only store and notify. The input setters set them to '*' on user entry
        /// and to "" on clear, and ClearAll empties them all.
        /// </summary>
        public string Line1X1AstScreen
        {
            get { return _line1X1AstScreen; }
            set
            {
                _line1X1AstScreen = value;
                OnPropertyChanged("Line1X1AstScreen");
            }
        }

        public string Line1Y1AstScreen
        {
            get { return _line1Y1AstScreen; }
            set
            {
                _line1Y1AstScreen = value;
                OnPropertyChanged("Line1Y1AstScreen");
            }
        }

        public string Line1X2AstScreen
        {
            get { return _line1X2AstScreen; }
            set
            {
                _line1X2AstScreen = value;
                OnPropertyChanged("Line1X2AstScreen");
            }
        }

        public string Line1Y2AstScreen
        {
            get { return _line1Y2AstScreen; }
            set
            {
                _line1Y2AstScreen = value;
                OnPropertyChanged("Line1Y2AstScreen");
            }
        }

        public string Line1AngleAstScreen
        {
            get { return _line1AngleAstScreen; }
            set
            {
                _line1AngleAstScreen = value;
                OnPropertyChanged("Line1AngleAstScreen");
            }
        }


        public string Line2X1AstScreen
        {
            get { return _line2X1AstScreen; }
            set
            {
                _line2X1AstScreen = value;
                OnPropertyChanged("Line2X1AstScreen");
            }
        }

        public string Line2Y1AstScreen
        {
            get { return _line2Y1AstScreen; }
            set
            {
                _line2Y1AstScreen = value;
                OnPropertyChanged("Line2Y1AstScreen");
            }
        }

        public string Line2X2AstScreen
        {
            get { return _line2X2AstScreen; }
            set
            {
                _line2X2AstScreen = value;
                OnPropertyChanged("Line2X2AstScreen");
            }
        }

        public string Line2Y2AstScreen
        {
            get { return _line2Y2AstScreen; }
            set
            {
                _line2Y2AstScreen = value;
                OnPropertyChanged("Line2Y2AstScreen");
            }
        }

        public string Line2AngleAstScreen
        {
            get { return _line2AngleAstScreen; }
            set
            {
                _line2AngleAstScreen = value;
                OnPropertyChanged("Line2AngleAstScreen");
            }
        }


        #endregion

        /// <summary>
        /// Each input goes through its Screen setter, which drops the marker and resets the number
        /// to 100000 without running TryCalculations. The intersection texts and message are reset
        /// directly. The explicit marker resets afterwards repeat what the setters already did, and
        /// changed is not touched.
        /// </summary>
        public void ClearAll()
        {
            Line1X1Screen = "UNKNOWN";
            Line1Y1Screen = "UNKNOWN";
            Line1X2Screen = "UNKNOWN";
            Line1Y2Screen = "UNKNOWN";
            Line1AngleScreen = "UNKNOWN";
            Line2X1Screen = "UNKNOWN";
            Line2Y1Screen = "UNKNOWN";
            Line2X2Screen = "UNKNOWN";
            Line2Y2Screen = "UNKNOWN";
            Line2AngleScreen = "UNKNOWN";
            IntersectionXScreen = "UNKNOWN";
            IntersectionYScreen = "UNKNOWN";
            UserMessage = "";
            Line1X1AstScreen = "";
            Line1Y1AstScreen = "";
            Line1X2AstScreen = "";
            Line1Y2AstScreen = "";
            Line1AngleAstScreen = "";
            Line2X1AstScreen = "";
            Line2Y1AstScreen = "";
            Line2X2AstScreen = "";
            Line2Y2AstScreen = "";
            Line2AngleAstScreen = "";
        }

        public void TryCalculations()
        {
            //Both lines had end points known
            if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1X2AstScreen == "*" && _line1Y2AstScreen == "*" && _line2X1AstScreen == "*" && _line2Y1AstScreen == "*" && _line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
            {
                // Case one: all eight coordinates are user entries, so both segments are fully
                // known and no point has to be invented.
                Geometry.Line2D line1 = new Geometry.Line2D();
                // Points are built from the private text fields. When this is reached from a
                // setter, the field being set still holds its raw trimmed text.
                Point l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                Point l1p2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                line1.p1 = l1p1;
                line1.p2 = l1p2;

                Geometry.Line2D line2 = new Geometry.Line2D();
                Point l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                Point l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                line2.p1 = l2p1;
                line2.p2 = l2p2;

                // Angles come from Geometry.Angle with 1 as the first argument and the start and
                // end points after it. The results replace both angle texts, so any typed angles
                // are overwritten in this case.
                double l1ang = Geometry.Angle(1, l1p1, l1p2);
                double l2ang = Geometry.Angle(1, l2p1, l2p2);

                Line1AngleScreen = l1ang.ToString();
                Line2AngleScreen = l2ang.ToString();

                // The returned tuple is not used here, because CheckForIntersections already shows
                // the point and the message.
                CheckForIntersections(line1, line2);
                return;
            }
            
            if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1X2AstScreen == "*" && _line1Y2AstScreen == "*")
            {
                if ((_line2X1AstScreen == "*" && _line2Y1AstScreen == "*") || (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*"))
                {
                    if (_line2AngleAstScreen == "*")
                    {
                        Geometry.Line2D line1 = new Geometry.Line2D();
                        Point l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                        Point l1p2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                        line1.p1 = l1p1;
                        line1.p2 = l1p2;

                        double l1ang = Geometry.Angle(1, l1p1, l1p2);
                        Line1AngleScreen = l1ang.ToString();

                        Geometry.Line2D line2 = new Geometry.Line2D();

                        Point l2p1 = new Point();
                        Point l2p2 = new Point();

                        double l2ang = Convert.ToDouble(_line2AngleScreen);

                        if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                        {
                            l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                            l2p2 = new Point(100000, l2p1.Y);
                            l2p2 = Geometry.TG_RotatePoint(l2ang, l2p1, l2p2);
                        }
                        else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                        {
                            // When only the end is known, the helper goes to x = -100000 on the
                            // end's Y, the side opposite to the start case, and the rotated result
                            // becomes the start.
                            l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                            l2p1 = new Point(-100000, l2p2.Y);
                            l2p1 = Geometry.TG_RotatePoint(l2ang, l2p2, l2p1);
                        }

                        line2.p1 = l2p1;
                        line2.p2 = l2p2;

                        var intersectData = CheckForIntersections(line1, line2);

                        if (intersectData.Item1 == 0)
                        {
                            if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                            {
                                l2p2 = intersectData.Item2;
                                Line2X2Screen = l2p2.X.ToString();
                                Line2Y2Screen = l2p2.Y.ToString();
                            }
                            else
                            {
                                l2p1 = intersectData.Item2;
                                Line2X1Screen = l2p1.X.ToString();
                                Line2Y1Screen = l2p1.Y.ToString();
                            }
                        }
                        // This case returns even when no point was found, so the angle-only blocks
                        // at the end are skipped. Line1AngleScreen has already been set above.
                        return;
                    }
                }
            }

            if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*" && _line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
            {
                if ((_line1X1AstScreen == "*" && _line1Y1AstScreen == "*") || (_line1X2AstScreen == "*" && _line1Y2AstScreen == "*"))
                {
                    if (_line1AngleAstScreen == "*")
                    {
                        Geometry.Line2D line1 = new Geometry.Line2D();
                        Point l1p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                        Point l1p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                        line1.p1 = l1p1;
                        line1.p2 = l1p2;

                        double l1ang = Geometry.Angle(1, l1p1, l1p2);
                        Line2AngleScreen = l1ang.ToString();

                        Geometry.Line2D line2 = new Geometry.Line2D();

                        Point l2p1 = new Point();
                        Point l2p2 = new Point();

                        double l2ang = Convert.ToDouble(_line1AngleScreen);

                        if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*")
                        {
                            l2p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                            l2p2 = new Point(100000, l2p1.Y);
                            l2p2 = Geometry.TG_RotatePoint(l2ang, l2p1, l2p2);
                        }
                        else if (_line1X2AstScreen == "*" && _line1Y2AstScreen == "*")
                        {
                            l2p2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                            l2p1 = new Point(-100000, l2p2.Y);
                            l2p1 = Geometry.TG_RotatePoint(l2ang, l2p2, l2p1);
                        }

                        line2.p1 = l2p1;
                        line2.p2 = l2p2;

                        var intersectData = CheckForIntersections(line2, line1);

                        if (intersectData.Item1 == 0)
                        {
                            if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*")
                            {
                                l2p2 = intersectData.Item2;
                                Line1X2Screen = l2p2.X.ToString();
                                Line1Y2Screen = l2p2.Y.ToString();
                            }
                            else if (_line1X2AstScreen == "*" && _line1Y2AstScreen == "*")
                            {
                                l2p1 = intersectData.Item2;
                                Line1X1Screen = l2p1.X.ToString();
                                Line1Y1Screen = l2p1.Y.ToString();
                            }
                        }
                        return;
                    }
                }
            }

            if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1AngleAstScreen == "*" && _line2AngleAstScreen == "*")
            {
                if ((_line2X1AstScreen == "*" && _line2Y1AstScreen == "*") || (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*"))
                {
                    Geometry.Line2D line1 = new Geometry.Line2D();
                    Point l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                    Point l1p2 = new Point(100000, l1p1.Y);
                    l1p2 = Geometry.TG_RotatePoint(Convert.ToDouble(_line1AngleScreen), l1p1, l1p2);                    

                    line1.p1 = l1p1;
                    line1.p2 = l1p2;

                    Geometry.Line2D line2 = new Geometry.Line2D();
                    Point l2p1 = new Point();
                    Point l2p2 = new Point();

                    double l2ang = Convert.ToDouble(_line2AngleScreen);

                    if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                    {
                        l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                        l2p2 = new Point(100000, l2p1.Y);
                        l2p2 = Geometry.TG_RotatePoint(l2ang, l2p1, l2p2);
                    }
                    else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                    {
                        l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                        l2p1 = new Point(-100000, l2p2.Y);
                        l2p1 = Geometry.TG_RotatePoint(l2ang, l2p2, l2p1);
                    }

                    line2.p1 = l2p1;
                    line2.p2 = l2p2;

                    var intersectData = CheckForIntersections(line1, line2);

                    if (intersectData.Item1 == 0)
                    {
                        var act = intersectData.Item2;

                        l1p2 = act;

                        Line1X2Screen = l1p2.X.ToString();
                        Line1Y2Screen = l1p2.Y.ToString();

                        if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                        {
                            l2p2 = act;
                            Line2X2Screen = l2p2.X.ToString();
                            Line2Y2Screen = l2p2.Y.ToString();
                        }
                        else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                        {
                            l2p1 = act;
                            Line2X1Screen = l2p1.X.ToString();
                            Line2Y1Screen = l2p1.Y.ToString();
                        }
                    }
                    return;
                }
            }

            if (_line1X2AstScreen == "*" && _line1Y2AstScreen == "*" && _line1AngleAstScreen == "*" && _line2AngleAstScreen == "*")
            {
                if ((_line2X1AstScreen == "*" && _line2Y1AstScreen == "*") || (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*"))
                {
                    Geometry.Line2D line1 = new Geometry.Line2D();
                    Point l1p1 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                    Point l1p2 = new Point(-100000, l1p1.Y);
                    l1p2 = Geometry.TG_RotatePoint(Convert.ToDouble(_line1AngleScreen), l1p1, l1p2);

                    line1.p1 = l1p2;
                    line1.p2 = l1p1;

                    Geometry.Line2D line2 = new Geometry.Line2D();
                    Point l2p1 = new Point();
                    Point l2p2 = new Point();

                    double l2ang = Convert.ToDouble(_line2AngleScreen);

                    if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                    {
                        l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                        l2p2 = new Point(100000, l2p1.Y);
                        l2p2 = Geometry.TG_RotatePoint(l2ang, l2p1, l2p2);
                    }
                    else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                    {
                        l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                        l2p1 = new Point(-100000, l2p2.Y);
                        l2p1 = Geometry.TG_RotatePoint(l2ang, l2p2, l2p1);
                    }

                    line2.p1 = l2p1;
                    line2.p2 = l2p2;

                    var intersectData = CheckForIntersections(line1, line2);

                    if (intersectData.Item1 == 0)
                    {
                        var act = intersectData.Item2;

                        l1p1 = act;

                        Line1X1Screen = l1p1.X.ToString();
                        Line1Y1Screen = l1p1.Y.ToString();

                        if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                        {
                            l2p2 = act;
                            Line2X2Screen = l2p2.X.ToString();
                            Line2Y2Screen = l2p2.Y.ToString();
                        }
                        else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                        {
                            l2p1 = act;
                            Line2X1Screen = l2p1.X.ToString();
                            Line2Y1Screen = l2p1.Y.ToString();
                        }
                    }
                    return;
                }
            }

            //Line 1 Angle Calculations
            if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1X2AstScreen == "*" && _line1Y2AstScreen == "*")
            {
                Point l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                Point l1p2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));

                double l1ang = Geometry.Angle(1, l1p1, l1p2);
                Line1AngleScreen = l1ang.ToString();
            }

            //Line 2 Angle Calculations
            if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*" && _line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
            {
                Point l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                Point l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));

                double l2ang = Geometry.Angle(1, l2p1, l2p2);
                Line2AngleScreen = l2ang.ToString();
            }
        }

        /// <summary>
        /// Returns the result of Geometry.TG_IntLines, whose first item the callers treat as 0 when
        /// a point was found, and shows the point. The given segments are tried first. If they do
        /// not cross, each line is replaced by a long span through its start point at the same
        /// angle and tried again, so the second result reports a crossing of the extended lines.
        /// </summary>
        public (int, Point) CheckForIntersections(Geometry.Line2D line1, Geometry.Line2D line2)
        {
            // Results from an earlier call are cleared first, so a failed search shows "UNKNOWN"
            // and a message rather than an old point.
            IntersectionXScreen = "UNKNOWN";
            IntersectionYScreen = "UNKNOWN";
            UserMessage = "";
            //Both lines have the end points so it is simple to find if they intersect
            var intData = Geometry.TG_IntLines(line1, line2);

            if (intData.Item1 == 0)
            {
                var pts = intData.Item2;
                // Formatted to four decimals here because the IntersectionXScreen setter stores
                // text as given and its getter splits on '.'.
                IntersectionXScreen = String.Format("{0:0.0000}", pts.X);
                IntersectionYScreen = String.Format("{0:0.0000}", pts.Y);
                return intData;
            }

            //Line 1
            var l1p1 = line1.p1;
            var l1p2 = line1.p2;

            // The extension recomputes each line's angle from its own two points and places
            // helpers at x = -100000 and x = 100000 on the start's Y. It then passes each helper
            // with that angle and the start point to Geometry.TG_RotatePoint. Example: start (0,
            // 5) gives helpers (-100000, 5) and (100000, 5) before the call.
            double l1ang = Geometry.Angle(1, l1p1, l1p2);
            var l1p3 = new Point(-100000, l1p1.Y);
            Point l1p4 = new Point(100000, l1p1.Y);

            l1p3 = Geometry.TG_RotatePoint(l1ang, l1p1, l1p3);
            l1p4 = Geometry.TG_RotatePoint(l1ang, l1p1, l1p4);

            // The Line2D arguments are given the extended end points. The new points depend only
            // on the start point and the angle, so the original end point's position along the
            // line is not kept.
            line1.p1 = l1p3;
            line1.p2 = l1p4;

            //Line 2
            Point l2p1 = line2.p1;
            Point l2p2 = line2.p2;

            double l2ang = Geometry.Angle(1, l2p1, l2p2);
            var l2p3 = new Point(-100000, l2p1.Y);
            Point l2p4 = new Point(100000, l2p1.Y);

            l2p3 = Geometry.TG_RotatePoint(l2ang, l2p1, l2p3);
            l2p4 = Geometry.TG_RotatePoint(l2ang, l2p1, l2p4);

            line2.p1 = l2p3;
            line2.p2 = l2p4;

            // Second attempt, on the extended lines. A point found here is shown together with a
            // note that it lies outside the segments.
            intData = Geometry.TG_IntLines(line1, line2);

            if (intData.Item1 == 0)
            {
                var pts = intData.Item2;
                IntersectionXScreen = String.Format("{0:0.0000}", pts.X);
                IntersectionYScreen = String.Format("{0:0.0000}", pts.Y);
                
                UserMessage = "Intersection occurs outside segment.";
                return intData;
            }
            
            // Neither attempt found a point. The returned tuple is the second TG_IntLines result,
            // whose first item is not 0, so callers in TryCalculations write no end points.
            UserMessage = "No intersection found.";
            return intData;
        }
    }
}
