/*
 * Edits the SharePoint site and folder settings of one process and runs SharePoint actions from
 * that form. The host calls Initialize once with the shared data collection and owning window.
 * That call translates the labels and wires six routed commands to their buttons. AugmentForm is
 * then called for each process and fills seventeen text boxes, either from the stored process or
 * from the global defaults in the settings. Save copies those boxes back onto a process and, when
 * a site is assigned for the first time, offers to push the values to the process's connected
 * orders. The open, login and sync commands act on the process's SharePoint controller, which
 * login creates or replaces and shares with an optional documents view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerSharepointUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerSharepointUserControl : UserControl, IReadOnlyUserControl
    {
        /// <summary>
        /// Shared data collection, set in Initialize. AugmentForm's defaults, translation, the
        /// first-time propagation, login and sync all read it, so Initialize must run before any of
        /// them.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Window used as the owner of the confirmation and error dialogues in the first-time
        /// propagation.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Process being edited, set by AugmentForm and null until then; the sync check tests for
        /// that. Its SharepointController is the one the open, login and sync commands use.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Optional documents view. When present, login hands it the new controller (or null) and
        /// refreshes it with the process's document path.
        /// </summary>
        private DirectoryDocumentsUserControl _directoryDocumentsUserControl;
        /// <summary>
        /// Supplied by the host. Sync executes it before synchronising documents.
        /// </summary>
        public RoutedCommand CommandSaveProcess { get; set; }

        #region Command for Buttons
        /// <summary>
        /// Binds each of the six routed commands to its execute and can-execute handlers on this
        /// control and assigns it to its button. WPF then enables each button from its can-execute
        /// handler, so the buttons follow the text box contents without further code here.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding newCommandBinding = new CommandBinding(CommandOpenSharepointSite, CommandOpenSharepointSite_Executed, CanOpenSharepointSite);
            CommandBindings.Add(newCommandBinding);
            ButtonOpenSharepointSite.Command = CommandOpenSharepointSite;

            newCommandBinding = new CommandBinding(CommandOpenSupplierPath, CommandOpenSupplierPath_Executed, CanOpenSupplierPath);
            CommandBindings.Add(newCommandBinding);
            ButtonOpenSharepointSupplierPath.Command = CommandOpenSupplierPath;

            newCommandBinding = new CommandBinding(CommandOpenLogisticsPath, CommandOpenLogisticsPath_Executed, CanOpenLogisticsPath);
            CommandBindings.Add(newCommandBinding);
            ButtonOpenSharepointLogisticDocumentsPath.Command = CommandOpenLogisticsPath;

            newCommandBinding = new CommandBinding(CommandOpenConstructionReportsPath, CommandOpenConstructionReportsPath_Executed, CanOpenConstructionReportsPath);
            CommandBindings.Add(newCommandBinding);
            ButtonOpenSharepointConstructionReportsPath.Command = CommandOpenConstructionReportsPath;

            newCommandBinding = new CommandBinding(CommandSharepointLogin, CommandSharepointLogin_Executed, CanSharepointLogin);
            CommandBindings.Add(newCommandBinding);
            ButtonSharepointLogin.Command = CommandSharepointLogin;


            newCommandBinding = new CommandBinding(CommandSharepointSync, CommandSharepointSync_Executed, CanSharepointSync);
            CommandBindings.Add(newCommandBinding);
            ButtonSharepointSync.Command = CommandSharepointSync;
        }

        /// <summary>
        /// The site view and the login need only a site. The three path commands below also need
        /// their own path text: for example, an empty supplier path disables the supplier button
        /// even when a site is set.
        /// </summary>
        private void CanOpenSharepointSite(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(TextBoxSharepointSite.Text);
        }

        private void CanOpenSupplierPath(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(TextBoxSharepointSite.Text) && !string.IsNullOrEmpty(TextBoxSharepointSupplierPath.Text);
        }

        private void CanOpenLogisticsPath(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(TextBoxSharepointSite.Text) && !string.IsNullOrEmpty(TextBoxSharepointLogisticDocumentsPath.Text);
        }

        private void CanOpenConstructionReportsPath(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(TextBoxSharepointSite.Text) && !string.IsNullOrEmpty(TextBoxSharepointConstructionReportsPath.Text);
        }

        private void CanSharepointLogin(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(TextBoxSharepointSite.Text);
        }

        /// <summary>
        /// Sync needs a loaded process whose controller exists and is logged in, and a progress bar
        /// at exactly zero. Any nonzero bar value keeps the sync button disabled.
        /// </summary>
        private void CanSharepointSync(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _process != null &&  _process.SharepointController != null && _process.SharepointController.IsLoggedIn && ProgressBarSharepointSync.Value == 0;
        }

        /// <summary>
        /// Instance fields, so each control has its own command objects. They are bound only to
        /// this control's CommandBindings in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandOpenSharepointSite = new RoutedCommand();
        public RoutedCommand CommandOpenSupplierPath = new RoutedCommand();
        public RoutedCommand CommandOpenLogisticsPath = new RoutedCommand();
        public RoutedCommand CommandOpenConstructionReportsPath = new RoutedCommand();
        public RoutedCommand CommandSharepointLogin = new RoutedCommand();
        public RoutedCommand CommandSharepointSync = new RoutedCommand();
        #endregion Command for Buttons

        #region Constructor

        /// <summary>
        /// Builds the visual tree only; the control is not usable until Initialize and then
        /// AugmentForm have run.
        /// </summary>
        public ProcessHandlerSharepointUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the shared collection and owner first, because translation reads the collection.
        /// The command bindings depend on the named controls the constructor created.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            HandleTranslation();
            HandleCommandBindings();

            // Takes the progress bar colour from the BackgroundBrush resource found by the normal
            // resource lookup. FindResource throws if no such key is reachable.
            ProgressBarSharepointSync.Foreground = (Brush)FindResource("BackgroundBrush");
        }

        /// <summary>
        /// Remembers the process and the optional documents view, then fills the form. A stored
        /// process shows its own seventeen values. An unstored one gets the sixteen folder and path
        /// defaults from the settings; the site box is not touched, so it keeps whatever text it
        /// already held.
        /// </summary>
        public void AugmentForm(Process process, DirectoryDocumentsUserControl directoryDocumentsUserControl = null)
        {
            _process = process;
            _directoryDocumentsUserControl = directoryDocumentsUserControl;

            if (process.IsStored)
            {
                TextBoxSharepointSite.Text = process.SharepointSite;
                TextBoxSharepointSupplierPath.Text = process.SharepointSupplierPath;
                TextBoxSharepointSupplierInquiryFolder.Text = process.SharepointSupplierInquiryFolder;
                TextBoxSharepointSupplierOfferFolder.Text = process.SharepointSupplierOfferFolder;
                TextBoxSharepointSupplierOrderFolder.Text = process.SharepointSupplierOrderFolder;
                TextBoxSharepointSupplierOrderConfirmationFolder.Text = process.SharepointSupplierOrderConfirmationFolder;
                TextBoxSharepointLogisticDocumentsPath.Text = process.SharepointLogisticDocumentsPath;
                TextBoxSharepointDeliveryNoteFolder.Text = process.SharepointDeliveryNoteFolder;
                TextBoxSharepointProformaFolder.Text = process.SharepointProformaFolder;
                TextBoxSharepointRequiredDocumentsFolder.Text = process.SharepointRequiredDocumentsFolder;
                TextBoxSharepointConstructionReportsPath.Text = process.SharepointConstructionReportsPath;
                TextBoxSharepointConstructionReportDailyFolder.Text = process.SharepointConstructionReportDailyFolder;
                TextBoxSharepointConstructionReportWeeklyFolder.Text = process.SharepointConstructionReportWeeklyFolder;
                TextBoxSharepointConstructionReportMonthlyFolder.Text = process.SharepointConstructionReportMonthlyFolder;
                TextBoxSharepointConstructionReportDelayFolder.Text = process.SharepointConstructionReportDelayFolder;
                TextBoxSharepointPositionlistPath.Text = process.SharepointPositionlistPath;
                TextBoxSharepointMsProjectPath.Text = process.SharepointMsProjectPath;
            }
            else
            {
                TextBoxSharepointSupplierPath.Text = _dataCollection.IxriNoSettings.SharepointSupplierPath;
                TextBoxSharepointSupplierInquiryFolder.Text = _dataCollection.IxriNoSettings.SharepointSupplierInquiryFolder;
                TextBoxSharepointSupplierOfferFolder.Text = _dataCollection.IxriNoSettings.SharepointSupplierOfferFolder;
                TextBoxSharepointSupplierOrderFolder.Text = _dataCollection.IxriNoSettings.SharepointSupplierOrderFolder;
                TextBoxSharepointSupplierOrderConfirmationFolder.Text = _dataCollection.IxriNoSettings
                    .SharepointSupplierOrderConfirmationFolder;
                TextBoxSharepointLogisticDocumentsPath.Text = _dataCollection.IxriNoSettings.SharepointLogisticDocumentsPath;
                TextBoxSharepointDeliveryNoteFolder.Text = _dataCollection.IxriNoSettings.SharepointDeliveryNoteFolder;
                TextBoxSharepointProformaFolder.Text = _dataCollection.IxriNoSettings.SharepointProformaFolder;
                TextBoxSharepointRequiredDocumentsFolder.Text = _dataCollection.IxriNoSettings.SharepointRequiredDocumentsFolder;
                TextBoxSharepointConstructionReportsPath.Text = _dataCollection.IxriNoSettings.SharepointConstructionReportsPath;
                TextBoxSharepointConstructionReportDailyFolder.Text = _dataCollection.IxriNoSettings.SharepointConstructionReportDailyFolder;
                TextBoxSharepointConstructionReportWeeklyFolder.Text =
                    _dataCollection.IxriNoSettings.SharepointConstructionReportWeeklyFolder;
                TextBoxSharepointConstructionReportMonthlyFolder.Text =
                    _dataCollection.IxriNoSettings.SharepointConstructionReportMonthlyFolder;
                TextBoxSharepointConstructionReportDelayFolder.Text = _dataCollection.IxriNoSettings
                    .SharepointConstructionReportDelayFolder;
                TextBoxSharepointPositionlistPath.Text = _dataCollection.IxriNoSettings.SharepointPositionlistPath;
                TextBoxSharepointMsProjectPath.Text = _dataCollection.IxriNoSettings.SharepointMsProjectPath;
            }
        }

        /// <summary>
        /// Writes the form back onto the given process; the ref parameter is never reassigned, so
        /// the caller keeps the same object. The site box is normalised first, so the normalised
        /// text is both stored and shown.
        /// </summary>
        public void Save(ref Process process)
        {
            //Add a / on the beginning of the sharepointSite url
            if (!string.IsNullOrEmpty(TextBoxSharepointSite.Text))
            {
                // Example: 'projects/alpha' becomes '/projects/alpha', '/projects/alpha' is left
                // as is, and an empty box stays empty because of the check above.
                if (!TextBoxSharepointSite.Text.StartsWith("/"))
                {
                    TextBoxSharepointSite.Text = "/" + TextBoxSharepointSite.Text;
                }
            }

            //Get the information if it is first time
            bool isFirstTimeSharePoint = false;

            // This check must read the process before the copy below overwrites SharepointSite. It
            // is true only when the process had no site, the form now has one, and the type is one
            // of the four listed. For example, a rental process going from null to
            // '/projects/alpha' qualifies, but one changing '/a' to '/b' does not.
            if (string.IsNullOrEmpty(process.SharepointSite) && !string.IsNullOrEmpty(TextBoxSharepointSite.Text))
            {
                if (process.ProcessType == ProcessType.RentalProcess||
                    process.ProcessType == ProcessType.InstallationProcess ||
                    process.ProcessType == ProcessType.ManufacturingProcess ||
                    process.ProcessType == ProcessType.SellingProcess)
                {
                    isFirstTimeSharePoint = true;
                }
            }

            process.SharepointSite = TextBoxSharepointSite.Text;
            process.SharepointSupplierPath = TextBoxSharepointSupplierPath.Text;
            process.SharepointSupplierInquiryFolder = TextBoxSharepointSupplierInquiryFolder.Text;
            process.SharepointSupplierOfferFolder = TextBoxSharepointSupplierOfferFolder.Text;
            process.SharepointSupplierOrderFolder = TextBoxSharepointSupplierOrderFolder.Text;
            process.SharepointSupplierOrderConfirmationFolder = TextBoxSharepointSupplierOrderConfirmationFolder.Text;
            process.SharepointLogisticDocumentsPath = TextBoxSharepointLogisticDocumentsPath.Text;
            process.SharepointDeliveryNoteFolder = TextBoxSharepointDeliveryNoteFolder.Text;
            process.SharepointProformaFolder = TextBoxSharepointProformaFolder.Text;
            process.SharepointRequiredDocumentsFolder = TextBoxSharepointRequiredDocumentsFolder.Text;
            process.SharepointConstructionReportsPath = TextBoxSharepointConstructionReportsPath.Text;
            process.SharepointConstructionReportDailyFolder = TextBoxSharepointConstructionReportDailyFolder.Text;
            process.SharepointConstructionReportWeeklyFolder = TextBoxSharepointConstructionReportWeeklyFolder.Text;
            process.SharepointConstructionReportMonthlyFolder = TextBoxSharepointConstructionReportMonthlyFolder.Text;
            process.SharepointConstructionReportDelayFolder = TextBoxSharepointConstructionReportDelayFolder.Text;
            process.SharepointPositionlistPath = TextBoxSharepointPositionlistPath.Text;
            process.SharepointMsProjectPath = TextBoxSharepointMsProjectPath.Text;

            // Propagation runs only after all seventeen values are copied, because it clones them
            // from this process onto the orders.
            if (isFirstTimeSharePoint)
            {
                FirstTimeSharePoint(process);
            }
        }

        /// <summary>
        /// Pushes this process's SharePoint values to its connected orders, and only after the user
        /// answers Yes; No, Cancel or an empty order list leave the orders untouched. It logs in
        /// with the saved site. On success each order is loaded, given the cloned values, the same
        /// controller and a newly assigned directory document path, and then marked changed.
        /// </summary>
        private void FirstTimeSharePoint(Process process)
        {
            List<Process> orders = ProcessController.GetAllConnectedOrders(_dataCollection, process, true);

            if (orders.Count > 0 && PopupControls.YesNoCancelDialogue(_owner,
                _dataCollection.Configuration,
                _dataCollection.Configuration.TranslationCollection.GetTranslation("OverwriteSharepointValues"),
                _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleAcceptMasterData")) ==
                MessageBoxResult.Yes)
            {

                SplashScreenFactory
                .ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                // A fresh controller is created here instead of reusing one already on the
                // process. TryLogin returns the controller to keep, or null with a diagnosis when
                // the login fails.
                process.SharepointController = new SharepointController(_dataCollection);

                string diagnosis;
                process.SharepointController = process.SharepointController.TryLogin(process.SharepointSite, out diagnosis);

                if (process.SharepointController != null)
                {
                    for (int i = 0; i < orders.Count; i++)
                    {
                        // Each order has its own try block, so a failing order is logged against
                        // this process and the remaining orders are still updated.
                        try
                        {
                            var currentOrder = orders[i];
                            currentOrder.Load();

                            process.CloneSharepointValues(ref currentOrder);

                            currentOrder.SharepointController = process.SharepointController;

                            ProcessController.AssignNewDirectoryDocumentPath(_dataCollection, currentOrder);

                            currentOrder.HasChanged = true;
                        }
                        catch (Exception ex)
                        {
                            ex.Log(process);
                        }


                    }

                    // The whole list goes to storage, including any order whose update threw and
                    // was logged.
                    StoringProcessor.HandleStorable(orders);
                }
                else
                {
                    // The loading indicator is stopped before the error dialogue opens, so the
                    // dialogue shows the login diagnosis without it.
                    SplashScreenFactory.StopSplashScreen();

                    PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, diagnosis);
                }
                // Reached on both branches after a Yes, so the indicator is stopped whether the
                // login succeeded or not.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Sets the seventeen labels through the translator for the shared collection, one key per
        /// label. The site label uses FormSharepointSitePath; every other key is 'Form' followed by
        /// the label's name without its 'Label' prefix.
        /// </summary>
        private void HandleTranslation()
        {
            var cT = ControlTranslator.Instance(_dataCollection);

            cT.TranslateLabel(LabelSharepointSite, "FormSharepointSitePath");
            cT.TranslateLabel(LabelSharepointSupplierPath, "FormSharepointSupplierPath");
            cT.TranslateLabel(LabelSharepointSupplierInquiryFolder, "FormSharepointSupplierInquiryFolder");
            cT.TranslateLabel(LabelSharepointSupplierOfferFolder, "FormSharepointSupplierOfferFolder");
            cT.TranslateLabel(LabelSharepointSupplierOrderFolder, "FormSharepointSupplierOrderFolder");
            cT.TranslateLabel(LabelSharepointSupplierOrderConfirmationFolder, "FormSharepointSupplierOrderConfirmationFolder");
            cT.TranslateLabel(LabelSharepointLogisticDocumentsPath, "FormSharepointLogisticDocumentsPath");
            cT.TranslateLabel(LabelSharepointDeliveryNoteFolder, "FormSharepointDeliveryNoteFolder");
            cT.TranslateLabel(LabelSharepointProformaFolder, "FormSharepointProformaFolder");
            cT.TranslateLabel(LabelSharepointRequiredDocumentsFolder, "FormSharepointRequiredDocumentsFolder");
            cT.TranslateLabel(LabelSharepointConstructionReportsPath, "FormSharepointConstructionReportsPath");
            cT.TranslateLabel(LabelSharepointConstructionReportDailyFolder, "FormSharepointConstructionReportDailyFolder");
            cT.TranslateLabel(LabelSharepointConstructionReportWeeklyFolder, "FormSharepointConstructionReportWeeklyFolder");
            cT.TranslateLabel(LabelSharepointConstructionReportMonthlyFolder, "FormSharepointConstructionReportMonthlyFolder");
            cT.TranslateLabel(LabelSharepointConstructionReportDelayFolder, "FormSharepointConstructionReportDelayFolder");
            cT.TranslateLabel(LabelSharepointPositionlistPath, "FormSharepointPositionlistPath");
            cT.TranslateLabel(LabelSharepointMsProjectPath, "FormSharepointMsProjectPath");
        }

        /// <summary>
        /// Opens the site in the box through the process's current controller. Any exception from
        /// the call is logged and otherwise ignored.
        /// </summary>
        private void CommandOpenSharepointSite_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _process.SharepointController.OpenSharepointInBrowser(TextBoxSharepointSite.Text);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Like opening the site, but also passes the supplier path text as the second argument.
        /// </summary>
        private void CommandOpenSupplierPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _process.SharepointController.OpenSharepointInBrowser(TextBoxSharepointSite.Text, TextBoxSharepointSupplierPath.Text);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same pattern as the supplier path, using the logistic documents path text.
        /// </summary>
        private void CommandOpenLogisticsPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _process.SharepointController.OpenSharepointInBrowser(TextBoxSharepointSite.Text, TextBoxSharepointLogisticDocumentsPath.Text);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same pattern again, using the construction reports path text.
        /// </summary>
        private void CommandOpenConstructionReportsPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _process.SharepointController.OpenSharepointInBrowser(TextBoxSharepointSite.Text, TextBoxSharepointConstructionReportsPath.Text);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Logs in with the site text from the box rather than the stored process value, so unsaved
        /// edits are used. An existing controller is reused for the attempt and is then replaced by
        /// what TryLogin returns, which is null on failure; the diagnosis is shown in either case.
        /// </summary>
        private void CommandSharepointLogin_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_process.SharepointController == null)
                {
                    _process.SharepointController = new SharepointController(_dataCollection);
                }

                string diagnosis;
                _process.SharepointController = _process.SharepointController.TryLogin(TextBoxSharepointSite.Text, out diagnosis);
                TextBoxSharepointDiagnosis.Text = diagnosis;

                if (_process.SharepointController != null)
                {
                    // On success the process's document path is rebuilt from the logged-in
                    // controller, and the documents view, if any, gets the same controller.
                    _process.DirectoryDocumentPath = _process.SharepointController.BuildSharepointUrl(true);

                    if (_directoryDocumentsUserControl != null)
                    {
                        _directoryDocumentsUserControl.SharepointController = _process.SharepointController;
                    }
                }
                else
                {
                    // On failure the view loses its controller and the process path is cleared.
                    // Without a view, the process keeps its earlier path.
                    if (_directoryDocumentsUserControl != null)
                    {
                        _directoryDocumentsUserControl.SharepointController = null;
                        _process.DirectoryDocumentPath = null;
                    }
                }

                // The view reloads from the process path, which is null after a failed login.
                if (_directoryDocumentsUserControl != null)
                {
                    _directoryDocumentsUserControl.RefreshPathContent(null, _process.DirectoryDocumentPath);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Runs the host's save command first, then zeroes the bar and passes it to
        /// SyncPositionsRequiredDocuments together with the process. An exception from any step is
        /// logged, and the steps after it are skipped.
        /// </summary>
        private void CommandSharepointSync_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                CommandSaveProcess.Execute(null, null);
                ProgressBarSharepointSync.Value = 0;
                DirectoryDocumentController.SyncPositionsRequiredDocuments(_dataCollection, _process, ProgressBarSharepointSync);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Backing value; the setter below applies the state to the controls before storing it.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// Read-only mode locks all seventeen editable boxes and disables the login and sync
        /// buttons. The diagnosis box and the three open buttons are left alone, so SharePoint can
        /// still be viewed.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                TextBoxSharepointSite.IsReadOnly = value;
                TextBoxSharepointConstructionReportsPath.IsReadOnly = value;
                TextBoxSharepointConstructionReportDailyFolder.IsReadOnly = value;
                TextBoxSharepointConstructionReportWeeklyFolder.IsReadOnly = value;
                TextBoxSharepointConstructionReportMonthlyFolder.IsReadOnly = value;
                TextBoxSharepointConstructionReportDelayFolder.IsReadOnly = value;
                TextBoxSharepointSupplierPath.IsReadOnly = value;
                TextBoxSharepointSupplierInquiryFolder.IsReadOnly = value;
                TextBoxSharepointSupplierOfferFolder.IsReadOnly = value;
                TextBoxSharepointSupplierOrderFolder.IsReadOnly = value;
                TextBoxSharepointSupplierOrderConfirmationFolder.IsReadOnly = value;
                TextBoxSharepointLogisticDocumentsPath.IsReadOnly = value;
                TextBoxSharepointDeliveryNoteFolder.IsReadOnly = value;
                TextBoxSharepointProformaFolder.IsReadOnly = value;
                TextBoxSharepointRequiredDocumentsFolder.IsReadOnly = value;
                TextBoxSharepointPositionlistPath.IsReadOnly = value;
                TextBoxSharepointMsProjectPath.IsReadOnly = value;

                ButtonSharepointLogin.IsEnabled = !value;
                ButtonSharepointSync.IsEnabled = !value;

                _isReadOnly = value;
            }
        }

        #endregion Constructor
    }
}
