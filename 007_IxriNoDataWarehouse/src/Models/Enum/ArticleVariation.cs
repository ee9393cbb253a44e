using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// BusinessObject for ArticleVariation
    /// </summary>
    public class ArticleVariation: TranslatableEnum, IComparable
    {
        #region Methoden

        /// <summary>
        /// Lists the system ArticleVariations
        /// </summary>
        /// <returns>The list of ArticleVariation</returns>
        public static List<ArticleVariation> GetVariations()
        {
            // Returns whatever the collection holds. There is no Undefined entry to filter out
            // here, since Regular has NumericValue 0.
            return StaticTranslatableEnumCollection<ArticleVariation>.GetObjects();
        }

        /// <summary>
        /// Gets the ArticleVariation specified by the numeric value
        /// </summary>
        /// <param name="numericValue">The numeric value</param>
        /// <returns>The ArticleVariation or null</returns>
        public static ArticleVariation GetVariation(int numericValue)
        {
            // This lookup goes through the collection's own GetObject rather than filtering with
            // Where the way GetVariation(string) does.
            return StaticTranslatableEnumCollection<ArticleVariation>.GetObject(numericValue);
        }

        /// <summary>
        /// Gets the ArticleVariation specified by the string value
        /// </summary>
        /// <param name="value">The string value</param>
        /// <returns>The ArticleVariation or null</returns>
        public static ArticleVariation GetVariation(string value)
        {
            // The match is exact and case-sensitive, and an unknown value returns null.
            return StaticTranslatableEnumCollection<ArticleVariation>.GetObjects().Where(v => { return v.Value == value; }).FirstOrDefault();
        }

        #endregion // Methoden

        /// <summary>
        /// This function is only meant for internal use in the standard factory; extends the private prop for value with the public one for access        
        /// </summary>
        private ArticleVariation()
        {

        }

        /// <summary>
        /// The string value
        /// </summary>
        private string _value;

        /// <summary>
        /// The string value
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
        }

        #region Konstanten

        /// <summary>
        /// The article variation "Regular"
        /// </summary>
        public const string REGULAR = "REGULAR";

        /// <summary>
        /// The article variation "Container"
        /// </summary>
        public const string CONTAINER = "CONTAINER";
        
        #endregion // Konstanten

        #region Static Instances

        /// <summary>
        /// Regular uses NumericValue 0, so 0 is a valid variation number and not an undefined
        /// marker.
        /// </summary>
        public static ArticleVariation Regular = new ArticleVariation()
        {
            _value = REGULAR,
            NumericValue = 0,
            TranslationKey = "Regular"
        };

        /// <summary>
        /// Container is listed in the PossibleVariations of Undefined, Rental, Selling and
        /// Consumable only.
        /// </summary>
        public static ArticleVariation Container = new ArticleVariation()
        {
            _value = CONTAINER,
            NumericValue = 1,
            TranslationKey = "Container"
        };

        #endregion // Static Instances

        /// <summary>
        /// This is implemented explicitly, so it is reachable only through IComparable. As with
        /// ArticleType, a non-ArticleVariation argument throws on the cast.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            Models.Enum.ArticleVariation comparison = (Models.Enum.ArticleVariation)obj;
            return string.Compare(this.DisplayName, comparison.DisplayName);
        }
    }
}
