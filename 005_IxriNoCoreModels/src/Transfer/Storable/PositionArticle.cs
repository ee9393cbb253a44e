/*
 * Models one article line of a position, stored in the same positionarticles table that
 * Position.Articles refers to. Each line holds the article instance, its quantity, a storage place
 * and the owning position's hashcode, with the stored members written through SetPropertyField.
 * GetList turns a sequence of article instances into lines that each start with a quantity of 1.
 */
using IxriNo.Core.Storing.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "positionarticles", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class PositionArticle : TransferStorableBase
    {
        private string _positionHashcode;
        private Transfer.ArticleInstance _article;
        private decimal _quantity;
        private WarehouseStoragePlace _warehouseStoragePlace;

        // Prefixindex on root tables need to be suppressed explicitly
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        /// <summary>
        /// The creator and modifier hashcodes, and the two follow-up connection flags further down,
        /// carry no StorableProperty attribute, unlike the members around them.
        /// </summary>
        public string CreatedByHashcode { get; set; }

        public string LastModifiedByHashcode { get; set; }

        /// <summary>
        /// The parameterless constructor leaves Quantity at 0 and Article null.
        /// </summary>
        public PositionArticle() { }

        public PositionArticle(Transfer.ArticleInstance article)
        {
            // Quantity starts at 1 whenever an article is given, so a line built from one article
            // counts one piece.
            Article = article;
            Quantity = 1;
        }

        [StorableProperty]
        public string PositionHashcode
        {
            get { return _positionHashcode; }
            set { SetPropertyField(ref _positionHashcode, value); }
        }

        [StorableProperty]
        public Transfer.ArticleInstance Article
        {
            get { return _article; }
            set { SetPropertyField(ref _article, value); }
        }

        [StorableProperty]
        public decimal Quantity
        {
            get { return _quantity; }
            set { SetPropertyField(ref _quantity, value); }
        }

        [StorableProperty]
        public WarehouseStoragePlace WarehouseStoragePlace
        {
            get { return _warehouseStoragePlace; }
            set { SetPropertyField(ref _warehouseStoragePlace, value); }
        }

        public bool HasForwardFollowUpConnection { get; set; }
        public bool HasBackwardFollowUpConnection { get; set; }

        public static List<PositionArticle> GetList(IEnumerable<Transfer.ArticleInstance> articles)
        {
            // Builds one line per input article, in input order, so three articles give three
            // lines each with Quantity 1. An empty input gives an empty list, and a null input
            // makes Select throw ArgumentNullException.
            return articles.Select(a => new PositionArticle(a)).ToList();
        }
    }
}
