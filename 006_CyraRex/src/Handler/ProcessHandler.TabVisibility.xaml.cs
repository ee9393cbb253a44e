/*
 * Decides which tabs, release rows, buttons and panels of the process window are shown, based on
 * the process type, the process variation and the settings in _dataCollection. It also opens the
 * collision and review tabs, asks the user before taking over a changed assignment, and restores
 * the window size and the preview pane from the configuration. HandleVisibilityForType runs
 * HandleTabVisibility first and then sets the employment button. HandleVisibilityForVariation sets
 * the release and variation-specific controls and passes the variation on to the positions and
 * expenditures controls. TabItemProcessStatus is written on both paths, so the state left by
 * whichever runs later wins.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using IxriNo.DataWarehouse.Webservice;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Process>, ICommandPostProcessor
    {
        /// <summary>
        /// Sets tab visibility from the process type and two data conditions (Sharepoint setting,
        /// loaded exchange rates).
        /// </summary>
        private void HandleTabVisibility(ProcessType processType)
        {
            // Both tabs start collapsed on every call. Only the collision tab can be turned back
            // on below, so the tracking-numbers tab always ends collapsed on this path.
            TabItemTrackingNumbers.Visibility = Visibility.Collapsed;
            TabItemCollision.Visibility = Visibility.Collapsed;

            if (ProcessType.RentalProcess == processType || ProcessType.InstallationProcess == processType || ProcessType.ManufacturingProcess == processType)
            {
                TabItemCollision.Visibility = Visibility.Visible;
            }

            // These type branches only collapse Event, TimeTable, Employment and ProcessStatus and
            // never set them back to Visible. The service branch also shows the error-solution
            // border and button.
            if (processType == ProcessType.PurchaseProcess)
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
            else if (processType == ProcessType.AbsenceProcess)
            {
                // HandleVisibilityForVariation sets this same tab from the variation, so its
                // result depends on which of the two methods runs last.
                TabItemProcessStatus.Visibility = Visibility.Collapsed;
            }

            if (!_dataCollection.IxriNoSettings.SharepointActivated)
            {
                TabItemSharepoint.Visibility = Visibility.Collapsed;
            }

            // The exchange-rates tab stays only when at least one rate is loaded and the type is
            // selling, rental, installation or manufacturing. For example, SellingProcess with 0
            // rates is collapsed, and PurchaseProcess with 3 rates is also collapsed.
            if (_dataCollection.ExchangeRates.Count == 0 || (processType != ProcessType.SellingProcess && processType != ProcessType.RentalProcess && processType != ProcessType.InstallationProcess && processType != ProcessType.ManufacturingProcess))
            {
                TabItemExchangeRates.Visibility = Visibility.Collapsed;
            }

            // Runs after every visibility change above, so it sees the final state of this method.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Applies the tab rules for the type, then shows the employment button for four types and
        /// hides it for all others.
        /// </summary>
        private void HandleVisibilityForType(ProcessType processType)
        {
            HandleTabVisibility(processType);

            // CharterProcess gets the employment button but, in HandleTabVisibility, not the
            // collision tab.
            if (processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess))
            {
                ButtonEmployment.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonEmployment.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Every release row is either shown or hidden in both branches, so the result depends only
        /// on the variation and the settings, not on earlier calls. The BelvidorExport block is the
        /// exception, since it only ever hides.
        /// </summary>
        private void HandleVisibilityForVariation(ProcessVariation processVariation)
        {
            // The payment-plan tab belongs to Confirmation alone.
            if (processVariation == ProcessVariation.Confirmation)
            {
                TabItemPaymentPlan.Visibility = Visibility.Visible;
            }
            else
            {
                TabItemPaymentPlan.Visibility = Visibility.Collapsed;
            }

            // The credit-limit release rows appear for Confirmation, Offer, Inquiry and Order.
            if(processVariation.In(ProcessVariation.Confirmation, ProcessVariation.Offer, ProcessVariation.Inquiry, ProcessVariation.Order))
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

            // The dispo release row needs both the setting and a variation of Offer or
            // Confirmation. With the setting off, it is hidden for every variation.
            if (_dataCollection.IxriNoSettings.UseReleaseProcessForDispo && processVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation))
            {
                LabelReleasedForDispo.Visibility = Visibility.Visible;
                CheckBoxReleasedForDispo.Visibility = Visibility.Visible;
                LabelReleasedForDispoBy.Visibility = Visibility.Visible;
                IsReleasedForDispoBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelReleasedForDispo.Visibility = Visibility.Collapsed;
                CheckBoxReleasedForDispo.Visibility = Visibility.Collapsed;
                LabelReleasedForDispoBy.Visibility = Visibility.Collapsed;
                IsReleasedForDispoBorder.Visibility = Visibility.Collapsed;
            }

            // The confirmation release row is offered only on an Offer, and only when its setting
            // is on.
            if (_dataCollection.IxriNoSettings.UseReleaseProcessForConfirmation && processVariation == ProcessVariation.Offer)
            {
                LabelReleasedForConfirmation.Visibility = Visibility.Visible;
                CheckBoxReleasedForConfirmation.Visibility = Visibility.Visible;
                LabelReleasedForConfirmationBy.Visibility = Visibility.Visible;
                ReleasedForConfirmationBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelReleasedForConfirmation.Visibility = Visibility.Collapsed;
                CheckBoxReleasedForConfirmation.Visibility = Visibility.Collapsed;
                LabelReleasedForConfirmationBy.Visibility = Visibility.Collapsed;
                ReleasedForConfirmationBorder.Visibility = Visibility.Collapsed;
            }

            // The order release row is offered only on an Inquiry, and only when its setting is
            // on.
            if (_dataCollection.IxriNoSettings.UseReleaseProcessForOrder && processVariation == ProcessVariation.Inquiry)
            {
                LabelReleasedForOrder.Visibility = Visibility.Visible;
                CheckBoxReleasedForOrder.Visibility = Visibility.Visible;
                LabelReleasedForOrderBy.Visibility = Visibility.Visible;
                ReleasedForOrderBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelReleasedForOrder.Visibility = Visibility.Collapsed;
                CheckBoxReleasedForOrder.Visibility = Visibility.Collapsed;
                LabelReleasedForOrderBy.Visibility = Visibility.Collapsed;
                ReleasedForOrderBorder.Visibility = Visibility.Collapsed;
            }

            // The invoice release row is offered only on a Confirmation, and only when its setting
            // is on.
            if (_dataCollection.IxriNoSettings.UseReleaseProcessForInvoice && processVariation == ProcessVariation.Confirmation)
            {
                LabelReleasedForInvoice.Visibility = Visibility.Visible;
                CheckBoxReleasedForInvoice.Visibility = Visibility.Visible;
                LabelReleasedForInvoiceBy.Visibility = Visibility.Visible;
                ReleasedForInvoiceBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelReleasedForInvoice.Visibility = Visibility.Collapsed;
                CheckBoxReleasedForInvoice.Visibility = Visibility.Collapsed;
                LabelReleasedForInvoiceBy.Visibility = Visibility.Collapsed;
                ReleasedForInvoiceBorder.Visibility = Visibility.Collapsed;
            }

            // The FA export row covers the eight invoice and credit-note variations, including
            // incoming and cancelled ones. Unlike the other release rows, it has no "By" label to
            // toggle.
            if (_dataCollection.IxriNoSettings.UseReleaseProcessForFAExport && processVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote,
                ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote))
            {
                LabelReleasedForFAExport.Visibility = Visibility.Visible;
                CheckBoxReleasedForFAExport.Visibility = Visibility.Visible;
                ReleasedForFAExportBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelReleasedForFAExport.Visibility = Visibility.Collapsed;
                CheckBoxReleasedForFAExport.Visibility = Visibility.Collapsed;
                ReleasedForFAExportBorder.Visibility = Visibility.Collapsed;
            }

            // Shown only for Confirmation when either the project picked in the general tab or the
            // project already on _process has the storage-monitor workflow on. The
            // null-conditional chain turns a missing chooser or project into false. For example,
            // with no project picked and _process.Project flagged, the row is shown.
            if (processVariation.In(ProcessVariation.Confirmation)
                && (
                    ((ProcessHandlerGeneralTabUserControl.ProcessHandlerProjectChooseUserControl?.SelectedProject?.ActivateReleaseWorkflowForStorageMonitors ?? false))
                || (_process != null && _process.Project != null && _process.Project.ActivateReleaseWorkflowForStorageMonitors))
                 )
            {
                LabelReleasedForStorageMonitors.Visibility = Visibility.Visible;
                CheckBoxReleasedForStorageMonitors.Visibility = Visibility.Visible;
                ReleasedForStorageMonitorsBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelReleasedForStorageMonitors.Visibility = Visibility.Collapsed;
                CheckBoxReleasedForStorageMonitors.Visibility = Visibility.Collapsed;
                ReleasedForStorageMonitorsBorder.Visibility = Visibility.Collapsed;
            }

            // The payment release row depends on no setting and appears only for IncomingInvoice.
            if (processVariation == ProcessVariation.IncomingInvoice)
            {
                LabelPaymentReleased.Visibility = Visibility.Visible;
                CheckBoxPaymentReleased.Visibility = Visibility.Visible;
                LabelPaymentReleasedBy.Visibility = Visibility.Visible;
                PaymentReleasedBorder.Visibility = Visibility.Visible;
            }
            else
            {
                LabelPaymentReleased.Visibility = Visibility.Collapsed;
                CheckBoxPaymentReleased.Visibility = Visibility.Collapsed;
                LabelPaymentReleasedBy.Visibility = Visibility.Collapsed;
                PaymentReleasedBorder.Visibility = Visibility.Collapsed;
            }

            // Order-proposal buttons and the position-calculation tab go together for Template,
            // Offer and Confirmation.
            if (processVariation.In(ProcessVariation.Template, ProcessVariation.Offer, ProcessVariation.Confirmation))
            {
                ButtonOrderProposal.Visibility = Visibility.Visible;
                ButtonOrderProposalAll.Visibility = Visibility.Visible;
                TabItemPositionCalculation.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonOrderProposal.Visibility = Visibility.Collapsed;
                ButtonOrderProposalAll.Visibility = Visibility.Collapsed;
                TabItemPositionCalculation.Visibility = Visibility.Collapsed;
            }

            // The prepayment checkbox is offered for Invoice, ReLi, IncomingInvoice and
            // CancelledInvoice.
            if (processVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.IncomingInvoice, ProcessVariation.CancelledInvoice))
            {
                LabelIsPrepayment.Visibility = Visibility.Visible;
                CheckBoxIsPrepayment.Visibility = Visibility.Visible;
            }
            else
            {
                LabelIsPrepayment.Visibility = Visibility.Collapsed;
                CheckBoxIsPrepayment.Visibility = Visibility.Collapsed;
            }

            // Status tab for Confirmation and Order. This overrides any hiding done by
            // HandleTabVisibility if that ran earlier.
            if (processVariation.In(ProcessVariation.Confirmation, ProcessVariation.Order))
            {
                TabItemProcessStatus.Visibility = Visibility.Visible;
            }
            else
            {
                TabItemProcessStatus.Visibility = Visibility.Collapsed;
            }

            // The option to apply without auto-reservation only matters when automatic reserving
            // is on, so it is shown just for Confirmation under that setting.
            if (_dataCollection.IxriNoSettings.AutomaticReservingOfPositions && processVariation == ProcessVariation.Confirmation)
            {
                GridApplyWithoutAutoReservation.Visibility = Visibility.Visible;
            }
            else
            {
                GridApplyWithoutAutoReservation.Visibility = Visibility.Collapsed;
            }


            // Collapsing the grid alone would leave a stale checked value behind. Clearing
            // IsChecked makes an IncomingInquiry never carry the export flag.
            if (processVariation == ProcessVariation.IncomingInquiry)
            {
                GridBelvidorExport.Visibility = Visibility.Collapsed;
                CheckBoxBelvidorExport.IsChecked = false;
            }

            // The positions control receives the window's _processType field together with the
            // variation argument. The expenditures control gets only the variation.
            ProcessHandlerPositionsTabUserControl.HandleVisibilityForProcessVariation(_processType, processVariation);
            ExpendituresUserControl.HandleVisibilityForProcessVariation(processVariation);
            // Called after all controls, including the child controls, have their final
            // visibility.
            EnableRestrictionChecks();
        }


        /// <summary>
        /// Selects the collision tab and recalculates disposal collisions, postponing both while
        /// the window is still loading.
        /// </summary>
        public void OpenCollisionTab(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsLoadingDelayed)
                {
                    // A thread-pool task polls IsLoadingDelayed every 10 ms so the UI thread is
                    // not blocked while loading finishes.
                    Task.Run(() =>
                    {
                        while (IsLoadingDelayed)
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                        // WPF controls may only be touched from their owning thread, so the tab
                        // switch and calculation are marshalled back through the Dispatcher.
                        Dispatcher.Invoke(() =>
                        {
                            TabControl.SelectedItem = TabItemCollision;
                            ProcessDisposalCollisionUserControl.CalculateDisposalCollision();
                        });
                    });

                }
                else
                {
                    // Zwischenspeichern um die Kollisionsliste korrekt zu behandeln
                    if (_process != null)
                    {
                        // Positions are stored on _process and OnPositionsChanged is raised before
                        // the calculation, so the collision list works from the current positions.
                        SavePositions(_process);
                    }
                    OnPositionsChanged(sender, _process.Positions);
                    // The tab is selected before calculating so the collision control is the
                    // active tab when it fills.
                    TabControl.SelectedItem = TabItemCollision;
                    ProcessDisposalCollisionUserControl.CalculateDisposalCollision();
                }
            }
            catch (Exception ex)
            {
                // The catch covers only the synchronous part. An exception inside the unawaited
                // task or the dispatched delegate does not reach this handler.
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Acts only while IsLoadingDelayed is true: it waits for loading to end, then runs the
        /// review check and selects the review tab. When loading is already done, the call does
        /// nothing.
        /// </summary>
        public void CheckReview()
        {
            try
            {
                if (IsLoadingDelayed)
                {
                    Task.Run(() =>
                    {
                        while (IsLoadingDelayed)
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                        Dispatcher.Invoke(() =>
                        {
                            ProcessHandlerReviewTabUserControl.CheckReview();
                            TabControl.SelectedItem = TabItemReview;
                        });
                    });

                }
            }
            catch (Exception ex)
            {
                // There is no current storable passed here, unlike the other handlers in this
                // class.
                ex.Log(null);
            }
        }

        /// <summary>
        /// Selects the review tab and brings this window to the foreground with Activate.
        /// </summary>
        public void OpenReviewTab(object sender, RoutedEventArgs e)
        {
            try
            {
                TabControl.SelectedItem = TabItemReview;
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }


        /// <summary>
        /// Runs when the customer address control reports an assignment and offers to copy it into
        /// the general tab's assignment combo box.
        /// </summary>
        private void ProcessHandlerCustomerAddressUserControl_AssignmentChanged(object sender, Assignment selectedAssignment)
        {
            try
            {
                // SelectedItem is typed object, so this is a reference comparison. Choosing the
                // same instance again causes no prompt.
                if(ProcessHandlerGeneralTabUserControl.ComboBoxAssignment.SelectedItem != selectedAssignment)
                {
                    // Only a Yes answer changes the combo box. Any other result keeps the current
                    // assignment.
                    if(PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangedAssignment"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangedAssignmentHeadline")) == MessageBoxResult.Yes)
                    {
                        ProcessHandlerGeneralTabUserControl.ComboBoxAssignment.SelectedItem = selectedAssignment;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Restores window state, the positions sub-group tree and the window size from the stored
        /// configuration.
        /// </summary>
        private void ResetWindowHeight(DataCollection dataCollection)
        {
            this.WindowState = dataCollection.Configuration.ProcessWindowState;

            // SubGroupTree
            SubGroupTreeViewUserControl.Visibility = dataCollection.Configuration.ProcessWindowPositionsSubGroupTreeIsExpanded ? Visibility.Visible : Visibility.Collapsed;
            // Expanding or collapsing runs after the visibility is set, so these helpers see the
            // restored state. The expander button is then synced to the same flag.
            if (SubGroupTreeViewUserControl.Visibility == Visibility.Visible)
            {
                ExpandPositionsSubGroupTree(dataCollection);
            }
            else
            {
                CollapsePositionsSubGroupTree(dataCollection);
            }
            ExpanderButtonPositionsSubGroupTree.IsActive = dataCollection.Configuration.ProcessWindowPositionsSubGroupTreeIsExpanded;

            // A stored height is used only when it is positive and within MinHeight..MaxHeight.
            // For example, 0 or a value above MaxHeight leaves the window's current height
            // unchanged.
            if (dataCollection.Configuration.ProcessWindowHeight > 0
                && dataCollection.Configuration.ProcessWindowHeight >= MinHeight
                && dataCollection.Configuration.ProcessWindowHeight <= MaxHeight)
            {
                Height = dataCollection.Configuration.ProcessWindowHeight;
            }

            // Same range rule for the width against MinWidth and MaxWidth.
            if (dataCollection.Configuration.ProcessWindowWidth > 0
                && dataCollection.Configuration.ProcessWindowWidth >= MinWidth
                && dataCollection.Configuration.ProcessWindowWidth <= MaxWidth)
            {
                Width = dataCollection.Configuration.ProcessWindowWidth;
            }
        }


        /// <summary>
        /// Marks the window and the general tab as shown, then applies the stored preview-pane
        /// state.
        /// </summary>
        private void ProcessHandler_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _windowShown = true;
                ProcessHandlerGeneralTabUserControl.WindowShown = true;

                // PdfPrintUserControl
                PdfPrintUserControl.Width = 700;
                // When the preview is expanded, the 700-pixel preview is shown and MinWidth grows
                // by the same 700. For example, a MinWidth of 900 becomes 1600, so the rest of the
                // window keeps its minimum beside the preview.
                if (_dataCollection.Configuration.ProcessWindowPreviewIsExpanded)
                {
                    PdfPrintUserControl.Visibility = Visibility.Visible;
                    ExpanderButtonPdfPrintUserControl.IsActive = true;

                    MinWidth += 700;
                }
                else
                {
                    PdfPrintUserControl.Visibility = Visibility.Collapsed;
                    ExpanderButtonPdfPrintUserControl.IsActive = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
