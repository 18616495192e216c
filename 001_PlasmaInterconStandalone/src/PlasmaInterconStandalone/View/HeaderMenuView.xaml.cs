/*
 * Code-behind for the header menu that gives JobNameField keyboard focus each time the control
 * loads.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  public partial class HeaderMenuView : UserControl
  {
    public HeaderMenuView()
    {
      this.InitializeComponent();
      this.Loaded += (sender, args) =>
        {
          this.JobNameField.Focus();
          Keyboard.Focus(this.JobNameField);
        };
    }
  }
}
