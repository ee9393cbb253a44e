/*
 * Defines the three task states as shared instances with numeric codes and translated display
 * names. SetupTaskStates fills a registry with them, and numeric codes are resolved through that
 * registry after any registered filters are applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxriNo.Core.Models.Enum;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.STM
{
    public class TaskState : TranslatableEnum
    {
        public string Value { get; private set; }
        public static Func<TaskState, bool> Filter;

        public static TaskState Failed   = new TaskState(0, "TaskStateFailed");
        public static TaskState Waiting  = new TaskState(1, "TaskStateWaiting");
        public static TaskState Running  = new TaskState(2, "TaskStateRunning");
        
        private static List<TaskState> _types = new List<TaskState>();
        
        private TaskState()
        {
        }             

        private TaskState(int numericValue, string stringValue)
        {
            NumericValue = numericValue;
            Value = stringValue;
            // The display name is translated once, when the static instances are first created.
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(stringValue);
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public static void SetupTaskStates()
        {
            RegisterTaskState(Failed);
            RegisterTaskState(Waiting);
            RegisterTaskState(Running);
        }

        public static void RegisterTaskState(TaskState type)
        {
            _types.Add(type);
        }

        public static IEnumerable<TaskState> GetTypes()
        {
            IEnumerable<TaskState> ret = _types;
            if (Filter != null)
            {
                // Each delegate in a multicast Filter is applied as its own Where, so a state is
                // returned only if every filter accepts it.
                foreach (var f in Filter.GetInvocationList())
                {
                    ret = ret.Where((Func<TaskState, bool>)f);
                }
            }
            return ret;
        }

        public static TaskState GetType(int numericValue)
        {
            // Returns null before SetupTaskStates has run, or when the code is unregistered or
            // filtered out.
            return GetTypes().FirstOrDefault(t => t.NumericValue == numericValue);
        }
    }
}
