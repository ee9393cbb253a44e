/*
 * Holds a row of the images table: owner link, descriptive texts, file name and size, raw bytes, a
 * separate preview byte array and a format string. Each property writes through SetPropertyField.
 * Created and Changed are remapped to the DateCreated and DateChanged columns. Unlike Document,
 * File can return null and OwnerType is a plain int.
 */
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [NJsonSchema.Annotations.JsonSchemaFlattenAttribute]
    [StorableClass(TableName = "images", DeletedFlag = "")]
	public class Image : TransferStorableBase
	{
		private string _ownerHashcode;
		private string _description;
		private string _caption;
		private string _title;
		private string _filename;
		private long _filesize;
		private byte[] _file;
		private byte[] _imagePreview;
		private int _ownerType;
		private string _format;

		[StorableProperty]
		public string OwnerHashcode
		{
			get => _ownerHashcode;

			set => SetPropertyField(ref _ownerHashcode, value);
		}
				
		[StorableProperty]
		public string Description
		{
			get => _description;

			set => SetPropertyField(ref _description, value);
		}
				
		[StorableProperty]
		public string Caption
		{
			get => _caption;

			set => SetPropertyField(ref _caption, value);
		}
				
		[StorableProperty]
		public string Title
		{
			get => _title;

			set => SetPropertyField(ref _title, value);
		}
				
		[StorableProperty]
		public string Filename
		{
			get => _filename;

			set => SetPropertyField(ref _filename, value);
		}
				
		[StorableProperty]
		public long Filesize
		{
			get => _filesize;

			set => SetPropertyField(ref _filesize, value);
		}
				
		/// <summary>
		/// No null substitution: File returns whatever was stored, including null. Filesize is kept
		/// separately and is not derived from it.
		/// </summary>
		[StorableProperty]
		public byte[] File
		{
			get => _file;

			set => SetPropertyField(ref _file, value);
		}
				
		[StorableProperty]
		public byte[] ImagePreview
		{
			get => _imagePreview;

			set => SetPropertyField(ref _imagePreview, value);
		}

		/// <summary>
		/// Stored as a raw int; no enum type is applied here.
		/// </summary>
		[StorableProperty]
		public int OwnerType
		{
			get => _ownerType;

			set => SetPropertyField(ref _ownerType, value);
		}

		[StorableProperty]
		public string Format
		{
			get => _format;

			set => SetPropertyField(ref _format, value);
		}

		[StorableProperty(ColumnOverrideName = "DateCreated")]
		public new DateTime Created { get => base.Created; set => base.Created = value; }

		[StorableProperty(ColumnOverrideName = "DateChanged")]
		public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

		/// <summary>
		/// Redeclared without StorableProperty, so it has no column mapping, and the class
		/// attribute sets an empty DeletedFlag.
		/// </summary>
		public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
	}
}
