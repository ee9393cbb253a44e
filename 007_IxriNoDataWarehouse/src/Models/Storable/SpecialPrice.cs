/*
 * Holds a special price for an article summary, which can be scoped to a client, a person and a
 * time window, and is persisted in the specialprices table. Export reads values by property path
 * through GetProperty. Import writes them through SetProperty, using the keys listed in
 * ImportableProperties, and each key there has a branch in SetProperty. Person is loaded lazily
 * from PersonHashcode via DataCollection.CurrentInstance, and a failed lookup is remembered so it
 * is not repeated. Clone copies only part of the pricing fields onto an existing instance.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using Extensions = IxriNo.Core.Storing.Controller.Extensions;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// This class contains special prices
    /// </summary>
    [StorableClass(TableName = "specialprices", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class SpecialPrice : StorableBase, IExportable, IImportable
    {
        private ArticleSummary _articleSummary;
        private Client _client;
        /// <summary>
        /// Set when the person lookup for PersonHashcode returned null, so later reads of Person
        /// skip the lookup. Only the Person setter clears it.
        /// </summary>
        private bool _personIsDeleted;
        private Person _person;
        private string _personHashcode;
        private decimal _price;
        private decimal _discount;
        private CalculationBase _calculationBase;
        private bool _isDiscountable;
        private bool _skonto;
        private bool _forcePrice;
        private bool _useStandardPrice;
        private DateTime? _timelimitStart;
        private DateTime? _timelimitEnd;

        [StorableProperty]
        public ArticleSummary ArticleSummary { get { return _articleSummary; } set { SetPropertyField(ref _articleSummary, value); } }
        [StorableProperty]
        public Client Client { get { return _client; } set { SetPropertyField(ref _client, value); } }

        /// <summary>
        /// On first read, fetches the person for PersonHashcode and caches it. Assigning
        /// PersonHashcode directly does not clear the cached person or the flag.
        /// </summary>
        public Person Person
        {
            get
            {
                if (_person == null)
                    if ((!string.IsNullOrEmpty(PersonHashcode)) && _personIsDeleted == false)
                    {
                        _person = DataCollection.CurrentInstance.GetPerson(PersonHashcode, true);
                        if (_person == null)
                            _personIsDeleted = true;
                    }

                return _person;
            }
            set
            {
                _person = value;

                if (_person != null && (!string.IsNullOrEmpty(_person.Hashcode)))
                    PersonHashcode = _person.Hashcode;
                else
                    PersonHashcode = null;

                // The flag is cleared so that a lookup can run again after PersonHashcode is later
                // changed.
                _personIsDeleted = false;
            }
        }

        [StorableProperty]
        public string PersonHashcode { get { return _personHashcode; } set { SetPropertyField(ref _personHashcode, value); } }

        [StorableProperty]
        public decimal Price { get { return _price; } set { SetPropertyField(ref _price, value); } }

        [StorableProperty]
        public decimal Discount { get { return _discount; } set { SetPropertyField(ref _discount, value); } }
        
        [StorableProperty(ColumnOverrideName = "CalculationBase")]
        public CalculationBase CalculationBase { get { return _calculationBase; } set { SetPropertyField(ref _calculationBase, value); } }

        [StorableProperty]
        public bool IsDiscountable { get { return _isDiscountable; } set { SetPropertyField(ref _isDiscountable, value); } }

        [StorableProperty]
        public bool Skonto { get { return _skonto; } set { SetPropertyField(ref _skonto, value); } }

        [StorableProperty]
        public bool ForcePrice { get { return _forcePrice; } set { SetPropertyField(ref _forcePrice, value); } }

        [StorableProperty]
        public bool UseStandardPrice { get { return _useStandardPrice; } set { SetPropertyField(ref _useStandardPrice, value); } }

        [StorableProperty]
        public DateTime? TimelimitStart { get { return _timelimitStart; } set { SetPropertyField(ref _timelimitStart, value); } }

        [StorableProperty]
        public DateTime? TimelimitEnd { get { return _timelimitEnd; } set { SetPropertyField(ref _timelimitEnd, value); } }


        /// <summary>
        /// Created and Changed are redeclared so they map to the DateCreated and DateChanged
        /// columns named in the class attribute.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public DateTime Created { get => base.Created; set => base.Created = value; }
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public DateTime Changed { get => base.Changed; set => base.Changed = value; }
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }


        /// <summary>
        /// Copies onto an existing instance. Client, Discount, ForcePrice, UseStandardPrice,
        /// Hashcode and the audit fields are not copied.
        /// </summary>
        public void Clone(ref SpecialPrice clone)
        {
            // A null ArticleSummary leaves the clone's current value in place instead of clearing
            // it.
            if (this.ArticleSummary != null) clone.ArticleSummary = this.ArticleSummary;
            // The hashcode is copied first. Reading this.Person may then trigger the lazy lookup,
            // and if a person is found, the Person setter replaces the clone's hashcode with that
            // person's Hashcode. If no person is found, the copied hashcode remains.
            clone.PersonHashcode = PersonHashcode; if (this.Person != null) clone.Person = this.Person;
            clone.TimelimitStart = TimelimitStart; clone.TimelimitEnd = TimelimitEnd;
            clone.IsDiscountable = IsDiscountable; clone.Skonto = Skonto;
            clone.Price = this.Price; clone.CalculationBase = CalculationBase;
        }

        /// <summary>
        /// Resolves the key as a property path on this object. A failure is logged and then
        /// rethrown with its original stack trace.
        /// </summary>
        public object GetProperty(string key)
        {
            try
            {
                return Extensions.GetPropertyByPath(this, key);
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }            
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        /// <summary>
        /// Keys are compared case-insensitively. Unknown keys are ignored. For the object keys, a
        /// value of the wrong type becomes null through "as" and clears the property.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            if (string.Compare(key, "ArticleSummary", true) == 0)
                this.ArticleSummary = value as ArticleSummary;

            if (string.Compare(key, "Person", true) == 0)
            {
                this.Person = value as Person;
            }
            else if (string.Compare(key, "Client", true) == 0)
            {
                this.Client = value as Client;
            }
            else if (string.Compare(key, "TimelimitStart", true) == 0)
            {
                // Convert.ToDateTime turns null into DateTime.MinValue, so a missing start is
                // stored as that date. TimelimitEnd, by contrast, stays null.
                this.TimelimitStart = Convert.ToDateTime(value);
            }
            else if (string.Compare(key, "TimelimitEnd", true) == 0)
            {
                this.TimelimitEnd = value == null ? null : Convert.ToDateTime(value);
            }
            else if (string.Compare(key, "IsDiscountable", true) == 0)
            {
                // Convert.ToBoolean gives false for null and parses "True" or "false" strings.
                // Other strings throw FormatException.
                this.IsDiscountable = Convert.ToBoolean(value);
            }
            else if (string.Compare(key, "Skonto", true) == 0)
            {
                this.Skonto = Convert.ToBoolean(value);
            }
            else if (string.Compare(key, "ForcePrice", true) == 0)
            {
                this.ForcePrice = Convert.ToBoolean(value);
            }
            else if (string.Compare(key, "UseStandardPrice", true) == 0)
            {
                this.UseStandardPrice = Convert.ToBoolean(value);
            }
            else if (string.Compare(key, "Price", true) == 0)
            {
                // Convert.ToDecimal gives 0 for null and parses strings with the current culture,
                // so "1,5" is read differently under different cultures.
                this.Price = Convert.ToDecimal(value);
            }
            else if (string.Compare(key, "Discount", true) == 0)
            {
                this.Discount = Convert.ToDecimal(value);
            }
        }

        /// <summary>
        /// Fixed name under which exported rows of this type are identified.
        /// </summary>
        public string ExportName => "SpecialPrice";

        /// <summary>
        /// A new list is built on every access. The column names are translated through
        /// DataCollection.CurrentInstance, so that instance must exist before this is read. Each
        /// Property value is a key that SetProperty handles, and ConversionType tells the importer
        /// how to turn a cell into that value.
        /// </summary>
        public static List<ImportableProperty> ImportableProperties => new List<ImportableProperty>
        {
            new ImportableProperty { Property = "ArticleSummary", Name = DataCollection.CurrentInstance.GetTranslation("GridSummaryHashcode"), ConversionType = ImportConversionType.ArticleSummaryBySummaryHashcode },
            new ImportableProperty { Property = "Person", Name = DataCollection.CurrentInstance.GetTranslation("GridPersonHashcode"), ConversionType = ImportConversionType.PersonByHashcode},
            new ImportableProperty { Property = "Client", Name = DataCollection.CurrentInstance.GetTranslation("GridClient"), ConversionType = ImportConversionType.ClientNullable },
            new ImportableProperty { Property = "TimelimitStart", Name = DataCollection.CurrentInstance.GetTranslation("Start"), ConversionType = ImportConversionType.Date},
            new ImportableProperty { Property = "TimelimitEnd", Name =  DataCollection.CurrentInstance.GetTranslation("End"), ConversionType = ImportConversionType.Date},
            new ImportableProperty { Property = "IsDiscountable", Name = DataCollection.CurrentInstance.GetTranslation("GridIsDiscountable"), ConversionType = ImportConversionType.Bool},
            new ImportableProperty { Property = "Skonto", Name = DataCollection.CurrentInstance.GetTranslation("Skonto"), ConversionType = ImportConversionType.Bool},
            new ImportableProperty { Property = "ForcePrice", Name = DataCollection.CurrentInstance.GetTranslation("GridForcePrice"), ConversionType = ImportConversionType.Bool},
            new ImportableProperty { Property = "UseStandardPrice", Name = DataCollection.CurrentInstance.GetTranslation("CheckBoxUseStandardPrice"), ConversionType = ImportConversionType.Bool},
            new ImportableProperty { Property = "Price", Name = DataCollection.CurrentInstance.GetTranslation("GridPrice"), ConversionType = ImportConversionType.Number},
            new ImportableProperty { Property = "Discount", Name = DataCollection.CurrentInstance.GetTranslation("Discount"), ConversionType = ImportConversionType.Number }
        };
    }
}
