/*
 * Code-behind for the rectangular frame menu: after loading it focuses the frame type button and
 * sends "RectLoaded" through the shared messenger. Incoming "RectFocus" refocuses that button,
 * while "RectMarking" and "RectNotMarking" move the "LastTab" Uid marker between the overcut
 * distance and frame width fields.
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
    /// Interaction logic for RecFrameView.xaml
    /// </summary>
    public partial class RecFrameView : System.Windows.Controls.UserControl
    {
        readonly Commands.SimpleMessenger simpleMessenger;

        public RecFrameView()
        {
            InitializeComponent();
            simpleMessenger = PlasmaInterconStandalone.Commands.SimpleMessenger.Instance;

            simpleMessenger.MessageValueChanged +=
                new EventHandler<Commands.MessageValueChangedEventArgs>(OnSimpleMessengerValueChanged);

            Loaded += (sender, args) =>
            {
                FrameTypeButton.Focus();
                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)FrameTypeButton);
                // Raised only after focus is in place; the view hears its own message too but has
                // no branch for it.
                simpleMessenger.RaiseMessageValueChanged("RectLoaded");
            };
        }

        private void OnSimpleMessengerValueChanged(Object sender, Commands.MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "RectFocus")
            {
                this.FrameTypeButton.Focus();

                // Ensure keyboard focus is set
                Keyboard.Focus((System.Windows.UIElement)this.FrameTypeButton);
            }

            // A separate if from the focus test above; since a message has one name, at most one
            // branch in this method runs.
            if (e.PropertyName == "RectMarking")
            {
                OverCutDistanceScreen.Uid = "";
                RecFrameWidthScreen.Uid = "LastTab";
            }
            else if (e.PropertyName == "RectNotMarking")
            {
                OverCutDistanceScreen.Uid = "LastTab";
                RecFrameWidthScreen.Uid = "";
            }
        }
    }
}
