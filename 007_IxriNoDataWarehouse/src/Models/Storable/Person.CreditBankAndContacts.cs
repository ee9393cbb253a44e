using System;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Helper;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IxriNo.DataWarehouse.Interfaces;


#if !NETFRAMEWORK20 && !NETFRAMEWORK35 && !NETFRAMEWORK40 && !NETFRAMEWORK45
using Microsoft.Graph;
#endif


namespace IxriNo.DataWarehouse.Models.Storable
{
    #region ZZZZ Handmade Code

    /// <summary>
    /// Adressen und Personen (Asusprägungen)
    /// </summary>
    public partial class Person : StorableBase, IPopupStorable, IExportable, IImportable, IPostalAddress
    {

        #region payment

        [StorableProperty]
        public Payment ReminderPayment
        {
            get { return _reminderPayment; }
            set
            {
                SetPropertyField(ref _reminderPayment, value);
                if (_reminderPayment != null && !string.IsNullOrEmpty(_reminderPayment.Hashcode))
                    ReminderPaymentHashcode = _reminderPayment.Hashcode;
                else
                    ReminderPaymentHashcode = null;
            }
        }

        [StorableProperty(ColumnOverrideName = "ReminderValuta")]
        public SpecialDateRelativeDayOfMonth ReminderValuta
        {
            get { return _reminderValuta; }
            set { SetPropertyField(ref _reminderValuta, value); }
        }

        [StorableProperty]
        public string ReminderTermsHashcode
        {
            get { return _reminderTermsHashcode; }
            set { SetPropertyField(ref _reminderTermsHashcode, value); }
        }

        [StorableProperty]
        public Terms ReminderTerms
        {
            get { return _reminderTerms; }
            set
            {
                SetPropertyField(ref _reminderTerms, value);
                if (_reminderTerms != null && !string.IsNullOrEmpty(_reminderTerms.Hashcode))
                    ReminderTermsHashcode = _reminderTerms.Hashcode;
                else
                    ReminderTermsHashcode = null;
            }
        }
        #endregion



        #region Credit director
        [StorableProperty]
        public decimal CreditLimit
        {
            get { return _creditLimit; }
            set { SetPropertyField(ref _creditLimit, value); }
        }

        [StorableProperty]
        public decimal CreditLimitProposal
        {
            get { return _creditLimitProposal; }
            set { SetPropertyField(ref _creditLimitProposal, value); }
        }



        [StorableProperty]
        public decimal DiscountRentalMaterial
        {
            get { return _discountRentalMaterial; }
            set { SetPropertyField(ref _discountRentalMaterial, value); }
        }

        [StorableProperty]
        public decimal DiscountSaleMaterial
        {
            get { return _discountSaleMaterial; }
            set { SetPropertyField(ref _discountSaleMaterial, value); }
        }

        [StorableProperty]
        public decimal DiscountConsumables
        {
            get { return _discountConsumables; }
            set { SetPropertyField(ref _discountConsumables, value); }
        }


        [StorableProperty]
        public decimal DiscountStaff
        {
            get { return _discountStaff; }
            set { SetPropertyField(ref _discountStaff, value); }
        }

        [StorableProperty]
        public decimal DiscountTransport
        {
            get { return _discountTransport; }
            set { SetPropertyField(ref _discountTransport, value); }
        }

        [StorableProperty]
        public decimal DiscountService
        {
            get { return _discountService; }
            set { SetPropertyField(ref _discountService, value); }
        }

        [StorableProperty]
        public decimal TargetMargin
        {
            get { return _targetMargin; }
            set { SetPropertyField(ref _targetMargin, value); }
        }

        [StorableProperty]
        public decimal Delcredere
        {
            get { return _delcredere; }
            set { SetPropertyField(ref _delcredere, value); }
        }

        [StorableProperty]
        public decimal CentralRegulationDiscount
        {
            get { return _centralRegulationDiscount; }
            set { SetPropertyField(ref _centralRegulationDiscount, value); }
        }

        [StorableProperty(ColumnOverrideName = "Accounting")]
        public string AccountingHashcode
        {
            get { return _accountingHashcode; }
            set { SetPropertyField(ref _accountingHashcode, value); }
        }

        [StorableProperty(ColumnOverrideName = "Accounting")]
        public Account Accounting
        {
            get { return _accounting; }
            set
            {
                SetPropertyField(ref _accounting, value);
                if (_accounting != null && !string.IsNullOrEmpty(_accounting.Hashcode))
                    AccountingHashcode = _accounting.Hashcode;
                else
                    AccountingHashcode = null;
            }
        }

        #endregion
        #region bankdata
        [StorableProperty]
        public string BankCode
        {
            get { return _bankCode; }
            set { SetPropertyField(ref _bankCode, value); }
        }

        [StorableProperty]
        public string BankName
        {
            get { return _bankName; }
            set { SetPropertyField(ref _bankName, value); }
        }

        [StorableProperty]
        public string BankAccountNumber
        {
            get { return _bankAccountNumber; }
            set { SetPropertyField(ref _bankAccountNumber, value); }
        }

        [StorableProperty]
        public string BankIBAN
        {
            get { return _bankIBAN; }
            set { SetPropertyField(ref _bankIBAN, value); }
        }

        [StorableProperty]
        public string BankBIC
        {
            get { return _bankBIC; }
            set { SetPropertyField(ref _bankBIC, value); }
        }

        [StorableProperty]
        public string BankAccountHolder
        {
            get { return _bankAccountHolder; }
            set { SetPropertyField(ref _bankAccountHolder, value); }
        }
        [StorableProperty]
        public string BankStreet
        {
            get { return _bankStreet; }
            set { SetPropertyField(ref _bankStreet, value); }
        }

        [StorableProperty]
        public string BankZipcode
        {
            get { return _bankZipcode; }
            set { SetPropertyField(ref _bankZipcode, value); }
        }

        [StorableProperty]
        public string BankCity
        {
            get { return _bankCity; }
            set { SetPropertyField(ref _bankCity, value); }
        }

        [StorableProperty]
        public string BankPayPal
        {
            get { return _bankPayPal; }
            set { SetPropertyField(ref _bankPayPal, value); }
        }

        [StorableProperty]
        public string BankSEPAMandateNumber
        {
            get { return _bankSEPAMandateNumber; }
            set { SetPropertyField(ref _bankSEPAMandateNumber, value); }
        }

        [StorableProperty]
        public DateTime? BankSEPAMandateDate
        {
            get { return _bankSEPAMandateDate; }
            set { SetPropertyField(ref _bankSEPAMandateDate, value); }
        }

        [StorableProperty]
        public bool BankIbanValid
        {
            get { return _bankIbanValid; }
            set { SetPropertyField(ref _bankIbanValid, value); }
        }

        [StorableProperty]
        public bool BankDataValid
        {
            get { return _bankDataValid; }
            set { SetPropertyField(ref _bankDataValid, value); }
        }

        [StorableProperty]
        public string BankCode2
        {
            get { return _bankCode2; }
            set { SetPropertyField(ref _bankCode2, value); }
        }

        [StorableProperty]
        public string BankName2
        {
            get { return _bankName2; }
            set { SetPropertyField(ref _bankName2, value); }
        }

        [StorableProperty]
        public string BankAccountNumber2
        {
            get { return _bankAccountNumber2; }
            set { SetPropertyField(ref _bankAccountNumber2, value); }
        }

        [StorableProperty]
        public string BankIBAN2
        {
            get { return _bankIBAN2; }
            set { SetPropertyField(ref _bankIBAN2, value); }
        }

        [StorableProperty]
        public string BankBIC2
        {
            get { return _bankBIC2; }
            set { SetPropertyField(ref _bankBIC2, value); }
        }

        [StorableProperty]
        public string BankAccountHolder2
        {
            get { return _bankAccountHolder2; }
            set { SetPropertyField(ref _bankAccountHolder2, value); }
        }

        [StorableProperty]
        public string BankPayPal2
        {
            get { return _bankPayPal2; }
            set { SetPropertyField(ref _bankPayPal2, value); }
        }

        [StorableProperty]
        public string BankSEPAMandateNumber2
        {
            get { return _bankSEPAMandateNumber2; }
            set { SetPropertyField(ref _bankSEPAMandateNumber2, value); }
        }

        [StorableProperty]
        public DateTime? BankSEPAMandateDate2
        {
            get { return _bankSEPAMandateDate2; }
            set { SetPropertyField(ref _bankSEPAMandateDate2, value); }
        }

        [StorableProperty]
        public string BankStreet2
        {
            get { return _bankStreet2; }
            set { SetPropertyField(ref _bankStreet2, value); }
        }

        [StorableProperty]
        public string BankZipcode2
        {
            get { return _bankZipcode2; }
            set { SetPropertyField(ref _bankZipcode2, value); }
        }

        [StorableProperty]
        public string BankCity2
        {
            get { return _bankCity2; }
            set { SetPropertyField(ref _bankCity2, value); }
        }

        [StorableProperty]
        public bool BankIban2Valid
        {
            get { return _bankIban2Valid; }
            set { SetPropertyField(ref _bankIban2Valid, value); }
        }

        [StorableProperty]
        public bool BankData2Valid
        {
            get { return _bankData2Valid; }
            set { SetPropertyField(ref _bankData2Valid, value); }
        }

        #endregion
        #region Contact Person
        [StorableProperty]
        public string ContactParentHashcode
        {
            get { return _contactParentHashcode; }
            set { SetPropertyField(ref _contactParentHashcode, value); }
        }

        [StorableProperty]
        public Person ContactParent
        {
            get { return _contactParent; }
            set
            {
                SetPropertyField(ref _contactParent, value);
                if (_contactParent != null && !string.IsNullOrEmpty(_contactParent.Hashcode))
                    ContactParentHashcode = _contactParent.Hashcode;
                else
                    ContactParentHashcode = null;
            }
        }

        [StorableProperty]
        public Person AddressParent
        {
            get { return _addressParent; }
            set
            {
                SetPropertyField(ref _addressParent, value);
                if (_addressParent != null && !string.IsNullOrEmpty(_addressParent.Hashcode))
                    AddressParentHashcode = _addressParent.Hashcode;
                else
                    AddressParentHashcode = null;
            }
        }
        #endregion
        #region document
        [StorableProperty]
        public string DirectoryDocumentPath
        {
            get { return _directoryDocumentPath; }
            set { SetPropertyField(ref _directoryDocumentPath, value); }
        }

        [StorableProperty]
        public string RegisterExtractHashcode
        {
            get { return _registerExtractHashcode; }
            set { SetPropertyField(ref _registerExtractHashcode, value); }
        }

        [StorableProperty]
        public Document RegisterExtract
        {
            get { return _registerExtract; }
            set
            {
                SetPropertyField(ref _registerExtract, value);
                if (_registerExtract != null && !string.IsNullOrEmpty(_registerExtract.Hashcode))
                    RegisterExtractHashcode = _registerExtract.Hashcode;
                else
                    RegisterExtractHashcode = null;
            }
        }

        [StorableProperty]
        public string TaxIDCertificateHashcode
        {
            get { return _taxIDCertificateHashcode; }
            set { SetPropertyField(ref _taxIDCertificateHashcode, value); }
        }

        public Document RemovedRegisterExtract
        {
            get
            {
                return _removedRegisterExtract;
            }
            set { SetPropertyField(ref _removedRegisterExtract, value); }
        }



        [StorableProperty]
        public Document TaxIDCertificate
        {
            get { return _taxIDCertificate; }
            set
            {
                SetPropertyField(ref _taxIDCertificate, value);
                if (_taxIDCertificate != null && !string.IsNullOrEmpty(_taxIDCertificate.Hashcode))
                    TaxIDCertificateHashcode = _taxIDCertificate.Hashcode;
                else
                    TaxIDCertificateHashcode = null;
            }
        }

        public Document RemovedTaxIDCertificate
        {
            get
            {
                return _removedTaxIDCertificate;
            }
            set { SetPropertyField(ref _removedTaxIDCertificate, value); }
        }



        [StorableProperty]
        public string IdentificationCertificateHashcode
        {
            get { return _identificationCertificateHashcode; }
            set { SetPropertyField(ref _identificationCertificateHashcode, value); }
        }

        [StorableProperty]
        public Document IdentificationCertificate
        {
            get { return _identificationCertificate; }
            set
            {
                SetPropertyField(ref _identificationCertificate, value);
                if (_identificationCertificate != null && !string.IsNullOrEmpty(_identificationCertificate.Hashcode))
                    IdentificationCertificateHashcode = _identificationCertificate.Hashcode;
                else
                    IdentificationCertificateHashcode = null;
            }
        }
        public Document RemovedIdentificationCertificate
        {
            get
            {
                return _removedIdentificationCertificate;
            }
            set { SetPropertyField(ref _removedIdentificationCertificate, value); }
        }


        #endregion

        #region Person value

        [StorableProperty]
        public string AssignmentHashcode
        {
            get { return _assignmentHashcode; }
            set { SetPropertyField(ref _assignmentHashcode, value); }
        }

        [StorableProperty]
        public Assignment Assignment
        {
            get { return _assignment; }
            set
            {
                SetPropertyField(ref _assignment, value);
                if (_assignment != null && !string.IsNullOrEmpty(_assignment.Hashcode))
                    AssignmentHashcode = _assignment.Hashcode;
                else
                    AssignmentHashcode = null;
            }
        }

        [StorableProperty(ColumnOverrideName = "PreferredContact")]
        public IxriNo.DataWarehouse.Models.Enum.Contact PreferredContact
        {
            get { return _preferredContact; }
            set { SetPropertyField(ref _preferredContact, value); }
        }

        [StorableProperty]
        public bool Intrastat
        {
            get { return _intrastat; }
            set { SetPropertyField(ref _intrastat, value); }
        }

        [StorableProperty]
        public bool MaintenanceContract
        {
            get { return _maintenanceContract; }
            set { SetPropertyField(ref _maintenanceContract, value); }
        }


        [StorableProperty]
        public string KeyAccountManagerRentalHashcode
        {
            get { return _keyAccountManagerRentalHashcode; }
            set { SetPropertyField(ref _keyAccountManagerRentalHashcode, value); }
        }



        [StorableProperty]
        public Person KeyAccountManagerRental
        {
            get { return _keyAccountManagerRental; }
            set
            {
                SetPropertyField(ref _keyAccountManagerRental, value);
                if (_keyAccountManagerRental != null && !string.IsNullOrEmpty(_keyAccountManagerRental.Hashcode))
                    KeyAccountManagerRentalHashcode = _keyAccountManagerRental.Hashcode;
                else
                    KeyAccountManagerRentalHashcode = null;
            }
        }



        [StorableProperty]
        public string KeyAccountManagerSellingHashcode
        {
            get { return _keyAccountManagerSellingHashcode; }
            set { SetPropertyField(ref _keyAccountManagerSellingHashcode, value); }
        }



        [StorableProperty]
        public Person KeyAccountManagerSelling
        {
            get { return _keyAccountManagerSelling; }
            set
            {
                SetPropertyField(ref _keyAccountManagerSelling, value);
                if (_keyAccountManagerSelling != null && !string.IsNullOrEmpty(_keyAccountManagerSelling.Hashcode))
                    KeyAccountManagerSellingHashcode = _keyAccountManagerSelling.Hashcode;
                else
                    KeyAccountManagerSellingHashcode = null;
            }
        }



        [StorableProperty]
        public string KeyAccountManagerServiceHashcode
        {
            get { return _keyAccountManagerServiceHashcode; }
            set { SetPropertyField(ref _keyAccountManagerServiceHashcode, value); }
        }



        [StorableProperty]
        public Person KeyAccountManagerService
        {
            get { return _keyAccountManagerService; }
            set
            {
                SetPropertyField(ref _keyAccountManagerService, value);
                if (_keyAccountManagerService != null && !string.IsNullOrEmpty(_keyAccountManagerService.Hashcode))
                    KeyAccountManagerServiceHashcode = _keyAccountManagerService.Hashcode;
                else
                    KeyAccountManagerServiceHashcode = null;
            }
        }



        [StorableProperty]
        public string KeyAccountManagerIndoorServiceHashcode
        {
            get { return _keyAccountManagerIndoorServiceHashcode; }
            set { SetPropertyField(ref _keyAccountManagerIndoorServiceHashcode, value); }
        }

        [StorableProperty]
        public string KeyAccountManagerInstallationHashcode
        {
            get { return _keyAccountManagerInstallationHashcode; }
            set { SetPropertyField(ref _keyAccountManagerInstallationHashcode, value); }
        }

        [StorableProperty]
        public Person KeyAccountManagerInstallation
        {
            get { return _keyAccountManagerInstallation; }
            set
            {
                SetPropertyField(ref _keyAccountManagerInstallation, value);
                if (_keyAccountManagerInstallation != null && !string.IsNullOrEmpty(_keyAccountManagerInstallation.Hashcode))
                    KeyAccountManagerInstallationHashcode = _keyAccountManagerInstallation.Hashcode;
                else
                    KeyAccountManagerInstallationHashcode = null;
            }
        }

        [StorableProperty]
        public string KeyAccountManagerManufacturingHashcode
        {
            get { return _keyAccountManagerManufacturingHashcode; }
            set { SetPropertyField(ref _keyAccountManagerManufacturingHashcode, value); }
        }
        [StorableProperty]
        public Person KeyAccountManagerManufacturing
        {
            get { return _keyAccountManagerManufacturing; }
            set { 
                    SetPropertyField(ref _keyAccountManagerManufacturing, value);
                if (_keyAccountManagerManufacturing != null && !string.IsNullOrEmpty(_keyAccountManagerManufacturing.Hashcode))
                    KeyAccountManagerManufacturingHashcode = _keyAccountManagerManufacturing.Hashcode;
                else
                    KeyAccountManagerManufacturingHashcode = null;
            }
        }

        [StorableProperty]
        public Person KeyAccountManagerIndoorService
        {
            get { return _keyAccountManagerIndoorService; }
            set
            {
                SetPropertyField(ref _keyAccountManagerIndoorService, value);
                if (_keyAccountManagerIndoorService != null && !string.IsNullOrEmpty(_keyAccountManagerIndoorService.Hashcode))
                    KeyAccountManagerIndoorServiceHashcode = _keyAccountManagerIndoorService.Hashcode;
                else
                    KeyAccountManagerIndoorServiceHashcode = null;
            }
        }



        [StorableProperty]
        public string KeyAccountManagerFieldServiceHashcode
        {
            get { return _keyAccountManagerFieldServiceHashcode; }
            set { SetPropertyField(ref _keyAccountManagerFieldServiceHashcode, value); }
        }



        [StorableProperty]
        public Person KeyAccountManagerFieldService
        {
            get { return _keyAccountManagerFieldService; }
            set
            {
                SetPropertyField(ref _keyAccountManagerFieldService, value);
                if (_keyAccountManagerFieldService != null && !string.IsNullOrEmpty(_keyAccountManagerFieldService.Hashcode))
                    KeyAccountManagerFieldServiceHashcode = _keyAccountManagerFieldService.Hashcode;
                else
                    KeyAccountManagerFieldServiceHashcode = null;
            }
        }



        [StorableProperty]
        public string AlternativeInvoiceRecipientHashcode
        {
            get { return _alternativeInvoiceRecipientHashcode; }
            set { SetPropertyField(ref _alternativeInvoiceRecipientHashcode, value); }
        }



        [StorableProperty]
        public Person AlternativeInvoiceRecipient
        {
            get { return _alternativeInvoiceRecipient; }
            set
            {
                SetPropertyField(ref _alternativeInvoiceRecipient, value);
                if (_alternativeInvoiceRecipient != null && !string.IsNullOrEmpty(_alternativeInvoiceRecipient.Hashcode))
                    AlternativeInvoiceRecipientHashcode = _alternativeInvoiceRecipient.Hashcode;
                else
                    AlternativeInvoiceRecipientHashcode = null;
            }
        }



        [StorableProperty]
        public string KickbackPartnerHashcode
        {
            get { return _kickbackPartnerHashcode; }
            set { SetPropertyField(ref _kickbackPartnerHashcode, value); }
        }



        [StorableProperty]
        public Person KickbackPartner
        {
            get { return _kickbackPartner; }
            set
            {
                SetPropertyField(ref _kickbackPartner, value);
                if (_kickbackPartner != null && !string.IsNullOrEmpty(_kickbackPartner.Hashcode))
                    KickbackPartnerHashcode = _kickbackPartner.Hashcode;
                else
                    KickbackPartnerHashcode = null;
            }
        }



        [StorableProperty]
        public string Kickback2PartnerHashcode
        {
            get { return _kickback2PartnerHashcode; }
            set { SetPropertyField(ref _kickback2PartnerHashcode, value); }
        }



        [StorableProperty]
        public Person Kickback2Partner
        {
            get { return _kickback2Partner; }
            set
            {
                SetPropertyField(ref _kickback2Partner, value);
                if (_kickback2Partner != null && !string.IsNullOrEmpty(_kickback2Partner.Hashcode))
                    Kickback2PartnerHashcode = _kickback2Partner.Hashcode;
                else
                    Kickback2PartnerHashcode = null;
            }
        }



        [StorableProperty]
        public string InvoiceEmail
        {
            get { return _invoiceEmail; }
            set { SetPropertyField(ref _invoiceEmail, value); }
        }

        [StorableProperty]
        public bool OnlyPrintedInvoice
        {
            get { return _onlyPrintedInvoice; }
            set { SetPropertyField(ref _onlyPrintedInvoice, value); }
        }





        [StorableProperty]
        public string SolvencyIndex
        {
            get { return _solvencyIndex; }
            set { SetPropertyField(ref _solvencyIndex, value); }
        }

        [StorableProperty]
        public DateTime? LastSolvencyCheck
        {
            get { return _LastSolvencyCheck; }
            set { SetPropertyField(ref _LastSolvencyCheck, value); }
        }


        [StorableProperty]
        public string InsuranceHashcode
        {
            get { return _insuranceHashcode; }
            set { SetPropertyField(ref _insuranceHashcode, value); }
        }

        [StorableProperty]
        public Insurance Insurance
        {
            get { return _insurance; }
            set
            {
                SetPropertyField(ref _insurance, value);
                InsuranceHashcode = _insurance?.Hashcode;
            }
        }


        [StorableProperty]
        public bool TransportationSelfInsured
        {
            get { return _transportationSelfInsured; }
            set { SetPropertyField(ref _transportationSelfInsured, value); }
        }



        [StorableProperty]
        public string RentalScaleHashcode
        {
            get { return _rentalScaleHashcode; }
            set { SetPropertyField(ref _rentalScaleHashcode, value); }
        }

        [StorableProperty]
        public RentalScale RentalScale
        {
            get { return _rentalScale; }
            set
            {
                SetPropertyField(ref _rentalScale, value);
                RentalScaleHashcode = value?.Hashcode;
            }
        }

        [StorableProperty]
        public string CustomerNumberForSupplier
        {
            get { return _customerNumberForSupplier; }
            set { SetPropertyField(ref _customerNumberForSupplier, value); }
        }

        #endregion




    }
    #endregion
}
