/*
 * Carries an article summary together with its nested data: translations, instances, container
 * children, supplies and special prices. Its group is given both as a hashcode and as a nested
 * ArticleGroupDto.
 */
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Article summary; 007 maps it with the same members and conversions as ArticleSummarySyncDto.
/// </summary>
public class ArticleSummaryDto : EntityDto
{
	public List<ArticleSummaryTextDto> Translations { get; set; }

	/// <summary>
	/// Enum fields left unset read as their zero member, so ArticleType reads as Undefined,
	/// ArticleVariation as Regular and ManagementType as Instance.
	/// </summary>
	public ArticleType ArticleType { get; set; }

	public ArticleVariation ArticleVariation { get; set; }

	public ArticleManagementType ManagementType { get; set; }

	/// <summary>
	/// Each instance points back to this summary through its ArticleSummaryHashcode.
	/// </summary>
	public List<ArticleInstanceDto> ArticleInstances { get; set; }

	public string Barcode { get; set; }

	public string Name { get; set; }

	public bool IsRoom { get; set; }

	public string Info { get; set; }

	public string Info2 { get; set; }

	public string Info3 { get; set; }

	public decimal Height { get; set; }

	public decimal Width { get; set; }

	public decimal Weight { get; set; }

	public string Addition { get; set; }

	public string Addition2 { get; set; }

	public string Addition3 { get; set; }

	public decimal Price1GeneralPrice { get; set; }

	public decimal Price2GeneralPrice { get; set; }

	public decimal Price3GeneralPrice { get; set; }

	public decimal Price4GeneralPrice { get; set; }

	public decimal Price5GeneralPrice { get; set; }

	public bool IsGrossPrice { get; set; }

	public bool IsArchived { get; set; }

	public bool UseSerials { get; set; }

	public bool IsOffsetContainer { get; set; }

	public string ShortName { get; set; }

	/// <summary>
	/// The group arrives twice, as this hashcode and as the nested ArticleGroupDto below, whose own
	/// Parent chain repeats the same two forms.
	/// </summary>
	public string ArticleGroupHashcode { get; set; }

	public ArticleGroupDto ArticleGroup { get; set; }

	public string Manufacturer { get; set; }

	public string ManufacturerName { get; set; }

	/// <summary>
	/// Nullable, so a summary without a unit sends null rather than 0.
	/// </summary>
	public int? Unit { get; set; }

	public List<ContainerArticleChildDto> ContainerArticleChildren { get; set; }

	public List<SupplyDto> Supplies { get; set; }

	public List<SpecialPriceDto> SpecialPrices { get; set; }
}
