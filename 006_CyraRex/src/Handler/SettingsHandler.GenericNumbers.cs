/*
 * Sets up the generic-number section of the settings window. For each of twenty target types, it
 * attaches one shared click handler to an edit button and fills a ComboBox with the generic
 * numbers of the matching owner group. The caller passes in the full list of generic numbers, and
 * GenericNumberAssignment.GetGenericNumbersForOwnerGroup is called once per box with that same
 * list and a chosen owner group. Last, it hands the window and its _dataCollection to three user
 * controls: two for barcode number types and one for process assignments.
 */
using IxriNo;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Buttons;
using CyraRex.Resources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für SettingsHandler.xaml
    /// </summary>
    public partial class SettingsHandler : Window
    {
        /// <summary>
        /// Each += below adds one more subscription. A second call on the same window would make
        /// every edit button run ButtonEditGenericNumber_Click twice per click, while the
        /// ItemsSource assignments would just replace the earlier lists.
        /// </summary>
        private void InitializeGenericNumberSettings(List<GenericNumber> genericNumbers)
        {
            // All twenty edit buttons share ButtonEditGenericNumber_Click, so the event alone does
            // not tell them apart. The Uid set on the next line is the only per-button value this
            // method gives them.
            ButtonEditGenericNumberRentalArticle.Click += ButtonEditGenericNumber_Click;
            // The Uid holds the target type's NumericValue as decimal text, so a NumericValue of 3
            // would give the Uid "3". A new button needs the same pair of lines with its own
            // target type, or it cannot be told apart from the others.
            ButtonEditGenericNumberRentalArticle.Uid = GenericNumberTargetType.RentalArticle.NumericValue.ToString();

            ButtonEditGenericNumberSellingArticle.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberSellingArticle.Uid = GenericNumberTargetType.SellingArticle.NumericValue.ToString();

            ButtonEditGenericNumberCrewArticle.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberCrewArticle.Uid = GenericNumberTargetType.CrewArticle.NumericValue.ToString();

            ButtonEditGenericNumberTransportArticle.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberTransportArticle.Uid = GenericNumberTargetType.TransportArticle.NumericValue.ToString();

            ButtonEditGenericNumberConsumableArticle.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberConsumableArticle.Uid = GenericNumberTargetType.ConsumableArticle.NumericValue.ToString();

            ButtonEditGenericNumberInventoryArticle.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberInventoryArticle.Uid = GenericNumberTargetType.InventoryArticle.NumericValue.ToString();

            ButtonEditGenericNumberServiceArticle.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberServiceArticle.Uid = GenericNumberTargetType.ServiceArticle.NumericValue.ToString();

            ButtonEditGenericNumberStocklessArticle.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberStocklessArticle.Uid = GenericNumberTargetType.StocklessArticle.NumericValue.ToString();

            // The buttons from here on are for targets that are not articles, but they use the
            // same handler and Uid scheme as the eight article buttons above.
            ButtonEditGenericNumberCustomerNumber.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberCustomerNumber.Uid = GenericNumberTargetType.CustomerNumber.NumericValue.ToString();

            ButtonEditGenericNumberSupplierNumber.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberSupplierNumber.Uid = GenericNumberTargetType.SupplierNumber.NumericValue.ToString();

            ButtonEditGenericNumberEmployeeNumber.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberEmployeeNumber.Uid = GenericNumberTargetType.EmployeeNumber.NumericValue.ToString();

            ButtonEditGenericNumberDebtorNumber.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberDebtorNumber.Uid = GenericNumberTargetType.DebtorNumber.NumericValue.ToString();

            ButtonEditGenericNumberCreditorNumber.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberCreditorNumber.Uid = GenericNumberTargetType.CreditorNumber.NumericValue.ToString();

            ButtonEditGenericNumberProject.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberProject.Uid = GenericNumberTargetType.Project.NumericValue.ToString();

            ButtonEditGenericNumberDeviceCheckProtocol.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberDeviceCheckProtocol.Uid = GenericNumberTargetType.DeviceCheckProtocol.NumericValue.ToString();

            ButtonEditGenericNumberTransportProcess.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberTransportProcess.Uid = GenericNumberTargetType.TransportProcess.NumericValue.ToString();

            ButtonEditGenericNumberTransportShipment.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberTransportShipment.Uid = GenericNumberTargetType.TransportShipment.NumericValue.ToString();

            ButtonEditGenericNumberTransportPackage.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberTransportPackage.Uid = GenericNumberTargetType.TransportPackage.NumericValue.ToString();

            ButtonEditGenericNumberCashBook.Click += ButtonEditGenericNumber_Click;
            ButtonEditGenericNumberCashBook.Uid = GenericNumberTargetType.CashBook.NumericValue.ToString();

            ButtonEditGenericNumberArticleLocationProtocol.Click += ButtonEditGenericNumber_Click;
            // This is the last of the twenty button pairs. Each of them has a ComboBox of the same
            // target name filled below.
            ButtonEditGenericNumberArticleLocationProtocol.Uid = GenericNumberTargetType.ArticleLocationProtocol.NumericValue.ToString();

            // Clearing ItemsSource before assigning it makes the ComboBox drop its current items
            // and bind again, so the box is rebuilt even if the next call returns the same
            // collection instance. Every box below uses the same two steps.
            ComboBoxGenericNumberRentalArticle.ItemsSource = null;
            // The eight article boxes, from rental through stockless, all ask for the Article
            // owner group, so they all offer the same choice of generic numbers. Only the target
            // type on each matching edit button separates them.
            ComboBoxGenericNumberRentalArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberSellingArticle.ItemsSource = null;
            ComboBoxGenericNumberSellingArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberCrewArticle.ItemsSource = null;
            ComboBoxGenericNumberCrewArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberTransportArticle.ItemsSource = null;
            ComboBoxGenericNumberTransportArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberConsumableArticle.ItemsSource = null;
            ComboBoxGenericNumberConsumableArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberInventoryArticle.ItemsSource = null;
            ComboBoxGenericNumberInventoryArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberServiceArticle.ItemsSource = null;
            ComboBoxGenericNumberServiceArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberStocklessArticle.ItemsSource = null;
            ComboBoxGenericNumberStocklessArticle.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Article);

            ComboBoxGenericNumberCustomerNumber.ItemsSource = null;
            // From here on the owner group changes from box to box. Customer, supplier and
            // employee numbers each draw from their own group.
            ComboBoxGenericNumberCustomerNumber.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Customer);

            ComboBoxGenericNumberSupplierNumber.ItemsSource = null;
            ComboBoxGenericNumberSupplierNumber.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Supplier);

            ComboBoxGenericNumberEmployeeNumber.ItemsSource = null;
            ComboBoxGenericNumberEmployeeNumber.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Employee);

            ComboBoxGenericNumberDebtorNumber.ItemsSource = null;
            // Debtor and creditor numbers both draw from the PersonAccountNumber group, so these
            // two boxes offer the same generic numbers.
            ComboBoxGenericNumberDebtorNumber.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.PersonAccountNumber);

            ComboBoxGenericNumberCreditorNumber.ItemsSource = null;
            ComboBoxGenericNumberCreditorNumber.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.PersonAccountNumber);

            ComboBoxGenericNumberProject.ItemsSource = null;
            // Project and each box after it map to the owner group of the same name, one group per
            // box.
            ComboBoxGenericNumberProject.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.Project);

            ComboBoxGenericNumberDeviceCheckProtocol.ItemsSource = null;
            ComboBoxGenericNumberDeviceCheckProtocol.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.DeviceCheckProtocol);

            ComboBoxGenericNumberTransportProcess.ItemsSource = null;
            ComboBoxGenericNumberTransportProcess.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.TransportProcess);

            ComboBoxGenericNumberTransportShipment.ItemsSource = null;
            ComboBoxGenericNumberTransportShipment.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.TransportShipment);

            ComboBoxGenericNumberTransportPackage.ItemsSource = null;
            ComboBoxGenericNumberTransportPackage.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.TransportPackage);

            ComboBoxGenericNumberCashBook.ItemsSource = null;
            ComboBoxGenericNumberCashBook.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.CashBook);

            ComboBoxGenericNumberArticleLocationProtocol.ItemsSource = null;
            ComboBoxGenericNumberArticleLocationProtocol.ItemsSource = GenericNumberAssignment.GetGenericNumbersForOwnerGroup(genericNumbers, GenericNumberOwnerGroup.ArticleLocationProtocol);

            // The barcode controls are set up after the boxes. Each gets this window, whatever
            // _dataCollection holds at the moment of the call, and a GenericNumberType. The
            // article and storage-place controls differ only in that type argument.
            ArticleBarcodeGenericNumberUserControl.Initialize(this, _dataCollection, GenericNumberType.ArticleBarcode);
            StorageBarcodeGenericNumberUserControl.Initialize(this, _dataCollection, GenericNumberType.StoragePlaceBarcode);
            // A null Client is passed to the process-assignment panel; what it does with a null
            // client is up to that control.
            GenericNumberProcessAssignmentsUserControl.Initialize(this, _dataCollection, null);
        }
    }
}
