/*
 * Holds the bindable state behind the editor window: display brushes, fonts and axis coordinates,
 * the lead, overcut, rotation, feedrate and event values of the current item, program settings,
 * DXF import defaults, the view models that fill each pane, and the commands that cycle lead, kerf
 * and overcut options. Most numeric values come as a pair: a string property ending in Screen that
 * a textbox binds to, and a double or int that holds the number. The string setter accepts a plain
 * number or an expression after a leading '=' evaluated by TextMathEval, records the old number
 * through MainWindow.editor.SaveLeadInOutState, then writes the numeric property. The shared flags
 * sentByOther and topLevelChanged stop each pair, and the degrees-minutes-seconds fields and the
 * decimal-degree field, from calling each other in a loop. Rejected entries show an RYOMessageBox
 * and set MainWindow.isNumberIssue.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using Svg;
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.Commands;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using netDxf;
using OpenTK.Graphics.OpenGL4;
using netDxf.Entities;
using Point = System.Drawing.Point;
using System.Runtime.InteropServices;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Derives from BaseViewModel, whose OnPropertyChanged every setter here calls with the
    /// property name as a literal string, so renaming a property means renaming that string too, or
    /// bindings to it stop refreshing.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        //version number
        public const string Version = "0.91";

        //collection of data for entities
        public ObservableCollection<Data> DataSet { get; set; }

        //Mainviewmodel constructor
        public MainViewModel(ref ObservableCollection<Data> data)
        {
            // Keeps the caller's collection instance rather than a copy, so items added to or
            // removed from it elsewhere show up here as well; the ref modifier changes nothing in
            // that, since the parameter is only read.
            DataSet = data;
        }

        //empty constructor
        public MainViewModel()
        {

        }

        #region properties

        #region FontFamilies & Colors
        //font names and colours

        //original color #0052a4, //color changed on 3-29-22 to meet aesthetic needs
        private SolidColorBrush _centroidYellowColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff200"));
        /// <summary>
        /// Each brush property follows one pattern: the field builds a SolidColorBrush once per
        /// view model from a hex string through ColorConverter, and the setter swaps in a new brush
        /// and raises the property's own name so elements bound to it repaint.
        /// </summary>
        public SolidColorBrush centroidYellowColor
        {
            get
            {
                return _centroidYellowColor;
            }
            set
            {
                _centroidYellowColor = value;
                OnPropertyChanged("centroidYellowColor");
            }
        }

        /// <summary>
        /// Built from the same hex string as the brush behind FunctionBlueColor, but the two are
        /// separate objects, so replacing one leaves the other as it was.
        /// </summary>
        private SolidColorBrush _centroidBlueColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#071f31"));
        public SolidColorBrush centroidBlueColor
        {
            get
            {
                return _centroidBlueColor;
            }
            set
            {
                _centroidBlueColor = value;
                OnPropertyChanged("centroidBlueColor");
            }
        }

        private SolidColorBrush _centroidWhiteColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
        public SolidColorBrush centroidWhiteColor
        {
            get
            {
                return _centroidWhiteColor;
            }
            set
            {
                _centroidWhiteColor = value;
                OnPropertyChanged("centroidWhiteColor");
            }
        }

        //color changed on 4-18-22 to match newest color scheme
        private SolidColorBrush _functionBlueColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#071f31"));
        public SolidColorBrush FunctionBlueColor
        {
            get
            {
                return _functionBlueColor;
            }
            set
            {
                _functionBlueColor = value;
                OnPropertyChanged("FunctionBlueColor");
            }
        }

        /// <summary>
        /// Starts from the same hex string as Highlight further down; the two remain independent
        /// brushes.
        /// </summary>
        private SolidColorBrush _functionBorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f9f07b"));
        public SolidColorBrush FunctionBorderColor
        {
            get
            {
                return _functionBorderColor;
            }
            set
            {
                _functionBorderColor = value;
                OnPropertyChanged("FunctionBorderColor");
            }
        }

        /// <summary>
        /// Default typeface for bound text; replacing it raises fontFam so that text re-renders in
        /// the new family.
        /// </summary>
        private FontFamily _fontFam = new FontFamily("Segoe UI");
        public FontFamily fontFam
        {
            get
            {
                return _fontFam;
            }
            set
            {
                _fontFam = value;
                OnPropertyChanged("fontFam");
            }
        }


        /// <summary>
        /// A fixed-width family, so digits in text bound to it line up column by column.
        /// </summary>
        private FontFamily _monoFontFam = new FontFamily("Consolas");
        public FontFamily MonoFontFam
        {
            get
            {
                return _monoFontFam;
            }
            set
            {
                _monoFontFam = value;
                OnPropertyChanged("MonoFontFam");
            }
        }

        /// <summary>
        /// 600 on the OpenType weight scale, which runs from 1 to 999 with 400 as normal and 700 as
        /// bold, so this sits between the two.
        /// </summary>
        private FontWeight _fontWeight = FontWeight.FromOpenTypeWeight(600);
        public FontWeight fontWeight
        {
            get
            {
                return _fontWeight;
            }
            set
            {
                _fontWeight = value;
                OnPropertyChanged("fontWeight");
            }
        }

        /// <summary>
        /// Taken as line endpoints, these get-only values describe a horizontal line at y = 815
        /// from x = 50 to x = 854 and a vertical line at x = 50 from y = 60 to y = 815, so the two
        /// lines meet at the point (50, 815).
        /// </summary>
        public double XAxisYVal { get; } = 815;
        public double XAxisX1 { get; } = 50;
        public double XAxisX2 { get; } = 854;
        public double YAxisXVal { get; } = 50;
        public double YAxisY1 { get; } = 60;
        public double YAxisY2 { get; } = 815;
        #endregion

        #region displayed fonts
        /// <summary>
        /// The four sizes form a scale of 15, 22, 24 and 28 for small, medium, default and large;
        /// each setter raises only its own name, so changing one size leaves text bound to the
        /// others untouched.
        /// </summary>
        private double _fontSize = 24;
        public double fontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
                OnPropertyChanged("fontSize");
            }
        }

        private double _fontSizeSmall = 15;
        public double fontSizeSmall
        {
            get
            {
                return _fontSizeSmall;
            }
            set
            {
                _fontSizeSmall = value;
                OnPropertyChanged("fontSizeSmall");
            }
        }

        private double _fontSizeMedium = 22;
        public double fontSizeMedium
        {
            get
            {
                return _fontSizeMedium;
            }
            set
            {
                _fontSizeMedium = value;
                OnPropertyChanged("fontSizeMedium");
            }
        }

        private double _fontSizeLarge = 28;
        public double FontSizeLarge
        {
            get
            {
                return _fontSizeLarge;
            }
            set
            {
                _fontSizeLarge = value;
                OnPropertyChanged("FontSizeLarge");
            }
        }
        #endregion

        #region HOME Tab Properties

        #region Internal Properties

        /// <summary>
        /// Starts empty rather than null, so FileNameNoICP returns an empty string before any name
        /// is set.
        /// </summary>
        private string _fileName = "";
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
                // Assigning FileNameNoICP stores nothing, because its setter ignores the value and
                // only raises a change; the short name is always recomputed from _fileName when
                // read.
                FileNameNoICP = _fileName;
                OnPropertyChanged("FileName");
                OnPropertyChanged("FileNameNoICP");
            }
        }

        //same as FileName, but without ".ICP"
        public string FileNameNoICP
        {
            get
            {
                // Guards the Substring below, since an empty name has no extension to strip.
                if (string.IsNullOrEmpty(_fileName))
                {
                    return "";
                }
                // Drops the last four characters whatever they are, so "bracket.ICP" becomes
                // "bracket" and "bracket.icp" becomes "bracket" too; the name must be at least
                // four characters long for this Substring to succeed.
                return _fileName.Substring(0, _fileName.Length - 4);
            }
            set
            {
                // Ignores value: an assignment here only makes bindings re-read the getter, which
                // derives the text from _fileName.
                OnPropertyChanged("FileNameNoICP");
            }
        }

        private string _instructionNumber;
        public string InstructionNumber
        {
            get
            {
                return _instructionNumber;
            }
            set
            {
                _instructionNumber = value;
                OnPropertyChanged("InstructionNumber");
            }
        }

        private string _jobName;
        public string JobName
        {
            get
            {
                return _jobName;
            }
            set
            {
                _jobName = value;
                OnPropertyChanged("JobName");
            }
        }

        /// <summary>
        /// Both arrays are fixed at 20 slots and start with every entry null; changing a slot in
        /// place raises nothing, so bindings refresh only when a whole new array is assigned
        /// through the setter.
        /// </summary>
        private string[] _last20 = new string[20];
        public string[] Last20
        {
            get
            {
                return _last20;
            }
            set
            {
                _last20 = value;
                OnPropertyChanged("Last20");
            }
        }

        private string[] _last20Names = new string[20];
        public string[] Last20Names
        {
            get
            {
                return _last20Names;
            }
            set
            {
                _last20Names = value;
                OnPropertyChanged("Last20Names");
            }
        }

        private string _aboutLicense = "Free License - 20 Events";
        public string AboutLicense
        {
            get
            {
                return _aboutLicense;
            }
            set
            {
                _aboutLicense = value;
                OnPropertyChanged("AboutLicense");
            }
        }

        /// <summary>
        /// Read-only text built from the Version constant, giving "Intercon Plasma v0.91 BETA"; it
        /// has no setter and raises no change, since a const cannot change at run time.
        /// </summary>
        public string AboutVersion
        {
            get
            {
                return "Intercon Plasma v" + Version + " BETA";
            }
        }

        public string AboutRevision
        {
            get
            {
                return RepoInfo.RepoURL;
            }
        }

        /////////////////////

        ///////////////////// Lead-In & Lead-Out Properties
        private string _leadInLengthOrRadiusScreen = "0.0000";
        /// <summary>
        /// Textbox side of the pair with LeadInLengthOrRadius. The getter shows the stored text cut
        /// to DecimalAccuracy digits after the point, so "1.2570" with DecimalAccuracy 2 reads
        /// "1.25": it truncates rather than rounds. It needs the stored text to hold a '.' followed
        /// by at least DecimalAccuracy digits, which the four-decimal formatting at the end of the
        /// setter supplies for accuracies up to 4.
        /// </summary>
        public string LeadInLengthOrRadiusScreen
        {
            get
            {
                var temp = _leadInLengthOrRadiusScreen.Split('.');
                return temp[0] + "." + temp[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                // Typed text first goes through CheckValueEmpty with "0.0000" as its fallback,
                // then takes one of two routes: a leading '=' marks an arithmetic expression, and
                // anything else must parse as a plain double.
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    // Evaluates everything after the '=', so "=0.5*2" hands "0.5*2" to
                    // TextMathEval. The code treats element 0 equal to 1 as a failed evaluation
                    // and reads the result from element 1.
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        // Flags the rejection for MainWindow; the return leaves both the stored
                        // text and the double unchanged and raises no change notification.
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _leadInLengthOrRadiusScreen = evaluated[1].ToString();
                    // The undo entry is saved before the double is overwritten, so it records the
                    // previous value still in _leadInLengthOrRadius. No entry is made while
                    // MainWindow.checking or UndoRedo.undoing is set, or when the value arrived
                    // through sentByOther, so those paths add no undo step of their own.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("LeadInLengthOrRadiusScreen", _leadInLengthOrRadius, UID);
                    }
                    if (!sentByOther)
                    {
                        // Only a user edit writes the double here; when sentByOther is set the
                        // double setter is the caller and already holds the new value, and writing
                        // it again would call straight back into this setter.
                        LeadInLengthOrRadius = Convert.ToDouble(_leadInLengthOrRadiusScreen);
                    }
                    // Rewrites the text from the double with four decimals, so an evaluated
                    // 0.333333 is stored as "0.3333" and a typed "2" as "2.0000"; the getter then
                    // trims this to DecimalAccuracy.
                    _leadInLengthOrRadiusScreen = string.Format("{0:0.0000}", LeadInLengthOrRadius);
                    OnPropertyChanged("LeadInLengthOrRadiusScreen");
                }
                else
                {
                    // Value must be a number
                    if (!double.TryParse(value.ToString(), out _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Lead-In Radius must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    _leadInLengthOrRadiusScreen = value.ToString().Trim(' ');
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        // Same undo order as the expression route: the old double is recorded
                        // before the assignment below replaces it.
                        MainWindow.editor.SaveLeadInOutState("LeadInLengthOrRadiusScreen", _leadInLengthOrRadius, UID);
                    }
                    if (!sentByOther)
                    {
                        LeadInLengthOrRadius = Convert.ToDouble(_leadInLengthOrRadiusScreen);
                    }
                    _leadInLengthOrRadiusScreen = string.Format("{0:0.0000}", LeadInLengthOrRadius);
                    OnPropertyChanged("LeadInLengthOrRadiusScreen");
                }
            }
        }

        private double _leadInLengthOrRadius = 0;
        /// <summary>
        /// Numeric side of the pair. A user edit reaches it from the Screen setter with sentByOther
        /// clear, so it only stores and notifies. With sentByOther set it also pushes the number
        /// into LeadInLengthOrRadiusScreen; that setter then skips the undo save and the write-back
        /// and only reformats the text, which ends the cycle.
        /// </summary>
        public double LeadInLengthOrRadius
        {
            get
            {
                return _leadInLengthOrRadius;
            }
            set
            {
                _leadInLengthOrRadius = value;
                if (sentByOther)
                {
                    // ToString of 1.5 gives "1.5", which the Screen setter reformats to "1.5000";
                    // a whole number such as 2 gives "2" with no '.', so that reformatting must
                    // run before the getter splits the text.
                    LeadInLengthOrRadiusScreen = _leadInLengthOrRadius.ToString();
                }

                OnPropertyChanged("LeadInLengthOrRadius");
            }
        }

        private string _leadOutLengthOrRadiusScreen = "0.0000";
        /// <summary>
        /// Same validate, save, write-back and reformat sequence as LeadInLengthOrRadiusScreen,
        /// paired with LeadOutLengthOrRadius and saved under the key "LeadOutLengthOrRadiusScreen".
        /// </summary>
        public string LeadOutLengthOrRadiusScreen
        {
            get
            {
                var temp = _leadOutLengthOrRadiusScreen.Split('.');
                return temp[0] + "." + temp[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // As on the lead-in side, the text is temporary; the undo save below still
                    // sees the previous _leadOutLengthOrRadius.
                    _leadOutLengthOrRadiusScreen = evaluated[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("LeadOutLengthOrRadiusScreen", _leadOutLengthOrRadius, UID);
                    }
                    if (!sentByOther)
                    {
                        LeadOutLengthOrRadius = Convert.ToDouble(_leadOutLengthOrRadiusScreen);
                    }
                    _leadOutLengthOrRadiusScreen = string.Format("{0:0.0000}", LeadOutLengthOrRadius);
                    OnPropertyChanged("LeadOutLengthOrRadiusScreen");
                }
                else
                {
                    // Value must be a number
                    if (!double.TryParse(value.ToString(), out _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Lead-Out Radius must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    _leadOutLengthOrRadiusScreen = value.ToString().Trim(' ');
                    //save number 
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("LeadOutLengthOrRadiusScreen", _leadOutLengthOrRadius, UID);
                    }
                    if (!sentByOther)
                    {
                        LeadOutLengthOrRadius = Convert.ToDouble(_leadOutLengthOrRadiusScreen);
                    }
                    _leadOutLengthOrRadiusScreen = string.Format("{0:0.0000}", LeadOutLengthOrRadius);
                    OnPropertyChanged("LeadOutLengthOrRadiusScreen");
                }
            }
        }

        private double _leadOutLengthOrRadius = 0;
        /// <summary>
        /// Mirror of LeadInLengthOrRadius: with sentByOther set the number is also pushed into
        /// LeadOutLengthOrRadiusScreen, whose setter then only reformats it.
        /// </summary>
        public double LeadOutLengthOrRadius
        {
            get
            {
                return _leadOutLengthOrRadius;
            }
            set
            {
                _leadOutLengthOrRadius = value;
                if (sentByOther)
                {
                    LeadOutLengthOrRadiusScreen = _leadOutLengthOrRadius.ToString();
                }

                OnPropertyChanged("LeadOutLengthOrRadius");
            }
        }

        private string _overCutDistanceScreen = "0.0000";
        /// <summary>
        /// Overcut distance follows the lead-in flow exactly, with its own messages and the undo
        /// key "OverCutDistanceScreen"; no sign or range check is made, so negative distances are
        /// kept.
        /// </summary>
        public string OverCutDistanceScreen
        {
            get
            {
                var temp = _overCutDistanceScreen.Split('.');
                return temp[0] + "." + temp[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _overCutDistanceScreen = evaluated[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("OverCutDistanceScreen", _overCutDistance, UID);
                    }
                    if (!sentByOther)
                    {
                        OverCutDistance = Convert.ToDouble(_overCutDistanceScreen);
                    }
                    _overCutDistanceScreen = string.Format("{0:0.0000}", OverCutDistance);
                    OnPropertyChanged("OverCutDistanceScreen");
                }
                else
                {
                    // Value must be a number
                    if (!double.TryParse(value.ToString(), out _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Over Cut Distance must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    _overCutDistanceScreen = value.ToString().Trim(' ');
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("OverCutDistanceScreen", _overCutDistance, UID);
                    }
                    if (!sentByOther)
                    {
                        OverCutDistance = Convert.ToDouble(_overCutDistanceScreen);
                    }
                    _overCutDistanceScreen = string.Format("{0:0.0000}", OverCutDistance);
                    OnPropertyChanged("OverCutDistanceScreen");
                }
            }
        }

        private double _overCutDistance = 0;
        /// <summary>
        /// With sentByOther set, the new distance is pushed into OverCutDistanceScreen, which
        /// reformats it to four decimals without saving an undo entry.
        /// </summary>
        public double OverCutDistance
        {
            get
            {
                return _overCutDistance;
            }
            set
            {
                _overCutDistance = value;
                if (sentByOther)
                {
                    OverCutDistanceScreen = _overCutDistance.ToString();
                }

                OnPropertyChanged("OverCutDistance");
            }
        }

        private int _groupNumber = 0;
        /// <summary>
        /// Plain integer with no textbox partner or validation; the undo saves made by the Screen
        /// setters do not cover it.
        /// </summary>
        public int GroupNumber
        {
            get
            {
                return _groupNumber;
            }
            set
            {
                _groupNumber = value;
                OnPropertyChanged("GroupNumber");
            }
        }

        private string _frameTypeScreen;
        /// <summary>
        /// Text with no link to FrameType: setting one does not update the other.
        /// </summary>
        public string FrameTypeScreen
        {
            get
            {
                return _frameTypeScreen;
            }
            set
            {
                _frameTypeScreen = value;
                OnPropertyChanged("FrameTypeScreen");
            }
        }

        private string _rotDegreesScreen = "0.0000";
        /// <summary>
        /// Degrees field of the degrees-minutes-seconds trio. It follows the Screen pattern and
        /// then recomputes the decimal-degree field through CalculateRotDecDegrees. With 30
        /// degrees, 15 minutes and 0 seconds already stored, typing 30 here sets
        /// RotDecDegreesScreen to 30.25.
        /// </summary>
        public string RotDegreesScreen
        {
            get
            {
                var temp = _rotDegreesScreen.Split('.');
                return temp[0] + "." + temp[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();

                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _rotDegreesScreen = evaluated[1].ToString();
                    // The undo save is also skipped while topLevelChanged is set, which is the
                    // case when CalculateRotDegreesMinutesSecondsScreenValues writes this field
                    // after a decimal-degree edit; that edit is then recorded once, by
                    // RotDecDegreesScreen.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotDegreesScreen", _rotDegrees, UID);
                    }
                    if (!sentByOther)
                    {
                        RotDegrees = Convert.ToDouble(_rotDegreesScreen);
                    }
                    // Setting topLevelChanged around the call stops the chain:
                    // CalculateRotDecDegrees writes RotDecDegreesScreen, whose setter sees the
                    // flag and neither saves an undo entry nor splits the total back into degrees,
                    // minutes and seconds. Clearing the flag afterwards lets the next edit
                    // recalculate again.
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDecDegrees();
                        topLevelChanged = false;
                    }
                    // Formats from RotDegrees, so text such as "30" coming from Math.Truncate is
                    // stored as "30.0000" before the getter splits it on '.'.
                    _rotDegreesScreen = string.Format("{0:0.0000}", RotDegrees);
                    OnPropertyChanged("RotDegreesScreen");
                }
                else
                {
                    // Check if value is double
                    if (!double.TryParse(value.ToString(), out double _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Degrees must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _rotDegreesScreen = value.ToString().Trim(' ');
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotDegreesScreen", _rotDegrees, UID);
                    }
                    if (!sentByOther)
                    {
                        RotDegrees = Convert.ToDouble(_rotDegreesScreen);
                    }
                    // Same recalculation as the expression route; when this setter was itself
                    // reached from the decimal-degree split, the flag is already set and the
                    // recalculation is skipped.
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDecDegrees();
                        topLevelChanged = false;
                    }
                    _rotDegreesScreen = string.Format("{0:0.0000}", RotDegrees);
                    OnPropertyChanged("RotDegreesScreen");
                }
            }
        }

        private double _rotDegrees;
        /// <summary>
        /// Numeric degrees, read by CalculateRotDecDegrees through _rotDegrees; with sentByOther
        /// set the setter also pushes the value into RotDegreesScreen.
        /// </summary>
        public double RotDegrees {
            get
            {
                return _rotDegrees;
            }
            set
            {
                _rotDegrees = value;
                if (sentByOther)
                {
                    RotDegreesScreen = _rotDegrees.ToString();
                }

                OnPropertyChanged("RotDegrees");
            }
        }


        private string _rotMinutesScreen = "0.0000";
        /// <summary>
        /// Minutes field, flowing like RotDegreesScreen; a change here feeds minutes divided by 60
        /// into the decimal degrees, so 30 degrees and 45 minutes give 30.75. No 0 to 59 range is
        /// enforced, so 90 minutes adds a full 1.5 to the decimal value.
        /// </summary>
        public string RotMinutesScreen
        {
            get
            {
                var temp = _rotMinutesScreen.Split('.');
                return temp[0] + "." + temp[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _rotMinutesScreen = evaluated[1].ToString();
                    // The undo key is "RotMinutesScreen" and the recorded value is the previous
                    // _rotMinutes, saved before RotMinutes is reassigned.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotMinutesScreen", _rotMinutes, UID);
                    }
                    if (!sentByOther)
                    {
                        RotMinutes = Convert.ToDouble(_rotMinutesScreen);
                    }
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDecDegrees();
                        topLevelChanged = false;
                    }
                    _rotMinutesScreen = string.Format("{0:0.0000}", RotMinutes);
                    OnPropertyChanged("RotMinutesScreen");
                }
                else
                {
                    // Check if value is double
                    if (!double.TryParse(value.ToString(), out double _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Minutes must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    _rotMinutesScreen = value.ToString().Trim(' ');
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotMinutesScreen", _rotMinutes, UID);
                    }
                    if (!sentByOther)
                    {
                        RotMinutes = Convert.ToDouble(_rotMinutesScreen);
                    }
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDecDegrees();
                        topLevelChanged = false;
                    }
                    _rotMinutesScreen = string.Format("{0:0.0000}", RotMinutes);
                    OnPropertyChanged("RotMinutesScreen");
                }
            }
        }

        private double _rotMinutes;
        /// <summary>
        /// With sentByOther set, the minutes are also pushed into RotMinutesScreen, which then
        /// recalculates the decimal degrees unless topLevelChanged is already set.
        /// </summary>
        public double RotMinutes
        {
            get
            {
                return _rotMinutes;
            }
            set
            {
                _rotMinutes = value;
                if (sentByOther)
                {
                    RotMinutesScreen = _rotMinutes.ToString();
                }

                OnPropertyChanged("RotMinutes");
            }
        }

        private string _rotSecondsScreen = "0.0000";
        /// <summary>
        /// Seconds field, contributing seconds divided by 3600, so 30 degrees, 0 minutes and 36
        /// seconds give 30.01. Like minutes, it is not limited to values below 60.
        /// </summary>
        public string RotSecondsScreen
        {
            get
            {
                var temp = _rotSecondsScreen.Split('.');
                return temp[0] + "." + temp[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _rotSecondsScreen = evaluated[1].ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotSecondsScreen", _rotSeconds, UID);
                    }
                    if (!sentByOther)
                    {
                        RotSeconds = Convert.ToDouble(_rotSecondsScreen);
                    }
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDecDegrees();
                        topLevelChanged = false;
                    }
                    _rotSecondsScreen = string.Format("{0:0.0000}", RotSeconds);
                    OnPropertyChanged("RotSecondsScreen");
                }
                else
                {
                    // Check if value is double
                    if (!double.TryParse(value.ToString(), out double _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Seconds must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    _rotSecondsScreen = value.ToString().Trim(' ');
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotSecondsScreen", _rotSeconds, UID);
                    }
                    if (!sentByOther)
                    {
                        RotSeconds = Convert.ToDouble(_rotSecondsScreen);
                    }
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDecDegrees();
                        topLevelChanged = false;
                    }
                    _rotSecondsScreen = string.Format("{0:0.0000}", RotSeconds);
                    OnPropertyChanged("RotSecondsScreen");
                }
            }
        }

        private double _rotSeconds;
        /// <summary>
        /// With sentByOther set, the seconds are also pushed into RotSecondsScreen for display.
        /// </summary>
        public double RotSeconds
        {
            get
            {
                return _rotSeconds;
            }
            set
            {
                _rotSeconds = value;
                if (sentByOther)
                {
                    RotSecondsScreen = _rotSeconds.ToString();
                }

                OnPropertyChanged("RotSeconds");
            }
        }

        private string _rotDecDegreesScreen = "0.0000";
        /// <summary>
        /// Decimal-degree field, the reverse direction of the trio: after storing the value it
        /// splits it into degrees, minutes and seconds through
        /// CalculateRotDegreesMinutesSecondsScreenValues, whose writes to the three fields see
        /// topLevelChanged and so neither save undo entries nor recompute this field.
        /// </summary>
        public string RotDecDegreesScreen
        {
            get
            {
                var temp = _rotDecDegreesScreen.Split('.');
                return temp[0] + "." + temp[1].Substring(0, DecimalAccuracy);
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _rotDecDegreesScreen = evaluated[1].ToString();
                    // When CalculateRotDecDegrees is the writer, topLevelChanged is set, so the
                    // combined value is not saved as a separate undo step on top of the degree,
                    // minute or second edit that caused it.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotDecDegreesScreen", _rotDecDegrees, UID);
                    }
                    if (!sentByOther)
                    {
                        // The double is assigned before the split below, because
                        // CalculateRotDegreesMinutesSecondsScreenValues reads RotDecDegrees rather
                        // than this text.
                        RotDecDegrees = Convert.ToDouble(_rotDecDegreesScreen);
                    }
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDegreesMinutesSecondsScreenValues();
                        topLevelChanged = false;
                    }
                    _rotDecDegreesScreen = string.Format("{0:0.0000}", RotDecDegrees);
                    OnPropertyChanged("RotDecDegreesScreen");
                }
                else
                {
                    // Check if value is double
                    if (!double.TryParse(value.ToString(), out double _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Decimal Degrees must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    _rotDecDegreesScreen = value.ToString().Trim(' ');
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther && !topLevelChanged)
                    {
                        MainWindow.editor.SaveLeadInOutState("RotDecDegreesScreen", _rotDecDegrees, UID);
                    }
                    if (!sentByOther)
                    {
                        // Same ordering as the expression route: the number is stored first so the
                        // split that follows works on the new value.
                        RotDecDegrees = Convert.ToDouble(_rotDecDegreesScreen);
                    }
                    if (!topLevelChanged)
                    {
                        topLevelChanged = true;
                        CalculateRotDegreesMinutesSecondsScreenValues();
                        topLevelChanged = false;
                    }
                    _rotDecDegreesScreen = string.Format("{0:0.0000}", RotDecDegrees);
                    OnPropertyChanged("RotDecDegreesScreen");
                }
            }
        }

        private double _rotDecDegrees;
        /// <summary>
        /// With sentByOther set, the decimal value is also pushed into RotDecDegreesScreen, which
        /// splits it into the three fields unless topLevelChanged is set.
        /// </summary>
        public double RotDecDegrees
        {
            get
            {
                return _rotDecDegrees;
            }
            set
            {
                _rotDecDegrees = value;
                if (sentByOther)
                {
                    RotDecDegreesScreen = _rotDecDegrees.ToString();
                }

                OnPropertyChanged("RotDecDegrees");
            }
        }

        private int _feedrateOverridePercent = 100;
        /// <summary>
        /// Integer percentage starting at 100; like the other numeric halves it pushes its value
        /// into FeedrateOverridePercentScreen only when sentByOther is set.
        /// </summary>
        public int FeedrateOverridePercent
        {
            get
            {
                return _feedrateOverridePercent;
            }
            set
            {
                _feedrateOverridePercent = value;
                if (sentByOther)
                {
                    // ToString of an int gives plain digits, which the Screen setter accepts
                    // through int.TryParse.
                    FeedrateOverridePercentScreen = _feedrateOverridePercent.ToString();
                }

                OnPropertyChanged("FeedrateOverridePercent");
            }
        }

        private string _feedrateOverridePercentScreen = "100";
        /// <summary>
        /// Integer variant of the Screen pattern: the getter returns the stored text unchanged, and
        /// the setter accepts whole percentages from 1 upward, cutting anything above 100 down to
        /// "100". Unlike the double fields, nothing reformats the text at the end.
        /// </summary>
        public string FeedrateOverridePercentScreen
        {
            get
            {
                return _feedrateOverridePercentScreen;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Convert.ToInt32 rounds the evaluated result to the nearest integer, with
                    // halves going to the even neighbour, so 0.4 becomes 0 and is refused here
                    // while 2.5 becomes 2 and is kept.
                    if (Convert.ToInt32(evaluated[1]) <= 0)
                    {
                        // Notify the user that 0 is an invalid entry
                        MessageBox.RYOMessageBox invalidEventNumber = new MessageBox.RYOMessageBox("Feedrate Override Percentage cannot be 0");
                        _ = invalidEventNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    int percentage = Convert.ToInt32(evaluated[1]);
                    // An evaluated 150 is stored as "100"; an evaluated 60 is stored as "60".
                    if (percentage > 100)
                    {
                        _feedrateOverridePercentScreen = "100";
                    }
                    else
                    {
                        _feedrateOverridePercentScreen = percentage.ToString();
                    }
                    // The old integer is saved before the assignment below, matching the undo
                    // order of the double fields.
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("FeedrateOverridePercentScreen", _feedrateOverridePercent, UID);
                    }
                    if (!sentByOther)
                    {
                        FeedrateOverridePercent = Convert.ToInt32(_feedrateOverridePercentScreen);
                    }
                    OnPropertyChanged("FeedrateOverridePercentScreen");
                }
                else
                {
                    // Check if value is a whole number
                    if (!int.TryParse(value.ToString(), out _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Feedrate Override must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Only text that int.TryParse accepted gets here, so a decimal such as "50.5"
                    // was already refused as not a number; "0" and "-5" stop at this check.
                    if (Convert.ToInt32(value.ToString()) <= 0)
                    {
                        // Notify the user that 0 is an invalid entry
                        MessageBox.RYOMessageBox invalidEventNumber = new MessageBox.RYOMessageBox("Feedrate Override Percentage cannot be 0");
                        _ = invalidEventNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    if (Convert.ToInt32(value.ToString()) > 100)
                    {
                        _feedrateOverridePercentScreen = "100";
                    }
                    else {
                        // Values from 1 to 100 are kept as typed minus surrounding spaces, so
                        // "050" stays "050" on screen while FeedrateOverridePercent becomes 50.
                        _feedrateOverridePercentScreen = value.ToString().Trim(' ');
                    }
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("FeedrateOverridePercentScreen", _feedrateOverridePercent, UID);
                    }
                    if (!sentByOther)
                    {
                        FeedrateOverridePercent = Convert.ToInt32(_feedrateOverridePercentScreen);
                    }
                    OnPropertyChanged("FeedrateOverridePercentScreen");
                }
            }
        }

        //keeps track of whether or not a value was sent to be assigned on this machine
        public bool sentByOther;

        //keeps track of whether the rot dec was changed or if it was another value
        public bool topLevelChanged;

        private int _connectToEvent = 1;
        /// <summary>
        /// Event number starting at 1; with sentByOther set the setter also pushes the number into
        /// ConnectToEventScreen.
        /// </summary>
        public int ConnectToEvent
        {
            get
            {
                return _connectToEvent;
            }
            set
            {
                _connectToEvent = value;
                if (sentByOther)
                {
                    ConnectToEventScreen = _connectToEvent.ToString();
                }

                OnPropertyChanged("ConnectToEvent");
            }
        }

        private string _connectToEventScreen = "1";
        /// <summary>
        /// Same integer flow as FeedrateOverridePercentScreen for an event number: values of 0 or
        /// below are refused, but there is no upper limit, so any positive int is kept as typed.
        /// </summary>
        public string ConnectToEventScreen
        {
            get
            {
                return _connectToEventScreen;
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    if (Convert.ToInt32(evaluated[1]) <= 0)
                    {
                        // Notify the user that 0 is an invalid entry
                        MessageBox.RYOMessageBox invalidEventNumber = new MessageBox.RYOMessageBox("Event Number cannot be 0");
                        _ = invalidEventNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // The evaluated result is rounded by Convert.ToInt32 before being stored as
                    // text, so an evaluated 3.5 becomes 4 and an evaluated 2.5 becomes 2.
                    int eventNumber = Convert.ToInt32(evaluated[1]);
                    _connectToEventScreen = eventNumber.ToString();
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("ConnectToEventScreen", _connectToEvent, UID);
                    }
                    if (!sentByOther)
                    {
                        ConnectToEvent = Convert.ToInt32(_connectToEventScreen);
                    }
                    OnPropertyChanged("ConnectToEventScreen");
                }
                else
                {
                    // Check if value is a whole number
                    if (!int.TryParse(value.ToString(), out _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Event Number must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    if (Convert.ToInt32(value.ToString()) <= 0)
                    {
                        // Notify the user that 0 is an invalid entry
                        MessageBox.RYOMessageBox invalidEventNumber = new MessageBox.RYOMessageBox("Event Number cannot be 0");
                        _ = invalidEventNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _connectToEventScreen = value.ToString().Trim(' ');
                    //save number
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveLeadInOutState("ConnectToEventScreen", _connectToEvent, UID);
                    }
                    if (!sentByOther)
                    {
                        ConnectToEvent = Convert.ToInt32(_connectToEventScreen);
                    }
                    OnPropertyChanged("ConnectToEventScreen");
                }
            }
        }

        private string _kerfOff = "Center";
        /// <summary>
        /// Holds "Left", "Center" or "Right" as cycled by KerfClick and set by CheckKerfOff; those
        /// methods compare it as an exact, case-sensitive string, though the setter itself accepts
        /// any text.
        /// </summary>
        public string KerfOff
        {
            get
            {
                return _kerfOff;
            }
            set
            {
                _kerfOff = value;
                OnPropertyChanged("KerfOff");
            }
        }

        private int _uID = -1;
        /// <summary>
        /// Starts at -1 and is passed to every SaveLeadInOutState call in this class, so each undo
        /// entry carries the identifier current at the time of the edit.
        /// </summary>
        public int UID
        {
            get
            {
                return _uID;
            }
            set
            {
                _uID = value;
                OnPropertyChanged("UID");
            }
        }

        //cut dir of hole
        private string _cutDir = "CW";
        /// <summary>
        /// CheckKerfOff and CheckLeadDir compare this with "CW" exactly; any other text, including
        /// "cw", takes their counter-clockwise branch.
        /// </summary>
        public string CutDir
        {
            get
            {
                return _cutDir;
            }
            set
            {
                _cutDir = value;
                OnPropertyChanged("CutDir");
            }
        }

        //inside or outside frame
        private Constants.FrameTypes _frameType = Constants.FrameTypes.Center;
        /// <summary>
        /// Defaults to Center, the case in which CheckKerfOff forces a centred kerf and
        /// CheckLeadDir leaves the lead directions as they are.
        /// </summary>
        public Constants.FrameTypes FrameType
        {
            get
            {
                return _frameType;
            }
            set
            {
                _frameType = value;
                OnPropertyChanged("FrameType");
            }
        }

        //no linear over cut after G4's
        private string _removeOGScreen = "NO";
        /// <summary>
        /// Display text "YES" or "NO", kept in step with RemoveOG by RemoveOGClick; setting either
        /// one directly leaves the other unchanged.
        /// </summary>
        public string RemoveOGScreen
        {
            get
            {
                return _removeOGScreen;
            }
            set
            {
                _removeOGScreen = value;
                OnPropertyChanged("RemoveOGScreen");
            }
        }

        //bool
        public bool RemoveOG { get; set; } = false;

        //determines lead in type => directly adjusts screen
        private Constants.LeadType _leadInType = Constants.LeadType.None;
        /// <summary>
        /// Setting the type also raises LeadInTypeScreen, because that text is computed from this
        /// field and has no setter of its own to raise a change.
        /// </summary>
        public Constants.LeadType LeadInType
        {
            get
            {
                return _leadInType;
            }
            set
            {
                _leadInType = value;
                OnPropertyChanged("LeadInType");
                OnPropertyChanged("LeadInTypeScreen");
            }
        }

        public string LeadInTypeScreen
        {
            get 
            {
                return LeadInType.ToFriendlyString();
            }
        }

        //determines lead out type
        private Constants.LeadType _leadOutType = Constants.LeadType.None;
        /// <summary>
        /// Same as LeadInType: the setter raises LeadOutTypeScreen too, since that text is derived
        /// here on each read.
        /// </summary>
        public Constants.LeadType LeadOutType
        {
            get
            {
                return _leadOutType;
            }
            set
            {
                _leadOutType = value;
                OnPropertyChanged("LeadOutType");
                OnPropertyChanged("LeadOutTypeScreen");
            }
        }

        public string LeadOutTypeScreen
        {
            get 
            {
                return LeadOutType.ToFriendlyString();
            }
        }

        //determines lead in r/l
        private string _leadInLabel = "Lead-In Length";
        /// <summary>
        /// Rewritten by LeadInTypeClick: "Lead-In Radius" for an arc lead and "Lead-In Length" for
        /// every other type.
        /// </summary>
        public string LeadInLabel
        {
            get
            {
                return _leadInLabel;
            }
            set
            {
                _leadInLabel = value;
                OnPropertyChanged("LeadInLabel");
            }
        }

        //determines lead out r/l
        private string _leadOutLabel = "Lead-Out Length";
        public string LeadOutLabel
        {
            get
            {
                return _leadOutLabel;
            }
            set
            {
                _leadOutLabel = value;
                OnPropertyChanged("LeadOutLabel");
            }
        }

        //determines lead in direction
        private Constants.Direction _leadInDir;
        /// <summary>
        /// No initializer, so it starts at the Direction member whose underlying value is 0, until
        /// CheckLeadDir or LeadInDirClick assigns it.
        /// </summary>
        public Constants.Direction LeadInDir
        {
            get
            {
                return _leadInDir;
            }
            set
            {
                _leadInDir = value;
                OnPropertyChanged("LeadInDir");
            }
        }

        //determines lead out direction
        private Constants.Direction _leadOutDir;
        public Constants.Direction LeadOutDir
        {
            get
            {
                return _leadOutDir;
            }
            set
            {
                _leadOutDir = value;
                OnPropertyChanged("LeadOutDir");
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so a bound element keeps its layout space while invisible.
        /// </summary>
        private System.Windows.Visibility _devOptionInUseVis = Visibility.Hidden;
        public Visibility DevOptionInUseVis
        {
            get
            {
                return _devOptionInUseVis;
            }
            set
            {
                _devOptionInUseVis = value;
                OnPropertyChanged("DevOptionInUseVis");
            }
        }
        #endregion

        #region Settings Tab Properties


        //stores which verb to use based on last function (save or open) when saving something, if it was cleared before it was closed, the new file must be saved with "saving"

        private string _sourceVerb = "closing";

        public string SourceVerb
        {
            get
            {
                return _sourceVerb;
            }
            set
            {
                _sourceVerb = value;
                OnPropertyChanged("SourceVerb");
            }
        }

        private string _rotaryAxisLetter = "A";
        /// <summary>
        /// Only the first character of the entry counts: "b2" is stored as "B". A digit or symbol
        /// shows a message, keeps the old letter and raises no change.
        /// </summary>
        public string RotaryAxisLetter
        {
            get
            {
                return _rotaryAxisLetter;
            }
            set
            {
                char letter = value.First();

                // Compares ASCII ranges directly, so accented letters are refused even though they
                // are letters.
                if ((letter >= 'A' && letter <= 'Z') || (letter >= 'a' && letter <= 'z'))
                {
                    _rotaryAxisLetter = letter.ToString().ToUpper();
                    OnPropertyChanged("RotaryAxisLetter");
                }
                else
                {
                    MessageBox.RYOMessageBox invalidLetter = new MessageBox.RYOMessageBox("Please enter a valid letter");
                    _ = invalidLetter.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }

        #region Graph Colors
        /// <summary>
        /// Graph brushes follow the same replace-and-notify pattern as the display brushes;
        /// GraphTHCOn and centroidYellowColor start from one hex string, as do GraphRapid and
        /// InfoWarningFont, yet each is its own brush object.
        /// </summary>
        private SolidColorBrush _graphBack = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
        public SolidColorBrush GraphBack
        {
            get
            {
                return _graphBack;
            }
            set
            {
                _graphBack = value;
                OnPropertyChanged("GraphBack");
            }
        }

        private SolidColorBrush _graphTHCOn = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff200"));
        public SolidColorBrush GraphTHCOn
        {
            get
            {
                return _graphTHCOn;
            }
            set
            {
                _graphTHCOn = value;
                OnPropertyChanged("GraphTHCOn");
            }
        }

        private SolidColorBrush _graphTHCOff = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00aeef"));
        public SolidColorBrush GraphTHCOff
        {
            get
            {
                return _graphTHCOff;
            }
            set
            {
                _graphTHCOff = value;
                OnPropertyChanged("GraphTHCOff");
            }
        }

        private SolidColorBrush _graphCrossHair = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000"));
        public SolidColorBrush GraphCrossHair
        {
            get
            {
                return _graphCrossHair;
            }
            set
            {
                _graphCrossHair = value;
                OnPropertyChanged("GraphCrossHair");
            }
        }

        private SolidColorBrush _graphRapid = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d2232a"));
        public SolidColorBrush GraphRapid
        {
            get
            {
                return _graphRapid;
            }
            set
            {
                _graphRapid = value;
                OnPropertyChanged("GraphRapid");
            }
        }

        private SolidColorBrush _graphScales = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
        public SolidColorBrush GraphScales
        {
            get
            {
                return _graphScales;
            }
            set
            {
                _graphScales = value;
                OnPropertyChanged("GraphScales");
            }
        }

        private SolidColorBrush _divLines = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#b1c0c9"));
        public SolidColorBrush DivLines
        {
            get
            {
                return _divLines;
            }
            set
            {
                _divLines = value;
                OnPropertyChanged("DivLines");
            }
        }

        private SolidColorBrush _highlight = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f9f07b"));
        public SolidColorBrush Highlight
        {
            get
            {
                return _highlight;
            }
            set
            {
                _highlight = value;
                OnPropertyChanged("Highlight");
            }
        }

        private SolidColorBrush _graphHighlight = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0099ff"));
        public SolidColorBrush GraphHighlight
        {
            get
            {
                return _graphHighlight;
            }
            set
            {
                _graphHighlight = value;
                OnPropertyChanged("GraphHighlight");
            }
        }

        private SolidColorBrush _graphHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
        public SolidColorBrush GraphHover
        {
            get
            {
                return _graphHover;
            }
            set
            {
                _graphHover = value;
                OnPropertyChanged("GraphHover");
            }
        }

        private SolidColorBrush _infoWarningFont = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d2232a"));
        public SolidColorBrush InfoWarningFont
        {
            get
            {
                return _infoWarningFont;
            }
            set
            {
                _infoWarningFont = value;
                OnPropertyChanged("InfoWarningFont");
            }
        }
        #endregion

        //determines if comments will be generated on load
        private string _commentGen = "Enabled";
        public string CommentGen
        {
            get
            {
                return _commentGen;
            }
            set
            {
                _commentGen = value;
                OnPropertyChanged("CommentGen");
            }
        }
        //used to tell other machines what the new value is, won't use this property to change whether or not the comments are enabled
        private string _detailedPrintout = "Disabled";
        public string DetailedPrintout
        {
            get
            {
                return _detailedPrintout;
            }
            set
            {
                _detailedPrintout = value;
                OnPropertyChanged("DetailedPrintout");
            }
        }



        //KERF WIDTH is user-defined and will not be included in the keylok
        private double _kerfWidth = .06;
        /// <summary>
        /// Raises KerfWidthScreen as well, because that text is derived from this number on every
        /// read.
        /// </summary>
        public double KerfWidth
        {
            get
            {
                return _kerfWidth;
            }
            set
            {
                _kerfWidth = value;
                OnPropertyChanged("KerfWidth");
                OnPropertyChanged("KerfWidthScreen");
            }
        }

        /// <summary>
        /// Whole numbers pad on the left and fractions on the right to five characters: 0.06 reads
        /// "0.060", 2 reads "00002", and 0.0625 is already longer than five characters and stays as
        /// it is.
        /// </summary>
        public string KerfWidthScreen
        {
            get
            {
                //padding the end with 0s doesn't work if there is a float value
                if (int.TryParse(KerfWidth.ToString(), out _))
                {
                    return KerfWidth.ToString().PadLeft(5, '0');
                }
                else {
                    return KerfWidth.ToString().PadRight(5, '0');
                }
            }
            set
            {
                // A non-number shows a message and leaves KerfWidth as it was; no range is
                // enforced, so zero or negative widths are stored.
                if (!double.TryParse(value.ToString(), out double _))
                {
                    MessageBox.RYOMessageBox invalidGapTol = new MessageBox.RYOMessageBox("Kerf Width must be a number");
                    _ = invalidGapTol.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    KerfWidth = Convert.ToDouble(value);
                    OnPropertyChanged("KerfWidthScreen");
                }
            }
        }

        private double _dxfGapTolerance = .01;
        public double DXFGapTolerance
        {
            get
            {
                return _dxfGapTolerance;
            }
            set
            {
                _dxfGapTolerance = value;
                OnPropertyChanged("DXFGapTolerance");
                OnPropertyChanged("DXFGapToleranceScreen");
            }
        }

        /// <summary>
        /// Six-character padding: 0.01 reads "0.0100", 0.005 reads "0.0050", and a whole 1 reads
        /// "000001".
        /// </summary>
        public string DXFGapToleranceScreen
        {
            get
            {
                //padding the end with 0s doesn't work if there is a float value
                if (int.TryParse(DXFGapTolerance.ToString(), out _))
                {
                    return DXFGapTolerance.ToString().PadLeft(6, '0');
                }
                else
                {
                    return DXFGapTolerance.ToString().PadRight(6, '0');
                }
            }
            set
            {
                if (!double.TryParse(value.ToString(), out double _))
                {
                    MessageBox.RYOMessageBox invalidGapTol = new MessageBox.RYOMessageBox("DXF Import Gap Tolerance must be a number");
                    _ = invalidGapTol.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    DXFGapTolerance = Convert.ToDouble(value);
                    OnPropertyChanged("DXFGapToleranceScreen");
                }
            }
        }

        /// <summary>
        /// The setter applies no limits and no comparison with DXFGapTolerance, so the two values
        /// are independent.
        /// </summary>
        private double _dxfGapToleranceLowerBound = .001;
        public double DXFGapToleranceLowerBound
        {
            get
            {
                return _dxfGapToleranceLowerBound;
            }
            set
            {
                _dxfGapToleranceLowerBound = value;
                OnPropertyChanged("DXFGapToleranceLowerBound");
                OnPropertyChanged("DXFGapToleranceLowerBoundScreen");
            }
        }

        /// <summary>
        /// With the default 0.001 this reads "0.0010", using the same six-character padding as
        /// DXFGapToleranceScreen.
        /// </summary>
        public string DXFGapToleranceLowerBoundScreen
        {
            get
            {
                //padding the end with 0s doesn't work if there is a float value
                if (int.TryParse(DXFGapToleranceLowerBound.ToString(), out _))
                {
                    return DXFGapToleranceLowerBound.ToString().PadLeft(6, '0');
                }
                else
                {
                    return DXFGapToleranceLowerBound.ToString().PadRight(6, '0');
                }
            }
            set
            {
                if (!double.TryParse(value.ToString(), out double _))
                {
                    MessageBox.RYOMessageBox invalidGapTol = new MessageBox.RYOMessageBox("DXF Import Gap Tolerance Lower Bound must be a number");
                    _ = invalidGapTol.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    DXFGapToleranceLowerBound = Convert.ToDouble(value);
                    OnPropertyChanged("DXFGapToleranceLowerBoundScreen");
                }
            }
        }

        private double _svgBezierCurveTolerance = 0.01;
        /// <summary>
        /// Only values strictly between 0 and 1 are kept: 0.5 is stored, while 0, 1 and 1.2 show a
        /// message and leave the previous value without raising a change.
        /// </summary>
        public double SVGBezierCurveTolerance
        {
            get
            {
                return _svgBezierCurveTolerance;
            }
            set
            {
                if (value <= 0 || value >= 1)
                {
                    MessageBox.RYOMessageBox invalidSVGBezierCurveTolerance = new MessageBox.RYOMessageBox("DXF/SVG Post Curve Fit Length must be between 0 and 1");
                    _ = invalidSVGBezierCurveTolerance.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _svgBezierCurveTolerance = value;
                    OnPropertyChanged("SVGBezierCurveTolerance");
                    OnPropertyChanged("SVGBezierCurveToleranceScreen");
                }
            }
        }

        /// <summary>
        /// The default 0.01 reads "0.0100" after right padding to six characters.
        /// </summary>
        public string SVGBezierCurveToleranceScreen
        {
            get
            {
                //padding the end with 0s doesn't work if there is a float value
                if (int.TryParse(SVGBezierCurveTolerance.ToString(), out _))
                {
                    return SVGBezierCurveTolerance.ToString().PadLeft(6, '0');
                }
                else
                {
                    return SVGBezierCurveTolerance.ToString().PadRight(6, '0');
                }
            }
            set
            {
                if (!double.TryParse(value.ToString(), out double _))
                {
                    MessageBox.RYOMessageBox invalidDSVMinDistance = new MessageBox.RYOMessageBox("Vector length must be a number");
                    _ = invalidDSVMinDistance.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // The Screen change is raised even when SVGBezierCurveTolerance refused the
                    // number, so bindings are told to re-read this text and receive the value that
                    // was kept.
                    SVGBezierCurveTolerance = Convert.ToDouble(value);
                    OnPropertyChanged("SVGBezierCurveToleranceScreen");
                }
            }
        }

        private string _modalLinear = "No";
        public string ModalLinear
        {
            get
            {
                return _modalLinear;
            }
            set
            {
                _modalLinear = value;
                OnPropertyChanged("ModalLinear");
            }
        }

        private string _modalArc = "No";
        public string ModalArc
        {
            get
            {
                return _modalArc;
            }
            set
            {
                _modalArc = value;
                OnPropertyChanged("ModalArc");
            }
        }

        private string _rotaryAxis = "No";
        public string RotaryAxis
        {
            get
            {
                return _rotaryAxis;
            }
            set
            {
                _rotaryAxis = value;
                OnPropertyChanged("RotaryAxis");
            }
        }

        /// <summary>
        /// The lead and rotation Screen getters take this many digits from text stored with four
        /// decimals, so they expect a value from 0 to 4; the DXF length getters map 2 and 3 to N2
        /// and N3 and anything else to N4. The setter raises only its own name, so Screen texts
        /// show the new accuracy when next read.
        /// </summary>
        private int _decimalAccuracy = 4;
        public int DecimalAccuracy
        {
            get
            {
                return _decimalAccuracy;
            }
            set
            {
                _decimalAccuracy = value;
                OnPropertyChanged("DecimalAccuracy");
            }
        }

        private string _droUnits = "Inches";
        public string DroUnits
        {
            get
            {
                return _droUnits;
            }
            set
            {
                _droUnits = value;
                OnPropertyChanged("DroUnits");
            }
        }

        private string _machineUnits = "Inches";
        public string MachineUnits
        {
            get
            {
                return _machineUnits;
            }
            set
            {
                _machineUnits = value;
                OnPropertyChanged("MachineUnits");
            }
        }

        /// <summary>
        /// The default 0.25 reads "0.250" in the five-character screen text.
        /// </summary>
        private double _leadInOutFromCenterDia = 0.25;
        public double LeadInOutFromCenterDia
        {
            get
            {
                return _leadInOutFromCenterDia;
            }
            set
            {
                _leadInOutFromCenterDia = value;
                OnPropertyChanged("LeadInOutFromCenterDia");
                OnPropertyChanged("LeadInOutFromCenterDiaScreen");
            }
        }

        public string LeadInOutFromCenterDiaScreen
        {
            get
            {
                //padding the end with 0s doesn't work if there is a float value
                if (int.TryParse(LeadInOutFromCenterDia.ToString(), out _))
                {
                    return LeadInOutFromCenterDia.ToString().PadLeft(5, '0');
                }
                else
                {
                    return LeadInOutFromCenterDia.ToString().PadRight(5, '0');
                }
            }
            set
            {
                if (!double.TryParse(value.ToString(), out double _))
                {
                    MessageBox.RYOMessageBox invalidNestRotation = new MessageBox.RYOMessageBox("Diameter must be a number");
                    _ = invalidNestRotation.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    LeadInOutFromCenterDia = Convert.ToDouble(value);
                    OnPropertyChanged("LeadInOutFromCenterDiaScreen");
                }
            }
        }

        private double _nestRotation = 90;
        public double NestRotation
        {
            get
            {
                return _nestRotation;
            }
            set
            {
                _nestRotation = value;
                OnPropertyChanged("NestRotation");
                OnPropertyChanged("NestRotationScreen");
            }
        }

        /// <summary>
        /// Whole rotations show without padding, so 90 reads "90", while a fraction such as 12.5
        /// pads to "12.50".
        /// </summary>
        public string NestRotationScreen
        {
            get
            {
                //padding the end with 0s doesn't work if there is a float value
                if (int.TryParse(_nestRotation.ToString(), out _))
                {
                    return _nestRotation.ToString();
                }
                else
                {
                    return _nestRotation.ToString().PadRight(5, '0');
                }
            }
            set
            {
                if (!double.TryParse(value.ToString(), out double _))
                {
                    MessageBox.RYOMessageBox invalidNestRotation = new MessageBox.RYOMessageBox("Rotation must be a number");
                    _ = invalidNestRotation.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // The loop below brings values above 360 down one turn at a time: 725 becomes
                    // 365 and then 5. Exactly 360 and negative values are left as entered, and
                    // each pass goes through the NestRotation setter and raises its notifications.
                    NestRotation = Convert.ToDouble(value);
                    //limit to 1 revolution
                    while(NestRotation > 360)
                    {
                        NestRotation -= 360;
                    }
                    OnPropertyChanged("NestRotationScreen");
                }
            }
        }

        private int _nestIterations = 2;
        public int NestIterations
        {
            get
            {
                return _nestIterations;
            }
            set
            {
                _nestIterations = value;
                OnPropertyChanged("NestIterations");
                OnPropertyChanged("NestIterationsScreen");
            }
        }

        public string NestIterationsScreen
        {
            get
            {
                return _nestIterations.ToString();
            }
            set
            {
                if (!int.TryParse(value.ToString(), out int _))
                {
                    MessageBox.RYOMessageBox invalidNestIterations = new MessageBox.RYOMessageBox("Iterations must be a valid number");
                    _ = invalidNestIterations.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // Math.Max keeps at least one iteration, so "0" or "-4" are stored as 1; there
                    // is no upper limit.
                    NestIterations = Math.Max(1, Convert.ToInt32(value));
                    OnPropertyChanged("NestIterationsScreen");
                }
            }
        }

        private int _cutterCompLookAhead = 99;
        public int CutterCompLookAhead
        {
            get
            {
                return _cutterCompLookAhead;
            }
            set
            {
                _cutterCompLookAhead = value;
                OnPropertyChanged("CutterCompLookAhead");
                OnPropertyChanged("CutterCompLookAheadScreen");
            }
        }

        public string CutterCompLookAheadScreen
        {
            get
            {
                return _cutterCompLookAhead.ToString();
            }
            set
            {
                if (!int.TryParse(value.ToString(), out int _))
                {
                    MessageBox.RYOMessageBox invalidLookAhead = new MessageBox.RYOMessageBox("Look-Ahead must be a valid number");
                    _ = invalidLookAhead.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // Same floor of 1 as NestIterations, with 99 as the starting look-ahead and no
                    // upper limit.
                    CutterCompLookAhead = Math.Max(1, Convert.ToInt32(value));
                    OnPropertyChanged("CutterCompLookAheadScreen");
                }
            }
        }

        private double _cutterCompGapTolerance = 0.0001;
        public double CutterCompGapTolerance
        {
            get
            {
                return _cutterCompGapTolerance;
            }
            set
            {
                _cutterCompGapTolerance = value;
                OnPropertyChanged("CutterCompGapTolerance");
                OnPropertyChanged("CutterCompGapToleranceScreen");
            }
        }

        /// <summary>
        /// The F4 getter always shows four decimals: the default reads "0.0001", and a typed "0.5"
        /// is clamped to 0.1 and reads "0.1000" while "0" becomes 0.0001.
        /// </summary>
        public string CutterCompGapToleranceScreen
        {
            get
            {
                return _cutterCompGapTolerance.ToString("F4");
            }
            set
            {
                if (!double.TryParse(value.ToString(), out double _))
                {
                    MessageBox.RYOMessageBox invalidGapTolerance = new MessageBox.RYOMessageBox("Gap Tolerance must be a valid number");
                    _ = invalidGapTolerance.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // Clamp between 0.0001 and 0.1
                    CutterCompGapTolerance = Math.Min(0.1, Math.Max(0.0001, Convert.ToDouble(value)));
                    OnPropertyChanged("CutterCompGapToleranceScreen");
                }
            }
        }

        private bool _invertYAxis;
        /// <summary>
        /// Backed by a bool but exposed as text: only the exact string "Yes" turns it on, and
        /// "yes", "Y" or any other text turns it off. The getter maps back to "Yes" or "No", so
        /// bindings read one of those two.
        /// </summary>
        public string InvertYAxis
        {
            get
            {
                if (_invertYAxis == false)
                {
                    return "No";
                }
                else
                {
                    return "Yes";
                }
            }
            set
            {
                if (value == "Yes")
                {
                    _invertYAxis = true;
                }
                else
                {
                    _invertYAxis = false;
                }
                OnPropertyChanged("InvertYAxis");
            }
        }

        private bool _invertXAxis;
        public string InvertXAxis
        {
            get
            {
                if (_invertXAxis == false)
                {
                    return "No";
                }
                else
                {
                    return "Yes";
                }
            }
            set
            {
                if (value == "Yes")
                {
                    _invertXAxis = true;
                }
                else
                {
                    _invertXAxis = false;
                }
                OnPropertyChanged("InvertXAxis");
            }
        }
        #endregion

        #region DXF Import Settings
        private Constants.LeadType _dxfLeadInType = Constants.LeadType.None;
        /// <summary>
        /// Import defaults kept apart from LeadInType and the other item values; changing one
        /// leaves the other alone, and these setters make no undo saves.
        /// </summary>
        public Constants.LeadType DXFLeadInType
        {
            get
            {
                return _dxfLeadInType;
            }
            set
            {
                _dxfLeadInType = value;
                OnPropertyChanged("DXFLeadInType");
                OnPropertyChanged("DXFLeadInTypeScreen");
            }
        }

        public string DXFLeadInTypeScreen
        {
            get 
            {
                return DXFLeadInType.ToFriendlyString();
            }
        }

        /// <summary>
        /// Starts at CCW, unlike LeadInDir, which has no initializer.
        /// </summary>
        private Constants.Direction _dxfLeadInDir = Constants.Direction.CCW;
        public Constants.Direction DXFLeadInDir
        {
            get
            {
                return _dxfLeadInDir;
            }
            set
            {
                _dxfLeadInDir = value;
                OnPropertyChanged("DXFLeadInDir");
                OnPropertyChanged("DXFLeadInDirScreen");
            }
        }

        public string DXFLeadInDirScreen
        {
            get
            {
                // Shows the enum member name as text; there is no setter, so DXFLeadInDir raises
                // this name when it changes.
                return DXFLeadInDir.ToString();
            }
        }

        private Constants.LeadType _dxfLeadOutType = Constants.LeadType.None;
        public Constants.LeadType DXFLeadOutType
        {
            get
            {
                return _dxfLeadOutType;
            }
            set
            {
                _dxfLeadOutType = value;
                OnPropertyChanged("DXFLeadOutType");
                OnPropertyChanged("DXFLeadOutTypeScreen");
            }
        }

        public string DXFLeadOutTypeScreen
        {
            get 
            {
                return DXFLeadOutType.ToFriendlyString();
            }
        }

        private Constants.Direction _dxfLeadOutDir = Constants.Direction.CCW;
        public Constants.Direction DXFLeadOutDir
        {
            get
            {
                return _dxfLeadOutDir;
            }
            set
            {
                _dxfLeadOutDir = value;
                OnPropertyChanged("DXFLeadOutDir");
                OnPropertyChanged("DXFLeadOutDirScreen");
            }
        }

        public string DXFLeadOutDirScreen
        {
            get
            {
                return DXFLeadOutDir.ToString();
            }
        }

        private double _dxfLeadInLength = 0;
        public double DXFLeadInLength
        {
            get
            {
                return _dxfLeadInLength;
            }
            set
            {
                _dxfLeadInLength = value;
                OnPropertyChanged("DXFLeadInLength");
                OnPropertyChanged("DXFLeadInLengthScreen");
            }
        }

        /// <summary>
        /// N formats round rather than truncate and add the culture's group separators, so with
        /// DecimalAccuracy 2, 1234.567 reads "1,234.57" under an English culture.
        /// </summary>
        public string DXFLeadInLengthScreen
        {
            get
            {
                switch (DecimalAccuracy)
                {
                    case 2:
                        return DXFLeadInLength.ToString("N2");
                    case 3:
                        return DXFLeadInLength.ToString("N3");
                    case 4:
                    default:
                        return DXFLeadInLength.ToString("N4");
                }
            }
            set
            {
                // Simpler than the item fields: no undo save, no sentByOther handling and no final
                // reformat, because the DXFLeadInLength setter raises this text's change itself.
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // A failed expression never gets here; the evaluated number is stored as is,
                    // negatives included.
                    DXFLeadInLength = evaluated[1];
                }
                else
                {
                    // Value must be a number
                    if (!double.TryParse(value.ToString(), out _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Lead-In must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    DXFLeadInLength = Convert.ToDouble(value);
                }
            }
        }

        private double _dxfLeadOutLength = 0;
        public double DXFLeadOutLength
        {
            get
            {
                return _dxfLeadOutLength;
            }
            set
            {
                _dxfLeadOutLength = value;
                OnPropertyChanged("DXFLeadOutLength");
                OnPropertyChanged("DXFLeadOutLengthScreen");
            }
        }

        /// <summary>
        /// Mirror of DXFLeadInLengthScreen for the lead-out length, with the same DecimalAccuracy
        /// mapping and the same two entry routes.
        /// </summary>
        public string DXFLeadOutLengthScreen
        {
            get
            {
                switch (DecimalAccuracy)
                {
                    case 2:
                        return DXFLeadOutLength.ToString("N2");
                    case 3:
                        return DXFLeadOutLength.ToString("N3");
                    case 4:
                    default:
                        return DXFLeadOutLength.ToString("N4");
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value.ToString(), "0.0000");
                char[] array = value.ToString().ToCharArray();
                if (array[0] == '=')
                {
                    double[] evaluated = TextMathEval.Evaluate(value.ToString().Substring(1, array.Length - 1));
                    if (evaluated[0] == 1)
                    {
                        // Throw invalid data message box
                        MessageBox.RYOMessageBox len = new MessageBox.RYOMessageBox("Invalid data entered"); // Length Limit Warning
                        _ = len.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    DXFLeadOutLength = evaluated[1];
                }
                else
                {
                    // Value must be a number
                    if (!double.TryParse(value.ToString(), out _))
                    {
                        MessageBox.RYOMessageBox WholeNumber = new MessageBox.RYOMessageBox("The value for Lead-Out must be a number.");
                        _ = WholeNumber.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    //temp read in
                    DXFLeadOutLength = Convert.ToDouble(value);
                }
            }
        }

        private bool _dxfAutoAssignKerf = false;
        /// <summary>
        /// Each of the three import switches keeps a bool and a read-only "Yes" or "No" text; the
        /// bool's setter raises both names, because the text has no setter to do it.
        /// </summary>
        public bool DXFAutoAssignKerf
        {
            get
            {
                return _dxfAutoAssignKerf;
            }
            set
            {
                _dxfAutoAssignKerf = value;
                OnPropertyChanged("DXFAutoAssignKerf");
                OnPropertyChanged("DXFAutoAssignKerfScreen");
            }
        }

        public string DXFAutoAssignKerfScreen
        {
            get
            {
                if (!DXFAutoAssignKerf)
                {
                    return "No";
                }
                else
                {
                    return "Yes";
                }
            }
        }

        private bool _dxfSheetIncluded = false;
        public bool DXFSheetIncluded
        {
            get
            {
                return _dxfSheetIncluded;
            }
            set
            {
                _dxfSheetIncluded = value;
                OnPropertyChanged("DXFSheetIncluded");
                OnPropertyChanged("DXFSheetIncludedScreen");
            }
        }

        public string DXFSheetIncludedScreen
        {
            get
            {
                if (!DXFSheetIncluded)
                {
                    return "No";
                }
                else
                {
                    return "Yes";
                }
            }
        }

        private bool _dxfApplyOnImport = false;
        public bool DXFApplyOnImport
        {
            get
            {
                return _dxfApplyOnImport;
            }
            set
            {
                _dxfApplyOnImport = value;
                OnPropertyChanged("DXFApplyOnImport");
                OnPropertyChanged("DXFApplyOnImportScreen");
            }
        }

        // set apply on import screen
        public string DXFApplyOnImportScreen
        {
            get
            {
                if (!DXFApplyOnImport)
                {
                    return "No";
                }
                else
                {
                    return "Yes";
                }
            }
        }
        #endregion

        #endregion

        #region Window Views
        //selected views
        //main is "left" screen
        //cut dir is right
        //graph is full screen
        private BaseViewModel _selectedViewModel;
        /// <summary>
        /// Assigning a different view model raises the change so whatever is bound to it shows the
        /// new one; the four slots are set independently of each other.
        /// </summary>
        public BaseViewModel SelectedViewModel
        {
            get
            {
                return _selectedViewModel;
            }
            set
            {
                _selectedViewModel = value;
                OnPropertyChanged("SelectedViewModel");
            }
        }

        private BaseViewModel _rightSelectedViewModel;
        public BaseViewModel RightSelectedViewModel
        {
            get
            {
                return _rightSelectedViewModel;
            }
            set
            {
                _rightSelectedViewModel = value;
                OnPropertyChanged("RightSelectedViewModel");
            }
        }

        private BaseViewModel _leftSelectedViewModel;
        public BaseViewModel LeftSelectedViewModel
        {
            get
            {
                return _leftSelectedViewModel;
            }
            set
            {
                _leftSelectedViewModel = value;
                OnPropertyChanged("LeftSelectedViewModel");
            }
        }

        private BaseViewModel _fullSelectedViewModel;
        public BaseViewModel FullSelectedViewModel
        {
            get
            {
                return _fullSelectedViewModel;
            }
            set
            {
                _fullSelectedViewModel = value;
                OnPropertyChanged("FullSelectedViewModel");
            }
        }

        /// <summary>
        /// Starts Hidden while GraphVis starts Visible; the two are assigned separately and nothing
        /// here keeps them opposite.
        /// </summary>
        private System.Windows.Visibility _graphImageVis = Visibility.Hidden;
        public Visibility GraphImageVis
        {
            get
            {
                return _graphImageVis;
            }
            set
            {
                _graphImageVis = value;
                OnPropertyChanged("GraphImageVis");
            }
        }

        private System.Windows.Visibility _graphVis = Visibility.Visible;
        public Visibility GraphVis
        {
            get
            {
                return _graphVis;
            }
            set
            {
                _graphVis = value;
                OnPropertyChanged("GraphVis");
            }
        }

        private System.Windows.Visibility _leftColVis = Visibility.Hidden;
        public Visibility LeftColVis
        {
            get
            {
                return _leftColVis;
            }
            set
            {
                _leftColVis = value;
                OnPropertyChanged("LeftColVis");
            }
        }
        #endregion

        #endregion

        #region Commands and Command-Related Functions
        //commands used by all viewmodels
        //if a specific viewmodel requires other functions, they will be defined in their respective viewmodels

        #region Always Used
        public bool CanExecuteCommand()
        {
            // Always true, so every command created below stays enabled; each RelayCommand
            // receives it as its can-execute predicate.
            return true;
        }

        private ICommand _loadCommand;
        //used for load last 20
        public ICommand LoadCommand
        {
            get
            {
                // Created on first read and cached in the field, so bindings receive the same
                // command object each time.
                if (_loadCommand == null)
                {
                    _loadCommand = new RelayCommand(param => LoadClick(param), param => CanExecuteCommand());
                }
                return _loadCommand;
            }
        }

        public void LoadClick(object parameter)
        {
            // The parameter must be non-null, since ToString is called on it; the file is loaded
            // first and only then added to the recent list.
            MainWindow.mainWindow.LoadICP(parameter.ToString());
            MainWindow.mainWindow.AddRecent(parameter.ToString());
        }

        private ICommand _cutDirCommand;

        public ICommand CutDirCommand
        {
            get
            {
                if (_cutDirCommand == null)
                {
                    _cutDirCommand = new RelayCommand(param => CutDirClick(), param => CanExecuteCommand());
                }
                return _cutDirCommand;
            }
        }

        /// <summary>
        /// Does nothing in this class; being virtual, a derived view model can override it to act
        /// on CutDirCommand.
        /// </summary>
        public virtual void CutDirClick()
        {

        }

        private ICommand _leadInDirCommand;
        public ICommand LeadInDirCommand
        {
            get
            {
                if (_leadInDirCommand == null)
                {
                    _leadInDirCommand = new RelayCommand(param => LeadInDirClick(), param => CanExecuteCommand());
                }
                return _leadInDirCommand;
            }
        }

        private void LeadInDirClick()
        {
            // Toggles between CW and CCW; any value other than CW becomes CW.
            if (LeadInDir == Constants.Direction.CW)
            {
                LeadInDir = Constants.Direction.CCW;
            }
            else
            {
                LeadInDir = Constants.Direction.CW;
            }
        }

        private ICommand _leadOutDirCommand;
        public ICommand LeadOutDirCommand
        {
            get
            {
                if (_leadOutDirCommand == null)
                {
                    _leadOutDirCommand = new RelayCommand(param => LeadOutDirClick(), param => CanExecuteCommand());
                }
                return _leadOutDirCommand;
            }
        }

        private void LeadOutDirClick()
        {
            // Tests CCW first, the reverse of LeadInDirClick, so any value other than CCW becomes
            // CCW.
            if (LeadOutDir == Constants.Direction.CCW)
            {
                LeadOutDir = Constants.Direction.CW;
            }
            else
            {
                LeadOutDir = Constants.Direction.CCW;
            }
        }

        private ICommand _leadInTypeCommand;
        public ICommand LeadInTypeCommand
        {
            get
            {
                if (_leadInTypeCommand == null)
                {
                    _leadInTypeCommand = new RelayCommand(param => LeadInTypeClick(), param => CanExecuteCommand());
                }
                return _leadInTypeCommand;
            }
        }

        private void LeadInTypeClick()
        {
            // Cycles None, Arc, TangentLine, PerpLine and back to None; any other LeadType also
            // lands on None. The label takes the radius wording only for Arc.
            if (LeadInType == Constants.LeadType.None)
            {
                LeadInType = Constants.LeadType.Arc;
                LeadInLabel = "Lead-In Radius";
            }
            else if (LeadInType == Constants.LeadType.Arc)
            {
                LeadInType = Constants.LeadType.TangentLine;
                LeadInLabel = "Lead-In Length";
            }
            else if (LeadInType == Constants.LeadType.TangentLine)
            {
                LeadInType = Constants.LeadType.PerpLine;
                LeadInLabel = "Lead-In Length";
            }
            else
            {
                LeadInType = Constants.LeadType.None;
                LeadInLabel = "Lead-In Length";
            }
        }

        private ICommand _leadOutTypeCommand;
        public ICommand LeadOutTypeCommand
        {
            get
            {
                if (_leadOutTypeCommand == null)
                {
                    _leadOutTypeCommand = new RelayCommand(param => LeadOutTypeClick(), param => CanExecuteCommand());
                }
                return _leadOutTypeCommand;
            }
        }

        private void LeadOutTypeClick()
        {
            // Same cycle as LeadInTypeClick for the lead-out, with "Lead-Out Radius" only for Arc.
            if (LeadOutType == Constants.LeadType.None)
            {
                LeadOutType = Constants.LeadType.Arc;
                LeadOutLabel = "Lead-Out Radius";
            }
            else if (LeadOutType == Constants.LeadType.Arc)
            {
                LeadOutType = Constants.LeadType.TangentLine;
                LeadOutLabel = "Lead-Out Length";
            }
            else if (LeadOutType == Constants.LeadType.TangentLine)
            {
                LeadOutType = Constants.LeadType.PerpLine;
                LeadOutLabel = "Lead-Out Length";
            }
            else
            {
                LeadOutType = Constants.LeadType.None;
                LeadOutLabel = "Lead-Out Length";
            }
        }

        // Cycle kerf side
        private ICommand _kerfCommand;
        public ICommand KerfCommand
        {
            get
            {
                if (_kerfCommand == null)
                {
                    _kerfCommand = new RelayCommand(param => KerfClick(), param => CanExecuteCommand());
                }
                return _kerfCommand;
            }
        }

        private void KerfClick()
        {
            // Cycles Left, Center, Right and back to Left; any other text, such as "left",
            // restarts at Left.
            if (KerfOff.Equals("Left"))
            {
                KerfOff = "Center";
            }
            else if (KerfOff.Equals("Center"))
            {
                KerfOff = "Right";
            }
            else
            {
                KerfOff = "Left";
            }
        }

        // Enable/disable end of path linear over cut
        private ICommand _removeOGCommand;
        public ICommand RemoveOGCommand
        {
            get
            {
                if (_removeOGCommand == null)
                {
                    _removeOGCommand = new RelayCommand(param => RemoveOGClick(), param => CanExecuteCommand());
                }
                return _removeOGCommand;
            }
        }

        private void RemoveOGClick()
        {
            // Flips the bool and its display text together so the two stay in step; because
            // RemoveOG raises no notification, bindings see the change only through
            // RemoveOGScreen.
            if (RemoveOG == false)
            {
                RemoveOGScreen = "YES";
                RemoveOG = true;
            }
            else
            {
                RemoveOGScreen = "NO";
                RemoveOG = false;
            }
        }

        //determines kerf side off at load
        public void CheckKerfOff()
        {
            //if frame is center, kerf is center
            if (FrameType == Constants.FrameTypes.Center)
            {
                // Outcome by case: Center gives Center whatever the direction; Inside gives Right
                // for CW and Left otherwise; Outside, and any other frame type, gives Left for CW
                // and Right otherwise. The result depends only on FrameType and CutDir, so running
                // it again after either changes brings KerfOff back in line.
                KerfOff = "Center";
            }
            else if (FrameType == Constants.FrameTypes.Inside)
            {
                //if cut dir is cw, kerf should be right
                if (CutDir == "CW")
                {
                    KerfOff = "Right";
                }
                else
                {
                    KerfOff = "Left";
                }
            }
            else
            {
                //if cut dir is cw, kerf is left
                if (CutDir == "CW")
                {
                    KerfOff = "Left";
                }
                else
                {
                    KerfOff = "Right";
                }
            }
        }

        //determines default lead in/out direction
        public void CheckLeadDir()
        {
            // Outside leads turn against the cut direction, so a CW cut gives CCW leads, and
            // Inside leads follow it, so CW gives CW. Both leads get the same direction in each
            // branch that sets them; a Center frame matches neither branch and keeps the current
            // LeadInDir and LeadOutDir.
            if (FrameType == Constants.FrameTypes.Outside)
            {
                if (CutDir == "CW")
                {
                    LeadInDir = Constants.Direction.CCW;
                    LeadOutDir = Constants.Direction.CCW;
                }
                else
                {
                    LeadInDir = Constants.Direction.CW;
                    LeadOutDir = Constants.Direction.CW;
                }
            }
            else if (FrameType == Constants.FrameTypes.Inside)
            {
                if (CutDir == "CW")
                {
                    LeadInDir = Constants.Direction.CW;
                    LeadOutDir = Constants.Direction.CW;
                }
                else
                {
                    LeadInDir = Constants.Direction.CCW;
                    LeadOutDir = Constants.Direction.CCW;
                }
            }
        }
        #endregion

        #region Home Only
        /* <summary>
         * Function that is run when a user changes an event's number.
         *   Intended for use in the KeyDown event when the user hits Enter.
         * </summary>
         * <param name="mode">The direction of the range; 0 if we're narrowing our range, 1 if we're expanding it.</param>
         * <param name="value">The value of the new boundary.</param>
         * <param name="eventCap">The event on which we're basing our range.</param>
         */
        public bool EventRangeCheck(int mode, int value, int eventCap)
        {
            // Convert.ToInt32 of a null InstructionNumber gives 0, while text that is not a whole
            // number throws a FormatException. In mode 0 with InstructionNumber "5", value 3 and
            // eventCap 8 return true because 3 ≤ 5 ≤ 8, while value 6 returns false.
            int currentNumber = Convert.ToInt32(InstructionNumber);

            if (mode == 0)
            { // Narrow
                if (value <= currentNumber && currentNumber <= eventCap)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Any mode other than 0 takes this branch, with the bounds swapped: with
                // InstructionNumber "5", eventCap 2 and value 9 return true, while value 4 returns
                // false.
                if (eventCap <= currentNumber && currentNumber <= value)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region Rot/Cut Dirs
        public void CalculateRotDecDegrees()
        {
            // Reads the backing fields directly and writes through RotDecDegreesScreen, so the
            // total passes through that setter's formatting and flag checks: 30 degrees, 15
            // minutes and 36 seconds give 30 + 0.25 + 0.01 = 30.26.
            RotDecDegreesScreen = (_rotDegrees + (_rotMinutes / 60.0) + (_rotSeconds / 3600.0)).ToString();
        }

        /// <summary>
        /// For 30.2575 the degrees become 30, the remainder 0.2575 times 60 is 15.45 so the minutes
        /// are 15, and 0.45 times 60 gives 27 seconds. Degrees and minutes are truncated but
        /// seconds are rounded, so 59.6 seconds shows as 60 rather than carrying into the minutes,
        /// and a negative input such as -30.5 gives -30 degrees and -30 minutes.
        /// </summary>
        public void CalculateRotDegreesMinutesSecondsScreenValues()
        {
            RotDegreesScreen = Math.Truncate(RotDecDegrees).ToString(); //degrees is just the truncated decimal value

            double remainder = RotDecDegrees - Math.Truncate(RotDecDegrees); //remaining decimal is first part of minutes
            RotMinutesScreen = Math.Truncate(remainder * 60).ToString();

            double remainderLeft = (remainder * 60) - Math.Truncate(remainder * 60);
            RotSecondsScreen = Math.Round(remainderLeft * 60).ToString();
        }

        //used in external messing with variables, not directly tied to textboxes
        public void CalculateRotDegreesMinutesSeconds()
        {
            // Same split as the screen version but assigns the numeric properties; the text fields
            // follow only when sentByOther is set, since only then do those setters push into the
            // Screen properties. The remainder uses RotDegrees after its truncation, so these
            // assignments must stay in this order.
            RotDegrees = Math.Truncate(RotDecDegrees); //degrees is just the truncated decimal value

            double remainder = RotDecDegrees - RotDegrees; //remaining decimal is first part of minutes
            RotMinutes = Math.Truncate(remainder * 60);

            double remainderLeft = (remainder * 60) - RotMinutes;
            RotSeconds = Math.Round(remainderLeft * 60);
        }
        #endregion
        #endregion
    }
}
