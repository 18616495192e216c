/*
 * Code-behind for the setup view that only builds the XAML-defined content; it sets no focus and
 * handles no messages.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media.Effects;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for SetupView.xaml
    /// </summary>
    public partial class SetupView : System.Windows.Controls.UserControl
    {

        public SetupView()
        {

            InitializeComponent();
            
        }



    }
}
