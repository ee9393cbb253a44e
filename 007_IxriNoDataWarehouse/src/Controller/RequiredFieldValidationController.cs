/*
 * Checks and marks fields that configuration lists as required, found in
 * DataCollection.CurrentInstance.RequiredObjectProperties by owner type and by a case-insensitive
 * property name. A field with no entry, or whose entry is not required, always passes and keeps a
 * normal label. The Validate overloads append a translated message line to a shared StringBuilder
 * and only ever set isValid to false, never back to true. A caller can therefore run several
 * checks with one builder and flag and read the combined result at the end.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using OwnerType = IxriNo.DataWarehouse.Models.Enum.OwnerType;

namespace IxriNo.DataWarehouse.Controller
{
    public class RequiredFieldValidationController
    {
        public static void SetLabelRequiredField(Label label, OwnerType ownerType, string property)
        {
            // The weight starts at Normal on every call, so a label that is no longer required
            // loses an earlier bold.
            FontWeight fontWeight = FontWeights.Normal;

            RequiredObjectProperty requiredObjectProperty = GetRequiredObjectProperty(ownerType, property);
            if (requiredObjectProperty != null && requiredObjectProperty.IsRequired)
            {
                fontWeight = FontWeights.Bold;
            }

            label.FontWeight = fontWeight;
        }

        public static void ValidateRequiredField(object value, OwnerType ownerType, string property, ref StringBuilder errorMessageBuilder, ref bool isValid)
        {
            RequiredObjectProperty requiredObjectProperty = GetRequiredObjectProperty(ownerType, property);
            if (requiredObjectProperty != null && requiredObjectProperty.IsRequired)
            {
                bool valid = true;
                // Strings fail when null, empty or whitespace only. Any other value fails only
                // when null, so an int 0 or false passes.
                if (value is string stringValue)
                {
                    if (string.IsNullOrWhiteSpace(stringValue))
                    {
                        valid = false;
                    }
                }
                else if (value == null)
                {
                    valid = false;
                }

                if (!valid)
                {
                    errorMessageBuilder.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidRequiredField"), requiredObjectProperty.ObjectProperty.TranslatedProperty));
                    isValid = false;
                }
            }
        }

        public static void ValidateRequiredField(int? value, OwnerType ownerType, string property, int? minValue, int? maxValue, ref StringBuilder errorMessageBuilder, ref bool isValid)
        {
            RequiredObjectProperty requiredObjectProperty = GetRequiredObjectProperty(ownerType, property);
            if (requiredObjectProperty != null && requiredObjectProperty.IsRequired)
            {
                // Null always fails. Bounds are inclusive and a null bound is not checked: with
                // min 1 and max 10, values 0 and 11 fail while 1 and 10 pass.
                if (!value.HasValue || (minValue.HasValue && value < minValue) || (maxValue.HasValue && value > maxValue))
                {
                    errorMessageBuilder.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidRequiredField"), requiredObjectProperty.ObjectProperty.TranslatedProperty));
                    isValid = false;
                }
            }
        }

        public static bool IsRequired(OwnerType ownerType, string property)
        {
            RequiredObjectProperty requiredObjectProperty = GetRequiredObjectProperty(ownerType, property);
            if (requiredObjectProperty != null && requiredObjectProperty.IsRequired)
            {
                return true;
            }

            return false;
        }

        static RequiredObjectProperty GetRequiredObjectProperty(OwnerType ownerType, string property)
        {
            // The first matching entry wins. An entry with a null ObjectProperty yields a null
            // OwnerType, which fails the first comparison, so .Property is not reached for it.
            return DataCollection.CurrentInstance.RequiredObjectProperties.FirstOrDefault(p => p.ObjectProperty?.OwnerType == ownerType && string.Equals(p.ObjectProperty.Property,property,StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
