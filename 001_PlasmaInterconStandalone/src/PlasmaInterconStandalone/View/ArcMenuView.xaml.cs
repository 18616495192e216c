/*
 * Keeps keyboard focus on ArcTypeButton: once when the arc menu loads, and again whenever the
 * shared messenger carries an "ArcFocus" message.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class ArcMenuView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;

    public ArcMenuView()
    {
      this.InitializeComponent();
      this.simpleMessenger = SimpleMessenger.Instance;
      // The messenger is the shared instance, so this handler sees every message raised through it
      // and filters by name below.
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      this.Loaded += (sender, args) =>
        {
          this.ArcTypeButton.Focus();
          Keyboard.Focus(this.ArcTypeButton);
        };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      if (e.PropertyName == "ArcFocus")
      {
        this.ArcTypeButton.Focus();
        Keyboard.Focus(this.ArcTypeButton);
      }
    }
  }
}
