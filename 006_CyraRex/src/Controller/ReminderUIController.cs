/*
 * Runs one background thread that checks the current user's ready reminders and new mails about
 * once a minute. It switches to the UI thread to show the reminder popup, retitle the dashboard
 * tab and refresh grids. Instance creates the controller and starts the thread on first use; later
 * calls return it and ignore their arguments. A cached list of the reminders last shown decides
 * whether a new popup is due, and a counter spaces out the reminder grid refresh.
 */
using AvalonDock.Layout;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace CyraRex.Controller
{
    /// <summary>
    /// Checks the ready reminders of the current user once per minute in an own background thread,
    /// shows the reminder popup and refreshes the dashboard tab.
    /// </summary>
    public class ReminderUIController
    {

        const int IDLE_TIMEOUT_MILLISECONDS = 60000; //60s = 1time per minute
        DataCollection _dataCollection;
        Window _owner;

        /// <summary>
        /// Shared across calls; Destroy clears it so the next Instance call builds a new controller
        /// with another thread.
        /// </summary>
        private static ReminderUIController _instance;

        /// <summary>
        /// Reminders last shown in the popup; replaced only when the popup opens.
        /// </summary>
        List<Reminder> _readyRemindersCached = new List<Reminder>();
        int _reminderGridRefreshCounter;

        DateTime lastMailRefresh = DateTime.Now;

        private ReminderUIController(ThreadUtilities threadUtilities, DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            Thread backgroundThread = new Thread(DoWork);
            backgroundThread.Name = "ReminderController";
            // As a background thread it does not keep the process alive while it sleeps.
            backgroundThread.IsBackground = true;

            backgroundThread.Start(threadUtilities);
        }

        public static ReminderUIController Instance(ThreadUtilities threadUtilities, DataCollection dataCollection, Window owner)
        {
            if (_instance == null)
                _instance = new ReminderUIController(threadUtilities, dataCollection, owner);

            return _instance;
        }

        public static void Destroy()
        {
            try
            {
                // Only the reference is dropped; the running loop stops through the StopRunning
                // flag of its ThreadUtilities, not through this field.
                _instance = null;
            }
            catch { }

        }

        /// <summary>
        /// The loop checks StopRunning only between one-minute sleeps, so stopping can take up to a
        /// minute. An exception is logged and the loop still sleeps before it retries.
        /// </summary>
        private void DoWork(object state)
        {

            ThreadUtilities threadUtilities = (ThreadUtilities)state;
            // The main window is fetched once, and its Dispatcher carries all UI work, since this
            // thread may not touch WPF objects directly.
            Main mainWindow = WindowManager.GetMain();

            MailController mailController = new MailController();

            while (!threadUtilities.StopRunning)
            {
                try
                {
                    RefreshReminders(mainWindow);
                    RefreshMails(mainWindow, mailController);
                }
                catch (Exception ex)
                {
                   ex.Log();
                }

                //Always idle a while, because this is not realtime data
                Thread.Sleep(IDLE_TIMEOUT_MILLISECONDS);
            }

            // Reached only after StopRunning becomes true, because exceptions inside the loop are
            // caught.
            mailController.Dispose();
        }

        private void RefreshReminders(Main mainWindow)
        {
            // Everything below runs only when the user holds at least one of the three reminder
            // read rights; otherwise the popup, the tab title and the counter stay unchanged.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "READ_OWN") ||
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "READ_ASSIGNMENT") ||
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "READ_ALL"))
            {

                List<Reminder> readyReminders = Reminder.GetReadyReminders(_dataCollection.Reminders, _dataCollection.CurrentUser);

                // Drops cached reminders that are marked done or whose date lies in the future, so
                // they no longer count in the comparison below.
                _readyRemindersCached = _readyRemindersCached.Where(r => r.Date <= DateTime.Now && r.ReminderStatus != ReminderStatus.Done).ToList();

                //If auto popup is enabled, show ReminderAlert window and ready reminders are different than the last time,
                //OR reminder don't have been shown at all
                if (_dataCollection.CurrentUser.ShowReminderPopUp &&
                    readyReminders.Count > 0 &&
                    ReadyRemindersAreDifferent(_readyRemindersCached, readyReminders) &&
                    !ReminderMultiHandler.IsAlive)
                {
                    // Invoke blocks until the UI thread has shown the window, so the cache update
                    // below follows the popup.
                    mainWindow.Dispatcher.Invoke(() =>
                    {
                        ReminderMultiHandler reminderHandler = new ReminderMultiHandler(null, _dataCollection);
                        reminderHandler.Show();
                    });

                    _readyRemindersCached = readyReminders;
                }


                //### Refresh Reminder tab (Grace values and count reminders / notifications to show in tab dashboard)
                int readyRemindersCount = readyReminders.Count(r => r.ReminderType == ReminderType.Reminder);
                int readyNotificationsCount = readyReminders.Count(r => r.ReminderType == ReminderType.Notification);
                // Produces a title such as "Dashboard (3 | 1)": the translated label, then the
                // reminder count and the notification count.
                string dashboardTabText = String.Format("{0} ({1} | {2})", _dataCollection.Configuration.TranslationCollection.GetTranslation("Dashboard"), readyRemindersCount, readyNotificationsCount);

                mainWindow.Dispatcher.Invoke(() =>
                {
                    LayoutDocument dashboardTab = TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Dashboard, false);

                    dashboardTab.Title = dashboardTabText;

                    // The check runs before the increment below. Starting at 0, the grid is first
                    // refreshed on the twelfth pass, then on every eleventh pass after the reset.
                    if (_reminderGridRefreshCounter > 10) //Approximately once every 10 minutes
                    {
                        _reminderGridRefreshCounter = 0;

                        DashboardUserControl dashboardUserControl = (DashboardUserControl)dashboardTab.Content;
                        dashboardUserControl.ReminderGridUserControl.FilterReminder();
                    }
                });

                _reminderGridRefreshCounter++;
            }
        }

        private bool ReadyRemindersAreDifferent(List<Reminder> remindersCached, List<Reminder> readyReminders)
        {
            bool remindersAreDifferent = false;

            // A different count is enough. With equal counts, only cached hashes missing from the
            // ready list count: cached A,B and ready A,C differ because B is missing, while cached
            // A,A and ready A,B are treated as equal.
            if (remindersCached.Count != readyReminders.Count)
                return remindersAreDifferent = true;

            List<string> reminderHashList = new List<string>();
            List<string> readyReminderHashList = new List<string>();

            reminderHashList = remindersCached.Select(r => r.Hashcode).ToList();
            readyReminderHashList = readyReminders.Select(r => r.Hashcode).ToList();

            foreach(string checkedReminderHash in reminderHashList)
            {
                if (!(readyReminderHashList.Contains(checkedReminderHash)))
                {
                    remindersAreDifferent = true;
                    break;
                }
            }

            return remindersAreDifferent;
        }

        private void RefreshMails(Main mainWindow, MailController mailController)
        {
            // The five-second gate is shorter than the one-minute sleep, so it holds back only a
            // pass that comes within five seconds of the last check or of construction.
            if (lastMailRefresh.AddSeconds(5) < DateTime.Now)
            {
                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Mail, "READ"))
                {
                    mailController.RefreshCommand.Execute(null);

                    if (mailController.NewMailsReceived)
                    {
                        mainWindow.Dispatcher.Invoke(() =>
                        {
                            TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Mail);
                        });

                        // Cleared after the grid refresh so the same mails do not trigger another
                        // refresh on the next pass.
                        mailController.NewMailsReceived = false;
                    }
                }

                // The timestamp advances even when the user lacks the mail right.
                lastMailRefresh = DateTime.Now;
            }
        }
    }
}
