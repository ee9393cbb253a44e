/*
 * Person helpers that resolve a person's stored hashcodes into related objects, build display
 * strings, and answer questions about defaults. CalculateTotalOpenClaims runs two stored
 * procedures and subtracts paid claims from total claims. The Augment methods read lookup tables
 * in a DataCollection and fill the reference properties. GetTermsForProcessType and the
 * Person-level terms properties fall back to the lookup in DataCollection.CurrentInstance when a
 * reference is still null. OnObjectLoaded registers each loaded person in that shared instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase, IPopupStorable
    {
		/// <summary>
		/// Computes open claims as total claims minus paid claims for one person, taken from two
		/// stored procedures keyed by the same hashcode. For example, a total of 1500 and paid
		/// claims of 400 return 1100.
		/// </summary>
		public static decimal CalculateTotalOpenClaims(Database client, string personHashcode)
        {
            try
            {
                // Both sums start at 0, so a procedure that yields no row counts as zero.
                decimal summedTotalClaims = 0;
                decimal summedPaidClaims = 0;

                client.QueueDbStoredProcCommand("PUBLIC_PERSON_SUM_TOTALCLAIMS", delegate (IDbCommand command)
                    {
                        command.Parameters.Add(client.CreateParameter("@personHashcode", personHashcode));
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            // Each row overwrites the sum, so if several rows come back only the
                            // last row's value is kept.
                            while (reader.Read())
                            {
                                summedTotalClaims = reader.ToDecimal("TotalClaims");
                            }
                        }
                    }
                );

                client.QueueDbStoredProcCommand("PUBLIC_PERSON_SUM_PAIDCLAIMS", delegate (IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@personHashcode", personHashcode));
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            summedPaidClaims = reader.ToDecimal("PaidClaims");
                        }
                    }
                }
                );
                return (summedTotalClaims - summedPaidClaims);
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with a bare throw, which keeps the
                // original stack trace for the caller.
                ex.Log(null);
                throw;
            }
        }
		/// <summary>
		/// Replaces every stored hashcode with the matching object from the collection's lookup
		/// tables, in one pass over all process groups (general, installation, manufacturing,
		/// selling, charter, purchase, service, reminder). Selling and purchase resolve no return
		/// shipping entry. The process groups differ in this way.
		/// </summary>
		public void AugmentPersonByRessources(DataCollection dataCollection)
        {
            // Only the parent links are guarded against an empty hashcode. Every other reference
            // is indexed directly, so its result for an empty or unknown key depends on the
            // collection's indexer.
            if(!string.IsNullOrEmpty(AddressParentHashcode)) AddressParent = dataCollection.GetPerson(AddressParentHashcode);
            if(!string.IsNullOrEmpty(ContactParentHashcode)) ContactParent = dataCollection.GetPerson(ContactParentHashcode);
            // A Crew instance also resolves its hire status and skills, which the base Person does
            // not carry.
            if(this is Crew)
            {
                Crew crew = (Crew)this;
                crew.AugmentHireStatus(dataCollection);
                crew.AugmentSkills(dataCollection);
            }
            Gender = dataCollection.Salutation[GenderHashcode];
            Title = dataCollection.Titles[TitleHashcode];
            PersonGroup = dataCollection.PersonGroups[PersonGroupHashcode];
            Tax = dataCollection.TaxCollection[TaxHashcode];
            Shipping = dataCollection.ShippingCollection[ShippingHashcode];
            ShippingReturn = dataCollection.ShippingCollection[ShippingReturnHashcode];
            Payment = dataCollection.PaymentCollection[PaymentHashcode];
            Terms = dataCollection.TermsCollection[TermsHashcode];

            InstallationTax = dataCollection.TaxCollection[InstallationTaxHashcode];
            InstallationShipping = dataCollection.ShippingCollection[InstallationShippingHashcode];
            InstallationShippingReturn = dataCollection.ShippingCollection[InstallationShippingReturnHashcode];
            InstallationPayment = dataCollection.PaymentCollection[InstallationPaymentHashcode];
            InstallationTerms = dataCollection.TermsCollection[InstallationTermsHashcode];

            ManufacturingTax = dataCollection.TaxCollection[ManufacturingTaxHashcode];
            ManufacturingShipping = dataCollection.ShippingCollection[ManufacturingShippingHashcode];
            ManufacturingShippingReturn = dataCollection.ShippingCollection[ManufacturingShippingReturnHashcode];
            ManufacturingPayment = dataCollection.PaymentCollection[ManufacturingPaymentHashcode];
            ManufacturingTerms = dataCollection.TermsCollection[ManufacturingTermsHashcode];

            SellingTax = dataCollection.TaxCollection[SellingTaxHashcode];
            SellingShipping = dataCollection.ShippingCollection[SellingShippingHashcode];
            SellingPayment = dataCollection.PaymentCollection[SellingPaymentHashcode];
            SellingTerms = dataCollection.TermsCollection[SellingTermsHashcode];

            CharterTax = dataCollection.TaxCollection[CharterTaxHashcode];
            CharterShipping = dataCollection.ShippingCollection[CharterShippingHashcode];
            CharterShippingReturn = dataCollection.ShippingCollection[CharterShippingReturnHashcode];
            CharterPayment = dataCollection.PaymentCollection[CharterPaymentHashcode];
            CharterTerms = dataCollection.TermsCollection[CharterTermsHashcode];

            PurchaseTax = dataCollection.TaxCollection[PurchaseTaxHashcode];
            PurchaseShipping = dataCollection.ShippingCollection[PurchaseShippingHashcode];
            PurchasePayment = dataCollection.PaymentCollection[PurchasePaymentHashcode];
            PurchaseTerms = dataCollection.TermsCollection[PurchaseTermsHashcode];

            ServiceTax = dataCollection.TaxCollection[ServiceTaxHashcode];
            ServiceShipping = dataCollection.ShippingCollection[ServiceShippingHashcode];
            ServiceShippingReturn = dataCollection.ShippingCollection[ServiceShippingReturnHashcode];
            ServicePayment = dataCollection.PaymentCollection[ServicePaymentHashcode];
            ServiceTerms = dataCollection.TermsCollection[ServiceTermsHashcode];

            ReminderShipping = dataCollection.ShippingCollection[ReminderShippingHashcode];
            ReminderShippingReturn = dataCollection.ShippingCollection[ReminderShippingReturnHashcode];
            ReminderPayment = dataCollection.PaymentCollection[ReminderPaymentHashcode];
            ReminderTerms = dataCollection.TermsCollection[ReminderTermsHashcode];

            Accounting = dataCollection.Accounts[AccountingHashcode];
            Assignment = dataCollection.Assignments[AssignmentHashcode];
            
            
            // Key account managers resolve only from PersonUser and the alternative invoice
            // recipient only from PersonCustomer. The kickback partners go through GetPerson,
            // which searches persons of any kind.
            KeyAccountManagerRental = dataCollection.PersonUser[KeyAccountManagerRentalHashcode];
            KeyAccountManagerSelling = dataCollection.PersonUser[KeyAccountManagerSellingHashcode];
            KeyAccountManagerService = dataCollection.PersonUser[KeyAccountManagerServiceHashcode];
            KeyAccountManagerManufacturing = dataCollection.PersonUser[KeyAccountManagerManufacturingHashcode];
            KeyAccountManagerInstallation = dataCollection.PersonUser[KeyAccountManagerInstallationHashcode];
            KeyAccountManagerIndoorService = dataCollection.PersonUser[KeyAccountManagerIndoorServiceHashcode];
            KeyAccountManagerFieldService = dataCollection.PersonUser[KeyAccountManagerFieldServiceHashcode];
            AlternativeInvoiceRecipient = dataCollection.PersonCustomer[AlternativeInvoiceRecipientHashcode];
            KickbackPartner = dataCollection.GetPerson(KickbackPartnerHashcode);
            Kickback2Partner = dataCollection.GetPerson(Kickback2PartnerHashcode);

	        DefaultClient = dataCollection.Clients[DefaultClientHashcode];
            LegalForm = dataCollection.LegalForms[LegalFormHashcode];

            Department = dataCollection.Departments[DepartmentHashcode];
            RentalScale = dataCollection.RentalScales[RentalScaleHashcode];
        }
        /// <summary>
        /// Each single Augment method below repeats one assignment from AugmentPersonByRessources.
        /// Use one to refresh a single reference after its hashcode changes, without running the
        /// full pass.
        /// </summary>
        public void AugmentSalutation(DataCollection dataCollection)
        {
            Gender = dataCollection.Salutation[GenderHashcode];
        }
        public void AugmentTitle(DataCollection dataCollection)
        {
            Title = dataCollection.Titles[TitleHashcode];
        }
        public void AugmentTax(DataCollection dataCollection)
        {
            Tax = dataCollection.TaxCollection[TaxHashcode];
        }
        public void AugmentShipping(DataCollection dataCollection)
        {
            Shipping = dataCollection.ShippingCollection[ShippingHashcode];
        }
        public void AugmentPayment(DataCollection dataCollection)
        {
            Payment = dataCollection.PaymentCollection[PaymentHashcode];
        }
        public void AugmentTerms(DataCollection dataCollection)
        {
            Terms = dataCollection.TermsCollection[TermsHashcode];
        }
        public void AugmentAccounts(DataCollection dataCollection)
        {
            Accounting = dataCollection.Accounts[AccountingHashcode];
        }
        public void AugmentDepartment(DataCollection dataCollection)
        {
            // Unlike the other single Augment methods, this one skips the lookup when the hashcode
            // is empty and leaves Department unchanged.
            if(!string.IsNullOrEmpty(DepartmentHashcode)) Department = dataCollection.Departments[DepartmentHashcode];
        }

        /// <summary>
        /// Builds a multi-line postal block: the optional company and Name2 lines, the full name
        /// line, then the address from GetAddressString. For example, company "ACME", no Name2,
        /// "Ann Lee" and "Main St 1 / 12345 Springfield" give four lines starting with ACME.
        /// </summary>
        public static string GetPostAddressString(Person person)
        {
            StringBuilder postAddress = new StringBuilder();
            if(!string.IsNullOrEmpty(person.Company))
                postAddress.AppendLine(person.Company);
            if(!string.IsNullOrEmpty(person.Name2))
                postAddress.AppendLine(person.Name2);
            // The name line is always written, so with both names empty it is a single space.
            postAddress.AppendLine(person.Firstname + " " + person.Lastname);
            postAddress.Append(GetAddressString(person));
            return postAddress.ToString();
        }

        /// <summary>
        /// Builds the address lines in order: street, three optional additions, "zip city",
        /// country. Every line ends with a newline from AppendLine, so the result carries a
        /// trailing line break.
        /// </summary>
        public static string GetAddressString(Person person)
        {
            StringBuilder address = new StringBuilder();
            if(!string.IsNullOrEmpty(person.Street))
                address.AppendLine(person.Street);
            if(!string.IsNullOrEmpty(person.AddressAddition))
                address.AppendLine(person.AddressAddition);
            if(!string.IsNullOrEmpty(person.AddressAddition2))
                address.AppendLine(person.AddressAddition2);
            if(!string.IsNullOrEmpty(person.AddressAddition3))
                address.AppendLine(person.AddressAddition3);
            // Always written, even when both parts are empty, which then gives a line holding only
            // a space.
            address.AppendLine(person.Zipcode + " " + person.City);
            if(person.Country != null)
                address.AppendLine(person.Country.DisplayName);
            return address.ToString();
        }

        /// <summary>
        /// One-line label for an alternate address in grids. New entries show only the translated
        /// "GridIsNew" text in brackets. Otherwise a type marker, street and city are joined with
        /// bullets. For example, a DeliveryAddress on "Main St 1" in "Springfield" gives "[L] •
        /// Main St 1 • Springfield".
        /// </summary>
        public string SmallAlternateAddressString
        {
            get
            {
                if (IsNewAddressEntry)
                {
                    return "[" + DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridIsNew") + "]";

                }
                StringBuilder address = new StringBuilder();
                if (AlternateAddressType == AlternateAddressType.ReturnDeliveryAddress)
                {
                    address.Append("[R] • ");
                }
                else if (AlternateAddressType == AlternateAddressType.DeliveryAddress)
                {
                    address.Append("[L] • ");
                }
                else if (AlternateAddressType == AlternateAddressType.LoadingAddress)
                {
                    address.Append("[B] • ");
                }
                else if (AlternateAddressType == AlternateAddressType.UnloadingAddress)
                {
                    address.Append("[E] • ");
                }
                // Types other than the four checked above get no marker and start directly with
                // the street.
                address.Append(Street);
                address.Append(" • ");
                address.Append(City);
                return address.ToString();
            }
        }
        

        /// <summary>
        /// Collects title, full name, both phones, mobile, email and web address, one per line,
        /// skipping empty values. Fax is not included. A person with none of these set yields an
        /// empty string.
        /// </summary>
        public static string GetContactString(Person person)
        {
            StringBuilder address = new StringBuilder();
            if(person.Title != null)
                address.AppendLine(person.Title.Name);
            if(!string.IsNullOrEmpty(person.FirstnameLastname))
                address.AppendLine(person.FirstnameLastname);
            if(!string.IsNullOrEmpty(person.Tel))
                address.AppendLine(person.Tel);
            if(!string.IsNullOrEmpty(person.Tel2))
                address.AppendLine(person.Tel2);
            if(!string.IsNullOrEmpty(person.Mobile))
                address.AppendLine(person.Mobile);
            if(!string.IsNullOrEmpty(person.Email))
                address.AppendLine(person.Email);
            if(!string.IsNullOrEmpty(person.WebAddress))
                address.AppendLine(person.WebAddress);
            return address.ToString();
        }

        /// <summary>
        /// Shows the variation's display name in parentheses, followed by the address for Address
        /// and CompanyAddress variations, the full name for Contact, or Name for any other
        /// variation. For example, a contact gives "(Contact) Ann Lee" if that is the display name.
        /// </summary>
        public override string ToString()
        {
            string display;
            if (PersonVariation.In(PersonVariation.Address, PersonVariation.CompanyAddress))
                display = $"{Street} {Zipcode} {City}";
            else if(PersonVariation == PersonVariation.Contact)
                display = FirstnameLastname;
            else
                display = Name;

            return "(" + PersonVariation.DisplayName + ") " + display;
        }

        /// <summary>
        /// Maps the six article types, looked up by key, to this person's discount fields. A new
        /// dictionary is built on every read, so changing the returned dictionary does not change
        /// the person.
        /// </summary>
        public Dictionary<ArticleType, decimal> Discounts => new Dictionary<ArticleType, decimal>
        {
            { ArticleType.GetType("RENTAL", false), DiscountRentalMaterial },
            { ArticleType.GetType("SELLING",false), DiscountSaleMaterial },
            { ArticleType.GetType("CONSUMABLE",false), DiscountConsumables } ,
            { ArticleType.GetType("CREW",false), DiscountStaff } ,
            { ArticleType.GetType("TRANSPORT",false), DiscountTransport } ,
            { ArticleType.GetType("SERVICE",false), DiscountService} 
        };
        
        /// <summary>
        /// Same six keys as Discounts with every value set to 0, again built fresh on each read.
        /// </summary>
        public static Dictionary<ArticleType, decimal> DefaultDiscounts => new Dictionary<ArticleType, decimal>
        {
            { ArticleType.GetType("RENTAL", false), 0 },
            { ArticleType.GetType("SELLING",false), 0 },
            { ArticleType.GetType("CONSUMABLE",false), 0 } ,
            { ArticleType.GetType("CREW",false), 0 } ,
            { ArticleType.GetType("TRANSPORT",false), 0 } ,
            { ArticleType.GetType("SERVICE",false),0 }
        };
        /// <summary>
        /// Picks the terms that fit the process type. A null property falls back to looking up its
        /// hashcode in the current data collection. Reminder variations then override the type
        /// choice. Finally, a given type with no terms found uses the general Terms. For example,
        /// CharterProcess with Reminder2 returns the reminder terms even if charter terms exist.
        /// </summary>
        public Terms GetTermsForProcessType(ProcessType type, ProcessVariation variation = null)
        {
            Terms terms = null;
            if (type != null)
            {
                // The rental process has no group of its own and uses the general Terms.
                if (type == ProcessType.RentalProcess) terms = Terms ?? DataCollection.CurrentInstance.TermsCollection[TermsHashcode];
                if (type == ProcessType.InstallationProcess) terms = InstallationTerms ?? DataCollection.CurrentInstance.TermsCollection[InstallationTermsHashcode];
                if (type == ProcessType.ManufacturingProcess) terms = ManufacturingTerms ?? DataCollection.CurrentInstance.TermsCollection[ManufacturingTermsHashcode];
                if (type == ProcessType.SellingProcess) terms = SellingTerms ?? DataCollection.CurrentInstance.TermsCollection[SellingTermsHashcode];
                if (type == ProcessType.CharterProcess) terms = CharterTerms ?? DataCollection.CurrentInstance.TermsCollection[CharterTermsHashcode];
                if (type == ProcessType.PurchaseProcess) terms = PurchaseTerms ?? DataCollection.CurrentInstance.TermsCollection[PurchaseTermsHashcode];
                if (type == ProcessType.ServiceProcess) terms = ServiceTerms ?? DataCollection.CurrentInstance.TermsCollection[ServiceTermsHashcode];
            }

            // This runs after the type checks, so it wins over any type-specific terms and applies
            // even when type is null.
            if (variation != null && variation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
                terms = ReminderTerms ?? DataCollection.CurrentInstance.TermsCollection[ReminderTermsHashcode];

            // A null type skips this fallback. A null type with a non-reminder variation therefore
            // returns null.
            if (type != null && terms == null)
                terms = Terms ?? DataCollection.CurrentInstance.TermsCollection[TermsHashcode];

            return terms;

        }


        


        /// <summary>
        /// The three lists below are plain holders with no change notification and no storable
        /// attribute. They are filled from outside and only carried here.
        /// </summary>
        private List<StatisticSales> _statisticsList;
        public List<StatisticSales> PrecalculatedStatisticSales 
        {
            get => _statisticsList;
            set => _statisticsList = value;
        }
        private List<EmploymentDataRow> _employments;
        public List<EmploymentDataRow> PrecalculatedEmployments
        {
            get => _employments;
            set => _employments = value;
        }

        private List<ProcessTemplate> _processTemplates;

        public List<ProcessTemplate> ProcessTemplates
        {
            get => _processTemplates;
            set => _processTemplates = value;
        }

        /// <summary>
        /// Returns the default network folder for the person's type. The general settings apply
        /// unless the person belongs to exactly one client that overrides them, in which case the
        /// client's own path settings are used. For example, a SUPPLIER linked to two clients
        /// always uses the general supplier path.
        /// </summary>
        public static string GetRootFolderForType(DataCollection dataCollection, Person person)
        {
            var path = string.Empty;
            INetworkPathSettings networkPathSettings = dataCollection.IxriNoSettings;

            // With zero or several client links the override is ignored, because it is not clear
            // which client's settings would apply.
            if(person.PersonClients.Count == 1 && person.PersonClients.FirstOrDefault().Client.OverwriteGeneralNetworkPathSettings)
                networkPathSettings = person.PersonClients.FirstOrDefault().Client;

            // AGENT maps to the user path. Any type not listed returns the empty string.
            if (person.PersonType.Value == "CUSTOMER")
                path = networkPathSettings.DefaultNetworkPathCustomer;

            else if (person.PersonType.Value == "SUPPLIER")
                path = networkPathSettings.DefaultNetworkPathSupplier;

            else if (person.PersonType.Value == "CREW")
                path = networkPathSettings.DefaultNetworkPathCrew;

            else if (person.PersonType.Value == "AGENT")
                path = networkPathSettings.DefaultNetworkPathUser;


            return path;
        }

        /// <summary>
        /// True when the person exists and has a default address registered for the delivery note
        /// of the given process type. An unknown hashcode or an empty address list gives false.
        /// </summary>
        public static bool DefaultShippingAddressIsSet(DataCollection dataCollection, string hashcode, ProcessType processType)
        {
            var isSet = false;
            var person = dataCollection.GetPerson(hashcode);
            if (person != null && person.PersonDefaultAddresses != null && person.PersonDefaultAddresses.Count > 0)
            {
                isSet = PersonDefaultAddress.GetForProcess(person.PersonDefaultAddresses, processType, ProcessVariation.DeliveryNote) != null;
            }
            return isSet;

        }
        /// <summary>
        /// Same checks as DefaultShippingAddressIsSet, but it accepts a default address for the
        /// order, receipt note or return delivery variation, tried in that order. It stops at the
        /// first one found.
        /// </summary>
        public static bool DefaultReturnShippingAddressIsSet(DataCollection dataCollection, string hashcode, ProcessType processType)
        {
            var isSet = false;
            var person = dataCollection.GetPerson(hashcode);
            if (person != null && person.PersonDefaultAddresses != null && person.PersonDefaultAddresses.Count > 0)
            {
                isSet = PersonDefaultAddress.GetForProcess(person.PersonDefaultAddresses, processType, ProcessVariation.Order) != null;
                if (!isSet)
                {
                    isSet = PersonDefaultAddress.GetForProcess(person.PersonDefaultAddresses, processType, ProcessVariation.ReceiptNote) != null;
                }
                if (!isSet)
                {
                    isSet = PersonDefaultAddress.GetForProcess(person.PersonDefaultAddresses, processType, ProcessVariation.ReturnDelivery) != null;
                }
            }
            return isSet;

        }

        /// <summary>
        /// Builds an unsaved Person filled with fixed sample values for name, company, address,
        /// contact and dates. Name2 is empty, so GetPostAddressString leaves out that line.
        /// </summary>
        public static Person GetDummyPerson(Configuration configuration, Database client)
        {
            Person m = new Person
            {
                PersonType = PersonType.Undefined,
                Company = "EFS Shipping",
                Name2 = "",
                Street =  "Wall Street 4",
                Zipcode = "33166",
                City = "Berlin",
                Country = Country.GetCountry("DE"),
                Gender = new Salutation(){Name = "Dolor"},
                Title = new Title(){Name = "Prof."},
                Firstname = "Henry",
                Lastname  = "Jones",
                Tel = "0123 4567890",
                Tel2 = "0123 4567890",
                Mobile = "0123 4567890",
                PhoneIsBlocked = false,
                Fax = "0123 4567890",
                Email = "hj@example.com",
                WebAddress = "www.example.com",
                CustomerNumber = "1234",
                PersonGroup = new PersonGroup(){Name = "Lorem"},
                Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                CustomerSince = new DateTime(2011, 05, 23),
                Birthday = new DateTime(1963, 08, 11),
                AdvertisingAllowed = false,
                Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                Block = false
            };
            return m;
        }

        /// <summary>
        /// The storage lifecycle callbacks below do nothing, except OnObjectLoaded.
        /// </summary>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
        }

        public void OnObjectStored(StorableEventArgs args)
        {
        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
        }

        public void OnObjectDeleted(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Adds every loaded person to the shared collection. This does nothing when no current
        /// instance exists, because of the null-conditional call.
        /// </summary>
        public void OnObjectLoaded(StorableEventArgs args)
        {
            DataCollection.CurrentInstance?.AddPersonToCollection(this);
        }
    }
}
