/*
 * Holds one scheduled task's definition and its task and scheduler parameters, reading and writing
 * them through stored procedures on the current data collection's database client. Load fetches
 * the definition and then the parameters, which are split into two lists by name prefix.
 * PrepareForExecution then instantiates the ITask and IScheduler named by TaskType and
 * SchedulerType and fills their properties from those lists. Store, Update and Delete order the
 * definition and parameter writes so that the parameters carry this task's Hashcode, and Update
 * finishes by rebuilding the runtime objects. The static reflection helpers match
 * marshaller-annotated public properties to parameters by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Models.STM
{
    [System.Diagnostics.DebuggerDisplay("{Name} {State.DisplayName}")]
    public class ScheduledTask : IStorable, ICloneable<ScheduledTask>
    {        
        /// <summary>
        /// A new task gets a fresh GUID in its 32-hex-digit "N" form as Hashcode, empty parameter
        /// lists and the Waiting state. DefinitionReadDataReader later overwrites the Hashcode with
        /// the stored one.
        /// </summary>
        public ScheduledTask()
        {
            Hashcode = Guid.NewGuid().ToString("N");
            TaskParameters = new List<Parameter>();
            SchedulerParameters = new List<Parameter>();
            RemovedParameters = new List<Parameter>();

            State = TaskState.Waiting;
        }	        

        public string Name { get; set; }

        public TaskState State { get; set; }

        /// <summary>
        /// UpdateState and UpdateDefinition send this value. StoreDefinition does not send it, and
        /// DefinitionReadDataReader does not read it back.
        /// </summary>
        public int? RunningSessionId { get; set; }

        private string _reason;
        /// <summary>
        /// Reading never returns the stored text: any non-empty reason shows as the one translated
        /// generic error message, and a missing reason gives an empty string.
        /// </summary>
        public string Reason
        {
            get
            {
                if (!string.IsNullOrEmpty(_reason))
                {
                    return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageGenericStm");
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The raw text is kept, and UpdateState and the store methods write back this raw
                // text rather than the getter's result.
                _reason = value;
            }
        }

        public bool IsEnabled { get; set; }

        public bool SkipNextExecutionCalculation { get; set; }

        public DateTime LatestExecution { get; set; }
        public DateTime NextExecution { get; set; }

        public String TaskType { get; set; }
        /// <summary>
        /// The display name comes from the translation collection with TaskType as the key.
        /// SchedulerName does the same for SchedulerType.
        /// </summary>
        public string TaskName 
        { 
            get 
            { 
                return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(TaskType); 
            } 
        }


        public String SchedulerType { get; set; } 
        public string SchedulerName 
        { 
            get 
            { 
                return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(SchedulerType); 
            } 
        }

        /// <summary>
        /// These runtime instances are built by PrepareForExecution and stay null after Load alone;
        /// IsBehaviourEnabled and ToString check for that.
        /// </summary>
        public IScheduler Scheduler { get; set; }
        public ITask Task { get; set; }

        public List<Parameter> TaskParameters { get; set; }
        public List<Parameter> SchedulerParameters { get; set; }
        /// <summary>
        /// Holds parameters taken out of the two lists. Update and Delete delete them, and Update
        /// then empties this list.
        /// </summary>
        public List<Parameter> RemovedParameters { get; set; }

        public Configuration Configuration => DataCollection.CurrentInstance.Configuration;

        

        /// <summary>
        /// The client is resolved from the current data collection on each access, so every
        /// database call uses whichever client is current at that moment.
        /// </summary>
        protected DatabaseApi.Adapter.Database _client => DataCollection.CurrentInstance.Client;
        
        public string Identification
        {
            get
            {
                // Returns "ScheduledTask" for every instance.
                return typeof(ScheduledTask).Name;
            }
        }
        public string Hashcode
        {
            get;
            set;
        }
        public bool IsStored
        {
            get;
            set;
        }
        public bool IsLoaded
        {
            get;
            set;
        }
        public bool HasChanged
        {
            get;
            set;
        }
        public bool IsDeleted
        {
            get;
            set;
        }

        public DateTime Created
        {
            get;
            set;
        }

        public DateTime Changed
        {
            get;
            set;
        }

        public string CreatedByHashcode { get; set; }  
        public string LastModifiedByHashcode { get; set; }

        /// <summary>
        /// Reads the definition row first and then the parameter rows, using the current Hashcode
        /// as the key for both.
        /// </summary>
        public void Load()
        {
            LoadDefinition();
            LoadParameters();
        }

        private void LoadDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                    "PUBLIC_STM_SCHEDULEDTASK_GET_DEFINITION_BY_HASHCODE",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                        // If several rows come back, each is applied in turn and the last row's
                        // values remain. With no row, the fields keep their previous values and
                        // IsLoaded is not set.
                        using (IDataReader reader = command.ExecuteReader())
                            while (reader.Read())
                            {
                                DefinitionReadDataReader(this, reader);
                            }
                    });
            }
            catch (Exception e)
            {
                // Failures are logged and rethrown, so callers still receive the original
                // exception.
                e.Log();
                throw;
            }
        }

        private void LoadParameters()
        {
            try
            {
                // The callback fills this list. The filtering below runs after the call returns
                // and sees only the rows added by then.
                var allParameters = new List<Parameter>();

                _client.QueueDbStoredProcCommand(
                    "PUBLIC_STM_SCHEDULEDTASKPARAMETER_GET_BY_SCHEDULEDTASKHASHCODE",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@scheduledTaskHashcode", Hashcode));
                        using (IDataReader reader = command.ExecuteReader())
                            while (reader.Read())
                            {
                                allParameters.Add(Parameter.DefinitionReadDataReader(reader));
                            }
                    });


                // Parameters are split by ObjectNamePrefix: an empty prefix marks task parameters
                // and "Scheduler." marks scheduler parameters. A parameter with any other prefix
                // ends up in neither list.
                TaskParameters = allParameters
                    .Where(param => param.ObjectNamePrefix == "")
                    .ToList();

                SchedulerParameters = allParameters
                    .Where(param => param.ObjectNamePrefix == "Scheduler.")
                    .ToList();
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        public void PrepareForExecution()
        {
            try
            {
                // The type names are looked up in the controller's maps of available types and
                // created through parameterless constructors. A failed lookup or construction is
                // logged and rethrown.
                Task = (ITask)Activator.CreateInstance(STMController.AvailableTaskTypes[TaskType]);
                // Only the task receives this Hashcode; no Hashcode is set on the scheduler here.
                Task.Hashcode = Hashcode;
                Scheduler = (IScheduler)Activator.CreateInstance(STMController.AvailableSchedulerTypes[SchedulerType]);

                // Properties are filled only after both instances exist, and a validation failure
                // in SetParameters propagates through the catch below.
                SetParameters(Task, TaskParameters);
                SetParameters(Scheduler, SchedulerParameters);
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }
        
        
        /// <summary>
        /// Fills an existing instance from the reader's current row, overwriting Hashcode too, and
        /// marks it stored and loaded. HasChanged and IsDeleted are left as they were.
        /// </summary>
        public static void DefinitionReadDataReader(ScheduledTask item, IDataReader reader)
        {
            item.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            item.Name =     ReaderConversion.ToString(reader, "Name");
            
            item.TaskType =         ReaderConversion.ToString(reader, "TaskType");
            item.SchedulerType =    ReaderConversion.ToString(reader, "SchedulerType");

            item.LatestExecution =  ReaderConversion.ToDateTime(reader, "LatestExecution");
            item.NextExecution =    ReaderConversion.ToDateTime(reader, "NextExecution");

            // A state number that is unregistered or filtered out yields null here.
            item.State = TaskState.GetType(ReaderConversion.ToInt32(reader, "TaskState"));
            item.Reason = ReaderConversion.ToString(reader, "Reason");

            item.IsEnabled = ReaderConversion.ToBool(reader, "Enabled");
            
            item.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            item.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            
            item.Created =          ReaderConversion.ToDateTime(reader, "DateCreated");
            item.Changed =          ReaderConversion.ToDateTime(reader, "DateChanged");

            item.IsStored =         true;
            item.IsLoaded =         true;            
        }

        /// <summary>
        /// Sends only the state, the running session id and the raw reason along with the Hashcode
        /// key; UpdateDefinition sends the full set.
        /// </summary>
        public void UpdateState()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                    "PUBLIC_STM_SCHEDULEDTASK_UPDATE_STATE",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                        command.Parameters.Add(_client.CreateParameter("@taskState", State.NumericValue));
                        command.Parameters.Add(_client.CreateParameter("@runningSessionId", RunningSessionId));
                        command.Parameters.Add(_client.CreateParameter("@reason", _reason));

                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Writes the definition before the parameters. Each parameter is first stamped with this
        /// task's Hashcode so that its stored row points to this task. RemovedParameters is not
        /// processed here.
        /// </summary>
        public void Store()
        {
            StoreDefinition();

            foreach (var task in TaskParameters)
            {
                task.ScheduledTaskHashcode = Hashcode;
            }

            foreach (var scheduler in SchedulerParameters)
            {
                scheduler.ScheduledTaskHashcode = Hashcode;
            }

            StoringHelper.StoreStorables(TaskParameters);
            StoringHelper.StoreStorables(SchedulerParameters);
        }

        /// <summary>
        /// Unlike UpdateDefinition, this sends the creator hashcode and no running session id.
        /// </summary>
        public void StoreDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                    "PUBLIC_STM_SCHEDULEDTASK_CREATE_DEFINITION",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_client.CreateParameter("@name", Name));
                        command.Parameters.Add(_client.CreateParameter("@taskType", TaskType));
                        command.Parameters.Add(_client.CreateParameter("@schedulerType", SchedulerType));
                        command.Parameters.Add(_client.CreateParameter("@nextExecution", NextExecution));
                        command.Parameters.Add(_client.CreateParameter("@latestExecution", LatestExecution));
                        command.Parameters.Add(_client.CreateParameter("@taskState", State.NumericValue));
                        command.Parameters.Add(_client.CreateParameter("@reason", _reason));
                        
                        command.Parameters.Add(_client.CreateParameter("@enabled", IsEnabled));

                        command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                        command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Writes the definition, then new and existing parameters, then deletes removed ones. It
        /// finally rebuilds Task and Scheduler so they match the saved data.
        /// </summary>
        public void Update()
        {
            UpdateDefinition();

            foreach (var taskParameter in TaskParameters)
            {
                taskParameter.ScheduledTaskHashcode = Hashcode;

                // Only parameters already in the database are flagged as changed; parameters not
                // yet stored keep their flags for StoreStorables above.
                if (taskParameter.IsStored)
                    taskParameter.HasChanged = true;
            }

            foreach (var schedulerParameter in SchedulerParameters)
            {
                schedulerParameter.ScheduledTaskHashcode = Hashcode;

                if (schedulerParameter.IsStored)
                    schedulerParameter.HasChanged = true;
            }

            StoringHelper.StoreStorables(TaskParameters);
            StoringHelper.StoreStorables(SchedulerParameters);

            StoringHelper.UpdateStorables(TaskParameters);
            StoringHelper.UpdateStorables(SchedulerParameters);

            StoringHelper.DeleteStorables(RemovedParameters);
            // Clearing the list stops the same removed parameters from being deleted again on a
            // later Update or Delete.
            RemovedParameters.Clear();

            // Re-creates Task and Scheduler from the saved type names and parameter values. A
            // failure here is thrown after the data has already been written.
            PrepareForExecution();
        }

        private void UpdateDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                    "PUBLIC_STM_SCHEDULEDTASK_UPDATE_DEFINITION",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                        
                        command.Parameters.Add(_client.CreateParameter("@name", Name));
                        command.Parameters.Add(_client.CreateParameter("@taskType", TaskType));
                        command.Parameters.Add(_client.CreateParameter("@schedulerType", SchedulerType));
                        command.Parameters.Add(_client.CreateParameter("@latestExecution", LatestExecution));
                        command.Parameters.Add(_client.CreateParameter("@nextExecution", NextExecution));
                        command.Parameters.Add(_client.CreateParameter("@taskState", State.NumericValue));
                        command.Parameters.Add(_client.CreateParameter("@runningSessionId", RunningSessionId));
                        command.Parameters.Add(_client.CreateParameter("@reason", _reason));

                        command.Parameters.Add(_client.CreateParameter("@enabled", IsEnabled));

                        command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Parameters, including removed ones, are deleted before the definition row whose Hashcode
        /// they carry.
        /// </summary>
        public void Delete()
        {
            StoringHelper.DeleteStorables(TaskParameters);
            StoringHelper.DeleteStorables(SchedulerParameters);
            StoringHelper.DeleteStorables(RemovedParameters);

            DeleteDefinition();
        }

        private void DeleteDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                    "PUBLIC_STM_SCHEDULEDTASK_DELETE",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Pair the PropertyInfo of an object with a matching PropertyMarshaller and stored Parameter value
        /// </summary>
        /// <param name="obj">The object whose properties will be matched</param>
        /// <param name="parameters">The parameter list that may contain matching values</param>
        /// <returns>a Context array of all PropertyInfos than could be matched with a marshaller and/or parameter</returns>
        public static Context[] GetParameterContexts(Object obj, IEnumerable<Parameter> parameters)
        {
            var contexts = new List<Context>();

            // Only public instance properties declared on the object's own type are considered;
            // inherited ones are ignored.
            foreach (var property in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                var context = new Context();
                context.Property = property;
                context.Parameter = parameters.FirstOrDefault(param => param.Name == property.Name);
                context.Marshaller = (PropertyMarshallerAttributeBase)property.GetCustomAttributes(typeof(PropertyMarshallerAttributeBase), false).FirstOrDefault();

                contexts.Add(context);

                // Each matched parameter is dropped from the remaining sequence by reference, so
                // it is neither matched nor appended again. With duplicate names, only the first
                // copy is matched.
                parameters = parameters.Where(param => param != context.Parameter);
            }

            if (parameters.Any())
            {
                // Parameters that matched no property become contexts with only Parameter set.
                contexts.AddRange(parameters.Select(p => new Context { Parameter = p }));
            }
                        
            // Example: with property A carrying a marshaller, property B carrying none, and
            // parameters A and X, the result is A (marshaller and parameter) and X (parameter
            // only). B is dropped.
            return contexts.Where(ctx => (ctx.Marshaller != null || ctx.Parameter != null)).ToArray();
        }

        /// <summary>
        /// Assigns each marshaller-annotated public property the converted value of the parameter
        /// with the same name. It throws on a missing mandatory value, a failed validation or an
        /// unassignable result type, and it logs parameter names that match no property.
        /// </summary>
        public static void SetParameters(Object obj, IEnumerable<Parameter> parameters)
        {
            // The query is lazy, so the unused-parameter check below evaluates it again.
            var contexts = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                .Select(property => new Context
                {
                    Property = property,
                    Parameter = parameters.FirstOrDefault(param => param.Name == property.Name),
                    Marshaller = (PropertyMarshallerAttributeBase)property.GetCustomAttributes(typeof(PropertyMarshallerAttributeBase), false).FirstOrDefault()
                });

            foreach (var ctx in contexts)
            {
                // Properties without a marshaller attribute are never set, even when a parameter
                // with their name exists.
                if (ctx.Marshaller != null)
                {
                    if (ctx.Parameter == null || ctx.Parameter.Value == null)
                    {
                        if (ctx.Marshaller.Mandatory)
                        {
                            throw new Exception(string.Format("cannot set {0} parameter: No parameter defined for mandatory property '{1}'",
                                obj.GetType().Name,
                                ctx.Property.Name));
                        }

                        // An optional property with no value keeps the value the object already
                        // holds.
                        continue;
                    }

                    // Validation runs on the raw string, so FromString only receives strings the
                    // marshaller accepted.
                    if (!ctx.Marshaller.Validate(ctx.Parameter.Value))
                    {
                        throw new Exception(string.Format("cannot set {0} parameter: Invalid parameter value: '{1}' for {2}.{3}",
                            obj.GetType().Name,
                            ctx.Parameter.Value,
                            obj.GetType().Name,
                            ctx.Property.Name));
                    }
                    object newVal = ctx.Marshaller.FromString(ctx.Parameter.Value);
                    // The converted value must be assignable to the property's type, because
                    // SetValue is called without further conversion.
                    if (!ctx.Property.PropertyType.IsAssignableFrom(newVal.GetType()))
                    {
                        throw new Exception(string.Format("cannot set {0} parameter: Invalid marshaller result type '{1}' for {2}.{3} (typeof {4})",
                            obj.GetType().Name,
                            newVal.GetType().Name,
                            obj.GetType().Name,
                            ctx.Property.Name,
                            ctx.Property.PropertyType.Name));
                    }
                    ctx.Property.SetValue(obj, newVal);
                }
            }

            // A parameter counts as unused only when no declared public property has its name. A
            // parameter naming a property without a marshaller is neither set nor reported.
            var unusedParameters = parameters.Where(param => !contexts.Any(ctx => param.Name == ctx.Property.Name));
            if (unusedParameters.Count() > 0)
            {
                // Unused names are recorded in an ExceptionLog under the configured log path and
                // do not stop the call.
                new ExceptionLog(
                   string.Format("{0}: unused parameters: {1}",
                       obj.ToString(),
                       string.Join(", ", unusedParameters.Select(u => u.Name))),
                    DataCollection.CurrentInstance.Configuration.LogPath);
            }

            // OnScheduled runs last, after every property has been assigned.
            if (obj is IScheduledTaskCallbacks)
                (obj as IScheduledTaskCallbacks).OnScheduled();
        }

        /// <summary>
        /// Checks if a specific behaviour flag is set
        /// </summary>
        /// <param name="behaviour">the behaviour flag to check</param>
        public bool IsBehaviourEnabled(FailureBehavior behaviour)
        {
            // A task that was never prepared is first loaded from the database and instantiated,
            // so this check may hit the database and throw.
            if (Task == null)
            {
                Load();
                PrepareForExecution();
            }

            // Returns true only when every bit of behaviour is set. With task flags 5 (bits 1 and
            // 4), asking for 4 gives true and asking for 6 gives false; a zero flag always gives
            // true.
            return ((Task.FailureBehavior & behaviour) == behaviour);
        }
        
        public override string ToString()
        {
            string taskStr = "(null)";
            if (Task != null) taskStr = Task.GetType().Name;

            string stateStr = "(null)";
            if (State != null) stateStr = State.DisplayName;

            // Uses the Reason getter, so the text shows the translated generic message rather than
            // the stored reason.
            return string.Format("{0} '{1}' {2}: '{3}'",
                taskStr,
                Name,
                stateStr,
                Reason);
        }

        /// <summary>
        /// Copies the name and type names and shares the same Task and Scheduler instances. It adds
        /// fresh copies of each parameter to the clone's lists, pointed at the clone's Hashcode.
        /// State, execution times, the enabled flag and removed parameters are not copied.
        /// </summary>
        public void Clone(ref ScheduledTask clonedObject)
        {
            clonedObject.Name = Name;
            
            clonedObject.Scheduler = Scheduler;
            clonedObject.SchedulerType = SchedulerType;
            clonedObject.Task = Task;
            clonedObject.TaskType = TaskType;

            foreach (var schedulerParameter in SchedulerParameters)
            {
                // The copy keeps the original prefix, which LoadParameters uses to sort it back
                // into the right list.
                var param = new Parameter(schedulerParameter.ObjectNamePrefix);
                param.DisplayName = schedulerParameter.DisplayName;
                param.Name = schedulerParameter.Name;
                param.Value = schedulerParameter.Value;
                param.ScheduledTaskHashcode = clonedObject.Hashcode;
                clonedObject.SchedulerParameters.Add(param);
            }

            foreach (var taskParameter in TaskParameters)
            {
                var param = new Parameter(taskParameter.ObjectNamePrefix);
                param.DisplayName = taskParameter.DisplayName;
                param.Name = taskParameter.Name;
                param.Value = taskParameter.Value;
                param.ScheduledTaskHashcode = clonedObject.Hashcode;
                clonedObject.TaskParameters.Add(param);
            }
        }
    }
}
