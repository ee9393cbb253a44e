using System;
using System.Windows.Input;

namespace IxriNo.DataWarehouse.Controller
{
    //https://stackoverflow.com/questions/5406890/enablecommands-in-mvvm

    /// <summary>
    /// Helper class to allow the use of commands in a ViewModel without the need to implement ICommand on each usage.
    /// </summary>
    /// <typeparam name="T">Method parameters type.</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="executeMethod">The execution logic.</param>
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="executeMethod">The execution logic.</param>
        /// <param name="canExecuteMethod">The execution status logic.</param>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Determines if the command can be executed.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        /// <returns>True if the command can be executed.</returns>
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled, whatever the parameter.
            if (this.canExecuteMethod == null)
            {
                return true;
            }

            // The parameter is cast to T. A parameter of another type throws InvalidCastException,
            // and a null parameter with a value-type T throws NullReferenceException.
            return this.canExecuteMethod((T)parameter);
        }

        /// <summary>
        /// Raised when the ability of the command to execute has changed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
            // own. Handlers are held weakly there.
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        public void Execute(object parameter)
        {
            // With a null executeMethod, Execute does nothing. Otherwise the same cast rule as in
            // CanExecute applies.
            if (this.executeMethod != null)
            {
                this.executeMethod((T)parameter);
            }
        }
    }
}
