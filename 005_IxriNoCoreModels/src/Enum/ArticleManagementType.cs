/*
 * Keeps a static registry of article management kinds, each with a string code, a number and a
 * translated label. SetupArticleManagementTypes fills the registry from the three predefined
 * instances. GetTypes returns the registry narrowed by every delegate attached to Filter. Both
 * GetType overloads search that narrowed list, so a type hidden by a filter cannot be looked up
 * either. Register and Unregister change the shared list directly.
 */
using System;
using System.Collections.Generic;
using NJsonSchema.Annotations;
using System.Linq;

namespace IxriNo.Core.Models.Enum
{
    [JsonSchemaFlatten]
    public class ArticleManagementType : ValuedTranslatableEnum
    {

        /// <summary>
        /// Each delegate combined into this multicast field is applied on its own, and a type is
        /// kept only if all of them return true.
        /// </summary>
        public static Func<ArticleManagementType, bool> Filter;
        /// <summary>
        /// Registration does no duplicate check, so calling SetupArticleManagementTypes twice lists
        /// each type twice.
        /// </summary>
        private static List<ArticleManagementType> _types = new List<ArticleManagementType>();

        public static void SetupArticleManagementTypes()
        {
            RegisterArticleManagementType(Instance);
            RegisterArticleManagementType(MassArticle);
            RegisterArticleManagementType(NoManagement);
           
        }

        public static List<ArticleManagementType> GetTypes()
        {
            // With no filter the registry list itself is returned, so a caller that adds to or
            // removes from the result changes the registry. With a filter a new list is built
            // instead.
            var types = _types;


            if (Filter != null)
                foreach (Func<ArticleManagementType, bool> filter in Filter.GetInvocationList())
                    types = types.Where(filter).ToList();

            return types;
        }

        public ArticleManagementType()
        {
        }

        public ArticleManagementType(string value, int numericValue, string displayName)
        {
            Value = value;
            NumericValue = numericValue;
            DisplayName = displayName;
        }

        public static ArticleManagementType GetType(int numericValue)
        {
            ArticleManagementType articleManagementType = null;
            var types = GetTypes();
            // Returns the first match in registration order, or null when nothing matches; for
            // example, GetType(5) with the three standard types gives null.
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    articleManagementType = types[i];
                    break;
                }
            }

            return articleManagementType;
        }

        public static ArticleManagementType GetType(string value)
        {
            ArticleManagementType articleManagementType = null;
            var types = GetTypes();
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    articleManagementType = types[i];
                    break;
                }
            }

            return articleManagementType;
        }

        public static void RegisterArticleManagementType(ArticleManagementType type)
        {
            _types.Add(type);
        }

        public static void UnregisterArticleManagementType(ArticleManagementType type)
        {
            _types.Remove(type);
        }

        /// <summary>
        /// Labels are translated once, when the type is initialized, so a later language change
        /// does not update them.
        /// </summary>
        public static ArticleManagementType Instance = new ArticleManagementType { Value = "INSTANCE", NumericValue=0, DisplayName = CurrentTranslator.GetTranslation("InstanceManagement") };
        public static ArticleManagementType NoManagement = new ArticleManagementType { Value = "NOMANAGEMENT", NumericValue=2, DisplayName =CurrentTranslator.GetTranslation("NoManagement") };
        public static ArticleManagementType MassArticle = new ArticleManagementType { Value = "MASSARTICLE", NumericValue = 1, DisplayName = CurrentTranslator.GetTranslation("MassManagement") };

        
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
