/*
 * Defines the three article variations, Regular, Container and External, as static instances with
 * a string Value, a NumericValue from 0 to 2 and a TranslationKey; ArticleType uses them to list
 * what each type allows.
 */
using System;
using NJsonSchema.Annotations;
using IxriNo.Core.Interfaces;

namespace IxriNo.Core.Models.Enum
{
        [JsonSchemaFlatten]
    public class ArticleVariation : TranslatableEnum, IComparable
    {

        private string _value;
        public string Value
        {
            get { return _value; }
        }


        public const string REGULAR = "REGULAR";
        public static ArticleVariation Regular = new ArticleVariation
        {
            _value = REGULAR,
            NumericValue = 0,
            TranslationKey = "Regular"
        };

        public const string CONTAINER = "CONTAINER";
        public static ArticleVariation Container = new ArticleVariation
        {
            _value = CONTAINER,
            NumericValue = 1,
            TranslationKey = "Container"
        };

        public const string EXTERNAL = "EXTERNAL";
        public static ArticleVariation External = new ArticleVariation
        {
            _value = EXTERNAL,
            NumericValue = 2,
            TranslationKey = "External"
        };

        public override string ToString()
        {
            return DisplayName;
        }


        /// <summary>
        /// This explicit IComparable implementation orders variations by translated DisplayName
        /// with culture-sensitive String.Compare, so the sort order follows the active language
        /// rather than NumericValue. obj must be a non-null ArticleVariation, or the cast or the
        /// DisplayName read throws.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            ArticleVariation entry = (ArticleVariation)obj;
            return String.Compare(this.DisplayName, entry.DisplayName);
        }
    }
}
