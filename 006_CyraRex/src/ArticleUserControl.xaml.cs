/*
 * Wires up the article tab's commands and its batch-summary switch. HandleCommandBindings pairs
 * each routed command with an executed handler and a can-execute check on this control. It assigns
 * many of the commands to ribbon buttons or keyboard gestures and stores each one in
 * _commandCollection under a string key. Last, it builds the article context menu from those
 * dictionaries. SummarizeArticles reads and writes the configuration directly; each write raises
 * PropertyChanged, clears the sidebar and grid, and resets the filter while keeping any search
 * text. HandleCommandBindings must run after _dataCollection is set, since the context menu
 * receives it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using IxriNo;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Sidebar;
using Color = System.Windows.Media.Color;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Screen = System.Windows.Forms.Screen;
using Point = System.Windows.Point;
using static IxriNo.Visuals.Controller.Auxiliaries;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for the ArticleUserControl.
    /// </summary>
    public partial class ArticleUserControl : UserControl, INotifyPropertyChanged, ITabUserControl
    {
        /// <summary>
        /// Supplies the configuration behind SummarizeArticles and is handed to ArticleContextMenu.
        /// Reading SummarizeArticles while this is still null throws a NullReferenceException,
        /// because the getter dereferences it without a check.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// The synchronization log DAO
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// The contextmenu for articles in dataGrid
        /// </summary>
        private ArticleContextMenu _contextMenu;

        /// <summary>
        /// the owner window of the main user control.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// the content of selected sidebar expanderContent.
        /// </summary>
        private Border _currentContent;

        /// <summary>
        /// the current selected sidebar expander.
        /// 
        /// </summary>
        private ExpanderButton _currentExpanderButton;

        /// <summary>
        /// this flag is set to true when expanding/collapsing the expander.
        /// 
        /// </summary>
        private bool _expanderIsBusy;


        private bool _lockFilter;

        /// <summary>
        /// A unique Identification for each tab
        /// </summary>
        public string Identification { get; set; }

        /// <summary>
        /// Indicates whether the articles should be summarized by barcode i.e. whether the user has choosen to enable batch management
        /// Is bound to a config option using the BindingCollection. If the config option is changed, this method will be automatically updated
        /// and if this method is changed, the config option will be updated as well.
        /// </summary>
        public bool SummarizeArticles
        {
            // No value is cached here, so the getter always returns whatever the configuration
            // currently holds.
            get
            {
                return _dataCollection.Configuration.SummarizeArticle;
            }
            // There is no equality check, so assigning the current value again still raises
            // PropertyChanged and runs the full sidebar, grid and filter reset below.
            set
            {
                // The configuration is written before the event is raised, so a two-way bound
                // control re-reading the property in its handler gets the new value.
                _dataCollection.Configuration.SummarizeArticle = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SummarizeArticles)));
                
                // Both sidebar handlers get null instead of a selected article, because the grid's
                // rows are dropped on the next line and any earlier selection no longer applies.
                HandleSidebarPieces(null);
                HandleSidebarStock(null);
                // Clearing ItemsSource discards the rows built for the previous summarize mode
                // before the filter is reset.
                DataGridArticle.ItemsSource = null;

                // The search text is read before ResetFilter so it can be restored afterwards.
                var searchTerm = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
                ResetFilter();

                // Only a non-empty term leads to a re-render here. For example, with "drill" in
                // the box, the filter is reset, "drill" is written back and ReRenderDataGrid runs.
                // With an empty box, ResetFilter alone decides what the grid shows next.
                if (!string.IsNullOrEmpty(searchTerm))
                {
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = searchTerm;
                    ReRenderDataGrid();
                }
            }
        }

        /// <summary>
        /// Used to bind the RadioButton which is set in the Options menu as per MVVM to the <see cref="SummarizeArticles"/>
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Holds all commands that could be needed for binding or removal operations. While this could be realised with using static proeprties of the class, it is safer to use this way as per MVVM
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        /// <summary>
        /// Holds all bindings that could be needed for binding or removal operations. While this could be realised with using static proeprties of the class, it is safer to use this way as per MVVM
        /// </summary>
        public Dictionary<string, Binding> BindingCollection => _bindingCollection;

        /// <summary>
        /// Binds commands to their corresponding routed event handlers, which are executed when the event is fired.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Every block follows the same pattern. It adds a CommandBinding to this control, so
            // commands raised from descendants such as the ribbon or the grid route up to these
            // handlers. It then optionally sets a button's Command and adds a gesture, and finally
            // registers the command under a key. Dictionary.Add throws ArgumentException on a
            // duplicate key, so this method can only run once per instance unless the dictionaries
            // are emptied first.
            var newRentalArticleCommandBinding =
                new CommandBinding(CommandNewRentalArticle, NewRentalArticleExecuted, CanCreateArticle);
            CommandBindings.Add(newRentalArticleCommandBinding);
            Ribbon.NewButton.NewRentalArticleButton.Command = CommandNewRentalArticle;
            // Other code finds commands by these string keys. The keys do not follow one scheme:
            // some repeat the field name, some are shortened such as "Edit", and some come from
            // nameof. A key must be kept exactly as written when it is referenced elsewhere.
            _commandCollection.Add("CommandNewRentalArticle", CommandNewRentalArticle);

            // All the "new article" commands share CanCreateArticle, so they are enabled or
            // disabled together.
            var newSellingArticleCommandBinding =
                new CommandBinding(CommandNewSellingArticle, CommandNewSellingArticleExecuted, CanCreateArticle);
            CommandBindings.Add(newSellingArticleCommandBinding);
            Ribbon.NewButton.NewSellingArticleButton.Command = CommandNewSellingArticle;
            _commandCollection.Add("CommandNewSellingArticle", CommandNewSellingArticle);

            var newCrewArticleCommandBinding =
                new CommandBinding(CommandNewCrewArticle, CommandNewCrewArticleExecuted, CanCreateArticle);
            CommandBindings.Add(newCrewArticleCommandBinding);
            Ribbon.NewButton.NewCrewArticleButton.Command = CommandNewCrewArticle;
            _commandCollection.Add("CommandNewCrewArticle", CommandNewCrewArticle);

            var newTransportArticleCommandBinding = new CommandBinding(CommandNewTransportArticle,
                CommandNewTransportArticleExecuted, CanCreateArticle);
            CommandBindings.Add(newTransportArticleCommandBinding);
            Ribbon.NewButton.NewTransportArticleButton.Command = CommandNewTransportArticle;
            _commandCollection.Add("CommandNewTransportArticle", CommandNewTransportArticle);

            var newConsumbaleArticleCommandBinding =
                new CommandBinding(CommandNewConsumableArticle, CommandNewConsumableArticleExecuted,
                    CanCreateArticle);
            CommandBindings.Add(newConsumbaleArticleCommandBinding);
            Ribbon.NewButton.NewConsumableArticleButton.Command = CommandNewConsumableArticle;
            _commandCollection.Add("CommandNewConsumableArticle", CommandNewConsumableArticle);

            var newFacilityArticleCommandBinding = new CommandBinding(CommandNewFacilityArticle,
                CommandNewFacilityArticleExecuted, CanCreateArticle);
            CommandBindings.Add(newFacilityArticleCommandBinding);
            Ribbon.NewButton.NewFacilitiesArticleButton.Command = CommandNewFacilityArticle;
            _commandCollection.Add("CommandNewFacilityArticle", CommandNewFacilityArticle);

            var newStocklessArticleCommandBinding = new CommandBinding(CommandNewStocklessArticle,
                CommandNewStocklessArticleExecuted, CanCreateArticle);
            CommandBindings.Add(newStocklessArticleCommandBinding);
            Ribbon.NewButton.NewStocklessArticleButton.Command = CommandNewStocklessArticle;
            _commandCollection.Add("CommandNewStocklessArticle", CommandNewStocklessArticle);

            var newServiceArticleCommandBinding = new CommandBinding(CommandNewServiceArticle,
                CommandNewServiceArticleExecuted, CanCreateArticle);
            CommandBindings.Add(newServiceArticleCommandBinding);
            Ribbon.NewButton.NewServiceArticleButton.Command = CommandNewServiceArticle;
            _commandCollection.Add("CommandNewServiceArticle", CommandNewServiceArticle);

            // Edit and EditSummary use the same can-execute check, CanEditArticle.
            var editCommandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEditArticle);
            CommandBindings.Add(editCommandBinding);
            Ribbon.EditButton.Command = CommandEdit;
            // This gesture overload takes no explicit modifier, unlike the EditSummary gesture
            // below.
            AddKeyGesture(this, Key.E, CommandEdit);
            _commandCollection.Add("Edit", CommandEdit);

            var editSummaryCommandBinding = new CommandBinding(CommandEditSummary, EditSummaryExecuted, CanEditArticle);
            CommandBindings.Add(editSummaryCommandBinding);
            // Shift+Control+E is registered for the summary editor. It is distinct from the plain
            // edit gesture on the same letter.
            AddKeyGesture(this, Key.E, ModifierKeys.Shift, ModifierKeys.Control, CommandEditSummary);
            _commandCollection.Add("EditSummary", CommandEditSummary);


            // This command gets no ribbon button in this method. It is reachable through its
            // dictionary key, for example from the context menu built at the end.
            var deviceCheckCommandBinding = new CommandBinding(CommandStartDeviceCheck, CommandStartDeviceCheckExecuted,
                CanStartDeviceCheck);
            CommandBindings.Add(deviceCheckCommandBinding);
            _commandCollection.Add("StartDeviceCheck", CommandStartDeviceCheck);

            var transferCommandBinding =
                new CommandBinding(CommandTransfer, TransferExecuted, CanTransferArticle);
            CommandBindings.Add(transferCommandBinding);
            _commandCollection.Add("Transfer", CommandTransfer);

            var transferProcessCommandBinding = new CommandBinding(CommandTransferProcess, TransferProcessExecuted,
                CanTransferProcessArticle);
            CommandBindings.Add(transferProcessCommandBinding);
            _commandCollection.Add("TransferProcess", CommandTransferProcess);

            // No can-execute handler is given. WPF's CommandBinding then reports the command as
            // executable whenever it is routed to this control.
            var lookupscanCodeCommandBinding =
                new CommandBinding(CommandAssignScanCode, AssignScanCode_Executed);
            CommandBindings.Add(lookupscanCodeCommandBinding);
            _commandCollection.Add("AssignScanCode", CommandAssignScanCode);

            var orderProposalCommandBinding = new CommandBinding(CommandShowOrderProposals,
                CommandShowOrderProposalsExecuted, CanShowOrderProposals);
            CommandBindings.Add(orderProposalCommandBinding);
            Ribbon.ButtonOrderProposals.Command = CommandShowOrderProposals;
            // The key ends in "Binding" even though it stores a command, so lookups must use this
            // exact string.
            _commandCollection.Add("ShowOrderProposalBinding", CommandShowOrderProposals); 

            var setNextCheckupDateCommandBinding = new CommandBinding(CommandSetNextCheckupDate,
                CommandSetNextCheckupDateExecuted, CanSetNextCheckupDate);
            CommandBindings.Add(setNextCheckupDateCommandBinding);
            _commandCollection.Add("SetNextCheckupDate", CommandSetNextCheckupDate);

            // Convert has a ribbon button, while FreeConvert and MakeOwn are registered only by
            // key. Each of the three has its own can-execute check.
            var convertCommandBinding = new CommandBinding(CommandConvert, ConvertExecuted, CanConvertArticle);
            CommandBindings.Add(convertCommandBinding);
            Ribbon.ConvertButton.Command = CommandConvert;
            _commandCollection.Add("Convert", CommandConvert);

            var freeConvertCommandBinding =
                new CommandBinding(CommandFreeConvert, FreeConvertExecuted, CanFreeConvertArticle);
            CommandBindings.Add(freeConvertCommandBinding);
            _commandCollection.Add("FreeConvert", CommandFreeConvert);

            var MakeOwnCommandBinding = new CommandBinding(CommandMakeOwn, MakeOwnExecuted, CanMakeOwnArticle);
            CommandBindings.Add(MakeOwnCommandBinding);
            _commandCollection.Add("MakeOwn", CommandMakeOwn);

            var removeCommandBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDeleteArticle);
            CommandBindings.Add(removeCommandBinding);
            // The Delete gesture is attached to the grid rather than to the whole control, with no
            // modifier. Pressing Delete therefore removes articles only while focus is inside the
            // grid, not while typing in other inputs of the tab.
            AddKeyGesture(DataGridArticle, Key.Delete, ModifierKeys.None, CommandRemove);
            Ribbon.DeleteButton.Command = CommandRemove;
            _commandCollection.Add("Remove", CommandRemove);

            // Duplicate has both a ribbon button and a gesture. DuplicateToContainer and the three
            // container commands below are registered by key only.
            var duplicateCommandBinding = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopyArticle);
            CommandBindings.Add(duplicateCommandBinding);
            AddKeyGesture(this, Key.D, CommandDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            _commandCollection.Add("Duplicate", CommandDuplicate);

            var duplicateToContainerCommandBinding = new CommandBinding(CommandDuplicateToContainer,
                DuplicateToContainerExecuted, CanDuplicateToContainer);
            CommandBindings.Add(duplicateToContainerCommandBinding);
            _commandCollection.Add("DuplicateToContainer", CommandDuplicateToContainer);

            // The rental, selling and consumable container commands all share
            // CanCreateNewContainer.
            var newRentalContainerCommandBinding = new CommandBinding(CommandCreateNewRentalContainer,
                CommandCreateNewRentalContainer_Executed, CanCreateNewContainer);
            CommandBindings.Add(newRentalContainerCommandBinding);
            _commandCollection.Add("CommandCreateNewRentalContainer", CommandCreateNewRentalContainer);

            var newSellingContainerCommandBinding = new CommandBinding(CommandCreateNewSellingContainer,
                CommandCreateNewSellingContainer_Executed, CanCreateNewContainer);
            CommandBindings.Add(newSellingContainerCommandBinding);
            _commandCollection.Add("CommandCreateNewSellingContainer", CommandCreateNewSellingContainer);

            var newConsumableContainerCommandBinding = new CommandBinding(CommandCreateNewConsumableContainer,
                CommandCreateNewConsumableContainer_Executed, CanCreateNewContainer);
            CommandBindings.Add(newConsumableContainerCommandBinding);
            _commandCollection.Add("CommandCreateNewConsumableContainer", CommandCreateNewConsumableContainer);

            // Showing employment is guarded by CanReadArticle, the same read check used by Find.
            var showEmploymentCommandBinding =
                new CommandBinding(CommandShowEmployment, CommandShowEmploymentExecuted, CanReadArticle);
            CommandBindings.Add(showEmploymentCommandBinding);
            Ribbon.ButtonEmployment.Command = CommandShowEmployment;
            _commandCollection.Add("CommandShowEmployment", CommandShowEmployment);

            // The full export/print, PDF, CSV and Excel commands, and the CSV imports, each get a
            // dictionary key. All the exports share CanExportArticle.
            var printExportCommandBinding = new CommandBinding(CommandExportPrint, PrintExportExecuted, CanExportArticle);
            CommandBindings.Add(printExportCommandBinding);
            Ribbon.ExportPrintButton.ExportPrintArticleButton.Command = CommandExportPrint;
            _commandCollection.Add("PrintExport", CommandExportPrint);
            AddKeyGesture(this, Key.O, CommandExportPrint);

            // The short print variant is bound so it runs when raised, but it gets neither a
            // ribbon button nor a dictionary key here.
            var printExportCommandBindingShort = new CommandBinding(CommandExportPrintShort,
                CommandExportPrintShortExecuted, CanExportArticle);
            CommandBindings.Add(printExportCommandBindingShort);

            var printExportCommandBindingBarcode = new CommandBinding(CommandExportPrintBarcode,
                CommandExportPrintBarcodeExecuted, CanExportArticle);
            CommandBindings.Add(printExportCommandBindingBarcode);
            Ribbon.ExportPrintButton.ExportPrintLabelButton.Command = CommandExportPrintBarcode;
            _commandCollection.Add("CommandExportPrintBarcode", CommandExportPrintBarcode);

            // Like the short print variant above, the short barcode print is bound without a
            // button or key.
            var printExportCommandBindingBarcodeShort = new CommandBinding(CommandExportPrintBarcodeShort,
                CommandExportPrintBarcodeShortExecuted, CanExportArticle);
            CommandBindings.Add(printExportCommandBindingBarcodeShort);

            // The PDF export dropdown carries separate buttons for the article list and for
            // labels, mirroring the print dropdown above.
            var pdfExportCommandBinding = new CommandBinding(CommandExportPdf, PdfExportExecuted, CanExportArticle);
            CommandBindings.Add(pdfExportCommandBinding);
            Ribbon.ExportPDFButton.ExportPdfArticleButton.Command = CommandExportPdf;
            _commandCollection.Add("PDFExport", CommandExportPdf);
            AddKeyGesture(this, Key.P, CommandExportPdf);

            var pdfExportCommandBindingBarcode = new CommandBinding(CommandExportPdfBarcode,
                CommandExportPdfBarcodeExecuted, CanExportArticle);
            CommandBindings.Add(pdfExportCommandBindingBarcode);
            Ribbon.ExportPDFButton.ExportPdfLabelButton.Command = CommandExportPdfBarcode;
            _commandCollection.Add("CommandExportPdfBarcode", CommandExportPdfBarcode);

            var csvExportCommandBinding = new CommandBinding(CommandExportCsv, CSVExportExecuted, CanExportArticle);
            CommandBindings.Add(csvExportCommandBinding);
            AddKeyGesture(this, Key.U, CommandExportCsv);
            Ribbon.ExportCSVButton.Command = CommandExportCsv;
            _commandCollection.Add("CSVExport", CommandExportCsv);

            var excelExportCommandBinding = new CommandBinding(CommandExportExcel, ExcelExportExecuted, CanExportArticle);
            CommandBindings.Add(excelExportCommandBinding);
            Ribbon.ExportExcelButton.Command = CommandExportExcel;
            _commandCollection.Add("ExcelExport", CommandExportExcel);

            // The imports are guarded by CanCreateArticle rather than a separate import check,
            // since importing creates articles.
            var importCsvAdditionalDataCommandBinding = new CommandBinding(CommandImportCsvArticleSummaries, CSVImportArticleSummariesExecuted, CanCreateArticle);
            CommandBindings.Add(importCsvAdditionalDataCommandBinding);
            Ribbon.ImportCSVButton.ImportCsvArticleSummaryButton.Command = CommandImportCsvArticleSummaries;
            AddKeyGesture(this, Key.I, CommandImportCsvArticleSummaries);
            _commandCollection.Add("CSVImportArticleSummaries", CommandImportCsvArticleSummaries);


            var importCsvCommandBinding = new CommandBinding(CommandImportCsvArticles, CSVImportArticlesExecuted, CanCreateArticle);
            CommandBindings.Add(importCsvCommandBinding);
            Ribbon.ImportCSVButton.ImportCsvArticleButton.Command = CommandImportCsvArticles;
            AddKeyGesture(this, Key.I, CommandImportCsvArticles);
            _commandCollection.Add("CSVImportArticles", CommandImportCsvArticles);

            // The supply import is stored under a key that names print barcodes, so lookups must
            // use that string as written.
            var importCsvSupplyCommandBinding =
                new CommandBinding(CommandImportCsvSupplies, CSVImportSuppliesExecuted, CanCreateArticle);
            CommandBindings.Add(importCsvSupplyCommandBinding);
            Ribbon.ImportCSVButton.ImportCsvSupplyButton.Command = CommandImportCsvSupplies;
            _commandCollection.Add("CommandImportPrintBarcode", CommandImportCsvSupplies);

            var importCsvDatanormCommandBinding =
                new CommandBinding(CommandImportCsvDatanorm, CSVImportDatanormExecuted, CanCreateArticle);
            CommandBindings.Add(importCsvDatanormCommandBinding);
            Ribbon.ImportCSVButton.ImportCsvDatanormButton.Command = CommandImportCsvDatanorm;
            _commandCollection.Add("CommandImportCsvDatanorm", CommandImportCsvDatanorm);


            // Find is gated by CanReadArticle. CommandSearch below has no can-execute handler, so
            // searching stays available regardless of article permissions.
            var findCommandBinding = new CommandBinding(Find, FindExecuted, CanReadArticle);
            CommandBindings.Add(findCommandBinding);
            AddKeyGesture(this, Key.F, Find);
            _commandCollection.Add("Find", Find);

            var searchCommandBinding = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(searchCommandBinding);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            // Resetting the filter has no can-execute check and is reachable from the ribbon, a
            // key gesture and its dictionary key.
            var resetCommandBinding = new CommandBinding(ResetFilterCommand, ResetFilterExecuted);
            CommandBindings.Add(resetCommandBinding);
            AddKeyGesture(this, Key.R, ResetFilterCommand);
            Ribbon.ResetButton.Command = ResetFilterCommand;
            _commandCollection.Add("ResetFilter", ResetFilterCommand);

            // The three inventory commands carry no can-execute handler, so they are always
            // enabled once routed here.
            var newInventoryCommandBinding = new CommandBinding(CommandInventoryNew,NewInventoryExecuted);
            CommandBindings.Add(newInventoryCommandBinding);
            Ribbon.ButtonNewInventory.Command = CommandInventoryNew;
            _commandCollection.Add("NewInventory", CommandInventoryNew);

            var newEmptyInventoryBinding = new CommandBinding(CommandInventoryNewEmpty, NewEmptyInventoryExecuted);
            CommandBindings.Add(newEmptyInventoryBinding);
            Ribbon.ButtonNewEmptyInventory.Command = CommandInventoryNewEmpty;
            _commandCollection.Add("NewEmptyInventory", CommandInventoryNewEmpty);

            var showInventoryBinding = new CommandBinding(CommandInventoryShow,ShowInventoryExecuted);
            CommandBindings.Add(showInventoryBinding);
            Ribbon.ButtonInventoryOverview.Command = CommandInventoryShow;
            _commandCollection.Add("ShowInventory", CommandInventoryShow);

            // Archive and unarchive have separate checks, so each button's state depends only on
            // its own handler.
            var archiveArticleCommandBinding = new CommandBinding(CommandArchiveArticle, CommandArchiveArticleExecuted, CanArchiveArticle);
            CommandBindings.Add(archiveArticleCommandBinding);
            Ribbon.ArchiveButton.Command = CommandArchiveArticle;
            _commandCollection.Add("CommandArchiveArticle", CommandArchiveArticle);

            var unarchiveArticleCommandBinding = new CommandBinding(CommandUnarchiveArticle, CommandUnarchiveArticleExecuted, CanUnarchiveArticle);
            CommandBindings.Add(unarchiveArticleCommandBinding);
            Ribbon.UnarchiveButton.Command = CommandUnarchiveArticle;
            _commandCollection.Add("CommandUnarchiveArticle", CommandUnarchiveArticle);

            // The binding targets SummarizeArticles on this control in two-way mode. It is stored
            // rather than applied here, so whichever control attaches it will both display the
            // flag and call the setter when the user changes it. That triggers the reset described
            // above.
            var bindingSummarizeArticles = new Binding(nameof(SummarizeArticles))
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            _bindingCollection.Add("BindingSummarizeArticles", bindingSummarizeArticles);

            // The multi-editor and sorting-number commands use nameof for their keys, so renaming
            // the command fields also changes the keys.
            var articleMultiEditorCommandBinding =
                new CommandBinding(CommandOpenArticleMultiEditor, CommandOpenArticleMultiEditor_Executed, CanOpenArticleMultiEditor);
            CommandBindings.Add(articleMultiEditorCommandBinding);
            _commandCollection.Add(nameof(CommandOpenArticleMultiEditor), CommandOpenArticleMultiEditor);

            var sortingnumberEditorCommandBinding =
                new CommandBinding(CommandSortingnumberEditor, CommandSortingnumberEditor_Executed, CanEditSortingNumber);
            CommandBindings.Add(sortingnumberEditorCommandBinding);
            _commandCollection.Add(nameof(CommandSortingnumberEditor), CommandSortingnumberEditor);

            // The context menu is built last, after every command and the summarize binding are in
            // the dictionaries it receives.
            _contextMenu = new ArticleContextMenu(_dataCollection, _commandCollection, _bindingCollection);
            var articleContextMenu = _contextMenu.GetContextMenuArticles(this);
            // Each created context menu is also kept in the shared _contextMenus list in addition
            // to being attached to the grid.
            _contextMenus.Add(articleContextMenu);
            // Assigning the menu to the grid makes it open on right-clicks over the article rows.
            // Its items route to the command bindings registered above.
            DataGridArticle.ContextMenu = articleContextMenu;
        }
    }
}
