/*
 * Abstract base for article groups arranged in a tree. Each group points to its parent through a
 * stored ParentHashcode, keeps child groups in SubGroups and carries a stored ArticleType.
 * Created, Changed and IsDeleted are redeclared with new only to attach column names (DateCreated,
 * DateChanged, Deleted). Their values stay in the base class.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public abstract class BaseArticleGroup : StorableBaseNamed
    {
        #region Table definitions
        /// <summary>
        /// Hides the base static and is never assigned here. WebShopGroup declares its own
        /// TABLE_NAME with a value.
        /// </summary>
        public static new string TABLE_NAME;

        #endregion Table definitions

        #region Properties

        private string _parentHashcode;
        [StorableProperty]
        public string ParentHashcode
        { get => _parentHashcode; set => SetPropertyField(ref _parentHashcode, value); }

        private Enum.ArticleType _articleType = ArticleType.Undefined;
        [StorableProperty(ColumnOverrideName = "ArticleType")]
        public ArticleType ArticleType
        { get => _articleType; set => SetPropertyField(ref _articleType, value); }

        /// <summary>
        /// Unlike its neighbours, this property has no StorableProperty attribute.
        /// </summary>
        public int SortNumber { get; set; }

        private BaseArticleGroup _parent;
        
        public BaseArticleGroup Parent
        {
            get => _parent;
            set
            {
                _parent = value;
                // A parent whose Hashcode is null or empty gives ParentHashcode null, not an empty
                // string. Assigning a parent object always overwrites any ParentHashcode set
                // earlier.
                if (_parent != null && !String.IsNullOrEmpty(_parent.Hashcode))
                    ParentHashcode = _parent.Hashcode;
                else
                    ParentHashcode = null;
            }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        

        public List<BaseArticleGroup> SubGroups { get; set; } = new List<BaseArticleGroup>();

        /// <summary>
        /// WebShopGroup declares a static AllGroups property that hides this instance field.
        /// </summary>
        public List<BaseArticleGroup> AllGroups;

        /// <summary>
        /// HistoryParticipatorType and OwnerType are plain fields set by derived constructors, as
        /// WebShopGroup does.
        /// </summary>
        public HistoryParticipatorType HistoryParticipatorType;

        public OwnerType OwnerType;
        #endregion Properties
    }
}
