/*
 * Provides a WPF window for splitting one transport shipment into transport packages. The left
 * grid lists source positions from the processes of CurrentTransportProcess, filtered by the
 * sub-group combo box and by what the packages already plan. The middle grid lists the shipment's
 * packages, and the right grid shows the positions of the selected package. Move-right and
 * move-left commands carry quantities between the left and right grids through a quantity dialog,
 * and barcode scans attach articles and serials to the selected transport position. Save writes
 * the working package list back into the shipment, moves newly attached serials to the source
 * position's process and warehouse counts, derives validation statuses and hands everything to
 * StoringProcessor. The constructor loads the shipment, but the source grid stays empty until a
 * caller assigns CurrentTransportProcess.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für TransportShipmentContentHandler.xaml
    /// </summary>
    public partial class TransportShipmentContentHandler : Window, IStorableHandlerUserControl<TransportShipment>
    {
        /// <summary>
        /// Shared data collection from the constructor; it supplies configuration, translations,
        /// user rights and the current user, and it is handed to every action and sub-dialog opened
        /// from here.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Built in HandleCommandBindings from the caption-to-command dictionary and used as the
        /// packages grid's context menu.
        /// </summary>
        private TransportProcessContextMenu _transportProcessContextMenu;
        /// <summary>
        /// Working list of packages shown in the middle grid. AugmentForm refills it from the
        /// shipment, and Save assigns it back to CurrentStorable.TransportPackages.
        /// </summary>
        private List<TransportPackage> _transportPackages = new List<TransportPackage>();
        private TransportProcess _currentTransportProcess;

        public RoutedCommand CommandAddTransportPackage = new RoutedCommand();
        public RoutedCommand CommandEditTransportPackage = new RoutedCommand();
        public RoutedCommand CommandDeleteTransportPackage = new RoutedCommand();
        public RoutedCommand CommandPrintTransportPackagePackingList = new RoutedCommand();
        public RoutedCommand CommandMovePositionRight = new RoutedCommand();
        public RoutedCommand CommandMovePositionLeft = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandSetTargetAddress = new RoutedCommand();

        /// <summary>
        /// Transport positions that move-left reduced to zero are marked deleted and collected
        /// here, because they are also removed from their package; Save then passes them to
        /// StoringProcessor.
        /// </summary>
        private List<IStorableBase> StorablesToStore = new List<IStorableBase>();

        public TransportShipment CurrentStorable { get; set; }
        /// <summary>
        /// Set by Save; Window_Closing skips its save prompt once this is true.
        /// </summary>
        public bool Saved { get; set; }
        /// <summary>
        /// Checked by most CanExecute handlers. AugmentForm turns it on for shipped shipments
        /// through EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; set; }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        /// <summary>
        /// The setter replaces the list reference, while AugmentForm only replaces the contents of
        /// whichever list is current.
        /// </summary>
        public List<TransportPackage> TransportPackages
        {
            get { return _transportPackages; }
            set { _transportPackages = value; }
        }

        public TransportProcess CurrentTransportProcess
        {
            get { return _currentTransportProcess; }
            // Assigning a process rebuilds the source grid first and then the sub-group combo box.
            // The grid therefore reads the combo's selection while the combo still holds the
            // previous process's entries.
            set
            {
                _currentTransportProcess = value;
                RefreshDataGridPositions();
                RenderComboBoxPositionSubGroups();
            }
        }

        /// <summary>
        /// InitializeComponent must run before Initialize, because Initialize touches named
        /// controls. The shipment is loaded through GenericStorableController before AugmentForm
        /// reads its packages.
        /// </summary>
        public TransportShipmentContentHandler(DataCollection dataCollection, TransportShipment shipment)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Initialize();
            _dataCollection.GenericStorableController.Load(shipment);
            AugmentForm(shipment);
        }

        /// <summary>
        /// The columns of all three grids come from configuration. Quantity input on the barcode
        /// control is disabled because a scan only attaches an article or serial; it does not set
        /// an amount.
        /// </summary>
        private void Initialize()
        {
            HandleCommandBindings();
            Translate();
            InitializeDataGridSourcePositions();
            InitializeDataGridTransportPackages();
            InitializeDataGridTransportPositions();
            BarcodeInputUserControl.Initialize(_dataCollection);
            BarcodeInputUserControl.DisableQuantityInput();
            BarcodeInputUserControl.EnterText += BarcodeInputUserControl_EnterText;
        }

        /// <summary>
        /// Handles a scan: arg1 is the barcode control and arg2 the scanned text; arg3, the
        /// quantity, is not read. The text is matched only against the source position behind the
        /// selected transport position, found in Positions by SourcePositionHashcode. An article
        /// matches by its summary barcode or its serial number, and a serial matches by serial
        /// number, so one scan can attach both. Without a selected transport position, or without a
        /// matching source position, nothing happens.
        /// </summary>
        private void BarcodeInputUserControl_EnterText(BarcodeInputUserControl arg1, string arg2, decimal arg3)
        {
            try
            {
                var selectedTransportPosition = DataGridTransportPositions.SelectedItem as TransportPosition;
                if (selectedTransportPosition != null)
                {
                    var sourcePosition = Positions.FirstOrDefault(pos => pos.Hashcode == selectedTransportPosition.SourcePositionHashcode);
                    if (sourcePosition != null)
                    {
                        // Entries whose Article is null are skipped by the null-conditional
                        // operator; the match yields the entry's Article, not the entry itself.
                        var article = sourcePosition.Articles.FirstOrDefault(art => art.Article?.Summary.GetBarcode() == arg2 || art.Article?.SerialNumber == arg2)?.Article;
                        if (article != null)
                        {
                            selectedTransportPosition.Articles.AddUnique(article);
                        }

                        var serial = sourcePosition.Serials.FirstOrDefault(s => s.SerialNumber == arg2);
                        if (serial != null)
                        {
                            selectedTransportPosition.Serials.AddUnique(serial);
                        }

                        // The input is cleared only after a match, so unmatched text stays in the
                        // control.
                        if (article != null || serial != null)
                        {
                            arg1.Clear();
                            RefreshDataGridTransportPositions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void InitializeDataGridSourcePositions()
        {
            // Existing columns are removed first, so calling this again does not stack a second
            // set of configured columns.
            DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.TransportSourcePositionColumns, true);
        }

        private void InitializeDataGridTransportPackages()
        {
            DataGridTransportPackages.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridTransportPackages, _dataCollection.Configuration.TransportPackageColumns, true);
        }

        private void InitializeDataGridTransportPositions()
        {
            DataGridTransportPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridTransportPositions, _dataCollection.Configuration.TransportPositionColumns, true);
        }

        /// <summary>
        /// Builds (sub-group, label) pairs for the filter combo box. The first pair has a null
        /// sub-group, labelled with the "GridAll" translation; RefreshDataGridPositions passes this
        /// null on as "no sub-group filter". Other labels join the process identifier and the
        /// sub-group path, so identifier "A1" with path "Main -&gt; Sub" becomes "A1-&gt;Main -&gt;
        /// Sub".
        /// </summary>
        private void RenderComboBoxPositionSubGroups()
        {
            var positionSubGroups = new List<Tuple<PositionSubGroup, string>>();
            positionSubGroups.Add(new Tuple<PositionSubGroup, string>(null, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridAll")));
            // With no transport process, only the "all" entry is offered.
            if (CurrentTransportProcess != null)
            {
                foreach (var proc in CurrentTransportProcess.Processes)
                {
                    foreach (var subGroup in proc.PositionSubGroups)
                    {
                        var ComboBoxTuple = new Tuple<PositionSubGroup, string>(subGroup, string.Format("{0}->{1}", proc.Identifier, PositionController.GetPositionSubGroupPath(subGroup, proc.PositionSubGroups, " -> ")));
                        positionSubGroups.Add(ComboBoxTuple);
                    }
                }
            }
            ComboBoxPositionSubGroups.ItemsSource = positionSubGroups;
            ComboBoxPositionSubGroups.Items.Refresh();
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            // Other buttons follow through their CanExecute handlers, which read IsReadOnly; the
            // barcode control has to be switched explicitly.
            IsReadOnly = readOnly;
            BarcodeInputUserControl.EnableReadOnlyForm(readOnly);
        }

        /// <summary>
        /// Method to translate all window controls
        /// </summary>
        private void Translate()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TransportShipmentHandler");
            translator.TranslateLabel(this.NoDataLabelPositions, "NoDataFound");
            translator.TranslateLabel(this.NoDataLabelTransportPackages, "NoDataFound");
            translator.TranslateLabel(this.NoDataLabelTransportPositions, "NoDataFound");
            translator.TranslateLabel(this.LabelHeadlineTransportPackages, "GridTransportPackages");
            translator.TranslateLabel(this.LabelHeadlineTransportPositions, "GridTransportPositions");
            translator.TranslateLabel(LabelSubGroup, "FormPositionSubGroup");

            translator.TranslateButton(this.ButtonAddTransportPackage, "ButtonAdd");
            translator.TranslateButton(this.ButtonEditTransportPackage, "ButtonEdit");
            translator.TranslateButton(this.ButtonDeleteTransportPackage, "ButtonDelete");
            translator.TranslateButton(this.ButtonPrintLabel, "ButtonLabel");
            translator.TranslateButton(this.ButtonPrintPackingList, "PackingList");
            translator.TranslateButton(this.ButtonEditTransportPositionArticles, "ButtonEdit");
            translator.TranslateButton(this.ButtonSave, "ButtonSave");
            translator.TranslateButton(this.ButtonApply, "ButtonApply");
            translator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Method to handle all command bindings (except default is windows)
        /// </summary>
        public void HandleCommandBindings()
        {
            // Maps caption keys to commands so that the packages context menu runs the same
            // commands as the buttons. Print label uses the shared TransportPackageCommands
            // command rather than an instance command.
            var commandCaptionDictionary = new Dictionary<string, RoutedCommand>();
            commandCaptionDictionary.Add("CommandAdd", CommandAddTransportPackage);
            commandCaptionDictionary.Add("CommandEdit", CommandEditTransportPackage);
            commandCaptionDictionary.Add("CommandDelete", CommandDeleteTransportPackage);
            commandCaptionDictionary.Add("CommandPrintLabel", TransportPackageCommands.PrintLabel);
            commandCaptionDictionary.Add("CommandPrintPackingList", CommandPrintTransportPackagePackingList);

            //Add, edit and delete Transportpackage
            var cbTransportPackageNew = new CommandBinding(CommandAddTransportPackage, CommandAddTransportPackage_Executed, CanAddTransportPackage);
            this.CommandBindings.Add(cbTransportPackageNew);
            this.ButtonAddTransportPackage.Command = CommandAddTransportPackage;

            var cbTransportPackageEdit = new CommandBinding(CommandEditTransportPackage, CommandEditTransportPackage_Executed, CanEditTransportPackage);
            this.CommandBindings.Add(cbTransportPackageEdit);
            this.ButtonEditTransportPackage.Command = CommandEditTransportPackage;

            var cbTransportPackageDelete = new CommandBinding(CommandDeleteTransportPackage, CommandDeleteTransportPackage_Executed, CanDeleteTransportPackage);
            this.CommandBindings.Add(cbTransportPackageDelete);
            this.ButtonDeleteTransportPackage.Command = CommandDeleteTransportPackage;

            this.CommandBindings.Add(TransportPackageCommands.PrintLabelBinding);
            this.ButtonPrintLabel.Command = TransportPackageCommands.PrintLabel;
            // The shared print-label command receives the packages grid itself as its parameter,
            // set on the inner Button of the custom button control.
            this.ButtonPrintLabel.Button.CommandParameter = DataGridTransportPackages;

            var cbTransportPackagePrintPacklist = new CommandBinding(CommandPrintTransportPackagePackingList, CommandPrintTransportPackagePackingList_Executed);
            this.CommandBindings.Add(cbTransportPackagePrintPacklist);
            this.ButtonPrintPackingList.Command = CommandPrintTransportPackagePackingList;

            //Edit Positions
            this.CommandBindings.Add(TransportPositionCommands.EditContentBinding);
            // Editing position contents uses the shared binding from TransportPositionCommands.
            ButtonEditTransportPositionArticles.Command = TransportPositionCommands.EditContent;


            //Transport Positions back to source
            var cbPositionToTransport = new CommandBinding(CommandMovePositionLeft, CommandMovePositionLeft_Executed, CanMovePositionLeft);
            // Move-left takes quantity from the selected transport position and returns it to the
            // source side.
            this.CommandBindings.Add(cbPositionToTransport);
            this.ButtonMovePositionLeft.Command = CommandMovePositionLeft;

            //Source Positions to package
            var cbShipmentArticleToShipment = new CommandBinding(CommandMovePositionRight, CommandMovePositionRight_Executed, CanMovePositionRight);
            // Move-right takes quantity from the selected source position into the selected
            // package.
            this.CommandBindings.Add(cbShipmentArticleToShipment);
            this.ButtonMovePositionRight.Command = CommandMovePositionRight;

            //Save
            var cbSave = new CommandBinding(CommandSave, CommandSave_Executed, (s, e) => e.CanExecute = !IsReadOnly);
            // Save depends only on IsReadOnly, whereas Apply follows ButtonApply.IsEnabled through
            // CanApply.
            this.CommandBindings.Add(cbSave);
            this.ButtonSave.Command = CommandSave;

            //Cancel
            var cbCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cbCancel);
            this.ButtonCancel.Command = CommandCancel;

            //Apply
            var cbApply = new CommandBinding(CommandApply, this.CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cbApply);
            this.ButtonApply.Command = CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, and Escape
            // cancels, which closes through Window_Closing and its prompt.
            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandApply);
            this.AddKeyGesture(Key.Return, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);

            _transportProcessContextMenu = new TransportProcessContextMenu(_dataCollection, commandCaptionDictionary);
            this.DataGridTransportPackages.ContextMenu = _transportProcessContextMenu.GetContextMenuTransportPackages(this);

        }

        /// <summary>
        /// Apply's availability mirrors the button's own enabled state rather than IsReadOnly.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Requires exactly one selected source position and exactly one selected package. A packed
        /// package also needs the RESETPACKEDTRANSPORTPACKAGESTATUS right.
        /// </summary>
        private void CanMovePositionRight(object sender, CanExecuteRoutedEventArgs e)
        {
            bool selectionChangeAllowed = false;

            if (DataGridPositions.SelectedItems.Count == 1 && DataGridTransportPackages.SelectedItems.Count == 1)
            {
                var selectedPackage = DataGridTransportPackages.SelectedItem as TransportPackage;
                selectionChangeAllowed = selectedPackage.Status != TransportPackageStatus.Packed || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "RESETPACKEDTRANSPORTPACKAGESTATUS");
            }


            // The process comparison is reached only when selectionChangeAllowed is true, so both
            // casts are dereferenced only after the single-selection checks. A package with no
            // SourceProcess accepts any position; otherwise the process hashcodes must match. For
            // example, a package bound to process X rejects a position of process Y, so one
            // package never mixes processes.
            e.CanExecute = !IsReadOnly &&
                selectionChangeAllowed &&
                (((DataGridTransportPackages.SelectedItem as TransportPackage).SourceProcess) == null ||
                (DataGridTransportPackages.SelectedItem as TransportPackage).SourceProcess.Hashcode == (DataGridPositions.SelectedItem as TransportShipmentSourcePosition).Content.Process.Hashcode);
        }

        /// <summary>
        /// Move-left needs a selected package and exactly one selected transport position. A packed
        /// package blocks it unless the user holds the same reset right used by move-right.
        /// </summary>
        private void CanMovePositionLeft(object sender, CanExecuteRoutedEventArgs e)
        {
            var transportPackageIsPacked = false;
            if (DataGridTransportPackages.SelectedItem != null)
            {
                var selectedPackage = DataGridTransportPackages.SelectedItem as TransportPackage;
                transportPackageIsPacked = selectedPackage.Status == TransportPackageStatus.Packed && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "RESETPACKEDTRANSPORTPACKAGESTATUS");
            }

            e.CanExecute = !IsReadOnly &&
                DataGridTransportPackages.SelectedItem != null &&
                DataGridTransportPositions.SelectedItems.Count == 1 &&
                !transportPackageIsPacked;
        }

        private void CanDeleteTransportPackage(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting needs exactly one selected package that is neither anonymous nor packed, on
            // a form that is not read-only.
            e.CanExecute = !IsReadOnly && DataGridTransportPackages.SelectedItem != null && DataGridTransportPackages.SelectedItems.Count == 1 && !(DataGridTransportPackages.SelectedItem as TransportPackage).IsAnonymous
                                                                        && (DataGridTransportPackages.SelectedItem as TransportPackage).Status != TransportPackageStatus.Packed;
        }

        private void CanEditTransportPackage(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing is not gated by IsReadOnly; the edit handler opens the package dialog
            // read-only instead. Anonymous packages are excluded here.
            e.CanExecute = DataGridTransportPackages.SelectedItem != null && DataGridTransportPackages.SelectedItems.Count == 1 && !(DataGridTransportPackages.SelectedItem as TransportPackage).IsAnonymous;
        }

        private void CanEditTransportPositionArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTransportPositions.SelectedItem != null && DataGridTransportPositions.SelectedItems.Count == 1 && !IsReadOnly;
        }

        private void CanAddTransportPackage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        public void AugmentForm(TransportShipment storable)
        {
            // Repeated calls reset the form from the given shipment.
            CurrentStorable = storable;

            //setup fields
            TransportPackages.Clear();
            // The package list is filled before RefreshDataGridPositions, because the planned
            // filter there reads TransportPackages to decide what remains packable.
            TransportPackages.AddRange(storable.TransportPackages.OrderBy(tp => tp.PackageNumberSelf));
            RefreshDataGridPositions();
            RefreshDataGridTransportPackages();
            RefreshDataGridTransportPositions();

            // Once the shipment is shipped, the whole form becomes read-only.
            if (CurrentStorable.Status == TransportShipmentStatus.Shipped)
            {
                EnableReadOnlyForm(true, string.Empty);
            }
        }

        /// <summary>
        /// Returns False if any input is False, otherwise True. Every other value, and empty input,
        /// counts as True: [True, False] gives False, and [] gives True.
        /// </summary>
        public static ThreeStateBool GetHighest(IEnumerable<ThreeStateBool> inputs)
        {
            if (inputs.Any(i => i == ThreeStateBool.False))
            {
                return ThreeStateBool.False;
            }
            else
            {
                return ThreeStateBool.True;
            }
        }

        /// <summary>
        /// Already-stored shipments are flagged as changed so the storing step writes them again.
        /// The method returns true whenever it completes; exceptions reach the caller's catch, and
        /// Window_Closing cancels the close when Save returns false.
        /// </summary>
        public bool Save()
        {
            if (this.CurrentStorable.IsStored)
            {
                CurrentStorable.HasChanged = true;
            }
            CurrentStorable.TransportPackages = TransportPackages;

            //Add new Transportpackages to the datacollection in order to be stored
            _dataCollection.TransportPackages.AddUniqueRange(TransportPackages);

            // Despite the variable name, each item here is a TransportPosition taken from all
            // packages.
            foreach (var tp in TransportPackages.SelectMany(tp => tp.Positions))
            {
                CheckForNewPositionSerials(tp);
            }

            // A package is False as soon as one of its positions fails the check; otherwise it is
            // True, including a package with no positions.
            foreach (var package in TransportPackages)
            {
                package.ValidationStatus = package.Positions.Any(p => !p.StatusOK) ? ThreeStateBool.False : ThreeStateBool.True;
                package.TransportValidationStatus = package.Positions.Any(p => !p.TransportStatusOK) ? ThreeStateBool.False : ThreeStateBool.True;
            }

            // The shipment takes the package results through GetHighest. For example, packages
            // with True, True and False give False; a shipment with no packages gets True.
            this.CurrentStorable.ValidationStatus = GetHighest(TransportPackages.Select(tp => tp.ValidationStatus));
            this.CurrentStorable.TransportValidationStatus = GetHighest(TransportPackages.Select(tp => tp.TransportValidationStatus));

            // The shipment is stored before the positions that move-left marked deleted.
            StoringProcessor.HandleStorable(this.CurrentStorable);
            StoringProcessor.HandleStorable(StorablesToStore);

            Saved = true;
            return true;
        }

        /// <summary>
        /// For each serial on the transport position that its source position does not yet hold,
        /// the serial is moved to the source position's process. One unit of its warehouse place
        /// then shifts from the entry keyed by (place, old process) to the entry keyed by (place,
        /// new process). For example, a serial at place P under process A, whose (P, A) entry holds
        /// 3, lands on a position of process B: (P, A) drops to 2, and (P, B) is created if missing
        /// and rises to 1. The process and the article summary are passed to StoringProcessor even
        /// when no serial was new.
        /// </summary>
        private void CheckForNewPositionSerials(TransportPosition tp)
        {
            // Looks up Positions, which RefreshDataGridPositions fills; transport positions
            // without a matching source position are skipped.
            var sourcePosition = Positions.FirstOrDefault(pos => pos.Hashcode == tp.SourcePositionHashcode);
            if (sourcePosition != null)
            {
                var articleSummay = sourcePosition.ArticleSummary;
                if (articleSummay != null)
                {
                    foreach (Serial newSerial in tp.Serials.Where(s => !sourcePosition.Serials.Contains(s)))
                    {
                        //if the position has already been packed, remove the warehouseplace article from warehouse
                        var processHashcodeBefore = newSerial.Process?.Hashcode;
                        // The old process hashcode is taken first, because this assignment
                        // overwrites it and the decrement below must find the entry under the old
                        // process.
                        newSerial.Process = sourcePosition.Process;
                        sourcePosition.Serials.Add(newSerial);
                        sourcePosition.HasChanged = true;
                        sourcePosition.Process.HasChanged = true;
                        // A serial that had no process yields a null hashcode, which matches only
                        // entries whose ProcessHashcode is also null.
                        var existingWarehousePlaceArticleToDelete = articleSummay.WarehouseStoragePlaces.FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == newSerial.WarehouseStoragePlaceHashcode && w.ProcessHashcode == processHashcodeBefore);
                        if (existingWarehousePlaceArticleToDelete != null)
                        {
                            existingWarehousePlaceArticleToDelete.Amount -= 1;
                            existingWarehousePlaceArticleToDelete.HasChanged = true;
                        }

                        // Serials without a warehouse place are only reassigned; no place count is
                        // raised for them.
                        if (!string.IsNullOrEmpty(newSerial.WarehouseStoragePlaceHashcode))
                        {
                            var newWarehousePlaceArticle = articleSummay.WarehouseStoragePlaces.FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == newSerial.WarehouseStoragePlaceHashcode && w.ProcessHashcode == newSerial.Process?.Hashcode);
                            if (newWarehousePlaceArticle == null)
                            {
                                newWarehousePlaceArticle = new WarehouseStoragePlaceArticle();
                                newWarehousePlaceArticle.ArticleSummary = articleSummay;
                                newWarehousePlaceArticle.WarehouseStoragePlace = newSerial.WarehouseStoragePlace;
                                newWarehousePlaceArticle.WarehouseStoragePlaceHashcode = newSerial.WarehouseStoragePlaceHashcode;
                                newWarehousePlaceArticle.ProcessHashcode = newSerial.Process?.Hashcode;
                                newWarehousePlaceArticle.Process = newSerial.Process;
                                articleSummay.WarehouseStoragePlaces.Add(newWarehousePlaceArticle);
                            }
                            newWarehousePlaceArticle.Amount += 1;
                            newWarehousePlaceArticle.HasChanged = true;
                            articleSummay.HasChanged = true;
                        }
                    }
                    StoringProcessor.HandleStorable(sourcePosition.Process);
                    StoringProcessor.HandleStorable(articleSummay);
                }
            }
        }

        public bool Validate()
        {
            // Performs no checks and always accepts.
            return true;
        }
        
        private void RefreshDataGridTransportPackages()
        {
            // Package numbers are recalculated on every refresh, before the grid is rebound.
            ControllerActionExecuter.Execute<CalculateTransportPackageNumberAction, TransportPackage>(TransportPackages);
            // Clearing ItemsSource before reassigning the same list instance makes the grid rebind
            // to the list's current contents.
            DataGridTransportPackages.ItemsSource = null;
            DataGridTransportPackages.ItemsSource = TransportPackages;
            DataGridTransportPackages.Items.Refresh();
        }

        private void RefreshDataGridTransportPositions()
        {
            // Cleared first, so the grid stays empty when no package is selected.
            DataGridTransportPositions.ItemsSource = null;
            if (DataGridTransportPackages.SelectedItem != null)
            {
                var selectedTransportPackage = DataGridTransportPackages.SelectedItem as TransportPackage;
                // Delay status is calculated for the selected package's positions before binding,
                // using the process's shipping date as the start time and the positions of all
                // processes for lookups.
                ControllerActionExecuter.Execute<CalculateTransportPositionDelayStatusAction, TransportPosition>(selectedTransportPackage.Positions, pkgAction =>
                {
                    pkgAction.DataCollection = _dataCollection;
                    pkgAction.CurrentTransportProcess = CurrentTransportProcess;
                    pkgAction.CurrentShipment = CurrentStorable;
                    pkgAction.TransportPackage = selectedTransportPackage;
                    pkgAction.StartTime = CurrentTransportProcess.ShippingDate;
                    pkgAction.ExportSettings = CurrentStorable.TransportExportSettings;
                    pkgAction.AllPositions = CurrentTransportProcess.Processes.SelectMany(pr => pr.Positions).ToList();
                });
                DataGridTransportPositions.ItemsSource = selectedTransportPackage.Positions;
                DataGridTransportPositions.Items.Refresh();
            }

        }

        private void RefreshDataGridPositions()
        {
            // Without a transport process the method returns without touching the grid or
            // Positions.
            if (CurrentTransportProcess != null)
            {
                // The combo holds the tuples built in RenderComboBoxPositionSubGroups; Item1 is
                // the selected sub-group, or null for the "all" entry or no selection.
                var selectedPositionSubGroup = ComboBoxPositionSubGroups.SelectedItem != null ? (ComboBoxPositionSubGroups.SelectedItem as Tuple<PositionSubGroup, String>).Item1 : null;

                ControllerActionExecuter.Execute<LoadProcessesAction, Process>(CurrentTransportProcess.Processes, srcPosAction => { srcPosAction.DataCollection = _dataCollection; });
                // Positions marked OnSitePurchasing are excluded. The resulting list also serves
                // the barcode and serial lookups.
                Positions = CurrentTransportProcess.Processes.SelectMany(pr => pr.Positions).Where(p => !p.OnSitePurchasing).ToList();

                // This pipeline converts positions to source positions, narrows them to the
                // selected sub-group, filters them against what TransportPackages already plans,
                // and then calculates delay status on the result.
                var packableTransportPositions = ControllerActionExecuter.Execute<GetTransportShipmentSourcePositionForPositionsAction, Position>(Positions).ResultSet.ToList();
                packableTransportPositions = ControllerActionExecuter.Execute<FilterTransportShipmentSourcePositionsForHierarchyAction, TransportShipmentSourcePosition>(packableTransportPositions, posAction => { posAction.PositionSubGroup = selectedPositionSubGroup; }).ResultSet.ToList();
                packableTransportPositions = ControllerActionExecuter.Execute<FilterTransportShipmentSourcePositionsForPlannedAction, TransportShipmentSourcePosition>(packableTransportPositions, posAction =>
                {
                    posAction.TransportPackages = this.TransportPackages;
                }).ResultSet.ToList();
                ControllerActionExecuter.Execute<CalculateTransportShipmentSourcePositionDelayStatusAction, TransportShipmentSourcePosition>(packableTransportPositions, posAction =>
                {
                    posAction.DataCollection = _dataCollection;
                    posAction.CurrentTransportProcess = CurrentTransportProcess;
                    posAction.CurrentShipment = CurrentStorable;
                    posAction.StartTime = CurrentTransportProcess.ShippingDate;
                    posAction.ExportSettings = CurrentStorable.TransportExportSettings;
                });
                // Kept in SourcePositions as well as bound to the grid.
                SourcePositions = packableTransportPositions;
                DataGridPositions.ItemsSource = null;
                DataGridPositions.ItemsSource = packableTransportPositions;
                DataGridPositions.Items.Refresh();
            }
        }

        public List<Position> Positions { get; set; }
        public List<TransportShipmentSourcePosition> SourcePositions { get; set; }

        #region Events

        /// <summary>
        /// Opens the package dialog for the current process and shipment. Only a saved dialog adds
        /// a package, numbered one past the current count: with three packages the new one gets
        /// PackageNumberSelf 4. The refresh then reruns the number calculation action on all
        /// packages.
        /// </summary>
        private void CommandAddTransportPackage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var transportPackageHandler = new TransportPackageHandler(_dataCollection, CurrentTransportProcess, CurrentStorable);
                transportPackageHandler.Owner = this;
                transportPackageHandler.ShowDialog();
                if (transportPackageHandler.Saved)
                {
                    transportPackageHandler.CurrentStorable.PackageNumberSelf = TransportPackages.Count + 1;
                    TransportPackages.Add(transportPackageHandler.CurrentStorable);
                }
                RefreshDataGridTransportPackages();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Also called directly by a double-click without going through CanEditTransportPackage;
        /// the arguments are not read. The package is passed to StoringProcessor before its dialog
        /// opens, and a read-only form opens the dialog read-only. The grid is refreshed whatever
        /// the dialog's outcome.
        /// </summary>
        private void CommandEditTransportPackage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var transportPackage = DataGridTransportPackages.SelectedItem as TransportPackage;
                if (transportPackage != null)
                {
                    StoringProcessor.HandleStorable(transportPackage);
                    var transportPackageHandler = new TransportPackageHandler(_dataCollection, CurrentTransportProcess, CurrentStorable, transportPackage);
                    if (IsReadOnly)
                    {
                        transportPackageHandler.EnableReadOnlyForm(true, string.Empty);
                    }
                    transportPackageHandler.Owner = this;
                    transportPackageHandler.ShowDialog();
                    RefreshDataGridTransportPackages();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// After confirmation, each selected package still in the working list gets a deletion
        /// history entry, is removed from the list, is flagged deleted and is passed to
        /// StoringProcessor at once rather than waiting for Save.
        /// </summary>
        private void CommandDeleteTransportPackage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, nameof(TransportPackage)) == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGridTransportPackages.SelectedItems.Count; i++)
                    {
                        TransportPackage transportPackage = (TransportPackage)DataGridTransportPackages.SelectedItems[i];
                        if (TransportPackages.Contains(transportPackage))
                        {
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TransportPackage, transportPackage);
                            TransportPackages.Remove(transportPackage);
                            transportPackage.IsDeleted = true;
                            StoringProcessor.HandleStorable(transportPackage);
                        }
                    }
                    RefreshDataGridTransportPackages();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves before printing, so the shipment is stored even when one of the checks below
        /// aborts. Unpacked packages need the PRINTUNPACKEDTRANSPORTPACKAGES right, and a package
        /// without SourceProcess has no positions to print.
        /// </summary>
        private void CommandPrintTransportPackagePackingList_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridTransportPackages.SelectedItem != null)
                {
                    var transportPackage = DataGridTransportPackages.SelectedItem as TransportPackage;
                    Save();

                    if (transportPackage.Status != TransportPackageStatus.Packed && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "PRINTUNPACKEDTRANSPORTPACKAGES"))
                    {
                        PopupControls.ErrorDialogue(this,
                            _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPackageStatusNotPacked"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"), false);
                        return;
                    }
                    if (transportPackage.SourceProcess == null)
                    {
                        PopupControls.ErrorDialogue(this,
                            _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPackageNoPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"), false);
                        return;
                    }
                    // Converts the package's source process into a delivery-note process. First
                    // throws on an empty result, which the catch below logs.
                    var newPosList = ControllerActionExecuter.Execute<CreateProcessConversionTargetAction, Process>(new List<Process> { transportPackage.SourceProcess }, action => { action.TargetVariation = ProcessVariation.DeliveryNote; }).ResultSet.First();
                    //Remove dummyposition from transportprocess
                    newPosList.Positions.Clear();
                    // The new positions are built from the package's transport positions, resolved
                    // against the positions of all processes.
                    newPosList.Positions.AddRange(ControllerActionExecuter.Execute<CreatePositionsFromTransportPositionsAction, TransportPosition>(transportPackage.Positions, action => 
                    { 
                        action.DataCollection = _dataCollection; 
                        action.SourcePositions = CurrentTransportProcess.Processes.SelectMany(pr => pr.Positions).ToList();
                    }).ResultSet);
                    // The delivery note takes the package identifier, and the shipment's address
                    // and person data are then transferred onto it.
                    newPosList.Identifier = transportPackage.Identifier;
                    //Transfer Address to Person
                    AddressController.TransferAddress(this.CurrentStorable, newPosList.Person);
                    //Transfer Address to Event
                    AddressController.TransferAddressToEventAddress(this.CurrentStorable, newPosList);
                    // calculate transferdata
                    AddressController.TransferPersonDataToProcess(this.CurrentStorable, newPosList);
                    var packingListExportable = new PacklistExportable();
                    packingListExportable.Process = newPosList;
                    packingListExportable.PackListType = PacklistType.Regular;
                    packingListExportable.SourcePacklistArticles = ProcessPacklistController.CreateGroupedPacklistArticlesForProcess(_dataCollection, newPosList, PacklistType.Regular, null);
                    PdfHandler printHandler = new PdfHandler(_dataCollection, this, new List<IExportable> { packingListExportable }, true);
                    // The PDF dialog opens only if the handler initialized fully; otherwise
                    // nothing more is shown.
                    if (printHandler.FullyInitialized)
                    {
                        printHandler.Owner = this;
                        printHandler.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The quantity dialog gets no source position, only the article summary and the transport
        /// position's current amount as its limit. A confirmed amount is subtracted, and a packed
        /// package falls back to Unclear with a reminder, because its contents changed.
        /// </summary>
        private void CommandMovePositionLeft_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TransportPosition sourceTransportPosition = DataGridTransportPositions.SelectedItem as TransportPosition;
                TransportPackage targetTransportPackage = DataGridTransportPackages.SelectedItem as TransportPackage;
                var ts = new TransportShipmentArticleQuantityHandler(_dataCollection);
                ts.Owner = this;
                ts.AugmentForm(null, sourceTransportPosition.ArticleSummary, sourceTransportPosition.ChargedAmount);
                ts.ShowDialog();
                if (ts.Saved)
                {
                    //Change status to unclear of package
                    if (targetTransportPackage.Status == TransportPackageStatus.Packed)
                    {
                        targetTransportPackage.Status = TransportPackageStatus.Unclear;
                        var reminderType = SettingsReminderSettingName.TransportPackageStatusChanged;
                        var reminderHeadline = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangedHeadline");
                        var reminderContent = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangeContent");
                        ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, reminderHeadline, null, reminderContent, reminderType);
                    }
                    //Remove Amount
                    sourceTransportPosition.ChargedAmount -= ts.ChargedAmount;
                    sourceTransportPosition.HasChanged = true;
                    targetTransportPackage.HasChanged = true;
                }
                // This runs whether or not the dialog was saved. A position at zero is removed
                // from its package and queued in StorablesToStore. For example, an amount of 5
                // with 5 moved back removes the position.
                if (sourceTransportPosition.ChargedAmount == 0)
                {
                    sourceTransportPosition.IsDeleted = true;
                    StorablesToStore.Add(sourceTransportPosition);
                    targetTransportPackage.Positions.Remove(sourceTransportPosition);
                }

                // An empty package loses its source process, so CanMovePositionRight accepts
                // positions from any process again.
                if (targetTransportPackage.Positions.Count == 0)
                {
                    targetTransportPackage.SourceProcess = null;
                }

                // The source grid is rebuilt so the planned filter sees the reduced amount.
                RefreshDataGridPositions();
                RefreshDataGridTransportPositions();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandMovePositionRight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TransportShipmentSourcePosition sourcePosition = DataGridPositions.SelectedItem as TransportShipmentSourcePosition;
                TransportPackage targetTransportPackage = DataGridTransportPackages.SelectedItem as TransportPackage;

                // Looks for the same source position in the packages of other shipments of this
                // process that share zip code and street; references are compared to exclude the
                // current shipment. If one exists, answering No aborts the move.
                if(CurrentTransportProcess.Shipments.Where(sh => sh != CurrentStorable && sh.Zipcode == CurrentStorable.Zipcode && sh.Street == CurrentStorable.Street).SelectMany(sh => sh.TransportPackages).SelectMany(tp => tp.Positions).Any(p => p.SourcePositionHashcode == sourcePosition.Content.Hashcode))
                {
                    if(PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePositionInSimilarShipment"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePositionInSimilarShipmentHeadline"), MessageBoxResult.None) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                var ts = new TransportShipmentArticleQuantityHandler(_dataCollection);
                ts.Owner = this;
                // The quantity dialog receives the source position's content, article summary and
                // ChargedAmount.
                ts.AugmentForm(sourcePosition.Content, sourcePosition.Content.ArticleSummary, sourcePosition.ChargedAmount);

                ts.ShowDialog();
                if (ts.Saved)
                {
                    //Change status to unclear of package
                    if (targetTransportPackage.Status == TransportPackageStatus.Packed)
                    {
                        targetTransportPackage.Status = TransportPackageStatus.Unclear;
                        var reminderType = SettingsReminderSettingName.TransportPackageStatusChanged;
                        var reminderHeadline = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangedHeadline");
                        var reminderContent = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangedContent");
                        ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, reminderHeadline, null, reminderContent, reminderType);
                    }

                    // Quantity for a source position already in the package is merged into its
                    // existing transport position. For example, an existing amount of 2 plus 3
                    // from the dialog gives 5.
                    TransportPosition newPosition = targetTransportPackage.Positions.FirstOrDefault(tp => tp.SourcePositionHashcode == sourcePosition.Content.Hashcode);

                    //Adding new position to transportlist
                    if (newPosition == null)
                    {
                        newPosition = new TransportPosition();
                        newPosition.ArticleSummary = sourcePosition.Content.ArticleSummary;
                        targetTransportPackage.Positions.Add(newPosition);
                    }
                    // Binds the package to the position's process; CanMovePositionRight then
                    // admits only positions from this process.
                    targetTransportPackage.SourceProcess = sourcePosition.Content.Process;
                    newPosition.SourcePositionHashcode = sourcePosition.Content.Hashcode;
                    newPosition.ChargedAmount += ts.ChargedAmount;
                    newPosition.HasChanged = true;
                    targetTransportPackage.HasChanged = true;
                    
                    RefreshDataGridPositions();
                    RefreshDataGridTransportPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Saves and keeps the window open; Saved becomes true, so closing later skips the
                // prompt.
                Save();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closing raises Window_Closing, which may still offer to save.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Save sets Saved before Close, so Window_Closing does not ask again.
                Save();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void DataGridTransportPackages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Shows the positions of the newly selected package.
                RefreshDataGridTransportPositions();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void DataGridTransportPackages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Passes a null argument object, which the edit handler does not read.
                this.CommandEditTransportPackage_Executed(sender, null);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void ComboBoxPositionSubGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Re-filters the source grid with the new sub-group.
                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when both Save and Apply can execute, the current user
                // has the closing question enabled, and nothing has been saved yet. Yes saves, No
                // closes without saving, and Cancel keeps the window open.
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (this.Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
