using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A shipment may only contain packages
	/// Represents a collection of packages.
    /// </summary>
    [StorableClass(TableName = "transportshipments")]
	public class TransportShipment : StorableBase, IPostalAddress, ICloneable<TransportShipment>, IIdentifiable
	{
		private string _identifier;
		private string _name;
		private System.Nullable<DateTime> _shippingDate;
		private int _shippingDays;
		private int _additionalHandlingDays;
		private TransportExportSettingsTemplate _transportExportSettings;
		private decimal _cost;
		private bool _isAnonymous;
		private string _street;
		private string _city;
		private string _zipcode;
		private Assignment _assignment;
		private Country _country;
		private string _addressAddition;
		private string? _addressAddition2;
		private string? _addressAddition3;
		private TransportShipmentStatus _status;
		private ThreeStateBool _validationStatus;
		private ThreeStateBool _transportValidationStatus;
		private Warehouse _targetWarehouse;
		private Title _title;
		private string _firstname;
		private string _lastname;
		private string _company;
		private string _name2;
		private string _position;
		private string _tel;
		private string _tel2;
		private string _mobile;
		private string _fax;
		private string _email;

		/// <summary>
		/// Gets or sets the identifier (readable).
		/// </summary>
		[StorableProperty]
		public string Identifier
		{
			get { return _identifier; }
			set { base.SetPropertyField<string>(ref _identifier, value); }
		}

		[StorableProperty]
		public string Name
		{
			get { return _name; }
			set { base.SetPropertyField<string>(ref _name, value); }
		}

		[StorableProperty]
		public System.Nullable<DateTime> ShippingDate
		{
			get { return _shippingDate; }
			set { base.SetPropertyField<System.Nullable<DateTime>>(ref _shippingDate, value); }
		}

		[StorableProperty]
		public int ShippingDays
		{
			get { return _shippingDays; }
			set { base.SetPropertyField<int>(ref _shippingDays, value); }
		}

		[StorableProperty]
		public int AdditionalHandlingDays
		{
			get { return _additionalHandlingDays; }
			set { base.SetPropertyField<int>(ref _additionalHandlingDays, value); }
		}

		[StorableProperty]
		public TransportExportSettingsTemplate TransportExportSettings
		{
			get { return _transportExportSettings; }
			set { base.SetPropertyField<TransportExportSettingsTemplate>(ref _transportExportSettings, value); }
		}

		#region <NAVIGATION Properties > 

		/// <summary>
		/// CounterpartProperty links each package back to this shipment through ParentShipment.
		/// </summary>
		[StorableProperty(TableName = "transportshipmenttransportpackages", CounterpartProperty = "ParentShipment")]
		public List<TransportPackage> TransportPackages { get; set; } = new();

		#endregion

		/// <summary>
		/// Additional costs for transport (for example custom transport)
		/// </summary>
		[StorableProperty]
		public decimal Cost
		{
			get { return _cost; }
			set { base.SetPropertyField<decimal>(ref _cost, value); }
		}

		/// <summary>
		/// Marks whether this can be below a transport process.
		/// </summary>
		[StorableProperty]
		public bool IsAnonymous
		{
			get { return _isAnonymous; }
			// Anonymous shipments are excluded from TransportProcess.ShipmentsColumn.
			set { base.SetPropertyField<bool>(ref _isAnonymous, value); }

		}

		/// <summary>
		/// Street address, i.e. " High Street", " Broadway" etc.
		/// </summary>
		[StorableProperty]
		public string Street
		{
			get { return _street; }
			set { base.SetPropertyField<string>(ref _street, value); }
		}

		/// <summary>
		/// City belonging to the address
		/// </summary>
		[StorableProperty]
		public string City
		{
			get { return _city; }
			set { base.SetPropertyField<string>(ref _city, value); }
		}

		/// <summary>
		/// Postcode belonging to the address
		/// </summary>
		[StorableProperty]
		public string Zipcode
		{
			get { return _zipcode; }
			set { base.SetPropertyField<string>(ref _zipcode, value); }
		}

		/// <summary>
		/// Assignment belonging to the address
		/// </summary>
		[StorableProperty]
		public Assignment Assignment
		{
			get { return _assignment; }
			set { base.SetPropertyField<Assignment>(ref _assignment, value); }
		}

		/// <summary>
		/// Country belonging to the address. In our application the <see cref="Country"/> is an enumeration.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "CountryHashcode")]
		public Country Country
		{
			get { return _country; }
			set { base.SetPropertyField<Country>(ref _country, value); }
		}

		/// <summary>
		/// Additional information to the address, if there is for example an apartment number.
		/// </summary>
		[StorableProperty]
		public string AddressAddition
		{
			get { return _addressAddition; }
			set { base.SetPropertyField<string>(ref _addressAddition, value); }
		}

		/// <summary>
		/// Additional information 2 to the address, if there is for example an apartment number.
		/// </summary>
		[StorableProperty]
		public string? AddressAddition2
		{
			get { return _addressAddition2; }
			// Passed to the string overload of SetPropertyField, the same as the non-nullable
			// address fields.
			set { base.SetPropertyField<string>(ref _addressAddition2, value); }
		}

		/// <summary>
		/// Additional information 3 to the address, if there is for example an apartment number.
		/// </summary>
		[StorableProperty]
		public string? AddressAddition3
		{
			get { return _addressAddition3; }
			set { base.SetPropertyField<string>(ref _addressAddition3, value); }
		}

		/// <summary>
		/// Status of the shipment.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "StatusHashcode")]
		public TransportShipmentStatus Status
		{
			get { return _status; }
			set { base.SetPropertyField<TransportShipmentStatus>(ref _status, value); }
		}

		/// <summary>
		/// Validation status of the transport shipment.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ValidationStatusHashcode")]
		public ThreeStateBool ValidationStatus
		{
			get { return _validationStatus; }
			set { base.SetPropertyField<ThreeStateBool>(ref _validationStatus, value); }
		}
		/// <summary>
		/// True only for ThreeStateBool.True; the setter ignores its value, so the flag cannot be
		/// set directly.
		/// </summary>
		public bool StatusOK
		{
			get { return ValidationStatus == ThreeStateBool.True; }
			set { ; }
		}


		/// <summary>
		/// Transport validation status of the transport shipment.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "TransportValidationStatusHashcode")]
		public ThreeStateBool TransportValidationStatus
		{
			get { return _transportValidationStatus; }
			set { base.SetPropertyField<ThreeStateBool>(ref _transportValidationStatus, value); }
		}

		/// <summary>
		/// True only when TransportValidationStatus is True; assignments are ignored.
		/// </summary>
		public bool TransportStatusOK
		{
			get { return TransportValidationStatus == ThreeStateBool.True; }
			set { ; }
		}



		/// <summary>
		/// The warehouse, this transport shipment is being transported to. Not to be mistaken with the target warehouse of the transport process, 
		/// as this object is a shipment assigned to a transport process.	
		/// Targetwarehouse for shipments below a transport process.
		/// </summary>
		[StorableProperty]
		public Warehouse TargetWarehouse
		{
			get { return _targetWarehouse; }
			set { base.SetPropertyField<Warehouse>(ref _targetWarehouse, value); }
		}

		[StorableProperty]
		public Title Title
		{
			get { return _title; }
			set { base.SetPropertyField<Title>(ref _title, value); }
		}

		[StorableProperty]
		public string Firstname
		{
			get { return _firstname; }
			set { base.SetPropertyField<string>(ref _firstname, value); }
		}

		[StorableProperty]
		public string Lastname
		{
			get { return _lastname; }
			set { base.SetPropertyField<string>(ref _lastname, value); }
		}

		[StorableProperty]
		public string Company
		{
			get { return _company; }
			set { base.SetPropertyField<string>(ref _company, value); }
		}

		[StorableProperty]
		public string Name2
		{
			get { return _name2; }
			set { base.SetPropertyField<string>(ref _name2, value); }
		}

		[StorableProperty]
		public string Position
		{
			get { return _position; }
			set { base.SetPropertyField<string>(ref _position, value); }
		}

		[StorableProperty]
		public string Tel
		{
			get { return _tel; }
			set { base.SetPropertyField<string>(ref _tel, value); }
		}

		[StorableProperty]
		public string Tel2
		{
			get { return _tel2; }
			set { base.SetPropertyField<string>(ref _tel2, value); }
		}

		[StorableProperty]
		public string Mobile
		{
			get { return _mobile; }
			set { base.SetPropertyField<string>(ref _mobile, value); }
		}

		[StorableProperty]
		public string Fax
		{
			get { return _fax; }
			set { base.SetPropertyField<string>(ref _fax, value); }
		}

		[StorableProperty]
		public string Email
		{
			get { return _email; }
			set { base.SetPropertyField<string>(ref _email, value); }
		}

		public override string ToString()
		{
			return Identifier + " " + Name;
		}

		/// <summary>
		/// Counts business days from the shipping date, not calendar days; null when no shipping
		/// date is set. AdditionalHandlingDays is not added.
		/// </summary>
		public DateTime? ExpectedArrivalDate
		{
			get
			{
				var days = ShippingDays;
				return ShippingDate?.AddBusinessDays(days);
			}


		}

		/// <summary>
		/// Field copying is delegated to GenericCloneController; the object passed in must already
		/// exist.
		/// </summary>
		public void Clone(ref TransportShipment clonedObject)
		{
			GenericCloneController.Clone(this, clonedObject);
		}

		/// <summary>
		/// Not persisted; the back reference to the owning process must be set in memory.
		/// </summary>
		public TransportProcess ParentTransportProcess { get; set; }

		[StorableProperty(TableName = "transportshipmentwarehousepersonuser")]

		public List<PersonUser> WarehousePersonUser { get; set; } = new();



	}
}
