/*
 * Provides the command handlers, permission checks, caption translation and loading logic of the
 * process editor window. The convert and revision commands store their action in _onClosedCallback
 * and close the window, so the lambda runs outside these handlers. CanExecute handlers combine the
 * archive flag, _isInitialized and user-rights lookups on the current user's combined rights bit
 * mask. AugmentForm loads the process, disables the data-heavy tabs, and runs a full reload on a
 * worker task whose continuation fills and re-enables those tabs through the Dispatcher. It then
 * pushes each process property to the change handlers, applies the read-only rules and renders the
 * release checkboxes. It sets _isInitialized last, which turns on save and apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using ProcessController = IxriNo.DataWarehouse.Controller.ProcessController;
using CyraRex.Controls;

namespace CyraRex.Handler
{
    public partial class ProcessHandler : IStorableHandlerUserControl<Process>
    {
        /// <summary>
        /// Does not convert anything here: it captures e and the current _process in
        /// _onClosedCallback and closes the window. The catch covers only the assignment and Close,
        /// because the lambda body is not run by this method.
        /// </summary>
        private void CommandConvertToReturnDeliveryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () =>
                {
                    ProcessCommands.ConvertToReturnDelivery_Executed(Application.Current.MainWindow, this, e,
                        _process.SingleObjectToList());
                };
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Uses the same defer-then-close pattern as the return-delivery command, with the
        /// service-to-order conversion captured as the callback.
        /// </summary>
        private void CommandConvertServiceToOrder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () =>
                {
                    ProcessCommands.ConvertServiceToOrder_Executed(Application.Current.MainWindow, this, e,
                        _process.SingleObjectToList());
                };
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Defers the conversion to a letter into _onClosedCallback before closing, so a failure
        /// inside ProcessCommands is not caught by this handler.
        /// </summary>
        private void CommandConvertToLetter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () =>
                {
                    ProcessCommands.ConvertToLetter_Executed(Application.Current.MainWindow, this, e,
                        _process.SingleObjectToList());
                };
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Command variant of revision creation. Unlike ButtonCreateRevision_Click, it does not
        /// open a new handler itself but leaves the work to ProcessCommands via the close callback.
        /// </summary>
        private void CommandCreateRevisionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () =>
                {
                    ProcessCommands.CreateRevision_Executed(Application.Current.MainWindow, this, e,
                        _process.SingleObjectToList());
                };
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Captures _process as a one-element list, the same shape the other deferred conversions
        /// pass to ProcessCommands.
        /// </summary>
        private void CommandConvertSellingToInstallation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _onClosedCallback = () =>
                {
                    ProcessCommands.ConvertSellingToInstallation_Executed(Application.Current.MainWindow, this, e,
                        _process.SingleObjectToList());
                };
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates the revision immediately instead of deferring it, opens it in a new
        /// ProcessHandler with the same Owner, then closes this window.
        /// </summary>
        private void ButtonCreateRevision_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Here the splash is stopped only in the catch block. On success it stays up while
                // the new handler is built and shown.
                SplashScreenFactory.ShowSplashScreen();
                // Passes null as the third argument. The returned process is handed to the new
                // window rather than reloaded here.
                var process = ProcessController.CreateProcessRevision(_dataCollection, _process, null);
                new ProcessHandler(_dataCollection, process) { Owner = Owner }.Show();
                Close();
            }
            catch (Exception exc)
            {
                SplashScreenFactory.StopSplashScreen();
                exc.Log();
            }
        }

        /// <summary>
        /// Access request is allowed only for users who hold the EDIT right in the PROCESS
        /// container.
        /// </summary>
        private void CommandRequestAccess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            CheckRights(e, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Writes the rights check straight into e.CanExecute. It reads
        /// _dataCollection.CurrentUser, so it needs a current user to be set.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// Simplifies to "no process, or a process that is not archived", and in both cases only
        /// after AugmentForm has finished. Example: a loaded archived process gives false; a null
        /// _process with _isInitialized true gives true.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (_process == null || _process != null && !_process.IsArchived) &&
                            _isInitialized;
        }
        /// <summary>
        /// Same rule as CanSave, additionally gated on ApplyButton.IsEnabled, so the read-only
        /// rules in AugmentForm that enable or disable that button also drive the Apply command.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled && (_process == null || _process != null && !_process.IsArchived) &&
                            _isInitialized;
        }

        /// <summary>
        /// Export needs a loaded process that is not export-locked plus the PROCESS/EXPORT right.
        /// For a pack list, ProcessController.CanExportPacklist is asked only when those checks
        /// already passed, so it never sees a null process.
        /// </summary>
        private bool CanExport(bool isPackListExport)
        {
            var value = _process != null &&
                        !_process.ExportLocked &&
                        UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                            _dataCollection.CurrentUser.CombinedRightsBitMask,
                            "PROCESS", "EXPORT");

            if (value && isPackListExport)
            {
                value = ProcessController.CanExportPacklist(_process);
            }

            return value;
        }

        /// <summary>
        /// Plain export: no pack-list check.
        /// </summary>
        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExport(false);
        }

        /// <summary>
        /// Pack-list export: rights, lock and CanExportPacklist must all pass.
        /// </summary>
        private void CanExportPackList(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExport(true);
        }

        /// <summary>
        /// Conversion needs only a loaded process and the PROCESS/CONVERT right; archive and export
        /// state are not considered here.
        /// </summary>
        private void CanConvert(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _process != null &&
                            UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "PROCESS", "CONVERT");
        }

        /// <summary>
        /// Applies translated captions to tabs, labels and buttons from the configured translation
        /// collection. The key strings must match the stored translation codes exactly and do not
        /// always equal the control names, for example TabItemProcesses uses
        /// "TabItemConnectedProcesses".
        /// </summary>
        private void TranslateControls()
        {
            // The window title is computed first and copied into the header label, so both always
            // show the same text.
            Title = TranslateTitle(_dataCollection);
            LabelProcessTitle.Content = Title;

            // Tabs
            _controlTranslator.TranslateTabItem(TabItemProcess, "TabItemProcess");
            _controlTranslator.TranslateTabItem(TabItemEvent, "TabItemEvent");
            _controlTranslator.TranslateTabItem(TabItemTimeTable, "TabItemTimeTable");
            _controlTranslator.TranslateTabItem(TabItemReview, "TabItemReview");
            _controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            _controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            _controlTranslator.TranslateTabItem(TabItemExchangeRates, "TabItemExchangeRates");
            _controlTranslator.TranslateTabItem(TabItemSharepoint, "TabItemSharepoint");
            _controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            _controlTranslator.TranslateTabItem(TabItemTrackingNumbers, "TabItemTrackingNumbers");
            _controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            _controlTranslator.TranslateTabItem(TabItemReminders, "TabItemReminders");
            _controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            _controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemConnectedProcesses");
            _controlTranslator.TranslateTabItem(TabItemConnectedOrders, "TabItemConnectedOrders");
            _controlTranslator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            _controlTranslator.TranslateTabItem(TabItemTimeTracking, "TimeTracking");
            _controlTranslator.TranslateTabItem(TabItemTimeTrackingPresets, "TimeTrackingPresets");
            _controlTranslator.TranslateTabItem(TabItemExpenditures, "TabItemExpenditures");
            _controlTranslator.TranslateTabItem(TabItemPositions, "TabItemPositions");
            _controlTranslator.TranslateTabItem(TabItemPositionCalculation, "TabItemPositionCalcualtion");
            _controlTranslator.TranslateTabItem(TabItemProcessStatus, "TabItemProcessStatus");
            _controlTranslator.TranslateTabItem(TabItemCollision, "TabItemCollisions");
            _controlTranslator.TranslateTabItem(TabItemPaymentPlan, "PaymentPlan");
            _controlTranslator.TranslateTabItem(TabItemProcessTargetWarehouses, "TabItemWarehouseConnections");
            _controlTranslator.TranslateTabItem(TabItemProcessTemplates, "TabItemProcessTemplates");
            _controlTranslator.TranslateTabItem(TabItemProcessUser, "TabItemProcessUser");
            _controlTranslator.TranslateTabItem(TabItemProcessRequiredDocumentDefinitionGroup, "TabItemProcessRequiredDocumentDefinitionGroup");
            _controlTranslator.TranslateTabItem(TabItemLinkedProcessesHistoryTabUserControl, "TabItemProcessHistory");
            _controlTranslator.TranslateTabItem(TabItemControlling, "TabItemControlling");
            _controlTranslator.TranslateTabItem(TabItemMail, "Mails");
            _controlTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");

            // Labels
            _controlTranslator.TranslateLabel(LabelHeadlineNoticesProcess, "FormlHeadlineNoticesProcess");
            _controlTranslator.TranslateLabel(LabelHeadlineNoticesPerson, "FormHeadlineNoticesPerson");
            _controlTranslator.TranslateButton(ButtonCreateReminder, "ButtonProcessCreateReminder", "ToolTipProcessButtonCreateReminder");
            _controlTranslator.TranslateLabel(LabelLimitReleased, "FormLimitReleased", "ToolTipLimitReleased");
            _controlTranslator.TranslateButton(ButtonShowErrorSolutions, "FormShowErrorSolutions");
            _controlTranslator.TranslateLabel(LabelPaymentReleased, "FormPaymentReleased");
            _controlTranslator.TranslateLabel(LabelReleasedForFAExport, "FormReleasedForFAExport");
            _controlTranslator.TranslateLabel(LabelReleasedForStorageMonitors, "FormReleasedForStorageMonitors");
            _controlTranslator.TranslateLabel(LabelReleasedForInvoice, "FormReleasedForInvoice");
            _controlTranslator.TranslateLabel(LabelReleasedForConfirmation, "FormReleasedForConfirmation");
            _controlTranslator.TranslateLabel(LabelReleasedForOrder, "FormReleasedForOrder");
            _controlTranslator.TranslateLabel(LabelReleasedForDispo, "FormReleasedForDispo", "ToolTipReleasedForDispo");
            _controlTranslator.TranslateLabel(LabelBelvidorExport, "FormTransferToBelvidorPartner");
            _controlTranslator.TranslateLabel(LabelCrewBrainExport, "FormCrewBrainExport", "ToolTipCrewBrianExport");
            _controlTranslator.TranslateToolTip(CheckBoxCrewBrainExport, "ToolTipCrewBrianExport");
            _controlTranslator.TranslateLabel(LabelIsPrepayment, "FormIsPrepayment");
            _controlTranslator.TranslateLabel(LabelExportLocked, "FormExportLocked");
            _controlTranslator.TranslateLabel(LabelApplyWithoutAutoReservation, "CheckBoxSaveWithoutAutoReservation", "ToolTipSaveWithoutAutoReservation");
            _controlTranslator.TranslateToolTip(CheckBoxCrewBrainExport, "ToolTipSaveWithoutAutoReservation");


            // Tabelle
            ExpanderButtonPositionsSubGroupTree.Text = _controlTranslator.TranslateCode("ButtonPositionsSubGroupTree");
            ExpanderButtonPdfPrintUserControl.Text = _controlTranslator.TranslateCode("ButtonPrintPreview");
            _controlTranslator.TranslateButton(ButtonOrderProposal, "ButtonOrder");
            _controlTranslator.TranslateButton(ButtonOrderProposalAll, "ButtonOrderAll");
            _controlTranslator.TranslateButton(ButtonEmployment, "ButtonEmployment", "ToolTipEmployment");

            // Buttons
            ButtonConvertProcess.TranslateControls(_controlTranslator);
            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
            _controlTranslator.TranslateButton(ButtonRequestAccess, "ButtonRequestAccess");
            _controlTranslator.TranslateButton(ButtonCreateRevision, "ButtonCreateRevision");
        }

        /// <summary>
        /// Exposes the same list held in _workingDays; the setter replaces the reference.
        /// </summary>
        public List<WorkingDay> WorkingDays { get { return _workingDays; } set { _workingDays = value; } }

        /// <summary>
        /// Resets working days to an empty list and the exchange factor to 1, the neutral value for
        /// currency conversion.
        /// </summary>
        private void InitializeProcess(ProcessType processType, bool isNew)
        {
            _workingDays = new List<WorkingDay>();
            _currencyExchangeFactor = decimal.One;
        }

        /// <summary>
        /// Only this class can change it; AugmentForm reads it to decide whether the packlist
        /// notice is shown.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        private bool _articlesReadOnly { get; set; }

        /// <summary>
        /// Opens an existing process: equivalent to AugmentForm(process, false).
        /// </summary>
        public void AugmentForm(Process process)
        {
            AugmentForm(process, false);
        }

        /// <summary>
        /// For an existing process, replaces _process, loads it, and fills every tab. For a new
        /// process, _process is not reassigned, so the field must already hold the process to
        /// render. The outer try only has a finally, so exceptions reach the caller after the
        /// splash is stopped, and _isInitialized then stays false.
        /// </summary>
        public void AugmentForm(Process process, bool isNewProcess)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                // The first load runs synchronously so the property handlers and read-only rules
                // below have data before the worker task finishes.
                if (!isNewProcess)
                {
                    _process = process;

                    // Lade alle Datensätze
                    _process.Load(false, false, false, false, false, false, false, false, false, true);
                    _process.AugmentAll(_dataCollection);
                }

                // Must be loaded after positions, dont reload will crush copyProcess
                var skipWorkingDays = true;

                // These tabs and document grids depend on the worker task's full load. They stay
                // disabled until the dispatcher action re-enables them, and they remain disabled
                // if the task faults.
                TabItemPositions.IsEnabled = false;
                TabItemNotices.IsEnabled = false;
                TabItemDocuments.IsEnabled = false;
                TabItemImages.IsEnabled = false;
                TabItemExpenditures.IsEnabled = false;
                TabItemTrackingNumbers.IsEnabled = false;
                TabItemTimeTable.IsEnabled = false;
                ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.IsEnabled = false;
                ProcessHandlerGeneralTabUserControl.GridDocumentOrderConfirmation.IsEnabled = false;
                ProcessHandlerGeneralTabUserControl.GridDocumentReceipt.IsEnabled = false;

                // Runs the full reload off the UI thread. It also clears skipWorkingDays, so an
                // existing process gets false and a new one keeps true when passed to the general
                // tab later on.
                Task.Run(() =>
                {
                    if (!isNewProcess)
                    {
                        // Set on the worker thread and cleared at the end of the dispatcher
                        // action, including the faulted path.
                        IsLoadingDelayed = true;
                        _process = process;


                        _process.Load();
                        _process.AugmentAll(_dataCollection);
                        skipWorkingDays = false;
                    }
                }).ContinueWith(task =>

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            // On a faulted load, the exception is logged and the form stays with
                            // the disabled tabs set above.
                            if (task.IsFaulted)
                            {
                                task.Exception.Log();
                                IsLoadingDelayed = false;
                                return;
                            }

                            // Specify the function which will be executed on process changed, this is after the positions handler
                            OnPositionsChanged(this, _process.Positions);
                            OnWorkingDaysChanged(this, _process.WorkingDays);
                            ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.SetWorkingDays(this, _process.WorkingDays, false);

                            // set Document Releated UserControls
                            ProcessHandlerGeneralTabUserControl.OfferDocumentUserControl.SelectedDocument =
                                process.Offer;
                            ProcessHandlerGeneralTabUserControl.OrderConfirmationDocumentUserControl.SelectedDocument =
                                process.OrderConfirmation;
                            ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocument =
                                process.ReceiptDocument;

                            ProcessHandlerTimeTableTabUserControl.AugmentForm(_process);
                            ProcessHandlerPositionsTabUserControl.AugmentForm(_process);
                            // The calculation control takes a list, so the single process is
                            // wrapped with ToList.
                            PositionCalculationUserControl.AugmentForm(null, _process.ToList());
                            RenderFormDocuments(_process);
                            RenderFormImages(_process);
                            TrackingNumberUserControl.AugmentForm(_process);
                            RenderFormNotices(_process);
                            RenderFormProcesses(_process);
                            RenderFormExpenditures(_process);
                            RenderFormMails(_process);
                            RerenderFormRequiredDocuments(_process, true);

                            // Called with null arguments to refresh anything that depends on
                            // position subgroups after the positions tab was filled.
                            SubGroupsChanged(this, null);
                            ReminderGridUserControl.AugmentForProcess(_process);
                            ReminderGridUserControl.IsEnabled = true;

                            // Re-enables exactly the controls disabled before Task.Run. If an
                            // exception is thrown earlier in this block, they stay disabled but
                            // IsLoadingDelayed is still reset.
                            TabItemPositions.IsEnabled = true;
                            TabItemNotices.IsEnabled = true;
                            TabItemDocuments.IsEnabled = true;
                            TabItemImages.IsEnabled = true;
                            TabItemExpenditures.IsEnabled = true;
                            TabItemTrackingNumbers.IsEnabled = true;
                            TabItemTimeTable.IsEnabled = true;
                            ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.IsEnabled = true;
                            ProcessHandlerGeneralTabUserControl.GridDocumentOrderConfirmation.IsEnabled = true;
                            ProcessHandlerGeneralTabUserControl.GridDocumentReceipt.IsEnabled = true;

                            // Any TabItem value, or the string "Positions", selects the positions
                            // tab; other strings leave the current tab selected.
                            if ((TabToOpen is TabItem) ||
                                (TabToOpen is string && TabToOpen.ToString() == "Positions"))
                            {
                                TabControl.SelectedItem = TabItemPositions;
                            }

                            // Preselects a row only when ObjectToSelect is a Position; other types
                            // are ignored.
                            if (ObjectToSelect is Position position)
                            {
                                ProcessHandlerPositionsTabUserControl.DataGridArticles.SelectedItem = position;
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.Log();
                        }

                        IsLoadingDelayed = false;
                    }))).Wait();

                // Raises each change handler with the process's current value so dependent
                // controls take on its customer, currency, tax and other settings. The currency
                // handler receives the exchange factor together with the currency.
                OnProcessChanged(this, _process);
                OnProcessTypeChanged(this, _process.ProcessType);
                OnCustomerChanged(this, _process.Person);
                OnCurrencyChanged(this, _process.Currency, _process.CurrencyExchangeFactor);
                OnPriceGroupChanged(this, _process.PriceGroup);
                OnTaxChanged(this, _process.Tax);
                OnDayFactorTypeChanged(this, _process.DayFactorType);
                OnProcessTypeChanged(this, _process.ProcessType);
                OnProcessVariationChanged(this, _process.ProcessVariation);
                ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged(this,
                    new ProcessHandlerProcessDiscountChangedEventArgs() { ProcessDiscount = _process.ProcessDiscount });
                OnCostCenterChanged(this, _process.CostCenter);
                OnEventProductionTypeChanged(this, _process.EventProductionType);
                OnCounterCostCenterChanged(this, _process.CounterCostCenter);
                OnPaymentChanged(this, _process.IsPrepayment);
                OnDefaultDiscountForFlatRatesChanged(this, _process.DefaultDiscountForFlatRates);
                OnSourceWarehouseChanged(this, _process.SourceWarehouse);
                OnOverwrittenDayFactorChanged(this, _process.OverwrittenDayFactor);

                // Uses the parameter process rather than the field.
                AugmentSharepoint(process);

                // skipWorkingDays is read after Wait, when the worker task has completed, so it
                // reflects whether the full reload ran.
                ProcessHandlerGeneralTabUserControl.AugmentForm(_process, skipWorkingDays);
                ProcessHandlerEventTabUserControl.AugmentForm(_process);

                ProcessStatusUserControl.AugmentForm(_process);
                ProcessHandlerPaymentPlanTabUserControl.AugmentForm(_process);
                ProcessHandlerTimeTrackingTabItemControl.AugmentForm(null, _process);
                ProcessHandlerTimeTrackingPresetsTabItemControl.AugmentForm(_process);
                ProcessTemplatesUserControl.AugmentForm(_process.Client, _process);
                ProcessUserUserControl.AugmentForm(_process.Client, _process);
                ProcessTargetWarehousesUserControl.AugmentForm(_process);
                ProcessEmploymentTabUserControl.RenderExpanderContentDetails(_process);
                ProcessHandlerExchangeRates.AugmentForm(_process);
                // The numeric value of the process type selects which generic properties apply.
                PropertyValueUserControl.AugmentForm(process, OwnerType.Process, _process.ProcessType.NumericValue);

                // Status is set after the general tab was filled so the combo shows the stored
                // status.
                ProcessHandlerGeneralTabUserControl.ComboBoxStatus.SelectedItem = _process.ProcessStatus;

                // History entries are looked up by the process hash code; the participator type
                // comes from configuration.
                HistoryUserControl.OwnerHashcode = _process.Hashcode;
                HistoryUserControl.ParticipatorType = process.GetHistoryParticipatorType(_dataCollection.Configuration);
                HistoryUserControl.IsHistoryEnableable = true;

                // Incoming invoices get article buttons and full editing. Sub-processes that are
                // not exported get neither but keep the visibility checkboxes. Exported
                // sub-processes become read-only, except status, save, apply and tracking numbers.
                if (_process.ProcessVariation == ProcessVariation.IncomingInvoice)
                {
                    ProcessHandlerPositionsTabUserControl.EnableArticlePositionButtons(true);
                    _enableArticleVisibilityCheckboxes = true;

                    ProcessHandlerGeneralTabUserControl.EnableFullyEdit(true);
                }
                else if (_process.IsSubProcess && process.IsExported == false)
                {
                    ProcessHandlerPositionsTabUserControl.EnableArticlePositionButtons(false);
                    _enableArticleVisibilityCheckboxes = true;

                    ProcessHandlerGeneralTabUserControl.EnableFullyEdit(false);
                }
                else if (_process.IsSubProcess && process.IsExported)
                {
                    EnableReadOnlyForm(true,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectExported"));
                    _forceClearLockVisibilityCollapsed = true;
                    _enableArticleVisibilityCheckboxes = false;
                    NoticeUserControl.ExportedMode();
                    NoticeUserControlPerson.ExportedMode();


                    // For every variation except ReceiptNote, only the status is saved, which is
                    // why Save and Apply are re-enabled on a read-only form.
                    if (_process.ProcessVariation != ProcessVariation.ReceiptNote) _saveOnlyProcessStatus = true;
                    SaveButton.IsEnabled = true;
                    ApplyButton.IsEnabled = true;
                    ProcessHandlerGeneralTabUserControl.ComboBoxStatus.IsEnabled = true;
                    TrackingNumberUserControl.EnableReadOnlyForm(false);
                }

                // An invoice or credit note, incoming or outgoing, is locked once it is released
                // for FA export or flagged as exported. Cancelled variants check the
                // cancelled-export flag instead. Example: an Invoice with ReleasedForFAExport true
                // is locked even without the InvoiceExported flag.
                if ((_process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingInvoice,
                         ProcessVariation.CreditNote, ProcessVariation.IncomingCreditNote) &&
                     (_process.ReleasedForFAExport || _process.IsFlagged(FlagType.InvoiceExported))) ||
                    (_process.ProcessVariation.In(ProcessVariation.CancelledInvoice,
                         ProcessVariation.CancelledIncomingInvoice,
                         ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingCreditNote) &&
                     (_process.ReleasedForFAExport || _process.IsFlagged(FlagType.CancelledInvoiceExported))))
                {
                    EnableReadOnlyForm(true,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "InfoNoticeProcessFAExported"));
                    // Save stays enabled on the locked form, but Apply is not set here.
                    SaveButton.IsEnabled = true;

                    _forceClearLockVisibilityCollapsed = true;
                    _enableArticleVisibilityCheckboxes = false;
                }

                // Any payment-plan state other than Unconfirmed locks the form; no plan or an
                // unconfirmed plan leaves it editable.
                if (_process.PaymentPlan != null && _process.PaymentPlan.State != PaymentPlanState.Unconfirmed)
                {
                    EnableReadOnlyForm(true,
                       _dataCollection.Configuration.TranslationCollection.GetTranslation(
                           "InfoNoticePaymentPlanAttached"));
                    SaveButton.IsEnabled = true;

                    _forceClearLockVisibilityCollapsed = true;
                    _enableArticleVisibilityCheckboxes = false;
                }
                // These rule blocks are separate ifs, not else-ifs, so several can apply to the
                // same process in this order. For example, a cancelled process that is also
                // archived passes through both blocks.
                if (_process.IsCancelled || _process.IsCancelProcess)
                {
                    EnableReadOnlyForm(true,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectCancelled"));
                    _forceClearLockVisibilityCollapsed = true;
                    _enableArticleVisibilityCheckboxes = false;
                    // Cancelled processes follow the same status-only save rule as exported
                    // sub-processes, again excluding receipt notes.
                    if (_process.ProcessVariation != ProcessVariation.ReceiptNote) _saveOnlyProcessStatus = true;
                    SaveButton.IsEnabled = true;
                    ApplyButton.IsEnabled = true;
                }

                if (_process.IsArchived)
                {
                    EnableReadOnlyForm(true,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectArchived"));
                    _forceClearLockVisibilityCollapsed = true;
                    _enableArticleVisibilityCheckboxes = false;
                }

                // Checked after the read-only rules, so the packlist notice appears only when
                // IsReadOnly is still false. It hides the article visibility checkboxes but does
                // not lock the form.
                if (_process.PacklistPrinted && !IsReadOnly)
                {
                    LabelInfoNotice.Content =
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "InfoNoticeObjectPacklistPrinted");
                    GridInfoNotice.Visibility = Visibility.Visible;
                    _enableArticleVisibilityCheckboxes = false;
                }

                // wenn der Vorgang an Jaaspartner übergeben wurde
                if (_process.BelvidorPartnerExport)
                {
                    EnableReadOnlyForm(true,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "InfoNoticeObjectBelvidorExport"));
                    _forceClearLockVisibilityCollapsed = true;
                }

                // The "released by" labels are emptied before the checkbox renderers below run.
                LabelLimitReleaseBy.Content = string.Empty;
                LabelPaymentReleasedBy.Content = string.Empty;
                LabelReleasedForConfirmationBy.Content = string.Empty;
                LabelReleasedForOrderBy.Content = string.Empty;
                LabelReleasedForInvoiceBy.Content = string.Empty;
                LabelReleasedForDispoBy.Content = string.Empty;
                LabelExportLockedBy.Content = string.Empty;

                // When the limit is released, the released amount is taken from the precalculated
                // total; otherwise releasedValue keeps its previous value.
                if (_process.LimitReleased)
                {
                    releasedValue = _process.TotalPrecalculated;
                }

                RenderReleaseLimitCheckbox(_process.LimitReleased);
                RenderPaymentReleasedCheckbox(_process.PaymentReleased);
                RenderReleasedForFAExportCheckbox(_process.ReleasedForFAExport);
                RenderReleasedForStorageMonitorsCheckbox(_process.ReleasedForStorageMonitors);
                RenderReleasedForConfirmationCheckbox(_process.ReleasedForConfirmation);
                RenderReleasedForOrderCheckbox(_process.ReleasedForOrder);
                RenderReleasedForInvoiceCheckbox(_process.ReleasedForInvoice);
                RenderReleasedForDispoCheckbox(_process.ReleasedForDispo);
                // These three checkboxes are set directly from the process flags, while the others
                // go through their render methods.
                CheckBoxBelvidorExport.IsChecked = _process.BelvidorPartnerExport;
                CheckBoxCrewBrainExport.IsChecked = _process.CrewBrainExport;
                CheckBoxIsPrepayment.IsChecked = _process.IsPrepayment;
                RenderExportLockedCheckbox(_process.ExportLocked);

                RenderFormDirectoryDocuments(_process);
                DocumentUserControl.SetSignPdfLink(process.SignPdfLink);

                // Set only after every step above has succeeded; until then CanSave and CanApply
                // report false.
                _isInitialized = true;
            }
            finally
            {
                // Runs on success and failure. This is the point where the splash shown at the
                // start is stopped.
                SplashScreenFactory.StopSplashScreen();
            }
        }
    }

}
