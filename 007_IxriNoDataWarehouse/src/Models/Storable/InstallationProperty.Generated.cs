/*
 * Defines a storable record for the installationproperties table that holds one Name value. The
 * Name setter goes through StorableBase.SetPropertyField, and Clone hands this instance and a
 * caller-supplied target to GenericCloneController.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	[IxriNo.Core.Storing.Attributes.StorableClass(TableName = "installationproperties")]
	public class InstallationProperty : IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase, ICloneable<InstallationProperty>
	{ 
		private string _name;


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
		#endregion


		#region Constructor
		/// <summary>
		/// Constructor of InstallationProperty
		/// </summary>
		public InstallationProperty() { }
		#endregion

		/// <summary>
		/// The target is written in place and never reassigned, so the ref only passes the caller's
		/// existing object; the caller must create it first.
		/// </summary>
		public void Clone(ref InstallationProperty clonedObject)
		{
			GenericCloneController.Clone(this, clonedObject);
		}
	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
