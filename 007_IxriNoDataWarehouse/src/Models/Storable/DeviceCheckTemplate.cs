/*
 * Describes a named device check template tied to a Template and owning a list of property
 * definitions. Clone fills a caller-supplied instance with fresh copies of the properties, each
 * flagged as loaded but not stored, so saving inserts new rows. Before a store or update, the
 * hooks point every property back at this template and register the properties with the current
 * DataCollection.
 */
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(
		TableName = "devicechecktemplates",
		DeletedFlag = "Deleted"
	)]
	public class DeviceCheckTemplate : StorableBase, IStoringEventListener
	{
		private string _name;
		[StorableProperty]
		public string Name
		{
			get { return this._name; }
			set { base.SetPropertyField(ref this._name, value, "Name"); }
		}

		private Template _template;
		[StorableProperty]
		public Template Template
		{
			get { return this._template; }
			set { base.SetPropertyField(ref this._template, value, "Template"); }
		}

		private List<DeviceCheckTemplateProperty> _deviceCheckTemplateProperties;
		/// <summary>
		/// The child rows reference this template through the DeviceCheckTemplateHashcode column;
		/// properties removed from the list are flagged for deletion as well.
		/// </summary>
		[StorableProperty(CollectionType = StorableProperty.CollectionDataType.Hashed,
						   ColumnOverrideName = "DeviceCheckTemplateHashcode",
						  DeleteChildren = true,
						  DeleteRemovedChildren = true
		)]
		public List<DeviceCheckTemplateProperty> DeviceCheckTemplateProperties
		{
			get { return this._deviceCheckTemplateProperties; }
			set { base.SetPropertyField(ref this._deviceCheckTemplateProperties, value, "DeviceCheckTemplateProperties"); }
		}

		private bool _isDeviceCheckImportDummy;
		[StorableProperty]
		public bool IsDeviceCheckImportDummy
		{
			get { return this._isDeviceCheckImportDummy; }
			set { base.SetPropertyField(ref this._isDeviceCheckImportDummy, value, "IsDeviceCheckImportDummy"); }
		}

		#region [Control Members]

		/// <summary>
		/// The new keyword hides the base IsDeleted so the attribute can map it onto the Deleted
		/// column.
		/// </summary>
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

		public DeviceCheckTemplate()
			: base()
		{
			this.DeviceCheckTemplateProperties = new List<DeviceCheckTemplateProperty>();
		}

		/// <summary>
		/// The clone must already exist. Name and Template are shared by reference, but each
		/// property is a new object, so editing the clone's properties leaves the original
		/// untouched. IsDeviceCheckImportDummy and IsDeleted are not copied.
		/// </summary>
		public void Clone(ref DeviceCheckTemplate clone)
		{
			clone.Name = this.Name;
			clone.Template = this.Template;

			var deviceCheckTemplateProperties = new List<DeviceCheckTemplateProperty>();
			for (int i = 0; i < DeviceCheckTemplateProperties.Count; i++)
			{
				var deviceCheckTemplateProperty = new DeviceCheckTemplateProperty();
				this.DeviceCheckTemplateProperties[i].Clone(ref deviceCheckTemplateProperty);
				// Each copied property points to the clone, not to this template.
				deviceCheckTemplateProperty.DeviceCheckTemplate = clone;
				// IsStored false means the next save inserts the row; HasChanged false starts it
				// without pending edits.
				deviceCheckTemplateProperty.IsLoaded = true;
				deviceCheckTemplateProperty.IsStored = false;
				deviceCheckTemplateProperty.HasChanged = false;

				deviceCheckTemplateProperties.Add(deviceCheckTemplateProperty);
			}
			clone.DeviceCheckTemplateProperties = deviceCheckTemplateProperties;
		}

		#endregion

		/// <summary>
		/// Returns the bare Name, which may be null.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}

		#region [IStoringEventListener]

		public void OnBeforeObjectStored(Core.Storing.StorableEventArgs args)
		{
			this.UpdateDependentObjectReferences();
		}

		public void OnObjectStored(Core.Storing.StorableEventArgs args)
		{
		}

		public void OnBeforeObjectUpdated(Core.Storing.StorableEventArgs args)
		{
			this.UpdateDependentObjectReferences();
		}

		public void OnObjectUpdated(Core.Storing.StorableEventArgs args)
		{
		}

		public void OnObjectDeleted(Core.Storing.StorableEventArgs args)
		{
		}

		public void OnObjectLoaded(Core.Storing.StorableEventArgs args)
		{
		}

		/// <summary>
		/// Runs before each store and update, so properties added since the last save also get
		/// their back-reference before their rows are written.
		/// </summary>
		private void UpdateDependentObjectReferences()
		{
			this.DeviceCheckTemplateProperties.ForEach(dctpv =>
			{
				dctpv.DeviceCheckTemplate = this;
			});

			// Registers the properties in the current DataCollection's
			// DeviceCheckTemplateProperties through AddUniqueRange.
			DataCollection.CurrentInstance.DeviceCheckTemplateProperties.AddUniqueRange(this.DeviceCheckTemplateProperties);
		}

		#endregion
	}
}
