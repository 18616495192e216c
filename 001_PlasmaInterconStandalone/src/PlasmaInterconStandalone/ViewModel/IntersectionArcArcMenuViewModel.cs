/*
 * Backs a menu that finds where two circles cross. The user types each circle's centre and radius
 * as text, either a plain number or an expression that starts with '='. Each Circle*Screen setter
 * checks the text, stores it and calls TryCalculations. Once all six circle fields hold values,
 * TryCalculations builds two Circle2D values, asks TG_IntCircles for the crossing points and
 * writes them into the Intersection*Screen properties. The getters shorten displayed text to
 * DecimalAccuracy digits after the point.
 */
using System.Windows;
using System;
using System.Drawing;
using PlasmaInterconStandalone.MessageBox;
using static PlasmaInterconStandalone.Geometry;

namespace PlasmaInterconStandalone.ViewModel
{
    public class IntersectionArcArcMenuViewModel : MainViewModel
    {
        /// <summary>
        /// The circle numbers start at 100000, the same value each setter writes back whenever the
        /// matching text is reset to UNKNOWN.
        /// </summary>
        private double _circle1X = 100000;
        private double _circle1Y = 100000;
        private double _circle1Radius = 100000;
        private double _circle2X = 100000;
        private double _circle2Y = 100000;
        private double _circle2Radius = 100000;

        /// <summary>
        /// These start at 100000 like the circle numbers; TryCalculations writes its results to the
        /// matching text properties, not to these.
        /// </summary>
        private double _intersection1X = 100000;
        private double _intersection1Y = 100000;
        private double _intersection2X = 100000;
        private double _intersection2Y = 100000;

        /// <summary>
        /// "UNKNOWN" marks a field that has no value yet, and TryCalculations does its work only
        /// when none of the six circle texts hold it.
        /// </summary>
        private string _circle1XScreen = "UNKNOWN";
        private string _circle1YScreen = "UNKNOWN";
        private string _circle1RadiusScreen = "UNKNOWN";

        private string _circle2XScreen = "UNKNOWN";
        private string _circle2YScreen = "UNKNOWN";
        private string _circle2RadiusScreen = "UNKNOWN";

        /// <summary>
        /// Result texts, which TryCalculations fills with four decimal places or sets back to
        /// UNKNOWN when there is no such point.
        /// </summary>
        private string _intersection1XScreen = "UNKNOWN";
        private string _intersection1YScreen = "UNKNOWN";
        private string _intersection2XScreen = "UNKNOWN";
        private string _intersection2YScreen = "UNKNOWN";

        

        /// <summary>
        /// Copies the three colours and DivLines from the given view model so this menu shows the
        /// same settings; every circle and result field keeps its UNKNOWN starting value.
        /// </summary>
        public IntersectionArcArcMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;
            this.DivLines = context.DivLines;
        }

        /// <summary>
        /// Each numeric property raises a change notice on set. The Screen setters assign it after
        /// parsing, so it follows the last accepted text, or holds 100000 after a reset.
        /// </summary>
        public double Circle1X
        {
            get
            {
                return this._circle1X;
            }
            set
            {
                this._circle1X = value;
                OnPropertyChanged("Circle1X");
            }
        }

        public double Circle1Y
        {
            get
            {
                return this._circle1Y;
            }
            set
            {
                this._circle1Y = value;
                OnPropertyChanged("Circle1Y");
            }
        }
        public double Circle1Radius
        {
            get
            {
                return this._circle1Radius;
            }
            set
            {
                this._circle1Radius = value;
                OnPropertyChanged("Circle1Radius");
            }
        }
        public double Circle2X
        {
            get
            {
                return this._circle2X;
            }
            set
            {
                this._circle2X = value;
                OnPropertyChanged("Circle2X");
            }
        }

        public double Circle2Y
        {
            get
            {
                return this._circle2Y;
            }
            set
            {
                this._circle2Y = value;
                OnPropertyChanged("Circle2Y");
            }
        }
        public double Circle2Radius
        {
            get
            {
                return this._circle2Radius;
            }
            set
            {
                this._circle2Radius = value;
                OnPropertyChanged("Circle2Radius");
            }
        }
        /// <summary>
        /// The intersection numbers raise change notices like the circle numbers; within this class
        /// only their own setters assign them.
        /// </summary>
        public double Intersection1X
        {
            get
            {
                return this._intersection1X;
            }
            set
            {
                this._intersection1X = value;
                OnPropertyChanged("Intersection1X");
            }
        }

        public double Intersection1Y
        {
            get
            {
                return this._intersection1Y;
            }
            set
            {
                this._intersection1Y = value;
                OnPropertyChanged("Intersection1Y");
            }
        }
        public double Intersection2X
        {
            get
            {
                return this._intersection2X;
            }
            set
            {
                this._intersection2X = value;
                OnPropertyChanged("Intersection2X");
            }
        }

        public double Intersection2Y
        {
            get
            {
                return this._intersection2Y;
            }
            set
            {
                this._intersection2Y = value;
                OnPropertyChanged("Intersection2Y");
            }
        }

        /// <summary>
        /// Set while a setter's call to TryCalculations is running, so a circle setter reached
        /// again during that call skips its own recalculation instead of nesting another one; it is
        /// cleared as soon as the call returns.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// Display text for the first circle's centre X. The getter returns UNKNOWN as it is;
        /// otherwise it cuts the digits after the point to DecimalAccuracy without rounding, so
        /// stored "12.3456" with DecimalAccuracy 2 shows as "12.34".
        /// </summary>
        public string Circle1XScreen
        {
            get
            {
                if(this._circle1XScreen.Equals("UNKNOWN"))
                {
                    return this._circle1XScreen;
                }
                else
                {
                    var s = this._circle1XScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            set
            {
                // The input is first passed through HelperFunctions.CheckValueEmpty, and every
                // check below works on what that returns.
                value = HelperFunctions.CheckValueEmpty(value);
                char[] array = value.ToCharArray();

                // UNKNOWN clears the field: the number goes back to 100000 and no recalculation
                // runs, so the result texts keep their last values until another circle field is
                // accepted.
                if (value.Equals("UNKNOWN"))
                {
                    this._circle1XScreen = value;
                    this.Circle1X = 100000;
                    OnPropertyChanged("Circle1XScreen");
                    return;
                }
           
                double[] result = null;
                // A leading '=' marks an expression. The text after it goes to
                // TextMathEval.Evaluate, whose first element equal to 1 is treated as failure and
                // whose second element is the value.
                if (array[0] == '=')
                {
                    result = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
                    if (result[0] == 1)
                    {
                        // On a failed expression a dialog is shown, MainWindow.isNumberIssue is
                        // raised, and the previous text and number are left as they were.
                        var validationMessage = new RYOMessageBox("Invalid data entered", 0);
                        validationMessage.ShowDialog();
                        MainWindow.isNumberIssue = true;

                        return;
                    }
                    else
                    {
                        // The new text is stored before TryCalculations because that method reads
                        // the _...Screen strings, not the numeric properties.
                        this._circle1XScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            this.TryCalculations();
                            changed = false;
                        }
                        // After the calculation the number is read back from the stored text, and
                        // the text is rewritten with four decimals, so a result of 3 is shown as
                        // 3.0000.
                        this.Circle1X = Convert.ToDouble(this._circle1XScreen);
                        this._circle1XScreen = String.Format("{0:0.0000}", this._circle1X);
                        OnPropertyChanged("Circle1XScreen");
                        return;
                    }
                }
                double new_val = 0;
                // A plain entry must parse as a double; if it does not, the same dialog and flag
                // as a failed expression leave the field unchanged.
                if(!Double.TryParse(value, out new_val))
                {
                    var validationMessage = new RYOMessageBox("The X value for End-point must be a number", 0);
                    validationMessage.ShowDialog();
                    MainWindow.isNumberIssue = true;

                    return;
                }
                // The trimmed text is what TryCalculations converts and what the number below is
                // read from.
                this._circle1XScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    this.TryCalculations();
                    changed = false;
                }
                // The same ordering as the expression branch applies: recalculate from the stored
                // text, then update the number, then reformat to four decimals, so "5" becomes
                // "5.0000".
                this.Circle1X = Convert.ToDouble(this._circle1XScreen);
                this._circle1XScreen = String.Format("{0:0.0000}", this._circle1X);
                OnPropertyChanged("Circle1XScreen");
            }
        }

        /// <summary>
        /// Display text for the first circle's centre Y, shortened to DecimalAccuracy digits in the
        /// same way as Circle1XScreen.
        /// </summary>
        public string Circle1YScreen
        {
            get
            {
                if (this._circle1YScreen.Equals("UNKNOWN"))
                {
                    return this._circle1YScreen;
                }
                else
                {
                    var s = this._circle1YScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            // Follows the same steps as Circle1XScreen, but for Circle1Y: UNKNOWN resets the
            // number to 100000, '=' entries are evaluated, plain entries must parse, and any
            // accepted text triggers TryCalculations before the number and the four-decimal text
            // are updated.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value);
                char[] array = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    this._circle1YScreen = value;
                    this.Circle1Y = 100000;
                    OnPropertyChanged("Circle1YScreen");
                    return;
                }
                double[] result = null;
                if (array[0] == '=')
                {
                    result = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
                    if (result[0] == 1)
                    {
                        var validationMessage = new RYOMessageBox("Invalid data entered", 0);
                        validationMessage.ShowDialog();
                        MainWindow.isNumberIssue = true;

                        return;
                    }
                    else
                    {
                        // The evaluated value is stored as text first so that TryCalculations sees
                        // the new centre Y.
                        this._circle1YScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            this.TryCalculations();
                            changed = false;
                        }
                        this.Circle1Y = Convert.ToDouble(this._circle1YScreen);
                        this._circle1YScreen = String.Format("{0:0.0000}", this._circle1Y);
                        OnPropertyChanged("Circle1YScreen");
                        return;
                    }
                }
                double new_val = 0;
                if (!Double.TryParse(value, out new_val))
                {
                    var validationMessage = new RYOMessageBox("The X value for End-point must be a number", 0);
                    validationMessage.ShowDialog();
                    MainWindow.isNumberIssue = true;

                    return;
                }
                // The trimmed text goes into the field before recalculating, so the intersection
                // uses this Y.
                this._circle1YScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    this.TryCalculations();
                    changed = false;
                }
                this.Circle1Y = Convert.ToDouble(this._circle1YScreen);
                this._circle1YScreen = String.Format("{0:0.0000}", this._circle1Y);
                OnPropertyChanged("Circle1YScreen");
            }
        }
        /// <summary>
        /// Display text for the first circle's radius, shortened in the same way as the centre
        /// fields.
        /// </summary>
        public string Circle1RadiusScreen
        {
            get
            {
                if (this._circle1RadiusScreen.Equals("UNKNOWN"))
                {
                    return this._circle1RadiusScreen;
                }
                else
                {
                    var s = this._circle1RadiusScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            // Same flow as the centre setters, for Circle1Radius; the radius is accepted as any
            // number that parses or evaluates.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value);
                char[] array = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    this._circle1RadiusScreen = value;
                    this.Circle1Radius = 100000;
                    OnPropertyChanged("Circle1RadiusScreen");
                    return;
                }
                double[] result = null;
                if (array[0] == '=')
                {
                    result = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
                    if (result[0] == 1)
                    {
                        var validationMessage = new RYOMessageBox("Invalid data entered", 0);
                        validationMessage.ShowDialog();
                        MainWindow.isNumberIssue = true;

                        return;
                    }
                    else
                    {
                        // The radius text is stored before TryCalculations so both circles are
                        // read with their current values.
                        this._circle1RadiusScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            this.TryCalculations();
                            changed = false;
                        }
                        this.Circle1Radius = Convert.ToDouble(this._circle1RadiusScreen);
                        this._circle1RadiusScreen = String.Format("{0:0.0000}", this._circle1Radius);
                        OnPropertyChanged("Circle1RadiusScreen");
                        return;
                    }
                }
                double new_val = 0;
                if (!Double.TryParse(value, out new_val))
                {
                    var validationMessage = new RYOMessageBox("The X value for End-point must be a number", 0);
                    validationMessage.ShowDialog();
                    MainWindow.isNumberIssue = true;

                    return;
                }
                this._circle1RadiusScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    this.TryCalculations();
                    changed = false;
                }
                // Circle1Radius is set only after the recalculation, from the same stored text
                // that the calculation used.
                this.Circle1Radius = Convert.ToDouble(this._circle1RadiusScreen);
                this._circle1RadiusScreen = String.Format("{0:0.0000}", this._circle1Radius);
                OnPropertyChanged("Circle1RadiusScreen");
            }
        }

        /// <summary>
        /// Display text for the second circle's centre X; the getter behaves like the first
        /// circle's fields.
        /// </summary>
        public string Circle2XScreen
        {
            get
            {
                if (this._circle2XScreen.Equals("UNKNOWN"))
                {
                    return this._circle2XScreen;
                }
                else
                {
                    var s = this._circle2XScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            // Same flow as Circle1XScreen, for Circle2X; an accepted value recalculates the
            // intersections against the first circle's stored texts.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value);
                char[] array = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    this._circle2XScreen = value;
                    this.Circle2X = 100000;
                    OnPropertyChanged("Circle2XScreen");
                    return;
                }

                double[] result = null;
                if (array[0] == '=')
                {
                    result = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
                    if (result[0] == 1)
                    {
                        var validationMessage = new RYOMessageBox("Invalid data entered", 0);
                        validationMessage.ShowDialog();
                        MainWindow.isNumberIssue = true;

                        return;
                    }
                    else
                    {
                        // Stored first so that TryCalculations reads the new second-circle X.
                        this._circle2XScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            this.TryCalculations();
                            changed = false;
                        }
                        this.Circle2X = Convert.ToDouble(this._circle2XScreen);
                        this._circle2XScreen = String.Format("{0:0.0000}", this._circle2X);
                        OnPropertyChanged("Circle2XScreen");
                        return;
                    }
                }
                double new_val = 0;
                if (!Double.TryParse(value, out new_val))
                {
                    var validationMessage = new RYOMessageBox("The X value for End-point must be a number", 0);
                    validationMessage.ShowDialog();
                    MainWindow.isNumberIssue = true;

                    return;
                }
                // The trimmed entry is stored, then recalculated and reformatted; for example, " 8
                // " is stored as "8" and shown as "8.0000".
                this._circle2XScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    this.TryCalculations();
                    changed = false;
                }
                this.Circle2X = Convert.ToDouble(this._circle2XScreen);
                this._circle2XScreen = String.Format("{0:0.0000}", this._circle2X);
                OnPropertyChanged("Circle2XScreen");
            }
        }

        /// <summary>
        /// Display text for the second circle's centre Y, shortened to DecimalAccuracy digits like
        /// the other fields.
        /// </summary>
        public string Circle2YScreen
        {
            get
            {
                if (this._circle2YScreen.Equals("UNKNOWN"))
                {
                    return this._circle2YScreen;
                }
                else
                {
                    var s = this._circle2YScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            // Same flow as the other circle setters, for Circle2Y: reset on UNKNOWN, expression or
            // plain number, then recalculate, update the number and reformat.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value);
                char[] array = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    this._circle2YScreen = value;
                    this.Circle2Y = 100000;
                    OnPropertyChanged("Circle2YScreen");
                    return;
                }
                double[] result = null;
                if (array[0] == '=')
                {
                    result = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
                    if (result[0] == 1)
                    {
                        var validationMessage = new RYOMessageBox("Invalid data entered", 0);
                        validationMessage.ShowDialog();
                        MainWindow.isNumberIssue = true;

                        return;
                    }
                    else
                    {
                        // Stored before recalculating so that the intersection uses this centre Y.
                        this._circle2YScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            this.TryCalculations();
                            changed = false;
                        }
                        this.Circle2Y = Convert.ToDouble(this._circle2YScreen);
                        this._circle2YScreen = String.Format("{0:0.0000}", this._circle2Y);
                        OnPropertyChanged("Circle2YScreen");
                        return;
                    }
                }
                double new_val = 0;
                if (!Double.TryParse(value, out new_val))
                {
                    var validationMessage = new RYOMessageBox("The X value for End-point must be a number", 0);
                    validationMessage.ShowDialog();
                    MainWindow.isNumberIssue = true;

                    return;
                }
                // Trimmed text goes into the field before TryCalculations reads it.
                this._circle2YScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    this.TryCalculations();
                    changed = false;
                }
                this.Circle2Y = Convert.ToDouble(this._circle2YScreen);
                this._circle2YScreen = String.Format("{0:0.0000}", this._circle2Y);
                OnPropertyChanged("Circle2YScreen");
            }
        }
        /// <summary>
        /// Display text for the second circle's radius, with the same shortening rule.
        /// </summary>
        public string Circle2RadiusScreen
        {
            get
            {
                if (this._circle2RadiusScreen.Equals("UNKNOWN"))
                {
                    return this._circle2RadiusScreen;
                }
                else
                {
                    var s = this._circle2RadiusScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            // Same flow as Circle1RadiusScreen, for Circle2Radius; this is one of the six fields
            // that must be set before any intersection is computed.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value);
                char[] array = value.ToCharArray();

                if (value.Equals("UNKNOWN"))
                {
                    this._circle2RadiusScreen = value;
                    this.Circle2Radius = 100000;
                    OnPropertyChanged("Circle2RadiusScreen");
                    return;
                }
                double[] result = null;
                if (array[0] == '=')
                {
                    result = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
                    if (result[0] == 1)
                    {
                        var validationMessage = new RYOMessageBox("Invalid data entered", 0);
                        validationMessage.ShowDialog();
                        MainWindow.isNumberIssue = true;

                        return;
                    }
                    else
                    {
                        // The radius text is stored before the calculation reads it.
                        this._circle2RadiusScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            this.TryCalculations();
                            changed = false;
                        }
                        this.Circle2Radius = Convert.ToDouble(this._circle2RadiusScreen);
                        this._circle2RadiusScreen = String.Format("{0:0.0000}", this._circle2Radius);
                        OnPropertyChanged("Circle2RadiusScreen");
                        return;
                    }
                }
                double new_val = 0;
                if (!Double.TryParse(value, out new_val))
                {
                    var validationMessage = new RYOMessageBox("The X value for End-point must be a number", 0);
                    validationMessage.ShowDialog();
                    MainWindow.isNumberIssue = true;

                    return;
                }
                this._circle2RadiusScreen = value.Trim(' ');
                if (!changed)
                {
                    changed = true;
                    this.TryCalculations();
                    changed = false;
                }
                // The number is updated after the calculation, and the text is rewritten with four
                // decimals.
                this.Circle2Radius = Convert.ToDouble(this._circle2RadiusScreen);
                this._circle2RadiusScreen = String.Format("{0:0.0000}", this._circle2Radius);
                OnPropertyChanged("Circle2RadiusScreen");
            }
        }

        /// <summary>
        /// Result text for the first crossing point's X. The setter stores the value as given,
        /// without parsing or recalculating; in this class it is written by TryCalculations and
        /// ClearAll. The getter shortens the digits like the circle fields.
        /// </summary>
        public string Intersection1XScreen
        {
            get
            {
                if (this._intersection1XScreen.Equals("UNKNOWN"))
                {
                    return this._intersection1XScreen;
                }
                else
                {
                    var s = this._intersection1XScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            set
            {
                this._intersection1XScreen = value;
                OnPropertyChanged("Intersection1XScreen");
            }
        }

        /// <summary>
        /// Result text for the first crossing point's Y, stored as given and shortened on read.
        /// </summary>
        public string Intersection1YScreen
        {
            get
            {
                if (this._intersection1YScreen.Equals("UNKNOWN"))
                {
                    return this._intersection1YScreen;
                }
                else
                {
                    var s = this._intersection1YScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            set
            {
                this._intersection1YScreen = value;
                OnPropertyChanged("Intersection1YScreen");
                
            }
        }

        /// <summary>
        /// Result text for the second crossing point's X. It stays UNKNOWN unless TryCalculations
        /// gets back a first item of 2.
        /// </summary>
        public string Intersection2XScreen
        {
            get
            {
                if (this._intersection2XScreen.Equals("UNKNOWN"))
                {
                    return this._intersection2XScreen;
                }
                else
                {
                    var s = this._intersection2XScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            set
            {
                this._intersection2XScreen = value;
                OnPropertyChanged("Intersection2XScreen");
                return;
            }
        }

        /// <summary>
        /// Result text for the second crossing point's Y, handled like the other result texts.
        /// </summary>
        public string Intersection2YScreen
        {
            get
            {
                if (this._intersection2YScreen.Equals("UNKNOWN"))
                {
                    return this._intersection2YScreen;
                }
                else
                {
                    var s = this._intersection2YScreen.Split('.');
                    return s[0] + "." + s[1].Substring(0, this.DecimalAccuracy);
                }
            }
            set
            {
                this._intersection2YScreen = value;
                OnPropertyChanged("Intersection2YScreen");
                return;
            }
        }




        /// <summary>
        /// Resets all ten texts to UNKNOWN through their setters, so each circle number returns to
        /// 100000 and every bound view gets a change notice. No setter recalculates on UNKNOWN, so
        /// the order of these calls does not affect the outcome.
        /// </summary>
        public void ClearAll()
        {
            this.Circle1XScreen = "UNKNOWN";
            this.Circle1YScreen = "UNKNOWN";
            this.Circle1RadiusScreen = "UNKNOWN";

            this.Circle2XScreen = "UNKNOWN";
            this.Circle2YScreen = "UNKNOWN";
            this.Circle2RadiusScreen = "UNKNOWN";

            this.Intersection1XScreen = "UNKNOWN";
            this.Intersection1YScreen = "UNKNOWN";
            this.Intersection2XScreen = "UNKNOWN";
            this.Intersection2YScreen = "UNKNOWN";
        }

        /// <summary>
        /// Computes the crossing points only when all six circle texts are set; while any of them
        /// is still UNKNOWN it returns without touching the result fields. It converts the full
        /// stored texts rather than the display shortened to DecimalAccuracy, so results keep the
        /// precision that was entered.
        /// </summary>
        public void TryCalculations()
        {
            if(this._circle1XScreen != "UNKNOWN" && this._circle1YScreen != "UNKNOWN" && this._circle1RadiusScreen != "UNKNOWN" && 
                this._circle2XScreen != "UNKNOWN" && this._circle2YScreen != "UNKNOWN" && this._circle2RadiusScreen != "UNKNOWN")
            {
                // pcircle is built from the first circle's fields and qcircle from the second's;
                // cp is the centre point.
                Circle2D pcircle = new Circle2D();
                pcircle.cp = new System.Windows.Point(System.Convert.ToDouble(_circle1XScreen), System.Convert.ToDouble(_circle1YScreen));
                pcircle.radius = System.Convert.ToDouble(_circle1RadiusScreen);
                Circle2D qcircle = new Circle2D();
                qcircle.cp = new System.Windows.Point(System.Convert.ToDouble(_circle2XScreen), System.Convert.ToDouble(_circle2YScreen));
                qcircle.radius = System.Convert.ToDouble(_circle2RadiusScreen);
                // a and b only serve as starting values passed in; the points that are used come
                // back in the returned tuple.
                System.Windows.Point a, b;
                a = new System.Windows.Point();
                b = new System.Windows.Point();
                (int, System.Windows.Point, System.Windows.Point) result = TG_IntCircles(pcircle, qcircle, a, b);
                // A first item of 0 sets all four results back to UNKNOWN.
                if(result.Item1 == 0)
                {
                    this.Intersection1XScreen = "UNKNOWN";
                    this.Intersection1YScreen = "UNKNOWN";
                    this.Intersection2XScreen = "UNKNOWN";
                    this.Intersection2YScreen = "UNKNOWN";
                    return;
                }
                else
                {
                    // For any other first item, the first point is shown with four decimals, so an
                    // X of 3 reads "3.0000".
                    a = result.Item2;
                    this.Intersection1XScreen = String.Format("{0:0.0000}", a.X);
                    this.Intersection1YScreen = String.Format("{0:0.0000}", a.Y);
                    // The second point is shown only when the first item is 2; any other nonzero
                    // value leaves it as UNKNOWN.
                    if(result.Item1 == 2)
                    {
                        b = result.Item3;
                        this.Intersection2XScreen = String.Format("{0:0.0000}", b.X);
                        this.Intersection2YScreen = String.Format("{0:0.0000}", b.Y);
                    }
                    else
                    {
                        this.Intersection2XScreen = "UNKNOWN";
                        this.Intersection2YScreen = "UNKNOWN";
                    }
                }
            }

        }
    }
}
