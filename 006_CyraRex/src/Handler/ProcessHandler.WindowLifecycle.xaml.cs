/*
 * Drives the lifecycle of the process editor window: composing its title, toggling panels whose
 * layout is saved to the configuration, locking the process for editing, checking access on load,
 * prompting to save on close, and detaching and releasing everything once it has closed. The field
 * `_syncLogDao` is created in InitializeWindowLock and is used by LockWindow and ReleaseWindow, so
 * it must exist before either runs. Window_Loaded calls LockWindow, which sets `_lockedByMe` when
 * this window obtains the lock. Window_Closed later releases the lock only if that flag is set.
 * Window_Closing drops `_onClosedCallback` when a close is cancelled, and Window_Closed invokes it
 * once at the end and then clears it.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Traysoft.AddTapi;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Process>, IStorableHandlerUserControl<Process>, IStorableHandlerUserControl, IWindow, ICommandPostProcessor
    {
        #region Force Notice Dialog
        /// <summary>
        /// Shows a forced-mode notice dialog, appends the resulting notice to the process and
        /// passes the process to StoringProcessor.HandleStorable. This happens only when the exit
        /// check is requested, the process is not null, its variation is Offer, Confirmation,
        /// Inquiry or Order, and the setting for the given process type is on. For example, a
        /// RentalProcess Offer with ForceEditNoteForRentalProcesses set to true opens the dialog,
        /// while any other variation returns without doing anything.
        /// </summary>
        public static void ForceNotice(Window owner, DataCollection dataCollection, Process process, ProcessType processType, bool checkForcedEditNotesOnExit)
        {
            if (checkForcedEditNotesOnExit)
            {
                if (process != null)
                {
                    if (process.ProcessVariation == ProcessVariation.Offer ||
                        process.ProcessVariation == ProcessVariation.Confirmation ||
                        process.ProcessVariation == ProcessVariation.Inquiry ||
                        process.ProcessVariation == ProcessVariation.Order)
                    {
                        // Each process type is checked only against its own setting. A process
                        // type that is not listed here never forces a notice.
                        if ((processType == ProcessType.ServiceProcess && dataCollection.IxriNoSettings.ForceEditNoteForServiceProcesses) ||
                            (processType == ProcessType.SellingProcess && dataCollection.IxriNoSettings.ForceEditNoteForSellingProcesses) ||
                            (processType == ProcessType.RentalProcess && dataCollection.IxriNoSettings.ForceEditNoteForRentalProcesses) ||
                            (processType == ProcessType.CharterProcess && dataCollection.IxriNoSettings.ForceEditNoteForCharterProcesses) ||
                            (processType == ProcessType.PurchaseProcess && dataCollection.IxriNoSettings.ForceEditNoteForPurchaseProcesses) ||
                            (processType == ProcessType.InstallationProcess && dataCollection.IxriNoSettings.ForceEditNoteForInstallationProcesses) ||
                            (processType == ProcessType.ManufacturingProcess && dataCollection.IxriNoSettings.ForceEditNoteForManufacturingProcesses))
                        {
                            // The handler is created for owner type Process, and it is owned by
                            // the passed window so the dialog stays in front of it.
                            var noticeHandler = new NoticeHandler(dataCollection, OwnerType.Process);
                            noticeHandler.Owner = owner;
                            // Forced mode must be enabled before ShowDialog, because ShowDialog
                            // blocks until the dialog is closed.
                            noticeHandler.EnableForcedMode();

                            // Execution waits here until the dialog closes. The notice is read
                            // afterwards.
                            noticeHandler.ShowDialog();

                            // The notice is taken from the handler once the dialog has closed. The
                            // dialog result is not checked here.
                            process.Notices.Add(noticeHandler.Notice);
                            // The process is marked as changed before it is handed to
                            // StoringProcessor.HandleStorable.
                            process.HasChanged = true;

                            StoringProcessor.HandleStorable(process);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The close sequence runs in this order: the instance ForceNotice, then the base
        /// implementation, then the owner is activated.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // This runs before base.OnClosing. Because base.OnClosing raises the Closing event,
            // the notice prompt appears before any Closing handler can ask about saving or cancel
            // the close.
            ForceNotice();
            base.OnClosing(e);
            // The owner is activated even when a Closing handler has set e.Cancel, because this
            // line does not check it.
            if (Owner != null)
                Owner.Activate();
        }


        #region Title

        /// <summary>
        /// Translates the title.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="process">The process.</param>
        /// <returns></returns>
        public static string TranslateTitle(DataCollection dataCollection, Process process = null)
        {
            // Builds the title as "base | type | variation | project | event", starting from the
            // translated base text. For example, with a project and an empty event name the result
            // is "Base | Type | Variation | Project".
            string title = dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessHandler");

            if (process != null)
            {
                title = string.Format("{0} | {1}", title, process.ProcessType.DisplayName);
                title = string.Format("{0} | {1}", title, process.ProcessVariation.DisplayName);

                // The project and the event name are appended only when they are non-empty, so the
                // title never ends with a dangling " | " separator.
                if (!String.IsNullOrEmpty(process.ProjectPrecalculated))
                    title = string.Format("{0} | {1}", title, process.ProjectPrecalculated);

                if (!string.IsNullOrEmpty(process.EventName))
                    title = string.Format("{0} | {1}", title, process.EventName);
            }
            return title;
        }

        #endregion

        #region Window options

        #region ExpanderButtonPositionsSubGroupTree
        /// <summary>
        /// `_expanderIsBusy` makes a click that arrives while a toggle is still running do nothing.
        /// The current visibility of the tree decides whether it collapses or expands.
        /// </summary>
        private void ExpanderButtonPositionsSubGroupTree_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!_expanderIsBusy)
                {
                    _expanderIsBusy = true;

                    if (SubGroupTreeViewUserControl.Visibility == Visibility.Visible)
                    {
                        CollapsePositionsSubGroupTree(_dataCollection);
                    }
                    else
                    {
                        ExpandPositionsSubGroupTree(_dataCollection);
                    }
                    _expanderIsBusy = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Collapses the tree and sets both the column's Width and MinWidth to 0, so the column
        /// gives up all of its space. The splitter is hidden along with it.
        /// </summary>
        private void CollapsePositionsSubGroupTree(DataCollection dc)
        {
            SubGroupTreeViewUserControl.Visibility = Visibility.Collapsed;
            SubGroupTreeViewColumn.MinWidth = 0;
            SubGroupTreeViewColumn.Width = new GridLength(0);
            GridSplitterSubGroupsPositions.Visibility = Visibility.Collapsed;
            // The saved flag is read back from the control's visibility rather than written as a
            // literal, so here it stores false.
            dc.Configuration.ProcessWindowPositionsSubGroupTreeIsExpanded = SubGroupTreeViewUserControl.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Restores the tree to a width of 270 with a minimum of 80. The saved flag becomes true.
        /// </summary>
        private void ExpandPositionsSubGroupTree(DataCollection dc)
        {
            SubGroupTreeViewUserControl.Visibility = Visibility.Visible;
            GridSplitterSubGroupsPositions.Visibility = Visibility.Visible;
            SubGroupTreeViewColumn.Width = new GridLength(270);
            SubGroupTreeViewColumn.MinWidth = 80;
            dc.Configuration.ProcessWindowPositionsSubGroupTreeIsExpanded = SubGroupTreeViewUserControl.Visibility == Visibility.Visible;
        }
        #endregion

        #region WindowLock
        /// <summary>
        /// Creates the synchronizing-log access object that LockWindow and ReleaseWindow use, so
        /// this must run before either of them. It also binds the clear-lock command to its execute
        /// and can-execute handlers and sets the button text.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            var clearLockBinding = new CommandBinding(
              CommandClearLock,
              CommandClearLock_Executed,
              CanClearLock);
            CommandBindings.Add(clearLockBinding);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is available only when a process is loaded and the current user holds
            // the ADMINISTRATE right in the ADMINISTRATION container.
            e.CanExecute = (_process != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE"));
        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks the user to confirm. Only OK releases the lock, through the static
                // ReleaseObject that takes the data collection. Any other answer leaves the lock
                // as it is.
                var opt = IxriNo.Visuals.Controller.PopupControls.OkCancelDialogue(this, IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock"));

                switch (opt)
                {
                    case MessageBoxResult.OK:
                        SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _process);
                        break;
                }

            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Locks the window.
        /// </summary>
        private void LockWindow()
        {
            // Produces one of three outcomes. If the process is locked elsewhere, the form becomes
            // read-only. If it is open elsewhere, the form also becomes read-only. Otherwise this
            // window takes the lock, unless positions-only editing is active. Nothing happens when
            // no process is loaded.
            if (_process != null)
            {
                string lockedBy = null;

                // `lockedBy` is filled through the ref parameter, so the read-only message names
                // the holder, for example "Locked (holder name)".
                if (_syncLogDao.ObjectIsLocked(_process, ref lockedBy, false))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockedBy));

                }
                else if (_syncLogDao.ObjectIsOpen(_process, ref lockedBy))
                {
                    // A process that is merely open elsewhere produces the same read-only message,
                    // with the name also filled through the ref parameter.
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockedBy));
                }
                else
                {
                    // Obtain lock only, if Process should not be edited in Edit Position Only Mode.
                    if (_positionsOnlyEditing == false)
                    {
                        // Setting `_lockedByMe` here is what later lets ReleaseWindow release the
                        // lock. In positions-only mode no lock is taken and the flag stays false.
                        _syncLogDao.LockObject(_process, null);
                        _lockedByMe = true;
                    }
                }

                // The clear-lock panel appears only when this window did not take the lock itself,
                // the panel is not forced collapsed, and the user is an administrator. In practice
                // this means the lock is held elsewhere or the form is in positions-only mode.
                if (!_lockedByMe && !_forceClearLockVisibilityCollapsed && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Administration, UserRight.ADMINISTRATE))
                {
                    GridClearLock.Visibility = Visibility.Visible;
                }
                else
                {
                    GridClearLock.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Unlocks the window.
        /// </summary>
        private void ReleaseWindow()
        {
            // Only a lock this window took itself is released, so a read-only window never
            // releases a lock held by someone else.
            if (_process != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_process);
            }
        }
        #endregion

        #region OnSelectedDocumentChanged
        /// <summary>
        /// Renders the selected receipt document, then the selected order-confirmation document,
        /// each with a caption built from the process identifier. The two checks are independent,
        /// so when both are selected the order confirmation is rendered last.
        /// </summary>
        void OnSelectedDocumentChanged(object sender, EventArgs args)
        {
            try
            {
                if (ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocument != null)
                {
                    PdfPrintUserControl.Render(ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocument, String.Format(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewIncomingReceipt"), _process.Identifier));
                }

                if (ProcessHandlerGeneralTabUserControl.OrderConfirmationDocumentUserControl.SelectedDocument != null)
                {
                    PdfPrintUserControl.Render(ProcessHandlerGeneralTabUserControl.OrderConfirmationDocumentUserControl.SelectedDocument, String.Format(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewOrderConfirmation"), _process.Identifier));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region ExpanderButtonHistory_MouseLeftButtonUp
        /// <summary>
        /// Toggles the PDF preview panel and grows or shrinks the window by the panel's 700 units.
        /// For example, a width of 1200 becomes 1900 on expand and MinWidth rises by 700.
        /// Collapsing reverses both changes.
        /// </summary>
        private void ExpanderButtonHistory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.PdfPrintUserControl.Visibility == Visibility.Visible)
                {
                    this.PdfPrintUserControl.Visibility = Visibility.Collapsed;

                    // The current width is read before MinWidth changes, and the new Width is
                    // derived from that reading.
                    var newWidth = this.Width;
                    this.MinWidth -= 700;
                    this.Width = newWidth - 700;

                    _dataCollection.Configuration.ProcessWindowPreviewIsExpanded = false;
                }
                else
                {
                    this.PdfPrintUserControl.Visibility = Visibility.Visible;

                    var newWidth = this.Width;
                    this.MinWidth += 700;
                    this.Width = newWidth + 700;

                    _dataCollection.Configuration.ProcessWindowPreviewIsExpanded = true;

                    // A preview is generated only when the panel is expanded. Collapsing simply
                    // hides the panel.
                    GenerateProcessPdfPreview(CurrentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Window_SizeChanged
        /// <summary>
        /// Writes the window state, height and width to the configuration on every size change. The
        /// values come from the Height and Width properties.
        /// </summary>
        private void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                _dataCollection.Configuration.ProcessWindowState = this.WindowState;
                _dataCollection.Configuration.ProcessWindowHeight = this.Height;
                _dataCollection.Configuration.ProcessWindowWidth = this.Width;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion

        #region Window_Closing
        /// <summary>
        /// Asks whether to save only when Save and Apply can both execute, the user has the
        /// question enabled, the process is absent or neither archived nor read-only, and the
        /// window is not yet marked saved.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (CommandSave.CanExecute(null, this) && CommandApply.CanExecute(null, this) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (_process == null || (_process != null && !_process.IsArchived && !IsReadOnly))
                    {
                        if (!Saved)
                        {
                            // Yes tries to save, and a failed save cancels the close. No closes
                            // without saving. Cancel keeps the window open.
                            var opt = IxriNo.Visuals.Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));

                            if (opt == MessageBoxResult.Yes)
                            {
                                if (Save())
                                {
                                    Saved = true;
                                }
                                else
                                    e.Cancel = true;


                                // This runs on the Yes path even when the save failed and the
                                // close was cancelled.
                                ForceNotice();
                            }
                            //No save, is done by default
                            else if (opt == MessageBoxResult.Cancel)
                                e.Cancel = true;

                            // A cancelled close drops the pending callback, so a later successful
                            // close will not invoke it.
                            if (e.Cancel)
                            {
                                _onClosedCallback = null;    
                            }
                        }
                    }
                }

                //if really closed, check for open sharepoint dialog before resetting sharepoint controller
                if (!e.Cancel)
                {
                    // Logs out of SharePoint and drops the controller only when a sync is
                    // explicitly not in progress. The nullable comparison `== false` is false for
                    // null, so a null state keeps the controller.
                    if (_process != null && _process.SharepointController != null && _process.SharepointSyncInProgress == false)
                    {
                        _process.SharepointController.Logout();
                        _process.SharepointController = null;
                    }

                    // The sync state is reset to null for every closing process, whether or not
                    // the logout happened.
                    if (_process != null)
                        _process.SharepointSyncInProgress = null;
                }
            }
            catch (Exception ex)
            {
                // An exception while closing also drops the callback, so Window_Closed will not
                // invoke it.
                _onClosedCallback = null;
                ex.Log(CurrentStorable);
            }
        }
        #endregion  

        #region Window_Sourced
        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Generates the preview for a stored process, activates the window, locks the process,
            // and then checks access rights. The splash screen is stopped in every case.
            try
            {
                if (_process != null && _process.IsStored)
                {
                    GenerateProcessPdfPreview(_process);
                }

                Activate();
                // Do Locking
                this.LockWindow();

                // Check, if current user has access rights
                var usersWarehouse = _dataCollection.CurrentUser.Warehouses;
                // Access is checked only for a stored process that this window locked, for a user
                // assigned to at least one warehouse who lacks the IGNOREPROCESSUSER right. A
                // window that is already read-only because of a lock skips this check.
                if (_process != null && _process.IsStored && _lockedByMe && usersWarehouse.Count > 0 &&
                    !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "IGNOREPROCESSUSER"))
                {
                    // Access is denied only when both warehouses are set and neither is one of the
                    // user's, and the user is not the process person, not the project manager and
                    // not among the assigned users. If either warehouse is null, access stays
                    // granted.
                    if (_process.SourceWarehouse != null && !usersWarehouse.Contains(_process.SourceWarehouse) && _process.TargetWarehouse != null && !usersWarehouse.Contains(_process.TargetWarehouse))
                    {
                        //Employee
                        if (_process.Person?.SourceHashcode != _dataCollection.CurrentUser.Hashcode)
                        {
                            //Project Manager
                            if (_process.ProjectManager?.SourceHashcode != _dataCollection.CurrentUser.Hashcode)
                            {
                                //Assigned-User
                                if (!_process.ProcessUser.Select(pu => pu.User?.Hashcode).Any(puh => puh == _dataCollection.CurrentUser.Hashcode))
                                {
                                    // A denied user gets a read-only form plus the request-access
                                    // panel.
                                    EnableReadOnlyForm(isReadOnly: true,
                                        readOnlyMessage: _dataCollection.GetTranslation("InfoNoticeProcessAcessDenied"));

                                    GridRequestAccess.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                // Runs in finally, so the splash screen stops even when loading throws.
                SplashScreenFactory.StopSplashScreen(true, this);
            }
        }
        #endregion

        #region Window_ContentRendered
        /// <summary>
        /// Marks the window as rendered, handles direct debit, and then gives focus to the name
        /// box. It runs once content has been rendered.
        /// </summary>
        void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                IsRendered = true;
                ProcessHandlerGeneralTabUserControl.HandleDirectDebit();
                ProcessHandlerGeneralTabUserControl.TextBoxName.Focus();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion

        /// <summary>
        /// Prepares an access-request reminder for this process and shows it in a modal dialog
        /// owned by this window.
        /// </summary>
        private void CommandRequestAccess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Reminder processAccessRequestReminder = CyraRex.Controller.ReminderController.PrepareProcessAccessRequestNotification(_dataCollection, _process);

                NewReminderHandler reminderHandler = new NewReminderHandler(this, _dataCollection, processAccessRequestReminder)
                {
                    Owner = this
                };
                reminderHandler.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Window_Closed

        /// <summary>
        /// Handles the Closed event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // The null-conditional operator passes a null hash when no storable is loaded. The
            // calls that follow run in this order: reselect the process in the manager, detach
            // handlers, close the positions tab, clear the PDF preview, release the lock, clean
            // up, activate the owner, and invoke the callback.
            try
            {
                ProcessMailController.RemoveFromWaitingList(CurrentStorable?.Hashcode);

                // The process in the manager tab is reselected only when that tab exists and the
                // process is still in the data collection.
                var tabManager = TabManager.Instance(this.Owner, null, _dataCollection);
                if (tabManager.ProcessUserControlInstance != null && _process != null && _dataCollection.Processes.Contains(_process))
                {
                    // Select the old Tab in Process Manager.
                    tabManager.ProcessUserControlInstance.SelectProcess(_process);
                }

                // Detach Events
                ProcessHandlerPositionsTabUserControl.ProcessDiscountChanged -= ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged;
                // Removing a handler through a new delegate instance works because delegates
                // compare equal when their target and method match. OnPositionsChanged,
                // OnWorkingDaysChanged and OpenCollisionTab are removed from each control they
                // were added to.
                this.Loaded -= ProcessHandler_Loaded;
                ProcessHandlerGeneralTabUserControl.CountryChanged -= new CountryChangedEventHandler(OnCustomerCountryChanged);
                ProcessHandlerPositionsTabUserControl.SelectedGroupChanged -= PositionsTab_SelectedGroupChanged;
                ProcessHandlerEventTabUserControl.EventCountryChanged -= new CountryChangedEventHandler(OnEventCountryChanged);
                ProcessHandlerPositionsTabUserControl.AddInsurance -= new AddInsuranceEventHandler(AddInsurance);
                ProcessHandlerGeneralTabUserControl.CustomerChanged -= new PersonChangedEventHandler(OnCustomerChanged);
                ProcessHandlerGeneralTabUserControl.CustomerEdited -= new PersonChangedEventHandler(OnCustomerEdited);
                ProcessHandlerGeneralTabUserControl.DateChanged -= new DateTimeChangedEventHandler(OnDateTimeChanged);
                ProcessHandlerGeneralTabUserControl.EventNameChanged -= new TextChangedEventHandler(OnEventNameChanged);
                ProcessHandlerGeneralTabUserControl.ProcessVariationChanged -= new ProcessVariationChangedEventHandler(OnProcessVariationChanged);
                ProcessHandlerGeneralTabUserControl.ClientChanged -= new GenericSelectionChanged<Client>(OnClientChanged);
                ProcessHandlerGeneralTabUserControl.PriceGroupChanged -= new PriceGroupChangedEventHandler(OnPriceGroupChanged);
                ProcessHandlerGeneralTabUserControl.TaxChanged -= new TaxChangedEventHandler(OnTaxChanged);
                ProcessHandlerGeneralTabUserControl.PricePresentationChanged -= new PricePresentationChangedEventHandler(OnPricePresentationChanged);
                ProcessHandlerGeneralTabUserControl.CurrencyChanged -= new CurrencyChangedEventHandler(OnCurrencyChanged);
                ProcessHandlerGeneralTabUserControl.CostCenterChanged -= new GenericSelectionChanged<CostCenter>(OnCostCenterChanged);
                ProcessHandlerGeneralTabUserControl.PaymentChanged -= new PaymentChangedEventHandler(OnPaymentChanged);
                ProcessHandlerGeneralTabUserControl.CounterCostCenterChanged -= new GenericSelectionChanged<CostCenter>(OnCounterCostCenterChanged);
                ProcessHandlerGeneralTabUserControl.EventProductionTypeChanged -= new GenericSelectionChanged<ProductionType>(OnEventProductionTypeChanged);
                ProcessHandlerGeneralTabUserControl.DefaultDiscountForFlatRatesChanged -= new EventHandler<decimal?>(OnDefaultDiscountForFlatRatesChanged);
                ProcessHandlerGeneralTabUserControl.SourceWarehouseChanged -= new EventHandler<Warehouse>(OnSourceWarehouseChanged);
                ProcessHandlerGeneralTabUserControl.ProcessHandlerCustomerAddressUserControl.AssignmentChanged -= new AssignmentChangedEventHandler(ProcessHandlerCustomerAddressUserControl_AssignmentChanged);
                ProcessHandlerGeneralTabUserControl.ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProjectChanged -= ProcessHandlerProcessProjectChooseUserControl_SelectedProcessProjectChanged;
                ProcessHandlerGeneralTabUserControl.PositionsChanged -= new PositionsChangedEventHandler(OnPositionsChanged);
                ProcessHandlerPositionsTabUserControl.PositionsChanged -= new PositionsChangedEventHandler(OnPositionsChanged);
                ProcessHandlerReviewTabUserControl.PositionsChanged -= new PositionsChangedEventHandler(OnPositionsChanged);
                ProcessHandlerGeneralTabUserControl.DayFactorTypeChanged -= new EventHandler<PositionDayFactorType>(OnDayFactorTypeChanged);
                ProcessHandlerGeneralTabUserControl.OverwrittenDayFactorChanged -= new EventHandler<decimal>(OnOverwrittenDayFactorChanged);
                ProcessHandlerGeneralTabUserControl.WorkingDaysChanged -= new WorkingDaysChangedEventHandler(OnWorkingDaysChanged);
                ProcessHandlerPositionsTabUserControl.WorkingDaysChanged -= new WorkingDaysChangedEventHandler(OnWorkingDaysChanged);
                ProcessHandlerGeneralTabUserControl.OpenCollisionTab -= new RoutedEventHandler(OpenCollisionTab);
                ProcessHandlerPositionsTabUserControl.OpenCollisionTab -= new RoutedEventHandler(OpenCollisionTab);
                ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocumentChanged -= OnSelectedDocumentChanged;
                ProcessHandlerGeneralTabUserControl.OrderConfirmationDocumentUserControl.SelectedDocumentChanged -= OnSelectedDocumentChanged;
                PositionCalculationUserControl.ProcessDiscountChanged -= PositionCalculationUserControl_ProcessDiscountChanged;
                PositionCalculationUserControl.ProcessBillingTypeChanged -= PositionCalculationUserControl_ProcessBillingTypeChanged;
                // Removes this window's callback for Process Updated events from the
                // StorableEventDispatcher.
                StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Process), EventType.Updated, PdfPrintUserControl_UploadOutputToSourceCompleted);
                SubGroupTreeViewUserControl.SelectionChanged -= SubGroupTreeViewUserControl_SelectionChanged;

                // Tells the positions tab whether the process was saved as it closes.
                ProcessHandlerPositionsTabUserControl.Close(Saved);

                // Dispose Pdf Print Preview Content
                var addPdfView = TabManager.GetInstantiatedTabManager().AdditionalWorkspacePdfPrintPreviewUserControlInstance;
                // The shared preview is cleared only when it is showing this window's process,
                // compared by reference. A preview of another process is left alone.
                if (addPdfView != null && addPdfView.CurrentProcess == CurrentStorable)
                {
                    addPdfView.ClearAll();
                }
                // Do UnLocking
                this.ReleaseWindow();

                // This runs after ReleaseWindow, so the lock is released before the child controls
                // are cleaned up.
                this.CleanUpGarbage();

                if (Owner != null)
                    Owner.Activate();

                // The callback runs last, after the lock has been released. The finally block
                // clears it, so it runs at most once.
                _onClosedCallback?.Invoke();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                _onClosedCallback = null;
            }
        }

        /// <summary>
        /// Clears the command bindings first, then cleans up each child control and disposes the
        /// PDF print control.
        /// </summary>
        private void CleanUpGarbage()
        {
            this.CleanUpCommandBindings();
            // This handler is also removed in Window_Closed. Removing a handler that is no longer
            // attached does nothing, so the repeat is harmless.
            ProcessHandlerGeneralTabUserControl.ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProjectChanged -= ProcessHandlerProcessProjectChooseUserControl_SelectedProcessProjectChanged;
            ProcessHandlerGeneralTabUserControl.CleanUpGarbage();
            this.ConnectedProcessesUserControl.CleanUpGarbage();
            this.ProcessHandlerTimeTableTabUserControl.CleanUpGarbage();
            this.ProcessDisposalCollisionUserControl.CleanUpGarbage();
            this.ProcessEmploymentTabUserControl.CleanUpGarbage();
            this.ExpendituresUserControl.CleanUpGarbage();
            this.DocumentUserControl.CleanUpGarbage();
            this.ImageUserControl.CleanUpGarbage();
            this.NoticeUserControl.CleanUpGarbage();
            this.NoticeUserControlPerson.CleanUpGarbage();
            this.HistoryUserControl.CleanUpGarbage();
            this.DirectoryDocumentsUserControl.CleanUpGarbage();
            this.ProcessHandlerTimeTrackingTabItemControl.CleanUpGarbage();
            PdfPrintUserControl.Dispose();
            this.MailsTabUserControl.CleanUpGarbage();
        }

        /// <summary>
        /// Detaches the commands from the sub-group tree buttons and clears its bindings. It then
        /// clears the commands on the Save, Cancel and Apply buttons and on the four export
        /// buttons.
        /// </summary>
        private void CleanUpCommandBindings()
        {
            SubGroupTreeViewUserControl.ButtonNew.Command = null;
            SubGroupTreeViewUserControl.ButtonEdit.Command = null;
            SubGroupTreeViewUserControl.ButtonDelete.Command = null;
            SubGroupTreeViewUserControl.CommandBindings.Clear();

            Auxiliaries.ClearCommandsForButton(this.SaveButton);
            Auxiliaries.ClearCommandsForButton(this.CancelButton);
            Auxiliaries.ClearCommandsForButton(this.ApplyButton);

            Auxiliaries.ClearCommandsForButton(this.ButtonExport.ButtonExportPdf);
            Auxiliaries.ClearCommandsForButton(this.ButtonExport.ButtonExportPrint);
            Auxiliaries.ClearCommandsForButton(this.ButtonExport.ButtonExportEmailMapi);
            Auxiliaries.ClearCommandsForButton(this.ButtonExport.ButtonExportEmailDirect);

        }

        #endregion
        #endregion
    }
}
