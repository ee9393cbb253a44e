/*
 * Builds the WPF context menus for supplier records. Each item is bound to a routed command taken
 * from a shared dictionary, and headers and shortcut hints come from the translation collection of
 * the data collection. GetContextMenuSupplier joins the item lists from GetMenuEditItems,
 * GetMenuCallItems and GetMenuMailItems, with a separator between each group.
 * GetContextMenuSupplierSidebar builds a smaller, separate menu. Most items are passed to
 * RestrictionController.EnableRestrictionChecks with OwnerType.SupplierRibbon and a button key
 * once their command is set. Commands read with the dictionary indexer must exist, otherwise a
 * KeyNotFoundException is thrown; only the "new" and "convert" entries are guarded with
 * ContainsKey and may be left out.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CyraRex.ContextMenu
{
    // Supplier ContextMenu class
    public class SupplierContextMenu
    {
        // Members
        DataCollection _dataCollection;
        /// <summary>
        /// Keeps the caller's dictionary by reference, so entries the caller adds or removes after
        /// construction affect every menu built later.
        /// </summary>
        Dictionary<string, RoutedCommand> _commandCollection;

        /// <summary>
        /// Stores both references without null checks, so a null argument only shows up as a
        /// NullReferenceException when the first menu is built.
        /// </summary>
        public SupplierContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {

            // Initialize members
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }


        #region Supplier
        /// <summary>
        /// Returns a new ContextMenu with newly created items on every call, which matters because
        /// a WPF element can have only one logical parent. The layout is the edit and business
        /// group, a separator, the call submenu, a separator, then the e-mail entry.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuSupplier(IInputElement target)
        {
            
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            // Insert System menu items
            List<object> menu = GetMenuEditItems(target);
            
            // Items are copied one at a time because the ItemCollection of a ContextMenu offers no
            // AddRange.
            for (int i = 0; i < menu.Count; i++)
            {
                cm.Items.Add(menu[i]);
            }

            // separator
            cm.Items.Add(new System.Windows.Controls.Separator());

            // This list always holds exactly one element, the call parent with its three phone
            // entries.
            List<object> menuCall = GetMenuCallItems(target);
            for (int i = 0; i < menuCall.Count; i++)
            {
                cm.Items.Add(menuCall[i]);
            }

            // separator
            cm.Items.Add(new System.Windows.Controls.Separator());

            // This list always holds exactly one element, the e-mail entry, so the menu always
            // ends with it.
            List<object> menuMail = GetMenuMailItems(target);
            for (int i = 0; i < menuMail.Count; i++)
            {
                cm.Items.Add(menuMail[i]);
            }

            return cm;
        }

        /// <summary>
        /// Returns a mix of MenuItem and Separator objects, hence List&lt;object&gt;. The order is
        /// an optional New submenu, Edit, Duplicate, Delete, a separator, Purchase, Renting,
        /// Supply, a separator, an optional Convert submenu followed by its own separator, then
        /// Print, PDF, CSV and Excel. The keys Edit, Duplicate, Remove, PrintExport, PDFExport,
        /// CSVExport, ExcelExport, Purchase, Renting and Supply are read unguarded and must be
        /// present.
        /// </summary>
        public List<object> GetMenuEditItems(IInputElement target)
        {
            List<object> itemsMenu = new List<object>();

            // Stays null unless at least one creation command exists; the insertion step below
            // skips it in that case, so no empty "new" submenu appears.
            MenuItem menuNew = null;
            if (_commandCollection.ContainsKey("NewCustomer") || _commandCollection.ContainsKey("NewCompany") || _commandCollection.ContainsKey("NewAddress"))
            {
                // objects (schaltflächen) einer kategorie unterordnen
                menuNew = new MenuItem();
                // Each item in this class gets an explicit black foreground, except the sidebar
                // entries, which leave it unset and take the inherited value.
                menuNew.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                // The parent has no Command and only opens its submenu. Each child is added only
                // if its own key is present, so for example a dictionary holding just NewAddress
                // yields a submenu with a single entry.
                menuNew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewSupplier");

                if (_commandCollection.ContainsKey("NewCustomer"))
                {
                    // new person
                    MenuItem menuNewPerson = new MenuItem(); ;
                    menuNewPerson.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                    menuNewPerson.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("PersonContact");
                    menuNewPerson.Command = _commandCollection["NewCustomer"];
                    menuNewPerson.CommandTarget = target;
                    menuNew.Items.Add(menuNewPerson);

                    // enable button menus by privilege check
                    RestrictionController.EnableRestrictionChecks(menuNewPerson, OwnerType.SupplierRibbon, "ButtonNew");
                }

                if (_commandCollection.ContainsKey("NewCompany"))
                {
                    MenuItem menuNewCompany = new MenuItem(); ;
                    menuNewCompany.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                    menuNewCompany.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CompanyContact");
                    menuNewCompany.Command = _commandCollection["NewCompany"];
                    menuNewCompany.CommandTarget = target;
                    menuNew.Items.Add(menuNewCompany);
                }

                // new address
                if (_commandCollection.ContainsKey("NewAddress"))
                {
                    MenuItem menuNewAdress = new MenuItem();
                    menuNewAdress.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                    menuNewAdress.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CompanyAddress");
                    menuNewAdress.Command = _commandCollection["NewAddress"];
                    menuNewAdress.CommandTarget = target;
                    menuNew.Items.Add(menuNewAdress);
                }
            }

            MenuItem menuEdit = new MenuItem();
            menuEdit.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuEdit.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditSupplier");
            // Unlike the guarded entries above, this lookup throws KeyNotFoundException when
            // "Edit" is missing.
            menuEdit.Command = _commandCollection["Edit"];
            menuEdit.CommandTarget = target;

            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuEdit, OwnerType.SupplierRibbon, "ButtonEdit");

            // InputGestureText is display text only and registers no key binding, so the shortcut
            // must be bound elsewhere to work. The text is built from the translated Ctrl label; a
            // translation "Ctrl" gives "Ctrl+E".
            menuEdit.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem menuDuplicate = new MenuItem();
            menuDuplicate.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuDuplicate.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopySupplier");
            menuDuplicate.Command = _commandCollection["Duplicate"];
            menuDuplicate.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuDuplicate, OwnerType.SupplierRibbon, "ButtonCopy");
            menuDuplicate.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";

            MenuItem menuDelete = new MenuItem();
            menuDelete.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuDelete.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteSupplier");
            menuDelete.Command = _commandCollection["Remove"];
            menuDelete.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuDelete, OwnerType.SupplierRibbon, "ButtonDelete");
            // The shown gesture for Delete is itself a translation lookup rather than a string
            // composed from the Ctrl label.
            menuDelete.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            MenuItem menuPrint = new MenuItem();
            menuPrint.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuPrint.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintSupplier");
            menuPrint.Command = _commandCollection["PrintExport"];
            menuPrint.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuPrint, OwnerType.SupplierRibbon, "ButtonExportPrint");
            // Shows two alternative gestures separated by a slash; with the Ctrl label translated
            // as "Ctrl" the text reads "F8/Ctrl+O".
            menuPrint.InputGestureText = "F8/" + _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+O";

            MenuItem menuPDF = new MenuItem();
            menuPDF.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuPDF.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfSupplier");
            menuPDF.Command = _commandCollection["PDFExport"];
            menuPDF.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuPDF, OwnerType.SupplierRibbon, "ButtonExportPdf");
            menuPDF.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+P";

            MenuItem menuCSV = new MenuItem();
            menuCSV.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuCSV.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportCsvSupplier");
            menuCSV.Command = _commandCollection["CSVExport"];
            menuCSV.CommandTarget = target;
            menuCSV.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+U";
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuCSV, OwnerType.SupplierRibbon, "ButtonExportCsv");

            // The Excel entry is the only export item without gesture text.
            MenuItem menuExcel = new MenuItem();
            menuExcel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuExcel.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportExcel");
            menuExcel.Command = _commandCollection["ExcelExport"];
            menuExcel.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuExcel, OwnerType.SupplierRibbon, "ButtonExportExcel");

            // Purchase, Renting and Supply are flat entries, unlike the nested inquiry/order
            // submenus that SupplyContextMenu builds for the supplies tab.
            MenuItem menuPurchase = new MenuItem();
            menuPurchase.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuPurchase.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPurchase");
            menuPurchase.Command = _commandCollection["Purchase"];
            menuPurchase.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuPurchase, OwnerType.SupplierRibbon, "NewPurchase");

            MenuItem menuRenting = new MenuItem();
            menuRenting.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuRenting.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewRenting");
            menuRenting.Command = _commandCollection["Renting"];
            menuRenting.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuRenting, OwnerType.SupplierRibbon, "NewRenting");

            MenuItem menuSupply = new MenuItem();
            menuSupply.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuSupply.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSupplierNewSupply");
            menuSupply.Command = _commandCollection["Supply"];
            menuSupply.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuSupply, OwnerType.SupplierRibbon, "NewSupply");

            MenuItem menuConvert = null;
            // Follows the same pattern as the New submenu: the parent exists only if at least one
            // convert command is present. The parent is passed to the restriction check under
            // "Convert", separately from its children, which use their own keys.
            if (_commandCollection.ContainsKey("ConvertToPerson") || _commandCollection.ContainsKey("ConvertToCompany"))
            {
                menuConvert = new MenuItem();
                menuConvert.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                menuConvert.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertTo");
                // enable button menus by privilege check
                RestrictionController.EnableRestrictionChecks(menuConvert, OwnerType.SupplierRibbon, "Convert");

                if (_commandCollection.ContainsKey("ConvertToPerson"))
                {
                    MenuItem menuConvertToPerson = new MenuItem();
                    menuConvertToPerson.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                    menuConvertToPerson.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToPerson");
                    menuConvertToPerson.Command = _commandCollection["ConvertToPerson"];
                    menuConvertToPerson.CommandTarget = target;
                    menuConvert.Items.Add(menuConvertToPerson);
                    // enable button menus by privilege check
                    RestrictionController.EnableRestrictionChecks(menuConvertToPerson, OwnerType.SupplierRibbon, "ConvertToPerson");
                }

                if (_commandCollection.ContainsKey("ConvertToCompany"))
                {
                    MenuItem menuConvertToCompany = new MenuItem();
                    menuConvertToCompany.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
                    menuConvertToCompany.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToCompany");
                    menuConvertToCompany.Command = _commandCollection["ConvertToCompany"];
                    menuConvertToCompany.CommandTarget = target;
                    menuConvert.Items.Add(menuConvertToCompany);
                    // enable button menus by privilege check
                    RestrictionController.EnableRestrictionChecks(menuConvertToCompany, OwnerType.SupplierRibbon, "ConvertToCompany");
                }
            }

            // Insert menu
            if (menuNew != null) itemsMenu.Add(menuNew);
            // Edit, Duplicate and Delete are added whether or not the New submenu was added.
            itemsMenu.Add(menuEdit);
            itemsMenu.Add(menuDuplicate);
            itemsMenu.Add(menuDelete);

            // separator
            itemsMenu.Add(new System.Windows.Controls.Separator());

            itemsMenu.Add(menuPurchase);
            itemsMenu.Add(menuRenting);
            itemsMenu.Add(menuSupply);

            // separator
            itemsMenu.Add(new System.Windows.Controls.Separator());

            // When there is no Convert submenu, its trailing separator is skipped too, so the
            // export entries follow the earlier separator without two separators in a row.
            if (menuConvert != null)
            {
                itemsMenu.Add(menuConvert);
                // separator
                itemsMenu.Add(new System.Windows.Controls.Separator());
            }

            itemsMenu.Add(menuPrint);
            itemsMenu.Add(menuPDF);
            itemsMenu.Add(menuCSV);
            itemsMenu.Add(menuExcel);

            return itemsMenu;
        }

        /// <summary>
        /// Wraps the three phone commands in one "call" parent and returns it as the only list
        /// element.
        /// </summary>
        public List<object> GetMenuCallItems(IInputElement target)
        {
            List<object> itemsMenu = new List<object>();

            MenuItem menuCall = new MenuItem();
            menuCall.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuCall.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallSupplier");
            // The parent gets a CommandTarget but no Command, so it only opens the submenu. Its
            // restriction check under "Call" is separate from those of its three children.
            menuCall.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuCall, OwnerType.SupplierRibbon, "Call");

            MenuItem menuCall1 = new MenuItem();
            menuCall1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuCall1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone1Supplier");
            // CommandCallTel1, CommandCallTel2 and CommandCallMobile are read unguarded and must
            // all be present.
            menuCall1.Command = _commandCollection["CommandCallTel1"];
            menuCall1.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuCall1, OwnerType.SupplierRibbon, "CallTel1");

            MenuItem menuCall2 = new MenuItem();
            menuCall2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuCall2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone2Supplier");
            menuCall2.Command = _commandCollection["CommandCallTel2"];
            menuCall2.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuCall2, OwnerType.SupplierRibbon, "CallTel2");

            MenuItem menuMobile = new MenuItem();
            menuMobile.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuMobile.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallMobileSupplier");
            menuMobile.Command = _commandCollection["CommandCallMobile"];
            menuMobile.CommandTarget = target;
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuMobile, OwnerType.SupplierRibbon, "CallMobile");

            // Insert submenu
            menuCall.Items.Add(menuCall1);
            menuCall.Items.Add(menuCall2);
            menuCall.Items.Add(menuMobile);

            itemsMenu.Add(menuCall);

            return itemsMenu;
        }

        /// <summary>
        /// Returns one entry bound to CommandWriteEmail, a key that must exist in the dictionary.
        /// </summary>
        public List<object> GetMenuMailItems(IInputElement target)
        {
            List<object> itemsMenu = new List<object>();

            MenuItem menuMail = new MenuItem();
            menuMail.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuMail.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEmailSupplier");
            menuMail.Command = _commandCollection["CommandWriteEmail"];
            menuMail.CommandTarget = target;
            // The item is added to the list before the restriction check, and the check still
            // applies because the list holds the same object.
            itemsMenu.Add(menuMail);
            // enable button menus by privilege check
            RestrictionController.EnableRestrictionChecks(menuMail, OwnerType.SupplierRibbon, "Mail");

            return itemsMenu;
        }

        /// <summary>
        /// Takes no target and sets no CommandTarget, so WPF routes these commands from the element
        /// that has keyboard focus. Despite the purchase-style variable names, the three entries
        /// show the supplier, open the supplier and open the supply, and all three command keys
        /// must exist.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuSupplierSidebar()
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            MenuItem menuPurchaseNew = new MenuItem();
            menuPurchaseNew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuShowSupplier");
            menuPurchaseNew.Command = _commandCollection["CommandShowSupplier"];

            MenuItem menuPurchaseOpen = new MenuItem();
            menuPurchaseOpen.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOpenSupplier");
            menuPurchaseOpen.Command = _commandCollection["CommandOpenSupplier"];

            MenuItem menuPurchaseDelete = new MenuItem();
            menuPurchaseDelete.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOpenSupply");
            menuPurchaseDelete.Command = _commandCollection["CommandOpenSupply"];

            // Include all entries
            cm.Items.Add(menuPurchaseNew);
            cm.Items.Add(menuPurchaseOpen);
            cm.Items.Add(menuPurchaseDelete);

            return cm;
        }
        #endregion
    }
}
