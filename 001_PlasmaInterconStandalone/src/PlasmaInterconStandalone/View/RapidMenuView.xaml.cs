/*
 * Code-behind for the rapid menu: on load it focuses RapidEndXScreen and then announces
 * "RapidLoaded" through the shared messenger. Later messages refocus that field, or move the
 * "LastTab" Uid marker between the length and rotary-degrees fields on "RapidRotaryAxis" and
 * "NoRapidRotaryAxis".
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
    /// Interaction logic for RapidMenuView.xaml
    /// </summary>
    public partial class RapidMenuView : System.Windows.Controls.UserControl
    {
        readonly Commands.SimpleMessenger simpleMessenger;
        

        public RapidMenuView()
        {
            InitializeComponent();
            simpleMessenger = PlasmaInterconStandalone.Commands.SimpleMessenger.Instance;

            simpleMessenger.MessageValueChanged +=
                new EventHandler<Commands.MessageValueChangedEventArgs>(OnSimpleMessengerValueChanged);

            Loaded += (sender, args) =>
            {
                RapidEndXScreen.Focus();
                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)RapidEndXScreen);
                // Sent after focus is set so listeners react to a loaded, focused view; this
                // control also receives the message, but no branch here handles it.
                simpleMessenger.RaiseMessageValueChanged("RapidLoaded");
            };
        }

        private void OnSimpleMessengerValueChanged(Object sender, Commands.MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "RapidFocus")
            {
                this.RapidEndXScreen.Focus();

                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)this.RapidEndXScreen);
            }
            else if (e.PropertyName == "RapidRotaryAxis")
            {
                // After either rotary message exactly one of the two fields carries the "LastTab"
                // marker; the other is cleared to the empty string.
                RapidLengthScreen.Uid = "";
                RotDecDegreesScreen.Uid = "LastTab";
            }
            else if (e.PropertyName == "NoRapidRotaryAxis")
            {
                RapidLengthScreen.Uid = "LastTab";
                RotDecDegreesScreen.Uid = "";
            }
        }
    }
}
