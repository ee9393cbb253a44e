using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Generic text variables appear among the exportable properties of their owner type, so
    /// templates can use their placeholder. The exportable property carries the hashcode of its
    /// variable and is kept in memory only.
    /// </summary>
    public static class GenericTextVariableController
    {
        /// <summary>
        /// Adds the exportable property of the variable, or brings an existing one up to date.
        /// </summary>
        public static void TransformGenericTextVariableToPropertyAndAddToExportableProperties(GenericTextVariable genericTextVariable)
        {
            var dataCollection = DataCollection.CurrentInstance;
            if (genericTextVariable == null || dataCollection == null)
            {
                return;
            }

            var property = dataCollection.ExportableProperties.FirstOrDefault(p => p.IsGenericTextVariable && p.Hashcode == genericTextVariable.Hashcode);
            if (property == null)
            {
                property = new Property()
                {
                    Hashcode = genericTextVariable.Hashcode,
                    IsGenericTextVariable = true,
                    IsLoaded = true,
                    IsStored = true
                };
                dataCollection.ExportableProperties.Add(property);
            }

            property.OwnerType = genericTextVariable.OwnerType;
            property.PropertyName = genericTextVariable.Name;
            property.PropertyTranslationCode = genericTextVariable.Name;
            property.RtfPlaceholder = genericTextVariable.Placeholder;
            property.ContentType = Property.PropertyContentType.String;
            property.SkipHeadlineTranslation = true;
            property.ClearDirtyFlags();
        }

        public static void RemoveGenericTextVariableFromExportableProperties(GenericTextVariable genericTextVariable)
        {
            var dataCollection = DataCollection.CurrentInstance;
            if (genericTextVariable == null || dataCollection == null)
            {
                return;
            }

            foreach (var property in dataCollection.ExportableProperties.Where(p => p.IsGenericTextVariable && p.Hashcode == genericTextVariable.Hashcode).ToList())
            {
                dataCollection.ExportableProperties.Remove(property);
            }
        }

        /// <summary>
        /// The variable behind an exportable property, with ValueForExport set: its value where the
        /// placeholders of the other plain properties of the list are replaced by the values of the
        /// exportable. With AutomaticBlanking a placeholder without value blanks the whole text.
        /// Null when the property belongs to no variable.
        /// </summary>
        public static GenericTextVariable GetGenericTextVariableForExportableProperty(Property property, IExportable exportable, IEnumerable<Property> exportableProperties)
        {
            var dataCollection = DataCollection.CurrentInstance;
            if (property == null || dataCollection == null)
            {
                return null;
            }

            var genericTextVariable = dataCollection.GenericTextVariables.FirstOrDefault(g => !g.IsDeleted && g.Hashcode == property.Hashcode)
                ?? dataCollection.GenericTextVariables.FirstOrDefault(g => !g.IsDeleted && g.Placeholder == property.RtfPlaceholder && g.OwnerType == property.OwnerType);
            if (genericTextVariable == null)
            {
                return null;
            }

            var value = genericTextVariable.Value ?? string.Empty;
            var blank = false;
            if (exportable != null && exportableProperties != null)
            {
                // Longer placeholders first, so "$Name2" is not hit by "$Name".
                foreach (var otherProperty in exportableProperties
                    .Where(p => p != null && !p.IsGenericTextVariable && p.SubObject == null && !string.IsNullOrEmpty(p.RtfPlaceholder) && !string.IsNullOrEmpty(p.PropertyName))
                    .OrderByDescending(p => p.RtfPlaceholder.Length))
                {
                    if (!value.Contains(otherProperty.RtfPlaceholder))
                    {
                        continue;
                    }

                    var replacement = exportable.GetProperty(otherProperty.PropertyName)?.ToString();
                    if (string.IsNullOrEmpty(replacement))
                    {
                        blank = true;
                    }
                    value = value.Replace(otherProperty.RtfPlaceholder, replacement ?? string.Empty);
                }
            }

            genericTextVariable.ValueForExport = genericTextVariable.AutomaticBlanking && blank ? string.Empty : value;
            return genericTextVariable;
        }
    }
}
