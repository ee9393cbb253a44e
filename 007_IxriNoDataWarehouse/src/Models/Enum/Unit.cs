/*
 * Defines a fixed set of measurement and billing units, each an instance of a class with a private
 * constructor that carries an identifier string, a numeric code and display texts. Every instance
 * is created in a static field initializer, which reads its display name, per-unit form text and
 * short name once, when the type is initialized, through
 * Configuration.Instance.TranslationCollection. ShortNameTranslated is the only text that is
 * looked up again on each call, using the current UI language. GetUnits builds one shared list of
 * all the fields on its first call and caches it, and GetUnit and GetType search that list by
 * numeric code or by identifier. CompareTo sorts units by their translated display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Because the constructor is private, the only Unit objects are the static fields in the Types
    /// region. Two references with the same Value are therefore the same object, and a unit that is
    /// not also added in GetUnits cannot be found by GetUnit, GetType or AllUnits.
    /// </summary>
    public class Unit : TranslatableEnum, IComparable
    {
        /// <summary>
        /// PIECE through POUND each become the Value of exactly one Unit below. GetType matches
        /// against them with ordinal, case-sensitive string equality, so a stored identifier must
        /// match one of them character for character.
        /// </summary>
        private const string UNDEFINED = "UNDEFINED";
        private const string PIECE = "PIECE";
        private const string SET = "SET";
        private const string PAIR = "PAIR";
        private const string PACKAGINGUNIT = "PACKAGINGUNIT";
        private const string PERSON = "PERSON";
        private const string FLATRATE = "FLATRATE";
        private const string MILLIMETER = "MILLIMETER";
        private const string CENTIMETER = "CENTIMETER";
        private const string METER = "METER";
        private const string KILOMETER = "KILOMETER";
        private const string SQUAREMILLIMETER = "SQUAREMILLIMETER";
        private const string SQUARECENTIMETER = "SQUARECENTIMETER";
        private const string SQUAREMETER = "SQUAREMETER";
        private const string SQUAREKILOMETER = "SQUAREKILOMETER";
        private const string CUBICMILLIMETER = "CUBICMILLIMETER";
        private const string CUBICCENTIMETER = "CUBICCENTIMETER";
        private const string CUBICMETER = "CUBICMETER";
        private const string CUBICKILOMETER = "CUBICKILOMETER";
        private const string MILLILITER = "MILLILITER";
        private const string DECILITER = "DECILITER";
        private const string LITER = "LITER";
        private const string INCH = "INCH";
        private const string FOOT = "FOOT";
        private const string YARD = "YARD";
        private const string MILE = "MILE";
        private const string BANANA = "BANANA";
        private const string SQUAREINCH = "SQUAREINCH";
        private const string SQUAREFOOT = "SQUAREFOOT";
        private const string SQUAREYARD = "SQUAREYARD";
        private const string SQUAREMILE = "SQUAREMILE";
        private const string CUBICINCH = "CUBICINCH";
        private const string CUBICFOOT = "CUBICFOOT";
        private const string CUBICYARD = "CUBICYARD";
        private const string CUBICMILE = "CUBICMILE";
        private const string OUNCE = "OUNCE";
        private const string PINT = "PINT";
        private const string QUART = "QUART";
        private const string GALLON = "GALLON";
        private const string BARREL = "BARREL";
        private const string SECOND = "SECOND";
        private const string MINUTE = "MINUTE";
        private const string HOUR = "HOUR";
        private const string DAY = "DAY";
        private const string WEEK = "WEEK";
        private const string MONTH = "MONTH";
        private const string YEAR = "YEAR";
        private const string INTERVAL = "INTERVAL";
        private const string WORKUNIT = "WORKUNIT";
        private const string GRAM = "GRAM";
        private const string KILOGRAM = "KILOGRAM";
        private const string TON = "TON";
        private const string POUND = "POUND";

        /// <summary>
        /// Lazily built cache of every unit. It stays null until GetUnits first runs, and from then
        /// on every caller gets this same list instance.
        /// </summary>
        private static List<Unit> _types;

        /// <summary>
        /// Identifier string taken from the constants above, for example "LITER" for Liter. It is
        /// the key that GetType matches against.
        /// </summary>
        private string _value;

        /// <summary>
        /// Translation key, for example "LiterShort", that ShortNameTranslated passes to
        /// Configuration.Instance.GetTranslation together with the current UI language on every
        /// read.
        /// </summary>
        private string _translationKeyShort;

        /// <summary>
        /// Text looked up once from the "FormPer..." key when the type is initialized, for example
        /// "FormPerMeter" for Meter. It does not change afterwards.
        /// </summary>
        private string _formName;
        /// <summary>
        /// Short name looked up once when the type is initialized. For Piece, Set, Pair, Person and
        /// Flatrate it comes from an "...UnitShort" key, while _translationKeyShort uses
        /// "...Short", so ShortName and ShortNameTranslated read different keys for those five
        /// units.
        /// </summary>
        private string _shortName;

        /// <summary>
        /// Returns the same cached list that GetUnits returns. Callers that sort, add to or remove
        /// from it change it for every later caller, including the lookups in GetUnit and GetType.
        /// </summary>
        public static List<Unit> AllUnits
        {
            get
            {
                // When the cache is already built, this returns it directly. Otherwise GetUnits
                // fills it and returns it, so the result is always the full shared list.
                return _types ?? GetUnits();
            }
        }

        /// <summary>
        /// Builds the cache once by adding the static fields in a fixed order, then returns it
        /// unchanged on every later call. Calling any static member first runs the field
        /// initializers, so the fields read here are already set.
        /// </summary>
        public static List<Unit> GetUnits()
        {
            // The list is filled only on the first call. Later calls skip the adds, so no unit is
            // ever added twice.
            if (_types == null)
            {
                _types = new List<Unit>();
                // The list follows this grouping (counted, billing, metric, imperial, time, mass),
                // not NumericValue order. Set, for example, is second here but has code 37, so
                // code that enumerates AllUnits sees this sequence.
                _types.Add(Piece);
                _types.Add(Set);
                _types.Add(Pair);
                _types.Add(PackagingUnit);
                _types.Add(Person);
                _types.Add(Flatrate);
                _types.Add(Millimeter);
                _types.Add(Centimeter);
                _types.Add(Meter);
                _types.Add(Kilometer);
                _types.Add(SquareMillimeter);
                _types.Add(SquareCentimeter);
                _types.Add(SquareMeter);
                _types.Add(SquareKilometer);
                _types.Add(CubicMillimeter);
                _types.Add(CubicCentimeter);
                _types.Add(CubicMeter);
                _types.Add(CubicKilometer);
                _types.Add(Milliliter);
                _types.Add(Deciliter);
                _types.Add(Liter);
                _types.Add(Inch);
                _types.Add(Foot);
                _types.Add(Yard);
                _types.Add(Mile);
                _types.Add(Banana);
                _types.Add(SquareInch);
                _types.Add(SquareFoot);
                _types.Add(SquareYard);
                _types.Add(SquareMile);
                _types.Add(CubicInch);
                _types.Add(CubicFoot);
                _types.Add(CubicYard);
                _types.Add(CubicMile);
                _types.Add(Ounce);
                _types.Add(Pint);
                _types.Add(Quart);
                _types.Add(Gallon);
                _types.Add(Barrel);
                _types.Add(Second);
                _types.Add(Minute);
                _types.Add(Hour);
                _types.Add(Day);
                _types.Add(Week);
                _types.Add(Month);
                _types.Add(Year);
                _types.Add(Interval);
                _types.Add(WorkUnit);
                _types.Add(Gram);
                _types.Add(Kilogram);
                _types.Add(Ton);
                _types.Add(Pound);
            }

            // Returns the shared cache itself, not a copy.
            return _types;
        }

        /// <summary>
        /// Maps a stored numeric code back to its unit. Codes 0 to 51 are each assigned to exactly
        /// one unit, so a match is unique. Any other number falls back to Piece instead of
        /// returning null.
        /// </summary>
        public static Unit GetUnit(int numericValue)
        {
            // Linear search over the 52 cached units. For example, GetUnit(37) finds Set and
            // GetUnit(46) finds Day.
            var foundUnit = GetUnits().FirstOrDefault(unit => unit.NumericValue==numericValue);

            // An unknown code such as 99 or -1 yields Piece (code 0), so callers cannot tell an
            // unknown code apart from a real Piece.
            if(foundUnit == null)
                foundUnit = Piece;

            return foundUnit;

        }

        /// <summary>
        /// Unlike GetUnit, there is no fallback here: an identifier that matches no unit returns
        /// null. The name takes a string, so it is an overload and does not replace
        /// object.GetType().
        /// </summary>
        public static Unit GetType(string value)
        {
            // C# string equality is ordinal and case-sensitive. GetType("LITER") returns Liter,
            // while GetType("Liter"), GetType("liter") and GetType(null) all return null.
            return GetUnits().FirstOrDefault(unit => unit.Value == value);
        }

        /// <summary>
        /// Private, so only the object initializers in this class can create units and set their
        /// private fields.
        /// </summary>
        private Unit()
        {
        }

        /// <summary>
        /// Read-only identifier, for example "SQUAREMETER", suitable for persisting and later
        /// passing back to GetType.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Looks up the short name for the current UI language on each read, so it follows language
        /// switches that ShortName, fixed when the type is initialized, does not.
        /// </summary>
        public string ShortNameTranslated
        {
            get
            {
                // Starts from an empty string, so if the lookup below assigns nothing else, the
                // empty string is what gets returned.
                string shortNameTranslated = string.Empty;

                // The lookup needs the configuration singleton. Without it, the getter uses the
                // stored ShortName instead.
                if (Models.Config.Configuration.Instance != null)
                {
                    // Passes the ISO code of TranslationController.CurrentUILanguage and a key
                    // such as "MeterShort". What comes back for a missing translation depends
                    // entirely on GetTranslation.
                    shortNameTranslated = Models.Config.Configuration.Instance.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, _translationKeyShort);
                }
                else
                {
                    // Fallback to the short name captured when the type was initialized, in
                    // whatever language was active then.
                    return ShortName;
                }

                return shortNameTranslated;
            }
        }

        /// <summary>
        /// Text built from the "FormPer..." key when the type is initialized, for example the text
        /// for "FormPerKilogram" on Kilogram. It does not follow later language changes.
        /// </summary>
        public string FormName
        {
            get
            {
                return _formName;
            }
        }

        /// <summary>
        /// Short name captured once when the type is initialized. ShortNameTranslated returns it
        /// only when Configuration.Instance is null.
        /// </summary>
        public string ShortName
        {
            get
            {
                return _shortName;
            }
        }

        /// <summary>
        /// Orders units by translated display name, so sorting a list of units gives an
        /// alphabetical order in the language active when the type was initialized, not an order by
        /// NumericValue.
        /// </summary>
        public int CompareTo(object obj)
        {
            // obj must be a Unit: any other type throws InvalidCastException here. A null obj
            // passes this cast but throws NullReferenceException on the next line, when its
            // DisplayName is read.
            Unit comparisonUnit = (Unit)obj;
            // string.Compare with two arguments uses the current culture, so the relative order of
            // names can differ between cultures. Two units whose display names compare equal
            // return 0.
            return string.Compare(this.DisplayName, comparisonUnit.DisplayName);
        }

        #region Types

        /// <summary>
        /// Piece has code 0 and is the fallback that GetUnit returns for any unknown code. Like
        /// every initializer in this region, it dereferences
        /// Configuration.Instance.TranslationCollection, so both must be non-null when the type is
        /// first used, or type initialization fails.
        /// </summary>
        public static Unit Piece = new Unit { _value = PIECE, NumericValue = 0, _translationKeyShort = "PieceShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Piece"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerPiece"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("PieceUnitShort") };
        /// <summary>
        /// Codes are not assigned in declaration order: Set is 37 and Pair is 38, both higher than
        /// every length, area, volume and imperial unit below.
        /// </summary>
        public static Unit Set = new Unit { _value = SET , NumericValue = 37, _translationKeyShort = "SetShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Set"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSet") , _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SetUnitShort") };
        public static Unit Pair = new Unit { _value = PAIR, NumericValue = 38, _translationKeyShort = "PairShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Pair"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerPair"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("PairUnitShort") };
        /// <summary>
        /// PackagingUnit holds 51, the highest code in use, so a new unit needs a code that no
        /// field already has. Otherwise GetUnit returns whichever of the duplicates comes first in
        /// the GetUnits list.
        /// </summary>
        public static Unit PackagingUnit = new Unit { _value = PACKAGINGUNIT, NumericValue = 51, _translationKeyShort = "PackagingUnitShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PackagingUnit"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerPackagingUnit"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("PackagingUnitShort") };
        public static Unit Person = new Unit { _value = PERSON, NumericValue = 39, _translationKeyShort = "PersonShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Person"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerPerson"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("PersonUnitShort") };
        /// <summary>
        /// Flatrate is 41, which sits between Banana (40) and Gram (42) in the numbering even
        /// though it is grouped here with the counted units.
        /// </summary>
        public static Unit Flatrate = new Unit { _value = FLATRATE, NumericValue = 41, _translationKeyShort = "FlatrateShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Flatrate"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerFlatrate"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("FlatrateUnitShort") };

        /// <summary>
        /// The metric lengths take codes 1 to 4, then square units 5 to 8, cubic units 9 to 12 and
        /// liquid volumes 13 to 15, each group running from small to large.
        /// </summary>
        public static Unit Millimeter = new Unit { _value = MILLIMETER, NumericValue = 1, _translationKeyShort = "MillimeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Millimeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerMillimeter") , _shortName = Configuration.Instance.TranslationCollection.GetTranslation("MillimeterShort" )};
        public static Unit Centimeter = new Unit { _value = CENTIMETER, NumericValue = 2, _translationKeyShort = "CentimeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Centimeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCentimeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CentimeterShort") };
        public static Unit Meter = new Unit { _value = METER, NumericValue = 3, _translationKeyShort = "MeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Meter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerMeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("MeterShort") };
        public static Unit Kilometer = new Unit { _value = KILOMETER, NumericValue = 4, _translationKeyShort = "KilometerShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Kilometer"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerKilometer"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("KilometerShort") };

        public static Unit SquareMillimeter = new Unit { _value = SQUAREMILLIMETER, NumericValue = 5, _translationKeyShort = "SquareMillimeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareMillimeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareMillimeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareMillimeterShort") };
        public static Unit SquareCentimeter = new Unit { _value = SQUARECENTIMETER, NumericValue = 6, _translationKeyShort = "SquareCentimeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareCentimeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareCentimeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareCentimeterShort") };
        public static Unit SquareMeter = new Unit { _value = SQUAREMETER, NumericValue = 7, _translationKeyShort = "SquareMeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareMeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareMeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareMeterShort") };
        public static Unit SquareKilometer = new Unit { _value = SQUAREKILOMETER, NumericValue = 8, _translationKeyShort = "SquareKilometerShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareKilometer"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareKilometer"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareKilometerShort") };

        public static Unit CubicMillimeter = new Unit { _value = CUBICMILLIMETER, NumericValue = 9, _translationKeyShort = "CubicMillimeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicMillimeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicMillimeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicMillimeterShort") };
        public static Unit CubicCentimeter = new Unit { _value = CUBICCENTIMETER, NumericValue = 10, _translationKeyShort = "CubicCentimeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicCentimeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicCentimeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicCentimeterShort") };
        public static Unit CubicMeter = new Unit { _value = CUBICMETER, NumericValue = 11, _translationKeyShort = "CubicMeterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicMeter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicMeter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicMeterShort") };
        public static Unit CubicKilometer = new Unit { _value = CUBICKILOMETER, NumericValue = 12, _translationKeyShort = "CubicKilometerShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicKilometer"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicKilometer"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicKilometerShort") };

        public static Unit Milliliter = new Unit { _value = MILLILITER, NumericValue = 13, _translationKeyShort = "MilliliterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Milliliter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerMilliliter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("MilliliterShort") };
        public static Unit Deciliter = new Unit { _value = DECILITER, NumericValue = 14, _translationKeyShort = "DeciliterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Deciliter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerDeciliter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("DeciliterShort") };
        public static Unit Liter = new Unit { _value = LITER, NumericValue = 15, _translationKeyShort = "LiterShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Liter"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerLiter"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("LiterShort") };

        /// <summary>
        /// The imperial lengths take codes 16 to 19 in order, and the imperial area and cubic
        /// groups continue with 20 to 23 and 24 to 27.
        /// </summary>
        public static Unit Inch = new Unit { _value = INCH, NumericValue = 16, _translationKeyShort = "InchShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Inch"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerInch"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("InchShort") };
        public static Unit Foot = new Unit { _value = FOOT, NumericValue = 17, _translationKeyShort = "FootShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Foot"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerFoot"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("FootShort") };
        public static Unit Yard = new Unit { _value = YARD, NumericValue = 18, _translationKeyShort = "YardShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Yard"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerYard"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("YardShort") };
        public static Unit Mile = new Unit { _value = MILE, NumericValue = 19, _translationKeyShort = "MileShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Mile"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerMile"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("MileShort") };
        /// <summary>
        /// Banana is declared among the imperial lengths and listed after Mile in GetUnits, but its
        /// code is 40, outside the 16 to 19 range of its neighbors.
        /// </summary>
        public static Unit Banana = new Unit { _value = BANANA, NumericValue = 40, _translationKeyShort = "BananaShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Banana"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerBanana"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("BananaShort") };

        public static Unit SquareInch = new Unit { _value = SQUAREINCH, NumericValue = 20, _translationKeyShort = "SquareInchShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareInch"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareInch"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareInchShort") };
        public static Unit SquareFoot = new Unit { _value = SQUAREFOOT, NumericValue = 21, _translationKeyShort = "SquareFootShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareFoot"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareFoot"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareFootShort") };
        public static Unit SquareYard = new Unit { _value = SQUAREYARD, NumericValue = 22, _translationKeyShort = "SquareYardShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareYard"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareYard"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareYardShort") };
        public static Unit SquareMile = new Unit { _value = SQUAREMILE, NumericValue = 23, _translationKeyShort = "SquareMileShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SquareMile"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSquareMile"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SquareMileShort") };

        public static Unit CubicInch = new Unit { _value = CUBICINCH, NumericValue = 24, _translationKeyShort = "CubicInchShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicInch"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicInch"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicInchShort") };
        public static Unit CubicFoot = new Unit { _value = CUBICFOOT, NumericValue = 25, _translationKeyShort = "CubicFootShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicFoot"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicFoot"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicFootShort") };
        public static Unit CubicYard = new Unit { _value = CUBICYARD, NumericValue = 26, _translationKeyShort = "CubicYardShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicYard"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicYard"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicYardShort") };
        public static Unit CubicMile = new Unit { _value = CUBICMILE, NumericValue = 27, _translationKeyShort = "CubicMileShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CubicMile"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerCubicMile"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("CubicMileShort") };

        /// <summary>
        /// Ounce is declared with number 28 and is added in GetUnits, so GetUnit(28) and
        /// GetType("OUNCE") both return Ounce.
        /// </summary>
        public static Unit Ounce = new Unit { _value = OUNCE, NumericValue = 28, _translationKeyShort = "OunceShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Ounce"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerOunce"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("OunceShort") };
        /// <summary>
        /// Pint, Quart, Gallon and Barrel take codes 29 to 32, continuing directly after Ounce at
        /// 28.
        /// </summary>
        public static Unit Pint = new Unit { _value = PINT, NumericValue = 29, _translationKeyShort = "PintShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Pint"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerPint"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("PintShort") };
        public static Unit Quart = new Unit { _value = QUART, NumericValue = 30, _translationKeyShort = "QuartShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Quart"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerQuart"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("QuartShort") };
        public static Unit Gallon = new Unit { _value = GALLON, NumericValue = 31, _translationKeyShort = "GallonShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Gallon"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerGallon"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("GallonShort") };
        public static Unit Barrel = new Unit { _value = BARREL, NumericValue = 32, _translationKeyShort = "BarrelShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Barrel"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerBarrel"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("BarrelShort") };

        /// <summary>
        /// Second, Minute and Hour take codes 33 to 35, while Day to Interval jump to 46 to 50, so
        /// the time units do not form one contiguous range.
        /// </summary>
        public static Unit Second = new Unit { _value = SECOND, NumericValue = 33, _translationKeyShort = "SecondShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Second"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerSecond"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("SecondShort") };
        public static Unit Minute = new Unit { _value = MINUTE, NumericValue = 34, _translationKeyShort = "MinuteShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Minute"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerMinute"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("MinuteShort") };
        public static Unit Hour = new Unit { _value = HOUR, NumericValue = 35, _translationKeyShort = "HourShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Hour"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerHour"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("HourShort") };
        public static Unit Day = new Unit { _value = DAY, NumericValue = 46, _translationKeyShort = "DayShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Day"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerDay"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("DayShort") };
        public static Unit Week = new Unit { _value = WEEK, NumericValue = 47, _translationKeyShort = "WeekShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Week"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerWeek"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("WeekShort") };
        public static Unit Month = new Unit { _value = MONTH, NumericValue = 48, _translationKeyShort = "MonthShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Month"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerMonth"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("MonthShort") };
        public static Unit Year = new Unit { _value = YEAR, NumericValue = 49, _translationKeyShort = "YearShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Year"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerYear"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("YearShort") };
        /// <summary>
        /// Interval (50) is listed before WorkUnit (36) both here and in GetUnits, so list position
        /// and numeric code diverge again at this point.
        /// </summary>
        public static Unit Interval = new Unit { _value = INTERVAL, NumericValue = 50, _translationKeyShort= "IntervalShort", DisplayName=Configuration.Instance.TranslationCollection.GetTranslation("Interval"), _formName= Configuration.Instance.TranslationCollection.GetTranslation("FormPerInterval"), _shortName= Configuration.Instance.TranslationCollection.GetTranslation("IntervalShort") };
        /// <summary>
        /// WorkUnit takes 36, the code that fills the gap between Hour (35) and Set (37).
        /// </summary>
        public static Unit WorkUnit = new Unit { _value = WORKUNIT, NumericValue = 36, _translationKeyShort = "WorkUnitShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("WorkUnit"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerWorkUnit"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("WorkUnitShort") };

        /// <summary>
        /// The mass units take codes 42 to 45 in declaration order: Gram, Kilogram, Ton, Pound.
        /// </summary>
        public static Unit Gram = new Unit { _value = GRAM, NumericValue = 42, _translationKeyShort = "GramShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Gram"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerGram"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("GramShort") };
        public static Unit Kilogram = new Unit { _value = KILOGRAM, NumericValue = 43, _translationKeyShort = "KilogramShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Kilogram"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerKilogram"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("KilogramShort") };
        public static Unit Ton = new Unit { _value = TON, NumericValue = 44, _translationKeyShort = "TonShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Ton"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerTon"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("TonShort") };
        /// <summary>
        /// Pound is both the last field initialized and the last entry GetUnits adds, so its code,
        /// 45, is not the highest in use; that is PackagingUnit at 51.
        /// </summary>
        public static Unit Pound = new Unit { _value = POUND, NumericValue = 45, _translationKeyShort = "PoundShort", DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Pound"), _formName = Configuration.Instance.TranslationCollection.GetTranslation("FormPerPound"), _shortName = Configuration.Instance.TranslationCollection.GetTranslation("PoundShort") };
        #endregion
    }
}
