/*
 * Controls the scroll position and visibility of InstructionList through commands encoded in
 * messenger change names. It also forwards list, group and clipboard clicks to the matching
 * methods on MainWindow.mainWindow. A command is the text after the last underscore of the change
 * name, for example "Plasma_ScrollTo_Top" or "Plasma_Visibility_Hidden".
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.View.EventList
{
    /// <summary>
    /// Interaction logic for PlasmaEventList.xaml
    /// </summary>
    public partial class PlasmaEventList : UserControl
    {
        private SimpleMessenger simpleMessenger;

        public PlasmaEventList()
        {
            InitializeComponent();

            simpleMessenger = SimpleMessenger.Instance;
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;
        }

        /// <summary>
        /// Matching uses Contains, so the marker may appear anywhere in the name. A name that holds
        /// both markers is handled only as a scroll, because of the early return.
        /// </summary>
        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            if (e.PropertyName.Contains("Plasma_ScrollTo"))
            {

                ScrollTo(e.PropertyName);
                return;
            }

            if (e.PropertyName.Contains("Plasma_Visibility"))
            {

                SetVisibility(e.PropertyName);
            }
        }

        private void ScrollTo(string message)
        {
            // Takes the text after the last underscore. For example, "Plasma_ScrollTo_Bottom"
            // yields "Bottom", and a name that ends with "_" yields an empty string and does
            // nothing.
            string number = message.Split('_')[message.Split('_').Length - 1];
            if (string.IsNullOrEmpty(number))
            {
                return;
            }

            if (number == "Bottom")
            {
                InstructionList.ScrollToBottom();
                return;
            }

            if (number == "Top")
            {
                InstructionList.ScrollToTop();
                return;
            }

            double height = Convert.ToDouble(number);

            InstructionList.ScrollToVerticalOffset(height);
        }

        private void SetVisibility(string message)
        {
            // Uses the same last-underscore rule as ScrollTo. Only "Visible", "Hidden" and
            // "Collapsed", matched case-sensitively, change anything, and other words leave the
            // visibility as it is.
            string number = message.Split('_')[message.Split('_').Length - 1];
            if (string.IsNullOrEmpty(number))
            {
                return;
            }
            if (number == "Visible")
            {
                InstructionList.Visibility = Visibility.Visible;

                return;
            }

            if (number == "Hidden")
            {
                InstructionList.Visibility = Visibility.Hidden;
                return;
            }

            if (number == "Collapsed")
            {
                InstructionList.Visibility = Visibility.Collapsed;
                return;
            }
        }

        /// <summary>
        /// Each handler from here on passes the sender and arguments unchanged to the same-named
        /// method on MainWindow.mainWindow.
        /// </summary>
        private void Event_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Event_Click(sender, e);
        }

        private void Event_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            MainWindow.mainWindow.Event_DoubleClick(sender, e);
        }

        private void Collapse_Group_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Collapse_Group_Click(sender, e);
        }

        private void Expand_Group_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Expand_Group_Click(sender, e);
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Copy_Click(sender, e);
        }

        private void Cut_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Cut_Click(sender, e);
        }

        private void Paste_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Paste_Click(sender, e);
        }

        private void Group_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Group_Click(sender, e);
        }
    }
}
