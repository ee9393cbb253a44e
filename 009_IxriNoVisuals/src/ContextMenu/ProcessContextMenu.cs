/*
 * Builds the WPF context menus for process lists, the process sidebar, position grids, planning
 * grids, installation positions, project process lists and the quick-add field. Each entry is
 * wired to a RoutedCommand looked up by name in the supplied command dictionary. Every call
 * creates new MenuItem objects, because a WPF element can sit in only one parent's item
 * collection, so menus are never shared between calls. Headers and gesture hints come from the
 * translation collection. IxriNoSettings flags, the process type and the process variation decide
 * which entries are added or collapsed, and a recursive helper turns the position sub-group
 * hierarchy into nested items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.ContextMenu
{
    public class ProcessContextMenu
    {
        /// <summary>
        /// Supplies the translations and the IxriNoSettings flags that decide which entries are
        /// shown.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Maps command names such as "CommandEditProcess" to the RoutedCommand an entry invokes.
        /// Most lookups use the indexer, which throws KeyNotFoundException for a missing name, so
        /// every name read that way must be registered before a menu is built. Names that a host
        /// may leave out are read only after a ContainsKey check; when such a name is missing, its
        /// entry is left out of the menu.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;
        /// <summary>
        /// Binding objects keyed by name, handed in by the caller and kept next to the command
        /// dictionary for as long as this builder lives.
        /// </summary>
        private Dictionary<string, Binding> _bindingCollection;

        /// <summary>
        /// Keeps the three references as passed, so entries the caller adds to or removes from the
        /// dictionaries later are seen by menus built afterwards. Nothing is checked here, so a
        /// null collection only fails once a menu is being built.
        /// </summary>
        public ProcessContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection, Dictionary<string, Binding> bindingCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
            _bindingCollection = bindingCollection;
        }

        /// <summary>
        /// Produces the complete process-list menu: the edit entries from GetMenuEditItems, one
        /// Separator, then the call entries from GetMenuCallItems. The control passed in becomes
        /// the CommandTarget of every entry that sets one, so those routed commands start at that
        /// control rather than at whichever element has keyboard focus. A new ContextMenu and new
        /// items are created on each call.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuProcesses(IInputElement control)
        {
            var contextMenu = new System.Windows.Controls.ContextMenu();

            // The returned list already mixes MenuItem and Separator objects in display order, so
            // adding them one by one keeps that order unchanged.
            var menuEditItems = GetMenuEditItems(control);
            foreach (var menuEditItem in menuEditItems)
                contextMenu.Items.Add(menuEditItem);

            // This divider is always added between the two sections, and GetMenuCallItems always
            // returns exactly one entry after it.
            contextMenu.Items.Add(new Separator());

            var menuCallItems = GetMenuCallItems(control);
            foreach (var menuCallItem in menuCallItems)
                contextMenu.Items.Add(menuCallItem);

            return contextMenu;
        }

        /// <summary>
        /// Builds the top-level entries of the process context menu, with their submenus already
        /// attached. The result is a List&lt;object&gt; because it mixes MenuItem and Separator
        /// instances that the caller adds in order. The work happens in two phases: every entry is
        /// created and passed to RestrictionController first, then the tree is assembled near the
        /// end. Because of this, construction order does not fix the display order. Some entries
        /// appear only when an IxriNoSettings flag is set, or when the command dictionary holds an
        /// optional name.
        /// </summary>
        public List<object> GetMenuEditItems(IInputElement target)
        {
            // Holds the final top-level sequence; nested entries are reachable only through their
            // parents' Items, not through this list.
            var objectList = new List<object>();

            // The "new process" entry has no Command. It only heads a submenu, which is filled
            // further below with one entry per process kind.
            var newItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewProcess"),
                CommandTarget = target
            };
            // Each restriction call pairs the entry with OwnerType.ProcessRibbon and a key string.
            // Entries share a restriction name only when they pass the same string, as the
            // direct-mail PDF entries do further below.
            if (newItem != null) RestrictionController.EnableRestrictionChecks(newItem, OwnerType.ProcessRibbon, "ButtonNew");

            // Each "new ..." child routes its own command to target. The children are created
            // first and attached to newItem only once all of them exist.
            var newRentalItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewRentalProcess"),
                Command = _commandCollection["CommandNewRentalProcess"],
                CommandTarget = target
            };
            if (newRentalItem != null) RestrictionController.EnableRestrictionChecks(newRentalItem, OwnerType.ProcessRibbon, "RibbonMediumRental");

            var newSellingItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewSellingProcess"),
                Command = _commandCollection["CommandNewSellingProcess"],
                CommandTarget = target
            };
            if (newSellingItem != null) RestrictionController.EnableRestrictionChecks(newSellingItem, OwnerType.ProcessRibbon, "RibbonMediumSelling");

            var newShortSellingItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuShortSellingProcess"),
                Command = _commandCollection["CommandNewShortSellingProcess"],
                CommandTarget = target
            };
            if (newShortSellingItem != null) RestrictionController.EnableRestrictionChecks(newShortSellingItem, OwnerType.ProcessRibbon, "RibbonMediumShortSelling");

            var newRentFromSupplierItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewRentingProcess"),
                Command = _commandCollection["CommandNewRentFromSupplierProcess"],
                CommandTarget = target
            };
            if (newRentFromSupplierItem != null) RestrictionController.EnableRestrictionChecks(newRentFromSupplierItem, OwnerType.ProcessRibbon, "RibbonMediumRentFromSupplier");

            var newQuickRentIncomingInvoiceItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewQuickRentIncomingInvoiceProcess"),
                Command = _commandCollection["CommandNewQuickRentIncomingInvoice"],
                CommandTarget = target
            };

            var newPurchaseItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPurchaseProcess"),
                Command = _commandCollection["CommandNewPurchaseFromSupplierProcess"],
                CommandTarget = target
            };
            if (newPurchaseItem != null) RestrictionController.EnableRestrictionChecks(newPurchaseItem, OwnerType.ProcessRibbon, "RibbonMediumPurchaseFromSupplier");

            var newQuickPurchaseIncomingInvoiceItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewQuickPurchaseIncomingInvoiceProcess"),
                Command = _commandCollection["CommandNewQuickPurchaseIncomingInvoice"],
                CommandTarget = target
            };

            var newLetterItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewLetterProcess"),
                Command = _commandCollection["CommandNewLetterProcess"],
                CommandTarget = target
            };
            if (newLetterItem != null) RestrictionController.EnableRestrictionChecks(newLetterItem, OwnerType.ProcessRibbon, "RibbonMediumLetter");

            var newServiceItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewServiceProcess"),
                Command = _commandCollection["CommandNewServiceProcess"],
                CommandTarget = target
            };
            if (newServiceItem != null) RestrictionController.EnableRestrictionChecks(newServiceItem, OwnerType.ProcessRibbon, "RibbonMediumService");
            var newQuickServiceIncomingInvoiceItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewQuickServiceIncomingInvoiceProcess"),
                Command = _commandCollection["CommandNewQuickServiceIncomingInvoice"],
                CommandTarget = target
            };
            RestrictionController.EnableRestrictionChecks(newQuickServiceIncomingInvoiceItem, OwnerType.ProcessRibbon, "RibbonMediumService");

            // The submenu order is rental, selling, short selling, rent from supplier, purchase,
            // letter, service. This sequence of Add calls, not the construction order above, is
            // what the user sees.
            newItem.Items.Add(newRentalItem);
            newItem.Items.Add(newSellingItem);
            newItem.Items.Add(newShortSellingItem);
            newItem.Items.Add(newRentFromSupplierItem);
            newItem.Items.Add(newPurchaseItem);
            newItem.Items.Add(newLetterItem);
            newItem.Items.Add(newServiceItem);

            var editItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProcess"),
                Command = _commandCollection["CommandEditProcess"],
                CommandTarget = target
            };
            if (editItem != null) RestrictionController.EnableRestrictionChecks(editItem, OwnerType.ProcessRibbon, "ButtonEdit");
            // InputGestureText is only the hint shown at the right of the entry and registers no
            // key binding. If "Shortcut_Ctrl" translates to "Ctrl", the hint reads "Ctrl+E", and
            // the actual shortcut has to be bound elsewhere.
            editItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            var connectItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConnectProcess"),
                Command = _commandCollection["CommandConnectProcess"],
                CommandTarget = target
            };
            if (connectItem != null) RestrictionController.EnableRestrictionChecks(connectItem, OwnerType.ProcessRibbon, "ButtonConnectProcess");

            var editAlternateHandlerItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProcessAlternateHandler"),
                Command = _commandCollection["CommandEditProcessAlternateHandler"],
                CommandTarget = target
            };

            // When UseShortHandlerSellingProcesses is off, the alternate-handler entry is still
            // built and still added to the list during assembly. Visibility.Collapsed keeps it
            // from taking any space, so the neighbouring entries close up around it.
            if (!_dataCollection.IxriNoSettings.UseShortHandlerSellingProcesses)
            {
                editAlternateHandlerItem.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The restriction call for this entry happens only when the flag is on, so the key
                // "EditProcessAlternateHandler" is passed only for visible instances.
                if (editAlternateHandlerItem != null) RestrictionController.EnableRestrictionChecks(editAlternateHandlerItem, OwnerType.ProcessRibbon, "EditProcessAlternateHandler");
            }

            var editPositionsItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProcessPositions"),
                Command = _commandCollection["CommandEditProcessPositions"],
                CommandTarget = target
            };
            if (editPositionsItem != null) RestrictionController.EnableRestrictionChecks(editPositionsItem, OwnerType.ProcessRibbon, "EditPositions");

            var editPropertiesItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSlipRuntime"),
                Command = _commandCollection["CommandSlipRuntime"],
                CommandTarget = target
            };
            if (editPropertiesItem != null) RestrictionController.EnableRestrictionChecks(editPropertiesItem, OwnerType.ProcessRibbon, "SlipRuntime");

            // The copy entry comes from GetCopyProcessMenuItem, so this menu and the
            // project-process menu build it with the same command, restriction key and Ctrl+D
            // hint, each with its own instance.
            var copyItem = GetCopyProcessMenuItem(target);

            var deleteItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteProcess"),
                Command = _commandCollection["CommandDeleteProcess"],
                CommandTarget = target
            };
            if (deleteItem != null) RestrictionController.EnableRestrictionChecks(deleteItem, OwnerType.ProcessRibbon, "ButtonDelete");
            // The delete hint is itself a translation lookup rather than a fixed string, so the
            // key name shown follows the current language.
            deleteItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            var copyProcessIdentifierItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyProcessIdentifier"),
                Command = _commandCollection["CommandCopyProcessIdentifier"],
                CommandTarget = target
            };
            if (copyProcessIdentifierItem != null) RestrictionController.EnableRestrictionChecks(copyProcessIdentifierItem, OwnerType.ProcessRibbon, "CopyProcessIdentifier");
            // The three parts are joined with "+". With the translations "Ctrl" and "Shift" the
            // hint becomes "Ctrl+Shift+C": the modifier names are localized while the letter stays
            // fixed.
            copyProcessIdentifierItem.InputGestureText = string.Format("{0}+{1}+{2}", _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Shift"), "C");

            // GetFollowUpMenuItems returns null when "CommandShowFollowUps" is not registered. The
            // result is tested for null before it is added near the end of this method.
            var followupItem = GetFollowUpMenuItems(target);
            // The transport entry stays null unless the host registered
            // "CommandShowUnplannedPositionsForTransport". The same null test during assembly then
            // decides whether it is shown.
            MenuItem showUnplannedPositionsForTransportItem = null;
            if (_commandCollection.ContainsKey("CommandShowUnplannedPositionsForTransport"))
            {
                showUnplannedPositionsForTransportItem = new MenuItem
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuShowUnplannedPositionsForTransport"),
                    Command = _commandCollection["CommandShowUnplannedPositionsForTransport"],
                    CommandTarget = target
                };
                if (showUnplannedPositionsForTransportItem != null) RestrictionController.EnableRestrictionChecks(showUnplannedPositionsForTransportItem, OwnerType.ProcessRibbon, "ShowUnplannedPositionsForTransport");
            }
            // The lack-quantities helper always returns its header entry. When neither of its
            // optional commands is registered, that header simply has an empty submenu.
            var createOrderLackQuantityItem = GetLackQuantitiesMenuItems(target);

            // The convert submenu comes from the helper shared with
            // GetContextMenuProcessProjectProcesses. Its contents depend on PartialRuntimeInvoices
            // and on which optional conversion commands are registered.
            var processConvertItem = GetProcessConvertMenuItems(target);

            // The print entry has no Command. It groups the print variants attached during
            // assembly, and its own restriction key applies to the group header.
            var printItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrint"),
                CommandTarget = target
            };
            if (printItem != null) RestrictionController.EnableRestrictionChecks(printItem, OwnerType.ProcessRibbon, "ContextMenuExportPrint");

            var printProcessItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintProcess"),
                Command = _commandCollection["CommandExportPrintProcess"],
                CommandTarget = target
            };
            if (printProcessItem != null) RestrictionController.EnableRestrictionChecks(printProcessItem, OwnerType.ProcessRibbon, "ContextMenuExportPrintProcess");
            // The hint names two gestures separated by a slash. With a "Ctrl" translation it reads
            // "F8/Ctrl+O", and like every hint here it is display text only.
            printProcessItem.InputGestureText = "F8/" + _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+O";

            var printPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintGroupedPackingList"),
                Command = _commandCollection["CommandExportPrintPackingList"],
                CommandTarget = target
            };
            if (printPackingListItem != null) RestrictionController.EnableRestrictionChecks(printPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPrintGroupedPackingList");
            // The F6, F7 and F5 hints on the packing-list and report entries are fixed strings,
            // unlike the Ctrl-based hints, because they contain no translated modifier name.
            printPackingListItem.InputGestureText = "F6";

            var nonGroupedPrintPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintPackingList"),
                Command = _commandCollection["CommandExportPrintNonGroupedPackingList"],
                CommandTarget = target
            };
            if (nonGroupedPrintPackingListItem != null) RestrictionController.EnableRestrictionChecks(nonGroupedPrintPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPrintPackingList");
            nonGroupedPrintPackingListItem.InputGestureText = "F7";

            var printSummarizedPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintSummarizedPackingList"),
                Command = _commandCollection["CommandExportPrintSummarizedPackingList"],
                CommandTarget = target
            };
            if (printSummarizedPackingListItem != null) RestrictionController.EnableRestrictionChecks(printSummarizedPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPrintSummarizedPackingList");

            var printGroupedBySubGroupAndTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintGroupedBySubGroupAndTradePackingList"),
                Command = _commandCollection["CommandExportPrintGroupedBySubGroupAndTradePackingList"],
                CommandTarget = target
            };
            if (printGroupedBySubGroupAndTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(printGroupedBySubGroupAndTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPrintGroupedBySubGroupAndTradePackingList");

            var printGroupedByTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintGroupedByTradePackingList"),
                Command = _commandCollection["CommandExportPrintGroupedByTradePackingList"],
                CommandTarget = target
            };
            if (printGroupedByTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(printGroupedByTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPrintGroupedByTradePackingList");

            var printRapportItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintRapport"),
                Command = _commandCollection["CommandExportPrintRapport"],
                CommandTarget = target
            };
            if (printRapportItem != null) RestrictionController.EnableRestrictionChecks(printRapportItem, OwnerType.ProcessRibbon, "ContextMenuExportPrintRapport");
            printRapportItem.InputGestureText = "F5";

            // The PDF parent mirrors the print parent: it has no Command, and its seven children
            // are attached during assembly in the same order as the print variants.
            var pdfItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdf"),
                CommandTarget = target
            };
            if (pdfItem != null) RestrictionController.EnableRestrictionChecks(pdfItem, OwnerType.ProcessRibbon, "ContextMenuExportPdf");

            var pdfProcessItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfProcess"),
                Command = _commandCollection["CommandExportPdfProcess"],
                CommandTarget = target
            };
            if (pdfProcessItem != null) RestrictionController.EnableRestrictionChecks(pdfProcessItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfProcess");
            // With a "Ctrl" translation this hint reads "Ctrl+P". The other PDF entries get no
            // hint.
            pdfProcessItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+P";

            var pdfPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedPackingList"),
                Command = _commandCollection["CommandExportPdfPackingList"],
                CommandTarget = target
            };
            if (pdfPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfGroupedPackingList");

            var pdfNonGroupedPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfPackingList"),
                Command = _commandCollection["CommandExportPdfNonGroupedPackingList"],
                CommandTarget = target
            };
            if (pdfNonGroupedPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfNonGroupedPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfPackingList");

            var pdfSummarizedPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfSummarizedPackingList"),
                Command = _commandCollection["CommandExportPdfSummarizedPackingList"],
                CommandTarget = target
            };
            if (pdfSummarizedPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfSummarizedPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfSummarizedPackingList");

            var pdfGroupedBySubGroupAndTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedBySubGroupAndTradePackingList"),
                Command = _commandCollection["CommandExportPdfGroupedBySubGroupAndTradePackingList"],
                CommandTarget = target
            };
            if (pdfGroupedBySubGroupAndTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfGroupedBySubGroupAndTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfGroupedBySubGroupAndTradePackingList");

            var pdfGroupedByTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedByTradePackingList"),
                Command = _commandCollection["CommandExportPdfGroupedByTradePackingList"],
                CommandTarget = target
            };
            if (pdfGroupedByTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfGroupedByTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfGroupedByTradePackingList");

            var pdfRapportItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfRapport"),
                Command = _commandCollection["CommandExportPdfRapport"],
                CommandTarget = target
            };
            if (pdfRapportItem != null) RestrictionController.EnableRestrictionChecks(pdfRapportItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfRapport");

            // The suffix is looked up once and appended to every direct-mail header, so these
            // entries reuse the plain PDF header translations. If "ContextMenuExportPdfProcess"
            // yields "PDF process" and the suffix is " (mail)", the header reads "PDF process
            // (mail)".
            var directMailAddition = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDirectMailAddition");

            var pdfDirectMailItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdf") + directMailAddition,
                CommandTarget = target
            };
            // The direct-mail parent passes its own key. Its children pass the same keys as the
            // matching plain PDF entries, so for example "ContextMenuExportPdfProcess" is passed
            // for both the plain and the direct-mail process export.
            if (pdfDirectMailItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfDirectMail");

            var pdfDirectMailProcessItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfProcess") + directMailAddition,
                Command = _commandCollection["CommandExportPdfDirectMailProcess"],
                CommandTarget = target
            };
            if (pdfDirectMailProcessItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailProcessItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfProcess");

            var pdfDirectMailPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedPackingList") + directMailAddition,
                Command = _commandCollection["CommandExportPdfDirectMailPackingList"],
                CommandTarget = target
            };
            if (pdfDirectMailPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfGroupedPackingList");

            var pdfDirectMailNonGroupedPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfPackingList") + directMailAddition,
                Command = _commandCollection["CommandExportPdfDirectMailNonGroupedPackingList"],
                CommandTarget = target
            };
            if (pdfDirectMailNonGroupedPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailNonGroupedPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfPackingList");

            var pdfDirectMailSummarizedPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfSummarizedPackingList") + directMailAddition,
                Command = _commandCollection["CommandExportPdfDirectMailSummarizedPackingList"],
                CommandTarget = target
            };
            if (pdfDirectMailSummarizedPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailSummarizedPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfSummarizedPackingList");

            var pdfDirectMailGroupedBySubGroupAndTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedBySubGroupAndTradePackingList") + directMailAddition,
                Command = _commandCollection["CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList"],
                CommandTarget = target
            };
            if (pdfDirectMailGroupedBySubGroupAndTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailGroupedBySubGroupAndTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfGroupedBySubGroupAndTradePackingList");

            var pdfDirectMailGroupedByTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedByTradePackingList") + directMailAddition,
                Command = _commandCollection["CommandExportPdfDirectMailGroupedByTradePackingList"],
                CommandTarget = target
            };
            if (pdfDirectMailGroupedByTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailGroupedByTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfGroupedByTradePackingList");

            var pdfDirectMailRapportItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfRapport") + directMailAddition,
                Command = _commandCollection["CommandExportPdfDirectMailRapport"],
                CommandTarget = target
            };
            if (pdfDirectMailRapportItem != null) RestrictionController.EnableRestrictionChecks(pdfDirectMailRapportItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfRapport");

            // The MAPI suffix is appended to headers the same way as the direct-mail suffix.
            // Unlike the direct-mail children, each MAPI entry passes a key of its own containing
            // "Mapi".
            var mapiAddition = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMapiAddition");

            var pdfMapiItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdf") + mapiAddition,
                CommandTarget = target
            };
            if (pdfMapiItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapi");

            var pdfMapiProcessItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfProcess") + mapiAddition,
                Command = _commandCollection["CommandExportPdfMapiProcess"],
                CommandTarget = target
            };
            if (pdfMapiProcessItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiProcessItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapiProcess");

            var pdfMapiPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedPackingList") + mapiAddition,
                Command = _commandCollection["CommandExportPdfMapiPackingList"],
                CommandTarget = target
            };
            if (pdfMapiPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapiGroupedPackingList");

            var pdfMapiNonGroupedPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfPackingList") + mapiAddition,
                Command = _commandCollection["CommandExportPdfMapiNonGroupedPackingList"],
                CommandTarget = target
            };
            if (pdfMapiNonGroupedPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiNonGroupedPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapiPackingList");

            var pdfMapiSummarizedPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfSummarizedPackingList") + mapiAddition,
                Command = _commandCollection["CommandExportPdfMapiSummarizedPackingList"],
                CommandTarget = target
            };
            if (pdfMapiSummarizedPackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiSummarizedPackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapiSummarizedPackingList");

            var pdfMapiGroupedBySubGroupAndTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedBySubGroupAndTradePackingList") + mapiAddition,
                Command = _commandCollection["CommandExportPdfMapiGroupedBySubGroupAndTradePackingList"],
                CommandTarget = target
            };
            if (pdfMapiGroupedBySubGroupAndTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiGroupedBySubGroupAndTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapiGroupedBySubGroupAndTradePackingList");

            var pdfMapiGroupedByTradePackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedByTradePackingList") + mapiAddition,
                Command = _commandCollection["CommandExportPdfMapiGroupedByTradePackingList"],
                CommandTarget = target
            };
            if (pdfMapiGroupedByTradePackingListItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiGroupedByTradePackingListItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapiGroupedByTradePackingList");

            var pdfMapiRapportItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfRapport") + mapiAddition,
                Command = _commandCollection["CommandExportPdfMapiRapport"],
                CommandTarget = target
            };
            if (pdfMapiRapportItem != null) RestrictionController.EnableRestrictionChecks(pdfMapiRapportItem, OwnerType.ProcessRibbon, "ContextMenuExportPdfMapiRapport");

            // Only this export header is passed to RestrictionController. The export entries below
            // are built without restriction calls, and several of them are intermediate headers
            // with no Command that group format-specific leaves.
            var exportItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExport"),
                CommandTarget = target
            };
            if (exportItem != null) RestrictionController.EnableRestrictionChecks(exportItem, OwnerType.ProcessRibbon, "ContextMenuExport");

            // The outgoing invoice book, and the per-branch variant below, are headers that each
            // receive a single PDF child. Those children reuse the general "ContextMenuExportPdf"
            // header translation.
            var exportOutgoingInvoceBookMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOutgoingInvoiceBook"),
                CommandTarget = target
            };
            var exportOutgoingInvoceBookPdfMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdf"),
                Command = _commandCollection["CommandExportOutgoingInvoiceBookPdf"],
                CommandTarget = target,
            };
            var exportOutgoingInvoceBookPerBranchMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOutgoingInvoiceBookPerBranch"),
                CommandTarget = target
            };
            var exportOutgoingInvoceBookPerBranchPdfMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdf"),
                Command = _commandCollection["CommandExportOutgoingInvoiceBookPerBranchPdf"],
                CommandTarget = target
            };
            // Open payments get three export formats under one header: PDF, CSV and XLSX, each
            // bound to its own command name.
            var exportOpenPaymentMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportOpenPaymentMenuItem"),
                CommandTarget = target
            };
            var exportOpenPaymentPdfMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportOpenPaymentPdf"),
                Command = _commandCollection["CommandExportOpenPaymentPdf"],
                CommandTarget = target,
            };
            var exportOpenPaymentCsvMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportOpenPaymentCSV"),
                Command = _commandCollection["CommandExportOpenPaymentCSV"],
                CommandTarget = target
            };
            var exportOpenPaymentXlsxMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportOpenPaymentXLSX"),
                Command = _commandCollection["CommandExportOpenPaymentXLSX"],
                CommandTarget = target
            };
            // The technician deployment, technician article deployment and time tracking exports
            // follow the same header-plus-format pattern. Their command names have no "Command"
            // prefix, and the dictionary must hold them exactly as written.
            var exportTechDepMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportTechnicianDeploymentReportsMenuItem"),
                CommandTarget = target
            };
            var exportTechDepXlsxMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportTechnicianDeploymentReportsXLSX"),
                Command = _commandCollection["ExportTechnicianDeploymentReportsXLSX"],
                CommandTarget = target
            };
            var exportTecArtDepMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportTechnicianArticleDeploymentReportsMenuItem"),
                CommandTarget = target
            };
            var exportTecArtDepXlsxMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportTechnicianArticleDeploymentReportsXLSXMenuItem"),
                Command = _commandCollection["ExportTechnicianArticleDeploymentReportsXLSX"],
                CommandTarget = target
            };
            var exportTimTraMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportTimeTrackingsMenuItem"),
                CommandTarget = target
            };
            var exportTimTraPdfMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportTimeTrackingsPdfMenuItem"),
                Command = _commandCollection["ExportTimeTrackingsPdf"],
                CommandTarget = target
            };
            // The uploaded-document export is a leaf with its own command and sits directly under
            // the export header, without a format submenu.
            var exportUploadedDocumentMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportUploadedDocumentMenuItem"),
                Command = _commandCollection["ExportUploadedDocument"],
                CommandTarget = target
            };
            var exportOpenEquipmentMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOpenEquipment"),
                CommandTarget = target,
            };
            var exportOpenEquipmentPdfMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdf"),
                Command = _commandCollection["CommandExportOpenEquipmentPdf"],
                CommandTarget = target
            };

            // The payment entries (incoming, outgoing and collective payment), together with
            // exchange rate and price sync, form one group in the assembled menu.
            var paymentItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuPayment"),
                Command = _commandCollection["CommandPaymentProcess"],
                CommandTarget = target
            };
            if (paymentItem != null) RestrictionController.EnableRestrictionChecks(paymentItem, OwnerType.ProcessRibbon, "CreatePayment");

            var outgoingPaymentItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOutgoingPayment"),
                Command = _commandCollection["CommandOutgoingPaymentProcess"],
                CommandTarget = target
            };
            if (outgoingPaymentItem != null) RestrictionController.EnableRestrictionChecks(outgoingPaymentItem, OwnerType.ProcessRibbon, "CreateOutgoingPayment");

            var collectivePaymentItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCollectivePayment"),
                Command = _commandCollection["CommandCollectivePaymentProcess"],
                CommandTarget = target
            };
            if (collectivePaymentItem != null) RestrictionController.EnableRestrictionChecks(collectivePaymentItem, OwnerType.ProcessRibbon, "CreateCollectivePaymentItem");

            var exchangeRateItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExchangeRate"),
                Command = _commandCollection["CommandExchangeRateProcess"],
                CommandTarget = target
            };
            if (exchangeRateItem != null) RestrictionController.EnableRestrictionChecks(exchangeRateItem, OwnerType.ProcessRibbon, "ExchangeRate");

            // "CommandSyncPricesProcess" serves as translation key, command name and restriction
            // key all at once, so renaming it in any one place breaks that role independently.
            var syncPricesItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncPricesProcess"),
                Command = _commandCollection["CommandSyncPricesProcess"],
                CommandTarget = target
            };
            if (syncPricesItem != null) RestrictionController.EnableRestrictionChecks(syncPricesItem, OwnerType.ProcessRibbon, "CommandSyncPricesProcess");

            // Finish, cancel and authorize-for-editing are built in sequence and shown together as
            // one group between separators.
            var finishItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCloseProcess"),
                Command = _commandCollection["CommandFinishProcess"],
                CommandTarget = target
            };
            if (finishItem != null) RestrictionController.EnableRestrictionChecks(finishItem, OwnerType.ProcessRibbon, "CloseProcess");

            var cancelItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCancelProcess"),
                Command = _commandCollection["CommandCancelProcess"],
                CommandTarget = target
            };
            if (cancelItem != null) RestrictionController.EnableRestrictionChecks(cancelItem, OwnerType.ProcessRibbon, "CancelProcess");

            var authorizeForEditingItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAuthorizeForEditing"),
                Command = _commandCollection["CommandProcessAuthorizeForEditing"],
                CommandTarget = target
            };
            if (authorizeForEditingItem != null) RestrictionController.EnableRestrictionChecks(authorizeForEditingItem, OwnerType.ProcessRibbon, "ProcessAuthorizeForEditing");

            var showProcessStatusItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuShowProcessStatus"),
                Command = _commandCollection["CommandShowProcessStatus"],
                CommandTarget = target
            };
            if (showProcessStatusItem != null) RestrictionController.EnableRestrictionChecks(showProcessStatusItem, OwnerType.ProcessRibbon, "ShowProcessStatus");

            // The two SEPA export entries end up in the closing group next to the status, check
            // and bookkeeping entries.
            var exportSepaCreditTransferItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportSEPACreditTransfer"),
                Command = _commandCollection["CommandSEPAExportCreditTransfer"],
                CommandTarget = target
            };
            if (exportSepaCreditTransferItem != null) RestrictionController.EnableRestrictionChecks(exportSepaCreditTransferItem, OwnerType.ProcessRibbon, "SEPAExportCreditTransfer");

            var exportSepaDirectDebitItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportSEPADirectDebit"),
                Command = _commandCollection["CommandSEPAExportDirectDebit"],
                CommandTarget = target
            };
            if (exportSepaDirectDebitItem != null) RestrictionController.EnableRestrictionChecks(exportSepaDirectDebitItem, OwnerType.ProcessRibbon, "SEPAExportDirectDebit");

            var editRentalInstancesItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditRentalInstances"),
                Command = _commandCollection["CommandEditRentalInstances"],
                CommandTarget = target
            };
            if (editRentalInstancesItem != null) RestrictionController.EnableRestrictionChecks(editRentalInstancesItem, OwnerType.ProcessRibbon, "MenuEditRentalInstances");

            var checkProcessesItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCheckProcesses"),
                Command = _commandCollection["CommandCheckAllProcesses"],
                CommandTarget = target
            };
            if (checkProcessesItem != null) RestrictionController.EnableRestrictionChecks(checkProcessesItem, OwnerType.ProcessRibbon, "CheckProcesses");

            // The update-status entry has no Command. Its submenu is filled by the loop over
            // ProcessStatus.GetStati() further below.
            var updateStatusItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuUpdateStatus"),
                CommandTarget = target
            };
            if (updateStatusItem != null) RestrictionController.EnableRestrictionChecks(updateStatusItem, OwnerType.ProcessRibbon, "ProcessStatus");

            // This entry and the next two set no CommandTarget, so WPF routes their commands from
            // the element with keyboard focus instead of from target.
            var cashDiscountMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCashDiscountCalculator"),
                Command = _commandCollection["CommandCashDiscountCalculator"],
            };
            RestrictionController.EnableRestrictionChecks(cashDiscountMenuItem, OwnerType.ProcessRibbon, "CashDiscountCalculator");

            var releasedForFAExportMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetReleasedForFAExport"),
                Command = _commandCollection["CommandSetReleasedForFAExport"],
            };
            RestrictionController.EnableRestrictionChecks(releasedForFAExportMenuItem, OwnerType.ProcessRibbon, "ReleaseForFAExport");

            var editCancellationDetailsMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditCancellationDetails"),
                Command = _commandCollection["CommandEditCancellationDetails"],
            };
            RestrictionController.EnableRestrictionChecks(editCancellationDetailsMenuItem, OwnerType.ProcessRibbon, "EditCancellationDetails");

            // The reset-flag entry only heads a submenu; its single child, the DATEV2 reset, is
            // attached during assembly.
            var resetPropertyTypeFlagItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ResetPropertyTypeFlag"),
                CommandTarget = target,
            };
            if (resetPropertyTypeFlagItem != null) RestrictionController.EnableRestrictionChecks(resetPropertyTypeFlagItem, OwnerType.ProcessRibbon, "ResetPropertyTypeFlag");

            var resetPropertyTypeFlagDATEV2Item = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ResetDATEV2Flag"),
                Command = _commandCollection["CommandResetFlagDATEV2"],
                CommandTarget = target,
            };
            if (resetPropertyTypeFlagDATEV2Item != null) RestrictionController.EnableRestrictionChecks(resetPropertyTypeFlagDATEV2Item, OwnerType.ProcessRibbon, "ResetDATEV2Flag");

            var createProcessReminder = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateProcessReminder"),
                Command = _commandCollection["CommandCreateProcessReminder"],
                CommandTarget = target,
            };
            if (createProcessReminder != null) RestrictionController.EnableRestrictionChecks(createProcessReminder, OwnerType.ProcessRibbon, "ButtonCreateReminder");

            // The employment entry also sets no CommandTarget, and its header translation key is
            // the command name itself.
            var showEmploymentForProcessItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandShowEmploymentForProcess"),
                Command = _commandCollection["CommandShowEmploymentForProcess"]
            };
            if (showEmploymentForProcessItem != null) RestrictionController.EnableRestrictionChecks(showEmploymentForProcessItem, OwnerType.ProcessRibbon, "ShowEmploymentForProcess");

            // One entry is created per status from ProcessStatus.GetStati(). All of them share
            // "CommandUpdateStatus" and differ only in CommandParameter, which carries the status
            // object to the command handler. With three statuses the submenu has three entries, in
            // the order GetStati returns them; with none it is empty while the header remains.
            foreach (var pStatus in ProcessStatus.GetStati())
            {
                var item = new MenuItem
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),

                    Header = pStatus.DisplayName,
                    Command = _commandCollection["CommandUpdateStatus"],
                    CommandParameter = pStatus,
                    CommandTarget = target
                };
                updateStatusItem.Items.Add(item);
            }

            // The configurator entry is built in steps because its header depends on
            // TentConfigurator. With the flag on, the tent translation is used; otherwise the case
            // translation. Both variants invoke the same command and pass the same restriction
            // key, so only the label differs.
            var callCaseConfiguratorItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
            };
            if (_dataCollection.IxriNoSettings.TentConfigurator)
            {
                callCaseConfiguratorItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandOpenTentConfigurator");
            }
            else
            {
                callCaseConfiguratorItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandOpenCaseConfigurator");
            }
            // Command and target are set after the header choice, with the same values in both
            // branches.
            callCaseConfiguratorItem.Command = _commandCollection["CommandOpenCaseConfigurator"];
            callCaseConfiguratorItem.CommandTarget = target;
            if (callCaseConfiguratorItem != null) RestrictionController.EnableRestrictionChecks(callCaseConfiguratorItem, OwnerType.ProcessRibbon, "ButtonOpenCaseConfigurator");


            // The import header has no Command. Its five children, one per import file format, set
            // no CommandTarget, so their commands route from the element with keyboard focus.
            var extendedImportMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuImportProcess"),
                CommandTarget = target
            };
            if (extendedImportMenuItem != null) RestrictionController.EnableRestrictionChecks(extendedImportMenuItem, OwnerType.ProcessRibbon, "ImportBlock");

            var importRealizzerMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Realizzer"),
                Command = _commandCollection["CommandImportRealizzerFile"],
            };
            if (importRealizzerMenuItem != null) RestrictionController.EnableRestrictionChecks(importRealizzerMenuItem, OwnerType.ProcessRibbon, "ButtonImportRealizzer");

            var importPythaMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Pytha"),
                Command = _commandCollection["CommandImportPythaFile"],
            };
            if (importPythaMenuItem != null) RestrictionController.EnableRestrictionChecks(importPythaMenuItem, OwnerType.ProcessRibbon, "ButtonImportPytha");

            var importEasyRaumMenu = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("EasyRaum"),
                Command = _commandCollection["CommandImportEasyRaumFile"],
            };
            if (importEasyRaumMenu != null) RestrictionController.EnableRestrictionChecks(importEasyRaumMenu, OwnerType.ProcessRibbon, "ButtonImportEasyraum");

            var importFreeLineMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("LiNear"),
                Command = _commandCollection["CommandImportLiNearFile"],
            };
            if (importFreeLineMenuItem != null) RestrictionController.EnableRestrictionChecks(importFreeLineMenuItem, OwnerType.ProcessRibbon, "ButtonImportLiNear");

            // The SketchUp import carries a "Ctrl+B" style hint built from the translated
            // modifier, the only import entry with one.
            var importSketchUpMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("SketchUp"),
                Command = _commandCollection["CommandImportSketchUpFile"],
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+B"
            };
            if (importSketchUpMenuItem != null) RestrictionController.EnableRestrictionChecks(importSketchUpMenuItem, OwnerType.ProcessRibbon, "ButtonImportSketchUp");

            // The dunning entry passes "CommandDunningBlock" both as command name and as
            // restriction key, and sets no CommandTarget.
            var dunningItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("DunningBlock"),
                Command = _commandCollection["CommandDunningBlock"],
            };
            if (dunningItem != null) RestrictionController.EnableRestrictionChecks(dunningItem, OwnerType.ProcessRibbon, "CommandDunningBlock");

            extendedImportMenuItem.Items.Add(importRealizzerMenuItem);
            extendedImportMenuItem.Items.Add(importPythaMenuItem);
            extendedImportMenuItem.Items.Add(importEasyRaumMenu);
            extendedImportMenuItem.Items.Add(importFreeLineMenuItem);
            extendedImportMenuItem.Items.Add(importSketchUpMenuItem);

            // Assembly starts here, in display order. Separators divide the sections: new; edit,
            // connect, alternate handler, positions, slip runtime; copy, copy identifier, delete;
            // convert and status; print and the export submenus; finish, cancel, authorize;
            // payments; rental instances; optional entries; status and bookkeeping tools;
            // employment; configurator and import.
            objectList.Add(newItem);
            objectList.Add(new Separator());
            objectList.Add(editItem);
            objectList.Add(connectItem);
            objectList.Add(editAlternateHandlerItem);
            objectList.Add(editPositionsItem);
            objectList.Add(editPropertiesItem);
            objectList.Add(new Separator());
            objectList.Add(copyItem);
            objectList.Add(copyProcessIdentifierItem);
            objectList.Add(deleteItem);
            objectList.Add(new Separator());
            objectList.Add(processConvertItem);
            objectList.Add(updateStatusItem);
            objectList.Add(new Separator());
            objectList.Add(printItem);
            // Children are added to printItem after printItem is already in the list. The list
            // holds the same instance, so the submenu is complete when shown. The non-grouped
            // packing list is placed before the grouped one here, unlike the construction order.
            printItem.Items.Add(printProcessItem);
            printItem.Items.Add(nonGroupedPrintPackingListItem);
            printItem.Items.Add(printPackingListItem);
            printItem.Items.Add(printSummarizedPackingListItem);
            printItem.Items.Add(printGroupedBySubGroupAndTradePackingListItem);
            printItem.Items.Add(printGroupedByTradePackingListItem);
            printItem.Items.Add(printRapportItem);
            objectList.Add(pdfItem);
            pdfItem.Items.Add(pdfProcessItem);
            pdfItem.Items.Add(pdfNonGroupedPackingListItem);
            pdfItem.Items.Add(pdfPackingListItem);
            pdfItem.Items.Add(pdfSummarizedPackingListItem);
            pdfItem.Items.Add(pdfGroupedBySubGroupAndTradePackingListItem);
            pdfItem.Items.Add(pdfGroupedByTradePackingListItem);
            pdfItem.Items.Add(pdfRapportItem);
            objectList.Add(pdfDirectMailItem);
            pdfDirectMailItem.Items.Add(pdfDirectMailProcessItem);
            pdfDirectMailItem.Items.Add(pdfDirectMailNonGroupedPackingListItem);
            pdfDirectMailItem.Items.Add(pdfDirectMailPackingListItem);
            pdfDirectMailItem.Items.Add(pdfDirectMailSummarizedPackingListItem);
            pdfDirectMailItem.Items.Add(pdfDirectMailGroupedBySubGroupAndTradePackingListItem);
            pdfDirectMailItem.Items.Add(pdfDirectMailGroupedByTradePackingListItem);
            pdfDirectMailItem.Items.Add(pdfDirectMailRapportItem);
            objectList.Add(pdfMapiItem);
            pdfMapiItem.Items.Add(pdfMapiProcessItem);
            pdfMapiItem.Items.Add(pdfMapiNonGroupedPackingListItem);
            pdfMapiItem.Items.Add(pdfMapiPackingListItem);
            pdfMapiItem.Items.Add(pdfMapiSummarizedPackingListItem);
            pdfMapiItem.Items.Add(pdfMapiGroupedBySubGroupAndTradePackingListItem);
            pdfMapiItem.Items.Add(pdfMapiGroupedByTradePackingListItem);
            pdfMapiItem.Items.Add(pdfMapiRapportItem);
            // The export tree nests two levels. exportItem holds format headers and one leaf, and
            // each header holds its format entries.
            objectList.Add(exportItem);
            exportItem.Items.Add(exportOutgoingInvoceBookMenuItem);
            exportOutgoingInvoceBookMenuItem.Items.Add(exportOutgoingInvoceBookPdfMenuItem);
            exportItem.Items.Add(exportOutgoingInvoceBookPerBranchMenuItem);
            exportOutgoingInvoceBookPerBranchMenuItem.Items.Add(exportOutgoingInvoceBookPerBranchPdfMenuItem);
            exportItem.Items.Add(exportOpenPaymentMenuItem);
            exportOpenPaymentMenuItem.Items.Add(exportOpenPaymentPdfMenuItem);
            exportOpenPaymentMenuItem.Items.Add(exportOpenPaymentCsvMenuItem);
            exportOpenPaymentMenuItem.Items.Add(exportOpenPaymentXlsxMenuItem);
            exportItem.Items.Add(exportTechDepMenuItem);
            exportTechDepMenuItem.Items.Add(exportTechDepXlsxMenuItem);
            exportItem.Items.Add(exportTecArtDepMenuItem);
            exportTecArtDepMenuItem.Items.Add(exportTecArtDepXlsxMenuItem);
            exportItem.Items.Add(exportUploadedDocumentMenuItem);
            exportItem.Items.Add(exportTimTraMenuItem);
            exportTimTraMenuItem.Items.Add(exportTimTraPdfMenuItem);
            exportOpenEquipmentMenuItem.Items.Add(exportOpenEquipmentPdfMenuItem);
            objectList.Add(new Separator());

            // Finish, cancel and authorize form their own section, closed by a separator before
            // the payment group.
            objectList.Add(finishItem);
            objectList.Add(cancelItem);
            objectList.Add(authorizeForEditingItem);
            objectList.Add(new Separator());

            objectList.Add(paymentItem);
            objectList.Add(outgoingPaymentItem);
            objectList.Add(collectivePaymentItem);
            objectList.Add(exchangeRateItem);
            objectList.Add(syncPricesItem);
            objectList.Add(new Separator());
            objectList.Add(editRentalInstancesItem);
            objectList.Add(new Separator());

            // The dunning entry goes directly after the rental-instances separator, ahead of the
            // optional entries.
            if (dunningItem != null)
            {
                objectList.Add(dunningItem);
            }

            // The article-transfer entry is created only inside this branch. Hosts without
            // "CommandTransferProcessArticles" get neither the entry nor its restriction call.
            if (_commandCollection.ContainsKey("CommandTransferProcessArticles"))
            {
                var transferProcessesArticlesItem = new MenuItem
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuTransferProcessArticles"),
                    Command = _commandCollection["CommandTransferProcessArticles"],
                    CommandTarget = target
                };
                if (transferProcessesArticlesItem != null) RestrictionController.EnableRestrictionChecks(transferProcessesArticlesItem, OwnerType.ProcessRibbon, "TransferProcessArticles");
                
                objectList.Add(transferProcessesArticlesItem);
            }

            // The follow-up and transport entries are null when their commands are absent and are
            // skipped then. The lack-quantities header is never null, so it is always added.
            if (followupItem != null) objectList.Add(followupItem);
            if (showUnplannedPositionsForTransportItem != null) objectList.Add(showUnplannedPositionsForTransportItem);
            if (createOrderLackQuantityItem != null) objectList.Add(createOrderLackQuantityItem);

            // The closing tool group follows: process status, check all processes, cash discount,
            // FA export release, both SEPA exports, cancellation details, the reset-flag header
            // and the reminder entry.
            objectList.Add(new Separator());
            objectList.Add(showProcessStatusItem);
            objectList.Add(checkProcessesItem);
            objectList.Add(cashDiscountMenuItem);
            objectList.Add(releasedForFAExportMenuItem);
            objectList.Add(exportSepaCreditTransferItem);
            objectList.Add(exportSepaDirectDebitItem);
            objectList.Add(editCancellationDetailsMenuItem);
            objectList.Add(resetPropertyTypeFlagItem);
            // The DATEV2 reset is the only child of the reset-flag header, which was already
            // placed in the list on the line above.
            resetPropertyTypeFlagItem.Items.Add(resetPropertyTypeFlagDATEV2Item);
            objectList.Add(createProcessReminder);
            objectList.Add(new Separator());
            objectList.Add(showEmploymentForProcessItem);
            objectList.Add(new Separator());

            // The configurator entry is shown when either CaseConfigurator or TentConfigurator is
            // on. With TentConfigurator on, it carries the tent label chosen earlier.
            if (_dataCollection.IxriNoSettings.CaseConfigurator || _dataCollection.IxriNoSettings.TentConfigurator)
            {
                objectList.Add(callCaseConfiguratorItem);
            }
            
            // Import is the last entry, and no separator follows it.
            objectList.Add(extendedImportMenuItem);
            return objectList;
        }

        /// <summary>
        /// Returns a new copy entry on every call, so each menu that includes it gets its own
        /// instance and no MenuItem ends up with two parents.
        /// </summary>
        private MenuItem GetCopyProcessMenuItem(IInputElement target)
        {
            var copyItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyProcess"),
                Command = _commandCollection["CommandCopyProcess"],
                CommandTarget = target
            };
            if (copyItem != null) RestrictionController.EnableRestrictionChecks(copyItem, OwnerType.ProcessRibbon, "ButtonCopy");
            // With a "Ctrl" translation the hint reads "Ctrl+D". It is display text only.
            copyItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";
            return copyItem;
        }

        /// <summary>
        /// Returns the follow-up entry only when "CommandShowFollowUps" is registered, and null
        /// otherwise. Callers must therefore test the result before adding it.
        /// </summary>
        private MenuItem GetFollowUpMenuItems(IInputElement target)
        {
            MenuItem followupItem = null;
            if (_commandCollection.ContainsKey("CommandShowFollowUps"))
            {
                followupItem = new MenuItem
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuShowFollowUp"),
                    Command = _commandCollection["CommandShowFollowUps"],
                    CommandTarget = target
                };
                // The restriction key is "CreateFollowUp", which differs from the command name
                // "CommandShowFollowUps".
                if (followupItem != null) RestrictionController.EnableRestrictionChecks(followupItem, OwnerType.ProcessRibbon, "CreateFollowUp");
            }
            return followupItem;
        }

        /// <summary>
        /// Builds the lack-quantities header and adds up to two children, one for a new rental
        /// process and one for a new selling process, each only when its command name is
        /// registered. The header has no Command and no CommandTarget. With neither name present
        /// the header is still returned with an empty submenu; with only the selling name present
        /// it has one child.
        /// </summary>
        private MenuItem GetLackQuantitiesMenuItems(IInputElement target)
        {
            var createOrderLackQuantity = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuLackQuantities"),
            };

            // Testing the name first avoids the indexer's KeyNotFoundException for hosts that do
            // not register the command. The child and its restriction call are then both skipped.
            if (_commandCollection.ContainsKey("CommandLackQuantitiesCreateNewRentalProcess"))
            {
                var createNewRenting = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuLackQuantitiesCreateNewRentalProcess"),
                    Command = _commandCollection["CommandLackQuantitiesCreateNewRentalProcess"],
                    CommandTarget = target
                };
                createOrderLackQuantity.Items.Add(createNewRenting);
                if (createNewRenting != null) RestrictionController.EnableRestrictionChecks(createNewRenting, OwnerType.ProcessRibbon, "ContextMenuLackQuantitiesCreateNewRentalProcess");
            }

            // The selling-process child follows the same pattern, under its own command name and
            // restriction key.
            if (_commandCollection.ContainsKey("CommandLackQuantitiesCreateNewSellingProcess"))
            {
                var createNewPurchase = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuLackQuantitiesCreateNewSellingProcess"),
                    Command = _commandCollection["CommandLackQuantitiesCreateNewSellingProcess"],
                    CommandTarget = target
                };
                createOrderLackQuantity.Items.Add(createNewPurchase);
                if (createNewPurchase != null) RestrictionController.EnableRestrictionChecks(createNewPurchase, OwnerType.ProcessRibbon, "ContextMenuLackQuantitiesCreateNewSellingProcess");
            }
            // The header is returned whether or not any children were added, so callers can add it
            // without a null check.
            return createOrderLackQuantity;
        }

        /// <summary>
        /// Builds the convert submenu. The fixed conversions are created and passed to
        /// RestrictionController first, while the optional conversions are created only when their
        /// command names exist. Insertion then goes as follows: outgoing documents, a separator,
        /// incoming documents, each optional conversion behind its own separator, one fixed
        /// separator, and the revision entries.
        /// </summary>
        private MenuItem GetProcessConvertMenuItems(IInputElement target)
        {
            // The header has no Command. Its restriction key "ButtonConvert" applies to the whole
            // convert group.
            var processConvert = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertProcess"),
                CommandTarget = target
            };
            if (processConvert != null) RestrictionController.EnableRestrictionChecks(processConvert, OwnerType.ProcessRibbon, "ButtonConvert");

            var processConvertToOffer = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToOffer"),
                Command = _commandCollection["CommandConvertToOffer"],
                CommandTarget = target
            };
            if (processConvertToOffer != null) RestrictionController.EnableRestrictionChecks(processConvertToOffer, OwnerType.ProcessRibbon, "ConvertToOffer");

            var processConvertToConfirmation = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToConfirmation"),
                Command = _commandCollection["CommandConvertToConfirmation"],
                CommandTarget = target
            };
            if (processConvertToConfirmation != null) RestrictionController.EnableRestrictionChecks(processConvertToConfirmation, OwnerType.ProcessRibbon, "ConvertToConfirmation");

            var processConvertToInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToFullInvoice"),
                Command = _commandCollection["CommandConvertToFullInvoice"],
                CommandTarget = target
            };
            if (processConvertToInvoice != null) RestrictionController.EnableRestrictionChecks(processConvertToInvoice, OwnerType.ProcessRibbon, "ConvertToFullInvoice");

            var partialProcessConvertToInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToPartialInvoice"),
                Command = _commandCollection["CommandConvertToPartialInvoice"],
                CommandTarget = target
            };
            if (partialProcessConvertToInvoice != null) RestrictionController.EnableRestrictionChecks(partialProcessConvertToInvoice, OwnerType.ProcessRibbon, "ConvertToPartialInvoice");

            var partialProcessConvertToRuntimeInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToPartialRuntimeInvoice"),
                Command = _commandCollection["CommandConvertToPartialRuntimeInvoice"],
                CommandTarget = target
            };
            if (partialProcessConvertToRuntimeInvoice != null) RestrictionController.EnableRestrictionChecks(partialProcessConvertToRuntimeInvoice, OwnerType.ProcessRibbon, "ConvertToPartialRuntimeInvoice");

            var processConvertToDownPaymentInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToDownPaymentInvoice"),
                Command = _commandCollection["CommandConvertToDownPaymentInvoice"],
                CommandTarget = target
            };
            if (processConvertToDownPaymentInvoice != null) RestrictionController.EnableRestrictionChecks(processConvertToDownPaymentInvoice, OwnerType.ProcessRibbon, "ConvertToDownPaymentInvoice");

            var processConvertToProgressBillingInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToProgressBillingInvoice"),
                Command = _commandCollection["CommandConvertToProgressBillingInvoice"],
                CommandTarget = target
            };
            if (processConvertToProgressBillingInvoice != null) RestrictionController.EnableRestrictionChecks(processConvertToProgressBillingInvoice, OwnerType.ProcessRibbon, "ConvertToProgressBillingInvoice");

            var processConvertToDeliveryNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToFullDeliveryNote"),
                Command = _commandCollection["CommandConvertToFullDeliveryNote"],
                CommandTarget = target
            };
            if (processConvertToDeliveryNote != null) RestrictionController.EnableRestrictionChecks(processConvertToDeliveryNote, OwnerType.ProcessRibbon, "ConvertToFullDeliveryNote");

            var partialProcessConvertToDeliveryNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToPartialDeliveryNote"),
                Command = _commandCollection["CommandConvertToPartialDeliveryNote"],
                CommandTarget = target
            };
            if (partialProcessConvertToDeliveryNote != null) RestrictionController.EnableRestrictionChecks(partialProcessConvertToDeliveryNote, OwnerType.ProcessRibbon, "ConvertToPartialDeliveryNote");

            var processConvertToReminder = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToReminder"),
                Command = _commandCollection["CommandConvertToReminder"],
                CommandTarget = target
            };
            if (processConvertToReminder != null) RestrictionController.EnableRestrictionChecks(processConvertToReminder, OwnerType.ProcessRibbon, "ConvertToReminder");

            var processConvertToProformaInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToProformaInvoice"),
                Command = _commandCollection["CommandConvertToProformaInvoice"],
                CommandTarget = target
            };
            if (processConvertToProformaInvoice != null) RestrictionController.EnableRestrictionChecks(processConvertToProformaInvoice, OwnerType.ProcessRibbon, "ConvertToProformaInvoice");

            var processConvertToCreditNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToCreditNote"),
                Command = _commandCollection["CommandConvertToCreditNote"],
                CommandTarget = target
            };
            if (processConvertToCreditNote != null) RestrictionController.EnableRestrictionChecks(processConvertToCreditNote, OwnerType.ProcessRibbon, "ConvertToCreditNote");

            var processConvertToConfigurableCreditNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToConfigurableCreditNote"),
                Command = _commandCollection["CommandConvertToConfigurableCreditNote"],
                CommandTarget = target
            };
            if (processConvertToConfigurableCreditNote != null) RestrictionController.EnableRestrictionChecks(processConvertToConfigurableCreditNote, OwnerType.ProcessRibbon, "ConvertToConfigurableCreditNote");

            var partialProcessConvertToRuntimeCreditNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToPartialRuntimeCreditNote"),
                Command = _commandCollection["CommandConvertToPartialRuntimeCreditNote"],
                CommandTarget = target
            };
            if (partialProcessConvertToRuntimeCreditNote != null) RestrictionController.EnableRestrictionChecks(partialProcessConvertToRuntimeCreditNote, OwnerType.ProcessRibbon, "ConvertToPartialRuntimeCreditNote");

            var processConvertToReli = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToReLi"),
                Command = _commandCollection["CommandConvertToReLi"],
                CommandTarget = target
            };
            if (processConvertToReli != null) RestrictionController.EnableRestrictionChecks(processConvertToReli, OwnerType.ProcessRibbon, "ConvertToReli");

            var processConvertToInquiry = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToInquiry"),
                Command = _commandCollection["CommandConvertToInquiry"],
                CommandTarget = target
            };
            if (processConvertToInquiry != null) RestrictionController.EnableRestrictionChecks(processConvertToInquiry, OwnerType.ProcessRibbon, "ConvertToInquiry");

            var processConvertToOrder = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToOrder"),
                Command = _commandCollection["CommandConvertToOrder"],
                CommandTarget = target
            };
            if (processConvertToOrder != null) RestrictionController.EnableRestrictionChecks(processConvertToOrder, OwnerType.ProcessRibbon, "ConvertToOrder");

            var processConvertToInComingInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToFullIncomingInvoice"),
                Command = _commandCollection["CommandConvertToFullIncomingInvoice"],
                CommandTarget = target
            };
            if (processConvertToInComingInvoice != null) RestrictionController.EnableRestrictionChecks(processConvertToInComingInvoice, OwnerType.ProcessRibbon, "ConvertToFullIncomingInvoice");

            var partialProcessConvertToIncomingInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToPartialIncomingInvoice"),
                Command = _commandCollection["CommandConvertToPartialIncomingInvoice"],
                CommandTarget = target
            };
            if (partialProcessConvertToIncomingInvoice != null) RestrictionController.EnableRestrictionChecks(partialProcessConvertToIncomingInvoice, OwnerType.ProcessRibbon, "ConvertToPartialIncomingInvoice");

            var processConvertToDownPaymentIncomingInvoice = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToDownPaymentIncomingInvoice"),
                Command = _commandCollection["CommandConvertToDownPaymentIncomingInvoice"],
                CommandTarget = target
            };
            if (processConvertToDownPaymentIncomingInvoice != null) RestrictionController.EnableRestrictionChecks(processConvertToDownPaymentIncomingInvoice, OwnerType.ProcessRibbon, "ConvertToDownPaymentIncomingInvoice");

            var processConvertToReceiptNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToReceiptNote"),
                Command = _commandCollection["CommandConvertToReceiptNote"],
                CommandTarget = target
            };
            if (processConvertToReceiptNote != null) RestrictionController.EnableRestrictionChecks(processConvertToReceiptNote, OwnerType.ProcessRibbon, "ConvertToReceiptNote");

            var processConvertToReturnDelivery = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToReturnDelivery"),
                Command = _commandCollection["CommandConvertToReturnDelivery"],
                CommandTarget = target
            };
            if (processConvertToReturnDelivery != null) RestrictionController.EnableRestrictionChecks(processConvertToReturnDelivery, OwnerType.ProcessRibbon, "ConvertToReturnDelivery");

            var processConvertToIncomingCreditNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToIncomingCreditNote"),
                Command = _commandCollection["CommandConvertToIncomingCreditNote"],
                CommandTarget = target
            };
            if (processConvertToIncomingCreditNote != null) RestrictionController.EnableRestrictionChecks(processConvertToIncomingCreditNote, OwnerType.ProcessRibbon, "ConvertToIncomingCreditNote");

            var processConvertToConfigurableIncomingCreditNote = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToConfigurableIncomingCreditNote"),
                Command = _commandCollection["CommandConvertToConfigurableIncomingCreditNote"],
                CommandTarget = target
            };
            if (processConvertToConfigurableIncomingCreditNote != null) RestrictionController.EnableRestrictionChecks(processConvertToConfigurableIncomingCreditNote, OwnerType.ProcessRibbon, "ConvertToConfigurableIncomingCreditNote");


            // Outgoing order: offer, confirmation, pro forma, full invoice, partial invoice,
            // optional partial runtime invoice, progress billing, down payment, ReLi, full and
            // partial delivery note, reminder, credit note, configurable credit note, optional
            // partial runtime credit note.
            processConvert.Items.Add(processConvertToOffer);
            processConvert.Items.Add(processConvertToConfirmation);
            processConvert.Items.Add(processConvertToProformaInvoice);
            processConvert.Items.Add(processConvertToInvoice);
            processConvert.Items.Add(partialProcessConvertToInvoice);
            // Both partial runtime entries depend on PartialRuntimeInvoices. When it is off they
            // are still built and passed to RestrictionController above, but they are not added,
            // so the submenu closes up around them.
            if (_dataCollection.IxriNoSettings.PartialRuntimeInvoices)
                processConvert.Items.Add(partialProcessConvertToRuntimeInvoice);
            processConvert.Items.Add(processConvertToProgressBillingInvoice);
            processConvert.Items.Add(processConvertToDownPaymentInvoice);
            processConvert.Items.Add(processConvertToReli);
            processConvert.Items.Add(processConvertToDeliveryNote);
            processConvert.Items.Add(partialProcessConvertToDeliveryNote);
            processConvert.Items.Add(processConvertToReminder);
            processConvert.Items.Add(processConvertToCreditNote);
            processConvert.Items.Add(processConvertToConfigurableCreditNote);
            if (_dataCollection.IxriNoSettings.PartialRuntimeInvoices)
                processConvert.Items.Add(partialProcessConvertToRuntimeCreditNote);
            // This separator divides outgoing documents from incoming ones: inquiry, order, full
            // and partial incoming invoice, down-payment incoming invoice, receipt note, return
            // delivery, incoming credit note and configurable incoming credit note.
            processConvert.Items.Add(new Separator());
            processConvert.Items.Add(processConvertToInquiry);
            processConvert.Items.Add(processConvertToOrder);
            processConvert.Items.Add(processConvertToInComingInvoice);
            processConvert.Items.Add(partialProcessConvertToIncomingInvoice);
            processConvert.Items.Add(processConvertToDownPaymentIncomingInvoice);
            processConvert.Items.Add(processConvertToReceiptNote);
            processConvert.Items.Add(processConvertToReturnDelivery);
            processConvert.Items.Add(processConvertToIncomingCreditNote);
            processConvert.Items.Add(processConvertToConfigurableIncomingCreditNote);
            // Each optional conversion brings its own leading separator. With all three names
            // registered, three separator-and-entry pairs follow; with none, nothing is added
            // here.
            if (_commandCollection.ContainsKey("CommandConvertServiceToOrder"))
            {
                var processConvertServiceToOrder = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertServiceToOrder"),
                    Command = _commandCollection["CommandConvertServiceToOrder"],
                    CommandTarget = target
                };
                processConvert.Items.Add(new Separator());
                processConvert.Items.Add(processConvertServiceToOrder);
                if (processConvertServiceToOrder != null) RestrictionController.EnableRestrictionChecks(processConvertServiceToOrder, OwnerType.ProcessRibbon, "ConvertServiceToOrder");
            }
            if (_commandCollection.ContainsKey("CommandConvertToLetter"))
            {
                var processConvertToLetter = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToLetter"),
                    Command = _commandCollection["CommandConvertToLetter"],
                    CommandTarget = target
                };
                processConvert.Items.Add(new Separator());
                processConvert.Items.Add(processConvertToLetter);
                if (processConvertToLetter != null) RestrictionController.EnableRestrictionChecks(processConvertToLetter, OwnerType.ProcessRibbon, "ConvertToLetter");
            }
            if (_commandCollection.ContainsKey("CommandConvertSellingToInstallation"))
            {
                var processConvertSellingToInstallation = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertSellingToInstallation"),
                    Command = _commandCollection["CommandConvertSellingToInstallation"],
                    CommandTarget = target
                };
                if (processConvertSellingToInstallation != null) RestrictionController.EnableRestrictionChecks(processConvertSellingToInstallation, OwnerType.ProcessRibbon, "ConvertSellingToInstallation");
                processConvert.Items.Add(new Separator());
                processConvert.Items.Add(processConvertSellingToInstallation);
            }

            // This separator is added whatever the revision names are. When neither revision
            // command is registered, the submenu ends with it.
            processConvert.Items.Add(new Separator());

            // The revision entry is created, passed to RestrictionController and added only when
            // "CommandCreateRevision" is registered.
            if (_commandCollection.ContainsKey("CommandCreateRevision"))
            {
                var processCreateRevision = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateRevision"),
                    Command = _commandCollection["CommandCreateRevision"],
                    CommandTarget = target
                };
                if (processCreateRevision != null) RestrictionController.EnableRestrictionChecks(processCreateRevision, OwnerType.ProcessRibbon, "CreateRevision");
                processConvert.Items.Add(processCreateRevision);
            }
            // The two confirmation revision entries are added only as a pair, when both names are
            // registered; if just one exists, neither appears. They are not passed to
            // RestrictionController.
            if (_commandCollection.ContainsKey("CommandCreateConfirmationRevisionType1") && _commandCollection.ContainsKey("CommandCreateConfirmationRevisionType2"))
            {
                var processCreateConfirmationRevisionType1 = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateConfirmationRevisionType1"),
                    Command = _commandCollection["CommandCreateConfirmationRevisionType1"],
                    CommandTarget = target
                };
                var processCreateConfirmationRevisionType2 = new MenuItem()
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateConfirmationRevisionType2"),
                    Command = _commandCollection["CommandCreateConfirmationRevisionType2"],
                    CommandTarget = target
                };
                processConvert.Items.Add(processCreateConfirmationRevisionType1);
                processConvert.Items.Add(processCreateConfirmationRevisionType2);
            }

            return processConvert;
        }

        /// <summary>
        /// Builds the call section: one "call customer" header with three children for telephone 1,
        /// telephone 2 and mobile, each with its own command and restriction key. The single header
        /// is returned inside a list so it can be added like the entries from GetMenuEditItems.
        /// </summary>
        public List<object> GetMenuCallItems(IInputElement target)
        {
            var objectList = new List<object>();

            var callItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallCustomer"),
                CommandTarget = target,
            };
            if (callItem != null) RestrictionController.EnableRestrictionChecks(callItem, OwnerType.ProcessRibbon, "Call");

            var callTel1Item = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone1Customer"),
                Command = _commandCollection["CommandCallTel1"],
                CommandTarget = target
            };
            if (callTel1Item != null) RestrictionController.EnableRestrictionChecks(callTel1Item, OwnerType.ProcessRibbon, "CallTel1");

            var callTel2Item = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone2Customer"),
                Command = _commandCollection["CommandCallTel2"],
                CommandTarget = target
            };
            if (callTel2Item != null) RestrictionController.EnableRestrictionChecks(callTel2Item, OwnerType.ProcessRibbon, "CallTel2");

            var callCellItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallMobileCustomer"),
                Command = _commandCollection["CommandCallMobile"],
                CommandTarget = target
            };
            if (callCellItem != null) RestrictionController.EnableRestrictionChecks(callCellItem, OwnerType.ProcessRibbon, "CallMobile");

            // The children are attached in the order telephone 1, telephone 2, mobile. The header
            // itself has no Command.
            callItem.Items.Add(callTel1Item);
            callItem.Items.Add(callTel2Item);
            callItem.Items.Add(callCellItem);

            // The list always holds exactly one element, the call header.
            objectList.Add(callItem);

            return objectList;
        }

        /// <summary>
        /// Builds the menu for a process in the sidebar. Both "CommandShowProcess" and
        /// "CommandOpenProcess" are read with the indexer, so both names must be registered or the
        /// call throws. The entries here set no Foreground.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuProcessSidebar(IInputElement target)
        {
            var menu = new System.Windows.Controls.ContextMenu();
            var selectProcess = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuHistorySelectProcess"),
                Command = _commandCollection["CommandShowProcess"],
                CommandTarget = target
            };

            var editProcess = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuHistoryEditProcess"),
                Command = _commandCollection["CommandOpenProcess"],
                CommandTarget = target
            };

            // The edit entry is always the first item in the sidebar menu.
            menu.Items.Add(editProcess);

            if (_commandCollection.ContainsKey("CommandShowAgent"))
            {
                var selectAgent = new MenuItem
                {
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuHistorySelectAgent"),
                    Command = _commandCollection["CommandShowAgent"],
                    CommandTarget = target
                };
            }

            // The agent editing entry is created and added only when "CommandOpenAgent" is
            // registered.
            if (_commandCollection.ContainsKey("CommandOpenAgent"))
            {
                var editAgent = new MenuItem
                {
                    Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuHistoryEditAgent"),
                    Command = _commandCollection["CommandOpenAgent"],
                    CommandTarget = target
                };
                menu.Items.Add(editAgent);
            }
            return menu;
        }

        /// <summary>
        /// Builds the position-grid menu. processType may be null; each type-specific test either
        /// checks for null first or compares directly. processVariation decides the linked-process
        /// and lack-quantity entries. commandParameter defaults to null and is passed to four
        /// entries. A null positionSubGroups leaves the move-to-sub-group header without children.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuPositions(IInputElement target, ProcessType processType, List<PositionSubGroup> positionSubGroups, ProcessVariation processVariation, object commandParameter = null)
        {
            var contextMenu = new System.Windows.Controls.ContextMenu();

            // Most entries here set no Foreground, unlike the process menu, so they use the menu's
            // default colour. Only a few (availabilities, suggested dates, import, export, packing
            // lists) set black explicitly.
            var addArticlesMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuProcessAddArticles"),
                Command = _commandCollection["CommandAddArticles"],
                CommandTarget = target
            };
            var addPositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAddPosition"),
                Command = _commandCollection["CommandAddPosition"],
                CommandTarget = target
            };
            // With a "Ctrl" translation the hint reads "Ctrl+Q". It is display text only.
            var replaceArticleWithAlternativeMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandReplaceArticleWithAlternative"),
                Command = _commandCollection["CommandReplaceArticleWithAlternative"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+Q"
            };
            // The availability entry sets no CommandTarget, so its command routes from the element
            // with keyboard focus.
            var showAvailabilitiesItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandShowAvailabilities"),
                Command = _commandCollection["CommandShowAvailabilities"]
            };
            var editPostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessEdit"),
                Command = _commandCollection["CommandEditPosition"],
                CommandTarget = target
            };
            var addArticlesToContainerPostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAddArticlesToContainer"),
                Command = _commandCollection["CommandAddArticlesToContainer"],
                CommandTarget = target
            };
            var editOptionalContainerChildren = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessEditOptionalContainerChildren"),
                Command = _commandCollection["CommandEditOptionalContainerChildren"],
                CommandTarget = target
            };
            // The header depends on TentConfigurator: the case translation when it is off, the
            // tent translation when it is on. The command is the same either way, and the entry is
            // added only when CaseConfigurator or TentConfigurator is set.
            var caseConfigMenuItem = new MenuItem
            {
                Header = !_dataCollection.IxriNoSettings.TentConfigurator ?
                   _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandOpenCaseConfigurator") :
                   _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandOpenTentConfigurator"),
                Command = _commandCollection["CommandOpenCaseConfigurator"],
                CommandTarget = target
            };
            // The hint reads like "Ctrl+Back" with a "Ctrl" translation, naming the backspace key.
            var deletePostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessRemove"),
                Command = _commandCollection["CommandDeletePosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+Back"
            };
            // This header has no Command. It is filled below with one branch per root sub-group.
            var movePositionSubGroupMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessPositionMoveSubGroup")
            };

            // A null list leaves the header empty. Only root groups, whose
            // ParentPositionSubGroupHashcode is null or empty, start a branch.
            if (positionSubGroups != null)
            {
                // Roots are ordered by Order before recursion. For example, roots with Order 2 and
                // Order 1 appear with the Order 1 group first. ToList takes a snapshot before the
                // loop starts.
                foreach (var subGroup in positionSubGroups.Where(psg => string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode)).OrderBy(p => p.Order).ToList())
                {
                    CreatePositionSubGroupItem(target, movePositionSubGroupMenuItem, positionSubGroups, subGroup);
                }
            }

            // The text header holds two children: a new text and a choice of an existing one.
            var addTextMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAddText")
            };
            var newTextMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessNewText"),
                Command = _commandCollection["CommandAddText"],
                CommandTarget = target
            };
            var selectTextMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessSelectText"),
                Command = _commandCollection["CommandSelectText"],
                CommandTarget = target
            };
            addTextMenuItem.Items.Add(newTextMenuItem);
            addTextMenuItem.Items.Add(selectTextMenuItem);
            // Subtotal, line and wrap entries are built here and grouped with the text header
            // under the auxiliary-positions header.
            var addSubtotalMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAddSubtotal"),
                Command = _commandCollection["CommandAddSubtotal"],
                CommandTarget = target
            };
            var addLineMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAddLine"),
                Command = _commandCollection["CommandAddLine"],
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+L",
                CommandTarget = target
            };
            var addWrapMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAddWrap"),
                Command = _commandCollection["CommandAddWrap"],
                CommandTarget = target
            };
            // The auxiliary header has no Command. Its order is text submenu, subtotal, line (the
            // one with an "L" hint), wrap.
            var auxPositionsMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAuxPositions")
            };
            auxPositionsMenuItem.Items.Add(addTextMenuItem);
            auxPositionsMenuItem.Items.Add(addSubtotalMenuItem);
            auxPositionsMenuItem.Items.Add(addLineMenuItem);
            auxPositionsMenuItem.Items.Add(addWrapMenuItem);

            // The clipboard hints show the usual X, C and V letters after the translated modifier.
            // The actual shortcuts are bound elsewhere.
            var cutPositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessCutPosition"),
                Command = _commandCollection["CommandCutPosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+X"
            };
            var copyPositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessCopyPosition"),
                Command = _commandCollection["CommandCopyPosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+C"
            };
            var pastePositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessPastePosition"),
                Command = _commandCollection["CommandPastePosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+V"
            };
            // The four hide entries carry hints with the letters G, H, J and K and are grouped
            // under one header below.
            var hidePositionInProcessManagementMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessHidePositionInProcess"),
                Command = _commandCollection["CommandHidePositionInProcess"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+G"
            };
            var hidePricesOnPrintoutItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessHidePricesOnPrintout"),
                Command = _commandCollection["CommandHidePricesOnPrintout"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+H"
            };
            var hidePositionOnPacklist = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessHidePositionOnPacklist"),
                Command = _commandCollection["CommandHidePositionOnPacklist"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+J"
            };
            var ignoreDispo = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("IgnoreDispo"),
                Command = _commandCollection["CommandIgnoreDispo"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+K"
            };
            var hideItemsMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessHideItems")
            };
            hideItemsMenuItem.Items.Add(hidePositionInProcessManagementMenuItem);
            hideItemsMenuItem.Items.Add(hidePricesOnPrintoutItem);
            hideItemsMenuItem.Items.Add(hidePositionOnPacklist);
            hideItemsMenuItem.Items.Add(ignoreDispo);
            // The day-factor discount entry carries a "W" hint. It leads the discount group,
            // followed by discount to price, position discount and process discount.
            var discountCreateProject = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessDayFactorDiscount"),
                Command = _commandCollection["CommandDayFactorDiscountPositions"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+W"
            };
            var discountToPriceMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessDiscountToPrice"),
                Command = _commandCollection["CommandDiscountToPrice"],
                CommandTarget = target
            };
            var discountMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuPositionDiscount"),
                Command = _commandCollection["CommandDiscount"],
                CommandTarget = target
            };
            var processDiscountMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessDiscount"),
                Command = _commandCollection["CommandProcessDiscount"],
                CommandTarget = target
            };
            // The discount header has no Command and only groups the four discount entries.
            var discountMenuItems = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessDiscountItems")
            };
            discountMenuItems.Items.Add(discountCreateProject);
            discountMenuItems.Items.Add(discountToPriceMenuItem);
            discountMenuItems.Items.Add(discountMenuItem);
            discountMenuItems.Items.Add(processDiscountMenuItem);
            // The edit-properties header is filled conditionally below, so its first and last
            // children depend on the process type and the variation.
            var editPropertyMenuItems = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProperties")
            };
            var editWorkingDaysPostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessEditWorkingDays"),
                Command = _commandCollection["CommandEditWorkingDaysPositions"],
                CommandTarget = target
            };
            var editPositionAccountMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMultiEditAccount"),
                Command = _commandCollection["CommandEditPositionAccount"],
                CommandTarget = target
            };
            var editPositionDayFactorMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMultiEditDayFactor"),
                Command = _commandCollection["CommandEditPositionDayFactor"],
                CommandTarget = target
            };
            var editPositionCostCenterMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMultiEditCostCenter"),
                Command = _commandCollection["CommandEditPositionCostCenter"],
                CommandTarget = target
            };
            var editPositionCounterCostCenterMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMultiEditCounterCostCenter"),
                Command = _commandCollection["CommandEditPositionCounterCostCenter"],
                CommandTarget = target
            };
            var editPositionLinkedProcessMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMultiEditConnectedProcess"),
                Command = _commandCollection["CommandEditPositionLinkedProcess"],
                CommandTarget = target
            };
            var editPositionCommentMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMultiEditComment"),
                Command = _commandCollection["CommandEditPositionComment"],
                CommandTarget = target
            };
            var editPositionCommentMenuItem2 = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMultiEditComment2"),
                Command = _commandCollection["CommandEditPositionComment2"],
                CommandTarget = target
            };

            // The working-days entry is added first, and only when processType is non-null and In,
            // called with RentalProcess, InstallationProcess, ManufacturingProcess and
            // CharterProcess, returns true.
            if ((processType != null) && (processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess)))
            {
                editPropertyMenuItems.Items.Add(editWorkingDaysPostioinMenuItem);
            }
            // The six multi-edit entries are always present, in the order account, day factor,
            // cost center, counter cost center, comment, comment 2.
            editPropertyMenuItems.Items.Add(editPositionAccountMenuItem);
            editPropertyMenuItems.Items.Add(editPositionDayFactorMenuItem);
            editPropertyMenuItems.Items.Add(editPositionCostCenterMenuItem);
            editPropertyMenuItems.Items.Add(editPositionCounterCostCenterMenuItem);
            editPropertyMenuItems.Items.Add(editPositionCommentMenuItem);
            editPropertyMenuItems.Items.Add(editPositionCommentMenuItem2);
            // The linked-process entry is added when In on processVariation, called with
            // Confirmation, Inquiry, Order and IncomingInvoice, returns true, or when
            // AllowOrderingOffer is on and the variation equals Offer. An Offer with the flag off
            // gets no linked-process entry.
            if ((processVariation.In(ProcessVariation.Confirmation, ProcessVariation.Inquiry, ProcessVariation.Order, ProcessVariation.IncomingInvoice)) ||
                ((_dataCollection.IxriNoSettings.AllowOrderingOffer) && (processVariation == ProcessVariation.Offer)))
                editPropertyMenuItems.Items.Add(editPositionLinkedProcessMenuItem);
            // The warranty discount and article condition entries are shown only for service
            // processes, by the string test further below.
            var warrantyDiscountPostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuWarrantyDiscount"),
                Command = _commandCollection["CommandWarrantyDiscount"],
                CommandTarget = target
            };

            var articleCondition = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuArticleCondition"),
                Command = _commandCollection["CommandArticleCondition"],
                CommandTarget = target
            };

            var movePositionUpMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessMoveUp"),
                Command = _commandCollection["CommandMovePositionUp"],
                CommandTarget = target
            };

            var movePositionDownMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessMoveDown"),
                Command = _commandCollection["CommandMovePositionDown"],
                CommandTarget = target
            };

            var processShowInfo1MenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowInfo1"),
                Command = _commandCollection["CommandShowInfo1"],
                CommandTarget = target
            };

            var processShowInfo2MenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowInfo2"),
                Command = _commandCollection["CommandShowInfo2"],
                CommandTarget = target
            };

            var processShowInfo3MenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowInfo3"),
                Command = _commandCollection["CommandShowInfo3"],
                CommandTarget = target
            };

            var processShowManufacturerMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowManufacturer"),
                Command = _commandCollection["CommandShowManufacturer"],
                CommandTarget = target
            };

            var processShowManufacturerNameMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowManufacturerName"),
                Command = _commandCollection["CommandShowManufacturerName"],
                CommandTarget = target
            };

            var processShowArticleNumberMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowArticleNumber"),
                Command = _commandCollection["CommandShowArticleNumber"],
                CommandTarget = target
            };

            var processShowSerialsMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowSerials"),
                Command = _commandCollection["CommandShowSerials"],
                CommandTarget = target
            };

            var processShowProjectNumberMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowProjectNumber"),
                Command = _commandCollection["CommandShowProjectNumber"],
                CommandTarget = target
            };

            var processShowPerformancePeriodMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowPerformancePeriod"),
                Command = _commandCollection["CommandShowPerformancePeriod"],
                CommandTarget = target
            };

            var processShowDynamicUnitMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowDayShowDynamicUnit"),
                Command = _commandCollection["CommandShowDynamicUnit"],
                CommandTarget = target
            };

            var processShowDiscountMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowDiscount"),
                Command = _commandCollection["CommandShowDiscount"],
                CommandTarget = target
            };

            var processShowDayFactorMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowDayFactor"),
                Command = _commandCollection["CommandShowDayFactor"],
                CommandTarget = target
            };

            var processShowDayFactorDiscountMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowDayFactorDiscount"),
                Command = _commandCollection["CommandShowDayFactorDiscount"],
                CommandTarget = target
            };

            var processShowWorkingDaysMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowWorkingDays"),
                Command = _commandCollection["CommandShowWorkingDays"],
                CommandTarget = target
            };
            var processShowDifferentWorkingDaysMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowDifferentWorkingDays"),
                Command = _commandCollection["CommandShowDifferentWorkingDays"],
                CommandTarget = target
            };
            // The show-items header always gets eleven entries, from info 1 through discount. Four
            // more follow for the process types tested next.
            var processShowProcessItemsMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessShowItems")
            };

            processShowProcessItemsMenuItem.Items.Add(processShowInfo1MenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowInfo2MenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowInfo3MenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowManufacturerMenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowManufacturerNameMenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowArticleNumberMenuItem);

            processShowProcessItemsMenuItem.Items.Add(processShowSerialsMenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowProjectNumberMenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowPerformancePeriodMenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowDynamicUnitMenuItem);
            processShowProcessItemsMenuItem.Items.Add(processShowDiscountMenuItem);
            // The four day-factor and working-days entries need a non-null processType equal to
            // one of the four listed types. A CharterProcess shows fifteen entries, a
            // ServiceProcess eleven, and a null processType eleven.
            if ((processType != null) && ((processType == ProcessType.RentalProcess) || (processType == ProcessType.InstallationProcess) || (processType == ProcessType.ManufacturingProcess) || (processType == ProcessType.CharterProcess)))
            {
                processShowProcessItemsMenuItem.Items.Add(processShowDayFactorMenuItem);
                processShowProcessItemsMenuItem.Items.Add(processShowDayFactorDiscountMenuItem);
                processShowProcessItemsMenuItem.Items.Add(processShowWorkingDaysMenuItem);
                processShowProcessItemsMenuItem.Items.Add(processShowDifferentWorkingDaysMenuItem);
            }

            // The advanced entries are built from here on and grouped under advancedMenuItem
            // later.
            var addTransportInsuranceMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAddTransportInsurance"),
                Command = _commandCollection["CommandAddTransportInsurance"],
                CommandTarget = target
            };

            var createPositionRevisionMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessCreatePositionRevision"),
                Command = _commandCollection["CommandCreatePositionRevision"],
                CommandTarget = target
            };

            var removeOldRevisionsMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuRemoveOldRevisions"),
                Command = _commandCollection["CommandRemoveOldRevisions"],
                CommandTarget = target
            };

            var setIsRequestableMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetIsRequestable"),
                Command = _commandCollection["CommandSetIsRequestable"],
                CommandTarget = target
            };

            var setPlannedInstallationDateMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetPlannedInstallationDate"),
                Command = _commandCollection["CommandEditPlannedInstallationDate"],
                CommandTarget = target
            };

            var setPlannedRequestableDateMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetPlannedRequestableDate"),
                Command = _commandCollection["CommandEditPlannedRequestableDate"],
                CommandTarget = target
            };

            var acceptSuggestedPlannedInstallationDateMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandAcceptSuggestedPlannedInstallationDate"),
                Command = _commandCollection["CommandAcceptSuggestedPlannedInstallationDate"],
                CommandTarget = target
            };

            var declineSuggestedPlannedInstallationDateMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandDeclineSuggestedPlannedInstallationDate"),
                Command = _commandCollection["CommandDeclineSuggestedPlannedInstallationDate"],
                CommandTarget = target
            };

            var syncTranslationsFromSourceArticleSelectionMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncTranslationsFromSourceArticleSelection"),
                Command = _commandCollection["CommandSyncTranslationsFromSourceArticleSelection"],
                CommandTarget = target
            };

            var syncNameInfosFromSourceArticleSelectionMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncNameInfosFromSourceArticleSelection"),
                Command = _commandCollection["CommandSyncNameInfosFromSourceArticleSelection"],
                CommandTarget = target
            };

            var syncPriceSelectionMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncPriceSelection"),
                Command = _commandCollection["CommandSyncPriceSelection"],
                CommandTarget = target
            };

            var syncFromSourceArticleSelectionMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncFromSourceArticleSelection"),
                Command = _commandCollection["CommandSyncFromSourceArticleSelection"],
                CommandTarget = target
            };

            var syncFromSourceArticleAllMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncFromSourceArticleAll"),
                Command = _commandCollection["CommandSyncFromSourceArticleAll"],
                CommandTarget = target
            };

            var replaceArticleMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandReplaceArticle"),
                Command = _commandCollection["CommandReplaceArticle"],
                CommandTarget = target
            };

            var setPositionAlternativeCurrentMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSetPositionAlternativeCurrent"),
                Command = _commandCollection["CommandSetPositionAlternativeCurrent"],
                CommandTarget = target
            };

            var calculateSellingPriceByTargetMarginMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandCalculateSellingPriceByTargetMargin"),
                Command = _commandCollection["CommandCalculateSellingPriceByTargetMargin"],
                CommandTarget = target
            };

            var cashDiscountCalculatorMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCashDiscountCalculator"),
                Command = _commandCollection["CommandCalculateCashDiscount"],
                CommandTarget = target
            };

            // The highlight entry also sets a tooltip. Its CommandParameter is the caller's
            // commandParameter, so the handler receives null when the caller passes none.
            var highlightPositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuHighlightPosition"),
                ToolTip = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuHighlightPositionToolTip"),
                Command = _commandCollection["CommandHighlightPosition"],
                CommandTarget = target,
                CommandParameter = commandParameter
            };

            // Both duration entries and the markup entry below pass the same commandParameter
            // through to their commands.
            var setDurationFromTimeTrackingsMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuSetDurationFromTimeTrackings"),
                Command = _commandCollection["CommandSetDurationFromTimeTrackings"],
                CommandTarget = target,
                CommandParameter = commandParameter
            };

            var setDurationFromWorkingDaysMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuSetDurationFromWorkingDays"),
                Command = _commandCollection["CommandSetDurationFromWorkingDays"],
                CommandTarget = target,
                CommandParameter = commandParameter
            };


            // The markup entry is placed in the advanced menu's calculation group, after the
            // duration entries.
            var addMarkupMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuAddMarkupPosition"),
                Command = _commandCollection["CommandAddMarkupPosition"],
                CommandTarget = target,
                CommandParameter = commandParameter
            };

            // Validation comes in two forms, for the selected positions and for the whole process,
            // and both sit in their own group of the advanced menu.
            var validatePositions = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuValidateSelectedPositions"),
                Command = _commandCollection["CommandValidateSelectedPositions"],
                CommandTarget = target
            };

            var validateProcess = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuProcessValidate"),
                Command = _commandCollection["CommandValidateProcess"],
                CommandTarget = target
            };

            // The import submenu is rebuilt here rather than shared with GetMenuEditItems, because
            // each menu needs its own instances. These copies are not passed to
            // RestrictionController.
            var extendedImportMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuImportProcess"),
                CommandTarget = target
            };

            var importRealizzerMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Realizzer"),
                Command = _commandCollection["CommandImportRealizzerFile"],
            };

            var importPythaMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Pytha"),
                Command = _commandCollection["CommandImportPythaFile"],
            };

            var importEasyRaumMenu = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("EasyRaum"),
                Command = _commandCollection["CommandImportEasyRaumFile"],
            };

            var importFreeLineMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("LiNear"),
                Command = _commandCollection["CommandImportLiNearFile"],
            };

            var importSketchUpMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("SketchUp"),
                Command = _commandCollection["CommandImportSketchUpFile"],
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+B"
            };

            extendedImportMenuItem.Items.Add(importRealizzerMenuItem);
            extendedImportMenuItem.Items.Add(importPythaMenuItem);
            extendedImportMenuItem.Items.Add(importEasyRaumMenu);
            extendedImportMenuItem.Items.Add(importFreeLineMenuItem);
            extendedImportMenuItem.Items.Add(importSketchUpMenuItem);


            // The export header and its Excel entry read translations through
            // _dataCollection.GetTranslation rather than Configuration.TranslationCollection. The
            // Excel entry also sets a tooltip.
            var exportMenuItem = new MenuItem
            {
                Header = _dataCollection.GetTranslation("ContextMenuExport"),
            };
            var exportExcelMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.GetTranslation("ContextMenuExportExcel"),
                ToolTip = _dataCollection.GetTranslation("ContextMenuExportExcelPositionsToolTip"),
                Command = _commandCollection["CommandExportExcelPositions"]
            };
            exportMenuItem.Items.Add(exportExcelMenuItem);

            // The service-position move entry is built on every call but added only for service
            // processes in the offer or confirmation variation.
            var moveServicePositionToModelMenuItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.GetTranslation("ContextMenuServicePositionToNewServiceProcess"),
                ToolTip = _dataCollection.GetTranslation("ContextMenuServicePositionToNewServiceProcessToolTip"),
                Command = _commandCollection["CommandMoveServicePositionToNewServiceProcess"]
            };

            // The advanced header groups, between separators: transport insurance; revisions;
            // requestable and installation dates; requestable date; sync entries; replace and
            // alternative; calculations; validation; highlight; then export and import.
            var advancedMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAdvancedItems")
            };
            advancedMenuItem.Items.Add(addTransportInsuranceMenuItem);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(createPositionRevisionMenuItem);
            advancedMenuItem.Items.Add(removeOldRevisionsMenuItem);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(setIsRequestableMenuItem);
            advancedMenuItem.Items.Add(setPlannedInstallationDateMenuItem);
            advancedMenuItem.Items.Add(acceptSuggestedPlannedInstallationDateMenuItem);
            advancedMenuItem.Items.Add(declineSuggestedPlannedInstallationDateMenuItem);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(setPlannedRequestableDateMenuItem);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(syncTranslationsFromSourceArticleSelectionMenuItem);
            advancedMenuItem.Items.Add(syncNameInfosFromSourceArticleSelectionMenuItem);
            advancedMenuItem.Items.Add(syncPriceSelectionMenuItem);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(replaceArticleMenuItem);
            advancedMenuItem.Items.Add(setPositionAlternativeCurrentMenuItem);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(calculateSellingPriceByTargetMarginMenuItem);
            advancedMenuItem.Items.Add(cashDiscountCalculatorMenuItem);
            advancedMenuItem.Items.Add(setDurationFromTimeTrackingsMenuItem);
            advancedMenuItem.Items.Add(setDurationFromWorkingDaysMenuItem);
            advancedMenuItem.Items.Add(addMarkupMenuItem);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(validatePositions);
            advancedMenuItem.Items.Add(validateProcess);
            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(highlightPositionMenuItem);

            advancedMenuItem.Items.Add(new Separator());
            advancedMenuItem.Items.Add(exportMenuItem);
            advancedMenuItem.Items.Add(extendedImportMenuItem);
            // The move entry needs processType equal to ServiceProcess, and In on
            // processVariation, called with Offer and Confirmation, returning true.
            if ((processType == ProcessType.ServiceProcess) && (processVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation)))
            {
                advancedMenuItem.Items.Add(new Separator());
                advancedMenuItem.Items.Add(moveServicePositionToModelMenuItem);
            }

            // Lack-quantity ordering: the renting entry is always added, purchase is conditional,
            // and cancel is always added. The whole submenu appears only for the variations tested
            // at the end of the method.
            var createOrderLackQuantity = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewOrderLackQuantity")
            };

            var createNewOrderRent = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewRenting"),
                Command = _commandCollection["CommandNewOrderLackQuantityRenting"],
                CommandTarget = target,
            };

            var createNewPurchasesOrderRent = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPurchase"),
                Command = _commandCollection["CommandNewOrderLackQuantityPurchase"],
                CommandTarget = target,
            };

            var createNewCancelPositionsOrderRent = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCancelOrder"),
                Command = _commandCollection["CommandNewCancelPositionsOrderLackQuantity"],
                CommandTarget = target,
            };

            createOrderLackQuantity.Items.Add(createNewOrderRent);
            // The purchase entry is added when In on processType, called with RentalProcess,
            // InstallationProcess, ManufacturingProcess and ServiceProcess, returns true.
            if (processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.ServiceProcess))
            {
                createOrderLackQuantity.Items.Add(createNewPurchasesOrderRent);
            }
            createOrderLackQuantity.Items.Add(createNewCancelPositionsOrderRent);

            // The selective packing-list header has no Command. Its four children set no
            // CommandTarget, so their commands route from the element with keyboard focus.
            var printPackingListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExportPdfTypePackagingListSelective")
            };
            var printListItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedPackingList"),
                Command = _commandCollection["CommandExportPrintPackingList"]
            };

            var printGroupedItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfSummarizedPackingList"),
                Command = _commandCollection["CommandExportPrintSummarizedPackingList"]
            };

            var printGroupingTradeItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfGroupedByTradePackingList"),
                Command = _commandCollection["CommandExportPrintGroupedByTradePackagingList"]
            };

            var printNonGroupedItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfPackingList"),
                Command = _commandCollection["CommandExportPrintNonGroupedPackagingList"]
            };

            printPackingListItem.Items.Add(printListItem);
            printPackingListItem.Items.Add(printGroupedItem);
            printPackingListItem.Items.Add(printGroupingTradeItem);
            printPackingListItem.Items.Add(printNonGroupedItem);


            // Assembly in display order: add entries; edit group with the optional configurator;
            // sub-group move; auxiliary positions; clipboard; hide; discounts; optional service
            // entries; move up/down; show items; advanced; packing lists; optional lack
            // quantities.
            contextMenu.Items.Add(addArticlesMenuItem);
            contextMenu.Items.Add(addPositionMenuItem);
            contextMenu.Items.Add(replaceArticleWithAlternativeMenuItem);
            contextMenu.Items.Add(showAvailabilitiesItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(editPostioinMenuItem);
            contextMenu.Items.Add(addArticlesToContainerPostioinMenuItem);
            contextMenu.Items.Add(editOptionalContainerChildren);
            // The configurator entry appears when either configurator flag is on, with the label
            // chosen when it was built.
            if (_dataCollection.IxriNoSettings.CaseConfigurator || _dataCollection.IxriNoSettings.TentConfigurator)
            {
                contextMenu.Items.Add(caseConfigMenuItem);
            }
            contextMenu.Items.Add(editPropertyMenuItems);
            contextMenu.Items.Add(deletePostioinMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(movePositionSubGroupMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(auxPositionsMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(cutPositionMenuItem);
            contextMenu.Items.Add(copyPositionMenuItem);
            contextMenu.Items.Add(pastePositionMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(hideItemsMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(discountMenuItems);

            // This test compares processType.Value with the string "SERVICEPROCESS" after a null
            // check, rather than comparing with ProcessType.ServiceProcess.
            if ((processType != null) && (processType.Value == "SERVICEPROCESS"))
            {
                contextMenu.Items.Add(new Separator());
                contextMenu.Items.Add(warrantyDiscountPostioinMenuItem);
                contextMenu.Items.Add(articleCondition);
            }

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(movePositionUpMenuItem);
            contextMenu.Items.Add(movePositionDownMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(processShowProcessItemsMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(advancedMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(printPackingListItem);

            // Lack quantities are offered for a Confirmation, or for an Offer when
            // AllowOrderingOffer is on. An Offer with the flag on gets a separator and the
            // submenu; an Order gets neither.
            if (((processVariation == ProcessVariation.Confirmation) || ((processVariation == ProcessVariation.Offer) && (_dataCollection.IxriNoSettings.AllowOrderingOffer))))
            {
                contextMenu.Items.Add(new Separator());
                contextMenu.Items.Add(createOrderLackQuantity);
            }

            // The menu is returned with its separators in place. Entries that failed their tests
            // were never added.
            return contextMenu;
        }

        /// <summary>
        /// Builds the smaller menu for planning grids: add articles, edit, delete, sub-group move,
        /// clipboard, move up/down and an advanced submenu. Here root sub-groups keep their list
        /// order, because no OrderBy is applied to them.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuPositionsPlanning(IInputElement target, ProcessType processType, List<PositionSubGroup> positionSubGroups)
        {
            var contextMenu = new System.Windows.Controls.ContextMenu();
            var addArticlesMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.
                   GetTranslation("ContextMenuProcessAddArticles"),
                Command = _commandCollection["CommandAddArticles"],
                CommandTarget = target
            };
            // Edit and delete use the same command names and hints as in GetContextMenuPositions,
            // but as new instances.
            var editPostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessEdit"),
                Command = _commandCollection["CommandEditPosition"],
                CommandTarget = target
            };
            var deletePostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessRemove"),
                Command = _commandCollection["CommandDeletePosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+Back"
            };
            var movePositionSubGroupMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessPositionMoveSubGroup")
            };

            // A null list leaves the move header empty, the same as in the positions menu.
            if (positionSubGroups != null)
            {
                // Roots are taken in list order. Their descendants are still sorted by Order
                // inside the recursive helper.
                foreach (var subGroup in positionSubGroups.Where(psg => string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode)).ToList())
                {
                    CreatePositionSubGroupItem(target, movePositionSubGroupMenuItem, positionSubGroups, subGroup);
                }
            }

            var cutPositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessCutPosition"),
                Command = _commandCollection["CommandCutPosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+X"
            };
            var copyPositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessCopyPosition"),
                Command = _commandCollection["CommandCopyPosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+C"
            };
            var pastePositionMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessPastePosition"),
                Command = _commandCollection["CommandPastePosition"],
                CommandTarget = target,
                InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+V"
            };
            var movePositionUpMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessMoveUp"),
                Command = _commandCollection["CommandMovePositionUp"],
                CommandTarget = target
            };

            var movePositionDownMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessMoveDown"),
                Command = _commandCollection["CommandMovePositionDown"],
                CommandTarget = target
            };

            var editWorkingDaysPostioinMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessEditWorkingDays"),
                Command = _commandCollection["CommandEditWorkingDaysPositions"],
                CommandTarget = target
            };
            var removeOldRevisionsMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuRemoveOldRevisions"),
                Command = _commandCollection["CommandRemoveOldRevisions"],
                CommandTarget = target
            };

            var setIsRequestableMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetIsRequestable"),
                Command = _commandCollection["CommandSetIsRequestable"],
                CommandTarget = target
            };

            var setPlannedInstallationDateMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetPlannedInstallationDate"),
                Command = _commandCollection["CommandEditPlannedInstallationDate"],
                CommandTarget = target
            };

            var setPlannedRequestableDateMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetPlannedRequestableDate"),
                Command = _commandCollection["CommandEditPlannedRequestableDate"],
                CommandTarget = target
            };

            var syncFromSourceArticleSelectionMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncFromSourceArticleSelection"),
                Command = _commandCollection["CommandSyncFromSourceArticleSelection"],
                CommandTarget = target
            };

            var syncFromSourceArticleAllMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandSyncFromSourceArticleAll"),
                Command = _commandCollection["CommandSyncFromSourceArticleAll"],
                CommandTarget = target
            };

            var replaceArticleMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandReplaceArticle"),
                Command = _commandCollection["CommandReplaceArticle"],
                CommandTarget = target
            };

            var acceptSuggestedPlannedInstallationDateMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandAcceptSuggestedPlannedInstallationDate"),
                Command = _commandCollection["CommandAcceptSuggestedPlannedInstallationDate"],
                CommandTarget = target
            };

            var declineSuggestedPlannedInstallationDateMenuItem = new MenuItem()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CommandDeclineSuggestedPlannedInstallationDate"),
                Command = _commandCollection["CommandDeclineSuggestedPlannedInstallationDate"],
                CommandTarget = target
            };

            // The advanced entries are added without separators, in the order revisions,
            // requestable flag, the two date entries, both sync entries, replace, then accept and
            // decline of the suggested installation date.
            var advancedMenuItem = new MenuItem
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuProcessAdvancedItems")
            };
            advancedMenuItem.Items.Add(removeOldRevisionsMenuItem);
            advancedMenuItem.Items.Add(setIsRequestableMenuItem);
            advancedMenuItem.Items.Add(setPlannedInstallationDateMenuItem);
            advancedMenuItem.Items.Add(setPlannedRequestableDateMenuItem);
            advancedMenuItem.Items.Add(syncFromSourceArticleSelectionMenuItem);
            advancedMenuItem.Items.Add(syncFromSourceArticleAllMenuItem);
            advancedMenuItem.Items.Add(replaceArticleMenuItem);
            advancedMenuItem.Items.Add(acceptSuggestedPlannedInstallationDateMenuItem);
            advancedMenuItem.Items.Add(declineSuggestedPlannedInstallationDateMenuItem);

            // Separators divide add, edit and delete, sub-group move, clipboard, move up/down and
            // advanced.
            contextMenu.Items.Add(addArticlesMenuItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(editPostioinMenuItem);
            contextMenu.Items.Add(deletePostioinMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(movePositionSubGroupMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(cutPositionMenuItem);
            contextMenu.Items.Add(copyPositionMenuItem);
            contextMenu.Items.Add(pastePositionMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(movePositionUpMenuItem);
            contextMenu.Items.Add(movePositionDownMenuItem);

            contextMenu.Items.Add(new Separator());

            contextMenu.Items.Add(advancedMenuItem);

            return contextMenu;
        }

        /// <summary>
        /// Adds one entry for subGroup under parentMenuItem and then recurses into its children, so
        /// the menu depth matches the hierarchy depth. The parent links are expected to form a
        /// tree; the helper keeps no record of groups already visited.
        /// </summary>
        private void CreatePositionSubGroupItem(IInputElement target, MenuItem parentMenuItem, List<PositionSubGroup> positionSubGroups, PositionSubGroup subGroup)
        {
            // Each group's entry invokes "CommandChangePositionSubGroup" with the group's Hashcode
            // as parameter, so the handler identifies the target group by hash code.
            var subGroupItem = new MenuItem
            {
                Header = subGroup.Name,
                Command = _commandCollection["CommandChangePositionSubGroup"],
                CommandParameter = subGroup.Hashcode,
                CommandTarget = target
            };
            parentMenuItem.Items.Add(subGroupItem);

            // Children are the groups whose ParentPositionSubGroupHashcode equals this group's
            // Hashcode. The query is deferred and runs twice, once for Count and once for the
            // loop.
            var subSubGroups = positionSubGroups.Where(psg => psg.ParentPositionSubGroupHashcode == subGroup.Hashcode);
            // A WPF MenuItem with child items opens its submenu when clicked instead of running
            // its command. So, for a group with children, a duplicate entry for the group itself
            // is put first in its submenu, followed by a separator. Group A with child C yields A
            // → [A, separator, C].
            if (subSubGroups.Count() > 0)
            {
                var currentSubGroupItem = new MenuItem
                {
                    Header = subGroup.Name,
                    Command = _commandCollection["CommandChangePositionSubGroup"],
                    CommandParameter = subGroup.Hashcode,
                    CommandTarget = target
                };
                // This setting is read from DataCollection.CurrentInstance rather than from
                // _dataCollection.
                if (DataCollection.CurrentInstance.IxriNoSettings.RestrictPositionsToSubGroupEndPoint)
                {
                    // The duplicate is enabled only if no group in the list has this group as
                    // ParentPositionSubGroup. The test compares object references, not the hash
                    // codes used above. Leaf groups never reach this branch.
                    currentSubGroupItem.IsEnabled = positionSubGroups.Count(psg => psg.ParentPositionSubGroup == subGroup) == 0;
                }

                subGroupItem.Items.Add(currentSubGroupItem);
                subGroupItem.Items.Add(new Separator());
            }

            // Children are visited in ascending Order, each through the same method with its own
            // entry as the new parent.
            foreach (var subSubGroup in subSubGroups.OrderBy(c => c.Order))
            {
                CreatePositionSubGroupItem(target, subGroupItem, positionSubGroups, subSubGroup);
            }
        }

        /// <summary>
        /// Builds a menu with a single entry that edits the planned installation date of the
        /// positions in target.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuInstallationPositions(IInputElement target)
        {
            var menu = new System.Windows.Controls.ContextMenu();

            var setPlannedInstallationDateMenuItem = new MenuItem()
            {
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetPlannedInstallationDate"),
                Command = _commandCollection["CommandEditPlannedInstallationDate"],
                CommandTarget = target
            };
            menu.Items.Add(setPlannedInstallationDateMenuItem);

            return menu;
        }

        /// <summary>
        /// Builds the menu for processes listed inside a project: copy, separator, the convert
        /// submenu, separator, lack quantities. Each helper returns new instances.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuProcessProjectProcesses(IInputElement target)
        {
            var menu = new System.Windows.Controls.ContextMenu();
            var copyItem = GetCopyProcessMenuItem(target);
            var processConvert = GetProcessConvertMenuItems(target);
            var createOrderLackQuantity = GetLackQuantitiesMenuItems(target);
            var followupItem = GetFollowUpMenuItems(target);
            // Only the copy, convert and lack-quantity results are placed in the menu.
            menu.Items.Add(copyItem);
            menu.Items.Add(new Separator());
            menu.Items.Add(processConvert);
            menu.Items.Add(new Separator());
            menu.Items.Add(createOrderLackQuantity);
            return menu;
        }

        /// <summary>
        /// Builds the quick-add menu. When isTextbox is true, the clipboard commands come first;
        /// the settings entry is always present and last.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuQuickAdd(IInputElement target, bool isTextbox)
        {
            var menu = new System.Windows.Controls.ContextMenu();

            // Without isTextbox the menu holds only the settings entry.
            if (isTextbox)
            {
                // The command objects themselves are added as items, in the order Copy, Paste,
                // Cut, and WPF generates a container for each.
                menu.Items.Add(ApplicationCommands.Copy);
                menu.Items.Add(ApplicationCommands.Paste);
                menu.Items.Add(ApplicationCommands.Cut);
            }

            // The settings entry routes "CommandQuickAddSettings" to target, and that name must be
            // registered in the dictionary.
            var settingsItem = new MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuQuickAddSettings"),
                Command = _commandCollection["CommandQuickAddSettings"],
                CommandTarget = target
            };



            menu.Items.Add(settingsItem);

            return menu;
        }


    }
}
