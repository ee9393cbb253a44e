using System.Collections.Generic;
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs.Sync
{
    /// <summary>
    /// Article summary.
    /// </summary>
    public class ArticleSummarySyncDto : EntityDto
    {
        /// <summary>
        /// Gets or sets the translations.
        /// </summary>
        public List<ArticleSummaryTextDto> Translations { get; set; }

        /// <summary>
        /// Gets or sets the type of the article.
        /// </summary>
        public ArticleType ArticleType { get; set; }

        /// <summary>
        /// Gets or sets the variation of the article.
        /// </summary>
        public ArticleVariation ArticleVariation { get; set; }

        /// <summary>
        ///  Gets or sets the management type
        /// </summary>
        public ArticleManagementType ManagementType { get; set; }

        /// <summary>
        /// Gets or sets the article instances.
        /// </summary>
        public List<ArticleInstanceSyncDto> ArticleInstances { get; set; }

        /// <summary>
        /// Gets or sets the barcode.
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the article is a room.
        /// </summary>
        public bool IsRoom { get; set; }

        /// <summary>
        /// Gets or sets the info.
        /// </summary>
        public string Info { get; set; }

        /// <summary>
        /// Gets or sets the second info field.
        /// </summary>
        public string Info2 { get; set; }

        /// <summary>
        /// Gets or sets the third info field.
        /// </summary>
        public string Info3 { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        public decimal Height { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public decimal Width { get; set; }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// Gets or sets an additional field.
        /// </summary>
        public string Addition { get; set; }

        /// <summary>
        /// Gets or sets an additional field.
        /// </summary>
        public string Addition2 { get; set; }

        /// <summary>
        /// Gets or sets an additional field.
        /// </summary>
        public string Addition3 { get; set; }

        /// <summary>
        /// Gets or sets the first general price.
        /// </summary>
        public decimal Price1GeneralPrice { get; set; }

        /// <summary>
        /// Gets or sets the second general price.
        /// </summary>
        public decimal Price2GeneralPrice { get; set; }

        /// <summary>
        /// Gets or sets the third general price.
        /// </summary>
        public decimal Price3GeneralPrice { get; set; }

        /// <summary>
        /// Gets or sets the forth general price.
        /// </summary>
        public decimal Price4GeneralPrice { get; set; }

        /// <summary>
        /// Gets or sets to the fifth general price.
        /// </summary>
        public decimal Price5GeneralPrice { get; set; }

        /// <summary>
        /// Gets or sets if the price is gross or net.
        /// </summary>
        public bool IsGrossPrice { get; set; }

        /// <summary>
        /// Gets or sets if the article is archived.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Gets or sets if the article is managed by serials.
        /// </summary>
        public bool UseSerials { get; set; }

        /// <summary>
        /// Marks this article summary as a container.
        /// </summary>
        public bool IsOffsetContainer { get; set; }

        /// <summary>
        /// Gets or sets the short name.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// The hashcode of the article group.
        /// </summary>
        public string ArticleGroupHashcode { get; set; }

        /// <summary>
        /// Gets or sets the article group.
        /// </summary>
        public ArticleGroupDto ArticleGroup { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer name.
        /// </summary>
        public string ManufacturerName { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public int? Unit { get; set; }

        /// <summary>
        /// Gets or sets the container article children.
        /// </summary>
        public List<ContainerArticleChildDto> ContainerArticleChildren { get; set; }

        /// <summary>
        /// Gets or sets the supplies.
        /// </summary>
        public List<SupplyDto> Supplies { get; set; }

        /// <summary>
        /// Gets or sets the special prices.
        /// </summary>
        public List<SpecialPriceDto> SpecialPrices { get; set; }
    }
}
