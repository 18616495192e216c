/*
 * Code-behind for the tangent arc-arc menu, which sets keyboard focus on Circle1XScreen after
 * loading and restores it there whenever "TangentArcArcFocus" arrives from the shared messenger.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media.Effects;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for TangentArcArcMenuView.xaml
    /// </summary>
    public partial class TangentArcArcMenuView : System.Windows.Controls.UserControl
    {
        readonly Commands.SimpleMessenger simpleMessenger;

        public TangentArcArcMenuView()
        {
            InitializeComponent();

            simpleMessenger = PlasmaInterconStandalone.Commands.SimpleMessenger.Instance;

            // Attached for the control's lifetime, so the handler sees all messenger traffic and
            // filters it by PropertyName.
            simpleMessenger.MessageValueChanged +=
                new EventHandler<Commands.MessageValueChangedEventArgs>(OnSimpleMessengerValueChanged);

            Loaded += (sender, args) =>
            {
                Circle1XScreen.Focus();
                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)Circle1XScreen);
            };
        }

        private void OnSimpleMessengerValueChanged(Object sender, Commands.MessageValueChangedEventArgs e)
        {
            // Compared with ==, so the name must match exactly, case included;
            // "TangentArcArcArcFocus" does not match here.
            if (e.PropertyName == "TangentArcArcFocus")
            {
                this.Circle1XScreen.Focus();

                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)this.Circle1XScreen);
            }
        }
    }
}
