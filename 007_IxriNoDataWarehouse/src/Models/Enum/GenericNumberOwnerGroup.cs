/*
 * Defines the fixed set of owner groups for generic numbers as static instances of a
 * TranslatableEnum subclass, each pairing a numeric value with a translation key. GetOwnerGroup
 * maps a stored integer back to one of these instances by handing the lookup to
 * StaticTranslatableEnumCollection for this type. The numeric values run from 0 to 33 with no gaps
 * or repeats. A stored number refers to one of these values, not to a field name, so renaming a
 * field leaves stored data intact but renumbering one does not.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	/// <summary>
	/// Each named group is one of the public static fields below, built with the parameterless
	/// constructor and an object initializer that sets only the NumericValue and TranslationKey
	/// inherited from TranslatableEnum.
	/// </summary>
	public class GenericNumberOwnerGroup : TranslatableEnum
	{
        /// <summary>
        /// Resolves a number, such as one read from storage, to its group: GetOwnerGroup(7) yields
        /// the instance whose NumericValue is 7, which is Invoice. StaticTranslatableEnumCollection
        /// performs the search itself and decides what comes back for a number that no field
        /// carries.
        /// </summary>
        public static GenericNumberOwnerGroup GetOwnerGroup(int numericValue)
        {
            return StaticTranslatableEnumCollection<GenericNumberOwnerGroup>.GetObject(numericValue);
        }

        /// <summary>
        /// Value 0 is also the default of an int, so an owner group number that was never set holds
        /// the same value as Undefined.
        /// </summary>
        public static GenericNumberOwnerGroup Undefined = new GenericNumberOwnerGroup()
        {
            NumericValue = 0,
            TranslationKey = "Undefined"
        };

        public static GenericNumberOwnerGroup Article = new GenericNumberOwnerGroup()
        {
            NumericValue = 1,
            TranslationKey = "Article"
        };

        public static GenericNumberOwnerGroup Confirmation = new GenericNumberOwnerGroup()
        {
            NumericValue = 2,
            TranslationKey = "Confirmation"
        };

        public static GenericNumberOwnerGroup Customer = new GenericNumberOwnerGroup()
        {
            NumericValue = 3,
            TranslationKey = "Customer"
        };

        public static GenericNumberOwnerGroup Delivery = new GenericNumberOwnerGroup()
        {
            NumericValue = 4,
            TranslationKey = "Delivery"
        };

        public static GenericNumberOwnerGroup Employee = new GenericNumberOwnerGroup()
        {
            NumericValue = 5,
            TranslationKey = "Employee"
        };

        public static GenericNumberOwnerGroup Inquiry = new GenericNumberOwnerGroup()
        {
            NumericValue = 6,
            TranslationKey = "Inquiry"
        };

        public static GenericNumberOwnerGroup Invoice = new GenericNumberOwnerGroup()
        {
            NumericValue = 7,
            TranslationKey = "Invoice"
        };

        public static GenericNumberOwnerGroup IncomingInvoice = new GenericNumberOwnerGroup()
        {
            NumericValue = 8,
            TranslationKey = "IncomingInvoice"
        };

        public static GenericNumberOwnerGroup Letter = new GenericNumberOwnerGroup()
        {
            NumericValue = 9,
            TranslationKey = "Letter"
        };

        public static GenericNumberOwnerGroup Offer = new GenericNumberOwnerGroup()
        {
            NumericValue = 10,
            TranslationKey = "Offer"
        };

        public static GenericNumberOwnerGroup Order = new GenericNumberOwnerGroup()
        {
            NumericValue = 11,
            TranslationKey = "Order"
        };

        /// <summary>
        /// The translation key is written Proformainvoice, with a lowercase i, rather than in the
        /// field name's casing, so a translation entry for this group is looked up under that key.
        /// </summary>
        public static GenericNumberOwnerGroup ProformaInvoice = new GenericNumberOwnerGroup()
        {
            NumericValue = 12,
            TranslationKey = "Proformainvoice"
        };

        public static GenericNumberOwnerGroup Reminder = new GenericNumberOwnerGroup()
        {
            NumericValue = 13,
            TranslationKey = "Reminder"
        };

        public static GenericNumberOwnerGroup Return = new GenericNumberOwnerGroup()
        {
            NumericValue = 14,
            TranslationKey = "Return"
        };

        public static GenericNumberOwnerGroup Supplier = new GenericNumberOwnerGroup()
        {
            NumericValue = 15,
            TranslationKey = "Supplier"
        };

        public static GenericNumberOwnerGroup Transport = new GenericNumberOwnerGroup()
        {
            NumericValue = 16,
            TranslationKey = "Transport"
        };

        public static GenericNumberOwnerGroup Project = new GenericNumberOwnerGroup()
        {
            NumericValue = 17,
            TranslationKey = "Project"
        };

        public static GenericNumberOwnerGroup ReceiptNote = new GenericNumberOwnerGroup()
        {
            NumericValue = 18,
            TranslationKey = "ReceiptNote"
        };

        public static GenericNumberOwnerGroup DeviceCheckProtocol = new GenericNumberOwnerGroup()
        {
            NumericValue = 19,
            TranslationKey = "DeviceCheckProtocol"
        };

        public static GenericNumberOwnerGroup Language = new GenericNumberOwnerGroup()
        {
            NumericValue = 20,
            TranslationKey = "Language"
        };

        /// <summary>
        /// TransportProcess, TransportShipment and TransportPackage (21 to 23) are groups of their
        /// own, separate from Transport (16), each with its own number and key.
        /// </summary>
        public static GenericNumberOwnerGroup TransportProcess = new GenericNumberOwnerGroup()
        {
            NumericValue = 21,
            TranslationKey = "TransportProcess"
        };

        public static GenericNumberOwnerGroup TransportShipment = new GenericNumberOwnerGroup()
        {
            NumericValue = 22,
            TranslationKey = "TransportShipment"
        };

        public static GenericNumberOwnerGroup TransportPackage = new GenericNumberOwnerGroup()
        {
            NumericValue = 23,
            TranslationKey = "TransportPackage"
        };

        public static GenericNumberOwnerGroup CashBook = new GenericNumberOwnerGroup()
        {
            NumericValue = 24,
            TranslationKey = "CashBook"
        };

        public static GenericNumberOwnerGroup AbsenceReservation = new GenericNumberOwnerGroup()
        {
            NumericValue = 25,
            TranslationKey = "AbsenceReservation"
        };

        public static GenericNumberOwnerGroup AbsenceBooking = new GenericNumberOwnerGroup()
        {
            NumericValue = 26,
            TranslationKey = "AbsenceBooking"
        };

        public static GenericNumberOwnerGroup PersonAccountNumber = new GenericNumberOwnerGroup()
        {
            NumericValue = 27,
            TranslationKey = "PersonAccountNumber"
        };

        public static GenericNumberOwnerGroup ProcurementList = new GenericNumberOwnerGroup()
        {
            NumericValue = 28,
            TranslationKey = "ProcurementList"
        };

        public static GenericNumberOwnerGroup DispatchList = new GenericNumberOwnerGroup()
        {
            NumericValue = 29,
            TranslationKey = "DispatchList"
        };

        public static GenericNumberOwnerGroup ProcessProject = new GenericNumberOwnerGroup()
        {
            NumericValue = 30,
            TranslationKey = "ProcessProject"
        };

        public static GenericNumberOwnerGroup ProcessVariationTemplate = new GenericNumberOwnerGroup()
        {
            NumericValue = 31,
            TranslationKey = "ProcessVariationTemplate"
        };

        public static GenericNumberOwnerGroup ArticleLocationProtocol = new GenericNumberOwnerGroup()
        {
            NumericValue = 32,
            TranslationKey = "ArticleLocationProtocol"
        };

        /// <summary>
        /// This is the highest value in use. A new group needs a number not taken by any field
        /// above, such as 34, because GetOwnerGroup goes by NumericValue alone and a shared value
        /// would leave one number standing for more than one group.
        /// </summary>
        public static GenericNumberOwnerGroup IncomingInquiry = new GenericNumberOwnerGroup()
        {
            NumericValue = 33,
            TranslationKey = "IncomingInquiry"
        };
    }
}
