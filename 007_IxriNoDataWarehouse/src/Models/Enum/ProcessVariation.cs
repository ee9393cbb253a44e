/*
 * Defines a fixed set of named document kinds, such as offer, invoice or incoming credit note, as
 * static instances of an enum-like class. Each instance carries a string code, a numeric code, a
 * translated display name and short name, and a display colour. The static helpers look instances
 * up in StaticTranslatableEnumCollection<ProcessVariation> by code or number. They also filter
 * that collection for user selection or by ProcessType. The static instances call
 * Configuration.Instance while the class is initialised, so the configuration and its translations
 * must be loaded before any member of this class is first touched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
  /// <summary>
  /// Acts like an enum whose members are the public static instances further down. IComparable
  /// orders them by translated name, not by numeric code.
  /// </summary>
  public class ProcessVariation : TranslatableEnum, IComparable
  {
    /// <summary>
    /// These string codes are the values stored in _value and matched by GetObject(string) and the
    /// type filters; every lookup compares them exactly and case-sensitively.
    /// </summary>
    public const string UNDEFINED = "UNDEFINED";

    public const string OFFER = "OFFER";

    public const string CONFIRMATION = "CONFIRMATION";

    public const string INVOICE = "INVOICE";

    public const string DELIVERYNOTE = "DELIVERYNOTE";

    public const string REMINDER = "REMINDER";

    public const string REMINDER2 = "REMINDER2";

    public const string REMINDER3 = "REMINDER3";

    public const string PROFORMAINVOICE = "PROFORMAINVOICE";

    public const string CREDITNOTE = "CREDITNOTE";

    public const string RELI = "RELI";

    public const string INQUIRY = "INQUIRY";

    public const string ORDER = "ORDER";

    public const string RECEIPTNOTE = "RECEIPTNOTE";

    public const string RETURNDELIVERY = "RETURNDELIVERY";

    public const string LETTER = "LETTER";

    public const string INCOMINGINVOICE = "INCOMINGINVOICE";

    public const string INCOMINGCREDITNOTE = "INCOMINGCREDITNOTE";

    public const string CANCELLEDINVOICE = "CANCELLEDINVOICE";

    public const string CANCELLEDINCOMINGINVOICE = "CANCELLEDINCOMINGINVOICE";

    public const string CANCELLEDCREDITNOTE = "CANCELLEDCREDITNOTE";

    public const string CANCELLEDINCOMINGCREDITNOTE = "CANCELLEDINCOMINGCREDITNOTE";

    public const string OPENPAYMENTSEXPORT = "OPENPAYMENTSEXPORT";

    public const string INCOMINGINQUIRY = "INCOMINGINQUIRY";

    public const string TEMPLATE = "TEMPLATE";

    /// <summary>
    /// Backing field for Undefined, filled the first time that property is read.
    /// </summary>
    private static ProcessVariation _undefined;

    /// <summary>
    /// The string code of this instance, one of the constants above, set only through the object
    /// initialisers in this class.
    /// </summary>
    private string _value;

    /// <summary>
    /// Stays null for instances whose initialiser does not set DisplayShortName, such as Reminder2,
    /// Reminder3, OpenPaymentsExport and IncomingInquiry.
    /// </summary>
    private string _displayShortName;

    /// <summary>
    /// Built lazily rather than as a static field, with numeric code 0, so it has no colour or
    /// short name and is the only instance that tolerates a missing configuration.
    /// </summary>
    public static ProcessVariation Undefined
    {
      get
      {
        if (_undefined == null)
        {
          _undefined = new ProcessVariation();
          _undefined._value = UNDEFINED;
          _undefined.NumericValue = 0;
          // Without a loaded configuration the name becomes an empty string, so a sort by
          // DisplayName puts Undefined before the named variations.
          _undefined.DisplayName = Configuration.Instance != null ? Configuration.Instance.TranslationCollection.GetTranslation("Undefined") : string.Empty;
        }
        return _undefined;
      }
    }

    public string Value => _value;

    public string DisplayShortName
    {
      get => _displayShortName;
      set => _displayShortName = value;
    }

    /// <summary>
    /// Set only in the initialisers; instances that do not assign it (Template, OpenPaymentsExport,
    /// IncomingInquiry, Undefined) keep the default Color value. ColorTranslator.FromHtml turns the
    /// "#rrggbb" strings into colours.
    /// </summary>
    public Color Color { get; private set; }

    /// <summary>
    /// Returns true only for delivery notes and return deliveries, decided by comparing the string
    /// code; a null variation throws.
    /// </summary>
    public static bool IsTrackingInformationAvailable(Configuration configuration, ProcessVariation variation)
    {
      if (variation.Value != DELIVERYNOTE)
        return variation.Value == RETURNDELIVERY;
      return true;
    }

    /// <summary>
    /// Exact string match on the code; an unknown code, or null, gives null rather than throwing.
    /// </summary>
    public static ProcessVariation GetObject(string s) => StaticTranslatableEnumCollection<ProcessVariation>.GetObjects(null).FirstOrDefault((v => v.Value == s));

    /// <summary>
    /// Matches on NumericValue and returns null when nothing matches; none of the instances
    /// declared here uses 16, so GetObject(16) finds nothing among them.
    /// </summary>
    public static ProcessVariation GetObject(int i) => StaticTranslatableEnumCollection<ProcessVariation>.GetObjects(null).FirstOrDefault((v => v.NumericValue == i));

    /// <summary>
    /// All registered variations, as a new list.
    /// </summary>
    public static List<ProcessVariation> GetObjects() => StaticTranslatableEnumCollection<ProcessVariation>.GetObjects();

    /// <summary>
    /// Returns the registered variations minus those excluded here: OpenPaymentsExport and
    /// IncomingInquiry always, and Undefined unless undefinedAllowed is true.
    /// </summary>
    public static List<ProcessVariation> GetObjectsUserSelectable(bool undefinedAllowed = false)
    {
      // These entries are the static instances themselves, so the RemoveAll below finds them
      // through Contains in the list taken from the collection.
      List<ProcessVariation> forbiddenVariations = new List<ProcessVariation>()
      {
        OpenPaymentsExport,
        IncomingInquiry
      };
      // With undefinedAllowed true, Undefined is still returned only if the collection itself
      // holds it; this flag can only remove it, never add it.
      if (!undefinedAllowed)
        forbiddenVariations.Add(Undefined);
      List<ProcessVariation> objects = StaticTranslatableEnumCollection<ProcessVariation>.GetObjects(null);
      // RemoveAll changes the list that GetObjects(null) handed back and returns that same list.
      objects.RemoveAll((v => forbiddenVariations.Contains(v)));
      return objects;
    }

    /// <summary>
    /// Filters the collection by numeric code, so the result follows the collection's order and not
    /// the order of numericValues, and a repeated number adds nothing: [3, 1, 3] yields one Invoice
    /// and one Offer. Codes with no instance are ignored, and a null list throws.
    /// </summary>
    public static List<ProcessVariation> GetVariations(List<int> numericValues)
    {
      return StaticTranslatableEnumCollection<ProcessVariation>.GetObjects(null).Where((v => numericValues.Contains(v.NumericValue))).ToList();
    }

    /// <summary>
    /// Gives every variation that may occur in a process of the given type. Rental, installation
    /// and manufacturing start from the full collection and drop nine purchase-side or other kinds,
    /// including Template. Selling drops the same set except Template. Purchase and charter build
    /// an explicit list of eight incoming kinds. Service keeps everything. Any other type gets an
    /// empty list. The configuration argument does not change the outcome.
    /// </summary>
    public static List<ProcessVariation> GetAllVariationsForType(Configuration configuration, ProcessType type)
    {
      List<ProcessVariation> types = new List<ProcessVariation>();
      List<ProcessVariation> objects = StaticTranslatableEnumCollection<ProcessVariation>.GetObjects(null);
      // Worked count: if the collection holds exactly the 24 instances declared in this class,
      // this branch returns 24 − 9 = 15 entries and the selling branch 24 − 8 = 16. Both still
      // include OpenPaymentsExport and IncomingInquiry, because nothing here removes them.
      if (type == ProcessType.RentalProcess || type == ProcessType.InstallationProcess || type == ProcessType.ManufacturingProcess)
      {
        types.AddRange(objects);
        // First() throws InvalidOperationException when a code is absent, so every removed code
        // must be registered in the collection. Remove then drops only the first matching entry.
        types.Remove(types.Where((v => v.Value == TEMPLATE)).First());
        types.Remove(types.Where((v => v.Value == INQUIRY)).First());
        types.Remove(types.Where((v => v.Value == ORDER)).First());
        types.Remove(types.Where((v => v.Value == RETURNDELIVERY)).First());
        types.Remove(types.Where((v => v.Value == LETTER)).First());
        types.Remove(types.Where((v => v.Value == INCOMINGINVOICE)).First());
        types.Remove(types.Where((v => v.Value == INCOMINGCREDITNOTE)).First());
        types.Remove(types.Where((v => v.Value == CANCELLEDINCOMINGINVOICE)).First());
        types.Remove(types.Where((v => v.Value == CANCELLEDINCOMINGCREDITNOTE)).First());
      }
      else if (type == ProcessType.SellingProcess)
      {
        // Same subtraction as the branch above, except that TEMPLATE stays in the result for
        // selling processes.
        types.AddRange(objects);
        types.Remove(types.Where((v => v.Value == INQUIRY)).First());
        types.Remove(types.Where((v => v.Value == ORDER)).First());
        types.Remove(types.Where((v => v.Value == RETURNDELIVERY)).First());
        types.Remove(types.Where((v => v.Value == LETTER)).First());
        types.Remove(types.Where((v => v.Value == INCOMINGINVOICE)).First());
        types.Remove(types.Where((v => v.Value == INCOMINGCREDITNOTE)).First());
        types.Remove(types.Where((v => v.Value == CANCELLEDINCOMINGINVOICE)).First());
        types.Remove(types.Where((v => v.Value == CANCELLEDINCOMINGCREDITNOTE)).First());
      }
      else if (type == ProcessType.PurchaseProcess)
      {
        // Purchase processes are built up rather than filtered, so the result order is the order
        // of these Add calls. First() throws if any listed code is missing from the collection.
        types.Add(objects.Where((v => v.Value == INQUIRY)).First());
        types.Add(objects.Where((v => v.Value == ORDER)).First());
        types.Add(objects.Where((v => v.Value == RECEIPTNOTE)).First());
        types.Add(objects.Where((v => v.Value == RETURNDELIVERY)).First());
        types.Add(objects.Where((v => v.Value == INCOMINGINVOICE)).First());
        types.Add(objects.Where((v => v.Value == INCOMINGCREDITNOTE)).First());
        types.Add(objects.Where((v => v.Value == CANCELLEDINCOMINGINVOICE)).First());
        types.Add(objects.Where((v => v.Value == CANCELLEDINCOMINGCREDITNOTE)).First());
      }
      else if (type == ProcessType.CharterProcess)
      {
        // Charter processes get exactly the same eight variations, in the same order, as purchase
        // processes.
        types.Add(objects.Where((v => v.Value == INQUIRY)).First());
        types.Add(objects.Where((v => v.Value == ORDER)).First());
        types.Add(objects.Where((v => v.Value == RECEIPTNOTE)).First());
        types.Add(objects.Where((v => v.Value == RETURNDELIVERY)).First());
        types.Add(objects.Where((v => v.Value == INCOMINGINVOICE)).First());
        types.Add(objects.Where((v => v.Value == INCOMINGCREDITNOTE)).First());
        types.Add(objects.Where((v => v.Value == CANCELLEDINCOMINGINVOICE)).First());
        types.Add(objects.Where((v => v.Value == CANCELLEDINCOMINGCREDITNOTE)).First());
      }
      else if (type == ProcessType.ServiceProcess)
      {
        // Service processes accept every registered variation, including OpenPaymentsExport and
        // IncomingInquiry.
        types.AddRange(objects);
      }
      // For a ProcessType that matches none of the branches, the list is returned empty rather
      // than null.
      return types;
    }

    /// <summary>
    /// A narrower list per process type than GetAllVariationsForType: only the two to four
    /// variations listed in each branch. The order of the Add calls is the order of the result, and
    /// an unmatched type gives an empty list.
    /// </summary>
    public static List<ProcessVariation> GetVariationsForType(Configuration configuration, ProcessType type)
    {
      List<ProcessVariation> types = new List<ProcessVariation>();
      List<ProcessVariation> objects = StaticTranslatableEnumCollection<ProcessVariation>.GetObjects(null);
      // Template comes first only for rental, installation and manufacturing; selling starts with
      // Offer and has no Template here.
      if (type == ProcessType.RentalProcess || type == ProcessType.InstallationProcess || type == ProcessType.ManufacturingProcess)
      {
        types.Add(objects.Where((v => v.Value == TEMPLATE)).First());
        types.Add(objects.Where((v => v.Value == OFFER)).First());
        types.Add(objects.Where((v => v.Value == CONFIRMATION)).First());
      }
      else if (type == ProcessType.SellingProcess)
      {
        types.Add(objects.Where((v => v.Value == OFFER)).First());
        types.Add(objects.Where((v => v.Value == CONFIRMATION)).First());
      }
      else if (type == ProcessType.PurchaseProcess)
      {
        types.Add(objects.Where((v => v.Value == INQUIRY)).First());
        types.Add(objects.Where((v => v.Value == ORDER)).First());
      }
      else if (type == ProcessType.CharterProcess)
      {
        types.Add(objects.Where((v => v.Value == INQUIRY)).First());
        types.Add(objects.Where((v => v.Value == ORDER)).First());
      }
      else if (type == ProcessType.ServiceProcess)
      {
        // Service processes combine the selling pair (offer, confirmation) with the purchase pair
        // (inquiry, order).
        types.Add(objects.Where((v => v.Value == OFFER)).First());
        types.Add(objects.Where((v => v.Value == CONFIRMATION)).First());
        types.Add(objects.Where((v => v.Value == INQUIRY)).First());
        types.Add(objects.Where((v => v.Value == ORDER)).First());
      }
      return types;
    }

    /// <summary>
    /// Implemented explicitly, so it is reached through IComparable, for example by a non-generic
    /// sort. A plain call on a ProcessVariation does not see it.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      // A non-ProcessVariation argument throws InvalidCastException. A null argument casts to null
      // and then throws when its DisplayName is read.
      ProcessVariation processVariation = (ProcessVariation) obj;
      // Culture-sensitive comparison of translated names, so the order depends on the active
      // language. A null or empty name sorts before any other name.
      return string.Compare(this.DisplayName, processVariation.DisplayName);
    }

    /// <summary>
    /// Each instance below is a public static field initialised in declaration order when the class
    /// is first used. Each initialiser dereferences Configuration.Instance and its
    /// TranslationCollection directly, so a missing configuration makes the type initialiser fail.
    /// The name and short name are translated once, at that point.
    /// </summary>
    public static ProcessVariation Offer = new ProcessVariation()
    {
      _value = "OFFER",
      NumericValue = 1,
      TranslationKey = "Offer",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Offer"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressOffer"),
      Color = ColorTranslator.FromHtml("#ffff80")
    };

    public static ProcessVariation Confirmation = new ProcessVariation()
    {
      _value = "CONFIRMATION",
      NumericValue = 2,
      TranslationKey = "Confirmation",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Confirmation"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressConfirmation"),
      Color = ColorTranslator.FromHtml("#64dd64")
    };

    public static ProcessVariation Invoice = new ProcessVariation()
    {
      _value = "INVOICE",
      NumericValue = 3,
      TranslationKey = "Invoice",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Invoice"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressInvoice"),
      Color = ColorTranslator.FromHtml("#d24242")
    };

    public static ProcessVariation DeliveryNote = new ProcessVariation()
    {
      _value = "DELIVERYNOTE",
      NumericValue = 4,
      TranslationKey = "DeliveryNote",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DeliveryNote"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressDeliveryNote"),
      Color = ColorTranslator.FromHtml("#64C4DD")
    };

    public static ProcessVariation Reminder = new ProcessVariation()
    {
      _value = "REMINDER",
      NumericValue = 5,
      TranslationKey = "Reminder",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Reminder"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressReminder"),
      Color = ColorTranslator.FromHtml("#CD0000")
    };

    public static ProcessVariation ProformaInvoice = new ProcessVariation()
    {
      _value = "PROFORMAINVOICE",
      NumericValue = 6,
      TranslationKey = "ProformaInvoice",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ProformaInvoice"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressProformaInvoice"),
      Color = ColorTranslator.FromHtml("#dd6464")
    };

    public static ProcessVariation CreditNote = new ProcessVariation()
    {
      _value = "CREDITNOTE",
      NumericValue = 7,
      TranslationKey = "CreditNote",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CreditNote"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressCreditNote"),
      Color = ColorTranslator.FromHtml("#dd64c3")
    };

    /// <summary>
    /// The code, translation key and both name keys use "ReLi" as it stands; the class gives no
    /// meaning for it.
    /// </summary>
    public static ProcessVariation ReLi = new ProcessVariation()
    {
      _value = "RELI",
      NumericValue = 8,
      TranslationKey = "ReLi",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReLi"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressReLi"),
      Color = ColorTranslator.FromHtml("#9f64dd")
    };

    public static ProcessVariation Inquiry = new ProcessVariation()
    {
      _value = "INQUIRY",
      NumericValue = 9,
      TranslationKey = "Inquiry",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Inquiry"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressInquiry"),
      Color = ColorTranslator.FromHtml("#64ddd6")
    };

    public static ProcessVariation Order = new ProcessVariation()
    {
      _value = "ORDER",
      NumericValue = 10,
      TranslationKey = "Order",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Order"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressOrder"),
      Color = ColorTranslator.FromHtml("#64ddc7")
    };

    public static ProcessVariation ReceiptNote = new ProcessVariation()
    {
      _value = "RECEIPTNOTE",
      NumericValue = 11,
      TranslationKey = "ReceiptNote",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReceiptNote"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressReceiptNote"),
      Color = ColorTranslator.FromHtml("#344EE0")
    };

    public static ProcessVariation ReturnDelivery = new ProcessVariation()
    {
      _value = "RETURNDELIVERY",
      NumericValue = 12,
      TranslationKey = "ReturnDelivery",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReturnDelivery"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressReturnDelivery"),
      Color = ColorTranslator.FromHtml("#6485dd")
    };

    public static ProcessVariation Letter = new ProcessVariation()
    {
      _value = "LETTER",
      NumericValue = 13,
      TranslationKey = "Letter",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Letter"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressLetter"),
      Color = ColorTranslator.FromHtml("#dd64d6")
    };

    /// <summary>
    /// Reminder2 and Reminder3 set no DisplayShortName, so their short name stays null.
    /// </summary>
    public static ProcessVariation Reminder2 = new ProcessVariation()
    {
      _value = "REMINDER2",
      NumericValue = 14,
      TranslationKey = "Reminder2",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Reminder2"),
      Color = ColorTranslator.FromHtml("#9B0000")
    };

    public static ProcessVariation Reminder3 = new ProcessVariation()
    {
      _value = "REMINDER3",
      NumericValue = 15,
      TranslationKey = "Reminder3",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Reminder3"),
      Color = ColorTranslator.FromHtml("#690000")
    };

    /// <summary>
    /// Numeric codes jump from 15 to 17 here; GetObject(int) and GetVariations match only the
    /// numbers actually assigned.
    /// </summary>
    public static ProcessVariation IncomingInvoice = new ProcessVariation()
    {
        _value = "INCOMINGINVOICE",
        NumericValue = 17,
        TranslationKey = "IncomingInvoice",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("IncomingInvoice"),
        DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressIncomingInvoice"),
        Color = ColorTranslator.FromHtml("#dd6489")
    };

    /// <summary>
    /// Uses the same colour string as CreditNote, so the two look identical wherever Color is what
    /// tells them apart.
    /// </summary>
    public static ProcessVariation IncomingCreditNote = new ProcessVariation()
    {
        _value = "INCOMINGCREDITNOTE",
        NumericValue = 18,
        TranslationKey = "IncomingCreditNote",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("IncomingCreditNote"),
        DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressIncomingCreditNote"),
        Color = ColorTranslator.FromHtml("#dd64c3")
    };

    /// <summary>
    /// All four cancelled variations share one colour string, so Color alone cannot tell them
    /// apart.
    /// </summary>
    public static ProcessVariation CancelledInvoice = new ProcessVariation()
    {
        _value = "CANCELLEDINVOICE",
        NumericValue = 19,
        TranslationKey = "CancelledInvoice",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CancelledInvoice"),
        DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressCancelledInvoice"),
        Color = ColorTranslator.FromHtml("#b6b6b6")
    };

    public static ProcessVariation CancelledIncomingInvoice = new ProcessVariation()
    {
        _value = "CANCELLEDINCOMINGINVOICE",
        NumericValue = 20,
        TranslationKey = "CancelledIncomingInvoice",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CancelledIncomingInvoice"),
        DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressCancelledIncomingInvoice"),
        Color = ColorTranslator.FromHtml("#b6b6b6")
    };

    public static ProcessVariation CancelledCreditNote = new ProcessVariation()
    {
        _value = "CANCELLEDCREDITNOTE",
        NumericValue = 21,
        TranslationKey = "CancelledCreditNote",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CancelledCreditNote"),
        DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressCancelledCreditNote"),
        Color = ColorTranslator.FromHtml("#b6b6b6")
    };

    public static ProcessVariation CancelledIncomingCreditNote = new ProcessVariation()
    {
        _value = "CANCELLEDINCOMINGCREDITNOTE",
        NumericValue = 22,
        TranslationKey = "CancelledIncomingCreditNote",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CancelledIncomingCreditNote"),
        DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressCancelledIncomingCreditNote"),
        Color = ColorTranslator.FromHtml("#b6b6b6")
    };

    /// <summary>
    /// Sets no colour or short name. GetObjectsUserSelectable always hides it, but
    /// GetAllVariationsForType still returns it in the filtered and all-inclusive branches.
    /// </summary>
    public static ProcessVariation OpenPaymentsExport = new ProcessVariation()
    {
        _value = "OPENPAYMENTSEXPORT",
        NumericValue = 23,
        TranslationKey = "OpenPaymentsExport",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("OpenPaymentsExport")
    };

    /// <summary>
    /// Unlike the others, its TranslationKey and name key are "ProcessVariationTemplate" rather
    /// than the bare code. It also has no colour, so Color keeps its default value.
    /// </summary>
    public static ProcessVariation Template = new ProcessVariation()
    {
      _value = "TEMPLATE",
      NumericValue = 24,
      TranslationKey = "ProcessVariationTemplate",
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessVariationTemplate"),
      DisplayShortName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessProgressTemplate")
    };

    /// <summary>
    /// Hidden from user selection like OpenPaymentsExport. It has no short name or colour, and no
    /// ProcessType branch in either type filter adds it by name.
    /// </summary>
    public static ProcessVariation IncomingInquiry = new ProcessVariation()
    {
        _value = "INCOMINGINQUIRY",
        NumericValue = 25,
        TranslationKey = "IncomingInquiry",
        DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("IncomingInquiry")
    };
  }
}
