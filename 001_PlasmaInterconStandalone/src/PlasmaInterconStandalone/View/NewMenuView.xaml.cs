/*
 * Code-behind for the new menu; its only job is putting keyboard focus in the name box once the
 * control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media.Effects;
using Point = System.Windows.Point;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for NewMenuView.xaml
    /// </summary>
    public partial class NewMenuView : System.Windows.Controls.UserControl
    {
        public NewMenuView()
        {
            InitializeComponent();

            // Runs on every load, so focus returns to the name box whenever the view re-enters the
            // visual tree.
            Loaded += (sender, args) => 
            { 
                NameBox.Focus();
                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)NameBox);
            };
        }

    }
}
