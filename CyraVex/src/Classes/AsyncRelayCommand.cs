/*
 * Adapts an async delegate to WPF's ICommand so a bound control can start asynchronous work: the
 * public constructors pick one delegate shape, with or without the command parameter, plus an
 * optional guard, and Execute awaits whichever delegate was given.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CyraVex.Classes
{
    public class AsyncRelayCommand : ICommand
    {
        private readonly Func<object, Task> executeWithParam;
        private readonly Func<Task> executeWithoutParam;
        private readonly Func<bool> canExecute;

        public AsyncRelayCommand(Func<object, Task> execute)
            : this(execute, null, null)
        {
        }

        public AsyncRelayCommand(Func<Task> execute)
            : this(null, execute, null)
        {
        }

        public AsyncRelayCommand(Func<object, Task> execute, Func<bool> canExecute)
            : this(execute, null, canExecute)
        {
        }

        public AsyncRelayCommand(Func<Task> execute, Func<bool> canExecute)
            : this(null, execute, canExecute)
        {
        }

        /// <summary>
        /// Each public constructor passes one execute delegate and null for the other, which is how
        /// Execute tells the two shapes apart.
        /// </summary>
        private AsyncRelayCommand(Func<object, Task> execute, Func<Task> executeWithoutParam, Func<bool> canExecute)
        {
            this.executeWithParam = execute;
            this.executeWithoutParam = executeWithoutParam;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // With no guard supplied the command is always enabled.
            return canExecute == null || canExecute();
        }

        public async void Execute(object parameter)
        {
            if (executeWithParam != null)
            {
                await executeWithParam(parameter);
            }
            else if (executeWithoutParam != null)
            {
                await executeWithoutParam();
            }
        }
    }
}
