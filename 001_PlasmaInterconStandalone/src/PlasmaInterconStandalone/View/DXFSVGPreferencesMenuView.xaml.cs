/*
 * Code-behind of the DXFSVGPreferencesMenuView control; its constructor only loads the XAML
 * layout.
 */
namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for DXFSVGPreferencesMenuView.xaml
    /// </summary>
    public partial class DXFSVGPreferencesMenuView : System.Windows.Controls.UserControl
    {
        public DXFSVGPreferencesMenuView()
        {
            InitializeComponent();
        }
    }
}
