/*
 * Holds the stored settings a Person carries for each business process: price group, tax,
 * shipping, return shipping, payment, valuta and terms. They are grouped under installation,
 * manufacturing, selling, charter, purchase, service and reminder prefixes, plus an unprefixed
 * payment, valuta and terms set. Every property carries StorableProperty and routes its write
 * through SetPropertyField, passing the backing field by reference and the property name. Each
 * Tax, Shipping, Payment and Terms setter stores the object and then copies its Hashcode into the
 * matching string property, or writes null when the object or its hashcode is absent. The string
 * properties can also be assigned directly, which leaves the object field as it was.
 */
using System;
using System.Runtime.CompilerServices;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using RenreTra.LocalData;



namespace IxriNo.DataWarehouse.Models.Storable
{
	public partial class Person : StorableBase, IStorable, IStorableBase, IPopupStorable, IExportable, IImportable, IComparable, IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener
	{
		#region Payment
		/// <summary>
		/// Assigning Payment also rewrites PaymentHashcode through that property's own setter, so
		/// the string takes the same SetPropertyField path as a direct assignment. Reading
		/// PaymentHashcode afterwards therefore reflects the object assigned last.
		/// </summary>
		[StorableProperty]
		public Payment Payment
		{
			get { return _payment; }
			set
			{
				// The field is written first. The companion below is derived from _payment as it
				// stands after this call, not from value, so the string always follows what the
				// field actually holds.
				this.SetPropertyField(ref _payment, value, nameof(Payment));

				// IsNullOrEmpty treats an empty hashcode the same as a missing object. For
				// example, a Payment whose Hashcode is "" leaves PaymentHashcode null rather than
				// "".
				if (_payment != null && !string.IsNullOrEmpty(_payment.Hashcode))
				{
					PaymentHashcode = _payment.Hashcode;
				}
				else
				{
					// This branch runs on every null or hashless assignment. Setting Payment to
					// null therefore also discards a PaymentHashcode that a caller had assigned
					// directly before.
					PaymentHashcode = null;
				}
			}
		}
		#endregion



		#region Valuta (SpecialDateRelativeDayOfMonth)
		/// <summary>
		/// The column name is a string literal rather than nameof. Renaming the property will not
		/// change it unless this text is changed as well.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "Valuta")]
		public SpecialDateRelativeDayOfMonth Valuta
		{
			get { return _valuta; }
			// Valuta has no hashcode companion, so the SpecialDateRelativeDayOfMonth value is
			// stored as given.
			set { this.SetPropertyField(ref _valuta, value, nameof(Valuta)); }
		}
		#endregion


		#region TermsHashcode
		/// <summary>
		/// The Terms setter overwrites this value on every Terms assignment, including an
		/// assignment of null. A value written here directly lasts only until Terms is next set.
		/// </summary>
		[StorableProperty]
		public string TermsHashcode
		{
			get { return _termsHashcode; }
			set { this.SetPropertyField(ref _termsHashcode, value, nameof(TermsHashcode)); }
		}
		#endregion

		#region Terms
		[StorableProperty]
		public Terms Terms
		{
			get { return _terms; }
			set
			{
				// The Terms object's Hashcode is read once, at assignment. If that Hashcode
				// changes later, TermsHashcode keeps the old text until Terms is assigned again.
				this.SetPropertyField(ref _terms, value, nameof(Terms));

				// Given a Terms with Hashcode "T1", TermsHashcode becomes "T1". Assigning null
				// afterwards, or a Terms whose Hashcode is empty, sets it back to null.
				if (_terms != null && !string.IsNullOrEmpty(_terms.Hashcode))
				{
					TermsHashcode = _terms.Hashcode;
				}
				else
				{
					TermsHashcode = null;
				}
			}
		}
		#endregion




		#region InstallationPriceGroup (PriceGroup)
		/// <summary>
		/// Opens the installation group. Like every PriceGroup property here, it stores only the
		/// object and keeps no hashcode string beside it.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "InstallationPriceGroup")]
		public PriceGroup InstallationPriceGroup
		{
			get { return _installationPriceGroup; }
			set { this.SetPropertyField(ref _installationPriceGroup, value, nameof(InstallationPriceGroup)); }
		}
		#endregion

		#region InstallationTaxHashcode
		/// <summary>
		/// Only the InstallationTax setter keeps this in step with the object. Assigning this
		/// property directly does not change InstallationTax, so the two can disagree until
		/// InstallationTax is next set.
		/// </summary>
		[StorableProperty]
		public string InstallationTaxHashcode
		{
			get { return _installationTaxHashcode; }
			set { this.SetPropertyField(ref _installationTaxHashcode, value, nameof(InstallationTaxHashcode)); }
		}
		#endregion

		#region InstallationTax
		[StorableProperty]
		public Tax InstallationTax
		{
			get { return _installationTax; }
			set
			{
				// The companion update below runs unconditionally after this call.
				// InstallationTaxHashcode is rewritten even when the same Tax is assigned again.
				this.SetPropertyField(ref _installationTax, value, nameof(InstallationTax));

				if (_installationTax != null && !string.IsNullOrEmpty(_installationTax.Hashcode))
				{
					InstallationTaxHashcode = _installationTax.Hashcode;
				}
				else
				{
					InstallationTaxHashcode = null;
				}
			}
		}
		#endregion

		#region InstallationShippingHashcode
		[StorableProperty]
		public string InstallationShippingHashcode
		{
			get { return _installationShippingHashcode; }
			set { this.SetPropertyField(ref _installationShippingHashcode, value, nameof(InstallationShippingHashcode)); }
		}
		#endregion

		#region InstallationShipping
		[StorableProperty]
		public Shipping InstallationShipping
		{
			get { return _installationShipping; }
			set
			{
				this.SetPropertyField(ref _installationShipping, value, nameof(InstallationShipping));

				// Given an InstallationShipping whose Hashcode is "A1",
				// InstallationShippingHashcode becomes "A1". Assigning a Shipping with a null
				// Hashcode clears it to null rather than keeping "A1".
				if (_installationShipping != null && !string.IsNullOrEmpty(_installationShipping.Hashcode))
				{
					InstallationShippingHashcode = _installationShipping.Hashcode;
				}
				else
				{
					InstallationShippingHashcode = null;
				}
			}
		}
		#endregion

		#region InstallationShippingReturnHashcode
		[StorableProperty]
		public string InstallationShippingReturnHashcode
		{
			get { return _installationShippingReturnHashcode; }
			set { this.SetPropertyField(ref _installationShippingReturnHashcode, value, nameof(InstallationShippingReturnHashcode)); }
		}
		#endregion

		#region InstallationShippingReturn
		/// <summary>
		/// This property is separate from InstallationShipping and writes only
		/// InstallationShippingReturnHashcode. Outbound and return shipping can therefore hold
		/// different objects and different hashcodes.
		/// </summary>
		[StorableProperty]
		public Shipping InstallationShippingReturn
		{
			get { return _installationShippingReturn; }
			set
			{
				this.SetPropertyField(ref _installationShippingReturn, value, nameof(InstallationShippingReturn));

				// The same null-or-empty rule applies here: an empty Hashcode on the return
				// Shipping stores null, not an empty string.
				if (_installationShippingReturn != null && !string.IsNullOrEmpty(_installationShippingReturn.Hashcode))
				{
					InstallationShippingReturnHashcode = _installationShippingReturn.Hashcode;
				}
				else
				{
					InstallationShippingReturnHashcode = null;
				}
			}
		}
		#endregion

		#region InstallationPaymentHashcode
		[StorableProperty]
		public string InstallationPaymentHashcode
		{
			get { return _installationPaymentHashcode; }
			set { this.SetPropertyField(ref _installationPaymentHashcode, value, nameof(InstallationPaymentHashcode)); }
		}
		#endregion

		#region InstallationPayment
		[StorableProperty]
		public Payment InstallationPayment
		{
			get { return _installationPayment; }
			set
			{
				// The object is stored before its hashcode is derived. The check below reads
				// _installationPayment, the field as it stands after the store, rather than the
				// incoming value.
				this.SetPropertyField(ref _installationPayment, value, nameof(InstallationPayment));

				if (_installationPayment != null && !string.IsNullOrEmpty(_installationPayment.Hashcode))
				{
					InstallationPaymentHashcode = _installationPayment.Hashcode;
				}
				else
				{
					InstallationPaymentHashcode = null;
				}
			}
		}
		#endregion

		#region InstallationValuta (SpecialDateRelativeDayOfMonth)
		/// <summary>
		/// As with Valuta, the column name is a literal equal to the property name and there is no
		/// hashcode companion.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "InstallationValuta")]
		public SpecialDateRelativeDayOfMonth InstallationValuta
		{
			get { return _installationValuta; }
			set { this.SetPropertyField(ref _installationValuta, value, nameof(InstallationValuta)); }
		}
		#endregion

		#region InstallationTermsHashcode
		[StorableProperty]
		public string InstallationTermsHashcode
		{
			get { return _installationTermsHashcode; }
			set { this.SetPropertyField(ref _installationTermsHashcode, value, nameof(InstallationTermsHashcode)); }
		}
		#endregion

		#region InstallationTerms
		[StorableProperty]
		public Terms InstallationTerms
		{
			get { return _installationTerms; }
			set
			{
				// Assigning InstallationTerms always rewrites InstallationTermsHashcode. A value
				// written to that string directly is lost at the next InstallationTerms
				// assignment.
				this.SetPropertyField(ref _installationTerms, value, nameof(InstallationTerms));

				if (_installationTerms != null && !string.IsNullOrEmpty(_installationTerms.Hashcode))
				{
					InstallationTermsHashcode = _installationTerms.Hashcode;
				}
				else
				{
					InstallationTermsHashcode = null;
				}
			}
		}
		#endregion




		#region ManufacturingPriceGroup (PriceGroup)
		/// <summary>
		/// Opens the manufacturing group. It has the same members as the installation group: price
		/// group, tax, shipping, return shipping, payment, valuta and terms.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ManufacturingPriceGroup")]
		public PriceGroup ManufacturingPriceGroup
		{
			get { return _manufacturingPriceGroup; }
			set { this.SetPropertyField(ref _manufacturingPriceGroup, value, nameof(ManufacturingPriceGroup)); }
		}
		#endregion

		#region ManufacturingTaxHashcode
		[StorableProperty]
		public string ManufacturingTaxHashcode
		{
			get { return _manufacturingTaxHashcode; }
			set { this.SetPropertyField(ref _manufacturingTaxHashcode, value, nameof(ManufacturingTaxHashcode)); }
		}
		#endregion

		#region ManufacturingTax
		[StorableProperty]
		public Tax ManufacturingTax
		{
			get { return _manufacturingTax; }
			set
			{
				this.SetPropertyField(ref _manufacturingTax, value, nameof(ManufacturingTax));

				// A ManufacturingTax with Hashcode "M7" sets ManufacturingTaxHashcode to "M7". A
				// null tax, or one whose Hashcode is empty, sets the string to null.
				if (_manufacturingTax != null && !string.IsNullOrEmpty(_manufacturingTax.Hashcode))
				{
					ManufacturingTaxHashcode = _manufacturingTax.Hashcode;
				}
				else
				{
					ManufacturingTaxHashcode = null;
				}
			}
		}
		#endregion

		#region ManufacturingShippingHashcode
		[StorableProperty]
		public string ManufacturingShippingHashcode
		{
			get { return _manufacturingShippingHashcode; }
			set { this.SetPropertyField(ref _manufacturingShippingHashcode, value, nameof(ManufacturingShippingHashcode)); }
		}
		#endregion

		#region ManufacturingShipping
		[StorableProperty]
		public Shipping ManufacturingShipping
		{
			get { return _manufacturingShipping; }
			set
			{
				// Storing the Shipping comes first, so ManufacturingShippingHashcode is set from
				// the field as updated by this call.
				this.SetPropertyField(ref _manufacturingShipping, value, nameof(ManufacturingShipping));

				if (_manufacturingShipping != null && !string.IsNullOrEmpty(_manufacturingShipping.Hashcode))
				{
					ManufacturingShippingHashcode = _manufacturingShipping.Hashcode;
				}
				else
				{
					ManufacturingShippingHashcode = null;
				}
			}
		}
		#endregion

		#region ManufacturingShippingReturnHashcode
		[StorableProperty]
		public string ManufacturingShippingReturnHashcode
		{
			get { return _manufacturingShippingReturnHashcode; }
			set { this.SetPropertyField(ref _manufacturingShippingReturnHashcode, value, nameof(ManufacturingShippingReturnHashcode)); }
		}
		#endregion

		#region ManufacturingShippingReturn
		[StorableProperty]
		public Shipping ManufacturingShippingReturn
		{
			get { return _manufacturingShippingReturn; }
			set
			{
				// The return shipping setter touches only ManufacturingShippingReturnHashcode and
				// never ManufacturingShippingHashcode.
				this.SetPropertyField(ref _manufacturingShippingReturn, value, nameof(ManufacturingShippingReturn));

				if (_manufacturingShippingReturn != null && !string.IsNullOrEmpty(_manufacturingShippingReturn.Hashcode))
				{
					ManufacturingShippingReturnHashcode = _manufacturingShippingReturn.Hashcode;
				}
				else
				{
					ManufacturingShippingReturnHashcode = null;
				}
			}
		}
		#endregion

		#region ManufacturingPaymentHashcode
		[StorableProperty]
		public string ManufacturingPaymentHashcode
		{
			get { return _manufacturingPaymentHashcode; }
			set { this.SetPropertyField(ref _manufacturingPaymentHashcode, value, nameof(ManufacturingPaymentHashcode)); }
		}
		#endregion

		#region ManufacturingPayment
		[StorableProperty]
		public Payment ManufacturingPayment
		{
			get { return _manufacturingPayment; }
			set
			{
				this.SetPropertyField(ref _manufacturingPayment, value, nameof(ManufacturingPayment));

				// The Hashcode is copied at assignment time only. Later changes to the Payment
				// object's Hashcode are not reflected in ManufacturingPaymentHashcode until
				// ManufacturingPayment is assigned again.
				if (_manufacturingPayment != null && !string.IsNullOrEmpty(_manufacturingPayment.Hashcode))
				{
					ManufacturingPaymentHashcode = _manufacturingPayment.Hashcode;
				}
				else
				{
					ManufacturingPaymentHashcode = null;
				}
			}
		}
		#endregion

		#region ManufacturingValuta (SpecialDateRelativeDayOfMonth)
		/// <summary>
		/// The column name is given as a literal string and there is no hashcode pair, matching the
		/// other valuta properties.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ManufacturingValuta")]
		public SpecialDateRelativeDayOfMonth ManufacturingValuta
		{
			get { return _manufacturingValuta; }
			set { this.SetPropertyField(ref _manufacturingValuta, value, nameof(ManufacturingValuta)); }
		}
		#endregion

		#region ManufacturingTermsHashcode
		[StorableProperty]
		public string ManufacturingTermsHashcode
		{
			get { return _manufacturingTermsHashcode; }
			set { this.SetPropertyField(ref _manufacturingTermsHashcode, value, nameof(ManufacturingTermsHashcode)); }
		}
		#endregion

		#region ManufacturingTerms
		[StorableProperty]
		public Terms ManufacturingTerms
		{
			get { return _manufacturingTerms; }
			set
			{
				this.SetPropertyField(ref _manufacturingTerms, value, nameof(ManufacturingTerms));

				// An empty Hashcode on the Terms object counts as absent here and yields a null
				// ManufacturingTermsHashcode.
				if (_manufacturingTerms != null && !string.IsNullOrEmpty(_manufacturingTerms.Hashcode))
				{
					ManufacturingTermsHashcode = _manufacturingTerms.Hashcode;
				}
				else
				{
					ManufacturingTermsHashcode = null;
				}
			}
		}
		#endregion




		#region SellingPriceGroup (PriceGroup)
		/// <summary>
		/// Opens the selling group. It has tax, shipping, payment, valuta and terms, but no return
		/// shipping pair, unlike the installation, manufacturing, charter and service groups.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "SellingPriceGroup")]
		public PriceGroup SellingPriceGroup
		{
			get { return _sellingPriceGroup; }
			set { this.SetPropertyField(ref _sellingPriceGroup, value, nameof(SellingPriceGroup)); }
		}
		#endregion

		#region SellingTaxHashcode
		[StorableProperty]
		public string SellingTaxHashcode
		{
			get { return _sellingTaxHashcode; }
			set { this.SetPropertyField(ref _sellingTaxHashcode, value, nameof(SellingTaxHashcode)); }
		}
		#endregion

		#region SellingTax
		[StorableProperty]
		public Tax SellingTax
		{
			get { return _sellingTax; }
			set
			{
				// As in every object setter here, the field is written before the companion
				// hashcode is derived from it.
				this.SetPropertyField(ref _sellingTax, value, nameof(SellingTax));

				if (_sellingTax != null && !string.IsNullOrEmpty(_sellingTax.Hashcode))
				{
					SellingTaxHashcode = _sellingTax.Hashcode;
				}
				else
				{
					SellingTaxHashcode = null;
				}
			}
		}
		#endregion

		#region SellingShippingHashcode
		[StorableProperty]
		public string SellingShippingHashcode
		{
			get { return _sellingShippingHashcode; }
			set { this.SetPropertyField(ref _sellingShippingHashcode, value, nameof(SellingShippingHashcode)); }
		}
		#endregion

		#region SellingShipping
		[StorableProperty]
		public Shipping SellingShipping
		{
			get { return _sellingShipping; }
			set
			{
				this.SetPropertyField(ref _sellingShipping, value, nameof(SellingShipping));

				// Assigning null to SellingShipping also clears SellingShippingHashcode, even if
				// that string had been assigned on its own before.
				if (_sellingShipping != null && !string.IsNullOrEmpty(_sellingShipping.Hashcode))
				{
					SellingShippingHashcode = _sellingShipping.Hashcode;
				}
				else
				{
					SellingShippingHashcode = null;
				}
			}
		}
		#endregion

		#region SellingPaymentHashcode
		[StorableProperty]
		public string SellingPaymentHashcode
		{
			get { return _sellingPaymentHashcode; }
			set { this.SetPropertyField(ref _sellingPaymentHashcode, value, nameof(SellingPaymentHashcode)); }
		}
		#endregion

		#region SellingPayment
		[StorableProperty]
		public Payment SellingPayment
		{
			get { return _sellingPayment; }
			set
			{
				// SellingPaymentHashcode is rewritten on every assignment of this property,
				// whether or not the Payment itself changed.
				this.SetPropertyField(ref _sellingPayment, value, nameof(SellingPayment));

				if (_sellingPayment != null && !string.IsNullOrEmpty(_sellingPayment.Hashcode))
				{
					SellingPaymentHashcode = _sellingPayment.Hashcode;
				}
				else
				{
					SellingPaymentHashcode = null;
				}
			}
		}
		#endregion

		#region SellingValuta (SpecialDateRelativeDayOfMonth)
		[StorableProperty(ColumnOverrideName = "SellingValuta")]
		public SpecialDateRelativeDayOfMonth SellingValuta
		{
			get { return _sellingValuta; }
			set { this.SetPropertyField(ref _sellingValuta, value, nameof(SellingValuta)); }
		}
		#endregion

		#region SellingTermsHashcode
		[StorableProperty]
		public string SellingTermsHashcode
		{
			get { return _sellingTermsHashcode; }
			set { this.SetPropertyField(ref _sellingTermsHashcode, value, nameof(SellingTermsHashcode)); }
		}
		#endregion

		#region SellingTerms
		[StorableProperty]
		public Terms SellingTerms
		{
			get { return _sellingTerms; }
			set
			{
				this.SetPropertyField(ref _sellingTerms, value, nameof(SellingTerms));

				// A Terms whose Hashcode is "S2" sets SellingTermsHashcode to "S2". Clearing
				// SellingTerms to null also sets SellingTermsHashcode to null.
				if (_sellingTerms != null && !string.IsNullOrEmpty(_sellingTerms.Hashcode))
				{
					SellingTermsHashcode = _sellingTerms.Hashcode;
				}
				else
				{
					SellingTermsHashcode = null;
				}
			}
		}
		#endregion




		#region CharterPriceGroup (PriceGroup)
		/// <summary>
		/// Opens the charter group. It has the same members as the installation and manufacturing
		/// groups, including return shipping.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "CharterPriceGroup")]
		public PriceGroup CharterPriceGroup
		{
			get { return _charterPriceGroup; }
			set { this.SetPropertyField(ref _charterPriceGroup, value, nameof(CharterPriceGroup)); }
		}
		#endregion

		#region CharterTaxHashcode
		[StorableProperty]
		public string CharterTaxHashcode
		{
			get { return _charterTaxHashcode; }
			set { this.SetPropertyField(ref _charterTaxHashcode, value, nameof(CharterTaxHashcode)); }
		}
		#endregion

		#region CharterTax
		[StorableProperty]
		public Tax CharterTax
		{
			get { return _charterTax; }
			set
			{
				this.SetPropertyField(ref _charterTax, value, nameof(CharterTax));

				// The tax object's Hashcode is read once here. Changing it later leaves
				// CharterTaxHashcode unchanged until CharterTax is set again.
				if (_charterTax != null && !string.IsNullOrEmpty(_charterTax.Hashcode))
				{
					CharterTaxHashcode = _charterTax.Hashcode;
				}
				else
				{
					CharterTaxHashcode = null;
				}
			}
		}
		#endregion

		#region CharterShippingHashcode
		[StorableProperty]
		public string CharterShippingHashcode
		{
			get { return _charterShippingHashcode; }
			set { this.SetPropertyField(ref _charterShippingHashcode, value, nameof(CharterShippingHashcode)); }
		}
		#endregion

		#region CharterShipping
		[StorableProperty]
		public Shipping CharterShipping
		{
			get { return _charterShipping; }
			set
			{
				this.SetPropertyField(ref _charterShipping, value, nameof(CharterShipping));

				if (_charterShipping != null && !string.IsNullOrEmpty(_charterShipping.Hashcode))
				{
					CharterShippingHashcode = _charterShipping.Hashcode;
				}
				else
				{
					CharterShippingHashcode = null;
				}
			}
		}
		#endregion

		#region CharterShippingReturnHashcode
		[StorableProperty]
		public string CharterShippingReturnHashcode
		{
			get { return _charterShippingReturnHashcode; }
			set { this.SetPropertyField(ref _charterShippingReturnHashcode, value, nameof(CharterShippingReturnHashcode)); }
		}
		#endregion

		#region CharterShippingReturn
		[StorableProperty]
		public Shipping CharterShippingReturn
		{
			get { return _charterShippingReturn; }
			set
			{
				this.SetPropertyField(ref _charterShippingReturn, value, nameof(CharterShippingReturn));

				// The return shipping setter keeps its own hashcode string, so
				// CharterShippingHashcode is never touched by this setter.
				if (_charterShippingReturn != null && !string.IsNullOrEmpty(_charterShippingReturn.Hashcode))
				{
					CharterShippingReturnHashcode = _charterShippingReturn.Hashcode;
				}
				else
				{
					CharterShippingReturnHashcode = null;
				}
			}
		}
		#endregion

		#region CharterPaymentHashcode
		[StorableProperty]
		public string CharterPaymentHashcode
		{
			get { return _charterPaymentHashcode; }
			set { this.SetPropertyField(ref _charterPaymentHashcode, value, nameof(CharterPaymentHashcode)); }
		}
		#endregion

		#region CharterPayment
		[StorableProperty]
		public Payment CharterPayment
		{
			get { return _charterPayment; }
			set
			{
				this.SetPropertyField(ref _charterPayment, value, nameof(CharterPayment));

				// A Payment with an empty Hashcode leaves CharterPaymentHashcode null, the same as
				// assigning no Payment at all.
				if (_charterPayment != null && !string.IsNullOrEmpty(_charterPayment.Hashcode))
				{
					CharterPaymentHashcode = _charterPayment.Hashcode;
				}
				else
				{
					CharterPaymentHashcode = null;
				}
			}
		}
		#endregion

		#region CharterValuta (SpecialDateRelativeDayOfMonth)
		/// <summary>
		/// The column name is a literal and there is no hashcode companion, as for every valuta
		/// property.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "CharterValuta")]
		public SpecialDateRelativeDayOfMonth CharterValuta
		{
			get { return _charterValuta; }
			set { this.SetPropertyField(ref _charterValuta, value, nameof(CharterValuta)); }
		}
		#endregion

		#region CharterTermsHashcode
		[StorableProperty]
		public string CharterTermsHashcode
		{
			get { return _charterTermsHashcode; }
			set { this.SetPropertyField(ref _charterTermsHashcode, value, nameof(CharterTermsHashcode)); }
		}
		#endregion

		#region CharterTerms
		[StorableProperty]
		public Terms CharterTerms
		{
			get { return _charterTerms; }
			set
			{
				this.SetPropertyField(ref _charterTerms, value, nameof(CharterTerms));

				// Assigning CharterTerms overrides any CharterTermsHashcode that was set directly,
				// including with null when the Terms has no hashcode.
				if (_charterTerms != null && !string.IsNullOrEmpty(_charterTerms.Hashcode))
				{
					CharterTermsHashcode = _charterTerms.Hashcode;
				}
				else
				{
					CharterTermsHashcode = null;
				}
			}
		}
		#endregion




		#region PurchasePriceGroup (PriceGroup)
		/// <summary>
		/// Opens the purchase group. Like the selling group, it has no return shipping pair.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "PurchasePriceGroup")]
		public PriceGroup PurchasePriceGroup
		{
			get { return _purchasePriceGroup; }
			set { this.SetPropertyField(ref _purchasePriceGroup, value, nameof(PurchasePriceGroup)); }
		}
		#endregion

		#region PurchaseTaxHashcode
		[StorableProperty]
		public string PurchaseTaxHashcode
		{
			get { return _purchaseTaxHashcode; }
			set { this.SetPropertyField(ref _purchaseTaxHashcode, value, nameof(PurchaseTaxHashcode)); }
		}
		#endregion

		#region PurchaseTax
		[StorableProperty]
		public Tax PurchaseTax
		{
			get { return _purchaseTax; }
			set
			{
				this.SetPropertyField(ref _purchaseTax, value, nameof(PurchaseTax));

				// A PurchaseTax with Hashcode "P3" sets PurchaseTaxHashcode to "P3". A PurchaseTax
				// with a null Hashcode sets the string to null.
				if (_purchaseTax != null && !string.IsNullOrEmpty(_purchaseTax.Hashcode))
				{
					PurchaseTaxHashcode = _purchaseTax.Hashcode;
				}
				else
				{
					PurchaseTaxHashcode = null;
				}
			}
		}
		#endregion

		#region PurchaseShippingHashcode
		[StorableProperty]
		public string PurchaseShippingHashcode
		{
			get { return _purchaseShippingHashcode; }
			set { this.SetPropertyField(ref _purchaseShippingHashcode, value, nameof(PurchaseShippingHashcode)); }
		}
		#endregion

		#region PurchaseShipping
		[StorableProperty]
		public Shipping PurchaseShipping
		{
			get { return _purchaseShipping; }
			set
			{
				this.SetPropertyField(ref _purchaseShipping, value, nameof(PurchaseShipping));

				// The field was stored by the preceding call, so this check sees the Shipping just
				// assigned.
				if (_purchaseShipping != null && !string.IsNullOrEmpty(_purchaseShipping.Hashcode))
				{
					PurchaseShippingHashcode = _purchaseShipping.Hashcode;
				}
				else
				{
					PurchaseShippingHashcode = null;
				}
			}
		}
		#endregion

		#region PurchasePaymentHashcode
		[StorableProperty]
		public string PurchasePaymentHashcode
		{
			get { return _purchasePaymentHashcode; }
			set { this.SetPropertyField(ref _purchasePaymentHashcode, value, nameof(PurchasePaymentHashcode)); }
		}
		#endregion

		#region PurchasePayment
		[StorableProperty]
		public Payment PurchasePayment
		{
			get { return _purchasePayment; }
			set
			{
				this.SetPropertyField(ref _purchasePayment, value, nameof(PurchasePayment));

				// PurchasePaymentHashcode is set through its property setter, so the string goes
				// through SetPropertyField like any other stored value.
				if (_purchasePayment != null && !string.IsNullOrEmpty(_purchasePayment.Hashcode))
				{
					PurchasePaymentHashcode = _purchasePayment.Hashcode;
				}
				else
				{
					PurchasePaymentHashcode = null;
				}
			}
		}
		#endregion

		#region PurchaseValuta (SpecialDateRelativeDayOfMonth)
		[StorableProperty(ColumnOverrideName = "PurchaseValuta")]
		public SpecialDateRelativeDayOfMonth PurchaseValuta
		{
			get { return _purchaseValuta; }
			set { this.SetPropertyField(ref _purchaseValuta, value, nameof(PurchaseValuta)); }
		}
		#endregion

		#region PurchaseTermsHashcode
		[StorableProperty]
		public string PurchaseTermsHashcode
		{
			get { return _purchaseTermsHashcode; }
			set { this.SetPropertyField(ref _purchaseTermsHashcode, value, nameof(PurchaseTermsHashcode)); }
		}
		#endregion

		#region PurchaseTerms
		[StorableProperty]
		public Terms PurchaseTerms
		{
			get { return _purchaseTerms; }
			set
			{
				this.SetPropertyField(ref _purchaseTerms, value, nameof(PurchaseTerms));

				// An empty Hashcode on the Terms is treated as absent and stores null in
				// PurchaseTermsHashcode.
				if (_purchaseTerms != null && !string.IsNullOrEmpty(_purchaseTerms.Hashcode))
				{
					PurchaseTermsHashcode = _purchaseTerms.Hashcode;
				}
				else
				{
					PurchaseTermsHashcode = null;
				}
			}
		}
		#endregion




		#region ServicePriceGroup (PriceGroup)
		/// <summary>
		/// Opens the service group. It has the same members as the installation, manufacturing and
		/// charter groups, including return shipping.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ServicePriceGroup")]
		public PriceGroup ServicePriceGroup
		{
			get { return _servicePriceGroup; }
			set { this.SetPropertyField(ref _servicePriceGroup, value, nameof(ServicePriceGroup)); }
		}
		#endregion

		#region ServiceTaxHashcode
		[StorableProperty]
		public string ServiceTaxHashcode
		{
			get { return _serviceTaxHashcode; }
			set { this.SetPropertyField(ref _serviceTaxHashcode, value, nameof(ServiceTaxHashcode)); }
		}
		#endregion

		#region ServiceTax
		[StorableProperty]
		public Tax ServiceTax
		{
			get { return _serviceTax; }
			set
			{
				this.SetPropertyField(ref _serviceTax, value, nameof(ServiceTax));

				// The companion is written after the field on every assignment, so
				// ServiceTaxHashcode follows the Tax assigned last.
				if (_serviceTax != null && !string.IsNullOrEmpty(_serviceTax.Hashcode))
				{
					ServiceTaxHashcode = _serviceTax.Hashcode;
				}
				else
				{
					ServiceTaxHashcode = null;
				}
			}
		}
		#endregion

		#region ServiceShippingHashcode
		[StorableProperty]
		public string ServiceShippingHashcode
		{
			get { return _serviceShippingHashcode; }
			set { this.SetPropertyField(ref _serviceShippingHashcode, value, nameof(ServiceShippingHashcode)); }
		}
		#endregion

		#region ServiceShipping
		[StorableProperty]
		public Shipping ServiceShipping
		{
			get { return _serviceShipping; }
			set
			{
				this.SetPropertyField(ref _serviceShipping, value, nameof(ServiceShipping));

				if (_serviceShipping != null && !string.IsNullOrEmpty(_serviceShipping.Hashcode))
				{
					ServiceShippingHashcode = _serviceShipping.Hashcode;
				}
				else
				{
					ServiceShippingHashcode = null;
				}
			}
		}
		#endregion

		#region ServiceShippingReturnHashcode
		[StorableProperty]
		public string ServiceShippingReturnHashcode
		{
			get { return _serviceShippingReturnHashcode; }
			set { this.SetPropertyField(ref _serviceShippingReturnHashcode, value, nameof(ServiceShippingReturnHashcode)); }
		}
		#endregion

		#region ServiceShippingReturn
		[StorableProperty]
		public Shipping ServiceShippingReturn
		{
			get { return _serviceShippingReturn; }
			set
			{
				this.SetPropertyField(ref _serviceShippingReturn, value, nameof(ServiceShippingReturn));

				// ServiceShippingReturn and ServiceShipping each write only their own hashcode
				// string, so a return Shipping with a different Hashcode leaves the outbound
				// string unchanged.
				if (_serviceShippingReturn != null && !string.IsNullOrEmpty(_serviceShippingReturn.Hashcode))
				{
					ServiceShippingReturnHashcode = _serviceShippingReturn.Hashcode;
				}
				else
				{
					ServiceShippingReturnHashcode = null;
				}
			}
		}
		#endregion

		#region ServicePaymentHashcode
		[StorableProperty]
		public string ServicePaymentHashcode
		{
			get { return _servicePaymentHashcode; }
			set { this.SetPropertyField(ref _servicePaymentHashcode, value, nameof(ServicePaymentHashcode)); }
		}
		#endregion

		#region ServicePayment
		[StorableProperty]
		public Payment ServicePayment
		{
			get { return _servicePayment; }
			set
			{
				this.SetPropertyField(ref _servicePayment, value, nameof(ServicePayment));

				// A null ServicePayment, or one whose Hashcode is empty, stores null in
				// ServicePaymentHashcode rather than an empty string.
				if (_servicePayment != null && !string.IsNullOrEmpty(_servicePayment.Hashcode))
				{
					ServicePaymentHashcode = _servicePayment.Hashcode;
				}
				else
				{
					ServicePaymentHashcode = null;
				}
			}
		}
		#endregion

		#region ServiceValuta (SpecialDateRelativeDayOfMonth)
		/// <summary>
		/// The column name is given as a literal equal to the property name.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ServiceValuta")]
		public SpecialDateRelativeDayOfMonth ServiceValuta
		{
			get { return _serviceValuta; }
			set { this.SetPropertyField(ref _serviceValuta, value, nameof(ServiceValuta)); }
		}
		#endregion

		#region ServiceTermsHashcode
		[StorableProperty]
		public string ServiceTermsHashcode
		{
			get { return _serviceTermsHashcode; }
			set { this.SetPropertyField(ref _serviceTermsHashcode, value, nameof(ServiceTermsHashcode)); }
		}
		#endregion

		#region ServiceTerms
		[StorableProperty]
		public Terms ServiceTerms
		{
			get { return _serviceTerms; }
			set
			{
				this.SetPropertyField(ref _serviceTerms, value, nameof(ServiceTerms));

				// The Hashcode is copied only when ServiceTerms is assigned. Later edits to the
				// Terms object's Hashcode do not reach ServiceTermsHashcode until the property is
				// set again.
				if (_serviceTerms != null && !string.IsNullOrEmpty(_serviceTerms.Hashcode))
				{
					ServiceTermsHashcode = _serviceTerms.Hashcode;
				}
				else
				{
					ServiceTermsHashcode = null;
				}
			}
		}
		#endregion




		#region ReminderShippingHashcode
		/// <summary>
		/// Opens the reminder group. It has shipping and return shipping with their hashcodes, plus
		/// a payment hashcode, and no price group, tax, valuta or terms.
		/// </summary>
		[StorableProperty]
		public string ReminderShippingHashcode
		{
			get { return _reminderShippingHashcode; }
			set { this.SetPropertyField(ref _reminderShippingHashcode, value, nameof(ReminderShippingHashcode)); }
		}
		#endregion

		#region ReminderShipping
		[StorableProperty]
		public Shipping ReminderShipping
		{
			get { return _reminderShipping; }
			set
			{
				this.SetPropertyField(ref _reminderShipping, value, nameof(ReminderShipping));

				// A ReminderShipping with Hashcode "R1" sets ReminderShippingHashcode to "R1".
				// Assigning null clears it to null.
				if (_reminderShipping != null && !string.IsNullOrEmpty(_reminderShipping.Hashcode))
				{
					ReminderShippingHashcode = _reminderShipping.Hashcode;
				}
				else
				{
					ReminderShippingHashcode = null;
				}
			}
		}
		#endregion

		#region ReminderShippingReturnHashcode
		[StorableProperty]
		public string ReminderShippingReturnHashcode
		{
			get { return _reminderShippingReturnHashcode; }
			set { this.SetPropertyField(ref _reminderShippingReturnHashcode, value, nameof(ReminderShippingReturnHashcode)); }
		}
		#endregion

		#region ReminderShippingReturn
		[StorableProperty]
		public Shipping ReminderShippingReturn
		{
			get { return _reminderShippingReturn; }
			set
			{
				this.SetPropertyField(ref _reminderShippingReturn, value, nameof(ReminderShippingReturn));

				// This setter writes only ReminderShippingReturnHashcode. It leaves
				// ReminderShippingHashcode as set by the outbound shipping.
				if (_reminderShippingReturn != null && !string.IsNullOrEmpty(_reminderShippingReturn.Hashcode))
				{
					ReminderShippingReturnHashcode = _reminderShippingReturn.Hashcode;
				}
				else
				{
					ReminderShippingReturnHashcode = null;
				}
			}
		}
		#endregion

		#region ReminderPaymentHashcode
		/// <summary>
		/// Unlike the other hashcode strings above, no object setter shown here assigns this value.
		/// It holds whatever a caller writes through this property.
		/// </summary>
		[StorableProperty]
		public string ReminderPaymentHashcode
		{
			get { return _reminderPaymentHashcode; }
			set { this.SetPropertyField(ref _reminderPaymentHashcode, value, nameof(ReminderPaymentHashcode)); }
		}
		#endregion
	}
}
