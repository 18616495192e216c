/*
 * Raises PropertyChanged for a named property so bound views refresh; with no subscribers the
 * null-conditional call does nothing.
 */
using System.ComponentModel;

namespace PlasmaInterconStandalone.ViewModel
{
    // The BaseViewModel contains PropertyChanged subscriber and notifier
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
