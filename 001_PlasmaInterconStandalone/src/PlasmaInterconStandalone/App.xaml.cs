using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace PlasmaInterconStandalone
{
    public partial class App : Application
    {
        // the main window's element that had the keyboard focus last: the menus read its Name,
        // help, Math Help and teach mode give the focus back to it
        public static IInputElement LastFocusedElement { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            // numbers are read and written with a dot whatever the culture: the screens split on it, the posted G-code and the imports expect it
            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            // Only the number format is swapped for the invariant one, so decimals use a dot while
            // the other culture settings stay the user's.
            culture.NumberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            CultureInfo.DefaultThreadCurrentCulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            // The class handler sees focus changes in every window; OnGotKeyboardFocus keeps only
            // elements inside MainWindow, so focus in another window never becomes the element
            // focus returns to.
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.GotKeyboardFocusEvent,
                new KeyboardFocusChangedEventHandler(OnGotKeyboardFocus));
            base.OnStartup(e);
            new MainWindow().Show();
        }

        private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus is DependencyObject focused && Window.GetWindow(focused) is MainWindow)
            {
                LastFocusedElement = e.NewFocus;
            }
        }
    }
}
