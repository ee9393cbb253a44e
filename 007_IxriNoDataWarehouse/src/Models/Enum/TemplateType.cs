/*
 * Defines template kinds as translatable enum instances and serves them through GetTypes. GetTypes
 * caches Single and Multi, then narrows the result by every predicate subscribed to Filter. Both
 * GetType lookups read the filtered list, so a filtered-out type resolves to null.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TemplateType : TranslatableEnum
    {
        /// <summary>
        /// A multicast predicate in which each subscriber is applied in turn, so a type must pass
        /// all of them.
        /// </summary>
        public static Func<TemplateType, bool> Filter;

        private static List<TemplateType> _types;
        private string _value;

        /// <summary>
        /// The cache holds only Single and Multi, so neither this method nor the lookups ever
        /// return Undefined.
        /// </summary>
        public static List<TemplateType> GetTypes()
        {
            if (_types == null)
            {
                _types = new List<TemplateType>();
                _types.Add(TemplateType.Single);
                _types.Add(TemplateType.Multi);
            }

            // Filters are applied to a copy of the cached list, so the cache keeps every entry
            // and a later change to Filter takes effect.
            List<TemplateType> types = _types;
            // With no Filter set, the cached list itself is returned, so a caller that changes it
            // also changes the cache.
            if (Filter != null)
            {
                foreach (Func<TemplateType, bool> subfilter in Filter.GetInvocationList())
                {
                    types = types.Where(subfilter).ToList();
                }
            }

            return types;
        }

        public static TemplateType Undefined = new TemplateType()
        {
            _value = "UNDEFINED",
            NumericValue = 0,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined")
        };

        public static TemplateType Single = new TemplateType()
        {
            _value = "SINGLE",
            NumericValue = 1,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("SingleTemplateType")
        };

        public static TemplateType Multi = new TemplateType()
        {
            _value = "MULTI",
            NumericValue = 2,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("MultiTemplateType")
        };

        public TemplateType()
        {
        }

        /// <summary>
        /// Builds an instance outside the fixed set. It is not added to the cached list, so the
        /// GetType lookups never find it.
        /// </summary>
        public TemplateType(string value, int numericValue, string displayName)
        {
            _value = value;
            NumericValue = numericValue;
            DisplayName = displayName;
        }

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException if two listed types share a number; it
        /// does not pick the first.
        /// </summary>
        public static TemplateType GetType(int numericValue)
        {
            return GetTypes().SingleOrDefault(t => t.NumericValue.Equals(numericValue));
        }

        public static TemplateType GetType(string value)
        {
            return GetTypes().SingleOrDefault(t => t.Value.Equals(value));
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }
    }
}
