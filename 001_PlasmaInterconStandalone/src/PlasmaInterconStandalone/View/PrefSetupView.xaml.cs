/*
 * Code-behind for the preference setup screen that focuses CommentGenVal after loading; without a
 * messenger subscription nothing refocuses it later.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media.Effects;
using System.Drawing;
using netDxf;
using Point = System.Windows.Point;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for PrefSetupView.xaml
    /// </summary>
    public partial class PrefSetupView : System.Windows.Controls.UserControl
    {
        public PrefSetupView()
        {

            InitializeComponent();

            // Deferred to Loaded since focus cannot be given before the control is in the visual
            // tree.
            Loaded += (sender, args) => 
            {
                CommentGenVal.Focus();
                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)CommentGenVal);
            };
        }


    }
}
