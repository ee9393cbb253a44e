/*
 * Base for storable transfer objects that tracks its own changes. Every tracked setter goes
 * through SetPropertyField. On a real change, that method records the property name in
 * DirtyProperties and, while TrackPropertyChanged is true, keeps the first pre-change value for
 * GetOldValue. It then stores the value and raises PropertyChanged, whose handler sets HasChanged.
 * A new object gets a fresh Hashcode and Created/Changed timestamps, and those three names are
 * already in DirtyProperties.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using NJsonSchema.Annotations;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [JsonSchemaFlatten]
    public abstract class TransferStorableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Names of the properties that have changed; nothing in this class removes entries.
        /// </summary>
        private readonly HashSet<string> _dirtyProperties = new HashSet<string>();
        /// <summary>
        /// Holds only the value seen before a property's first tracked change, keyed by property
        /// name.
        /// </summary>
        private Dictionary<string, object> _oldValues = new Dictionary<string, object>();
        private string _hashcode;
        private bool _isDeleted;
        private DateTime _created;
        private DateTime _changed;
        private string _createdByHashcode;
        private string _lastModifiedByHashcode;

        [StorableProperty]
        public virtual string Hashcode
        {
            get => _hashcode;
            set => SetPropertyField(ref _hashcode, value, nameof(Hashcode));
        }

        [StorableProperty]
        public bool IsDeleted
        {
            get => _isDeleted;
            set => SetPropertyField(ref _isDeleted, value, nameof(IsDeleted));
        }

        [StorableProperty]
        public DateTime Created
        {
            get => _created;
            set => SetPropertyField(ref _created, value, nameof(Created));
        }

        [StorableProperty]
        public DateTime Changed
        {
            get => _changed;
            set => SetPropertyField(ref _changed, value, nameof(Changed));
        }

        [StorableProperty]
        public string CreatedByHashcode
        {
            get => _createdByHashcode;
            set => SetPropertyField(ref _createdByHashcode, value, nameof(CreatedByHashcode));
        }

        [StorableProperty]
        public string LastModifiedByHashcode
        {
            get => _lastModifiedByHashcode;
            set => SetPropertyField(ref _lastModifiedByHashcode, value, nameof(LastModifiedByHashcode));
        }
        public TransferStorableBase()
        {
            // The "N" format gives 32 hex digits with no hyphens; this and the next two
            // assignments run before the handler is attached.
            Hashcode = Guid.NewGuid().ToString("N");
            Created = DateTime.Now;
            Changed = DateTime.Now;
            // Because it is attached after the initial assignments, a new object starts with
            // HasChanged false while DirtyProperties holds Hashcode, Created and Changed.
            PropertyChanged += StorableBase_PropertyChanged;
        }

        private void StorableBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HasChanged = true;
        }

        [JsonIgnore][JsonSchemaIgnore]
        public bool IsStored { get; set; }
        [JsonIgnore][JsonSchemaIgnore]
        public bool IsLoaded { get; set; }
        [JsonIgnore][JsonSchemaIgnore]
        public bool HasChanged { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        [JsonIgnore][JsonSchemaIgnore]
        public HashSet<string> DirtyProperties => _dirtyProperties;
        [JsonIgnore][JsonSchemaIgnore]
        public bool TrackPropertyChanged { get; set; }

        /// <summary>
        /// Returns null both when no old value was recorded and when the recorded old value was
        /// itself null.
        /// </summary>
        public object GetOldValue(string propertyName)
        {
            if (_oldValues.ContainsKey(propertyName))
            {
                return _oldValues[propertyName];
            }

            return null;

        }
        /// <summary>
        /// Equal values, by the default comparer for T, are a no-op: setting IsDeleted to false
        /// when it is already false marks nothing dirty and raises no event.
        /// </summary>
        protected void SetPropertyField<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                _dirtyProperties.Add(propertyName);
                if (TrackPropertyChanged)
                {
                    lock (propertyName)
                    {
                        // Only the first old value is kept, so changing A to B and then to C still
                        // reports A.
                        if (!_oldValues.ContainsKey(propertyName))
                        {
                            _oldValues.Add(propertyName, field);
                        }
                    }
                }
                field = newValue;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the event without touching any field; through the constructor's handler this
        /// still sets HasChanged.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
