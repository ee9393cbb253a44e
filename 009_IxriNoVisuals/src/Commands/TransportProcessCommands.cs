/*
 * Provides the WPF commands for transport processes and for receiving orders. Each command is a
 * static RoutedCommand paired with a CommandBinding. Its CanExecute handler checks the selection
 * passed as the command parameter and the current user's rights. Its Executed handler opens a
 * dialog, or changes and stores the selected objects, and then notifies the sender if it
 * implements ICommandPostProcessor. Shipping turns each packed transport package into a delivery
 * note and a proforma invoice that match the package's contents exactly. Receiving an order pickup
 * converts the order into a receipt note, forces the matching transport process to packed and then
 * ships it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
namespace IxriNo.Visuals.Commands
{
    /// <summary>
    /// All members are static, so every window that binds these commands shares the same commands
    /// and the same LastKnown field.
    /// </summary>
    public class TransportProcessCommands: BaseCommands
    {
        #region Wizard
        #region Feature Classifier
        public static RoutedCommand Wizard = new RoutedCommand();
        /// <summary>
        /// The binding ties the command to its Executed and CanExecute handlers; any element that
        /// adds it to its CommandBindings handles the command this way.
        /// </summary>
        public static CommandBinding WizardBinding = new CommandBinding(Wizard, Wizard_Executed, Wizard_CanExecute);

        #endregion
        private static void Wizard_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Ignores the selection entirely: the wizard is enabled whenever the user holds the
            // CREATE right on transport processes, even with nothing selected.
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), "CREATE");
        }


        private static void Wizard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The selection is enumerated several times below (loop, Count, SelectMany), so each
            // of those passes reads the parameter's data again.
            var data = GetData<TransportProcess>(e.Parameter);
            var handler = Di.Get<IWizardHandler<TransportProcess>>();
            foreach (var d in data)
            {
                // Each selected transport process and every one of its shipments is loaded before
                // the handler sees them, so the processes read at the SetSource call come from
                // loaded objects.
                DataCollection.CurrentInstance.GenericStorableController.Load(d);
                d.Shipments.ForEach(shipment => DataCollection.CurrentInstance.GenericStorableController.Load(shipment));
            }
            // With transport processes selected, the wizard's source is all their processes
            // combined; for example, two transport processes holding 2 and 3 processes give 5
            // source entries, and SelectMany keeps any process that appears in both.
            if (data.Count()>0 && handler is ISourceObjects<Process>)
            {
                (handler as ISourceObjects<Process>).SetSource(data.SelectMany(tp => tp.Processes)); //set selection because if no process positions are selected, we can't get selected articles from positions
            }
            else if (data.Count() == 0 && handler is ISourceObjects<Process>)
            {
                // Fallback for when the parameter holds no transport processes: the selected
                // processes themselves become the source, and an empty selection leaves the
                // handler's source untouched.
                var processes = GetData<Process>(e.Parameter);
                if (processes.Any())
                {
                    (handler as ISourceObjects<Process>).SetSource(processes);
                }
            }
            // The owner is set before the modal ShowDialog call, which blocks until the wizard
            // closes.
            handler.Owner = GetOwner(sender);
            handler.ShowDialog();

            // Runs only after the dialog has closed, so the sender is notified once the user has
            // finished.
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Wizard, e);
            }
        }
        #endregion

        #region Create
        public static RoutedCommand Create = new RoutedCommand();
        public static CommandBinding CreateBinding = new CommandBinding(Create, Create_Executed, Create_CanExecute);
        private static void Create_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as the wizard: only the CREATE right counts and the selection is not
            // consulted.
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), "CREATE");
        }
        private static void Create_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The handler is shown without AugmentForm, unlike Edit, so it opens without an
            // existing transport process.
            var handler = Di.Get<IStorableHandler<TransportProcess>>();
            handler.Owner = GetOwner(sender);
            handler.ShowDialog();
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Create, e);
            }
        }
        #endregion
        #region Edit
        public static RoutedCommand Edit = new RoutedCommand();
        public static CommandBinding EditBinding = new CommandBinding(Edit, Edit_Executed, Edit_CanExecute);
        private static void Edit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<TransportProcess>(e.Parameter);
            // Needs at least one selected transport process plus the EDIT right.
            e.CanExecute = data.Any() && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), "EDIT");
        }
        private static void Edit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the first selected transport process is edited; any further selection is
            // ignored.
            var d = GetData<TransportProcess>(e.Parameter).FirstOrDefault();
            // The transport process and all its shipments are loaded before AugmentForm so that
            // the form is filled from loaded data.
            DataCollection.CurrentInstance.GenericStorableController.Load(d);
            d.Shipments.ForEach(shipment => DataCollection.CurrentInstance.GenericStorableController.Load(shipment));
            var handler = Di.Get<IStorableHandler<TransportProcess>>();
            handler.Owner = GetOwner(sender);
            handler.AugmentForm(d);
            handler.ShowDialog();
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Edit, e);
            }
        }

        #endregion
        #region Ship
        public static RoutedCommand Ship = new RoutedCommand();
        public static CommandBinding ShipBinding = new CommandBinding(Ship, Ship_Executed, Ship_CanExecute);
        private static void Ship_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<TransportProcess>(e.Parameter);
            // Shipping is governed by the EDIT right, not by a separate shipping right.
            e.CanExecute = data.Any() && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), "EDIT");
        }
        private static void Ship_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var owner = GetOwner(sender);
            // Only the first selected transport process is shipped.
            ShipTransportProcess(owner, DataCollection.CurrentInstance, GetData<TransportProcess>(e.Parameter).FirstOrDefault());
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Ship, e);
            }
        }

        /// <summary>
        /// Public so the pickup flow in this class can reuse it. For every non-anonymous shipment
        /// it checks the packages, creates a delivery note and a proforma invoice per package from
        /// the package's source process, stores them with the package and shipment, and finally
        /// shows all created documents in one result dialog.
        /// </summary>
        public static void ShipTransportProcess(Window owner, DataCollection dataCollection, TransportProcess process)
        {
            // Despite its name, this list collects both the delivery notes and the proforma
            // invoices, two entries per shipped package.
            List<Process> newDeliveryNotes = new List<Process>();
            // Anonymous shipments are skipped completely: they are not validated, converted or set
            // to Shipped.
            var shipmentsToProcess = process.Shipments.Where(s => !(s.IsAnonymous));
            foreach (var shipment in shipmentsToProcess)
            {
                // The shipment's warehouse person list is emptied before its packages are
                // examined; this happens even when a check below then aborts.
                shipment.WarehousePersonUser.Clear();
                // Only non-anonymous packages that have at least one position take part; empty
                // packages are neither checked nor shipped.
                var packagesToShip = shipment.TransportPackages.Where(tp => !(tp.IsAnonymous) && tp.Positions.Count > 0);
                // Aborts if any position's charged amount disagrees with what was picked for it. A
                // mass article without serials compares with the sum of its storage place
                // quantities, one with serials with its serial count, and an instance article with
                // its article count. For example, ChargedAmount 5 against storage places of 3 and
                // 1 (sum 4) fails. Positions without an ArticleSummary, or of another management
                // type, always pass.
                if (packagesToShip.SelectMany(tp => tp.Positions).Any(tpos => tpos.ArticleSummary != null && ((tpos.ArticleSummary.ManagementType == ArticleManagementType.MassArticle && !tpos.ArticleSummary.UseSerials && tpos.ChargedAmount != tpos.StoragePlaces.Sum(sp => sp.Quantity))
                || (tpos.ArticleSummary.ManagementType == ArticleManagementType.MassArticle && tpos.ArticleSummary.UseSerials && tpos.ChargedAmount != tpos.Serials.Count)
                || (tpos.ArticleSummary.ManagementType == ArticleManagementType.Instance && tpos.ChargedAmount != tpos.Articles.Count))))
                {
                    PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePackagesWrongChargedAmount"), dataCollection.Configuration.TranslationCollection.GetTranslation("Info"));
                    // Returning leaves the whole method, not just this shipment: shipments handled
                    // in earlier iterations stay stored, while the AddUniqueRange, grid refresh
                    // and result dialog at the end are skipped.
                    return;
                }
                else if (packagesToShip.Count() == 0 || packagesToShip.Any(tp => tp.Status != TransportPackageStatus.Packed))
                {
                    // Also aborts when no package qualifies or any qualifying package is not in
                    // Packed status; one unpacked package blocks the whole shipment.
                    PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoShippablePackages"), dataCollection.Configuration.TranslationCollection.GetTranslation("Info"));
                    return;
                }
                // Each qualifying package yields its own delivery note and proforma invoice, both
                // built from the package's source process.
                foreach (var package in packagesToShip)
                {
                    var processToExtract = package.SourceProcess;
                    //augment source positions for processes from other installations which where connected by transport shipment, these process data are not avaible if processes are not been shared by transport shipment so they won't be loaded
                    if (!processToExtract.PositionsLoaded)
                    {
                        // Positions of a source process that are not loaded yet are loaded and
                        // augmented first, because the conversion below reads them.
                        processToExtract.Load();
                        processToExtract.AugmentAll(dataCollection, null);
                    }
                    // Filled by PrepareDeliveryStatusHelper below, then stored together with the
                    // new documents for this package.
                    var oldStorables = new List<IStorableBase>();
                    // Converts the source process into a delivery note. ErrorLevel.Exception and
                    // First() mean that a failed conversion or an empty result set throws instead
                    // of yielding null.
                    var newDeliveryNote = ControllerActionExecuter.Execute<CreateProcessConversionTargetAction, Process>(new List<Process>() {  processToExtract}, a => { a.DataCollection = dataCollection; a.TargetVariation = ProcessVariation.DeliveryNote; },ExecutionBehaviour.Default,ErrorLevel.Exception).ResultSet.First();
                    // The note carries the package identifier as its event name and takes the
                    // shipment's address and person data rather than those of the source process.
                    newDeliveryNote.EventName = package.Identifier;
                    AddressController.TransferAddress(shipment, newDeliveryNote.Person);
                    AddressController.TransferPersonDataToProcess(shipment, newDeliveryNote);
                    // Links the note back to the package by hash code; the proforma invoice gets
                    // the same link below.
                    newDeliveryNote.ParentTransportPackageHashcode = package.Hashcode;
                    // Builds one status helper per deliverable source position of the new note;
                    // the loop below overwrites their selections so that they match exactly what
                    // the package contains.
                    var statuses = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(dataCollection, newDeliveryNote, true, true, false, true, true);
                    foreach (var articleStatus in statuses)
                    {
                        // Package positions are matched to status helpers by source position hash
                        // code; the first match wins.
                        var position = package.Positions.FirstOrDefault(pos => pos.SourcePositionHashcode == articleStatus.SourcePositionHashcode);
                        if (position == null)
                        {
                            // A source position that is not in this package must not be delivered
                            // by this note, so its wanted quantity and every storage place amount
                            // are zeroed and made unselectable.
                            articleStatus.WantedQuantity = 0;
                            foreach (var helper in articleStatus.WarehouseStoragePlaceArticles)
                            {
                                helper.Amount = 0;
                                helper.IsSelectable = false;
                            }
                            continue;
                        }
                        // Serial mass articles: a serial is selected exactly when the package
                        // position lists it. For example, selectors S1, S2 and S3 against position
                        // serials {S1, S3} give a storage place quantity of 2.
                        if (articleStatus.Summary.ManagementType == ArticleManagementType.MassArticle && articleStatus.Summary.UseSerials)
                        {
                            foreach (var wh in articleStatus.WarehouseStoragePlaceArticles)
                            {
                                foreach (var serialSelector in wh.SerialSelectors)
                                {
                                    if (position.Serials.Contains(serialSelector.Content))
                                    {
                                        serialSelector.IsSelected = true;
                                    }
                                    else
                                    {
                                        serialSelector.IsSelected = false;
                                    }
                                }
                                // The storage place quantity is derived from the selected serials,
                                // and the helper total at the next step is the sum over its
                                // storage places.
                                wh.SelectedQuantity = wh.SerialSelectors.Count(s => s.IsSelected);
                            }
                            articleStatus.SelectedQuantity = articleStatus.WarehouseStoragePlaceArticles.Sum(wh => wh.SelectedQuantity);
                        }
                        else if (articleStatus.Summary.ManagementType == ArticleManagementType.MassArticle && !articleStatus.Summary.UseSerials)
                        {
                            foreach (var wh in articleStatus.WarehouseStoragePlaceArticles)
                            {
                                // Sums the package position's storage place entries that point at
                                // this storage place article. For example, entries of 2 and 3 give
                                // 5, while a storage place with no entries gives 0.
                                var am = position.StoragePlaces.Where(sp => sp.WarehouseStoragePlaceArticleHashcode == wh.OriginalHashcode).Sum(sp => sp.Quantity);
                                // A total that is zero or negative becomes 0, so only positive
                                // picked amounts carry over.
                                if (am > 0)
                                {
                                    wh.SelectedQuantity = am;
                                }
                                else
                                {
                                    wh.SelectedQuantity = 0;
                                }
                            }
                            articleStatus.SelectedQuantity = articleStatus.WarehouseStoragePlaceArticles.Sum(wspa => wspa.SelectedQuantity);
                        }
                        else if (articleStatus.Summary.ManagementType == ArticleManagementType.Instance)
                        {
                            foreach (var whArticle in articleStatus.WarehouseStoragePlaceArticles)
                            {
                                // An article instance is selected when the package position holds
                                // it; each selected instance counts as exactly one unit.
                                if (position.Articles.Contains(whArticle.ArticleInstance))
                                {
                                    whArticle.IsSelected = true;
                                    whArticle.SelectedQuantity = 1;
                                }
                                else
                                {
                                    whArticle.IsSelected = false;
                                    whArticle.SelectedQuantity = 0;
                                }

                            }
                            // The helper total is the number of selected instances, not a sum of
                            // quantities.
                            articleStatus.SelectedQuantity = articleStatus.WarehouseStoragePlaceArticles.Count(wspa => wspa.IsSelected);
                        }
                        else if (articleStatus.Summary.ManagementType == ArticleManagementType.NoManagement)
                        {
                            // Unmanaged articles have no storage places to pick from, so the
                            // charged amount is taken over directly as an int.
                            articleStatus.SelectedQuantity = (int)position.ChargedAmount;
                        }
                    }
                    // Runs after every helper has been adjusted, so container, positions, delivery
                    // statuses and serial filtering all work from the package's exact selections.
                    // Empty positions are removed between the position preparation and the serial
                    // filtering.
                    ArticleDeliveryContainerController.PrepareContainer(dataCollection, statuses, newDeliveryNote, processToExtract);
                    ArticleDeliveryController.PreparePositionsFromStatusHelper(dataCollection, statuses, newDeliveryNote, processToExtract.ToList());
                    ArticleDeliveryController.PrepareDeliveryStatusHelper(dataCollection, newDeliveryNote, statuses, oldStorables);
                    ArticleDeliveryPositionController.RemoveEmptyPositions(newDeliveryNote);
                    SerialDeliveryController.FilterSelectedSerialsInPositions(dataCollection, newDeliveryNote, statuses, SerialDeliveryStatusHelper.ActionType.Delivered);
                    // The identifier is reserved from the number range chosen by client, process
                    // type and variation of the new note, which are set by this point.
                    var gNr = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, newDeliveryNote.Client, newDeliveryNote.ProcessType, newDeliveryNote.ProcessVariation);
                    newDeliveryNote.Identifier = gNr.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(newDeliveryNote));
                    // A second, independent conversion of the same source process, this time into
                    // a proforma invoice; its positions are then aligned to the delivery note.
                    var newPdfInvoice = ControllerActionExecuter.Execute<CreateProcessConversionTargetAction, Process>(new List<Process>() { processToExtract }, a => { a.DataCollection = dataCollection; a.TargetVariation = ProcessVariation.ProformaInvoice; }, ExecutionBehaviour.Default, ErrorLevel.Exception).ResultSet.First();
                    newPdfInvoice.EventName = package.Identifier;
                    // Each invoice position is reset and then mirrors the matching delivery note
                    // position by source position hash code: it takes the same charged amount,
                    // copies of the non-null articles with their quantities, and the same serials.
                    // Positions without a match get a charged amount of 0.
                    foreach (var position in newPdfInvoice.Positions)
                    {
                        position.Articles.Clear();
                        position.Serials.Clear();
                        var newDeliveryNotePosition = newDeliveryNote.Positions.FirstOrDefault(pos => pos.SourcePositionHashcode == position.SourcePositionHashcode);
                        if (newDeliveryNotePosition != null)
                        {
                            position.ChargedAmount = newDeliveryNotePosition.ChargedAmount;
                            position.Articles.AddRange(newDeliveryNotePosition.Articles.Where(pa => pa != null).Select(pa => new PositionArticle(pa.Article) { Quantity = pa.Quantity }));
                            position.Serials.AddRange(newDeliveryNotePosition.Serials);
                        }
                        else
                        {
                            position.ChargedAmount = 0;
                        }
                    }
                    // Called after the alignment, so invoice positions with no delivery note
                    // counterpart are already at zero when it runs.
                    ArticleDeliveryPositionController.RemoveEmptyPositions(newPdfInvoice);
                    // Uses the same package link as the delivery note, and the invoice number
                    // comes from its own number range for the proforma variation.
                    newPdfInvoice.ParentTransportPackageHashcode = package.Hashcode;
                    var genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, newPdfInvoice.Client, newPdfInvoice.ProcessType, newPdfInvoice.ProcessVariation);
                    newPdfInvoice.Identifier = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(newPdfInvoice));
                    package.Status = TransportPackageStatus.Shipping;
                    // The package is stored after its status has changed to Shipping, and
                    // oldStorables are stored last, after both new documents.
                    StoringProcessor.HandleStorable(newDeliveryNote);
                    StoringProcessor.HandleStorable(newPdfInvoice);
                    StoringProcessor.HandleStorable(package);
                    StoringProcessor.HandleStorable(oldStorables);
                    // Both documents are collected for the process list and the result dialog at
                    // the end.
                    newDeliveryNotes.Add(newDeliveryNote);
                    newDeliveryNotes.Add(newPdfInvoice);
                }
                // Reached only when every package of this shipment was processed; the shipment is
                // then marked Shipped and stored.
                shipment.Status = TransportShipmentStatus.Shipped;
                StoringProcessor.HandleStorable(shipment);

            }
            // New documents join the in-memory process list; AddUniqueRange is used so that
            // entries already present are not added again, and the process grid is refreshed
            // afterwards.
            dataCollection.Processes.AddUniqueRange(newDeliveryNotes);
            Di.Get<ITabManager>().RefreshDataGrid("Process");
            // Shows all created delivery notes and invoices from every shipment in one modal
            // dialog, which is shown even when nothing was created.
            OrderOptimizationResultHandler handler = new OrderOptimizationResultHandler(dataCollection, Di.Get<ITabManager>());
            handler.AugmentForm(null, newDeliveryNotes);
            handler.Owner = owner;
            handler.ShowDialog();
        }

        #endregion
        #region Delete
        public static RoutedCommand Delete = new RoutedCommand();
        public static CommandBinding DeleteBinding = new CommandBinding(Delete, Delete_Executed, Delete_CanExecute);
        private static void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<TransportProcess>(e.Parameter);
            // Needs at least one selected transport process plus the DELETE right.
            e.CanExecute = data.Any() && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), "DELETE");
        }
        private static void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The confirmation is asked before the selection is read; any result other than OK
            // deletes nothing.
            var messageBoxResult = PopupControls.DialogueDeleteObject(GetOwner(sender), DataCollection.CurrentInstance.Configuration, (OwnerType.TransportProcess).DisplayName);
            var data = GetData<TransportProcess>(e.Parameter);
            if (messageBoxResult == MessageBoxResult.OK)
            {
                foreach (var d in data)
                {
                    // Only transport processes still in the current collection are deleted, so an
                    // item that was already removed is skipped and gets no second history entry.
                    if (DataCollection.CurrentInstance.TransportProcesses.Contains(d))
                    {
                        // The history entry is created before removal, while the transport process
                        // is still in the collection.
                        HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance, HistoryParticipatorType.TransportProcess, d);
                        DataCollection.CurrentInstance.TransportProcesses.Remove(d);
                        // A soft delete: the object is flagged as deleted and stored, not erased.
                        d.IsDeleted = true;
                        StoringProcessor.HandleStorable(d);
                    }
                }
            }
            // The post processor is notified whether or not the user confirmed.
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Delete, e);
            }
        }
        #endregion
        #region Copy
        public static RoutedCommand Copy = new RoutedCommand();
        public static CommandBinding CopyBinding = new CommandBinding(Copy, Copy_Executed, Copy_CanExecute);
        private static void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<TransportProcess>(e.Parameter);
            // Copying counts as creating, so it needs the CREATE right plus a selection.
            e.CanExecute = data.Any() && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), ("CREATE"));
        }
        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TransportProcessCopySelectionHandler selectionHandler = new TransportProcessCopySelectionHandler() { Owner = GetOwner(sender) };
            // Initialize runs before AugmentForm, and only the first selected transport process is
            // passed in as the copy template.
            selectionHandler.Initialize(DataCollection.CurrentInstance);
            selectionHandler.AugmentForm(GetData<TransportProcess>(e.Parameter).FirstOrDefault());
            selectionHandler.ShowDialog();
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Copy, e);
            }
        }

        #endregion
        #region FastReceiptNote
        public static RoutedCommand FastReceiptNote = new RoutedCommand();
        public static CommandBinding FastReceiptNoteBinding = new CommandBinding(FastReceiptNote, FastReceiptNote_Executed, FastReceiptNote_CanExecute);
        private static void FastReceiptNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled: no selection and no user right is checked for this command.
            e.CanExecute = true;
        }

        private static void FastReceiptNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var fastProcessHandler = Di.Get<IFastReceiptNoteHandler>();
            fastProcessHandler.Owner = GetOwner(sender);
            fastProcessHandler.ShowDialog();
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(FastReceiptNote, e);
            }
        }
        #endregion

        #region ExportExcel
        public static RoutedCommand ExportExcel = new RoutedCommand();
        public static CommandBinding ExportExcelBinding = new CommandBinding(ExportExcel, ExportExcel_Executed, ExportExcel_CanExecute);
        private static void ExportExcel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var transportProcesses = GetData<TransportProcess>(e.Parameter);
            // Export is offered only when exactly one transport process is selected.
            e.CanExecute = transportProcesses.Count() == 1;
        }
        /// <summary>
        /// Opens one export dialog per shipment that has positions, in either Excel or CSV mode,
        /// with all positions of all its packages as rows.
        /// </summary>
        private static void ExportExecuted(Window owner, TransportProcess transportProcess, bool isExcelMode)
        {
            foreach (var shipment in transportProcess.Shipments)
            {
                var exportableItems = new List<IExportable>();
                foreach (var package in shipment.TransportPackages)
                {
                    foreach (var position in package.Positions)
                    {
                        // Each position gets a back reference to its package before export, which
                        // lets the exported rows reach package data.
                        position.TransportPackage = package;
                        exportableItems.Add(position);
                    }
                }
                // Shipments without any positions produce no dialog.
                if (exportableItems.Count == 0)
                {
                    continue;
                }
                ExportIncPositionsHandler exportHandler = new ExportIncPositionsHandler();
                if (isExcelMode)
                {
                    exportHandler.InitializeExcelMode(DataCollection.CurrentInstance, exportableItems, null, null, true, false);
                }
                else
                {
                    exportHandler.InitializeCsvMode(DataCollection.CurrentInstance, exportableItems, null, null, true, false);
                }
                exportHandler.Owner = owner;
                // The file name is derived from the first position alone. A Position is built with
                // its source position hash code and loaded, and its ProcessHashcode then selects
                // the source process whose export settings give the path.
                var pos = (TransportPosition)exportableItems[0];

                Position position1 = new Position { Hashcode = pos.SourcePositionHashcode };
                position1.Load();
                var process = DataCollection.CurrentInstance.Processes[position1.ProcessHashcode];
                var fileExportSettings = FileExportSettings.GetFileExportSettingsForType(DataCollection.CurrentInstance, exportableItems[0]);
                var path = FileExportSettings.GetFilePathForExportable(DataCollection.CurrentInstance, process, fileExportSettings, false, out _);
                exportHandler.FileName = path;


                exportHandler.ShowDialog();
            }
        }
        private static void ExportExcel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // CanExecute guarantees exactly one transport process here when the command is routed
            // normally, so FirstOrDefault returns it.
            ExportExecuted(GetOwner(sender), GetData<TransportProcess>(e.Parameter).FirstOrDefault(), true);
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(ExportExcel, e);
            }
        }
        #endregion
        #region ExportCsv
        public static RoutedCommand ExportCsv = new RoutedCommand();
        public static CommandBinding ExportCsvBinding = new CommandBinding(ExportCsv, ExportCsv_Executed, ExportCsv_CanExecute);
        private static void ExportCsv_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var transportProcesses = GetData<TransportProcess>(e.Parameter);
            e.CanExecute = transportProcesses.Count() == 1;
        }
        private static void ExportCsv_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ExportExecuted(GetOwner(sender), GetData<TransportProcess>(e.Parameter).FirstOrDefault(), false);
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(ExportCsv, e);
            }
        }
        #endregion
        #region Archive
        public static RoutedCommand Archive = new RoutedCommand();
        public static CommandBinding ArchiveBinding = new CommandBinding(Archive, Archive_Executed, Archive_CanExecute);
        private static void Archive_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var transportprocesses = GetData<TransportProcess>(e.Parameter);
            // Needs at least one selection, all of it unarchived, plus the EDIT right; a mix of
            // archived and unarchived items disables both Archive and Unarchive.
            e.CanExecute = transportprocesses.Any() && transportprocesses.All(p => !(p.IsArchived)) && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), ("EDIT"));
        }
        private static void Archive_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var transportProcesses = GetData<TransportProcess>(e.Parameter);
            foreach (var p in transportProcesses)
            {
                p.IsArchived = true;
                // Each transport process is stored immediately after it is flagged.
                StoringProcessor.HandleStorable(p);
            }
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Archive, e);
            }
        }
        #endregion

        #region Unarchive
        public static RoutedCommand Unarchive = new RoutedCommand();
        public static CommandBinding UnarchiveBinding = new CommandBinding(Unarchive, Unarchive_Executed, Unarchive_CanExecute);
        private static void Unarchive_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var transportProcesses = GetData<TransportProcess>(e.Parameter);
            // The mirror of Archive: every selected transport process must already be archived.
            e.CanExecute = transportProcesses.Any() && transportProcesses.All(p => p.IsArchived) && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.TransportProcess), ("EDIT"));
        }
        private static void Unarchive_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var transportProcesses = GetData<TransportProcess>(e.Parameter);
            foreach (var p in transportProcesses)
            {
                p.IsArchived = false;
                StoringProcessor.HandleStorable(p);
            }
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Unarchive, e);
            }
        }
        #endregion
        #region ReceiveOrderPickup
        public static RoutedCommand ReceiveOrderPickup = new RoutedCommand();
        public static CommandBinding ReceiveOrderPickupBinding = new CommandBinding(ReceiveOrderPickup,ReceiveOrderPickup_Executed,ReceiveOrderPickup_CanExecute);
        private static void ReceiveOrderPickup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var orders = GetData<Process>(e.Parameter);
            // Only the first selected process is checked, and it needs at least one EXW position;
            // the right checked is EDIT on processes, not on transport processes.
            e.CanExecute = orders.Any() && orders.First().Positions.Any(p => p.IncoTerms == IncoTerms.EXW) && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.Process), "EDIT");
        }
        /// <summary>
        /// Receives the order at the chosen warehouse and, if the receipt note conversion succeeds,
        /// ships the transport process that carries the order from that warehouse.
        /// </summary>
        private static void ReceiveOrderPickupEx(Window owner, Process process, Warehouse selectedWarehouse)
        {
            // The first transport process whose processes include the order and whose source
            // warehouse is the selected one is used; without one, the user is informed and nothing
            // is converted.
            var transport = DataCollection.CurrentInstance.TransportProcesses.FirstOrDefault(tp => tp.Processes.Contains(process) && tp.SourceWarehouse == selectedWarehouse);
            if (transport != null)
            {
                ConvertProcessOptions options = new ConvertProcessOptions();
                options.FullConversion = true;
                options.OpenAfterConversion = false;
                options.FilterWarehouse = selectedWarehouse;
                // A full conversion into a receipt note that covers only the selected warehouse
                // and is not opened afterwards; shipping follows only if it returns true.
                if (ProcessUIController.ConvertProcess(owner, DataCollection.CurrentInstance, process, ProcessVariation.ReceiptNote, out _, options))
                {
                    // LastKnown is a shared static list; when it is null, no serials or storage
                    // place entries are copied, and the packages rely on what they already hold.
                    if (LastKnown != null)
                    {
                        // Only the positions of the first package of the first shipment receive
                        // data; other packages and shipments are left unchanged.
                        foreach (var pos in transport.Shipments.First().TransportPackages.First().Positions)
                        {
                            var statusHelper = LastKnown.FirstOrDefault(ad => ad.SourcePositionHashcode == pos.SourcePositionHashcode);
                            if (statusHelper != null)
                            {
                                // Adds the serials that were selected in the matching status
                                // helper, and one storage place entry per storage place article
                                // with its selected quantity, including quantities of zero.
                                pos.Serials.AddRange(statusHelper.WarehouseStoragePlaceArticles.SelectMany(wspa => wspa.SerialSelectors).Where(s => s.IsSelected).Select(s => s.Content));
                                foreach (var whspa in statusHelper.WarehouseStoragePlaceArticles)
                                {
                                    pos.StoragePlaces.Add(new TransportPositionWarehouseStoragePlaceArticle { Quantity = whspa.SelectedQuantity, TransportPositionHashcode = pos.Hashcode, WarehouseStoragePlaceArticleHashcode = whspa.Hashcode });
                                }
                            }
                        }
                    }
                    // Forcing every package to Packed lets the status check in
                    // ShipTransportProcess pass; the quantity check there still compares charged
                    // amounts with the serials and storage places added above.
                    ForcePackTransportProcess(transport);
                    ShipTransportProcess(owner, DataCollection.CurrentInstance, transport);
                }
            }
            else
            {
                PopupControls.InformationDialogue(owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageNoTransportProcessForOrder"), "");
            }
        }

        /// <summary>
        /// Sets every shipment to Shipping and every package to Packed without storing them;
        /// ShipTransportProcess stores the shipped packages and shipments later.
        /// </summary>
        private static void ForcePackTransportProcess(TransportProcess transportProcess)
        {
            foreach (var s in transportProcess.Shipments)
            {
                s.Status = TransportShipmentStatus.Shipping;
                foreach (var p in s.TransportPackages)
                {
                    p.Status = TransportPackageStatus.Packed;
                }
            }
        }

        private static void ReceiveOrderPickup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var order = GetData<Process>(e.Parameter).FirstOrDefault();
            var owner = GetOwner(sender);
            // Distinct target warehouses of the order's EXW positions; for example, positions at
            // A, A and B give two warehouses, so the user has to choose.
            IEnumerable<Warehouse> resultWarehouses = order.Positions.Where(p => p.IncoTerms == IncoTerms.EXW).Select(p => p.TargetWarehouse).Distinct();
            // Looks up the user's current storage place; the ?. gives null when the indexer
            // returns no storage place, and the null then prevents any preselection.
            var currentWarehouse = DataCollection.CurrentInstance.WarehouseStoragePlaces[DataCollection.CurrentInstance.CurrentUser.WarehouseStoragePlaceHashcode]?.Warehouse;
            // The three checks are independent; with no warehouses only the message is shown, and
            // the two checks below then match nothing.
            if (resultWarehouses.Count() == 0)
            {
                PopupControls.InformationDialogue(GetOwner(sender), DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageNoPickupPositions"), "");
            }
            if (resultWarehouses.Count() > 1)
            {
                // With several warehouses the user picks one, and the user's own warehouse is
                // preselected when it is among them.
                OrderPickupHandler warehouseHandler = new OrderPickupHandler(DataCollection.CurrentInstance);
                warehouseHandler.Owner = owner;
                warehouseHandler.ComboBoxWarehouse.ItemsSource = resultWarehouses.ToList();
                if (currentWarehouse != null && resultWarehouses.Contains(currentWarehouse))
                {
                    warehouseHandler.ComboBoxWarehouse.SelectedItem = currentWarehouse;
                }
                warehouseHandler.ShowDialog();
                // The pickup is received only when the dialog was saved; cancelling aborts it.
                var selectedWarehouse = warehouseHandler.CurrentStorable;
                if (warehouseHandler.Saved)
                {
                    ReceiveOrderPickupEx(owner, order, selectedWarehouse);
                }
            }
            // With exactly one warehouse the pickup is received at once, with no dialog and no
            // check against the user's current warehouse.
            if (resultWarehouses.Count() == 1)
            {
                ReceiveOrderPickupEx(owner, order, resultWarehouses.First());
            }
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(ReceiveOrderPickup, e);
            }
        }
        #endregion
        #region ReceiveOrder

        public static RoutedCommand ReceiveOrder = new RoutedCommand();
        public static CommandBinding ReceiveOrderBinding = new CommandBinding(ReceiveOrder, ReceiveOrder_Executed, ReceiveOrder_CanExecute);
        private static void ReceiveOrder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var processes = GetData<Process>(e.Parameter);
            e.CanExecute = processes.Any() && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, (UserRightContainer.Process), ("EDIT"));
        }
        /// <summary>
        /// Shared, publicly settable delivery status helpers, null by default. ReceiveOrderPickupEx
        /// reads them after a successful conversion to fill in transport positions; nothing in this
        /// class assigns the field.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> LastKnown = null;
        private static void ReceiveOrder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var order = GetData<Process>(e.Parameter).FirstOrDefault();
            var owner = GetOwner(sender);
            // Unlike the pickup command, this one takes the non-EXW positions and their distinct
            // target warehouses.
            IEnumerable<Warehouse> resultWarehouses = order.Positions.Where(p => p.IncoTerms != IncoTerms.EXW).Select(p => p.TargetWarehouse).Distinct();
            var currentWarehouse = DataCollection.CurrentInstance.WarehouseStoragePlaces[DataCollection.CurrentInstance.CurrentUser.WarehouseStoragePlaceHashcode]?.Warehouse;
            // Several warehouses lead to a selection dialog with the user's own warehouse
            // preselected when it is among them; the order is received only if the dialog was
            // saved.
            if (resultWarehouses.Count() > 1)
            {
                var warehouseHandler = new OrderPickupHandler(DataCollection.CurrentInstance)
                {
                    Owner = owner
                };
                warehouseHandler.ComboBoxWarehouse.ItemsSource = resultWarehouses.ToList();
                if (currentWarehouse != null && resultWarehouses.Contains(currentWarehouse))
                {
                    warehouseHandler.ComboBoxWarehouse.SelectedItem = currentWarehouse;
                }
                warehouseHandler.ShowDialog();
                var selectedWarehouse = warehouseHandler.CurrentStorable;
                if (warehouseHandler.Saved)
                {
                    ReceiveOrderEx(owner, order, selectedWarehouse);
                }
            }
            else if (resultWarehouses.Count() == 1 && resultWarehouses.First() == currentWarehouse)
            {
                // A single warehouse is received directly only when it is the user's current
                // warehouse.
                ReceiveOrderEx(owner, order, resultWarehouses.First());
            }
            else
            {
                // Shown when there is no non-EXW warehouse at all, or when the only one differs
                // from the user's current warehouse.
                PopupControls.InformationDialogue(GetOwner(sender), DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageNoPositionsForCurrentWarehouse"), "");
            }
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(ReceiveOrder, e);
            }
        }
        /// <summary>
        /// Converts the order into a receipt note limited to the given warehouse. Unlike the pickup
        /// path, the conversion result is discarded and no transport process is touched.
        /// </summary>
        private static void ReceiveOrderEx(Window owner, Process process, Warehouse selectedWarehouse)
        {
            ConvertProcessOptions options = new ConvertProcessOptions();
            options.FullConversion = true;
            options.OpenAfterConversion = false;
            options.FilterWarehouse = selectedWarehouse;
            ProcessUIController.ConvertProcess(owner, DataCollection.CurrentInstance, process, ProcessVariation.ReceiptNote, out _, options);
        }
        #endregion
    }
}
