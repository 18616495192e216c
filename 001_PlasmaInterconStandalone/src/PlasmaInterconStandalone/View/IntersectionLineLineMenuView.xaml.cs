/*
 * Code-behind that focuses Line1X1Screen when the line-line intersection menu loads, and again
 * whenever the messenger delivers "IntersectionLineLineFocus".
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class IntersectionLineLineMenuView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;
    public IntersectionLineLineMenuView()
    {
      this.InitializeComponent();

      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      this.Loaded += (sender, args) =>
        {
          // Focus() requests logical and keyboard focus, and the Keyboard.Focus call that follows
          // asks for keyboard focus directly on the same field.
          this.Line1X1Screen.Focus();
          Keyboard.Focus(this.Line1X1Screen);
        };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      if (e.PropertyName == "IntersectionLineLineFocus")
      {
        this.Line1X1Screen.Focus();
        Keyboard.Focus(this.Line1X1Screen);
      }
    }
  }
}
