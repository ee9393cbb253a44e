/*
 * Applies inventory count results to stock. The executer routes each InventoryArticle to
 * TransferArticle, which rejects items without an article and otherwise reconciles a mass
 * article's counted quantity at the counted place or moves an instance article there. Changed
 * entities and ArticleDeliveryStatusHelper ledger entries collect in StorablesToStore; removals
 * from process-bound stock also add Info messages for the user to ExecutionErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Actions
{
	public class TransferInventoryArticlesAction : BasicControllerAction<InventoryArticle>
	{
		public List<IStorableBase> StorablesToStore = new List<IStorableBase>();

		public override void Execute()
		{
			
			ControllerActionExecuter.Execute(this,
				ExecutionBehaviour, ErrorLevel,
				(data) => this.TransferArticle(data));
		}

		public override void Validate()
		{
			
		}

		/// <summary>
		/// A missing article or summary becomes an Error in ExecutionErrors and the item is
		/// skipped, left unmarked as transferred.
		/// </summary>
		void TransferArticle(InventoryArticle inventoryArticle)
		{
			if (inventoryArticle.IsMassArticle)
			{
				if (inventoryArticle.ArticleSummary == null)
				{
					ExecutionErrors.Add(new ControllerActionError(ErrorLevel.Error, LogTarget.Log, inventoryArticle,
						"No article selected"));
					return;
				}
				TransferMassArticle(inventoryArticle);
				return;
			}

			if (inventoryArticle.Article == null)
			{
				ExecutionErrors.Add(new ControllerActionError(ErrorLevel.Error, LogTarget.Log, inventoryArticle,
					"No article selected"));
				return;
			}

			TransferInstanceArticle(inventoryArticle);
		}

		/// <summary>
		/// Compares the counted quantity with the stock at the counted place, summing only entries
		/// not in use. The inventory line is marked and queued before the comparison, so a count
		/// that already matches is still recorded as transferred.
		/// </summary>
		void TransferMassArticle(InventoryArticle inventoryArticle)
		{
			WarehouseStoragePlace targetWarehouseStoragePlace =
				DataCollection.CurrentInstance.WarehouseStoragePlaces[inventoryArticle.WarehouseStoragePlaceHashcode];
			decimal qtyInventory = inventoryArticle.DetectedQuantity;
			// Deferred query: Any and First below re-run it against the current list.
			var targetPlaces =
				inventoryArticle.ArticleSummary.WarehouseStoragePlaces.Where(
					wspa => wspa.WarehouseStoragePlaceHashcode == targetWarehouseStoragePlace?.Hashcode && !wspa.IsInUse);
			decimal qtyCurrent = targetPlaces.Sum(wspa => wspa.Amount);
			inventoryArticle.IsTransferredToWarehouseStoragePlace = true;
			inventoryArticle.HasChanged = true;
			StorablesToStore.Add(inventoryArticle);

			if (qtyCurrent == qtyInventory)
			{
				return;
			}

			// Example: counted 12, current 9: the first matching entry gains 3, or a new entry of
			// 3 is added to the summary, and a ledger entry of -3 is written, the sign the
			// movement helpers use at a receiving place.
			if (qtyInventory > qtyCurrent)
			{
				//AMount is increased, all is goind to target
				if (!targetPlaces.Any())
				{
					inventoryArticle.ArticleSummary.WarehouseStoragePlaces.Add(new WarehouseStoragePlaceArticle()
					{
						IsLoaded = true,
						WarehouseStoragePlace = targetWarehouseStoragePlace,
						WarehouseStoragePlaceHashcode = targetWarehouseStoragePlace?.Hashcode,
						Amount = (qtyInventory - qtyCurrent),
						ArticleSummary = inventoryArticle.ArticleSummary
					});
				}
				else
				{
					var targetPlace = targetPlaces.First();
					targetPlace.Amount = targetPlace.Amount + (qtyInventory - qtyCurrent);
					StorablesToStore.Add(targetPlace);
				}

				CreateTargetWarehouseADSH(inventoryArticle, targetWarehouseStoragePlace, Decimal.MinusOne * (qtyInventory - qtyCurrent));
				inventoryArticle.ArticleSummary.HasChanged = true;
				var sum = inventoryArticle.ArticleSummary.Amount;
				inventoryArticle.ArticleSummary.Amount = sum;
				StorablesToStore.Add(inventoryArticle.ArticleSummary);
				return;
			}

			// The amount to remove is the surplus minus all in-use stock of the summary, at any
			// place. Example: current 10, counted 4, 2 in use gives 4.
			if (qtyInventory < qtyCurrent)
			{
				//take in order but not relatde

				var inUseQty =
					inventoryArticle.ArticleSummary.WarehouseStoragePlaces.Where(wspa => wspa.IsInUse).Sum(wspa => wspa.Amount);
				var qtyToRemove = qtyCurrent - qtyInventory - inUseQty;


				// Process-free entries at the place are drained first, each by at most its own
				// amount, with a positive ledger entry per removal.
				foreach (var fromTarget in inventoryArticle.ArticleSummary.WarehouseStoragePlaces.Where(
					wspa => wspa.WarehouseStoragePlaceHashcode == targetWarehouseStoragePlace.Hashcode && !wspa.IsInUse && string.IsNullOrEmpty(wspa.ProcessHashcode)))
				{
					if (qtyToRemove > Decimal.Zero)
					{
						var removeFrom = Math.Min(qtyToRemove, fromTarget.Amount);

						qtyToRemove = qtyToRemove - removeFrom;
						fromTarget.Amount = fromTarget.Amount - removeFrom;
						fromTarget.HasChanged = true;
						inventoryArticle.ArticleSummary.HasChanged = true;
						var sum = inventoryArticle.ArticleSummary.Amount;
						inventoryArticle.ArticleSummary.Amount = sum;
						StorablesToStore.AddUnique(inventoryArticle.ArticleSummary);

						CreateTargetWarehouseADSH(inventoryArticle, fromTarget.WarehouseStoragePlace, removeFrom);
					}
				}

				if (qtyToRemove > Decimal.Zero)
				{
					foreach (var processTarget in inventoryArticle.ArticleSummary.WarehouseStoragePlaces.Where(
						wspa => wspa.WarehouseStoragePlaceHashcode == targetWarehouseStoragePlace.Hashcode && !wspa.IsInUse && !string.IsNullOrEmpty(wspa.ProcessHashcode)))
					{
						// Loads each entry's Process so the ordering below can read its dates.
						processTarget.Process = DataCollection.CurrentInstance.Processes[processTarget.ProcessHashcode];
					}

					// Newest process first, by delivery date or by date when that is null; each
					// removal here also tells the user which process lost stock.
					var relatedAmountsOrdered =
						inventoryArticle.ArticleSummary.WarehouseStoragePlaces.Where(
							wspa => wspa.WarehouseStoragePlaceHashcode == targetWarehouseStoragePlace.Hashcode && !wspa.IsInUse && !string.IsNullOrEmpty(wspa.ProcessHashcode))
							.OrderByDescending(wspa => wspa.Process.DeliveryDate ?? wspa.Process.Date);



					foreach (var fromTarget in relatedAmountsOrdered)
					{
						if (qtyToRemove > Decimal.Zero)
						{
							var removeFrom = Math.Min(qtyToRemove, fromTarget.Amount);

							qtyToRemove = qtyToRemove - removeFrom;
							fromTarget.Amount = fromTarget.Amount - removeFrom;
							fromTarget.HasChanged = true;
							inventoryArticle.ArticleSummary.HasChanged = true;
							var sum = inventoryArticle.ArticleSummary.Amount;
							inventoryArticle.ArticleSummary.Amount = sum;
							StorablesToStore.AddUnique(inventoryArticle.ArticleSummary);

							CreateTargetWarehouseADSH(inventoryArticle, fromTarget.WarehouseStoragePlace, removeFrom);

							this.ExecutionErrors.Add(new ControllerActionError(ErrorLevel.Info, LogTarget.User, inventoryArticle, string.Format(
								DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
									"InfoMessageProcessRelatedArticleRemoved"), inventoryArticle.ArticleSummary.Name,
								inventoryArticle.ArticleSummary.Barcode, fromTarget.Process.Identifier, fromTarget.Process.EventName)));
						}
					}
				}

				// Whatever still remains is only logged; the reductions already applied stay.
				if (qtyToRemove > Decimal.Zero)
				{
					ExceptionLog.Log($"Inventurumbuchung für Article {inventoryArticle.ArticleSummary.ToString()} fehlgeschlagen. Es muss ein Bestand von {qtyToRemove} abgezogen werden, es ist aber keiner mehr übrig.", null);
				}
			}
		}
		/// <summary>
		/// Writes one ledger entry at the given place: negative when the count raised stock,
		/// positive when it lowered it. The summary comes from the instance if present, else from
		/// the inventory line; the comment is the translated inventory label plus the inventory's
		/// name.
		/// </summary>
		void CreateTargetWarehouseADSH(InventoryArticle inventoryArticle, WarehouseStoragePlace targetWarehouseStoragePlace, decimal amount)
		{
			//Create delivery status helper of negativ target
			StorablesToStore.Add(new ArticleDeliveryStatusHelper()
			{
				Article = inventoryArticle.Article,
				Summary = inventoryArticle.Article?.Summary ?? inventoryArticle.ArticleSummary,
				ArticleInstanceHashcode = inventoryArticle.Article?.Hashcode,
				WarehouseStoragePlace = targetWarehouseStoragePlace,
				WarehouseStoragePlaceHashcode = targetWarehouseStoragePlace != null ? targetWarehouseStoragePlace.Hashcode : null,
				TargetWarehouseStoragePlace = targetWarehouseStoragePlace,
				DeliveredQuantity = amount,
				Comment = $"{DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormInventory")} {inventoryArticle.Inventory.Name}"
			});
		}

		/// <summary>
		/// Acts only when the article's current place hashcode differs from the counted one; then
		/// it marks the inventory line, moves the article and writes +1 at the old place and -1 at
		/// the new, as a regular move does. Matching hashcodes queue nothing.
		/// </summary>
		void TransferInstanceArticle(InventoryArticle inventoryArticle)
		{
			if (inventoryArticle != null && inventoryArticle.Article != null)
			{
				if (inventoryArticle.Article.WarehouseStoragePlace?.Hashcode != inventoryArticle.WarehouseStoragePlaceHashcode)
				{
					WarehouseStoragePlace sourceStoragePlace = inventoryArticle.Article.WarehouseStoragePlace;
					WarehouseStoragePlace targetStoragePlace =
						DataCollection.CurrentInstance.WarehouseStoragePlaces[inventoryArticle.WarehouseStoragePlaceHashcode];

					inventoryArticle.IsTransferredToWarehouseStoragePlace = true;
					inventoryArticle.HasChanged = true;
					StorablesToStore.Add(inventoryArticle);

					if (sourceStoragePlace != targetStoragePlace)
					{
						inventoryArticle.Article.WarehouseStoragePlace = targetStoragePlace;
						inventoryArticle.Article.HasChanged = true;
						StorablesToStore.Add(inventoryArticle.Article);

						//Decrease source
						StorablesToStore.Add(new ArticleDeliveryStatusHelper()
						{
							Article = inventoryArticle.Article,
							Summary = inventoryArticle.Article?.Summary,
							ArticleInstanceHashcode = inventoryArticle.Article?.Hashcode,
							WarehouseStoragePlace = sourceStoragePlace,
							WarehouseStoragePlaceHashcode = sourceStoragePlace != null ? sourceStoragePlace.Hashcode : null,
							
							SourceWarehouseStoragePlace = sourceStoragePlace,
							TargetWarehouseStoragePlace = targetStoragePlace,
							DeliveredQuantity = 1,
							Comment = $"{DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormInventory")} {inventoryArticle.Inventory.Name}"
						});
						//Increase target
						StorablesToStore.Add(new ArticleDeliveryStatusHelper()
						{
							Article = inventoryArticle.Article,
							Summary = inventoryArticle.Article?.Summary,
							ArticleInstanceHashcode = inventoryArticle.Article?.Hashcode,
							WarehouseStoragePlace = targetStoragePlace,
							WarehouseStoragePlaceHashcode = targetStoragePlace != null ? targetStoragePlace.Hashcode : null,
							SourceWarehouseStoragePlace = sourceStoragePlace,
							TargetWarehouseStoragePlace = targetStoragePlace,
							DeliveredQuantity = -1,
							Comment = $"{DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormInventory")} {inventoryArticle.Inventory.Name}"
						});
					}
				}
			}
		}
	}
}
