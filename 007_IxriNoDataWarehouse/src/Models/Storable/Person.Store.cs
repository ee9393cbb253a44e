/*
 * Loads a person's three certificate documents from their stored hashcodes, and persists the whole
 * person record together with its attached children. Store is the entry point. It calls
 * StoreSpecifiedDocuments and then StoreDefinition, which hands _client a callback that fills the
 * stored procedure with every person field. Next it stamps each document, image and notice with
 * this person's Hashcode and OwnerType.Person, stores those collections and saves relations. It
 * then synchronizes the person unless it is crew or a user, bulk-saves property values, refreshes
 * Created and Changed, and raises a PersonChanged flag for customers and suppliers that are a
 * person or company. Any exception along this path is logged against this person and rethrown.
 */
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase, IStorable, IStorableBase, IPopupStorable, IExportable, IImportable, IComparable, IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener
    {
        #region Additional loading methods

        /// <summary>
        /// Rebuilds RegisterExtract, TaxIDCertificate and IdentificationCertificate from their
        /// hashcode strings. Each certificate follows the same three steps: create a Document owned
        /// by a person, load it by hashcode, then mark it loaded and stored. A certificate whose
        /// hashcode is null or empty is skipped, so its property keeps whatever value it already
        /// had, which may be null.
        /// </summary>
        private void LoadSpecifiedDocuments()
        {
            // String.IsNullOrEmpty rejects only null and "". A hashcode of " " therefore still
            // builds a Document and calls Load with that whitespace key.
            if (!String.IsNullOrEmpty(RegisterExtractHashcode))
            {
                var doc = new Document();
                // OwnerType and Hashcode are set before Load, so Load runs with both already in
                // place.
                doc.OwnerType = OwnerType.Person;
                doc.Hashcode = RegisterExtractHashcode;
                doc.Load();
                // These two flags are set after Load returns, whatever Load found. The document is
                // then treated as already persisted by code that checks them.
                doc.IsLoaded = true;
                doc.IsStored = true;
                RegisterExtract = doc;
            }
            // This is the same build, load and flag sequence for the tax ID certificate. Its
            // result is kept in TaxIDCertificate.
            if (!String.IsNullOrEmpty(TaxIDCertificateHashcode))
            {
                var doc = new Document();
                doc.OwnerType = OwnerType.Person;
                doc.Hashcode = TaxIDCertificateHashcode;
                doc.Load();
                doc.IsLoaded = true;
                doc.IsStored = true;
                TaxIDCertificate = doc;
            }
            // This is the same sequence again for the identification certificate, kept in
            // IdentificationCertificate.
            if (!String.IsNullOrEmpty(IdentificationCertificateHashcode))
            {
                var doc = new Document();
                doc.OwnerType = OwnerType.Person;
                doc.Hashcode = IdentificationCertificateHashcode;
                doc.Load();
                doc.IsLoaded = true;
                doc.IsStored = true;
                IdentificationCertificate = doc;
            }
        }

        #endregion Additional loading methods

        #region Additional Store methods

        /// <summary>
        /// Runs the full save in a fixed order. Certificates and the definition come first, then
        /// the owned children, relations, synchronization and property values, and the flag comes
        /// last. Steps that finished before an exception are not undone here: the exception is only
        /// logged and rethrown. The method is virtual, so a subclass can replace this sequence.
        /// </summary>
        public virtual void Store()
        {
            try
            {
                // StoreSpecifiedDocuments runs before StoreDefinition. StoreDefinition reads the
                // certificate hashcodes from the RegisterExtract, TaxIDCertificate and
                // IdentificationCertificate objects, not from the hashcode strings.
                StoreSpecifiedDocuments();
                // The definition is handed to the client before any child rows are stamped. The
                // owner hashcode given to the children below is the same Hashcode value passed as
                // @hashcode.
                StoreDefinition();

                // Each document gets this person's Hashcode and OwnerType.Person before
                // StoringHelper stores the collection, so the stored entries carry their owner. An
                // empty collection makes the loop do nothing, but StoreStorables is still called
                // with it. The loop dereferences Documents, so a null collection throws and goes
                // through the catch below.
                foreach (var entry in Documents)
                {
                    entry.OwnerHashcode = Hashcode;
                    entry.OwnerType = OwnerType.Person;
                }
                StoringHelper.StoreStorables(Documents);
                // Images get the same owner stamping before they are stored, so each stored image
                // is tied to this person.
                foreach (var entry in Images)
                {
                    entry.OwnerHashcode = Hashcode;
                    entry.OwnerType = OwnerType.Person;
                }
                StoringHelper.StoreStorables(Images);

                // Notices are stamped the same way but saved through
                // StoringProcessor.HandleStorable rather than StoringHelper.StoreStorables. Both
                // paths receive entries that already carry this person's Hashcode.
                foreach (var entry in Notices)
                {
                    entry.OwnerHashcode = Hashcode;
                    entry.OwnerType = OwnerType.Person;
                }
                StoringProcessor.HandleStorable<Notice>(Notices);
                // Relations are saved only after the documents, images and notices have been
                // handed on.
                SaveRelations();
                // Synchronization is skipped only for Crew and User. For example, a Customer or
                // Supplier is passed to SynchronizePerson, while a Crew member is not.
                if (PersonType != PersonType.Crew && PersonType != PersonType.User)
                {
                    PersonSynchronizeController.SynchronizePerson(this);
                }

                // Property values are bulk-saved after synchronization and before the timestamps
                // are refreshed.
                this.BulkSavePropertyValues();
                // Created and Changed are each set from a separate DateTime.Now read, so Changed
                // can be a few ticks later than Created. Created is overwritten on every call to
                // Store. Neither value is passed to StoreDefinition, so these assignments change
                // only the object itself.
                Created = DateTime.Now;
                Changed = DateTime.Now;

                // Both conditions must hold for the flag. A Customer with PersonVariation.Company
                // sets PersonChanged, while a Customer with any other variation, or a Crew person
                // with PersonVariation.Person, does not. The flag is set last, after every earlier
                // step has succeeded.
                if (PersonType.In(PersonType.Customer, PersonType.Supplier)
                    && PersonVariation.In(PersonVariation.Person, PersonVariation.Company))
                {
                    FlagsController.SetFlag(this, FlagType.PersonChanged, null);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with this person as context. The bare throw then
                // rethrows the original exception with its stack trace intact.
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Builds the call to PUBLIC_PERSON_CREATE_DEFINITION with one parameter per person field.
        /// Each parameter name must match the procedure's parameter of the same name. Null
        /// references are turned into fixed fallback values, and which fallback is used differs
        /// from field to field.
        /// </summary>
        private void StoreDefinition()
        {
            // The lambda receives the command, adds every parameter and executes it. All Add calls
            // must stay before ExecuteNonQuery, because parameters added after it would not reach
            // that execution.
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_CREATE_DEFINITION", command =>
            {
                // Hashcode identifies the person row. It is also the value stamped on documents,
                // images and notices as their OwnerHashcode.
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                // PersonType is dereferenced without a null check, so a person without a
                // PersonType throws here.
                command.Parameters.Add(_client.CreateParameter("@personType", PersonType.NumericValue));
                // For lookup objects passed by NumericValue, a missing value becomes 0. For
                // example, a null PersonVariation is sent as 0, not as null.
                command.Parameters.Add(_client.CreateParameter("@personVariation", PersonVariation != null ? PersonVariation.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@company", Company));
                command.Parameters.Add(_client.CreateParameter("@name2", Name2));
                command.Parameters.Add(_client.CreateParameter("@street", Street));
                command.Parameters.Add(_client.CreateParameter("@city", City));
                command.Parameters.Add(_client.CreateParameter("@zipcode", Zipcode));
                command.Parameters.Add(_client.CreateParameter("@assignmentHashcode", AssignmentHashcode));
                // A missing Country is sent as an empty ISO code rather than null.
                command.Parameters.Add(_client.CreateParameter("@countryISOCode", Country != null ? Country.IsoCode : ""));
                command.Parameters.Add(_client.CreateParameter("@addressAddition", AddressAddition));
                command.Parameters.Add(_client.CreateParameter("@addressAddition2", AddressAddition2));
                command.Parameters.Add(_client.CreateParameter("@addressAddition3", AddressAddition3));
                command.Parameters.Add(_client.CreateParameter("@addressParentHashcode", AddressParentHashcode));
                command.Parameters.Add(_client.CreateParameter("@contactParentHashcode", ContactParentHashcode));
                // Gender is sent by its Hashcode and Sex by its NumericValue. A missing Gender or
                // Title is sent as string.Empty.
                command.Parameters.Add(_client.CreateParameter("@gender", Gender != null ? Gender.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@titleHashcode", this.Title != null ? this.Title.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@firstname", Firstname));
                command.Parameters.Add(_client.CreateParameter("@lastname", Lastname));
                command.Parameters.Add(_client.CreateParameter("@sex", Sex != null ? Sex.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@tel", Tel));
                command.Parameters.Add(_client.CreateParameter("@tel2", Tel2));
                command.Parameters.Add(_client.CreateParameter("@mobile", Mobile));
                command.Parameters.Add(_client.CreateParameter("@phoneIsBlocked", PhoneIsBlocked));
                command.Parameters.Add(_client.CreateParameter("@position", this.Position));
                command.Parameters.Add(_client.CreateParameter("@popup", Popup));
                // The default UI language falls back to 1, not 0, when it is not set.
                command.Parameters.Add(_client.CreateParameter("@defaultUILanguage", DefaultUILanguage != null ? DefaultUILanguage.NumericValue : 1));
                command.Parameters.Add(_client.CreateParameter("@fax", Fax));
                command.Parameters.Add(_client.CreateParameter("@email", Email));
                command.Parameters.Add(_client.CreateParameter("@webAddress", WebAddress));
                command.Parameters.Add(_client.CreateParameter("@customerNumber", CustomerNumber));
                // A missing PersonGroup is sent as null, unlike Gender and Title, which send an
                // empty string.
                command.Parameters.Add(_client.CreateParameter("@personGroupHashcode", this.PersonGroup != null ? this.PersonGroup.Hashcode : null));

                // The null-conditional sends null when DataWarehouseCustClass is missing, instead
                // of a numeric fallback.
                command.Parameters.Add(_client.CreateParameter("@dataWarehouseCustClass", DataWarehouseCustClass?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@addition", Addition));
                command.Parameters.Add(_client.CreateParameter("@addition2", Addition2));
                command.Parameters.Add(_client.CreateParameter("@addition3", Addition3));

                // CustomerSince and Birthday are sent as text in yyyy-MM-dd HH:mm:ss form, with no
                // fractional seconds, or null when they have no value. ToString is called without
                // a format provider. In .NET custom formats ':' is the culture's time separator,
                // so the current culture can change that character.
                command.Parameters.Add(_client.CreateParameter("@customerSince", CustomerSince.HasValue ? CustomerSince.Value.ToString("yyyy-MM-dd HH:mm:ss") : null));
                command.Parameters.Add(_client.CreateParameter("@birthday", Birthday.HasValue ? Birthday.Value.ToString("yyyy-MM-dd HH:mm:ss") : null));
                command.Parameters.Add(_client.CreateParameter("@vat", VAT));
                // LastPositiveVatCheck and the other date-like fields further down are passed as
                // values, not formatted into text like the two above.
                command.Parameters.Add(_client.CreateParameter("@lastPositiveVatCheck", LastPositiveVatCheck));
                // Convert.ToInt32 sends these flags as integers, for example a boolean true as 1
                // and false as 0.
                command.Parameters.Add(_client.CreateParameter("@advertisingAllowed", Convert.ToInt32(AdvertisingAllowed)));
                command.Parameters.Add(_client.CreateParameter("@newsletterAdvertisingAllowed", Convert.ToInt32(NewsletterAdvertisingAllowed)));
                command.Parameters.Add(_client.CreateParameter("@newsletterOptInSentDate", NewsletterAdvertisingAllowedOptInSent));
                command.Parameters.Add(_client.CreateParameter("@newsletterOptInConfirmedDate", NewsletterAdvertisingAllowedOptInConfirmed));
                command.Parameters.Add(_client.CreateParameter("@newsletterOptOutDate", NewsletterAdvertisingAllowedOptOut));
                command.Parameters.Add(_client.CreateParameter("@details", Details));
                command.Parameters.Add(_client.CreateParameter("@block", Convert.ToInt32(Block)));
                // Currency and PriceGroup fall back to 0 when they are not set.
                command.Parameters.Add(_client.CreateParameter("@currency", Currency != null ? Currency.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@priceGroup", PriceGroup != null ? PriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@taxHashcode", TaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@shippingHashcode", ShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@shippingReturnHashcode", ShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@paymentHashcode", PaymentHashcode));
                // Every Valuta field uses the null-conditional, so a missing valuta is sent as
                // null rather than 0.
                command.Parameters.Add(_client.CreateParameter("@valuta", Valuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@termsHashcode", TermsHashcode));
                // Installation, manufacturing, selling, charter, purchase and service each repeat
                // the same block: price group with a 0 fallback, tax, shipping, payment, valuta
                // and terms. Only the selling and purchase blocks lack a shipping-return
                // parameter.
                command.Parameters.Add(_client.CreateParameter("@installationPriceGroup", InstallationPriceGroup != null ? InstallationPriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@installationTaxHashcode", InstallationTaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@installationShippingHashcode", InstallationShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@installationShippingReturnHashcode", InstallationShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@installationPaymentHashcode", InstallationPaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@installationValuta", InstallationValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@installationTermsHashcode", InstallationTermsHashcode));
                command.Parameters.Add(_client.CreateParameter("@manufacturingPriceGroup", ManufacturingPriceGroup != null ? ManufacturingPriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@manufacturingTaxHashcode", ManufacturingTaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@manufacturingShippingHashcode", ManufacturingShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@manufacturingShippingReturnHashcode", ManufacturingShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@manufacturingPaymentHashcode", ManufacturingPaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@manufacturingValuta", ManufacturingValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@manufacturingTermsHashcode", ManufacturingTermsHashcode));
                command.Parameters.Add(_client.CreateParameter("@sellingPriceGroup", SellingPriceGroup != null ? SellingPriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@sellingTaxHashcode", SellingTaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@sellingShippingHashcode", SellingShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@sellingPaymentHashcode", SellingPaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@sellingValuta", SellingValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@sellingTermsHashcode", SellingTermsHashcode));
                command.Parameters.Add(_client.CreateParameter("@charterPriceGroup", CharterPriceGroup != null ? CharterPriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@charterTaxHashcode", CharterTaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@charterShippingHashcode", CharterShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@charterShippingReturnHashcode", CharterShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@charterPaymentHashcode", CharterPaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@charterValuta", CharterValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@charterTermsHashcode", CharterTermsHashcode));
                command.Parameters.Add(_client.CreateParameter("@purchasePriceGroup", PurchasePriceGroup != null ? PurchasePriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@purchaseTaxHashcode", PurchaseTaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@purchaseShippingHashcode", PurchaseShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@purchasePaymentHashcode", PurchasePaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@purchaseValuta", PurchaseValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@purchaseTermsHashcode", PurchaseTermsHashcode));
                command.Parameters.Add(_client.CreateParameter("@servicePriceGroup", ServicePriceGroup != null ? ServicePriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@serviceTaxHashcode", ServiceTaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@serviceShippingHashcode", ServiceShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@serviceShippingReturnHashcode", ServiceShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@servicePaymentHashcode", ServicePaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@serviceValuta", ServiceValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@serviceTermsHashcode", ServiceTermsHashcode));
                // The reminder block has shipping, shipping return, payment, valuta and terms, but
                // no price group or tax.
                command.Parameters.Add(_client.CreateParameter("@reminderShippingHashcode", ReminderShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@reminderShippingReturnHashcode", ReminderShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@reminderPaymentHashcode", ReminderPaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@reminderValuta", ReminderValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@reminderTermsHashcode", ReminderTermsHashcode));
                // Credit limits and the discount fields are passed through unchanged, so whatever
                // ranges they have are not enforced here.
                command.Parameters.Add(_client.CreateParameter("@creditLimit", CreditLimit));
                command.Parameters.Add(_client.CreateParameter("@creditLimitProposal", CreditLimitProposal));
                command.Parameters.Add(_client.CreateParameter("@discountRentalMaterial", DiscountRentalMaterial));
                command.Parameters.Add(_client.CreateParameter("@discountSaleMaterial", DiscountSaleMaterial));
                command.Parameters.Add(_client.CreateParameter("@discountConsumables", DiscountConsumables));
                command.Parameters.Add(_client.CreateParameter("@discountStaff", DiscountStaff));
                command.Parameters.Add(_client.CreateParameter("@discountTransport", DiscountTransport));
                command.Parameters.Add(_client.CreateParameter("@accounting", AccountingHashcode));
                command.Parameters.Add(_client.CreateParameter("@rentalScaleHashcode", RentalScaleHashcode));
                command.Parameters.Add(_client.CreateParameter("@accountNumber", AccountNumber));
                command.Parameters.Add(_client.CreateParameter("@isMasterAccount", IsMasterAccount));
                // The first bank block has fourteen parameters. They run from code and name
                // through IBAN, BIC, holder, address, PayPal and SEPA mandate number and date, to
                // the two validity flags.
                command.Parameters.Add(_client.CreateParameter("@bankCode", BankCode));
                command.Parameters.Add(_client.CreateParameter("@bankName", BankName));
                command.Parameters.Add(_client.CreateParameter("@bankAccountNumber", BankAccountNumber));
                command.Parameters.Add(_client.CreateParameter("@bankIBAN", BankIBAN));
                command.Parameters.Add(_client.CreateParameter("@bankBIC", BankBIC));
                command.Parameters.Add(_client.CreateParameter("@bankAccountHolder", BankAccountHolder));
                command.Parameters.Add(_client.CreateParameter("@bankStreet", BankStreet));
                command.Parameters.Add(_client.CreateParameter("@bankZipcode", BankZipcode));
                command.Parameters.Add(_client.CreateParameter("@bankCity", BankCity));
                command.Parameters.Add(_client.CreateParameter("@bankPayPal", BankPayPal));
                command.Parameters.Add(_client.CreateParameter("@bankSEPAMandateNumber", BankSEPAMandateNumber));
                command.Parameters.Add(_client.CreateParameter("@bankSEPAMandateDate", BankSEPAMandateDate));
                command.Parameters.Add(_client.CreateParameter("@bankIbanValid", BankIbanValid));
                command.Parameters.Add(_client.CreateParameter("@bankDataValid", BankDataValid));
                // The second bank block carries the same fourteen kinds of value with a 2 suffix,
                // listed in a different order.
                command.Parameters.Add(_client.CreateParameter("@bankCode2", BankCode2));
                command.Parameters.Add(_client.CreateParameter("@bankName2", BankName2));
                command.Parameters.Add(_client.CreateParameter("@bankAccountNumber2", BankAccountNumber2));
                command.Parameters.Add(_client.CreateParameter("@bankStreet2", BankStreet2));
                command.Parameters.Add(_client.CreateParameter("@bankZipcode2", BankZipcode2));
                command.Parameters.Add(_client.CreateParameter("@bankCity2", BankCity2));
                command.Parameters.Add(_client.CreateParameter("@bankIBAN2", BankIBAN2));
                command.Parameters.Add(_client.CreateParameter("@bankBIC2", BankBIC2));
                command.Parameters.Add(_client.CreateParameter("@bankAccountHolder2", BankAccountHolder2));
                command.Parameters.Add(_client.CreateParameter("@bankPayPal2", BankPayPal2));
                command.Parameters.Add(_client.CreateParameter("@bankSEPAMandateNumber2", BankSEPAMandateNumber2));
                command.Parameters.Add(_client.CreateParameter("@bankSEPAMandateDate2", BankSEPAMandateDate2));
                command.Parameters.Add(_client.CreateParameter("@bankIban2Valid", BankIban2Valid));
                command.Parameters.Add(_client.CreateParameter("@bankData2Valid", BankData2Valid));
                // These hashcodes come from the loaded Document objects, with string.Empty when an
                // object is null. A person whose RegisterExtractHashcode string is set, but whose
                // RegisterExtract object is null, is therefore written with an empty register
                // extract hashcode.
                command.Parameters.Add(_client.CreateParameter("@registerExtractHashcode", RegisterExtract != null ? RegisterExtract.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@taxIDCertificateHashcode", TaxIDCertificate != null ? TaxIDCertificate.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@identificationCertificateHashcode", IdentificationCertificate != null ? IdentificationCertificate.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@directoryDocumentPath", DirectoryDocumentPath));
                command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                command.Parameters.Add(_client.CreateParameter("@discountService", DiscountService));
                command.Parameters.Add(_client.CreateParameter("@targetMargin", TargetMargin));
                command.Parameters.Add(_client.CreateParameter("@delcredere", Delcredere));
                command.Parameters.Add(_client.CreateParameter("@centralRegulationDiscount", CentralRegulationDiscount));
                // PreferredContact falls back to 0 when it is not set.
                command.Parameters.Add(_client.CreateParameter("@preferredContact", PreferredContact != null ? PreferredContact.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@intrastat", Intrastat));
                command.Parameters.Add(_client.CreateParameter("@maintenanceContract", MaintenanceContract));
                // Seven key account manager hashcodes follow, one each for rental, selling,
                // service, manufacturing, installation, indoor service and field service.
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerRentalHashcode", KeyAccountManagerRentalHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerSellingHashcode", KeyAccountManagerSellingHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerServiceHashcode", KeyAccountManagerServiceHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerManufacturingHashcode", KeyAccountManagerManufacturingHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerInstallationHashcode", KeyAccountManagerInstallationHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerIndoorServiceHashcode", KeyAccountManagerIndoorServiceHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerFieldServiceHashcode", KeyAccountManagerFieldServiceHashcode));
                command.Parameters.Add(_client.CreateParameter("@alternativeInvoiceRecipientHashcode", AlternativeInvoiceRecipientHashcode));
                // Two kickback partner hashcodes are sent, plus the invoice email and the
                // printed-invoice-only setting.
                command.Parameters.Add(_client.CreateParameter("@kickbackPartnerHashcode", KickbackPartnerHashcode));
                command.Parameters.Add(_client.CreateParameter("@kickback2PartnerHashcode", Kickback2PartnerHashcode));
                command.Parameters.Add(_client.CreateParameter("@invoiceEmail", InvoiceEmail));
                command.Parameters.Add(_client.CreateParameter("@onlyPrintedInvoice", OnlyPrintedInvoice));
                command.Parameters.Add(_client.CreateParameter("@solvencyIndex", SolvencyIndex));
                command.Parameters.Add(_client.CreateParameter("@lastSolvencyCheck", LastSolvencyCheck));
                command.Parameters.Add(_client.CreateParameter("@transportationSelfInsured", TransportationSelfInsured));
                command.Parameters.Add(_client.CreateParameter("@customerNumberForSupplier", CustomerNumberForSupplier));
                command.Parameters.Add(_client.CreateParameter("@customerSinceForSupplier", CustomerSinceForSupplier));
                command.Parameters.Add(_client.CreateParameter("@doaRule", DoaRule));
                command.Parameters.Add(_client.CreateParameter("@cancellationRule", CancellationRule));
                command.Parameters.Add(_client.CreateParameter("@warrantyRule", WarrantyRule));
                command.Parameters.Add(_client.CreateParameter("@lastBalanceUpdate", LastBalanceUpdate));
                command.Parameters.Add(_client.CreateParameter("@dateHistoryApproved", DateHistoryApproved));
                command.Parameters.Add(_client.CreateParameter("@dateHistoryRevoked", DateHistoryRevoked));
                command.Parameters.Add(_client.CreateParameter("@historyEnabled", HistoryEnabled));
                command.Parameters.Add(_client.CreateParameter("@automationPausedUntil", AutomationPausedUntil));
                command.Parameters.Add(_client.CreateParameter("@isFiscalUnity", Convert.ToInt32(IsFiscalUnity)));
                // Seven article categories each get three kickback parameters: is-kickbackable,
                // margin and base-is-turnover. The categories are undefined, rental, selling,
                // crew, transport, consumable and stockless, giving 21 parameters from here to the
                // base-is-turnover group.
                command.Parameters.Add(_client.CreateParameter("@undefinedArticleIsKickbackable", UndefinedArticleIsKickbackable));
                command.Parameters.Add(_client.CreateParameter("@rentalArticleIsKickbackable", RentalArticleIsKickbackable));
                command.Parameters.Add(_client.CreateParameter("@sellingArticleIsKickbackable", SellingArticleIsKickbackable));
                command.Parameters.Add(_client.CreateParameter("@crewArticleIsKickbackable", CrewArticleIsKickbackable));
                command.Parameters.Add(_client.CreateParameter("@transportArticleIsKickbackable", TransportArticleIsKickbackable));
                command.Parameters.Add(_client.CreateParameter("@consumableArticleIsKickbackable", ConsumableArticleIsKickbackable));
                command.Parameters.Add(_client.CreateParameter("@stocklessArticleIsKickbackable", StocklessArticleIsKickbackable));
                command.Parameters.Add(_client.CreateParameter("@undefinedArticleKickbackMarge", UndefinedArticleKickbackMarge));
                command.Parameters.Add(_client.CreateParameter("@rentalArticleKickbackMarge", RentalArticleKickbackMarge));
                command.Parameters.Add(_client.CreateParameter("@sellingArticleKickbackMarge", SellingArticleKickbackMarge));
                command.Parameters.Add(_client.CreateParameter("@crewArticleKickbackMarge", CrewArticleKickbackMarge));
                command.Parameters.Add(_client.CreateParameter("@transportArticleKickbackMarge", TransportArticleKickbackMarge));
                command.Parameters.Add(_client.CreateParameter("@consumableArticleKickbackMarge", ConsumableArticleKickbackMarge));
                command.Parameters.Add(_client.CreateParameter("@stocklessArticleKickbackMarge", StocklessArticleKickbackMarge));
                command.Parameters.Add(_client.CreateParameter("@undefinedArticleKickbackBaseIsTurnover", UndefinedArticleKickbackBaseIsTurnover));
                command.Parameters.Add(_client.CreateParameter("@rentalArticleKickbackBaseIsTurnover", RentalArticleKickbackBaseIsTurnover));
                command.Parameters.Add(_client.CreateParameter("@sellingArticleKickbackBaseIsTurnover", SellingArticleKickbackBaseIsTurnover));
                command.Parameters.Add(_client.CreateParameter("@crewArticleKickbackBaseIsTurnover", CrewArticleKickbackBaseIsTurnover));
                command.Parameters.Add(_client.CreateParameter("@transportArticleKickbackBaseIsTurnover", TransportArticleKickbackBaseIsTurnover));
                command.Parameters.Add(_client.CreateParameter("@consumableArticleKickbackBaseIsTurnover", ConsumableArticleKickbackBaseIsTurnover));
                command.Parameters.Add(_client.CreateParameter("@stocklessArticleKickbackBaseIsTurnover", StocklessArticleKickbackBaseIsTurnover));
                command.Parameters.Add(_client.CreateParameter("@loadingDateTime", LoadingDateTime));
                // LoadingType falls back to -1, not 0, so an unset loading type is sent as -1.
                command.Parameters.Add(_client.CreateParameter("@loadingType", LoadingType != null ? LoadingType.NumericValue : -1));
                // TruckApproachType and CustomerType send null when they are missing.
                command.Parameters.Add(_client.CreateParameter("@truckApproachType", TruckApproachType?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@customerType", CustomerType?.NumericValue));
                // The forklift, pays-release and monthly-invoice flags are converted to integers
                // with Convert.ToInt32.
                command.Parameters.Add(_client.CreateParameter("@forkLifterAvailable", Convert.ToInt32(ForkLifterAvailable)));
                command.Parameters.Add(_client.CreateParameter("@paysRelease", Convert.ToInt32(PaysRelease)));
                command.Parameters.Add(_client.CreateParameter("@monthlyInvoice", Convert.ToInt32(MonthlyInvoice)));
                command.Parameters.Add(_client.CreateParameter("@directions", Directions));
                command.Parameters.Add(_client.CreateParameter("@deliveryInformation", DeliveryInformation));
                // The identity, register, court, tax, VAT and routing identifiers are passed as
                // they stand, with no fallback for null.
                command.Parameters.Add(_client.CreateParameter("@identityCardNumber", IdentityCardNumber));
                command.Parameters.Add(_client.CreateParameter("@registerNumber", RegisterNumber));
                command.Parameters.Add(_client.CreateParameter("@localCourt", LocalCourt));
                command.Parameters.Add(_client.CreateParameter("@taxNumber", TaxNumber));
                command.Parameters.Add(_client.CreateParameter("@vATIDNumber", VATIDNumber));
                command.Parameters.Add(_client.CreateParameter("@leitwegId", LeitwegId));
                command.Parameters.Add(_client.CreateParameter("@isPersonallyLiablePartner", Convert.ToInt32(IsPersonallyLiablePartner)));
                command.Parameters.Add(_client.CreateParameter("@legalFormHashcode", LegalFormHashcode));
                command.Parameters.Add(_client.CreateParameter("@departmentHashcode", DepartmentHashcode));
                command.Parameters.Add(_client.CreateParameter("@defaultClientHashcode", DefaultClientHashcode));
                // A missing Insurance is sent as a null hashcode.
                command.Parameters.Add(_client.CreateParameter("@insuranceHashcode", Insurance?.Hashcode));
                // IsArchived is sent as an integer through Convert.ToInt32. DateArchived is passed
                // as its own value.
                command.Parameters.Add(_client.CreateParameter("@isArchived", Convert.ToInt32(IsArchived)));
                command.Parameters.Add(_client.CreateParameter("@dateArchived", DateArchived));

                // ExecuteNonQuery runs the procedure once all parameters are in place. Its
                // affected-row count is not used.
                command.ExecuteNonQuery();
            });
        }
        #endregion Additional Store methods
    }

}
