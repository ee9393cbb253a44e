/*
 * Default network folder paths for each kind of record, with a switch for creating directories
 * automatically. Each process kind has a path, and all but the project also have a second,
 * relative path. People, the article kinds and transport have a single path each.
 */
namespace IxriNo.DataWarehouse.Models.Storable {
	public interface INetworkPathSettings {
		bool EnableAutomaticDirectoryCreation { get; set; }

		/// <summary>
		/// The process project path is the only process path without a relative counterpart below,
		/// and EnableRelativeToProcessProjectPath sits directly beside it.
		/// </summary>
		string DefaultNetworkPathProcessProject { get; set; }
		bool EnableRelativeToProcessProjectPath { get; set; }
		string DefaultNetworkPathProcessRental { get; set; }
		string DefaultNetworkPathProcessManufacturing { get; set; }
		string DefaultNetworkPathProcessInstallation { get; set; }
		string DefaultNetworkPathProcessSelling { get; set; }
		string DefaultNetworkPathProcessPurchase { get; set; }
		string DefaultNetworkPathProcessCharter { get; set; }
		string DefaultNetworkPathProcessService { get; set; }
		string DefaultNetworkPathProcessCancelledInvoice { get; set; }

		/// <summary>
		/// The relative counterparts follow, one for each process path above except the project.
		/// </summary>
		string DefaultNetworkRelativePathProcessRental { get; set; }
		string DefaultNetworkRelativePathProcessManufacturing { get; set; }
		string DefaultNetworkRelativePathProcessInstallation { get; set; }
		string DefaultNetworkRelativePathProcessSelling { get; set; }
		string DefaultNetworkRelativePathProcessPurchase { get; set; }
		string DefaultNetworkRelativePathProcessCharter { get; set; }
		string DefaultNetworkRelativePathProcessService { get; set; }
		string DefaultNetworkRelativePathProcessCancelledInvoice { get; set; }

		/// <summary>
		/// Paths for customers, suppliers, crew, users, the article kinds and transport follow;
		/// none of them has a relative variant.
		/// </summary>
		string DefaultNetworkPathCustomer { get; set; }
		string DefaultNetworkPathSupplier { get; set; }
		string DefaultNetworkPathCrew { get; set; }
		string DefaultNetworkPathUser { get; set; }
		string DefaultNetworkPathArticleRental { get; set; }
		string DefaultNetworkPathArticleSelling { get; set; }
		string DefaultNetworkPathArticleCrew { get; set; }
		string DefaultNetworkPathArticleTransport { get; set; }
		string DefaultNetworkPathArticleConsumable { get; set; }
		string DefaultNetworkPathArticleInventory { get; set; }
		string DefaultNetworkPathArticleStockless { get; set; }
		string DefaultNetworkPathArticleService { get; set; }
		string DefaultNetworkPathTransport { get; set; }
	}
}
