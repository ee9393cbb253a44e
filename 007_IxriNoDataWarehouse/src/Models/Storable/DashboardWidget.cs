/*
 * Stores one dashboard widget in "dashboardwidgets". It holds the widget's grid cell (Column,
 * Row), how many cells it spans, and a ControlType string. It refers to its dashboard both as an
 * object and as DashboardHashcode, and setting the object also updates the hashcode.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "dashboardwidgets")]
	public class DashboardWidget : StorableBase
	{
		#region Properties
		private string _dashboardHashcode;

		[StorableProperty()]
		public string DashboardHashcode
		{
			get => _dashboardHashcode;
			set
			{
				SetPropertyField(ref _dashboardHashcode, value);
			}
		}

		private Dashboard _dashboard;
		[StorableProperty()]
		public Dashboard Dashboard
		{
			get => _dashboard;
			set
			{
				// The object goes through SetPropertyField first. The hashcode is then derived
				// from it, so assigning null clears DashboardHashcode too.
				SetPropertyField(ref _dashboard, value);
				DashboardHashcode = _dashboard?.Hashcode;
			}
		}

		private int _column;

		[StorableProperty()]
		public int Column
		{
			get => _column;
			set
			{
				SetPropertyField(ref _column, value);
			}
		}

		private int _row;

		[StorableProperty()]
		public int Row
		{
			get => _row;
			set
			{
				SetPropertyField(ref _row, value);
			}
		}

		private int _columnSpan;

		[StorableProperty]
		public int ColumnSpan
		{
			get => _columnSpan;
			set
			{
				SetPropertyField(ref _columnSpan, value);
			}
		}

		private int _rowSpan;
		[StorableProperty]
		public int RowSpan
		{
			get => _rowSpan;
			set
			{
				SetPropertyField(ref _rowSpan, value);
			}
		}

		private string _controlType;

		[StorableProperty]
		public string ControlType
		{
			get => _controlType;
			set
			{
				SetPropertyField(ref _controlType, value);
			}
		}

		#endregion Properties
	}
}
