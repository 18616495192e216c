using System.Windows.Controls;

namespace PlasmaInterconStandalone.View
{
    /// <summary>
    /// Interaction logic for SkipListInfo.xaml
    /// </summary>
    public partial class SkipListInfo : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements exist only after it has run.
        /// </summary>
        public SkipListInfo()
        {
            InitializeComponent();
        }
    }
}
