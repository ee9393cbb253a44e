/*
 * Defines three fixed article management kinds as shared static instances of a translatable enum.
 * Each instance pairs a code string, a number and a display name that is translated once, when the
 * class is first used. Lookups by number or by code read the list that
 * StaticTranslatableEnumCollection returns and give null when nothing matches.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ArticleManagementType : TranslatableEnum
    {
        private string _value;

        public string Value { get { return _value; } }

        /// <summary>
        /// The numbers do not follow declaration order: Instance is 0, MassArticle is 1 and
        /// NoManagement is 2. Look values up by these numbers, not by field position.
        /// </summary>
        public static ArticleManagementType Instance = new ArticleManagementType()
        {
            _value = "INSTANCE",
            NumericValue = 0,
            TranslationKey = "InstanceManagement",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("InstanceManagement")
        };

        public static ArticleManagementType NoManagement = new ArticleManagementType()
        {
            _value = "NOMANAGEMENT",
            NumericValue = 2,
            TranslationKey = "NoManagement",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("NoManagement")
        };

        public static ArticleManagementType MassArticle = new ArticleManagementType()
        {
            _value = "MASSARTICLE",
            NumericValue = 1,
            TranslationKey = "MassManagement",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("MassManagement")
        };

        public ArticleManagementType()
        {
        }

        /// <summary>
        /// Returns the collection's list for a null argument, unchanged.
        /// </summary>
        public static List<ArticleManagementType> GetTypes(bool includeUndefined = false)
        {
            return StaticTranslatableEnumCollection<ArticleManagementType>.GetObjects(null);
        }

        public static ArticleManagementType GetType(int numericValue, bool includeUndefined = false)
        {
            return StaticTranslatableEnumCollection<ArticleManagementType>.GetObjects(null).FirstOrDefault(f => f.NumericValue == numericValue);
        }

        /// <summary>
        /// Value is compared ordinally and case-sensitively, so "instance" finds nothing and the
        /// result is null.
        /// </summary>
        public static ArticleManagementType GetType(string value, bool includeUndefined = false)
        {
            return StaticTranslatableEnumCollection<ArticleManagementType>.GetObjects(null).FirstOrDefault(f => f.Value == value);
        }
    }
}
