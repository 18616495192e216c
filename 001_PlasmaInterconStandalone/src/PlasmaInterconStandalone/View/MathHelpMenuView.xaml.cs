/*
 * Code-behind that puts keyboard focus on TriangleRight when the math help menu loads, and again
 * whenever the messenger delivers "MathHelpFocus".
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class MathHelpMenuView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;

    public MathHelpMenuView()
    {
      this.InitializeComponent();
      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      // Focus is set in Loaded rather than after InitializeComponent, since a WPF element not yet
      // in a loaded, visible tree cannot take focus.
      this.Loaded += (sender, args) =>
        {
          this.TriangleRight.Focus();
          Keyboard.Focus(this.TriangleRight);
        };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      if (e.PropertyName == "MathHelpFocus")
      {
        this.TriangleRight.Focus();
        Keyboard.Focus(this.TriangleRight);
      }
    }
  }
}
