/*
 * Edits the lead-in and lead-out settings of one group of cut events and writes them back into the
 * event list. The constructor reads the group entry at index i, either from its SubEvents when it
 * is collapsed or from the flat list up to the next GroupEnd. It finds the first Line or Arc to
 * take the lead-in and the last Line or Arc before GroupEnd to take the lead-out, and saves backup
 * lead values for each group application. The Load methods copy the matching backup into the bound
 * properties while sentByOther is set, which keeps the numeric and text radius properties in step
 * without recording undo state. AddToGraph later applies the edited values to a new list and
 * recalculates the leads.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Input;
using System.Windows;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
  /// <summary>
  /// Group editor view model. It reuses base-class members such as sentByOther, CutDir, KerfOff and
  /// UID, and copies display settings from the context passed to the constructor.
  /// </summary>
  internal class GroupMenuViewModel : MainViewModel
  {
    private string _groupName;
    /// <summary>
    /// Index of the event that receives the group lead-in. It points into the flat data list for an
    /// expanded group and into SubEvents for a collapsed one, and AddToGraph indexes the same kind
    /// of list the constructor read.
    /// </summary>
    public int FirstEventWithLeadInIndex { get; set; }
    private Constants.LeadType _firstEventLeadInType;
    private Constants.LeadType _lastEventLeadOutType;
    private Constants.Direction _firstEventLeadInDir;
    private Constants.Direction _lastEventLeadOutDir;
    private double _firstEventLeadInRadius;
    private double _lastEventLeadOutRadius;
    /// <summary>
    /// Both start as "0.0000" so the getters' split on '.' finds a fractional part before any value
    /// has been assigned.
    /// </summary>
    private string _firstEventLeadInRadiusScreen = "0.0000";
    private string _lastEventLeadOutRadiusScreen = "0.0000";
    /// <summary>
    /// Index of the event that receives the group lead-out, in the same list as
    /// FirstEventWithLeadInIndex.
    /// </summary>
    private int _lastSimpleEventIndex;
    /// <summary>
    /// Index of the GroupEnd entry. AddToGraph writes the group name there, and for an expanded
    /// group its loops stop just before it.
    /// </summary>
    public int GroupEndEventIndex { get; set; }
    /// <summary>
    /// Saved lead values per group application. The first/last set holds what the group's first and
    /// last Line or Arc had, the dxf set the first Unmodifiable event, and the frame set the first
    /// Circ or Rect. The Load methods copy one set back into the bound properties when the
    /// application changes.
    /// </summary>
    double firstLeadInLength, lastLeadOutLength, dxfLeadInLength, dxfLeadOutLength, frameLeadInLength, frameLeadOutLength;
    Constants.Direction firstLeadInDir, lastLeadOutDir, dxfLeadInDir, dxfLeadOutDir, frameLeadInDir, frameLeadOutDir;
    Constants.LeadType firstLeadInType, lastLeadOutType, dxfLeadInType, dxfLeadOutType, frameLeadInType, frameLeadOutType;
    /// <summary>
    /// Counted from the group at load time; AddToGraph copies it into a local counter.
    /// </summary>
    public int NumOfUnmodifeableEvents { get; set; }
    /// <summary>
    /// Set by ApplyPresets. While it is true, AddToGraph overwrites every Unmodifiable event in the
    /// group with the main window's DXF lead presets, and nothing in this class resets it.
    /// </summary>
    public bool ApplyDXFSVGPresets { get; set; }
    Constants.GroupApplications _groupApplication;
    /// <summary>
    /// Both default to "CW" so a group without an Unmodifiable, Circ or Rect event still has a
    /// direction to restore.
    /// </summary>
    string dxfCutDir = "CW", frameCutDir = "CW";
    readonly Commands.SimpleMessenger simpleMessenger = Commands.SimpleMessenger.Instance;
    /// <summary>
    /// _kerfVis starts at the enum's default value, Visible.
    /// </summary>
    System.Windows.Visibility _cutDirVis = System.Windows.Visibility.Collapsed, _kerfVis;
    ICommand _firstEventLeadInDirCommand, _firstEventLeadInTypeCommand, _lastEventLeadOutDirCommand, _lastEventLeadOutTypeCommand, _groupApplicationCommand;

    /// <summary>
    /// Builds the editor for the group entry at data[i]. sentByOther stays true while values are
    /// read, so the radius setters push text into the screen properties without saving undo state.
    /// It is cleared before the Load method chosen by the stored application runs.
    /// </summary>
    public GroupMenuViewModel(MainViewModel context, List<Data> data, int i)
    {
      centroidBlueColor = context.centroidBlueColor;
      centroidWhiteColor = context.centroidWhiteColor;
      centroidYellowColor = context.centroidYellowColor;
      DecimalAccuracy = context.DecimalAccuracy;
      DivLines = context.DivLines;
      NumOfUnmodifeableEvents = 0;
      ApplyDXFSVGPresets = false;
      // Subscribes to the shared messenger so a later "GroupLoaded" message can re-send the
      // frame-mode message.
      simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;
      sentByOther = true;

      // Event number 7 becomes "007".
      InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
      GroupName = data[i].GroupName;
      GroupNumber = data[i].GroupNumber;
      UID = data[i].UID;
      KerfOff = data[i].KerfOff;
      GroupApplication = data[i].GroupApplication;

      // A collapsed group keeps its members in SubEvents, while an expanded one has them as the
      // entries after data[i] up to a GroupEnd.
      if (data[i].Collapsed)
      {
        SetLeadInformationFromSubEvents(data[i]);
        CountUnmodifiableEventsFromSubEvents(data[i]);
      }
      else
      {
        SetLeadInformationFromData(data, i);
        CountUnmodifiableEventsFromData(data, i);
      }

      // Only Arc changes the labels here; for other types they keep whatever value the base class
      // holds.
      if (FirstEventLeadInType.Equals(Constants.LeadType.Arc))
      {
        LeadInLabel = "Lead-In Radius";
      }
      if (LastEventLeadOutType.Equals(Constants.LeadType.Arc))
      {
        LeadOutLabel = "Lead-Out Radius";
      }
      sentByOther = false;
      // In the default branch, LoadFirstLast reloads the first/last backups, which equal the
      // values just read. LoadAll loads no lead values, so the ones read above stay in place.
      switch (GroupApplication)
      {
        case Constants.GroupApplications.DXFSVGImport:
          LoadDXFSVG();
          break;
        case Constants.GroupApplications.Frames:
          LoadFrames();
          break;
        case Constants.GroupApplications.All:
          LoadAll();
          break;
        default:
          LoadFirstLast();
          break;
      }
    }

    /// <summary>
    /// Scans from the group entry for the first Line or Arc before GroupEnd; if none is found, the
    /// index stays on the group entry itself. Example: a Group at 5, an Unmodifiable at 6 and a
    /// Line at 7 give 7.
    /// </summary>
    private void SetFirstEventIndexFromData(List<Data> data, int index)
    {
      FirstEventWithLeadInIndex = index;
      for (int i = index; i < data.Count && data[i].Type != Data.Shape.GroupEnd; i++)
      {
        if (data[i].Type == Data.Shape.Arc || data[i].Type == Data.Shape.Line)
        {
          FirstEventWithLeadInIndex = i;
          break;
        }
      }
    }

    /// <summary>
    /// Unlike the flat version, this has no fallback: with no Line or Arc the index keeps its
    /// previous value, which is zero for a new instance.
    /// </summary>
    private void SetFirstEventIndexFromSubEvents(Data currData)
    {
      for (int i = 0; i < currData.SubEvents.Count; i++)
      {
        if (currData.SubEvents[i].Type == Data.Shape.Arc || currData.SubEvents[i].Type == Data.Shape.Line)
        {
          FirstEventWithLeadInIndex = i;
          break;
        }
      }
    }

    /// <summary>
    /// Walks from the group entry to the next GroupEnd and stamps the group's number on every entry
    /// it passes, including the GroupEnd. If no GroupEnd exists, both indices keep their earlier
    /// values.
    /// </summary>
    private void SetLastEventIndexFromData(List<Data> data, int index)
    {
      for (int i = index; i < data.Count; i++)
      {
        data[i].GroupNumber = data[index].GroupNumber;
        if (data[i].Type == Data.Shape.GroupEnd)
        {
          LastSimpleEventIndex = i - 1;
          GroupEndEventIndex = i;
          break;
        }
      }

      while (data[LastSimpleEventIndex].Type != Data.Shape.Group &&
        data[LastSimpleEventIndex].Type != Data.Shape.Arc &&
        data[LastSimpleEventIndex].Type != Data.Shape.Line)
      {
        LastSimpleEventIndex--;
      }
    }

    private void SetLastEventIndexFromSubEvents(Data currData)
    {
      // The last sub-event is taken to be the GroupEnd, so the search starts one before it and
      // steps back to the nearest Line or Arc. It stops at index 0 whatever type is there.
      // Example: Line, Arc, Unmodifiable, GroupEnd stops at 1.
      LastSimpleEventIndex = currData.SubEvents.Count - 2;
      while (LastSimpleEventIndex != 0 && (currData.SubEvents[LastSimpleEventIndex].Type != Data.Shape.Arc && currData.SubEvents[LastSimpleEventIndex].Type != Data.Shape.Line))
      {
        LastSimpleEventIndex--;
      }
    }

    /// <summary>
    /// Records the first Unmodifiable sub-event as the DXF backup and the first Circ or Rect as the
    /// frame backup, and stops once both are found. If one kind is missing, its fields keep their
    /// defaults.
    /// </summary>
    private void SetBackUpDataFromSubEvents(Data data)
    {
      bool recordedFrame = false;
      bool recordedDXF = false;
      for (int ind = 0; ind < data.SubEvents.Count; ind++)
      {
        if (data.SubEvents[ind].Type == Data.Shape.Unmodifiable && !recordedDXF)
        {
          recordedDXF = true;
          dxfLeadInLength = data.SubEvents[ind].LeadInDistance;
          dxfLeadOutLength = data.SubEvents[ind].LeadOutDistance;
          dxfLeadInDir = data.SubEvents[ind].LeadInDir;
          dxfLeadInType = data.SubEvents[ind].LeadInType;
          dxfLeadOutDir = data.SubEvents[ind].LeadOutDir;
          dxfLeadOutType = data.SubEvents[ind].LeadOutType;
          dxfCutDir = data.SubEvents[ind].CutDir.ToString();
        }
        if ((data.SubEvents[ind].Type == Data.Shape.Circ || data.SubEvents[ind].Type == Data.Shape.Rect) && !recordedFrame)
        {
          recordedFrame = true;
          frameLeadInLength = data.SubEvents[ind].LeadInDistance;
          frameLeadOutLength = data.SubEvents[ind].LeadOutDistance;
          frameLeadInDir = data.SubEvents[ind].LeadInDir;
          frameLeadInType = data.SubEvents[ind].LeadInType;
          frameLeadOutDir = data.SubEvents[ind].LeadOutDir;
          frameLeadOutType = data.SubEvents[ind].LeadOutType;
          frameCutDir = data.SubEvents[ind].CutDir.ToString();
        }

        if (recordedDXF && recordedFrame)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Works like the sub-event version but over the flat list, and it also stops at GroupEnd so
    /// events of later groups are never read.
    /// </summary>
    private void SetBackUpDataFromData(List<Data> data, int groupEventIndex)
    {
      bool recordedFrame = false;
      bool recordedDXF = false;
      for (int ind = groupEventIndex; ind < data.Count; ind++)
      {
        if (data[ind].Type == Data.Shape.Unmodifiable && !recordedDXF)
        {
          recordedDXF = true;
          dxfLeadInLength = data[ind].LeadInDistance;
          dxfLeadOutLength = data[ind].LeadOutDistance;
          dxfLeadInDir = data[ind].LeadInDir;
          dxfLeadInType = data[ind].LeadInType;
          dxfLeadOutDir = data[ind].LeadOutDir;
          dxfLeadOutType = data[ind].LeadOutType;
          dxfCutDir = data[ind].CutDir.ToString();
        }
        if ((data[ind].Type == Data.Shape.Circ || data[ind].Type == Data.Shape.Rect) && !recordedFrame)
        {
          recordedFrame = true;
          frameLeadInLength = data[ind].LeadInDistance;
          frameLeadOutLength = data[ind].LeadOutDistance;
          frameLeadInDir = data[ind].LeadInDir;
          frameLeadInType = data[ind].LeadInType;
          frameLeadOutDir = data[ind].LeadOutDir;
          frameLeadOutType = data[ind].LeadOutType;
          frameCutDir = data[ind].CutDir.ToString();
        }

        if (recordedDXF && recordedFrame || data[ind].Type == Data.Shape.GroupEnd)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Order matters here. The first index must be set before the lead-in is read, and
    /// SetLastEventIndexFromData must run before the lead-out is read. Each value goes into both
    /// the backup field and the bound property, and because sentByOther is true the radius setters
    /// also fill the screen text.
    /// </summary>
    private void SetLeadInformationFromData(List<Data> data, int i)
    {
      SetFirstEventIndexFromData(data, i);
      firstLeadInType = FirstEventLeadInType = data[FirstEventWithLeadInIndex].LeadInType;
      firstLeadInLength = FirstEventLeadInRadius = data[FirstEventWithLeadInIndex].LeadInDistance;
      firstLeadInDir = FirstEventLeadInDir = data[FirstEventWithLeadInIndex].LeadInDir;
      // The feedrate override for the whole group is taken from the lead-in event.
      FeedrateOverridePercent = data[FirstEventWithLeadInIndex].FeedrateOverridePercentage;
      SetLastEventIndexFromData(data, i);
      lastLeadOutType = LastEventLeadOutType = data[LastSimpleEventIndex].LeadOutType;
      lastLeadOutDir = LastEventLeadOutDir = data[LastSimpleEventIndex].LeadOutDir;
      lastLeadOutLength = LastEventLeadOutRadius = data[LastSimpleEventIndex].LeadOutDistance;
      SetBackUpDataFromData(data, i);
    }

    /// <summary>
    /// GroupEndEventIndex is set to the last sub-event here, because SubEvents has no flat-list
    /// search to find it.
    /// </summary>
    private void SetLeadInformationFromSubEvents(Data currData)
    {
      SetFirstEventIndexFromSubEvents(currData);
      firstLeadInType = FirstEventLeadInType = currData.SubEvents[FirstEventWithLeadInIndex].LeadInType;
      firstLeadInLength = FirstEventLeadInRadius = currData.SubEvents[FirstEventWithLeadInIndex].LeadInDistance;
      firstLeadInDir = FirstEventLeadInDir = currData.SubEvents[FirstEventWithLeadInIndex].LeadInDir;
      FeedrateOverridePercent = currData.SubEvents[FirstEventWithLeadInIndex].FeedrateOverridePercentage;
      SetLastEventIndexFromSubEvents(currData);
      lastLeadOutType = LastEventLeadOutType = currData.SubEvents[LastSimpleEventIndex].LeadOutType;
      lastLeadOutDir = LastEventLeadOutDir = currData.SubEvents[LastSimpleEventIndex].LeadOutDir;
      lastLeadOutLength = LastEventLeadOutRadius = currData.SubEvents[LastSimpleEventIndex].LeadOutDistance;
      GroupEndEventIndex = currData.SubEvents.Count - 1;
      SetBackUpDataFromSubEvents(currData);
    }

    /// <summary>
    /// Counts Unmodifiable entries from the group entry up to the next GroupEnd, not including it.
    /// The count adds to the current value, which the constructor sets to zero.
    /// </summary>
    private void CountUnmodifiableEventsFromData(List<Data> data, int index)
    {
      for (int i = index; i < data.Count; i++)
      {
        if (data[i].Type == Data.Shape.GroupEnd)
        {
          break;
        }
        if (data[i].Type == Data.Shape.Unmodifiable)
        {
          NumOfUnmodifeableEvents++;
        }
      }

    }

    /// <summary>
    /// Counts across all sub-events, because a collapsed group's list holds only its own members.
    /// </summary>
    private void CountUnmodifiableEventsFromSubEvents(Data data)
    {
      for (int i = 0; i < data.SubEvents.Count; i++)
      {
        if (data.SubEvents[i].Type == Data.Shape.Unmodifiable)
        {
          NumOfUnmodifeableEvents++;
        }
      }

    }

    public string GroupName
    {
      get { return _groupName; }
      set
      {
        _groupName = value;
        OnPropertyChanged("GroupName");
      }
    }

    /// <summary>
    /// Also raises a change for the display string, which is derived from this value.
    /// </summary>
    public Constants.LeadType FirstEventLeadInType
    {
      get { return _firstEventLeadInType; }
      set
      {
        _firstEventLeadInType = value;
        OnPropertyChanged("FirstEventLeadInType");
        OnPropertyChanged("FirstEventLeadInTypeScreen");
      }
    }

    public string FirstEventLeadInTypeScreen
    {
      get
      {
        return Constants.ToFriendlyString(FirstEventLeadInType);
      }
    }

    public Constants.LeadType LastEventLeadOutType
    {
      get { return _lastEventLeadOutType; }
      set
      {
        _lastEventLeadOutType = value;
        OnPropertyChanged("LastEventLeadOutType");
        OnPropertyChanged("LastEventLeadOutTypeScreen");
      }
    }

    public string LastEventLeadOutTypeScreen
    {
      get
      {
        return Constants.ToFriendlyString(LastEventLeadOutType);
      }
    }

    public Constants.Direction FirstEventLeadInDir
    {
      get { return _firstEventLeadInDir; }
      set
      {
        _firstEventLeadInDir = value;
        OnPropertyChanged("FirstEventLeadInDir");
      }
    }

    public Constants.Direction LastEventLeadOutDir
    {
      get { return _lastEventLeadOutDir; }
      set
      {
        _lastEventLeadOutDir = value;
        OnPropertyChanged("LastEventLeadOutDir");
      }
    }

    /// <summary>
    /// When sentByOther is set, the value comes from code rather than the text box, so the text
    /// property is refreshed as well. When the text setter itself assigns this property,
    /// sentByOther is false, so the call does not loop back.
    /// </summary>
    public double FirstEventLeadInRadius
    {
      get { return _firstEventLeadInRadius; }
      set
      {
        _firstEventLeadInRadius = value;
        if (sentByOther)
        {
          FirstEventLeadInRadiusScreen = _firstEventLeadInRadius.ToString();
        }
        OnPropertyChanged("FirstEventLeadInRadius");
      }
    }

    public string FirstEventLeadInRadiusScreen
    {
      get
      {
        // Returns the stored text cut to DecimalAccuracy fraction digits: "2.5000" with
        // DecimalAccuracy 2 gives "2.50". This relies on the stored text having a '.' and enough
        // digits, which the four-decimal format used by the setter supplies.
        string[] tmpArray = _firstEventLeadInRadiusScreen.Split('.');
        return tmpArray[0] + "." + tmpArray[1].Substring(0, DecimalAccuracy);
      }

      set
      {
        value = HelperFunctions.CheckValueEmpty(value, "0.0000");
        char[] valueChars = value.ToCharArray();
        // A leading '=' marks an expression. The rest of the text is evaluated; result[0] equal to
        // 1 is treated as failure and result[1] as the value.
        if (valueChars[0] == '=')
        {
          double[] result = TextMathEval.Evaluate(value.Substring(1, valueChars.Length - 1));
          // On failure the setter shows a dialog, sets MainWindow.isNumberIssue and leaves the old
          // text and value unchanged.
          if (result[0]==1)
          {
            RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
            messageBox.ShowDialog();
            MainWindow.isNumberIssue = true;
            return;
          }
          _firstEventLeadInRadiusScreen = result[1].ToString();
          // The undo snapshot is taken before the numeric value is updated, so it stores the
          // previous radius. It is skipped while checking, while undoing, and while values are
          // loaded from code.
          if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
          {
            MainWindow.editor.SaveGroupState("FirstEventLeadInRadiusScreen", _firstEventLeadInRadius, UID);
          }
          if (!sentByOther)
          {
            FirstEventLeadInRadius = Convert.ToDouble(_firstEventLeadInRadiusScreen);
          }
          // Reformatting from the numeric value always leaves the stored text with four decimals;
          // for example, a typed "3" becomes "3.0000". When sentByOther is set, the numeric field
          // already holds the new value, so the text matches it.
          _firstEventLeadInRadiusScreen = string.Format("{0:0.0000}", _firstEventLeadInRadius);
          OnPropertyChanged("FirstEventLeadInRadiusScreen");
        }
        else
        {
          double result;
          // Non-numeric input shows a dialog, sets MainWindow.isNumberIssue, and keeps the
          // previous text and value.
          if (!double.TryParse(value, out result))
          {
            RYOMessageBox messageBox = new RYOMessageBox("The value for Lead-Out Radius must be a number.");
            messageBox.ShowDialog();
            MainWindow.isNumberIssue = true;
            return;
          }
          _firstEventLeadInRadiusScreen = value.Trim(' ');
          if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
          {
            MainWindow.editor.SaveGroupState("FirstEventLeadInRadiusScreen", _firstEventLeadInRadius, UID);
          }
          if (!sentByOther)
          {
            FirstEventLeadInRadius = Convert.ToDouble(_firstEventLeadInRadiusScreen);
          }
          _firstEventLeadInRadiusScreen = string.Format("{0:0.0000}", _firstEventLeadInRadius);
          OnPropertyChanged("FirstEventLeadInRadiusScreen");
        }
      }
    }

    /// <summary>
    /// Works the same way as FirstEventLeadInRadius, for the lead-out.
    /// </summary>
    public double LastEventLeadOutRadius
    {
      get { return _lastEventLeadOutRadius; }
      set
      {
        _lastEventLeadOutRadius = value;
        if (sentByOther)
        {
          LastEventLeadOutRadiusScreen = _lastEventLeadOutRadius.ToString();
        }
        OnPropertyChanged("LastEventLeadOutRadius");
      }
    }

    /// <summary>
    /// Follows the same rules as FirstEventLeadInRadiusScreen: expression handling, the undo
    /// snapshot of the old value, and four-decimal reformatting, applied to the lead-out radius.
    /// </summary>
    public string LastEventLeadOutRadiusScreen
    {
      get
      {
        string[] tmpArray = _lastEventLeadOutRadiusScreen.Split('.');
        return tmpArray[0] + "." + tmpArray[1].Substring(0, DecimalAccuracy);
      }

      set
      {
        value = HelperFunctions.CheckValueEmpty(value, "0.0000");
        char[] valueChars = value.ToCharArray();
        if (valueChars[0] == '=')
        {
          double[] result = TextMathEval.Evaluate(value.Substring(1, valueChars.Length - 1));
          if (result[0] == 1)
          {
            RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
            messageBox.ShowDialog();
            MainWindow.isNumberIssue = true;
            return;
          }
          _lastEventLeadOutRadiusScreen = result[1].ToString();
          if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
          {
            MainWindow.editor.SaveGroupState("LastEventLeadOutRadiusScreen", _lastEventLeadOutRadius, UID);
          }
          if (!sentByOther)
          {
            LastEventLeadOutRadius = Convert.ToDouble(_lastEventLeadOutRadiusScreen);
          }
          _lastEventLeadOutRadiusScreen = string.Format("{0:0.0000}", _lastEventLeadOutRadius);
          OnPropertyChanged("LastEventLeadOutRadiusScreen");
        }
        else
        {
          double result;
          if (!double.TryParse(value, out result))
          {
            RYOMessageBox messageBox = new RYOMessageBox("The value for Lead-Out Radius must be a number.");
            messageBox.ShowDialog();
            MainWindow.isNumberIssue = true;
            return;
          }
          _lastEventLeadOutRadiusScreen = value.Trim(' ');
          if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
          {
            MainWindow.editor.SaveGroupState("LastEventLeadOutRadiusScreen", _lastEventLeadOutRadius, UID);
          }
          if (!sentByOther)
          {
            LastEventLeadOutRadius = Convert.ToDouble(_lastEventLeadOutRadiusScreen);
          }
          _lastEventLeadOutRadiusScreen = string.Format("{0:0.0000}", _lastEventLeadOutRadius);
          OnPropertyChanged("LastEventLeadOutRadiusScreen");
        }
      }
    }

    public int LastSimpleEventIndex
    {
      get { return _lastSimpleEventIndex; }
      set
      {
        _lastSimpleEventIndex = value;
        OnPropertyChanged("LastSimpleEventIndex");
      }
    }

    /// <summary>
    /// Raises a change for both the value and its display string.
    /// </summary>
    public Constants.GroupApplications GroupApplication
    {
      get { return _groupApplication; }
      set
      {
        _groupApplication = value;
        OnPropertyChanged("GroupApplication");
        OnPropertyChanged("GroupApplicationScreen");
      }
    }

    public string GroupApplicationScreen
    {
      get
      {
        return Constants.ToFriendlyString(GroupApplication);
      }
    }

    public System.Windows.Visibility CutDirVis
    {
      get { return _cutDirVis; }
      set
      {
        _cutDirVis = value;
        OnPropertyChanged("CutDirVis");
      }
    }

    public System.Windows.Visibility KerfVis
    {
      get { return _kerfVis; }
      set
      {
        _kerfVis = value;
        OnPropertyChanged("KerfVis");
      }
    }

    /// <summary>
    /// The command is created on first read and reused afterwards; it runs only when
    /// CanExecuteCommand allows. The other commands below follow the same pattern.
    /// </summary>
    public ICommand FirstEventLeadInDirCommand
    {
      get
      {
        if (_firstEventLeadInDirCommand == null)
        {
          _firstEventLeadInDirCommand = new Commands.RelayCommand(param => FirstEventLeadInDirClick(), param => CanExecuteCommand());
        }
        return _firstEventLeadInDirCommand;
      }
    }

    /// <summary>
    /// Toggles between CW and CCW; any value other than CW becomes CW.
    /// </summary>
    private void FirstEventLeadInDirClick()
    {
      if (FirstEventLeadInDir == Constants.Direction.CW)
      {
        FirstEventLeadInDir = Constants.Direction.CCW;
      }
      else
      {
        FirstEventLeadInDir = Constants.Direction.CW;
      }
    }

    public ICommand FirstEventLeadInTypeCommand
    {
      get
      {
        if (_firstEventLeadInTypeCommand == null)
        {
          _firstEventLeadInTypeCommand = new Commands.RelayCommand(param => FirstEventLeadInTypeClick(), param => CanExecuteCommand());
        }
        return _firstEventLeadInTypeCommand;
      }
    }

    /// <summary>
    /// Cycles None, Arc, TangentLine, PerpLine, then back to None; any other value also returns to
    /// None. Only Arc uses the "Radius" label, because the same distance field is a radius for an
    /// arc and a length for the line types.
    /// </summary>
    private void FirstEventLeadInTypeClick()
    {
      if (FirstEventLeadInType == Constants.LeadType.None)
      {
        FirstEventLeadInType = Constants.LeadType.Arc;
        LeadInLabel = "Lead-In Radius";
      }
      else if (FirstEventLeadInType == Constants.LeadType.Arc)
      {
        FirstEventLeadInType = Constants.LeadType.TangentLine;
        LeadInLabel = "Lead-In Length";
      }
      else if (FirstEventLeadInType == Constants.LeadType.TangentLine)
      {
        FirstEventLeadInType = Constants.LeadType.PerpLine;
        LeadInLabel = "Lead-In Length";
      }
      else
      {
        FirstEventLeadInType = Constants.LeadType.None;
        LeadInLabel = "Lead-In Length";
      }
    }

    public ICommand LastEventLeadOutDirCommand
    {
      get
      {
        if (_lastEventLeadOutDirCommand == null)
        {
          _lastEventLeadOutDirCommand = new Commands.RelayCommand(param => LastEventLeadOutDirClick(), param => CanExecuteCommand());
        }
        return _lastEventLeadOutDirCommand;
      }
    }

    private void LastEventLeadOutDirClick()
    {
      if (LastEventLeadOutDir == Constants.Direction.CW)
      {
        LastEventLeadOutDir = Constants.Direction.CCW;
      }
      else
      {
        LastEventLeadOutDir = Constants.Direction.CW;
      }
    }

    public ICommand LastEventLeadOutTypeCommand
    {
      get
      {
        if (_lastEventLeadOutTypeCommand == null)
        {
          _lastEventLeadOutTypeCommand = new Commands.RelayCommand(param => LastEventLeadOutTypeClick(), param => CanExecuteCommand());
        }
        return _lastEventLeadOutTypeCommand;
      }
    }

    /// <summary>
    /// Uses the same cycle and labels as the lead-in type, for the lead-out.
    /// </summary>
    private void LastEventLeadOutTypeClick()
    {
      if (LastEventLeadOutType == Constants.LeadType.None)
      {
        LastEventLeadOutType = Constants.LeadType.Arc;
        LeadOutLabel = "Lead-Out Radius";
      }
      else if (LastEventLeadOutType == Constants.LeadType.Arc)
      {
        LastEventLeadOutType = Constants.LeadType.TangentLine;
        LeadOutLabel = "Lead-Out Length";
      }
      else if (LastEventLeadOutType == Constants.LeadType.TangentLine)
      {
        LastEventLeadOutType = Constants.LeadType.PerpLine;
        LeadOutLabel = "Lead-Out Length";
      }
      else
      {
        LastEventLeadOutType = Constants.LeadType.None;
        LeadOutLabel = "Lead-Out Length";
      }
    }

    public ICommand GroupApplicationCommand
    {
      get
      {
        if(_groupApplicationCommand == null)
        {
         _groupApplicationCommand = new Commands.RelayCommand(param => GroupApplicationClick(), param => CanExecuteCommand()); 
        }
        return _groupApplicationCommand;
      }
    }

    /// <summary>
    /// Cycles FirstLast, DXFSVGImport, Frames, All, then back to FirstLast; any other value goes to
    /// FirstLast. Each step loads that mode's visibilities and, except for All, its backup lead
    /// values.
    /// </summary>
    private void GroupApplicationClick()
    {
      if (GroupApplication == Constants.GroupApplications.FirstLast)
      {
        LoadDXFSVG();
      }
      else if(GroupApplication == Constants.GroupApplications.DXFSVGImport)
      {
        LoadFrames();
      }
      else if( GroupApplication == Constants.GroupApplications.Frames)
      {
        LoadAll();
      }
      else
      {
        LoadFirstLast();
      }
    }

    /// <summary>
    /// Restores the values read from the group's first and last Line or Arc. sentByOther is set
    /// around the assignments so the radius setters update their text without undo snapshots, and
    /// it is cleared afterwards so user edits are recorded again.
    /// </summary>
    private void LoadFirstLast()
    {
      GroupApplication = Constants.GroupApplications.FirstLast;
      CutDirVis = System.Windows.Visibility.Collapsed;
      KerfVis = System.Windows.Visibility.Visible;
      // Broadcasts "GroupKerf" through the shared messenger; of the four modes, only Frames sends
      // "GroupCut" instead.
      simpleMessenger.RaiseMessageValueChanged("GroupKerf");
      sentByOther = true;
      FirstEventLeadInDir = firstLeadInDir;
      FirstEventLeadInRadius = firstLeadInLength;
      FirstEventLeadInType = firstLeadInType;
      LastEventLeadOutDir = lastLeadOutDir;
      LastEventLeadOutRadius = lastLeadOutLength;
      LastEventLeadOutType = lastLeadOutType;
      sentByOther = false;
    }

    /// <summary>
    /// Loads the backup taken from the group's first Unmodifiable event, including its cut
    /// direction, and shows the cut-direction control.
    /// </summary>
    private void LoadDXFSVG()
    {
      GroupApplication = Constants.GroupApplications.DXFSVGImport;
      CutDirVis = System.Windows.Visibility.Visible;
      KerfVis = System.Windows.Visibility.Visible;
      simpleMessenger.RaiseMessageValueChanged("GroupKerf");
      sentByOther = true;
      FirstEventLeadInDir = dxfLeadInDir;
      FirstEventLeadInRadius = dxfLeadInLength;
      FirstEventLeadInType = dxfLeadInType;
      LastEventLeadOutDir = dxfLeadOutDir;
      LastEventLeadOutRadius = dxfLeadOutLength;
      LastEventLeadOutType = dxfLeadOutType;
      CutDir = dxfCutDir;
      sentByOther = false;
    }

    /// <summary>
    /// Changes only the mode, the visibilities and the message. The lead values stay as they were
    /// before the switch, which are the frame values when cycling in from Frames.
    /// </summary>
    private void LoadAll()
    {
      GroupApplication = Constants.GroupApplications.All;
      CutDirVis = System.Windows.Visibility.Visible;
      KerfVis = System.Windows.Visibility.Visible;
      simpleMessenger.RaiseMessageValueChanged("GroupKerf");
    }

    /// <summary>
    /// Loads the backup taken from the first Circ or Rect, including its cut direction, and hides
    /// the kerf control.
    /// </summary>
    private void LoadFrames()
    {
      GroupApplication = Constants.GroupApplications.Frames;
      CutDirVis = System.Windows.Visibility.Visible;
      KerfVis = System.Windows.Visibility.Collapsed;
      simpleMessenger.RaiseMessageValueChanged("GroupCut");
      sentByOther = true;
      FirstEventLeadInDir = frameLeadInDir;
      FirstEventLeadInRadius = frameLeadInLength;
      FirstEventLeadInType = frameLeadInType;
      LastEventLeadOutDir = frameLeadOutDir;
      LastEventLeadOutRadius = frameLeadOutLength;
      LastEventLeadOutType = frameLeadOutType;
      CutDir = frameCutDir;
      sentByOther = false;
    }

    /// <summary>
    /// Toggles the string between "CW" and "CCW"; any other value becomes "CW".
    /// </summary>
    public override void CutDirClick()
    {
      if (CutDir.Equals("CW"))
      {

        CutDir = "CCW";
      }
      else
      {
        CutDir = "CW";
      }
    }
    /// <summary>
    /// Applies the edited group to a new list built from data with ToList and returns that list.
    /// data[currEvent] must be the group entry this instance was built from, because the stored
    /// indices describe that group's layout.
    /// </summary>
    public List<Data> AddToGraph(List<Data> data, int currEvent)
    {
      List<Data> newData = data.ToList();
      newData[currEvent].GroupName = GroupName;
      newData[currEvent].KerfOff = KerfOff;
      newData[currEvent].GroupApplication = GroupApplication;
      // For a collapsed group, all the stored indices point into SubEvents.
      if (newData[currEvent].Collapsed)
      {
        newData[currEvent].SubEvents[GroupEndEventIndex].GroupName = GroupName;
        // Clears the leads from every Line and Arc first, so that after the writes below only the
        // chosen first and last events carry the group's leads.
        for (int i = 0; i < newData[currEvent].SubEvents.Count; i++)
        {
          if (newData[currEvent].SubEvents[i].Type == Data.Shape.Line ||
              newData[currEvent].SubEvents[i].Type == Data.Shape.Arc)
          {
            newData[currEvent].SubEvents[i].LeadInType = Constants.LeadType.None;
            newData[currEvent].SubEvents[i].LeadOutType = Constants.LeadType.None;
            newData[currEvent].SubEvents[i].LeadInDistance = 0;
            newData[currEvent].SubEvents[i].LeadOutDistance = 0;
          }
        }
        if (ApplyDXFSVGPresets)
        {
          int count = NumOfUnmodifeableEvents;
          for (int ind = 0; ind < newData[currEvent].SubEvents.Count; ind++)
          {
            if (newData[currEvent].SubEvents[ind].Type == Data.Shape.Unmodifiable)
            {
              newData[currEvent].SubEvents[ind].LeadInType = MainWindow.mainWindow.context.DXFLeadInType;
              newData[currEvent].SubEvents[ind].LeadInDir = MainWindow.mainWindow.context.DXFLeadInDir;
              newData[currEvent].SubEvents[ind].LeadInDistance = MainWindow.mainWindow.context.DXFLeadInLength;
              newData[currEvent].SubEvents[ind].LeadOutType = MainWindow.mainWindow.context.DXFLeadOutType;
              newData[currEvent].SubEvents[ind].LeadOutDir = MainWindow.mainWindow.context.DXFLeadOutDir;
              newData[currEvent].SubEvents[ind].LeadOutDistance = MainWindow.mainWindow.context.DXFLeadOutLength;
              if (MainWindow.mainWindow.context.DXFAutoAssignKerf)
              {
                Constants.Direction KerfDir;
                // Kerf direction follows nesting parity. An even StackLevel gets CCW when a sheet
                // is included and CW otherwise, and an odd level gets the opposite; for example,
                // level 1 without a sheet gives CCW.
                if (newData[currEvent].SubEvents[ind].StackLevel % 2 == 0)
                {
                  KerfDir = (MainWindow.mainWindow.Context.DXFSheetIncluded == true) ? Constants.Direction.CCW : Constants.Direction.CW;
                }
                else
                {
                  KerfDir = (MainWindow.mainWindow.Context.DXFSheetIncluded == true) ? Constants.Direction.CW : Constants.Direction.CCW;
                }
                // The event is reversed through the helper only when its direction actually
                // changes, and its CutDir is set first.
                if (KerfDir != newData[currEvent].SubEvents[ind].CutDir)
                {
                  newData[currEvent].SubEvents[ind].CutDir = KerfDir;
                  newData[currEvent].SubEvents[ind] = HelperFunctions.ReverseDirectionOfSubEvents(newData[currEvent].SubEvents[ind]);
                }
              }
              count--;
              // Placement is checked against all sub-events of the group, after the presets and
              // any reversal have been applied.
              newData[currEvent].SubEvents[ind] = HelperFunctions.FindSafeLeadPlacement(newData[currEvent].SubEvents[ind], newData[currEvent].SubEvents);

            }
          }
        }
        // In this branch the first and last leads are written after the DXF presets; in the
        // expanded branch they are written before them. Each event is replaced with the result of
        // CalculateLeadInOut once its lead fields are set.
        newData[currEvent].SubEvents[FirstEventWithLeadInIndex].LeadInType = FirstEventLeadInType;
        newData[currEvent].SubEvents[FirstEventWithLeadInIndex].LeadInDir = FirstEventLeadInDir;
        newData[currEvent].SubEvents[FirstEventWithLeadInIndex].LeadInDistance = FirstEventLeadInRadius;
        newData[currEvent].SubEvents[FirstEventWithLeadInIndex] = LeadInOut.CalculateLeadInOut(newData[currEvent].SubEvents[FirstEventWithLeadInIndex]);
        newData[currEvent].SubEvents[LastSimpleEventIndex].LeadOutType = LastEventLeadOutType;
        newData[currEvent].SubEvents[LastSimpleEventIndex].LeadOutDir = LastEventLeadOutDir;
        newData[currEvent].SubEvents[LastSimpleEventIndex].LeadOutDistance = LastEventLeadOutRadius;
        newData[currEvent].SubEvents[LastSimpleEventIndex] = LeadInOut.CalculateLeadInOut(newData[currEvent].SubEvents[LastSimpleEventIndex]);
      }
      else
      {
        // In an expanded group the indices point into the flat list. The loops run from the group
        // entry up to GroupEndEventIndex, not including it.
        newData[GroupEndEventIndex].GroupName = GroupName;
        for (int i = currEvent; i < GroupEndEventIndex; i++)
        {
          if (newData[i].Type == Data.Shape.Line ||
              newData[i].Type == Data.Shape.Arc)
          {
            newData[i].LeadInType = Constants.LeadType.None;
            newData[i].LeadOutType = Constants.LeadType.None;
            newData[i].LeadInDistance = 0;
            newData[i].LeadOutDistance = 0;
          }
        }
        newData[FirstEventWithLeadInIndex].LeadInType = FirstEventLeadInType;
        newData[FirstEventWithLeadInIndex].LeadInDir = FirstEventLeadInDir;
        newData[FirstEventWithLeadInIndex].LeadInDistance = FirstEventLeadInRadius;
        newData[FirstEventWithLeadInIndex] = LeadInOut.CalculateLeadInOut(newData[FirstEventWithLeadInIndex]);
        newData[LastSimpleEventIndex].LeadOutType = LastEventLeadOutType;
        newData[LastSimpleEventIndex].LeadOutDir = LastEventLeadOutDir;
        newData[LastSimpleEventIndex].LeadOutDistance = LastEventLeadOutRadius;
        newData[LastSimpleEventIndex] = LeadInOut.CalculateLeadInOut(newData[LastSimpleEventIndex]);
        if (ApplyDXFSVGPresets)
        {
          int count = NumOfUnmodifeableEvents;
          for (int ind = currEvent; ind < GroupEndEventIndex; ind++)
          {
            if (newData[ind].Type == Data.Shape.Unmodifiable)
            {
              newData[ind].LeadInType = MainWindow.mainWindow.context.DXFLeadInType;
              newData[ind].LeadInDir = MainWindow.mainWindow.context.DXFLeadInDir;
              newData[ind].LeadInDistance = MainWindow.mainWindow.context.DXFLeadInLength;
              newData[ind].LeadOutType = MainWindow.mainWindow.context.DXFLeadOutType;
              newData[ind].LeadOutDir = MainWindow.mainWindow.context.DXFLeadOutDir;
              newData[ind].LeadOutDistance = MainWindow.mainWindow.context.DXFLeadOutLength;
              if (MainWindow.mainWindow.context.DXFAutoAssignKerf)
              {
                Constants.Direction KerfDir;
                if (newData[ind].StackLevel % 2 == 0)
                {
                  KerfDir = (MainWindow.mainWindow.Context.DXFSheetIncluded == true) ? Constants.Direction.CCW : Constants.Direction.CW;
                }
                else
                {
                  KerfDir = (MainWindow.mainWindow.Context.DXFSheetIncluded == true) ? Constants.Direction.CW : Constants.Direction.CCW;
                }
                if (KerfDir != newData[ind].CutDir)
                {
                  newData[ind].CutDir = KerfDir;
                  newData[ind] = HelperFunctions.ReverseDirectionOfSubEvents(newData[ind]);
                }
              }
              count--;
              // Unlike the collapsed branch, placement here is checked against the whole event
              // list.
              newData[ind] = HelperFunctions.FindSafeLeadPlacement(newData[ind], newData);

            }
          }
        }
      }
      return newData;
    }

    /// <summary>
    /// Turns on the DXF presets for the next AddToGraph and asks the main window to redraw the
    /// preview. Focus then returns to the last focused element, if one is recorded.
    /// </summary>
    public void ApplyPresets()
    {
      ApplyDXFSVGPresets = true;
      MainWindow.mainWindow.PreviewGraph();
      App.LastFocusedElement?.Focus();
    }

    /// <summary>
    /// When a group reports "GroupLoaded" while this editor is in Frames mode, the handler re-sends
    /// the "GroupCut" message that LoadFrames sent.
    /// </summary>
    private void OnSimpleMessengerValueChanged(object sender, Commands.MessageValueChangedEventArgs e)
    {
      if (e.PropertyName.Equals("GroupLoaded"))
      {
        if (GroupApplication == Constants.GroupApplications.Frames)
        {
          simpleMessenger.RaiseMessageValueChanged("GroupCut");
        }
      }
    }
  }
}
