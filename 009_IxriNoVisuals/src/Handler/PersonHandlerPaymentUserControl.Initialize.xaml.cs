/*
 * Sets up the payment and terms tab of a person editor: Initialize stores the owner window and
 * data collection, then fills every combo box, binds commands, translates the labels and
 * preselects defaults. Defaults are chosen separately for each process type (rental, installation,
 * manufacturing, selling, charter, purchase, service) and for the Reminder2 variation. A default
 * is only selected when the box's items already contain it, so the item-source methods must run
 * first. Each refresh method clears ItemsSource before assigning a new list. UpdateTaxItemSources
 * reloads only the box that belongs to the sending button, or every box when the sender is null.
 * Initialize has to be called after construction and before the other methods, because they all
 * read _dataCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaction logic for PersonHandlerPaymentUserControl.xaml
	/// </summary>
	public partial class PersonHandlerPaymentUserControl : UserControl
	{
		// commands
		public RoutedCommand CommandNewTax = new RoutedCommand();
		/// <summary>
		/// These are instance fields, so each control has its own RoutedCommand objects. A
		/// CommandBinding matches on the command object itself, so a binding made for one control
		/// does not react to another control's commands.
		/// </summary>
		public RoutedCommand CommandNewShipping = new RoutedCommand();
		public RoutedCommand CommandNewShippingReturn = new RoutedCommand();
		public RoutedCommand CommandNewPayment = new RoutedCommand();
		public RoutedCommand CommandNewTerms = new RoutedCommand();
		public RoutedCommand CommandNewAccount = new RoutedCommand();

		/// <summary>
		/// The commands come in select/remove pairs, one pair for each related-person slot, so each
		/// slot can be set and cleared independently.
		/// </summary>
		public RoutedCommand CommandSelectAlterantiveInvoiceRecipient = new RoutedCommand();
		public RoutedCommand CommandRemoveAlterantiveInvoiceRecipient = new RoutedCommand();
		public RoutedCommand CommandSelectKickbackPartner = new RoutedCommand();
		public RoutedCommand CommandRemoveKickbackPartner = new RoutedCommand();
		public RoutedCommand CommandSelectKickback2Partner = new RoutedCommand();
		public RoutedCommand CommandRemoveKickback2Partner = new RoutedCommand();

		//========================================================================================
		public PersonHandlerPaymentUserControl()
		{
			// Only loads the markup and creates the named controls. The data-dependent setup waits
			// for Initialize, because the constructor receives no DataCollection.
			InitializeComponent();
		}

		//========================================================================================
		public void Initialize(DataCollection dataCollection, Window owner)
		{
			// Both fields are stored before any helper runs, since UpdateAllItemSources and the
			// other methods below read _dataCollection.
			_owner = owner;
			_dataCollection = dataCollection;

			// creditLimit
			IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxCreditLimit);
			// DefaultCurrency must be set when Initialize runs, because its IsoCode is read here
			// without a check. The same code labels both the credit limit and the balance.
			LabelUnitCreditLimit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
			LabelUnitBalance.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;


			// Must come before the default selections below, because each selection first checks
			// Items.Contains. Run on empty boxes, every default would be skipped.
			UpdateAllItemSources();
			InitializeComboBoxInsurance();
			InitializeComboBoxDefaultRentalScale();

			// commands
			HandleCommandBindings();

			Translate(dataCollection);

			// Gives only the rental price group box a first-item selection. It stays if the
			// PRICEGROUP1 lookup on the next lines finds no matching item; the other process
			// types' price group boxes get no such fallback.
			ComboBoxPriceGroup.SelectedIndex = 0;

			// The null second argument asks for the process type's default with no variation; the
			// reminder block further down does the reverse. A default that is not among a box's
			// items, null included unless the list holds null, leaves that box's selection as it
			// was.
			var terms = _dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.RentalProcess, null);
			var payment = _dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.RentalProcess, null);
			var shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.RentalProcess, null);
			// GetGroup is called once for the Contains test and again for the assignment. Both
			// calls must give an item equal to one in GetGroups, or the box keeps index 0.
			if (ComboBoxPriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1"))) { ComboBoxPriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1"); }
			if (ComboBoxTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax)) { ComboBoxTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax; }
			// Outbound and return shipping both start from the same default shipping entry; no
			// separate return default is looked up.
			if (ComboBoxShipping.Items.Contains(shipping)) { ComboBoxShipping.SelectedItem = shipping; }
			if (ComboBoxShippingReturn.Items.Contains(shipping)) { ComboBoxShippingReturn.SelectedItem = shipping; }
			if (ComboBoxPayment.Items.Contains(payment)) { ComboBoxPayment.SelectedItem = payment; }
			// The currency value (valuta) comes from the current client, not from the settings, so
			// it can differ per client while tax and shipping come from global settings.
			if (ComboBoxValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxTerms.Items.Contains(terms)) { ComboBoxTerms.SelectedItem = terms;}
			terms = null;
			payment = null;
			shipping = null;

			// The installation block follows the same steps as the rental block, using the
			// installation defaults. Its price group box has no index-0 fallback.
			terms = _dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.InstallationProcess, null);
			payment = _dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.InstallationProcess, null);
			shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.InstallationProcess, null);
			if (ComboBoxInstallationPriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1"))) { ComboBoxInstallationPriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1"); }
			if (ComboBoxInstallationTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax)) { ComboBoxInstallationTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax; }
			if (ComboBoxInstallationShipping.Items.Contains(shipping)) { ComboBoxInstallationShipping.SelectedItem = shipping; }
			if (ComboBoxInstallationShippingReturn.Items.Contains(shipping)) { ComboBoxInstallationShippingReturn.SelectedItem = shipping; }
			if (ComboBoxInstallationPayment.Items.Contains(payment)) { ComboBoxInstallationPayment.SelectedItem = payment; }
			if (ComboBoxInstallationValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxInstallationValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxInstallationTerms.Items.Contains(terms)) { ComboBoxInstallationTerms.SelectedItem = terms;}
			terms = null;
			payment = null;
			shipping = null;

			// Manufacturing follows the same pattern, with its own set of seven boxes.
			terms = _dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.ManufacturingProcess, null);
			payment = _dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.ManufacturingProcess, null);
			shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.ManufacturingProcess, null);
			if (ComboBoxManufacturingPriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1"))) { ComboBoxManufacturingPriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1"); }
			if (ComboBoxManufacturingTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax)) { ComboBoxManufacturingTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax; }
			if (ComboBoxManufacturingShipping.Items.Contains(shipping)) { ComboBoxManufacturingShipping.SelectedItem = shipping; }
			if (ComboBoxManufacturingShippingReturn.Items.Contains(shipping)) { ComboBoxManufacturingShippingReturn.SelectedItem = shipping; }
			if (ComboBoxManufacturingPayment.Items.Contains(payment)) { ComboBoxManufacturingPayment.SelectedItem = payment; }
			if (ComboBoxManufacturingValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxManufacturingValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxManufacturingTerms.Items.Contains(terms)) { ComboBoxManufacturingTerms.SelectedItem = terms; }
			terms = null;
			payment = null;
			shipping = null;

			// Selling has no return-shipping box, so it sets six boxes instead of seven.
			terms = _dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.SellingProcess, null);
			payment = _dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.SellingProcess, null);
			shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.SellingProcess, null);
			if (ComboBoxSellingPriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1"))) { ComboBoxSellingPriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1"); }
			if (ComboBoxSellingTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax)) { ComboBoxSellingTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax; }
			if (ComboBoxSellingShipping.Items.Contains(shipping)) { ComboBoxSellingShipping.SelectedItem = shipping; }
			if (ComboBoxSellingPayment.Items.Contains(payment)) { ComboBoxSellingPayment.SelectedItem = payment; }
			if (ComboBoxSellingValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxSellingValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxSellingTerms.Items.Contains(terms)) { ComboBoxSellingTerms.SelectedItem = terms; }
			terms = null;
			payment = null;
			shipping = null;

			// Charter sets all seven boxes, including return shipping, from the charter defaults.
			terms = _dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.CharterProcess, null);
			payment = _dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.CharterProcess, null);
			shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.CharterProcess, null);
			if (ComboBoxCharterPriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1"))) { ComboBoxCharterPriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1"); }
			if (ComboBoxCharterTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax)) { ComboBoxCharterTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax; }
			if (ComboBoxCharterShipping.Items.Contains(shipping)) { ComboBoxCharterShipping.SelectedItem = shipping; }
			if (ComboBoxCharterShippingReturn.Items.Contains(shipping)) { ComboBoxCharterShippingReturn.SelectedItem = shipping; }
			if (ComboBoxCharterPayment.Items.Contains(payment)) { ComboBoxCharterPayment.SelectedItem = payment; }
			if (ComboBoxCharterValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxCharterValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxCharterTerms.Items.Contains(terms)) { ComboBoxCharterTerms.SelectedItem = terms;}
			terms = null;
			payment = null;
			shipping = null;

			// Like selling, purchase has no return-shipping box.
			terms = _dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.PurchaseProcess, null);
			payment = _dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.PurchaseProcess, null);
			shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.PurchaseProcess, null);
			if (ComboBoxPurchasePriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1"))) { ComboBoxPurchasePriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1"); }
			if (ComboBoxPurchaseTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax)) { ComboBoxPurchaseTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax; }
			if (ComboBoxPurchaseShipping.Items.Contains(shipping)) { ComboBoxPurchaseShipping.SelectedItem = shipping; }
			if (ComboBoxPurchasePayment.Items.Contains(payment)) { ComboBoxPurchasePayment.SelectedItem = payment; }
			if (ComboBoxPurchaseValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxPurchaseValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxPurchaseTerms.Items.Contains(terms)) { ComboBoxPurchaseTerms.SelectedItem = terms; }
			terms = null;
			payment = null;
			shipping = null;

			// Service is the last process type and again sets all seven boxes.
			terms = _dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.ServiceProcess, null);
			payment = _dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.ServiceProcess, null);
			shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.ServiceProcess, null);
			if (ComboBoxServicePriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1"))) { ComboBoxServicePriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1"); }
			if (ComboBoxServiceTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax)) { ComboBoxServiceTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax; }
			if (ComboBoxServiceShipping.Items.Contains(shipping)) { ComboBoxServiceShipping.SelectedItem = shipping; }
			if (ComboBoxServiceShippingReturn.Items.Contains(shipping)) { ComboBoxServiceShippingReturn.SelectedItem = shipping; }
			if (ComboBoxServicePayment.Items.Contains(payment)) { ComboBoxServicePayment.SelectedItem = payment; }
			if (ComboBoxServiceValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxServiceValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxServiceTerms.Items.Contains(terms)) { ComboBoxServiceTerms.SelectedItem = terms;}
			terms = null;
			payment = null;
			shipping = null;

	
			// reminder

			terms = _dataCollection.IxriNoSettings.GetDefaultTerms(null, ProcessVariation.Reminder2);
			// The reminder defaults are looked up by variation alone, with a null process type.
			// The reminder block sets no price group or tax, only shipping, return shipping,
			// payment, currency value and terms.
			payment = _dataCollection.IxriNoSettings.GetDefaultPayment(null, ProcessVariation.Reminder2);
			shipping = _dataCollection.IxriNoSettings.GetDefaultShipping(null, ProcessVariation.Reminder2);
			
			if (ComboBoxReminderShipping.Items.Contains(shipping)) { ComboBoxReminderShipping.SelectedItem = shipping; }
			if (ComboBoxReminderShippingReturn.Items.Contains(shipping)) { ComboBoxReminderShippingReturn.SelectedItem = shipping; }
			if (ComboBoxReminderPayment.Items.Contains(payment)) { ComboBoxReminderPayment.SelectedItem = payment; }
			if (ComboBoxReminderValuta.Items.Contains(_dataCollection.CurrentClient.DefaultValuta)) { ComboBoxReminderValuta.SelectedItem = _dataCollection.CurrentClient.DefaultValuta; }
			if (ComboBoxReminderTerms.Items.Contains(terms)) { ComboBoxReminderTerms.SelectedItem = terms;}
			terms = null;
			payment = null;
			shipping = null;

			// ComboBoxCurrency is filled from Currency.GetCurrencies(), so the default must equal
			// one of those entries to be selected. A null default leaves the box unselected.
			if (_dataCollection.IxriNoSettings.DefaultCurrency != null)
			{
				if (ComboBoxCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
				{
					ComboBoxCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
				}
			}

			// Set only after every default selection, so the flag is still false while the
			// selections above run. If any step throws, it stays false.
			_isInitialized = true;
		}

		//========================================================================================
		public void UpdateAllItemSources()
		{
			// Passing null to each sender-aware method reloads the boxes of every process type,
			// not just one.
			UpdateCurrencyItemSources();
			UpdatePriceGroupItemSources();
			UpdateTaxItemSources(null);
			UpdateShippingItemSources(null);
			UpdateShippingReturnItemSources(null);
			UpdatePaymentItemSources(null);
			UpdateValutaItemSources(null);
			UpdateTermsItemSources(null);

			// Runs after the combo boxes are refreshed, as the last step of a full refresh.
			RenderAccountingCollection();
		}

		//========================================================================================
		public void InitializeComboBoxInsurance()
		{
			// ToList takes a snapshot, so insurances added to the collection later appear only
			// after this method runs again.
			ComboBoxInsuredForTransportation.ItemsSource = null;
			ComboBoxInsuredForTransportation.ItemsSource = _dataCollection.Insurances.ToList();
		}

		//========================================================================================
		public void InitializeComboBoxDefaultRentalScale()
		{
			ComboBoxDefaultRentalScale.ItemsSource = null;
			// A blank-named RentalScale is put at the front so the box offers an empty choice. For
			// example, with two stored scales the box shows three entries, the blank one first.
			var initialRentalScales = new List<RentalScale>();
			initialRentalScales.Add(new RentalScale(null, null) {Name = ""});
			// Concat is lazy, but both sources are already lists, so the box lists the scales as
			// they were when this method ran.
			ComboBoxDefaultRentalScale.ItemsSource = initialRentalScales.Concat(_dataCollection.RentalScales.ToList());
		}

		//========================================================================================
		public void UpdateCurrencyItemSources()
		{
			ComboBoxCurrency.ItemsSource = null;
			// The currencies come from Currency.GetCurrencies(), not from _dataCollection, unlike
			// the tax and insurance lists.
			ComboBoxCurrency.ItemsSource = Currency.GetCurrencies();
		}

		//========================================================================================
		public void UpdatePriceGroupItemSources()
		{
			ComboBoxPriceGroup.ItemsSource = null;
			// Each process type's price group box gets its own GetGroups call. The reminder
			// variation has no price group box to fill.
			ComboBoxPriceGroup.ItemsSource = PriceGroup.GetGroups();

			ComboBoxInstallationPriceGroup.ItemsSource = null;
			ComboBoxInstallationPriceGroup.ItemsSource = PriceGroup.GetGroups();

			ComboBoxManufacturingPriceGroup.ItemsSource = null;
			ComboBoxManufacturingPriceGroup.ItemsSource = PriceGroup.GetGroups();

			ComboBoxSellingPriceGroup.ItemsSource = null;
			ComboBoxSellingPriceGroup.ItemsSource = PriceGroup.GetGroups();

			ComboBoxCharterPriceGroup.ItemsSource = null;
			ComboBoxCharterPriceGroup.ItemsSource = PriceGroup.GetGroups();

			ComboBoxPurchasePriceGroup.ItemsSource = null;
			ComboBoxPurchasePriceGroup.ItemsSource = PriceGroup.GetGroups();

			ComboBoxServicePriceGroup.ItemsSource = null;
			ComboBoxServicePriceGroup.ItemsSource = PriceGroup.GetGroups();
		}

		//========================================================================================
		public void UpdateTaxItemSources(object sender)
		{
			// Compares the sender against each new-tax button. For example, if sender is
			// ImageNewSellingTax.Button, only ComboBoxSellingTax is reloaded and the other six
			// keep their items and selections. With a null sender, as from UpdateAllItemSources,
			// all seven reload. A sender that matches no button reloads none.
			if (sender == ImageNewTax.Button || sender == null)
			{
				ComboBoxTax.ItemsSource = null;
				// Each box gets an array sorted by Name and taken at call time, so a tax created
				// later shows up only after that box is reloaded.
				ComboBoxTax.ItemsSource = _dataCollection.TaxCollection.OrderBy(o => o.Name).ToArray();
			}
			if (sender == ImageNewInstallationTax.Button || sender == null)
			{
				ComboBoxInstallationTax.ItemsSource = null;
				// The installation tax box is reloaded only when the sender is its own button or
				// is null.
				ComboBoxInstallationTax.ItemsSource = _dataCollection.TaxCollection.OrderBy(o => o.Name).ToArray();
			}
			if (sender == ImageNewManufacturingTax.Button || sender == null)
			{
				ComboBoxManufacturingTax.ItemsSource = null;
				ComboBoxManufacturingTax.ItemsSource = _dataCollection.TaxCollection.OrderBy(o => o.Name).ToArray();
			}
			if (sender == ImageNewSellingTax.Button || sender == null)
			{
				ComboBoxSellingTax.ItemsSource = null;
				ComboBoxSellingTax.ItemsSource = _dataCollection.TaxCollection.OrderBy(o => o.Name).ToArray();
			}
			if (sender == ImageNewCharterTax.Button || sender == null)
			{
				ComboBoxCharterTax.ItemsSource = null;
				ComboBoxCharterTax.ItemsSource = _dataCollection.TaxCollection.OrderBy(o => o.Name).ToArray();
			}
			if (sender == ImageNewPurchaseTax.Button || sender == null)
			{
				ComboBoxPurchaseTax.ItemsSource = null;
				ComboBoxPurchaseTax.ItemsSource = _dataCollection.TaxCollection.OrderBy(o => o.Name).ToArray();
			}
			if (sender == ImageNewServiceTax.Button || sender == null)
			{
				ComboBoxServiceTax.ItemsSource = null;
				// The service tax box is the last one checked. Adding a process type means adding
				// a button test like the ones above, or its box will never be refreshed.
				ComboBoxServiceTax.ItemsSource = _dataCollection.TaxCollection.OrderBy(o => o.Name).ToArray();
			}
		}
	}
}
