/*
 * Gives keyboard focus to the GroupName input when this menu loads, and again whenever the
 * messenger reports a change named UnmodifiableFocus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for UnmodifiableMenuView.xaml
    /// </summary>
    public partial class UnmodifiableMenuView : UserControl
    {
        private readonly SimpleMessenger simpleMessenger;

        public UnmodifiableMenuView()
        {
            InitializeComponent();

            simpleMessenger = SimpleMessenger.Instance;
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            // Loaded is used because focus cannot be set before the control is in the visual tree.
            Loaded += (object sender, RoutedEventArgs args) =>
            {
                GroupName.Focus();
                Keyboard.Focus(GroupName);
            };
        }

        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            // Only this exact, case-sensitive name triggers the refocus, and every other message
            // is ignored.
            if (e.PropertyName == "UnmodifiableFocus")
            {
                GroupName.Focus();
                Keyboard.Focus(GroupName);
            }
        }
    }
}
