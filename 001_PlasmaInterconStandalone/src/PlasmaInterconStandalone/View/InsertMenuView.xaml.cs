/*
 * Code-behind that only builds the insert menu from its XAML.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows.Controls;

  public partial class InsertMenuView : UserControl
  {
    public InsertMenuView()
    {
      this.InitializeComponent();
    }
  }
}
