using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class ControllerActionExecuter
    {
        public static T1 Execute<T1, T2>(IEnumerable<T2> itemsSource, ExecutionBehaviour executionBehaviour = ExecutionBehaviour.SkipAllOnError, ErrorLevel errorLevel = ErrorLevel.Error)
            where T1 : IControllerAction<T2>, new()
        {
            return Execute<T1, T2>(itemsSource, null, executionBehaviour, errorLevel);
        }

        public static T1 Execute<T1, T2>(T2 singleItem, ExecutionBehaviour executionBehaviour = ExecutionBehaviour.SkipAllOnError, ErrorLevel errorLevel = ErrorLevel.Error)
            where T1 : IControllerAction<T2>, new()
        {
            // Wraps the item in a one-element list so single and batch calls share one path.
            return Execute<T1, T2>(new List<T2> { singleItem }, null, executionBehaviour, errorLevel);
        }

        /// <summary>
        /// Order matters: the callback runs before ItemsSource and behaviour are set, so it can
        /// only prepare extra data, and it cannot override the behaviour or level passed here.
        /// Validate always runs before Execute, and any exception from either escapes to the
        /// caller.
        /// </summary>
        public static T1 Execute<T1, T2>(IEnumerable<T2> itemsSource, Action<T1> additionalActionData, ExecutionBehaviour executionBehaviour = ExecutionBehaviour.SkipAllOnError, ErrorLevel errorLevel = ErrorLevel.Error)
            where T1 : IControllerAction<T2>, new()
        {
            var act = new T1();

            additionalActionData?.Invoke(act);

            act.ItemsSource = itemsSource;
            act.ExecutionBehaviour = executionBehaviour;
            act.ErrorLevel = errorLevel;
            act.Validate();
            act.Execute();

            return act;
        }

        /// <summary>
        /// This default validation implementation can be used in all controller actions for validating
        /// </summary>
        /// <typeparam name="T">The equal ItemType for all validations that will be done with this action</typeparam>
        /// <param name="action"></param>
        public static void Validate<T>(IControllerAction<T> controllerAction, Action<T> action)
        {
            // Clearing first makes repeated validation of the same action start fresh. An
            // exception is stored with its item and the loop goes on, so every item is checked.
            controllerAction.ValidationErrors.Clear();
            foreach (var data in controllerAction.ItemsSource)
            {
                try
                {
                    action(data);
                }
                catch (Exception e)
                {
                    controllerAction.ValidationErrors.Add(new ControllerActionError(ErrorLevel.Exception, LogTarget.Log, data, e.Message));
                }
            }
        }

        /// <summary>
        /// This default execution handling can be used in all controller actions for executing
        /// </summary>
        /// <typeparam name="T">The equal ItemType for all executions that will be done with this action</typeparam>
        /// <param name="errorBehaviour">Defines what to do if any Controller Action Error occurred during the validation phase.</param>
        /// <param name="errorLevel">Defines what error level is seen as an error from the validation phase. Checked by Flags. The execution for a specific data context will be skipped if it produced a matching error. This parameter is ignored for ExecuteAll.</param>
        /// <param name="action"></param>
        public static void Execute<T>(IControllerAction<T> controllerAction, ExecutionBehaviour errorBehaviour, ErrorLevel errorLevel, Action<T> action)
        {
            // SkipAllOnError runs nothing if any validation error has a level contained in the
            // errorLevel flags. For example, errorLevel Error|Exception matches an Exception-level
            // error.
            controllerAction.ExecutionErrors.Clear();
            if (errorBehaviour == ExecutionBehaviour.SkipAllOnError && controllerAction.ValidationErrors.Any(ve => errorLevel.HasFlag(ve.ErrorLevel)))
                return; // Early return
            foreach (var data in controllerAction.ItemsSource)
            {
                // ExecuteAll and SkipAllOnError (after the check above) run every item.
                // SkipErroneous skips only items with a matching error, compared by Equals, so
                // value-equal items share their errors.
                if (errorBehaviour == ExecutionBehaviour.ExecuteAll || errorBehaviour == ExecutionBehaviour.SkipAllOnError || errorBehaviour == ExecutionBehaviour.SkipErroneous && !controllerAction.ValidationErrors.Any(ve => errorLevel.HasFlag(ve.ErrorLevel) && Equals(ve.DataContext, data)))
                {
                    try
                    {
                        action(data);

                    }
                    catch (Exception e)
                    {
                        // Execution exceptions are recorded per item and do not stop the remaining
                        // items.
                        controllerAction.ExecutionErrors.Add(new ControllerActionError(ErrorLevel.Exception, LogTarget.Log, data, e.Message));
                    }
                }
            }
        }
    }
}
