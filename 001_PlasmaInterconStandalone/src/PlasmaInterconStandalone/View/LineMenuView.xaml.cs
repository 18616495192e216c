/*
 * Code-behind for the line menu. On load it focuses LineEndXScreen and then raises "LineLoaded".
 * "LineFocus" refocuses that field, while "LineRotaryAxis" and "NoLineRotaryAxis" move the
 * "LastTab" Uid between RotDecDegreesScreen and Kerf, so after either message exactly one of them
 * carries it.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class LineMenuView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;

    public LineMenuView()
    {
      this.InitializeComponent();
      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      this.Loaded += (sender, args) =>
        {
          this.LineEndXScreen.Focus();
          Keyboard.Focus(this.LineEndXScreen);
          // This is raised after focusing, so a listener already sees the field focused; because
          // Loaded can fire again when the control is re-added to a tree, the message can be
          // raised more than once.
          this.simpleMessenger.RaiseMessageValueChanged("LineLoaded");
        };
    }

    private void OnLineEndXUpdated(object sender, DataTransferEventArgs e)
    {
      // The message carries only its name, not the new value.
      this.simpleMessenger.RaiseMessageValueChanged("LineEndXScreenBindingChanged");
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      if (e.PropertyName == "LineFocus")
      {
        this.LineEndXScreen.Focus();
        Keyboard.Focus(this.LineEndXScreen);
      }
      else if (e.PropertyName == "LineRotaryAxis")
      {
        this.Kerf.Uid = "";
        this.RotDecDegreesScreen.Uid = "LastTab";
      }
      else if (e.PropertyName == "NoLineRotaryAxis")
      {
        this.Kerf.Uid = "LastTab";
        this.RotDecDegreesScreen.Uid = "";
      }
    }
  }
}
