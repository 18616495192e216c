/*
 * Code-behind that gives Circle1XScreen keyboard focus when the control loads and again whenever
 * the messenger carries "IntersectionArcArcFocus". This view does nothing with other message
 * names.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class IntersectionArcArcMenuView : UserControl
  {
    private SimpleMessenger simpleMessenger;
    public IntersectionArcArcMenuView()
    {
      this.InitializeComponent();

      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      // The focus call is placed in Loaded because an element that is not yet loaded and visible
      // in WPF cannot receive keyboard focus.
      this.Loaded += (sender, args) =>
      {
        this.Circle1XScreen.Focus();
        Keyboard.Focus(this.Circle1XScreen);
      };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      if (e.PropertyName == "IntersectionArcArcFocus")
      {
        this.Circle1XScreen.Focus();
        Keyboard.Focus(this.Circle1XScreen);
      }
    }
  }
}
