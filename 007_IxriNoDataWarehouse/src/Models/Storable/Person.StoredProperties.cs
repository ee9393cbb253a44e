/*
 * Keeps a person's persisted fields, builds display strings from them, and loads and saves the
 * person's property values. Most stored setters pass the backing field, the new value and the
 * property name to SetPropertyField, and the entity-reference setters also copy the entity's
 * Hashcode into a companion string property. The name and address properties build text from the
 * raw fields, leaving out empty parts. LoadPropertyValues clears PropertyValues and refills it
 * from a stored procedure, one PropertyValue per row. BulkSavePropertyValues writes only values
 * flagged ValueChanged, in chunks of CHUNK_SIZE, and clears each value's flags only after its
 * chunk's command has run.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using RenreTra.LocalData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DatabaseApi.Adapter;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase, IProcessTemplateList, IPropertyValueHolder
    {
        #region Stored Properties

        /// <summary>
        /// Each stored property here has the same shape: the getter returns the backing field and
        /// the setter goes through SetPropertyField with nameof(...), so the name passed along
        /// follows renames of the property.
        /// </summary>
        [StorableProperty]
        public DateTime? CustomerSinceForSupplier
        {
            get
            {
                return _CustomerSinceForSupplier;
            }
            set
            {
                SetPropertyField(ref _CustomerSinceForSupplier, value, nameof(CustomerSinceForSupplier));
            }
        }

        /// <summary>
        /// The rule properties are plain strings, and the setter does no parsing or validation of
        /// their content.
        /// </summary>
        [StorableProperty]
        public string DoaRule
        {
            get
            {
                return _doaRule;
            }
            set
            {
                SetPropertyField(ref _doaRule, value, nameof(DoaRule));
            }
        }

        [StorableProperty]
        public string CancellationRule
        {
            get
            {
                return _cancellationRule;
            }
            set
            {
                SetPropertyField(ref _cancellationRule, value, nameof(CancellationRule));
            }
        }

        [StorableProperty]
        public string WarrantyRule
        {
            get
            {
                return _warrantyRule;
            }
            set
            {
                SetPropertyField(ref _warrantyRule, value, nameof(WarrantyRule));
            }
        }

        /// <summary>
        /// Nullable DateTime properties like this one use null for "not set", and nothing here
        /// fills in a default date.
        /// </summary>
        [StorableProperty]
        public DateTime? LastBalanceUpdate
        {
            get
            {
                return _LastBalanceUpdate;
            }
            set
            {
                SetPropertyField(ref _LastBalanceUpdate, value, nameof(LastBalanceUpdate));
            }
        }

        [StorableProperty]
        public DateTime? DateHistoryApproved
        {
            get
            {
                return _DateHistoryApproved;
            }
            set
            {
                SetPropertyField(ref _DateHistoryApproved, value, nameof(DateHistoryApproved));
            }
        }

        [StorableProperty]
        public DateTime? DateHistoryRevoked
        {
            get
            {
                return _DateHistoryRevoked;
            }
            set
            {
                SetPropertyField(ref _DateHistoryRevoked, value, nameof(DateHistoryRevoked));
            }
        }

        /// <summary>
        /// The bool and decimal properties default to false and 0 until they are assigned or
        /// loaded.
        /// </summary>
        [StorableProperty]
        public bool HistoryEnabled
        {
            get
            {
                return _historyEnabled;
            }
            set
            {
                SetPropertyField(ref _historyEnabled, value, nameof(HistoryEnabled));
            }
        }

        [StorableProperty]
        public DateTime? AutomationPausedUntil
        {
            get
            {
                return _AutomationPausedUntil;
            }
            set
            {
                SetPropertyField(ref _AutomationPausedUntil, value, nameof(AutomationPausedUntil));
            }
        }

        [StorableProperty]
        public bool IsFiscalUnity
        {
            get
            {
                return _isFiscalUnity;
            }
            set
            {
                SetPropertyField(ref _isFiscalUnity, value, nameof(IsFiscalUnity));
            }
        }

        /// <summary>
        /// Seven article categories (Undefined, Rental, Selling, Crew, Transport, Consumable,
        /// Stockless) each have three matching properties: an IsKickbackable flag, a KickbackMarge
        /// decimal and a KickbackBaseIsTurnover flag. A category added or removed needs all three
        /// changed together.
        /// </summary>
        [StorableProperty]
        public bool UndefinedArticleIsKickbackable
        {
            get
            {
                return _undefinedArticleIsKickbackable;
            }
            set
            {
                SetPropertyField(ref _undefinedArticleIsKickbackable, value, nameof(UndefinedArticleIsKickbackable));
            }
        }

        [StorableProperty]
        public bool RentalArticleIsKickbackable
        {
            get
            {
                return _rentalArticleIsKickbackable;
            }
            set
            {
                SetPropertyField(ref _rentalArticleIsKickbackable, value, nameof(RentalArticleIsKickbackable));
            }
        }

        [StorableProperty]
        public bool SellingArticleIsKickbackable
        {
            get
            {
                return _sellingArticleIsKickbackable;
            }
            set
            {
                SetPropertyField(ref _sellingArticleIsKickbackable, value, nameof(SellingArticleIsKickbackable));
            }
        }

        [StorableProperty]
        public bool CrewArticleIsKickbackable
        {
            get
            {
                return _crewArticleIsKickbackable;
            }
            set
            {
                SetPropertyField(ref _crewArticleIsKickbackable, value, nameof(CrewArticleIsKickbackable));
            }
        }

        [StorableProperty]
        public bool TransportArticleIsKickbackable
        {
            get
            {
                return _transportArticleIsKickbackable;
            }
            set
            {
                SetPropertyField(ref _transportArticleIsKickbackable, value, nameof(TransportArticleIsKickbackable));
            }
        }

        [StorableProperty]
        public bool ConsumableArticleIsKickbackable
        {
            get
            {
                return _consumableArticleIsKickbackable;
            }
            set
            {
                SetPropertyField(ref _consumableArticleIsKickbackable, value, nameof(ConsumableArticleIsKickbackable));
            }
        }

        [StorableProperty]
        public bool StocklessArticleIsKickbackable
        {
            get
            {
                return _stocklessArticleIsKickbackable;
            }
            set
            {
                SetPropertyField(ref _stocklessArticleIsKickbackable, value, nameof(StocklessArticleIsKickbackable));
            }
        }

        /// <summary>
        /// The margin setters accept any decimal, including negatives, because no range is checked
        /// before SetPropertyField.
        /// </summary>
        [StorableProperty]
        public decimal UndefinedArticleKickbackMarge
        {
            get
            {
                return _undefinedArticleKickbackMarge;
            }
            set
            {
                SetPropertyField(ref _undefinedArticleKickbackMarge, value, nameof(UndefinedArticleKickbackMarge));
            }
        }

        [StorableProperty]
        public decimal RentalArticleKickbackMarge
        {
            get
            {
                return _rentalArticleKickbackMarge;
            }
            set
            {
                SetPropertyField(ref _rentalArticleKickbackMarge, value, nameof(RentalArticleKickbackMarge));
            }
        }

        [StorableProperty]
        public decimal SellingArticleKickbackMarge
        {
            get
            {
                return _sellingArticleKickbackMarge;
            }
            set
            {
                SetPropertyField(ref _sellingArticleKickbackMarge, value, nameof(SellingArticleKickbackMarge));
            }
        }

        [StorableProperty]
        public decimal CrewArticleKickbackMarge
        {
            get
            {
                return _crewArticleKickbackMarge;
            }
            set
            {
                SetPropertyField(ref _crewArticleKickbackMarge, value, nameof(CrewArticleKickbackMarge));
            }
        }

        [StorableProperty]
        public decimal TransportArticleKickbackMarge
        {
            get
            {
                return _transportArticleKickbackMarge;
            }
            set
            {
                SetPropertyField(ref _transportArticleKickbackMarge, value, nameof(TransportArticleKickbackMarge));
            }
        }

        [StorableProperty]
        public decimal ConsumableArticleKickbackMarge
        {
            get
            {
                return _consumableArticleKickbackMarge;
            }
            set
            {
                SetPropertyField(ref _consumableArticleKickbackMarge, value, nameof(ConsumableArticleKickbackMarge));
            }
        }

        [StorableProperty]
        public decimal StocklessArticleKickbackMarge
        {
            get
            {
                return _stocklessArticleKickbackMarge;
            }
            set
            {
                SetPropertyField(ref _stocklessArticleKickbackMarge, value, nameof(StocklessArticleKickbackMarge));
            }
        }

        /// <summary>
        /// This setter wraps its arguments onto a second line, but it behaves exactly like the
        /// single-line setters above.
        /// </summary>
        [StorableProperty]
        public bool UndefinedArticleKickbackBaseIsTurnover
        {
            get
            {
                return _undefinedArticleKickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _undefinedArticleKickbackBaseIsTurnover, value,
                    nameof(UndefinedArticleKickbackBaseIsTurnover));
            }
        }

        [StorableProperty]
        public bool RentalArticleKickbackBaseIsTurnover
        {
            get
            {
                return _rentalArticleKickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _rentalArticleKickbackBaseIsTurnover, value,
                    nameof(RentalArticleKickbackBaseIsTurnover));
            }
        }

        [StorableProperty]
        public bool SellingArticleKickbackBaseIsTurnover
        {
            get
            {
                return _sellingArticleKickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _sellingArticleKickbackBaseIsTurnover, value,
                    nameof(SellingArticleKickbackBaseIsTurnover));
            }
        }

        [StorableProperty]
        public bool CrewArticleKickbackBaseIsTurnover
        {
            get
            {
                return _crewArticleKickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _crewArticleKickbackBaseIsTurnover, value,
                    nameof(CrewArticleKickbackBaseIsTurnover));
            }
        }

        [StorableProperty]
        public bool TransportArticleKickbackBaseIsTurnover
        {
            get
            {
                return _transportArticleKickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _transportArticleKickbackBaseIsTurnover, value,
                    nameof(TransportArticleKickbackBaseIsTurnover));
            }
        }

        [StorableProperty]
        public bool ConsumableArticleKickbackBaseIsTurnover
        {
            get
            {
                return _consumableArticleKickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _consumableArticleKickbackBaseIsTurnover, value,
                    nameof(ConsumableArticleKickbackBaseIsTurnover));
            }
        }

        [StorableProperty]
        public bool StocklessArticleKickbackBaseIsTurnover
        {
            get
            {
                return _stocklessArticleKickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _stocklessArticleKickbackBaseIsTurnover, value,
                    nameof(StocklessArticleKickbackBaseIsTurnover));
            }
        }

        /// <summary>
        /// ColumnOverrideName gives the stored column name explicitly, so renaming the property
        /// does not change the column it maps to.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "LoadingType")]
        public LoadingType LoadingType
        {
            get
            {
                return _loadingType;
            }

            set
            {
                SetPropertyField(ref _loadingType, value, nameof(LoadingType));
            }
        }

        [StorableProperty]
        public DateTime? LoadingDateTime
        {
            get
            {
                return _loadingDateTime;
            }

            set
            {
                SetPropertyField(ref _loadingDateTime, value, nameof(LoadingDateTime));
            }
        }

        /// <summary>
        /// This holds the reference key for DefaultClient. Setting it directly does not change the
        /// DefaultClient object.
        /// </summary>
        [StorableProperty]
        public string DefaultClientHashcode
        {
            get { return _defaultClientHashcode; }
            set { SetPropertyField(ref _defaultClientHashcode, value, nameof(DefaultClientHashcode)); }
        }

        /// <summary>
        /// Setting DefaultClient also updates DefaultClientHashcode, so the object and its key stay
        /// in step when the object is assigned.
        /// </summary>
        [StorableProperty]
        public Client DefaultClient
        {
            get { return _defaultClient; }
            set
            {
                SetPropertyField(ref _defaultClient, value, nameof(DefaultClient));
                // This reads the backing field after SetPropertyField has run, so the key follows
                // whatever the field now holds. Assigning null gives a null key through the ?.
                // operator.
                DefaultClientHashcode = _defaultClient?.Hashcode;
            }
        }

        /// <summary>
        /// This holds LegalForm's key and is kept in step only when LegalForm itself is assigned.
        /// </summary>
        [StorableProperty]
        public string LegalFormHashcode
        {
            get
            {
                return _legalFormHashcode;
            }
            set
            {
                SetPropertyField(ref _legalFormHashcode, value, nameof(LegalFormHashcode));
            }
        }

        [StorableProperty]
        public LegalForm LegalForm
        {
            get
            {
                return _legalForm;
            }
            set
            {
                SetPropertyField(ref _legalForm, value, nameof(LegalForm));
                // The key comes from the incoming value, not the field, and null clears it.
                // Example: assigning a LegalForm whose Hashcode is "x" sets LegalFormHashcode to
                // "x", and assigning null sets it to null.
                LegalFormHashcode = value != null ? value.Hashcode : null;
            }
        }

        [StorableProperty]
        public string DepartmentHashcode
        {
            get
            {
                return _departmentHashcode;
            }
            set
            {
                SetPropertyField(ref _departmentHashcode, value, nameof(DepartmentHashcode));
            }
        }

        [StorableProperty]
        public Department Department
        {
            get
            {
                return _department;
            }
            set
            {
                SetPropertyField(ref _department, value, nameof(Department));
                // This mirrors Department's key the same way as LegalForm, with null giving a null
                // DepartmentHashcode.
                DepartmentHashcode = value != null ? value.Hashcode : null;
            }
        }

        /// <summary>
        /// IsArchived and DateArchived are separate stored values, and neither setter changes the
        /// other.
        /// </summary>
        [StorableProperty]
        public bool IsArchived
        {
            get { return _isArchived; }
            set { SetPropertyField(ref _isArchived, value, nameof(IsArchived)); }
        }

        [StorableProperty]
        public DateTime? DateArchived
        {
            get { return _dateArchived; }
            set { SetPropertyField(ref _dateArchived, value, nameof(DateArchived)); }
        }

        /// <summary>
        /// This list goes through SetPropertyField like the stored properties but has no
        /// StorableProperty attribute.
        /// </summary>
        public IList<PersonRequiredDocumentDefinitionGroup> PersonRequiredDocumentDefinitionGroups
        {
            get { return _personRequiredDocumentDefinitionGroups; }
            set { SetPropertyField(ref _personRequiredDocumentDefinitionGroups, value, nameof(PersonRequiredDocumentDefinitionGroups)); }
        }


        #endregion

        #region Change management
        /// <summary>
        /// Details and Popup are free-text stored strings with no length or format checks here.
        /// </summary>
        [StorableProperty()]
        public string Details
        {
            get { return _details; }
            set { SetPropertyField(ref _details, value, nameof(Details)); }
        }

        [StorableProperty()]
        public string Popup
        {
            get { return _popup; }
            set { SetPropertyField(ref _popup, value, nameof(Popup)); }
        }
        #endregion

        #region Base class overrides

        /// <summary>
        /// The new keyword hides the base Created member so it can carry the column name
        /// DateCreated. Both the getter and setter forward to base, so both names read and write
        /// one value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        /// <summary>
        /// This hides base Changed only to map it to the DateChanged column, and the value itself
        /// still lives in the base class.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        /// <summary>
        /// This maps the base IsDeleted value to a column named Deleted, and reads and writes go
        /// straight to the base property.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        #endregion

        #region Not stored properties

        /// <summary>
        /// This is static, so every Person shares it. LoadPropertyValues hands it to each
        /// PropertyValue it creates and to the row reader.
        /// </summary>
        public static Configuration Configuration { get; set; }
        /// <summary>
        /// The first name gets a trailing space whenever it is present. Example: "Ann" and "Lee"
        /// give "Ann Lee", while "Ann" with no last name gives "Ann " with the space kept.
        /// </summary>
        public string FirstnameLastname
        {
            get
            {
                StringBuilder nameBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(this.Firstname))
                {
                    nameBuilder.Append(this.Firstname + " ");
                }
                if (!string.IsNullOrEmpty(this.Lastname))
                {
                    nameBuilder.Append(this.Lastname);
                }
                return nameBuilder.ToString();
            }
        }

        /// <summary>
        /// A single space is added only when both Company and the name part are non-empty. Example:
        /// Company "Acme" with no names gives "Acme", and with "Ann" and "Lee" gives "Acme Ann
        /// Lee".
        /// </summary>
        public string CompanyFirstnameLastname
        {
            get
            {
                StringBuilder nameBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(this.Company))
                {
                    nameBuilder.Append(this.Company);
                }
                if (!string.IsNullOrEmpty(this.FirstnameLastname))
                {
                    if (nameBuilder.Length > 0)
                    {
                        nameBuilder.Append(" ");
                    }
                    nameBuilder.Append(this.FirstnameLastname);
                }
                return nameBuilder.ToString();
            }
        }

        /// <summary>
        /// This builds a multi-line block, one part per line joined by Environment.NewLine. Unlike
        /// the single-line names above, it uses IsNullOrWhiteSpace, so parts made only of spaces
        /// are dropped.
        /// </summary>
        public string CompanyName2FirstnameLastnameStreetZipcodeCity
        {
            get
            {
                var nameBuilder = new List<string>();
                if (!string.IsNullOrWhiteSpace(this.Company))
                {
                    nameBuilder.Add(this.Company);
                }
                if (!string.IsNullOrWhiteSpace(Name2))
                {
                    nameBuilder.Add(Name2);
                }
                if (!string.IsNullOrWhiteSpace(this.FirstnameLastname))
                {
                    nameBuilder.Add(this.FirstnameLastname);
                }

                if (!string.IsNullOrWhiteSpace(this.Street))
                {
                    nameBuilder.Add(this.Street);
                }
                
                // Concatenating a null string in C# yields an empty string, so Trim removes the
                // space left by a missing part. Example: Zipcode "12345" and City null give "12345
                // ", trimmed to "12345", while both null give " ", trimmed to "" and then skipped.
                var cityPart = (this.Zipcode + " " + this.City).Trim();
                if (!string.IsNullOrWhiteSpace(cityPart))
                {
                    nameBuilder.Add(cityPart);
                }
                return string.Join(Environment.NewLine, nameBuilder);
            }
        }

        /// <summary>
        /// This is the same address block escaped for RTF output by ExportFileController. The line
        /// breaks come from the unescaped property.
        /// </summary>
        public string FormattedCompanyName2FirstnameLastnameStreetZipcodeCity
        {
            get
            {
                return ExportFileController.GetRtfUnicodeEscapedString(this.CompanyName2FirstnameLastnameStreetZipcodeCity, true);
            }
        }

        /// <summary>
        /// This is the reverse of FirstnameLastname: the last name gets the trailing space when
        /// present, so "Lee" with no first name gives "Lee ".
        /// </summary>
        public string LastnameFirstname
        {
            get
            {
                StringBuilder nameBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(this.Lastname))
                {
                    nameBuilder.Append(this.Lastname + " ");
                }
                if (!string.IsNullOrEmpty(this.Firstname))
                {
                    nameBuilder.Append(this.Firstname);
                }
                return nameBuilder.ToString();
            }
        }
        /// <summary>
        /// Name pairs Company with LastnameFirstname, not FirstnameLastname. Example: "Acme", "Ann"
        /// and "Lee" give "Acme Lee Ann".
        /// </summary>
        public string Name
        {
            get
            {
                StringBuilder nameBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(this.Company))
                {
                    nameBuilder.Append(this.Company);
                }
                if (!string.IsNullOrEmpty(this.LastnameFirstname))
                {
                    if (nameBuilder.Length > 0)
                    {
                        nameBuilder.Append(" ");
                    }
                    nameBuilder.Append(this.LastnameFirstname);
                }
                return nameBuilder.ToString();
            }
        }
        /// <summary>
        /// The result is empty unless the first name has at least two characters and the last name
        /// at least one, which keeps the index reads in range. Example: "Ann" and "Lee" give "AnL",
        /// while "A" and "Lee" give "".
        /// </summary>
        public string NameShortcut
        {
            get
            {
                var nameShortcut = "";
                if (!string.IsNullOrEmpty(this.Firstname) && !string.IsNullOrEmpty(this.Lastname)
                    && this.Firstname.Length >= 2 && this.Lastname.Length >= 1)
                {
                    nameShortcut = this.Firstname[0].ToString()
                        + this.Firstname[1].ToString()
                        + this.Lastname[0].ToString();
                }
                return nameShortcut;
            }
        }
        public string Address
        {
            get
            {
                // String.Format writes a null argument as an empty string, so missing parts leave
                // bare separators. Example: only City "Berlin" set gives ", Berlin, ".
                return String.Format("{0}, {1}, {2}", Street, City, Country);
            }
        }

        public List<PersonContactRelation> PersonContactRelations { get; set; }
        public List<PersonContactRelation> RemovedPersonContactRelations { get; set; }

        public List<PersonWarehouse> PersonWarehouses { get; set; }

        [StorableProperty()]
        public string AddressParentHashcode
        {
            get
            {
                return _AddressParentHashcode;
            }
            set
            {
                SetPropertyField(ref _AddressParentHashcode, value, nameof(AddressParentHashcode));
            }
        }

        public List<PersonAddressRelation> PersonAddressRelations { get; set; }
        public List<PersonAddressRelation> RemovedPersonAddressRelations { get; set; }

        public List<PersonDefaultAddress> PersonDefaultAddresses { get; set; }
        public List<PersonDefaultAddress> RemovedPersonDefaultAddresses { get; set; }

        public List<Notice> Notices { get; set; }
        public List<Notice> RemovedNotices { get; set; }
        public List<Image> Images { get; set; }
        public List<Image> RemovedImages { get; set; }

        /// <summary>
        /// Documents load lazily on the first get while _loadDocumentsWhenNeeded is true.
        /// </summary>
        public List<Document> Documents
        {
            get
            {
                // The flag is cleared before LoadDocuments runs, so a get made during the load
                // does not start a second load. Because the flag is already false, a load that
                // throws is not tried again on the next get.
                if (this._loadDocumentsWhenNeeded == true) { this._loadDocumentsWhenNeeded = false; LoadDocuments(); };
                return this._documents;
            }
            set
            {
                // Assigning a list turns off the pending lazy load, so a later get returns the
                // assigned list instead of replacing it with loaded documents.
                this._documents = value;
                this._loadDocumentsWhenNeeded = false;
            }
        }
        public List<PersonVehicle> SupplierVehicles { get; set; }

        /// <summary>
        /// New instances start with AlternateAddressType.NONE and IsNewAddressEntry false unless an
        /// initializer or caller sets them.
        /// </summary>
        public AlternateAddressType AlternateAddressType { get; set; } = AlternateAddressType.NONE;
        public bool IsNewAddressEntry { get; set; } = false;

        [StorableProperty(ColumnOverrideName = "TruckApproachType")]
        public TruckApproachType TruckApproachType
        {
            get { return _truckApproachType; }

            set { SetPropertyField(ref _truckApproachType, value, nameof(TruckApproachType)); }
        }

        /// <summary>
        /// This gives the translated display name for grid columns, or null when TruckApproachType
        /// is null, through ?..
        /// </summary>
        public string TruckApproachTypeColumn
        {
            get
            {
                return TruckApproachType?.DisplayNameTranslated;
            }
        }

        [StorableProperty]
        public string DeliveryInformation
        {
            get { return _deliveryInformation; }
            set { SetPropertyField(ref _deliveryInformation, value, nameof(DeliveryInformation)); }
        }
        /// <summary>
        /// This returns DeliveryInformation escaped for RTF through the same ExportFileController
        /// helper used for the address block.
        /// </summary>
        public string FormattedDeliveryInformation
        {
            get
            {
                return ExportFileController.GetRtfUnicodeEscapedString(this.DeliveryInformation, true);
            }
        }

        [StorableProperty(ColumnOverrideName = "CustomerType")]
        public CustomerType CustomerType
        {
            get { return _customerType; }

            set { SetPropertyField(ref _customerType, value, nameof(CustomerType)); }
        }

        /// <summary>
        /// This is null when no CustomerType is set, because of the null-conditional access.
        /// </summary>
        public string CustomerTypeColumn
        {
            get
            {
                return CustomerType?.DisplayNameTranslated;
            }
        }

        [StorableProperty]
        public bool ForkLifterAvailable
        {
            get { return _forkLifterAvailable; }
            set { SetPropertyField(ref _forkLifterAvailable, value, nameof(ForkLifterAvailable)); }
        }

        /// <summary>
        /// The Column properties for bools turn the stored flag into translated display text
        /// through GetTranslatedBool.
        /// </summary>
        public string ForkLifterAvailableColumn
        {
            get
            {
                return ForkLifterAvailable.GetTranslatedBool();
            }
        }

        [StorableProperty]
        public bool PaysRelease
        {
            get { return _paysRelease; }
            set { SetPropertyField(ref _paysRelease, value, nameof(PaysRelease)); }
        }

        public string PaysReleaseColumn
        {
            get
            {
                return PaysRelease.GetTranslatedBool();
            }
        }

        [StorableProperty]
        public bool MonthlyInvoice
        {
            get { return _monthlyInvoice; }
            set { SetPropertyField(ref _monthlyInvoice, value, nameof(MonthlyInvoice)); }
        }

        public string MonthlyInvoiceColumn
        {
            get
            {
                return MonthlyInvoice.GetTranslatedBool();
            }
        }

        [StorableProperty]
        public string Directions
        {
            get { return _directions; }
            set { SetPropertyField(ref _directions, value, nameof(Directions)); }
        }
        

        /// <summary>
        /// This is not stored. Null stays distinct from false for callers that need a third state.
        /// </summary>
        public bool? IsReturnAddress { get; set; }

        /// <summary>
        /// The result is "1" by default and "3" when InvoiceEmail contains an "@". A null
        /// InvoiceEmail makes ?. yield null, which ?? turns into false, so the result is "1".
        /// </summary>
        public string OutputTarget
        {
            get
            {
                var outputTarget = "1";
                if (InvoiceEmail?.Contains("@") ?? false)
                {
                    outputTarget = "3";
                }
                return outputTarget;
            }
        }

        public List<Document> RemovedDocuments { get; set; }

        public List<PropertyValue> PropertyValues { get; set; }

        /// <summary>
        /// The first PropertyValue whose PropertyHashcode matches is used. If PropertyValues is
        /// null, has no match, or the match has a null Value, the getter falls back to the default
        /// value for the property's type from DataCollection.CurrentInstance, or to null when there
        /// is no current instance or no property is found.
        /// </summary>
        public object this[string hashcode]
        {
            get
            {
                return this.PropertyValues?.FirstOrDefault(pv => pv.PropertyHashcode == hashcode)?.Value
                    ?? (DataCollection.CurrentInstance?.Properties[hashcode] is { } property ? PropertyType.GetDefaultValue(property.PropertyType) : null);
            }

            set
            { }
        }

        /// <summary>
        /// This replaces the whole PropertyValues list with the stored values for this owner's
        /// Hashcode. The list must already exist, because Clear is called on it first.
        /// </summary>
        public void LoadPropertyValues()
        {
            try
            {
                this.PropertyValues.Clear();

                _client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_DEFINITION", delegate (System.Data.IDbCommand command)
                {
                    // The owner parameter is this Person's Hashcode, so only this person's values
                    // are read back.
                    command.Parameters.Add(_client.CreateParameter("@ownerHashcode", Hashcode));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // New values are marked IsLoaded and IsStored, so
                            // BulkSavePropertyValues sends them down the update path, not the
                            // insert path.
                            var propertyValue = new PropertyValue(Configuration, _client) { IsLoaded = true, IsStored = true };
                            // This calls the row mapper on PropertyValueHolder, not the static
                            // method defined further down in this class.
                            PropertyValueHolder.DefinitionReadDataReader(Configuration, _client, propertyValue, reader);
                            this.PropertyValues.Add(propertyValue);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // The exception is logged against this person and then rethrown with throw;, which
                // keeps the original stack trace for the caller.
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// This maps one reader row onto propertyValue. Property lookup needs
        /// DataCollection.CurrentInstance, and without it Property stays unresolved and Value is
        /// not set.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, PropertyValue propertyValue, System.Data.IDataReader reader)
        {
            propertyValue.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            propertyValue.OwnerHashcode = ReaderConversion.ToString(reader, "OwnerHashcode");
            propertyValue.OwnerType = IxriNo.DataWarehouse.Models.Enum.OwnerType.GetType(ReaderConversion.ToInt32(reader, "OwnerType"));
            propertyValue.PropertyHashcode = ReaderConversion.ToString(reader, "PropertyHashcode");

            if (DataCollection.CurrentInstance != null)
            {
                propertyValue.Property = DataCollection.CurrentInstance.GetProperty(propertyValue.PropertyHashcode);
            }

            // All three value columns are read every time, and the property's PropertyType decides
            // which of them GetObjectValueFromDatabaseValues turns into Value.
            var valueInteger = ReaderConversion.ToInt32(reader, "ValueInteger");
            var valueDecimal = ReaderConversion.ToDecimal(reader, "ValueDecimal");
            var valueText = ReaderConversion.ToString(reader, "ValueText");
            if (propertyValue.Property != null)
            {
                propertyValue.Value = PropertyValue.GetObjectValueFromDatabaseValues(propertyValue.Property.PropertyType, valueInteger, valueDecimal, valueText);
                // ValueChanged is cleared after Value is assigned, so a freshly read value is not
                // picked up by the ValueChanged filter in BulkSavePropertyValues.
                propertyValue.ValueChanged = false;
            }

            // Audit fields are read even when Property could not be resolved, so they are filled
            // even if Value is not.
            propertyValue.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            propertyValue.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            propertyValue.Created = ReaderConversion.ToDateTime(reader, "Created");
            propertyValue.Changed = ReaderConversion.ToDateTime(reader, "Changed");
        }

        /// <summary>
        /// This instance overload saves this person's PropertyValues using the same _client that
        /// LoadPropertyValues reads with.
        /// </summary>
        public void BulkSavePropertyValues()
        {
            BulkSavePropertyValues(_client, this.PropertyValues);
        }

        /// <summary>
        /// Only values with ValueChanged set are saved. Each chunk's SQL is built into one string
        /// and run as a single command on its own connection. Example: if CHUNK_SIZE were 100 and
        /// 250 values were changed, three commands would run, with 100, 100 and 50 values.
        /// </summary>
        public static void BulkSavePropertyValues(Database client, List<PropertyValue> propertyValues)
        {
            try
            {
                var treesToStore = new List<PropertyValue>();

                // An empty or all-unchanged list leaves treesToStore empty, so the loop never runs
                // and no connection is opened.
                treesToStore.AddRange(propertyValues.Where(pv => pv.ValueChanged));

                while (treesToStore.Any())
                {
                    // The remainder is taken from the same snapshot before the chunk, and the loop
                    // ends once Skip returns an empty list.
                    var nextPage = treesToStore.Skip(CHUNK_SIZE).ToList();

                    var chunk = treesToStore.Take(CHUNK_SIZE).ToList();

                    var queryBuilder = new StringBuilder();
                    var updatedTrees = new List<PropertyValue>();
                    var storedTrees = new List<PropertyValue>();

                    foreach (var tree in chunk)
                    {
                        // A value that is stored but has HasChanged false matches neither branch.
                        // Nothing is written for it and its ValueChanged stays set, so later bulk
                        // saves select it again.
                        if (tree.IsStored && tree.HasChanged)
                        {
                            PrepareUpdateDefinition(queryBuilder, tree);

                            // The flags are cleared only after the command has run.
                            updatedTrees.Add(tree);
                        }
                        else if (!tree.IsStored)
                        {
                            PrepareStoreDefinition(queryBuilder, tree);
                            // The value is marked stored once its insert has run, so the next
                            // bulk save for it takes the update path instead of inserting again.
                            storedTrees.Add(tree);
                        }


                    }

                    var query = queryBuilder.ToString();

                    // When nothing was appended for a chunk, no connection or command is created
                    // for it.
                    if (!String.IsNullOrEmpty(query))
                    {
                        // Both using blocks dispose the command and connection after each chunk,
                        // even when ExecuteNonQuery throws.
                        using (var connection = client.CreateOpenConnection())
                        using (var command = client.CreateCommand(query, connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    // Flags are cleared only after the chunk's command returns. If it throws, the
                    // catch rethrows before this point, so this chunk and all later ones keep
                    // their flags, while earlier chunks stay cleared.
                    foreach (var tree in updatedTrees)
                    {
                        tree.HasChanged = false;
                        tree.ValueChanged = false;
                    }
                    foreach (var tree in storedTrees)
                    {
                        tree.IsStored = true;
                        tree.ValueChanged = false;
                    }

                    // The loop moves on to the remainder computed before this chunk was processed.
                    treesToStore = nextPage;
                }
            }
            catch (Exception e)
            {
                // This method is static and has no owning instance, so the exception is logged
                // with null before being rethrown.
                e.Log(null);
                throw;
            }
        }
        #endregion
    }
}
