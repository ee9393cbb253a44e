using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Synchronization.Attributes;
using IxriNo.Core.Synchronization.Interfaces;
using IxriNo.Core.Synchronization.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace IxriNo.Core.Synchronization.Controller
{
    /// <summary>
    /// Static Controller containing the main logic of the synchronization process using <see cref="GenericStorableController"/> and implementing <see cref="ISyncable"/>.
    /// For better performance, the respective <see cref="SynchronizableClass"/>-Attribute- and custom <see cref="SynchronizableProperty"/> -attributes are cached.
    /// </summary>
    public static class SynchronizeController
    {
        public static Dictionary<Type, string> ChangedPropertyCache = new Dictionary<Type, string>();
        public static Dictionary<Type, string> ChangedDBNameCache = new Dictionary<Type, string>();

        /// <summary>
        /// Stetup of required update event handlers at the given <see cref="GenericStorableController"/>
        /// </summary>
        /// <param name="controller">Controller to be setted up</param> 
        public static void SetupController(GenericStorableController controller)
        {
            // Both handlers must be attached together: the first adds the change-time condition,
            // the second reacts when that condition rejects the update.
            controller.OnUpdateCommandTextCreated += Controller_OnUpdateCommandTextCreated;
            controller.OnUpdateCommandExecuted += Controller_OnUpdateCommandExecuted;
        }

        /// <summary>
        /// Reloads outdated data during update process
        /// </summary>
        /// <param name="storableArgs">event Args including update info</param>
        private static void Controller_OnUpdateCommandExecuted(StorableEventArgs storableArgs)
        {
            if (storableArgs.Storable != null && storableArgs.Storable is ISyncable)
            {
                // Zero affected rows is taken as a conflict: the change-time condition no longer
                // matched the stored row.
                if (storableArgs.AffectedRows == 0)
                {
                    // Required, but unknown properties like the changed date should not be in the CommandText, but should be featured via the Hashcode-Property
                    // Can occur via api request even when data was send via storable-sync
                    var newLine = Activator.CreateInstance(storableArgs.Storable.GetType());
                    // Only the Hashcode is copied onto the fresh instance, so Load fetches the
                    // row as it is now stored rather than any value of the conflicting item.
                    newLine.SetPropertyByPath("Hashcode", storableArgs.Storable.GetPropertyByPath("Hashcode"));

                    storableArgs.CurrentController.Load(newLine);
                    // Merging writes the reloaded change time into the item and its old value,
                    // so the following Save builds its condition from the current stored time.
                    MergeData(newLine, storableArgs.Storable);
                    // Saving runs these handlers again; a further conflict reloads and merges
                    // again, repeating as long as updates keep losing.
                    storableArgs.CurrentController.Save(storableArgs.Storable);
                }
            }
        }

        /// <summary>
        /// Sets the where clause for the update process to ensure that only non-changed entries would be changed
        /// </summary>
        /// <param name="storableArgs">event Args including update info</param>
        private static void Controller_OnUpdateCommandTextCreated(StorableEventArgs storableArgs)
        {
            if (storableArgs.CurrentCommand != null && storableArgs.Storable is ISyncable)
            {                
                string changedPropertyName = GetChangedPropertyName(storableArgs.Storable.GetType());
                string changedDBName = GetChangedDBName(storableArgs.Storable.GetType());
                // Variant with oldvalues faster then using load
                var oldValue = (storableArgs.Storable as ITrackOldValues).GetOldValue(changedPropertyName);
                // Only a DateTime old value adds the condition; any other or missing old value
                // leaves the update unconditional, so no conflict can be detected for it.
                if (oldValue is DateTime)
                {
                    // The trailing character of the generated command (its closing semicolon) is
                    // cut off so the change-time condition can be appended. With it, an update
                    // whose change time was altered elsewhere matches no row, which yields the
                    // zero affected rows handled on execution.
                    storableArgs.CurrentCommand.CommandText = storableArgs.CurrentCommand.CommandText.Substring(0, storableArgs.CurrentCommand.CommandText.Length - 1) + $" AND `{changedDBName}`='{((DateTime)oldValue).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)}';";
                }
            }
        }

        /// <summary>
        /// Evaluates the attribute <see cref="SynchronizableClass"/> to get the name of the <see cref="ISyncable.Changed"/>-Property
        /// Uses Cached values for faster performance.
        /// </summary>
        /// <param name="storableType">Type to evaluate</param>
        /// <returns>Name of the changed property</returns> 
        public static string GetChangedPropertyName(Type storableType)
        {
            // The caches are plain dictionaries without locking, so concurrent first lookups for a
            // type may race; a type lacking the attribute caches null.
            if (ChangedPropertyCache.ContainsKey(storableType))
            {
                return ChangedPropertyCache[storableType];
            }
            var syncableClass = storableType.GetCustomAttribute<SynchronizableClass>();
            var propertyName = syncableClass?.ChangedDateProperty;
            ChangedPropertyCache[storableType] = propertyName;
            return propertyName;
        }

        /// <summary>
        /// Evaluates the attribute <see cref="SynchronizableClass"/> and the <see cref="ISyncable.Changed"/>-Property to get the DBName of the property
        /// Uses Cached values for faster performance.
        /// </summary>
        /// <param name="storableType">Type to evaluate</param>
        /// <returns>Name of the DBName for the changed property</returns>
        public static string GetChangedDBName(Type storableType)
        {
            if (ChangedDBNameCache.ContainsKey(storableType))
            {
                return ChangedDBNameCache[storableType];
            }
            var syncableClass = storableType.GetCustomAttribute<SynchronizableClass>();
            // With no SynchronizableClass the property name is null and GetProperty throws before
            // anything is cached.
            var propertyInfo = storableType.GetProperty(syncableClass?.ChangedDateProperty);
            string propertyName = propertyInfo != null ? GenericStorableUtils.GetPropertyColumnName(propertyInfo, propertyInfo.GetCustomAttribute<StorableProperty>()) : null;
            ChangedDBNameCache[storableType] = propertyName;
            return propertyName;
        }

        /// <summary>
        /// Merges item from remote aka reference to local based on the <see cref="SynchronizableProperty"/>
        /// </summary>
        /// <param name="referenceObject">Remote item in conflict (will be overwritten)</param>
        /// <param name="localObject">Local item in conflict </param>
        public static void MergeData(object referenceObject, object localObject)
        {
            // The type must carry SynchronizableClass; without it the property filter below fails
            // on a null attribute.
            var syncableClass = referenceObject.GetType().GetCustomAttribute<SynchronizableClass>();

            var syncableProperties = referenceObject.GetType().GetProperties()
                .Where(p => (p.GetCustomAttribute<StorableProperty>() != null || p.GetCustomAttribute<SynchronizableProperty>() != null) && p.Name != syncableClass.ChangedDateProperty);

            
            foreach (var property in syncableProperties)
            {
                SynchronizableProperty syncableProperty = property.GetCustomAttribute<SynchronizableProperty>();
                // Properties without SynchronizableProperty fall back to Last, like any unknown
                // policy value below.
                SynchronizingPolicy syncPolicy = syncableProperty?.SynchronizingPolicy ?? SynchronizingPolicy.Last;
                switch (syncPolicy)
                {
                    case SynchronizingPolicy.Last:
                        // Last needs no work: the reference object is the freshly loaded row, and
                        // the local item still holds its own values, which overwrite the stored
                        // ones on the next save.
                        MergePolicyLast(property, referenceObject, localObject);
                        break;
                    case SynchronizingPolicy.Relative:
                        MergePolicyRelative(property, referenceObject, localObject);
                        break;
                    default:
                        MergePolicyLast(property, referenceObject, localObject);
                        break;
                }
            }

            // The change-time property is excluded from the property merge above and handled here:
            // taking the reloaded value, resetting its old value and clearing its dirty flag keeps
            // the stored time out of the update text while the condition still uses it.
            var changedValue = referenceObject.GetPropertyByPath(syncableClass.ChangedDateProperty); //Assume here that all Syncable-items are DateTime
            localObject.SetPropertyByPath(syncableClass.ChangedDateProperty, changedValue);
            (localObject as ITrackOldValues).SetOldValue(syncableClass.ChangedDateProperty, changedValue);
            (localObject as ITrackDirtyFlags).SetDirty(syncableClass.ChangedDateProperty, false);
        }

        /// <summary>
        /// Merges item from remote aka reference to local based on the <see cref="SynchronizableProperty"/> for the specific property using the <see cref="SynchronizingPolicy.Relative"/>
        /// </summary>
        /// <param name="property">Item in conflict</param>
        /// <param name="referenceObject">Remote item in conflict (will be overwritten)</param>
        /// <param name="localObject">Local item in conflict </param>
        public static void MergePolicyRelative(PropertyInfo property, object referenceObject, object localObject)
        {
            // Both objects must track old values, because the relative merge needs the value the
            // local change started from.
            if (localObject is ITrackOldValues localItov)
            {
                if (referenceObject is ITrackOldValues referenceItov)
                {
                    if (property.PropertyType == typeof(int))
                    {
                        MergeNumericPropertyRelative<int>(property, localItov, referenceItov);
                    }
                    else if (property.PropertyType == typeof(float))
                    {
                        MergeNumericPropertyRelative<float>(property, localItov, referenceItov);
                    }
                    else if (property.PropertyType == typeof(decimal))
                    {
                        MergeNumericPropertyRelative<decimal>(property, localItov, referenceItov);
                    }
                    else
                    {
                        // Only int, float and decimal are combined; any other type on a Relative
                        // property raises, which the update handler passes on to its caller.
                        throw new Exception($"Relative merge of {property.PropertyType} is currently not supported");
                    }
                    return;
                }
            }
            throw new Exception("Relative merge process only possible with implemented ITrackOldValues-Interface");
        }

        /// <summary>
        /// Merges item from remote aka reference to local based on the <see cref="SynchronizableProperty"/> for the specific property using the <see cref="SynchronizingPolicy.Relative"/>
        /// </summary>
        /// <typeparam name="T">The specific numeric type to use</typeparam>
        /// <param name="property">Item in conflict</param>
        /// <param name="localItov">Local item implmenting <see cref="ITrackOldValues"/> in conflict </param>
        /// <param name="referenceItov">Remote item implmenting <see cref="ITrackOldValues"/> in conflict (will be overwritten)</param>
        public static void MergeNumericPropertyRelative<T>(PropertyInfo property, ITrackOldValues localItov, ITrackOldValues referenceItov)
        {
            dynamic localValue = localItov.GetPropertyByPath(property.Name);
            dynamic referenceValue = referenceItov.GetPropertyByPath(property.Name);
            // A missing old value means the property was not changed locally since it was loaded,
            // so the local change is zero and the reloaded value is taken.
            dynamic oldValue = localItov.GetOldValue(property.Name) ?? localValue;

            // When neither side moved away from the old value there is nothing to combine, and the
            // property keeps its local value.
            if (referenceValue != oldValue || localValue != oldValue)
            {
                dynamic diffToAdd = localValue - oldValue;
                dynamic diffToReference = referenceValue - oldValue;
                // Relative merge example: old 10, local 13 (+3), reference 15 (+5) gives 10 + 5 +
                // 3 = 18, so both concurrent changes survive instead of one overwriting the other.
                dynamic sum = oldValue + diffToReference + diffToAdd;

                // The dynamic sum of an int and an int stays int, but the explicit cast keeps the
                // stored type equal to the property type before it is set by path.
                localItov.SetPropertyByPath(property.Name, (T) sum);
                localItov.SetOldValue(property.Name, (T) referenceValue);
            }
        }

        /// <summary>
        /// Merges item from remote aka reference to local based on the <see cref="SynchronizableProperty"/> for the specific property using the <see cref="SynchronizingPolicy.Last"/>
        /// </summary>
        /// <param name="property">Item in conflict</param>
        /// <param name="referenceObject">Remote item in conflict</param>
        /// <param name="localObject">Local item in conflict </param>
        public static void MergePolicyLast(PropertyInfo property, object referenceObject, object localObject)
        {
            // We do not have to do anything since Controller_OnUpdateCommandExecuted already reloaded the current state from the database
        }
    }
}
