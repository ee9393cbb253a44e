/*
 * Tests the scheduled task machinery. CreateTask stores tasks the way the save handler does. The
 * tests then drive them through the controller's private timer handler (called by reflection), the
 * background "run now" command, the abandoned-task check and validation, and read the outcome back
 * through Stored or raw SQL on the fixture. Global configuration flags and handlers on the
 * controller's static events are restored in finally blocks, because every test class in the
 * collection shares them. A StmLogin is made per test and disposed after it; its captured SMTP
 * mail is where error mails are checked. The scheduler test derives expected weekly and monthly
 * dates from the database server's clock.
 */
using System;
using System.Linq;
using System.Reflection;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Controller.STM.Scheduler;
using IxriNo.DataWarehouse.Controller.STM.Tasks;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseSchedulerTests : IDisposable
    {
        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// Created in the constructor and disposed in Dispose, which xUnit calls after each test.
        /// </summary>
        private readonly StmLogin _login;

        public DataWarehouseSchedulerTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            _login = new StmLogin(fixture);
        }

        public void Dispose() => _login.Dispose();

        /// <summary>
        /// ScheduledTaskHandler.Save: task and scheduler chosen by type, their settings as parameters (the
        /// scheduler's with the "Scheduler." prefix), the next execution computed from the latest, then stored.
        /// </summary>
        internal static ScheduledTask CreateTask(string name, Type taskType, Type schedulerType, (string Name, string Value)[] taskParameters, (string Name, string Value)[] schedulerParameters, bool enabled = true)
        {
            // A six-character suffix keeps task names apart; task and scheduler are stored by full
            // type name.
            var task = new ScheduledTask { Name = name + " " + Guid.NewGuid().ToString("N").Substring(0, 6), IsEnabled = enabled, TaskType = taskType.FullName, SchedulerType = schedulerType.FullName };
            // Creator and last modifier are both the current user.
            task.CreatedByHashcode = task.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
            task.TaskParameters = taskParameters.Select(p => new Parameter("") { Name = p.Name, Value = p.Value }).ToList();
            task.SchedulerParameters = schedulerParameters.Select(p => new Parameter("Scheduler.") { Name = p.Name, Value = p.Value }).ToList();
            // Runs before the next line reads task.Scheduler.
            task.PrepareForExecution();
            task.NextExecution = task.Scheduler.NextExecution(task.LatestExecution);
            Assert.True(StoringProcessor.HandleStorable(task));
            return task;
        }

        /// <summary>
        /// An interval of one hour, which is why a run is expected to set NextExecution to
        /// LatestExecution plus one hour.
        /// </summary>
        private static readonly (string, string)[] Hourly = { ("ExecutionInterval", "01:00:00") };

        /// <summary>
        /// Finds the task among all tasks by hashcode, so Single fails on none or a duplicate, then
        /// loads it to read its stored state.
        /// </summary>
        private ScheduledTask Stored(string hashcode)
        {
            var task = STMController.GetAllTasks().Single(t => t.Hashcode == hashcode);
            task.Load();
            return task;
        }

        [Fact]
        public void DueTaskRunsOnTheTimerTickIsRescheduledAndLeavesHistoryAndNoLock()
        {
            var task = CreateTask("Archive proposals", typeof(PersonArchiveProposalTask), typeof(IntervalScheduler), new[] { ("DaysInactive", "36500") }, Hourly);
            string started = null, finished = null;
            // Each handler keeps the hashcode of the last task the controller reported as started
            // or finished.
            EventHandler<SheduledTaskEventArgs> onStart = (s, e) => started = e.ScheduledTask.Hashcode, onFinish = (s, e) => finished = e.ScheduledTask.Hashcode;
            STMController.TaskStarting += onStart;
            STMController.TaskFinished += onFinish;
            var enabled = _fixture.Configuration.StmBackgroundActivityIsEnabled;
            // Both settings belong to the shared fixture, so their values are kept to be put back
            // in finally.
            var history = _fixture.DataCollection.IxriNoSettings.EnableHistory;
            try
            {
                // STMController.StartTimer's timer calls this every five seconds.
                _fixture.Configuration.StmBackgroundActivityIsEnabled = true;
                _fixture.DataCollection.IxriNoSettings.EnableHistory = true;
                // The assertions after the try block rely on both events having fired by the time
                // Invoke returns.
                typeof(STMController).GetMethod("_signal_Elapsed", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });
            }
            finally
            {
                // Runs even if the tick throws, so later tests see neither the changed flags nor
                // stray handlers.
                _fixture.Configuration.StmBackgroundActivityIsEnabled = enabled;
                _fixture.DataCollection.IxriNoSettings.EnableHistory = history;
                STMController.TaskStarting -= onStart;
                STMController.TaskFinished -= onFinish;
            }
            Assert.Equal(task.Hashcode, started);
            Assert.Equal(task.Hashcode, finished);
            // Waits for the data collection's queue before the stored state is read back.
            _fixture.DataCollection.WaitForQueue();

            var stored = Stored(task.Hashcode);
            // LatestExecution is compared with the database server's clock and not the local one.
            var serverTime = SynchronizingLogDataAccessObject.GetServerTime(_fixture.Client);
            Assert.Equal(TaskState.Waiting, stored.State);
            Assert.Null(stored.RunningSessionId);
            Assert.InRange(stored.LatestExecution, serverTime.AddMinutes(-1), serverTime);
            Assert.Equal(stored.LatestExecution.AddHours(1), stored.NextExecution);
            // After the run, no LOCK row for the task remains in synchronizinglog.
            Assert.Equal(0L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM synchronizinglog WHERE Hashcode = '{task.Hashcode}' AND Action = 'LOCK'")));
            // With history switched on, the run leaves exactly one history row for the task.
            Assert.Equal(1L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM history WHERE SourceHashcode = '{task.Hashcode}'")));
        }

        [Fact]
        public void DueTaskRunsOnTheTimerTickBesideATaskOfAnUnknownType()
        {
            // A task stored by a client that knows a task type this one does not register; it sorts first.
            var unknown = CreateTask("0 Plugin task", typeof(PersonArchiveProposalTask), typeof(IntervalScheduler), new[] { ("DaysInactive", "36500") }, Hourly);
            // The type name is rewritten straight in the table to one that is not registered here.
            _fixture.Scalar($"UPDATE scheduledtasks SET TaskType = 'CyraRex.Plugins.RemovedTask' WHERE Hashcode = '{unknown.Hashcode}'");
            var task = CreateTask("Archive proposals", typeof(PersonArchiveProposalTask), typeof(IntervalScheduler), new[] { ("DaysInactive", "36500") }, Hourly);
            string started = null;
            EventHandler<SheduledTaskEventArgs> onStart = (s, e) => started = e.ScheduledTask.Hashcode;
            STMController.TaskStarting += onStart;
            var enabled = _fixture.Configuration.StmBackgroundActivityIsEnabled;
            try
            {
                _fixture.Configuration.StmBackgroundActivityIsEnabled = true;
                typeof(STMController).GetMethod("_signal_Elapsed", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });
            }
            finally
            {
                _fixture.Configuration.StmBackgroundActivityIsEnabled = enabled;
                STMController.TaskStarting -= onStart;
                // Marks the unknown task deleted so timer ticks in later tests do not meet it.
                _fixture.Scalar($"UPDATE scheduledtasks SET Deleted = 1 WHERE Hashcode = '{unknown.Hashcode}'");
            }
            // started keeps the last task started, so it equals the known task only if the tick
            // reached that task as well.
            Assert.Equal(task.Hashcode, started);
            _fixture.DataCollection.WaitForQueue();
            Assert.Equal(TaskState.Waiting, Stored(task.Hashcode).State);
        }

        [Fact]
        public void TaskThatCannotStartIsMarkedFailedAndReportedToTheErrorAddress()
        {
            // The examination date task requires a client; once the chosen one is gone the run cannot start (FailureBehavior.Default).
            var client = new Client { Company = "Branch " + Guid.NewGuid().ToString("N").Substring(0, 6), IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(client));
            // The client is stored and also added to the in-memory client list.
            _fixture.DataCollection.Clients.Add(client);
            // Created disabled and run explicitly below.
            var task = CreateTask("Examinations", typeof(ExaminationDateTask), typeof(IntervalScheduler), new[] { ("Client", client.Hashcode) }, Hourly, enabled: false);
            // Only the stored parameter is changed; the task object in memory still holds the real
            // client hashcode.
            _fixture.Scalar($"UPDATE scheduledtaskparameters SET Value = 'no-such-client' WHERE ScheduledTaskHashcode = '{task.Hashcode}'");
            // Mails already sent to the error address are counted so that WaitFor looks for a
            // newer one.
            var errorMails = StmLogin.Smtp.To(StmLogin.ErrorMail).Count;
            // The list's "run now" command.
            using (var finished = new System.Threading.ManualResetEventSlim())
            {
                // Reacts only to this task object and releases the wait below.
                EventHandler<SheduledTaskEventArgs> onFinish = (s, e) => { if (e.ScheduledTask == task) finished.Set(); };
                STMController.TaskFinished += onFinish;
                STMController.RunTaskBackground(this, task);
                // Wait returns false after ten seconds without the event, which fails the test.
                Assert.True(finished.Wait(10000));
                STMController.TaskFinished -= onFinish;
            }
            _fixture.DataCollection.WaitForQueue();

            var stored = Stored(task.Hashcode);
            Assert.Equal(TaskState.Failed, stored.State);
            Assert.NotEqual(string.Empty, stored.Reason);
            Assert.Null(stored.RunningSessionId);
            var mail = StmLogin.Smtp.WaitFor(StmLogin.ErrorMail, errorMails);
            // With mail?. a missing mail makes the assertion fail with a mismatch instead of a
            // null reference exception.
            Assert.Equal(_fixture.Configuration.TranslationCollection.GetTranslation("StmTaskErrorTitle"), mail?.Subject);
        }

        [Fact]
        public void RunningTaskWhoseSessionIsGoneIsFailedWhenTheSchedulerStarts()
        {
            var task = CreateTask("Archive proposals", typeof(PersonArchiveProposalTask), typeof(IntervalScheduler), new[] { ("DaysInactive", "36500") }, Hourly, enabled: false);
            task.State = TaskState.Running;
            // int.MaxValue serves as a session id that no open session is expected to have.
            task.RunningSessionId = int.MaxValue;
            // Writes the running state and session id to the database before the check runs.
            task.UpdateState();

            STMController.FailAbanonedTasks();
            _fixture.DataCollection.WaitForQueue();

            var stored = Stored(task.Hashcode);
            Assert.Equal(TaskState.Failed, stored.State);
            // The failed task no longer holds a session id.
            Assert.Null(stored.RunningSessionId);
        }

        [Fact]
        public void FailedTaskKeepsItsOwnReasonInTheDatabase()
        {
            var task = CreateTask("Archive proposals", typeof(PersonArchiveProposalTask), typeof(IntervalScheduler), new[] { ("DaysInactive", "36500") }, Hourly, enabled: false);
            // As STMController does when a run throws: the exception's message becomes the reason.
            task.State = TaskState.Failed;
            task.Reason = "Client 'no-such-client' not found";
            task.UpdateState();
            _fixture.DataCollection.WaitForQueue();

            // Read straight from the column, bypassing the object in memory.
            Assert.Equal("Client 'no-such-client' not found", _fixture.Scalar($"SELECT Reason FROM scheduledtasks WHERE Hashcode = '{task.Hashcode}'"));
        }

        [Fact]
        public void ValidationRunsTheTasksCheckUnlessAnotherSessionHoldsTheTask()
        {
            var task = CreateTask("Archive proposals", typeof(PersonArchiveProposalTask), typeof(IntervalScheduler), new[] { ("DaysInactive", "36500") }, Hourly, enabled: false);
            var translations = _fixture.Configuration.TranslationCollection;

            // With no other session holding the task, validation runs the task's check, which here
            // reports no result.
            Assert.Equal(translations.GetTranslation("InfoMessageScheduledTaskValidationNoResult"), STMController.ValidateTask(task));
            // Validation leaves no LOCK row behind.
            Assert.Equal(0L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM synchronizinglog WHERE Hashcode = '{task.Hashcode}' AND Action = 'LOCK'")));

            // Inserts a LOCK row as another session would, marked with a different session id.
            _fixture.Scalar($"INSERT INTO synchronizinglog (User, Hashcode, Object, Action, Created) VALUES ('someone (SESSION-ID 1)', '{task.Hashcode}', 'SCHEDULEDTASK', 'LOCK', NOW())");
            Assert.Equal(translations.GetTranslation("InfoMessageScheduledTaskValidationTaskIsLocked"), STMController.ValidateTask(task));
        }

        [Fact]
        public void WeeklyAndMonthlySchedulesPickTheNextListedDayAtTheirTimeAndSkipHolidays()
        {
            var now = SynchronizingLogDataAccessObject.GetServerTime(_fixture.Client);
            // Midnight of the same weekday one week ahead.
            var nextWeek = now.Date.AddDays(7);
            var weekly = new WeeklyScheduler { Weekdays = new[] { (int)nextWeek.DayOfWeek }, IntervalShift = 1, TimeSpan = TimeSpan.FromHours(6) };
            // nextWeek.AddDays(-7) is today at midnight, so the expected run is today at 06:00 if
            // that is still ahead, else the same weekday next week; at 05:00 it is today 06:00, at
            // 07:00 it is a week later.
            Assert.Equal(nextWeek.AddDays(-7).AddHours(6) > now ? nextWeek.AddDays(-7).AddHours(6) : nextWeek.AddHours(6), weekly.NextExecution(now));
            weekly.IntervalShift = 2;
            // With a shift of 2 the next run comes exactly one week later than with a shift of 1.
            Assert.Equal(weekly.NextExecution(now).AddDays(-7), new WeeklyScheduler { Weekdays = weekly.Weekdays, IntervalShift = 1, TimeSpan = weekly.TimeSpan }.NextExecution(now));

            var tomorrow = now.Date.AddDays(1);
            // Taking the day from tomorrow's date keeps this right at a month's end, where
            // tomorrow's day is 1.
            var monthly = new MonthlyScheduler { Monthdays = new[] { tomorrow.Day }, IntervalShift = 1, TimeSpan = TimeSpan.FromHours(3) };
            Assert.Equal(tomorrow.AddHours(3), monthly.NextExecution(now));

            // A holiday on the found day moves the run on: the weekly rule to the next listed weekday, the monthly one day.
            var holiday = new Holiday { Name = "Test holiday", CalculationType = 0, Day = tomorrow.Day, Month = tomorrow.Month, IsLoaded = true };
            // Added only to the in-memory holiday list.
            _fixture.DataCollection.Holidays.Add(holiday);
            try
            {
                monthly.SkipOnHolidays = true;
                // With skipping on, the monthly run moves from tomorrow 03:00 to the day after.
                Assert.Equal(tomorrow.AddDays(1).AddHours(3), monthly.NextExecution(now));
                var weeklyOnTomorrow = new WeeklyScheduler { Weekdays = new[] { (int)tomorrow.DayOfWeek }, IntervalShift = 1, TimeSpan = TimeSpan.FromHours(6), SkipOnHolidays = true };
                // The weekly run on tomorrow's weekday moves to the same weekday a week later.
                Assert.Equal(tomorrow.AddDays(7).AddHours(6), weeklyOnTomorrow.NextExecution(now));
            }
            finally
            {
                holiday.CalculationType = -1; // matches no date again (taking it out of the collection needs WPF's dispatcher)
            }
        }
    }
}
