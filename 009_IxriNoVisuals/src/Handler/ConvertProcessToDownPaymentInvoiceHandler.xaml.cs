/*
 * Shows a modal window that turns part of a source process into a down-payment invoice position on
 * a target process. Initialize recomputes the invoiced and credited flags of the source process's
 * down payments. It derives a remaining amount from the totals and hands it, with the source
 * total, to DownPaymentUserControl, where the user edits the down payment. On save, that down
 * payment becomes a position on the target process, and process payments and book entries are
 * created. The changed objects are either queued in the caller's storables list or stored at once.
 * Saved reports success to the caller, and closing with unsaved input can prompt to save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ConvertProcessToDownPaymentInvoiceHandler.xaml
    /// </summary>
    public partial class ConvertProcessToDownPaymentInvoiceHandler : Window
    {
        #region Members

        /// <summary>
        /// The null initializer applies only to _targetProcess; both fields are set in Initialize
        /// before anything reads them.
        /// </summary>
        Process _sourceProcess, _targetProcess = null;
        /// <summary>
        /// Built for the target process and read only in Initialize, to compute FullyBilled.
        /// </summary>
        List<ArticleDeliveryStatusHelper> _articleStatusList;
        DataCollection _dataCollection;
        /// <summary>
        /// When non-null, Save appends the changed objects here for the caller to store later; when
        /// null, Save stores them itself through StoringProcessor.
        /// </summary>
        List<IStorableBase> _storablesToStore;

        /// <summary>
        /// Set to true only after a successful save; Window_Closing reads it to skip the save
        /// prompt.
        /// </summary>
        public bool Saved { get; set; }
        /// <summary>
        /// Set once in Initialize; being fully billed only shows a message, and the window still
        /// opens with saving available.
        /// </summary>
        public bool FullyBilled { get; set; }
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();

        #endregion Members

        #region Constructors

        /// <summary>
        /// storablesToStore may be null, which selects immediate storing in Save.
        /// </summary>
        public ConvertProcessToDownPaymentInvoiceHandler(Window owner, DataCollection dataCollection, Process sourceProcess, Process targetProcess,
            List<IStorableBase> storablesToStore)
        {
            _storablesToStore = storablesToStore;

            InitializeComponent();
            Initialize(owner, dataCollection, sourceProcess, targetProcess);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The process fields must be assigned before the helper list and totals are computed;
        /// translation and command bindings come last, once the controls are filled.
        /// </summary>
        private void Initialize(Window owner, DataCollection dataCollection, Process sourceProcess, Process targetProcess)
        {
            Owner = owner;
            _dataCollection = dataCollection;
            _sourceProcess = sourceProcess;
            _targetProcess = targetProcess;

            _articleStatusList = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection, _targetProcess);
            FullyBilled = ArticleDeliveryController.CheckIfFullyBilled(_articleStatusList);

            if (FullyBilled)
            {
                // The information dialog is owned by the caller's window, because this window is
                // not shown yet.
                PopupControls.InformationDialogue(owner, _dataCollection.Configuration,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyBilledMessage"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyBilledMessageHeadline"));
            }

            decimal fullTotal = _sourceProcess.TotalPrecalculated;
            // Erstmal die falsch gesetzen Eigenschaften korrigieren
            foreach (DownPayment downPayment in _sourceProcess.DownPayments)
            {
                // The flags are recomputed from stored data before the sums below, because those
                // sums filter on IsInvoiced and IsCredited.
                downPayment.IsInvoiced = DownPaymentController.CheckIfFullyInvoiceBilled(dataCollection, downPayment);
                downPayment.IsCredited = DownPaymentController.CheckIfFullyCreditedInvoiceBilled(dataCollection, downPayment);
            }
            decimal downTotal = _sourceProcess.DownPayments.Sum(dp => dp.Value);
            decimal downPatialTotal = _sourceProcess.DownPayments
                .Where(dp => dp.IsInvoiced)
                .Sum(dp => dp.Value);
            decimal downCreditTotal = _sourceProcess.DownPayments
                .Where(dp => dp.IsCredited)
                .Sum(dp => dp.Value);
            // Example: a total of 1000, down payments of 300 (200 of them invoiced, none credited)
            // and an invoiced gross of 500 give 1000 - (300 + (500 - 200 + 0)) = 400. A missing
            // invoiced gross counts as 0.
            decimal roundingDiff = fullTotal -
                (downTotal +
                 (_sourceProcess.TotalInvoicedGrossPrecalculated.GetValueOrDefault(0) - downPatialTotal + downCreditTotal));
            // The control receives both the full source total and the difference computed above as
            // its starting figures.
            DownPaymentUserControl.Initialize(this, _dataCollection, _sourceProcess, _sourceProcess.TotalPrecalculated, roundingDiff);

            TranslateControls();
            HandleCommandBindings();
        }

        #region Translation

        private void TranslateControls()
        {
            // Culture is set up before any text is looked up for the window, buttons and title.
            Controller.CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "TitleConvertProcessToDownPaymentInvoiceHandler");
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        #endregion Translation

        #region CommandBindings

        private void HandleCommandBindings()
        {
            // The buttons run through routed commands rather than click handlers, so the key
            // gestures below reach the same handlers.
            CommandBinding CommandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(CommandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding CommandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+Return saves and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion CommandBindings

        #region CommandHandling

        /// <summary>
        /// Zur Kontrolle, ob alle Eingaben korrekt und/oder vollständig sind.
        /// </summary>
        /// <returns></returns>
        private bool IsValid(ref string errorMessage)
        {
            // Only the user control's checks apply; it fills errorMessage when it reports invalid
            // input.
            bool isValid = true;

            if (!DownPaymentUserControl.IsValid(ref errorMessage))
                isValid = false;

            return isValid;
        }

        /// <summary>
        /// Returns false and changes nothing when the control's own Save fails; otherwise it builds
        /// and stores everything and returns true.
        /// </summary>
        private bool Save()
        {
            bool storingSuccessful = false;

            if (DownPaymentUserControl.Save())
            {
                DownPayment downPayment = DownPaymentUserControl.DownPayment;
                // Creates the down-payment invoice position on the target process from the source
                // process and the edited down payment.
                Position down = DownPaymentController.SetBasePropertiesForDownPaymentInvoice(_sourceProcess, _targetProcess, downPayment);

                // The helper records the new position as billed for its ChargedAmount with nothing
                // delivered, tied to the target process and its root process.
                ArticleDeliveryStatusHelper articleDeliveryStatusHelper = new ArticleDeliveryStatusHelper();
                articleDeliveryStatusHelper.Position = down;
                articleDeliveryStatusHelper.ProcessHashcode = _targetProcess.Hashcode;
                articleDeliveryStatusHelper.Process = _targetProcess;
                articleDeliveryStatusHelper.RootProcessHashcode = _targetProcess.RootProcessHashcode;
                articleDeliveryStatusHelper.DeliveredQuantity = 0;
                articleDeliveryStatusHelper.BilledQuantity = down.ChargedAmount;

                // The down payment is saved before the payments for the target invoice are derived
                // from it.
                DownPaymentController.SaveDownPayment(_dataCollection, downPayment);

                // Book entries are not stored here; one is created for each payment in the loops
                // below.
                List<ProcessPayment> processPayments = DownPaymentController.HandleDownPaymentForTargetInvoice(_dataCollection, _targetProcess, down.SingleObjectToList(), downPayment);

                // Both branches do the same work and differ only in whether objects are queued for
                // the caller or stored now.
                if (_storablesToStore != null)
                {
                    _storablesToStore.AddUnique(_sourceProcess);
                    _storablesToStore.AddUnique(_targetProcess);
                    _storablesToStore.AddUnique(articleDeliveryStatusHelper);

                    foreach (ProcessPayment processPayment in processPayments)
                    {
                        // Each payment is also attached to the target process before its book
                        // entry is created.
                        _targetProcess.ProcessPayments.Add(processPayment);
                        _storablesToStore.AddUnique(processPayment);

                        BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(_dataCollection, processPayment, null);
                    }
                }
                else
                {
                    // No caller list was given, so the source, target, helper and each payment are
                    // stored immediately.
                    StoringProcessor.HandleStorable(_sourceProcess);
                    StoringProcessor.HandleStorable(_targetProcess);
                    StoringProcessor.HandleStorable(articleDeliveryStatusHelper);

                    foreach (var processPayment in processPayments)
                    {
                        _targetProcess.ProcessPayments.Add(processPayment);
                        StoringProcessor.HandleStorable(processPayment);

                        BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(_dataCollection, processPayment, null);
                    }
                }

                storingSuccessful = true;
            }

            return storingSuccessful;
        }

        #endregion CommandHandling

        #region EventHandling

        /// <summary>
        /// Any exception from validation or saving is logged and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    if (Save())
                    {
                        Saved = true;
                        // Saved is set before Close, so Window_Closing does not ask again.
                        Close();
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion EventHandling

        #endregion Methods

        #region WindowEvents

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once this window has loaded, and the window is
                // brought to the front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Focus goes back to the owner window when this one closes.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The prompt is shown only if Save is enabled, the user wants the question and nothing has
        /// been saved yet. Yes validates and saves, or cancels the close if validation or the save
        /// fails; No closes without saving; Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If anything in the prompt throws, the exception is logged and the close goes ahead
            // unless e.Cancel was already set.
            try
            {
                // Der Anwender möchte die Seite ohne Zwischenspeichern verlassen
                // Dann kann eine Nachfrage gestellt werden.
                if (ButtonSave.IsEnabled)
                {
                    if (_dataCollection.CurrentUser.ShowSaveQuestionOnClosing)
                    {
                        if (!this.Saved)
                        {
                            MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                string errorMessage = null;
                                if (IsValid(ref errorMessage))
                                {
                                    if (Save())
                                        Saved = true;
                                    else
                                        e.Cancel = true;
                                }
                                else
                                {
                                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);

                                    e.Cancel = true;
                                }
                            }
                            else if (messageBoxResult == MessageBoxResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion WindowEvents
    }
}
