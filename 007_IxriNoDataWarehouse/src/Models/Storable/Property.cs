/*
 * Describes one exportable property row stored in sys_exportableproperties: the owner type and
 * property name it refers to, its RTF placeholder, translation codes, content type and order.
 * Display text comes from a translation collection shared by all instances, which both ToString
 * and TranslatedName read.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using System;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using System.Linq.Expressions;
using static IxriNo.DataWarehouse.Models.Storable.GenericNumber;
using ZedGraph;
using static IxriNo.DataWarehouse.Models.Storable.Property;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// The created, changed and deleted column names match the re-declared members further down.
    /// </summary>
    [StorableClass(TableName = "sys_exportableproperties", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Property : StorableBase
    {
        #region Private Members

        private OwnerType _ownerType;
        private string _propertyName;

        /// <summary>
        /// Static, so one collection serves every Property instance; it is filled lazily on first
        /// read.
        /// </summary>
        static TranslationCollection _currentTranslationCollection = null;
        private string _subObject;

        private string _rtfPlaceholder;
        private string _propertyTranslationCode;
        private PropertyContentType _contentType;
        private string _propertyTranslationRtfCode;

        private int _order;

        #endregion

        #region Public Members

        /// <summary>
        /// These members carry no StorableProperty attribute and hold per-instance working state
        /// next to the mapped columns.
        /// </summary>
        public string PropertyGroup { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// Returns the assigned collection, or on first use the configuration's collection.
        /// Assigning null makes the next read fetch it from the configuration again.
        /// </summary>
        public static TranslationCollection CurrentTranslationCollection
        {
            get
            {
                if (_currentTranslationCollection == null)
                {
                    _currentTranslationCollection = DataCollection.CurrentInstance.Configuration.TranslationCollection;
                }
                return _currentTranslationCollection;
            }
            set
            {
                _currentTranslationCollection = value;
            }
        }

        public string CurrentValue { get; set; }

        public bool IsGenericTextVariable { get; set; }

        public string DefaultStringValue { get; set; }

        public int? MaxExportStringLength { get; set; }

        public bool SkipHeadlineTranslation { get; set; }

        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get { return _ownerType; }
            set { SetPropertyField(ref _ownerType, value, nameof(OwnerType)); }
        }
        /// <summary>
        /// The C# name differs from the Property column it maps to.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Property")]
        public string PropertyName
        {
            get { return _propertyName; }
            set { SetPropertyField(ref _propertyName, value, nameof(PropertyName)); }
        }

        [StorableProperty]
        public string SubObject
        {
            get { return _subObject; }
            set { SetPropertyField(ref _subObject, value, nameof(SubObject)); }
        }
        [StorableProperty]
        public string RtfPlaceholder
        {
            get { return _rtfPlaceholder; }
            set { SetPropertyField(ref _rtfPlaceholder, value, nameof(RtfPlaceholder)); }
        }

        [StorableProperty]
        public string PropertyTranslationCode
        {
            get { return _propertyTranslationCode; }
            set { SetPropertyField(ref _propertyTranslationCode, value, nameof(PropertyTranslationCode)); }
        }
        /// <summary>
        /// Mapped to the IsRtfContent column but typed as PropertyContentType, which has eight
        /// members rather than a yes or no.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "IsRtfContent")]
        public PropertyContentType ContentType
        {
            get { return _contentType; }
            set { SetPropertyField(ref _contentType, value, nameof(ContentType)); }
        }

        [StorableProperty]
        public string PropertyTranslationRtfCode
        {
            get { return _propertyTranslationRtfCode; }
            set { SetPropertyField(ref _propertyTranslationRtfCode, value, nameof(PropertyTranslationRtfCode)); }
        }
        [StorableProperty]
        public int Order
        {
            get { return _order; }
            set { SetPropertyField(ref _order, value, nameof(Order)); }
        }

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


        /// <summary>
        /// Always returns the result of ToString; assignments are accepted and discarded.
        /// </summary>
        public string TranslatedName { get => ToString(); set { } }
        #endregion


        /// <summary>
        /// Returns an empty string when no collection is available; otherwise returns whatever
        /// GetTranslation gives for PropertyTranslationCode, even when that code is null.
        /// </summary>
        public override string ToString()
        {
            string translatedName = string.Empty;
            if (CurrentTranslationCollection != null)
            {
                translatedName = CurrentTranslationCollection.GetTranslation(PropertyTranslationCode);
            }
            return translatedName;
        }

        /// <summary>
        /// The explicit numbers are the values that pass through ContentType, so existing members
        /// keep their numbers when new ones are added.
        /// </summary>
        public enum PropertyContentType
        {
            String = 0,
            RtfString = 1,
            Image = 2,
            Storables = 3,
            ImagePreview = 4,
            ListString = 5,
            Code39Barcode = 6,
            DataMatrix = 7,
        }
    }
}
