/*
 * Carries one parent-to-child link between articles, with each side referenced by a summary
 * hashcode and an article hashcode. Alongside the link it holds the child's quantity, display and
 * accounting flags, and optional price overrides.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class ContainerArticleChildDto : EntityDto
{
	public string ParentSummaryHashcode { get; set; }
	public string ParentArticleHashcode { get; set; }

	public string ChildSummaryHashcode { get; set; }
	public string ChildArticleHashcode { get; set; }

	public decimal Quantity { get; set; }
	/// <summary>
	/// UseOwnDimensions, UseOwnWeights and IsCharged start as true, so a newly built link differs
	/// from the default bool unless a sender sets these.
	/// </summary>
	public bool UseOwnDimensions { get; set; } = true;
	public bool UseOwnWeights { get; set; } = true;

	public bool HidePrices { get; set; }
	public bool HideOnPacklist { get; set; }
	public bool IgnoreForDispo { get; set; }
	public bool IgnoreForDelivery { get; set; }

	public bool IsCharged { get; set; } = true;
	public bool IsOptional { get; set; }
	public bool ScanRequired { get; set; }

	public bool AddPriceToBasePosition { get; set; }
	public bool MultiplyPriceByBasePositionAmount { get; set; }

	public bool UseOffset { get; set; }
	public bool AddChildWithoutParent { get; set; }

	public decimal? SinglePriceOverwritten { get; set; }

	public decimal? PurchasePriceOverwritten { get; set; }

	/// <summary>
	/// A new link starts at 999 rather than 0 unless a sender sets an order.
	/// </summary>
	public int DisplayOrder { get; set; } = 999;

	public string Info { get; set; }

	public string AmountFormula { get; set; }

	public decimal SetupTime1 { get; set; }
	public decimal SetupTime2 { get; set; }
	public decimal SetupTimePrice { get; set; }
}
