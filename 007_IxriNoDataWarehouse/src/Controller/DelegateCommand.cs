using System;
using System.Windows.Input;

namespace IxriNo.DataWarehouse.Controller
{
    //https://stackoverflow.com/questions/5406890/enablecommands-in-mvvm

    /// <summary>
    /// Helper class to allow the use of commands in a ViewModel without the need to implement ICommand on each usage.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;
        private readonly Func<bool> canExecuteMethod;

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="executeMethod">The execution logic.</param>
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="executeMethod">The execution logic.</param>
        /// <param name="canExecuteMethod">The execution status logic.</param>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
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
            // Without a predicate the command is always enabled.
            if (this.canExecuteMethod == null)
            {
                return true;
            }

            return this.canExecuteMethod();
        }

        /// <summary>
        /// Raised when the ability of the command to execute has changed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own
            // input events. This class offers no way to raise the event directly. RequerySuggested
            // holds handlers weakly, so subscribers must keep their own reference to the delegate.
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
            // With a null executeMethod, Execute does nothing while CanExecute can still report
            // true.
            if (this.executeMethod != null)
            {
                this.executeMethod();
            }
        }
    }
}
