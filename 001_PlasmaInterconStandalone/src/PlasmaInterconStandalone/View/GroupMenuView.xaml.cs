/*
 * Code-behind for the group menu. On load it puts the cursor in the group name box and raises
 * "GroupLoaded" through the messenger. After that it reacts to messenger strings: "GroupFocus"
 * refocuses the name box, and "GroupCut" and "GroupKerf" move the "LastTab" Uid between cutDir and
 * Kerf.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using PlasmaInterconStandalone.Commands;

  public partial class GroupMenuView : UserControl
  {
    private readonly SimpleMessenger simpleMessenger;

    public GroupMenuView()
    {
      this.InitializeComponent();
      this.simpleMessenger = SimpleMessenger.Instance;
      this.simpleMessenger.MessageValueChanged += this.OnSimpleMessengerValueChanged;

      this.Loaded += (sender, args) =>
      {
        // Focus waits for Loaded because a WPF element that is not yet in a loaded, visible tree
        // cannot take keyboard focus.
        this.GroupNameTextBox.Focus();
        Keyboard.Focus(this.GroupNameTextBox);
        this.simpleMessenger.RaiseMessageValueChanged("GroupLoaded");
      };
    }

    private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
    {
      if (e.PropertyName == "GroupFocus")
      {
        this.GroupNameTextBox.Focus();
        Keyboard.Focus(this.GroupNameTextBox);
      }
      else if (e.PropertyName == "GroupCut")
      {
        // After either message exactly one of Kerf and cutDir carries "LastTab"; any other string
        // leaves both Uids unchanged.
        this.Kerf.Uid = "";
        this.cutDir.Uid = "LastTab";
      }
      else if (e.PropertyName == "GroupKerf")
      {
        this.Kerf.Uid = "LastTab";
        this.cutDir.Uid = "";
      }
    }
  }
}
