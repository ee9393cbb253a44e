/*
 * Moves data between a Process and the tab controls of the ProcessHandler window, and sets which
 * of those controls can be edited. The RenderForm methods copy process values into the controls.
 * The Save methods read the controls back into the process and put changed objects on the store
 * queues. Several Save methods then call the matching RenderForm method so the control shows the
 * merged or normalized result. EnableReadOnlyForm locks or unlocks the whole form and then
 * re-enables certain fields depending on the process's archive state, export state and variation.
 * The methods share state through _process, _dataCollection, IsReadOnly, _positionsOnlyEditing and
 * _personToSaveNotices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Storable;
using Enum = IxriNo.DataWarehouse.Models.Enum;
using DataCollection = IxriNo.DataWarehouse.DataCollection;
using DateTime = System.DateTime;

namespace CyraRex.Handler
{
    /// <summary>
    /// ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window
    {
        #region Augmenting Form

        /// <summary>
        /// Sets up the SharePoint tab and the document directory control. The site, archive flag
        /// and document path are read from the _process field, while the login controller is stored
        /// on the process passed in.
        /// </summary>
        private void AugmentSharepoint(Process process)
        {
            ProcessHandlerSharepointUserControl.AugmentForm(_process, DirectoryDocumentsUserControl);
            // With no site entered, a prompt is shown and no login is attempted, so the directory
            // control is left without a SharePoint controller.
            if (String.IsNullOrEmpty(_process.SharepointSite) == true)
            {
                ProcessHandlerSharepointUserControl.TextBoxSharepointDiagnosis.Text = "Please enter a SharePoint site.";
                return;
            }

            // Archived processes skip the login, so the diagnosis box keeps whatever text
            // AugmentForm gave it.
            if (_process.IsArchived == false)
            {
                string sharepointLoginDiagnosis;
                // TryLogin returns the controller, which the null check below allows to be null,
                // and writes a readable result into the diagnosis text shown to the user.
                SharepointController sharepointController = new SharepointController(_dataCollection).TryLogin(_process.SharepointSite, out sharepointLoginDiagnosis);
                ProcessHandlerSharepointUserControl.TextBoxSharepointDiagnosis.Text = sharepointLoginDiagnosis;
                process.SharepointController = sharepointController;

                // The directory control gets the controller and the document settings only when
                // the process's SharePoint settings pass this check.
                if (SharepointController.CheckProcessSharepointSettings(_dataCollection, _process) == true)
                {
                    DirectoryDocumentsUserControl.SharepointController = sharepointController;

                    // A default SharePoint URL is built only when no path is stored yet and a
                    // controller exists, so an existing path is never overwritten here.
                    if (String.IsNullOrEmpty(_process.DirectoryDocumentPath) == true && sharepointController != null)
                    {
                        _process.DirectoryDocumentPath = sharepointController.BuildSharepointUrl(true);
                    }

                    DirectoryDocumentsUserControl.SelectedPath = _process.DirectoryDocumentPath;
                    DirectoryDocumentsUserControl.SourceDocuments = _process.Documents;
                    DirectoryDocumentsUserControl.Storable = _process;
                }
            }
        }

        #endregion

        #region Methods

        public bool Validate()
        {
            return false;
        }

        /// <summary>
        /// Locks or unlocks every tab control and button in one pass. The overrides below depend on
        /// the process, so they only apply once _process is set.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice banner appears only when the form is read-only and a message was given.
            // In every other case, including when the form is unlocked, the banner is collapsed.
            if (IsReadOnly == true && String.IsNullOrEmpty(readOnlyMessage) == false)
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // The general tab is switched first so that the field overrides below take effect over
            // whatever this call set.
            ProcessHandlerGeneralTabUserControl.EnableReadOnlyForm(isReadOnly);

            //In some cases certain Fields still need to be editable
            if (_process != null && _process.IsArchived == false)
            {
                // These fields are made editable for any value of isReadOnly, as long as the
                // process is not archived.
                ProcessHandlerGeneralTabUserControl.TextBoxCommentary.IsReadOnly = false;
                ProcessHandlerGeneralTabUserControl.TextBoxCommentary2.IsReadOnly = false;
                ProcessHandlerGeneralTabUserControl.TextBoxCommentary3.IsReadOnly = false;
            }

            // For cancelled incoming invoices and credit notes, the receipt date, receipt number
            // and receipt document buttons stay usable even when the form is read-only or the
            // process is archived.
            if (_process != null && _process.ProcessVariation.In(Enum.ProcessVariation.CancelledIncomingInvoice, Enum.ProcessVariation.CancelledIncomingCreditNote))
            {
                ProcessHandlerGeneralTabUserControl.DatePickerReceiptDate.IsEnabled = true;
                ProcessHandlerGeneralTabUserControl.TextBoxReceiptNumber.IsEnabled = true;
                ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.EnableButtons(true, true, true, true);
            }

            // Cancelled outgoing invoices and credit notes keep the receipt buttons and the date
            // editable only until the process has been exported.
            if (_process != null && _process.IsExported == false && _process.ProcessVariation.In(Enum.ProcessVariation.CancelledInvoice, Enum.ProcessVariation.CancelledCreditNote))
            {
                ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.EnableButtons(true, true, true, true);
                ProcessHandlerGeneralTabUserControl.DatePickerDate.IsEnabled = true;
            }

            ProcessHandlerEventTabUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerTimeTableTabUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerPositionsTabUserControl.EnableReadOnlyForm(isReadOnly);
            PositionCalculationUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessStatusUserControl.EnableReadOnlyForm(isReadOnly);
            ExpendituresUserControl.EnableReadOnlyForm(isReadOnly);
            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerSharepointUserControl.IsReadOnly = IsReadOnly;
            DirectoryDocumentsUserControl.IsReadOnly = IsReadOnly;
            ImageUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessTemplatesUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessUserUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessRequiredDocumentDefinitionGroupUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerExchangeRates.IsReadOnly = isReadOnly;
            ProcessHandlerTimeTrackingTabItemControl.GridTimeTracking.EnableReadOnlyForm(isReadOnly);

            ProcessHandlerTimeTrackingPresetsTabItemControl.EnableReadOnlyForm(isReadOnly);
            ReminderGridUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessTargetWarehousesUserControl.EnableReadOnlyForm(isReadOnly);
            PropertyValueUserControl.EnableReadOnlyForm(isReadOnly);

            // The notice grids and the reminder button are changed only for archived processes.
            // Otherwise they keep their current state.
            if (_process != null && _process.IsArchived)
            {
                NoticeUserControl.EnableReadOnlyForm(isReadOnly);
                NoticeUserControlPerson.EnableReadOnlyForm(isReadOnly);
                ButtonCreateReminder.IsEnabled = isReadOnly == false;
            }

            TrackingNumberUserControl.EnableReadOnlyForm(isReadOnly);
            // Each of these buttons is enabled exactly when the form is not read-only.
            CheckBoxBelvidorExport.IsEnabled = isReadOnly == false;
            CheckBoxExportLocked.IsEnabled = isReadOnly == false;
            ButtonOrderProposal.IsEnabled = isReadOnly == false;
            ButtonOrderProposalAll.IsEnabled = isReadOnly == false;
            ButtonConvertProcess.IsEnabled = isReadOnly == false;
            ProcessHandlerPaymentPlanTabUserControl.EnableReadOnlyForm(isReadOnly);
            CheckBoxLimitReleased.IsEnabled = isReadOnly == false;
            SaveButton.IsEnabled = isReadOnly == false;
            ApplyButton.IsEnabled = isReadOnly == false;
        }

        /// <summary>
        /// Restricts editing to positions. The flag is always set, but the form is locked only if
        /// it is currently editable. Example: on an editable form, the whole form is locked, the
        /// positions tab is reopened for editing, and that tab is selected if it is visible. On a
        /// form that is already read-only, only the flag changes.
        /// </summary>
        public void EnablePositionOnlyEditing()
        {
            _positionsOnlyEditing = true;

            if (IsReadOnly == false)
            {
                // This must run before the positions call. EnableReadOnlyForm(true) also locks the
                // positions tab, and the next line opens it again.
                EnableReadOnlyForm(true);
                ProcessHandlerPositionsTabUserControl.EnablePositionOnlyEditing();

                if (TabItemPositions.Visibility == Visibility.Visible)
                {
                    TabControl.SelectedItem = TabItemPositions;
                }
            }
        }

        #endregion

        #region Save Tracking

        /// <summary>
        /// Hands the process to the tracking control to write its identifiers; the result is always
        /// true.
        /// </summary>
        private Boolean SaveTrackingIdentifiers(Process process)
        {
            TrackingNumberUserControl.Save(process);
            return true;
        }

        #endregion

        #region Save Documents

        private void RenderFormDocuments(Process process)
        {
            DocumentUserControl.Documents = process.Documents;
        }

        /// <summary>
        /// The control's Save runs first so that its Documents and RemovedDocuments lists hold the
        /// final edits before they are copied onto the process.
        /// </summary>
        private Boolean SaveDocuments(Process process)
        {
            DocumentUserControl.Save();
            process.Documents = DocumentUserControl.Documents;
            process.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            return true;
        }

        #region Save Images

        private void RenderFormImages(Process process)
        {
            ImageUserControl.Images = process.Images;
        }

        /// <summary>
        /// Unlike documents, images are taken straight from the control without a Save call on it.
        /// </summary>
        private Boolean SaveImages(Process process)
        {
            process.Images = ImageUserControl.Images;
            process.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }

        #endregion

        #region Save Directory Documents

        private void RenderFormDirectoryDocuments(Process process)
        {
            DirectoryDocumentsUserControl.SelectedPath = process.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = process.Documents;
            DirectoryDocumentsUserControl.Storable = process;
        }

        /// <summary>
        /// Merges the directory control's documents into the process by Hashcode and recomputes the
        /// directory path. Nothing is removed from process.Documents here.
        /// </summary>
        private Boolean SaveDirectoryDocuments(Process process)
        {
            String processObjectFolderName = Process.GetFolderNameForProcess(_dataCollection, process);
            String processRootFolder = Process.GetRootFolderForType(_dataCollection, process);

            foreach (Document doc in DirectoryDocumentsUserControl.Documents)
            {
                // Documents are matched by Hashcode. Example: if the process holds A and B and the
                // control lists B and C, only C is added.
                if (process.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    process.Documents.Add(doc);
                }
            }

            // Removed documents are merged the same way, so a document already marked as removed
            // is not added twice.
            foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (process.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    process.RemovedDocuments.Add(doc);
                }
            }

            // The stored path is recomputed from the process folder name, the root folder for its
            // type, the path selected in the control and the previous path.
            process.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(
                _dataCollection,
                processObjectFolderName,
                processRootFolder,
                DirectoryDocumentsUserControl.SelectedPath,
                null,
                process.DirectoryDocumentPath);

            // Rendering again points the directory control at the recomputed path and the merged
            // document list.
            RenderFormDirectoryDocuments(process);

            return true;
        }

        #endregion

        #endregion

        #region Save Processes

        /// <summary>
        /// Collects the processes related to this one and shows them in the connected-process and
        /// history views. Related processes are those sharing its root hashcode plus those linked
        /// by revision or user connections. It also sets up the connected-orders tab.
        /// </summary>
        private void RenderFormProcesses(Process process)
        {
            if (String.IsNullOrEmpty(process.RootProcessHashcode) == false)
            {
                // Single quotes in the hashcode are doubled for the SQL literal. For example, a'b
                // becomes 'a''b'.
                _dataCollection.AppendProcesses(" RootProcessHashcode = '" + process.RootProcessHashcode.Replace("'", "''") + "'");
            }

            // Orders and inquiries label this tab with the confirmations text; all other
            // variations use the orders text.
            if (process.ProcessVariation == Enum.ProcessVariation.Order || process.ProcessVariation == Enum.ProcessVariation.Inquiry)
            {
                _controlTranslator.TranslateTabItem(TabItemConnectedOrders, "TabItemConnectedConfirmations");
            }
            else
            {
                _controlTranslator.TranslateTabItem(TabItemConnectedOrders, "TabItemConnectedOrders");
            }


            List<Process> processes;

            if (String.IsNullOrEmpty(process.RootProcessHashcode) == false)
            {
                int totalCount;
                // The return value and the count are not used. The list below is built from
                // _dataCollection.Processes.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, text: null, hideClosed: true, hideCancelled: false, hideExported: false,
                    onlyComing: false, agents: null, target: null, types: null, variations: null, reportType: null, startDate: null,
                    endDate: null, dateSearchMode: null, project: null, priority: null, sourceWarehouses: null,
                    targetWarehouses: null, productionType: null, processContainsArticleTypeStatus: null, clients: null, processStatus: null, processProbability: 0, processProjects: null,
                    customerName: null, customerGroup: null, assignment: null, rootProcessHashcodes: new List<string>() { process.RootProcessHashcode },
                    sourceProcessHashcodes: null, revisionBaseNames: null, limit: null, resultCount: out totalCount);
            }

            // When the root hashcode is empty, the empty-string check matches nothing, so the list
            // starts empty and only network neighbours are added.
            processes = _dataCollection.Processes.Where(p => string.IsNullOrEmpty(p.RootProcessHashcode) == false && p.RootProcessHashcode == process.RootProcessHashcode).ToList();

            ProcessNodeNetworkStorer networkStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
            // Both revision links and user-made links are loaded into the same network before
            // neighbours are read from it.
            networkStorer.Load(process, Enum.ProcessNodeConnectionType.Revision);
            networkStorer.Load(process, Enum.ProcessNodeConnectionType.ConnectedByUser);

            BasicNodeNetworkController<Process, ProcessNodeConnection> networkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

            // Connections are stored as node pairs, so both directions are checked. The node on
            // the other side of each edge that touches this process is added, and edges whose
            // other side is null are skipped.
            processes.AddUniqueRange(networkStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node1 == process && nc.Node2 != null).Select(nc => nc.Node2).ToList());
            processes.AddUniqueRange(networkStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node2 == process && nc.Node1 != null).Select(nc => nc.Node1).ToList());

            ConnectedProcessesUserControl.DisplayProcesses(processes);
            LinkedProcessesHistoryTabUserControl.Augment(processes);

            // Only confirmations, offers, orders and inquiries fill the connected-orders tab and
            // register restriction checks on it. For all other variations the tab is hidden.
            if (process.ProcessVariation == Enum.ProcessVariation.Confirmation || process.ProcessVariation == Enum.ProcessVariation.Offer || process.ProcessVariation == Enum.ProcessVariation.Order || process.ProcessVariation == Enum.ProcessVariation.Inquiry)
            {
                ConnectedOrdersTabUserControl.AugmentForm(process);
                RestrictionController.EnableRestrictionChecks(TabItemConnectedOrders, Enum.OwnerType.Process, "TabItemConnectedOrders");
            }
            else
            {
                TabItemConnectedOrders.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Save expenditures

        /// <summary>
        /// Loads the cost figures, currency, expenditures, kickback partners and alternative
        /// invoice recipient into the expenditures control.
        /// </summary>
        private void RenderFormExpenditures(Process process)
        {
            ExpendituresUserControl.ProcessHashcode = process.Hashcode;
            ExpendituresUserControl.Turnover = process.SubtotalDiscountedPrecalculated;
            ExpendituresUserControl.CalculatedCosts = process.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated;
            // Ordered costs are summed over all positions, giving 0 when the process has none.
            ExpendituresUserControl.OrderedCosts = process.Positions.Sum(p => p.ConnectedOrderCostNormalized);
            ExpendituresUserControl.Costs = process.TotalPurchasingPriceNormalizedNetPrecalculated;
            ExpendituresUserControl.Currency = process.Currency;
            ExpendituresUserControl.Expenditures = process.Expenditures;
            ExpendituresUserControl.SetKickbackPartner(process.KickbackReceiver);
            ExpendituresUserControl.SetKickback2Partner(process.KickbackReceiver2);
            ExpendituresUserControl.ProcessKickbackProfitShareResults = process.ProcessKickbackProfitShareResults;
            ExpendituresUserControl.AlternativeInvoiceRecipient = process.AlternativeInvoiceRecipient;
        }

        #endregion

        #region Save notices

        /// <summary>
        /// Shows the process notices and, when the process has a person, that person's notices as
        /// well. The person is looked up by its source hashcode and loaded with only its definition
        /// before its notices are read.
        /// </summary>
        private void RenderFormNotices(Process process)
        {
            NoticeUserControl.Notices = process.Notices;
            NoticeUserControl.RefreshDataGrid();

            if (process.Person != null)
            {
                Person person = _dataCollection.GetPerson(process.Person.SourceHashcode, true);

                if (person != null)
                {
                    person.Load(definition: true, documents: false, images: false, notices: false, propertyValues: false);
                    NoticeUserControlPerson.Notices = person.Notices;
                    NoticeUserControlPerson.RefreshDataGrid();
                }
            }
        }

        /// <summary>
        /// Copies the notice edits back, registering each process notice with the data collection.
        /// The person's notices are stored only when the person grid holds notices or has removals.
        /// </summary>
        private Boolean SaveNotices(Process process)
        {
            process.Notices = NoticeUserControl.Notices;
            process.Notices.ForEach(n => _dataCollection.AddUnique(n));
            process.RemovedNotices = NoticeUserControl.RemovedNotices;

            if (process.Person != null)
            {
                Person person = _dataCollection.GetPerson(process.Person.SourceHashcode, true);

                if (person != null)
                {
                    // RemovedNotices is checked for null before its count is read, while Notices
                    // is read directly.
                    if ((NoticeUserControlPerson.Notices.Count > 0) || (NoticeUserControlPerson.RemovedNotices != null && NoticeUserControlPerson.RemovedNotices.Count > 0))
                    {
                        person.Notices = NoticeUserControlPerson.Notices;
                        person.RemovedNotices = NoticeUserControlPerson.RemovedNotices;
                        person.HasChanged = true;
                        // The person is kept in _personToSaveNotices as well as passed to the
                        // storing processor.
                        _personToSaveNotices = person;
                        StoringProcessor.HandleStorable(person);
                    }
                }
            }

            return true;
        }

        #endregion

        #region Save Expenditures

        /// <summary>
        /// Every expenditure in the control is linked to the process and queued for storing.
        /// Removed ones are flagged deleted, queued and taken off the process, so a deletion is
        /// stored rather than just dropped.
        /// </summary>
        private Boolean SaveExpenditures(Process process)
        {
            #region Expenditures

            foreach (Expenditure expenditure in ExpendituresUserControl.Expenditures)
            {
                expenditure.Process = process;
                _dataCollection.Storables.Enqueue(expenditure);

                process.Expenditures.AddUnique(expenditure);
            }

            foreach (Expenditure expenditure in ExpendituresUserControl.RemovedExpenditures)
            {
                expenditure.IsDeleted = true;
                _dataCollection.Storables.Enqueue(expenditure);

                process.Expenditures.Remove(expenditure);
            }

            #endregion

            process.KickbackReceiver = ExpendituresUserControl.SelectedKickbackPartner;
            process.KickbackReceiver2 = ExpendituresUserControl.SelectedKickback2Partner;

            process.ProcessKickbackProfitShareResults = ExpendituresUserControl.ProcessKickbackProfitShareResults;

            // The recipient is set through the process method and then read back into the control,
            // so the control shows the value as the process holds it.
            process.SetAlternativeInvoiceRecipient(ExpendituresUserControl.AlternativeInvoiceRecipient);

            ExpendituresUserControl.AlternativeInvoiceRecipient = process.AlternativeInvoiceRecipient;

            // A removed recipient is flagged deleted, stored, dropped from the data collection and
            // then cleared, so a later save does not handle it again.
            if (ExpendituresUserControl.RemovedAlternativeInvoiceRecipient != null)
            {
                ExpendituresUserControl.RemovedAlternativeInvoiceRecipient.IsDeleted = true;
                StoringProcessor.HandleStorable(ExpendituresUserControl.RemovedAlternativeInvoiceRecipient);

                _dataCollection.Remove(ExpendituresUserControl.RemovedAlternativeInvoiceRecipient);
                ExpendituresUserControl.RemovedAlternativeInvoiceRecipient = null;
            }

            // Rendering again refreshes the control's totals and lists from the saved process.
            RenderFormExpenditures(process);

            return true;
        }

        #endregion

        #region Save PaymentPlan

        /// <summary>
        /// Only confirmations have a payment plan to save. For every other variation, this returns
        /// true without touching the tab.
        /// </summary>
        private bool SavePaymentPlan(Process process)
        {
            if (process.ProcessVariation == Enum.ProcessVariation.Confirmation)
            {
                ProcessHandlerPaymentPlanTabUserControl.Save(ref process);
            }

            return true;
        }
        #endregion

        #region Save Template

        /// <summary>
        /// This passes on the control's result and is the only save step in this group that can
        /// report false.
        /// </summary>
        private Boolean SaveProcessTemplates(Process process)
        {
            return ProcessTemplatesUserControl.Save();
        }

        #endregion

        #region Save User

        /// <summary>
        /// The control's Save runs before CurrentStorable is read, so the process gets the user as
        /// saved.
        /// </summary>
        private Boolean SaveProcessUser(Process process)
        {
            ProcessUserUserControl.Save();

            process.ProcessUser = ProcessUserUserControl.CurrentStorable;
            return true;
        }

        #endregion

        #region Save Warehouses

        private Boolean SaveProcessWarehouses(Process process)
        {
            ProcessTargetWarehousesUserControl.Save();
            return true;
        }

        #endregion

        #region Save ProcessRequiredDocumentDefinitionGroup

        private Boolean SaveProcessRequiredDocumentDefinitionGroups(Process process)
        {
            ProcessRequiredDocumentDefinitionGroupUserControl.Save();
            return true;
        }

        #endregion

        #region DateTime stuff

        /// <summary>
        /// Forwards a changed date to the positions tab and the calculation control. Any exception
        /// is logged against CurrentStorable instead of being passed to the caller.
        /// </summary>
        private void OnDateTimeChanged(object sender, DateTime? dateTime)
        {
            try
            {
                ProcessHandlerPositionsTabUserControl.CurrentDate = dateTime;
                PositionCalculationUserControl.CurrentDate = dateTime;
            }
            catch (Exception e)
            {
                e.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Edits and selection changes go through the same CustomerChanged routine and differ only
        /// in the selectionChanged flag.
        /// </summary>
        private void OnCustomerEdited(object sender, Person person)
        {
            CustomerChanged(sender: sender, person: person, selectionChanged: false);
        }

        private void OnCustomerChanged(object sender, Person person)
        {
            CustomerChanged(sender: sender, person: person, selectionChanged: true);
        }

        #endregion
    }
}
