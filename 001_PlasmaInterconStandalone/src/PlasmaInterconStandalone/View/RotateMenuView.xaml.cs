/*
 * Code-behind for the rotate menu; it puts keyboard focus on GroupStart when loaded and again on
 * each "RotateFocus" message from the shared messenger, ignoring every other message name.
 */
using System;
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
    /// Interaction logic for RotateMenuView.xaml
    /// </summary>
    public partial class RotateMenuView : System.Windows.Controls.UserControl
    {
        readonly Commands.SimpleMessenger simpleMessenger;

        public RotateMenuView()
        {
            InitializeComponent();
            simpleMessenger = PlasmaInterconStandalone.Commands.SimpleMessenger.Instance;

            // Because the messenger is a single shared instance, this handler receives every
            // message it raises and must filter by PropertyName.
            simpleMessenger.MessageValueChanged +=
                new EventHandler<Commands.MessageValueChangedEventArgs>(OnSimpleMessengerValueChanged);

            // Focusing inside Loaded works because the element is by then part of the visual tree.
            Loaded += (sender, args) =>
            {
                GroupStart.Focus();
                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)GroupStart);
            };
        }

        private void OnSimpleMessengerValueChanged(Object sender, Commands.MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "RotateFocus")
            {
                this.GroupStart.Focus();

                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)this.GroupStart);
            }
        }

    }
}
