/*
 * Callback contract called with a command and its post-processing arguments once it has executed.
 */
using System.Windows.Input;

namespace IxriNo.Visuals.Commands
{
    public interface ICommandPostProcessor
    {
        void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e);
    }
}
