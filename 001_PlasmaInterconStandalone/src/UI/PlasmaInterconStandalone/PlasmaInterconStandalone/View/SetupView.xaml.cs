using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Keylok;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media.Effects;
using static PlasmaInterconStandalone.Work_Items.CNC_Controller;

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
