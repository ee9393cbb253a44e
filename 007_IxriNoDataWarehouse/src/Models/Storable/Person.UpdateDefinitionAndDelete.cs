/*
 * Writes a person record to the database, keeps its three single attached documents in line with
 * it, and removes the person together with what depends on it. Each database action is a delegate
 * handed to _client.QueueDbStoredProcCommand, which fills the command with parameters taken from
 * the person's properties and then calls ExecuteNonQuery. UpdateSpecifiedDocuments stores newly
 * attached documents under this person's hashcode, copies their hashcodes back into the person,
 * and deletes documents held in the Removed fields. Delete queues the definition delete, drops the
 * person from the shared in-memory collection, removes documents, images, notices and supplies,
 * and then synchronizes. Failures during Delete are logged and rethrown.
 */
using AutoMapper;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Data;
using RenreTra.TransferModels;
using CyraRex.DataWarehouse;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase, IStorable, IStorableBase, IPopupStorable, IExportable, IImportable, IComparable, IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener
    {
        #region StoringMethods

        /// <summary>
        /// Queues one call of the update procedure, which sends every stored field of the person in
        /// a single command. The body is a delegate that captures this object, so the properties
        /// are read when the queued delegate runs, not when UpdateDefinition is called. Any change
        /// made between queuing and running is therefore what reaches the database. The method
        /// returns nothing, and the count that ExecuteNonQuery returns is discarded.
        /// </summary>
        private void UpdateDefinition()
        {
            // The delegate receives the command prepared for the named procedure and adds one
            // parameter per field before running it. A parameter's name is what the procedure
            // receives it under, so renaming a parameter here changes which procedure parameter
            // gets the value.
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_UPDATE_DEFINITION", delegate (IDbCommand command)
            {
                // The hashcode is the person's key. DeleteDefinition sends the same value under
                // the same parameter name.
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                // Lookup objects that expose NumericValue are sent as that number. A missing
                // PersonVariation becomes 0 rather than null. Sex, Currency, every price group and
                // PreferredContact use the same 0 fallback further down.
                command.Parameters.Add(_client.CreateParameter("@personVariation", PersonVariation != null ? PersonVariation.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@company", Company));
                command.Parameters.Add(_client.CreateParameter("@name2", Name2));
                command.Parameters.Add(_client.CreateParameter("@street", Street));
                command.Parameters.Add(_client.CreateParameter("@city", City));
                command.Parameters.Add(_client.CreateParameter("@zipcode", Zipcode));
                command.Parameters.Add(_client.CreateParameter("@assignmentHashcode", AssignmentHashcode));
                // Country is sent by its ISO code, and an empty string is sent when no country is
                // set. This parameter therefore never carries null, even for a person without a
                // country.
                command.Parameters.Add(_client.CreateParameter("@countryISOCode", Country != null ? Country.IsoCode : ""));
                command.Parameters.Add(_client.CreateParameter("@addressAddition", AddressAddition));
                command.Parameters.Add(_client.CreateParameter("@addressAddition2", AddressAddition2));
                command.Parameters.Add(_client.CreateParameter("@addressAddition3", AddressAddition3));
                command.Parameters.Add(_client.CreateParameter("@addressParentHashcode", AddressParentHashcode));
                command.Parameters.Add(_client.CreateParameter("@contactParentHashcode", ContactParentHashcode));
                // Gender and Title are sent by hashcode and fall back to string.Empty when unset.
                // Parameters written with ?. further down pass null instead when their object is
                // missing.
                command.Parameters.Add(_client.CreateParameter("@gender", Gender != null ? Gender.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@titleHashcode", Title != null ? Title.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@firstname", Firstname));
                command.Parameters.Add(_client.CreateParameter("@lastname", Lastname));
                command.Parameters.Add(_client.CreateParameter("@sex", Sex != null ? Sex.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@tel", Tel));
                command.Parameters.Add(_client.CreateParameter("@tel2", Tel2));
                command.Parameters.Add(_client.CreateParameter("@mobile", Mobile));
                // PhoneIsBlocked is passed as its own value. Flags such as AdvertisingAllowed are
                // run through Convert.ToInt32 first.
                command.Parameters.Add(_client.CreateParameter("@phoneIsBlocked", PhoneIsBlocked));
                command.Parameters.Add(_client.CreateParameter("@position", Position));
                command.Parameters.Add(_client.CreateParameter("@popup", Popup));
                // DefaultUILanguage falls back to 1 when null, not to the 0 that the other lookups
                // use. Changing this fallback changes what is stored for every person without a
                // language set.
                command.Parameters.Add(_client.CreateParameter("@defaultUILanguage", DefaultUILanguage != null ? DefaultUILanguage.NumericValue : 1));
                command.Parameters.Add(_client.CreateParameter("@fax", Fax));
                command.Parameters.Add(_client.CreateParameter("@email", Email));
                command.Parameters.Add(_client.CreateParameter("@webAddress", WebAddress));
                command.Parameters.Add(_client.CreateParameter("@customerNumber", CustomerNumber));
                // PersonGroup?.Hashcode yields null when no group is set. Here, unlike Title or
                // Gender, a missing reference reaches CreateParameter as null rather than as an
                // empty string. Insurance further down behaves the same way.
                command.Parameters.Add(_client.CreateParameter("@personGroupHashcode", PersonGroup?.Hashcode));
                // ?.NumericValue produces a nullable number: null when DataWarehouseCustClass is
                // unset, otherwise its value. Every Valuta parameter, TruckApproachType and
                // CustomerType follow the same pattern, so they never fall back to 0.
                command.Parameters.Add(_client.CreateParameter("@dataWarehouseCustClass", DataWarehouseCustClass?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@addition", Addition));
                command.Parameters.Add(_client.CreateParameter("@addition2", Addition2));
                command.Parameters.Add(_client.CreateParameter("@addition3", Addition3));
                // CustomerSince and Birthday are nullable. They are sent as text in year-month-day
                // hour:minute:second form with a 24-hour clock, or as null when unset. Other
                // values, such as LastPositiveVatCheck, are handed over without any formatting.
                command.Parameters.Add(_client.CreateParameter("@customerSince", CustomerSince?.ToString("yyyy-MM-dd HH:mm:ss")));
                command.Parameters.Add(_client.CreateParameter("@birthday", Birthday?.ToString("yyyy-MM-dd HH:mm:ss")));
                command.Parameters.Add(_client.CreateParameter("@vat", VAT));
                command.Parameters.Add(_client.CreateParameter("@lastPositiveVatCheck", LastPositiveVatCheck));
                // Convert.ToInt32 sends these flags as integers, which for a bool is 1 for true
                // and 0 for false. Block, IsFiscalUnity, ForkLifterAvailable, PaysRelease,
                // MonthlyInvoice, IsPersonallyLiablePartner and IsArchived are converted the same
                // way. Flags without the conversion go through as their own value.
                command.Parameters.Add(_client.CreateParameter("@advertisingAllowed", Convert.ToInt32(AdvertisingAllowed)));
                command.Parameters.Add(_client.CreateParameter("@newsletterAdvertisingAllowed", Convert.ToInt32(NewsletterAdvertisingAllowed)));
                command.Parameters.Add(_client.CreateParameter("@newsletterOptInSentDate", NewsletterAdvertisingAllowedOptInSent));
                command.Parameters.Add(_client.CreateParameter("@newsletterOptInConfirmedDate", NewsletterAdvertisingAllowedOptInConfirmed));
                command.Parameters.Add(_client.CreateParameter("@newsletterOptOutDate", NewsletterAdvertisingAllowedOptOut));
                command.Parameters.Add(_client.CreateParameter("@details", Details));
                command.Parameters.Add(_client.CreateParameter("@block", Convert.ToInt32(Block)));
                command.Parameters.Add(_client.CreateParameter("@currency", Currency != null ? Currency.NumericValue : 0));
                // PriceGroup starts a repeating block: a price group as a number (0 when null),
                // then tax, shipping, shipping-return and payment hashcodes, valuta as a nullable
                // number, and a terms hashcode. The installation, manufacturing, charter and
                // service blocks repeat this full set. The selling and purchase blocks have no
                // shipping-return hashcode, and the reminder block has neither a price group nor a
                // tax hashcode.
                command.Parameters.Add(_client.CreateParameter("@priceGroup", PriceGroup != null ? PriceGroup.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@taxHashcode", TaxHashcode));
                command.Parameters.Add(_client.CreateParameter("@shippingHashcode", ShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@shippingReturnHashcode", ShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@paymentHashcode", PaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@valuta", Valuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@termsHashcode", TermsHashcode));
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
                // The reminder block sends only shipping, shipping-return, payment, valuta and
                // terms.
                command.Parameters.Add(_client.CreateParameter("@reminderShippingHashcode", ReminderShippingHashcode));
                command.Parameters.Add(_client.CreateParameter("@reminderShippingReturnHashcode", ReminderShippingReturnHashcode));
                command.Parameters.Add(_client.CreateParameter("@reminderPaymentHashcode", ReminderPaymentHashcode));
                command.Parameters.Add(_client.CreateParameter("@reminderValuta", ReminderValuta?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@reminderTermsHashcode", ReminderTermsHashcode));
                command.Parameters.Add(_client.CreateParameter("@creditLimit", CreditLimit));
                command.Parameters.Add(_client.CreateParameter("@creditLimitProposal", CreditLimitProposal));
                command.Parameters.Add(_client.CreateParameter("@discountRentalMaterial", DiscountRentalMaterial));
                command.Parameters.Add(_client.CreateParameter("@discountSaleMaterial", DiscountSaleMaterial));
                command.Parameters.Add(_client.CreateParameter("@discountConsumables", DiscountConsumables));
                command.Parameters.Add(_client.CreateParameter("@discountStaff", DiscountStaff));
                command.Parameters.Add(_client.CreateParameter("@discountTransport", DiscountTransport));
                // @accounting is filled from AccountingHashcode. Unlike the other hashcode
                // parameters, its name has no Hashcode suffix, so a search for the property name
                // will not find this parameter name.
                command.Parameters.Add(_client.CreateParameter("@accounting", AccountingHashcode));
                command.Parameters.Add(_client.CreateParameter("@rentalScaleHashcode", RentalScaleHashcode));
                command.Parameters.Add(_client.CreateParameter("@accountNumber", AccountNumber));
                command.Parameters.Add(_client.CreateParameter("@isMasterAccount", IsMasterAccount));
                // The first bank block covers code, name, account number, IBAN, BIC, holder,
                // address, PayPal, SEPA mandate number and date, plus two validity flags that are
                // passed unconverted.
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
                // The second bank block mirrors the first with the same fields in a different
                // order. Its validity parameters are named bankIban2Valid and bankData2Valid, with
                // the digit inside the name rather than at the end.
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
                // The three document hashcodes are read from the document objects, not from
                // RegisterExtractHashcode and its sibling properties. They become string.Empty
                // when no document is attached. UpdateSpecifiedDocuments stores new documents and
                // copies their hashcodes into those properties.
                command.Parameters.Add(_client.CreateParameter("@registerExtractHashcode", RegisterExtract != null ? RegisterExtract.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@taxIDCertificateHashcode", TaxIDCertificate != null ? TaxIDCertificate.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@identificationCertificateHashcode", IdentificationCertificate != null ? IdentificationCertificate.Hashcode : string.Empty));
                command.Parameters.Add(_client.CreateParameter("@directoryDocumentPath", DirectoryDocumentPath));
                command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                command.Parameters.Add(_client.CreateParameter("@discountService", DiscountService));
                command.Parameters.Add(_client.CreateParameter("@targetMargin", TargetMargin));
                command.Parameters.Add(_client.CreateParameter("@delcredere", Delcredere));
                command.Parameters.Add(_client.CreateParameter("@centralRegulationDiscount", CentralRegulationDiscount));
                command.Parameters.Add(_client.CreateParameter("@preferredContact", PreferredContact != null ? PreferredContact.NumericValue : 0));
                command.Parameters.Add(_client.CreateParameter("@intrastat", Intrastat));
                command.Parameters.Add(_client.CreateParameter("@maintenanceContract", MaintenanceContract));
                // Key account managers are sent as one hashcode per area: rental, selling,
                // service, manufacturing, installation, indoor service and field service.
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerRentalHashcode", KeyAccountManagerRentalHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerSellingHashcode", KeyAccountManagerSellingHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerServiceHashcode", KeyAccountManagerServiceHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerManufacturingHashcode", KeyAccountManagerManufacturingHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerInstallationHashcode", KeyAccountManagerInstallationHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerIndoorServiceHashcode", KeyAccountManagerIndoorServiceHashcode));
                command.Parameters.Add(_client.CreateParameter("@keyAccountManagerFieldServiceHashcode", KeyAccountManagerFieldServiceHashcode));
                command.Parameters.Add(_client.CreateParameter("@alternativeInvoiceRecipientHashcode", AlternativeInvoiceRecipientHashcode));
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
                // Kickback settings come as three parallel groups, each covering seven article
                // kinds: undefined, rental, selling, crew, transport, consumable and stockless.
                // The first group says whether the kind counts, the second gives its margin, and
                // the third says whether its base is turnover. A new article kind needs one entry
                // in each group.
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
                // LoadingType falls back to -1 when null. This differs from the 0 used by the
                // other lookups and from the null sent for TruckApproachType just below.
                command.Parameters.Add(_client.CreateParameter("@loadingType", LoadingType != null ? LoadingType.NumericValue : -1));
                command.Parameters.Add(_client.CreateParameter("@truckApproachType", TruckApproachType?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@customerType", CustomerType?.NumericValue));
                command.Parameters.Add(_client.CreateParameter("@forkLifterAvailable", Convert.ToInt32(ForkLifterAvailable)));
                command.Parameters.Add(_client.CreateParameter("@paysRelease", Convert.ToInt32(PaysRelease)));
                command.Parameters.Add(_client.CreateParameter("@monthlyInvoice", Convert.ToInt32(MonthlyInvoice)));
                command.Parameters.Add(_client.CreateParameter("@directions", Directions));
                command.Parameters.Add(_client.CreateParameter("@deliveryInformation", DeliveryInformation));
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
                command.Parameters.Add(_client.CreateParameter("@insuranceHashcode", Insurance?.Hashcode));
                // IsArchived is sent as 1 or 0, while DateArchived is passed unchanged.
                command.Parameters.Add(_client.CreateParameter("@isArchived", Convert.ToInt32(IsArchived)));
                command.Parameters.Add(_client.CreateParameter("@dateArchived", DateArchived));

                // ExecuteNonQuery runs the procedure only after every parameter above is attached.
                // Its returned count is discarded.
                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Brings the three single attached documents in line with the person. A newly attached
        /// document that is not yet stored gets this person as owner, is stored, and has its
        /// hashcode copied into the matching hashcode property. A document held in the matching
        /// Removed field is deleted, and that field is then cleared. The person's Hashcode must
        /// already be set, because it becomes the owner hashcode. The three blocks are independent
        /// and run in a fixed order.
        /// </summary>
        private void UpdateSpecifiedDocuments()
        {
            // A document that is already stored is skipped, so its owner fields are not rewritten.
            // Ownership is assigned only when a document is stored for the first time.
            if (RegisterExtract != null && !RegisterExtract.IsStored)
            {
                RegisterExtract.OwnerType = OwnerType.Person;
                // The owner fields are set before Store so that Store sees this person as the
                // owner of the document it saves.
                RegisterExtract.OwnerHashcode = Hashcode;
                RegisterExtract.Store();
                // Copies the hashcode the document holds after Store into the person. Code that
                // reads RegisterExtractHashcode later then agrees with the attached document.
                RegisterExtractHashcode = RegisterExtract.Hashcode;
            }
            if (RemovedRegisterExtract != null)
            {
                // The removed document is deleted whether or not a new one was stored above.
                RemovedRegisterExtract.Delete();
            }
            // Clearing the field means a later call will not delete the same document again. The
            // assignment runs even when the field was already null.
            RemovedRegisterExtract = null;
            // The tax ID certificate goes through the same store, link and delete steps.
            if (TaxIDCertificate != null && !TaxIDCertificate.IsStored)
            {
                TaxIDCertificate.OwnerType = OwnerType.Person;
                TaxIDCertificate.OwnerHashcode = Hashcode;
                TaxIDCertificate.Store();
                TaxIDCertificateHashcode = TaxIDCertificate.Hashcode;
            }
            if (RemovedTaxIDCertificate != null)
            {
                RemovedTaxIDCertificate.Delete();
            }
            RemovedTaxIDCertificate = null;
            // The identification certificate goes through the same steps, last of the three.
            if (IdentificationCertificate != null && !IdentificationCertificate.IsStored)
            {
                IdentificationCertificate.OwnerType = OwnerType.Person;
                IdentificationCertificate.OwnerHashcode = Hashcode;
                IdentificationCertificate.Store();
                IdentificationCertificateHashcode = IdentificationCertificate.Hashcode;
            }
            if (RemovedIdentificationCertificate != null)
            {
                RemovedIdentificationCertificate.Delete();
            }
            RemovedIdentificationCertificate = null;
        }

        /// <summary>
        /// Removes the person and everything attached to it. The order is: queue the definition
        /// delete, leave the in-memory collection, delete the three attached documents, delete
        /// documents and images, flag and process notices, delete supplies, then synchronize. If
        /// any step throws, the exception is logged against this person and rethrown. This method
        /// undoes nothing, so the steps already done stay done; for example, the definition delete
        /// may already be queued.
        /// </summary>
        public void Delete()
        {
            try
            {
                // The definition delete is queued first, before any dependant is removed.
                DeleteDefinition();
                // The ?. skips the in-memory removal when no DataCollection instance exists.
                // Deleting still goes on in that case.
                DataCollection.CurrentInstance?.AllPersons.Remove(this);
                if (RegisterExtract != null)
                {
                    // Attached documents are deleted whether or not they were stored. The Removed
                    // fields used by UpdateSpecifiedDocuments are left untouched here.
                    RegisterExtract.Delete();
                }
                if (TaxIDCertificate != null)
                {
                    TaxIDCertificate.Delete();
                }
                if (IdentificationCertificate != null)
                {
                    IdentificationCertificate.Delete();
                }
                // Documents and images are handed as whole collections to
                // StoringHelper.DeleteStorables, not deleted item by item.
                StoringHelper.DeleteStorables(Documents);
                StoringHelper.DeleteStorables(Images);

                // Every notice is flagged IsDeleted first. HandleStorable then receives the whole
                // list already marked for deletion, in one call.
                Notices.ForEach(n => n.IsDeleted = true);
                StoringProcessor.HandleStorable(Notices);

                // Supplies are removed by this person's hashcode, with the person treated as the
                // supplier. Delete never clears Hashcode, so the value is still available here.
                Supply.DeleteSuppliesForSupplier(_client, Hashcode);
                // Synchronization runs last, after all local deletes have been issued, and
                // receives this object itself.
                PersonSynchronizeController.SynchronizePerson(this);
                
            }
            catch (Exception e)
            {
                // Logs the failure with this person as context. The bare throw then rethrows the
                // original exception with its stack trace intact, so callers still see the
                // failure.
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Queues the delete procedure with the person's hashcode as its only parameter. As in
        /// UpdateDefinition, Hashcode is read when the delegate runs, not when the delete is
        /// queued.
        /// </summary>
        private void DeleteDefinition()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_DELETE_DEFINITION", delegate (IDbCommand command)
            {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                command.ExecuteNonQuery();
            });
        }

        #endregion

        #region ExportMethods

        /// <summary>
        /// Looks up the translation for the key Person on every read. Nothing is cached, so a
        /// changed translation collection shows up on the next access.
        /// </summary>
        public string ExportName { get { return Configuration.TranslationCollection.GetTranslation("Person"); } }

        #endregion
    }
}
