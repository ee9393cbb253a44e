/*
 * Stores a text note for an owner in the notices table, grouped by a NoticeCategory object. Unlike
 * Document and Image, it maps all three base fields to columns: Created to DateCreated, Changed to
 * DateChanged and IsDeleted to Deleted, matching the flags in its class attribute.
 */
using IxriNo.Core.Models.Transfer.Storable;
using IxriNo.Core.Storing.Attributes;
using System;


namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "notices", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class Notice : TransferStorableBase
	{
        private NoticeCategory _noticeCategory;							
		private string _text;							
		private string _ownerHashcode;

		[StorableProperty]
		public NoticeCategory NoticeCategory
		{
			get => _noticeCategory;

			set => SetPropertyField(ref _noticeCategory, value);
		}

		[StorableProperty]
		public string Text
		{
			get => _text;

			set => SetPropertyField(ref _text, value);
		}
				
		[StorableProperty]
		public string OwnerHashcode
		{
			get => _ownerHashcode;

			set => SetPropertyField(ref _ownerHashcode, value);
		}

		[StorableProperty(ColumnOverrideName = "DateCreated")]
		public new DateTime Created { get => base.Created; set => base.Created = value; }

		[StorableProperty(ColumnOverrideName = "DateChanged")]
		public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

		/// <summary>
		/// Mapped to the Deleted column, which is the DeletedFlag named in the class attribute.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "Deleted")]
		public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
	}
}
