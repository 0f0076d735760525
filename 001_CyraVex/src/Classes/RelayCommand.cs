using System;
using System.Windows.Input;

namespace CyraVex.Classes
{
    /// <summary>
    /// ICommand wrapper for a synchronous delegate, the counterpart of AsyncRelayCommand.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action<object> execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
