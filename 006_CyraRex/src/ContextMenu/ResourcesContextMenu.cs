/*
 * Builds WPF context menus for the application's list views from two shared inputs: a data
 * collection that supplies translated labels and a dictionary that maps string keys to routed
 * commands. Each public GetContextMenu method creates a new ContextMenu and fills it from one or
 * more matching GetMenuItems methods, adding separators between groups in the crew and agent
 * menus. Every item gets a black foreground, a translated header, a command looked up by key, the
 * caller's target element and, for most items, a displayed shortcut text. The agent menu also
 * reads the static DataCollection.CurrentInstance to list other users. Items are rebuilt on every
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;

namespace CyraRex.ContextMenu
{
    /// <summary>
    /// Stateless apart from the two references passed to the constructor, so one instance can build
    /// any number of menus. Callers must register every command key that the menus they request
    /// look up.
    /// </summary>
    public class ResourcesContextMenu
    {
        /// <summary>
        /// Used only for label lookups through Configuration.TranslationCollection.GetTranslation.
        /// The agent edit list reads its user list from DataCollection.CurrentInstance rather than
        /// from this field, so the two can differ if they are not the same object.
        /// </summary>
        private IxriNo.DataWarehouse.DataCollection _dataCollection;
        /// <summary>
        /// Read with the dictionary indexer in almost every item, which throws KeyNotFoundException
        /// when a key such as "CommandNewCrew" is absent. The menu build then fails as a whole.
        /// Only the two send-to-user lookups in the agent edit list check ContainsKey first.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        /// <summary>
        /// Stores both references as given, without checks. A null argument shows up only later, as
        /// a NullReferenceException on the first menu build that touches it.
        /// </summary>
        public ResourcesContextMenu(IxriNo.DataWarehouse.DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            this._dataCollection = dataCollection;
            this._commandCollection = commandCollection;
        }

        /// <summary>
        /// Produces the full crew menu: the edit list (eight items with an inner separator), a
        /// separator, the call submenu, a separator and the email item. That makes 13 top-level
        /// entries. The three parts are independent lists, so any of them can also be merged into
        /// another menu through its public GetMenuItems method.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuCrew(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            // Each GetMenuItems call returns newly created controls, which is why they can be
            // added here without conflict. A WPF element can have only one logical parent, so
            // reusing one MenuItem instance in two menus would throw.
            List<object> listMenuEdit = GetMenuItemsEditCrew(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }
            // A new Separator is created for each gap for the same single-parent reason; one
            // Separator instance cannot appear twice.
            contextMenu.Items.Add(new Separator());

            // The call group is a single parent item that holds the phone submenu, so this loop
            // adds exactly one entry.
            List<object> listMenuCall = GetMenuItemsCallCrew(target);
            for (int i = 0; i < listMenuCall.Count; i++)
            {
                contextMenu.Items.Add(listMenuCall[i]);
            }
            contextMenu.Items.Add(new Separator());

            // The mail group contributes exactly one item and comes last, with no separator after
            // it.
            List<object> listMenuMail = GetMenuItemsMailCrew(target);
            for (int i = 0; i < listMenuMail.Count; i++)
            {
                contextMenu.Items.Add(listMenuMail[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Ansprechpartner zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditCrew(IInputElement target)
        {
            // Typed as List<object> because it mixes MenuItem and Separator entries.
            // ItemsControl.Items accepts both, and the menu methods copy the list unchanged.
            List<object> resource = new List<object>();

            // Each item follows the same sequence of steps. Set a foreground, take the header from
            // the translation table, take the command from the dictionary, point it at the target,
            // and set text that only displays a shortcut. InputGestureText does not register a key
            // binding, so the real Ctrl+N binding must exist elsewhere for the label to be true.
            MenuItem newCrew = new MenuItem();
            // Each item gets its own opaque black brush, so the text colour stays black instead of
            // following any inherited or themed foreground.
            newCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            // The header is whatever GetTranslation returns for this key, so renaming a key here
            // requires the same key in the translation data.
            newCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewCrew");
            // If "CommandNewCrew" is missing from the dictionary, the indexer throws here and no
            // menu is returned at all.
            newCrew.Command = _commandCollection["CommandNewCrew"];
            // With a routed command, WPF raises Execute and CanExecute on this element instead of
            // on the focused one. The item is enabled or greyed according to the target's
            // CanExecute handler.
            newCrew.CommandTarget = target;
            // The shortcut label joins a translated modifier with a fixed suffix. If the
            // translation for "Shortcut_Ctrl" is "Ctrl", the item shows "Ctrl+N".
            newCrew.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            // Edit item; its displayed shortcut is the translated modifier plus "+E".
            MenuItem editCrew = new MenuItem();
            editCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditCrew");
            editCrew.Command = _commandCollection["CommandEditCrew"];
            editCrew.CommandTarget = target;
            editCrew.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            // Copy item, shown with the modifier plus "+D". Here the gesture text is set before
            // the target, which makes no difference because these are independent property
            // assignments.
            MenuItem copyCrew = new MenuItem();
            copyCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyCrew");
            copyCrew.Command = _commandCollection["CommandCopyCrew"];
            copyCrew.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";
            copyCrew.CommandTarget = target;

            // The delete item's shortcut text is the translation of "Del" alone, with no modifier
            // prefix.
            MenuItem deleteCrew = new MenuItem();
            deleteCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteCrew");
            deleteCrew.Command = _commandCollection["CommandDeleteCrew"];
            deleteCrew.CommandTarget = target;
            deleteCrew.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // The print entry's header key is "ContextMenuExportPrintCrew". It sits in the output
            // group below the inner separator.
            MenuItem printCrew = new MenuItem();
            printCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            printCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintCrew");
            printCrew.Command = _commandCollection["CommandPrintCrew"];
            printCrew.CommandTarget = target;
            // Two alternatives are shown in one label, separated by a slash. With "Ctrl" as the
            // modifier translation, this displays "F8/Ctrl+O". Both bindings must be defined
            // elsewhere; the text only displays them.
            printCrew.InputGestureText = "F8/" + _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+O";

            MenuItem exportPdfCrew = new MenuItem();
            exportPdfCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            exportPdfCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfCrew");
            exportPdfCrew.Command = _commandCollection["CommandExportPdfCrew"];
            exportPdfCrew.CommandTarget = target;
            // The PDF export shows the modifier plus "+P".
            exportPdfCrew.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+P";

            // CSV export sets no InputGestureText, so it shows no shortcut column.
            MenuItem exportCsvCrew = new MenuItem();
            exportCsvCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            exportCsvCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportCsvCrew");
            exportCsvCrew.Command = _commandCollection["CommandExportCsvCrew"];
            exportCsvCrew.CommandTarget = target;

            // Excel export also shows no shortcut. Its header key "ContextMenuExportExcel" has no
            // entity suffix and is shared with the transport list, so changing that translation
            // renames both entries.
            MenuItem exportExcelCrew = new MenuItem();
            exportExcelCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            exportExcelCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportExcel");
            exportExcelCrew.Command = _commandCollection["CommandExportExcelCrew"];
            exportExcelCrew.CommandTarget = target;

            // Display order is set by these Add calls, not by the order of construction: four edit
            // actions, a separator, then four output actions, nine entries in all.
            resource.Add(newCrew);
            resource.Add(editCrew);
            resource.Add(copyCrew);
            resource.Add(deleteCrew);
            resource.Add(new Separator());
            resource.Add(printCrew);
            resource.Add(exportPdfCrew);
            resource.Add(exportCsvCrew);
            resource.Add(exportExcelCrew);

            return resource;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Ansprechpartner zurück (telefonieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsCallCrew(IInputElement target)
        {
            // Always returns a single-element list holding the call submenu, so callers get one
            // top-level entry.
            List<object> resource = new List<object>();

            // The parent item has no Command. It works only as a submenu header, and clicking a
            // child runs that child's command.
            MenuItem callCrew = new MenuItem();
            callCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallCrew");
            callCrew.CommandTarget = target;

            // First phone number entry. Like its siblings it has no shortcut text and is enabled
            // according to the target's CanExecute for "CommandCallPhone1Crew".
            MenuItem callCrew1 = new MenuItem();
            callCrew1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callCrew1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone1Crew");
            callCrew1.Command = _commandCollection["CommandCallPhone1Crew"];
            callCrew1.CommandTarget = target;

            // Second phone number entry, bound to "CommandCallPhone2Crew".
            MenuItem callCrew2 = new MenuItem();
            callCrew2.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callCrew2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone2Crew");
            callCrew2.Command = _commandCollection["CommandCallPhone2Crew"];
            callCrew2.CommandTarget = target;

            // Mobile number entry, bound to "CommandCallMobileCrew". All three children need their
            // keys present, or the whole list fails.
            MenuItem callCrewMobile = new MenuItem();
            callCrewMobile.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callCrewMobile.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallMobileCrew");
            callCrewMobile.Command = _commandCollection["CommandCallMobileCrew"];
            callCrewMobile.CommandTarget = target;

            // Adding the children to the parent's Items turns it into a submenu with three
            // entries. The returned list contains only the parent.
            callCrew.Items.Add(callCrew1);
            callCrew.Items.Add(callCrew2);
            callCrew.Items.Add(callCrewMobile);
            resource.Add(callCrew);

            return resource;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Ansprechpartner zurück (mailen)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsMailCrew(IInputElement target)
        {
            // Always yields one item. It is kept as a list so the crew menu can merge it the same
            // way as the other groups.
            List<object> resource = new List<object>();

            MenuItem emailCrew = new MenuItem();
            emailCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            emailCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEmailCrew");
            // Uses the key "CommandWriteEmailCrew"; the header key follows a different pattern
            // ("ContextMenuEmailCrew"), so the two are renamed separately.
            emailCrew.Command = _commandCollection["CommandWriteEmailCrew"];
            emailCrew.CommandTarget = target;

            resource.Add(emailCrew);

            return resource;
        }


        /// <summary>
        /// Same three-group layout as the crew menu, but the edit group holds six items with no
        /// inner separator: new, edit, copy, delete and two send-to-user submenus. The total is 6 +
        /// 1 + 1 + 1 + 1 = 10 top-level entries.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuAgent(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            // The edit list queries the current user list at the moment this menu is built. A menu
            // kept open will not reflect users added afterwards.
            List<object> listMenuEdit = GetMenuItemsEditAgent(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }
            contextMenu.Items.Add(new Separator());

            // Single call submenu for agents, built like the crew one with agent-specific keys.
            List<object> listMenuCall = GetMenuItemsCallAgent(target);
            for (int i = 0; i < listMenuCall.Count; i++)
            {
                contextMenu.Items.Add(listMenuCall[i]);
            }
            contextMenu.Items.Add(new Separator());

            // Single email item for agents, appended last with no trailing separator.
            List<object> listMenuMail = GetMenuItemsMailAgent(target);
            for (int i = 0; i < listMenuMail.Count; i++)
            {
                contextMenu.Items.Add(listMenuMail[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Mitarbeiter zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditAgent(IInputElement target)
        {
            // Besides the usual four actions, this list builds two submenus with one entry per
            // other user. Its length is always six, but the submenu contents depend on the user
            // data at call time.
            List<object> resource = new List<object>();

            // Same new-item pattern as the crew list, with "CommandNewAgent" and the displayed
            // shortcut modifier plus "+N".
            MenuItem newAgent = new MenuItem();
            newAgent.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newAgent.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewAgent");
            newAgent.Command = _commandCollection["CommandNewAgent"];
            newAgent.CommandTarget = target;
            newAgent.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editAgent = new MenuItem();
            editAgent.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editAgent.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditAgent");
            editAgent.Command = _commandCollection["CommandEditAgent"];
            editAgent.CommandTarget = target;
            editAgent.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyAgent = new MenuItem();
            copyAgent.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyAgent.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyAgent");
            copyAgent.Command = _commandCollection["CommandCopyAgent"];
            copyAgent.CommandTarget = target;
            copyAgent.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            // Delete uses the bare translation of "Del" as its shortcut label, matching the other
            // lists.
            MenuItem deleteAgent = new MenuItem();
            deleteAgent.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteAgent.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteAgent");
            deleteAgent.Command = _commandCollection["CommandDeleteAgent"];
            deleteAgent.CommandTarget = target;
            deleteAgent.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // Parent of the per-user entries. It has no command of its own. If no other users
            // exist, it stays in the menu with no children.
            MenuItem sendColumnToUser = new MenuItem();
            sendColumnToUser.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            sendColumnToUser.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSendColumnsToUser");
            // Takes every PersonUser whose Hashcode differs from the current user's, so the
            // current user never appears as a recipient. The filter reads
            // DataCollection.CurrentInstance.CurrentUser for every element, which therefore must
            // be set. Example: with users A, B and C and A logged in, the submenu lists B and C.
            foreach (PersonUser pu in DataCollection.CurrentInstance.PersonUser.Where(pu => pu.Hashcode != DataCollection.CurrentInstance.CurrentUser.Hashcode))
            {
                // A new MenuItem per user and per submenu; the same user gets separate instances
                // in the tab-layout submenu below.
                MenuItem mi = new MenuItem();
                mi.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                // The header is the user's display name as stored, not a translation.
                mi.Header = pu.FirstnameLastname;
                // This command is optional, unlike the others: when the key is missing, the entry
                // is still added but carries no command, so clicking it runs nothing.
                if (_commandCollection.ContainsKey("CommandSendColumnsToUser"))
                {
                    mi.Command = _commandCollection["CommandSendColumnsToUser"];
                }
                mi.CommandTarget = target;
                // The selected PersonUser travels as the command parameter, so the handler
                // receives the recipient in Execute and CanExecute without any other lookup.
                mi.CommandParameter = pu;
                sendColumnToUser.Items.Add(mi);
            }

            // Second per-user submenu, built the same way as the column one but bound to
            // "CommandSendTabLayoutToUser".
            MenuItem sendTabLayoutToUser = new MenuItem();
            sendTabLayoutToUser.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            sendTabLayoutToUser.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSendTabLayoutToUser");
            // The user query runs a second time rather than reusing the first result. Both
            // submenus list the same users unless the collection changes between the two queries.
            foreach (PersonUser pu in DataCollection.CurrentInstance.PersonUser.Where(pu => pu.Hashcode != DataCollection.CurrentInstance.CurrentUser.Hashcode))
            {
                MenuItem mi = new MenuItem();
                mi.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                mi.Header = pu.FirstnameLastname;
                // Same optional-command guard as above; a missing key leaves the user entries
                // inert instead of failing the build.
                if (_commandCollection.ContainsKey("CommandSendTabLayoutToUser"))
                {
                    mi.Command = _commandCollection["CommandSendTabLayoutToUser"];
                }
                mi.CommandTarget = target;
                // The parameter again carries the recipient PersonUser to the tab-layout handler.
                mi.CommandParameter = pu;
                sendTabLayoutToUser.Items.Add(mi);
            }

            // Order is new, edit, copy, delete, then the two submenus. Unlike the crew list, no
            // separator and no print or export entries are added.
            resource.Add(newAgent);
            resource.Add(editAgent);
            resource.Add(copyAgent);
            resource.Add(deleteAgent);
            resource.Add(sendColumnToUser);
            resource.Add(sendTabLayoutToUser);

            return resource;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Mitarbeiter zurück (telefonieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsCallAgent(IInputElement target)
        {
            // Always returns one submenu item with three phone entries, matching the crew call
            // list.
            List<object> resource = new List<object>();

            // Header-only parent; only the children below are bound to commands.
            MenuItem callAgent = new MenuItem();
            callAgent.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callAgent.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallAgent");
            callAgent.CommandTarget = target;

            MenuItem callAgent1 = new MenuItem();
            callAgent1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callAgent1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone1Agent");
            callAgent1.Command = _commandCollection["CommandCallPhone1Agent"];
            callAgent1.CommandTarget = target;

            MenuItem callAgent2 = new MenuItem();
            callAgent2.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callAgent2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone2Agent");
            callAgent2.Command = _commandCollection["CommandCallPhone2Agent"];
            callAgent2.CommandTarget = target;

            MenuItem callAgentMobile = new MenuItem();
            callAgentMobile.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            callAgentMobile.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallMobileAgent");
            callAgentMobile.Command = _commandCollection["CommandCallMobileAgent"];
            callAgentMobile.CommandTarget = target;

            // The children become submenu entries; the returned list holds the parent alone.
            callAgent.Items.Add(callAgent1);
            callAgent.Items.Add(callAgent2);
            callAgent.Items.Add(callAgentMobile);
            resource.Add(callAgent);

            return resource;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Mitarbeiter zurück (mailen)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsMailAgent(IInputElement target)
        {
            // One email item bound to "CommandWriteEmailAgent"; a missing key throws, as with the
            // other lookups.
            List<object> resource = new List<object>();

            MenuItem emailAgent = new MenuItem();
            emailAgent.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            emailAgent.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEmailAgent");
            emailAgent.Command = _commandCollection["CommandWriteEmailAgent"];
            emailAgent.CommandTarget = target;

            resource.Add(emailAgent);

            return resource;
        }


        /// <summary>
        /// Transport menu: only the edit group, with no call or mail section and no separators
        /// beyond the one inside the list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTransport(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditTransport(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Fahrzeuge zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditTransport(IInputElement target)
        {
            // Same nine-entry shape as the crew edit list: four edit actions, a separator, then
            // print, PDF, CSV and Excel.
            List<object> resource = new List<object>();

            MenuItem newTransport = new MenuItem();
            newTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewTransport");
            newTransport.Command = _commandCollection["CommandNewTransport"];
            newTransport.CommandTarget = target;
            newTransport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editTransport = new MenuItem();
            editTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditTransport");
            editTransport.Command = _commandCollection["CommandEditTransport"];
            editTransport.CommandTarget = target;
            editTransport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyTransport = new MenuItem();
            copyTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyTransport");
            copyTransport.Command = _commandCollection["CommandCopyTransport"];
            copyTransport.CommandTarget = target;
            copyTransport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteTransport = new MenuItem();
            deleteTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteTransport");
            deleteTransport.Command = _commandCollection["CommandDeleteTransport"];
            deleteTransport.CommandTarget = target;
            deleteTransport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            MenuItem printTransport = new MenuItem();
            printTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            printTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintTransport");
            printTransport.Command = _commandCollection["CommandPrintTransport"];
            printTransport.CommandTarget = target;
            // Same combined label as the crew print item; with "Ctrl" as the modifier translation
            // it reads "F8/Ctrl+O".
            printTransport.InputGestureText = "F8/" + _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+O";

            MenuItem exportPdfTransport = new MenuItem();
            exportPdfTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            exportPdfTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfTransport");
            exportPdfTransport.Command = _commandCollection["CommandExportPdfTransport"];
            exportPdfTransport.CommandTarget = target;
            exportPdfTransport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+P";

            // CSV export has no displayed shortcut.
            MenuItem exportCsvTransport = new MenuItem();
            exportCsvTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            exportCsvTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportCsvTransport");
            exportCsvTransport.Command = _commandCollection["CommandExportCsvTransport"];
            exportCsvTransport.CommandTarget = target;

            MenuItem exportExcelTransport = new MenuItem();
            exportExcelTransport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            // Shares the header key "ContextMenuExportExcel" with the crew list while using its
            // own command key.
            exportExcelTransport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportExcel");
            exportExcelTransport.Command = _commandCollection["CommandExportExcelTransport"];
            exportExcelTransport.CommandTarget = target;

            // Entries appear in this Add order, with the separator dividing editing from output.
            resource.Add(newTransport);
            resource.Add(editTransport);
            resource.Add(copyTransport);
            resource.Add(deleteTransport);
            resource.Add(new Separator());
            resource.Add(printTransport);
            resource.Add(exportPdfTransport);
            resource.Add(exportCsvTransport);
            resource.Add(exportExcelTransport);

            return resource;
        }


        /// <summary>
        /// Menu of the four standard edit actions for crew statuses, with no separators.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuCrewStatus(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditCrewStatus(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Status zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditCrewStatus(IInputElement target)
        {
            // Four items in the order new, edit, copy, delete, each showing its shortcut label.
            // Every one of the four command keys must be registered.
            List<object> resource = new List<object>();

            MenuItem newCrewStatus = new MenuItem();
            newCrewStatus.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newCrewStatus.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewCrewStatus");
            newCrewStatus.Command = _commandCollection["CommandNewCrewStatus"];
            newCrewStatus.CommandTarget = target;
            newCrewStatus.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editCrewStatus = new MenuItem();
            editCrewStatus.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editCrewStatus.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditCrewStatus");
            editCrewStatus.Command = _commandCollection["CommandEditCrewStatus"];
            editCrewStatus.CommandTarget = target;
            editCrewStatus.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyCrewStatus = new MenuItem();
            copyCrewStatus.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyCrewStatus.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyCrewStatus");
            copyCrewStatus.Command = _commandCollection["CommandCopyCrewStatus"];
            copyCrewStatus.CommandTarget = target;
            copyCrewStatus.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteCrewStatus = new MenuItem();
            deleteCrewStatus.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteCrewStatus.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteCrewStatus");
            deleteCrewStatus.Command = _commandCollection["CommandDeleteCrewStatus"];
            deleteCrewStatus.CommandTarget = target;
            deleteCrewStatus.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // The same four-item order is used by most of the simple entity lists that follow.
            resource.Add(newCrewStatus);
            resource.Add(editCrewStatus);
            resource.Add(copyCrewStatus);
            resource.Add(deleteCrewStatus);

            return resource;
        }

        /// <summary>
        /// Crew skill menu: just the four edit actions from the list below.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuCrewSkill(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditCrewSkill(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Qualifikationen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditCrewSkill(IInputElement target)
        {
            // Builds new, edit, copy and delete for skills. Each header and command key carries
            // the "CrewSkill" suffix.
            List<object> resource = new List<object>();

            MenuItem newCrewSkill = new MenuItem();
            newCrewSkill.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newCrewSkill.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewCrewSkill");
            newCrewSkill.Command = _commandCollection["CommandNewCrewSkill"];
            newCrewSkill.CommandTarget = target;
            newCrewSkill.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editCrewSkill = new MenuItem();
            editCrewSkill.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editCrewSkill.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditCrewSkill");
            editCrewSkill.Command = _commandCollection["CommandEditCrewSkill"];
            editCrewSkill.CommandTarget = target;
            editCrewSkill.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyCrewSkill = new MenuItem();
            copyCrewSkill.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyCrewSkill.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyCrewSkill");
            copyCrewSkill.Command = _commandCollection["CommandCopyCrewSkill"];
            copyCrewSkill.CommandTarget = target;
            copyCrewSkill.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteCrewSkill = new MenuItem();
            deleteCrewSkill.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteCrewSkill.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteCrewSkill");
            deleteCrewSkill.Command = _commandCollection["CommandDeleteCrewSkill"];
            deleteCrewSkill.CommandTarget = target;
            deleteCrewSkill.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newCrewSkill);
            resource.Add(editCrewSkill);
            resource.Add(copyCrewSkill);
            resource.Add(deleteCrewSkill);

            return resource;
        }

        /// <summary>
        /// Transport licence menu, filled only from its four-item edit list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTransportLicence(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditTransportLicence(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Fahrzeuglizenzen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditTransportLicence(IInputElement target)
        {
            // Four edit actions with "TransportLicence" keys. A missing key in any of them aborts
            // the whole list.
            List<object> resource = new List<object>();

            MenuItem newTransportLicence = new MenuItem();
            newTransportLicence.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newTransportLicence.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewTransportLicence");
            newTransportLicence.Command = _commandCollection["CommandNewTransportLicence"];
            newTransportLicence.CommandTarget = target;
            newTransportLicence.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editTransportLicence = new MenuItem();
            editTransportLicence.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editTransportLicence.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditTransportLicence");
            editTransportLicence.Command = _commandCollection["CommandEditTransportLicence"];
            editTransportLicence.CommandTarget = target;
            editTransportLicence.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyTransportLicence = new MenuItem();
            copyTransportLicence.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyTransportLicence.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyTransportLicence");
            copyTransportLicence.Command = _commandCollection["CommandCopyTransportLicence"];
            copyTransportLicence.CommandTarget = target;
            copyTransportLicence.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteTransportLicence = new MenuItem();
            deleteTransportLicence.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteTransportLicence.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteTransportLicence");
            deleteTransportLicence.Command = _commandCollection["CommandDeleteTransportLicence"];
            deleteTransportLicence.CommandTarget = target;
            deleteTransportLicence.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newTransportLicence);
            resource.Add(editTransportLicence);
            resource.Add(copyTransportLicence);
            resource.Add(deleteTransportLicence);

            return resource;
        }


        /// <summary>
        /// Transport type menu built from one four-item list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTransportType(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditTransportType(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Fahrzeugtypen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditTransportType(IInputElement target)
        {
            // Standard four actions with "TransportType" keys and the usual displayed shortcuts N,
            // E, D and Del.
            List<object> resource = new List<object>();

            MenuItem newTransportType = new MenuItem();
            newTransportType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newTransportType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewTransportType");
            newTransportType.Command = _commandCollection["CommandNewTransportType"];
            newTransportType.CommandTarget = target;
            newTransportType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editTransportType = new MenuItem();
            editTransportType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editTransportType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditTransportType");
            editTransportType.Command = _commandCollection["CommandEditTransportType"];
            editTransportType.CommandTarget = target;
            editTransportType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyTransportType = new MenuItem();
            copyTransportType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyTransportType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyTransportType");
            copyTransportType.Command = _commandCollection["CommandCopyTransportType"];
            copyTransportType.CommandTarget = target;
            copyTransportType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteTransportType = new MenuItem();
            deleteTransportType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteTransportType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteTransportType");
            deleteTransportType.Command = _commandCollection["CommandDeleteTransportType"];
            deleteTransportType.CommandTarget = target;
            deleteTransportType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newTransportType);
            resource.Add(editTransportType);
            resource.Add(copyTransportType);
            resource.Add(deleteTransportType);

            return resource;
        }


        /// <summary>
        /// Person group menu, filled from the four-item list below.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuPersonGroup(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditPersonGroup(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Mitarbeitergruppen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditPersonGroup(IInputElement target)
        {
            // New, edit, copy and delete for person groups, each pointed at the caller's target.
            List<object> resource = new List<object>();

            MenuItem newPersonGroup = new MenuItem();
            newPersonGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newPersonGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPersonGroup");
            newPersonGroup.Command = _commandCollection["CommandNewPersonGroup"];
            newPersonGroup.CommandTarget = target;
            newPersonGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editPersonGroup = new MenuItem();
            editPersonGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editPersonGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditPersonGroup");
            editPersonGroup.Command = _commandCollection["CommandEditPersonGroup"];
            editPersonGroup.CommandTarget = target;
            editPersonGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyPersonGroup = new MenuItem();
            copyPersonGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyPersonGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyPersonGroup");
            copyPersonGroup.Command = _commandCollection["CommandCopyPersonGroup"];
            copyPersonGroup.CommandTarget = target;
            copyPersonGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deletePersonGroup = new MenuItem();
            deletePersonGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deletePersonGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeletePersonGroup");
            deletePersonGroup.Command = _commandCollection["CommandDeletePersonGroup"];
            deletePersonGroup.CommandTarget = target;
            deletePersonGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newPersonGroup);
            resource.Add(editPersonGroup);
            resource.Add(copyPersonGroup);
            resource.Add(deletePersonGroup);

            return resource;
        }


        /// <summary>
        /// Title menu built from the four-item edit list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTitle(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditTitle(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Titel zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditTitle(IInputElement target)
        {
            // Four actions with "Title" keys; the copy item shows the modifier plus "+D".
            List<object> resource = new List<object>();

            MenuItem newTitle = new MenuItem();
            newTitle.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newTitle.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewTitle");
            newTitle.Command = _commandCollection["CommandNewTitle"];
            newTitle.CommandTarget = target;
            newTitle.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editTitle = new MenuItem();
            editTitle.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editTitle.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditTitle");
            editTitle.Command = _commandCollection["CommandEditTitle"];
            editTitle.CommandTarget = target;
            editTitle.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";


            MenuItem copyTitle = new MenuItem();
            copyTitle.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyTitle.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyTitle");
            copyTitle.Command = _commandCollection["CommandCopyTitle"];
            copyTitle.CommandTarget = target;
            copyTitle.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteTitle = new MenuItem();
            deleteTitle.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteTitle.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteTitle");
            deleteTitle.Command = _commandCollection["CommandDeleteTitle"];
            deleteTitle.CommandTarget = target;
            deleteTitle.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newTitle);
            resource.Add(editTitle);
            resource.Add(copyTitle);
            resource.Add(deleteTitle);

            return resource;
        }


        /// <summary>
        /// Production type menu with only the edit group.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuProductionType(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditProductionType(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Fertigungsarten zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditProductionType(IInputElement target)
        {
            // Four standard actions with "ProductionType" keys.
            List<object> resource = new List<object>();

            MenuItem newProductionType = new MenuItem();
            newProductionType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newProductionType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewProductionType");
            newProductionType.Command = _commandCollection["CommandNewProductionType"];
            newProductionType.CommandTarget = target;
            newProductionType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editProductionType = new MenuItem();
            editProductionType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editProductionType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProductionType");
            editProductionType.Command = _commandCollection["CommandEditProductionType"];
            editProductionType.CommandTarget = target;
            editProductionType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyProductionType = new MenuItem();
            copyProductionType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyProductionType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyProductionType");
            copyProductionType.Command = _commandCollection["CommandCopyProductionType"];
            copyProductionType.CommandTarget = target;
            copyProductionType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteProductionType = new MenuItem();
            deleteProductionType.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteProductionType.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteProductionType");
            deleteProductionType.Command = _commandCollection["CommandDeleteProductionType"];
            deleteProductionType.CommandTarget = target;
            deleteProductionType.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newProductionType);
            resource.Add(editProductionType);
            resource.Add(copyProductionType);
            resource.Add(deleteProductionType);

            return resource;
        }


        /// <summary>
        /// Article group menu; its list has three items because no copy action is built for this
        /// entity.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuArticleGroup(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditArticleGroup(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Availability group menu, also three items. It is declared before its list method, but
        /// the order of members in the class does not matter.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuAvailabilityGroup(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditAvailabilityGroup(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Artikelgruppen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditArticleGroup(IInputElement target)
        {
            // Only new, edit and delete are created, so "CommandCopyArticleGroup" is never looked
            // up and need not be registered.
            List<object> resource = new List<object>();

            MenuItem newArticleGroup = new MenuItem();
            newArticleGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newArticleGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewArticleGroup");
            newArticleGroup.Command = _commandCollection["CommandNewArticleGroup"];
            newArticleGroup.CommandTarget = target;
            newArticleGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editArticleGroup = new MenuItem();
            editArticleGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editArticleGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditArticleGroup");
            editArticleGroup.Command = _commandCollection["CommandEditArticleGroup"];
            editArticleGroup.CommandTarget = target;
            editArticleGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem deleteArticleGroup = new MenuItem();
            deleteArticleGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteArticleGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteArticleGroup");
            deleteArticleGroup.Command = _commandCollection["CommandDeleteArticleGroup"];
            deleteArticleGroup.CommandTarget = target;
            deleteArticleGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // Three entries, no separator.
            resource.Add(newArticleGroup);
            resource.Add(editArticleGroup);
            resource.Add(deleteArticleGroup);

            return resource;
        }

        public List<object> GetMenuItemsEditAvailabilityGroup(IInputElement target)
        {
            // Three items like the article group list, but the headers use the generic keys
            // "ContextMenuNew", "ContextMenuEdit" and "ContextMenuDelete". Their labels therefore
            // do not name the entity, and they change together with any other use of those keys.
            List<object> resource = new List<object>();

            MenuItem newAvailabilityGroup = new MenuItem();
            newAvailabilityGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newAvailabilityGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNew");
            newAvailabilityGroup.Command = _commandCollection["CommandNewAvailabilityGroup"];
            newAvailabilityGroup.CommandTarget = target;
            newAvailabilityGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editAvailabilityGroup = new MenuItem();
            editAvailabilityGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editAvailabilityGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEdit");
            editAvailabilityGroup.Command = _commandCollection["CommandEditAvailabilityGroup"];
            editAvailabilityGroup.CommandTarget = target;
            editAvailabilityGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem deleteAvailabilityGroup = new MenuItem();
            deleteAvailabilityGroup.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteAvailabilityGroup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDelete");
            deleteAvailabilityGroup.Command = _commandCollection["CommandDeleteAvailabilityGroup"];
            deleteAvailabilityGroup.CommandTarget = target;
            deleteAvailabilityGroup.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // Order is new, edit, delete; no copy command key is read.
            resource.Add(newAvailabilityGroup);
            resource.Add(editAvailabilityGroup);
            resource.Add(deleteAvailabilityGroup);

            return resource;
        }

        /// <summary>
        /// Gibt das ContextMenu für TextBlocks zurück
        /// </summary>
        /// <param name="target">Target</param>
        /// <param name="full">Voll (mit copy/delete)</param>
        /// <returns>Liste von MenuItems</returns>
        public System.Windows.Controls.ContextMenu GetContextMenuTextBlock(IInputElement target, bool full = true)
        {
            // The optional flag is passed through unchanged, so calling this without it yields the
            // four-item variant.
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditTextBlock(target, full);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }
            
            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für TextBlocks (editieren) zurück
        /// </summary>
        /// <param name="target">Target</param>
        /// <param name="full">Voll (mit copy/delete)</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditTextBlock(IInputElement target, bool full = true)
        {
            // New and edit are always present. When full is true, copy and delete follow. Example:
            // full = false returns 2 items and looks up only two command keys; full = true returns
            // 4 items and also needs "CommandCopyTextBlock" and "CommandDeleteTextBlock".
            List<object> resource = new List<object>();

            MenuItem newTextBlock = new MenuItem();
            newTextBlock.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newTextBlock.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewTextBlock");
            newTextBlock.Command = _commandCollection["CommandNewTextBlock"];
            newTextBlock.CommandTarget = target;
            newTextBlock.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editTextBlock = new MenuItem();
            editTextBlock.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editTextBlock.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditTextBlock");
            editTextBlock.Command = _commandCollection["CommandEditTextBlock"];
            editTextBlock.CommandTarget = target;
            editTextBlock.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            // These two are added before the flag is checked, so they come first in both variants.
            resource.Add(newTextBlock);
            resource.Add(editTextBlock);

            // The copy and delete keys are read only inside this branch, so with full = false
            // missing keys for them cause no error.
            if (full)
            {
                MenuItem copyTextBlock = new MenuItem();
                copyTextBlock.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                copyTextBlock.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyTextBlock");
                copyTextBlock.Command = _commandCollection["CommandCopyTextBlock"];
                copyTextBlock.CommandTarget = target;
                copyTextBlock.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

                MenuItem deleteTextBlock = new MenuItem();
                deleteTextBlock.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                deleteTextBlock.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteTextBlock");
                deleteTextBlock.Command = _commandCollection["CommandDeleteTextBlock"];
                deleteTextBlock.CommandTarget = target;
                deleteTextBlock.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

                resource.Add(copyTextBlock);
                resource.Add(deleteTextBlock);
            }

            return resource;
        }

        
        /// <summary>
        /// Tax rate menu built from its four-item list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTax(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditTax(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }
            
            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Steuersätze zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditTax(IInputElement target)
        {
            // Standard new, edit, copy and delete, all with "Tax" keys.
            List<object> resource = new List<object>();

            MenuItem newTax = new MenuItem();
            newTax.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newTax.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewTax");
            newTax.Command = _commandCollection["CommandNewTax"];
            newTax.CommandTarget = target;
            newTax.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editTax = new MenuItem();
            editTax.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editTax.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditTax");
            editTax.Command = _commandCollection["CommandEditTax"];
            editTax.CommandTarget = target;
            editTax.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyTax = new MenuItem();
            copyTax.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyTax.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyTax");
            copyTax.Command = _commandCollection["CommandCopyTax"];
            copyTax.CommandTarget = target;
            copyTax.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteTax = new MenuItem();
            deleteTax.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteTax.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteTax");
            deleteTax.Command = _commandCollection["CommandDeleteTax"];
            deleteTax.CommandTarget = target;
            deleteTax.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newTax);
            resource.Add(editTax);
            resource.Add(copyTax);
            resource.Add(deleteTax);

            return resource;
        }

        /// <summary>
        /// Payment method menu with only the edit group.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuPayment(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditPayment(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Zahlungsweisen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditPayment(IInputElement target)
        {
            // Four actions with "Payment" keys, in the usual order.
            List<object> resource = new List<object>();

            MenuItem newPayment = new MenuItem();
            newPayment.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newPayment.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPayment");
            newPayment.Command = _commandCollection["CommandNewPayment"];
            newPayment.CommandTarget = target;
            newPayment.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editPayment = new MenuItem();
            editPayment.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editPayment.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditPayment");
            editPayment.Command = _commandCollection["CommandEditPayment"];
            editPayment.CommandTarget = target;
            editPayment.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyPayment = new MenuItem();
            copyPayment.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyPayment.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyPayment");
            copyPayment.Command = _commandCollection["CommandCopyPayment"];
            copyPayment.CommandTarget = target;
            copyPayment.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deletePayment = new MenuItem();
            deletePayment.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deletePayment.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeletePayment");
            deletePayment.Command = _commandCollection["CommandDeletePayment"];
            deletePayment.CommandTarget = target;
            deletePayment.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newPayment);
            resource.Add(editPayment);
            resource.Add(copyPayment);
            resource.Add(deletePayment);

            return resource;
        }
        

        /// <summary>
        /// Terms menu filled from the four-item list below.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTerms(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditTerms(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }
            
            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Liefe- und Zahlungsbedingungen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditTerms(IInputElement target)
        {
            // New, edit, copy and delete with "Terms" keys.
            List<object> resource = new List<object>();

            MenuItem newTerms = new MenuItem();
            newTerms.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newTerms.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewTerms");
            newTerms.Command = _commandCollection["CommandNewTerms"];
            newTerms.CommandTarget = target;
            newTerms.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editTerms = new MenuItem();
            editTerms.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editTerms.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditTerms");
            editTerms.Command = _commandCollection["CommandEditTerms"];
            editTerms.CommandTarget = target;
            editTerms.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyTerms = new MenuItem();
            copyTerms.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyTerms.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyTerms");
            copyTerms.Command = _commandCollection["CommandCopyTerms"];
            copyTerms.CommandTarget = target;
            copyTerms.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteTerms = new MenuItem();
            deleteTerms.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteTerms.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteTerms");
            deleteTerms.Command = _commandCollection["CommandDeleteTerms"];
            deleteTerms.CommandTarget = target;
            deleteTerms.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newTerms);
            resource.Add(editTerms);
            resource.Add(copyTerms);
            resource.Add(deleteTerms);

            return resource;
        }

        /// <summary>
        /// Shipping menu built from one four-item list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuShipping(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditShipping(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Pauschaldienstleistungen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditShipping(IInputElement target)
        {
            // Four standard actions for "Shipping"; every item points at the same target element.
            List<object> resource = new List<object>();

            MenuItem newShipping = new MenuItem();
            newShipping.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newShipping.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewShipping");
            newShipping.Command = _commandCollection["CommandNewShipping"];
            newShipping.CommandTarget = target;
            newShipping.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editShipping = new MenuItem();
            editShipping.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editShipping.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditShipping");
            editShipping.Command = _commandCollection["CommandEditShipping"];
            editShipping.CommandTarget = target;
            editShipping.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyShipping = new MenuItem();
            copyShipping.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyShipping.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyShipping");
            copyShipping.Command = _commandCollection["CommandCopyShipping"];
            copyShipping.CommandTarget = target;
            copyShipping.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteShipping = new MenuItem();
            deleteShipping.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteShipping.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteShipping");
            deleteShipping.Command = _commandCollection["CommandDeleteShipping"];
            deleteShipping.CommandTarget = target;
            deleteShipping.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newShipping);
            resource.Add(editShipping);
            resource.Add(copyShipping);
            resource.Add(deleteShipping);

            return resource;
        }



        /// <summary>
        /// Depreciation menu with only its edit group.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuDepreciation(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditDepreciation(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Abschreibungen zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditDepreciation(IInputElement target)
        {
            // Four actions with "Depreciation" keys and the usual shortcut labels.
            List<object> resource = new List<object>();

            MenuItem newDepreciation = new MenuItem();
            newDepreciation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newDepreciation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewDepreciation");
            newDepreciation.Command = _commandCollection["CommandNewDepreciation"];
            newDepreciation.CommandTarget = target;
            newDepreciation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editDepreciation = new MenuItem();
            editDepreciation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editDepreciation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditDepreciation");
            editDepreciation.Command = _commandCollection["CommandEditDepreciation"];
            editDepreciation.CommandTarget = target;
            editDepreciation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyDepreciation = new MenuItem();
            copyDepreciation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyDepreciation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyDepreciation");
            copyDepreciation.Command = _commandCollection["CommandCopyDepreciation"];
            copyDepreciation.CommandTarget = target;
            copyDepreciation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteDepreciation = new MenuItem();
            deleteDepreciation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteDepreciation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteDepreciation");
            deleteDepreciation.Command = _commandCollection["CommandDeleteDepreciation"];
            deleteDepreciation.CommandTarget = target;
            deleteDepreciation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newDepreciation);
            resource.Add(editDepreciation);
            resource.Add(copyDepreciation);
            resource.Add(deleteDepreciation);

            return resource;
        }

        

        /// <summary>
        /// Account menu built from its four-item list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuAccount(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditAccount(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Konten zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditAccount(IInputElement target)
        {
            // New, edit, copy and delete for accounts.
            List<object> resource = new List<object>();

            MenuItem newAccount = new MenuItem();
            newAccount.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newAccount.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewAccount");
            newAccount.Command = _commandCollection["CommandNewAccount"];
            newAccount.CommandTarget = target;
            newAccount.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editAccount = new MenuItem();
            editAccount.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editAccount.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditAccount");
            editAccount.Command = _commandCollection["CommandEditAccount"];
            editAccount.CommandTarget = target;
            editAccount.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyAccount = new MenuItem();
            copyAccount.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyAccount.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyAccount");
            copyAccount.Command = _commandCollection["CommandCopyAccount"];
            copyAccount.CommandTarget = target;
            copyAccount.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteAccount = new MenuItem();
            deleteAccount.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteAccount.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteAccount");
            deleteAccount.Command = _commandCollection["CommandDeleteAccount"];
            deleteAccount.CommandTarget = target;
            deleteAccount.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newAccount);
            resource.Add(editAccount);
            resource.Add(copyAccount);
            resource.Add(deleteAccount);

            return resource;
        }


        /// <summary>
        /// Day factor menu filled from the list below.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuDayFactor(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditDayFactor(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Tagesfaktoren zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditDayFactor(IInputElement target)
        {
            // Four standard actions with "DayFactor" keys.
            List<object> resource = new List<object>();

            MenuItem newDayFactor = new MenuItem();
            newDayFactor.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newDayFactor.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewDayFactor");
            newDayFactor.Command = _commandCollection["CommandNewDayFactor"];
            newDayFactor.CommandTarget = target;
            newDayFactor.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editDayFactor = new MenuItem();
            editDayFactor.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editDayFactor.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditDayFactor");
            editDayFactor.Command = _commandCollection["CommandEditDayFactor"];
            editDayFactor.CommandTarget = target;
            editDayFactor.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyDayFactor = new MenuItem();
            copyDayFactor.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyDayFactor.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyDayFactor");
            copyDayFactor.Command = _commandCollection["CommandCopyDayFactor"];
            copyDayFactor.CommandTarget = target;
            copyDayFactor.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteDayFactor = new MenuItem();
            deleteDayFactor.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteDayFactor.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteDayFactor");
            deleteDayFactor.Command = _commandCollection["CommandDeleteDayFactor"];
            deleteDayFactor.CommandTarget = target;
            deleteDayFactor.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newDayFactor);
            resource.Add(editDayFactor);
            resource.Add(copyDayFactor);
            resource.Add(deleteDayFactor);

            return resource;
        }


        /// <summary>
        /// Project menu built from its four-item edit list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuProject(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditProject(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Projekte zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditProject(IInputElement target)
        {
            // New, edit, copy and delete for projects, in the usual order.
            List<object> resource = new List<object>();

            MenuItem newProject = new MenuItem();
            newProject.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newProject.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewProject");
            newProject.Command = _commandCollection["CommandNewProject"];
            newProject.CommandTarget = target;
            newProject.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem editProject = new MenuItem();
            editProject.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editProject.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProject");
            editProject.Command = _commandCollection["CommandEditProject"];
            editProject.CommandTarget = target;
            editProject.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem copyProject = new MenuItem();
            copyProject.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyProject.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyProject");
            copyProject.Command = _commandCollection["CommandCopyProject"];
            copyProject.CommandTarget = target;
            copyProject.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem deleteProject = new MenuItem();
            deleteProject.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteProject.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteProject");
            deleteProject.Command = _commandCollection["CommandDeleteProject"];
            deleteProject.CommandTarget = target;
            deleteProject.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            resource.Add(newProject);
            resource.Add(editProject);
            resource.Add(copyProject);
            resource.Add(deleteProject);

            return resource;
        }


        /// <summary>
        /// Report menu; its list builds the items in a different sequence from the one in which it
        /// adds them.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuReport(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditReport(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }
        /// <summary>
        /// Salutation menu, following the same pattern as the report menu.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuSalutation(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditSalutation(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }


        /// <summary>
        /// Gibt eine Liste von MenuItems für Berichte zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditReport(IInputElement target)
        {
            // Four items for reports. They are created in the order new, copy, edit, delete, but
            // the Add calls below set the displayed order.
            List<object> resource = new List<object>();

            MenuItem newReport = new MenuItem();
            newReport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            // The new item's header key uses "Create" ("ContextMenuCreateReport") while its
            // command key uses "New", so the two keys differ in wording.
            newReport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateReport");
            newReport.Command = _commandCollection["CommandNewReport"];
            newReport.CommandTarget = target;
            newReport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem copyReport = new MenuItem();
            copyReport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyReport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyReport");
            copyReport.Command = _commandCollection["CommandCopyReport"];
            copyReport.CommandTarget = target;
            copyReport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem editReport = new MenuItem();
            editReport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editReport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditReport");
            editReport.Command = _commandCollection["CommandEditReport"];
            editReport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";
            editReport.CommandTarget = target;

            MenuItem deleteReport = new MenuItem();
            deleteReport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteReport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteReport");
            deleteReport.Command = _commandCollection["CommandDeleteReport"];
            deleteReport.CommandTarget = target;
            deleteReport.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // Displayed order is new, edit, copy, delete, matching the other lists even though
            // copy was built second.
            resource.Add(newReport);
            resource.Add(editReport);
            resource.Add(copyReport);
            resource.Add(deleteReport);

            return resource;
        }

        public List<object> GetMenuItemsEditSalutation(IInputElement target)
        {
            // Same construction order as the report list, with "Salutation" keys; the header for
            // the new item comes from "ContextMenuCreateSalutation".
            List<object> resource = new List<object>();

            MenuItem newSalutation = new MenuItem();
            newSalutation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newSalutation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateSalutation");
            newSalutation.Command = _commandCollection["CommandNewSalutation"];
            newSalutation.CommandTarget = target;
            newSalutation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem copySalutation = new MenuItem();
            copySalutation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copySalutation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopySalutation");
            copySalutation.Command = _commandCollection["CommandCopySalutation"];
            copySalutation.CommandTarget = target;
            copySalutation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem editSalutation = new MenuItem();
            editSalutation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editSalutation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditSalutation");
            editSalutation.Command = _commandCollection["CommandEditSalutation"];
            editSalutation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";
            editSalutation.CommandTarget = target;

            MenuItem deleteSalutation = new MenuItem();
            deleteSalutation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteSalutation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteSalutation");
            deleteSalutation.Command = _commandCollection["CommandDeleteSalutation"];
            deleteSalutation.CommandTarget = target;
            deleteSalutation.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // Adds edit before copy so the menu shows the standard order.
            resource.Add(newSalutation);
            resource.Add(editSalutation);
            resource.Add(copySalutation);
            resource.Add(deleteSalutation);

            return resource;
        }

        /// <summary>
        /// Warehouse menu built from the four-item list below.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuWarehouse(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditWarehouse(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Lager zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditWarehouse(IInputElement target)
        {
            // Built in the order new, copy, edit, delete, with "Create" in the new item's header
            // key, like the report list.
            List<object> resource = new List<object>();

            MenuItem newWarehouse = new MenuItem();
            newWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateWarehouse");
            newWarehouse.Command = _commandCollection["CommandNewWarehouse"];
            newWarehouse.CommandTarget = target;
            newWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem copyWarehouse = new MenuItem();
            copyWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyWarehouse");
            copyWarehouse.Command = _commandCollection["CommandCopyWarehouse"];
            copyWarehouse.CommandTarget = target;
            copyWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem editWarehouse = new MenuItem();
            editWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditWarehouse");
            editWarehouse.Command = _commandCollection["CommandEditWarehouse"];
            editWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";
            editWarehouse.CommandTarget = target;

            MenuItem deleteWarehouse = new MenuItem();
            deleteWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteWarehouse");
            deleteWarehouse.Command = _commandCollection["CommandDeleteWarehouse"];
            deleteWarehouse.CommandTarget = target;
            deleteWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // The display order comes from these calls: new, edit, copy, delete.
            resource.Add(newWarehouse);
            resource.Add(editWarehouse);
            resource.Add(copyWarehouse);
            resource.Add(deleteWarehouse);

            return resource;
        }

        /// <summary>
        /// Storage place menu, filled from its own four-item list.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuWarehouseStoragePlace(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            List<object> listMenuEdit = GetMenuItemsEditWarehouseStoragePlace(target);
            for (int i = 0; i < listMenuEdit.Count; i++)
            {
                contextMenu.Items.Add(listMenuEdit[i]);
            }

            return contextMenu;
        }

        /// <summary>
        /// Gibt eine Liste von MenuItems für Lagerplätze zurück (editieren)
        /// </summary>
        /// <param name="target">Target</param>
        /// <returns>Liste von MenuItems</returns>
        public List<object> GetMenuItemsEditWarehouseStoragePlace(IInputElement target)
        {
            List<object> resource = new List<object>();

            // The locals keep the warehouse names from the list above, but every header and
            // command key here carries the "WarehouseStoragePlace" suffix.
            MenuItem newWarehouse = new MenuItem();
            newWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            newWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateWarehouseStoragePlace");
            newWarehouse.Command = _commandCollection["CommandNewWarehouseStoragePlace"];
            newWarehouse.CommandTarget = target;
            newWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem copyWarehouse = new MenuItem();
            copyWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copyWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyWarehouseStoragePlace");
            copyWarehouse.Command = _commandCollection["CommandCopyWarehouseStoragePlace"];
            copyWarehouse.CommandTarget = target;
            copyWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem editWarehouse = new MenuItem();
            editWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditWarehouseStoragePlace");
            editWarehouse.Command = _commandCollection["CommandEditWarehouseStoragePlace"];
            editWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";
            editWarehouse.CommandTarget = target;

            MenuItem deleteWarehouse = new MenuItem();
            deleteWarehouse.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteWarehouse.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteWarehouseStoragePlace");
            deleteWarehouse.Command = _commandCollection["CommandDeleteWarehouseStoragePlace"];
            deleteWarehouse.CommandTarget = target;
            deleteWarehouse.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // Adds the items in the standard order new, edit, copy, delete.
            resource.Add(newWarehouse);
            resource.Add(editWarehouse);
            resource.Add(copyWarehouse);
            resource.Add(deleteWarehouse);

            return resource;
        }


        /// <summary>
        /// One-entry menu with no shortcut text; the command under "CommandSelectCrew" must be
        /// registered or this throws.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuEmploymentSidebarCrew(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            MenuItem selectCrew = new MenuItem();
            selectCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            selectCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSelectCrew");
            selectCrew.Command = _commandCollection["CommandSelectCrew"];
            selectCrew.CommandTarget = target;

            contextMenu.Items.Add(selectCrew);

            return contextMenu;
        }

        /// <summary>
        /// One-entry menu for transports, built like the crew sidebar menu.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuEmploymentSidebarTransport(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            // The local keeps the name selectCrew, but its header and command come from the
            // transport keys "ContextMenuSelectTransport" and "CommandSelectTransport".
            MenuItem selectCrew = new MenuItem();
            selectCrew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            selectCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSelectTransport");
            selectCrew.Command = _commandCollection["CommandSelectTransport"];
            selectCrew.CommandTarget = target;
            
            contextMenu.Items.Add(selectCrew);

            return contextMenu;
        }

        /// <summary>
        /// Text editing menu that does not use the command dictionary, so it cannot fail on a
        /// missing key. It only needs the translation lookups.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuText(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            MenuItem cut = new MenuItem();
            cut.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            cut.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCut");
            // Uses the built-in ApplicationCommands, so controls that already handle Cut, Copy and
            // Paste, such as text boxes, respond without custom handlers. Enabled state follows
            // the target's CanExecute, for example whether text is selected.
            cut.Command = ApplicationCommands.Cut;
            // Routing the command to the given target lets the menu act on that element even
            // though the menu itself has focus while it is open.
            cut.CommandTarget = target;
            cut.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+X";

            MenuItem copy = new MenuItem();
            copy.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            copy.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopy");
            copy.Command = ApplicationCommands.Copy;
            copy.CommandTarget = target;
            copy.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+C";

            MenuItem paste = new MenuItem();
            paste.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            paste.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuPaste");
            paste.Command = ApplicationCommands.Paste;
            paste.CommandTarget = target;
            paste.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+V";
            
            // Order is cut, copy, paste, each showing the modifier plus X, C or V. The labels only
            // display these shortcuts; the keys themselves come from the built-in commands' own
            // bindings.
            contextMenu.Items.Add(cut);
            contextMenu.Items.Add(copy);
            contextMenu.Items.Add(paste);

            return contextMenu;
        }
    }
}
