/*
 * Holds a set of terms whose name and text are kept per language in the Translations list, stored
 * as referenced child rows keyed by OwnerHashcode. Name and Text use the default UI language and
 * the Translated variants use the current one, all through TranslationController. The object also
 * records which process type it is the default for, can copy its texts to another Terms object,
 * and sorts by its translated name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Terms
    /// </summary>
    [StorableClass(TableName = "terms", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Terms : StorableBase, IComparable
    {

        #region Name


        /// <summary>
        /// Redeclares the base members to attach the column names that match the flag names in the
        /// StorableClass attribute.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public DateTime Created
        {
            get => base.Created;

            set
            {
                base.Created = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public DateTime Changed
        {
            get => base.Changed;
            set
            {
                base.Changed = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted
        {
            get => base.IsDeleted;
            set
            {
                base.IsDeleted = value;
            }
        }




        /// <summary>
        /// Has no StorableProperty attribute, unlike the other members of this region.
        /// </summary>
        private string _sourceHashcode;
        public string SourceHashcode
        {
            get => _sourceHashcode;
            set => SetPropertyField(ref _sourceHashcode, value);
        }

        #endregion

        #region DefaultForProcessType

        private Enum.DefaultForType _defaultForType = Enum.DefaultForType.Undefined;
        [StorableProperty(ColumnOverrideName = "DefaultForProcessType")]
        public Enum.DefaultForType DefaultForProcessType
        {
            get => _defaultForType;
            set
            {
                // Any null assignment is replaced with Undefined, which is also the initial value.
                if (value == null)
                {
                    value = Enum.DefaultForType.Undefined;
                }
                SetPropertyField(ref _defaultForType, value);
            }
        }

        /// <summary>
        /// False whenever no current DataCollection exists; otherwise it compares the settings'
        /// default terms with this object using ==.
        /// </summary>
        public bool IsDefault => DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings.DefaultTerms == this;

        #endregion

        public string Name
        {
            get
            {
                // Returns null when there is no translation for the default UI language; the
                // setter instead goes through GetOrAddTranslation and writes the name onto
                // whatever entry that returns.
                var translation = TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage);
                return translation?.Name;
            }
            set
            {
                var translation = TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage);
                translation.Name = value;
            }
        }

        public string NameTranslated
        {
            get
            {
                // Same lookup as Name but for the current UI language, so the two differ whenever
                // those languages differ.
                var translation = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return translation?.Name;
            }
            set
            {
                var translation = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                translation.Name = value;
            }
        }

        public string Text
        {
            get
            {
                var translation = TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage);
                return translation?.Text;
            }
            set
            {
                var translation = TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage);
                translation.Text = value;
            }
        }

        public string TextTranslated
        {
            get
            {
                var translation = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return translation?.Text;
            }
            set
            {
                var translation = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                translation.Text = value;
            }
        }

        public string CustomNameAddition { get; set; }

        /// <summary>
        /// Child rows are linked by OwnerHashcode; the flags ask storage to delete children with
        /// the owner and to delete entries removed from the list.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.Referenced, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<TermsText> Translations { get; set; } = new List<TermsText>();


        /// <summary>
        /// Writes the default-language name and text first and then lets TranslationController copy
        /// the translations; the target must not be null.
        /// </summary>
        public void Copy(ref Terms terms)
        {
            terms.Name = Name;
            terms.Text = Text;
            TranslationController.CopyTranslations(this, terms);
        }
        public void Copy(ref ProcessTermsCopy terms)
        {
            // A ref argument has to match the parameter type exactly, so the target is passed
            // through a local Terms variable.
            Terms terms2 = terms;
            Copy(ref terms2);
        }

        public string DisplayNameNonTranslated
        {
            get { return Name; }
        }

        public override string ToString()
        {
            // Returns the current-language name, which is null when that language has no
            // translation.
            return NameTranslated;
        }

        /// <summary>
        /// Compares the translated names, so the order follows the current UI language. A null obj
        /// throws; a null name sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(ToString(), obj.ToString());
        }
    }
}
