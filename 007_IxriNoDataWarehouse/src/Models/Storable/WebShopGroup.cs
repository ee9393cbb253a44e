/*
 * The web shop's article group, stored in "webshopgroups". The class attribute maps the created,
 * changed and deleted flags to the same columns that BaseArticleGroup names. The constructor tags
 * each instance with the web shop group history participator and owner types. A static AllGroups
 * reads every group from the current DataCollection, hiding the base instance field. Sorting
 * through IComparable compares names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(
    TableName = "webshopgroups",
    CreatedDateFlag = "DateCreated",
    ChangedDateFlag = "DateChanged",
    DeletedFlag = "Deleted")]
    public class WebShopGroup : BaseArticleGroup, IComparable
    {
        #region Table definitions

        /// <summary>
        /// Gives the base's unassigned static TABLE_NAME a value for this type. The value matches
        /// the StorableClass TableName.
        /// </summary>
        public new static string TABLE_NAME = "webshopgroups";

        #endregion Table definitions


       
        public static List<BaseArticleGroup> AllGroups
        {
            get
            {
                return DataCollection.CurrentInstance.WebShopGroups.ToList<BaseArticleGroup>();
            }
        }

        /// <summary>
        /// WebShopId and WebShopParentId are not storable and use different widths: ulong and uint.
        /// </summary>
        public ulong? WebShopId { get; set; }

        public uint? WebShopParentId {get;set;}
        


        #region Controller

        /// <summary>
        /// The Parent setter already derives ParentHashcode from the parent object, but it is then
        /// overwritten with this group's own ParentHashcode. This keeps the link even when Parent
        /// is null but the hashcode is set.
        /// </summary>
        public void Clone(ref WebShopGroup clonedGroup)
        {
            clonedGroup.ArticleType = ArticleType;
            clonedGroup.Parent = Parent;
            clonedGroup.ParentHashcode = ParentHashcode;
            clonedGroup.Name = Name;
        }
        #endregion Controller

        #region Default
        public WebShopGroup() : base()
        {
            HistoryParticipatorType = HistoryParticipatorType.WebShopGroup;

            OwnerType = OwnerType.WebShopGroup;
        }
       

        #endregion Default

        /// <summary>
        /// Casts directly, so a non-WebShopGroup argument throws and a null argument fails on
        /// a.Name. string.Compare is culture-aware and sorts a null Name before any string.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            WebShopGroup a = (WebShopGroup)obj;
            return string.Compare(
                Name,
                a.Name);
        }
    }
}
