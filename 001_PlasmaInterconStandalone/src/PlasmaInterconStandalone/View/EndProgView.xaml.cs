/*
 * Code-behind of EndProgView; its constructor only loads the XAML.
 */
namespace PlasmaInterconStandalone.View
{
  using System.Windows.Controls;

  public partial class EndProgView : UserControl
  {
    public EndProgView()
    {
      this.InitializeComponent();
    }
  }
}
