/*
 * Base for stored model objects. Each storable field is written through SetPropertyField from
 * GenericBase, and HasChanged combines its own flag with any dirty flag held by GenericBase. A new
 * instance gets a random 32-hex-digit GUID hashcode and equal Created and Changed timestamps.
 */
using System;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
	public class StorableBase : GenericBase, IStorableBase
	{
		private string _hashcode;
		private bool _hasChanged;
		private bool _isDeleted;
		private DateTime _created;
		private DateTime _changed;
		private string _createdByHashcode;
		private string _lastModifiedByHashcode;
		#region Storable related properties
		[StorableProperty]
		public virtual string Hashcode
		{
			get
			{
				return _hashcode;
			}
			set
			{
				SetPropertyField(ref _hashcode, value, nameof(Hashcode));
			}
		}
		/// <summary>
		/// IsStored and IsLoaded are plain flags: they are not marked storable and do not pass
		/// through SetPropertyField.
		/// </summary>
		public bool IsStored { get; set; }
		public bool IsLoaded { get; set; }
		public bool HasChanged
		{
			get
			{
				// Reads true while any property is dirty, even after the setter stores false, so
				// clearing it also needs the dirty flags cleared.
				return _hasChanged || this.HasDirtyFlags();
			}
			set
			{
				_hasChanged = value;
			}
		}
		/// Properties, that are referenced by the DataOrder should have SetPropertyField<type> instead of SetPropertyField

		[StorableProperty]
		public bool IsDeleted
		{
			get
			{
				return _isDeleted;
			}
			set
			{
				SetPropertyField(ref _isDeleted, value, nameof(IsDeleted));
			}
		}
		[StorableProperty]
		public DateTime Created
		{
			get
			{
				return _created;
			}
			set
			{
				SetPropertyField(ref _created, value, nameof(Created));
			}
		}
		[StorableProperty]
		public DateTime Changed
		{
			get
			{
				return _changed;
			}
			set
			{
				SetPropertyField(ref _changed, value, nameof(Changed));
			}
		}
		[StorableProperty]
		public string CreatedByHashcode
		{
			get
			{
				return _createdByHashcode;
			}
			set
			{
				SetPropertyField(ref _createdByHashcode, value, nameof(CreatedByHashcode));
			}
		}
		[StorableProperty]
		public string LastModifiedByHashcode
		{
			get
			{
				return _lastModifiedByHashcode;
			}
			set
			{
				SetPropertyField(ref _lastModifiedByHashcode, value, nameof(LastModifiedByHashcode));
			}
		}
		#endregion

		public StorableBase()
		{
			Hashcode = Guid.NewGuid().ToString("N");
			// Both take a single DateTime.Now reading in local time, so a new object has Created
			// equal to Changed.
			Created = Changed = DateTime.Now;
		}
	}
}
