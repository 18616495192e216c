using System.Windows;

namespace PlasmaInterconStandalone.MessageBox
{
    /// <summary>
    /// The program's own modal message box
    /// </summary>
    public partial class RYOMessageBox : Window
    {
        // the buttons the box shows: every caller asks for OK
        public enum MessageType
        {
            Ok
        }

        public RYOMessageBox(string message) : this(message, MessageType.Ok)
        {
        }

        public RYOMessageBox(string message, MessageType type)
        {
            InitializeComponent();
            MessageText.Text = message;
            if (MainWindow.mainWindow != null && MainWindow.mainWindow.IsLoaded)
            {
                Owner = MainWindow.mainWindow;
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
