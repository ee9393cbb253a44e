/*
 * Models a shipping method persisted to the "shipping" table, with creation, change and deletion
 * columns remapped through re-declared base properties. Name and Text are not columns of their
 * own. They live in ShippingText children stored as a child collection, and accessors read or
 * create the entry for either the default or the current UI language. Copy overloads push the core
 * values and all translations onto a Shipping or onto process-level copies. Sorting uses the
 * current-language name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "shipping", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class Shipping : StorableBase, IComparable
	{
		#region Columns

		#endregion

		#region Properties

		/// <summary>
		/// These `new` declarations exist only to attach column names. A reference typed as the
		/// base class reaches the base members, which lack these attributes.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }
        
		[StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }
        
		private string _sourceHashcode;
        /// <summary>
        /// Has no StorableProperty attribute, unlike the other backed fields here.
        /// </summary>
        public String SourceHashcode
        {
            get
            {
				return _sourceHashcode;
            }
            set
			{
				SetPropertyField(ref _sourceHashcode, value, nameof(SourceHashcode));
			}
        }

        /// <summary>
        /// Compares with the DefaultShipping in the settings. It is false whenever no current
        /// DataCollection exists.
        /// </summary>
        public Boolean IsDefault
		{
			get
			{
				return (DataCollection.CurrentInstance != null) && (DataCollection.CurrentInstance.IxriNoSettings.DefaultShipping == this);
			}
		}

		/// <summary>
		/// Reads the default-UI-language translation and returns null if none exists. The setter
		/// creates that translation when missing, so even assigning null adds an entry.
		/// </summary>
		public String Name
		{
			get
			{
				ShippingText translation = TranslationController.GetTranslation<ShippingText>(this.Translations, TranslationController.DefaultUILanguage);
				return (translation != null) ? translation.Name : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<ShippingText>(this.Translations, TranslationController.DefaultUILanguage).Name = value;
			}
		}

		private bool _checkMeansOfTransportInProcess;
		[StorableProperty]
        public bool CheckMeansOfTransportInProcess
        {
            get
            {
				return _checkMeansOfTransportInProcess;
            }
            set
			{
				SetPropertyField(ref _checkMeansOfTransportInProcess, value, nameof(CheckMeansOfTransportInProcess));
			}
        }

		/// <summary>
		/// Same as Name, but for the current UI language. Its value changes when the UI language
		/// switches.
		/// </summary>
		public String NameTranslated
		{
			get
			{
				ShippingText translation = TranslationController.GetTranslation<ShippingText>(this.Translations, TranslationController.CurrentUILanguage);
				return (translation != null) ? translation.Name : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<ShippingText>(this.Translations, TranslationController.CurrentUILanguage).Name = value;
			}
		}

		public String Text
		{
			get
			{
				ShippingText translation = TranslationController.GetTranslation<ShippingText>(this.Translations, TranslationController.DefaultUILanguage);
				return (translation != null) ? translation.Text : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<ShippingText>(this.Translations, TranslationController.DefaultUILanguage).Text = value;
			}
		}

		public String TextTranslated
		{
			get
			{
				ShippingText translation = TranslationController.GetTranslation<ShippingText>(this.Translations, TranslationController.CurrentUILanguage);
				return (translation != null) ? translation.Text : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<ShippingText>(this.Translations, TranslationController.CurrentUILanguage).Text = value;
			}
		}

		private Boolean _isPickup;
		[StorableProperty]
        public Boolean IsPickup
        {
            get
            {
				return _isPickup;
            }
            set
			{
				SetPropertyField(ref _isPickup, value, nameof(IsPickup));
			}
        }

		/// <summary>
		/// Starts as Undefined, and the setter also turns null into Undefined, so the stored value
		/// is never null.
		/// </summary>
		private DefaultForType _defaultForType = DefaultForType.Undefined;
		[StorableProperty(ColumnOverrideName = "DefaultForType")]
		public DefaultForType DefaultForType
		{
			get
			{
				return _defaultForType;
			}
			set
			{
				if(value == null)
                {
					value = DefaultForType.Undefined;
                }
				SetPropertyField(ref _defaultForType, value, nameof(DefaultForType));
			}
		}
        #endregion
        #region Methods
        /// <summary>
        /// The target is only mutated, never reassigned, despite the ref. Name and Text are written
        /// in the default language first, then CopyTranslations runs. DefaultForType and
        /// SourceHashcode are not copied.
        /// </summary>
        public void Copy(ref Shipping shipping)
		{
			shipping.Name = this.Name;
			shipping.Text = this.Text;
			shipping.IsPickup = this.IsPickup;
			shipping.CheckMeansOfTransportInProcess = this.CheckMeansOfTransportInProcess;

			TranslationController.CopyTranslations(this, shipping);
		}

		/// <summary>
		/// Same steps as the Shipping overload, applied to a process-level copy.
		/// </summary>
		public void Copy(ref ProcessShippingCopy shipping)
		{
			shipping.Name = this.Name;
			shipping.Text = this.Text;
			shipping.IsPickup = this.IsPickup;
			shipping.CheckMeansOfTransportInProcess = this.CheckMeansOfTransportInProcess;

			TranslationController.CopyTranslations(this, shipping);
		}


		public void Copy(ref ProcessShippingReturnCopy shipping)
		{
			shipping.Name = this.Name;
			shipping.Text = this.Text;
			shipping.IsPickup = this.IsPickup;
			shipping.CheckMeansOfTransportInProcess = this.CheckMeansOfTransportInProcess;

			TranslationController.CopyTranslations(this, shipping);
		}

		public String CustomNameAddition { get; set; }
        /// <summary>
        /// Returns the default-language name, unlike ToString, which uses the current language.
        /// </summary>
        public String DisplayNameNonTranslated
        {
            get
            {
                return Name;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Returns null when the current language has no translation.
        /// </summary>
        public override String ToString()
		{
			return this.NameTranslated;
		}

		/// <summary>
		/// Creates an unsaved placeholder. Setting Text adds a default-language translation whose
		/// text comes from the configuration's translation key.
		/// </summary>
		public static Shipping GetDummyShipping()
		{
			return new Shipping()
			{
				Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DummyShippingText")
			};
		}

		/// <summary>
		/// Orders by the translated display name. A null obj throws; a null name sorts first.
		/// </summary>
		public int CompareTo(object obj)
		{
			// Uses the ToString of both sides in a culture-sensitive comparison, so a non-Shipping
			// argument is compared by its own text.
			return String.Compare(this.ToString(), obj.ToString());
		}
		#endregion
		#region Associations

        /// <summary>
        /// Children are linked through OwnerHashcode and deleted with the owner or when removed
        /// from the list. The list starts empty so the translation accessors never see null.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.StorableClass, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<ShippingText> Translations { get; set; } = new List<ShippingText>();

		#endregion
    }
}
