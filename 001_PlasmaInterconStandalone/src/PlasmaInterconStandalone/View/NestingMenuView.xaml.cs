/*
 * Code-behind for the nesting menu: it puts keyboard focus on the sheet length field when the
 * control loads and again when the shared messenger sends "NestFocus", and requests a redraw on
 * "NestRefresh".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media.Effects;
using static PlasmaInterconStandalone.ViewModel.MainViewModel;
using System.Drawing;
using netDxf;
using Point = System.Windows.Point;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for NestingMenuView.xaml
    /// </summary>
    public partial class NestingMenuView : System.Windows.Controls.UserControl
    {
        readonly Commands.SimpleMessenger simpleMessenger;
        public NestingMenuView()
        {
            InitializeComponent();

            simpleMessenger = PlasmaInterconStandalone.Commands.SimpleMessenger.Instance;

            // Subscribed for the control's lifetime; every message sent through the shared
            // messenger reaches this handler, which ignores names it does not test for.
            simpleMessenger.MessageValueChanged +=
                new EventHandler<Commands.MessageValueChangedEventArgs>(OnSimpleMessengerValueChanged);

            // Focus waits for Loaded because an element cannot take focus before it is in the
            // visual tree.
            Loaded += (sender, args) =>
            {
                SheetLengthScreen.Focus();
                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)SheetLengthScreen);
            };
        }

        private void OnSimpleMessengerValueChanged(Object sender, Commands.MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "NestFocus")
            {
                this.SheetLengthScreen.Focus();
                Keyboard.Focus(this.SheetLengthScreen);
            }

            if (e.PropertyName == "NestRefresh")
            {
                this.InvalidateVisual();
            }
        }


    }
}
