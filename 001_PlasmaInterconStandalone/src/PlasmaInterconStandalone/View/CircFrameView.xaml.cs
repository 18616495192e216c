/*
 * Focuses FrameTypeButton when the circular-frame view loads or a "CircFocus" message arrives, and
 * announces "CircLoaded" once loaded; marking messages decide which of two input screens holds the
 * "LastTab" Uid.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class CircFrameView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;

    public CircFrameView()
    {
      this.InitializeComponent();
      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      this.Loaded += (sender, args) =>
        {
          this.FrameTypeButton.Focus();
          Keyboard.Focus(this.FrameTypeButton);
          this.simpleMessenger.RaiseMessageValueChanged("CircLoaded");
        };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      if (e.PropertyName == "CircFocus")
      {
        this.FrameTypeButton.Focus();
        Keyboard.Focus(this.FrameTypeButton);
      }
      else if (e.PropertyName == "CircMarking")
      {
        // Only one of the two screens holds the "LastTab" Uid at a time: marking gives it to the Y
        // centre field, not marking gives it back to the overcut distance field.
        this.OverCutDistanceScreen.Uid = "";
        this.CircFrameCentPosYScreen.Uid = "LastTab";
      }
      else if (e.PropertyName == "CircNotMarking")
      {
        this.OverCutDistanceScreen.Uid = "LastTab";
        this.CircFrameCentPosYScreen.Uid = "";
      }
    }
  }
}
