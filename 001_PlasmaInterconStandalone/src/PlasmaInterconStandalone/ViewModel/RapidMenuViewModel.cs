/*
 * Backs the rapid-move menu, where the end point is entered either as X/Y or as an angle and
 * length from the current position, and editing one pair recomputes the other. Each value has a
 * double property and a text property bound to the screen. The text setters accept plain numbers
 * or '='-prefixed expressions, show a message box on bad input, record undo state through
 * MainWindow.editor, and cascade to the paired fields under the shared changed flag. When
 * sentByMod is true, the constructor preloads an existing event, using sentByOther so that values
 * flow from the doubles into the text. AddToGraph inserts or replaces the rapid event in a copy of
 * the data and re-chains the next event's start, returning the original list if a following arc
 * becomes invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PlasmaInterconStandalone.Commands;
using System.Windows.Media;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
   /// <summary>
   /// Derives from MainViewModel, and members such as DecimalAccuracy, UID, GroupNumber,
   /// InstructionNumber and the rotary fields are used here without being declared in this class.
   /// </summary>
   internal class RapidMenuViewModel : MainViewModel
   {
      /// <summary>
      /// data and i select the event to preload or locate. With the defaults null and -1, neither
      /// the preload block nor the position lookup runs.
      /// </summary>
      public RapidMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
      {
         // Colours and decimal accuracy are copied from the calling context. DecimalAccuracy must
         // be set before any text getter runs, because the getters cut digits with it.
         centroidBlueColor = context.centroidBlueColor;
         centroidYellowColor = context.centroidYellowColor;
         centroidWhiteColor = context.centroidWhiteColor;
         DecimalAccuracy = context.DecimalAccuracy;

         // The subscription lasts until a RapidLoaded message shows that another menu is the one
         // selected (see the handler).
         simpleMessenger.MessageValueChanged +=
             new EventHandler<MessageValueChangedEventArgs>(OnSimpleMessengerValueChanged);

         // With a rotary axis, the rotary inputs are shown, listeners are told the rapid menu uses
         // it, and A starts as incremental. The preload below may reset A to absolute.
         if (context.RotaryAxis.Equals("Yes"))
         {
            RotaryAxisVis = Visibility.Visible;
            simpleMessenger.RaiseMessageValueChanged("RapidRotaryAxis");
            AInc = true;
            AIncVis = Visibility.Visible;
         }

         // For example, with currEvent 4 while inserting from the header, the number is taken from
         // DataSet[5]; an EventNumber of 12 becomes "012".
         if (MainWindow.insertingFromHeader)
         {
            InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
         }
         else
         {
            InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
         }

         // sentByOther stays true across the preload, so each double setter pushes its value into
         // its text property. Those text setters then skip undo recording and do not write the
         // doubles back.
         if (sentByMod)
         {
            sentByOther = true;
            InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');

            // IncrementX is compared against 100000. Any other value is loaded as the end X and
            // marks X as incremental; otherwise the absolute EndX is used. Y below follows the
            // same rule.
            if(data[i].IncrementX != 100000)
            {
               RapidEndX = data[i].IncrementX;
               XInc = true;
               XIncVis = Visibility.Visible;
            }
            else
            {
               RapidEndX = data[i].EndX;
            }

            if (data[i].IncrementY != 100000)
            {
               RapidEndY = data[i].IncrementY;
               YInc = true;
               YIncVis = Visibility.Visible;
            }
            else
            {
               RapidEndY = data[i].EndY;
            }

            // Loading angle and length also pushes them through the text setters, which recompute
            // the end-point text from the current angle and length text.
            RapidAng = data[i].Angle;
            RapidLength = data[i].Length;

            // An incremental A is loaded only when IncrementA isn't 100000 and a rotary axis
            // exists; degrees, minutes and seconds are derived from it by
            // CalculateRotDegreesMinutesSeconds. Otherwise the four stored absolute parts are
            // copied and A is forced to absolute, overriding the rotary default set above.
            if (data[i].IncrementA != 100000 && context.RotaryAxis.Equals("Yes"))
            {
               RotDecDegrees = data[i].IncrementA;
               CalculateRotDegreesMinutesSeconds();
               AInc = true;
               AIncVis = Visibility.Visible;
            }
            else
            {
               AInc = false;
               AIncVis = Visibility.Hidden;

               RotDegrees = data[i].RotDegrees;
               RotMinutes = data[i].RotMinutes;
               RotSeconds = data[i].RotSeconds;
               RotDecDegrees = data[i].RotDecDegrees;
            }

            GroupNumber = data[i].GroupNumber;
            UID = data[i].UID;
            // Cleared so that later edits from the view take the normal path: they record undo
            // state and write the doubles from the text.
            sentByOther = false;
         }

         // currX and currY are the start point for all angle and length geometry. They come from
         // HelperFunctions.GetCurrentPosition, and stay 0 when i is 0 or -1.
         if (i > 0)
         {
            Point p = HelperFunctions.GetCurrentPosition(data, i);
            currX = p.X;
            currY = p.Y;
         }
      }

      private double _rapidEndX;
      /// <summary>
      /// Outside the preload, setting the double only stores it and notifies; the text is not
      /// touched.
      /// </summary>
      public double RapidEndX
      {
         get { return _rapidEndX; }
         set
         {
            _rapidEndX = value;
            if(sentByOther)
            {
               RapidEndXScreen = _rapidEndX.ToString();
            }
            OnPropertyChanged("RapidEndX");
         }
      }
      /// <summary>
      /// Starts at "0.0000", and after every accepted set it is rewritten with the 0.0000 format,
      /// so the getter's Split sees four fractional digits.
      /// </summary>
      private string _rapidEndXScreen = "0.0000";
      public string RapidEndXScreen
      {
         get
         {
            // Truncates rather than rounds: "12.3456" with DecimalAccuracy 2 is shown as "12.34".
            return _rapidEndXScreen.Split('.')[0] + "." + _rapidEndXScreen.Split('.')[1].Substring(0, DecimalAccuracy);
         }
         set
         {
            value = HelperFunctions.CheckValueEmpty(value, "0.0000");

            char[] chars = value.ToCharArray();

            double[] result;

            // For an '=' prefix, the rest of the text goes to TextMathEval.Evaluate. A result[0]
            // of 1 marks failure, and result[1] holds the value.
            if (chars[0] == '=')
            {
               result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
               if (result[0] == 1)
               {
                  RYOMessageBox rmb = new RYOMessageBox("Invalid data entered");
                  rmb.ShowDialog();
                  // A rejected entry leaves both the text and the double unchanged.
                  // MainWindow.isNumberIssue lets the window know the input was refused.
                  MainWindow.isNumberIssue = true;
                  return;
               }
               _rapidEndXScreen = result[1].ToString();
               // changed is shared by all four text setters. This setter assigns RapidAngScreen
               // and RapidLengthScreen, whose own setters would otherwise recompute X and Y again;
               // with changed true they skip that step. So one edit updates the paired fields
               // once, without looping.
               if (!changed)
               {
                  changed = true;
                  if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                  {
                     // The state is saved before RapidEndX is overwritten below, so the undo entry
                     // holds the value from before this edit. It is skipped while checking,
                     // undoing or preloading.
                     MainWindow.editor.SaveRapidState("RapidEndXScreen", _rapidEndX, UID);
                  }
                  double endX = Convert.ToDouble(_rapidEndXScreen);
                  double endY = Convert.ToDouble(_rapidEndYScreen);
                  // The other coordinate comes from its text field, not from its double. For
                  // example, current (0,0) and end (3,4) give a length of 5.
                  double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
                  double length = Geometry.LineLength(currX, currY, endX, endY);

                  RapidAngScreen = angle.ToString();
                  RapidLengthScreen = length.ToString();

                  changed = false;
               }

               // During the preload the double already holds this value and is what pushed the
               // text here, so writing it back would re-enter the double setter.
               if (!sentByOther)
               {
                  RapidEndX = Convert.ToDouble(_rapidEndXScreen);
               }

               // The text is rebuilt from the stored double, so an entry of "2.5" is kept as
               // "2.5000".
               _rapidEndXScreen = string.Format("{0:0.0000}", _rapidEndX);
               OnPropertyChanged("RapidEndXScreen");
               return;
            }

            double test;
            if (!double.TryParse(value, out test))
            {
               RYOMessageBox rmb = new RYOMessageBox("The X value for End-point must be a number");
               rmb.ShowDialog();
               MainWindow.isNumberIssue = true;
               return;
            }

            // Only space characters are trimmed from the ends.
            _rapidEndXScreen = value.Trim(' ');
            if (!changed)
            {
               changed = true;

               if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
               {
                  MainWindow.editor.SaveRapidState("RapidEndXScreen", _rapidEndX, UID);
               }

               double endX = Convert.ToDouble(_rapidEndXScreen);
               double endY = Convert.ToDouble(_rapidEndYScreen);
               double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
               double length = Geometry.LineLength(currX, currY, endX, endY);

               RapidAngScreen = angle.ToString();
               RapidLengthScreen = length.ToString();

               changed = false;
            }

            if (!sentByOther)
            {
               RapidEndX = Convert.ToDouble(_rapidEndXScreen);
            }

            _rapidEndXScreen = string.Format("{0:0.0000}", _rapidEndX);
            OnPropertyChanged("RapidEndXScreen");
         }
      }

      private double _rapidEndY;
      /// <summary>
      /// Mirrors RapidEndX for the Y coordinate.
      /// </summary>
      public double RapidEndY
      {
         get { return _rapidEndY; }
         set
         {
            _rapidEndY = value;
            if (sentByOther)
            {
               RapidEndYScreen = _rapidEndY.ToString();
            }
            OnPropertyChanged("RapidEndY");
         }
      }
      private string _rapidEndYScreen = "0.0000";
      /// <summary>
      /// Same flow as RapidEndXScreen; an edit here recomputes angle and length using the current X
      /// text.
      /// </summary>
      public string RapidEndYScreen
      {
         get
         {
            return _rapidEndYScreen.Split('.')[0] + "." + _rapidEndYScreen.Split('.')[1].Substring(0, DecimalAccuracy);
         }
         set
         {
            value = HelperFunctions.CheckValueEmpty(value, "0.0000");

            char[] chars = value.ToCharArray();

            double[] result;

            if (chars[0] == '=')
            {
               result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
               if (result[0] == 1)
               {
                  RYOMessageBox rmb = new RYOMessageBox("Invalid data entered");
                  rmb.ShowDialog();
                  MainWindow.isNumberIssue = true;
                  return;
               }
               _rapidEndYScreen = result[1].ToString();

               if (!changed)
               {
                  changed = true;

                  if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                  {
                     // The undo entry is keyed "RapidEndYScreen" and carries the Y value from
                     // before the edit.
                     MainWindow.editor.SaveRapidState("RapidEndYScreen", _rapidEndY, UID);
                  }
                  double endX = Convert.ToDouble(_rapidEndXScreen);
                  double endY = Convert.ToDouble(_rapidEndYScreen);
                  double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
                  double length = Geometry.LineLength(currX, currY, endX, endY);

                  RapidAngScreen = angle.ToString();
                  RapidLengthScreen = length.ToString();

                  changed = false;
               }

               if (!sentByOther)
               {
                  RapidEndY = Convert.ToDouble(_rapidEndYScreen);
               }

               _rapidEndYScreen = string.Format("{0:0.0000}", _rapidEndY);
               OnPropertyChanged("RapidEndYScreen");
               return;
            }

            double test;
            if (!double.TryParse(value, out test))
            {
               RYOMessageBox rmb = new RYOMessageBox("The Y value for End-point must be a number");
               rmb.ShowDialog();
               MainWindow.isNumberIssue = true;
               return;
            }

            _rapidEndYScreen = value.Trim(' ');
            if (!changed)
            {
               changed = true;

               if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
               {
                  MainWindow.editor.SaveRapidState("RapidEndYScreen", _rapidEndY, UID);
               }
               double endX = Convert.ToDouble(_rapidEndXScreen);
               double endY = Convert.ToDouble(_rapidEndYScreen);
               double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
               double length = Geometry.LineLength(currX, currY, endX, endY);

               RapidAngScreen = angle.ToString();
               RapidLengthScreen = length.ToString();

               changed = false;
            }

            if (!sentByOther)
            {
               RapidEndY = Convert.ToDouble(_rapidEndYScreen);
            }

            _rapidEndYScreen = string.Format("{0:0.0000}", _rapidEndY);
            OnPropertyChanged("RapidEndYScreen");
         }
      }


      private double _rapidAng;
      public double RapidAng
      {
         get { return _rapidAng; }
         set
         {
            _rapidAng = value;
            if (sentByOther)
            {
               RapidAngScreen = _rapidAng.ToString();
            }
            OnPropertyChanged("RapidAng");
         }
      }
      private string _rapidAngScreen = "0.0000";
      /// <summary>
      /// Same validation and undo steps as the end-point setters, but an edit here recomputes the
      /// end point instead of the angle.
      /// </summary>
      public string RapidAngScreen
      {
         get
         {
            return _rapidAngScreen.Split('.')[0] + "." + _rapidAngScreen.Split('.')[1].Substring(0, DecimalAccuracy);
         }
         set
         {
            value = HelperFunctions.CheckValueEmpty(value, "0.0000");

            char[] chars = value.ToCharArray();

            double[] result;

            if (chars[0] == '=')
            {
               result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
               if (result[0] == 1)
               {
                  RYOMessageBox rmb = new RYOMessageBox("Invalid data entered");
                  rmb.ShowDialog();
                  MainWindow.isNumberIssue = true;
                  return;
               }
               _rapidAngScreen = result[1].ToString();
               if (!changed)
               {
                  changed = true;

                  if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                  {
                     // The undo entry carries the angle from before the edit.
                     MainWindow.editor.SaveRapidState("RapidAngScreen", _rapidAng, UID);
                  }
                  // The end point is current + length × (cos, sin) of the angle passed through
                  // Geometry.Radians. For example, current (1,1), length 2 and an angle that
                  // converts to 0 radians give end (3,1); a length of 0 leaves the end at the
                  // current position.
                  double angle = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
                  double length = Convert.ToDouble(_rapidLengthScreen);
                  double endX = currX + (length * Math.Cos(angle));
                  double endY = currY + (length * Math.Sin(angle));

                  // The end-point setters see changed as true, so they do not recompute angle and
                  // length back. They still store their doubles and reformat their text.
                  RapidEndXScreen = endX.ToString();
                  RapidEndYScreen = endY.ToString();

                  changed = false;
               }

               if (!sentByOther)
               {
                  RapidAng = Convert.ToDouble(_rapidAngScreen);
               }

               _rapidAngScreen = string.Format("{0:0.0000}", _rapidAng);
               OnPropertyChanged("RapidAngScreen");
               return;
            }

            double test;
            if (!double.TryParse(value, out test))
            {
               RYOMessageBox rmb = new RYOMessageBox("The Angle must be a number.");
               rmb.ShowDialog();
               MainWindow.isNumberIssue = true;
               return;
            }

            _rapidAngScreen = value.Trim(' ');
            if (!changed)
            {
               changed = true;

               if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
               {
                  MainWindow.editor.SaveRapidState("RapidAngScreen", _rapidAng, UID);
               }
               double angle = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
               double length = Convert.ToDouble(_rapidLengthScreen);
               double endX = currX + (length * Math.Cos(angle));
               double endY = currY + (length * Math.Sin(angle));

               RapidEndXScreen = endX.ToString();
               RapidEndYScreen = endY.ToString();

               changed = false;
            }

            if (!sentByOther)
            {
               RapidAng = Convert.ToDouble(_rapidAngScreen);
            }

            _rapidAngScreen = string.Format("{0:0.0000}", _rapidAng);
            OnPropertyChanged("RapidAngScreen");
         }
      }

      private double _rapidLength;
      public double RapidLength
      {
         get { return _rapidLength; }
         set
         {
            _rapidLength = value;
            if (sentByOther)
            {
               RapidLengthScreen = _rapidLength.ToString();
            }
            OnPropertyChanged("RapidLength");
         }
      }
      private string _rapidLengthScreen = "0.0000";
      /// <summary>
      /// Same flow as RapidAngScreen; an edit here recomputes the end point from the new length and
      /// the existing angle text.
      /// </summary>
      public string RapidLengthScreen
      {
         get
         {
            return _rapidLengthScreen.Split('.')[0] + "." + _rapidLengthScreen.Split('.')[1].Substring(0, DecimalAccuracy);
         }
         set
         {
            value = HelperFunctions.CheckValueEmpty(value, "0.0000");

            char[] chars = value.ToCharArray();

            double[] result;

            if (chars[0] == '=')
            {
               result = TextMathEval.Evaluate(value.Substring(1, chars.Length - 1));
               if (result[0] == 1)
               {
                  RYOMessageBox rmb = new RYOMessageBox("Invalid data entered");
                  rmb.ShowDialog();
                  MainWindow.isNumberIssue = true;
                  return;
               }
               _rapidLengthScreen = result[1].ToString();
               if (!changed)
               {
                  changed = true;

                  if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                  {
                     // The undo entry carries the length from before the edit.
                     MainWindow.editor.SaveRapidState("RapidLengthScreen", _rapidLength, UID);
                  }
                  double angle = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
                  double length = Convert.ToDouble(_rapidLengthScreen);
                  double endX = currX + (length * Math.Cos(angle));
                  double endY = currY + (length * Math.Sin(angle));

                  RapidEndXScreen = endX.ToString();
                  RapidEndYScreen = endY.ToString();

                  changed = false;
               }

               if (!sentByOther)
               {
                  RapidLength = Convert.ToDouble(_rapidLengthScreen);
               }

               _rapidLengthScreen = string.Format("{0:0.0000}", _rapidLength);
               OnPropertyChanged("RapidLengthScreen");
               return;
            }

            double test;
            if (!double.TryParse(value, out test))
            {
               RYOMessageBox rmb = new RYOMessageBox("The Length must be a number.");
               rmb.ShowDialog();
               MainWindow.isNumberIssue = true;
               return;
            }

            _rapidLengthScreen = value.Trim(' ');
            if (!changed)
            {
               changed = true;

               if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
               {
                  MainWindow.editor.SaveRapidState("RapidLengthScreen", _rapidLength, UID);
               }
               double angle = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
               double length = Convert.ToDouble(_rapidLengthScreen);
               double endX = currX + (length * Math.Cos(angle));
               double endY = currY + (length * Math.Sin(angle));

               RapidEndXScreen = endX.ToString();
               RapidEndYScreen = endY.ToString();

               changed = false;
            }

            if (!sentByOther)
            {
               RapidLength = Convert.ToDouble(_rapidLengthScreen);
            }

            _rapidLengthScreen = string.Format("{0:0.0000}", _rapidLength);
            OnPropertyChanged("RapidLengthScreen");
         }
      }

      /// <summary>
      /// These flags raise no change notification. The view follows the matching *IncVis
      /// properties, which the constructor and AbsInc always switch together with them.
      /// </summary>
      public bool XInc { get; set; }
      public bool YInc { get; set; }
      public bool AInc { get; set; }

      /// <summary>
      /// All visibility fields start Hidden, so the rotary and incremental markers appear only when
      /// turned on.
      /// </summary>
      private Visibility _rotaryAxisVis = Visibility.Hidden;
      public Visibility RotaryAxisVis
      {
         get { return _rotaryAxisVis; }
         set
         {
            _rotaryAxisVis = value;
            OnPropertyChanged("RotaryAxisVis");
         }
      }

      private Visibility _xIncVis = Visibility.Hidden;
      public Visibility XIncVis
      {
         get { return _xIncVis; }
         set
         {
            _xIncVis = value;
            OnPropertyChanged("XIncVis");
         }
      }

      private Visibility _yIncVis = Visibility.Hidden;
      public Visibility YIncVis
      {
         get { return _yIncVis; }
         set
         {
            _yIncVis = value;
            OnPropertyChanged("YIncVis");
         }
      }

      private Visibility _aIncVis = Visibility.Hidden;
      public Visibility AIncVis
      {
         get { return _aIncVis; }
         set
         {
            _aIncVis = value;
            OnPropertyChanged("AIncVis");
         }
      }

      /// <summary>
      /// The messenger is a shared singleton, so this menu both receives and raises messages that
      /// other menus also see.
      /// </summary>
      private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;
      /// <summary>
      /// Assigned only in the constructor, so the start point stays fixed for the menu's lifetime.
      /// </summary>
      private readonly double currX;
      private readonly double currY;
      /// <summary>
      /// True only while one of the text setters is cascading into its paired fields.
      /// </summary>
      private bool changed;

      /// <summary>
      /// Re-runs the X text setter on the stored end X with UndoRedo.undoing raised. This
      /// recomputes angle and length from the current end point without recording an undo entry,
      /// and the flag is then lowered again.
      /// </summary>
      public void CheckValues()
      {
         UndoRedo.undoing = true;

         RapidEndXScreen = _rapidEndX.ToString();

         UndoRedo.undoing = false;

      }

      /// <summary>
      /// Only RapidLoaded is acted on; other messages are ignored.
      /// </summary>
      private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
      {
         if (e.PropertyName == "RapidLoaded")
         {
            if (MainWindow.mainWindow.Context.RightSelectedViewModel != this)
            {
               //the menu loaded is another one: this one is no longer shown and lets go of the messenger
               simpleMessenger.MessageValueChanged -= OnSimpleMessengerValueChanged;
            }
            else if (RotaryAxisVis == Visibility.Visible)
            {
               // Re-announces this menu's rotary state, so listeners match the menu now shown.
               simpleMessenger.RaiseMessageValueChanged("RapidRotaryAxis");
            }
            else
            {
               simpleMessenger.RaiseMessageValueChanged("NoRapidRotaryAxis");
            }
         }
      }

      /// <summary>
      /// Toggles absolute or incremental for the field that last had focus, identified by the
      /// element's Name. The X end and Y end each have their own flag, and any of the four rotary
      /// fields toggles A. Other names return with nothing changed.
      /// </summary>
      public void AbsInc()
      {
         string name = ((FrameworkElement)App.LastFocusedElement).Name;

         switch (name)
         {
            case "RapidEndXScreen":
               if (XInc)
               {
                  XInc = false;
                  XIncVis = Visibility.Hidden;
               }
               else
               {
                  XInc = true;
                  XIncVis = Visibility.Visible;
               }
               break;
            case "RapidEndYScreen":
               if (YInc)
               {
                  YInc = false;
                  YIncVis = Visibility.Hidden;
               }
               else
               {
                  YInc = true;
                  YIncVis = Visibility.Visible;
               }
               break;
            case "RotDegreesScreen":
            case "RotMinutesScreen":
            case "RotSecondsScreen":
            case "RotDecDegreesScreen":
               if (AInc)
               {
                  AInc = false;
                  AIncVis = Visibility.Hidden;
               }
               else
               {
                  AInc = true;
                  AIncVis = Visibility.Visible;
               }
               break;
            default:
               return;
         }
      }

      public List<Data> AddToGraph(List<Data> data, int currEvent)
      {
         // Works on a copy of the list, so the caller's list can be returned unchanged on failure.
         List<Data> dataSet = data.ToList();

         // The UID is kept so that later edits in this menu refer to the same event.
         Data start = AddData.AddRapidData(dataSet, currEvent, null);

         UID = start.UID;

         // Modify replaces the event at currEvent; otherwise the new event is inserted. With
         // currEvent 3, a header insert puts it at index 4, and a normal insert at index 3.
         if (!MainWindow.modifyClicked)
         {
            if (MainWindow.insertingFromHeader)
            {
               dataSet.Insert(currEvent + 1, start);
            }
            else
            {
               dataSet.Insert(currEvent, start);
            }
         }
         else
         {
            dataSet[currEvent] = start;
         }

         // The next position event after the new rapid is found, and its old shadow start is kept
         // for rollback.
         Data currPos = HelperFunctions.GetNextPositionEvent(dataSet, dataSet.IndexOf(start));
         var prevShadowStartX = currPos.ShadowStartX;
         var prevShadowStartY = currPos.ShadowStartY;

         // The next event's shadow start is chained to the rapid's shadow end, except for
         // rectangles and circles, whose shadow start is left as it was.
         if (currPos.Type != Data.Shape.Rect && currPos.Type != Data.Shape.Circ)
         {
            currPos.ShadowStartX = start.ShadowEndX;
            currPos.ShadowStartY = start.ShadowEndY;
         }

         // If the next event is an Arc, need to check if it is a valid Arc.
         if (currPos.Type == Data.Shape.Arc)
         {
            // A separate ArcMenuViewModel is built with sentByMod true to load the arc.
            // RecalculateParams returning 1, 2 or 3 rejects the change, and any other value
            // accepts it.
            ArcMenuViewModel ArcMenu = new ArcMenuViewModel(new MainViewModel(), dataSet, dataSet.IndexOf(currPos), true);
            int val = ArcMenu.RecalculateParams();
            if (val == 1 || val == 2 || val == 3)
            {
               // On rejection, the next event's shadow start is restored before the message is
               // shown.
               currPos.ShadowStartX = prevShadowStartX;
               currPos.ShadowStartY = prevShadowStartY;
            }
            if (val == 1)
            {
               MessageBox.RYOMessageBox rmb = new MessageBox.RYOMessageBox("Radius of succeeding arc too small");
               rmb.ShowDialog();
               // Returning the caller's original list drops the new rapid.
               return data;
            }
            else if (val == 2)
            {
               MessageBox.RYOMessageBox rmb = new MessageBox.RYOMessageBox("Center of succeeding arc indeterminate");
               rmb.ShowDialog();
               return data;
            }
            else if (val == 3)
            {
               MessageBox.RYOMessageBox rmb = new MessageBox.RYOMessageBox("End point of succeeding arc not valid");
               rmb.ShowDialog();
               return data;
            }
         }

         // On success, the caller gets the copy with the rapid in place and the next event
         // re-chained.
         return dataSet;
      }
   }

}
