/*
 * Backs a triangle solver with twelve editable quantities: the X and Y of vertices A, B and C, the
 * interior angle at each vertex, and the three side lengths. Each quantity is held as text, where
 * the literal "UNKNOWN" means missing, and is mirrored in a double. Every text setter accepts a
 * plain number or an '='-prefixed expression, marks the field with an asterisk as user-typed, runs
 * TryCalculations if it is not already running, and then stores the value formatted to four
 * decimals. TryCalculations works through a fixed order of cases and writes derived values back
 * through the same setters. Because the changed guard is then true, those writes neither recurse
 * nor gain an asterisk, and the asterisks later let typed coordinates win over computed ones.
 */
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
	/// <summary>
	/// Inherits OnPropertyChanged and the display settings from MainViewModel. All solver state is
	/// per instance, and TryCalculations is the only code that relates the twelve quantities to
	/// each other.
	/// </summary>
	public class TriangleOtherMenuViewModel : MainViewModel
	{
		/// <summary>
		/// Numeric mirror of A's X. 100000.0 is the same value the setter writes when the field is
		/// reset to UNKNOWN, so it stands for no value yet. TryCalculations never reads these
		/// doubles; it works only from the text fields.
		/// </summary>
		private double _aXValue = 100000.0;

		private double _aYValue = 100000.0;

		private double _aAngle = 100000.0;

		private double _bXValue = 100000.0;

		private double _bYValue = 100000.0;

		private double _bAngle = 100000.0;

		private double _cXValue = 100000.0;

		private double _cYValue = 100000.0;

		private double _cAngle = 100000.0;

		/// <summary>
		/// Sides are named by their end vertices, so AB lies opposite angle C, BC opposite angle A
		/// and CA opposite angle B. Every law-of-sines step below relies on this pairing.
		/// </summary>
		private double _lengthAB = 100000.0;

		private double _lengthBC = 100000.0;

		private double _lengthCA = 100000.0;

		/// <summary>
		/// Last stored text of each quantity, normally in four-decimal form. Every test in
		/// TryCalculations compares these fields against the literal "UNKNOWN".
		/// </summary>
		private string _aXValueScreen = "UNKNOWN";

		private string _aYValueScreen = "UNKNOWN";

		private string _aAngleScreen = "UNKNOWN";

		private string _bXValueScreen = "UNKNOWN";

		private string _bYValueScreen = "UNKNOWN";

		private string _bAngleScreen = "UNKNOWN";

		private string _cXValueScreen = "UNKNOWN";

		private string _cYValueScreen = "UNKNOWN";

		private string _cAngleScreen = "UNKNOWN";

		private string _lengthABScreen = "UNKNOWN";

		private string _lengthBCScreen = "UNKNOWN";

		private string _lengthCAScreen = "UNKNOWN";

		/// <summary>
		/// Asterisk markers: "*" when the matching value was typed by the user, "" otherwise.
		/// Calculated values never receive one, because they are written while changed is true.
		/// </summary>
		private string _aXAstScreen = "";

		private string _aYAstScreen = "";

		private string _aAngleAstScreen = "";

		private string _bXAstScreen = "";

		private string _bYAstScreen = "";

		private string _bAngleAstScreen = "";

		private string _cXAstScreen = "";

		private string _cYAstScreen = "";

		private string _cAngleAstScreen = "";

		private string _lengthABAstScreen = "";

		private string _lengthBCAstScreen = "";

		private string _lengthCAAstScreen = "";

		/// <summary>
		/// Values from MathHelp.MHFindAngle for the pairs A-B, B-C and C-A. They are assigned only
		/// when all three vertices are known and otherwise keep their last value, which starts at
		/// 0. The one-point cases still use them as directions for placing missing vertices.
		/// </summary>
		private double _secretAngA;

		private double _secretAngB;

		private double _secretAngC;

		/// <summary>
		/// Re-entrancy guard. It is true while a user edit is running TryCalculations, so the
		/// setters called from inside skip both the asterisk and a nested TryCalculations.
		/// </summary>
		private bool changed;

		/// <summary>
		/// Plain double mirror of AXValueScreen. Setting it only raises change notification and
		/// starts no calculation.
		/// </summary>
		public double AXValue
		{
			get
			{
				return _aXValue;
			}
			set
			{
				_aXValue = value;
				OnPropertyChanged("AXValue");
			}
		}

		/// <summary>
		/// X of vertex A as shown and typed. The getter trims the stored four decimals for display.
		/// The setter validates the input, evaluates an expression if there is one, triggers the
		/// solver for the outermost edit only, and finally re-stores the text in four-decimal form.
		/// </summary>
		public string AXValueScreen
		{
			get
			{
				// UNKNOWN is returned as is, because it has no decimal point to split on.
				if (_aXValueScreen.Equals("UNKNOWN"))
				{
					return _aXValueScreen;
				}
				string[] parts = _aXValueScreen.Split('.');
				// This truncates rather than rounds to DecimalAccuracy digits: with
				// DecimalAccuracy 2, stored "12.3456" displays as "12.34".
				return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				// The input first passes through HelperFunctions.CheckValueEmpty with "UNKNOWN" as
				// the fallback, and the result is what gets tested below.
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] chars = value.ToCharArray();
				// Reset path: it clears the text, the asterisk and the double (back to 100000.0),
				// then returns without TryCalculations. Values derived earlier from this field
				// therefore remain on screen.
				if (value.Equals("UNKNOWN"))
				{
					_aXValueScreen = value;
					AXAstScreen = "";
					AXValue = 100000.0;
					OnPropertyChanged("AXValueScreen");
					return;
				}
				// A leading '=' marks an expression. The rest of the text goes to
				// TextMathEval.Evaluate, whose result is read as a status in element 0, where 1.0
				// rejects the input, and the value in element 1.
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						// On rejection the stored text, asterisk and double keep their previous
						// values and no change notification is raised. Only the dialog and the
						// shared MainWindow.isNumberIssue flag record the failure.
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_aXValueScreen = evaluated[1].ToString();
					// Only the outermost edit runs this block. It marks the field as typed and
					// lets TryCalculations see the new text, which is already stored in the field.
					// Nested writes coming from TryCalculations skip the block and just store
					// their value.
					if (!changed)
					{
						changed = true;
						AXAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					// The double is read back from the field after TryCalculations. If the
					// calculations rewrote this same field, the double follows the rewritten text.
					AXValue = Convert.ToDouble(_aXValueScreen);
					// Re-stores the value with four decimals, e.g. a typed 7 is kept as 7.0000.
					_aXValueScreen = $"{_aXValue:0.0000}";
					OnPropertyChanged("AXValueScreen");
					return;
				}
				double parsed;
				// A plain entry must parse as a double. The dialog text is the same for every
				// field, including angles and lengths.
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				// Only spaces are trimmed before the text is stored and handed to TryCalculations.
				_aXValueScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					AXAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				AXValue = Convert.ToDouble(_aXValueScreen);
				_aXValueScreen = $"{_aXValue:0.0000}";
				OnPropertyChanged("AXValueScreen");
			}
		}

		/// <summary>
		/// Double mirror of A's Y; it is written after each successful edit and reset to 100000.0
		/// on UNKNOWN.
		/// </summary>
		public double AYValue
		{
			get
			{
				return _aYValue;
			}
			set
			{
				_aYValue = value;
				OnPropertyChanged("AYValue");
			}
		}

		/// <summary>
		/// Y of vertex A, with the same input handling as AXValueScreen. The cases that start from
		/// A need text in both AX and AY, and typed A coordinates override computed ones only when
		/// both AX and AY carry an asterisk.
		/// </summary>
		public string AYValueScreen
		{
			get
			{
				if (_aYValueScreen.Equals("UNKNOWN"))
				{
					return _aYValueScreen;
				}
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
					AYValue = 100000.0;
					OnPropertyChanged("AYValueScreen");
					return;
				}
				if (chars[0] == '=')
				{
					// Same evaluation contract as for X: element 0 set to 1.0 rejects the input,
					// and element 1 holds the value.
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_aYValueScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						AYAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					AYValue = Convert.ToDouble(_aYValueScreen);
					_aYValueScreen = $"{_aYValue:0.0000}";
					OnPropertyChanged("AYValueScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_aYValueScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					AYAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				AYValue = Convert.ToDouble(_aYValueScreen);
				_aYValueScreen = $"{_aYValue:0.0000}";
				OnPropertyChanged("AYValueScreen");
			}
		}

		public double AAngle
		{
			get
			{
				return _aAngle;
			}
			set
			{
				_aAngle = value;
				OnPropertyChanged("AAngle");
			}
		}

		/// <summary>
		/// Interior angle at A, in degrees. Most cases in TryCalculations need any two of the three
		/// angles and then overwrite all three with four-decimal text.
		/// </summary>
		public string AAngleScreen
		{
			get
			{
				if (_aAngleScreen.Equals("UNKNOWN"))
				{
					return _aAngleScreen;
				}
				string[] parts = _aAngleScreen.Split('.');
				return parts[0] + "." + parts[1].Substring(0, DecimalAccuracy);
			}
			set
			{
				value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
				char[] chars = value.ToCharArray();
				if (value.Equals("UNKNOWN"))
				{
					_aAngleScreen = value;
					AAngleAstScreen = "";
					AAngle = 100000.0;
					OnPropertyChanged("AAngleScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_aAngleScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						AAngleAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					AAngle = Convert.ToDouble(_aAngleScreen);
					_aAngleScreen = $"{_aAngle:0.0000}";
					OnPropertyChanged("AAngleScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_aAngleScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					AAngleAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				AAngle = Convert.ToDouble(_aAngleScreen);
				_aAngleScreen = $"{_aAngle:0.0000}";
				OnPropertyChanged("AAngleScreen");
			}
		}

		public double BXValue
		{
			get
			{
				return _bXValue;
			}
			set
			{
				_bXValue = value;
				OnPropertyChanged("BXValue");
			}
		}

		/// <summary>
		/// X of vertex B. Once all six coordinates have text, any outermost edit reaches the first
		/// case of TryCalculations, which also refreshes the stored side directions.
		/// </summary>
		public string BXValueScreen
		{
			get
			{
				if (_bXValueScreen.Equals("UNKNOWN"))
				{
					return _bXValueScreen;
				}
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
					BXValue = 100000.0;
					OnPropertyChanged("BXValueScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_bXValueScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						BXAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					BXValue = Convert.ToDouble(_bXValueScreen);
					_bXValueScreen = $"{_bXValue:0.0000}";
					OnPropertyChanged("BXValueScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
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
				BXValue = Convert.ToDouble(_bXValueScreen);
				_bXValueScreen = $"{_bXValue:0.0000}";
				OnPropertyChanged("BXValueScreen");
			}
		}

		public double BYValue
		{
			get
			{
				return _bYValue;
			}
			set
			{
				_bYValue = value;
				OnPropertyChanged("BYValue");
			}
		}

		/// <summary>
		/// Y of vertex B. A computed B is replaced by the typed coordinates only when both BX and
		/// BY are marked, so typing just one of them does not pin the point.
		/// </summary>
		public string BYValueScreen
		{
			get
			{
				if (_bYValueScreen.Equals("UNKNOWN"))
				{
					return _bYValueScreen;
				}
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
					BYValue = 100000.0;
					OnPropertyChanged("BYValueScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_bYValueScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						BYAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					BYValue = Convert.ToDouble(_bYValueScreen);
					_bYValueScreen = $"{_bYValue:0.0000}";
					OnPropertyChanged("BYValueScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_bYValueScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					BYAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				BYValue = Convert.ToDouble(_bYValueScreen);
				_bYValueScreen = $"{_bYValue:0.0000}";
				OnPropertyChanged("BYValueScreen");
			}
		}

		public double BAngle
		{
			get
			{
				return _bAngle;
			}
			set
			{
				_bAngle = value;
				OnPropertyChanged("BAngle");
			}
		}

		/// <summary>
		/// Angle at B. In the three-side case it receives the angle derived from cosFirst in
		/// MH_Trig_SSS.
		/// </summary>
		public string BAngleScreen
		{
			get
			{
				if (_bAngleScreen.Equals("UNKNOWN"))
				{
					return _bAngleScreen;
				}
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
					BAngle = 100000.0;
					OnPropertyChanged("BAngleScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_bAngleScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						BAngleAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					BAngle = Convert.ToDouble(_bAngleScreen);
					_bAngleScreen = $"{_bAngle:0.0000}";
					OnPropertyChanged("BAngleScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_bAngleScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					BAngleAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				BAngle = Convert.ToDouble(_bAngleScreen);
				_bAngleScreen = $"{_bAngle:0.0000}";
				OnPropertyChanged("BAngleScreen");
			}
		}

		public double CXValue
		{
			get
			{
				return _cXValue;
			}
			set
			{
				_cXValue = value;
				OnPropertyChanged("CXValue");
			}
		}

		/// <summary>
		/// X of vertex C. When a side and two angles are also known, C alone is enough to construct
		/// A and B from.
		/// </summary>
		public string CXValueScreen
		{
			get
			{
				if (_cXValueScreen.Equals("UNKNOWN"))
				{
					return _cXValueScreen;
				}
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
					CXValue = 100000.0;
					OnPropertyChanged("CXValueScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_cXValueScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						CXAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					CXValue = Convert.ToDouble(_cXValueScreen);
					_cXValueScreen = $"{_cXValue:0.0000}";
					OnPropertyChanged("CXValueScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_cXValueScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					CXAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				CXValue = Convert.ToDouble(_cXValueScreen);
				_cXValueScreen = $"{_cXValue:0.0000}";
				OnPropertyChanged("CXValueScreen");
			}
		}

		public double CYValue
		{
			get
			{
				return _cYValue;
			}
			set
			{
				_cYValue = value;
				OnPropertyChanged("CYValue");
			}
		}

		/// <summary>
		/// Y of vertex C. After a successful edit the stored text is rewritten to four decimals, so
		/// a later read can differ from what was typed.
		/// </summary>
		public string CYValueScreen
		{
			get
			{
				if (_cYValueScreen.Equals("UNKNOWN"))
				{
					return _cYValueScreen;
				}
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
					CYValue = 100000.0;
					OnPropertyChanged("CYValueScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_cYValueScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						CYAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					CYValue = Convert.ToDouble(_cYValueScreen);
					_cYValueScreen = $"{_cYValue:0.0000}";
					OnPropertyChanged("CYValueScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_cYValueScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					CYAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				CYValue = Convert.ToDouble(_cYValueScreen);
				_cYValueScreen = $"{_cYValue:0.0000}";
				OnPropertyChanged("CYValueScreen");
			}
		}

		public double CAngle
		{
			get
			{
				return _cAngle;
			}
			set
			{
				_cAngle = value;
				OnPropertyChanged("CAngle");
			}
		}

		/// <summary>
		/// Angle at C, which faces side AB. That makes sinC the divisor whenever AB is the known
		/// side.
		/// </summary>
		public string CAngleScreen
		{
			get
			{
				if (_cAngleScreen.Equals("UNKNOWN"))
				{
					return _cAngleScreen;
				}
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
					CAngle = 100000.0;
					OnPropertyChanged("CAngleScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_cAngleScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						CAngleAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					CAngle = Convert.ToDouble(_cAngleScreen);
					_cAngleScreen = $"{_cAngle:0.0000}";
					OnPropertyChanged("CAngleScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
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
				_cAngleScreen = $"{_cAngle:0.0000}";
				OnPropertyChanged("CAngleScreen");
			}
		}

		public double LengthAB
		{
			get
			{
				return _lengthAB;
			}
			set
			{
				_lengthAB = value;
				OnPropertyChanged("LengthAB");
			}
		}

		/// <summary>
		/// Length of side AB. Among known sides it always has first priority in the law-of-sines
		/// steps, so a value typed here drives BC and CA whenever enough angles are known.
		/// </summary>
		public string LengthABScreen
		{
			get
			{
				if (_lengthABScreen.Equals("UNKNOWN"))
				{
					return _lengthABScreen;
				}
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
					LengthAB = 100000.0;
					OnPropertyChanged("LengthABScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_lengthABScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						LengthABAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					LengthAB = Convert.ToDouble(_lengthABScreen);
					_lengthABScreen = $"{_lengthAB:0.0000}";
					OnPropertyChanged("LengthABScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_lengthABScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					LengthABAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				LengthAB = Convert.ToDouble(_lengthABScreen);
				_lengthABScreen = $"{_lengthAB:0.0000}";
				OnPropertyChanged("LengthABScreen");
			}
		}

		public double LengthBC
		{
			get
			{
				return _lengthBC;
			}
			set
			{
				_lengthBC = value;
				OnPropertyChanged("LengthBC");
			}
		}

		/// <summary>
		/// Length of BC, which faces angle A. It serves as the known side only when AB is unknown.
		/// </summary>
		public string LengthBCScreen
		{
			get
			{
				if (_lengthBCScreen.Equals("UNKNOWN"))
				{
					return _lengthBCScreen;
				}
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
					LengthBC = 100000.0;
					OnPropertyChanged("LengthBCScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_lengthBCScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						LengthBCAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					LengthBC = Convert.ToDouble(_lengthBCScreen);
					_lengthBCScreen = $"{_lengthBC:0.0000}";
					OnPropertyChanged("LengthBCScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_lengthBCScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					LengthBCAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				LengthBC = Convert.ToDouble(_lengthBCScreen);
				_lengthBCScreen = $"{_lengthBC:0.0000}";
				OnPropertyChanged("LengthBCScreen");
			}
		}

		public double LengthCA
		{
			get
			{
				return _lengthCA;
			}
			set
			{
				_lengthCA = value;
				OnPropertyChanged("LengthCA");
			}
		}

		/// <summary>
		/// Length of CA, which faces angle B. It has the lowest priority as the known side.
		/// </summary>
		public string LengthCAScreen
		{
			get
			{
				if (_lengthCAScreen.Equals("UNKNOWN"))
				{
					return _lengthCAScreen;
				}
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
					LengthCA = 100000.0;
					OnPropertyChanged("LengthCAScreen");
					return;
				}
				if (chars[0] == '=')
				{
					double[] evaluated = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
					if (evaluated[0] == 1.0)
					{
						new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered", RYOMessageBox.MessageType.Ok).ShowDialog();
						MainWindow.isNumberIssue = true;
						return;
					}
					_lengthCAScreen = evaluated[1].ToString();
					if (!changed)
					{
						changed = true;
						LengthCAAstScreen = "*";
						TryCalculations();
						changed = false;
					}
					LengthCA = Convert.ToDouble(_lengthCAScreen);
					_lengthCAScreen = $"{_lengthCA:0.0000}";
					OnPropertyChanged("LengthCAScreen");
					return;
				}
				double parsed;
				if (!double.TryParse(value, out parsed))
				{
					new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number", RYOMessageBox.MessageType.Ok).ShowDialog();
					MainWindow.isNumberIssue = true;
					return;
				}
				_lengthCAScreen = value.Trim(' ');
				if (!changed)
				{
					changed = true;
					LengthCAAstScreen = "*";
					TryCalculations();
					changed = false;
				}
				LengthCA = Convert.ToDouble(_lengthCAScreen);
				_lengthCAScreen = $"{_lengthCA:0.0000}";
				OnPropertyChanged("LengthCAScreen");
			}
		}

		/// <summary>
		/// Asterisk marker for AX. The property only stores and notifies, but TryCalculations reads
		/// the backing field to choose typed coordinates over computed ones.
		/// </summary>
		public string AXAstScreen
		{
			get
			{
				return _aXAstScreen;
			}
			set
			{
				_aXAstScreen = value;
				OnPropertyChanged("AXAstScreen");
			}
		}

		public string AYAstScreen
		{
			get
			{
				return _aYAstScreen;
			}
			set
			{
				_aYAstScreen = value;
				OnPropertyChanged("AYAstScreen");
			}
		}

		public string AAngleAstScreen
		{
			get
			{
				return _aAngleAstScreen;
			}
			set
			{
				_aAngleAstScreen = value;
				OnPropertyChanged("AAngleAstScreen");
			}
		}

		public string BXAstScreen
		{
			get
			{
				return _bXAstScreen;
			}
			set
			{
				_bXAstScreen = value;
				OnPropertyChanged("BXAstScreen");
			}
		}

		public string BYAstScreen
		{
			get
			{
				return _bYAstScreen;
			}
			set
			{
				_bYAstScreen = value;
				OnPropertyChanged("BYAstScreen");
			}
		}

		public string BAngleAstScreen
		{
			get
			{
				return _bAngleAstScreen;
			}
			set
			{
				_bAngleAstScreen = value;
				OnPropertyChanged("BAngleAstScreen");
			}
		}

		public string CXAstScreen
		{
			get
			{
				return _cXAstScreen;
			}
			set
			{
				_cXAstScreen = value;
				OnPropertyChanged("CXAstScreen");
			}
		}

		public string CYAstScreen
		{
			get
			{
				return _cYAstScreen;
			}
			set
			{
				_cYAstScreen = value;
				OnPropertyChanged("CYAstScreen");
			}
		}

		public string CAngleAstScreen
		{
			get
			{
				return _cAngleAstScreen;
			}
			set
			{
				_cAngleAstScreen = value;
				OnPropertyChanged("CAngleAstScreen");
			}
		}

		/// <summary>
		/// The angle and length markers are set and cleared like the coordinate markers, but only
		/// the six coordinate markers influence choices inside TryCalculations.
		/// </summary>
		public string LengthABAstScreen
		{
			get
			{
				return _lengthABAstScreen;
			}
			set
			{
				_lengthABAstScreen = value;
				OnPropertyChanged("LengthABAstScreen");
			}
		}

		public string LengthBCAstScreen
		{
			get
			{
				return _lengthBCAstScreen;
			}
			set
			{
				_lengthBCAstScreen = value;
				OnPropertyChanged("LengthBCAstScreen");
			}
		}

		public string LengthCAAstScreen
		{
			get
			{
				return _lengthCAAstScreen;
			}
			set
			{
				_lengthCAAstScreen = value;
				OnPropertyChanged("LengthCAAstScreen");
			}
		}

		/// <summary>
		/// Copies the display settings from the given view model. DecimalAccuracy must lie between
		/// 0 and 4, because each getter takes that many characters from the four stored decimals.
		/// </summary>
		public TriangleOtherMenuViewModel(MainViewModel context)
		{
			centroidBlueColor = context.centroidBlueColor;
			centroidWhiteColor = context.centroidWhiteColor;
			centroidYellowColor = context.centroidYellowColor;
			DivLines = context.DivLines;
			DecimalAccuracy = context.DecimalAccuracy;
		}

		/// <summary>
		/// Resets every quantity through its setter. That path returns before TryCalculations and
		/// puts each double back to 100000.0. The _secretAng fields are not touched and keep their
		/// last values.
		/// </summary>
		public void ClearAll()
		{
			AXValueScreen = "UNKNOWN";
			AYValueScreen = "UNKNOWN";
			AAngleScreen = "UNKNOWN";
			BXValueScreen = "UNKNOWN";
			BYValueScreen = "UNKNOWN";
			BAngleScreen = "UNKNOWN";
			CXValueScreen = "UNKNOWN";
			CYValueScreen = "UNKNOWN";
			CAngleScreen = "UNKNOWN";
			LengthABScreen = "UNKNOWN";
			LengthBCScreen = "UNKNOWN";
			LengthCAScreen = "UNKNOWN";
			AXAstScreen = "";
			AYAstScreen = "";
			AAngleAstScreen = "";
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

		/// <summary>
		/// Derives whatever can be derived from the quantities whose text is not UNKNOWN. Cases are
		/// tried in order: three vertices, three sides (no return), one vertex with a side and two
		/// angles (A, then B, then C), two vertices with two angles, angles with sides, and one
		/// angle with two sides. If no case returns, a set of trailing fill-in steps runs.
		/// </summary>
		public void TryCalculations()
		{
			// Case 1, all three vertices known: angles and sides are derived from the coordinates,
			// and the stored pair directions used by the one-point cases are refreshed.
			if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && _cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
			{
				System.Windows.Point pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				System.Windows.Point pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				System.Windows.Point pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				// Stores the MathHelp.MHFindAngle value for each consecutive vertex pair. These
				// three fields are the only directions the later cases have for placing vertices
				// from a single known point.
				_secretAngA = MathHelp.MHFindAngle(pointA, pointB);
				_secretAngB = MathHelp.MHFindAngle(pointB, pointC);
				_secretAngC = MathHelp.MHFindAngle(pointC, pointA);
				double angleA = MathHelp.CalculateInternalAngle(pointA, pointB, pointC);
				double angleB = MathHelp.CalculateInternalAngle(pointB, pointC, pointA);
				double angleC = MathHelp.CalculateInternalAngle(pointC, pointA, pointB);
				// If the three interior angles do not sum to 180 within Geometry.RoundoffZero's
				// tolerance, nothing is written and the method returns, leaving the old angle and
				// length text.
				if (!Geometry.RoundoffZero(angleA + angleB + angleC - 180.0))
				{
					return;
				}
				// Writes go through the Screen setters. When entered from a setter, changed is
				// already true, so these writes neither recurse nor gain an asterisk.
				AAngleScreen = $"{angleA:0.0000}";
				BAngleScreen = $"{angleB:0.0000}";
				CAngleScreen = $"{angleC:0.0000}";
				LengthABScreen = $"{Geometry.LineLength(pointA, pointB):0.0000}";
				LengthBCScreen = $"{Geometry.LineLength(pointB, pointC):0.0000}";
				LengthCAScreen = $"{Geometry.LineLength(pointA, pointC):0.0000}";
				return;
			}
			else if (_lengthABScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN")
			{
				// Case 2, all three sides known: only the angles are solved. There is no return,
				// so the cases below still run, seeing any angles MH_Trig_SSS wrote.
				double lenAB = Convert.ToDouble(_lengthABScreen);
				double lenBC = Convert.ToDouble(_lengthBCScreen);
				double lenCA = Convert.ToDouble(_lengthCAScreen);
				MH_Trig_SSS(lenAB, lenBC, lenCA);
			}
			// Case 3, vertex A known with at least one side and at least two angles. The third
			// angle is filled in, the other sides follow by the law of sines, and B and C are
			// placed from A.
			if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN") && ((_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN") || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")))
			{
				System.Windows.Point pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				System.Windows.Point pointB = new System.Windows.Point();
				System.Windows.Point pointC = new System.Windows.Point();
				bool bFound = false;
				bool cFound = false;
				bool hasAB = false;
				bool hasBC = false;
				bool hasCA = false;
				double angleA = 0.0;
				double angleB = 0.0;
				double angleC = 0.0;
				// The case condition guarantees that FindMissingAngle finds a pair. It writes all
				// three angles back and returns them here.
				FindMissingAngle(ref angleA, ref angleB, ref angleC);
				double lengthAB = 0.0;
				double lengthBC = 0.0;
				double lengthCA = 0.0;
				if (_lengthABScreen != "UNKNOWN")
				{
					hasAB = true;
					lengthAB = Convert.ToDouble(_lengthABScreen);
					// B is taken from MathHelp.FindEndPoint starting at A with length AB and
					// direction _secretAngA. If both B coordinates were typed, they replace the
					// computed point.
					pointB = MathHelp.FindEndPoint(pointA, lengthAB, _secretAngA);
					if (_bXAstScreen == "*" && _bYAstScreen == "*")
					{
						pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
					}
					bFound = true;
				}
				if (_lengthCAScreen != "UNKNOWN")
				{
					hasCA = true;
					lengthCA = Convert.ToDouble(_lengthCAScreen);
					// For the side leaving A toward C, the direction used is 360 minus the stored
					// C-A value.
					double direction = 360.0 - _secretAngC;
					pointC = MathHelp.FindEndPoint(pointA, lengthCA, direction);
					if (_cXAstScreen == "*" && _cYAstScreen == "*")
					{
						pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
					}
					cFound = true;
				}
				if (_lengthBCScreen != "UNKNOWN")
				{
					hasBC = true;
					lengthBC = Convert.ToDouble(_lengthBCScreen);
				}
				// Law of sines from the first known side, in the order AB, BC, CA. Example: angles
				// A 90, B 30, C 60 with AB 10 give BC = 10·sin90/sin60 ≈ 11.5470 and CA =
				// 10·sin30/sin60 ≈ 5.7735.
				if (hasAB)
				{
					lengthBC = lengthAB * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleC));
					lengthCA = lengthAB * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleC));
				}
				else if (hasBC)
				{
					lengthAB = lengthBC * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleA));
					lengthCA = lengthBC * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleA));
				}
				else if (hasCA)
				{
					lengthAB = lengthCA * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleB));
					lengthBC = lengthCA * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleB));
				}
				// All three lengths are written back. When AB is known, a typed BC or CA is
				// replaced by the value derived from AB.
				LengthABScreen = $"{lengthAB:0.0000}";
				LengthBCScreen = $"{lengthBC:0.0000}";
				LengthCAScreen = $"{lengthCA:0.0000}";
				// With B placed from A, a missing C is found by shifting Geometry.Angle of A to B
				// by minus angle A and measuring lengthCA from A.
				if (bFound)
				{
					pointB = MathHelp.FindEndPoint(pointA, lengthAB, _secretAngA);
					if (_bXAstScreen == "*" && _bYAstScreen == "*")
					{
						pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
					}
					bFound = true;
					if (!cFound)
					{
						double direction = Geometry.Angle(1, pointA, pointB) - angleA;
						// A single wrap into the 0 to 360 range: e.g. 30 minus an angle A of 45
						// gives -15, which is stored as 345.
						if (direction < 0.0)
						{
							direction += 360.0;
						}
						if (direction >= 360.0)
						{
							direction -= 360.0;
						}
						pointC = MathHelp.FindEndPoint(pointA, lengthCA, direction);
						if (_cXAstScreen == "*" && _cYAstScreen == "*")
						{
							pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
						}
						cFound = true;
					}
				}
				// Reached when neither AB nor the step above fixed C. C goes out from A along the
				// stored C-A value, and B is then placed by shifting Geometry.Angle of A to C by
				// plus angle A, the opposite sense to the step above.
				if (!cFound)
				{
					pointC = MathHelp.FindEndPoint(pointA, lengthCA, _secretAngC);
					if (_cXAstScreen == "*" && _cYAstScreen == "*")
					{
						pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
					}
					if (!bFound)
					{
						double direction = Geometry.Angle(1, pointA, pointC) + angleA;
						if (direction < 0.0)
						{
							direction += 360.0;
						}
						if (direction >= 360.0)
						{
							direction -= 360.0;
						}
						pointB = MathHelp.FindEndPoint(pointA, lengthAB, direction);
						if (_bXAstScreen == "*" && _bYAstScreen == "*")
						{
							pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
						}
					}
				}
				// Only B and C are written; A keeps its text as entered.
				BXValueScreen = $"{pointB.X:0.0000}";
				BYValueScreen = $"{pointB.Y:0.0000}";
				CXValueScreen = $"{pointC.X:0.0000}";
				CYValueScreen = $"{pointC.Y:0.0000}";
				return;
			}
			else if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN") && ((_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN") || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")))
			{
				// Case 4, vertex B known with a side and two angles. It follows the scheme of case
				// 3 with B as the base point.
				System.Windows.Point pointA = new System.Windows.Point();
				System.Windows.Point pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				System.Windows.Point pointC = new System.Windows.Point();
				// aFound starts true, so the block after the law of sines places A from B on every
				// pass through this case. cFound is set only inside that block, so C is always
				// placed from B there.
				bool aFound = true;
				bool cFound = false;
				bool hasAB = false;
				bool hasBC = false;
				bool hasCA = false;
				double angleA = 0.0;
				double angleB = 0.0;
				double angleC = 0.0;
				FindMissingAngle(ref angleA, ref angleB, ref angleC);
				double lengthAB = 0.0;
				double lengthBC = 0.0;
				double lengthCA = 0.0;
				if (_lengthABScreen != "UNKNOWN")
				{
					hasAB = true;
					lengthAB = Convert.ToDouble(_lengthABScreen);
					// For the side leaving B toward A, the direction used is 360 minus the stored
					// A-B value.
					double direction = 360.0 - _secretAngA;
					pointA = MathHelp.FindEndPoint(pointB, lengthAB, direction);
					if (_aXAstScreen == "*" && _aYAstScreen == "*")
					{
						pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
					}
					aFound = true;
				}
				if (_lengthBCScreen != "UNKNOWN")
				{
					hasBC = true;
					lengthBC = Convert.ToDouble(_lengthBCScreen);
					pointC = MathHelp.FindEndPoint(pointB, lengthBC, _secretAngB);
					if (_cXAstScreen == "*" && _cYAstScreen == "*")
					{
						pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
					}
				}
				if (_lengthCAScreen != "UNKNOWN")
				{
					hasCA = true;
					lengthCA = Convert.ToDouble(_lengthCAScreen);
				}
				// Law of sines as in case 3, with the same side priority AB, BC, CA.
				if (hasAB)
				{
					lengthBC = lengthAB * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleC));
					lengthCA = lengthAB * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleC));
				}
				else if (hasBC)
				{
					lengthAB = lengthBC * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleA));
					lengthCA = lengthBC * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleA));
				}
				else if (hasCA)
				{
					lengthAB = lengthCA * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleB));
					lengthBC = lengthCA * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleB));
				}
				if (aFound)
				{
					pointA = MathHelp.FindEndPoint(pointB, lengthAB, 360.0 - _secretAngA);
					if (_aXAstScreen == "*" && _aYAstScreen == "*")
					{
						pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
					}
					if (!cFound)
					{
						// C is measured from B with lengthBC, along Geometry.Angle of B to A
						// shifted by plus angle B and wrapped once into 0 to 360.
						double direction = Geometry.Angle(1, pointB, pointA) + angleB;
						if (direction < 0.0)
						{
							direction += 360.0;
						}
						if (direction >= 360.0)
						{
							direction -= 360.0;
						}
						pointC = MathHelp.FindEndPoint(pointB, lengthBC, direction);
						if (_cXAstScreen == "*" && _cYAstScreen == "*")
						{
							pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
						}
						cFound = true;
					}
				}
				if (!cFound)
				{
					pointC = MathHelp.FindEndPoint(pointB, lengthBC, _secretAngB);
					if (_cXAstScreen == "*" && _cYAstScreen == "*")
					{
						pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
					}
					if (!aFound)
					{
						double direction = Geometry.Angle(1, pointC, pointB) + angleC;
						if (direction < 0.0)
						{
							direction += 360.0;
						}
						if (direction >= 360.0)
						{
							direction -= 360.0;
						}
						pointA = MathHelp.FindEndPoint(pointC, lengthCA, direction);
						if (_aXAstScreen == "*" && _aYAstScreen == "*")
						{
							pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
						}
					}
				}
				// Writes the lengths, then A and C; B keeps its text as entered.
				LengthABScreen = $"{lengthAB:0.0000}";
				LengthBCScreen = $"{lengthBC:0.0000}";
				LengthCAScreen = $"{lengthCA:0.0000}";
				AXValueScreen = $"{pointA.X:0.0000}";
				AYValueScreen = $"{pointA.Y:0.0000}";
				CXValueScreen = $"{pointC.X:0.0000}";
				CYValueScreen = $"{pointC.Y:0.0000}";
				return;
			}
			else if (_cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN" && (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN") && ((_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN") || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")))
			{
				// Case 5, vertex C known with a side and two angles. B comes from C using 360
				// minus the stored B-C value, and A comes from C using the stored C-A value. Each
				// is replaced by typed coordinates when both of its markers are set.
				System.Windows.Point pointA = new System.Windows.Point();
				System.Windows.Point pointB = new System.Windows.Point();
				System.Windows.Point pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				bool aFound = false;
				bool bFound = false;
				bool hasAB = false;
				bool hasBC = false;
				bool hasCA = false;
				double angleA = 0.0;
				double angleB = 0.0;
				double angleC = 0.0;
				FindMissingAngle(ref angleA, ref angleB, ref angleC);
				double lengthAB = 0.0;
				double lengthBC = 0.0;
				double lengthCA = 0.0;
				if (_lengthABScreen != "UNKNOWN")
				{
					hasAB = true;
					lengthAB = Convert.ToDouble(_lengthABScreen);
				}
				if (_lengthBCScreen != "UNKNOWN")
				{
					hasBC = true;
					lengthBC = Convert.ToDouble(_lengthBCScreen);
					pointB = MathHelp.FindEndPoint(pointC, lengthBC, 360.0 - _secretAngB);
					if (_bXAstScreen == "*" && _bYAstScreen == "*")
					{
						pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
					}
					bFound = true;
				}
				if (_lengthCAScreen != "UNKNOWN")
				{
					hasCA = true;
					lengthCA = Convert.ToDouble(_lengthCAScreen);
					pointA = MathHelp.FindEndPoint(pointC, lengthCA, _secretAngC);
					if (_aXAstScreen == "*" && _aYAstScreen == "*")
					{
						pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
					}
					aFound = true;
				}
				// Law of sines, with the same side priority as the other one-point cases.
				if (hasAB)
				{
					lengthBC = lengthAB * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleC));
					lengthCA = lengthAB * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleC));
				}
				else if (hasBC)
				{
					lengthAB = lengthBC * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleA));
					lengthCA = lengthBC * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleA));
				}
				else if (hasCA)
				{
					lengthAB = lengthCA * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleB));
					lengthBC = lengthCA * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleB));
				}
				// When A was placed from C, a still-missing B is found from A by shifting
				// Geometry.Angle of A to C by minus angle A and measuring lengthAB.
				if (aFound)
				{
					pointA = MathHelp.FindEndPoint(pointC, lengthCA, _secretAngC);
					if (_aXAstScreen == "*" && _aYAstScreen == "*")
					{
						pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
					}
					if (!bFound)
					{
						double direction = Geometry.Angle(1, pointA, pointC) - angleA;
						if (direction < 0.0)
						{
							direction += 360.0;
						}
						if (direction >= 360.0)
						{
							direction -= 360.0;
						}
						pointB = MathHelp.FindEndPoint(pointA, lengthAB, direction);
						if (_bXAstScreen == "*" && _bYAstScreen == "*")
						{
							pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
						}
						bFound = true;
					}
				}
				// Otherwise B comes from C, and a still-missing A is found by shifting
				// Geometry.Angle of C to B by plus angle C and measuring lengthCA from C.
				if (!bFound)
				{
					pointB = MathHelp.FindEndPoint(pointC, lengthBC, 360.0 - _secretAngB);
					if (_bXAstScreen == "*" && _bYAstScreen == "*")
					{
						pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
					}
					if (!aFound)
					{
						double direction = Geometry.Angle(1, pointC, pointB) + angleC;
						if (direction < 0.0)
						{
							direction += 360.0;
						}
						if (direction >= 360.0)
						{
							direction -= 360.0;
						}
						pointA = MathHelp.FindEndPoint(pointC, lengthCA, direction);
						if (_aXAstScreen == "*" && _aYAstScreen == "*")
						{
							pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
						}
					}
				}
				// Writes the lengths, then A and B; C keeps its text.
				LengthABScreen = $"{lengthAB:0.0000}";
				LengthBCScreen = $"{lengthBC:0.0000}";
				LengthCAScreen = $"{lengthCA:0.0000}";
				AXValueScreen = $"{pointA.X:0.0000}";
				AYValueScreen = $"{pointA.Y:0.0000}";
				BXValueScreen = $"{pointB.X:0.0000}";
				BYValueScreen = $"{pointB.Y:0.0000}";
				return;
			}
			else if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && ((_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN") || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")))
			{
				// Case 6, vertices A and B with two angles. Case 3 would have taken any input with
				// a known side, so this case is only reached with no side known; AB is measured
				// from the coordinates.
				System.Windows.Point pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				System.Windows.Point pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				bool knownA = false;
				bool knownB = false;
				bool knownC = false;
				double angleA = 0.0;
				double angleB = 0.0;
				double angleC = 0.0;
				// Reads whichever angles are present. If all three are, the A and B pair takes
				// priority below, and the typed C angle is replaced by the result of
				// MathHelp.CalculateThirdAngle.
				if (_aAngleScreen != "UNKNOWN")
				{
					knownA = true;
					angleA = Convert.ToDouble(_aAngleScreen);
				}
				if (_bAngleScreen != "UNKNOWN")
				{
					knownB = true;
					angleB = Convert.ToDouble(_bAngleScreen);
				}
				if (_cAngleScreen != "UNKNOWN")
				{
					knownC = true;
					angleC = Convert.ToDouble(_cAngleScreen);
				}
				if (knownA && knownB)
				{
					angleC = MathHelp.CalculateThirdAngle(angleA, angleB);
				}
				else if (knownA && knownC)
				{
					angleB = MathHelp.CalculateThirdAngle(angleA, angleC);
				}
				else if (knownB && knownC)
				{
					angleA = MathHelp.CalculateThirdAngle(angleB, angleC);
				}
				// AB faces C, so sinC is the divisor: BC = AB·sinA/sinC and CA = AB·sinB/sinC.
				double lengthAB = Geometry.LineLength(pointA, pointB);
				double lengthBC = lengthAB * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleC));
				double lengthCA = lengthAB * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleC));
				// C lies along Geometry.Angle of A to B shifted by minus angle A. The while loops
				// wrap any number of turns, e.g. -400 becomes 320.
				double direction = Geometry.Angle(1, pointA, pointB) - angleA;
				while (direction < 0.0)
				{
					direction += 360.0;
				}
				while (direction > 360.0)
				{
					direction -= 360.0;
				}
				System.Windows.Point pointC = MathHelp.FindEndPoint(pointA, lengthCA, direction);
				// Typed C coordinates, when both are marked, override the constructed point. The
				// angles and sides written below still come from the construction.
				if (_cXAstScreen == "*" && _cYAstScreen == "*")
				{
					pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				}
				AAngleScreen = $"{angleA:0.0000}";
				BAngleScreen = $"{angleB:0.0000}";
				CAngleScreen = $"{angleC:0.0000}";
				LengthABScreen = $"{lengthAB:0.0000}";
				LengthBCScreen = $"{lengthBC:0.0000}";
				LengthCAScreen = $"{lengthCA:0.0000}";
				CXValueScreen = $"{pointC.X:0.0000}";
				CYValueScreen = $"{pointC.Y:0.0000}";
				return;
			}
			else if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN" && ((_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN") || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")))
			{
				// Case 7, vertices A and C with two angles and, as in case 6, no known side. CA is
				// measured from the coordinates and divided by sinB, since CA faces B. B is placed
				// from A along Geometry.Angle of A to C shifted by plus angle A.
				System.Windows.Point pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				System.Windows.Point pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				bool knownA = false;
				bool knownB = false;
				bool knownC = false;
				double angleA = 0.0;
				double angleB = 0.0;
				double angleC = 0.0;
				if (_aAngleScreen != "UNKNOWN")
				{
					knownA = true;
					angleA = Convert.ToDouble(_aAngleScreen);
				}
				if (_bAngleScreen != "UNKNOWN")
				{
					knownB = true;
					angleB = Convert.ToDouble(_bAngleScreen);
				}
				if (_cAngleScreen != "UNKNOWN")
				{
					knownC = true;
					angleC = Convert.ToDouble(_cAngleScreen);
				}
				if (knownA && knownB)
				{
					angleC = MathHelp.CalculateThirdAngle(angleA, angleB);
				}
				else if (knownA && knownC)
				{
					angleB = MathHelp.CalculateThirdAngle(angleA, angleC);
				}
				else if (knownB && knownC)
				{
					angleA = MathHelp.CalculateThirdAngle(angleB, angleC);
				}
				double lengthCA = Geometry.LineLength(pointC, pointA);
				double lengthAB = lengthCA * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleB));
				double lengthBC = lengthCA * Math.Sin(Geometry.Radians(angleA)) / Math.Sin(Geometry.Radians(angleB));
				double direction = Geometry.Angle(1, pointA, pointC) + angleA;
				while (direction >= 360.0)
				{
					direction -= 360.0;
				}
				while (direction < 0.0)
				{
					direction += 360.0;
				}
				System.Windows.Point pointB = MathHelp.FindEndPoint(pointA, lengthAB, direction);
				if (_bXAstScreen == "*" && _bYAstScreen == "*")
				{
					pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				}
				AAngleScreen = $"{angleA:0.0000}";
				BAngleScreen = $"{angleB:0.0000}";
				CAngleScreen = $"{angleC:0.0000}";
				LengthABScreen = $"{lengthAB:0.0000}";
				LengthBCScreen = $"{lengthBC:0.0000}";
				LengthCAScreen = $"{lengthCA:0.0000}";
				BXValueScreen = $"{pointB.X:0.0000}";
				BYValueScreen = $"{pointB.Y:0.0000}";
				return;
			}
			else if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && _cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN" && ((_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN") || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")))
			{
				// Case 8, vertices B and C with two angles and no known side. BC is measured from
				// the coordinates and divided by sinA, since BC faces A. A is placed from C along
				// Geometry.Angle of C to B shifted by plus angle C.
				System.Windows.Point pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				System.Windows.Point pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				bool knownA = false;
				bool knownB = false;
				bool knownC = false;
				double angleA = 0.0;
				double angleB = 0.0;
				double angleC = 0.0;
				if (_aAngleScreen != "UNKNOWN")
				{
					knownA = true;
					angleA = Convert.ToDouble(_aAngleScreen);
				}
				if (_bAngleScreen != "UNKNOWN")
				{
					knownB = true;
					angleB = Convert.ToDouble(_bAngleScreen);
				}
				if (_cAngleScreen != "UNKNOWN")
				{
					knownC = true;
					angleC = Convert.ToDouble(_cAngleScreen);
				}
				if (knownA && knownB)
				{
					angleC = MathHelp.CalculateThirdAngle(angleA, angleB);
				}
				else if (knownA && knownC)
				{
					angleB = MathHelp.CalculateThirdAngle(angleA, angleC);
				}
				else if (knownB && knownC)
				{
					angleA = MathHelp.CalculateThirdAngle(angleB, angleC);
				}
				double lengthBC = Geometry.LineLength(pointB, pointC);
				double lengthAB = lengthBC * Math.Sin(Geometry.Radians(angleC)) / Math.Sin(Geometry.Radians(angleA));
				double lengthCA = lengthBC * Math.Sin(Geometry.Radians(angleB)) / Math.Sin(Geometry.Radians(angleA));
				double direction = Geometry.Angle(1, pointC, pointB) + angleC;
				while (direction < 0.0)
				{
					direction += 360.0;
				}
				while (direction >= 360.0)
				{
					direction -= 360.0;
				}
				System.Windows.Point pointA = MathHelp.FindEndPoint(pointC, lengthCA, direction);
				if (_aXAstScreen == "*" && _aYAstScreen == "*")
				{
					pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				}
				AAngleScreen = $"{angleA:0.0000}";
				BAngleScreen = $"{angleB:0.0000}";
				CAngleScreen = $"{angleC:0.0000}";
				LengthABScreen = $"{lengthAB:0.0000}";
				LengthBCScreen = $"{lengthBC:0.0000}";
				LengthCAScreen = $"{lengthCA:0.0000}";
				AXValueScreen = $"{pointA.X:0.0000}";
				AYValueScreen = $"{pointA.Y:0.0000}";
				return;
			}
			else if ((_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN") || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN"))
			{
				// Case 9, two or more angles when cases 3 to 8 did not apply. If any side is
				// known, the other two follow by the law of sines. With no side known, control
				// falls through to the trailing steps.
				if (_lengthABScreen != "UNKNOWN" || _lengthBCScreen != "UNKNOWN" || _lengthCAScreen != "UNKNOWN")
				{
					double angleA = 0.0;
					double angleB = 0.0;
					double angleC = 0.0;
					FindMissingAngle(ref angleA, ref angleB, ref angleC);
					double lengthAB = 0.0;
					double lengthBC = 0.0;
					double lengthCA = 0.0;
					bool hasAB = false;
					bool hasBC = false;
					bool hasCA = false;
					if (_lengthABScreen != "UNKNOWN")
					{
						hasAB = true;
						lengthAB = Convert.ToDouble(_lengthABScreen);
					}
					if (_lengthBCScreen != "UNKNOWN")
					{
						hasBC = true;
						lengthBC = Convert.ToDouble(_lengthBCScreen);
					}
					if (_lengthCAScreen != "UNKNOWN")
					{
						hasCA = true;
						lengthCA = Convert.ToDouble(_lengthCAScreen);
					}
					// Sines are computed once: e.g. all angles 60 with AB 10 give BC = CA = 10.
					double sinA = Math.Sin(Geometry.Radians(angleA));
					double sinB = Math.Sin(Geometry.Radians(angleB));
					double sinC = Math.Sin(Geometry.Radians(angleC));
					// Only the derived sides are written, and the given side keeps its text.
					// Because of the priority AB, BC, CA, a typed BC is replaced whenever AB is
					// also known.
					if (hasAB)
					{
						lengthBC = sinA * lengthAB / sinC;
						LengthBCScreen = $"{lengthBC:0.0000}";
						lengthCA = sinB * lengthAB / sinC;
						LengthCAScreen = $"{lengthCA:0.0000}";
					}
					else if (hasBC)
					{
						lengthAB = sinC * lengthBC / sinA;
						LengthABScreen = $"{lengthAB:0.0000}";
						lengthCA = sinB * lengthBC / sinA;
						LengthCAScreen = $"{lengthCA:0.0000}";
					}
					else if (hasCA)
					{
						lengthAB = sinC * lengthCA / sinB;
						LengthABScreen = $"{lengthAB:0.0000}";
						lengthBC = sinA * lengthCA / sinB;
						LengthBCScreen = $"{lengthBC:0.0000}";
					}
					return;
				}
			}
			else if (_aAngleScreen != "UNKNOWN" || _bAngleScreen != "UNKNOWN" || _cAngleScreen != "UNKNOWN")
			{
				// Case 10, exactly one angle known (two or more were handled above) together with
				// at least two sides.
				if (_lengthABScreen != "UNKNOWN" && _lengthBCScreen != "UNKNOWN" || (_lengthBCScreen != "UNKNOWN" && _lengthCAScreen != "UNKNOWN") || (_lengthCAScreen != "UNKNOWN" && _lengthABScreen != "UNKNOWN"))
				{
					bool knownA = false;
					bool knownB = false;
					bool knownC = false;
					bool hasAB = false;
					bool hasBC = false;
					bool hasCA = false;
					double angA = 0.0;
					double angB = 0.0;
					double angC = 0.0;
					double lenAB = 0.0;
					double lenBC = 0.0;
					double lenCA = 0.0;
					// The else-if chain reads the single known angle, so only one of knownA,
					// knownB and knownC becomes true.
					if (_aAngleScreen != "UNKNOWN")
					{
						knownA = true;
						angA = Convert.ToDouble(_aAngleScreen);
					}
					else if (_bAngleScreen != "UNKNOWN")
					{
						knownB = true;
						angB = Convert.ToDouble(_bAngleScreen);
					}
					else if (_cAngleScreen != "UNKNOWN")
					{
						knownC = true;
						angC = Convert.ToDouble(_cAngleScreen);
					}
					if (_lengthABScreen != "UNKNOWN")
					{
						hasAB = true;
						lenAB = Convert.ToDouble(_lengthABScreen);
					}
					if (_lengthBCScreen != "UNKNOWN")
					{
						hasBC = true;
						lenBC = Convert.ToDouble(_lengthBCScreen);
					}
					if (_lengthCAScreen != "UNKNOWN")
					{
						hasCA = true;
						lenCA = Convert.ToDouble(_lengthCAScreen);
					}
					// Side-angle-side: when the known angle lies between the two known sides, the
					// third side comes from the law of cosines. Example: A 60 with AB 10 and CA 10
					// gives BC = sqrt(100 + 100 - 200·0.5) = 10. One more angle then comes from
					// Math.Asin and the last from CalculateThirdAngle.
					if (knownA && hasAB && hasCA)
					{
						lenBC = Math.Sqrt(Math.Pow(lenCA, 2.0) + Math.Pow(lenAB, 2.0) - 2.0 * lenCA * lenAB * Math.Cos(Geometry.Radians(angA)));
						// After conversion, Math.Asin yields at most 90 degrees, so an angle found
						// this way is never obtuse.
						angB = Math.Asin(lenCA * Math.Sin(Geometry.Radians(angA)) / lenBC);
						angB = Geometry.Degrees(angB);
						angC = MathHelp.CalculateThirdAngle(angA, angB);
					}
					else if (knownB && hasAB && hasBC)
					{
						lenCA = Math.Sqrt(Math.Pow(lenAB, 2.0) + Math.Pow(lenBC, 2.0) - 2.0 * lenAB * lenBC * Math.Cos(Geometry.Radians(angB)));
						angA = Math.Asin(lenBC * Math.Sin(Geometry.Radians(angB)) / lenCA);
						angA = Geometry.Degrees(angA);
						angC = MathHelp.CalculateThirdAngle(angA, angB);
					}
					else if (knownC && hasBC && hasCA)
					{
						lenAB = Math.Sqrt(Math.Pow(lenBC, 2.0) + Math.Pow(lenCA, 2.0) - 2.0 * lenBC * lenCA * Math.Cos(Geometry.Radians(angC)));
						angB = Math.Asin(lenCA * Math.Sin(Geometry.Radians(angC)) / lenAB);
						angB = Geometry.Degrees(angB);
						angA = MathHelp.CalculateThirdAngle(angB, angC);
					}
					// This second chain is not tied to the first. It covers the cases where the
					// known angle faces one of the known sides: the sine rule gives the angle
					// facing the other known side (e.g. sinC = AB·sinA/BC), and the third angle
					// follows.
					if (knownA && hasBC && hasAB)
					{
						angC = Math.Asin(lenAB * Math.Sin(Geometry.Radians(angA)) / lenBC);
						angC = Geometry.Degrees(angC);
						angB = MathHelp.CalculateThirdAngle(angA, angC);
					}
					else if (knownA && hasBC && hasCA)
					{
						angB = Math.Asin(lenCA * Math.Sin(Geometry.Radians(angA)) / lenBC);
						angB = Geometry.Degrees(angB);
						angC = MathHelp.CalculateThirdAngle(angA, angB);
					}
					else if (knownB && hasCA && hasAB)
					{
						angC = Math.Asin(lenAB * Math.Sin(Geometry.Radians(angB)) / lenCA);
						angC = Geometry.Degrees(angC);
						angA = MathHelp.CalculateThirdAngle(angC, angB);
					}
					else if (knownB && hasCA && hasBC)
					{
						angA = Math.Asin(lenBC * Math.Sin(Geometry.Radians(angB)) / lenCA);
						angA = Geometry.Degrees(angA);
						angC = MathHelp.CalculateThirdAngle(angA, angB);
					}
					else if (knownC && hasAB && hasBC)
					{
						angA = Math.Asin(lenBC * Math.Sin(Geometry.Radians(angC)) / lenAB);
						angA = Geometry.Degrees(angA);
						angB = MathHelp.CalculateThirdAngle(angC, angA);
					}
					else if (knownC && hasAB && hasCA)
					{
						angB = Math.Asin(lenCA * Math.Sin(Geometry.Radians(angC)) / lenAB);
						angB = Geometry.Degrees(angB);
						angA = MathHelp.CalculateThirdAngle(angB, angC);
					}
					// All three angles are written. The side still missing is then found by the
					// law of sines, using the pair order AB with BC, BC with CA, AB with CA.
					AAngleScreen = $"{angA:0.0000}";
					BAngleScreen = $"{angB:0.0000}";
					CAngleScreen = $"{angC:0.0000}";
					if (hasAB && hasBC)
					{
						lenCA = Math.Sin(Geometry.Radians(angB)) * lenAB / Math.Sin(Geometry.Radians(angC));
						LengthCAScreen = $"{lenCA:0.0000}";
					}
					else if (hasBC && hasCA)
					{
						lenAB = Math.Sin(Geometry.Radians(angC)) * lenBC / Math.Sin(Geometry.Radians(angA));
						LengthABScreen = $"{lenAB:0.0000}";
					}
					else if (hasAB && hasCA)
					{
						lenBC = Math.Sin(Geometry.Radians(angA)) * lenAB / Math.Sin(Geometry.Radians(angC));
						LengthBCScreen = $"{lenBC:0.0000}";
					}
					return;
				}
			}
			// Trailing steps, reached when no case returned (for instance after case 2, or with
			// angles but no side). They fill in the third angle, measure each side whose end
			// points are known, and then extend from known vertices.
			if (_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN" || (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN") || (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN"))
			{
				double angleA = 0.0;
				double angleB = 0.0;
				double angleC = 0.0;
				// Called for its side effect of writing the three angles; the local values are
				// discarded.
				FindMissingAngle(ref angleA, ref angleB, ref angleC);
			}
			// Each side is measured whenever both of its end points have text, and this replaces
			// any typed length.
			if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN")
			{
				System.Windows.Point pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				System.Windows.Point pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				LengthABScreen = $"{Geometry.LineLength(pointA, pointB):0.0000}";
			}
			if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN" && _cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
			{
				System.Windows.Point pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				System.Windows.Point pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				LengthBCScreen = $"{Geometry.LineLength(pointB, pointC):0.0000}";
			}
			if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN" && _cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
			{
				System.Windows.Point pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				System.Windows.Point pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				LengthCAScreen = $"{Geometry.LineLength(pointA, pointC):0.0000}";
			}
			// From a known A: if AB is known and neither B coordinate is marked, B is placed using
			// _secretAngA; otherwise C is placed using 360 minus _secretAngC. Fields are read
			// afresh in each block, so a point written here can serve as the base for the B and C
			// blocks below.
			if (_aXValueScreen != "UNKNOWN" && _aYValueScreen != "UNKNOWN")
			{
				System.Windows.Point pointA = new System.Windows.Point(Convert.ToDouble(_aXValueScreen), Convert.ToDouble(_aYValueScreen));
				if (_lengthABScreen != "UNKNOWN" && _bXAstScreen != "*" && _bYAstScreen != "*")
				{
					System.Windows.Point endPoint = MathHelp.FindEndPoint(pointA, Convert.ToDouble(_lengthABScreen), _secretAngA);
					BXValueScreen = $"{endPoint.X:0.0000}";
					BYValueScreen = $"{endPoint.Y:0.0000}";
				}
				else if (_lengthCAScreen != "UNKNOWN" && _cXAstScreen != "*" && _cYAstScreen != "*")
				{
					double direction = 360.0 - _secretAngC;
					System.Windows.Point endPoint = MathHelp.FindEndPoint(pointA, Convert.ToDouble(_lengthCAScreen), direction);
					CXValueScreen = $"{endPoint.X:0.0000}";
					CYValueScreen = $"{endPoint.Y:0.0000}";
				}
			}
			// From a known B: placing A (using 360 minus _secretAngA) takes priority over placing
			// C (using _secretAngB), under the same marker test.
			if (_bXValueScreen != "UNKNOWN" && _bYValueScreen != "UNKNOWN")
			{
				System.Windows.Point pointB = new System.Windows.Point(Convert.ToDouble(_bXValueScreen), Convert.ToDouble(_bYValueScreen));
				if (_lengthABScreen != "UNKNOWN" && _aXAstScreen != "*" && _aYAstScreen != "*")
				{
					double direction = 360.0 - _secretAngA;
					System.Windows.Point endPoint = MathHelp.FindEndPoint(pointB, Convert.ToDouble(_lengthABScreen), direction);
					AXValueScreen = $"{endPoint.X:0.0000}";
					AYValueScreen = $"{endPoint.Y:0.0000}";
				}
				else if (_lengthBCScreen != "UNKNOWN" && _cXAstScreen != "*" && _cYAstScreen != "*")
				{
					System.Windows.Point endPoint = MathHelp.FindEndPoint(pointB, Convert.ToDouble(_lengthBCScreen), _secretAngB);
					CXValueScreen = $"{endPoint.X:0.0000}";
					CYValueScreen = $"{endPoint.Y:0.0000}";
				}
			}
			// From a known C: A is placed using _secretAngC, or else B using 360 minus
			// _secretAngB.
			if (_cXValueScreen != "UNKNOWN" && _cYValueScreen != "UNKNOWN")
			{
				System.Windows.Point pointC = new System.Windows.Point(Convert.ToDouble(_cXValueScreen), Convert.ToDouble(_cYValueScreen));
				if (_lengthCAScreen != "UNKNOWN" && _aXAstScreen != "*" && _aYAstScreen != "*")
				{
					System.Windows.Point endPoint = MathHelp.FindEndPoint(pointC, Convert.ToDouble(_lengthCAScreen), _secretAngC);
					AXValueScreen = $"{endPoint.X:0.0000}";
					AYValueScreen = $"{endPoint.Y:0.0000}";
				}
				else if (_lengthBCScreen != "UNKNOWN" && _bXAstScreen != "*" && _bYAstScreen != "*")
				{
					System.Windows.Point endPoint = MathHelp.FindEndPoint(pointC, Convert.ToDouble(_lengthBCScreen), 360.0 - _secretAngB);
					BXValueScreen = $"{endPoint.X:0.0000}";
					BYValueScreen = $"{endPoint.Y:0.0000}";
				}
			}
		}

		/// <summary>
		/// Completes the angle set from the first known pair, in the order A with B, A with C, B
		/// with C. When a pair is found, all three angles are written back and returned through the
		/// ref arguments. With fewer than two angles known, the arguments keep the caller's values
		/// and nothing is written.
		/// </summary>
		private void FindMissingAngle(ref double angA, ref double angB, ref double angC)
		{
			bool found = false;
			if (_aAngleScreen != "UNKNOWN" && _bAngleScreen != "UNKNOWN")
			{
				found = true;
				angA = Convert.ToDouble(_aAngleScreen);
				angB = Convert.ToDouble(_bAngleScreen);
				// When all three angles had text, this pair decides, and the typed C angle is
				// overwritten.
				angC = MathHelp.CalculateThirdAngle(angA, angB);
			}
			else if (_aAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")
			{
				found = true;
				angA = Convert.ToDouble(_aAngleScreen);
				angC = Convert.ToDouble(_cAngleScreen);
				angB = MathHelp.CalculateThirdAngle(angA, angC);
			}
			else if (_bAngleScreen != "UNKNOWN" && _cAngleScreen != "UNKNOWN")
			{
				found = true;
				angB = Convert.ToDouble(_bAngleScreen);
				angC = Convert.ToDouble(_cAngleScreen);
				angA = MathHelp.CalculateThirdAngle(angB, angC);
			}
			if (found)
			{
				AAngleScreen = $"{angA:0.0000}";
				BAngleScreen = $"{angB:0.0000}";
				CAngleScreen = $"{angC:0.0000}";
			}
		}

		/// <summary>
		/// Solves the angles from three sides by the law of cosines. cosFirst belongs to the angle
		/// at B (between AB and BC, facing CA) and cosSecond to the angle at A. Example with AB 3,
		/// BC 4, CA 5: cosFirst = 0 gives B 90, cosSecond = 0.6 gives A ≈ 53.1301, and C ≈ 36.8699.
		/// </summary>
		private void MH_Trig_SSS(double lenAB, double lenBC, double lenCA)
		{
			// Returns without writing anything if Geometry.RoundoffNegativeZero flags any of the
			// three sides.
			if (Geometry.RoundoffNegativeZero(lenAB) || Geometry.RoundoffNegativeZero(lenBC) || Geometry.RoundoffNegativeZero(lenCA))
			{
				return;
			}
			double cosFirst = (Math.Pow(lenAB, 2.0) + Math.Pow(lenBC, 2.0) - Math.Pow(lenCA, 2.0)) / (2.0 * lenAB * lenBC);
			double cosSecond = (Math.Pow(lenAB, 2.0) + Math.Pow(lenCA, 2.0) - Math.Pow(lenBC, 2.0)) / (2.0 * lenAB * lenCA);
			// A cosine outside -1..1 means the sides cannot close into a triangle: e.g. sides 1,
			// 2, 10 give cosFirst = (1 + 4 - 100)/4 = -23.75. In that case the angles are left as
			// they were.
			if (Geometry.RoundoffLessThan(cosFirst, -1.0) || Geometry.RoundoffGreaterThan(cosFirst, 1.0) || Geometry.RoundoffLessThan(cosSecond, -1.0) || Geometry.RoundoffGreaterThan(cosSecond, 1.0))
			{
				return;
			}
			// ArcCos returns degrees. They are turned into radians so the third angle can be taken
			// as pi minus the other two, and all three are then converted back.
			double firstAngle = Geometry.Radians(ArcCos(cosFirst));
			double secondAngle = Geometry.Radians(ArcCos(cosSecond));
			double thirdAngle = Math.PI - (secondAngle + firstAngle);
			thirdAngle = Geometry.Degrees(thirdAngle);
			secondAngle = Geometry.Degrees(secondAngle);
			firstAngle = Geometry.Degrees(firstAngle);
			// cosSecond's angle goes to A and cosFirst's to B, matching the vertex each cosine
			// belongs to.
			AAngleScreen = $"{secondAngle:0.0000}";
			BAngleScreen = $"{firstAngle:0.0000}";
			CAngleScreen = $"{thirdAngle:0.0000}";
		}

		/// <summary>
		/// Inverse cosine in degrees. Cosines that round to 0, 1 or -1 return 90, 0 or 180
		/// directly. This also keeps GetArcCos from dividing by sqrt(1 - c²) where that root would
		/// be zero.
		/// </summary>
		private double ArcCos(double cosAng)
		{
			if (Geometry.RoundoffZero(cosAng))
			{
				return 90.0;
			}
			if (Geometry.RoundoffPositive(cosAng))
			{
				if (Geometry.RoundoffZero(1.0 - cosAng))
				{
					return 0.0;
				}
				return GetArcCos(cosAng);
			}
			if (Geometry.RoundoffZero(1.0 + cosAng))
			{
				return 180.0;
			}
			return GetArcCos(cosAng);
		}

		/// <summary>
		/// Computes acos(c) as the ArcTan of the point (c/sqrt(1 - c²), 1), which lands between 0
		/// and 180. Example: c = 0.6 gives x = 0.75 and atan(1/0.75) ≈ 53.1301; c = -0.5 gives x ≈
		/// -0.5774, so ArcTan returns 180 - 60 = 120. The input must lie strictly between -1 and 1.
		/// </summary>
		private double GetArcCos(double angle)
		{
			double result = ArcTan(angle / Math.Sqrt(1.0 - Math.Pow(angle, 2.0)), 1.0);
			if (Geometry.RoundoffZero(360.0 - result))
			{
				return 0.0;
			}
			if (Geometry.RoundoffGreaterThan(result, 270.0))
			{
				result -= 360.0;
				if (Geometry.RoundoffZero(result))
				{
					return 0.0;
				}
				return result;
			}
			return result;
		}

		/// <summary>
		/// Quadrant-aware arctangent of the point (x, y), in degrees from 0 up to 360 and measured
		/// from the positive x axis. Points on an axis are answered directly, and (0, 0) returns 0.
		/// </summary>
		private double ArcTan(double x, double y)
		{
			if (Geometry.RoundoffZero(x))
			{
				if (Geometry.RoundoffZero(y))
				{
					return 0.0;
				}
				if (Geometry.RoundoffPositive(y))
				{
					return 90.0;
				}
				return 270.0;
			}
			// On the x axis the result is 0 for positive x and 180 otherwise.
			if (Geometry.RoundoffZero(y))
			{
				if (x > 0.0)
				{
					return 0.0;
				}
				return 180.0;
			}
			// The reference angle is Math.Atan of |y/x|, converted from radians to degrees, then
			// placed in its quadrant: e.g. x -1, y 1 gives 45 and then 180 - 45 = 135.
			double baseAngle = Math.Atan(Math.Abs(y / x)) * 57.295779513082323;
			if (Geometry.RoundoffPositive(x))
			{
				if (Geometry.RoundoffPositive(y))
				{
					return baseAngle;
				}
				return 360.0 - baseAngle;
			}
			if (Geometry.RoundoffPositive(y))
			{
				return 180.0 - baseAngle;
			}
			return 180.0 + baseAngle;
		}
	}
}
