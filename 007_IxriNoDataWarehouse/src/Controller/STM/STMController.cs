/*
 * Runs stored scheduled tasks on a timer, one at a time per tick, and sends their error mails.
 * Every five seconds the timer handler reads all tasks from the database and picks the first due
 * one that its registered task type lets run. It then locks the task in the sync log, marks it
 * Running under this session, runs it, and writes history. Finally it releases the lock and queues
 * the task for storing. Task types must be registered by full name before the timer can run them,
 * and FailAbanonedTasks recovers tasks left Running by sessions that are gone.
 */
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using MailKit.Net.Smtp;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace IxriNo.DataWarehouse.Controller.STM
{
    public static class STMController
    {
        /// <summary>
        /// Tasks currently inside RunTask in this process; FailAbanonedTasks compares against it by
        /// Hashcode to tell a task that only claims this session from one really running here.
        /// </summary>
        private static List<ScheduledTask> _runningTasks = new List<ScheduledTask>();
        /// <summary>
        /// Polling period of the timer; StartTimer multiplies it by 1000, so the timer fires every
        /// 5000 ms.
        /// </summary>
        public const int TRIGGER_INTERVAL_SECONDS = 5;

        /// <summary>
        /// Created when the class is first touched, so DataCollection.CurrentInstance must already
        /// be set by then; the same DAO holds and releases every task lock.
        /// </summary>
        private static SynchronizingLogDataAccessObject _syncLogDao = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);

        public static event EventHandler<SheduledTaskEventArgs> TaskStarting;
        public static event EventHandler<SheduledTaskEventArgs> TaskFinished;
        public static event EventHandler<SheduledTaskEventArgs> TaskAbandoned;

        /// <summary>
        /// Keyed by Type.FullName; a ScheduledTask's TaskType string is looked up here, and
        /// registering the same type twice makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, Type> AvailableTaskTypes { get; private set; } = new Dictionary<string, Type>();
        public static Dictionary<string, Type> AvailableSchedulerTypes { get; private set; } = new Dictionary<string, Type>();

        private static System.Timers.Timer _signal;

        /// <summary>
        /// Starts polling only if background activity is enabled and the current user holds the
        /// EXECUTE right on ScheduledTask; otherwise no timer exists and nothing runs
        /// automatically.
        /// </summary>
        public static void StartTimer()
        {
            if (DataCollection.CurrentInstance.Configuration.StmBackgroundActivityIsEnabled == true && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "EXECUTE"))
            {
                // System.Timers.Timer raises Elapsed on thread-pool threads and keeps firing while
                // a handler is still busy, so ticks can overlap; the sync-log lock and Running
                // state are what keep a task from being run twice.
                _signal = new System.Timers.Timer(TRIGGER_INTERVAL_SECONDS * 1000);
                _signal.Elapsed += _signal_Elapsed;
                _signal.Start();
                ExceptionLog.Log("Automatisches Ausführen geplanter Aufgaben gestartet.");
            }
        }

        /// <summary>
        /// Throws before adding if the type does not implement ITask, so every registered type can
        /// later be cast to ITask.
        /// </summary>
        public static void RegisterTaskType(Type iTaskType)
        {
            if (!typeof(ITask).IsAssignableFrom(iTaskType))
            {
                throw new Exception(String.Format("Cannot register {0} as ITask", iTaskType.FullName));
            }
            AvailableTaskTypes.Add(iTaskType.FullName, iTaskType);
        }

        public static void RegisterSchedulerType(Type iSchedulerType)
        {
            if (!typeof(IScheduler).IsAssignableFrom(iSchedulerType))
            {
                throw new Exception(String.Format("Cannot register {0} as IScheduler", iSchedulerType.FullName));
            }
            AvailableSchedulerTypes.Add(iSchedulerType.FullName, iSchedulerType);
        }

        /// <summary>
        /// Returns at once; RunTask runs on a thread-pool thread, and anything escaping it is
        /// logged there instead of reaching the caller.
        /// </summary>
        public static void RunTaskBackground(object sender, ScheduledTask task)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    RunTask(sender, task);
                }
                catch (Exception ex)
                {
                    ex.Log(null);
                }
            });
        }

        #region private

        /// <summary>
        /// Each tick re-checks the enable flag and user right, so turning background activity off
        /// stops new runs without stopping the timer.
        /// </summary>
        private static void _signal_Elapsed(object sender, ElapsedEventArgs evnt)
        {
            try
            {
                if (DataCollection.CurrentInstance.Configuration.StmBackgroundActivityIsEnabled == true && InitialLoading.AllLoaded && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "EXECUTE"))
                {
                    // A task is due when enabled and its NextExecution lies before the database
                    // server's time; with server time 10:00, a task due 09:59 qualifies and one
                    // due 10:00 does not.
                    IEnumerable<ScheduledTask> openTasks = STMController.GetAllTasks().Where(task => task.IsEnabled && (task.NextExecution < SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance)));
                    ScheduledTask taskToRun = null;
                    foreach (ScheduledTask task in openTasks)
                    {
                        Type taskTypeToRun;
                        // An unregistered TaskType is skipped, so the other due tasks can still
                        // run.
                        if (!AvailableTaskTypes.TryGetValue(task.TaskType, out taskTypeToRun))
                        {
                            continue;
                        }
                        var taskObj = Activator.CreateInstance(taskTypeToRun) as ITask;
                        // A Waiting task is chosen unless its type implements ITaskCanExecute and
                        // refuses; a refused task is skipped, and the loop tries the next due
                        // task.
                        if (task.State == TaskState.Waiting)
                        {
                            if (taskObj is ITaskCanExecute && !(taskObj as ITaskCanExecute).CanExecute())
                            {
                                continue;
                            }
                            taskToRun = task;
                            break;
                        }
                        // A task not in Waiting state, such as Running or Failed, is picked only
                        // when its type uses RestartWhileRunning; other failed tasks stay failed
                        // until changed elsewhere.
                        if (taskObj != null && taskObj.FailureBehavior == FailureBehavior.RestartWhileRunning)
                        {
                            taskToRun = task;
                            break;
                        }
                    }
                    // At most one task is run per tick, synchronously on the timer thread.
                    if (taskToRun != null)
                    {
                        RunTask(sender, taskToRun);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// tthrow stays true until WorkflowLockOrThrow has taken the lock; while it is true,
        /// failures are only logged, and neither state nor history nor lock release is touched.
        /// </summary>
        private static void RunTask(Object sender, ScheduledTask scheduledTask)
        {
            bool tthrow = true;
            try
            {
                // Returns false once the lock is held; it either throws or returns true when
                // another process already runs the task, and in both cases nothing below runs.
                tthrow = WorkflowLockOrThrow(scheduledTask);
                if (!tthrow)
                {
                    // Can throw after the lock is taken; such a failure goes through the failure
                    // handling below, and finally still releases the lock.
                    WorkflowPrepareStateOrThrow(scheduledTask);

                    OnTaskRunStarting(sender, scheduledTask);

                    _runningTasks.Add(scheduledTask);

                    // For RestartWhileRunning the next execution is computed and stored before the
                    // run; SkipNextExecutionCalculation keeps WorkflowRescheduleWaiting from
                    // replacing it afterwards, so a long run does not push the schedule back.
                    if (scheduledTask.Task.FailureBehavior == FailureBehavior.RestartWhileRunning)
                    {
                        scheduledTask.NextExecution = scheduledTask.Scheduler.NextExecution(SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance));
                        scheduledTask.SkipNextExecutionCalculation = true;
                        scheduledTask.HasChanged = true;
                        StoringProcessor.HandleStorable(scheduledTask);
                    }

                    // Runs synchronously; its exceptions reach the catch below with tthrow false.
                    scheduledTask.Task.Run();


                    WorkflowRescheduleWaiting(scheduledTask);
                }
            }
            catch (Exception ex)
            {
                // The lock was never taken, so this run owns nothing to reset or release.
                if (tthrow)
                {
                    ex.Log(null);
                    return;
                }
                // With SetStateFailed the task stays Failed with the message as Reason, and
                // NextExecution is kept; otherwise it is rescheduled as Waiting just as after a
                // success.
                if (scheduledTask.IsBehaviourEnabled(FailureBehavior.SetStateFailed))
                {
                    scheduledTask.RunningSessionId = null;
                    scheduledTask.State = TaskState.Failed;
                    scheduledTask.Reason = ex.Message;
                }
                else
                {
                    WorkflowRescheduleWaiting(scheduledTask);
                }

                ex.Log(null);

                if (scheduledTask.IsBehaviourEnabled(FailureBehavior.SendEmail))
                {
                    WorkflowSendErrorMail(scheduledTask, ex);
                }

            }
            finally
            {
                // Runs for success and failure alike once the lock was held: the task leaves the
                // running list, an executed-history entry is written, and the sync-log lock is
                // released.
                if (!tthrow)
                {
                    if (_runningTasks.Contains(scheduledTask))
                    {
                        _runningTasks.Remove(scheduledTask);
                    }

                    HistoryHandlerController.CreateHistoryExecuted(DataCollection.CurrentInstance, HistoryParticipatorType.ScheduledTask, scheduledTask);

                    _syncLogDao.ReleaseObject(scheduledTask);
                }
            }
            // Only reached when the catch block itself did not throw; the changed task goes onto
            // the storables queue and the finished event fires.
            if (!tthrow)
            {
                scheduledTask.HasChanged = true;
                DataCollection.CurrentInstance.Storables.Enqueue(scheduledTask);

                OnTaskRunComplete(sender, scheduledTask);
            }
        }

        /// <summary>
        /// Stamps LatestExecution with server time and asks the scheduler for the next run from it;
        /// if LatestExecution is 10:00 and the scheduler returns 11:00, the task becomes due again
        /// after 11:00.
        /// </summary>
        private static void WorkflowRescheduleWaiting(ScheduledTask scheduledTask)
        {
            scheduledTask.State = TaskState.Waiting;
            scheduledTask.RunningSessionId = null;
            scheduledTask.LatestExecution = SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance);
            if (scheduledTask.SkipNextExecutionCalculation)
            {
                scheduledTask.SkipNextExecutionCalculation = false;
            }
            else
            {
                scheduledTask.NextExecution = scheduledTask.Scheduler.NextExecution(scheduledTask.LatestExecution);
            }
            scheduledTask.HasChanged = true;
        }

        /// <summary>
        /// Returns false when this process now holds the task's sync-log lock. It throws when the
        /// lock cannot be taken, and returns true when the task turns out to be Running elsewhere.
        /// </summary>
        private static bool WorkflowLockOrThrow(ScheduledTask scheduledTask)
        {
            bool tthrow = true;
            bool restartWhileRunning = false;
            try
            {
                Type taskTypeToRun;
                // The lookup result is not checked; an unknown TaskType makes CreateInstance
                // throw, which is logged, and the task then takes the transactional path below.
                AvailableTaskTypes.TryGetValue(scheduledTask.TaskType, out taskTypeToRun);
                var taskObj = Activator.CreateInstance(taskTypeToRun) as ITask;

                restartWhileRunning = taskObj?.FailureBehavior == FailureBehavior.RestartWhileRunning;
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }

            // RestartWhileRunning tasks are checked and locked without a transaction; an existing
            // lock throws straight to RunTask.
            if (restartWhileRunning)
            {
                // lock object in sync log with distinct select for duplicates, so that this scheduledTask is automatting multiple coexistent scheduledTasks (only one is allowed to run per time (no method of them is reentrant protected)
                if (_syncLogDao.ObjectIsLocked(scheduledTask))
                {
                    throw new Exception("ObjectIsLocked: " + scheduledTask);
                }
                _syncLogDao.LockObject(scheduledTask, null);
                tthrow = false;
            }
            else
            {
                IDbTransaction tran = null;
                try
                {
                    // Check, lock and re-check all run in one serializable transaction, so the
                    // lock row is committed only if neither check finds a conflicting lock.
                    tran = DataCollection.CurrentInstance.Client.CreateOpenConnection().BeginTransaction(IsolationLevel.Serializable);
                    using (var conn = tran.Connection)
                    {
                        // lock object in sync log with distinct select for duplicates, so that this scheduledTask is automatting multiple coexistent scheduledTasks (only one is allowed to run per time (no method of them is reentrant protected)

                        string debug = "";
                        if (_syncLogDao.ObjectIsLocked(scheduledTask, ref debug, true, tran))
                        {
                            throw new Exception("ObjectIsLocked: " + scheduledTask);
                        }

                        _syncLogDao.LockObject(scheduledTask, tran);

                        // The second check runs after this process has written its own lock in the
                        // same transaction; a hit throws and the whole transaction is rolled back.
                        if (_syncLogDao.ObjectIsLocked(scheduledTask, ref debug, false, tran))
                        {
                            throw new Exception("ObjectIsLocked: " + scheduledTask);
                        }

                        tran.Commit();
                        tthrow = false;
                    }
                }
                catch (Exception ex)
                {
                    // Rollback is attempted only while the connection is still open.
                    if (tran != null && tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                    }
                    ExceptionLog.Log(ex.ToString(), scheduledTask);
                    // After a failed lock the task is reloaded: if it is already Running, the
                    // error is swallowed and true is returned. Otherwise it waits one second,
                    // reloads once more, and rethrows only if it is still not Running.
                    scheduledTask.Load();//get current running, and wait next time
                    if (scheduledTask.State != TaskState.Running)
                    {
                        Thread.Sleep(1000);//wait for (potential) concurrent process of this scheduled task
                        scheduledTask.Load();
                        if (scheduledTask.State != TaskState.Running)
                        {
                            throw ex;// wait for possible standalone is active scheduled task
                        }
                    }
                }
                finally
                {
                    // The connection is closed on every outcome, including the
                    // RestartWhileRunning-free success path.
                    if (tran != null && tran.Connection != null)
                    {
                        tran.Connection.Close();
                    }
                }
            }
            return tthrow;
        }

        /// <summary>
        /// Works on freshly loaded state. It refuses a task already Running unless the task uses
        /// RestartWhileRunning, then writes Running with this session's id. One second later it
        /// reloads and throws if another session has changed the state or the session id in
        /// between.
        /// </summary>
        private static void WorkflowPrepareStateOrThrow(ScheduledTask scheduledTask)
        {
            scheduledTask.Load();
            scheduledTask.PrepareForExecution();

            if (scheduledTask.State == TaskState.Running && scheduledTask.Task.FailureBehavior != FailureBehavior.RestartWhileRunning)
            {
                throw new Exception(string.Format("[SyncLogLock failed] scheduledTask '{0}' is already being run by SessionId {1} ({2})",
                    scheduledTask.ToString(),
                    scheduledTask.RunningSessionId,
                    DataCollection.CurrentInstance.Session.Id));
            }

            scheduledTask.State = TaskState.Running;
            scheduledTask.RunningSessionId = DataCollection.CurrentInstance.Session.Id;
            scheduledTask.Reason = String.Empty;
            // UpdateState persists the claim, so the reload after the sleep reads what other
            // sessions see.
            scheduledTask.UpdateState();

            // Double check: wait and then check state again.
            Thread.Sleep(1000);
            scheduledTask.Load();
            if (scheduledTask.State != TaskState.Running ||
                scheduledTask.RunningSessionId != DataCollection.CurrentInstance.Session.Id)
            {
                throw new Exception(string.Format("[SyncLogLock failed] scheduledTask '{0}' was interfered with by SessionId {1} ({2})",
                    scheduledTask.ToString(),
                    scheduledTask.RunningSessionId,
                    DataCollection.CurrentInstance.Session.Id));
            }
        }

        /// <summary>
        /// Sends the mail on a separate task so the caller does not wait for SMTP; failures are
        /// written to the configured log path and never reach the caller.
        /// </summary>
        private static void WorkflowSendErrorMail(ScheduledTask scheduledTask, Exception ex)
        {
            new Task(() =>
            {
                try
                {
                    // Email bei Fehler enabled und Email gesetzt
                    if (DataCollection.CurrentInstance.IxriNoSettings.StmSmtp != null && !String.IsNullOrEmpty(DataCollection.CurrentInstance.IxriNoSettings.StmErrorMail))
                    {
                        var client = GetStmMimeSmtpClient();
                        var bodyBuilder = new StringBuilder();
                        // The StmTaskError translation is used as a format string, with the task
                        // name as {0} and the exception message as {1}.
                        bodyBuilder.AppendLine(String.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskError"), scheduledTask.Name, ex.Message));
                        bodyBuilder.AppendLine(" ");
                        bodyBuilder.AppendLine(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));
                        var body = bodyBuilder.ToString();

                        var msg = new MimeMessage();
                        msg.From.Add(new MailboxAddress(DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.Name, DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.MailAddress));
                        // The error address serves as both display name and mailbox.
                        msg.To.Add(new MailboxAddress(DataCollection.CurrentInstance.IxriNoSettings.StmErrorMail, DataCollection.CurrentInstance.IxriNoSettings.StmErrorMail));
                        msg.Subject = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskErrorTitle");
                        msg.Body = new TextPart(MimeKit.Text.TextFormat.Plain)
                        {
                            Text = body
                        };
                        client.Send(msg);
                        msg.Dispose();
                    }
                }
                catch (Exception e)
                {
                    new ExceptionLog(e.Message, DataCollection.CurrentInstance.Configuration.LogPath);
                }
            }).Start();
        }

        /// <summary>
        /// Returns the task's own validation text, or a translated message when the task is locked
        /// or not in Failed or Waiting state. The temporary lock is released in finally even if
        /// loading or validation throws, and such exceptions reach the caller.
        /// </summary>
        public static string ValidateTask(ScheduledTask task)
        {
            string errorMessage = string.Empty;
            if (_syncLogDao.ObjectIsLocked(task) == false)
            {
                try
                {
                    _syncLogDao.LockObject(task, null);
                    task.Load();
                    task.PrepareForExecution();
                    if (task.State == TaskState.Failed || task.State == TaskState.Waiting)
                    {
                        errorMessage = task.Task.Validate();
                    }
                    else
                    {
                        errorMessage = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationTaskIsRunning");
                    }
                }
                finally
                {
                    _syncLogDao.ReleaseObject(task);
                }
            }
            else
            {
                errorMessage = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationTaskIsLocked");
            }
            return errorMessage;
        }

        /// <summary>
        /// Handlers run synchronously on the thread that runs the task, before it enters the
        /// running list.
        /// </summary>
        private static void OnTaskRunStarting(Object sender, ScheduledTask task)
        {
            if (TaskStarting != null)
            {
                TaskStarting(sender, new SheduledTaskEventArgs { ScheduledTask = task });
            }
        }

        private static void OnTaskRunComplete(Object sender, ScheduledTask task)
        {
            if (TaskFinished != null)
            {
                TaskFinished(sender, new SheduledTaskEventArgs { ScheduledTask = task });
            }
        }

        private static void OnTaskAbandoned(Object sender, ScheduledTask task)
        {
            if (TaskAbandoned != null)
            {
                TaskAbandoned(sender, new SheduledTaskEventArgs { ScheduledTask = task });
            }
        }

        #endregion
        #region public

        /// <summary>
        /// Each row read by the stored procedure's callback becomes a new ScheduledTask. The list
        /// returned holds whatever the callback added by the time the call returns, and database
        /// errors are logged and rethrown.
        /// </summary>
        public static IEnumerable<ScheduledTask> GetAllTasks()
        {
            List<ScheduledTask> tasks = new List<ScheduledTask>();
            try
            {
                DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand("PUBLIC_STM_SCHEDULEDTASK_GET_ALL", delegate (IDbCommand command)
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ScheduledTask task = new ScheduledTask();
                            ScheduledTask.DefinitionReadDataReader(task, reader);
                            tasks.Add(task);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log(null);
                throw;
            }
            return tasks;
        }

        /// <summary>
        /// Background activity is switched off while tasks are checked, so a timer tick skips
        /// starting runs during recovery; the earlier value is restored in finally even if
        /// GetAllTasks throws.
        /// </summary>
        public static void FailAbanonedTasks()
        {
            bool oldStmBackgroundActivityIsEnabled = DataCollection.CurrentInstance.Configuration.StmBackgroundActivityIsEnabled;
            try
            {
                DataCollection.CurrentInstance.Configuration.StmBackgroundActivityIsEnabled = false;
                foreach (ScheduledTask task in GetAllTasks())
                {
                    try
                    {
                        // Active sessions are fetched again for each task, so a session ending
                        // mid-loop is seen by later tasks.
                        Session[] sessions = SessionController.GetActiveSessions(DataCollection.CurrentInstance.Client);
                        task.Load();
                        bool sessionDoesNotExist = !sessions.Any(session => session.Id == task.RunningSessionId);
                        bool hasCurrentTaskSessionId = task.RunningSessionId == DataCollection.CurrentInstance.Session.Id;
                        bool isNotInRunningTasks = !_runningTasks.Any(t => t.Hashcode == task.Hashcode);
                        // A task is abandoned if it is Running under a session not in the active
                        // list, e.g. session 42 with active sessions 7 and 9. It also counts if it
                        // names this session but is not in _runningTasks, whatever its state.
                        if ((task.State == TaskState.Running && sessionDoesNotExist) || (hasCurrentTaskSessionId && isNotInRunningTasks))
                        {
                            OnTaskAbandoned(null, task);
                            task.State = TaskState.Failed;
                            task.RunningSessionId = null;
                            task.Reason = "task was abandoned";
                            task.HasChanged = true;
                            DataCollection.CurrentInstance.Storables.Enqueue(task);

                            WorkflowSendErrorMail(task, new Exception(
                                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ScheduledTaskManagerAborted")));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one task is logged and the loop moves on to the next task.
                        new ExceptionLog("failed to recover task: " + ex.Message, DataCollection.CurrentInstance.Configuration.LogPath);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
            finally
            {
                // The flag is restored even if GetAllTasks throws.
                DataCollection.CurrentInstance.Configuration.StmBackgroundActivityIsEnabled = oldStmBackgroundActivityIsEnabled;
            }
        }

        /// <summary>
        /// Returns a client that is already connected and authenticated with the decrypted
        /// password; the caller owns it and must dispose it. A missing SMTP setting throws before
        /// any connection.
        /// </summary>
        public static SmtpClient GetStmMimeSmtpClient()
        {
            if (DataCollection.CurrentInstance.IxriNoSettings.StmSmtp == null)
            {
                throw new Exception("Missing SMTP!");
            }
            var mailClient = new SmtpClient();
            mailClient.Connect(DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.Host, DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.Port, DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.UseSsl);
            mailClient.Authenticate(DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.User, DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.DecryptedPassword);
            return mailClient;
        }
        
        /// <summary>
        /// Recipients must be non-null, while cc, bcc and attachments may be null. Body and footer
        /// each end with a line break, and isHtml selects an HTML or a plain text part.
        /// </summary>
        public static void SendMimeMailWithAttachment(MailboxAddress[] recipients, MailboxAddress[] ccs, MailboxAddress[] bccs, MimePart[] attachments, string body, string subject, string footer, bool isHtml = false)
        {
            using (var smtp = GetStmMimeSmtpClient())
            {
                var message = new MimeMessage();
                message.From.Add(new MailboxAddress(Encoding.UTF8,
                DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.Name,
                DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.MailAddress.RemoveControlCharacters()));
                foreach (var recipient in recipients)
                {
                    message.To.Add(recipient);
                }
                if (ccs != null)
                {
                    foreach (var cc in ccs)
                    {
                        message.Cc.Add(cc);
                    }
                }
                if (bccs != null)
                {
                    foreach (var bcc in bccs)
                    {
                        message.Bcc.Add(bcc);
                    }
                }
                message.Subject = subject;
                var bodyBuilder = new StringBuilder();
                bodyBuilder.AppendLine(body);
                bodyBuilder.AppendLine(footer);
                message.Body = new TextPart(isHtml ? MimeKit.Text.TextFormat.Html : MimeKit.Text.TextFormat.Plain) { Text = bodyBuilder.ToString() };
                // With attachments, the text part becomes the first child of a multipart/mixed
                // body, followed by the attachments in order.
                if (attachments != null && attachments.Length > 0)
                {
                    var multipart = new Multipart("mixed");
                    multipart.Add(message.Body);
                    foreach (var attachment in attachments)
                    {
                        multipart.Add(attachment);
                    }
                    message.Body = multipart;
                }
                smtp.Send(message);
                // Disconnects with a QUIT before the using block disposes the client.
                smtp.Disconnect(true);
                message.Dispose();
            }
        }

        #endregion
    }
}
