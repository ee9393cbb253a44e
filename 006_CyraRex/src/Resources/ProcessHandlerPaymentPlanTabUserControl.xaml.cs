/*
 * Shows and edits the instalment payment plan of a process and turns its state changes into saved
 * data and invoices. Initialize wires the lookups, translations, validation and change handlers,
 * then AugmentForm loads the plan of a process, or defaults, into private working fields and the
 * controls. Every date, count, interval or creation-day edit recomputes the dependent values and
 * rebuilds the instalment preview grid. State changes made through the buttons set the state combo
 * box, and its selection handler relabels the buttons and, for Ongoing, Paused, Cancelled and
 * Completed, saves the plan. Save copies the working fields back onto the process's PaymentPlan,
 * and Complete builds a final invoice for the instalments still open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerPaymentPlanTabUserControl : UserControl
    {
        /// <summary>
        /// Created in TranslateControls; HandleButtons uses it to relabel the state button, so
        /// TranslateControls must run before the first HandleButtons call.
        /// </summary>
        ControlTranslator _controlTranslator;

        /// <summary>
        /// Backing field shared by CurrentProcess and SavePaymentPlanOnly, which passes it by
        /// reference to Save.
        /// </summary>
        Process _process;
        public Process CurrentProcess
        {
            get { return _process; }
            set { _process = value; }
        }
        /// <summary>
        /// Instalment count used for processes without a stored plan; Initialize defaults it to 12.
        /// </summary>
        public int Runtime { get; set; }

        Window _owner;
        DataCollection _dataCollection;

        /// <summary>
        /// Working copies of the PaymentPlan fields: AugmentForm fills them from the plan or with
        /// defaults, the handlers below change them, and Save writes them back. Their values can
        /// differ from what the controls show until a handler runs.
        /// </summary>
        int _installments;
        DateTime _lastDay;
        DateTime _firstDay;
        PaymentInterval _interval;
        SpecialDateRelativeDayOfMonth _invoiceCreatedDay;
        /// <summary>
        /// Number of instalments already invoiced; the preview numbers its future rows after this
        /// count, and Complete raises it to the full count.
        /// </summary>
        int _installmentsCreated;
        PaymentPlanState _state;
        /// <summary>
        /// Date of the latest invoice of the plan, or null when none exists; the preview then
        /// starts counting from the first day instead.
        /// </summary>
        DateTime? _mostRecentDay;
        /// <summary>
        /// Set by Save while it runs, so that state combo changes made inside Save do not start a
        /// nested SavePaymentPlanOnly.
        /// </summary>
        bool _isSaving;

        #region Routed Commands
        public RoutedCommand CommandChangeState = new RoutedCommand();
        public RoutedCommand CommandChangeStateCancel = new RoutedCommand();
        public RoutedCommand CommandChangeStateComplete = new RoutedCommand();

        /// <summary>
        /// Routes each of the three state buttons through a routed command to its handler:
        /// ChangeState toggles, Cancel and Complete end the plan.
        /// </summary>
        void HandleCommandBindings()
        {
            CommandBindings.Add(new CommandBinding(CommandChangeState, ChangeState));
            ButtonChangeState.Command = CommandChangeState;

            CommandBindings.Add(new CommandBinding(CommandChangeStateCancel, Cancel));
            ButtonChangeStateCancel.Command = CommandChangeStateCancel;

            CommandBindings.Add(new CommandBinding(CommandChangeStateComplete, Complete));
            ButtonChangeStateComplete.Command = CommandChangeStateComplete;
        }

        #endregion

        public ProcessHandlerPaymentPlanTabUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call order matters: TranslateControls creates the translator before AugmentForm reaches
        /// HandleButtons, and the change handlers are attached before AugmentForm so that the
        /// values it sets pass through them.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, int runtime = 12)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Runtime = runtime;

            ComboBoxInterval.ItemsSource = StaticTranslatableEnumCollection<PaymentInterval>.GetObjects(PaymentInterval.Deactivated.SingleObjectToList());
            ComboBoxDayCreated.ItemsSource = DefaultSpecialDateRelativeDayOfMonthCollectionWithoutImmediately.GetObjects();
            ComboBoxState.ItemsSource = StaticTranslatableEnumCollection<PaymentPlanState>.GetObjects();

            DataGrid.Columns.Clear();
            // Grid columns come from the configuration, not from the Instalments class, so the
            // shown columns depend on PaymentPlanInstalmentOverviewColumns.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PaymentPlanInstalmentOverviewColumns, true);

            TranslateControls();

            // Only positive numeric input is accepted by the validator; HandleInstalmentChanges
            // still clamps the parsed value to the range 1 to 1000.
            ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxInstalments);
            TextBoxInstalments.LostFocus += TextBoxInstalments_LostFocus;
            DatePickerFirstDay.SelectedDateChanged += DatePickerFirstDay_SelectedDateChanged;
            DatePickerLastDay.SelectedDateChanged += DatePickerLastDay_SelectedDateChanged;
            ComboBoxDayCreated.SelectionChanged += ComboBoxDayCreated_SelectionChanged;
            ComboBoxInterval.SelectionChanged += ComboBoxInterval_SelectionChanged;
            ComboBoxState.SelectionChanged += ComboBoxState_SelectionChanged;
            TextBoxInstalments.KeyUp += TextBoxInstalments_KeyUp;
            DatePickerFirstDay.KeyUp += DatePickerFirstDay_KeyUp;
            DatePickerLastDay.KeyUp += DatePickerLastDay_KeyUp;

            // No process is passed here, so the form starts with default plan values until a
            // caller passes a process to AugmentForm.
            AugmentForm();
            HandleCommandBindings();
            CalculateInstalmentsPreview();
        }

        void TranslateControls()
        {
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            _controlTranslator.TranslateLabel(LabelDayCreated, "FormDayCreated");
            _controlTranslator.TranslateLabel(LabelFirstDay, "FormFirstDayPaymentPlan");
            _controlTranslator.TranslateLabel(LabelInstalmentOverview, "FormInstalmentOverview");
            _controlTranslator.TranslateLabel(LabelInstalments, "FormInstalments");
            _controlTranslator.TranslateLabel(LabelInstalmentsCreated, "FormInstalmentsCreated");
            _controlTranslator.TranslateLabel(LabelInterval, "FormInterval");
            _controlTranslator.TranslateLabel(LabelLastDay, "FormLastDayPaymentPlan");
            _controlTranslator.TranslateLabel(LabelState, "FormState");

            _controlTranslator.TranslateButton(ButtonChangeState, "ButtonChangePaymentPlanStateSetPlan");
            _controlTranslator.TranslateButton(ButtonChangeStateCancel, "ButtonChangePaymentPlanStateSetCancel");
            _controlTranslator.TranslateButton(ButtonChangeStateComplete, "ButtonChangePaymentPlanStateSetComplete");

            _controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");
        }


        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Only the state button and the plan input controls are locked; the cancel and complete
        /// buttons keep whatever HandleButtons gave them.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            ButtonChangeState.IsEnabled = !isReadOnly;
            TextBoxInstalments.IsEnabled = !IsReadOnly;
            ComboBoxDayCreated.IsEnabled = !IsReadOnly;
            ComboBoxInterval.IsEnabled = !IsReadOnly;
            DatePickerFirstDay.IsEnabled = !IsReadOnly;
            DatePickerLastDay.IsEnabled = !IsReadOnly;
        }

        /// <summary>
        /// Takes effect only while the process has no stored plan, so the instalment count of a
        /// plan that already exists is never replaced by a new runtime.
        /// </summary>
        public void SetRuntime(int i)
        {
            if (CurrentProcess == null || CurrentProcess.PaymentPlan == null)
            {
                Runtime = i;
                _installments = Runtime;
                TextBoxInstalments.Text = _installments.ToString();
            }
        }

        /// <summary>
        /// Loads a stored plan as it is. Without one it builds defaults: Unconfirmed, monthly,
        /// created on the last working day, Runtime instalments. The first day is derived from the
        /// process's first working day for rental, installation and manufacturing processes that
        /// have one, and from today otherwise. The last day is then computed from the count.
        /// </summary>
        public void AugmentForm(Process process = null)
        {
            CurrentProcess = process;

            if (process != null && process.PaymentPlan != null)
            {
                _installmentsCreated = process.PaymentPlan.InstallmentsCreated;
                _state = process.PaymentPlan.State;
                _mostRecentDay = process.PaymentPlan.InvoiceMostRecentDate;
                _installments = process.PaymentPlan.Installments;
                _lastDay = process.PaymentPlan.InvoiceLastDate;
                _firstDay = process.PaymentPlan.InvoiceFirstDate;
                _interval = process.PaymentPlan.PaymentInterval;
                _invoiceCreatedDay = process.PaymentPlan.InvoiceCreationDay;
            }
            else
            {
                _installmentsCreated = 0;
                _state = PaymentPlanState.Unconfirmed;
                _invoiceCreatedDay = SpecialDateRelativeDayOfMonth.LastWorkingDay;
                _interval = PaymentInterval.Monthly;

                _mostRecentDay = null;

                _installments = Runtime;
                if (process != null)
                {
                    if (process.ProcessType == ProcessType.RentalProcess ||
                        process.ProcessType == ProcessType.InstallationProcess ||
                        process.ProcessType == ProcessType.ManufacturingProcess)
                    {
                        if (process.FirstWorkingDay.HasValue)
                        {
                            // ValidateDate receives the invoice creation day, so the first day
                            // follows the chosen creation rule and not just the raw date.
                            _firstDay = DateTimeController.ValidateDate(process.FirstWorkingDay.Value, _invoiceCreatedDay);
                        }
                        else
                        {
                            _firstDay = DateTimeController.ValidateDate(DateTime.Now.Date, _invoiceCreatedDay);
                        }
                    }
                    else
                    {
                        _firstDay = DateTimeController.ValidateDate(DateTime.Now.Date, _invoiceCreatedDay);
                    }
                }
                else
                {
                    _firstDay = DateTimeController.ValidateDate(DateTime.Now.Date, _invoiceCreatedDay);
                }

                // The last day is derived only for new plans; a stored plan keeps its saved last
                // date.
                _lastDay = PaymentPlanController.CalculateDateForInstallments(_installments, _interval, _firstDay, _invoiceCreatedDay);
            }

            // Setting the pickers and combo boxes raises their change handlers. Each handler first
            // compares the new value with the working field just assigned and returns early when
            // they match.
            TextBoxInstalments.Text = _installments.ToString();
            TextBoxInstalmentsCreated.Text = _installmentsCreated.ToString();
            DatePickerFirstDay.SelectedDate = _firstDay;
            DatePickerLastDay.SelectedDate = _lastDay;

            ComboBoxInterval.SelectedItem = _interval;
            ComboBoxDayCreated.SelectedItem = _invoiceCreatedDay;
            ComboBoxState.SelectedItem = _state;

            // Any plan past Unconfirmed is locked. An Unconfirmed plan does not unlock the form
            // here; ChangeState unlocks it when a plan goes back to Unconfirmed.
            if (_state != PaymentPlanState.Unconfirmed)
            {
                EnableReadOnlyForm(true);
            }

            // Called directly as well, because setting ComboBoxState above raises its handler only
            // when the selection actually changes. For the four later states this call also saves
            // the plan.
            HandleButtons(_state);

            CalculateInstalmentsPreview();
        }

        /// <summary>
        /// Builds grid rows from invoices that already exist plus projected future rows. For
        /// example, invoices of 100 and 100 give rows 1 and 2 with totals 100 and 200. With 12
        /// instalments and 2 created, ten projected rows follow, numbered 3 to 12, with zero
        /// amounts.
        /// </summary>
        private void CalculateInstalmentsPreview()
        {
            List<Instalments> instalments = new List<Instalments>();
            decimal totalDue = 0;

            if (CurrentProcess != null)
            {
                if (!_dataCollection.ProcessesIncludeArchived)
                {
                    // Single quotes are doubled so the hashcode fits inside the quoted literal of
                    // the appended condition; a null hashcode becomes an empty literal.
                    string rootProcessHashcode = (CurrentProcess.RootProcessHashcode ?? string.Empty).Replace("'", "''");
                    _dataCollection.AppendProcesses($" `RootProcessHashcode`='{rootProcessHashcode}'");
                }

                if (!string.IsNullOrEmpty(CurrentProcess.RootProcessHashcode))
                {
                    int loadSize;
                    // Filters processes by the one root process hashcode; every other filter
                    // argument is left empty.
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false,
                                                null, null, null, null, null, null, null, null, null, null,
                                                null, null, null, null, null, null, 0, null, null, null, null,
                                                new List<string>() { CurrentProcess.RootProcessHashcode },
                                                null, null, null, out loadSize, null);
                }

                // Only invoices that share the root process and are not cancelled count, ordered
                // by date so that instalment numbers follow billing order.
                List<Process> invoices = _dataCollection.Processes.Where(p => p.RootProcessHashcode == CurrentProcess.RootProcessHashcode &&
                    p.ProcessVariation == ProcessVariation.Invoice && p.IsCancelled == false).OrderBy(p => p.Date).ToList();

                for (int i = 0; i < invoices.Count; i++)
                {
                    var temp = new Instalments();
                    temp.DateDue = invoices[i].Date.Value;
                    temp.InstalmentNumber = i + 1;
                    temp.InvoiceIdentifier = invoices[i].Identifier;
                    temp.InvoiceDue = invoices[i].TotalPrecalculated;
                    // Adds the invoice amount to the running sum and stores the new sum, so each
                    // row shows the cumulative amount invoiced so far.
                    temp.TotalDue = totalDue += invoices[i].TotalPrecalculated;

                    instalments.Add(temp);
                }
            }

            // Projected rows appear only while the invoiced sum is below the process total, or
            // when there is no process at all; a fully invoiced plan shows its invoices only.
            if (CurrentProcess == null || totalDue < CurrentProcess.TotalPrecalculated)
            {
                // Projection continues from the latest invoice date when one exists, otherwise
                // from the first day.
                DateTime nextDate = _mostRecentDay ?? _firstDay;

                // When the created count is equal to or above the planned count, the loop runs
                // zero times and no rows are projected.
                for (int i = 0; i < _installments - _installmentsCreated; i++)
                {
                    // The first row of a plan with nothing created is computed with a count of 1
                    // from the first day. Every other row uses a count of 2 from the previous
                    // row's date, and that row's date becomes the next base.
                    var temp = new Instalments()
                    {
                        DateDue = PaymentPlanController.CalculateDateForInstallments(_installmentsCreated == 0 && i == 0 ? 1 : 2, _interval, nextDate, _invoiceCreatedDay)
                    };
                    nextDate = temp.DateDue;
                    temp.InstalmentNumber = i + _installmentsCreated + 1;
                    temp.TotalDue = 0;
                    temp.InvoiceDue = 0;

                    instalments.Add(temp);
                }
            }

            DataGrid.ItemsSource = instalments;
        }

        #region Event Management
        /// <summary>
        /// Toggles between Unconfirmed and Confirmed, which locks or unlocks the form, and between
        /// Ongoing and Paused. Setting the combo box raises ComboBoxState_SelectionChanged, which
        /// relabels the buttons and saves the plan for Ongoing or Paused. Cancelled and Completed
        /// have no branch, so the state stays as it is.
        /// </summary>
        void ChangeState(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_state == PaymentPlanState.Unconfirmed)
                {
                    _state = PaymentPlanState.Confirmed;
                    ComboBoxState.SelectedItem = _state;

                    EnableReadOnlyForm(true);
                }
                else if (_state == PaymentPlanState.Confirmed)
                {
                    _state = PaymentPlanState.Unconfirmed;
                    ComboBoxState.SelectedItem = _state;

                    EnableReadOnlyForm(false);
                }
                else if (_state == PaymentPlanState.Ongoing)
                {
                    _state = PaymentPlanState.Paused;
                    ComboBoxState.SelectedItem = _state;
                }
                else if (_state == PaymentPlanState.Paused)
                {
                    _state = PaymentPlanState.Ongoing;
                    ComboBoxState.SelectedItem = _state;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Maps each state to the label and enabled flags of the three buttons. Cancel and Complete
        /// are enabled only while the plan is Ongoing or Paused. Ongoing, Paused, Cancelled and
        /// Completed also persist the plan immediately, so showing one of those states is enough to
        /// save it.
        /// </summary>
        void HandleButtons(PaymentPlanState state)
        {
            if (state == PaymentPlanState.Unconfirmed)
            {
                _controlTranslator.TranslateButton(ButtonChangeState, "ButtonChangePaymentPlanStateSetPlan");
                ButtonChangeState.IsEnabled = true;
                ButtonChangeStateCancel.IsEnabled = false;
                ButtonChangeStateComplete.IsEnabled = false;
            }
            else if (state == PaymentPlanState.Confirmed)
            {
                _controlTranslator.TranslateButton(ButtonChangeState, "ButtonChangePaymentPlanStateUnsetPlan");
                ButtonChangeState.IsEnabled = true;
                ButtonChangeStateCancel.IsEnabled = false;
                ButtonChangeStateComplete.IsEnabled = false;
            }
            else if (state == PaymentPlanState.Ongoing)
            {
                _controlTranslator.TranslateButton(ButtonChangeState, "ButtonChangePaymentPlanStateSetPause");
                ButtonChangeState.IsEnabled = true;
                ButtonChangeStateCancel.IsEnabled = true;
                ButtonChangeStateComplete.IsEnabled = true;

                SavePaymentPlanOnly();
            }
            else if (state == PaymentPlanState.Paused)
            {
                _controlTranslator.TranslateButton(ButtonChangeState, "ButtonChangePaymentPlanStateSetUnpause");
                ButtonChangeState.IsEnabled = true;
                ButtonChangeStateCancel.IsEnabled = true;
                ButtonChangeStateComplete.IsEnabled = true;

                SavePaymentPlanOnly();
            }
            else if (state == PaymentPlanState.Cancelled)
            {
                _controlTranslator.TranslateButton(ButtonChangeState, "ButtonChangePaymentPlanStateSetPause");
                ButtonChangeState.IsEnabled = false;
                ButtonChangeStateCancel.IsEnabled = false;
                ButtonChangeStateComplete.IsEnabled = false;

                SavePaymentPlanOnly();
            }
            else if (state == PaymentPlanState.Completed)
            {
                _controlTranslator.TranslateButton(ButtonChangeState, "ButtonChangePaymentPlanStateSetPause");
                ButtonChangeState.IsEnabled = false;
                ButtonChangeStateCancel.IsEnabled = false;
                ButtonChangeStateComplete.IsEnabled = false;

                SavePaymentPlanOnly();
            }
        }

        /// <summary>
        /// Does nothing without a process or while Save is running. The splash screen is stopped in
        /// the finally block, so it closes even when the save throws.
        /// </summary>
        void SavePaymentPlanOnly()
        {
            if (CurrentProcess != null && !_isSaving)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading, null, null, null, null, false);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                    ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, _process);

                    // Passes the backing field by reference. Save may create the PaymentPlan on
                    // it, which HandleStorable then stores.
                    Save(ref _process);

                    StoringProcessor.HandleStorable(CurrentProcess.PaymentPlan);
                }
                catch (Exception exception)
                {
                    exception.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(false, null);
                }
            }
        }

        /// <summary>
        /// Creates a plan when the process has none, then writes every working field onto it and
        /// flags it as changed. A Confirmed plan asks the user first: OK makes it Ongoing, Cancel
        /// returns it to Unconfirmed. _isSaving is set first, so the combo change below does not
        /// start a nested save through HandleButtons.
        /// </summary>
        public void Save(ref Process process)
        {
            try
            {
                _isSaving = true;

                if (process.PaymentPlan == null)
                {
                    process.PaymentPlan = new PaymentPlan();
                }

                if (_state == PaymentPlanState.Confirmed)
                {
                    if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PaymentPlanAttach"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PaymentPlan")) == MessageBoxResult.OK)
                    {
                        _state = PaymentPlanState.Ongoing;
                        ComboBoxState.SelectedItem = _state;
                    }
                    else
                    {
                        _state = PaymentPlanState.Unconfirmed;
                        ComboBoxState.SelectedItem = _state;
                    }
                }

                // The state is copied after the confirmation dialog, so the stored state is
                // Ongoing or Unconfirmed, never Confirmed.
                process.PaymentPlan.RootProcess = process;
                process.PaymentPlan.PaymentInterval = _interval;
                process.PaymentPlan.Installments = _installments;
                process.PaymentPlan.InstallmentsCreated = _installmentsCreated;
                process.PaymentPlan.InvoiceCreationDay = _invoiceCreatedDay;
                process.PaymentPlan.InvoiceFirstDate = _firstDay;
                process.PaymentPlan.InvoiceLastDate = _lastDay;
                process.PaymentPlan.InvoiceMostRecentDate = _mostRecentDay;
                process.PaymentPlan.State = _state;

                process.PaymentPlan.HasChanged = true;

                _isSaving = false;
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Builds one final invoice for the instalments not yet invoiced, reserves its number and
        /// bills all its articles. It then marks the plan as fully created and Completed, and
        /// stores the invoice.
        /// </summary>
        void Complete(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Process invoice = ProcessController.CreateTargetProcessBaseForConversion(_dataCollection, CurrentProcess, ProcessVariation.Invoice, true);
                invoice.EventName = invoice.EventName + " " + _dataCollection.Configuration.TranslationCollection.GetTranslation("PaymentPlanFinalInvoice");

                // Example with SinglePrice 100, 3 instalments and 1 created: 33.33 times 2 is
                // 66.66. The remainder is 100 - 33.33 times 3, which is 0.01, so the final price
                // is 66.67, and together with the invoiced 33.33 it equals exactly 100.
                foreach (var position in invoice.Positions)
                {
                    // We apply this hack to prevent the complete invoice to be larger than the calculated total price due to rounding issues.
                    position.SinglePrice = decimal.Round((position.SinglePrice / _installments), 2) * (_installments - _installmentsCreated) + (position.SinglePrice - decimal.Round((position.SinglePrice / _installments), 2) * _installments);
                }

                // The number sequence is chosen by the invoice's client, process type and
                // variation, and a number is reserved from it for the new invoice.
                GenericNumber number = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, invoice.Client, invoice.ProcessType, invoice.ProcessVariation);
                invoice.Identifier = number.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(invoice), 0);

                List<ArticleDeliveryStatusHelper> articleHelpers = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection, invoice,
                    true, false, true, true, false);
                ArticleDeliveryController.TryFullBilling(articleHelpers);

                // Each helper is marked as fully billed with nothing delivered, and its position's
                // charged amount is set to match.
                foreach (var helper in articleHelpers)
                {
                    helper.BilledQuantity = helper.SelectedQuantity;
                    helper.DeliveredQuantity = 0;
                    helper.HasChanged = true;
                    helper.Position.ChargedAmount = helper.BilledQuantity;
                    helper.Position.HasChanged = true;

                    if (helper.Article != null)
                    {
                        helper.ArticleInstanceHashcode = helper.Article.Hashcode;
                    }

                    // Only billed, non-helper, non-configurable positions queue their helper
                    // directly; configurable positions get a fresh helper in the branch below.
                    if (helper.BilledQuantity > 0 && helper.IsHelperPosition == false && !helper.Position.IsConfigurable)
                    {
                        _dataCollection.Storables.Enqueue(helper);
                    }

                    // Remove unnecessary helper positions
                    if (helper.IsHelperPosition && (helper.ShowHelperPosition == false))
                    {
                        ArticleDeliveryPositionController.RemovePosition(invoice, helper.Position);
                    }
                    else if (helper.Position.IsConfigurable)
                    {
                        // The fresh helper carries only the position, the hashcodes and the billed
                        // quantity, with delivery reset to 0.
                        ArticleDeliveryStatusHelper newHelper = new ArticleDeliveryStatusHelper();
                        newHelper.Position = helper.Position;
                        newHelper.ProcessHashcode = helper.ProcessHashcode;
                        newHelper.RootProcessHashcode = helper.RootProcessHashcode;
                        newHelper.DeliveredQuantity = 0;
                        newHelper.BilledQuantity = helper.BilledQuantity;
                        _dataCollection.Storables.Enqueue(newHelper);
                    }
                }

                // Set before the state change, because selecting Completed below triggers
                // HandleButtons and a save, and that save must record every instalment as created.
                _installmentsCreated = _installments;
                _state = PaymentPlanState.Completed;
                ComboBoxState.SelectedItem = _state;

                _dataCollection.Processes.Add(invoice);
                StoringProcessor.HandleStorable(invoice);
                StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, CurrentProcess);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Only changes the state. The combo selection handler disables the buttons and saves the
        /// plan as Cancelled.
        /// </summary>
        void Cancel(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _state = PaymentPlanState.Cancelled;
                ComboBoxState.SelectedItem = _state;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Lets typed dates take effect without waiting for the picker's own event; the handler
        /// does not read its event arguments, so null is passed.
        /// </summary>
        private void DatePickerLastDay_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                DatePickerLastDay_SelectedDateChanged(sender, null);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DatePickerFirstDay_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                DatePickerFirstDay_SelectedDateChanged(sender, null);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The selected item is unboxed to PaymentPlanState; a cast failure is caught and logged.
        /// </summary>
        private void ComboBoxState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                HandleButtons((PaymentPlanState)ComboBoxState.SelectedItem);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxInterval.SelectedItem == _interval)
                {
                    return;
                }

                _interval = (PaymentInterval)ComboBoxInterval.SelectedItem;

                // Setting the last-day picker raises its handler, which recalculates the
                // instalment count from the new last date and the interval.
                DatePickerLastDay.SelectedDate = PaymentPlanController.CalculateDateForInstallments(_installments, _interval, _firstDay, _invoiceCreatedDay);

                CalculateInstalmentsPreview();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxDayCreated_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxDayCreated.SelectedItem == _invoiceCreatedDay)
                {
                    return;
                }

                _invoiceCreatedDay = (SpecialDateRelativeDayOfMonth)ComboBoxDayCreated.SelectedItem;

                // Setting the first-day picker raises its handler, which validates the date again
                // and moves the last day. A null selection makes .Value throw, and the exception
                // is logged.
                DatePickerFirstDay.SelectedDate = DateTimeController.ValidateDate(DatePickerFirstDay.SelectedDate.Value, _invoiceCreatedDay);

                CalculateInstalmentsPreview();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Derives the instalment count from the month distance between the first day and the
        /// chosen last day, clamps it to 1..1000 and then snaps the last day to the date that count
        /// produces.
        /// </summary>
        private void DatePickerLastDay_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DatePickerLastDay.SelectedDate == _lastDay)
                {
                    return;
                }

                // Months between instalments for each interval; any interval not listed counts as
                // one month.
                int incrementMonthsBy = 1;
                PaymentInterval value = (PaymentInterval)ComboBoxInterval.SelectedItem;
                if (value == PaymentInterval.BiMonthly)
                {
                    incrementMonthsBy = 2;
                }
                else if (value == PaymentInterval.Quarterly)
                {
                    incrementMonthsBy = 3;
                }
                else if (value == PaymentInterval.HalfYearly)
                {
                    incrementMonthsBy = 6;
                }
                else if (value == PaymentInterval.Yearly)
                {
                    incrementMonthsBy = 12;
                }
                else if (value == PaymentInterval.Monthly)
                {
                    incrementMonthsBy = 1;
                }

                if (DatePickerLastDay.SelectedDate != null)
                {
                    // Example: first day in month 3 and last day in month 11 of the next year,
                    // quarterly. That is 12 + 8 = 20 months, 20 / 3 = 6.67, plus 1 = 7.67, floored
                    // to 7 instalments. Day of month is ignored.
                    _installments = (int)Math.Floor((((double)((DatePickerLastDay.SelectedDate.Value.Date.Year - _firstDay.Year) * 12 + (DatePickerLastDay.SelectedDate.Value.Date.Month - _firstDay.Month)) / incrementMonthsBy) + 1));
                    if (_installments <= 0)
                    {
                        _installments = 1;
                    }
                    if (_installments > 1000)
                    {
                        _installments = 1000;
                    }

                    TextBoxInstalments.Text = _installments.ToString();
                    // _lastDay is assigned before the picker is set, so the resulting re-entry
                    // into this handler sees equal dates and returns early.
                    _lastDay = PaymentPlanController.CalculateDateForInstallments(_installments, _interval, _firstDay, _invoiceCreatedDay);
                    DatePickerLastDay.SelectedDate = _lastDay;
                }
                else
                {
                    // Clearing the picker is undone by restoring the previous last day.
                    DatePickerLastDay.SelectedDate = _lastDay;
                }

                CalculateInstalmentsPreview();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Validates a new first day against the creation day and moves the last day so the
        /// instalment count stays the same span. Clearing the picker restores the previous first
        /// day.
        /// </summary>
        private void DatePickerFirstDay_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DatePickerFirstDay.SelectedDate == _firstDay)
                {
                    return;
                }

                if (DatePickerFirstDay.SelectedDate != null)
                {
                    _firstDay = DateTimeController.ValidateDate(DatePickerFirstDay.SelectedDate.Value, _invoiceCreatedDay);
                    // _firstDay is assigned first, so the re-entry raised here returns at the
                    // equality check.
                    DatePickerFirstDay.SelectedDate = _firstDay;
                    // The last-day handler runs before _lastDay is updated on the next line, so it
                    // re-derives the instalment count from the month span.
                    DatePickerLastDay.SelectedDate = PaymentPlanController.CalculateDateForInstallments(_installments, _interval, _firstDay, _invoiceCreatedDay);
                    _lastDay = DatePickerLastDay.SelectedDate.Value;
                }
                else
                {
                    DatePickerFirstDay.SelectedDate = _firstDay;
                }

                CalculateInstalmentsPreview();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxInstalments_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                HandleInstalmentChanges();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxInstalments_LostFocus(object sender, RoutedEventArgs e)
        {
            HandleInstalmentChanges();
        }
        /// <summary>
        /// Runs on every key release and on focus loss. It returns early when the text already
        /// matches the count. Unparsable text is reset to the current count. A count of 1 makes the
        /// last day equal the first day.
        /// </summary>
        void HandleInstalmentChanges()
        {
            try
            {
                if (TextBoxInstalments.Text == _installments.ToString())
                {
                    return;
                }

                if (int.TryParse(TextBoxInstalments.Text, out int value))
                {
                    // Zero or negative values become 1 and fall into the single-instalment branch
                    // below, so the last day is set to the first day.
                    if (value <= 0)
                    {
                        value = 1;
                    }
                    if (value > 1000)
                    {
                        value = 1000;
                    }
                    else if (value == 1)
                    {
                        DatePickerLastDay.SelectedDate = _firstDay;
                    }
                    else
                    {
                        DatePickerLastDay.SelectedDate = PaymentPlanController.CalculateDateForInstallments(value, _interval, _firstDay, _invoiceCreatedDay);
                    }

                    // Assigned after the last-day picker change, so the typed count replaces the
                    // count that the picker's handler derived from the month span.
                    _installments = value;
                    TextBoxInstalments.Text = _installments.ToString();

                    _lastDay = DatePickerLastDay.SelectedDate.Value;
                    // Re-read because the picker handlers raised above may have adjusted the first
                    // date.
                    _firstDay = DatePickerFirstDay.SelectedDate.Value;
                }
                else
                {
                    TextBoxInstalments.Text = _installments.ToString();
                }

                CalculateInstalmentsPreview();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion

        #region Structs
        /// <summary>
        /// One grid row. Invoiced rows carry an identifier and amounts; projected rows have only a
        /// due date and number, with zero amounts.
        /// </summary>
        class Instalments
        {
            public DateTime DateDue { get; set; }
            public int InstalmentNumber { get; set; }
            public string InvoiceIdentifier { get; set; }
            public decimal InvoiceDue { get; set; }
            public decimal TotalDue { get; set; }
        }
        #endregion
    }
}
