/*
 * Builds two WPF context menus for supplies from the shared dictionary of routed commands and
 * translates each header through the data collection. GetContextMenuSuppliesTab offers new, edit
 * and delete, plus purchase and renting submenus that are each split into inquiry and order.
 * GetContextMenuDisposalUserControl offers only new and edit, with the same command keys. Every
 * command is read with the dictionary indexer, so any missing key throws KeyNotFoundException
 * while the menu is built.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CyraRex.ContextMenu
{
    // Supply ContextMenu class
    public class SupplyContextMenu
    {
        // Members
        DataCollection _dataCollection;
        /// <summary>
        /// Held by reference, so later changes the caller makes to the dictionary show up in menus
        /// built afterwards.
        /// </summary>
        Dictionary<string, RoutedCommand> _commandCollection;

        public SupplyContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {

            // Initialize members
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        // Get ContextMenu for supplies tab
        #region Supplies
        public System.Windows.Controls.ContextMenu GetContextMenuSuppliesTab(IInputElement target)
        {
            // Every call creates new items, so no two returned menus share an element.
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            // Set up menu
            MenuItem menuNew = new MenuItem();
            menuNew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewSupply");
            menuNew.Command = _commandCollection["CommandNewSupply"];
            menuNew.CommandTarget = target;

            MenuItem menuEdit = new MenuItem();
            menuEdit.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditSupply");
            menuEdit.Command = _commandCollection["CommandEditSupply"];
            menuEdit.CommandTarget = target;

            MenuItem menuDelete = new MenuItem();
            menuDelete.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteSupply");
            menuDelete.Command = _commandCollection["CommandDeleteSupply"];
            menuDelete.CommandTarget = target;

            MenuItem menuNewPurchase = new MenuItem();
            menuNewPurchase.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            // This parent has no Command and only groups the Inquiry and Order entries below it.
            menuNewPurchase.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Purchase");

            MenuItem menuNewPurchaseInquiry = new MenuItem();
            menuNewPurchaseInquiry.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuNewPurchaseInquiry.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Inquiry");
            // PurchaseInquiry and PurchaseOrder must both be present in the dictionary.
            menuNewPurchaseInquiry.Command = _commandCollection["PurchaseInquiry"];
            menuNewPurchaseInquiry.CommandTarget = target;

            MenuItem menuNewPurchaseOrder = new MenuItem();
            menuNewPurchaseOrder.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuNewPurchaseOrder.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Order");
            menuNewPurchaseOrder.Command = _commandCollection["PurchaseOrder"];
            menuNewPurchaseOrder.CommandTarget = target;

            menuNewPurchase.Items.Add(menuNewPurchaseInquiry);
            menuNewPurchase.Items.Add(menuNewPurchaseOrder);

            MenuItem menuRentingNew = new MenuItem();
            menuRentingNew.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            // Mirrors the purchase group and reuses the same "Inquiry" and "Order" header keys;
            // only the bound commands, RentingInquiry and RentingOrder, differ.
            menuRentingNew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Renting");

            MenuItem menuNewRentingInquiry = new MenuItem();
            menuNewRentingInquiry.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuNewRentingInquiry.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Inquiry");
            menuNewRentingInquiry.Command = _commandCollection["RentingInquiry"];
            menuNewRentingInquiry.CommandTarget = target;

            MenuItem menuNewRentingOrder = new MenuItem();
            menuNewRentingOrder.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00));
            menuNewRentingOrder.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Order");
            menuNewRentingOrder.Command = _commandCollection["RentingOrder"];
            menuNewRentingOrder.CommandTarget = target;

            menuRentingNew.Items.Add(menuNewRentingInquiry);
            menuRentingNew.Items.Add(menuNewRentingOrder);

            // Include all entries
            cm.Items.Add(menuNew);
            // The final order is new, edit, delete, then the purchase and renting submenus, with
            // no separators between them.
            cm.Items.Add(menuEdit);
            cm.Items.Add(menuDelete);
            cm.Items.Add(menuNewPurchase);
            cm.Items.Add(menuRentingNew);

            return cm;
        }
        #endregion

        // Get ContextMenu for disposal user control
        #region DisposalUserControl
        public System.Windows.Controls.ContextMenu GetContextMenuDisposalUserControl(IInputElement target)
        {

            // Uses the same CommandNewSupply and CommandEditSupply keys as the supplies tab menu,
            // so both menus run the same routed commands against whatever target is passed in.
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            MenuItem menuNew = new MenuItem();
            menuNew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewSupply");
            menuNew.Command = _commandCollection["CommandNewSupply"];
            menuNew.CommandTarget = target;

            MenuItem menuEdit = new MenuItem();
            menuEdit.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditSupply");
            menuEdit.Command = _commandCollection["CommandEditSupply"];
            menuEdit.CommandTarget = target;

            // Include all entries
            cm.Items.Add(menuNew);
            cm.Items.Add(menuEdit);

            return cm;
        }
        #endregion
    }
}
