/*
 * Reserves a quantity of one article summary for a process project. The concrete article instances
 * are linked through a cross table. Clone copies the reservation onto another instance, and the
 * constructor ensures the article list exists before Clone or callers add to it.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "reservedArticlesummaries")]
    public class ReservedArticle : StorableBase
    {
        #region Properties

        private ProcessProject _processProject;
        [StorableProperty]
        public ProcessProject ProcessProject
	    {
	        get { return _processProject; }
	        set { SetPropertyField(ref _processProject, value); }
	    }

        private ArticleSummary _articleSummary;
        [StorableProperty]
        public ArticleSummary ArticleSummary
	    {
	        get { return _articleSummary; }
	        set { SetPropertyField(ref _articleSummary, value); }
	    }


        /// <summary>
        /// Stored as a decimal separate from Articles. Nothing here keeps it equal to the number of
        /// linked instances.
        /// </summary>
        private decimal _quantity;
        [StorableProperty]
        public decimal Quantity
	    {
	        get { return _quantity; }
	        set { SetPropertyField(ref _quantity, value); }
	    }
        
        private List<ArticleInstance> _articles;
        /// <summary>
        /// Links existing ArticleInstance rows through the "reservedarticles" table instead of
        /// storing copies of them.
        /// </summary>
        [StorableProperty(TableName = "reservedarticles", Type = StorableProperty.StorableType.Link, CollectionType=StorableProperty.CollectionDataType.CrossTable)]
        public List<ArticleInstance> Articles
	    {
	        get { return _articles; }
	        set { SetPropertyField(ref _articles, value); }
	    }
        #endregion

        #region Methods

        /// <summary>
        /// ProcessProject and ArticleSummary are shared by reference. Articles are appended to the
        /// target's existing list, so a target that already holds 2 and receives 3 ends with 5. The
        /// target's list must be non-null, which the constructor provides.
        /// </summary>
        public void Clone(ref ReservedArticle clonedReservedArticle)
        {
            clonedReservedArticle.ProcessProject = this.ProcessProject;
            clonedReservedArticle.ArticleSummary = this.ArticleSummary;
            clonedReservedArticle.Quantity = this.Quantity;
            clonedReservedArticle.Articles.AddRange(this.Articles);
        }

        public ReservedArticle()
        {
            // Created here so that Clone and callers can call AddRange or Add straight away.
            Articles = new List<ArticleInstance>();
        }
        #endregion
    }
}
