/*
 * Code-behind that puts keyboard focus on CircleXScreen when the line-arc intersection menu loads,
 * and again whenever the messenger delivers "IntersectionLineArcFocus".
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class IntersectionLineArcMenuView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;

    public IntersectionLineArcMenuView()
    {
      this.InitializeComponent();
      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      this.Loaded += (sender, args) =>
        {
          this.CircleXScreen.Focus();
          Keyboard.Focus(this.CircleXScreen);
        };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      // The message name is compared with ordinary string equality, so it must match exactly,
      // including case; any other name leaves focus where it is.
      if (e.PropertyName == "IntersectionLineArcFocus")
      {
        this.CircleXScreen.Focus();
        Keyboard.Focus(this.CircleXScreen);
      }
    }
  }
}
