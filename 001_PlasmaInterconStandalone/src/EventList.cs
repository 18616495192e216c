/*
 * Builds text commands for an event list and raises them through the shared SimpleMessenger
 * singleton. Each public method forms a body such as "ScrollTo_Top", and SendMessage adds a
 * machine-mode prefix before raising it.
 */
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone
{
    public static class EventList
    {
        public static void ScrollToVerticalOffset(double offset)
        {
            // The offset uses the current culture's default number formatting, so 120.5 becomes
            // "ScrollTo_120.5" in cultures that use a dot as the decimal separator.
            SendMessage("ScrollTo_" + offset.ToString());
        }
        public static void ScrollToBottom()
        {
            SendMessage("ScrollTo_Bottom");
        }
        public static void ScrollToTop()
        {
            SendMessage("ScrollTo_Top");
        }
        public static void SetVisibility(System.Windows.Visibility visibility)
        {
            string message = "Visibility_";
            if (visibility == System.Windows.Visibility.Visible) message += "Visible";
            else if (visibility == System.Windows.Visibility.Hidden) message += "Hidden";
            else if (visibility == System.Windows.Visibility.Collapsed) message += "Collapsed";

            SendMessage(message);
        }

        private static void SendMessage(string message)
        {
            SimpleMessenger Messenger = SimpleMessenger.Instance;
            // Only the first true flag counts, checked in order Plasma, Mill, Router, Lathe, so in
            // mill mode ScrollToTop sends "Mill_ScrollTo_Top". If no flag is set, the message goes
            // out with no prefix.
            if (MainWindow.IsPlasma) message = "Plasma_" + message;
            else if (MainWindow.IsMill) message = "Mill_" + message;
            else if (MainWindow.IsRouter) message = "Router_" + message;
            else if (MainWindow.IsLathe) message = "Lathe_" + message;
            Messenger.RaiseMessageValueChanged(message);
        }
    }
}
