/*
 * Code-behind that focuses GroupStart when the mirror menu loads, and whenever the messenger
 * delivers "MirrorFocus"; no other message changes this view.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class MirrorMenuView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;

    public MirrorMenuView()
    {
      this.InitializeComponent();
      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      this.Loaded += (sender, args) =>
        {
          this.GroupStart.Focus();
          Keyboard.Focus(this.GroupStart);
        };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      // The message name arrives in e.PropertyName and must match this string exactly, case
      // included.
      if (e.PropertyName == "MirrorFocus")
      {
        this.GroupStart.Focus();
        Keyboard.Focus(this.GroupStart);
      }
    }
  }
}
