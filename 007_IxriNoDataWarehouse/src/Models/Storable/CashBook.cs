/*
 * Defines a cash book record stored in the "cashbooks" table, with a name, a number, a balance and
 * a linked bank account. Book entries and processes are held only in in-memory lists. Display text
 * drives sorting.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
	using System.Collections.Generic;
	using System;
	using IxriNo.DataWarehouse.Controller.Generic;
	using IxriNo.DataWarehouse.Models.Storable.Generator;
	using IxriNo.DataWarehouse.Controller;
	using Core.Storing;
	using Core.Storing.Attributes;

	[StorableClass(TableName = "cashbooks")]
	public class CashBook : StorableBase, IComparable
	{

		private string _name;
		private decimal _balance;
		private string _number;





		[StorableProperty()]
		public string Name
		{
			get { return _name; }
			set { SetPropertyField(ref _name, value); }
		}

		[StorableProperty()]
		public decimal Balance
		{
			get { return _balance; }
			set { SetPropertyField(ref _balance, value); }
		}

		[StorableProperty()]
		public string Number
		{
			get { return _number; }
			set { SetPropertyField(ref _number, value); }
		}


		[StorableProperty()]
		public BankAccount BankAccount { get; set; }

		public List<BookEntry> BookEntries { get; set; }

		public List<Process> Processes { get; set; }

		/// <summary>
		/// Each new instance gets a fresh GUID in "N" format (32 hex digits, no hyphens) as its
		/// Hashcode. It also gets empty lists, so callers can add entries without null checks.
		/// </summary>
		public CashBook()
			: base()
		{
			Hashcode = System.Guid.NewGuid().ToString("N");
			this.BookEntries = new List<BookEntry>();
			this.Processes = new List<Process>();
		}

		/// <summary>
		/// With Name "Main" and Number "01" this gives "Main (01)". When Number is null it gives
		/// just "Main".
		/// </summary>
		public override string ToString()
		{
			string name = Name;
			if (Number != null)
				name += " (" + Number + ")";
			return name;
		}


		/// <summary>
		/// Sorts by display text using culture-sensitive String.Compare. A null argument is
		/// compared as a null string, so any non-null display text sorts after it.
		/// </summary>
		public int CompareTo(object obj)
		{
			return String.Compare(this.ToString(), obj == null ? null : obj.ToString());
		}
	}
}
