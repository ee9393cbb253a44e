/*
 * Storable availability group, a BaseArticleGroup kept in the availabilitygroups table. It tags
 * itself with its own history-participator and owner types and sorts by name.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "availabilitygroups", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class AvailabilityGroup : BaseArticleGroup, IComparable
    {
        /// <summary>
        /// Builds a new list from DataCollection.CurrentInstance.AvailabilityGroups on every read.
        /// </summary>
        public static List<BaseArticleGroup> AllGroups
        {
            get
            {
                return DataCollection.CurrentInstance.AvailabilityGroups.ToList<BaseArticleGroup>();
            }
        }

        public AvailabilityGroup()
            : base()
        {
            HistoryParticipatorType = Enum.HistoryParticipatorType.AvailabilityGroup;
            OwnerType = Enum.OwnerType.AvailabilityGroup;
        }
        /// <summary>
        /// Copies ArticleType, Parent, ParentHashcode and Name into an existing group. clonedGroup
        /// must not be null, and its Hashcode is left untouched.
        /// </summary>
        public void Clone(ref AvailabilityGroup clonedGroup)
        {
            clonedGroup.ArticleType = ArticleType;
            clonedGroup.Parent = Parent;
            clonedGroup.ParentHashcode = ParentHashcode;
            clonedGroup.Name = Name;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for any other type. string.Compare places a
        /// null Name before any other name.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            AvailabilityGroup comparable = (AvailabilityGroup)obj;
            return string.Compare(this.Name, comparable.Name);
        }

        public new static string TABLE_NAME = "availabilitygroups";
    }
}
