/*
 * Code-behind of GroupEndView; its constructor only loads the XAML.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows.Controls;

  public partial class GroupEndView : UserControl
  {
    public GroupEndView()
    {
      this.InitializeComponent();
    }
  }
}
