/*
 * Base classes for controller actions. Each action keeps validation and execution error lists, an
 * error level and an execution behaviour (defaults Error and SkipErroneous), and subclasses
 * implement Validate and Execute. Generic layers add an item source and an extract result
 * collection, and ControllerActionError records a level, a log target, the item it concerns and a
 * message.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public abstract class BasicControllerAction : IControllerAction
    {
        private ErrorLevel _errorLevel = ErrorLevel.Error;
        private ExecutionBehaviour _executionBehaviour = ExecutionBehaviour.SkipErroneous;

        /// <summary>
        /// Both error lists are created once and exposed by reference, so callers clear or add to
        /// them in place instead of replacing them.
        /// </summary>
        private readonly List<ControllerActionError> _validationErrors = new List<ControllerActionError>();
        public List<ControllerActionError> ValidationErrors => _validationErrors;

        private readonly List<ControllerActionError> _executionErrors = new List<ControllerActionError>();
        public List<ControllerActionError> ExecutionErrors => _executionErrors;

        public ErrorLevel ErrorLevel { get => _errorLevel; set => _errorLevel = value; }
        public ExecutionBehaviour ExecutionBehaviour { get => _executionBehaviour; set => _executionBehaviour = value; }

        public abstract void Execute();
        public abstract void Validate();
    }

    public abstract class BasicControllerAction<T> : BasicControllerAction, IControllerAction<T>
    {
        public IEnumerable<T> ItemsSource { get; set; }
    }

    public abstract class BasicExtractControllerAction<T1, T2> : BasicControllerAction<T1>, IControllerExtractAction<T1, T2>
    {
        /// <summary>
        /// ResultSet is not initialised here and stays null until a caller or subclass assigns it.
        /// </summary>
        public ICollection<T2> ResultSet { get; set; }
    }

    public class ControllerActionError
    {
        public ControllerActionError(ErrorLevel errorLevel, LogTarget logTarget, object dataContext, string message)
        {
            LogTarget = logTarget;
            ErrorLevel = errorLevel;
            DataContext = dataContext;
            Message = message;
        }

        public ErrorLevel ErrorLevel { get; set; }
        public LogTarget LogTarget { get; set; }
        public object DataContext { get; set; }
        public string Message { get; set; }
    }
}
