/*
 * Defines a stored cost center with a name, a number, an optional parent cost center forming a
 * hierarchy, and an optional warehouse. Clone copies these four values onto another instance.
 * ToString builds the display text that CompareTo also sorts by.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
	using System.Text;
	using IxriNo.DataWarehouse.Controller.Generic;
	using IxriNo.DataWarehouse.Models.Storable.Generator;
	using IxriNo.DataWarehouse.Controller;
	using Core.Storing.Attributes;
	using Core.Storing;

	[StorableClass(TableName = "costcenter")]
	public class CostCenter : StorableBase, System.IComparable
	{

		private string _name;
		private string _number;
		private CostCenter _parent;
		private Warehouse _warehouse;





		[StorableProperty()]
		public string Name
		{
			get { return _name; }
			set { SetPropertyField(ref _name, value); }
		}

		[StorableProperty()]
		public string Number
		{
			get { return _number; }
			set { SetPropertyField(ref _number, value); }
		}

		[StorableProperty()]
		public CostCenter Parent
		{
			get { return _parent; }
			set { SetPropertyField(ref _parent, value); }
		}

		[StorableProperty()]
		public Warehouse Warehouse
		{
			get { return _warehouse; }
			set { SetPropertyField(ref _warehouse, value); }
		}

		/// <summary>
		/// Copies references only, so Parent and Warehouse end up shared with the source rather
		/// than duplicated. Fields outside these four, such as Hashcode, are left untouched on the
		/// target.
		/// </summary>
		public void Clone(ref CostCenter clonedObject)
		{
			clonedObject.Name = this.Name;
			clonedObject.Number = this.Number;
			clonedObject.Parent = this.Parent;
			clonedObject.Warehouse = this.Warehouse;
		}

		/// <summary>
		/// With Name "Sales", warehouse "North" and Number "100" this gives "Sales - North (100)".
		/// Without a warehouse it gives "Sales (100)". A null Number still yields the brackets, as
		/// in "Sales ()".
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder(this.Name);
			if (this.Warehouse != null)
			{
				builder.Append(" - ");
				builder.Append(this.Warehouse.Name);
			}

			builder.Append(" (");
			builder.Append(this.Number);
			builder.Append(")");
			return builder.ToString();
		}

		/// <summary>
		/// Orders by the full display text, so the warehouse name affects the order before the
		/// number does.
		/// </summary>
		public int CompareTo(object obj)
		{
			return string.Compare(this.ToString(), obj == null ? null : obj.ToString());
		}
	}
}
