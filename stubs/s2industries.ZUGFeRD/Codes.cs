// Stand-in for s2industries.ZUGFeRD: the code lists the invoice uses (values are the codes written to the XML).
namespace s2industries.ZUGFeRD
{
    /// <summary>UNTDID 1001 document type.</summary>
    public enum InvoiceType
    {
        Unknown = 0,
        Invoice = 380,
        CreditNote = 381,
    }

    /// <summary>UNTDID 4461 payment means.</summary>
    public enum PaymentMeansTypeCodes
    {
        Unknown = 0,
        Instrumentnotdefined = 1,
        SEPADirectDebit = 59,
    }

    /// <summary>UNTDID 5305 tax type.</summary>
    public enum TaxTypes
    {
        Unknown = 0,
        VAT,
    }

    /// <summary>UNTDID 5305 tax category.</summary>
    public enum TaxCategoryCodes
    {
        Unknown = 0,
        S,
        Z,
        E,
        AE,
        K,
        G,
        O,
        L,
        M,
    }

    /// <summary>Scheme of a tax registration: VA = VAT id, FC = tax number.</summary>
    public enum TaxRegistrationSchemeID
    {
        Unknown = 0,
        VA,
        FC,
    }

    /// <summary>EAS code of an electronic address (written with four digits).</summary>
    public enum ElectronicAddressSchemeIdentifiers
    {
        Unknown = 0,
        /// <summary>0204: Leitweg-ID of German public buyers.</summary>
        OpenPeppolISO6523ActorIDcodelist = 204,
        /// <summary>9930: German VAT number.</summary>
        GerVatPartNo = 9930,
    }

    /// <summary>UNTDID 5189 allowance reason.</summary>
    public enum AllowanceReasonCodes
    {
        Unknown = 0,
        Discount = 95,
    }

    public enum ZUGFeRDVersion
    {
        Version23 = 23,
    }

    public enum Profile
    {
        Unknown = 0,
        XRechnung,
    }

    /// <summary>UN/ECE recommendation 20 units; Hour and Piece are written as HUR and H87.</summary>
    public enum QuantityCodes
    {
        Unknown = 0,
        C62,
        EA,
        Hour,
        ZZZ,
        HUR,
        KGM,
        KMT,
        MTR,
        LS,
        LTR,
        MIN,
        MMK,
        MMT,
        MTK,
        MTQ,
        Piece,
        H87,
        P1,
        SET,
        TNE,
        E48,
        HAR,
        MON,
        SEC,
    }
}
