using System.Windows;

namespace PlasmaInterconStandalone
{
    public static class WindowUtilities
    {
        /// <summary>
        /// Brings a window (the main window, from the teach pendant) back to the front
        /// </summary>
        public static void ActivateWindow(Window window)
        {
            // Window.Activate alone does not restore a minimized window, so the state is set back
            // to Normal before activating.
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
        }
    }
}
