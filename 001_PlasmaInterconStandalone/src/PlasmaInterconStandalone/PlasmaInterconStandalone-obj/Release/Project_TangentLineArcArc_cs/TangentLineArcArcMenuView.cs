/*
 * Puts keyboard focus on the Circle1XScreen input of this menu, once when the control loads and
 * again whenever the messenger reports a change named TangentLineArcArcFocus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for TangentLineArcArcMenuView.xaml
    /// </summary>
    public partial class TangentLineArcArcMenuView : UserControl
    {
        private readonly SimpleMessenger simpleMessenger;

        public TangentLineArcArcMenuView()
        {
            // InitializeComponent creates the named controls, so it has to run before anything
            // below touches Circle1XScreen.
            InitializeComponent();

            simpleMessenger = SimpleMessenger.Instance;
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            // Focus is set on Loaded, not in the constructor, because the element has to be in the
            // visual tree before it can take keyboard focus.
            Loaded += (object sender, RoutedEventArgs args) =>
            {
                Circle1XScreen.Focus();
                Keyboard.Focus(Circle1XScreen);
            };
        }

        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            // The handler sees every messenger change, and only this exact, case-sensitive name
            // moves the focus.
            if (e.PropertyName == "TangentLineArcArcFocus")
            {
                Circle1XScreen.Focus();
                Keyboard.Focus(Circle1XScreen);
            }
        }
    }
}
