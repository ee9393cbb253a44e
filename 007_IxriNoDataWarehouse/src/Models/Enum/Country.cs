/*
 * Provides a fixed set of country-like values, each a Country object that pairs a two-letter code
 * with a display name read from the shared configuration's translation collection when the type is
 * initialized. String constants hold the codes, and static fields hold the objects built from
 * them, so Configuration.Instance must be ready before Country is first touched. Lookups go
 * through StaticTranslatableEnumCollection<Country>: GetCountries sorts its objects by
 * DisplayName, and GetCountry picks one by code. For display, ToString defers to NameTranslated,
 * which asks the configuration again for the current UI language, while sorting and CompareTo keep
 * using the DisplayName fixed at initialization.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
	/// <summary>
	/// Serializable lets the standard .NET serializers write the private _isoCode field along with
	/// base state. The storing attribute names IsoCode as its identifier, the same property
	/// GetCountry matches on. A stored reference to a Country therefore comes down to its short
	/// code string, not its translated name. Changing a constant's value would change what stored
	/// references point to.
	/// </summary>
	[Serializable]
	[ReferencableClass(Identifier = "IsoCode")]
	public class Country : TranslatableEnum, IComparable
	{
		/// <summary>
		/// Builds a new list on every call, so callers may sort, filter or change it without
		/// touching the shared objects. OrderBy uses the default culture-sensitive string comparer
		/// on DisplayName and is stable, so two countries whose translations come out equal keep
		/// the order the collection returned them in. Because DisplayName is fixed when the type
		/// initializes, the order follows the translation in effect at that moment, not a later UI
		/// language switch. For example, names "Beta", "Alpha", "Gamma" come back as Alpha, Beta,
		/// Gamma.
		/// </summary>
		public static List<Country> GetCountries()
			=> StaticTranslatableEnumCollection<Country>.GetObjects()
			.OrderBy(c => c.DisplayName)
			.ToList();
		
		/// <summary>
		/// Matches with the string == operator, which is ordinal and case-sensitive:
		/// GetCountry("DE") finds the object built from _DE, but GetCountry("de") or GetCountry("
		/// DE") returns null. Nothing is trimmed or upper-cased first. A null argument matches no
		/// object, since every instance shown is given a non-null code, and the method returns null
		/// instead of throwing. If two objects ever shared a code, FirstOrDefault would return
		/// whichever the collection yields first. Callers must check for null before using the
		/// result.
		/// </summary>
		public static Country GetCountry(string isoCode)
			=> StaticTranslatableEnumCollection<Country>.GetObjects()
			.FirstOrDefault(c => c.IsoCode == isoCode);

		/// <summary>
		/// Each constant is the raw code stored in a Country's _isoCode and also the key passed to
		/// the translation lookup that fills DisplayName. Being const, the values are copied into
		/// any compiled code that references them, so changing a value here means rebuilding every
		/// dependent assembly. The declaration order is not alphabetical by code, and nothing here
		/// depends on it: GetCountries sorts by DisplayName and GetCountry scans by value.
		/// </summary>
		public const string _AF = "AF"; 
		/// <summary>
		/// FI-Åland
		/// </summary>
		public const string _AX = "AX"; 
		/// <summary>
		/// Constants without a summary work exactly like those with one. The summaries are
		/// descriptive only and play no part in lookup, translation or storage.
		/// </summary>
		public const string _AL = "AL";
		public const string _DZ = "DZ"; 
		/// <summary>
		/// US-American Samoa
		/// </summary>
		public const string _AS = "AS"; 
		public const string _AD = "AD";
		public const string _AO = "AO"; 
		public const string _AI = "AI"; 
		public const string _AQ = "AQ";
		public const string _AG = "AG"; 
		public const string _AR = "AR";
		public const string _AM = "AM"; 
		public const string _AW = "AW"; 
		/// <summary>
		/// Constants are plain strings with no validation. Any two-letter value declared here
		/// becomes a Country once a matching static field is added below. To add a country, add its
		/// constant and its static field together so that the code and the translation key stay the
		/// same string.
		/// </summary>
		public const string _AC = "AC"; 
		public const string _AU = "AU"; 
		public const string _AT = "AT"; 
		public const string _AZ = "AZ";
		public const string _BS = "BS"; 
		public const string _BH = "BH";
		public const string _BD = "BD";
		public const string _BB = "BB";
		public const string _BY = "BY"; 
		public const string _BE = "BE";
		public const string _BZ = "BZ"; 
		public const string _BJ = "BJ";
		public const string _BM = "BM";
		public const string _BT = "BT";
		public const string _BO = "BO";
		public const string _BA = "BA";
		public const string _BW = "BW";
		/// <summary>
		/// NO-Bouvet Island
		/// </summary>
		public const string _BV = "BV"; 
		public const string _BR = "BR";
		/// <summary>
		/// GB-British Indian Ocean Territory
		/// </summary>
		public const string _IO = "IO";
		/// <summary>
		/// GB-British Virgin Islands
		/// </summary>
		public const string _VG = "VG";
		public const string _BN = "BN"; 
		public const string _BG = "BG"; 
		public const string _BF = "BF";
		public const string _BI = "BI";
		public const string _KH = "KH";
		public const string _CM = "CM";
		public const string _CA = "CA";
		/// <summary>
		/// ES-Canary Islands
		/// </summary>
		public const string _IC = "IC";
		public const string _CV = "CV";
		/// <summary>
		/// GB-Cayman Islands
		/// </summary>
		public const string _KY = "KY";
		public const string _CF = "CF";
		/// <summary>
		/// AR-Ceuta & Melilla - part of Spain;ES-Ceuta & Melilla
		/// </summary>
		public const string _EA = "EA";
		public const string _TD = "TD";
		public const string _CL = "CL";
		public const string _CN = "CN";
		/// <summary>
		/// AU-Christmas Island
		/// </summary>
		public const string _CX = "CX";
		/// <summary>
		/// FR-Clipperton Island
		/// </summary>
		public const string _CP = "CP"; 
		/// <summary>
		/// AU-Cocos (Keeling) Islands
		/// </summary>
		public const string _CC = "CC"; 
		public const string _CO = "CO";
		public const string _KM = "KM";
		public const string _CG = "CG";
		public const string _CD = "CD";
		/// <summary>
		/// NZ-Cook Islands
		/// </summary>
		public const string _CK = "CK"; 
		public const string _CR = "CR"; 
		public const string _CI = "CI"; 
		public const string _HR = "HR";
		public const string _CU = "CU";
		public const string _CW = "CW"; 
		public const string _CY = "CY";
		public const string _CZ = "CZ"; 
		public const string _DK = "DK";
		/// <summary>
		/// IO-Diego Garcia - part of British Indian Ocean Territory
		/// </summary>
		public const string _DG = "DG";
		public const string _DJ = "DJ";
		public const string _DM = "DM";
		public const string _DO = "DO";
		public const string _EC = "EC";
		public const string _EG = "EG";
		public const string _SV = "SV";
		public const string _GQ = "GQ";
		public const string _ER = "ER";
		public const string _EE = "EE";
		public const string _ET = "ET";
		/// <summary>
		/// Declared and built like every other entry, so it is a Country in its own right. Any
		/// list, sort or lookup over the collection treats it the same as the other codes.
		/// </summary>
		public const string _EU = "EU";
		public const string _FK = "FK"; 
		public const string _FO = "FO"; 
		public const string _FJ = "FJ";
		public const string _FI = "FI";
		public const string _FR = "FR";
		public const string _GF = "GF";
		public const string _PF = "PF";
		/// <summary>
		/// FR-French Southern &amp; Antarctic Lands
		/// </summary>
		public const string _TF = "TF"; 
		public const string _GA = "GA";
		public const string _GM = "GM";
		public const string _GE = "GE";
		public const string _DE = "DE";
		public const string _GH = "GH";
		public const string _GI = "GI";
		public const string _GR = "GR";
		public const string _GL = "GL";
		public const string _GD = "GD";
		public const string _GP = "GP";
		public const string _GU = "GU";
		public const string _GT = "GT";
		public const string _GG = "GG";
		public const string _GN = "GN";
		public const string _GW = "GW";
		public const string _GY = "GY";
		public const string _HT = "HT";
		/// <summary>
		/// AU-Heard &amp; McDonald Islands
		/// </summary>
		public const string _HM = "HM"; 
		public const string _HN = "HN";
		public const string _HK = "HK";
		public const string _HU = "HU";
		public const string _IS = "IS";
		public const string _IN = "IN";
		public const string _ID = "ID";
		public const string _IR = "IR";
		public const string _IQ = "IQ";
		public const string _IE = "IE";
		public const string _IM = "IM";
		public const string _IL = "IL";
		public const string _IT = "IT";
		public const string _JM = "JM";
		public const string _JP = "JP";
		public const string _JE = "JE";
		public const string _JO = "JO";
		public const string _KZ = "KZ";
		public const string _KE = "KE";
		public const string _KI = "KI";
		public const string _KW = "KW";
		public const string _KG = "KG";
		public const string _LA = "LA";
		public const string _LV = "LV";
		public const string _LB = "LB";
		public const string _LS = "LS";
		public const string _LR = "LR";
		public const string _LY = "LY";
		public const string _LI = "LI";
		public const string _LT = "LT";
		public const string _LU = "LU";
		public const string _MO = "MO"; 
		public const string _MK = "MK";
		public const string _MG = "MG";
		public const string _MW = "MW";
		public const string _MY = "MY";
		public const string _MV = "MV";
		public const string _ML = "ML";
		public const string _MT = "MT";
		public const string _MH = "MH";
		public const string _MQ = "MQ";
		public const string _MR = "MR";
		public const string _MU = "MU";
		public const string _YT = "YT";
		public const string _MX = "MX";
		public const string _FM = "FM";
		public const string _MD = "MD";
		public const string _MC = "MC";
		public const string _MN = "MN";
		public const string _ME = "ME";
		public const string _MS = "MS";
		public const string _MA = "MA";
		public const string _MZ = "MZ";
		public const string _MM = "MM";
		public const string _NA = "NA";
		public const string _NR = "NR";
		public const string _NP = "NP";
		public const string _NL = "NL";
		/// <summary>
		/// NL-Netherlands Antilles
		/// </summary>
		public const string _AN = "AN"; 
		public const string _NC = "NC";
		public const string _NZ = "NZ";
		public const string _NI = "NI";
		public const string _NE = "NE";
		public const string _NG = "NG";
		public const string _NU = "NU"; 
		public const string _NF = "NF"; 
		public const string _KP = "KP";
		/// <summary>
		/// US-Northern Mariana Islands
		/// </summary>
		public const string _MP = "MP";
		public const string _NO = "NO";
		public const string _OM = "OM";
		/// <summary>
		/// QO-Outlying Oceania - part of various countries
		/// </summary>
		public const string _QO = "QO";
		public const string _PK = "PK";
		public const string _PW = "PW";
		/// <summary>
		/// PS-Palestinian Territories
		/// </summary>
		public const string _PS = "PS";
		public const string _PA = "PA";
		public const string _PG = "PG";
		public const string _PY = "PY";
		public const string _PE = "PE";
		public const string _PH = "PH";
		/// <summary>
		/// GB-Pitcairn Islands
		/// </summary>
		public const string _PN = "PN";
		public const string _PL = "PL";
		public const string _PT = "PT";
		public const string _PR = "PR";
		public const string _QA = "QA";
		public const string _RE = "RE";
		public const string _RO = "RO";
		public const string _RU = "RU";
		public const string _RW = "RW";
		/// <summary>
		/// GF-Saint BarthÃ©lemy - part of France
		/// </summary>
		public const string _BL = "BL";
		/// <summary>
		/// GB-Saint Helena, Ascension, Tristan da Cunha
		/// </summary>
		public const string _SH = "SH"; 
		public const string _KN = "KN"; 
		public const string _LC = "LC"; 
		/// <summary>
		/// FR-Saint Martin - part of France
		/// </summary>
		public const string _MF = "MF";
		public const string _PM = "PM"; 
		public const string _VC = "VC";
		public const string _WS = "WS"; 
		public const string _SM = "SM"; 
		public const string _ST = "ST"; 
		public const string _SA = "SA";
		public const string _SN = "SN"; 
		public const string _RS = "RS";
		/// <summary>
		/// ME-Serbia and Montenegro
		/// </summary>
		public const string _CS = "CS";
		public const string _SC = "SC"; 
		public const string _SL = "SL"; 
		public const string _SG = "SG"; 
		/// <summary>
		/// NL-Saint Martin
		/// </summary>
		public const string _SX = "SX";
		public const string _SK = "SK"; 
		public const string _SI = "SI"; 
		public const string _SB = "SB"; 
		public const string _SO = "SO"; 
		public const string _ZA = "ZA"; 
		/// <summary>
		/// GB-South Georgia &amp; South Sandwich Islands
		/// </summary>
		public const string _GS = "GS"; 
		public const string _KR = "KR"; 
		public const string _SS = "SS"; 
		public const string _ES = "ES";
		public const string _LK = "LK";
		public const string _SD = "SD";
		public const string _SR = "SR";
		public const string _SJ = "SJ";
		public const string _SZ = "SZ";
		public const string _SE = "SE";
		public const string _CH = "CH";
		public const string _SY = "SY";
		public const string _TW = "TW";
		public const string _TJ = "TJ";
		public const string _TZ = "TZ";
		public const string _TH = "TH";
		public const string _TL = "TL";
		public const string _TG = "TG";
		public const string _TK = "TK"; 
		public const string _TO = "TO";
		public const string _TT = "TT"; 
		/// <summary>
		/// SH-Tristan da Cunha - part of Saint Helena, Ascension, Tristan da Cunha
		/// </summary>
		public const string _TA = "TA"; 
		public const string _TN = "TN";
		public const string _TR = "TR";
		public const string _TM = "TM";
		public const string _TC = "TC"; 
		public const string _TV = "TV";
		/// <summary>
		/// US-U.S. Outlying Islands
		/// </summary>
		public const string _UM = "UM"; 
		public const string _VI = "VI"; 
		public const string _UG = "UG";
		public const string _UA = "UA";
		public const string _AE = "AE";
		public const string _GB = "GB";
		public const string _US = "US";
		public const string _UY = "UY";
		public const string _UZ = "UZ";
		public const string _VU = "VU";
		/// <summary>
		/// IT-Vatican City
		/// </summary>
		public const string _VA = "VA";
		public const string _VE = "VE";
		public const string _VN = "VN";
		public const string _WF = "WF";
		public const string _EH = "EH";
		public const string _YE = "YE";
		public const string _ZM = "ZM";
		/// <summary>
		/// The codes from here to the end of the constants follow the same rule: one constant, one
		/// static field, one translation key.
		/// </summary>
		public const string _ZW = "ZW";
		/// <summary>
		/// â – Home Location
		/// </summary>
		public const string _HL = "HL"; 

		/// <summary>
		/// Static field initializers run in the order they are written when Country is first used,
		/// and each one calls Configuration.Instance.TranslationCollection.GetTranslation. If
		/// Configuration.Instance or its TranslationCollection is null at that moment, the
		/// resulting NullReferenceException surfaces as a TypeInitializationException and Country
		/// stays unusable for the rest of the process. Each field is built with the private
		/// constructor followed by an object initializer, which can set the private _isoCode
		/// because it runs inside the class. DisplayName is computed once here, in whatever
		/// language the translation collection serves at startup.
		/// </summary>
		public static Country AF = new Country { _isoCode = Country._AF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AF) };
		/// <summary>
		/// Every instance below is built the same way: the same constant supplies both the stored
		/// code and the translation key. With that pairing, DisplayName and NameTranslated describe
		/// the same code the object is stored and looked up by.
		/// </summary>
		public static Country AX = new Country { _isoCode = Country._AX, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AX) };
		public static Country AL = new Country { _isoCode = Country._AL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AL) };
		public static Country DZ = new Country { _isoCode = Country._DZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._DZ) };
		public static Country AS = new Country { _isoCode = Country._AS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AS) };
		public static Country AD = new Country { _isoCode = Country._AD, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AD) };
		public static Country AO = new Country { _isoCode = Country._AO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AO) };
		public static Country AI = new Country { _isoCode = Country._AI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AI) };
		public static Country AQ = new Country { _isoCode = Country._AQ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AQ) };
		public static Country AG = new Country { _isoCode = Country._AG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AG) };
		public static Country AR = new Country { _isoCode = Country._AR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AR) };
		public static Country AM = new Country { _isoCode = Country._AM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AM) };
		public static Country AW = new Country { _isoCode = Country._AW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AW) };
		public static Country AC = new Country { _isoCode = Country._AC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AC) };
		public static Country AU = new Country { _isoCode = Country._AU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AU) };
		public static Country AT = new Country { _isoCode = Country._AT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AT) };
		public static Country AZ = new Country { _isoCode = Country._AZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AZ) };
		public static Country BS = new Country { _isoCode = Country._BS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BS) };
		public static Country BH = new Country { _isoCode = Country._BH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BH) };
		public static Country BD = new Country { _isoCode = Country._BD, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BD) };
		public static Country BB = new Country { _isoCode = Country._BB, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BB) };
		public static Country BY = new Country { _isoCode = Country._BY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BY) };
		public static Country BE = new Country { _isoCode = Country._BE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BE) };
		public static Country BZ = new Country { _isoCode = Country._BZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BZ) };
		public static Country BJ = new Country { _isoCode = Country._BJ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BJ) };
		public static Country BM = new Country { _isoCode = Country._BM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BM) };
		public static Country BT = new Country { _isoCode = Country._BT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BT) };
		public static Country BO = new Country { _isoCode = Country._BO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BO) };
		public static Country BA = new Country { _isoCode = Country._BA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BA) };
		public static Country BW = new Country { _isoCode = Country._BW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BW) };
		/// <summary>
		/// Whatever GetTranslation returns for "BV" becomes DisplayName as is. If the collection
		/// has no entry for a code, what it returns decides what GetCountries sorts on and what
		/// CompareTo reads.
		/// </summary>
		public static Country BV = new Country { _isoCode = Country._BV, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BV) };
		public static Country BR = new Country { _isoCode = Country._BR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BR) };
		public static Country IO = new Country { _isoCode = Country._IO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IO) };
		public static Country VG = new Country { _isoCode = Country._VG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._VG) };
		public static Country BN = new Country { _isoCode = Country._BN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BN) };
		public static Country BG = new Country { _isoCode = Country._BG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BG) };
		public static Country BF = new Country { _isoCode = Country._BF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BF) };
		public static Country BI = new Country { _isoCode = Country._BI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BI) };
		public static Country KH = new Country { _isoCode = Country._KH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KH) };
		public static Country CM = new Country { _isoCode = Country._CM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CM) };
		public static Country CA = new Country { _isoCode = Country._CA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CA) };
		public static Country IC = new Country { _isoCode = Country._IC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IC) };
		public static Country CV = new Country { _isoCode = Country._CV, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CV) };
		public static Country KY = new Country { _isoCode = Country._KY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KY) };
		public static Country CF = new Country { _isoCode = Country._CF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CF) };
		public static Country EA = new Country { _isoCode = Country._EA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._EA) };
		public static Country TD = new Country { _isoCode = Country._TD, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TD) };
		public static Country CL = new Country { _isoCode = Country._CL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CL) };
		public static Country CN = new Country { _isoCode = Country._CN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CN) };
		public static Country CX = new Country { _isoCode = Country._CX, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CX) };
		public static Country CP = new Country { _isoCode = Country._CP, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CP) };
		public static Country CC = new Country { _isoCode = Country._CC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CC) };
		public static Country CO = new Country { _isoCode = Country._CO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CO) };
		public static Country KM = new Country { _isoCode = Country._KM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KM) };
		public static Country CG = new Country { _isoCode = Country._CG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CG) };
		public static Country CD = new Country { _isoCode = Country._CD, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CD) };
		public static Country CK = new Country { _isoCode = Country._CK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CK) };
		public static Country CR = new Country { _isoCode = Country._CR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CR) };
		public static Country CI = new Country { _isoCode = Country._CI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CI) };
		public static Country HR = new Country { _isoCode = Country._HR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._HR) };
		public static Country CU = new Country { _isoCode = Country._CU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CU) };
		public static Country CW = new Country { _isoCode = Country._CW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CW) };
		public static Country CY = new Country { _isoCode = Country._CY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CY) };
		public static Country CZ = new Country { _isoCode = Country._CZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CZ) };
		public static Country DK = new Country { _isoCode = Country._DK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._DK) };
		public static Country DG = new Country { _isoCode = Country._DG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._DG) };
		public static Country DJ = new Country { _isoCode = Country._DJ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._DJ) };
		public static Country DM = new Country { _isoCode = Country._DM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._DM) };
		public static Country DO = new Country { _isoCode = Country._DO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._DO) };
		public static Country EC = new Country { _isoCode = Country._EC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._EC) };
		public static Country EG = new Country { _isoCode = Country._EG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._EG) };
		public static Country SV = new Country { _isoCode = Country._SV, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SV) };
		public static Country GQ = new Country { _isoCode = Country._GQ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GQ) };
		public static Country ER = new Country { _isoCode = Country._ER, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ER) };
		public static Country EE = new Country { _isoCode = Country._EE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._EE) };
		public static Country ET = new Country { _isoCode = Country._ET, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ET) };
		/// <summary>
		/// Created by the same pattern as the surrounding entries, so it gets a translated
		/// DisplayName and appears in whatever the collection yields next to the other codes.
		/// </summary>
		public static Country EU = new Country { _isoCode = Country._EU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._EU) };
		public static Country FK = new Country { _isoCode = Country._FK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._FK) };
		public static Country FO = new Country { _isoCode = Country._FO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._FO) };
		public static Country FJ = new Country { _isoCode = Country._FJ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._FJ) };
		public static Country FI = new Country { _isoCode = Country._FI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._FI) };
		public static Country FR = new Country { _isoCode = Country._FR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._FR) };
		public static Country GF = new Country { _isoCode = Country._GF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GF) };
		public static Country PF = new Country { _isoCode = Country._PF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PF) };
		public static Country TF = new Country { _isoCode = Country._TF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TF) };
		public static Country GA = new Country { _isoCode = Country._GA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GA) };
		public static Country GM = new Country { _isoCode = Country._GM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GM) };
		public static Country GE = new Country { _isoCode = Country._GE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GE) };
		/// <summary>
		/// GetTranslationCountries does not use this field directly. It calls GetCountry(_DE), so
		/// it returns whatever object the collection holds for "DE", and gets null if no such
		/// object is found there.
		/// </summary>
		public static Country DE = new Country { _isoCode = Country._DE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._DE) };
		public static Country GH = new Country { _isoCode = Country._GH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GH) };
		public static Country GI = new Country { _isoCode = Country._GI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GI) };
		public static Country GR = new Country { _isoCode = Country._GR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GR) };
		public static Country GL = new Country { _isoCode = Country._GL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GL) };
		public static Country GD = new Country { _isoCode = Country._GD, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GD) };
		public static Country GP = new Country { _isoCode = Country._GP, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GP) };
		public static Country GU = new Country { _isoCode = Country._GU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GU) };
		public static Country GT = new Country { _isoCode = Country._GT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GT) };
		public static Country GG = new Country { _isoCode = Country._GG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GG) };
		public static Country GN = new Country { _isoCode = Country._GN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GN) };
		public static Country GW = new Country { _isoCode = Country._GW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GW) };
		public static Country GY = new Country { _isoCode = Country._GY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GY) };
		public static Country HT = new Country { _isoCode = Country._HT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._HT) };
		public static Country HM = new Country { _isoCode = Country._HM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._HM) };
		public static Country HN = new Country { _isoCode = Country._HN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._HN) };
		public static Country HK = new Country { _isoCode = Country._HK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._HK) };
		public static Country HU = new Country { _isoCode = Country._HU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._HU) };
		public static Country IS = new Country { _isoCode = Country._IS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IS) };
		public static Country IN = new Country { _isoCode = Country._IN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IN) };
		public static Country ID = new Country { _isoCode = Country._ID, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ID) };
		public static Country IR = new Country { _isoCode = Country._IR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IR) };
		public static Country IQ = new Country { _isoCode = Country._IQ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IQ) };
		public static Country IE = new Country { _isoCode = Country._IE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IE) };
		public static Country IM = new Country { _isoCode = Country._IM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IM) };
		public static Country IL = new Country { _isoCode = Country._IL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IL) };
		public static Country IT = new Country { _isoCode = Country._IT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._IT) };
		public static Country JM = new Country { _isoCode = Country._JM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._JM) };
		public static Country JP = new Country { _isoCode = Country._JP, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._JP) };
		public static Country JE = new Country { _isoCode = Country._JE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._JE) };
		public static Country JO = new Country { _isoCode = Country._JO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._JO) };
		public static Country KZ = new Country { _isoCode = Country._KZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KZ) };
		public static Country KE = new Country { _isoCode = Country._KE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KE) };
		public static Country KI = new Country { _isoCode = Country._KI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KI) };
		public static Country KW = new Country { _isoCode = Country._KW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KW) };
		public static Country KG = new Country { _isoCode = Country._KG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KG) };
		public static Country LA = new Country { _isoCode = Country._LA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LA) };
		public static Country LV = new Country { _isoCode = Country._LV, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LV) };
		public static Country LB = new Country { _isoCode = Country._LB, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LB) };
		public static Country LS = new Country { _isoCode = Country._LS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LS) };
		public static Country LR = new Country { _isoCode = Country._LR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LR) };
		public static Country LY = new Country { _isoCode = Country._LY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LY) };
		public static Country LI = new Country { _isoCode = Country._LI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LI) };
		public static Country LT = new Country { _isoCode = Country._LT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LT) };
		public static Country LU = new Country { _isoCode = Country._LU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LU) };
		public static Country MO = new Country { _isoCode = Country._MO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MO) };
		public static Country MK = new Country { _isoCode = Country._MK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MK) };
		public static Country MG = new Country { _isoCode = Country._MG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MG) };
		public static Country MW = new Country { _isoCode = Country._MW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MW) };
		public static Country MY = new Country { _isoCode = Country._MY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MY) };
		public static Country MV = new Country { _isoCode = Country._MV, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MV) };
		public static Country ML = new Country { _isoCode = Country._ML, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ML) };
		public static Country MT = new Country { _isoCode = Country._MT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MT) };
		public static Country MH = new Country { _isoCode = Country._MH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MH) };
		public static Country MQ = new Country { _isoCode = Country._MQ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MQ) };
		public static Country MR = new Country { _isoCode = Country._MR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MR) };
		public static Country MU = new Country { _isoCode = Country._MU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MU) };
		public static Country YT = new Country { _isoCode = Country._YT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._YT) };
		public static Country MX = new Country { _isoCode = Country._MX, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MX) };
		public static Country FM = new Country { _isoCode = Country._FM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._FM) };
		public static Country MD = new Country { _isoCode = Country._MD, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MD) };
		public static Country MC = new Country { _isoCode = Country._MC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MC) };
		public static Country MN = new Country { _isoCode = Country._MN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MN) };
		public static Country ME = new Country { _isoCode = Country._ME, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ME) };
		public static Country MS = new Country { _isoCode = Country._MS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MS) };
		public static Country MA = new Country { _isoCode = Country._MA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MA) };
		public static Country MZ = new Country { _isoCode = Country._MZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MZ) };
		public static Country MM = new Country { _isoCode = Country._MM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MM) };
		public static Country NA = new Country { _isoCode = Country._NA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NA) };
		public static Country NR = new Country { _isoCode = Country._NR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NR) };
		public static Country NP = new Country { _isoCode = Country._NP, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NP) };
		public static Country NL = new Country { _isoCode = Country._NL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NL) };
		/// <summary>
		/// Entries with overlapping meaning still create separate objects with distinct codes.
		/// Equality between two Country values has to be decided by IsoCode or by reference to
		/// these fields, not by display text.
		/// </summary>
		public static Country AN = new Country { _isoCode = Country._AN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AN) };
		public static Country NC = new Country { _isoCode = Country._NC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NC) };
		public static Country NZ = new Country { _isoCode = Country._NZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NZ) };
		public static Country NI = new Country { _isoCode = Country._NI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NI) };
		public static Country NE = new Country { _isoCode = Country._NE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NE) };
		public static Country NG = new Country { _isoCode = Country._NG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NG) };
		public static Country NU = new Country { _isoCode = Country._NU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NU) };
		public static Country NF = new Country { _isoCode = Country._NF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NF) };
		public static Country KP = new Country { _isoCode = Country._KP, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KP) };
		public static Country MP = new Country { _isoCode = Country._MP, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MP) };
		public static Country NO = new Country { _isoCode = Country._NO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._NO) };
		public static Country OM = new Country { _isoCode = Country._OM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._OM) };
		public static Country QO = new Country { _isoCode = Country._QO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._QO) };
		public static Country PK = new Country { _isoCode = Country._PK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PK) };
		public static Country PW = new Country { _isoCode = Country._PW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PW) };
		public static Country PS = new Country { _isoCode = Country._PS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PS) };
		public static Country PA = new Country { _isoCode = Country._PA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PA) };
		public static Country PG = new Country { _isoCode = Country._PG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PG) };
		public static Country PY = new Country { _isoCode = Country._PY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PY) };
		public static Country PE = new Country { _isoCode = Country._PE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PE) };
		public static Country PH = new Country { _isoCode = Country._PH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PH) };
		public static Country PN = new Country { _isoCode = Country._PN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PN) };
		public static Country PL = new Country { _isoCode = Country._PL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PL) };
		public static Country PT = new Country { _isoCode = Country._PT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PT) };
		public static Country PR = new Country { _isoCode = Country._PR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PR) };
		public static Country QA = new Country { _isoCode = Country._QA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._QA) };
		public static Country RE = new Country { _isoCode = Country._RE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._RE) };
		public static Country RO = new Country { _isoCode = Country._RO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._RO) };
		public static Country RU = new Country { _isoCode = Country._RU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._RU) };
		public static Country RW = new Country { _isoCode = Country._RW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._RW) };
		public static Country BL = new Country { _isoCode = Country._BL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._BL) };
		public static Country SH = new Country { _isoCode = Country._SH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SH) };
		public static Country KN = new Country { _isoCode = Country._KN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KN) };
		public static Country LC = new Country { _isoCode = Country._LC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LC) };
		public static Country MF = new Country { _isoCode = Country._MF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._MF) };
		public static Country PM = new Country { _isoCode = Country._PM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._PM) };
		public static Country VC = new Country { _isoCode = Country._VC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._VC) };
		public static Country WS = new Country { _isoCode = Country._WS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._WS) };
		public static Country SM = new Country { _isoCode = Country._SM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SM) };
		public static Country ST = new Country { _isoCode = Country._ST, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ST) };
		public static Country SA = new Country { _isoCode = Country._SA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SA) };
		public static Country SN = new Country { _isoCode = Country._SN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SN) };
		public static Country RS = new Country { _isoCode = Country._RS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._RS) };
		/// <summary>
		/// Translations are fetched one code at a time as each field initializes. A lookup that
		/// throws for any single code aborts initialization of the whole type, not just that entry.
		/// </summary>
		public static Country CS = new Country { _isoCode = Country._CS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CS) };
		public static Country SC = new Country { _isoCode = Country._SC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SC) };
		public static Country SL = new Country { _isoCode = Country._SL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SL) };
		public static Country SG = new Country { _isoCode = Country._SG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SG) };
		public static Country SX = new Country { _isoCode = Country._SX, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SX) };
		public static Country SK = new Country { _isoCode = Country._SK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SK) };
		public static Country SI = new Country { _isoCode = Country._SI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SI) };
		public static Country SB = new Country { _isoCode = Country._SB, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SB) };
		public static Country SO = new Country { _isoCode = Country._SO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SO) };
		public static Country ZA = new Country { _isoCode = Country._ZA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ZA) };
		public static Country GS = new Country { _isoCode = Country._GS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GS) };
		public static Country KR = new Country { _isoCode = Country._KR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._KR) };
		public static Country SS = new Country { _isoCode = Country._SS, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SS) };
		public static Country ES = new Country { _isoCode = Country._ES, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ES) };
		public static Country LK = new Country { _isoCode = Country._LK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._LK) };
		public static Country SD = new Country { _isoCode = Country._SD, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SD) };
		public static Country SR = new Country { _isoCode = Country._SR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SR) };
		public static Country SJ = new Country { _isoCode = Country._SJ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SJ) };
		public static Country SZ = new Country { _isoCode = Country._SZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SZ) };
		public static Country SE = new Country { _isoCode = Country._SE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SE) };
		public static Country CH = new Country { _isoCode = Country._CH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._CH) };
		public static Country SY = new Country { _isoCode = Country._SY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._SY) };
		public static Country TW = new Country { _isoCode = Country._TW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TW) };
		public static Country TJ = new Country { _isoCode = Country._TJ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TJ) };
		public static Country TZ = new Country { _isoCode = Country._TZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TZ) };
		public static Country TH = new Country { _isoCode = Country._TH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TH) };
		public static Country TL = new Country { _isoCode = Country._TL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TL) };
		public static Country TG = new Country { _isoCode = Country._TG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TG) };
		public static Country TK = new Country { _isoCode = Country._TK, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TK) };
		public static Country TO = new Country { _isoCode = Country._TO, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TO) };
		public static Country TT = new Country { _isoCode = Country._TT, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TT) };
		public static Country TA = new Country { _isoCode = Country._TA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TA) };
		public static Country TN = new Country { _isoCode = Country._TN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TN) };
		public static Country TR = new Country { _isoCode = Country._TR, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TR) };
		public static Country TM = new Country { _isoCode = Country._TM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TM) };
		public static Country TC = new Country { _isoCode = Country._TC, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TC) };
		public static Country TV = new Country { _isoCode = Country._TV, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._TV) };
		public static Country UM = new Country { _isoCode = Country._UM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._UM) };
		public static Country VI = new Country { _isoCode = Country._VI, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._VI) };
		public static Country UG = new Country { _isoCode = Country._UG, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._UG) };
		public static Country UA = new Country { _isoCode = Country._UA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._UA) };
		public static Country AE = new Country { _isoCode = Country._AE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._AE) };
		/// <summary>
		/// Referenced by code through GetCountry in GetTranslationCountries, like DE, so the two
		/// lists stay in step with the collection rather than with these fields.
		/// </summary>
		public static Country GB = new Country { _isoCode = Country._GB, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._GB) };
		public static Country US = new Country { _isoCode = Country._US, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._US) };
		public static Country UY = new Country { _isoCode = Country._UY, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._UY) };
		public static Country UZ = new Country { _isoCode = Country._UZ, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._UZ) };
		public static Country VU = new Country { _isoCode = Country._VU, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._VU) };
		public static Country VA = new Country { _isoCode = Country._VA, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._VA) };
		public static Country VE = new Country { _isoCode = Country._VE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._VE) };
		public static Country VN = new Country { _isoCode = Country._VN, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._VN) };
		public static Country WF = new Country { _isoCode = Country._WF, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._WF) };
		public static Country EH = new Country { _isoCode = Country._EH, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._EH) };
		public static Country YE = new Country { _isoCode = Country._YE, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._YE) };
		public static Country ZM = new Country { _isoCode = Country._ZM, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ZM) };
		public static Country ZW = new Country { _isoCode = Country._ZW, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._ZW) };
		/// <summary>
		/// The last initializer. Once it finishes, every static field holds a built object, and
		/// only after that can any static member of Country, including GetCountries and GetCountry,
		/// be used.
		/// </summary>
		public static Country HL = new Country { _isoCode = Country._HL, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(Country._HL) };

		/// <summary>
		/// Holds the code for this instance. It is set only by the object initializers above, so
		/// for every object created there it is one of the constants. The null default applies only
		/// to an instance created some other way.
		/// </summary>
		private string _isoCode = null;
		/// <summary>
		/// Read-only to outside code: there is no setter, so an object's code cannot change after
		/// creation. Storage and GetCountry both depend on that stability.
		/// </summary>
		public string IsoCode
		{
			get { return _isoCode; }
		}

		/// <summary>
		/// Chooses between the startup DisplayName and a fresh lookup in the current UI language.
		/// When the configuration exists and the current UI language differs from the default, it
		/// asks Configuration.Instance.GetTranslation with the language's IsoCode and this
		/// country's code. Otherwise it returns DisplayName, which was filled in at type
		/// initialization. Because it is evaluated on every read, a language switch at runtime
		/// shows up here and in ToString, but not in DisplayName-based sorting.
		/// </summary>
		public string NameTranslated
		{
			get
			{
				string nameTranslated = string.Empty;
				// Both conditions must hold for a fresh lookup. A missing configuration returns
				// DisplayName instead of throwing. Running in the default language also skips the
				// second lookup, since DisplayName already came from the translation collection.
				// The comparison uses TranslationController's != for its language objects,
				// whatever that operator decides.
				if (Configuration.Instance != null && TranslationController.CurrentUILanguage != TranslationController.DefaultUILanguage)
				{
					// Example: with a current UI language whose IsoCode is X and this object built
					// from _FR, the call is GetTranslation(X, "FR"). The result is returned as is,
					// so a missing translation shows up as whatever GetTranslation returns for
					// that pair.
					nameTranslated = Configuration.Instance.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, _isoCode);
				}
				else
				{
					// Reached when there is no configuration or the UI is in the default language.
					// DisplayName is returned without any further lookup.
					return DisplayName;
				}
				return nameTranslated;
			}
		}

		/// <summary>
		/// Private, so code outside the class cannot create a Country with new. The objects
		/// normally in use are therefore the static fields above, each with a code from the
		/// constants.
		/// </summary>
		private Country()
		{
		}

		/// <summary>
		/// Determines which countries are currently available for translation of the application
		/// </summary>
		/// <returns>List of country objects for available countries</returns>
		public static List<Country> GetTranslationCountries(Configuration configuration)
		{
			// Builds a fresh list on each call in a fixed order: the "DE" entry first, then the
			// "GB" entry. The configuration argument has no effect on the result. Each entry comes
			// from GetCountry, so a code the collection cannot match adds a null element instead
			// of throwing, and callers iterating the result should allow for that.
			List<Country> result = new List<Country>();
			result.Add(GetCountry(Country._DE));
			result.Add(GetCountry(Country._GB));
			return result;
		}

		/// <summary>
		/// Uses NameTranslated rather than DisplayName, so list boxes or string formatting show the
		/// name in the current UI language. Sorting and CompareTo still use DisplayName. After a
		/// language switch, the displayed order can therefore look unsorted in the new language.
		/// </summary>
		public override string ToString()
		{
			return NameTranslated;
		}

		#region IComparable Members

		/// <summary>
		/// Orders countries by DisplayName with the culture-sensitive string comparison, the same
		/// kind of ordering GetCountries uses, so sorting a list with this method gives the same
		/// sequence as GetCountries for the same objects.
		/// </summary>
		public int CompareTo(object obj)
		{
			// The as cast yields null both for a null argument and for any object that is not a
			// Country, and both cases take the next branch.
			Country country = obj as Country;
			if (country == null)
			{
				// Anything that is not a Country, including null, compares as equal to this one. A
				// sort over mixed objects will not separate them, and a null element ends up
				// wherever the sort algorithm leaves it.
				return 0;
			}
			
			// Example: DisplayName "Beta" compared with "Alpha" returns a positive number, so Beta
			// sorts after Alpha. If the other country's DisplayName is null, string.CompareTo
			// returns a positive value. If this object's own DisplayName is null, the call throws
			// NullReferenceException. The result is based on names fixed at type initialization,
			// not on NameTranslated.
			return this.DisplayName.CompareTo(country.DisplayName);
		}

		#endregion
	}
}
