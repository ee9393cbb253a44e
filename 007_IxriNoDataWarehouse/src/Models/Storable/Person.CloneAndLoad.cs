/*
 * Copies a person record into another Person object, and loads a person's data from the database
 * and from the shared DataCollection. Clone assigns the stored properties one by one. It builds
 * new objects, marked loaded but not stored, for the single documents and for documents, images,
 * notices, process templates and, for companies, address and contact relations. It also registers
 * each new template with StoringProcessor and DataCollection.CurrentInstance. Load with its five
 * flags drives loading: LoadDefinition runs a stored procedure through _client and fills this
 * object, company relations follow, and images, notices and property values are read on request,
 * while documents are only marked for later loading. LoadDocuments reads the document list and
 * drops the three separately held documents from it. The load methods use Hashcode, Configuration
 * and _client from this object.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Data;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Diese Klasse dient zur Beschreibung eines Kunden.
    /// </summary>
    public partial class Person : StorableBase, IStorable, IStorableBase, IPopupStorable, IExportable, IImportable, IComparable, IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener
    {
        #region Clone
        /// <summary>
        /// Fills an existing Person in place from this one; the ref parameter is never reassigned,
        /// so the caller's instance receives the values. When cloneNumber or cloneAccountNumber is
        /// false, the target keeps its own CustomerNumber or AccountNumber. When cloneDocuments,
        /// cloneImages, cloneNotices, cloneRelations or cloneTemplates is false, that collection is
        /// skipped and the target keeps what it already holds. The target's Hashcode is read while
        /// templates are cloned, so it should already carry the value it will be stored under.
        /// </summary>
        public void Clone(ref Person clonedPerson, bool cloneImages = true, bool cloneDocuments = true, bool cloneNotices = true, bool cloneRelations = true, bool cloneNumber = true, bool cloneAccountNumber = true, bool cloneTemplates = true)
        {
            // Properties are assigned directly here, with no nested copy, in contrast to the
            // documents, images, notices, templates and relations further down, which each get a
            // new object.
            clonedPerson.PersonVariation = PersonVariation;
            clonedPerson.Company = Company;
            clonedPerson.Name2 = Name2;
            clonedPerson.Street = Street;
            clonedPerson.Zipcode = Zipcode;
            clonedPerson.City = City;
            clonedPerson.Assignment = Assignment;
            clonedPerson.Country = Country;
            clonedPerson.AddressAddition = AddressAddition;
            clonedPerson.AddressAddition2 = AddressAddition2;
            clonedPerson.AddressAddition3 = AddressAddition3;
            clonedPerson.Gender = Gender;
            clonedPerson.Title = Title;
            clonedPerson.Firstname = Firstname;
            clonedPerson.Lastname = Lastname;
            clonedPerson.Tel = Tel;
            clonedPerson.Tel2 = Tel2;
            clonedPerson.Mobile = Mobile;
            clonedPerson.PhoneIsBlocked = PhoneIsBlocked;
            clonedPerson.Position = Position;
            clonedPerson.Popup = Popup;
            clonedPerson.DefaultUILanguage = DefaultUILanguage;
            clonedPerson.Fax = Fax;
            clonedPerson.Email = Email;
            clonedPerson.WebAddress = WebAddress;
            // Each lookup property is copied together with its matching Hashcode property, here
            // and in the price, tax, shipping, payment and terms blocks below, so the object and
            // its key agree in the clone.
            clonedPerson.PersonGroup = PersonGroup;
            clonedPerson.PersonGroupHashcode = PersonGroupHashcode;
            clonedPerson.DataWarehouseCustClass = DataWarehouseCustClass;
            clonedPerson.Addition = Addition;
            clonedPerson.Addition2 = Addition2;
            clonedPerson.Addition3 = Addition3;
            clonedPerson.CustomerSince = CustomerSince;
            clonedPerson.Birthday = Birthday;
            clonedPerson.VAT = VAT;
            clonedPerson.AdvertisingAllowed = AdvertisingAllowed;
            clonedPerson.Details = Details;
            clonedPerson.Block = Block;
            clonedPerson.PriceGroup = PriceGroup;
            clonedPerson.Tax = Tax;
            clonedPerson.TaxHashcode = TaxHashcode;
            clonedPerson.Shipping = Shipping;
            clonedPerson.ShippingHashcode = ShippingHashcode;
            clonedPerson.ShippingReturn = ShippingReturn;
            clonedPerson.ShippingReturnHashcode = ShippingReturnHashcode;
            clonedPerson.Payment = Payment;
            clonedPerson.PaymentHashcode = PaymentHashcode;
            clonedPerson.Valuta = Valuta;
            clonedPerson.Terms = Terms;
            clonedPerson.TermsHashcode = TermsHashcode;
            clonedPerson.InstallationPriceGroup = InstallationPriceGroup;
            clonedPerson.InstallationTax = InstallationTax;
            clonedPerson.InstallationTaxHashcode = InstallationTaxHashcode;
            clonedPerson.InstallationShipping = InstallationShipping;
            clonedPerson.InstallationShippingHashcode = InstallationShippingHashcode;
            clonedPerson.InstallationShippingReturn = InstallationShippingReturn;
            clonedPerson.InstallationShippingReturnHashcode = InstallationShippingReturnHashcode;
            clonedPerson.InstallationPayment = InstallationPayment;
            clonedPerson.InstallationPaymentHashcode = InstallationPaymentHashcode;
            clonedPerson.InstallationValuta = InstallationValuta;
            clonedPerson.InstallationTerms = InstallationTerms;
            clonedPerson.InstallationTermsHashcode = InstallationTermsHashcode;
            clonedPerson.ManufacturingPriceGroup = ManufacturingPriceGroup;
            clonedPerson.ManufacturingTax = ManufacturingTax;
            clonedPerson.ManufacturingTaxHashcode = ManufacturingTaxHashcode;
            clonedPerson.ManufacturingShipping = ManufacturingShipping;
            clonedPerson.ManufacturingShippingHashcode = ManufacturingShippingHashcode;
            clonedPerson.ManufacturingShippingReturn = ManufacturingShippingReturn;
            clonedPerson.ManufacturingShippingReturnHashcode = ManufacturingShippingReturnHashcode;
            clonedPerson.ManufacturingPayment = ManufacturingPayment;
            clonedPerson.ManufacturingPaymentHashcode = ManufacturingPaymentHashcode;
            clonedPerson.ManufacturingValuta = ManufacturingValuta;
            clonedPerson.ManufacturingTerms = ManufacturingTerms;
            clonedPerson.ManufacturingTermsHashcode = ManufacturingTermsHashcode;
            // The selling and purchase blocks have no ShippingReturn pair, and the reminder block
            // starting further down has no price group or tax, so only the shown pairs are copied
            // for those areas.
            clonedPerson.SellingPriceGroup = SellingPriceGroup;
            clonedPerson.SellingTax = SellingTax;
            clonedPerson.SellingTaxHashcode = SellingTaxHashcode;
            clonedPerson.SellingShipping = SellingShipping;
            clonedPerson.SellingShippingHashcode = SellingShippingHashcode;
            clonedPerson.SellingPayment = SellingPayment;
            clonedPerson.SellingPaymentHashcode = SellingPaymentHashcode;
            clonedPerson.SellingValuta = SellingValuta;
            clonedPerson.SellingTerms = SellingTerms;
            clonedPerson.SellingTermsHashcode = SellingTermsHashcode;
            clonedPerson.CharterPriceGroup = CharterPriceGroup;
            clonedPerson.CharterTax = CharterTax;
            clonedPerson.CharterTaxHashcode = CharterTaxHashcode;
            clonedPerson.CharterShipping = CharterShipping;
            clonedPerson.CharterShippingHashcode = CharterShippingHashcode;
            clonedPerson.CharterShippingReturn = CharterShippingReturn;
            clonedPerson.CharterShippingReturnHashcode = CharterShippingReturnHashcode;
            clonedPerson.CharterPayment = CharterPayment;
            clonedPerson.CharterPaymentHashcode = CharterPaymentHashcode;
            clonedPerson.CharterValuta = CharterValuta;
            clonedPerson.CharterTerms = CharterTerms;
            clonedPerson.CharterTermsHashcode = CharterTermsHashcode;
            clonedPerson.PurchasePriceGroup = PurchasePriceGroup;
            clonedPerson.PurchaseTax = PurchaseTax;
            clonedPerson.PurchaseTaxHashcode = PurchaseTaxHashcode;
            clonedPerson.PurchaseShipping = PurchaseShipping;
            clonedPerson.PurchaseShippingHashcode = PurchaseShippingHashcode;
            clonedPerson.PurchasePayment = PurchasePayment;
            clonedPerson.PurchasePaymentHashcode = PurchasePaymentHashcode;
            clonedPerson.PurchaseValuta = PurchaseValuta;
            clonedPerson.PurchaseTerms = PurchaseTerms;
            clonedPerson.PurchaseTermsHashcode = PurchaseTermsHashcode;
            clonedPerson.ServicePriceGroup = ServicePriceGroup;
            clonedPerson.ServiceTax = ServiceTax;
            clonedPerson.ServiceTaxHashcode = ServiceTaxHashcode;
            clonedPerson.ServiceShipping = ServiceShipping;
            clonedPerson.ServiceShippingHashcode = ServiceShippingHashcode;
            clonedPerson.ServiceShippingReturn = ServiceShippingReturn;
            clonedPerson.ServiceShippingReturnHashcode = ServiceShippingReturnHashcode;
            clonedPerson.ServicePayment = ServicePayment;
            clonedPerson.ServicePaymentHashcode = ServicePaymentHashcode;
            clonedPerson.ServiceValuta = ServiceValuta;
            clonedPerson.ServiceTerms = ServiceTerms;
            clonedPerson.ServiceTermsHashcode = ServiceTermsHashcode;
            clonedPerson.ReminderShipping = ReminderShipping;
            clonedPerson.ReminderShippingHashcode = ReminderShippingHashcode;
            clonedPerson.ReminderShippingReturn = ReminderShippingReturn;
            clonedPerson.ReminderShippingReturnHashcode = ReminderShippingReturnHashcode;
            clonedPerson.ReminderPayment = ReminderPayment;
            clonedPerson.ReminderPaymentHashcode = ReminderPaymentHashcode;
            clonedPerson.ReminderValuta = ReminderValuta;
            clonedPerson.ReminderTerms = ReminderTerms;
            clonedPerson.ReminderTermsHashcode = ReminderTermsHashcode;
            clonedPerson.CreditLimit = CreditLimit;
            clonedPerson.CreditLimitProposal = CreditLimitProposal;
            clonedPerson.DiscountRentalMaterial = DiscountRentalMaterial;
            clonedPerson.DiscountSaleMaterial = DiscountSaleMaterial;
            clonedPerson.DiscountConsumables = DiscountConsumables;
            clonedPerson.DiscountStaff = DiscountStaff;
            clonedPerson.DiscountTransport = DiscountTransport;
            clonedPerson.Accounting = Accounting;
            clonedPerson.RentalScale = RentalScale;
            clonedPerson.RentalScaleHashcode = RentalScaleHashcode;
            clonedPerson.AccountingHashcode = AccountingHashcode;
            // When cloneAccountNumber is false, this assignment is skipped and the target keeps
            // its AccountNumber; the currency and both sets of bank data below are copied in every
            // case.
            if (cloneAccountNumber)
                clonedPerson.AccountNumber = AccountNumber;
            clonedPerson.Currency = Currency;
            clonedPerson.BankCode = BankCode;
            clonedPerson.BankName = BankName;
            clonedPerson.BankAccountNumber = BankAccountNumber;
            clonedPerson.BankIBAN = BankIBAN;
            clonedPerson.BankBIC = BankBIC;
            clonedPerson.BankAccountHolder = BankAccountHolder;
            clonedPerson.BankPayPal = BankPayPal;
            clonedPerson.BankStreet = BankStreet;
            clonedPerson.BankCity = BankCity;
            clonedPerson.BankZipcode = BankZipcode;
            clonedPerson.BankSEPAMandateNumber = BankSEPAMandateNumber;
            // The second bank data set mirrors the first, including the validity flags, and is
            // copied field by field in the same way.
            clonedPerson.BankSEPAMandateDate = BankSEPAMandateDate;
            clonedPerson.BankIbanValid = BankIbanValid;
            clonedPerson.BankDataValid = BankDataValid;
            clonedPerson.BankCode2 = BankCode2;
            clonedPerson.BankName2 = BankName2;
            clonedPerson.BankAccountNumber2 = BankAccountNumber2;
            clonedPerson.BankIBAN2 = BankIBAN2;
            clonedPerson.BankBIC2 = BankBIC2;
            clonedPerson.BankAccountHolder2 = BankAccountHolder2;
            clonedPerson.BankPayPal2 = BankPayPal2;
            clonedPerson.BankStreet2 = BankStreet2;
            clonedPerson.BankCity2 = BankCity2;
            clonedPerson.BankZipcode2 = BankZipcode2;
            clonedPerson.BankSEPAMandateNumber2 = BankSEPAMandateNumber2;
            clonedPerson.BankSEPAMandateDate2 = BankSEPAMandateDate2;
            clonedPerson.BankIban2Valid = BankIban2Valid;
            clonedPerson.BankData2Valid = BankData2Valid;
            // DirectoryDocumentPath is copied unconditionally; LoadDocuments passes this path to
            // Document.LoadDocuments when the document list is read.
            clonedPerson.DirectoryDocumentPath = DirectoryDocumentPath;
            // When cloneNumber is false, the target keeps its own CustomerNumber.
            if (cloneNumber)
                clonedPerson.CustomerNumber = CustomerNumber;
            // extract
            if (RegisterExtract != null)
            {
                // The source's file is loaded first when missing, so it is in memory before Clone
                // runs; this call acts on the source document, not on the copy.
                if (RegisterExtract.File == null)
                    RegisterExtract.LoadFile();

                // A fresh Document receives the values; Clone is called with false as its second
                // argument, as for the other documents, images and notices, whereas relations
                // further down pass true.
                Document cloneRegisterExtract = new Document();
                RegisterExtract.Clone(ref cloneRegisterExtract, false);

                // The copy is marked loaded, not stored and unchanged; every cloned child object
                // in this method gets these same three settings.
                cloneRegisterExtract.IsLoaded = true;
                cloneRegisterExtract.IsStored = false;
                cloneRegisterExtract.HasChanged = false;

                clonedPerson.RegisterExtract = cloneRegisterExtract;
            }
            // tax ID certificate
            if (TaxIDCertificate != null)
            {
                // The tax ID certificate goes through the same steps as the register extract; the
                // three single documents are copied whatever cloneDocuments says, as long as the
                // source has them.
                if (TaxIDCertificate.File == null)
                    TaxIDCertificate.LoadFile();

                Document cloneTaxIDCertificate = new Document();
                TaxIDCertificate.Clone(ref cloneTaxIDCertificate, false);

                cloneTaxIDCertificate.IsLoaded = true;
                cloneTaxIDCertificate.IsStored = false;
                cloneTaxIDCertificate.HasChanged = false;

                clonedPerson.TaxIDCertificate = cloneTaxIDCertificate;
            }
            // identification certificate
            if (IdentificationCertificate != null)
            {
                // Third single document, handled exactly like the two above.
                if (IdentificationCertificate.File == null)
                    IdentificationCertificate.LoadFile();

                Document cloneIdentificationCertificate = new Document();
                IdentificationCertificate.Clone(ref cloneIdentificationCertificate, false);

                cloneIdentificationCertificate.IsLoaded = true;
                cloneIdentificationCertificate.IsStored = false;
                cloneIdentificationCertificate.HasChanged = false;

                clonedPerson.IdentificationCertificate = cloneIdentificationCertificate;
            }
            // documents
            if (cloneDocuments && Documents.Count > 0)
            {
                // A new list is built and assigned only when cloneDocuments is set and the source
                // has at least one document; with zero documents the target's Documents is left
                // untouched rather than replaced by an empty list.
                List<Document> cloneDocumentList = new List<Document>();
                for (int i = 0; i < Documents.Count; ++i)
                {
                    // Missing files are loaded on each source element before copying, as for the
                    // single documents.
                    if (Documents[i].File == null)
                        Documents[i].LoadFile();

                    Document cloneDocument = new Document();
                    Documents[i].Clone(ref cloneDocument, false);

                    cloneDocument.IsLoaded = true;
                    cloneDocument.IsStored = false;
                    cloneDocument.HasChanged = false;

                    cloneDocumentList.Add(cloneDocument);
                }
                clonedPerson.Documents = cloneDocumentList;
            }
            // images
            if (cloneImages && Images.Count > 0)
            {
                // Images follow the document pattern, including loading a missing file on the
                // source element first; an empty source list leaves the target's Images as they
                // were.
                List<Image> cloneImageList = new List<Image>();
                for (int i = 0; i < Images.Count; ++i)
                {
                    if (Images[i].File == null)
                        Images[i].LoadFile();

                    Image cloneImage = new Image();
                    Images[i].Clone(ref cloneImage, false);

                    cloneImage.IsLoaded = true;
                    cloneImage.IsStored = false;
                    cloneImage.HasChanged = false;

                    cloneImageList.Add(cloneImage);
                }
                clonedPerson.Images = cloneImageList;
            }
            // notices
            if (cloneNotices && Notices.Count > 0)
            {
                // Notices are cloned without any LoadFile step; otherwise the steps match
                // documents and images.
                List<Notice> cloneNoticeList = new List<Notice>();
                for (int i = 0; i < Notices.Count; ++i)
                {
                    Notice cloneNotice = new Notice();
                    Notices[i].Clone(ref cloneNotice, false);

                    cloneNotice.IsLoaded = true;
                    cloneNotice.IsStored = false;
                    cloneNotice.HasChanged = false;

                    cloneNoticeList.Add(cloneNotice);
                }
                clonedPerson.Notices = cloneNoticeList;
            }
            // process templates
            if (ProcessTemplates == null)
            {
                // When the source has no template list, it is fetched from DataCollection by owner
                // hashcode and kept on this object, so the source changes even if cloneTemplates
                // is false. For an archive copy the key is SourceHashcode instead of its own
                // Hashcode, so the templates of the record it points to are used.
                ProcessTemplates = DataCollection.CurrentInstance.GetProcessTemplatesForOwnerHashcode(this is IArchiveCopy ? (this as IArchiveCopy).SourceHashcode : Hashcode);
            }
            // A null or empty template list leaves the target's ProcessTemplates unchanged.
            if (cloneTemplates && ProcessTemplates != null && ProcessTemplates.Count > 0)
            {
                var clonedProcessTemplates = new List<ProcessTemplate>();
                for (int i = 0; i < ProcessTemplates.Count; i++)
                {
                    // Only TemplateHashcode is taken from the source entry; OwnerHashcode is set
                    // to the target person's Hashcode, so the new link belongs to the clone.
                    ProcessTemplate clonedProcessTemplate = new ProcessTemplate();
                    clonedProcessTemplate.TemplateHashcode = ProcessTemplates[i].TemplateHashcode;
                    clonedProcessTemplate.OwnerHashcode = clonedPerson.Hashcode;
                    clonedProcessTemplate.IsLoaded = true;
                    clonedProcessTemplate.IsStored = false;
                    clonedProcessTemplate.HasChanged = false;
                    clonedProcessTemplates.Add(clonedProcessTemplate);

                    // Each new template is handed to StoringProcessor.HandleStorable and added to
                    // the shared ProcessTemplates collection of DataCollection.CurrentInstance
                    // during the clone itself, so these effects take place even if the cloned
                    // person is never stored.
                    StoringProcessor.HandleStorable(clonedProcessTemplate);
                    DataCollection.CurrentInstance.ProcessTemplates.Add(clonedProcessTemplate);
                }
                clonedPerson.ProcessTemplates = clonedProcessTemplates;
            }
            // user
            if (PersonType == PersonType.User && clonedPerson.PersonType == PersonType.User)
            {
                // Runs only when both persons are of type User, and the casts need both to be
                // PersonUser instances. An archive copy keeps the username as it is; any other
                // clone gets "2" appended, so "user" becomes "user2". Password, both rights masks,
                // group hashcodes and groups are assigned directly, not element by element.
                if (clonedPerson is IArchiveCopy)
                    (clonedPerson as PersonUser).Username = (this as PersonUser).Username;
                else
                    (clonedPerson as PersonUser).Username = string.Format("{0}2", (this as PersonUser).Username);
                (clonedPerson as PersonUser).Password = (this as PersonUser).Password;
                (clonedPerson as PersonUser).RightsBitMask = (this as PersonUser).RightsBitMask;
                (clonedPerson as PersonUser).AdditionalRightsBitMask = (this as PersonUser).AdditionalRightsBitMask;
                (clonedPerson as PersonUser).PersonUserGroupHashcodes = (this as PersonUser).PersonUserGroupHashcodes;
                (clonedPerson as PersonUser).PersonUserGroups = (this as PersonUser).PersonUserGroups;
            }
            // Relations are copied only when the source is a company and cloneRelations is set;
            // for other variations the target's relations are left as they are.
            if (PersonVariation == PersonVariation.Company && cloneRelations)
            {
                // relations
                if (PersonAddressRelations != null && PersonAddressRelations.Count > 0)
                {
                    List<PersonAddressRelation> cloneAddressRelationsList = new List<PersonAddressRelation>();
                    for (int i = 0; i < PersonAddressRelations.Count; ++i)
                    {
                        PersonAddressRelation cloneAddressRelation = new PersonAddressRelation();
                        // Each address relation is cloned with true as second argument, then its
                        // Parent is set to the target person, so the copies hang under the clone
                        // and not under the source.
                        PersonAddressRelations[i].Clone(ref cloneAddressRelation, true);

                        cloneAddressRelation.IsLoaded = true;
                        cloneAddressRelation.IsStored = false;
                        cloneAddressRelation.HasChanged = false;
                        cloneAddressRelation.Parent = clonedPerson;

                        cloneAddressRelationsList.Add(cloneAddressRelation);
                    }
                    clonedPerson.PersonAddressRelations = cloneAddressRelationsList;
                }

                // Contact relations go through the same steps as address relations, again only
                // when the source list is non-null and non-empty.
                if (PersonContactRelations != null && PersonContactRelations.Count > 0)
                {
                    List<PersonContactRelation> cloneContactRelationsList = new List<PersonContactRelation>();
                    for (int i = 0; i < PersonContactRelations.Count; ++i)
                    {
                        PersonContactRelation cloneContactRelation = new PersonContactRelation();
                        PersonContactRelations[i].Clone(ref cloneContactRelation, true);

                        cloneContactRelation.IsLoaded = true;
                        cloneContactRelation.IsStored = false;
                        cloneContactRelation.HasChanged = false;
                        cloneContactRelation.Parent = clonedPerson;

                        cloneContactRelationsList.Add(cloneContactRelation);
                    }
                    clonedPerson.PersonContactRelations = cloneContactRelationsList;
                }
            }
            // discounts etc
            clonedPerson.DiscountService = DiscountService;
            // From here on every value is copied regardless of the flags passed in.
            clonedPerson.TargetMargin = TargetMargin;
            clonedPerson.Delcredere = Delcredere;
            clonedPerson.CentralRegulationDiscount = CentralRegulationDiscount;
            clonedPerson.PreferredContact = PreferredContact;
            clonedPerson.Intrastat = Intrastat;
            clonedPerson.MaintenanceContract = MaintenanceContract;
            clonedPerson.KeyAccountManagerRental = KeyAccountManagerRental;
            clonedPerson.KeyAccountManagerSelling = KeyAccountManagerSelling;
            clonedPerson.KeyAccountManagerService = KeyAccountManagerService;
            clonedPerson.KeyAccountManagerManufacturing = KeyAccountManagerManufacturing;
            clonedPerson.KeyAccountManagerInstallation = KeyAccountManagerInstallation;
            clonedPerson.KeyAccountManagerIndoorService = KeyAccountManagerIndoorService;
            clonedPerson.KeyAccountManagerFieldService = KeyAccountManagerFieldService;
            clonedPerson.AlternativeInvoiceRecipient = AlternativeInvoiceRecipient;
            clonedPerson.KickbackPartner = KickbackPartner;
            clonedPerson.Kickback2Partner = Kickback2Partner;
            clonedPerson.InvoiceEmail = InvoiceEmail;
            clonedPerson.OnlyPrintedInvoice = OnlyPrintedInvoice;
            clonedPerson.SolvencyIndex = SolvencyIndex;
            clonedPerson.LastSolvencyCheck = LastSolvencyCheck;
            clonedPerson.TransportationSelfInsured = TransportationSelfInsured;
            clonedPerson.CustomerNumberForSupplier = CustomerNumberForSupplier;
            clonedPerson.CustomerSinceForSupplier = CustomerSinceForSupplier;
            clonedPerson.DoaRule = DoaRule;
            clonedPerson.CancellationRule = CancellationRule;
            clonedPerson.WarrantyRule = WarrantyRule;
            clonedPerson.IsFiscalUnity = IsFiscalUnity;
            clonedPerson.UndefinedArticleIsKickbackable = UndefinedArticleIsKickbackable;
            clonedPerson.RentalArticleIsKickbackable = RentalArticleIsKickbackable;
            clonedPerson.SellingArticleIsKickbackable = SellingArticleIsKickbackable;
            clonedPerson.CrewArticleIsKickbackable = CrewArticleIsKickbackable;
            clonedPerson.TransportArticleIsKickbackable = TransportArticleIsKickbackable;
            clonedPerson.ConsumableArticleIsKickbackable = ConsumableArticleIsKickbackable;
            clonedPerson.StocklessArticleIsKickbackable = StocklessArticleIsKickbackable;
            // Kickback settings come in three values per article type, flag, margin and
            // turnover-base switch, for seven article types, and all of them are copied.
            clonedPerson.UndefinedArticleKickbackMarge = UndefinedArticleKickbackMarge;
            clonedPerson.RentalArticleKickbackMarge = RentalArticleKickbackMarge;
            clonedPerson.SellingArticleKickbackMarge = SellingArticleKickbackMarge;
            clonedPerson.CrewArticleKickbackMarge = CrewArticleKickbackMarge;
            clonedPerson.TransportArticleKickbackMarge = TransportArticleKickbackMarge;
            clonedPerson.ConsumableArticleKickbackMarge = ConsumableArticleKickbackMarge;
            clonedPerson.StocklessArticleKickbackMarge = StocklessArticleKickbackMarge;
            clonedPerson.UndefinedArticleKickbackBaseIsTurnover = UndefinedArticleKickbackBaseIsTurnover;
            clonedPerson.RentalArticleKickbackBaseIsTurnover = RentalArticleKickbackBaseIsTurnover;
            clonedPerson.SellingArticleKickbackBaseIsTurnover = SellingArticleKickbackBaseIsTurnover;
            clonedPerson.CrewArticleKickbackBaseIsTurnover = CrewArticleKickbackBaseIsTurnover;
            clonedPerson.TransportArticleKickbackBaseIsTurnover = TransportArticleKickbackBaseIsTurnover;
            clonedPerson.ConsumableArticleKickbackBaseIsTurnover = ConsumableArticleKickbackBaseIsTurnover;
            clonedPerson.StocklessArticleKickbackBaseIsTurnover = StocklessArticleKickbackBaseIsTurnover;
            clonedPerson.LoadingType = LoadingType;
            clonedPerson.LoadingDateTime = LoadingDateTime;
            clonedPerson.TruckApproachType = TruckApproachType;
            clonedPerson.CustomerType = CustomerType;
            clonedPerson.ForkLifterAvailable = ForkLifterAvailable;
            clonedPerson.PaysRelease = PaysRelease;
            clonedPerson.MonthlyInvoice = MonthlyInvoice;
            clonedPerson.Directions = Directions;
            clonedPerson.DeliveryInformation = DeliveryInformation;
            clonedPerson.DefaultClient = DefaultClient;
            clonedPerson.LegalForm = LegalForm;
        }
        #endregion
        /// <summary>
        /// Returns the fixed text "Person" for every instance; the property is not virtual.
        /// </summary>
        public string Identification
        {
            get { return "Person"; }
        }
        #region Methods
        /// <summary>
        /// Diese Methode lädt alle Daten der Person und setzt das Flag, dass sie geladen wurde.
        /// </summary>
        public virtual void Load()
        {
            // Requests all five parts, then sets IsLoaded once they have all been read; if a part
            // throws, the exception passes on, and IsLoaded may already be true from
            // LoadDefinition.
            Load(true, true, true, true, true);
            IsLoaded = true;
        }
        /// <summary>
        /// Diese Methode lädt die angegebenen Daten
        /// </summary>
        /// <param name="definition">Definition laden</param>
        /// <param name="documents">Dokumente laden</param>
        /// <param name="images">Bilder laden</param>
        /// <param name="notices">Hinweise laden</param>
        /// <param name="propertyValues">Eigenschaften laden</param>
        public void Load(bool definition, bool documents, bool images, bool notices, bool propertyValues)
        {
            // Any exception is logged with this person as context and then rethrown with throw;,
            // which keeps the original stack trace, so callers still see the failure.
            try
            {
                // load definition
                if (definition)
                {
                    // The definition is read first; the company check below comes after it, so it
                    // uses whatever LoadDefinition has just set on this object.
                    LoadDefinition();

                    // ansprechpartner & addressen & standardaddressen laden
                    if (this.PersonVariation == PersonVariation.Company)
                    {
                        // For companies, contact relations, address relations and default
                        // addresses are each replaced by lists loaded by owner Hashcode.
                        PersonContactRelations = PersonContactRelation.LoadPersonContactRelationsForOwner(Hashcode);
                        PersonAddressRelations = PersonAddressRelation.LoadPersonAddressRelationsForOwner(Hashcode);
                        PersonDefaultAddresses = PersonDefaultAddress.LoadPersonDefaultAddressesForOwner(Hashcode);
                    }
                }

                // load documents
                if (documents)
                {
                    // Documents are not read here: only _loadDocumentsWhenNeeded is set, and
                    // LoadDocuments is not called from this method.
                    _loadDocumentsWhenNeeded = true;
                }

                // load images
                if (images)
                {
                    // Images and notices are replaced by fresh lists read through Configuration
                    // and _client for this Hashcode.
                    Images = Image.LoadImagesForOwner(Configuration, _client, Hashcode, OwnerType.Person);
                }

                // load notices
                if (notices)
                {
                    Notices = Notice.LoadNoticesForOwner(Configuration, _client, Hashcode);
                }
                // Property Werte laden
                if (propertyValues)
                {
                    // Property values are loaded last among the optional parts.
                    LoadPropertyValues();
                }
                // Runs on every call whatever the flags. Supplier vehicles and person clients are
                // filtered from the in-memory collections of DataCollection.CurrentInstance using
                // exact == on Hashcode, unlike LoadDocuments, which compares hashcodes ignoring
                // case.
                SupplierVehicles = DataCollection.CurrentInstance.PersonVehicles.Where(sv => sv.PersonHashcode == Hashcode).ToList();
                PersonClients = DataCollection.CurrentInstance.PersonClients.Where(puc => puc.PersonHashcode == Hashcode).ToList();
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }
        #region Load methods

        /// <summary>
        /// Diese Methode lädt die Dokumente von Personen.
        /// </summary>
        private void LoadDocuments()
        {
            // LoadSpecifiedDocuments runs first, so whatever it sets is in place before the
            // filtering below, which checks RegisterExtract, TaxIDCertificate and
            // IdentificationCertificate.
            LoadSpecifiedDocuments();
            // The whole document list for this owner, with owner type Person and the person's
            // document directory, replaces Documents.
            Documents = Document.LoadDocuments(Configuration, _client, Hashcode, OwnerType.Person, DirectoryDocumentPath);
            // For each single document that is set, the first list entry with the same Hashcode,
            // compared ignoring case, is removed, so it is not listed twice. For example, an
            // extract with hashcode "A1" removes an entry "a1". break stops after one match, so at
            // most one entry per single document goes, and a null one skips its loop.
            if (RegisterExtract != null)
                for (int i = 0; i < Documents.Count; ++i)
                    if (String.Compare(RegisterExtract.Hashcode, Documents[i].Hashcode, true) == 0)
                    {
                        Documents.Remove(Documents[i]);
                        break;
                    }
            // Same removal for the tax ID certificate.
            if (TaxIDCertificate != null)
                for (int i = 0; i < Documents.Count; ++i)
                    if (String.Compare(TaxIDCertificate.Hashcode, Documents[i].Hashcode, true) == 0)
                    {
                        Documents.Remove(Documents[i]);
                        break;
                    }
            // Same removal for the identification certificate.
            if (IdentificationCertificate != null)
                for (int i = 0; i < Documents.Count; ++i)
                    if (String.Compare(IdentificationCertificate.Hashcode, Documents[i].Hashcode, true) == 0)
                    {
                        Documents.Remove(Documents[i]);
                        break;
                    }
        }

        /// <summary>
        /// Diese Methode läd alle Daten zu Kunden entsprechend ihrer Property.
        /// </summary>
        private void LoadDefinition()
        {
            // Queues the stored procedure PUBLIC_PERSON_GET_DEFINITION; the callback receives the
            // command, adds this person's Hashcode as @hashcode and reads the result.
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_GET_DEFINITION",

            (command) =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode)); // Hashcode des Kunden

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        // Each row is read into this object by DefinitionReadDataReader, and dirty
                        // flags are cleared after it, so values from the database do not count as
                        // changes. With several rows the last row's values remain; with none, the
                        // fields stay as they were.
                        while (reader.Read())
                        {
                            DefinitionReadDataReader(Configuration, _client, this, reader);
                            ClearDirtyFlags();
                        }
                    }
                }
                );
            // DefaultClient is looked up in the shared Clients collection by
            // DefaultClientHashcode, using whatever value that field has when this line runs, and
            // then IsLoaded is set.
            DefaultClient = DataCollection.CurrentInstance.Clients[DefaultClientHashcode];
            IsLoaded = true;
        }
        #endregion
        #endregion
    }
}
