/*
 * Lets the user pick one of the mails linked to a process and view or edit it in an embedded
 * detail-tabs control. Initialize stores the owner, data collection and process, sets up the
 * detail tabs, subscribes to change events from the process, notice and reminder controls, and
 * then fills the combo box. While the _initializing flag is set, change events do not trigger
 * saves. Selecting a mail refreshes the detail tabs, and the add and remove buttons change the
 * process–mail links and rebuild the list. CleanUpGarbage removes the three subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Handler;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for MailsTabUserControl.xaml
    /// </summary>
    public partial class MailsTabUserControl : System.Windows.Controls.UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private Process _process;
        private bool _initializing;

        public MailsTabUserControl()
        {
            InitializeComponent();
        }

        #region Methods

        public void Initialize(Window owner, DataCollection dataCollection, Process process)
        {
            _initializing = true;
            _owner = owner;
            _dataCollection = dataCollection;
            _process = process;

            LabelMail.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormMail");

            MailDetailTabsUserControl.Initialize(_owner, _dataCollection);

            MailDetailTabsUserControl.ProcessUserControl.PropertyChanged += OnPropertyChanged;
            MailDetailTabsUserControl.NoticeUserControl.PropertyChanged += OnPropertyChanged;
            MailDetailTabsUserControl.ReminderGridUserControl.PropertyChanged += OnPropertyChanged;

            // ReRender runs while _initializing is still true, so any change events raised by the
            // first selection are not saved.
            ReRender();

            _initializing = false;
        }


        /// <summary>
        /// The list is rebound to _process.Mails and the first mail is selected, which raises
        /// SelectionChanged and refreshes the detail tabs.
        /// </summary>
        private void ReRender()
        {
            ComboBoxMail.ItemsSource = _process.Mails;
            ComboBoxMail.SelectedIndex = 0;
        }

        /// <summary>
        /// If the event comes from a Mail, that mail is saved; otherwise the mail currently
        /// selected in the combo box is used. The event's property name decides what extra relation
        /// work SaveMailAndRelations does.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!_initializing)
            {
                Mail mail;

                if (sender is Mail)
                {
                    mail = (Mail)sender;
                }
                else
                {
                    mail = (Mail)ComboBoxMail.SelectedItem;
                }

                MailDetailTabsUserControl.SaveMailAndRelations(mail, e.PropertyName);
            }
        }

        #endregion


        #region EventHandlers

        /// <summary>
        /// Exceptions are logged and not rethrown, so a failed refresh leaves the previous detail
        /// content in place.
        /// </summary>
        private void ComboBoxMail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                MailDetailTabsUserControl.RefreshUi((Mail)ComboBoxMail.SelectedItem);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }


        private void ButtonAddProcessMail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MailChooseHandler chooser = new MailChooseHandler(_dataCollection);
                chooser.Owner = _owner;
                chooser.ShowDialog();

                // A link is created only when the dialog reports Saved; closing it any other way
                // changes nothing.
                if (chooser.Saved)
                {
                    ProcessMailController.CreateNewProcessMail(_dataCollection, _process, chooser.SelectedObject, true, false);
                    ReRender();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }


        private void ButtonDeleteProcessMail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The "as" cast yields null when nothing is selected, and that null is passed on
                // to RemoveProcessMail.
                ProcessMailController.RemoveProcessMail(_dataCollection, _process, ComboBoxMail.SelectedItem as Mail);
                ReRender();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Detaches the three handlers that Initialize attached. Calling Initialize again without
        /// this first would subscribe twice, so each change would be saved twice.
        /// </summary>
        public void CleanUpGarbage()
        {
            MailDetailTabsUserControl.ProcessUserControl.PropertyChanged -= OnPropertyChanged;
            MailDetailTabsUserControl.NoticeUserControl.PropertyChanged -= OnPropertyChanged;
            MailDetailTabsUserControl.ReminderGridUserControl.PropertyChanged -= OnPropertyChanged;
        }
        #endregion
    }
}
