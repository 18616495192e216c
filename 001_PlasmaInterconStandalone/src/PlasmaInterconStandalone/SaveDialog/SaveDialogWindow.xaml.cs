/*
 * Asks whether to save before the caller goes on with closing, loading or creating. The window
 * binds to the caller's view model and sets that model's SourceVerb, which is the same object the
 * caller holds. Each button stores a choice in Selection and closes the window. Selection starts
 * as Cancel, so closing the window without pressing a button reports Cancel.
 */
using System.Windows;
using PlasmaInterconStandalone.ViewModel;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.SaveDialog
{
    public partial class SaveDialogWindow : Window
    {
        private MainViewModel context;
        public Constants.SaveDiaButtonSelection Selection { get; set; }

        public SaveDialogWindow(ref MainViewModel passedContext, int mode)
        {
            InitializeComponent();
            context = passedContext;

            DataContext = context;

            Selection = Constants.SaveDiaButtonSelection.Cancel;
            // Mode 0 gives "closing", 1 gives "loading" and 2 gives "creating"; any other mode
            // leaves SourceVerb as it was.
            if (mode == 0)
                context.SourceVerb = "closing";
            else if (mode == 1)
                context.SourceVerb = "loading";
            else if (mode == 2)
                context.SourceVerb = "creating";
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Selection = Constants.SaveDiaButtonSelection.Save;
            this.Close();
        }

        private void Dont_Save_Click(object sender, RoutedEventArgs e)
        {
            Selection = Constants.SaveDiaButtonSelection.DontSave;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Selection = Constants.SaveDiaButtonSelection.Cancel;
            this.Close();
        }
    }
}
