/*
 * Holds the entry fields for solving an arc tangent to two known circles with a given third
 * radius, and shows the solver's answers one at a time. Text typed into the circle-1, circle-2 and
 * circle-3 radius fields is validated, optionally evaluated as an expression, and stored as screen
 * text. Once all seven inputs are known, TryCalculations reads that text, calls
 * Geometry.TG_SolveTAAA, and TrimSolutionArrays packs the valid solutions into reused fixed-size
 * arrays. DisplayTanArc then writes one packed solution into the third-circle centre and two
 * tangent-point fields, and NextSolution and PreviousSolution step through them with wrap-around.
 */
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
	/// <summary>
	/// Each input exists twice: a double property and a string "Screen" property, and the
	/// calculation reads only the string fields.
	/// </summary>
	public class TangentArcArcArcMenuViewModel : MainViewModel
	{
		/// <summary>
		/// Backing value for NumSolutions; the solving path updates only NumSolutionsScreen, so
		/// this int is not kept in step by the code below.
		/// </summary>
		private int _numSolutions;
		private int _displaySolution;
		/// <summary>
		/// Re-entry guard set by the input setters around TryCalculations, so a setter reached
		/// while a calculation is running does not start another one.
		/// </summary>
		private bool changed;
		/// <summary>
		/// 100000.0 is the value every numeric circle field holds whenever its screen text is
		/// UNKNOWN, both at start and after an UNKNOWN is entered.
		/// </summary>
		private double _circle1X = 100000.0;
		private double _circle1Y = 100000.0;
		private double _circle1Radius = 100000.0;
		private double _circle2X = 100000.0;
		private double _circle2Y = 100000.0;
		private double _circle2Radius = 100000.0;
		private double _circle3X = 100000.0;
		private double _circle3Y = 100000.0;
		private double _circle3Radius = 100000.0;
		/// <summary>
		/// Packed solution storage, filled from index 0 by TrimSolutionArrays and read by
		/// DisplayTanArc; entries past the current solution count keep values from earlier runs.
		/// </summary>
		private readonly Geometry.Circle2D[] trimmedTanCircs = new Geometry.Circle2D[8];
		/// <summary>
		/// Entry i holds the first tangent point of packed solution i, and trimmedTanPoints2 holds
		/// its second one at the same index.
		/// </summary>
		private readonly Point[] trimmedTanPoints1 = new Point[8];
		private readonly Point[] trimmedTanPoints2 = new Point[8];
		/// <summary>
		/// The literal UNKNOWN marks a field with no value; TryCalculations and every getter test
		/// for that exact text.
		/// </summary>
		private string _circle1XScreen = "UNKNOWN";
		private string _circle1YScreen = "UNKNOWN";
		private string _circle1RadiusScreen = "UNKNOWN";
		private string _circle2XScreen = "UNKNOWN";
		private string _circle2YScreen = "UNKNOWN";
		private string _circle2RadiusScreen = "UNKNOWN";
		private string _circle3XScreen = "UNKNOWN";
		private string _circle3YScreen = "UNKNOWN";
		private string _circle3RadiusScreen = "UNKNOWN";
		private string _tan1XScreen = "UNKNOWN";
		private string _tan1YScreen = "UNKNOWN";
		private string _tan2XScreen = "UNKNOWN";
		private string _tan2YScreen = "UNKNOWN";
		private string _numSolutionsScreen = "0";
		private string _displaySolutionScreen = "0";
		/// <summary>
		/// The plain numeric properties only store and notify; the values the solver uses come from
		/// the matching screen strings.
		/// </summary>
		public double Circle1X
		{
			get
			{
				return _circle1X;
			}
			set
			{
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
		public double Circle3X
		{
			get
			{
				return _circle3X;
			}
			set
			{
				_circle3X = value;
				OnPropertyChanged("Circle3X");
			}
		}
		public double Circle3Y
		{
			get
			{
				return _circle3Y;
			}
			set
			{
				_circle3Y = value;
				OnPropertyChanged("Circle3Y");
			}
		}
		public double Circle3Radius
		{
			get
			{
				return _circle3Radius;
			}
			set
			{
				_circle3Radius = value;
				OnPropertyChanged("Circle3Radius");
			}
		}
		public int NumSolutions
		{
			get
			{
				return _numSolutions;
			}
			set
			{
				_numSolutions = value;
				// Setting the count through this property also refreshes the displayed text.
				NumSolutionsScreen = _numSolutions.ToString();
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
				_displaySolution = value;
				DisplaySolutionScreen = _displaySolution.ToString();
				OnPropertyChanged("DisplaySolution");
			}
		}
		/// <summary>
		/// Input field for the first circle's centre X; the other circle-1, circle-2 and circle-3
		/// radius inputs repeat this getter and setter exactly.
		/// </summary>
		public string Circle1XScreen
		{
			get
			{
				if (_circle1XScreen.Equals("UNKNOWN"))
				{
					return _circle1XScreen;
				}
				// Shows the stored text truncated, not rounded, to DecimalAccuracy fraction
				// digits: with "12.3456" and an accuracy of 2 this returns "12.34", and "-3.5000"
				// gives "-3.50". It relies on the stored text containing a '.'.
				string[] array = _circle1XScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				// The result is compared with UNKNOWN next, so whatever CheckValueEmpty returns
				// for blank input decides whether the field resets.
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] array = value.ToCharArray();
				// Resetting to UNKNOWN stores the sentinel value and does not run a calculation,
				// so any solution already on screen stays there.
				if (value.Equals("UNKNOWN"))
				{
					_circle1XScreen = value;
					Circle1X = 100000.0;
					OnPropertyChanged("Circle1XScreen");
				}
				else if (array[0] == '=')
				{
					// Text after a leading '=' is an expression: for "=10/4" the string "10/4"
					// goes to TextMathEval.Evaluate.
					double[] array2 = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
					// Element 0 is a failure flag and element 1 the result; on failure the field
					// keeps its previous text and value and only the issue flag is raised.
					if (array2[0] == 1.0)
					{
						new RYOMessageBox("Invalid data entered", 0).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					// The evaluated number is stored before TryCalculations so the calculation
					// sees the new value.
					_circle1XScreen = array2[1].ToString();
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						// TryCalculations reads the private screen strings, so it sees the text
						// just stored, not yet reformatted to four decimals.
						TryCalculations();
						changed = false;
					}
					// The numeric property is set after the calculation, then the text is
					// rewritten in fixed four-decimal form, so " 12.5" is stored as "12.5000" and
					// the getter always finds a '.'.
					Circle1X = Convert.ToDouble(_circle1XScreen);
					_circle1XScreen = $"{_circle1X:0.0000}";
					OnPropertyChanged("Circle1XScreen");
				}
				else if (!double.TryParse(value, out _))
				{
					// A non-numeric entry changes no stored value; it shows a message and sets
					// MainWindow.isNumberIssue.
					new RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
					MainWindow.isNumberIssue = true;
				}
				else
				{
					_circle1XScreen = value.Trim(' ');
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle1X = Convert.ToDouble(_circle1XScreen);
					_circle1XScreen = $"{_circle1X:0.0000}";
					OnPropertyChanged("Circle1XScreen");
				}
			}
		}
		/// <summary>
		/// Same validation, evaluation and recalculation flow as Circle1XScreen, applied to the
		/// first circle's centre Y.
		/// </summary>
		public string Circle1YScreen
		{
			get
			{
				if (_circle1YScreen.Equals("UNKNOWN"))
				{
					return _circle1YScreen;
				}
				string[] array = _circle1YScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] array = value.ToCharArray();
				if (value.Equals("UNKNOWN"))
				{
					_circle1YScreen = value;
					Circle1Y = 100000.0;
					OnPropertyChanged("Circle1YScreen");
				}
				else if (array[0] == '=')
				{
					double[] array2 = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
					if (array2[0] == 1.0)
					{
						new RYOMessageBox("Invalid data entered", 0).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_circle1YScreen = array2[1].ToString();
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle1Y = Convert.ToDouble(_circle1YScreen);
					_circle1YScreen = $"{_circle1Y:0.0000}";
					OnPropertyChanged("Circle1YScreen");
				}
				else if (!double.TryParse(value, out _))
				{
					new RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
					MainWindow.isNumberIssue = true;
				}
				else
				{
					_circle1YScreen = value.Trim(' ');
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle1Y = Convert.ToDouble(_circle1YScreen);
					_circle1YScreen = $"{_circle1Y:0.0000}";
					OnPropertyChanged("Circle1YScreen");
				}
			}
		}
		/// <summary>
		/// Same flow as Circle1XScreen, applied to the first circle's radius.
		/// </summary>
		public string Circle1RadiusScreen
		{
			get
			{
				if (_circle1RadiusScreen.Equals("UNKNOWN"))
				{
					return _circle1RadiusScreen;
				}
				string[] array = _circle1RadiusScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] array = value.ToCharArray();
				if (value.Equals("UNKNOWN"))
				{
					_circle1RadiusScreen = value;
					Circle1Radius = 100000.0;
					OnPropertyChanged("Circle1RadiusScreen");
				}
				else if (array[0] == '=')
				{
					double[] array2 = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
					if (array2[0] == 1.0)
					{
						new RYOMessageBox("Invalid data entered", 0).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_circle1RadiusScreen = array2[1].ToString();
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
					_circle1RadiusScreen = $"{_circle1Radius:0.0000}";
					OnPropertyChanged("Circle1RadiusScreen");
				}
				else if (!double.TryParse(value, out _))
				{
					new RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
					MainWindow.isNumberIssue = true;
				}
				else
				{
					_circle1RadiusScreen = value.Trim(' ');
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
					_circle1RadiusScreen = $"{_circle1Radius:0.0000}";
					OnPropertyChanged("Circle1RadiusScreen");
				}
			}
		}
		/// <summary>
		/// Same flow as Circle1XScreen, applied to the second circle's centre X.
		/// </summary>
		public string Circle2XScreen
		{
			get
			{
				if (_circle2XScreen.Equals("UNKNOWN"))
				{
					return _circle2XScreen;
				}
				string[] array = _circle2XScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] array = value.ToCharArray();
				if (value.Equals("UNKNOWN"))
				{
					_circle2XScreen = value;
					Circle2X = 100000.0;
					OnPropertyChanged("Circle2XScreen");
				}
				else if (array[0] == '=')
				{
					double[] array2 = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
					if (array2[0] == 1.0)
					{
						new RYOMessageBox("Invalid data entered", 0).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_circle2XScreen = array2[1].ToString();
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle2X = Convert.ToDouble(_circle2XScreen);
					_circle2XScreen = $"{_circle2X:0.0000}";
					OnPropertyChanged("Circle2XScreen");
				}
				else if (!double.TryParse(value, out _))
				{
					new RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
					MainWindow.isNumberIssue = true;
				}
				else
				{
					_circle2XScreen = value.Trim(' ');
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle2X = Convert.ToDouble(_circle2XScreen);
					_circle2XScreen = $"{_circle2X:0.0000}";
					OnPropertyChanged("Circle2XScreen");
				}
			}
		}
		/// <summary>
		/// Same flow as Circle1XScreen, applied to the second circle's centre Y.
		/// </summary>
		public string Circle2YScreen
		{
			get
			{
				if (_circle2YScreen.Equals("UNKNOWN"))
				{
					return _circle2YScreen;
				}
				string[] array = _circle2YScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] array = value.ToCharArray();
				if (value.Equals("UNKNOWN"))
				{
					_circle2YScreen = value;
					Circle2Y = 100000.0;
					OnPropertyChanged("Circle2YScreen");
				}
				else if (array[0] == '=')
				{
					double[] array2 = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
					if (array2[0] == 1.0)
					{
						new RYOMessageBox("Invalid data entered", 0).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_circle2YScreen = array2[1].ToString();
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle2Y = Convert.ToDouble(_circle2YScreen);
					_circle2YScreen = $"{_circle2Y:0.0000}";
					OnPropertyChanged("Circle2YScreen");
				}
				else if (!double.TryParse(value, out _))
				{
					new RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
					MainWindow.isNumberIssue = true;
				}
				else
				{
					_circle2YScreen = value.Trim(' ');
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle2Y = Convert.ToDouble(_circle2YScreen);
					_circle2YScreen = $"{_circle2Y:0.0000}";
					OnPropertyChanged("Circle2YScreen");
				}
			}
		}
		/// <summary>
		/// Same flow as Circle1XScreen, applied to the second circle's radius.
		/// </summary>
		public string Circle2RadiusScreen
		{
			get
			{
				if (_circle2RadiusScreen.Equals("UNKNOWN"))
				{
					return _circle2RadiusScreen;
				}
				string[] array = _circle2RadiusScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] array = value.ToCharArray();
				if (value.Equals("UNKNOWN"))
				{
					_circle2RadiusScreen = value;
					Circle2Radius = 100000.0;
					OnPropertyChanged("Circle2RadiusScreen");
				}
				else if (array[0] == '=')
				{
					double[] array2 = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
					if (array2[0] == 1.0)
					{
						new RYOMessageBox("Invalid data entered", 0).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_circle2RadiusScreen = array2[1].ToString();
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
					_circle2RadiusScreen = $"{_circle2Radius:0.0000}";
					OnPropertyChanged("Circle2RadiusScreen");
				}
				else if (!double.TryParse(value, out _))
				{
					new RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
					MainWindow.isNumberIssue = true;
				}
				else
				{
					_circle2RadiusScreen = value.Trim(' ');
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
					_circle2RadiusScreen = $"{_circle2Radius:0.0000}";
					OnPropertyChanged("Circle2RadiusScreen");
				}
			}
		}
		/// <summary>
		/// Output field: written by DisplayTanArc and CheckTangentArcs with no validation or
		/// recalculation, and Circle3X is never updated from it.
		/// </summary>
		public string Circle3XScreen
		{
			get
			{
				if (_circle3XScreen.Equals("UNKNOWN"))
				{
					return _circle3XScreen;
				}
				string[] array = _circle3XScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				_circle3XScreen = value;
				OnPropertyChanged("Circle3XScreen");
			}
		}
		public string Circle3YScreen
		{
			get
			{
				if (_circle3YScreen.Equals("UNKNOWN"))
				{
					return _circle3YScreen;
				}
				string[] array = _circle3YScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				_circle3YScreen = value;
				OnPropertyChanged("Circle3YScreen");
			}
		}
		/// <summary>
		/// The third radius is an input like the circle-1 and circle-2 fields, while its centre is
		/// an output of the solver.
		/// </summary>
		public string Circle3RadiusScreen
		{
			get
			{
				if (_circle3RadiusScreen.Equals("UNKNOWN"))
				{
					return _circle3RadiusScreen;
				}
				string[] array = _circle3RadiusScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] array = value.ToCharArray();
				if (value.Equals("UNKNOWN"))
				{
					_circle3RadiusScreen = value;
					Circle3Radius = 100000.0;
					OnPropertyChanged("Circle3RadiusScreen");
				}
				else if (array[0] == '=')
				{
					double[] array2 = TextMathEval.Evaluate(value.Substring(1, array.Length - 1));
					if (array2[0] == 1.0)
					{
						new RYOMessageBox("Invalid data entered", 0).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_circle3RadiusScreen = array2[1].ToString();
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle3Radius = Convert.ToDouble(_circle3RadiusScreen);
					_circle3RadiusScreen = $"{_circle3Radius:0.0000}";
					OnPropertyChanged("Circle3RadiusScreen");
				}
				else if (!double.TryParse(value, out _))
				{
					new RYOMessageBox("The X value for End-point must be a number", 0).ShowDialog();
					MainWindow.isNumberIssue = true;
				}
				else
				{
					_circle3RadiusScreen = value.Trim(' ');
					if (!changed)
					{
						changed = true;
						if (!MainWindow.checking && !UndoRedo.undoing)
						{
							_ = sentByOther;
						}
						TryCalculations();
						changed = false;
					}
					Circle3Radius = Convert.ToDouble(_circle3RadiusScreen);
					_circle3RadiusScreen = $"{_circle3Radius:0.0000}";
					OnPropertyChanged("Circle3RadiusScreen");
				}
			}
		}
		/// <summary>
		/// Tangent-point outputs; like the third centre, they are only written by the solving code
		/// and ClearAll.
		/// </summary>
		public string Tan1XScreen
		{
			get
			{
				if (_tan1XScreen.Equals("UNKNOWN"))
				{
					return _tan1XScreen;
				}
				string[] array = _tan1XScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				_tan1XScreen = value;
				OnPropertyChanged("Tan1XScreen");
			}
		}
		public string Tan1YScreen
		{
			get
			{
				if (_tan1YScreen.Equals("UNKNOWN"))
				{
					return _tan1YScreen;
				}
				string[] array = _tan1YScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				_tan1YScreen = value;
				OnPropertyChanged("Tan1YScreen");
			}
		}
		public string Tan2XScreen
		{
			get
			{
				if (_tan2XScreen.Equals("UNKNOWN"))
				{
					return _tan2XScreen;
				}
				string[] array = _tan2XScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				_tan2XScreen = value;
				OnPropertyChanged("Tan2XScreen");
			}
		}
		public string Tan2YScreen
		{
			get
			{
				if (_tan2YScreen.Equals("UNKNOWN"))
				{
					return _tan2YScreen;
				}
				string[] array = _tan2YScreen.Split('.');
				return array[0] + "." + array[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				_tan2YScreen = value;
				OnPropertyChanged("Tan2YScreen");
			}
		}
		/// <summary>
		/// Holds the solution count as text; NextSolution and PreviousSolution parse it back with
		/// Convert.ToInt32.
		/// </summary>
		public string NumSolutionsScreen
		{
			get
			{
				return _numSolutionsScreen;
			}
			set
			{
				_numSolutionsScreen = value;
				OnPropertyChanged("NumSolutionsScreen");
			}
		}
		/// <summary>
		/// Holds the 1-based number of the solution on screen, or "0" when there is none.
		/// </summary>
		public string DisplaySolutionScreen
		{
			get
			{
				return _displaySolutionScreen;
			}
			set
			{
				_displaySolutionScreen = value;
				OnPropertyChanged("DisplaySolutionScreen");
			}
		}
		/// <summary>
		/// Copies the shared colours and DivLines from the given context.
		/// </summary>
		public TangentArcArcArcMenuViewModel(MainViewModel context)
		{
			centroidBlueColor = context.centroidBlueColor;
			centroidWhiteColor = context.centroidWhiteColor;
			centroidYellowColor = context.centroidYellowColor;
			DivLines = context.DivLines;
		}
		/// <summary>
		/// Resets the screen text only: inputs go through their setters, so their numeric values
		/// become 100000.0 with no calculation run, while the int counters and packed arrays keep
		/// their contents.
		/// </summary>
		public void ClearAll()
		{
			Circle1XScreen = "UNKNOWN";
			Circle1YScreen = "UNKNOWN";
			Circle1RadiusScreen = "UNKNOWN";
			Circle2XScreen = "UNKNOWN";
			Circle2YScreen = "UNKNOWN";
			Circle2RadiusScreen = "UNKNOWN";
			Circle3XScreen = "UNKNOWN";
			Circle3YScreen = "UNKNOWN";
			Circle3RadiusScreen = "UNKNOWN";
			Tan1XScreen = "UNKNOWN";
			Tan1YScreen = "UNKNOWN";
			Tan2XScreen = "UNKNOWN";
			Tan2YScreen = "UNKNOWN";
			NumSolutionsScreen = "0";
			DisplaySolutionScreen = "0";
		}
		/// <summary>
		/// Solves only when all seven inputs are known; if any is UNKNOWN it returns without
		/// changing the solution fields.
		/// </summary>
		public void TryCalculations()
		{
			bool knownCircle1 = false;
			bool knownCircle2 = false;
			bool knownRadius = false;
			Geometry.Circle2D c = default(Geometry.Circle2D);
			Geometry.Circle2D c2 = default(Geometry.Circle2D);
			double rad = 0.0;
			// A circle counts as known only when its X, Y and radius are all set; its parts are
			// parsed from the screen text.
			if (_circle1XScreen != "UNKNOWN" && _circle1YScreen != "UNKNOWN" && _circle1RadiusScreen != "UNKNOWN")
			{
				knownCircle1 = true;
				c.cp.X = Convert.ToDouble(_circle1XScreen);
				c.cp.Y = Convert.ToDouble(_circle1YScreen);
				c.radius = Convert.ToDouble(_circle1RadiusScreen);
			}
			if (_circle2XScreen != "UNKNOWN" && _circle2YScreen != "UNKNOWN" && _circle2RadiusScreen != "UNKNOWN")
			{
				knownCircle2 = true;
				c2.cp.X = Convert.ToDouble(_circle2XScreen);
				c2.cp.Y = Convert.ToDouble(_circle2YScreen);
				c2.radius = Convert.ToDouble(_circle2RadiusScreen);
			}
			// Only the radius of the third circle is needed; its centre is what the solver finds.
			if (_circle3RadiusScreen != "UNKNOWN")
			{
				knownRadius = true;
				rad = Convert.ToDouble(_circle3RadiusScreen);
			}
			if (knownCircle1 && knownCircle2 && knownRadius)
			{
				CheckTangentArcs(c, c2, rad);
			}
		}
		/// <summary>
		/// Solves for up to eight tangent circles with two tangent points each, then passes the
		/// result on to be packed and shown.
		/// </summary>
		public void CheckTangentArcs(Geometry.Circle2D c1, Geometry.Circle2D c2, double rad)
		{
			// These defaults are eight false flags, eight circles and sixteen points, so with no
			// solution the packing step copies nothing.
			bool[] solutionExists = new bool[8];
			Geometry.Circle2D[] tanCircles = new Geometry.Circle2D[8];
			Point[] tanPoints = new Point[16];
			var (solutions, solutionExists2, tcs, tp) = Geometry.TG_SolveTAAA(c1, c2, rad);
			// The solver's arrays are used only when it reports at least one solution.
			if (solutions > 0)
			{
				solutionExists = solutionExists2;
				tanCircles = tcs;
				tanPoints = tp;
			}
			TrimSolutionArrays(solutions, solutionExists, tanCircles, tanPoints);
		}
		/// <summary>
		/// Packs the flagged solutions to the front of the reused arrays, keeping circles and their
		/// points at matching indexes.
		/// </summary>
		private void TrimSolutionArrays(int solutions, bool[] solutionExists, Geometry.Circle2D[] tcs, Point[] tp)
		{
			int circleCount = 0;
			// Each circle at index i is kept only when solutionExists[i] is set, in its original
			// order.
			for (int i = 0; i < solutionExists.Length; i++)
			{
				if (solutionExists[i])
				{
					trimmedTanCircs[circleCount] = tcs[i];
					circleCount++;
				}
			}
			int points1Count = 0;
			int points2Count = 0;
			// The points come in pairs, two per solution index, so the loop relies on the flag
			// array covering tp.Length / 2 entries, as the 8 flags and 16 points do.
			for (int j = 0; j < tp.Length; j++)
			{
				// Halving and flooring maps points 2i and 2i+1 to solution i: with flags set only
				// for solutions 1 and 3, tp[2] and tp[3] become entry 0 of the two point arrays
				// and tp[6] and tp[7] become entry 1.
				double solutionIndex = j / 2.0;
				if (!solutionExists[(int)Math.Floor(solutionIndex)])
				{
					continue;
				}
				// An even position holds a solution's first tangent point and an odd position its
				// second.
				if (j % 2 == 0)
				{
					trimmedTanPoints1[points1Count] = tp[j];
					points1Count++;
				}
				else if (j % 2 == 1)
				{
					trimmedTanPoints2[points2Count] = tp[j];
					points2Count++;
				}
			}
			// The reported count is displayed as given and later bounds NextSolution and
			// PreviousSolution.
			NumSolutionsScreen = solutions.ToString();
			// With no solution every output field is reset to UNKNOWN and the counter shows 0.
			if (solutions == 0)
			{
				DisplaySolutionScreen = "0";
				Circle3XScreen = "UNKNOWN";
				Circle3YScreen = "UNKNOWN";
				Tan1XScreen = "UNKNOWN";
				Tan1YScreen = "UNKNOWN";
				Tan2XScreen = "UNKNOWN";
				Tan2YScreen = "UNKNOWN";
				return;
			}
			// After a successful solve the first packed solution is always shown.
			DisplayTanArc(0);
		}
		/// <summary>
		/// Moves to the next solution and wraps to the first; it does nothing while the count is 0.
		/// </summary>
		public void NextSolution()
		{
			if (Convert.ToInt32(_numSolutionsScreen) != 0)
			{
				// The displayed number is 1-based, so it is turned into an index: with 3 solutions
				// and "3" shown, 2 becomes 3, wraps to 0, and solution "1" is displayed.
				int index = Convert.ToInt32(_displaySolutionScreen) - 1;
				index++;
				if (index >= Convert.ToInt32(_numSolutionsScreen))
				{
					index = 0;
				}
				DisplayTanArc(index);
			}
		}
		/// <summary>
		/// Moves to the previous solution and wraps to the last one; it does nothing while the
		/// count is 0.
		/// </summary>
		public void PreviousSolution()
		{
			if (Convert.ToInt32(_numSolutionsScreen) != 0)
			{
				int index = Convert.ToInt32(_displaySolutionScreen) - 1;
				index--;
				// Stepping back from the first solution gives -1, which wraps to count - 1: with 3
				// solutions, "1" goes to "3".
				if (index < 0)
				{
					index = Convert.ToInt32(_numSolutionsScreen) - 1;
				}
				DisplayTanArc(index);
			}
		}
		/// <summary>
		/// Writes packed solution index into the output fields; index must be within the filled
		/// part of the eight-entry arrays.
		/// </summary>
		public void DisplayTanArc(int index)
		{
			// Focus is moved to App.LastFocusedElement before any output field is written.
			App.LastFocusedElement.Focus();
			// The counter is shown 1-based, which NextSolution and PreviousSolution undo by
			// subtracting 1.
			DisplaySolutionScreen = (index + 1).ToString();
			// Values are written with four decimals, so the getters always have a fraction to
			// truncate to DecimalAccuracy digits.
			Circle3XScreen = $"{trimmedTanCircs[index].cp.X:0.0000}";
			Circle3YScreen = $"{trimmedTanCircs[index].cp.Y:0.0000}";
			Tan1XScreen = $"{trimmedTanPoints1[index].X:0.0000}";
			Tan1YScreen = $"{trimmedTanPoints1[index].Y:0.0000}";
			Tan2XScreen = $"{trimmedTanPoints2[index].X:0.0000}";
			Tan2YScreen = $"{trimmedTanPoints2[index].Y:0.0000}";
		}
	}
}
