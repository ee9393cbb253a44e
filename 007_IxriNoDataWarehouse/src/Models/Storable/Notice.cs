/*
 * Maps a notice record onto the "notices" table, with one backing field per stored property and
 * every setter going through SetPropertyField along with its property name. The base Created,
 * Changed and IsDeleted members are re-exposed under "new" so their attributes can bind them to
 * the DateCreated, DateChanged and Deleted columns. Clone copies content onto an instance the
 * caller supplies, and LoadNoticesForOwner fetches the notices of one owner through the shared
 * DataCollection.CurrentInstance controller.
 */
using System;
using System.Collections.Generic;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Models;
using System.Linq.Expressions;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "notices", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Notice : StorableBase
    {
        private string _ownerHashcode;
        private OwnerType _ownerType;
        private string _subject;
        private NoticeCategory _noticeCategory;
        private string _text;
        private DateTime? _date;

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        [StorableProperty]
        public string OwnerHashcode
        {
            get => _ownerHashcode;
            set => SetPropertyField(ref _ownerHashcode, value, nameof(OwnerHashcode));
        }
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get => _ownerType;
            set => SetPropertyField(ref _ownerType, value, nameof(OwnerType));
        }
        [StorableProperty]
        public string Subject
        {
            get => _subject;
            set => SetPropertyField(ref _subject, value, nameof(Subject));
        }
        [StorableProperty]
        public NoticeCategory NoticeCategory
        {
            get => _noticeCategory;
            set => SetPropertyField(ref _noticeCategory, value, nameof(NoticeCategory));
        }
        [StorableProperty]
        public string Text
        {
            get => _text;
            set => SetPropertyField(ref _text, value, nameof(Text));
        }

        [StorableProperty]
        public DateTime? Date
        {
            get => _date;
            set => SetPropertyField(ref _date, value, nameof(Date));
        }

        /// <summary>
        /// Overwrites the content fields of clonedNotice, which must be non-null, with this
        /// notice's values. The target's identity and its Created, Changed and IsDeleted values are
        /// left as they are. LastModifiedByHashcode is taken from the current user rather than from
        /// this notice, so the copy records who made it. With keepOwner false, the target keeps
        /// whatever OwnerType and OwnerHashcode it already had.
        /// </summary>
        public void Clone(ref Notice clonedNotice, bool keepOwner = true)
        {
            clonedNotice.Subject = Subject;
            clonedNotice.NoticeCategory = this.NoticeCategory;
            clonedNotice.Text = Text;
            clonedNotice.Date = Date;
            clonedNotice.CreatedBy = CreatedBy;
            clonedNotice.CreatedByHashcode = CreatedByHashcode;
            clonedNotice.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
            if (keepOwner)
            {
                clonedNotice.OwnerType =
                    OwnerType;
                clonedNotice.OwnerHashcode = OwnerHashcode;
            }
        }

        public string Identification => "Notice";

        public static List<Notice> LoadNoticesForOwner(Configuration configuration, Database client, string ownerHashcode)
        {
            // A null or empty owner hashcode returns a new empty list without querying the
            // controller.
            if (string.IsNullOrEmpty(ownerHashcode))
            {
                return new List<Notice>();
            }

            // The predicate keeps only notices whose OwnerHashcode equals the given value.
            return DataCollection.CurrentInstance.GenericStorableController.LoadAll<Notice>(LoadingOptions.Default, n => n.OwnerHashcode == ownerHashcode, null, true);
        }

        /// <summary>
        /// This property has no StorableProperty attribute, unlike the stored properties above.
        /// Clone copies the reference, so both notices share the same PersonUser.
        /// </summary>
        public PersonUser CreatedBy { get; set; }
        public override string ToString()
        {
            // Returns null when Subject is unset.
            return Subject;
        }
    }
}
