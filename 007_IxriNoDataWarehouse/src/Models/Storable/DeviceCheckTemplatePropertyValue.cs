/*
 * Holds the recorded value of one template property for one device check article. The value is
 * kept in three nullable typed columns, and Value converts between them and an object according to
 * the property's PropertyType by using PropertyValue. Only the article's hashcode is persisted:
 * setting DeviceCheckArticle keeps that column in step, and the reference itself must be restored
 * after loading. Export exposes the property name, the formatted value and the template name.
 */
using System.Collections.Generic;

using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(
		TableName = "devicecheckprotocolarticlepropertyvalues",
		DeletedFlag = "Deleted"
	)]
	public class DeviceCheckTemplatePropertyValue : StorableBase, IExportable
	{
		/// <summary>
		/// Foreign key to the article; LoadDeviceCheckTemplatePropertyValues matches it against
		/// each article's Hashcode.
		/// </summary>
		private string _DeviceCheckProtocolArticleHashcode;
		[StorableProperty]
		public string DeviceCheckProtocolArticleHashcode
		{
			get { return this._DeviceCheckProtocolArticleHashcode; }
			set { base.SetPropertyField(ref this._DeviceCheckProtocolArticleHashcode, value, "DeviceCheckProtocolArticleHashcode"); }
		}

		private DeviceCheckTemplateProperty _deviceCheckTemplateProperty;
		[StorableProperty]
		public DeviceCheckTemplateProperty DeviceCheckTemplateProperty
		{
			get { return this._deviceCheckTemplateProperty; }
			set { base.SetPropertyField(ref this._deviceCheckTemplateProperty, value, "DeviceCheckTemplateProperty"); }
		}

		private int? _valueInteger;
		[StorableProperty]
		public int? ValueInteger
		{
			get { return this._valueInteger; }
			set { base.SetPropertyField(ref this._valueInteger, value, "ValueInteger"); }
		}

		private decimal? _valueDecimal;
		[StorableProperty]
		public decimal? ValueDecimal
		{
			get { return this._valueDecimal; }
			set { base.SetPropertyField(ref this._valueDecimal, value, "ValueDecimal"); }
		}

		private string _valueText;
		[StorableProperty]
		public string ValueText
		{
			get { return this._valueText; }
			set { base.SetPropertyField(ref this._valueText, value, "ValueText"); }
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

		/// <summary>
		/// Not a storable property, so after a load it is null until a caller such as
		/// LoadDeviceCheckTemplatePropertyValues assigns it.
		/// </summary>
		private DeviceCheckArticle _deviceCheckArticle;
		public DeviceCheckArticle DeviceCheckArticle
		{
			get { return this._deviceCheckArticle; }
			set
			{
				base.SetPropertyField(ref this._deviceCheckArticle, value, "DeviceCheckArticle");
				// Assigning null also clears the hashcode column.
				this.DeviceCheckProtocolArticleHashcode = value != null ? value.Hashcode : null;
			}
		}

		#region [Value]

		/// <summary>
		/// Requires DeviceCheckTemplateProperty to be set; if its Property is null, a null type is
		/// passed to the conversion.
		/// </summary>
		public object Value

		{
			get
			{
				return PropertyValue.GetObjectValueFromDatabaseValues(this.DeviceCheckTemplateProperty.Property?.PropertyType, this.ValueInteger, this.ValueDecimal, this.ValueText);
			}
			// All three columns are assigned from the out values on every write, so each write
			// replaces the contents of all of them.
			set
			{
				int? valueInteger;
				decimal? valueDecimal;
				string valueText;
				PropertyValue.SetDatabaseValuesFromObjectValue(this.DeviceCheckTemplateProperty.Property?.PropertyType, value, out valueInteger, out valueDecimal, out valueText);
				this.ValueInteger = valueInteger;
				this.ValueDecimal = valueDecimal;
				this.ValueText = valueText;
			}
		}

		/// <summary>
		/// False while no article is attached; otherwise it follows the article's IsDone, becoming
		/// false once the check is done.
		/// </summary>
		public bool IsEditable
		{
			get
			{
				var isEditable = false;
				if (this.DeviceCheckArticle != null)
				{
					isEditable = this.DeviceCheckArticle.IsEditable;
				}

				return isEditable;
			}
		}

		#endregion

		#region [Clone]

		/// <summary>
		/// The property must be copied before Value, because the Value setter reads the property's
		/// type. The article link is not copied.
		/// </summary>
		public void Clone(ref DeviceCheckTemplatePropertyValue clone)
		{
			clone.DeviceCheckTemplateProperty = this.DeviceCheckTemplateProperty;
			clone.Value = this.Value;
		}

		#endregion

		#region [CTOR]
		public DeviceCheckTemplatePropertyValue()
			: base()
		{
		}

		#endregion

		#region [IExportable]

		public string ExportName
		{
			get
			{
				string name = string.Empty;

				// Without a loaded configuration, the export name stays empty.
				if (Config.Configuration.Instance != null)
				{
					name = Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceCheckTemplatePropertyValue");
				}

				return name;
			}
		}

		/// <summary>
		/// Supports the Property, Value and Template keys; Value is formatted for the property's
		/// type, and any other key yields an empty string.
		/// </summary>
		public object GetProperty(string key)
		{
			var value = (object)string.Empty;

			if (key == "Property")
			{
				value = this.DeviceCheckTemplateProperty != null && this.DeviceCheckTemplateProperty.Property != null ? this.DeviceCheckTemplateProperty.Property.Name : string.Empty;
			}
			else if (key == "Value")
			{
				value = this.DeviceCheckTemplateProperty != null && this.DeviceCheckTemplateProperty.Property != null ? PropertyValue.GetValueAsString(this.DeviceCheckTemplateProperty.Property.PropertyType, this.Value) : string.Empty;
			}
			else if (key == "Template")
			{
				value = this.DeviceCheckTemplateProperty != null && this.DeviceCheckTemplateProperty.DeviceCheckTemplate != null ? this.DeviceCheckTemplateProperty.DeviceCheckTemplate.Name : string.Empty;
			}

			// A null name from the property or the template is exported as an empty string.
			return value ?? string.Empty;
		}

		public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
		{
			return string.Empty;
		}

		#endregion
	}
}
