/*
 * Turns two delegates into a WPF command: Execute runs the action, CanExecute asks the predicate,
 * and WPF's CommandManager decides when bound controls ask again.
 */
using System;
using System.Windows.Input;

namespace PlasmaInterconStandalone.Commands
{
    /// <summary>
    /// A command that hands Execute and CanExecute to the view model's delegates
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            // Null is allowed here; CanExecute then always answers true.
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers go onto CommandManager.RequerySuggested, so controls ask CanExecute again
            // whenever WPF suggests a requery.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
