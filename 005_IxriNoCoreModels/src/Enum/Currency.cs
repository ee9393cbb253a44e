/*
 * Represents currencies as a closed set of static Currency instances. Each has a code Value, a
 * Position and NumericValue that are equal in every entry, a Symbol, an IsoCode, and a DisplayName
 * taken from CurrentTranslator when the static fields are initialized. GetCurrencies lazily builds
 * and caches one list of all 36 instances, and both GetCurrency overloads scan that list linearly,
 * returning the first match or null. Because several currencies share a symbol, the list order
 * decides which one a string lookup returns. The private constructor means only this class creates
 * instances.
 */
namespace IxriNo.Core.Models.Enum
{
    using System.Collections.Generic;
    using IxriNo.Core.Interfaces;

    public class Currency : ValuedTranslatableEnum, System.IComparable
    {
        /// <summary>
        /// These codes become each instance's Value and serve as the translation keys for
        /// DisplayName. CURRENCYUNDEFINED is used only as the key for Undefined's display name and
        /// is not the Value of any instance.
        /// </summary>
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
        public const string CURRENCYUNDEFINED = "CURRENCYUNDEFINED";
        public const string BTC = "BTC";
        public const string LUV = "LUV";
        public const string AED = "AED";

        /// <summary>
        /// Cache filled on the first GetCurrencies call; every later call returns this same list
        /// object.
        /// </summary>
        private static List<Currency> _currencies;

        private string _value;
        private int _position;
        private string _symbol;
        /// <summary>
        /// _isoCode is stored in mixed case, such as "Eur", with Aed alone stored as "AED";
        /// GetCurrency(string) compares it with exact, case-sensitive equality.
        /// </summary>
        private string _isoCode;

        /// <summary>
        /// On the first call this builds the list with Undefined first, then EUR, USD, GBP, CHF,
        /// CNY and RUB. The other national currencies follow in alphabetical code order from ARS to
        /// ZAR, then BTC, LUV and AED, which puts the list in ascending NumericValue order from 0
        /// to 35. GetCurrency(string) relies on this order to break ties between shared symbols.
        /// The cached list itself is returned, so a caller that modifies it changes every later
        /// lookup.
        /// </summary>
        public static List<Currency> GetCurrencies()
        {
            if (_currencies == null)
            {
                _currencies = new List<Currency>();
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
            }

            return _currencies;
        }

        /// <summary>
        /// Returns the first cached currency whose NumericValue equals the argument, or null when
        /// none does: 1 gives Eur, 0 gives Undefined, and 36 or -1 give null.
        /// </summary>
        public static Currency GetCurrency(int numericValue)
        {
            Currency result = null;
            List<Currency> currencies = GetCurrencies();
            for (int i = 0; i < currencies.Count; i++)
            {
                if (currencies[i] != null && currencies[i].NumericValue == numericValue)
                {
                    result = currencies[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Finds a currency from free text in two passes over the cached list. The first pass looks
        /// for an exact, case-sensitive match on Value, IsoCode or Symbol and takes the earliest
        /// entry, so "$" returns Usd, "kr" returns Dkk and "Eur" returns Eur. Only if that fails
        /// does the second pass return the first entry whose Value occurs inside the text. For
        /// example, "100 EUR" gives Eur, and "EURUSD" also gives Eur because Eur comes first. "eur"
        /// matches in neither pass and gives null.
        /// </summary>
        public static Currency GetCurrency(string value)
        {
            Currency result = null;
            List<Currency> currencies = GetCurrencies();
            for (int i = 0; i < currencies.Count; i++)
            {
                if (currencies[i].Value == value ||
                    currencies[i].IsoCode == value ||
                    currencies[i].Symbol == value)
                {
                    result = currencies[i];
                    break;
                }
            }

            if (result == null)
            {
                for (int i = 0; i < currencies.Count; i++)
                {
                    // The IsNullOrEmpty check skips Undefined, because Contains with an empty
                    // string is true for every text. A null value reaching this line throws
                    // NullReferenceException from Contains.
                    if (!string.IsNullOrEmpty(currencies[i].Value) && value.Contains(currencies[i].Value))
                    {
                        result = currencies[i];
                        break;
                    }
                }
            }

            return result;
        }

        public string Value { get { return _value; } }

        public int Position { get { return _position; } }

        public string Symbol { get { return _symbol; } }

        public string IsoCode
        {
            get { return _isoCode; }
        }

        /// <summary>
        /// Undefined has an empty Value, Symbol and IsoCode and code 0, and its DisplayName comes
        /// from the CURRENCYUNDEFINED key. Like every entry here, it sets DisplayName directly from
        /// CurrentTranslator rather than through a TranslationKey.
        /// </summary>
        public static Currency Undefined = new Currency
        {
            _value = "",
            _position = 0,
            NumericValue = 0,
            _symbol = "",
            _isoCode = "",
            DisplayName = CurrentTranslator.GetTranslation(CURRENCYUNDEFINED),
        };

        /// <summary>
        /// Position and NumericValue are set to the same number in every entry, and that number is
        /// what GetCurrency(int) matches.
        /// </summary>
        public static Currency Eur = new Currency
        {
            _value = EUR,
            _position = 1,
            NumericValue = 1,
            _symbol = "€",
            _isoCode = "Eur",
            DisplayName = CurrentTranslator.GetTranslation(EUR)
        };

        /// <summary>
        /// The "$" symbol is shared with Ars, Aud, Cad, Clp, Nzd and Sgd; Usd comes earliest in the
        /// cached list, so a lookup by "$" returns Usd.
        /// </summary>
        public static Currency Usd = new Currency
        {
            _value = USD,
            _position = 2,
            NumericValue = 2,
            _symbol = "$",
            _isoCode = "Usd",
            DisplayName = CurrentTranslator.GetTranslation(USD)
        };

        public static Currency Gbp = new Currency
        {
            _value = GBP,
            _position = 3,
            NumericValue = 3,
            _symbol = "£",
            _isoCode = "Gbp",
            DisplayName = CurrentTranslator.GetTranslation(GBP)
        };

        public static Currency Chf = new Currency
        {
            _value = CHF,
            _position = 4,
            NumericValue = 4,
            _symbol = "SFr",
            _isoCode = "Chf",
            DisplayName = CurrentTranslator.GetTranslation(CHF)
        };

        public static Currency Cny = new Currency
        {
            _value = CNY,
            _position = 5,
            NumericValue = 5,
            _symbol = "元",
            _isoCode = "Cny",
            DisplayName = CurrentTranslator.GetTranslation(CNY)
        };

        public static Currency Rub = new Currency
        {
            _value = RUB,
            _position = 6,
            NumericValue = 6,
            _symbol = "₽",
            _isoCode = "Rub",
            DisplayName = CurrentTranslator.GetTranslation(RUB)
        };

        public static Currency Ars = new Currency
        {
            _value = ARS,
            _position = 7,
            NumericValue = 7,
            _symbol = "$",
            _isoCode = "Ars",
            DisplayName = CurrentTranslator.GetTranslation(ARS)
        };

        public static Currency Aud = new Currency
        {
            _value = AUD,
            _position = 8,
            NumericValue = 8,
            _symbol = "$",
            _isoCode = "Aud",
            DisplayName = CurrentTranslator.GetTranslation(AUD)
        };

        public static Currency Brr = new Currency
        {
            _value = BRR,
            _position = 9,
            NumericValue = 9,
            _symbol = "₢",
            _isoCode = "Brr",
            DisplayName = CurrentTranslator.GetTranslation(BRR)
        };

        public static Currency Cad = new Currency
        {
            _value = CAD,
            _position = 10,
            NumericValue = 10,
            _symbol = "$",
            _isoCode = "Cad",
            DisplayName = CurrentTranslator.GetTranslation(CAD)
        };

        public static Currency Clp = new Currency
        {
            _value = CLP,
            _position = 11,
            NumericValue = 11,
            _symbol = "$",
            _isoCode = "Clp",
            DisplayName = CurrentTranslator.GetTranslation(CLP)
        };

        public static Currency Czk = new Currency
        {
            _value = CZK,
            _position = 12,
            NumericValue = 12,
            _symbol = "Kč",
            _isoCode = "Czk",
            DisplayName = CurrentTranslator.GetTranslation(CZK)
        };

        /// <summary>
        /// Dkk, Nok and Sek all use "kr", and Dkk precedes the others in the list, so a symbol
        /// lookup by "kr" returns Dkk.
        /// </summary>
        public static Currency Dkk = new Currency
        {
            _value = DKK,
            _position = 13,
            NumericValue = 13,
            _symbol = "kr",
            _isoCode = "Dkk",
            DisplayName = CurrentTranslator.GetTranslation(DKK)
        };

        /// <summary>
        /// Hkd and Twd share "元" with Cny, and Pkr shares "₨" with Inr; symbol lookups for these
        /// return Cny and Inr respectively.
        /// </summary>
        public static Currency Hkd = new Currency
        {
            _value = HKD,
            _position = 14,
            NumericValue = 14,
            _symbol = "元",
            _isoCode = "Hkd",
            DisplayName = CurrentTranslator.GetTranslation(HKD)
        };

        public static Currency Huf = new Currency
        {
            _value = HUF,
            _position = 15,
            NumericValue = 15,
            _symbol = "Ft",
            _isoCode = "Huf",
            DisplayName = CurrentTranslator.GetTranslation(HUF)
        };

        public static Currency Idr = new Currency
        {
            _value = IDR,
            _position = 16,
            NumericValue = 16,
            _symbol = "Rp",
            _isoCode = "Idr",
            DisplayName = CurrentTranslator.GetTranslation(IDR)
        };

        public static Currency Ils = new Currency
        {
            _value = ILS,
            _position = 17,
            NumericValue = 17,
            _symbol = "₪",
            _isoCode = "Ils",
            DisplayName = CurrentTranslator.GetTranslation(ILS)
        };

        public static Currency Inr = new Currency
        {
            _value = INR,
            _position = 18,
            NumericValue = 18,
            _symbol = "₨",
            _isoCode = "Inr",
            DisplayName = CurrentTranslator.GetTranslation(INR)
        };

        public static Currency Jpy = new Currency
        {
            _value = JPY,
            _position = 19,
            NumericValue = 19,
            _symbol = "¥",
            _isoCode = "Jpy",
            DisplayName = CurrentTranslator.GetTranslation(JPY)
        };

        public static Currency Krw = new Currency
        {
            _value = KRW,
            _position = 20,
            NumericValue = 20,
            _symbol = "₩",
            _isoCode = "Krw",
            DisplayName = CurrentTranslator.GetTranslation(KRW)
        };

        public static Currency Myr = new Currency
        {
            _value = MYR,
            _position = 21,
            NumericValue = 21,
            _symbol = "RM",
            _isoCode = "Myr",
            DisplayName = CurrentTranslator.GetTranslation(MYR)
        };

        public static Currency Nok = new Currency
        {
            _value = NOK,
            _position = 22,
            NumericValue = 22,
            _symbol = "kr",
            _isoCode = "Nok",
            DisplayName = CurrentTranslator.GetTranslation(NOK)
        };

        public static Currency Nzd = new Currency
        {
            _value = NZD,
            _position = 23,
            NumericValue = 23,
            _symbol = "$",
            _isoCode = "Nzd",
            DisplayName = CurrentTranslator.GetTranslation(NZD)
        };

        public static Currency Php = new Currency
        {
            _value = PHP,
            _position = 24,
            NumericValue = 24,
            _symbol = "₱",
            _isoCode = "Php",
            DisplayName = CurrentTranslator.GetTranslation(PHP)
        };

        public static Currency Pkr = new Currency
        {
            _value = PKR,
            _position = 25,
            NumericValue = 25,
            _symbol = "₨",
            _isoCode = "Pkr",
            DisplayName = CurrentTranslator.GetTranslation(PKR)
        };

        public static Currency Pln = new Currency
        {
            _value = PLN,
            _position = 26,
            NumericValue = 26,
            _symbol = "zł",
            _isoCode = "Pln",
            DisplayName = CurrentTranslator.GetTranslation(PLN)
        };

        public static Currency Sek = new Currency
        {
            _value = SEK,
            _position = 27,
            NumericValue = 27,
            _symbol = "kr",
            _isoCode = "Sek",
            DisplayName = CurrentTranslator.GetTranslation(SEK)
        };

        public static Currency Sgd = new Currency
        {
            _value = SGD,
            _position = 28,
            NumericValue = 28,
            _symbol = "$",
            _isoCode = "Sgd",
            DisplayName = CurrentTranslator.GetTranslation(SGD)
        };

        public static Currency Thb = new Currency
        {
            _value = THB,
            _position = 29,
            NumericValue = 29,
            _symbol = "฿",
            _isoCode = "Thb",
            DisplayName = CurrentTranslator.GetTranslation(THB)
        };

        public static Currency Try = new Currency
        {
            _value = TRY,
            _position = 30,
            NumericValue = 30,
            _symbol = "₺",
            _isoCode = "Try",
            DisplayName = CurrentTranslator.GetTranslation(TRY)
        };

        public static Currency Twd = new Currency
        {
            _value = TWD,
            _position = 31,
            NumericValue = 31,
            _symbol = "元",
            _isoCode = "Twd",
            DisplayName = CurrentTranslator.GetTranslation(TWD)
        };

        public static Currency Zar = new Currency
        {
            _value = ZAR,
            _position = 32,
            NumericValue = 32,
            _symbol = "R",
            _isoCode = "Zar",
            DisplayName = CurrentTranslator.GetTranslation(ZAR)
        };

        public static Currency Btc = new Currency
        {

            _value = BTC,
            _position = 33,
            NumericValue = 33,
            _symbol = "Ƀ",
            _isoCode = "Btc",
            DisplayName = CurrentTranslator.GetTranslation(BTC)
        };

        public static Currency Luv = new Currency
        {
            _value = LUV,
            _position = 34,
            NumericValue = 34,
            _symbol = "❤",
            _isoCode = "Luv",
            DisplayName = CurrentTranslator.GetTranslation(LUV)
        };

        /// <summary>
        /// Aed is the one entry whose IsoCode is upper case, so GetCurrency("AED") matches its
        /// Value and IsoCode alike, while "Aed" returns null.
        /// </summary>
        public static Currency Aed = new Currency
        {
            _value = AED,
            _position = 35,
            NumericValue = 35,
            _symbol = "د.",
            _isoCode = "AED",
            DisplayName = CurrentTranslator.GetTranslation(AED)
        };

        /// <summary>
        /// Private, so only this class can create instances, and the 36 static fields above are the
        /// only ones it creates.
        /// </summary>
        private Currency()
        {
        }

        /// <summary>
        /// Formats the Value, DisplayName and Symbol, for example "EUR - translated name (€)". It
        /// returns an empty string when any of the three is null or empty, which is always the case
        /// for Undefined.
        /// </summary>
        public override string ToString()
        {
            string ret = string.Empty;
            if (!string.IsNullOrEmpty(this.Value) && !string.IsNullOrEmpty(this.DisplayName) && !string.IsNullOrEmpty(this.Symbol))
            {
                ret = string.Format("{0} - {1} ({2})", this.Value, this.DisplayName, this.Symbol);
            }

            return ret;
        }

        /// <summary>
        /// Orders currencies by translated DisplayName with culture-sensitive string.Compare rather
        /// than by Position, so sorted lists change with the language. obj must be a non-null
        /// Currency, or the cast or the DisplayName read throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Currency entry = (Currency)obj;
            return string.Compare(this.DisplayName, entry.DisplayName);
        }


    }
}
