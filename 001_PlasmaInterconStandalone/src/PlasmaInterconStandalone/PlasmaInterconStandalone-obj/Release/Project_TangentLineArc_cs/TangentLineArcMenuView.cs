/*
 * Puts keyboard focus on this menu's CircleXScreen input when the control loads, and again each
 * time the messenger raises a change named TangentLineArcFocus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for TangentLineArcMenuView.xaml
    /// </summary>
    public partial class TangentLineArcMenuView : UserControl
    {
        private readonly SimpleMessenger simpleMessenger;

        public TangentLineArcMenuView()
        {
            InitializeComponent();

            simpleMessenger = SimpleMessenger.Instance;
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            // WPF can raise Loaded more than once if the control is taken out of the visual tree
            // and put back, and each time the focus is set again.
            Loaded += (object sender, RoutedEventArgs args) =>
            {
                CircleXScreen.Focus();
                Keyboard.Focus(CircleXScreen);
            };
        }

        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            // Other names are ignored, so only a request meant for this menu moves focus.
            if (e.PropertyName == "TangentLineArcFocus")
            {
                CircleXScreen.Focus();
                Keyboard.Focus(CircleXScreen);
            }
        }
    }
}
