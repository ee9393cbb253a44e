/*
 * Backs a WPF window in which one process is created or edited, with its data spread over tab user
 * controls: general, positions, review, event, time table and others. Each tab raises change
 * events, and the On…Changed handlers here pass each value on to every other tab; a sender check
 * keeps a tab from getting its own value back. For an existing process, AugmentForm loads it and
 * calls the same handlers in turn to fill every tab. _isInitialized stays false until the Loaded
 * event, so confirmation prompts stay quiet while that happens. Save either runs the tabs' save
 * methods in a fixed order or, for exported sub-processes, stores only status, tracking numbers,
 * comments and notices. A synchronizing-log lock is taken when the window loads and released when
 * it closes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für OrderPlanningProcessHandler.xaml
    /// </summary>
    public partial class OrderPlanningProcessHandler :
        Window,
        IStorableHandlerUserControl<Process>
    {
        /// <summary>
        /// Central data context handed to every tab control and controller. It is set at the start
        /// of Initialize, before any handler can read it.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Shared translator for this data collection, taken from ControlTranslator.Instance; it
        /// fills tab headers, labels and buttons with translated text.
        /// </summary>
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// The process being edited. In the new-process constructor it is still null while
        /// Initialize and the first change handlers run, which is why many handlers check it.
        /// SaveFullProcess creates one if it is still null.
        /// </summary>
        private Process _process;

        /// <summary>
        /// The positions set last sent through OnPositionsChanged. ResetHasChangedFlag clears the
        /// change flags of these positions on cancel.
        /// </summary>
        private IndexedStorableDictionary<Position> _positions;

        /// <summary>
        /// Set by SaveNotices to the customer whose notices were just queued for storage.
        /// </summary>
        private Person _personToSaveNotices;

        /// <summary>
        /// When true, Save goes to SaveProcessPostPrint instead of SaveFullProcess. AugmentForm
        /// sets it for exported sub-processes that are not receipt notes.
        /// </summary>
        private bool _saveOnlyProcessStatus;

        /// <summary>
        /// False until ProcessHandler_Loaded runs. The currency, price group, tax, presentation and
        /// cost-center handlers ask the user only when it is true, so values set while AugmentForm
        /// fills the form are taken over without a question.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Set on Loaded. From then on, every tab switch disables the variation combo box in
        /// TabControl_SelectionChanged_1.
        /// </summary>
        private bool _windowShown;

        /// <summary>
        /// Latest process discount reported by the positions tab. CanReleaseLimit uses it when it
        /// computes the total that is compared with the user's limit.
        /// </summary>
        private decimal _processDiscount;

        /// <summary>
        /// Precalculated total at load time for a process whose limit was already released.
        /// Example: released at 1000 and now totalling 900, so RenderReleaseLimitCheckbox(false)
        /// returns early and leaves the released state as it is.
        /// </summary>
        private decimal releasedValue;

        /// <summary>
        /// Re-entrancy guard for OnPositionsChanged. Setting Positions on a tab can raise that
        /// tab's PositionsChanged again while the first call is still running.
        /// </summary>
        private bool _positionsChanging;

        private Dictionary<string, RoutedCommand> _commandCollection;

        private Dictionary<string, System.Windows.Data.Binding> _bindingCollection;

        /// <summary>
        /// Process type fixed by the constructor argument. It is used for the event save, for email
        /// text blocks, for the text blocks of a new customer and for the forced-notice settings.
        /// </summary>
        private ProcessType _processType;

        /// <summary>
        /// Exchange factor of the current currency. InitializeProcess sets it to 1 and
        /// OnCurrencyChanged updates it.
        /// </summary>
        private decimal _currencyExchangeFactor;

        /// <summary>
        /// Working-day list behind the WorkingDays property. InitializeProcess creates it empty,
        /// and ResetHasChangedFlag loops over it without a null check, so it must be set before
        /// cancel can run.
        /// </summary>
        private List<WorkingDay> _workingDays;

        /// <summary>
        /// Keeps the clear-lock grid hidden even for administrators. AugmentForm sets it whenever
        /// an exported, payment-plan, cancelled or archived process makes the form read-only.
        /// </summary>
        private bool _forceClearLockVisibilityCollapsed;

        /// <summary>
        /// Set by EnablePositionOnlyEditing. LockWindow then leaves the synchronizing lock alone
        /// instead of taking it.
        /// </summary>
        private bool _positionsOnlyEditing;

        private object _selectedTabItem;

        /// <summary>
        /// Time of the last review check. Together with TAB_CONTROL_SELECTION_CHANGED_TIMEOUT it
        /// limits how often CheckReview runs.
        /// </summary>
        private DateTime? _lastSelectionChanged;

        /// <summary>
        /// In seconds. Example: entering the review tab twice one second apart runs CheckReview
        /// once; a third entry three seconds after the first runs it again.
        /// </summary>
        private const int TAB_CONTROL_SELECTION_CHANGED_TIMEOUT = 2;

        /// <summary>
        /// Public routed commands. HandleCommandBindings binds them to handlers and buttons; the
        /// clear-lock command is bound in InitializeWindowLock instead.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandExportPrint = new RoutedCommand();

        public RoutedCommand CommandExportPdf = new RoutedCommand();

        public RoutedCommand CommandExportEmail = new RoutedCommand();

        public RoutedCommand CommandShowErrorSolutions = new RoutedCommand();

        public RoutedCommand CommandDiscountToPrice = new RoutedCommand();

        public RoutedCommand CommandValidateProcess = new RoutedCommand();

        public RoutedCommand CommandHidePricesOnPrintout = new RoutedCommand();

        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// Returns _process. It can be null during the new-process constructor; the exception
        /// logging in every handler passes it either way.
        /// </summary>
        public Process CurrentStorable
        {
            get
            {
                return _process;
            }
        }

        /// <summary>
        /// The positions tab holds the list that is read back. The setter goes through
        /// OnPositionsChanged with this window as sender, so every tab, the positions tab included,
        /// receives the new set.
        /// </summary>
        public IndexedStorableDictionary<Position> Positions
        {
            get { return ProcessHandlerPositionsTabUserControl.Positions; }
            set { OnPositionsChanged(this, value); }
        }

        /// <summary>
        /// Set after a successful save from the Save button, from Apply or from the closing prompt.
        /// Window_Closing skips its save question when it is set, and Window_Closed passes it to
        /// the positions tab's Close.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Set after an existing process has been saved. ForceNotice then may require an edit note
        /// before the window closes.
        /// </summary>
        public bool CheckForcedEditNotesOnExit { get; set; }

        /// <summary>
        /// True only for a stored process with no unsaved changes in a window that is not
        /// read-only, and only if the user has the LIMIT_RELEASE right or the margin passes.
        /// Example: a user limit of 5000 with a total of 4000 and a valid minimum margin allows
        /// release without the right.
        /// </summary>
        public bool CanReleaseLimit
        {
            get
            {
                bool value = _process != null;

                if (value)
                {
                    // An unsaved or changed process can never be released, whatever rights the
                    // user has.
                    value = value &&
                        (!_process.HasChanged && _process.IsStored);

                    bool hasUserRight = UserRightsController.ProoveUserRight(
                        _dataCollection.Configuration,
                        _dataCollection.CurrentUser.CombinedRightsBitMask,
                        UserRightContainer.Process,
                        "LIMIT_RELEASE");

                    // Starts from value, so the margin and limit checks run only for a stored,
                    // unchanged process. The total is worked out from the positions tab's list
                    // with the current process discount.
                    bool hasMinimumMargin = value &&
                        ValidationController.IsValidMinimumMargin(_dataCollection.Configuration, _process.ProcessVariation, Positions) &&
                        _dataCollection.CurrentUser.GetLimit(_process.ProcessType, _process.ProcessVariation) >= Process.CalculateTotalValue(Positions, _processDiscount);

                    // Either path is enough: the explicit right, or a valid minimum margin
                    // combined with a total inside the user's limit.
                    value = !IsReadOnly && value &&
                        (hasUserRight || hasMinimumMargin);
                }

                return value;
            }
        }

        #region [ Constructor for new process ]
        /// <summary>
        /// Opens a blank process of the given type, optionally for a customer. Initialize must come
        /// first because it calls InitializeComponent. The customer and type handlers run while
        /// _process is still null, so they only fill the tabs; then the new process is created and
        /// handed to the tabs.
        /// </summary>
        public OrderPlanningProcessHandler(
            DataCollection dataCollection,
            ProcessType processType,
            Person person = null)
        {
            Initialize(dataCollection, processType, true);

            // _process is still null here, so OnCustomerChanged skips the target language and
            // templates and only passes the person to the tabs.
            OnCustomerChanged(this, person);
            OnProcessTypeChanged(this, processType);

            _process = new Process();

            // A new process has nothing stored yet, so it is flagged as loaded with its positions
            // loaded from the start.
            _process.IsLoaded = true;
            _process.PositionsLoaded = true;
            _process.ProcessType = _processType;

            ProcessHandlerGeneralTabUserControl.Process = _process;
            ProcessHandlerPositionsTabUserControl.CurrentProcess = _process;
            // The general tab, the positions tab and the target-warehouse control all share this
            // one process object.
            ProcessTargetWarehousesUserControl.AugmentForm(_process);

            ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null, false);
        }
        #endregion

        #region [ Constructor process for variations ]
        /// <summary>
        /// Opens an existing process. Initialize runs with isNew false, then AugmentForm loads the
        /// process and fills every tab. The window title is rebuilt with the process details,
        /// replacing the plain title set by TranslateControls.
        /// </summary>
        public OrderPlanningProcessHandler(
            DataCollection dataCollection,
            Process process)
        {
            Initialize(dataCollection, process.ProcessType, false);

            AugmentForm(process);
            Title = ProcessHandler.TranslateTitle(dataCollection, process);

            // HandleTabVisibility always hides the tracking-number tab, and AugmentForm calls it
            // again, so delivery notes show that tab again only after AugmentForm has finished.
            if (process.ProcessVariation == ProcessVariation.DeliveryNote)
            {
                TabItemTrackingNumbers.Visibility = System.Windows.Visibility.Visible;
            }

            ProcessHandlerPositionsTabUserControl.EnableOrderEditing();
        }
        #endregion

        /// <summary>
        /// Stores the discount and passes it to the review tab. AugmentForm also calls it directly
        /// to set the loaded discount.
        /// </summary>
        private void ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged(object sender,
            ProcessHandlerProcessDiscountChangedEventArgs e)
        {
            try
            {
                _processDiscount = e.ProcessDiscount;
                ProcessHandlerReviewTabUserControl.ProcessDiscount = _processDiscount;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Sets the limit-release checkbox and its "released by" label. Whether the checkbox is
        /// enabled is decided by CanReleaseLimit, not by the isChecked argument.
        /// </summary>
        private void RenderReleaseLimitCheckbox(bool isChecked)
        {
            // An unchecked render is skipped while the process is already released and its total
            // has not grown past releasedValue, so the existing release stays visible.
            if (!isChecked && _process != null && _process.LimitReleased && _process.TotalPrecalculated <= releasedValue)
            {
                return;
            }

            if (CanReleaseLimit)
            {
                CheckBoxLimitReleased.IsEnabled = true;
            }
            else
            {
                CheckBoxLimitReleased.IsEnabled = false;
            }

            CheckBoxLimitReleased.IsChecked = isChecked;

            if (isChecked)
            {
                // Builds the translated "released by" text followed by the releasing user's name,
                // or by an empty string if none is set.
                LabelLimitReleaseBy.Content = string.Format("{0} {1}",
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedBy"),
                    _process != null && _process.ReleasedBy != null ? _process.ReleasedBy.Name : string.Empty);
            }
            else
            {
                LabelLimitReleaseBy.Content = string.Empty;
            }
        }

        /// <summary>
        /// Passes a new positions set to every tab except the one that raised it. It also locks the
        /// net/gross choice while positions exist and gives the collision control the set.
        /// </summary>
        private void OnPositionsChanged(object sender, IndexedStorableDictionary<Position> positions)
        {
            try
            {
                // Nested calls raised by the tab setters below are dropped while the first call
                // runs.
                if (!_positionsChanging)
                {
                    _positionsChanging = true;

                    _positions = positions;

                    // Skipping the sender keeps the list from being written back into the tab that
                    // just changed it.
                    if (sender != ProcessHandlerPositionsTabUserControl)
                    {
                        ProcessHandlerPositionsTabUserControl.Positions = positions;
                        ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null, false);
                    }

                    if (sender != ProcessHandlerGeneralTabUserControl)
                    {
                        ProcessHandlerGeneralTabUserControl.Positions = positions;
                        ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.RefreshDataGridWorkingDays();
                    }

                    if (sender != ProcessHandlerReviewTabUserControl)
                    {
                        ProcessHandlerReviewTabUserControl.Positions = _positions;
                    }

                    // Once a position exists, the net/gross setting can no longer be changed; it
                    // becomes editable again when the set is empty.
                    if (_positions.Count() > 0)
                    {
                        ProcessHandlerGeneralTabUserControl.ComboBoxNetGross.IsEnabled = false;
                    }
                    else
                    {
                        ProcessHandlerGeneralTabUserControl.ComboBoxNetGross.IsEnabled = true;
                    }
                    ProcessDisposalCollisionUserControl.CurrentPositions = _positions;

                    // The guard is also reset in the catch block, so one failed update does not
                    // block every later positions change.
                    _positionsChanging = false;
                }
            }
            catch (Exception exc)
            {
                _positionsChanging = false;
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Gives the process to the review and collision controls unless one of them raised the
        /// change.
        /// </summary>
        private void OnProcessChanged(object sender, Process process)
        {
            try
            {
                if (sender != ProcessHandlerReviewTabUserControl)
                {
                    ProcessHandlerReviewTabUserControl.Process = process;
                }

                if (sender != ProcessDisposalCollisionUserControl)
                {
                    ProcessDisposalCollisionUserControl.CurrentProcess = process;
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Passes a currency change to the positions tab. Null values and changes coming from the
        /// positions tab itself are ignored. The new currency and factor are taken over whenever
        /// either differs; converting the existing positions is a separate, confirmed step.
        /// </summary>
        private void OnCurrencyChanged(object sender, Currency currency, decimal currencyExchangeFactor)
        {
            try
            {
                if (sender != null && currency != null &&
                    sender != ProcessHandlerPositionsTabUserControl)
                {
                    if (currency != ProcessHandlerPositionsTabUserControl.CurrentCurrency ||
                        currencyExchangeFactor != ProcessHandlerPositionsTabUserControl.CurrencyExchangeFactor)
                    {
                        // The user is asked only after Loaded, only if the positions tab already
                        // had a currency and only if it has positions. Answering No keeps the
                        // position prices but still switches the tab's currency and factor.
                        if (_isInitialized &&
                            ProcessHandlerPositionsTabUserControl.CurrentCurrency != null &&
                            (ProcessHandlerPositionsTabUserControl.CurrentCurrency != currency ||
                            ProcessHandlerPositionsTabUserControl.CurrencyExchangeFactor != currencyExchangeFactor) &&
                            ProcessHandlerPositionsTabUserControl.Positions != null &&
                            ProcessHandlerPositionsTabUserControl.Positions.Count > 0 &&
                            PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCurrencyInPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCurrencyInPositionsHeadline"),
                            MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            // Converts the prices of the process positions to the new currency and
                            // factor.
                            ExchangeRateController.ExchangeRateProcessPositionsExecute(_dataCollection, _process, currency, currencyExchangeFactor);
                        }

                        _currencyExchangeFactor = currencyExchangeFactor;

                        ProcessHandlerPositionsTabUserControl.CurrentCurrency = currency;
                        ProcessHandlerPositionsTabUserControl.CurrencyExchangeFactor = currencyExchangeFactor;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same pattern as the currency handler: after load, with existing positions and a
        /// confirmation, the new price group is also applied to those positions; the tab's current
        /// price group is always updated.
        /// </summary>
        private void OnPriceGroupChanged(object sender, PriceGroup priceGroup)
        {
            try
            {
                if (sender != null && priceGroup != null &&
                        sender != ProcessHandlerPositionsTabUserControl)
                {
                    if (priceGroup != ProcessHandlerPositionsTabUserControl.CurrentPriceGroup)
                    {
                        if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentPriceGroup != null &&
                            ProcessHandlerPositionsTabUserControl.CurrentPriceGroup != priceGroup &&
                            ProcessHandlerPositionsTabUserControl.Positions != null &&
                            ProcessHandlerPositionsTabUserControl.Positions.Count > 0 &&
                            PopupControls.YesNoDialogue(
                                this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPriceGroupInPositions"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPriceGroupInPositionsHeadline"),
                                MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            ProcessHandlerPositionsTabUserControl.SetPriceGroupForPositions(priceGroup);
                        }

                        ProcessHandlerPositionsTabUserControl.CurrentPriceGroup = priceGroup;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same pattern for tax: a confirmed change is applied to existing positions, and the tab's
        /// current tax always follows the selection.
        /// </summary>
        private void OnTaxChanged(object sender, Tax tax)
        {
            try
            {
                if (sender != null && tax != null &&
                    sender != ProcessHandlerPositionsTabUserControl)
                {
                    if (tax != ProcessHandlerPositionsTabUserControl.CurrentTax)
                    {
                        if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentTax != null &&
                            ProcessHandlerPositionsTabUserControl.CurrentTax != tax &&
                            ProcessHandlerPositionsTabUserControl.Positions != null &&
                            ProcessHandlerPositionsTabUserControl.Positions.Count > 0 &&
                            PopupControls.YesNoDialogue(
                                this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedTaxInPositions"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedTaxInPositionsHeadline"),
                                MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            ProcessHandlerPositionsTabUserControl.SetTaxForPositions(tax);
                        }

                        ProcessHandlerPositionsTabUserControl.CurrentTax = tax;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same pattern for price presentation, with confirmed re-application to the existing
        /// positions.
        /// </summary>
        private void OnPricePresentationChanged(object sender, PricePresentation pricePresentation)
        {
            try
            {
                if (sender != null && pricePresentation != null &&
                    sender != ProcessHandlerPositionsTabUserControl)
                {
                    if (pricePresentation != ProcessHandlerPositionsTabUserControl.CurrentPricePresentation)
                    {
                        if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentPricePresentation != null &&
                            ProcessHandlerPositionsTabUserControl.CurrentPricePresentation != pricePresentation &&
                            ProcessHandlerPositionsTabUserControl.Positions != null &&
                            ProcessHandlerPositionsTabUserControl.Positions.Count > 0 &&
                            PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPricePresentationInPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedPricePresentationInPositionsHeadline"),
                            MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            ProcessHandlerPositionsTabUserControl.SetPricePresentationForPosition(pricePresentation);
                        }

                        ProcessHandlerPositionsTabUserControl.CurrentPricePresentation = pricePresentation;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Passes the type to the positions tab unless it raised the change, then resets tab
        /// visibility for the type and informs the review tab.
        /// </summary>
        private void OnProcessTypeChanged(object sender, ProcessType processType)
        {
            try
            {
                if (sender != ProcessHandlerPositionsTabUserControl)
                {
                    ProcessHandlerPositionsTabUserControl.CurrentProcessType = processType;
                }

                HandleTabVisibility(processType);
                ProcessHandlerReviewTabUserControl.ProcessType = processType;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Keeps the general tab's variation combo box, the positions tab and the review tab in
        /// step, then shows or hides the limit-release controls for the variation.
        /// </summary>
        private void OnProcessVariationChanged(object sender, ProcessVariation processVariation)
        {
            try
            {
                if (sender != ProcessHandlerGeneralTabUserControl)
                {
                    ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem = processVariation;
                }

                ProcessHandlerPositionsTabUserControl.CurrentProcessVariation = processVariation;
                ProcessHandlerReviewTabUserControl.ProcessVariation = processVariation;

                HandleVisibilityForVariation(processVariation);
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Copies the event name between the general tab and the event tab, writing to whichever of
        /// the two did not send it. The text is read from e.OriginalSource, which must be a TextBox
        /// or the cast throws and is logged.
        /// </summary>
        private void OnEventNameChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender != ProcessHandlerGeneralTabUserControl)
                {
                    ProcessHandlerGeneralTabUserControl.TextBoxName.Text = ((TextBox)e.OriginalSource).Text;
                }
                if (sender != ProcessHandlerEventTabUserControl)
                {
                    ProcessHandlerEventTabUserControl.TextBoxNameEvent.Text = ((TextBox)e.OriginalSource).Text;
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The event country goes to the positions and review tabs only.
        /// </summary>
        private void OnEventCountryChanged(object sender, CountryChangedEventArgs e)
        {
            try
            {
                ProcessHandlerPositionsTabUserControl.EventCountry = e.Country;
                ProcessHandlerReviewTabUserControl.EventCountry = e.Country;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// A new working-day list makes the positions tab recalculate its default quick-add day
        /// factor and redraw. The time table always gets the list, whichever tab sent it.
        /// </summary>
        private void OnWorkingDaysChanged(object sender, List<WorkingDay> workingDays)
        {
            try
            {
                if (sender != ProcessHandlerPositionsTabUserControl)
                {
                    ProcessHandlerPositionsTabUserControl.WorkingDays = workingDays;
                    ProcessHandlerPositionsTabUserControl.UpdateDefaultQuickAddDayFactor();
                    ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null, false);
                }

                if (sender != ProcessHandlerReviewTabUserControl)
                {
                    ProcessHandlerReviewTabUserControl.WorkingDays = workingDays;
                }

                ProcessHandlerTimeTableTabUserControl.AugmentWorkingDays(workingDays);
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same pattern as the price group handler. Confirmed re-application to existing positions
        /// uses a warehouse-specific cost center, while the positions tab keeps the selected one as
        /// its current cost center.
        /// </summary>
        private void OnCostCenterChanged(object sender, CostCenter costCenter)
        {
            try
            {
                if (sender != null && costCenter != null &&
                    sender != ProcessHandlerPositionsTabUserControl)
                {
                    if (costCenter != ProcessHandlerPositionsTabUserControl.CurrentCostCenter)
                    {
                        if (_isInitialized && ProcessHandlerPositionsTabUserControl.CurrentCostCenter != costCenter &&
                            ProcessHandlerPositionsTabUserControl.Positions != null && ProcessHandlerPositionsTabUserControl.Positions.Count > 0 &&
                            PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCostCenterInPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCostCenterInPositionsHeadline"),
                            MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            // The source warehouse comes from the general tab's combo box; the
                            // 'as' cast gives null when nothing or a non-warehouse item is
                            // selected.
                            CostCenter warehouseSpecificCC = CostCenterController.GetWarehouseSpecificCostCenter(
                                _dataCollection, costCenter, ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse);
                            ProcessHandlerPositionsTabUserControl.SetCostCenterForPositions(warehouseSpecificCC);
                        }

                        ProcessHandlerPositionsTabUserControl.CurrentCostCenter = costCenter;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }


        /// <summary>
        /// Counter cost center version of the cost-center handler. The null, sender and equality
        /// checks sit in one condition, with the same warehouse-specific substitution for existing
        /// positions.
        /// </summary>
        private void OnCounterCostCenterChanged(object sender, CostCenter counterCostCenter)
        {
            try
            {
                if (sender != null && counterCostCenter != null && sender != ProcessHandlerPositionsTabUserControl &&
                    counterCostCenter != ProcessHandlerPositionsTabUserControl.CurrentCounterCostCenter)
                {
                    if (_isInitialized &&
                        ProcessHandlerPositionsTabUserControl.CurrentCounterCostCenter != counterCostCenter &&
                        ProcessHandlerPositionsTabUserControl.Positions != null && ProcessHandlerPositionsTabUserControl.Positions.Count > 0
                        && PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCounterCostCenterInPositions"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedCounterCostCenterInPositionsHeadline"),
                        MessageBoxResult.None) == MessageBoxResult.Yes)
                    {
                        CostCenter warehouseSpecificCC = CostCenterController.GetWarehouseSpecificCostCenter(
                            _dataCollection, counterCostCenter, ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse);
                        ProcessHandlerPositionsTabUserControl.SetCounterCostCenterForPositions(warehouseSpecificCC);
                    }

                    ProcessHandlerPositionsTabUserControl.CurrentCounterCostCenter = counterCostCenter;
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Passes the default flat-rate discount to the positions tab; null is passed on unchanged.
        /// </summary>
        private void OnDefaultDiscountForFlatRatesChanged(object sender, decimal? e)
        {
            try
            {
                ProcessHandlerPositionsTabUserControl.CurrentDefaultDiscountForFlatRates = e;
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Passes the chosen source warehouse to the positions tab, which cost-center
        /// re-application also reads through the combo box.
        /// </summary>
        private void OnSourceWarehouseChanged(object sender, Warehouse e)
        {
            try
            {
                ProcessHandlerPositionsTabUserControl.CurrentSourceWarehouse = e;
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Absolute number of calendar months between the two dates; the day of the month is
        /// ignored. Example: month 3 of one year and month 1 of the next gives |(3 − 1) + 12 ×
        /// (−1)| = 10.
        /// </summary>
        public int MonthDifference(DateTime lValue, DateTime rValue)
        {
            return Math.Abs((lValue.Month - rValue.Month) + 12 * (lValue.Year - rValue.Year));
        }

        /// <summary>
        /// Shared set-up for both constructors. InitializeComponent must come before any control is
        /// touched. All tab events are subscribed before InitializeProcess and before the tabs'
        /// Initialize calls, so changes raised during set-up already reach the handlers here.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ProcessType processType, bool isNew)
        {
            InitializeComponent();
            ResetWindowHeight(dataCollection);

            _dataCollection = dataCollection;
            _processType = processType;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);
            TranslateControls();
            HandleCommandBindings();
            InitializeWindowLock();

            // With _process still null, the early-return test fails and CanReleaseLimit is false,
            // so the checkbox starts disabled and unchecked with an empty label.
            RenderReleaseLimitCheckbox(false);

            ProcessHandlerGeneralTabUserControl.ClientChanged += new GenericSelectionChanged<Client>(OnClientChanged);
            ProcessHandlerGeneralTabUserControl.CustomerChanged += new PersonChangedEventHandler(OnCustomerChanged);
            ProcessHandlerGeneralTabUserControl.CountryChanged += new CountryChangedEventHandler(OnCustomerCountryChanged);
            ProcessHandlerGeneralTabUserControl.DateChanged += new DateTimeChangedEventHandler(OnDateTimeChanged);
            ProcessHandlerGeneralTabUserControl.EventNameChanged += new TextChangedEventHandler(OnEventNameChanged);
            ProcessHandlerGeneralTabUserControl.ProcessVariationChanged += new ProcessVariationChangedEventHandler(OnProcessVariationChanged);
            ProcessHandlerGeneralTabUserControl.PriceGroupChanged += new PriceGroupChangedEventHandler(OnPriceGroupChanged);
            ProcessHandlerGeneralTabUserControl.TaxChanged += new TaxChangedEventHandler(OnTaxChanged);
            ProcessHandlerGeneralTabUserControl.PricePresentationChanged += new PricePresentationChangedEventHandler(OnPricePresentationChanged);
            ProcessHandlerGeneralTabUserControl.CurrencyChanged += new CurrencyChangedEventHandler(OnCurrencyChanged);
            ProcessHandlerGeneralTabUserControl.ProcessHandlerCustomerAddressUserControl.AssignmentChanged += new AssignmentChangedEventHandler(ProcessHandlerCustomerAddressUserControl_AssignmentChanged);
            ProcessHandlerGeneralTabUserControl.PositionsChanged += new PositionsChangedEventHandler(OnPositionsChanged);

            ProcessHandlerPositionsTabUserControl.PositionsChanged += new PositionsChangedEventHandler(OnPositionsChanged);

            ProcessHandlerReviewTabUserControl.PositionsChanged += new PositionsChangedEventHandler(OnPositionsChanged);

            ProcessHandlerGeneralTabUserControl.WorkingDaysChanged += new WorkingDaysChangedEventHandler(OnWorkingDaysChanged);
            ProcessHandlerPositionsTabUserControl.WorkingDaysChanged += new WorkingDaysChangedEventHandler(OnWorkingDaysChanged);
            ProcessHandlerGeneralTabUserControl.CostCenterChanged += new GenericSelectionChanged<CostCenter>(OnCostCenterChanged);
            ProcessHandlerGeneralTabUserControl.CounterCostCenterChanged += new GenericSelectionChanged<CostCenter>(OnCounterCostCenterChanged);
            ProcessHandlerGeneralTabUserControl.DefaultDiscountForFlatRatesChanged += new EventHandler<decimal?>(OnDefaultDiscountForFlatRatesChanged);
            ProcessHandlerGeneralTabUserControl.SourceWarehouseChanged += new EventHandler<Warehouse>(OnSourceWarehouseChanged);
            ProcessHandlerGeneralTabUserControl.OpenCollisionTab += new RoutedEventHandler(OpenCollisionTab);
            ProcessHandlerPositionsTabUserControl.OpenCollisionTab += new RoutedEventHandler(OpenCollisionTab);

            ProcessHandlerEventTabUserControl.EventCountryChanged += new CountryChangedEventHandler(OnEventCountryChanged);

            // Resets the working-day list and the exchange factor before the tabs are initialized.
            InitializeProcess(processType, isNew);

            //Initialize user controls
            ProcessHandlerGeneralTabUserControl.FileInformationUserControl.Initialize(_dataCollection);
            ProcessHandlerGeneralTabUserControl.Initialize(this, _dataCollection, null, processType, isNew, null);
            ProcessHandlerEventTabUserControl.Initialize(this, _dataCollection, OwnerType.Process);
            ProcessHandlerTimeTableTabUserControl.Initialize(this, _dataCollection);
            ProcessHandlerPositionsTabUserControl.Initialize(this, _dataCollection, processType, false);
            ProcessHandlerReviewTabUserControl.Initialize(this, _dataCollection);
            ProcessEmploymentTabUserControl.Initialize(this, _dataCollection);
            // The sub-group tree works on position sub-groups; its selection filters the positions
            // grid through SubGroupTreeViewUserControl_SelectionChanged.
            SubGroupTreeViewUserControl.Initialize<PositionSubGroup>(dataCollection);
            SubGroupTreeViewUserControl.SelectionChanged += SubGroupTreeViewUserControl_SelectionChanged;
            ProcessHandlerPositionsTabUserControl.SubGroupsChanged += SubGroupsChanged;
            TrackingNumberUserControl.Initialize(_dataCollection, this);
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.Process);
            NoticeUserControlPerson.Initialize(_dataCollection, this, OwnerType.Person);
            HistoryUserControl.Initialize(this, _dataCollection);
            ProcessTargetWarehousesUserControl.Initialize(this, _dataCollection);
            ConnectedProcessesUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(),
                TabManagerTabs.Process.StringValue, true, null);
            ConnectedOrdersTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(),
                TabManagerTabs.Process.StringValue, true, null);
            ProcessDisposalCollisionUserControl.Initialize(this, dataCollection);

            // Run again after every tab control has been initialized, so the process type's
            // visibility rules apply over anything the tabs set up.
            HandleTabVisibility(processType);

            _selectedTabItem = TabItemProcess;

            ProcessHandlerPositionsTabUserControl.ProcessDiscountChanged += new EventHandler<ProcessHandlerProcessDiscountChangedEventArgs>(ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged);
            // ProcessHandler_Loaded turns on the flags that enable confirmation prompts and the
            // variation lock.
            Loaded += new RoutedEventHandler(ProcessHandler_Loaded);

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Replaces the positions tab's sub-group filter with the tree's current selection, keeping
        /// only PositionSubGroup items, and redraws the grid.
        /// </summary>
        private void SubGroupTreeViewUserControl_SelectionChanged(object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (ProcessHandlerPositionsTabUserControl != null)
                {
                    ProcessHandlerPositionsTabUserControl.SelectedSubGroups.Clear();
                    ProcessHandlerPositionsTabUserControl.SelectedSubGroups.AddRange(
                        SubGroupTreeViewUserControl.SelectedGroups.OfType<PositionSubGroup>());
                    ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null, false);
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Rebuilds the tree from the positions tab's sub-groups and gives the same list to the
        /// general tab. The positions argument is not read, which lets AugmentForm pass null.
        /// </summary>
        private void SubGroupsChanged(object sender, IndexedStorableDictionary<Position> positions)
        {
            try
            {
                SubGroupTreeViewUserControl.AugmentForm(
                    ProcessHandlerPositionsTabUserControl.PositionSubGroups, false);
                ProcessHandlerGeneralTabUserControl.PositionSubGroups = ProcessHandlerPositionsTabUserControl.PositionSubGroups;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Applies the restriction checks to every tab under its own key. It is called again after
        /// each visibility change, so restrictions always sit on top of the type and variation
        /// rules.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(
                 this.TabItemCollision, OwnerType.Process, "TabItemCollision");

            RestrictionController.EnableRestrictionChecks(
                TabItemConnectedOrders, OwnerType.Process, "TabItemConnectedOrders");

            RestrictionController.EnableRestrictionChecks(
                TabItemEmployment, OwnerType.Process, "TabItemEmployment");

            RestrictionController.EnableRestrictionChecks(
                TabItemEvent, OwnerType.Process, "TabItemEvent");

            RestrictionController.EnableRestrictionChecks(
                TabItemTimeTable, OwnerType.Process, "TabItemTimeTable");

            RestrictionController.EnableRestrictionChecks(
                TabItemHistory, OwnerType.Process, "TabItemHistory");

            RestrictionController.EnableRestrictionChecks(
                TabItemNotices, OwnerType.Process, "TabItemNotices");

            RestrictionController.EnableRestrictionChecks(
                TabItemPositions, OwnerType.Process, "TabItemPositions");

            RestrictionController.EnableRestrictionChecks(
                TabItemProcess, OwnerType.Process, "TabItemProcess");

            RestrictionController.EnableRestrictionChecks(
                TabItemProcesses, OwnerType.Process, "TabItemProcesses");

            RestrictionController.EnableRestrictionChecks(
                TabItemReview, OwnerType.Process, "TabItemReview");

            RestrictionController.EnableRestrictionChecks(
                TabItemTrackingNumbers, OwnerType.Process, "TabItemTrackingNumbers");

            RestrictionController.EnableRestrictionChecks(
               TabItemProcessTargetWarehouses, OwnerType.Process, "TabItemProcessTargetWarehouses");

            // A visible history tab is hidden when the user lacks the READ_ALL history right;
            // nothing in this method shows it again.
            if (TabItemHistory.Visibility == Visibility.Visible &&
                !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History, "READ_ALL"))
            {
                TabItemHistory.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides tracking numbers and collisions first, then shows collisions for rental,
        /// installation and manufacturing. Purchase, charter and service processes hide the event
        /// and time-table tabs, and service processes also hide employment and show the
        /// error-solution controls. Nothing here makes event, time table or employment visible
        /// again.
        /// </summary>
        private void HandleTabVisibility(ProcessType processType)
        {
            TabItemTrackingNumbers.Visibility = Visibility.Collapsed;
            TabItemCollision.Visibility = Visibility.Collapsed;

            if (processType == ProcessType.RentalProcess ||
                processType == ProcessType.InstallationProcess ||
                processType == ProcessType.ManufacturingProcess)
            {
                TabItemCollision.Visibility = Visibility.Visible;
            }

            if (processType == ProcessType.PurchaseProcess)
            {
                TabItemEvent.Visibility = Visibility.Collapsed;
                TabItemTimeTable.Visibility = Visibility.Collapsed;
            }
            else if (processType == ProcessType.CharterProcess)
            {
                TabItemEvent.Visibility = Visibility.Collapsed;
                TabItemTimeTable.Visibility = Visibility.Collapsed;
            }
            else if (processType == ProcessType.ServiceProcess)
            {
                TabItemEvent.Visibility = Visibility.Collapsed;
                TabItemTimeTable.Visibility = Visibility.Collapsed;
                TabItemEmployment.Visibility = Visibility.Collapsed;
                ErrorSolutionBorder.Visibility = Visibility.Visible;
                ButtonShowErrorSolutions.Visibility = Visibility.Visible;
            }

            EnableRestrictionChecks();
        }

        /// <summary>
        /// The limit-release label, checkbox and border are shown only for confirmations, offers,
        /// inquiries and orders.
        /// </summary>
        private void HandleVisibilityForVariation(ProcessVariation processVariation)
        {
            if (processVariation == ProcessVariation.Confirmation ||
                processVariation == ProcessVariation.Offer ||
                processVariation == ProcessVariation.Inquiry ||
                processVariation == ProcessVariation.Order)
            {
                LabelLimitReleaseBy.Visibility = Visibility.Visible;
                LabelLimitReleased.Visibility = Visibility.Visible;
                CheckBoxLimitReleased.Visibility = Visibility.Visible;
                LimitBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelLimitReleaseBy.Visibility = Visibility.Collapsed;
                LabelLimitReleased.Visibility = Visibility.Collapsed;
                CheckBoxLimitReleased.Visibility = Visibility.Collapsed;
                LimitBorder.Visibility = Visibility.Collapsed;
            }

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Writes the edited positions into the process before switching tabs, so the collision
        /// calculation sees the current edits.
        /// </summary>
        public void OpenCollisionTab(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_process != null)
                {
                    SavePositions(_process);
                }
                TabControl.SelectedItem = TabItemCollision;
                ProcessDisposalCollisionUserControl.CalculateDisposalCollision();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Also used as the PDF preview's validation-error callback, so the window comes to the
        /// front on the review tab.
        /// </summary>
        public void OpenReviewTab(object sender, RoutedEventArgs e)
        {
            try
            {
                TabControl.SelectedItem = TabItemReview;
                this.Activate();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// When the address control reports an assignment different from the one in the combo box,
        /// the user chooses whether to take it over; answering No keeps the current selection.
        /// </summary>
        private void ProcessHandlerCustomerAddressUserControl_AssignmentChanged(object sender, Assignment selectedAssignment)
        {
            try
            {
                if (ProcessHandlerGeneralTabUserControl.ComboBoxAssignment.SelectedItem != selectedAssignment)
                {
                    if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangedAssignment"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangedAssignmentHeadline"),
                        MessageBoxResult.None) == MessageBoxResult.Yes)
                    {
                        ProcessHandlerGeneralTabUserControl.ComboBoxAssignment.SelectedItem = selectedAssignment;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Restores the window state and size saved by Window_SizeChanged. A height or width is
        /// used only when it is positive and within the window's minimum and maximum; for example,
        /// a stored 0 keeps the designed size.
        /// </summary>
        private void ResetWindowHeight(DataCollection dataCollection)
        {
            WindowState = dataCollection.Configuration.ProcessWindowState;
            if (dataCollection.Configuration.ProcessWindowHeight > 0 &&
                dataCollection.Configuration.ProcessWindowHeight >= MinHeight &&
                dataCollection.Configuration.ProcessWindowHeight <= MaxHeight)
            {
                Height = dataCollection.Configuration.ProcessWindowHeight;
            }
            if (dataCollection.Configuration.ProcessWindowWidth > 0 &&
                dataCollection.Configuration.ProcessWindowWidth >= MinWidth &&
                dataCollection.Configuration.ProcessWindowWidth <= MaxWidth)
            {
                Width = dataCollection.Configuration.ProcessWindowWidth;
            }
        }

        /// <summary>
        /// Marks the window as shown and initialized. From here on, confirmation prompts and the
        /// variation lock apply.
        /// </summary>
        private void ProcessHandler_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _windowShown = true;
                ProcessHandlerGeneralTabUserControl.WindowShown = true;
                _isInitialized = true;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        #region [ HandleCommandBindings ]
        /// <summary>
        /// Binds the commands to their buttons. Export and error-solution commands are gated by
        /// user rights. The key gestures map Ctrl+S to Apply (the window stays open), Ctrl+Enter to
        /// Save (saves and closes) and Escape to Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            _commandCollection = new Dictionary<string, RoutedCommand>();
            _bindingCollection = new Dictionary<string, System.Windows.Data.Binding>();

            CommandBinding cbSave = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(SaveButton_Click), CanSave);
            CommandBindings.Add(cbSave);
            SaveButton.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(CancelButton_Click));
            CommandBindings.Add(cbCancel);
            CancelButton.Command = CommandCancel;

            CommandBinding cbApply = new CommandBinding(CommandApply, new ExecutedRoutedEventHandler(CommandApply_Executed), CanApply);
            CommandBindings.Add(cbApply);
            ApplyButton.Command = CommandApply;

            CommandBinding cbExportPdf = new CommandBinding(this.CommandExportPdf, new ExecutedRoutedEventHandler(ButtonExportPdf_Click_1), delegate (object s, CanExecuteRoutedEventArgs e)
            {
                CheckRights(e, "PROCESS", "EXPORT");
            });
            CommandBindings.Add(cbExportPdf);
            ButtonExportPdf.Command = CommandExportPdf;

            CommandBinding cbExportPrint = new CommandBinding(this.CommandExportPrint, new ExecutedRoutedEventHandler(ButtonExportPrint_Click_1), delegate (object s, CanExecuteRoutedEventArgs e)
            {
                CheckRights(e, "PROCESS", "EXPORT");
            });
            CommandBindings.Add(cbExportPrint);
            ButtonExportPrint.Command = CommandExportPrint;

            CommandBinding cbExportEmail = new CommandBinding(this.CommandExportEmail, new ExecutedRoutedEventHandler(ButtonExportEmail_Click_1), delegate (object s, CanExecuteRoutedEventArgs e)
            {
                CheckRights(e, "PROCESS", "EXPORT");
            });
            CommandBindings.Add(cbExportEmail);
            ButtonExportEmail.Command = CommandExportEmail;

            CommandBinding cbCommandShowErrorSolutions = new CommandBinding(this.CommandShowErrorSolutions, new ExecutedRoutedEventHandler(CommandShowErrorSolutions_Executed), delegate (object s, CanExecuteRoutedEventArgs e)
            {
                CheckRights(e, "SERVICEMODELERRORSOLUTION", "READ");
            });
            CommandBindings.Add(cbCommandShowErrorSolutions);
            ButtonShowErrorSolutions.Command = CommandShowErrorSolutions;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Lets a command run only if the user's combined rights bit mask holds the given container
        /// and right.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// A new, unstored window (null process) may always save; a loaded process may not once it
        /// is archived.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _process == null || (_process != null && !_process.IsArchived);
        }

        /// <summary>
        /// Also follows ApplyButton.IsEnabled, which EnableReadOnlyForm and the exported-status
        /// path switch.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled && (_process == null || (_process != null && !_process.IsArchived));
        }
        #endregion

        #region [ TranslateControls ]
        /// <summary>
        /// Sets the plain title and translates the tabs, labels and buttons. Some keys differ from
        /// the control names, and RenderFormProcesses later retranslates the connected-orders tab
        /// for the variation.
        /// </summary>
        private void TranslateControls()
        {
            Title = ProcessHandler.TranslateTitle(_dataCollection);
            _controlTranslator.TranslateTabItem(TabItemProcess, "TabItemProcess");
            _controlTranslator.TranslateTabItem(TabItemEvent, "TabItemEvent");
            _controlTranslator.TranslateTabItem(TabItemTimeTable, "TabItemTimeTable");
            _controlTranslator.TranslateTabItem(TabItemReview, "TabItemReview");
            _controlTranslator.TranslateTabItem(TabItemTrackingNumbers, "TabItemTrackingNumbers");
            _controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            _controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            _controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemConnectedProcesses");
            _controlTranslator.TranslateTabItem(TabItemConnectedOrders, "TabItemConnectedOrders");
            _controlTranslator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            _controlTranslator.TranslateTabItem(TabItemPositions, "TabItemPositions");
            _controlTranslator.TranslateTabItem(TabItemCollision, "TabItemCollisions");
            _controlTranslator.TranslateTabItem(TabItemProcessTargetWarehouses, "TabItemTargetStoragePlaces");

            _controlTranslator.TranslateLabel(LabelHeadlineNoticesProcess, "FormlHeadlineNoticesProcess");
            _controlTranslator.TranslateLabel(LabelHeadlineNoticesPerson, "FormHeadlineNoticesPerson");

            _controlTranslator.TranslateButton(ButtonExportPdf, "ButtonExportProcessPdf", "TooltipProcessButtonExportPdf");
            _controlTranslator.TranslateButton(ButtonExportPrint, "ButtonExportProcessPrint", "TooltipProcessButtonExportPrint");
            _controlTranslator.TranslateButton(ButtonExportEmail, "ButtonExportProcessEmail", "TooltipProcessButtonExportEmail");

            _controlTranslator.TranslateLabel(LabelLimitReleased, "FormLimitReleased", "ToolTipLimitReleased");
            _controlTranslator.TranslateButton(ButtonShowErrorSolutions, "FormShowErrorSolutions");
            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        #region [ IStorableHandlerUserControl<Process> members ]
        public List<WorkingDay> WorkingDays
        {
            get
            {
                return _workingDays;
            }
            set
            {
                _workingDays = value;
            }
        }

        /// <summary>
        /// Resets the working-day list to empty and the exchange factor to 1 before the tabs are
        /// initialized.
        /// </summary>
        private void InitializeProcess(ProcessType processType, bool isNew)
        {
            _workingDays = new List<WorkingDay>();
            _currencyExchangeFactor = Decimal.One;
        }
        #endregion

        #region [ IStorableHandlerUserControl member ]
        /// <summary>
        /// Changed only through EnableReadOnlyForm. It blocks limit release, position-only editing
        /// and the closing save question.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Loads the process, then calls each change handler with this window as sender so every
        /// tab receives the values. _isInitialized is still false here, so no confirmation prompts
        /// appear. The read-only rules follow in order: exported sub-process, payment plan,
        /// cancelled, archived. Each one overwrites the previous notice, so the last one that
        /// applies is shown.
        /// </summary>
        public void AugmentForm(Process process)
        {
            _process = process;
            _process.Load();
            _process.AugmentAll(_dataCollection);

            // With this window as sender, every sender check in the handlers passes and all tabs
            // get the value.
            OnProcessChanged(this, _process);
            OnProcessTypeChanged(this, _process.ProcessType);
            OnCustomerChanged(this, _process.Person);
            // Takes over the stored currency and factor without converting positions, because the
            // prompt needs _isInitialized.
            OnCurrencyChanged(this, _process.Currency, _process.CurrencyExchangeFactor);
            OnPriceGroupChanged(this, _process.PriceGroup);
            OnTaxChanged(this, _process.Tax);
            OnProcessTypeChanged(this, _process.ProcessType); ;
            OnProcessVariationChanged(this, _process.ProcessVariation);
            // The discount handler is called directly with a built event args object to set the
            // stored discount.
            ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged(this,
                new ProcessHandlerProcessDiscountChangedEventArgs() { ProcessDiscount = _process.ProcessDiscount });
            ProcessHandlerPositionsTabUserControl.AugmentForm(_process);
            // Positions are passed on only after the positions tab has taken the process, so they
            // reach a tab that already knows it.
            OnPositionsChanged(this, _process.Positions);
            OnWorkingDaysChanged(this, _process.WorkingDays);
            OnCostCenterChanged(this, _process.CostCenter);
            OnCounterCostCenterChanged(this, _process.CounterCostCenter);
            OnDefaultDiscountForFlatRatesChanged(this, _process.DefaultDiscountForFlatRates);
            OnSourceWarehouseChanged(this, _process.SourceWarehouse);

            ProcessHandlerGeneralTabUserControl.AugmentForm(_process, false);

            ProcessHandlerEventTabUserControl.AugmentForm(_process);
            ProcessHandlerTimeTableTabUserControl.AugmentForm(_process);
            ProcessTargetWarehousesUserControl.AugmentForm(_process);

            ProcessEmploymentTabUserControl.RenderExpanderContentDetails(_process);

            ProcessHandlerGeneralTabUserControl.ComboBoxStatus.SelectedItem = _process.ProcessStatus;

            TrackingNumberUserControl.AugmentForm(_process);

            RenderFormNotices(_process);
            RenderFormProcesses(_process);

            HistoryUserControl.DisplayHistory(_process.Hashcode, process.GetHistoryParticipatorType(_dataCollection.Configuration));

            // Incoming invoices get the article-position buttons with true; sub-processes that are
            // not exported get them with false.
            if (_process.ProcessVariation == ProcessVariation.IncomingInvoice)
            {
                ProcessHandlerPositionsTabUserControl.EnableArticlePositionButtons(true);
            }
            else if (_process.IsSubProcess && !process.IsExported)
            {
                ProcessHandlerPositionsTabUserControl.EnableArticlePositionButtons(false);
            }
            else if (_process.IsSubProcess && process.IsExported)
            {
                // Exported sub-processes become read-only with a notice, and the clear-lock grid
                // and notice editing are switched to exported mode.
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectExported"));
                _forceClearLockVisibilityCollapsed = true;
                NoticeUserControl.ExportedMode();
                NoticeUserControlPerson.ExportedMode();

                //Exports have to be edited to have an UP_ID for returns on processing
                if (_process.ProcessVariation != ProcessVariation.ReceiptNote)
                {
                    _saveOnlyProcessStatus = true;
                }

                #region [ Logic to save only status ]

                // EnableReadOnlyForm has just disabled these, so save, apply, the status combo box
                // and tracking numbers are turned back on for status-only saving.
                SaveButton.IsEnabled = true;
                ApplyButton.IsEnabled = true;

                ProcessHandlerGeneralTabUserControl.ComboBoxStatus.IsEnabled = true;
                TrackingNumberUserControl.EnableReadOnlyForm(false);
                #endregion [ Logic to save only status ]
            }

            // A payment plan in any state other than Unconfirmed locks the form.
            if (_process.PaymentPlan != null && _process.PaymentPlan.State != PaymentPlanState.Unconfirmed)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticePaymentPlanAttached"));
                _forceClearLockVisibilityCollapsed = true;
            }

            if (_process.IsCancelled || _process.IsCancelProcess)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectCancelled"));
                _forceClearLockVisibilityCollapsed = true;
            }

            // Checked last, so when several conditions apply, the archived notice is the one
            // shown.
            if (_process.IsArchived)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectArchived"));
                _forceClearLockVisibilityCollapsed = true;
            }

            LabelLimitReleaseBy.Content = string.Empty;

            // Records the total at which the limit was released; RenderReleaseLimitCheckbox
            // compares against it.
            if (_process.LimitReleased)
            {
                releasedValue = _process.TotalPrecalculated;
            }

            RenderReleaseLimitCheckbox(_process.LimitReleased);
            // Fills the sub-group tree from the loaded positions; null is passed for the positions
            // argument.
            SubGroupsChanged(this, null);
        }

        public bool Validate()
        {
            return false;
        }

        /// <summary>
        /// Shows the info notice only when read-only with a message. It passes the flag to the tabs
        /// and disables the limit checkbox, save and apply.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (IsReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            ProcessHandlerGeneralTabUserControl.EnableReadOnlyForm(isReadOnly);

            // Comment boxes stay editable on a read-only form as long as the process is not
            // archived; SaveProcessPostPrint reads them back.
            if (_process != null && !_process.IsArchived)
            {
                ProcessHandlerGeneralTabUserControl.TextBoxCommentary.IsReadOnly = false;
                ProcessHandlerGeneralTabUserControl.TextBoxCommentary2.IsReadOnly = false;
                ProcessHandlerGeneralTabUserControl.TextBoxCommentary3.IsReadOnly = false;
            }


            ProcessHandlerEventTabUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerTimeTableTabUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerPositionsTabUserControl.EnableReadOnlyForm(isReadOnly);

            // Notice editing follows the flag only for archived processes; otherwise notices
            // remain editable.
            if (_process.IsArchived)
            {
                NoticeUserControl.EnableReadOnlyForm(isReadOnly);
                NoticeUserControlPerson.EnableReadOnlyForm(isReadOnly);
            }

            TrackingNumberUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessTargetWarehousesUserControl.EnableReadOnlyForm(isReadOnly);

            CheckBoxLimitReleased.IsEnabled = !isReadOnly;

            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Makes the rest of the form read-only and lets the positions tab edit positions only. It
        /// switches to the positions tab if visible. Does nothing beyond setting the flag when the
        /// form is already read-only.
        /// </summary>
        public void EnablePositionOnlyEditing()
        {
            _positionsOnlyEditing = true;

            if (!IsReadOnly)
            {
                EnableReadOnlyForm(true);
                ProcessHandlerPositionsTabUserControl.EnablePositionOnlyEditing();

                if (TabItemPositions.Visibility == System.Windows.Visibility.Visible)
                {
                    TabControl.SelectedItem = TabItemPositions;
                }
            }
        }
        #endregion

        #region [ Save ]
        /// <summary>
        /// Stores the tracking numbers from the control into the process; it always reports
        /// success.
        /// </summary>
        private bool SaveTrackingIdentifiers(Process process)
        {
            TrackingNumberUserControl.Save(process);

            return true;
        }

        /// <summary>
        /// Fills the connected-processes tab with revisions of this process and, for order-type
        /// variations, shows the connected-orders tab. The tab's title depends on the variation.
        /// </summary>
        private void RenderFormProcesses(Process process)
        {
            if (!string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                // Single quotes are doubled so a hashcode holding a quote cannot end the SQL
                // string literal early.
                _dataCollection.AppendProcesses(" RootProcessHashcode = '" +
                                        process.RootProcessHashcode.Replace("'", "''") + "'");
            }

            if (process.ProcessVariation == ProcessVariation.Order ||
                process.ProcessVariation == ProcessVariation.Inquiry)
            {
                _controlTranslator.TranslateTabItem(TabItemConnectedOrders, "TabItemConnectedConfirmations");
            }
            else
            {
                _controlTranslator.TranslateTabItem(TabItemConnectedOrders, "TabItemConnectedOrders");
            }

            List<Process> revisedProcesses;

            if (!string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                int days;
                // Runs the process filter with only the root hashcode list supplied; every other
                // criterion is null, false or 0.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance,
                        null, false, false, false, false, null, null, null, null, null,
                        null, null, null,
                        null, null, null, null, null, null, null, null, 0,
                        null, null, null, null,
                        new List<string>() { process.RootProcessHashcode }, null, null, null, out days);
            }


            // Revisions are the processes in memory that share this non-empty root hashcode; an
            // empty root gives none from this step.
            revisedProcesses = _dataCollection.Processes.Where(
                p => !string.IsNullOrEmpty(p.RootProcessHashcode) &&
                        p.RootProcessHashcode == process.RootProcessHashcode).ToList();

            ProcessNodeNetworkStorer processNodeNetwork = new ProcessNodeNetworkStorer(_dataCollection.Client);
            processNodeNetwork.Load(process, ProcessNodeConnectionType.Revision);

            BasicNodeNetworkController<Process, ProcessNodeConnection> nnc = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            // Adds neighbours joined to this process through revision connections in either
            // direction, skipping null ends; AddUniqueRange keeps processes already found from
            // being added twice.
            revisedProcesses.AddUniqueRange(
                processNodeNetwork.NodeNetwork.NodeConnections.Where(nc => nc.Node1 == process && nc.Node2 != null).Select(nc => nc.Node2).ToList());
            revisedProcesses.AddUniqueRange(
                processNodeNetwork.NodeNetwork.NodeConnections.Where(nc => nc.Node2 == process && nc.Node1 != null).Select(nc => nc.Node1).ToList());

            ConnectedProcessesUserControl.DisplayProcesses(revisedProcesses);

            if (process.ProcessVariation == ProcessVariation.Confirmation ||
                process.ProcessVariation == ProcessVariation.Offer ||
                process.ProcessVariation == ProcessVariation.Order ||
                process.ProcessVariation == ProcessVariation.Inquiry)
            {
                ConnectedOrdersTabUserControl.AugmentForm(process);
                TabItemConnectedOrders.Visibility = Visibility.Visible;
            }
            else
            {
                TabItemConnectedOrders.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Process notices come straight from the process. Customer notices come from the customer
        /// looked up by SourceHashcode and loaded first, so the notices are present.
        /// </summary>
        private void RenderFormNotices(Process process)
        {
            NoticeUserControl.Notices = process.Notices;
            NoticeUserControl.RefreshDataGrid(null);

            if (process.Person != null)
            {
                Person person = _dataCollection.GetPerson(process.Person.SourceHashcode, true);

                if (person != null)
                {
                    person.Load();

                    NoticeUserControlPerson.Notices = person.Notices;
                    NoticeUserControlPerson.RefreshDataGrid(null);
                }
            }
        }

        /// <summary>
        /// Writes the process's notices and removals back. The customer, looked up again by
        /// SourceHashcode, gets the person notices, is flagged changed and is queued in Storables.
        /// Always returns true.
        /// </summary>
        private bool SaveNotices(Process process)
        {
            process.Notices = NoticeUserControl.Notices;
            process.RemovedNotices = NoticeUserControl.RemovedNotices;

            if (process.Person != null)
            {
                Person person = _dataCollection.GetPerson(process.Person.SourceHashcode, true);

                if (person != null)
                {
                    person.Notices = NoticeUserControlPerson.Notices;
                    person.RemovedNotices = NoticeUserControlPerson.RemovedNotices;
                    person.HasChanged = true;

                    _personToSaveNotices = person;
                    _dataCollection.Storables.Enqueue(person);
                }
            }

            return true;
        }

        private bool SaveProcessWarehouses(Process process)
        {
            ProcessTargetWarehousesUserControl.Save();

            return true;
        }

        /// <summary>
        /// Passes the process date to the positions tab; null is passed on unchanged.
        /// </summary>
        private void OnDateTimeChanged(object sender, DateTime? dateTime)
        {
            try
            {
                ProcessHandlerPositionsTabUserControl.CurrentDate = dateTime;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// A client change reaches the positions tab only after Loaded and when a process exists;
        /// during set-up it is ignored.
        /// </summary>
        private void OnClientChanged(object sender, Client client)
        {
            try
            {
                if (_isInitialized && _process != null)
                {
                    ProcessHandlerPositionsTabUserControl.CurrentClient = client;
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Handles a customer choice. It copies the country and default language onto the process,
        /// loads the stored person so their notices render, and limits the process templates to
        /// those the client allows. After load it also refreshes text blocks in the person's
        /// language, then passes the person to the other tabs. Unlike the other handlers, it has no
        /// try/catch.
        /// </summary>
        private void OnCustomerChanged(object sender, Person person)
        {
            if (person != null)
            {
                if (_process != null)
                {
                    if (_process.Person != null)
                    {
                        // Copies the new customer's country onto the person object the process
                        // currently holds.
                        _process.Person.Country = person.Country;
                    }
                    if (person.DefaultUILanguage != null)
                    {
                        // The process's document language follows the customer's default UI
                        // language only when one is set.
                        _process.TargetLanguage = person.DefaultUILanguage;
                    }
                }

                if (person.IsStored)
                {
                    // Archive copies are looked up by their SourceHashcode, other persons by their
                    // own Hashcode.
                    Person personToLoad = _dataCollection.GetPerson(person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode, true);

                    if (personToLoad != null)
                    {
                        personToLoad.Load(); // Needed for notices to be rendered
                        RenderFormNoticesPerson(person);
                    }

                    if (_process != null)
                    {
                        // Example: the person has templates A and B and the client allows only B,
                        // so the process gets B.
                        List<Template> allowedTemplates = ClientController.GetTemplatesByClient(_process.Client, true);
                        person.ProcessTemplates = _dataCollection.GetProcessTemplatesForOwnerHashcode(
                            person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode);

                        _process.ProcessTemplates = person.ProcessTemplates
                            .Where(pt => allowedTemplates.Any(at => at.Hashcode == pt.TemplateHashcode)).ToList();
                    }
                }

                // Text blocks are reloaded for the person's language and the variation currently
                // selected, only after the window has loaded.
                if (_isInitialized)
                {
                    ProcessVariation pv = ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem as ProcessVariation;
                    ProcessHandlerGeneralTabUserControl.GetTextBlocksForLanguage(_process, person.DefaultUILanguage, _processType, pv);
                }
            }

            if (_process != null)
            {
                // The positions tab's language combo box follows the process target language.
                ProcessHandlerPositionsTabUserControl.ComboBoxLanguage.SelectedItem = _process.TargetLanguage;
            }

            ProcessHandlerReviewTabUserControl.Person = person;

            if (sender != ProcessHandlerGeneralTabUserControl)
            {
                ProcessHandlerGeneralTabUserControl.AugmentCustomerForm(person);
            }

            if (sender != ProcessHandlerPositionsTabUserControl)
            {
                ProcessHandlerPositionsTabUserControl.CurrentCustomer = person;
            }
        }

        /// <summary>
        /// Runs only when a customer and positions exist. It sets the customer's country, and
        /// unless the customer is a fiscal unity, asks whether the position accounts should be
        /// reassigned for that customer.
        /// </summary>
        private void OnCustomerCountryChanged(object sender, CountryChangedEventArgs e)
        {
            try
            {
                Person customer = _process.Person;

                if (customer != null && Positions != null && Positions.Count > 0)
                {
                    customer.Country = e.Country;

                    if (customer.Country != null && !customer.IsFiscalUnity)
                    {
                        if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "QuestionCaptureChangedPersonAccountInPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "QuestionCaptureChangedPersonAccountInPositionsHeadline"),
                            MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            if (customer != null)
                            {
                                ProcessHandlerPositionsTabUserControl.SetAccountForPositionsByCustomer(customer);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Shows the given person's notices in the person notice grid.
        /// </summary>
        private void RenderFormNoticesPerson(Person person)
        {
            NoticeUserControlPerson.Notices = person.Notices;
            NoticeUserControlPerson.RefreshDataGrid(null);
        }

        /// <summary>
        /// Copies the person notice grid's notices and removals onto the given person; always true.
        /// </summary>
        private bool SaveNoticesPerson(Person person)
        {
            person.Notices = NoticeUserControlPerson.Notices;
            person.RemovedNotices = NoticeUserControlPerson.RemovedNotices;

            return true;
        }

        /// <summary>
        /// Saves, waits for the data collection's storage queue to drain, then exports the single
        /// process in mode 0. Nothing is exported when the save fails.
        /// </summary>
        private void ButtonExportPdf_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                bool saved = Save();

                _dataCollection.WaitForQueue();

                if (saved && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true);
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves and then exports in mode 1. Unlike PDF export, it does not wait for the storage
        /// queue first.
        /// </summary>
        private void ButtonExportPrint_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 1, true, true);
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves, then needs an email address from the customer control; if there is none, a
        /// validation popup is shown and nothing is sent. Otherwise the exported PDF is attached to
        /// a MAPI mail popup. The subject comes from the email text block when it has one, else the
        /// process identifier; the body comes from the text block, or is empty.
        /// </summary>
        private void ButtonExportEmail_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                bool saved = Save();

                string email = ProcessHandlerGeneralTabUserControl.ProcessHandlerCustomerPersonUserControl.TextBoxEmailUserControl.Email;

                if (string.IsNullOrEmpty(email))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorEmail"));
                }
                else
                {
                    if (saved && _process != null && !string.IsNullOrEmpty(email))
                    {
                        string path = ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true);

                        if (!string.IsNullOrEmpty(path))
                        {
                            MAPI mapi = new MAPI();
                            mapi.AddAttachment(path);
                            mapi.AddRecipientTo(email);

                            IxriNo.DataWarehouse.Models.Storable.TextBlock textBlock = _dataCollection.GetTextBlock(_processType, _process.ProcessVariation, ProcessTextBlockType.EmailText, _process.Client, null);

                            // result of MAPIs api
                            int mapiResult = mapi.SendMailPopup(textBlock != null && !String.IsNullOrEmpty(textBlock.Subject) ?
                                ProcessController.GetSubjectFromTextBlock(_dataCollection, textBlock, _process) : _process.Identifier,
                                textBlock != null ? ProcessController.GetPlainTextFromTextBlock(_dataCollection, textBlock, _process) : string.Empty);

                            // A nonzero MAPI result is only logged as a notice; the email export
                            // history entry is written only on result 0.
                            if (mapiResult != 0)
                            {
                                new ExceptionLog(String.Format("Notice: MAPI result code is not 0. MAPI result: {2}. Process: {1} | {0}.",
                                                _process.Identifier, _process.Hashcode, mapiResult), _dataCollection.Configuration.LogPath, CurrentStorable);
                            }
                            else
                            {
                                HistoryHandlerController.CreateHistoryExportedEmail(_dataCollection, _process.GetHistoryParticipatorType(_dataCollection.Configuration), _process, true);
                            }

                        }
                        else
                        {
                            new ExceptionLog(String.Format("Notice: Unable to send file via MAPI because the path is null oder empty. Process: {1} | {0}.",
                                            _process.Identifier, _process.Hashcode), _dataCollection.Configuration.LogPath, CurrentStorable);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens the error-solution browser as a modeless window owned by this one.
        /// </summary>
        private void CommandShowErrorSolutions_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Window sedWindow = new ServiceModelErrorSolutionBrowser(_dataCollection);
                sedWindow.Owner = this;
                sedWindow.Show();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The window closes only when Save reports success; a failed save keeps it open with the
        /// edits.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Clears the change flags on the process, positions, working days and process notices so
        /// nothing is seen as pending, then closes.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetHasChangedFlag();
                Close();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves without closing, refreshes the PDF preview if open, stops the splash screen,
        /// brings the window back and re-enables Apply.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    GenerateProcessPdfPreview(CurrentStorable);
                    SplashScreenFactory.StopSplashScreen(true);
                    Activate();
                    ApplyButton.IsEnabled = true;
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Runs only if the PDF preview tab is open. The process is augmented and its position
        /// display indices are recalculated before rendering. The document language follows the
        /// positions tab, and validation errors open the review tab.
        /// </summary>
        private void GenerateProcessPdfPreview(Process process)
        {
            if (TabManager.GetInstantiatedTabManager().IsOpen(TabManagerTabs.AdditionalWorkspacePdfPrintPreview))
            {
                AdditionalWorkspacePdfPrintPreviewUserControl control = TabManager.GetInstantiatedTabManager().AdditionalWorkspacePdfPrintPreviewUserControlInstance;
                CurrentStorable.AugmentAll(_dataCollection);
                Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, CurrentStorable.Positions);
                control.PdfPrintUserControl.DocumentLanguageComboBox.SelectedItem = ProcessHandlerPositionsTabUserControl.ComboBoxLanguage.SelectedItem;
                control.PdfPrintUserControl.OnValidationError = OpenReviewTab;
                control.PdfPrintUserControl.RenderDispatched(new List<IExportable> { process }, false, true, true, false);
            }
        }

        /// <summary>
        /// Reacts to tab switches only after Loaded. SelectionChanged bubbles up from nested
        /// selectors such as combo boxes and grids, so e.Source must be the TabControl itself.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized && e.Source == TabControl)
                {
                    // Validate unsaved Tab item before switch tabs
                    if (e.RemovedItems != null && e.RemovedItems.Count > 0 &&
                                e.RemovedItems[0].GetType() == typeof(TabItem))
                    {
                        string validationErrorMessage = string.Empty;
                        // Leaving the process tab with invalid data shows the message and sends
                        // the user back. The selection raised by that switch has the other tab as
                        // its removed item, so it is not checked again.
                        if ((TabItem)e.RemovedItems[0] == TabItemProcess &&
                            !ProcessHandlerGeneralTabUserControl.TabProcessIsValid(ref validationErrorMessage))
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection,
                                    validationErrorMessage);

                            TabControl.SelectedItem = TabItemProcess;

                            return;
                        }
                    }
                    if (e.AddedItems != null && e.AddedItems.Count > 0 &&
                            e.AddedItems[0] == TabItemReview)
                    {
                        // CheckReview runs on the first entry and then at most once per timeout
                        // interval.
                        if (!_lastSelectionChanged.HasValue || (_lastSelectionChanged.HasValue &&
                            (DateTime.Now - _lastSelectionChanged.Value).TotalSeconds > TAB_CONTROL_SELECTION_CHANGED_TIMEOUT))
                        {
                            ProcessHandlerReviewTabUserControl.CheckReview();
                            _lastSelectionChanged = DateTime.Now;
                        }
                    }
                    // After the window is shown, the first tab switch fixes the variation for the
                    // rest of the session.
                    if (_windowShown)
                    {
                        ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.IsEnabled = false;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Selects the variation and locks the combo box at once, so the caller's choice cannot be
        /// changed.
        /// </summary>
        public void PreselectVariation(ProcessVariation variation)
        {
            ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem = variation;
            ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.IsEnabled = false;
        }

        /// <summary>
        /// Passes the positions to the positions tab to select.
        /// </summary>
        public void SelectPositions(IEnumerable<Position> positions)
        {
            ProcessHandlerPositionsTabUserControl.SelectPositions(positions);
        }

        /// <summary>
        /// Picks the full or the status-only save path. Precalculated progress is updated after
        /// either path, even when it failed. The value returned is the success flag of the chosen
        /// path.
        /// </summary>
        public bool Save()
        {
            bool isNew = false;

            if (!_saveOnlyProcessStatus)
            {
                isNew = SaveFullProcess();
            }
            else
            {
                isNew = SaveProcessPostPrint();
            }

            StoringProcessor.UpdateProcessProgressPrecalculated(
                _dataCollection, CurrentStorable);

            return isNew;
        }

        /// <summary>
        /// Writes every tab into the process in a fixed order, stopping at the first step that
        /// fails. It then exports to the target, sets the stored and changed flags and order
        /// status, and runs follow-up, storage and history steps behind a splash screen. Returns
        /// false on a failed step or an exception.
        /// </summary>
        private bool SaveFullProcess()
        {
            // Worked out before a missing process is created, so a window that never had a process
            // counts as new.
            bool isNew = _process == null || !_process.IsStored;

            if (_process == null)
            {
                _process = new Process();
                _process.IsLoaded = true;
                _process.ProcessType = _processType;
            }

            // Keeps the original process. After revisioning, _process points to the new revision
            // while this variable stays the exported offer, for reloading and for the archive
            // question.
            Process process = _process;

            if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning)
            {
                if (_process.IsExported && _process.ProcessVariation == ProcessVariation.Offer)
                {
                    // Counted amounts are set from the charged amounts before revisioning; the int
                    // cast drops any fractional part.
                    ProcessHandlerPositionsTabUserControl.Positions.ForEach(p => p.CountedAmount = (int)p.ChargedAmount);

                    _process = ProcessController.CreateProcessRevision(
                        _dataCollection, process, ProcessHandlerPositionsTabUserControl.Positions.ToList());

                    ProcessHandlerPositionsTabUserControl.AugmentForm(_process);

                    ProcessHandlerGeneralTabUserControl.TextBoxIdentifier.Text = _process.Identifier;

                    process.Load();
                }
            }

            // Brings the release flag in line with the checkbox. Checking it releases the process
            // with the current user as releaser; unchecking it clears both the flag and the
            // releaser.
            if (!_process.LimitReleased)
            {
                if (CheckBoxLimitReleased.IsChecked.Value)
                {
                    _process.LimitReleased = true;
                    _process.ReleasedBy = _dataCollection.CurrentUser;
                }
            }

            if (_process.LimitReleased)
            {
                if (!CheckBoxLimitReleased.IsChecked.Value)
                {
                    _process.LimitReleased = false;
                    _process.ReleasedBy = null;
                }
            }

            // NOTE: order of save things are important

            bool success;

            // The general tab goes first, then tracking numbers, event, time table, positions,
            // warehouses and notices. A false result returns at once, leaving earlier steps
            // already written into the in-memory process.
            success = SaveProcess(_process);

            if (!success)
            {
                return false;
            }

            success = SaveTrackingIdentifiers(_process);

            if (!success)
            {
                return false;
            }

            success = SaveEvent(_process);

            if (!success)
            {
                return false;
            }

            success = SaveTimeTable(_process);

            if (!success)
            {
                return false;
            }

            success = SavePositions(_process);

            if (!success)
            {
                return false;
            }

            success = SaveProcessWarehouses(_process);

            if (!success)
            {
                return false;
            }

            success = SaveNotices(_process);

            if (!success)
            {
                return false;
            }

            // Export Process to Target
            ProcessUIController.ExportProcessToTarget(this, _dataCollection, _process);

            List<History> histories = new List<History>();

            // A new process is added to the collection with the current user as creator; an
            // existing one is flagged stored and changed. Either way the current user becomes the
            // last modifier.
            if (!_process.IsStored)
            {
                _process.IsStored = false;
                _process.HasChanged = false;
                _process.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

                _dataCollection.Processes.Add(_process);
            }
            else
            {
                _process.IsStored = true;
                _process.HasChanged = true;
            }

            _process.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            ProcessController.CalculateOrderStatus(_dataCollection, _process);

            try
            {
                SplashScreenFactory.ShowSplashScreen(
                    SplashScreenFactory.SplashScreenType.Message);
                SplashScreenFactory.SetCurrentStateInfo(
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(
               DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, _process);

                FollowUpController.FillArticleDisposition(_dataCollection, _process);
                FollowUpController.FillFollowUpWorkingDays(_dataCollection, _process, true);
                StoringProcessor.HandleStorable(_process);
                ProcessHandlerPositionsTabUserControl.PositionSubGroupItemUserControl.Save();

                History h = null;

                if (isNew)
                {
                    h = ProcessController.CreateHistoryForProcess(
                        _dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "CREATED"));
                }
                else
                {
                    h = ProcessController.CreateHistoryForProcess(
                        _dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
                }

                histories.Add(h);

                // Every collected history entry gets the same timestamp before being added.
                foreach (History history in histories)
                {
                    history.DateTime = DateTime.Now;
                }

                HistoryHandlerController.AddHistories(_dataCollection, histories);

                // Saving an existing process arms the forced edit note that ForceNotice checks on
                // closing.
                if (!isNew)
                {
                    CheckForcedEditNotesOnExit = true;
                }

                // Asks about the old revisions of the original offer; the splash screen is stopped
                // first so the dialog is not hidden behind it.
                if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning)
                {
                    if (process.IsExported && process.ProcessVariation == ProcessVariation.Offer)
                    {
                        SplashScreenFactory.StopSplashScreen(false);

                        if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveOldRevisions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            ProcessController.ArchiveOldRevisions(_dataCollection, process, false);
                        }
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
                return false;
            }
            finally
            {
                // Runs on every path, including the early return, so the splash screen never stays
                // open.
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Status-only save for exported sub-processes. It stores status, tracking numbers, the
        /// three comments, a synchronizing log entry, history and notices, then refreshes the
        /// process and dashboard grids. With no process it does nothing and returns true.
        /// </summary>
        private bool SaveProcessPostPrint()
        {
            bool success = true;

            if (_process != null)
            {
                _process.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                // The change time comes from the server clock, not the local machine.
                _process.Changed = SynchronizingLogDataAccessObject.GetServerTime(this._dataCollection);

                try
                {
                    SplashScreenFactory.ShowSplashScreen(
                    SplashScreenFactory.SplashScreenType.Message);
                    SplashScreenFactory.SetCurrentStateInfo(
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                    // The status is taken from the general tab's combo box, which AugmentForm left
                    // enabled in exported mode.
                    _process.ChangeStatus((ProcessStatus)ProcessHandlerGeneralTabUserControl.ComboBoxStatus.SelectedItem);
                    _process.UpdateStatus();
                    SaveTrackingIdentifiers(_process);
                    _process.StoreAndUpdateTrackingIdentifier();
                    _process.Comment = ProcessHandlerGeneralTabUserControl.TextBoxCommentary.Text;
                    _process.Comment2 = ProcessHandlerGeneralTabUserControl.TextBoxCommentary2.Text;
                    _process.Comment3 = ProcessHandlerGeneralTabUserControl.TextBoxCommentary3.Text;
                    _process.UpdateComments();

                    new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance).CreateSynchronizingLog(_process, "EDIT");

                    #region [ History ]
                    History h = ProcessController.CreateHistoryForProcess(
                        _dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
                    HistoryHandlerController.AddHistory(_dataCollection, h, true);
                    #endregion

                    TabManager tabManager = TabManager.Instance(Owner, null, _dataCollection);

                    // Each process notice is given the process as owner and the current user as
                    // last modifier before storing.
                    foreach (var notice in _process.Notices)
                    {
                        notice.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        notice.OwnerHashcode = _process.Hashcode;
                        notice.OwnerType = OwnerType.Process;
                    }
                    StoringProcessor.HandleStorable(_process.Notices);

                    foreach (var notice in NoticeUserControlPerson.Notices)
                    {
                        notice.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        // Person notices are owned by the customer's SourceHashcode, matching how
                        // the customer is looked up elsewhere.
                        notice.OwnerHashcode = _process.Person.SourceHashcode;
                        notice.OwnerType = OwnerType.Person;
                    }
                    StoringProcessor.HandleStorable(NoticeUserControlPerson.Notices);

                    tabManager.RefreshDataGrid(TabManagerTabs.Process);
                    tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
                }
                catch (Exception exc)
                {
                    exc.Log(CurrentStorable);
                    success = false;
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(false);
                }
            }

            return success;
        }

        /// <summary>
        /// These delegates pass the call to the matching tab. The parameter shadows the field of
        /// the same name, so they act on the argument.
        /// </summary>
        private bool SavePositions(Process _process)
        {
            return ProcessHandlerPositionsTabUserControl.SavePositions(_process);
        }

        private bool SaveEvent(Process _process)
        {
            return ProcessHandlerEventTabUserControl.SaveEvent(_process, _processType);
        }

        private bool SaveTimeTable(Process _process)
        {
            return ProcessHandlerTimeTableTabUserControl.Save(_process);
        }

        private bool SaveProcess(Process _process)
        {
            return ProcessHandlerGeneralTabUserControl.SaveProcess(_process);
        }

        /// <summary>
        /// Clears change flags on the process, the last positions set, every working day and every
        /// process notice. Person notices are not touched.
        /// </summary>
        private void ResetHasChangedFlag()
        {
            if (_process != null)
            {
                _process.HasChanged = false;
            }

            if (_positions != null)
            {
                foreach (Position p in _positions)
                {
                    p.HasChanged = false;
                }
            }

            for (int i = 0; i < _workingDays.Count; i++)
            {
                _workingDays[i].HasChanged = false;
            }

            for (int i = 0; i < NoticeUserControl.Notices.Count; i++)
            {
                NoticeUserControl.Notices[i].HasChanged = false;
            }
        }

        /// <summary>
        /// Demands an edit note only after an existing process was saved, only for offers,
        /// confirmations, inquiries and orders, and only when the setting for the process type is
        /// on. The note comes from a modal forced-mode dialog and is added and stored at once.
        /// </summary>
        private void ForceNotice()
        {
            if (CheckForcedEditNotesOnExit && _process != null)
            {
                if (_process.ProcessVariation == ProcessVariation.Offer ||
                    _process.ProcessVariation == ProcessVariation.Confirmation ||
                    _process.ProcessVariation == ProcessVariation.Inquiry ||
                    _process.ProcessVariation == ProcessVariation.Order)
                {
                    if (_processType == ProcessType.ServiceProcess && _dataCollection.IxriNoSettings.ForceEditNoteForServiceProcesses ||
                    (_processType == ProcessType.SellingProcess && _dataCollection.IxriNoSettings.ForceEditNoteForSellingProcesses) ||
                    (_processType == ProcessType.RentalProcess && _dataCollection.IxriNoSettings.ForceEditNoteForRentalProcesses) ||
                    (_processType == ProcessType.CharterProcess && _dataCollection.IxriNoSettings.ForceEditNoteForCharterProcesses) ||
                    (_processType == ProcessType.PurchaseProcess && _dataCollection.IxriNoSettings.ForceEditNoteForPurchaseProcesses) ||
                     (_processType == ProcessType.InstallationProcess && _dataCollection.IxriNoSettings.ForceEditNoteForInstallationProcesses) ||
                    (_processType == ProcessType.ManufacturingProcess && _dataCollection.IxriNoSettings.ForceEditNoteForManufacturingProcesses))
                    {
                        NoticeHandler nh = new NoticeHandler(_dataCollection, OwnerType.Process);
                        nh.Owner = this;
                        nh.EnableForcedMode();
                        nh.ShowDialog();
                        _process.Notices.Add(nh.Notice);
                        _process.HasChanged = true;
                        StoringProcessor.HandleStorable(_process);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// ForceNotice runs before base.OnClosing raises Closing, so Window_Closing handles a save
        /// made during its own prompt by calling ForceNotice itself. The owner is activated so
        /// focus goes back to it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            ForceNotice();
            base.OnClosing(e);

            if (Owner != null)
            {
                Owner.Activate();
            }
        }

        /// <summary>
        /// Builds "translated title | type | variation", then adds the project and event name only
        /// when they are not empty. Without a process, only the translated title is returned.
        /// </summary>
        public static string TranslateTitle(DataCollection dataCollection, Process process = null)
        {
            string title = dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessHandler");

            if (process != null)
            {
                title = string.Format("{0} | {1}", title, process.ProcessType.DisplayName);
                title = string.Format("{0} | {1}", title, process.ProcessVariation.DisplayName);

                if (!string.IsNullOrEmpty(process.ProjectPrecalculated))
                {
                    title = string.Format("{0} | {1}", title, process.ProjectPrecalculated);
                }
                if (!string.IsNullOrEmpty(process.EventName))
                {
                    title = string.Format("{0} | {1}", title, process.EventName);
                }
            }

            return title;
        }

        /// <summary>
        /// Shows a validation popup when exporting the process to its target fails.
        /// </summary>
        public static void ExportProcessToTarget(
            Window owner,
            DataCollection dataCollection, Process process)
        {
            if (!ProcessController.ExportProcessToTarget(dataCollection, process))
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection,
                        dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "ErrorMessageErrorExportingToGoogleCalendar"));
            }
        }

        /// <summary>
        /// Shows the same kind of popup when removing the process from calendars fails.
        /// </summary>
        public static void DeleteProcessFromCalendars(
            Window owner,
            DataCollection dataCollection, Process process)
        {
            if (!ProcessExportController.DeleteProcessFromCalendars(dataCollection, process))
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection,
                        dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "ErrorMessageErrorExportingToGoogleCalendar"));
            }
        }

        #region Window lock

        /// <summary>
        /// True only when this window took the lock, so ReleaseWindow never releases a lock held by
        /// someone else.
        /// </summary>
        private bool _lockedByMe = false;

        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Creates the synchronizing-log access object and binds the clear-lock command and button
        /// text.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding cbClearLock = new CommandBinding(CommandClearLock, new ExecutedRoutedEventHandler(CommandClearLock_Executed), CanClearLock);
            CommandBindings.Add(cbClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Needs a process and the ADMINISTRATION/ADMINISTRATE right. The same result also shows or
        /// hides the clear-lock grid each time the command's availability is queried, unless
        /// _forceClearLockVisibilityCollapsed is set.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _process != null && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                "ADMINISTRATION", "ADMINISTRATE");

            GridClearLock.Visibility = e.CanExecute && !_forceClearLockVisibilityCollapsed ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// After confirmation, releases the process's lock through the static ReleaseObject,
        /// whoever holds it.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(
                    this, DataCollection.CurrentInstance.Configuration,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) ==
                    MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _process);
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Called when the window loads. A process locked by another user makes the form read-only
        /// with that user's name. Otherwise the lock is taken, except in position-only editing.
        /// </summary>
        private void LockWindow()
        {
            if (_process != null)
            {
                string lockedByUserName = null;

                if (_syncLogDao.ObjectIsLocked(_process, ref lockedByUserName))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})",
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"),
                        lockedByUserName));
                }
                else if (!_positionsOnlyEditing)
                {
                    _syncLogDao.LockObject(_process);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases the lock on close only if this window took it.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_process != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_process);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Saves the current state and size to the configuration; ResetWindowHeight reads them back
        /// for the next window.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                _dataCollection.Configuration.ProcessWindowState = WindowState;
                _dataCollection.Configuration.ProcessWindowHeight = Height;
                _dataCollection.Configuration.ProcessWindowWidth = Width;
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks to save on close only when save and apply are both available, the user's setting
        /// asks for it and nothing was saved yet. It also requires a writable, non-archived process
        /// or none. Yes saves, and a failed save cancels the close; Cancel keeps the window open;
        /// No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    if (_process == null || (_process != null && !_process.IsArchived && !IsReadOnly))
                    {
                        #region [ Discard changes ]
                        MessageBoxResult mboxr = PopupControls.YesNoCancelDialogue(
                            this, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"), MessageBoxResult.None);

                        if (mboxr == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            ForceNotice();
                        }
                        else if (mboxr == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                        #endregion

                        // Logout Sharepoint on cancel
                        if (e.Cancel)
                        {
                            if (_process != null && _process.SharepointController != null &&
                                _process.SharepointSyncInProgress == false)
                            {
                                _process.SharepointController.Logout();
                                _process.SharepointController = null;
                            }

                            _process.SharepointSyncInProgress = null;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Renders the PDF preview for a stored process, stops the splash screen, brings the window
        /// forward and takes the lock.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_process != null && _process.IsStored)
                {
                    GenerateProcessPdfPreview(_process);
                }

                SplashScreenFactory.StopSplashScreen(true);
                Activate();

                LockWindow();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Closes the positions tab with the saved flag, refreshes the process and dashboard grids
        /// and reselects the process there. It then unsubscribes the handlers, releases the lock,
        /// cleans up the controls and activates the owner.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                ProcessHandlerPositionsTabUserControl?.Close(Saved);
                TabManager tabManager = TabManager.Instance(Owner, null, _dataCollection);
                tabManager.RefreshDataGrid(TabManagerTabs.Process);
                tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);

                if (tabManager.ProcessUserControlInstance != null && _process != null)
                {
                    tabManager.ProcessUserControlInstance.SelectProcess(_process);
                }

                // Removing with a new delegate instance works, because delegate removal matches on
                // target and method, not on instance.
                ProcessHandlerPositionsTabUserControl.ProcessDiscountChanged -= new EventHandler<ProcessHandlerProcessDiscountChangedEventArgs>(ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged);
                Loaded -= new RoutedEventHandler(ProcessHandler_Loaded);

                ProcessHandlerGeneralTabUserControl.CustomerChanged -= new PersonChangedEventHandler(OnCustomerChanged);
                ProcessHandlerGeneralTabUserControl.DateChanged -= new DateTimeChangedEventHandler(OnDateTimeChanged);
                ProcessHandlerGeneralTabUserControl.EventNameChanged -= new TextChangedEventHandler(OnEventNameChanged);
                ProcessHandlerGeneralTabUserControl.ProcessVariationChanged -= new ProcessVariationChangedEventHandler(OnProcessVariationChanged);
                ProcessHandlerGeneralTabUserControl.PriceGroupChanged -= new PriceGroupChangedEventHandler(OnPriceGroupChanged);
                ProcessHandlerGeneralTabUserControl.TaxChanged -= new TaxChangedEventHandler(OnTaxChanged);
                ProcessHandlerGeneralTabUserControl.PricePresentationChanged -= new PricePresentationChangedEventHandler(OnPricePresentationChanged);
                ProcessHandlerGeneralTabUserControl.CurrencyChanged -= new CurrencyChangedEventHandler(OnCurrencyChanged);
                ProcessHandlerGeneralTabUserControl.ProcessHandlerCustomerAddressUserControl.AssignmentChanged -= new AssignmentChangedEventHandler(ProcessHandlerCustomerAddressUserControl_AssignmentChanged);
                ProcessHandlerGeneralTabUserControl.PositionsChanged -= new PositionsChangedEventHandler(OnPositionsChanged);

                ProcessHandlerPositionsTabUserControl.PositionsChanged -= new PositionsChangedEventHandler(OnPositionsChanged);

                ProcessHandlerReviewTabUserControl.PositionsChanged -= new PositionsChangedEventHandler(OnPositionsChanged);

                ProcessHandlerGeneralTabUserControl.WorkingDaysChanged -= new WorkingDaysChangedEventHandler(OnWorkingDaysChanged);
                ProcessHandlerPositionsTabUserControl.WorkingDaysChanged -= new WorkingDaysChangedEventHandler(OnWorkingDaysChanged);
                ProcessHandlerGeneralTabUserControl.CostCenterChanged -= new GenericSelectionChanged<CostCenter>(OnCostCenterChanged);
                ProcessHandlerGeneralTabUserControl.CounterCostCenterChanged -= new GenericSelectionChanged<CostCenter>(OnCounterCostCenterChanged);
                ProcessHandlerGeneralTabUserControl.SourceWarehouseChanged -= new EventHandler<Warehouse>(OnSourceWarehouseChanged);
                ProcessHandlerGeneralTabUserControl.DefaultDiscountForFlatRatesChanged -= new EventHandler<decimal?>(OnDefaultDiscountForFlatRatesChanged);
                ProcessHandlerGeneralTabUserControl.OpenCollisionTab -= new RoutedEventHandler(OpenCollisionTab);
                ProcessHandlerPositionsTabUserControl.OpenCollisionTab -= new RoutedEventHandler(OpenCollisionTab);

                ReleaseWindow();

                CleanUpGarbage();

                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }
        #endregion

        /// <summary>
        /// Clears the command bindings and asks each listed tab and sub-control to release its own
        /// resources.
        /// </summary>
        private void CleanUpGarbage()
        {
            CleanUpCommandBindings();

            ProcessHandlerGeneralTabUserControl.CleanUpGarbage();
            ConnectedProcessesUserControl.CleanUpGarbage();
            ProcessHandlerTimeTableTabUserControl.CleanUpGarbage();
            ProcessDisposalCollisionUserControl.CleanUpGarbage();
            ProcessEmploymentTabUserControl.CleanUpGarbage();
            NoticeUserControl.CleanUpGarbage();
            NoticeUserControlPerson.CleanUpGarbage();
            HistoryUserControl.CleanUpGarbage();
        }

        /// <summary>
        /// Clears the commands from the save, cancel, apply and three export buttons.
        /// </summary>
        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(SaveButton);
            Auxiliaries.ClearCommandsForButton(CancelButton);
            Auxiliaries.ClearCommandsForButton(ApplyButton);
            Auxiliaries.ClearCommandsForButton(ButtonExportPdf);
            Auxiliaries.ClearCommandsForButton(ButtonExportPrint);
            Auxiliaries.ClearCommandsForButton(ButtonExportEmail);
        }
    }
}
