/*
 * Holds one counted article line in an inventory, linked by InventoryHashcode, with purchase,
 * size, storage place and barcode data. Detection works two ways. A mass article counts as
 * detected once DetectedQuantity equals TargetQuantity. A single article keeps a flag, and the
 * IsDetected setter mirrors that flag into DetectedQuantity as 1 or 0.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class InventoryArticleDto : EntityDto
{
	public string InventoryHashcode { get; set; }
	public string ArticleSummaryHashcode { get; set; }
	public string ArticleHashcode { get; set; }
	public string Name { get; set; }
	public string Manufacturer { get; set; }
	public string Info { get; set; }
	public string ArticleNumber { get; set; }
	public string SerialNumber { get; set; }
	public decimal PurchasePrice { get; set; }
	public DateTime? PurchaseDate { get; set; }
	public decimal Length { get; set; }
	public decimal Width { get; set; }
	public decimal Height { get; set; }
	public decimal Weight { get; set; }
	public string Account { get; set; }
	public string Depreciation { get; set; }
	public decimal TargetResidual { get; set; }
	public decimal Residual { get; set; }

	//für entsprechende Artikel:
	private bool _isDetected;

	public bool IsDetected
	{
		get
		{
			// Mass articles ignore the stored flag. With TargetQuantity 5, a DetectedQuantity of 5
			// gives true and 4 gives false. If both are 0, the result is false because of the > 0
			// check.
			if (IsMassArticle) {
				return TargetQuantity == DetectedQuantity && DetectedQuantity > 0;
			}
			else {
				return _isDetected;
			}
		}
		set
		{
			_isDetected = value;

			//Bei einfachen Einzel-Artikeln können wir IsDetected direkt mit der enthaltenen Anzahl verrechnen:
			if (!IsMassArticle) {
				// Depends on IsMassArticle being set first: setting IsDetected while IsMassArticle
				// is still false overwrites DetectedQuantity with 1 or 0.
				if (_isDetected)
					DetectedQuantity = 1;
				else
					DetectedQuantity = 0;
			}
		}
	}

	public bool IsMassArticle { get; set; }
	private decimal _detectedQuantity;

	public decimal DetectedQuantity {
		get {
			return _detectedQuantity;
		}
		set {
			_detectedQuantity = value;
		}
	}

	public decimal TargetQuantity { get; set; }

	public decimal Amount { get; set; }
	public bool IsAvailable { get; set; }
	public bool IsNew { get; set; }
	public string Warehouse { get; set; }
	public string WarehouseStoragePlace { get; set; }
	public string WarehouseStoragePlaceHashcode { get; set; }
	public string OldWarehouseStoragePlace { get; set; }
	public string OldWarehouseStoragePlaceHashcode { get; set; }
	public bool IsTransferredToWarehouseStoragePlace { get; set; }
	public string Barcode { get; set; }
}
