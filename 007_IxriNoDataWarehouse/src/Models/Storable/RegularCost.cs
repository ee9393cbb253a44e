/*
 * Holds one monthly cost amount for a given month and year, persisted to the "regularcost" table,
 * and looks amounts up by month and year. Each instance receives a fresh identifier on
 * construction. The static lookup searches the in-memory RegularCosts list of the current
 * DataCollection rather than querying storage.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "regularcost")]
	public class RegularCost : StorableBase
	{
		#region Columns

		#endregion

		#region Properties
		private int _month;
		[StorableProperty]
		public int Month
		{
			get
			{
				return _month;
			}
			set
			{
				SetPropertyField(ref _month, value, nameof(Month));
			}
		}

		public DateTime MonthDateTime
		{
			get
			{
				// Year 1 is a fixed placeholder, so only the month matters. A Month outside 1 to
				// 12 makes the DateTime constructor throw ArgumentOutOfRangeException.
				return new DateTime(1, this.Month, 1);
			}
		}

		private int _year;
		[StorableProperty]
		public int Year
		{
			get
			{
				return _year;
			}
			set
			{
				SetPropertyField(ref _year, value, nameof(Year));
			}
		}

		public DateTime YearDateTime
		{
			get
			{
				return new DateTime(this.Year, 1, 1);
			}
		}

		public DateTime YearMonthDateTime
		{
			get
			{
				// Both Year (1 to 9999) and Month (1 to 12) must be in range, or DateTime throws.
				// For example, a default-constructed instance with Year 0 throws here.
				return new DateTime(this.Year, this.Month, 1);
			}
		}

		private Decimal _costs;
		[StorableProperty]
        public decimal Costs
        {
            get
            {
				return _costs;
            }
            set
			{
				SetPropertyField(ref _costs, value, nameof(Costs));
			}
        }

        #endregion


        #region Methods

        #endregion
        #region Overrides

        #endregion
        #region Constructor

        public RegularCost() : base()
        {
            // The "N" format yields 32 hex digits with no hyphens.
            Hashcode = Guid.NewGuid().ToString("N");
        }
        #endregion
        public static Decimal GetRegularCost(Int32 month, Int32 year = 0)
        {
            if (month <= 0 || month >= 13)
            {
                throw new ArgumentOutOfRangeException(nameof(month), month, "Month must not be less than 1 and greater than 12.");
            }

            // The default year 0 is below DateTime.MinValue.Year (1), so GetRegularCost(3) looks
            // up March of the current year.
            if (year < DateTime.MinValue.Year || year > DateTime.MaxValue.Year)
            {
                year = DateTime.Now.Year;
            }

            // The first matching entry wins. When none matches, the null-conditional chain falls
            // back to zero.
            return DataCollection.CurrentInstance.RegularCosts.FirstOrDefault(
                rc => rc.Month == month && rc.Year == year)?.Costs ?? Decimal.Zero;
        }
    }
}
