/*
 * Defines a storable package template for the transportpackagetemplates table with name, info,
 * dimensions, weights and limits, each set through SetPropertyField. TransportPackage inherits
 * from it, and its LoadingMeter, VolumeIsOK and WeightIsOK read Width, Length, Weight, MaxWeight
 * and MaxVolume from here. Clone hands this instance and a caller-created target to
 * GenericCloneController.
 */
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	[IxriNo.Core.Storing.Attributes.StorableClass(TableName = "transportpackagetemplates")]
	public class TransportPackageTemplate : IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase, ICloneable<TransportPackageTemplate>
	{ 
		private string _name;
		private string _info;
		private decimal _width;
		private decimal _height;
		private decimal _length;
		private decimal _deadWeight;
		private decimal _weight;
		/// <summary>
		/// TransportPackage.WeightIsOK compares buffered Weight against this limit; left at the
		/// default 0, any positive weight fails.
		/// </summary>
		private decimal _maxWeight;
		/// <summary>
		/// TransportPackage.VolumeIsOK compares buffered position volume against this value. At 0,
		/// only a package with zero or negative total volume passes.
		/// </summary>
		private decimal _maxVolume;


		#region Generated Properties
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{ 
				SetPropertyField<string>(ref _name, value, "Name");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string Info
		{
			get
			{
				return _info;
			}
			set
			{ 
				SetPropertyField<string>(ref _info, value, "Info");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal Width
		{
			get
			{
				return _width;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _width, value, "Width");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal Height
		{
			get
			{
				return _height;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _height, value, "Height");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal Length
		{
			get
			{
				return _length;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _length, value, "Length");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal DeadWeight
		{
			get
			{
				return _deadWeight;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _deadWeight, value, "DeadWeight");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal Weight
		{
			get
			{
				return _weight;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _weight, value, "Weight");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal MaxWeight
		{
			get
			{
				return _maxWeight;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _maxWeight, value, "MaxWeight");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal MaxVolume
		{
			get
			{
				return _maxVolume;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _maxVolume, value, "MaxVolume");
			}
		}
		#endregion



		/// <summary>
		/// The target must already exist; the ref parameter is never reassigned.
		/// </summary>
		public void Clone(ref TransportPackageTemplate clonedObject)
		{
			GenericCloneController.Clone(this, clonedObject);
		}
		/// <summary>
		/// Returns null when Name was never set.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
