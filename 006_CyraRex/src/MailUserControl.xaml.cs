/*
 * Hosts the mail tab: a ribbon, a data grid of mails and a detail panel for the selected mail. The
 * constructor runs Initialize while the _initializing flag is set, so property changes raised
 * during setup are not saved. Ribbon buttons and the Delete key are tied to routed commands whose
 * handlers change or fetch mails. Each handler ends by calling ReRenderDataGrid, which rebuilds
 * the filtered, date-sorted list and moves the PropertyChanged subscriptions onto the mails now
 * shown. OnPropertyChanged then saves each edit, whether it comes from a mail or from a detail
 * tab.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex
{
    public partial class MailUserControl : UserControl, ITabUserControl
    {
        public string Identification { get; set; }

        /// <summary>
        /// Created on the first fetch and reused for later fetches.
        /// </summary>
        MailController mailController;
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// True only while the constructor runs Initialize; OnPropertyChanged ignores changes while
        /// it is set.
        /// </summary>
        private bool _initializing;

        public RoutedCommand CommandRemoveMail = new RoutedCommand();
        public RoutedCommand CommandFilter = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        public RoutedCommand CommandFetchMails = new RoutedCommand();

        public MailUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            // Keeps the loading spinner visible until InitialLoading reports that all data has
            // loaded.
            InitialLoading.CheckLoaded(
                this,
                () => { return InitialLoading.AllLoaded; },
                () =>
                {
                    // The callback may not run on the UI thread, so hiding the spinner is sent
                    // through the control's Dispatcher.
                    this.Dispatcher.Invoke(() =>
                    {
                        InitialLoadingSpinner.Visibility = Visibility.Collapsed;
                    });
                });

            this.InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");
            _initializing = true;
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            this.Identification = identification;

            Initialize();

            _initializing = false;
        }

        /// <summary>
        /// Columns are rendered before ReRenderDataGrid fills the rows, and the detail tabs are
        /// initialized before their child controls get PropertyChanged handlers.
        /// </summary>
        private void Initialize()
        {
            TranslateControls();
            InitializeFilter();

            Ribbon.NewButton.Initialize(_owner, _threadUtilities, _dataCollection);
            MailDetailTabsUserControl.Initialize(_owner, _dataCollection);

            // Edits made in the detail tabs reach OnPropertyChanged with a non-Mail sender, so
            // they are saved against the selected grid row.
            MailDetailTabsUserControl.ProcessUserControl.PropertyChanged += OnPropertyChanged;
            MailDetailTabsUserControl.NoticeUserControl.PropertyChanged += OnPropertyChanged;
            MailDetailTabsUserControl.ReminderGridUserControl.PropertyChanged += OnPropertyChanged;

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.MailColumns, true);

            ReRenderDataGrid();

            HandleCommandBindings();
        }

        /// <summary>
        /// Method to translate all Gui controls of this control
        /// </summary>
        private void TranslateControls()
        {
            IxriNo.Visuals.Controller.CultureControls.InitializeCulture(_dataCollection);

            ControlTranslator.Instance(_dataCollection);
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            Ribbon.TranslateControls(_dataCollection);
        }

        private void HandleCommandBindings()
        {
            // The new-process command belongs to the ribbon's New button; it has no CanExecute
            // handler, so it is always enabled here.
            CommandBinding commandBindingNewProcess = new CommandBinding(Ribbon.NewButton.CommandNewExecuting, CommandNewProcessExecuting);
            CommandBindings.Add(commandBindingNewProcess);

            CommandBinding commandBindingRemoveMail = new CommandBinding(CommandRemoveMail, RemoveMailExecuted, CanDeleteMail);
            CommandBindings.Add(commandBindingRemoveMail);
            // Giving the ribbon buttons these commands makes their clicks route up to this
            // control's CommandBindings.
            Ribbon.DeleteButton.Command = CommandRemoveMail;

            CommandBinding commandBindingFilter = new CommandBinding(CommandFilter, CommandFilter_Executed);
            CommandBindings.Add(commandBindingFilter);
            Ribbon.SearchButton.Command = CommandFilter;

            CommandBinding commandBindingResetFilter = new CommandBinding(CommandResetFilter, CommandResetFilter_Executed);
            CommandBindings.Add(commandBindingResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;


            CommandBinding commandBindingFetchMails = new CommandBinding(CommandFetchMails, CommandFetchMails_Executed);
            CommandBindings.Add(commandBindingFetchMails);
            Ribbon.RefreshButton.Command = CommandFetchMails;


            // The Delete key on the grid raises the same command, so CanDeleteMail also governs
            // the key.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemoveMail);
        }

        private void CanDeleteMail(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks the combined rights bitmask of the current user for DELETE on mails; when it
            // is false, both the Delete button and the Delete key are disabled.
            e.CanExecute = _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Mail, "DELETE");
        }

        private void RemoveMailExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                // Nothing is deleted unless the user confirms with OK, but the grid is still
                // re-rendered after a cancel.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Mail") == MessageBoxResult.OK)
                {
                    // Indexing SelectedItems while removing mails is possible because the grid
                    // shows a separate list built by ToList, not _dataCollection.Mails itself.
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        Mail mail = (Mail)DataGrid.SelectedItems[i];
                        // The mail's own documents are marked deleted and stored before the mail
                        // is, looked up by the mail's Hashcode with owner type Mail.
                        foreach (Document mailDocument in Document.LoadDocumentsForOwner(_dataCollection.Configuration, _dataCollection.Client, mail.Hashcode, OwnerType.Mail))
                        {
                            mailDocument.IsDeleted = true;
                            StoringProcessor.HandleStorable(mailDocument);
                        }
                        mail.IsDeleted = true;
                        _dataCollection.Mails.Remove(mail);
                        StoringProcessor.HandleStorable(mail);
                    }
                }

                ReRenderDataGrid();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandNewProcessExecuting(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Runs only when a mail is selected; that mail is linked to the new process.
                if (DataGrid.SelectedItem != null)
                {
                    Process process = null;
                    // The parameter is the handler that created the process, and the process is
                    // read from whichever handler type it is; for any other parameter, process
                    // stays null.
                    switch (e.Parameter)
                    {
                        case Handler.ProcessHandler processHandler:
                            process = processHandler.CurrentStorable;
                            break;

                        case Handler.ShortProcessHandler shortProcessHandler:
                            process = shortProcessHandler.CurrentStorable;
                            break;

                        case Handler.ProcessLetterHandler processLetterHandler:
                            process = processLetterHandler.CurrentStorable;
                            break;

                        case Handler.AbsenceProcessHandler absenceProcessHandler:
                            process = absenceProcessHandler.Process;
                            break;
                    }


                    ProcessMailController.CreateNewProcessMail(_dataCollection, process, DataGrid.SelectedItem as Mail, false, true);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandResetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                // Clearing the account list removes the combo box selection; ReRenderDataGrid then
                // fills the list again with nothing selected, so the account filter no longer
                // applies.
                Ribbon.ComboBoxMailAccounts.ItemsSource = null;

                ReRenderDataGrid();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandFetchMails_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Fetches from the account chosen in the combo box, or from every account of
                // DataCollection.CurrentInstance when none is chosen.
                var mailAccounts = new System.Collections.Generic.List<MailAccount>();
                if (Ribbon.ComboBoxMailAccounts.SelectedItem != null)
                {
                    mailAccounts.Add((MailAccount)Ribbon.ComboBoxMailAccounts.SelectedItem);
                }
                else
                {
                    mailAccounts.AddRange(DataCollection.CurrentInstance.MailAccounts);
                }

                int i = 0;
                foreach (var mailAccount in mailAccounts)
                {
                    i++;
                    // Gives the splash screen a progress text built from the counter, such as "2 /
                    // 3" for the second of three accounts.
                    string additionalInfo = string.Format("{1} / {2}", mailAccount.Name, i, mailAccounts.Count);

                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Processing, additionalInfo);
                    // Each account has its own try/finally, so a failing account is logged, its
                    // splash screen is closed, and the loop goes on with the next account.
                    try
                    {
                        if (mailController == null)
                        {
                            mailController = new MailController();
                        }

                        mailController.FetchMails(mailAccount);
                    }
                    catch (Exception ex) { ex.Log(); }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen();
                    }
                }

                ReRenderDataGrid();
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Rebuilds the grid from _dataCollection.Mails, newest first, filtered by the selected
        /// account and the search text, and keeps the previous selection where possible.
        /// </summary>
        public void ReRenderDataGrid()
        {
            object selectedItem = DataGrid.SelectedItem;

            // Fills the combo box again with the current accounts, sorted by name.
            Ribbon.ComboBoxMailAccounts.ItemsSource = _dataCollection.MailAccounts.OrderBy((m) => m.Name);

            if (DataGrid.ItemsSource != null)
            {
                // Handlers are taken off the mails shown so far before the new list subscribes, so
                // no mail keeps a handler from an older list or gets a second one, which would
                // save each change twice.
                DataGrid.ItemsSource.Cast<Mail>().ToList().ForEach(m => m.PropertyChanged -= OnPropertyChanged);
            }

            var mailToDisplay = _dataCollection.Mails.OrderByDescending(m => m.DateReceived).ToList();

            if (Ribbon.ComboBoxMailAccounts.SelectedItem != null)
            {
                // Keeps only mails whose MailAccount equals the selected account.
                mailToDisplay = mailToDisplay.Where(m => m.MailAccount == Ribbon.ComboBoxMailAccounts.SelectedItem as MailAccount).ToList();
            }

            var search = this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!string.IsNullOrEmpty(search))
            {
                // A mail is kept if the search text appears in From, Subject or To, ignoring case.
                mailToDisplay = mailToDisplay.Where(m => m.From.Contains(search, StringComparison.InvariantCultureIgnoreCase)
                                                      || m.Subject.Contains(search, StringComparison.InvariantCultureIgnoreCase)
                                                      || m.To.Contains(search, StringComparison.InvariantCultureIgnoreCase)).ToList();
            }

            mailToDisplay.ForEach(m => m.PropertyChanged += OnPropertyChanged);
            // Clearing ItemsSource first makes the grid drop its old rows before the new list is
            // bound.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = mailToDisplay;

            // Selects the previously selected mail again in the new list, if there was one.
            if (selectedItem != null)
            {
                DataGrid.SelectedItem = selectedItem;
            }

            // Refreshes the details for whatever is now selected, which can be null.
            MailDetailTabsUserControl.RefreshUi((Mail)DataGrid.SelectedItem);
        }

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the search box applies the filter, like the Search button.
                if (_dataCollection != null && e.Key == Key.Return)
                    ReRenderDataGrid();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // While _initializing is true, changes are not saved.
            if (!_initializing)
            {
                Mail mail;
                // Mails in the grid send themselves as the sender; the detail tab controls do not,
                // so the selected grid mail is used for them.
                if (sender is Mail)
                {
                    mail = (Mail)sender;
                }
                else
                {
                    mail = (Mail)DataGrid.SelectedItem;
                }

                // Passes the property name along so SaveMailAndRelations knows what changed.
                MailDetailTabsUserControl.SaveMailAndRelations(mail, e.PropertyName);
            }
        }


        private void DataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var originalSource = e.MouseDevice.DirectlyOver;

                if (originalSource is FrameworkElement)
                {
                    // Refreshes the details only when the click lands inside a data row, not on a
                    // header or on empty grid space.
                    var element = ((FrameworkElement)originalSource).FindAncestor<DataGridRow>();
                    if (element != null)
                    {
                        MailDetailTabsUserControl.RefreshUi((Mail)DataGrid.SelectedItem);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
    }
}
