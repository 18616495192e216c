/*
 * Two triangle menus use the same focus pattern. Each one focuses its AXValueScreen input when it
 * loads and subscribes its own handler to the messenger. A change named TriangleOtherFocus
 * refocuses only the first menu, and TriangleRightFocus refocuses only the second. Both menus
 * receive every message and filter by exact name, so a shown menu does not take focus meant for
 * the other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for TriangleOtherMenuView.xaml
    /// </summary>
    public partial class TriangleOtherMenuView : UserControl
    {
        private readonly SimpleMessenger simpleMessenger;

        public TriangleOtherMenuView()
        {
            // Must come before the Loaded handler is attached, since that handler uses the
            // AXValueScreen control created here.
            InitializeComponent();

            simpleMessenger = SimpleMessenger.Instance;
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            // Keyboard focus can only be given once the element is part of a loaded visual tree.
            Loaded += (object sender, RoutedEventArgs args) =>
            {
                AXValueScreen.Focus();
                Keyboard.Focus(AXValueScreen);
            };
        }

        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            // Compared case-sensitively, and any other change name is ignored.
            if (e.PropertyName == "TriangleOtherFocus")
            {
                AXValueScreen.Focus();
                Keyboard.Focus(AXValueScreen);
            }
        }
    }


    /// <summary>
    /// Interaction logic for TriangleRightMenuView.xaml
    /// </summary>
    public partial class TriangleRightMenuView : UserControl
    {
        private readonly SimpleMessenger simpleMessenger;

        /// <summary>
        /// Built the same way as the menu above, with its own instance of the handler.
        /// </summary>
        public TriangleRightMenuView()
        {
            InitializeComponent();

            simpleMessenger = SimpleMessenger.Instance;
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            Loaded += (object sender, RoutedEventArgs args) =>
            {
                AXValueScreen.Focus();
                Keyboard.Focus(AXValueScreen);
            };
        }

        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            // The name differs from the other triangle menu, so each view answers only its own
            // request.
            if (e.PropertyName == "TriangleRightFocus")
            {
                AXValueScreen.Focus();
                Keyboard.Focus(AXValueScreen);
            }
        }
    }
}
