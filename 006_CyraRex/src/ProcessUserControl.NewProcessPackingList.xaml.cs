/*
 * Wires the process tab's commands to their work: it translates the tab's labels, registers
 * restriction checks on the amount boxes, and starts calls or mail for the selected process's
 * person. It opens handler windows for new processes, and after a saved quick invoice it builds
 * and links a counterpart order or confirmation. It also funnels every packing list command into
 * one export overload. All of it reads the shared _owner, _dataCollection and _selectedItem
 * fields, so these must be set before any command runs. Command handlers that can fail catch and
 * log the exception, so a failure never reaches WPF's command routing.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Helper;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using Microsoft.Win32;
using nGantt;
using CyraRex.Handler;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Clipboard;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using DataGridRow = System.Windows.Controls.DataGridRow;
using DataGridTextColumn = System.Windows.Controls.DataGridTextColumn;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        /// <summary>
        /// Fills every visible caption from the translation collection by key and hands the
        /// collection to each sidebar. Because the documents, images, notices and directory
        /// sidebars are initialized here rather than translated, calling this again also re-runs
        /// their Initialize with the current _owner.
        /// </summary>
        private void TranslateControls()
        {
            //ribbon
            Ribbon.TranslateControls(_dataCollection);

            //left

            //wizard controls
            TextBlockSelectedProcessMain.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelectedProcess");
            // Placeholder shown until a process is selected; selection code elsewhere is expected
            // to overwrite it.
            TextBlockSelectedProcessValueMain.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoSelection");

            ButtonSelectProcessMain.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSelect");
            ButtonEditProcessMain.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
            TranslateHighlightingChartToggleButton();

            //tab children
            TextBlockRootProcessChildren.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("FormRootProcess");

            // Shown when the selected process has no root, so it must be replaced once a root is
            // known.
            TextBlockRootProcessValueChildren.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("NoRootProcessFound");

            ButtonSelectProcessChildren.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSelect");
            ButtonEditProcessChildren.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");

            //middle
            ExpanderButtonProcess.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderProcess");
            ExpanderButtonEvent.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderEvent");
            ExpanderButtonNotices.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderNotices");

            ExpanderButtonDocuments.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderDocuments");
            ExpanderButtonImages.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderImages");
            ExpanderButtonReview.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderReview");
            ExpanderButtonEmployment.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderEmployment");
            ExpanderButtonDirectoryDocuments.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderDirectoryDocuments");
            ExpanderButtonArticles.Text = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("ExpanderArticles");

            NoDataLabelProcesses.Content =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");

            ResetSelectedTextes();
            TextBlockSelectedAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSelectedAmount");
            TextBlockTotalAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTotalAmountProcess");

            LabelDataGridProcessChildren.Content = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("FormProcessUserControlSubProcesses");
            LabelDataGridProcessLinked.Content = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("FormProcessUserControlConnectedProcesses");

            //right
            //scroll viewer
            //process scroll viewer
            ProcessSidebarDetails.TranslateControls(_dataCollection);
            ProcessEventSidebarDetails.TranslateControls(_dataCollection);
            ProcessArticlesSidebarDetails.TranslateControls(_dataCollection);
            ProcessReviewSidebarDetails.TranslateControls(_dataCollection);

            // These three sidebars take the owner as well as the data collection, so _owner must
            // already be assigned when translation runs.
            DocumentsSidebarDetails.Initialize(_owner, _dataCollection);
            ImagesSidebarDetails.Initialize(_owner, _dataCollection);
            NoticesSidebarDetails.Initialize(_owner, _dataCollection);

            ProcessDirectoryDocumentsSidebarDetails.Initialize(_owner);
            ExpanderContentProcessChildren.Header = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("TabItemConnectedProcesses");
        }

        /// <summary>
        /// Registers each amount text box with the restriction controller under the Process owner
        /// type, keyed by its field name.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(TextBoxSelectedNet, OwnerType.Process, "SelectedNet");
            RestrictionController.EnableRestrictionChecks(TextBoxCalculatedCostNet, OwnerType.Process, "CalculatedCostNet");
            RestrictionController.EnableRestrictionChecks(TextBoxCalculatedContributionMargeNet, OwnerType.Process, "CalculatedContributionMargeNet");
            RestrictionController.EnableRestrictionChecks(TextBoxCalculatedContributionMargeNetFactor, OwnerType.Process, "CalculatedContributionMargeNetFactor");

            // For these three fields the returned restriction is also kept, and the flag is true
            // only when the result is Hidden; ReadOnly or other results leave it false.
            IsRestrictedSelectedOutstandingDemands = RestrictionController.EnableRestrictionChecks(TextBoxSelectedOutstandingDemands, OwnerType.Process, "SelectedOutstandingDemands") == InterfaceRestriction.Hidden;
            IsRestrictedSelectedPaid = RestrictionController.EnableRestrictionChecks(TextBoxSelectedPaid, OwnerType.Process, "SelectedPaid") == InterfaceRestriction.Hidden;
            IsRestrictedNotInvoicedNet = RestrictionController.EnableRestrictionChecks(TextBoxNotInvoicedNet, OwnerType.Process, "NotInvoicedNet") == InterfaceRestriction.Hidden;
        }

        #region Communication functions

        /// <summary>
        /// Calls the first phone number of the selected process's person.
        /// </summary>
        private void CallPhone1_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A direct cast, so a selection that is not a Process throws InvalidCastException,
                // and a null selection or person throws NullReferenceException; both are caught
                // and logged below.
                CyraRex.Handler.CallingHandler.CallPhoneNumber(_owner, ((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).Person.Tel);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CallPhone2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same as the first phone command but dials the second number, Tel2.
                CyraRex.Handler.CallingHandler.CallPhoneNumber(_owner, ((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).Person.Tel2);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CallMobile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same pattern, dialing the person's mobile number.
                CyraRex.Handler.CallingHandler.CallPhoneNumber(_owner, ((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).Person.Mobile);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void WriteEmail_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Reuses the sidebar e-mail box's click handler with null sender and arguments, so
                // mail opens exactly as if that button had been pressed.
                ProcessSidebarDetails.TextBoxEmailUserControl.ButtonEmail_Click(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
        private void CommandNewQuickRentalInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The shortcut obeys the same gate as the ribbon's New button, so when new
                // processes are disabled the command silently does nothing.
                if (Ribbon.NewButton.IsEnabled)
                {
                    // Opens a rental invoice editor; the closed callback later creates the
                    // matching confirmation if the invoice was saved.
                    NewProcess(ProcessType.RentalProcess, ProcessVariation.Invoice,
                        CommandQuickInvoiceProcessHandlerClosedExecuted);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewQuickSellingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    NewProcess(ProcessType.SellingProcess, ProcessVariation.Invoice,
                        CommandQuickInvoiceProcessHandlerClosedExecuted);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewRentFromSupplierProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    // A charter process with no variation and no closed callback, so no
                    // counterpart is generated.
                    NewProcess(ProcessType.CharterProcess, null, null);
                    // Waits for the storing queue before refreshing, so that the article tab
                    // reflects stored data, as the comment below explains.
                    _dataCollection.WaitForQueue();

                    //refreh datagrid because order won't be visible as article when processvariation order
                    var tabmanager = TabManager.Instance(_owner, _threadUtilities, _dataCollection);
                    tabmanager.RefreshDataGrid(TabManagerTabs.Article);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewQuickRentIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    // Incoming charter invoice; the callback turns it into a linked order.
                    NewProcess(ProcessType.CharterProcess, ProcessVariation.IncomingInvoice,
                        CommandQuickInvoiceProcessHandlerClosedExecuted);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewQuickPurchaseIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    // Incoming purchase invoice; the callback turns it into a linked order.
                    NewProcess(ProcessType.PurchaseProcess, ProcessVariation.IncomingInvoice,
                        CommandQuickInvoiceProcessHandlerClosedExecuted);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region "Neuen Prozess anlegen"
        /// <summary>
        /// Runs when a quick invoice editor closes; sender must be a ProcessHandler, which holds
        /// for every quick invoice command here since all of them use process types that NewProcess
        /// routes to ProcessHandler.
        /// </summary>
        private void CommandQuickInvoiceProcessHandlerClosedExecuted(object sender, EventArgs e)
        {
            var processHandler = (ProcessHandler)sender;
            // Nothing happens when the user closed the editor without saving.
            if (processHandler.Saved)
            {
                var sourceStorable = processHandler.CurrentStorable;
                var quickInvoice = new IxriNo.DataWarehouse.Models.Storable.Process();
                // The counterpart starts as a copy of the saved invoice, including its positions.
                sourceStorable.Clone(ref quickInvoice);
                // The variation picks the counterpart: a purchase incoming invoice becomes an
                // Order, while a selling invoice, or any other variation, becomes a Confirmation.
                if (sourceStorable.ProcessVariation == ProcessVariation.IncomingInvoice)
                {
                    quickInvoice.ProcessVariation = ProcessVariation.Order;

                    if (_dataCollection.IxriNoSettings.ResetOrderPositionPricesForQuickIncomingInvoice)
                    {
                        // Optional setting: with it on, an order line priced 12.50 on the invoice
                        // gets a single price of 0 on the order.
                        quickInvoice.Positions.ForEach(p => p.SinglePrice = decimal.Zero);
                    }
                }
                else
                {
                    quickInvoice.ProcessVariation = ProcessVariation.Confirmation;
                }
                quickInvoice.IsLoaded = true;
                // The number series is looked up by the counterpart's variation, so the identifier
                // comes from the order or confirmation series, not the invoice series.
                var genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, quickInvoice.Client, quickInvoice.ProcessType, quickInvoice.ProcessVariation);
                // The number is reserved now, before the counterpart is stored.
                quickInvoice.Identifier = genericNumber.ReserveNumber(quickInvoice.GetTextReplacementListForIdentifier(), 0);
                // The counterpart is its own root; the invoice is then made its child just below.
                quickInvoice.RootProcessHashcode = quickInvoice.Hashcode;
                quickInvoice.HandleStorable();
                // AddUnique puts it in the in-memory process list once it has been handled, so it
                // appears without a reload.
                _dataCollection.Processes.AddUnique(quickInvoice);

                //link process with quick invoice
                sourceStorable.RootProcessHashcode = quickInvoice.Hashcode;

                sourceStorable.HasChanged = true;
                // Reverses the position links: each invoice position must have a counterpart
                // position whose SourcePositionHashcode equals its own hashcode, else First throws
                // and nothing after this loop runs, since this method has no catch.
                foreach (var pos in sourceStorable.Positions)
                {
                    var otherSidePos = quickInvoice.Positions.First(p => p.SourcePositionHashcode == pos.Hashcode);
                    // Example: invoice position A cloned to B with B.Source = A becomes A.Source =
                    // B and B.Source = null, so the counterpart position is the source.
                    pos.SourcePositionHashcode = otherSidePos.Hashcode;
                    otherSidePos.SourcePositionHashcode = null;
                    pos.HasChanged = true;
                    otherSidePos.HasChanged = true;
                }

                // Called with the invoice, after its positions point at the counterpart, so the
                // status helpers are built against the final links.
                GenerateArticleStatusHelperForQuickInvoice(sourceStorable);

                sourceStorable.HasChanged = true;
                // Both processes are marked changed and handled again so the new root and position
                // links are stored.
                sourceStorable.HandleStorable();
                quickInvoice.HasChanged = true;
                quickInvoice.HandleStorable();

                // Progress is recalculated for the counterpart first and then for the invoice, and
                // the billing status is set from the pair.
                StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, quickInvoice);
                StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, sourceStorable);
                ProcessController.SetProcessStatusBilling(_dataCollection, quickInvoice, sourceStorable);

                // Re-renders the grid so the new counterpart and the changed invoice show up.
                ReRenderDataGrid(false);
            }
        }

        /// <summary>
        /// Builds article delivery status helpers for the given process and treats every wanted
        /// quantity as billed and nothing as delivered; the four flags are passed through
        /// unchanged.
        /// </summary>
        private void GenerateArticleStatusHelperForQuickInvoice(IxriNo.DataWarehouse.Models.Storable.Process quickInvoice)
        {
            var list = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection, quickInvoice,
                true, false, true, true);

            foreach (var element in list)
            {
                // Example: wanted 3 gives billed 3, delivered 0, and a position charged amount of
                // 3.
                element.BilledQuantity = element.WantedQuantity;
                element.DeliveredQuantity = decimal.Zero;
                element.HasChanged = true;
                element.Position.ChargedAmount = element.BilledQuantity;
                element.Position.HasChanged = true;
                // Without an article the helper keeps whatever instance hashcode it already had.
                if (element.Article != null)
                {
                    element.ArticleInstanceHashcode = element.Article.Hashcode;
                }
                // Only plain positions with a positive billed amount are queued, so zero lines,
                // helper positions and configurable positions are not stored from this helper,
                // though their position was still marked changed.
                if (element.BilledQuantity > decimal.Zero && element.IsHelperPosition == false && element.Position.IsConfigurable == false)
                    _dataCollection.Storables.Enqueue(element);
                // A configurable position gets a fresh helper instead, queued whatever its billed
                // amount, even 0.
                if (element.Position.IsConfigurable)
                {
                    // The new helper copies the position, the process and root hashcodes, and the
                    // billed quantity; delivered is set to zero.
                    var addElement = new ArticleDeliveryStatusHelper();
                    addElement.Position = element.Position;
                    addElement.ProcessHashcode = element.ProcessHashcode;
                    addElement.RootProcessHashcode = element.RootProcessHashcode;
                    addElement.RootPositionHashcode = element.RootPositionHashcode;
                    addElement.DeliveredQuantity = decimal.Zero;
                    addElement.BilledQuantity = element.BilledQuantity;

                    _dataCollection.Storables.Enqueue(addElement);
                }
            }
        }

        private void CommandNewQuickServiceInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    NewProcess(ProcessType.ServiceProcess, ProcessVariation.Invoice,
                        CommandQuickInvoiceProcessHandlerClosedExecuted);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewQuickServiceIncomingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    NewProcess(ProcessType.ServiceProcess, ProcessVariation.IncomingInvoice,
                        CommandQuickInvoiceProcessHandlerClosedExecuted);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the editor window for a new process of the given type, with an optional variation
        /// and an optional callback hooked to the window's Closed event.
        /// </summary>
        private void NewProcess(ProcessType processType, ProcessVariation processVariation = null,
            EventHandler handlerClosedEvent = null)
        {
            // Letter processes use their own handler, and any variation passed in is ignored.
            if (processType == ProcessType.LetterProcess)
            {
                var letterHandler = new ProcessLetterHandler(_dataCollection);
                if (handlerClosedEvent != null) letterHandler.Closed += handlerClosedEvent;
                letterHandler.Owner = _owner;
                letterHandler.Show();
                return;
            }

            // Absence processes likewise get their own handler and ignore the variation.
            if (processType == ProcessType.AbsenceProcess)
            {
                var absenceHandler = new AbsenceProcessHandler(_dataCollection);
                if (handlerClosedEvent != null) absenceHandler.Closed += handlerClosedEvent;
                absenceHandler.Owner = _owner;
                absenceHandler.Show();
                return;
            }

            ProcessHandler processHandler = null;
            // A null or Undefined variation falls back to the constructor without a variation.
            if (processVariation != null && processVariation != ProcessVariation.Undefined)
            {
                processHandler = new ProcessHandler(_dataCollection, processType, processVariation );
            }
            else
            {
                processHandler = new ProcessHandler(_dataCollection, processType);
            }

            // The callback is attached before Show, so it also fires when the window is closed
            // straight away.
            if (handlerClosedEvent != null) processHandler.Closed += handlerClosedEvent;
            processHandler.Owner = _owner;
            processHandler.Show();
        }

        #endregion

        /// <summary>
        /// Print commands pass selector index 1 and PDF commands pass 0; the packing list type
        /// picks the grouping and the flag picks whether options are shown.
        /// </summary>
        private void ExportPrintPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(1, PacklistType.GroupedBySubGroup, true);
        }

        private void PdfExportPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedBySubGroup, true);
        }

        private void PdfDirectMailExportPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same PDF export, sent as direct mail.
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedBySubGroup, true, ExportType.Mail_Direct);
        }

        private void PdfMapiExportPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same PDF export, sent through MAPI mail.
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedBySubGroup, true, ExportType.Mail_Mapi);
        }

        private void ExportPrintSummarizedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Summarized means grouped by article group rather than by sub group.
            PackingListExportPdfPrintExecuted(1, PacklistType.GroupedByArticleGroup, true);
        }

        private void PdfExportSummarizedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedByArticleGroup, true);
        }

        private void PdfDirectMailExportSummarizedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedByArticleGroup, true, ExportType.Mail_Direct);
        }

        private void PdfMapiExportSummarizedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedByArticleGroup, true, ExportType.Mail_Mapi);
        }

        private void ExportPrintGroupedBySubGroupAndTradePackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Groups by sub group and by trade together.
            PackingListExportPdfPrintExecuted(1, PacklistType.GroupedBySubGroupAndTrade, true);
        }

        private void PdfExportGroupedBySubGroupAndTradePackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedBySubGroupAndTrade, true);
        }

        private void PdfDirectMailExportGroupedBySubGroupAndTradePackingListExecuted(object sender,
            ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedBySubGroupAndTrade, true, ExportType.Mail_Direct);
        }

        private void PdfMapiExportGroupedBySubGroupAndTradePackingListExecuted(object sender,
            ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedBySubGroupAndTrade, true, ExportType.Mail_Mapi);
        }

        private void ExportPrintGroupedByTradePackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Groups by trade alone.
            PackingListExportPdfPrintExecuted(1, PacklistType.GroupedByTrade, true);
        }

        private void PdfExportGroupedByTradePackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedByTrade, true);
        }

        private void PdfDirectMailExportGroupedByTradePackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedByTrade, true, ExportType.Mail_Direct);
        }

        private void PdfMapiExportGroupedByTradePackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.GroupedByTrade, true, ExportType.Mail_Mapi);
        }


        #region UN-GROUPED SECTION
        #region Packing Lists


        private void CommandExportPdfNonGroupedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Regular is the ungrouped packing list.
            PackingListExportPdfPrintExecuted(0, PacklistType.Regular, true);
        }

        private void CommandExportPdfDirectMailNonGroupedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.Regular, true, ExportType.Mail_Direct);
        }

        private void CommandExportPdfMapiNonGroupedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(0, PacklistType.Regular, true, ExportType.Mail_Mapi);
        }


        private void CommandExportPrintNonGroupedPackingListExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PackingListExportPdfPrintExecuted(1, PacklistType.Regular, true);
        }

        private void CommandExportPrintNonGroupedPackingListShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The short variant prints without showing the options first.
            PackingListExportPdfPrintExecuted(1, PacklistType.Regular, false);
        }


        private void CommandExportPrintPackingListShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Short print of the list grouped by sub group, again skipping the options.
            PackingListExportPdfPrintExecuted(1, PacklistType.GroupedBySubGroup, false);
        }

        /// <summary>
        /// Every packing list command ends here with the selector index, the list type, the options
        /// flag, and an export type that defaults to Pdf.
        /// </summary>
        private void PackingListExportPdfPrintExecuted(int pdfPrintSelectorSelectedIndex,
            PacklistType packlistType, bool showOptions, ExportType type = ExportType.Pdf)
        {
            // Uses as rather than a cast, so a selection that is not a Process is handed on as
            // null instead of throwing.
            PackingListExportPdfPrintExecuted(_owner, _dataCollection,
                _selectedItem as IxriNo.DataWarehouse.Models.Storable.Process, pdfPrintSelectorSelectedIndex,
                packlistType, showOptions, type);
        }
        #endregion
        #endregion
    }
}
