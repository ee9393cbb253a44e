/*
 * Describes the two measurement systems, metric and US customary, each with a code, a number, a
 * translated display name and unit labels for length, area, volume and weight. GetUnitFormats
 * builds both instances on its first call from the given configuration's translations and caches
 * them, and the GetUnitFormat lookups search that cache. CalculateSquare and CalculateVolume turn
 * raw dimensions into an area or a volume according to the unit format in the current
 * DataCollection settings.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class UnitFormat
    {
        /// <summary>
        /// Filled once by the first GetUnitFormats call; later calls return the same list without
        /// reading translations again, so the display names stay in the first configuration's
        /// language.
        /// </summary>
        private static List<UnitFormat> _unitFormats;

        public const string METRIC = "METRIC";
        public const string US_CUSTOMARY = "US_CUSTOMARY";

        private string _value;
        private int _numericValue;
        private string _displayName;

        public static List<UnitFormat> GetUnitFormats(Configuration configuration)
        {
            if (_unitFormats == null)
            {
                _unitFormats = new List<UnitFormat>();
                _unitFormats.Add(new UnitFormat { _value = UnitFormat.METRIC, _numericValue = 0, _displayName = configuration.TranslationCollection.GetTranslation("Metric"), LengthUnit = "cm", SquareUnit = "m²", CubicUnit = "m³", WeightUnit = "kg" });
                _unitFormats.Add(new UnitFormat { _value = UnitFormat.US_CUSTOMARY, _numericValue = 1, _displayName = configuration.TranslationCollection.GetTranslation("UsCustomary"), LengthUnit = "in", SquareUnit = "ft²", CubicUnit = "ft³", WeightUnit = "lbs" });
            }
            return _unitFormats;
        }

        /// <summary>
        /// Returns the first entry with the given number, so 1 yields US customary and any number
        /// other than 0 or 1 yields null.
        /// </summary>
        public static UnitFormat GetUnitFormat(Configuration configuration, int numericValue)
        {
            UnitFormat result = null;
            List<UnitFormat> list = GetUnitFormats(configuration);
            for (int i=0; i < list.Count; i++)
            {
                if (list[i].NumericValue==numericValue)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Matches codes ordinally and case-sensitively, so "METRIC" matches and "metric" returns
        /// null.
        /// </summary>
        public static UnitFormat GetUnitFormat(Configuration configuration, string value)
        {
            UnitFormat result = null;
            List<UnitFormat> list = GetUnitFormats(configuration);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Value == value)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        private UnitFormat()
        {
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }

        public int NumericValue
        {
            get
            {
                return _numericValue;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// Length labels are cm or in while the area and volume labels are m² and m³ or ft² and
        /// ft³, which are the units CalculateSquare and CalculateVolume produce from length inputs.
        /// </summary>
        public string LengthUnit { get; set; }
        public string SquareUnit { get; set; }
        public string CubicUnit { get; set; }
        public string WeightUnit { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }

        

        /// <summary>
        /// Reads inputs as centimetres or inches according to DefaultUnitFormat and returns square
        /// metres or square feet. Metric divides each side by 100, so 200 cm by 300 cm gives 2 * 3
        /// = 6. US customary multiplies by 0.0069444, about 1/144, so 12 in by 12 in gives 144 *
        /// 0.0069444 = 0.9999936. The result is 0 when the instance, settings or format is missing,
        /// or the code is neither value.
        /// </summary>
        public static decimal CalculateSquare(decimal width, decimal length)
        {
            decimal result = new decimal();
            if (DataCollection.CurrentInstance!=null && DataCollection.CurrentInstance.IxriNoSettings!=null && DataCollection.CurrentInstance.IxriNoSettings.DefaultUnitFormat != null)
            {
                if (DataCollection.CurrentInstance.IxriNoSettings.DefaultUnitFormat.Value == UnitFormat.METRIC)
                {
                    result = (width / 100) * (length / 100);
                }
                else if (DataCollection.CurrentInstance.IxriNoSettings.DefaultUnitFormat.Value == UnitFormat.US_CUSTOMARY)
                {
                    result = (width * length) * 0.0069444m;
                }
            }
            return result;
        }

        /// <summary>
        /// Metric 100 by 100 by 100 cm gives 1 * 1 * 1 = 1 cubic metre. US customary divides by
        /// 1728, which is 12 cubed, so 12 by 12 by 12 inches gives 1 cubic foot. Like
        /// CalculateSquare, it returns 0 when the settings chain is missing or the code is
        /// unrecognised.
        /// </summary>
        public static decimal CalculateVolume(decimal height, decimal width, decimal length)
        {
            decimal result = new decimal();
            if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings != null && DataCollection.CurrentInstance.IxriNoSettings.DefaultUnitFormat != null)
            {
                if (DataCollection.CurrentInstance.IxriNoSettings.DefaultUnitFormat.Value == UnitFormat.METRIC)
                {
                    result = (height / 100) * (width / 100) * (length / 100);
                }
                else if (DataCollection.CurrentInstance.IxriNoSettings.DefaultUnitFormat.Value == UnitFormat.US_CUSTOMARY)
                {
                    result = (height * width * length) / 1728;
                }
            }
            return result;
        }
        
    }
}
