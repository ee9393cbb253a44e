/*
 * Adds a stored Name to StorableBase and uses it both as the display text and as the sort key.
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
	public class StorableBaseNamed : StorableBase, IComparable
	{
		private string _name;
		
		[StorableProperty]
		public virtual string Name 
		{ 
			get
			{
				return _name;
			}
			set
			{
				this.SetPropertyField(ref _name, value, "Name");
			}
		}
		
		#region overrides object
		
		public override string ToString()
		{
			return this.Name;
		}
		
		#endregion
		#region implements IComparable
		
		public int CompareTo(object obj)
		{
			// Compares display strings, so any object can be passed. A null obj compares as a null
			// string, which string.Compare orders before any non-null Name.
			return string.Compare(this.ToString(), obj?.ToString());
		}
		
		#endregion
	}
}
