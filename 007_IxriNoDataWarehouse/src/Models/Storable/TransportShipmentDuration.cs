/*
 * Stores a named number of shipping days for one transport type between a source and a target
 * warehouse. Its properties are plain auto-properties, so assignments do not pass through
 * SetPropertyField.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "transportshipmentdurations")]
	public class TransportShipmentDuration : StorableBase, ICloneable<TransportShipmentDuration>
	{
		/// <summary>
		/// Name of the duration, displayed in the selector
		/// </summary>
		[StorableProperty]
		public string Name { get; set; }

		[StorableProperty]
		public int ShippingDays { get; set; }

		[StorableProperty]
		public TransportType TransportShippingType { get; set; }

		[StorableProperty]
		public Warehouse SourceWarehouse { get; set; }

		[StorableProperty]
		public Warehouse TargetWarehouse { get; set; }


		/// <summary>
		/// Fills the existing target through GenericCloneController instead of creating a new
		/// object.
		/// </summary>
		public void Clone(ref TransportShipmentDuration clonedObject)
		{
			GenericCloneController.Clone(this, clonedObject);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
