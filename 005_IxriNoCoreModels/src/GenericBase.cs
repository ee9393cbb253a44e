/*
 * Base for model objects that record which properties changed and, when TrackPropertyChanged is
 * on, the value each held before its first change. Property setters in subclasses call
 * SetPropertyField, which marks the name dirty, keeps the old value, stores the new one and raises
 * PropertyChanged. ResetChanges writes the kept old values back, and ClearDirtyFlags forgets flags
 * and old values alike. TrackPropertyChanged must be on before edits for ResetChanges to have
 * anything to restore.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using NJsonSchema.Annotations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using IxriNo.Core.Interfaces;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.Core.Models
{
    public class GenericBase : INotifyPropertyChanged, ITrackPropertyChanged, ITrackOldValues, ITrackDirtyFlags
    {
        /// <summary>
        /// Names of properties changed since the last clear; a set, so repeated changes to one
        /// property count once.
        /// </summary>
        private HashSet<string> _dirtyProperties = new HashSet<string>();
        private Dictionary<string, object> _oldValues = new Dictionary<string, object>();

        /// <summary>
        /// Returns the live set, not a copy; the ignore attributes keep the flags out of JSON
        /// payloads and generated schemas.
        /// </summary>
        [JsonIgnore]
        [JsonSchemaIgnore]
        public HashSet<string> DirtyProperties
        {
            get { return _dirtyProperties; }
        }
        [JsonIgnore]
        [JsonSchemaIgnore]
        public bool TrackPropertyChanged { get; set; }

        /// <summary>
        /// Returns null both when no old value was kept and when the kept value was itself null.
        /// </summary>
        public object GetOldValue(string propertyName)
        {
            if (_oldValues.ContainsKey(propertyName))
            {
                return _oldValues[propertyName];
            }
            return null;
        }
        public void SetOldValue(string propertyName, object obj)
        {
            _oldValues[propertyName] = obj;
        }

        /// <summary>
        /// ToList copies the names, so callers may iterate while flags are added or cleared.
        /// </summary>
        public IEnumerable<string> GetDirtyProperties()
        {
            return _dirtyProperties.ToList();
        }

        public bool IsDirty(string propertyName)
        {
            return _dirtyProperties.Contains(propertyName);
        }

        public void SetDirty(string propertyName, bool isDirty = true)
        {
            if (isDirty && !IsDirty(propertyName))
            {
                _dirtyProperties.Add(propertyName);
            }
            else if (!isDirty && IsDirty(propertyName))
            {
                _dirtyProperties.Remove(propertyName);
            }
        }

        /// <summary>
        /// Fresh collections replace the old ones, so a set obtained earlier from DirtyProperties
        /// still holds its previous names.
        /// </summary>
        public void ClearDirtyFlags()
        {
            _dirtyProperties = new HashSet<string>();
            _oldValues = new Dictionary<string, object>();
        }

        public bool HasDirtyFlags()
        {
            return _dirtyProperties.Count > 0;
        }

        /// <summary>
        /// Passes each dirty property's stored old value to SetPropertyByPath, skipping properties
        /// with none kept. Clearing afterwards leaves the object with no flags and no old
        /// values.
        /// </summary>
        public void ResetChanges()
        {
            foreach (string propertyName in _dirtyProperties)
            {
                if (_oldValues.ContainsKey(propertyName))
                {
                    this.SetPropertyByPath(propertyName, GetOldValue(propertyName));
                }
                // Removing from _oldValues, not from the set being iterated, keeps the foreach
                // valid.
                _oldValues.Remove(propertyName);
            }
            ClearDirtyFlags();
        }

        public event PropertyChangedEventHandler PropertyChanged;


        protected bool SetPropertyField<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            // Default equality decides whether anything changed: assigning an equal value returns
            // false with no flag and no event.
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                if (!IsDirty(propertyName))
                {
                    _dirtyProperties.Add(propertyName);
                }
                if (TrackPropertyChanged)
                {
                    lock (propertyName)
                    {
                        // Only the first old value is kept: after A to B to C the old value stays
                        // A, so ResetChanges restores A; a property set back to its original value
                        // stays dirty.
                        if (!_oldValues.ContainsKey(propertyName))
                        {
                            _oldValues.Add(propertyName, field);
                        }
                    }

                }

                // The field is assigned before the event, so handlers read the new value.
                field = newValue;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

                return true;
            }

            return false;
        }
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
