using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
	/// <summary>
	/// Signifiates a process containing one or multiple shipments (<see cref="TransportShipment"/>)
	/// </summary>
	[StorableClass(TableName = "transportprocesses")]
	public class TransportProcess : StorableBase, IIdentifiable
	{
		/// <summary>
		/// Backing fields are written only through SetPropertyField so that changes go through the
		/// storable base.
		/// </summary>
		private string _identifier;
		private string _name;
		private System.Nullable<DateTime> _shippingDate;
		private System.Nullable<DateTime> _targetDate;
		private int _shippingDays;
		private Warehouse _sourceWarehouse;
		private Warehouse _targetWarehouse;
		private TransportType _transportShippingType;
		private ThreeStateBool _validationStatus;
		private ThreeStateBool _transportValidationStatus;
		private TransportProcessType _transportProcessType;
		private bool _isArchived;

		/// <summary>
		/// Always false for transport processes.
		/// </summary>
		public bool IsBidirectional => false;
		
		/// <summary>
		/// Not persisted; only marks a selection while a shipment is edited.
		/// </summary>
		public bool SelectedInShipment { get; set; } = false;

		/// <summary>
		/// Identifier of the object.
		/// </summary>
		[StorableProperty]
		public string Identifier
		{
			get { return _identifier; }
			set { base.SetPropertyField<string>(ref _identifier, value); }
		}

		/// <summary>
		/// Name of the transport process
		/// </summary>
		[StorableProperty]
		public string Name
		{
			get { return _name; }
			set { base.SetPropertyField<string>(ref _name, value); }
		}

		/// <summary>
		/// Shipping date of the transport process.
		/// </summary>
		[StorableProperty]
		public System.Nullable<DateTime> ShippingDate
		{
			get { return _shippingDate; }
			set { base.SetPropertyField<System.Nullable<DateTime>>(ref _shippingDate, value); }
		}

		/// <summary>
		/// Target date of the transport process.
		/// </summary>
		[StorableProperty]
		public System.Nullable<DateTime> TargetDate
		{
			get { return _targetDate; }
			set { base.SetPropertyField<System.Nullable<DateTime>>(ref _targetDate, value); }
		}

		/// <summary>
		/// Number of shipping days.
		/// </summary>
		[StorableProperty]
		public int ShippingDays
		{
			get { return _shippingDays; }
			set { base.SetPropertyField<int>(ref _shippingDays, value); }
		}

		/// <summary>
		/// Warehouse from where this process is being shipped.
		/// </summary>
		[StorableProperty]
		public Warehouse SourceWarehouse
		{
			get { return _sourceWarehouse; }
			set { base.SetPropertyField<Warehouse>(ref _sourceWarehouse, value); }
		}

		/// <summary>
		/// Warehouse to which the shipments are being transported.
		/// </summary>
		[StorableProperty]
		public Warehouse TargetWarehouse
		{
			get { return _targetWarehouse; }
			set { base.SetPropertyField<Warehouse>(ref _targetWarehouse, value); }
		}

		/// <summary>
		/// Main type the shipment.
		/// </summary>
		[StorableProperty]
		public TransportType TransportShippingType
		{
			get { return _transportShippingType; }
			set { base.SetPropertyField<TransportType>(ref _transportShippingType, value); }
		}

		/// <summary>
		/// Validation status of the transport process.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ValidationStatusHashcode")]
		public ThreeStateBool ValidationStatus{
			get { return _validationStatus; }
			set { base.SetPropertyField<ThreeStateBool>(ref _validationStatus, value); }
		}
		/// <summary>
		/// Derived from ValidationStatus; only True counts as OK, so False and the third state both
		/// give false. The setter ignores its value.
		/// </summary>
		public bool StatusOK
		{
			get { return ValidationStatus == ThreeStateBool.True; }
			set{ ; }
		}

        /// <summary>
        /// Transport validation status of the transport process.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TransportValidationStatusHashcode")]
        public ThreeStateBool TransportValidationStatus
        {
            get { return _transportValidationStatus; }
            set { base.SetPropertyField<ThreeStateBool>(ref _transportValidationStatus, value); }
        }

        /// <summary>
        /// Same rule as StatusOK, applied to TransportValidationStatus; assignments are ignored.
        /// </summary>
        public bool TransportStatusOK
        {
            get { return TransportValidationStatus == ThreeStateBool.True; }
            set { ; }
        }

        /// <summary>
        /// Type of the transport process.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TransportProcessTypeHashcode")]
		public TransportProcessType TransportProcessType
		{
			get { return _transportProcessType; }
			set { base.SetPropertyField<TransportProcessType>(ref _transportProcessType, value); }
		}

        [StorableProperty]
		public bool IsArchived
		{
			get
			{
				return this._isArchived;
			}
			set
			{
				// The property name is passed explicitly here, while the other setters rely on the
				// default.
				base.SetPropertyField<bool>(ref this._isArchived, value, "IsArchived");
			}
		}

		/// <summary>
		/// Comma-separated identifiers of the contained processes; an empty list gives an empty
		/// string.
		/// </summary>
		public string ProcessesColumn
		{
			get
			{
				return string.Join(", ", Processes.Select(p => p.Identifier));

			}
		}

		public string ShipmentsColumn
		{
			get
			{
				// Anonymous shipments are left out, so this can be empty even when Shipments is
				// not.
				return string.Join(", ", Shipments.Where(sh => !sh.IsAnonymous).Select(ts => ts.Identifier));
			}
		}

		public override string ToString()
		{
			// Two spaces follow the identifier; the warehouses are printed through their own
			// ToString.
			return string.Format("{0}  {1} - {2}", Identifier, SourceWarehouse, TargetWarehouse);
		}



		/// <summary>
		/// List of <see cref="Process"/> , this process contains.
		/// </summary>
		[StorableProperty(TableName = "transportprocessprocesses")]
		public List<Process> Processes { get; set; } = new();

		/// <summary>
		/// List of shipments, making up this transport process.
		/// </summary>
		[StorableProperty(TableName = "transportprocessshipments")]
		public List<TransportShipment> Shipments { get; set; } = new();


	}
}
