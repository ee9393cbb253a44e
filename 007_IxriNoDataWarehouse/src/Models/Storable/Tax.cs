/*
 * Models a tax rate persisted to the "taxes" table, with creation, change and deletion columns
 * remapped through re-declared base properties. Value, TaxKey and InternalValue are columns. Name
 * and Description live in TaxText children for the default or current UI language. A set of Copy
 * overloads funnels every target type into one Tax-typed overload. A separate comparer treats
 * taxes as equal when their rate and current-language name match.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "taxes", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class Tax : StorableBase, IComparable
	{
		#region Columns

		#endregion

		#region Properties

		/// <summary>
		/// These `new` declarations exist only to attach column names. A reference typed as the
		/// base class reaches the base members without them.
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
        /// Has no StorableProperty attribute, unlike TaxKey and Value.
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
        /// Compares with the DefaultTax in the settings. It is false when no current DataCollection
        /// exists.
        /// </summary>
        public Boolean IsDefault
		{
			get
			{
				return (DataCollection.CurrentInstance != null) && (DataCollection.CurrentInstance.IxriNoSettings.DefaultTax == this);
			}
		}

		/// <summary>
		/// The getter returns null when there is no default-language translation. The setter
		/// creates that translation if needed.
		/// </summary>
		public String Name
		{
			get
			{
				TaxText translation = TranslationController.GetTranslation<TaxText>(this.Translations, TranslationController.DefaultUILanguage);
				return (translation != null) ? translation.Name : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<TaxText>(this.Translations, TranslationController.DefaultUILanguage).Name = value;
			}
		}

		public String NameTranslated
		{
			get
			{
				TaxText translation = TranslationController.GetTranslation<TaxText>(this.Translations, TranslationController.CurrentUILanguage);
				return (translation != null) ? translation.Name : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<TaxText>(this.Translations, TranslationController.CurrentUILanguage).Name = value;
			}
		}

		private string _taxKey;
		[StorableProperty]
		public string TaxKey
		{
			get
			{
				return _taxKey;
			}
			set
			{
				SetPropertyField(ref _taxKey, value, nameof(TaxKey));
			}
		}

		/// <summary>
		/// Same pattern as Name, for the Description text in the default language.
		/// </summary>
		public string Description
		{
			get
			{
				TaxText translation = TranslationController.GetTranslation<TaxText>(this.Translations, TranslationController.DefaultUILanguage);
				return (translation != null) ? translation.Description : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<TaxText>(this.Translations, TranslationController.DefaultUILanguage).Description = value;
			}
		}

		public string DescriptionTranslated
		{
			get
			{
				TaxText translation = TranslationController.GetTranslation<TaxText>(this.Translations, TranslationController.CurrentUILanguage);
				return (translation != null) ? translation.Description : null;
			}
			set
			{
				TranslationController.GetOrAddTranslation<TaxText>(this.Translations, TranslationController.CurrentUILanguage).Description = value;
			}
		}

		/// <summary>
		/// Shown followed by "%" in ToString and DisplayNameNonTranslated, so 19 reads "19%".
		/// </summary>
		private Decimal _value;
		[StorableProperty]
        public Decimal Value
        {
            get
            {
				return _value;
            }
            set
			{
				SetPropertyField(ref _value, value, nameof(Value));
			}
        }

		/// <summary>
		/// Nullable, so a missing internal value stays distinct from zero.
		/// </summary>
		private Decimal? _internalValue;
        [StorableProperty]
        public Decimal? InternalValue
        {
            get
            {
				return _internalValue;
            }
            set
			{
				SetPropertyField(ref _internalValue, value, nameof(InternalValue));
			}
        }
        #endregion

        #region Methods
        /// <summary>
        /// Assigning Name and Description always writes the default-language translation, even when
        /// suppressTranslationCopy is true. The flag only skips copying the remaining translation
        /// entries. The target is mutated, not reassigned.
        /// </summary>
        public void Copy(ref Tax tax, Boolean suppressTranslationCopy = false)
		{
			tax.Name = this.Name;
			tax.Description = this.Description;
			tax.Value = this.Value;
			tax.TaxKey = this.TaxKey;
			tax.InternalValue = this.InternalValue;

			if (!suppressTranslationCopy)
			{
				TranslationController.CopyTranslations(this, tax);
			}
		}
		/// <summary>
		/// A ref argument must match the parameter type exactly, so the value is placed in a Tax
		/// local first. The main overload fills the object that local refers to, and the caller's
		/// variable is left as is.
		/// </summary>
		public void Copy(ref PositionTaxCopy tax ,Boolean suppressTranslationCopy = false)
		{
			Tax copiedTax = tax;
			this.Copy(ref copiedTax, suppressTranslationCopy);
		}
		public void Copy(ref ProcessTaxCopy tax, Boolean suppressTranslationCopy = false)
		{
			Tax copiedTax = tax;
			this.Copy(ref copiedTax, suppressTranslationCopy);
		}

		public void Copy(ref PositionAccountTaxCopy tax, Boolean suppressTranslationCopy = false)
		{
			Tax copiedTax = tax;
			this.Copy(ref copiedTax, suppressTranslationCopy);
		}

		public void Copy(ref DownPaymentTaxCopy tax, Boolean suppressTranslationCopy = false)
		{
			Tax copiedTax = tax;
			this.Copy(ref copiedTax, suppressTranslationCopy);
		}

		public void Copy(ref DownPaymentAccountTaxCopy tax, Boolean suppressTranslationCopy = false)
		{
			Tax copiedTax = tax;
			this.Copy(ref copiedTax, suppressTranslationCopy);
		}

		public String CustomNameAddition { get; set; }
		/// <summary>
		/// Uses the default-language name. For example, Name "VAT" and Value 19 give "VAT (19%)".
		/// Decimal-to-string uses the current culture, so 16.5 may print as "16,5".
		/// </summary>
		public String DisplayNameNonTranslated
		{
			get
			{
				StringBuilder displayText = new StringBuilder();
				displayText.Append(Name + " (" + Value + "%)");
				return displayText.ToString();
			}
		}
		#endregion
		#region Overrides
		/// <summary>
		/// Same shape as DisplayNameNonTranslated, but with the current-language name, which may be
		/// null and then leaves just " (19%)".
		/// </summary>
		public override String ToString()
		{
			StringBuilder displayText = new StringBuilder();
			
			displayText.Append(this.NameTranslated);
			displayText.Append(" (");
			displayText.Append(this.Value);
			displayText.Append("%)");

			return displayText.ToString();
		}

		/// <summary>
		/// An unsaved placeholder. Its Name setter adds a default-language translation, so it
		/// displays as "Lorem (16.5%)" under a culture that uses a decimal point.
		/// </summary>
		public static Tax GetDummyTax()
		{
			return new Tax()
			{
				Name = "Lorem",
				Value = 16.5M,
				TaxKey = "Ipsum",
				InternalValue = null
			};
		}

		/// <summary>
		/// Orders by default-language Name, then by Value. For example, "VAT"/7 sorts before
		/// "VAT"/19. A null or non-Tax argument leaves tax null, so reading tax.Name throws
		/// NullReferenceException.
		/// </summary>
		public Int32 CompareTo(Object obj)
		{
			var tax = obj as Tax;

			var result = String.Compare(this.Name, tax.Name);

			if (result != 0)
			{
				return result;
			}

			return this.Value.CompareTo(tax.Value);
		}
		#endregion

		#region Associations
		
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.StorableClass, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<TaxText> Translations { get; set; } = new List<TaxText>();

		#endregion
	}

	/// <summary>
	/// Treats two taxes as equal when their Value and current-language name match, ignoring
	/// Hashcode. Two nulls are equal, and one null is unequal to any tax.
	/// </summary>
	public class TaxEqualityComparer : IEqualityComparer<Tax>
	{
		public bool Equals(Tax x, Tax y)
		{
			return x == null && y == null || x != null && y != null && 
				(x.Value == y.Value && x.NameTranslated == y.NameTranslated);
		}

		/// <summary>
		/// Mixes the same two fields Equals uses, so equal taxes hash alike. Because NameTranslated
		/// follows the current UI language, that language must not change while taxes sit in a
		/// hashed collection. A null obj throws.
		/// </summary>
		public int GetHashCode(Tax obj)
		{
			int hashCode = -957688278;
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(obj.NameTranslated);
			hashCode = hashCode * -1521134295 + obj.Value.GetHashCode();
			return hashCode;
		}
	}
}
