/*
 * Callback contract called with a command and its pre-processing arguments before it executes.
 */
using System.Windows.Input;

namespace IxriNo.Visuals.Commands
{
    public interface ICommandPreProcessor
    {
        void OnBeforeCommandExecuted(ICommand command, CommandPreProcessorArgs e);
    }
}
