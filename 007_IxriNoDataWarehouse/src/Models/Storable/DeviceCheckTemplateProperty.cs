/*
 * Defines one entry of a check template. It names the generic Property to record and an optional
 * ComparisonProperty with an allowed difference, and holds print and overwrite flags and a sort
 * position. CalculateOrder renumbers a list after entries have been moved and marks stored entries
 * changed so the new order is saved. Clone copies the settings but leaves the owning template and
 * the storage flags to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(
		TableName = "devicechecktemplateproperties",
		DeletedFlag = "Deleted"
	)]
	public class DeviceCheckTemplateProperty : StorableBase
	{
		private DeviceCheckTemplate _deviceCheckTemplate;
		[StorableProperty]
		public DeviceCheckTemplate DeviceCheckTemplate
		{
			get { return this._deviceCheckTemplate; }
			set { base.SetPropertyField(ref this._deviceCheckTemplate, value, "DeviceCheckTemplate"); }
		}

		private int _sortIndex;
		[StorableProperty]
		public int SortIndex
		{
			get { return this._sortIndex; }
			set { base.SetPropertyField(ref this._sortIndex, value, "SortIndex"); }
		}

		/// <summary>
		/// Gives a 1-based position for display, so SortIndex 0 shows as 1.
		/// </summary>
		public int Order => SortIndex + 1;

		private Generic.Property _property;
		[StorableProperty]
		public Generic.Property Property
		{
			get { return this._property; }
			set { base.SetPropertyField(ref this._property, value, "Property"); }
		}

		private Generic.Property _comparisonProperty;
		[StorableProperty]
		public Generic.Property ComparisonProperty
		{
			get { return this._comparisonProperty; }
			set { base.SetPropertyField(ref this._comparisonProperty, value, "ComparisonProperty"); }
		}

		private decimal _decimalMaxDiffComparison;
		[StorableProperty]
		public decimal DecimalMaxDiffComparison
		{
			get { return this._decimalMaxDiffComparison; }
			set { base.SetPropertyField(ref this._decimalMaxDiffComparison, value, "DecimalMaxDiffComparison"); }
		}

		/// <summary>
		/// Shows the allowed difference with two decimals, so 5 becomes 5.00 in the current
		/// culture. It is shown only when the comparison property is an integer or a decimal;
		/// otherwise it is empty.
		/// </summary>
		public string DecimalMaxDiffComparisonColumn
		{
			get
			{
				var column = string.Empty;
				if (this.ComparisonProperty != null)
				{
					if (this.ComparisonProperty.PropertyType == PropertyType.Integer || this.ComparisonProperty.PropertyType == PropertyType.Decimal)
					{
						column = this.DecimalMaxDiffComparison.ToString("N2");
					}
				}
				return column;
			}
		}

		/// <summary>
		/// Turns the stored percentage into a fraction, so 5 becomes 0.05.
		/// </summary>
		public decimal DecimalMaxDiffComparisonFraction
		{
			get
			{ return this.DecimalMaxDiffComparison / 100; }
		}

		private bool _visibleOnPrintout;
		[StorableProperty]
		public bool VisibleOnPrintout
		{
			get { return this._visibleOnPrintout; }
			set { base.SetPropertyField(ref this._visibleOnPrintout, value, "VisibleOnPrintout"); }
		}

		private bool _overwriteValue;
		[StorableProperty]
		public bool OverwriteValue
		{
			get { return this._overwriteValue; }
			set { base.SetPropertyField(ref this._overwriteValue, value, "OverwriteValue"); }
		}

		#region [Control Members]

		[StorableProperty(
			ColumnOverrideName = "Deleted"
		)]
		public new bool IsDeleted
		{
			get { return base.IsDeleted; }
			set { base.IsDeleted = value; }
		}

		#endregion

		#region [CTOR]

		public DeviceCheckTemplateProperty()
			: base()
		{
			// The high default sorts new entries after the existing ones until CalculateOrder
			// renumbers them.
			this.SortIndex = 999;
		}

		#endregion

		#region [Clone]

		/// <summary>
		/// Property and ComparisonProperty are shared by reference; the caller must set
		/// DeviceCheckTemplate and the storage flags.
		/// </summary>
		public void Clone(ref DeviceCheckTemplateProperty clone)
		{
			clone.SortIndex = this.SortIndex;
			clone.Property = this.Property;
			clone.ComparisonProperty = this.ComparisonProperty;
			clone.DecimalMaxDiffComparison = this.DecimalMaxDiffComparison;
			clone.VisibleOnPrintout = this.VisibleOnPrintout;
			clone.OverwriteValue = this.OverwriteValue;
		}

		#endregion

		/// <summary>
		/// Not storable; it marks an entry the user just moved, so it loses a tie in
		/// CalculateOrder.
		/// </summary>
		public bool IndexHasChanged { get; set; }

		/// <summary>
		/// Sorts by SortIndex, placing entries with IndexHasChanged false first on ties, then
		/// renumbers from 0 and clears the flag. For example, indices 0, 1, a moved 1, and 2 become
		/// 0, 1, 2, 3, with the moved entry after the old 1. The result is a new list, and the
		/// input list keeps its order.
		/// </summary>
		public static List<DeviceCheckTemplateProperty> CalculateOrder(Configuration configuration, List<DeviceCheckTemplateProperty> deviceCheckTemplateProperties)
		{
			deviceCheckTemplateProperties = deviceCheckTemplateProperties.OrderBy(p => p.SortIndex).ThenBy(p => p.IndexHasChanged).ToList();

			for (int i = 0; i < deviceCheckTemplateProperties.Count; i++)
			{
				deviceCheckTemplateProperties[i].SortIndex = i;
				deviceCheckTemplateProperties[i].IndexHasChanged = false;

				// Only entries already stored need HasChanged to get an update; unstored ones are
				// inserted with their new index anyway.
				if (deviceCheckTemplateProperties[i].IsStored)
				{
					deviceCheckTemplateProperties[i].HasChanged = true;
				}
			}

			return deviceCheckTemplateProperties;
		}
	}
}
