/*
 * Shows one mail across five tabs (content, attachments, processes, notices and reminders), each
 * filled by a child control, and writes edits back through the storing processor. Initialize must
 * run first: it stores the owner window and data collection, translates the tab headers, sets up
 * every child control and leaves the tab control disabled. RefreshUi then loads each tab's data
 * for a mail and appends item counts to the headers, or disables the tabs when given null.
 * SaveMailAndRelations stores the mail, applies notice or process-relation changes chosen by a
 * property name, then refreshes the main window's mail grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for MailDetailTabsUserControl.xaml
    /// </summary>
    public partial class MailDetailTabsUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private bool _initializing;

        public MailDetailTabsUserControl()
        {
            InitializeComponent();
        }

        #region Methods
        /// <summary>
        /// The fields are set before TranslateControls and the child initializers because those
        /// read _dataCollection and _owner. The tab control stays disabled until RefreshUi receives
        /// a non-null mail.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _initializing = true;
            _owner = owner;
            _dataCollection = dataCollection;
            TranslateControls();
            MailDetailUserControl.Initialize(_dataCollection, _owner);
            DocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.Mail, null, null);
            ProcessUserControl.Initialize(_owner, _dataCollection, TabManager.GetInstantiatedTabManager(), null, false, null);
            ProcessUserControl.ShowRelationButtons();
            NoticeUserControl.Initialize(_dataCollection, _owner, OwnerType.Mail);
            ReminderGridUserControl.Initialize(_owner, _dataCollection, true, null);
            DocumentUserControl.HideButtonsForEmailAttachments();
            TabControll.IsEnabled = false;
            _initializing = false;
        }


        /// <summary>
        /// Culture and translator are prepared before any header text is read. These headers carry
        /// no counts; RefreshUi later replaces four of them with counted versions.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator.Instance(_dataCollection);

            // translator
            var trans = _dataCollection.Configuration.TranslationCollection;

            TabMail.Header = trans.GetTranslation("Mail");
            TabAttachments.Header = trans.GetTranslation("TabItemAttachments");
            TabProcesses.Header = trans.GetTranslation("TabItemProcesses");
            TabNotices.Header = trans.GetTranslation("TabItemNotices");
            TabReminder.Header = trans.GetTranslation("TabItemReminders");
        }

        /// <summary>
        /// With a null mail only the detail control is cleared. The other tabs keep their previous
        /// content but cannot be reached while the tab control is disabled.
        /// </summary>
        public void RefreshUi(Mail mail)
        {
            if (mail == null)
            {
                TabControll.IsEnabled = false;
                MailDetailUserControl.Clear();
                return;
            }

            TabControll.IsEnabled = true;
            // set content detail
            MailDetailUserControl.Augment(mail);

            // set attachments
            DocumentUserControl.Documents = Document.LoadDocumentsForOwner(
                _dataCollection.Configuration,
                _dataCollection.Client,
                mail.Hashcode,
                OwnerType.Mail
            );

            
            // set attachments header
            TabAttachments.Header = GenerateTabHeaderText(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemAttachments"),
                DocumentUserControl.Documents.Count
            );

            // The same list feeds both the process display and its header count, so the two always
            // agree.
            List<Process> processes = _dataCollection.GetProcessesForMail(mail.Hashcode);

            // set Process
            ProcessUserControl.DisplayProcesses(processes);

            // set process header
            TabProcesses.Header = GenerateTabHeaderText(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemProcesses"),
                processes.Count
            );

            // set notices
            NoticeUserControl.Notices = Notice.LoadNoticesForOwner(
                _dataCollection.Configuration,
                _dataCollection.Client,
                mail.Hashcode
                );

            // set notices header
            TabNotices.Header = GenerateTabHeaderText(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemNotices"),
                NoticeUserControl.Notices.Count
            );

            ReminderGridUserControl.Mail = mail;

            // The set holds the hashcode of every reminder not linked to this mail, including
            // reminders with no mail. For example, reminders A (this mail), B (another mail) and C
            // (no mail) give {B, C}. FilterReminder is then called so the grid applies the new
            // set.
            ReminderGridUserControl.FilterReminderHashcodesToRemove = _dataCollection.Reminders.Where(r => r.Mail == null || r.Mail.Hashcode != mail.Hashcode).Select(r => r.Hashcode).ToHashSet();
            ReminderGridUserControl.FilterReminder();

            // set reminder header
            TabReminder.Header = GenerateTabHeaderText(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemReminders"),
                _dataCollection.Reminders.Where(r => r.Mail != null && r.Mail.Hashcode == mail.Hashcode).Count()
            );
        }


        /// <summary>
        /// For example, base text "Notices" and count 3 produce "Notices (3)"; a count of 0 still
        /// shows "(0)".
        /// </summary>
        private string GenerateTabHeaderText(string baseText, int count)
        {
            return string.Format("{0} ({1})", baseText, count);
        }


        /// <summary>
        /// A null mail does nothing at all. For any other mail, the mail is always marked changed
        /// and stored. Only the names "Notices", "ProcessRelationAdded" and
        /// "ProcessRelationRemoved" add further work; any other name just stores the mail and
        /// refreshes the grid.
        /// </summary>
        public void SaveMailAndRelations(Mail mail, string propertyName)
        {
            if (mail != null)
            {
                mail.HasChanged = true;
                StoringProcessor.HandleStorable(mail);

                if (propertyName == "Notices")
                {
                    // Each notice gets this mail's hashcode as its owner before storing, which is
                    // the key RefreshUi passes to LoadNoticesForOwner. Removed notices are flagged
                    // deleted and stored rather than dropped.
                    NoticeUserControl.Notices.ForEach(n => n.OwnerHashcode = mail.Hashcode);

                    StoringProcessor.HandleStorable(NoticeUserControl.Notices);
                    NoticeUserControl.RemovedNotices.ForEach(n => n.IsDeleted = true);
                    StoringProcessor.HandleStorable(NoticeUserControl.RemovedNotices);
                }
                else if (propertyName == "ProcessRelationAdded")
                {
                    // The process that the relation change applies to is taken from
                    // LastTouchedProcess on the process control, not passed in.
                    ProcessMailController.CreateNewProcessMail(_dataCollection, ProcessUserControl.LastTouchedProcess, mail, true, false);
                }
                else if (propertyName == "ProcessRelationRemoved")
                {
                    ProcessMailController.RemoveProcessMail(_dataCollection, ProcessUserControl.LastTouchedProcess, mail);
                }

                // Dispatcher.Invoke runs the grid refresh on the main window's UI thread and waits
                // for it to finish.
                WindowManager.GetMain().Dispatcher.Invoke(new Action(() =>
                {
                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Mail);
                }));
            }
        }

        #endregion
    }
}
