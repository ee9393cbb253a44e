/*
 * Models a row of the costcenter table with a name, a number, an optional parent cost center and
 * an optional warehouse, and orders cost centers by their display text.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Text;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "costcenter")]
    public class CostCenter : TransferStorableBase, IComparable
	{
		private string _name;							
		private string _number;							
		private CostCenter _parent;							
		private Warehouse _warehouse;
		
		[StorableProperty]
		public string Name
		{
			get => _name;
			set => SetPropertyField(ref _name, value);
		}

		[StorableProperty]
		public string Number
		{
			get => _number;
			set => SetPropertyField(ref _number, value);
		}

		[StorableProperty]
		public CostCenter Parent
		{
			get => _parent;
			set => SetPropertyField(ref _parent, value);
		}

		[StorableProperty]
		public Warehouse Warehouse { get => _warehouse; set => SetPropertyField(ref _warehouse, value); }

		/// <summary>
		/// Builds "Name - WarehouseName (Number)", or "Name (Number)" when there is no warehouse;
		/// for example, Name Sales, warehouse Main and number 100 give "Sales - Main (100)".
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(Name);

			if (Warehouse != null)
			{
				stringBuilder.Append(" - ");
				stringBuilder.Append(Warehouse.Name);
			}

			stringBuilder.Append(" (");
			stringBuilder.Append(Number);
			stringBuilder.Append(")");

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Orders by display text, so the name decides first. A null argument sorts before this
		/// instance and yields a positive result.
		/// </summary>
		public int CompareTo(object obj)
		{
			return string.Compare(ToString(), obj?.ToString());
		}
	}
}
