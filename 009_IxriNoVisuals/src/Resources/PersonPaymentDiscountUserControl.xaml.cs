/*
 * Edits a customer's six percentage discounts (rental material, sold material, consumables, staff,
 * transport, service) and applies them to a process or to the person. Initialize caps the inputs
 * and translates the labels, RenderFromCustomer loads a person's values and hides the inputs that
 * do not apply to a process type, and Save or SaveToPerson write the values back. Save also
 * re-prices the article and service positions of a process. Each discount is clamped so it cannot
 * exceed the maximum discount allowed by the article's summary for the client.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.Visuals.Resources
{
	/// <summary>
	/// Interaction logic for PersonPaymentDiscountUserControl.xaml
	/// </summary>
	public partial class PersonPaymentDiscountUserControl : UserControl
	{
		#region Variables
		private DataCollection _dataCollection;
		private Window _owner;

		private Person _currentPerson;

		#endregion

		public PersonPaymentDiscountUserControl()
		{
			this.InitializeComponent();
		}

		public void Initialize(DataCollection dataCollection, Window owner)
		{
			_dataCollection = dataCollection;
			_owner = owner;

			// Each input is capped at 100, matching the discounts' percentage meaning.
			NumericUpDownDiscountMaterialRental.MaxValue = 100;
			NumericUpDownDiscountMaterialSelling.MaxValue = 100;
			NumericUpDownDiscountConsumablesRental.MaxValue = 100;
			NumericUpDownDiscountStaffRental.MaxValue = 100;
			NumericUpDownDiscountTransportRental.MaxValue = 100;
			NumericUpDownDiscountService.MaxValue = 100;

			Translate(dataCollection);
		}

		public void EnableReadOnly(bool readOnly)
		{
			NumericUpDownDiscountMaterialRental.IsEnabled = !readOnly;
			NumericUpDownDiscountMaterialSelling.IsEnabled = !readOnly;
			NumericUpDownDiscountConsumablesRental.IsEnabled = !readOnly;
			NumericUpDownDiscountStaffRental.IsEnabled = !readOnly;
			NumericUpDownDiscountTransportRental.IsEnabled = !readOnly;
			NumericUpDownDiscountService.IsEnabled = !readOnly;
		}

		private void Translate(DataCollection dataCollection)
		{
			// Each label gets its text from a resource key taken from the data collection's
			// translator.
			ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

			controlTranslator.TranslateLabel(this.LabelDiscountMaterialRental, "FormDiscountRentalMaterial");
			controlTranslator.TranslateLabel(this.LabelDiscountMaterialSelling, "FormDiscountSellingMaterial");
			controlTranslator.TranslateLabel(this.LabelDiscountConsumablesRental, "FormDiscountConsumables");
			controlTranslator.TranslateLabel(this.LabelDiscountStaffRental, "FormDiscountStaff");
			controlTranslator.TranslateLabel(this.LabelDiscountTransportRental, "FormDiscountTransport");
			controlTranslator.TranslateLabel(this.LabelDiscountService, "FormDiscountService");
		}

		public void RenderFromCustomer(Person person, ProcessType processType)
		{
			_currentPerson = person;

			// With a null person the inputs keep whatever values they showed before.
			if (_currentPerson != null)
			{
				// The stored discounts are cast to int for the inputs, so any fraction is dropped
				// when shown.
				this.NumericUpDownDiscountMaterialRental.Value = (int)_currentPerson.DiscountRentalMaterial;
				this.NumericUpDownDiscountMaterialSelling.Value = (int)_currentPerson.DiscountSaleMaterial;
				this.NumericUpDownDiscountConsumablesRental.Value = (int)_currentPerson.DiscountConsumables;
				this.NumericUpDownDiscountStaffRental.Value = (int)_currentPerson.DiscountStaff;
				this.NumericUpDownDiscountTransportRental.Value = (int)_currentPerson.DiscountTransport;
				this.NumericUpDownDiscountService.Value = (int)_currentPerson.DiscountService;
			}

			// A null process type leaves every input visible.
			if (processType == null) return;

			// Inputs are only ever hidden here; none is set back to Visible, so a control reused
			// for another process type keeps earlier hidden inputs hidden.
			if (processType == ProcessType.RentalProcess)
			{
				this.LabelDiscountService.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountService.Visibility = Visibility.Hidden;
			}
			else if (processType == ProcessType.SellingProcess)
			{
				this.LabelDiscountMaterialRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountMaterialRental.Visibility = Visibility.Hidden;
				this.LabelDiscountConsumablesRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountConsumablesRental.Visibility = Visibility.Hidden;
				this.LabelDiscountService.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountService.Visibility = Visibility.Hidden;
				this.LabelDiscountStaffRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountStaffRental.Visibility = Visibility.Hidden;
				this.LabelDiscountTransportRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountTransportRental.Visibility = Visibility.Hidden;
			}
			else if (processType == ProcessType.ServiceProcess)
			{
				this.LabelDiscountStaffRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountStaffRental.Visibility = Visibility.Hidden;
				this.LabelDiscountTransportRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountTransportRental.Visibility = Visibility.Hidden;
			}
			else
			{
				this.LabelDiscountService.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountService.Visibility = Visibility.Hidden;

				this.LabelDiscountMaterialSelling.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountMaterialSelling.Visibility = Visibility.Hidden;
				this.LabelDiscountMaterialRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountMaterialRental.Visibility = Visibility.Hidden;
				this.LabelDiscountConsumablesRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountConsumablesRental.Visibility = Visibility.Hidden;
				this.LabelDiscountStaffRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountStaffRental.Visibility = Visibility.Hidden;
				this.LabelDiscountTransportRental.Visibility = Visibility.Hidden;
				this.NumericUpDownDiscountTransportRental.Visibility = Visibility.Hidden;
			}
		}

		public void Save(ref Process p)
		{
			// Archived processes are left completely unchanged, both the person and the positions.
			if (p.IsArchived) return;

			// All six values are written to the process's person, including inputs that
			// RenderFromCustomer hid.
			p.Person.DiscountRentalMaterial = this.NumericUpDownDiscountMaterialRental.Value;
			p.Person.DiscountSaleMaterial = this.NumericUpDownDiscountMaterialSelling.Value;
			p.Person.DiscountConsumables = this.NumericUpDownDiscountConsumablesRental.Value;
			p.Person.DiscountStaff = this.NumericUpDownDiscountStaffRental.Value;
			p.Person.DiscountTransport = this.NumericUpDownDiscountTransportRental.Value;
			p.Person.DiscountService = this.NumericUpDownDiscountService.Value;

			foreach (var pp in p.Positions)
			{
				// Only Article and Service positions with an article summary are re-priced; others
				// keep their discount.
				if (IxriNo.DataWarehouse.Controller.Extensions.In(pp.PositionType, PositionType.Article, PositionType.Service) && pp.ArticleSummary != null)
				{
					// The article's maximum discount for the client caps the customer's discount.
					var discount = pp.ArticleSummary.GetMaximumDiscount(p.Client);

					// The article type value is upper-cased before matching, so its casing does
					// not matter; an unmatched type leaves the position's discount as it was.
					switch (pp.ArticleSummary?.ArticleType.Value.ToUpper())
					{
						case "RENTAL":
							// The smaller of the two values is taken: with a maximum of 20 and a
							// customer rental discount of 30 the position gets 20, and with a
							// customer value of 10 it gets 10.
							pp.Discount = discount >= p.Person.DiscountRentalMaterial ? p.Person.DiscountRentalMaterial : discount;
							break;
						case "SELLING":
							pp.Discount = discount >= p.Person.DiscountSaleMaterial ? p.Person.DiscountSaleMaterial : discount;
							break;
						case "SERVICE":
							pp.Discount = discount >= p.Person.DiscountService ? p.Person.DiscountService : discount;
							break;
						case "CREW":
							pp.Discount = discount >= p.Person.DiscountStaff ? p.Person.DiscountStaff : discount;
							break;
						case "TRANSPORT":
							pp.Discount = discount >= p.Person.DiscountTransport ? p.Person.DiscountTransport : discount;
							break;
						case "CONSUMABLE":
							pp.Discount = discount >= p.Person.DiscountConsumables ? p.Person.DiscountConsumables : discount;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Only the discounts for the given process type are written to the person; a null or
		/// unmatched process type writes nothing.
		/// </summary>
		public void SaveToPerson(ref Person p, ProcessType processType)
		{
			if (processType == null) return;

			// A rental process writes every discount except the service discount.
			if (processType == ProcessType.RentalProcess)
			{
				p.DiscountRentalMaterial = this.NumericUpDownDiscountMaterialRental.Value;
				p.DiscountSaleMaterial = this.NumericUpDownDiscountMaterialSelling.Value;
				p.DiscountConsumables = this.NumericUpDownDiscountConsumablesRental.Value;
				p.DiscountStaff = this.NumericUpDownDiscountStaffRental.Value;
				p.DiscountTransport = this.NumericUpDownDiscountTransportRental.Value;
			}
			else if (processType == ProcessType.SellingProcess)
			{
				// A selling process writes only the sold-material discount, the only input left
				// visible for it.
				p.DiscountSaleMaterial = this.NumericUpDownDiscountMaterialSelling.Value;
			}
			else if (processType == ProcessType.ServiceProcess)
			{
				// A service process writes the rental, selling, consumables and service discounts
				// but not staff or transport, which RenderFromCustomer hides for it.
				p.DiscountRentalMaterial = this.NumericUpDownDiscountMaterialRental.Value;
				p.DiscountSaleMaterial = this.NumericUpDownDiscountMaterialSelling.Value;
				p.DiscountConsumables = this.NumericUpDownDiscountConsumablesRental.Value;
				p.DiscountService = this.NumericUpDownDiscountService.Value;
			}
		}
	}
}
