using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Represents a client within the system, containing details such as company information,
    /// address, contact details, and network path settings. Implements <see cref="INetworkPathSettings"/>
    /// to provide functionality related to network path configurations.
    /// </summary>
    /// <remarks>
    /// The <c>Client</c> class is a storable entity that maps directly to the <c>clients</c> table in the database.
    /// It includes properties for managing client-specific details, such as company location, contact information,
    /// and network paths used for various processes within the system.
    /// </remarks>
    [StorableClass(TableName = "clients")]
    public class Client : StorableBase, INetworkPathSettings, IComparable
    {
        /// <summary>
        /// Client is a storable record in the clients table. Every persisted value has a backing
        /// field here and a StorableProperty wrapper below. The Document fields are the exception:
        /// they have no attribute, so only their hashcodes reach the table.
        /// </summary>
        private string _company;

        /// <summary>
        /// Represents an extended name or alternative identifier for a person, typically used for
        /// second names or additional names.
        /// </summary>
        private string _name2;

        /// <summary>
        /// Represents the street portion of an address, which is part of the physical mailing address of a person or entity.
        /// </summary>
        private string _street;

        /// <summary>
        /// Represents the zip or postal code of an address. This code is typically used as part of
        /// the full address to identify the geographical location for mail or delivery purposes.
        /// </summary>
        private string _zipCode;

        /// <summary>
        /// Represents the city component of an address.
        /// </summary>
        /// <remarks>
        /// This field typically stores the name of the city where the address is located.
        /// </remarks>
        private string _city;

        /// <summary>
        /// Represents the country associated with an address.
        /// </summary>
        private Models.Enum.Country _country;

        /// <summary>
        /// Represents additional information or details associated with the address, such as
        /// apartment, suite, floor, or other miscellaneous address details.
        /// </summary>
        private string _addressAddition;

        /// <summary>
        /// Represents the second level of address additions, which can be used to store additional address details,
        /// such as suite or secondary unit information.
        /// </summary>
        private string _addressAddition2;

        /// <summary>
        /// Represents additional address information in the third tier for storing extra details
        /// related to address entries. Typically used for specifying floor, apartment, or suite
        /// numbers that provide further clarity or precision in addressing.
        /// </summary>
        private string _addressAddition3;

        /// <summary>
        /// Represents the primary telephone number associated with an entity.
        /// </summary>
        private string _tel;

        /// <summary>
        /// Represents an alternative or secondary telephone contact number.
        /// </summary>
        private string _tel2;

        /// <summary>
        /// Represents the mobile phone number associated with an entity.
        /// </summary>
        private string _mobile;

        /// <summary>
        /// Represents the fax number associated with an entity, typically used to store
        /// a numerical value corresponding to the fax contact information.
        /// </summary>
        private string _fax;

        /// <summary>
        /// Represents the email address associated with an entity or object.
        /// </summary>
        /// <remarks>
        /// This property is used to store and retrieve the email information for a specified context.
        /// Stored values are marked as storable and can be automatically handled by storage mechanisms
        /// that utilize <see cref="StorableProperty"/> attributes.
        /// </remarks>
        private string _email;

        /// <summary>
        /// Represents the web address or URL associated with an entity.
        /// </summary>
        /// <remarks>
        /// This property is typically used to store the web address as a string, marked for storage persistence
        /// through its association with the <see cref="StorableProperty"/> attribute. It is useful for managing
        /// the URL of websites linked to instances of this class.
        /// </remarks>
        private string _webAddress;

        /// <summary>
        /// Represents the founding date of an entity, which provides historical context
        /// about the initial establishment or formation of the associated object.
        /// </summary>
        private Nullable<DateTime> _founding;

        /// <summary>
        /// Represents the Managing Director of a company.
        /// </summary>
        /// <remarks>
        /// The ManagingDirector is a key executive responsible for operational
        /// and strategic decisions within the organization. This property
        /// allows storage of the Managing Director's name as a string.
        /// </remarks>
        private string _managingDirector;

        /// <summary>
        /// Represents the Value-Added Tax (VAT) identification number of an entity.
        /// </summary>
        private string _vat;

        /// <summary>
        /// Represents the tax identification number associated with an entity.
        /// </summary>
        private string _taxNumber;

        /// <summary>
        /// Represents the tax office or authority where the entity is registered for tax purposes.
        /// </summary>
        private string _taxOffice;

        /// <summary>
        /// Represents the legal registration details or associated extract for a business or entity.
        /// </summary>
        private string _registerExtract;

        /// <summary>
        /// Represents the hashcode of the VAT document associated with this client.
        /// </summary>
        private string _vatDocumentHashcode;

        /// <summary>
        /// Represents a supplier within the system. This variable holds the reference to the specific supplier instance.
        /// </summary>
        private Supplier _supplier;

        /// <summary>
        /// Represents a customer instance associated with the client.
        /// </summary>
        private Customer _customer;

        /// <summary>
        /// Stores a unique identifier hashcode for the extract document associated with the register process.
        /// </summary>
        private string _registerExtractDocumentHashcode;

        /// <summary>
        /// Represents a document used for VAT (Value Added Tax) purposes. The document contains legal or tax-related information.
        /// </summary>
        private Document _vatDocument;

        /// <summary>
        /// Represents a document associated with the client's business or financial registration.
        /// </summary>
        private Document _registerExtractDocument;

        /// <summary>
        /// Represents the SEPA (Single Euro Payments Area) Identifier of the bank associated with the client.
        /// </summary>
        private string _bankSEPAIdentifier;

        /// <summary>
        /// Represents the name of the bank associated with the client.
        /// </summary>
        private string _bankName;

        /// <summary>
        /// Represents the International Bank Account Number (IBAN) associated with the client.
        /// </summary>
        /// <remarks>
        /// The IBAN is a standardized international format used for identifying bank accounts across borders.
        /// It is crucial for processing international banking transactions.
        /// </remarks>
        private string _bankIBAN;

        /// <summary>
        /// Represents the Bank Identifier Code (BIC/SWIFT) used to identify a specific bank and branch in international financial transactions.
        /// </summary>
        private string _bankBIC;

        /// <summary>
        /// Represents the default valuation date for financial transactions associated with the client.
        /// Defines the specific day of the month considered relative to the transaction, beginning, middle, or end of the month.
        /// </summary>
        private SpecialDateRelativeDayOfMonth _defaultValuta;

        /// <summary>
        /// Indicates whether the client prefers to overwrite the general network path settings.
        /// When set to true, the client-specific network paths will override the default network paths.
        /// </summary>
        private bool _overwriteGeneralNetworkPathSettings;

        /// <summary>
        /// Specifies whether the system should automatically create necessary directories when required.
        /// If set to true, directories will be created automatically for the client's operation processes,
        /// ensuring seamless handling of files and paths during tasks.
        /// </summary>
        private bool _enableAutomaticDirectoryCreation;

        /// <summary>
        /// Defines the default local directory path for client-specific process projects.
        /// </summary>
        /// <remarks>
        /// Provides the base directory where all process project files are stored or retrieved,
        /// unless an alternative path is explicitly specified.
        /// </remarks>
        private string _defaultNetworkPathProcessProject;

        /// <summary>
        /// Specifies whether processes related to client-specific projects should enable relative paths from the default network path.
        /// </summary>
        /// <remarks>
        /// When set to <c>true</c>, file and directory paths for client projects are resolved relative
        /// to the client's <c>DefaultNetworkPathProcessProject</c> setting.
        /// This ensures that operations refer to predefined base paths consistently,
        /// regardless of machine or environment configuration.
        /// When <c>false</c>, paths are handled using absolute paths directly specified in the relevant settings.
        /// </remarks>
        private bool _enableRelativeToProcessProjectPath;

        /// <summary>
        /// Specifies the default local network path for process rental operations.
        /// </summary>
        /// <remarks>
        /// This path is used as the base directory for all file and data access related to process rentals.
        /// </remarks>
        private string _defaultNetworkPathProcessRental;

        /// <summary>
        /// Represents the default local network path used for storing and processing manufacturing-related tasks.
        /// </summary>
        private string _defaultNetworkPathProcessManufacturing;

        /// <summary>
        /// Specifies the default network path (mapped network drive or network folder) used for process installation files and resources.
        /// </summary>
        /// <remarks>
        /// This path points to the network folder where installation-related files and data are stored by default.
        /// </remarks>
        private string _defaultNetworkPathProcessInstallation;

        /// <summary>
        /// Represents the default local network path used for storing and processing selling operations.
        /// </summary>
        private string _defaultNetworkPathProcessSelling;

        /// <summary>
        /// Represents the default network path for storing process purchase-related documents or resources.
        /// </summary>
        private string _defaultNetworkPathProcessPurchase;

        /// <summary>
        /// Specifies the default network path for process charter operations.
        /// </summary>
        /// <remarks>
        /// This network path is used as the standard directory for accessing or storing process charters related to the client's processes.
        /// </remarks>
        private string _defaultNetworkPathProcessCharter;

        /// <summary>
        /// Specifies the default network path where service-related process files or documents are stored or retrieved.
        /// This path is used in conjunction with service processes managed by the client's network path settings.
        /// </summary>
        private string _defaultNetworkPathProcessService;

        /// <summary>
        /// Specifies the default network path used for processing or uploading cancelled invoices.
        /// </summary>
        private string _defaultNetworkPathProcessCancelledInvoice;

        /// <summary>
        /// Specifies the default relative network path for the rental process.
        /// Used when determining storage or file locations related to the process rentals.
        /// </summary>
        private string _defaultNetworkRelativePathProcessRental;

        /// <summary>
        /// Specifies the default relative network path for process manufacturing operations.
        /// This path is used in conjunction with project-related processes to determine location
        /// within the network when dealing with process manufacturing project files.
        /// </summary>
        private string _defaultNetworkRelativePathProcessManufacturing;

        /// <summary>
        /// Specifies the default relative network path used for handling tasks related to process installation.
        /// This path is appended to the general default process network path to facilitate relative path navigation.
        /// </summary>
        private string _defaultNetworkRelativePathProcessInstallation;

        /// <summary>
        /// Represents the relative network path used for handling process selling operations
        /// in the client-specific network settings. This path ensures that processes
        /// related to selling utilize a designated relative network location within the
        /// client's storage framework.
        /// </summary>
        private string _defaultNetworkRelativePathProcessSelling;

        /// <summary>
        /// Represents the default relative network path for the process purchase function.
        /// This value is used to define the relative path associated with client-specific
        /// network and process settings concerning purchases.
        /// </summary>
        private string _defaultNetworkRelativePathProcessPurchase;

        /// <summary>
        /// Specifies the default relative network path for the "Process Charter" module, used in conjunction with network settings.
        /// This path is applied when network path settings are configured to use relative mode, ensuring consistent directory structures.
        /// </summary>
        private string _defaultNetworkRelativePathProcessCharter;

        /// <summary>
        /// Represents the default relative network path for the "Service" process.
        /// This variable stores the relative path used in network configuration for services,
        /// providing flexibility in how network locations are defined and accessed.
        /// </summary>
        private string _defaultNetworkRelativePathProcessService;

        /// <summary>
        /// Represents the default relative network path for cancelled invoices.
        /// </summary>
        private string _defaultNetworkRelativePathProcessCancelledInvoice;

        /// <summary>
        /// Represents the default network path for customer-related data or documents.
        /// </summary>
        private string _defaultNetworkPathCustomer;

        /// <summary>
        /// Represents the default network path for supplier-related data or documents.
        /// This path is used to store and retrieve supplier-specific files for process management.
        /// </summary>
        private string _defaultNetworkPathSupplier;

        /// <summary>
        /// Represents the default network path for a crew within the system.
        /// This path is used to specify the default location where crew-related data files
        /// are stored and accessed within the network environment.
        /// </summary>
        private string _defaultNetworkPathCrew;

        /// <summary>
        /// Represents the default network path for storing user-specific files or configurations within a given client context.
        /// This field is used to define the location where user-related data or network settings for the user are stored or accessed.
        /// </summary>
        private string _defaultNetworkPathUser;

        /// <summary>
        /// Represents the default local path for storing rental articles in the network.
        /// </summary>
        private string _defaultNetworkPathArticleRental;

        /// <summary>
        /// Represents the default local network path for storing articles related to selling processes.
        /// This path is used to specify the directory where selling-related articles are stored or accessed
        /// within the context of the client-specific configurations.
        /// </summary>
        private string _defaultNetworkPathArticleSelling;

        /// <summary>
        /// Specifies the default local network path used for storing or retrieving articles related to crew operations.
        /// This path is applied as the foundation for relative directory structures or physical file locations for crew-related data.
        /// </summary>
        private string _defaultNetworkPathArticleCrew;

        /// <summary>
        /// Represents the default network path for transport-related articles.
        /// This variable stores the root directory location for accessing or managing articles related to transport processes.
        /// </summary>
        private string _defaultNetworkPathArticleTransport;

        /// <summary>
        /// A variable representing the default network path for consumable articles.
        /// This path is used to store and access network-related consumable items
        /// as part of the client configuration and network path settings.
        /// </summary>
        private string _defaultNetworkPathArticleConsumable;

        /// <summary>
        /// Represents the default local network path for storing inventory-related articles in the system.
        /// This path is used to organize and store articles associated with inventory processes.
        /// </summary>
        private string _defaultNetworkPathArticleInventory;

        /// <summary>
        /// Represents the default local network path for stockless articles.
        /// This path is used to organize articles that are part of stockless workflows,
        /// allowing for clear separation and management of stockless process data within the network structure.
        /// </summary>
        private string _defaultNetworkPathArticleStockless;

        /// <summary>
        /// Represents the default local network path for articles related to a service.
        /// This path specifies the directory where service-related articles are stored or accessed
        /// within the local network environment.
        /// </summary>
        private string _defaultNetworkPathArticleService;

        /// <summary>
        /// Defines the default network path used for transport processes.
        /// </summary>
        private string _defaultNetworkPathTransport;

        /// <summary>
        /// Represents the unique identification number assigned to a consultant.
        /// Used for accounting and consultation tracking within the client management system.
        /// </summary>
        private string _consultantNumber;

        /// <summary>
        /// Gets or sets the unique numeric identifier assigned to the client.
        /// This property supports storage, querying, and synchronization of client-specific records.
        /// </summary>
        private string _clientNumber;

        /// <summary>
        /// Defines the size configuration for GL account numbers.
        /// This property specifies how many characters should be minimally and maximally used
        /// when generating or validating GL (General Ledger) account numbers.
        /// </summary>
        /// <remarks>
        /// !!!WARNING!!!
        /// Specifically used for accounting boundaries between "GL Account" and "GL Offset Account".
        /// </remarks>
        private string _glAccountLength;

        /// <summary>
        /// Specifies a reduced mode for GL account numbers.
        /// </summary>
        private string _glAccountFramework;

        /// <summary>
        /// Represents a boolean flag indicating whether the documents of this client have been loaded.
        /// </summary>
        private bool _documentsLoaded;

        /// <summary>
        /// Represents the name of the client associated with a particular record in the system.
        /// </summary>
        [StorableProperty]
        public string Company
        {
            // Every getter in this class returns its backing field as it is, with no default. A
            // column that was never set reads as null, or as the type's default for enums and
            // bools.
            get
            {
                return _company;
            }
            set
            {
                // All setters go through SetPropertyField so the base class sees the change.
                // Writing to a backing field directly would skip that tracking.
                SetPropertyField(ref _company, value);
            }
        }

        /// <summary>
        /// Represents an extended name or alternative identifier for a person, typically used for
        /// second names or additional names.
        /// </summary>
        [StorableProperty]
        public string Name2
        {
            get
            {
                return _name2;
            }
            set
            {
                SetPropertyField(ref _name2, value);
            }
        }

        /// <summary>
        /// Represents the street portion of an address, which is part of the physical mailing address of a person or entity.
        /// </summary>
        [StorableProperty]
        public string Street
        {
            get
            {
                return _street;
            }
            set
            {
                SetPropertyField(ref _street, value);
            }
        }

        /// <summary>
        /// Represents the zip or postal code of an address. This code is typically used as part of
        /// the full address to identify the geographical location for mail or delivery purposes.
        /// </summary>
        [StorableProperty]
        public string ZipCode
        {
            get
            {
                return _zipCode;
            }
            set
            {
                SetPropertyField(ref _zipCode, value);
            }
        }

        /// <summary>
        /// Defines the city component of an address.
        /// </summary>
        [StorableProperty]
        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                SetPropertyField(ref _city, value);
            }
        }

        /// <summary>
        /// Represents the country associated with an address. This property maps the
        /// database column named "Country" and is used to store or retrieve the country
        /// value related to an entity.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Country")]
        public Models.Enum.Country Country
        {
            // The column name is pinned to "Country" here, so renaming the property or the enum
            // type leaves the stored column unchanged.
            get
            {
                return _country;
            }
            set
            {
                SetPropertyField(ref _country, value);
            }
        }

        /// <summary>
        /// Represents additional information or details associated with the address, such as
        /// apartment, suite, floor, or other miscellaneous address details.
        /// </summary>
        [StorableProperty]
        public string AddressAddition
        {
            get
            {
                return _addressAddition;
            }
            set
            {
                SetPropertyField(ref _addressAddition, value);
            }
        }

        /// <summary>
        /// Represents the second level of address additions, which can be used to store additional address details,
        /// such as suite or secondary unit information.
        /// </summary>
        [StorableProperty]
        public string AddressAddition2
        {
            get
            {
                return _addressAddition2;
            }
            set
            {
                SetPropertyField(ref _addressAddition2, value);
            }
        }

        /// <summary>
        /// Represents additional address information in the third tier for storing extra details
        /// related to address entries. Typically used for specifying floor, apartment, or suite
        /// numbers that provide further clarity or precision in addressing.
        /// </summary>
        [StorableProperty]
        public string AddressAddition3
        {
            get
            {
                return _addressAddition3;
            }
            set
            {
                SetPropertyField(ref _addressAddition3, value);
            }
        }

        /// <summary>
        /// Represents the primary telephone number associated with an entity.
        /// </summary>
        [StorableProperty]
        public string Tel
        {
            get
            {
                return _tel;
            }
            set
            {
                SetPropertyField(ref _tel, value);
            }
        }

        /// <summary>
        /// Represents an alternative or secondary telephone number.
        /// </summary>
        [StorableProperty]
        public string Tel2
        {
            get
            {
                return _tel2;
            }
            set
            {
                SetPropertyField(ref _tel2, value);
            }
        }

        /// <summary>
        /// Represents the mobile phone number associated with an entity.
        /// </summary>
        /// <remarks>
        /// This property is marked with the <see cref="StorableProperty"/> attribute to indicate 
        /// it is automatically handled for storage. The value for this property is retrieved from and 
        /// stored in the underlying field <c>_mobile</c>, and changes are detected using the 
        /// <see cref="SetPropertyField{T}"/> method.
        /// </remarks>
        [StorableProperty]
        public string Mobile
        {
            get
            {
                return _mobile;
            }
            set
            {
                SetPropertyField(ref _mobile, value);
            }
        }

        /// <summary>
        /// Represents the fax number associated with an entity, typically used to store
        /// a numerical value corresponding to the fax contact information.
        /// </summary>
        [StorableProperty]
        public string Fax
        {
            get
            {
                return _fax;
            }
            set
            {
                SetPropertyField(ref _fax, value);
            }
        }

        /// <summary>
        /// Represents the email address associated with an entity.
        /// </summary>
        [StorableProperty]
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                SetPropertyField(ref _email, value);
            }
        }

        /// <summary>
        /// Represents the web address or URL associated with an entity.
        /// </summary>
        /// <remarks>
        /// This property is typically used to store the web address as a string, marked for storage persistence
        /// through its association with the <see cref="StorableProperty"/> attribute. It is useful for managing
        /// the URL of websites linked to instances of this class.
        /// </remarks>
        [StorableProperty]
        public string WebAddress
        {
            get
            {
                return _webAddress;
            }
            set
            {
                SetPropertyField(ref _webAddress, value);
            }
        }

        /// <summary>
        /// Represents the founding date of a company or entity.
        /// </summary>
        /// <remarks>
        /// The <see cref="Founding"/> property is typically utilized to store and retrieve
        /// the official establishment date of an organization. This value is nullable to
        /// accommodate scenarios where the founding date may not be available or specified.
        /// 
        /// Changes to this property are monitored and synchronized automatically using
        /// the <see cref="StorableProperty"/> attribute. This enables seamless management
        /// of the founding date with respect to backend storage operations, such as database
        /// synchronization.
        /// 
        /// This property is a key part of company-related data and may be used for historical,
        /// administrative, or analytical purposes within the application.
        /// </remarks>
        [StorableProperty]
        public Nullable<DateTime> Founding
        {
            get
            {
                return _founding;
            }
            set
            {
                SetPropertyField(ref _founding, value);
            }
        }

        /// <summary>
        /// Represents the Managing Director of a company.
        /// </summary>
        /// <remarks>
        /// The ManagingDirector is a key executive responsible for operational
        /// and strategic decisions within the organization. This property
        /// allows storage of the Managing Director's name as a string.
        /// </remarks>
        [StorableProperty]
        public string ManagingDirector
        {
            get
            {
                return _managingDirector;
            }
            set
            {
                SetPropertyField(ref _managingDirector, value);
            }
        }

        /// <summary>
        /// Represents the VAT (Value-Added Tax) identification number of a company.
        /// </summary>
        [StorableProperty]
        public string VAT
        {
            get
            {
                return _vat;
            }
            set
            {
                SetPropertyField(ref _vat, value);
            }
        }

        /// <summary>
        /// Represents the tax identification number associated with an entity.
        /// </summary>
        [StorableProperty]
        public string TaxNumber
        {
            get
            {
                return _taxNumber;
            }
            set
            {
                SetPropertyField(ref _taxNumber, value);
            }
        }

        /// <summary>
        /// Represents the tax office where the organization is registered for taxation purposes.
        /// </summary>
        [StorableProperty]
        public string TaxOffice
        {
            get
            {
                return _taxOffice;
            }
            set
            {
                SetPropertyField(ref _taxOffice, value);
            }
        }

        /// <summary>
        /// Represents the register identification number, typically used for legal or business registration purposes.
        /// </summary>
        /// <value>
        /// A string containing the register ID. This value is marked for storage and tracking changes in the context of the associated business entity.
        /// </value>
        [StorableProperty]
        public string RegisterId
        {
            // RegisterId is backed by _registerExtract, not by a field of its own name. Keep the
            // two in step when renaming either one.
            get
            {
                return _registerExtract;
            }
            set
            {
                SetPropertyField(ref _registerExtract, value);
            }
        }

        /// <summary>
        /// Gets or sets the hashcode of the VAT document linked to the current instance.
        /// </summary>
        /// <remarks>
        /// This property represents the unique hashcode of the VAT document associated with the class. 
        /// It is marked with the <see cref="StorableProperty"/> attribute to indicate that it should be 
        /// persisted in the backing store. The hashcode can be modified using the <see cref="SetPropertyField{T}"/> method, 
        /// ensuring proper property change tracking.
        /// </remarks>
        [StorableProperty]
        public string VATDocumentHashcode
        {
            get
            {
                return _vatDocumentHashcode;
            }
            set
            {
                SetPropertyField(ref _vatDocumentHashcode, value);
            }
        }

        /// <summary>
        /// Gets or sets a reference to a supplier.
        /// </summary>
        /// <remarks>
        /// This property is marked as storable, indicating its state can be persisted
        /// and restored through the storable attribute mechanism. It is used to manage
        /// the association between the current object and a related supplier object.
        /// </remarks>
        [StorableProperty]
        public Supplier Supplier
        {
            get
            {
                return _supplier;
            }
            set
            {
                SetPropertyField(ref _supplier, value);
            }
        }

        /// <summary>
        /// Indicates the customer associated with the entity.
        /// </summary>
        /// <remarks>
        /// This property represents the relationship between the current object and a
        /// specific customer instance. It is marked for storage, meaning its state can
        /// be persisted externally, and changes are tracked via the SetPropertyField method.
        /// </remarks>
        [StorableProperty]
        public Customer Customer
        {
            get
            {
                return _customer;
            }
            set
            {
                SetPropertyField(ref _customer, value);
            }
        }

        /// <summary>
        /// Represents the hashcode of the register extract document associated with the entity.
        /// </summary>
        /// <remarks>
        /// This property is used to store and retrieve the hashcode of a corresponding register extract document.
        /// Changes to this property are managed through the <see cref="SetPropertyField{T}" /> method to ensure
        /// proper value updates and change tracking.
        /// </remarks>
        [StorableProperty]
        public string RegisterExtractDocumentHashcode
        {
            get
            {
                return _registerExtractDocumentHashcode;
            }
            set
            {
                SetPropertyField(ref _registerExtractDocumentHashcode, value);
            }
        }

        /// <summary>
        /// Represents the VAT (value-added tax) document associated with an entity.
        /// This property is used to access and modify the document's properties, including its hashcode
        /// for verification and storage.
        /// </summary>
        /// <value>
        /// A <see cref="Document"/> instance representing the VAT document. Updating this property automatically
        /// synchronizes the document's hashcode with the entity's state. If the document is null or its hashcode
        /// is empty, the VAT document hashcode is set to null.
        /// </value>
        public Document VATDocument
        {
            get
            {
                return _vatDocument;
            }
            set
            {
                // The field has to be assigned first, because the check below reads _vatDocument
                // rather than value.
                SetPropertyField(ref _vatDocument, value);
                // Only the hashcode is persisted, so it is kept in line with the document on every
                // assignment. A null document, or one whose Hashcode is null or empty, clears the
                // stored hashcode. After that, LoadDocuments has nothing to load.
                if (_vatDocument != null && !string.IsNullOrEmpty(_vatDocument.Hashcode))
                {
                    // This goes through the property rather than the field, so the hashcode change
                    // is tracked too.
                    VATDocumentHashcode = _vatDocument.Hashcode;
                }
                else
                {
                    VATDocumentHashcode = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the document associated with the registration extract.
        /// </summary>
        /// <remarks>
        /// This property stores the reference to the registration extract document.
        /// When the document changes, it updates the corresponding hashcode property
        /// to reflect the unique identifier of the document. If the document is null
        /// or has an empty hashcode, the hashcode will be reset to null.
        /// </remarks>
        public Document RegisterExtractDocument
        {
            get
            {
                return _registerExtractDocument;
            }
            set
            {
                // Same ordering rule as VATDocument: the field is set first, and the hashcode is
                // then derived from it.
                SetPropertyField(ref _registerExtractDocument, value);
                // A null document, or one with an empty Hashcode, sets
                // RegisterExtractDocumentHashcode to null, which unlinks the document once the
                // record is stored.
                if (_registerExtractDocument != null && !string.IsNullOrEmpty(_registerExtractDocument.Hashcode))
                {
                    RegisterExtractDocumentHashcode = _registerExtractDocument.Hashcode;
                }
                else
                {
                    RegisterExtractDocumentHashcode = null;
                }
            }
        }

        /// <summary>
        /// Represents the SEPA (Single Euro Payments Area) identifier of the bank.
        /// This property provides the unique identifier used for SEPA-compliant transactions.
        /// </summary>
        /// <value>
        /// A string representing the SEPA identifier stored by the bank. The value is stored internally
        /// and updated through the SetPropertyField method, which also raises property change notifications.
        /// </value>
        [StorableProperty]
        public string BankSEPAIdentifier
        {
            get
            {
                return _bankSEPAIdentifier;
            }
            set
            {
                SetPropertyField(ref _bankSEPAIdentifier, value);
            }
        }

        /// <summary>
        /// Represents the name of a bank.
        /// </summary>
        /// <value>
        /// A string that indicates the name of the associated bank.
        /// </value>
        [StorableProperty]
        public string BankName
        {
            get
            {
                return _bankName;
            }
            set
            {
                SetPropertyField(ref _bankName, value);
            }
        }

        /// <summary>
        /// Represents the International Bank Account Number (IBAN) associated with the entity.
        /// It is used to identify a specific bank account for financial transactions.
        /// </summary>
        /// <value>
        /// A string containing the IBAN, typically following the format specific to banking regulations.
        /// </value>
        [StorableProperty]
        public string BankIBAN
        {
            get
            {
                return _bankIBAN;
            }
            set
            {
                SetPropertyField(ref _bankIBAN, value);
            }
        }

        /// <summary>
        /// Represents the Bank Identifier Code (BIC), a unique identifier for financial institutions, often used for international transactions and transfers.
        /// </summary>
        /// <remarks>
        /// The BICs are assigned by SWIFT, which ensures their uniqueness and conformity with international banking standards.
        /// </remarks>
        [StorableProperty]
        public string BankBIC
        {
            get
            {
                return _bankBIC;
            }
            set
            {
                SetPropertyField(ref _bankBIC, value);
            }
        }

        /// <summary>
        /// Represents the default valuation date for the client, expressed as a relative day within a month.
        /// This property defines when the default valuation date occurs, such as the start, middle, or end of the month,
        /// or a specific day within a defined range.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DefaultValuta")]
        public SpecialDateRelativeDayOfMonth DefaultValuta
        {
            // DefaultValuta is stored under the column name given in the attribute, independent of
            // the property name.
            get
            {
                return _defaultValuta;
            }
            set
            {
                SetPropertyField(ref _defaultValuta, value);
            }
        }

        /// <summary>
        /// Indicates whether the system should overwrite the general network path settings
        /// with the client specific settings. When set to <c>true</c>, the default client specific
        /// network paths will take precedence over the general network paths defined for the system.
        /// </summary>
        [StorableProperty]
        public bool OverwriteGeneralNetworkPathSettings
        {
            get
            {
                return _overwriteGeneralNetworkPathSettings;
            }
            set
            {
                SetPropertyField(ref _overwriteGeneralNetworkPathSettings, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the system should automatically create a directory
        /// automatically.
        /// Enables or disables automatic directory creation for network or file operations within the context of the client settings.
        /// </summary>
        /// <remarks>
        /// When set to true, the application will automatically generate necessary directories
        /// as part of its operation. This property is useful for handling file storage and organization
        /// without requiring manual directory management.
        /// </remarks>
        [StorableProperty]
        public bool EnableAutomaticDirectoryCreation
        {
            get
            {
                return _enableAutomaticDirectoryCreation;
            }
            set
            {
                SetPropertyField(ref _enableAutomaticDirectoryCreation, value);
            }
        }

        /// <summary>
        /// Represents the default network path for the process/project directory in the system.
        /// This path is used as the central location in the local directory for accessing or organizing
        /// all process-related projects. The path can be set or modified to reflect the base directory
        /// for process-specific operations.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathProcessProject
        {
            get
            {
                return _defaultNetworkPathProcessProject;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessProject, value);
            }
        }

        /// <summary>
        /// Indicates whether the client is enabled to use relative paths to the process/project network give in <c>DefaultNetworkPathProcessProject</c>.
        /// </summary>
        [StorableProperty]
        public bool EnableRelativeToProcessProjectPath
        {
            get
            {
                return _enableRelativeToProcessProjectPath;
            }
            set
            {
                SetPropertyField(ref _enableRelativeToProcessProjectPath, value);
            }
        }

        /// <summary>
        /// Represents the default network path for process rental.
        /// Gets or sets the default local network directory path where process rental files or resources are stored.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathProcessRental
        {
            get
            {
                return _defaultNetworkPathProcessRental;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessRental, value);
            }
        }

        /// <summary>
        /// Represents the default network path used for process manufacturing.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathProcessManufacturing
        {
            get
            {
                return _defaultNetworkPathProcessManufacturing;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessManufacturing, value);
            }
        }

        /// <summary>
        /// Represents the default network path to be used for installation process operations.
        /// This path can be customized for each client to specify the location of installation files or resources.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathProcessInstallation
        {
            get
            {
                return _defaultNetworkPathProcessInstallation;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessInstallation, value);
            }
        }

        /// <summary>
        /// Represents the default network path for the process's selling module.
        /// This variable is used to store and manage the default selling path within the client configuration settings.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathProcessSelling
        {
            get
            {
                return _defaultNetworkPathProcessSelling;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessSelling, value);
            }
        }

        /// <summary>
        /// Represents the default network path for process purchase operations.
        /// This path is used as the base directory for managing process-related files or operations,
        /// ensuring consistent directory structure throughout the application.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathProcessPurchase
        {
            get
            {
                return _defaultNetworkPathProcessPurchase;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessPurchase, value);
            }
        }

        /// <summary>
        /// Gets or sets the default network path for process charter related files. This path represents
        /// the location where charter-related files are stored in the network environment.
        /// </summary>
        /// <remarks>
        /// The configured path is used to determine the storage location for charter-related data.
        /// </remarks>
        [StorableProperty]
        public string DefaultNetworkPathProcessCharter
        {
            get
            {
                return _defaultNetworkPathProcessCharter;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessCharter, value);
            }
        }

        /// <summary>
        /// Represents the default network path used for servicing processes within the system.
        /// This value is leveraged for directory structure or storage settings associated with servicing.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathProcessService
        {
            get
            {
                return _defaultNetworkPathProcessService;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessService, value);
            }
        }

        /// <summary>
        /// Represents the default network path for handling cancelled invoices. 
        /// This value is used by networked settings for determining the directory 
        /// location associated with cancelled invoices.
        /// </summary>
        /// <remarks>
        /// This property uses a backing field to store its value and is marked 
        /// as storable. Changes are monitored and automatically applied through 
        /// the <see cref="SetPropertyField{T}"/> method when updated.
        /// </remarks>
        [StorableProperty]
        public string DefaultNetworkPathProcessCancelledInvoice
        {
            get
            {
                return _defaultNetworkPathProcessCancelledInvoice;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathProcessCancelledInvoice, value);
            }
        }

        /// <summary>
        /// Represents the default relative network path for process rental.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessRental
        {
            get
            {
                return _defaultNetworkRelativePathProcessRental;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessRental, value);
            }
        }

        /// <summary>
        /// Gets or sets the default relative network path for process manufacturing.
        /// This path is used to store and organize project-related files for manufacturing processes.
        /// The value is stored in a storable property and updated using the <see cref="SetPropertyField{T}"/> method.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessManufacturing
        {
            get
            {
                return _defaultNetworkRelativePathProcessManufacturing;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessManufacturing, value);
            }
        }

        /// <summary>
        /// Relative path for installation processes, stored like the other relative path settings.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessInstallation
        {
            get
            {
                return _defaultNetworkRelativePathProcessInstallation;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessInstallation, value);
            }
        }

        /// <summary>
        /// Represents the default relative network path for the process selling module.
        /// </summary>
        /// <remarks>
        /// Stores and retrieves the relative network path used for the selling module.
        /// It is marked as storable, meaning it is handled by the storage system for persistence.
        /// </remarks>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessSelling
        {
            get
            {
                return _defaultNetworkRelativePathProcessSelling;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessSelling, value);
            }
        }

        /// <summary>
        /// Represents the default relative path for process purchases within the network.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessPurchase
        {
            get
            {
                return _defaultNetworkRelativePathProcessPurchase;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessPurchase, value);
            }
        }

        /// <summary>
        /// Represents the default relative network path for the charter management process.
        /// </summary>
        /// <remarks>
        /// This property defines a relative path used within the client's network path settings
        /// for managing charter-related operations. It is marked as storable, meaning it can
        /// be persisted using the underlying storage mechanism of the system.
        /// </remarks>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessCharter
        {
            get
            {
                return _defaultNetworkRelativePathProcessCharter;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessCharter, value);
            }
        }

        /// <summary>
        /// Represents the default relative network path for the service process.
        /// This path is used to define the network path for service-related processes when relative paths are utilized.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessService
        {
            get
            {
                return _defaultNetworkRelativePathProcessService;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessService, value);
            }
        }

        /// <summary>
        /// Gets or sets the consultant number associated with this client.
        /// This value is stored in the database using the <see cref="StorableProperty"/> attribute.
        /// </summary>
        /// <remarks>
        /// The consultant number is typically used as an identifier in the accounting or consulting field
        /// to distinguish different consultants. It can be updated dynamically during the client's lifecycle.
        /// </remarks>
        [StorableProperty]
        public string ConsultantNumber
        {
            get
            {
                return _consultantNumber;
            }
            set
            {
                SetPropertyField(ref _consultantNumber, value);
            }
        }

        /// <summary>
        /// Gets or sets the unique numeric identifier for the client.
        /// This property is marked as storable, meaning it will be persisted in the underlying data storage.
        /// </summary>
        [StorableProperty]
        public string ClientNumber
        {
            get
            {
                return _clientNumber;
            }
            set
            {
                SetPropertyField(ref _clientNumber, value);
            }
        }

        /// <summary>
        /// Gets or sets the size configuration for GL account numbers.
        /// Specifies how many characters should be minimally and maximally used
        /// when generating or validating GL (General Ledger) account numbers.
        /// </summary>
        [StorableProperty]
        public string GLAccountLength
        {
            get
            {
                return _glAccountLength;
            }
            set
            {
                SetPropertyField(ref _glAccountLength, value);
            }
        }

        /// <summary>
        /// Gets or sets the G/L account framework.
        /// </summary>
        /// <remarks>
        /// This property is marked as storable, indicating it can be persisted.
        /// Use the SetPropertyField method to set the value, ensuring proper behavior
        /// for value updates and notifying any changes.
        /// </remarks>
        /// <value>
        /// Defines specific rules and infrastructure rules for G/L account numbers in ranges. You can choose "GL Account" among "GL Offset Account" separated by a "-".
        /// </value>
        [StorableProperty]
        public string GLAccountFramework
        {
            get
            {
                return _glAccountFramework;
            }
            set
            {
                SetPropertyField(ref _glAccountFramework, value);
            }
        }

        /// <summary>
        /// Gets or sets the default relative network path for cancelled invoices.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessCancelledInvoice
        {
            get
            {
                return _defaultNetworkRelativePathProcessCancelledInvoice;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkRelativePathProcessCancelledInvoice, value);
            }
        }

        /// <summary>
        /// Represents the default network path for customer-related operations.
        /// This path is used as the base directory for handling customer-specific processes and files.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathCustomer
        {
            get
            {
                return _defaultNetworkPathCustomer;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathCustomer, value);
            }
        }

        /// <summary>
        /// Represents the default network path for supplier-related operations.
        /// </summary>
        /// <remarks>
        /// This property is marked with the [StorableProperty] attribute, indicating
        /// that it is used for storage purposes and should be serialized during save operations.
        /// Use this variable to store or retrieve the default file path associated with suppliers.
        /// </remarks>
        [StorableProperty]
        public string DefaultNetworkPathSupplier
        {
            get
            {
                return _defaultNetworkPathSupplier;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathSupplier, value);
            }
        }

        /// <summary>
        /// Represents the default network path for the "Crew" process.
        /// This variable is used to specify the default local directory
        /// where crew-related data or files are stored or accessed.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathCrew
        {
            get
            {
                return _defaultNetworkPathCrew;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathCrew, value);
            }
        }

        /// <summary>
        /// The default network path for storing user-specific files.
        /// This path provides a central location where user data is stored for the context of a specific client.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathUser
        {
            get
            {
                return _defaultNetworkPathUser;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathUser, value);
            }
        }

        /// <summary>
        /// Represents the default network path for rental articles.
        /// Specifies the directory path on the local network where
        /// rental article files will be stored or accessed by default.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleRental
        {
            get
            {
                return _defaultNetworkPathArticleRental;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleRental, value);
            }
        }

        /// <summary>
        /// Represents the default network path for selling articles.
        /// This property allows specifying the local network directory for
        /// storing or accessing files related to the selling process
        /// when using network path configurations in client settings.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleSelling
        {
            get
            {
                return _defaultNetworkPathArticleSelling;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleSelling, value);
            }
        }

        /// <summary>
        /// Represents the default network path for crew-related articles.
        /// This variable stores the file path which serves as the base directory
        /// for all crew-related articles in the client context. The path can be
        /// configured without needing specific directory structures for subpaths.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleCrew
        {
            get
            {
                return _defaultNetworkPathArticleCrew;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleCrew, value);
            }
        }

        /// <summary>
        /// Represents the default network path for transport-related articles.
        /// This property indicates the designated local network directory for
        /// accessing or storing transport articles within the context of the
        /// associated client.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleTransport
        {
            get
            {
                return _defaultNetworkPathArticleTransport;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleTransport, value);
            }
        }

        /// <summary>
        /// Gets or sets the default system network path designated for consumable articles.
        /// This property determines where consumable articles are stored or accessed in the system's network paths.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleConsumable
        {
            get
            {
                return _defaultNetworkPathArticleConsumable;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleConsumable, value);
            }
        }

        /// <summary>
        /// Represents the default network path for article inventory, which is used as the local directory for storing
        /// the associated resources in the network structure.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleInventory
        {
            get
            {
                return _defaultNetworkPathArticleInventory;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleInventory, value);
            }
        }

        /// <summary>
        /// Represents the default local network path for articles related to the stockless process.
        /// Ensures that stockless article files are accessible from within the networked directory structure.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleStockless
        {
            get
            {
                return _defaultNetworkPathArticleStockless;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleStockless, value);
            }
        }

        /// <summary>
        /// Represents the default network path for service articles.
        /// This property is used to specify the initial configured path in the network settings related to service articles.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathArticleService
        {
            get
            {
                return _defaultNetworkPathArticleService;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathArticleService, value);
            }
        }

        /// <summary>
        /// Represents the default local network path used for storage and operations related to transport.
        /// </summary>
        [StorableProperty]
        public string DefaultNetworkPathTransport
        {
            get
            {
                return _defaultNetworkPathTransport;
            }
            set
            {
                SetPropertyField(ref _defaultNetworkPathTransport, value);
            }
        }

        /// <summary>
        /// Loads the associated documents for the current client, such as VAT documents or register extract documents,
        /// if they are specified and have not yet been loaded.
        /// </summary>
        /// <param name="forceReload">
        /// Determines whether the documents should be loaded again, even if they were already loaded previously.
        /// </param>
        public void LoadDocuments(bool forceReload = false)
        {
            // Documents are loaded once per instance unless forceReload is passed. The flag is set
            // even when neither hashcode is present, so a hashcode assigned later is only picked
            // up with forceReload.
            if (!_documentsLoaded || forceReload)
            {
                // LOAD VAT DOCUMENT
                if (!string.IsNullOrEmpty(VATDocumentHashcode))
                {
                    // A new Document is built for each load, so a forced reload replaces the
                    // reference instead of refreshing the old object in place.
                    Document tmpVATDocument = new Document();
                    tmpVATDocument.OwnerType = OwnerType.Client;
                    // The hashcode has to be set before Load, since it is the only key given to
                    // the new document.
                    tmpVATDocument.Hashcode = VATDocumentHashcode;
                    tmpVATDocument.Load();
                    // These flags are set after Load so the document counts as an existing stored
                    // record and not as a new one to insert.
                    tmpVATDocument.IsLoaded = true;
                    tmpVATDocument.IsStored = true;
                    // Assigning through the property sets VATDocumentHashcode again from the
                    // loaded document. If Hashcode is empty after Load, the client's hashcode is
                    // cleared.
                    VATDocument = tmpVATDocument;
                }

                // LOAD REGISTER EXTRACT DOCUMENT
                if (!string.IsNullOrEmpty(RegisterExtractDocumentHashcode))
                {
                    Document tmpRegisterExtractDocument = new Document();
                    tmpRegisterExtractDocument.OwnerType = OwnerType.Client;
                    tmpRegisterExtractDocument.Hashcode = RegisterExtractDocumentHashcode;
                    tmpRegisterExtractDocument.Load();
                    tmpRegisterExtractDocument.IsLoaded = true;
                    tmpRegisterExtractDocument.IsStored = true;
                    // Going through the property re-syncs RegisterExtractDocumentHashcode with the
                    // loaded document's Hashcode.
                    RegisterExtractDocument = tmpRegisterExtractDocument;
                }

                // This is reached whether or not either document was found, so a second call
                // without forceReload does nothing.
                _documentsLoaded = true;
            }
        }

        /// <summary>
        /// Clones the data from the current client instance to the specified target client instance.
        /// </summary>
        /// <param name="clonedClient">The client instance to which the data is cloned.</param>
        public void Clone(Client clonedClient)
        {
            // Only address, contact, company and register/VAT fields are copied. Bank, tax number,
            // tax office, valuta, accounting, supplier/customer and all network path settings stay
            // as they are on the target. clonedClient must not be null.
            clonedClient.AddressAddition = AddressAddition;
            clonedClient.AddressAddition2 = AddressAddition2;
            clonedClient.AddressAddition3 = AddressAddition3;
            clonedClient.City = City;
            clonedClient.Country = Country;
            clonedClient.Email = Email;
            clonedClient.Fax = Fax;
            clonedClient.Founding = Founding;
            clonedClient.ManagingDirector = ManagingDirector;
            clonedClient.Mobile = Mobile;
            clonedClient.Company = Company;
            clonedClient.Name2 = Name2;
            clonedClient.RegisterId = RegisterId;
            // The document reference is shared, not copied. Assigning it through the setter also
            // sets the target's RegisterExtractDocumentHashcode from that document.
            clonedClient.RegisterExtractDocument = RegisterExtractDocument;
            clonedClient.Street = Street;
            clonedClient.Tel = Tel;
            clonedClient.Tel2 = Tel2;
            clonedClient.VAT = VAT;
            // Shared by reference as well, and the target's VATDocumentHashcode follows through
            // the setter.
            clonedClient.VATDocument = VATDocument;
            clonedClient.WebAddress = WebAddress;
            clonedClient.ZipCode = ZipCode;
        }

        /// <summary>
        /// Returns Company unchanged, which may be null. CompareTo relies on this value for
        /// sorting.
        /// </summary>
        public override string ToString()
        {
            return this.Company;
        }

        /// <summary>
        /// Compares the current instance with a specified object and indicates whether the instance comes before, after, 
        /// or is located at the same position in the sort order as the specified object.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>A signed integer that indicates whether this instance precedes, follows, or appears in the same position 
        /// in the sort order as the specified object. A return value less than zero indicates that this instance precedes the object. 
        /// A return value of zero indicates that this instance is equal to the object. A return value greater than zero 
        /// indicates that this instance follows the object.</returns>
        public int CompareTo(object obj)
        {
            // The comparison is by string on ToString, so any object type is accepted and compared
            // by its text. string.Compare is culture-sensitive, and a null string sorts before any
            // non-null one. For example, a client with Company "A" compared with null gives a
            // positive result, and two clients with null Company compare equal.
            return string.Compare(ToString(), obj?.ToString());
        }
    }
}
