/*
 * Builds the right-click menu for the customer overview in code, from a dictionary of
 * RoutedCommands keyed by name and from header texts taken from the DataCollection configuration.
 * GetContextMenuCustomer is the entry point. It asks GetMenuEditItems, GetMenuCallItems and
 * GetMenuMailItems for their item lists in that order and puts a Separator after each block, then
 * appends up to two optional entries. Every command item points at the caller's target, and most
 * are also handed to RestrictionController.EnableRestrictionChecks with OwnerType.CustomerRibbon
 * and a string key. Optional commands are tested with ContainsKey first, while the rest are read
 * with the dictionary indexer and so must be present.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;


namespace IxriNo.Visuals.ContextMenu
{
    /// <summary>
    /// Holds only the two collections given to the constructor, and every build creates all
    /// MenuItems anew from them, so no item instance is shared between two menus.
    /// </summary>
    public class CustomerContextMenu
    {
        /// <summary>
        /// Source of all visible texts: each header and shortcut label is looked up through
        /// Configuration.TranslationCollection.GetTranslation with a fixed key at build time.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Commands keyed by name. Only the reference is stored, so commands added to this
        /// dictionary after construction are seen by the next build. Keys read with the indexer
        /// must exist, or the build stops with KeyNotFoundException.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        /// <summary>
        /// Neither argument is checked for null; a null only surfaces once a menu is built and the
        /// field is first used.
        /// </summary>
        public CustomerContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        #region Contextmenu auf Kundenübersicht

        /// <summary>
        /// Returns a new ContextMenu on each call, laid out as edit block, separator, call block,
        /// separator, mail block, separator, then the credit-note and debtor-number entries when
        /// their commands are registered. If neither is registered, the menu ends on that third
        /// separator.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuCustomer(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            // The edit list already contains its own Separators; each element is added as it
            // comes, keeping the list order.
            List<object> menuItemEditList = GetMenuEditItems(target);
            for (int i = 0; i < menuItemEditList.Count; i++)
            {
                contextMenu.Items.Add(menuItemEditList[i]);
            }

            contextMenu.Items.Add(new Separator());

            // Always a single element, the Call parent holding the three phone entries.
            List<object> menuItemCallList = GetMenuCallItems(target);
            for (int i = 0; i < menuItemCallList.Count; i++)
            {
                contextMenu.Items.Add(menuItemCallList[i]);
            }

            contextMenu.Items.Add(new Separator());

            // Always a single element, the write-email entry.
            List<object> menuItemMailList = GetMenuMailItems(target);
            for (int i = 0; i < menuItemMailList.Count; i++)
            {
                contextMenu.Items.Add(menuItemMailList[i]);
            }

            contextMenu.Items.Add(new Separator());

           


            // First optional entry, added only when CommandCreateCreditNote is registered; a
            // missing key just leaves it out instead of throwing.
            string commandCreateCreditNote = "CommandCreateCreditNote";
            if (_commandCollection.ContainsKey(commandCreateCreditNote))
            {
                System.Windows.Controls.MenuItem menuItemCreditNote = new System.Windows.Controls.MenuItem();
                // Each item gets its own new black SolidColorBrush as a local value, which takes
                // precedence over any Foreground a style would supply.
                menuItemCreditNote.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                menuItemCreditNote.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCreateCreditNote");
                menuItemCreditNote.Command = _commandCollection[commandCreateCreditNote];
                menuItemCreditNote.CommandTarget = target;
                // The restriction key here is the same string as the header's translation key,
                // ContextMenuCreateCreditNote.
                RestrictionController.EnableRestrictionChecks(menuItemCreditNote, OwnerType.CustomerRibbon, "ContextMenuCreateCreditNote");
                contextMenu.Items.Add(menuItemCreditNote);
            }



            // Second optional entry, always placed last; unlike the credit note it is not passed
            // to RestrictionController.
            string commandEditCustomerDebtorNumber = "CommandEditCustomerDebtorNumber";
            if (_commandCollection.ContainsKey(commandEditCustomerDebtorNumber))
            {
                System.Windows.Controls.MenuItem menuItemEditCustomerDebtorNumber = new System.Windows.Controls.MenuItem();
                menuItemEditCustomerDebtorNumber.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                menuItemEditCustomerDebtorNumber.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditDebtorNumber");
                menuItemEditCustomerDebtorNumber.Command = _commandCollection[commandEditCustomerDebtorNumber];
                menuItemEditCustomerDebtorNumber.CommandTarget = target;
                contextMenu.Items.Add(menuItemEditCustomerDebtorNumber);
            }

            return contextMenu;
        }






        /// <summary>
        /// Ermittelt die Menüpunkte für das Kontextmenu der Kundenübersicht im Bereich "New", "Edit", "Copy", "Delete", "Convert to", "Export" 
        /// </summary>
        public List<object> GetMenuEditItems(IInputElement target)
        {
            // Element type is object because the list mixes MenuItem and Separator instances.
            List<object> menuItemEditList = new List<object>();

            // Stays null unless at least one of NewCustomer, NewCompany or NewAddress is
            // registered. A null value is left out of the result list further down.
            System.Windows.Controls.MenuItem parentMenuItemName = null;
            // Each of the keys is tested again below, so the parent can end up with any subset of
            // its children.
            if (_commandCollection.ContainsKey("NewCustomer") || _commandCollection.ContainsKey("NewCompany") || _commandCollection.ContainsKey("NewAddress"))
            {
                // Übergeordneten Menüunterpunkt im Menü "New" erstellen
                parentMenuItemName = new System.Windows.Controls.MenuItem();
                parentMenuItemName.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                // The parent gets a header but no Command; it only opens the submenu.
                parentMenuItemName.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewCustomer");


                // Untermenüpunkt im Menü "New" - "New Customer"
                if (_commandCollection.ContainsKey("NewCustomer"))
                {
                    System.Windows.Controls.MenuItem menuItemNewCustomer = new System.Windows.Controls.MenuItem();
                    menuItemNewCustomer.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                    menuItemNewCustomer.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("PersonContact");
                    menuItemNewCustomer.Command = _commandCollection["NewCustomer"];
                    menuItemNewCustomer.CommandTarget = target;
                    parentMenuItemName.Items.Add(menuItemNewCustomer);
                    // Each New child is registered for restriction checks with its own key:
                    // ButtonNew, ButtonNewCompany, ButtonNewAddress or ButtonNewContact.
                    RestrictionController.EnableRestrictionChecks(menuItemNewCustomer, OwnerType.CustomerRibbon, "ButtonNew");
                }

                // Untermenüpunkt im Menü "New" - "New Company"
                if (_commandCollection.ContainsKey("NewCompany"))
                {
                    System.Windows.Controls.MenuItem menuItemNewCompany = new System.Windows.Controls.MenuItem();
                    menuItemNewCompany.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                    menuItemNewCompany.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CompanyContact");
                    menuItemNewCompany.Command = _commandCollection["NewCompany"];
                    menuItemNewCompany.CommandTarget = target;
                    parentMenuItemName.Items.Add(menuItemNewCompany);
                    RestrictionController.EnableRestrictionChecks(menuItemNewCompany, OwnerType.CustomerRibbon, "ButtonNewCompany");
                }

                // Untermenüpunkt im Menü "New" - "New Address"
                if (_commandCollection.ContainsKey("NewAddress"))
                {
                    System.Windows.Controls.MenuItem menuItemNewAddress = new System.Windows.Controls.MenuItem();
                    menuItemNewAddress.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                    menuItemNewAddress.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CompanyAddress");
                    menuItemNewAddress.Command = _commandCollection["NewAddress"];
                    menuItemNewAddress.CommandTarget = target;
                    parentMenuItemName.Items.Add(menuItemNewAddress);
                    RestrictionController.EnableRestrictionChecks(menuItemNewAddress, OwnerType.CustomerRibbon, "ButtonNewAddress");
                }

                // Untermenüpunkt im Menü "New" - "New Contact"
                if (_commandCollection.ContainsKey("NewContact"))
                {
                    // This check sits inside the parent block, so a NewContact command on its own
                    // yields no New submenu; it shows only together with one of the three keys
                    // tested above.
                    System.Windows.Controls.MenuItem menuItemNewContact = new System.Windows.Controls.MenuItem();
                    menuItemNewContact.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                    menuItemNewContact.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Contact");
                    menuItemNewContact.Command = _commandCollection["NewContact"];
                    menuItemNewContact.CommandTarget = target;
                    parentMenuItemName.Items.Add(menuItemNewContact);
                    RestrictionController.EnableRestrictionChecks(menuItemNewContact, OwnerType.CustomerRibbon, "ButtonNewContact");
                }
            }

            // Untermenüpunkt im Menü "Edit"
            System.Windows.Controls.MenuItem menuItemEdit = new System.Windows.Controls.MenuItem();
            menuItemEdit.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemEdit.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditCustomer");
            // From here on the commands are read with the indexer and no ContainsKey, so
            // EditCustomer, DuplicateCustomer, DuplicateCustomerAsSupplier, RemoveCustomer,
            // PrintExport, PDFExport, CSVExport and ExcelExport are all required.
            menuItemEdit.Command = _commandCollection["EditCustomer"];
            menuItemEdit.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemEdit, OwnerType.CustomerRibbon, "ButtonEdit");
            // InputGestureText is only shown beside the header and binds no key. If Shortcut_Ctrl
            // translates to Ctrl, the label reads Ctrl+E.
            menuItemEdit.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";



            // Untermenüpunkt im Menü "Copy"
            System.Windows.Controls.MenuItem menuItemCopy = new System.Windows.Controls.MenuItem();
            menuItemCopy.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemCopy.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyCustomer");
            menuItemCopy.Command = _commandCollection["DuplicateCustomer"];
            menuItemCopy.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemCopy, OwnerType.CustomerRibbon, "ButtonCopy");
            menuItemCopy.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";


            // Untermenüpunkt im Menü "Copy as Supplier"
            System.Windows.Controls.MenuItem menuItemCopyAsSupplier = new System.Windows.Controls.MenuItem();
            menuItemCopyAsSupplier.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemCopyAsSupplier.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyCustomerAsSupplier");
            menuItemCopyAsSupplier.Command = _commandCollection["DuplicateCustomerAsSupplier"];
            menuItemCopyAsSupplier.CommandTarget = target;
            // Copy and Copy as Supplier share the restriction key ButtonCopy.
            RestrictionController.EnableRestrictionChecks(menuItemCopyAsSupplier, OwnerType.CustomerRibbon, "ButtonCopy");
            // Joined from two translations: with Ctrl and Shift as results, Ctrl + "+" + Shift +
            // "+D" gives Ctrl+Shift+D.
            menuItemCopyAsSupplier.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+" +
                _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Shift") + "+D";


            // Untermenüpunkt im Menü "Delete"
            System.Windows.Controls.MenuItem menuItemDelete = new System.Windows.Controls.MenuItem();
            menuItemDelete.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemDelete.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteCustomer");
            menuItemDelete.Command = _commandCollection["RemoveCustomer"];
            menuItemDelete.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemDelete, OwnerType.CustomerRibbon, "ButtonDelete");
            // The Delete label is just the translation of Del, with no modifier in front.
            menuItemDelete.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");


            // Untermenüpunkt im Menü "Export"
            System.Windows.Controls.MenuItem menuItemExportPrint = new System.Windows.Controls.MenuItem();
            menuItemExportPrint.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemExportPrint.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPrintCustomer");
            menuItemExportPrint.Command = _commandCollection["PrintExport"];
            menuItemExportPrint.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemExportPrint, OwnerType.CustomerRibbon, "ButtonExportPrint");
            // Shows two shortcuts split by a slash; with Ctrl as translation it reads F8/Ctrl+O.
            menuItemExportPrint.InputGestureText = "F8/" + _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+O";

            System.Windows.Controls.MenuItem menuItemExportPdf = new System.Windows.Controls.MenuItem();
            menuItemExportPdf.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemExportPdf.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdfCustomer");
            menuItemExportPdf.Command = _commandCollection["PDFExport"];
            menuItemExportPdf.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemExportPdf, OwnerType.CustomerRibbon, "ButtonExportPdf");
            menuItemExportPdf.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+P";

            System.Windows.Controls.MenuItem menuItemExportCsv = new System.Windows.Controls.MenuItem();
            menuItemExportCsv.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemExportCsv.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportCsvCustomer");
            menuItemExportCsv.Command = _commandCollection["CSVExport"];
            menuItemExportCsv.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemExportCsv, OwnerType.CustomerRibbon, "ButtonExportCsv");
            menuItemExportCsv.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+U";

            System.Windows.Controls.MenuItem menuItemExportExcel = new System.Windows.Controls.MenuItem();
            menuItemExportExcel.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemExportExcel.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportExcel");
            menuItemExportExcel.Command = _commandCollection["ExcelExport"];
            menuItemExportExcel.CommandTarget = target;
            // The Excel entry gets no InputGestureText, so it shows no shortcut label.
            RestrictionController.EnableRestrictionChecks(menuItemExportExcel, OwnerType.CustomerRibbon, "ButtonExportExcel");


            // Same pattern as the New parent: stays null and is left out of the result unless
            // ConvertToPerson or ConvertToCompany is registered.
            System.Windows.Controls.MenuItem parentMenuItemConvertTo = null;
            if (_commandCollection.ContainsKey("ConvertToPerson") || _commandCollection.ContainsKey("ConvertToCompany"))
            {
                // Übergeordneten Menüunterpunkt im Menü "Convert to" erstellen
                parentMenuItemConvertTo = new System.Windows.Controls.MenuItem();
                parentMenuItemConvertTo.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                parentMenuItemConvertTo.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertTo");


                // Untermenüpunkt im Menü "Convert to" - "Person"
                if (_commandCollection.ContainsKey("ConvertToPerson"))
                {
                    // The Convert to children are not passed to RestrictionController, unlike the
                    // items above.
                    System.Windows.Controls.MenuItem menuItemConvertToPerson = new System.Windows.Controls.MenuItem();
                    menuItemConvertToPerson.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                    menuItemConvertToPerson.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToPerson");
                    menuItemConvertToPerson.Command = _commandCollection["ConvertToPerson"];
                    menuItemConvertToPerson.CommandTarget = target;
                    parentMenuItemConvertTo.Items.Add(menuItemConvertToPerson);
                }

                // Untermenüpunkt im Menü "Convert to" - "Company"
                if (_commandCollection.ContainsKey("ConvertToCompany"))
                {
                    System.Windows.Controls.MenuItem menuItemConvertToCompany = new System.Windows.Controls.MenuItem();
                    menuItemConvertToCompany.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                    menuItemConvertToCompany.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuConvertToCompany");
                    menuItemConvertToCompany.Command = _commandCollection["ConvertToCompany"];
                    menuItemConvertToCompany.CommandTarget = target;
                    parentMenuItemConvertTo.Items.Add(menuItemConvertToCompany);
                }
            }





            // Hilfs-Menüunterpunkte eintragen
            if (parentMenuItemName != null) menuItemEditList.Add(parentMenuItemName);
            // Items are created earlier but only enter the list here, so this block alone fixes
            // their order: optional New parent, Edit, Copy, Copy as Supplier, Delete.
            menuItemEditList.Add(menuItemEdit);
            menuItemEditList.Add(menuItemCopy);
            menuItemEditList.Add(menuItemCopyAsSupplier);
            menuItemEditList.Add(menuItemDelete);



            // Separator eintragen
            menuItemEditList.Add(new Separator());




            // Hilfs-Menüunterpunkt "Convert to" eintragen
            if (parentMenuItemConvertTo != null)
            {
                // Its separator is added inside the branch, so when Convert to is absent no second
                // separator is added.
                menuItemEditList.Add(parentMenuItemConvertTo);
              
                // Separator eintragen
                menuItemEditList.Add(new Separator());
            }


            // Hauptmenüpunkte eintragen
            menuItemEditList.Add(menuItemExportPrint);
            // The export entries close the list; GetContextMenuCustomer puts a separator right
            // after them.
            menuItemEditList.Add(menuItemExportPdf);
            menuItemEditList.Add(menuItemExportCsv);
            menuItemEditList.Add(menuItemExportExcel);
            // With every optional key registered the list has 12 entries: New, Edit, Copy, Copy as
            // Supplier, Delete, separator, Convert to, separator and four exports. With none
            // registered it has 9.
            return menuItemEditList;
        }






        /// <summary>
        /// Ermittelt die Menüpunkte für das Kontextmenu der Kundenübersicht im Bereich "Call"
        /// </summary>
        public List<object> GetMenuCallItems(IInputElement target)
        {
            // The list always holds exactly one element, the Call parent.
            List<object> menuItemCallList = new List<object>();

            // The parent gets a CommandTarget and its own restriction key Call but no Command; the
            // commands sit on its three children.
            System.Windows.Controls.MenuItem parentMenuItemCall = new System.Windows.Controls.MenuItem();
            parentMenuItemCall.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            parentMenuItemCall.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallCustomer");
            parentMenuItemCall.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(parentMenuItemCall, OwnerType.CustomerRibbon, "Call");

            System.Windows.Controls.MenuItem menuItemCallTel1 = new System.Windows.Controls.MenuItem();
            menuItemCallTel1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemCallTel1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone1Customer");
            // CommandCallTel1, CommandCallTel2 and CommandCallMobile are read with the indexer and
            // must all be registered.
            menuItemCallTel1.Command = _commandCollection["CommandCallTel1"];
            menuItemCallTel1.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemCallTel1, OwnerType.CustomerRibbon, "CallTel1");

            System.Windows.Controls.MenuItem menuItemCallTel2 = new System.Windows.Controls.MenuItem();
            menuItemCallTel2.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemCallTel2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallPhone2Customer");
            menuItemCallTel2.Command = _commandCollection["CommandCallTel2"];
            menuItemCallTel2.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemCallTel2, OwnerType.CustomerRibbon, "CallTel2");

            System.Windows.Controls.MenuItem menuItemCallMobile = new System.Windows.Controls.MenuItem();
            menuItemCallMobile.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemCallMobile.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCallMobileCustomer");
            menuItemCallMobile.Command = _commandCollection["CommandCallMobile"];
            menuItemCallMobile.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemCallMobile, OwnerType.CustomerRibbon, "CallMobile");


            // The children are added in the fixed order Tel1, Tel2, Mobile, only after all three
            // are fully configured.
            parentMenuItemCall.Items.Add(menuItemCallTel1);
            parentMenuItemCall.Items.Add(menuItemCallTel2);
            parentMenuItemCall.Items.Add(menuItemCallMobile);

            menuItemCallList.Add(parentMenuItemCall);

            return menuItemCallList;
        }






        /// <summary>
        /// Ermittelt die Menüpunkte für das Kontextmenu der Kundenübersicht im Bereich "Mail"
        /// </summary>
        public List<object> GetMenuMailItems(IInputElement target)
        {
            List<object> menuItemMailList = new List<object>();

            System.Windows.Controls.MenuItem menuItemMailWriteEmail = new System.Windows.Controls.MenuItem();
            menuItemMailWriteEmail.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemMailWriteEmail.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEmailCustomer");
            // CommandWriteEmail is required; its restriction key is Mail.
            menuItemMailWriteEmail.Command = _commandCollection["CommandWriteEmail"];
            menuItemMailWriteEmail.CommandTarget = target;
            RestrictionController.EnableRestrictionChecks(menuItemMailWriteEmail, OwnerType.CustomerRibbon, "Mail");

            menuItemMailList.Add(menuItemMailWriteEmail);

            return menuItemMailList;
        }
        #endregion
    }
}
