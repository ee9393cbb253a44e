using System;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
	/// <summary>
	/// Describes a list property that holds related records of another table: IsExternal when the
	/// related records are kept and stored on their own, IsMultipleRelation when there can be
	/// several of them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class GenericStorableRelationAttribute : Attribute
	{
		public bool IsExternal { get; set; }
		public bool IsMultipleRelation { get; set; }
	}
}
