/*
 * Stores a user's dashboard in "dashboards": name, width, height, refresh interval, owning
 * PersonUser and its widgets. Widgets is mapped as a storable collection in "dashboardwidgets",
 * the same table DashboardWidget maps to. Each widget points back to its dashboard by hashcode.
 * Every setter goes through SetPropertyField from the base.
 */
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using static IxriNo.Core.Storing.Attributes.StorableProperty;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(
	TableName = "dashboards")]
	public class Dashboard : StorableBase
	{
		/// <summary>
		/// Starts as an empty list, so a new dashboard has a usable Widgets collection until
		/// someone assigns null.
		/// </summary>
		private List<DashboardWidget> _widgets = new List<DashboardWidget>();
		private string _name;

		[StorableProperty]
		public string Name
		{
			get => _name;
			set => SetPropertyField(ref _name, value);
		}

		private int _width;

		[StorableProperty]
		public int Width
		{
			get => _width;
			set => SetPropertyField(ref _width, value);
		}

		private int _height;

		[StorableProperty]
		public int Height
		{
			get => _height;
			set => SetPropertyField(ref _height, value);
		}

		private int _refreshInterval;

		[StorableProperty]
		public int RefreshInterval
		{
			get => _refreshInterval;
			set => SetPropertyField(ref _refreshInterval, value);
		}

		/// <summary>
		/// The collection attribute names the child table explicitly. It must match
		/// DashboardWidget's TableName for the widgets to map to the same rows.
		/// </summary>
		[StorableProperty(TableName = "dashboardwidgets", CollectionType = CollectionDataType.StorableCollection)]
		public List<DashboardWidget> Widgets
		{
			get => _widgets;
			set => SetPropertyField(ref _widgets, value);
		}

		private PersonUser personUser;

        [StorableProperty]
        public PersonUser PersonUser
        {
            get => personUser; 
            set => SetPropertyField(ref personUser, value);
        }
    }
}
