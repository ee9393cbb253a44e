/*
 * Models a closed list of currencies as static instances, each holding a key, an ISO code, a
 * display symbol, a list position, a numeric code and a display name translated through the global
 * configuration. The instances are built when the type is first used. GetCurrencies gathers them
 * once into a shared list with Undefined first, and both GetCurrency overloads search that list in
 * order. Lookups by text accept a key, ISO code or symbol and then fall back to a substring
 * search, so list order decides ties. ToString gives a combined label and CompareTo sorts by
 * translated name.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class Currency: TranslatableEnum,IComparable
    {
        public const string EUR = "EUR";
        public const string USD = "USD";
        public const string GBP = "GBP";
        public const string CNY = "CNY";
        public const string RUB = "RUB";
        public const string AUD = "AUD";
        public const string BRR = "BRR";
        public const string CLP = "CLP";
        public const string DKK = "DKK";
        public const string HKD = "HKD";
        public const string INR = "INR";
        public const string IDR = "IDR";
        public const string ILS = "ILS";
        public const string JPY = "JPY";
        public const string CAD = "CAD";
        public const string MYR = "MYR";
        public const string ARS = "ARS";
        public const string NZD = "NZD";
        public const string NOK = "NOK";
        public const string PKR = "PKR";
        public const string PHP = "PHP";
        public const string PLN = "PLN";
        public const string SEK = "SEK";
        public const string CHF = "CHF";
        public const string SGD = "SGD";
        public const string ZAR = "ZAR";
        public const string KRW = "KRW";
        public const string TWD = "TWD";
        public const string THB = "THB";
        public const string CZK = "CZK";
        public const string TRY = "TRY";
        public const string HUF = "HUF";
        /// <summary>
        /// Serves as the translation key for Undefined's display name; no instance carries it as
        /// its value.
        /// </summary>
        public const string CURRENCYUNDEFINED = "CURRENCYUNDEFINED";
        public const string BTC = "BTC";
        public const string LUV = "LUV";
        public const string AED = "AED";
        public const string SAR = "SAR";
        public const string QAR = "QAR";

        /// <summary>
        /// Shared cache, null until the first GetCurrencies call fills it with the 38 static
        /// instances.
        /// </summary>
        private static List<Currency> _currencies = null;

        /// <summary>
        /// The order here, not the order of the constants above, is the search order for
        /// GetCurrency, and each entry's Position and NumericValue equal its index, e.g. Chf is 4.
        /// A new currency needs both a static field and a line here, or lookups will not find it.
        /// </summary>
        public static List<Currency> GetCurrencies()
        {
            if (_currencies == null)
            {
                _currencies = new List<Currency>();
                // Undefined goes first so index 0 and numeric code 0 both refer to it.
                _currencies.Add(Currency.Undefined);
                _currencies.Add(Currency.Eur);
                _currencies.Add(Currency.Usd);
                _currencies.Add(Currency.Gbp);
                _currencies.Add(Currency.Chf);
                _currencies.Add(Currency.Cny);
                _currencies.Add(Currency.Rub);
                _currencies.Add(Currency.Ars);
                _currencies.Add(Currency.Aud);
                _currencies.Add(Currency.Brr);
                _currencies.Add(Currency.Cad);
                _currencies.Add(Currency.Clp);
                _currencies.Add(Currency.Czk);
                _currencies.Add(Currency.Dkk);
                _currencies.Add(Currency.Hkd);
                _currencies.Add(Currency.Huf);
                _currencies.Add(Currency.Idr);
                _currencies.Add(Currency.Ils);
                _currencies.Add(Currency.Inr);
                _currencies.Add(Currency.Jpy);
                _currencies.Add(Currency.Krw);
                _currencies.Add(Currency.Myr);
                _currencies.Add(Currency.Nok);
                _currencies.Add(Currency.Nzd);
                _currencies.Add(Currency.Php);
                _currencies.Add(Currency.Pkr);
                _currencies.Add(Currency.Pln);
                _currencies.Add(Currency.Sek);
                _currencies.Add(Currency.Sgd);
                _currencies.Add(Currency.Thb);
                _currencies.Add(Currency.Try);
                _currencies.Add(Currency.Twd);
                _currencies.Add(Currency.Zar);
                _currencies.Add(Currency.Btc);
                _currencies.Add(Currency.Luv);
                _currencies.Add(Currency.Aed);
                _currencies.Add(Currency.Sar);
                _currencies.Add(Currency.Qar);
            }
            return _currencies;
        }

        /// <summary>
        /// Static initializers run in text order when the type is first touched, so
        /// Configuration.Instance and its TranslationCollection must be ready by then, and the
        /// translated names stay fixed for the life of the process. Undefined has an empty key,
        /// symbol and ISO code, so a lookup of an empty string returns it.
        /// </summary>
        public static Currency Undefined = new Currency() { _value = "", _position = 0, NumericValue = 0, _symbol = "", _isoCode = "", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(CURRENCYUNDEFINED) };
        public static Currency Eur = new Currency() { _value = EUR, _position = 1, NumericValue = 1, _symbol = "€", _isoCode = "EUR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(EUR) };
        public static Currency Usd = new Currency() { _value = USD, _position = 2, NumericValue = 2, _symbol = "$", _isoCode = "USD", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(USD) };
        public static Currency Gbp = new Currency() { _value = GBP, _position = 3, NumericValue = 3, _symbol = "£", _isoCode = "GBP", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(GBP) };
        public static Currency Chf = new Currency() { _value = CHF, _position = 4, NumericValue = 4, _symbol = "SFr", _isoCode = "CHF", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(CHF) };
        public static Currency Cny = new Currency() { _value = CNY, _position = 5, NumericValue = 5, _symbol = "元", _isoCode = "CNY", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(CNY) };
        public static Currency Rub = new Currency() { _value = RUB, _position = 6, NumericValue = 6, _symbol = "₽", _isoCode = "RUB", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(RUB) };
        /// <summary>
        /// Usd, Ars, Aud, Cad, Clp, Nzd and Sgd all use "$", so GetCurrency("$") returns Usd, the
        /// first of them in the list.
        /// </summary>
        public static Currency Ars = new Currency() { _value = ARS, _position = 7, NumericValue = 7, _symbol = "$", _isoCode = "ARS", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(ARS) };
        public static Currency Aud = new Currency() { _value = AUD, _position = 8, NumericValue = 8, _symbol = "$", _isoCode = "AUD", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(AUD) };
        public static Currency Brr = new Currency() { _value = BRR, _position = 9, NumericValue = 9, _symbol = "₢", _isoCode = "BRR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(BRR)  };
        public static Currency Cad = new Currency() { _value = CAD, _position = 10, NumericValue = 10, _symbol = "$", _isoCode = "CAD", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(CAD)  };
        public static Currency Clp = new Currency() { _value = CLP, _position = 11, NumericValue = 11, _symbol = "$", _isoCode = "CLP", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(CLP)  };
        public static Currency Czk = new Currency() { _value = CZK, _position = 12, NumericValue = 12, _symbol = "Kč", _isoCode = "CZK", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(CZK)  };
        /// <summary>
        /// Dkk, Nok and Sek share "kr", and GetCurrency("kr") returns Dkk because it comes first in
        /// the list.
        /// </summary>
        public static Currency Dkk = new Currency() { _value = DKK, _position = 13, NumericValue = 13, _symbol = "kr", _isoCode = "DKK", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(DKK)  };
        public static Currency Hkd = new Currency() { _value = HKD, _position = 14, NumericValue = 14, _symbol = "元", _isoCode = "HKD", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(HKD)  };
        public static Currency Huf = new Currency() { _value = HUF, _position = 15, NumericValue = 15, _symbol = "Ft", _isoCode = "HUF", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(HUF)  };
        public static Currency Idr = new Currency() { _value = IDR, _position = 16, NumericValue = 16, _symbol = "Rp", _isoCode = "IDR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(IDR)  };
        public static Currency Ils = new Currency() { _value = ILS, _position = 17, NumericValue = 17, _symbol = "₪", _isoCode = "ILS", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(ILS)  };
        public static Currency Inr = new Currency() { _value = INR, _position = 18, NumericValue = 18, _symbol = "₨", _isoCode = "INR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(INR)  };
        public static Currency Jpy = new Currency() { _value = JPY, _position = 19, NumericValue = 19, _symbol = "¥", _isoCode = "JPY", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(JPY)  };
        public static Currency Krw = new Currency() { _value = KRW, _position = 20, NumericValue = 20, _symbol = "₩", _isoCode = "KRW", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(KRW)  };
        public static Currency Myr = new Currency() { _value = MYR, _position = 21, NumericValue = 21, _symbol = "RM", _isoCode = "MYR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(MYR)  };
        public static Currency Nok = new Currency() { _value = NOK, _position = 22, NumericValue = 22, _symbol = "kr", _isoCode = "NOK", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(NOK)  };
        public static Currency Nzd = new Currency() { _value = NZD, _position = 23, NumericValue = 23, _symbol = "$", _isoCode = "NZD", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(NZD)  };
        public static Currency Php = new Currency() { _value = PHP, _position = 24, NumericValue = 24, _symbol = "₱", _isoCode = "PHP", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(PHP)  };
        public static Currency Pkr = new Currency() { _value = PKR, _position = 25, NumericValue = 25, _symbol = "₨", _isoCode = "PKR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(PKR)  };
        public static Currency Pln = new Currency() { _value = PLN, _position = 26, NumericValue = 26, _symbol = "zł", _isoCode = "PLN", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(PLN)  };
        public static Currency Sek = new Currency() { _value = SEK, _position = 27, NumericValue = 27, _symbol = "kr", _isoCode = "SEK", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(SEK)  };
        public static Currency Sgd = new Currency() { _value = SGD, _position = 28, NumericValue = 28, _symbol = "$", _isoCode = "SGD", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(SGD)  };
        public static Currency Thb = new Currency() { _value = THB, _position = 29, NumericValue = 29, _symbol = "฿", _isoCode = "THB", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(THB)  };
        public static Currency Try = new Currency() { _value = TRY, _position = 30, NumericValue = 30, _symbol = "₺", _isoCode = "TRY", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(TRY)  };
        public static Currency Twd = new Currency() { _value = TWD, _position = 31, NumericValue = 31, _symbol = "元", _isoCode = "TWD", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(TWD)  };
        public static Currency Zar = new Currency() { _value = ZAR, _position = 32, NumericValue = 32, _symbol = "R", _isoCode = "ZAR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(ZAR)  };
        public static Currency Btc = new Currency() { _value = BTC, _position = 33, NumericValue = 33, _symbol = "Ƀ", _isoCode = "BTC", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(BTC)  };
        public static Currency Luv = new Currency() { _value = LUV, _position = 34, NumericValue = 34, _symbol = "❤", _isoCode = "LUV", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(LUV)  };
        public static Currency Aed = new Currency() { _value = AED, _position = 35, NumericValue = 35, _symbol = "د.", _isoCode = "AED", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(AED)  };
        public static Currency Sar = new Currency() { _value = SAR, _position = 36, NumericValue = 36, _symbol = "در.س", _isoCode = "SAR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(SAR)  };
        public static Currency Qar = new Currency() { _value = QAR, _position = 37, NumericValue = 37, _symbol = "در.ق", _isoCode = "QAR", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(QAR)  };

        private string _value;
        /// <summary>
        /// Position mirrors NumericValue for every instance above; both are set by hand, and
        /// nothing here ties either of them to list order.
        /// </summary>
        private int _position;
        private string _symbol;
        private string _isoCode;

        /// <summary>
        /// Linear search by numeric code that returns null for any code outside 0 to 37; the null
        /// test guards against null entries before NumericValue is read.
        /// </summary>
        public static Currency GetCurrency(int numericValue)
        {
            Currency type = null;
            // Builds the shared list on the first lookup if no caller has done so yet.
            List<Currency> types = GetCurrencies();
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i] != null && types[i].NumericValue == numericValue)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// First pass takes the first entry whose key, ISO code or symbol equals the input exactly
        /// and case-sensitively, e.g. "€" gives Eur and "" gives Undefined. A null input matches
        /// nothing there and then throws at Contains in the second pass, so callers must pass a
        /// string.
        /// </summary>
        public static Currency GetCurrency(string value)
        {
            Currency type = null;
            List<Currency> types = GetCurrencies();
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value || types[i].IsoCode == value || types[i].Symbol == value)
                {
                    type = types[i];
                    break;
                }
            }
            // Fallback picks the first entry whose key appears anywhere in the input, e.g. "12.50
            // GBP" gives Gbp, and "EUR/USD" gives Eur because Eur precedes Usd. Case still
            // matters, so "gbp" returns null.
            if (type == null)
            {
                for (int i = 0; i < types.Count; i++)
                {
                    // Undefined is skipped here, since its empty key would be contained in every
                    // input and would catch all of them.
                    if (!String.IsNullOrEmpty(types[i].Value) && value.Contains(types[i].Value))
                    {
                        type = types[i];
                        break;
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// Private, so only this class creates instances; the static fields above are the whole
        /// set.
        /// </summary>
        private Currency()
        {

        }

        #region public properties
        public string Value { get { return _value; } }
        public int Position { get { return _position; } }
        /// <summary>
        /// Symbols are for display and matching only and are not unique across currencies.
        /// </summary>
        public string Symbol { get { return _symbol; } }
        /// <summary>
        /// IsoCode equals the key for every instance, and both are empty for Undefined.
        /// </summary>
        public string IsoCode { get { return _isoCode; } }
        #endregion public properties

        public override string ToString()
        {
            // Stays empty unless key, display name and symbol are all non-empty, so Undefined
            // always prints as an empty string; Eur prints as "EUR - ", then its translated name,
            // then " (€)".
            string myDisplayName = String.Empty;
            if (!String.IsNullOrEmpty(Value) && !String.IsNullOrEmpty(DisplayName) && !String.IsNullOrEmpty(Symbol))
            { myDisplayName = String.Format("{0} - {1} ({2})", Value, DisplayName, Symbol); }

            return myDisplayName;
        }

        /// <summary>
        /// Orders by translated display name with the culture-sensitive String.Compare, so sort
        /// order depends on the active language, not on Position. The cast throws
        /// InvalidCastException for an argument that is not a Currency, and a null argument fails
        /// when its DisplayName is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            Currency myCurrency = (Currency)obj;
            return String.Compare(DisplayName, myCurrency.DisplayName);
        }
    }
}
