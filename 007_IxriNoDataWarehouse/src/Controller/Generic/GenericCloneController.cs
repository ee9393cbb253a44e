/*
 * Copies property values between objects by reflection, using only properties marked with
 * StorableProperty. The one-type overloads copy every marked property of T except Hashcode. The
 * two-type overloads pair T1 and T2 properties by equal name and type, leave out Hashcode and the
 * creation and change audit fields, and then run an optional callback. Values are assigned as they
 * are, so reference-typed properties end up shared by source and target.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Controller.Generic
{
    public static class GenericCloneController
    {
        /// <summary>
        /// Reads the properties of the static type T, so extra properties of a derived runtime type
        /// are not copied; a marked property without a setter makes SetValue throw.
        /// </summary>
        public static void Clone<T>(T source, T target)
        {
            foreach (PropertyInfo pI in typeof(T).GetProperties())
            {
                if (pI.GetCustomAttribute<StorableProperty>() != null && pI.Name != "Hashcode")
                {
                    pI.SetValue(target, pI.GetValue(source));
                }
            }
        }

        public static T Clone<T>(T source)
        {
            // T needs a public parameterless constructor, otherwise Activator.CreateInstance
            // throws.
            T target = (T)Activator.CreateInstance(typeof(T));
            GenericCloneController.Clone<T>(source, target);
            return target;
        }

        /// <summary>
        /// Pairs a source property with the same-named target property that the join below found.
        /// </summary>
        private class PropertyToCopy
        {
            public PropertyToCopy(PropertyInfo sourceProperty, PropertyInfo targetProperty)
            {
                SourceProperty = sourceProperty;
                TargetProperty = targetProperty;
            }

            public PropertyInfo SourceProperty { get; }
            public PropertyInfo TargetProperty { get; }
        }

        public static T2 Clone<T1, T2>(T1 source)
        {
            return GenericCloneController.Clone<T1, T2>(source, Activator.CreateInstance<T2>(), null);
        }

        /// <summary>
        /// Fills the given target in place and returns that same instance.
        /// </summary>
        public static T2 Clone<T1, T2>(T1 source, T2 target, Action<T1, T2> modify = null)
        {
            // Target-Attribute 
            var targetProperties = typeof(T2).GetProperties();
            var hllp = typeof(T1).GetProperties();

            // Runs lazily in the foreach; a property on only one side, of a different type, or
            // unmarked on either side is skipped.
            var q = from sourceProperty in typeof(T1).GetProperties()
                    join targetProperty in typeof(T2).GetProperties()
                        on sourceProperty.Name equals targetProperty.Name
                         where sourceProperty.Name != "Hashcode"
                         where sourceProperty.Name != "Created"
                         where sourceProperty.Name != "Changed"
                         where sourceProperty.Name != "CreatedByHashcode"
                         where sourceProperty.Name != "LastModifiedByHashcode"
                         where sourceProperty.PropertyType == targetProperty.PropertyType
                         where sourceProperty.GetCustomAttribute<StorableProperty>() != null && targetProperty.GetCustomAttribute<StorableProperty>() != null
                         select new PropertyToCopy(sourceProperty, targetProperty);

            foreach (var propertyToCopy in q)
            {
                propertyToCopy.TargetProperty.SetValue(target, propertyToCopy.SourceProperty.GetValue(source));
            }

            // Runs after the copy, so the callback sees copied values and can overwrite them.
            modify?.Invoke(source, target);

            return target;
        }
    }
}
