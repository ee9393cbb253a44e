/*
 * Per-instance change tracking for models that raise PropertyChanged. One bit per property marks
 * which properties were given a new value. When TrackPropertyChanged is on, the value held before
 * the first change is also kept so the change can be rolled back. Property positions come from
 * PropertyIndexController caches keyed by the runtime type, which map names to indexes and back.
 * Derived setters go through SetPropertyField to mark, capture, assign and notify; ClearDirtyFlags
 * accepts the current state, and ResetChanges restores captured values before clearing.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
    public class GenericBase : INotifyPropertyChanged, ITrackPropertyChanged, ITrackOldValues, ITrackDirtyFlags
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        
        public bool TrackPropertyChanged { get; set; }
        /// <summary>
        /// Captured pre-change values keyed by property index rather than name; the initial
        /// capacity is four.
        /// </summary>
        private Dictionary<int, object> _oldValues = new(4);
        /// <summary>
        /// Length matches the type's cached index-to-name list, so every property index has one
        /// bit.
        /// </summary>
        private BitArray _dirtyProperties;

        public GenericBase()
        {
            _dirtyProperties = new BitArray(PropertyIndexController.PropertyIndexToNameCache[GetType()].Count);
        }


        /// <summary>
        /// Returns null both when nothing was captured and when the captured value itself was null.
        /// </summary>
        public object? GetOldValue(string propertyName)
        {
            var index = PropertyIndexController.PropertyNameToIndexCache[GetType()]
                .GetValueOrDefault(propertyName, 0);
            if (_oldValues.ContainsKey(index)) return _oldValues[index];
            return null;
        }

        public void SetOldValue(string propertyName, object value)
        {
            if (propertyName != null)
            {
                _oldValues[PropertyIndexController.PropertyNameToIndexCache[GetType()]
                    .GetValueOrDefault(propertyName, 0)] = value;
            }
        }



        /// <summary>
        /// Walks the bits in index order. For example, bits 1 and 3 set return the names cached at
        /// positions 1 and 3, in that order.
        /// </summary>
        public IEnumerable<string> GetDirtyProperties()
        {
            var dirtyProperties = new List<string>();
            for (var i = 0; i < _dirtyProperties.Count; i++)
            {
                if (_dirtyProperties[i]) dirtyProperties.Add(PropertyIndexController.PropertyIndexToNameCache[GetType()][i]);
            }

            return dirtyProperties;
        }

        /// <summary>
        /// Unlike the old-value methods, this looks the name up with the plain indexer and applies
        /// no default index.
        /// </summary>
        public bool IsDirty(string propertyName)
        {
            var index = PropertyIndexController.PropertyNameToIndexCache[GetType()][propertyName];
            return _dirtyProperties[index];
        }

        public void SetDirty(string propertyName, bool isDirty = true)
        {
            var index = PropertyIndexController.PropertyNameToIndexCache[GetType()][propertyName];
            _dirtyProperties[index] = isDirty;
        }


        /// <summary>
        /// Besides clearing every bit and dropping old values, it snapshots each
        /// StoreListOfEmbeddedItem property as a new List of its current items and stores that as
        /// the old value. The baseline is then a separate list, not the live collection; a value
        /// that is not an IEnumerable&lt;object&gt; is stored as null.
        /// </summary>
        public void ClearDirtyFlags()
        {
            try
            {
                _dirtyProperties.SetAll(false);
                _oldValues = new(4);

                var propertiesWithAttributes = GenericStorableUtils.GetPropertiesWithAttributes(this)?.Where(p => p.SPAttribute
                    .Type == StorableProperty.StorableType.StoreListOfEmbeddedItem);
                if(propertiesWithAttributes != null)
                    foreach (var info in propertiesWithAttributes )
                    {

                        var propertyName = info.PropertyInfo.Name;
                        var value = (this.GetPropertyByPath(info.PropertyInfo.Name) as IEnumerable<object>)?.ToList();
                        this.SetOldValue(propertyName, value);
                 }
            }
            catch (Exception e)
            {
                // Exceptions from the snapshot are logged and swallowed; by then the bits and old
                // values have already been reset.
                e.Log();
                
            }


        }

        public bool HasDirtyFlags()
        {
            foreach (bool flag in _dirtyProperties)
                if (flag)
                    return true;
            return false;
        }

        /// <summary>
        /// Without tracking there are no captured values to restore, so it only clears. With
        /// tracking, each dirty property that has a captured value is written back through its
        /// path, then ClearDirtyFlags re-snapshots the list properties.
        /// </summary>
        public void ResetChanges()
        {
            if (!TrackPropertyChanged)
            {
                ClearDirtyFlags();
                return;
            }

            for (var i = 0; i < _dirtyProperties.Count; i++)
            {
                if (_dirtyProperties[i])
                {
                    var path = PropertyIndexController.PropertyIndexToNameCache[GetType()][i];
                    // A property with no stored old value keeps its value.
                    if (_oldValues.ContainsKey(i))
                    {
                        this.SetPropertyByPath(path, GetOldValue(path));
                    }
                    _oldValues.Remove(i);
                }
            }

            ClearDirtyFlags();
        }

        /// <summary>
        /// Returns false and does nothing when the value is equal under the default comparer; for
        /// example, setting 5 over 5 raises no event. Otherwise it marks the property dirty,
        /// captures the old value only if none exists for that index, assigns the new value and
        /// raises PropertyChanged. After changes 1→2→3 the stored old value therefore stays 1.
        /// </summary>
        protected bool SetPropertyField<T>(ref T field, T newValue, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue)) return false;

            if (!IsDirty(propertyName))
                SetDirty(propertyName, true);


            if (TrackPropertyChanged)
                lock (_oldValues)
                {
                    var index = PropertyIndexController.PropertyNameToIndexCache[GetType()]
                        .GetValueOrDefault(propertyName, 0);
                    if (!_oldValues.ContainsKey(index)) _oldValues[index] = field;
                }
  
            field = newValue;
                if(PropertyChanged != null)
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged without touching dirty bits or old values.
        /// </summary>
        public void OnPropertyChanged(string? propertyName)
        {
            if(PropertyChanged != null)
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
