/*
 * Moves warehouse articles between storage places and records what changed. TransferArticlesAction
 * hands each ArticleTransferItem to ControllerActionExecuter, which calls back into
 * TransferArticle; that picks one ArticleTransferController routine by the summary's management
 * type: instance articles, serial-tracked mass articles or plain mass articles. Serial transfers
 * reuse the mass routine one unit per serial. Every routine appends changed entities and new
 * ArticleDeliveryStatusHelper ledger entries to one shared list, StorablesToStore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller.Actions
{
	public class TransferArticlesAction : BasicControllerAction<ArticleTransferItem>
	{
		/// <summary>
		/// Shared by every item this instance processes; nothing here clears it, so a second
		/// Execute appends to what the first left.
		/// </summary>
		public List<IStorableBase> StorablesToStore = new List<IStorableBase>();

		public TransferArticlesAction()
		{
			ExecutionBehaviour = ExecutionBehaviour.SkipAllOnError;
		}


		public override void Execute()
		{

			ControllerActionExecuter.Execute(this,
				ExecutionBehaviour, ErrorLevel,
				(data) => this.TransferArticle(data));
		}

		public override void Validate()
		{
			// The per-item action is a no-op, so validation moves no stock; it always passes
			// ExecuteAll, whatever ExecutionBehaviour holds.
			ControllerActionExecuter.Execute(this,
				ExecutionBehaviour.ExecuteAll, ErrorLevel,
				(data) => { });
		}

		void TransferArticle(ArticleTransferItem item)
		{
			var summary = GetArticleSummary(item);
			var qty = GetQuantity(item, summary);
			var targetStoragePlace = item.TargetStoragePlace;

			// The three conditions exclude each other, so at most one routine runs; any other
			// management type transfers nothing, and a null summary throws at the first
			// comparison.
			if (summary.ManagementType == ArticleManagementType.Instance)
			{
				ArticleTransferController.TransferInstanceArticle(item, StorablesToStore);
			}

			if (summary.ManagementType == ArticleManagementType.MassArticle && summary.UseSerials)
			{
				ArticleTransferController.TransferSerialArticle(item, StorablesToStore);
			}

			if (summary.ManagementType == ArticleManagementType.MassArticle && !summary.UseSerials)
			{
				ArticleTransferController.TransferMassArticle(item, StorablesToStore);
			}
		}

		/// <summary>
		/// An explicit SelectedQuantity wins; otherwise it is the count of selected serials for
		/// serial mass articles or of selected instances for instance articles. Example: no
		/// quantity and three serials gives 3. Plain mass articles without a quantity stay null.
		/// </summary>
		static decimal? GetQuantity(ArticleTransferItem item, ArticleSummary summary)
		{
			decimal? qty = item.SelectedQuantity;
			if (qty == null)
			{
				if (summary.ManagementType == ArticleManagementType.MassArticle && summary.UseSerials && item.SelectedSerials != null)
				{
					qty = item.SelectedSerials.Count;
				}
				if (summary.ManagementType == ArticleManagementType.Instance && item.SelectedArticles != null)
				{
					qty = item.SelectedArticles.Count;
				}
			}

			return qty;
		}

		/// <summary>
		/// Falls back to the first selected serial's summary when none is selected; returns null if
		/// neither exists.
		/// </summary>
		static ArticleSummary GetArticleSummary(ArticleTransferItem item)
		{
			ArticleSummary summary = item.SelectedSummary;

			if (summary == null && item.SelectedSerials != null && item.SelectedSerials.Count > 0)
			{
				summary = item.SelectedSerials.First().Summary;
			}

			return summary;
		}
	}



	public static class ArticleTransferController
	{
		/// <summary>
		/// Per serial: repoint it to the target, queue it, optionally write a transferred status,
		/// then build a one-unit mass item whose source is the summary's place entry matching the
		/// serial's old place and process. SelectedSummary must be set, as it is dereferenced for
		/// every serial.
		/// </summary>
		public static void TransferSerialArticle(ArticleTransferItem item, List<IStorableBase> storablesToStore)
		{
			int q = 1;

			foreach (var serial in item.SelectedSerials)
			{
				var sourceWarehouseStoragePlace = serial.WarehouseStoragePlace;

				serial.WarehouseStoragePlace = item.TargetStoragePlace;
				serial.WarehouseStoragePlaceHashcode = item.TargetStoragePlace?.Hashcode;
				serial.HasChanged = true;
				storablesToStore.AddUnique(serial);
				item.SelectedSummary.HasChanged = true;

				if (item.CreateStockMovement)
				{
					CreateSerialStockMovement(serial, sourceWarehouseStoragePlace, item.TargetStoragePlace, storablesToStore);
				}

				var mitem = new ArticleTransferItem();
				mitem.SelectedSummary = item.SelectedSummary;
				mitem.SelectedQuantity = q;
				mitem.TargetStoragePlace = item.TargetStoragePlace;

				// A serial with no previous place gets no source entry, so the mass step only adds
				// the unit at the target. Processes match when both hashcodes are null or empty,
				// or equal.
				if (sourceWarehouseStoragePlace != null)
				{
					mitem.SelectedWarehouseStoragePlaceArticle = mitem.SelectedSummary.WarehouseStoragePlaces.FirstOrDefault(
						wspa =>
							((string.IsNullOrEmpty(wspa.ProcessHashcode) && string.IsNullOrEmpty(serial.Process?.Hashcode)) || wspa.ProcessHashcode == serial.Process?.Hashcode)                
							&& wspa.WarehouseStoragePlaceHashcode == sourceWarehouseStoragePlace.Hashcode);
				}

				TransferMassArticle(mitem, storablesToStore);
			}
		}

		/// <summary>
		/// Subtracts SelectedQuantity from the selected source entry and adds it to the target
		/// entry for the same process, creating that entry when absent. Example: source 10,
		/// quantity 3 leaves 7 and adds 3 at the target. SelectedQuantity must be set: casting a
		/// null decimal? throws InvalidOperationException.
		/// </summary>
		public static void TransferMassArticle(ArticleTransferItem item, List<IStorableBase> storablesToStore) 
		{
			if (item.SelectedWarehouseStoragePlaceArticle != null)
			{
				item.SelectedWarehouseStoragePlaceArticle.Amount -= (decimal)item.SelectedQuantity;
				item.SelectedWarehouseStoragePlaceArticle.HasChanged = true;
			}

			item.SelectedSummary.HasChanged = true;

			storablesToStore.AddUnique(item.SelectedSummary);


			// The target entry must share the place hashcode and the source entry's process
			// hashcode, null and empty counting as equal, so process-bound stock stays with its
			// process.
			WarehouseStoragePlaceArticle targetPlace = item.SelectedSummary.WarehouseStoragePlaces.FirstOrDefault(wspa =>
				wspa.WarehouseStoragePlaceHashcode == item.TargetStoragePlace?.Hashcode &&
				((string.IsNullOrEmpty(wspa.ProcessHashcode) && string.IsNullOrEmpty(item.SelectedWarehouseStoragePlaceArticle?.ProcessHashcode)) 
				|| wspa.ProcessHashcode == item.SelectedWarehouseStoragePlaceArticle?.ProcessHashcode));

			if (targetPlace == null)
			{
				targetPlace = new WarehouseStoragePlaceArticle();
				targetPlace.ProcessHashcode = item.SelectedWarehouseStoragePlaceArticle?.ProcessHashcode;
				targetPlace.WarehouseStoragePlace = item.TargetStoragePlace;
				targetPlace.WarehouseStoragePlaceHashcode = item.TargetStoragePlace?.Hashcode;
				targetPlace.ArticleSummary = item.SelectedSummary;

				item.SelectedSummary.WarehouseStoragePlaces.Add(targetPlace);
			}

			targetPlace.HasChanged = true;
			targetPlace.Amount += (decimal)item.SelectedQuantity;

			// Writes a movement pair on every call, whatever CreateStockMovement holds; the source
			// is null when no entry was selected.
			CreateStockMovement(item.SelectedSummary, (decimal) item.SelectedQuantity,
				item.SelectedWarehouseStoragePlaceArticle?.WarehouseStoragePlace,
				item.TargetStoragePlace,
				item.Comment,
				storablesToStore);
		}

		/// <summary>
		/// Stored instances move only when a target is given whose hashcode differs from the
		/// current place's, and then get a movement pair. Unstored instances are assigned to the
		/// target even if it is null and get one register entry.
		/// </summary>
		public static void TransferInstanceArticle(ArticleTransferItem item, List<IStorableBase> storablesToStore)
		{
			foreach (var article in item.SelectedArticles)
			{
				if (article.IsStored)
				{
					if(item.TargetStoragePlace != null ) 
					{
						if(article.WarehouseStoragePlace?.Hashcode != item.TargetStoragePlace.Hashcode) 
						{
							var sourceStoragePlace = article.WarehouseStoragePlace;
							if (sourceStoragePlace != item.TargetStoragePlace)
							{
								article.WarehouseStoragePlace = item.TargetStoragePlace;
								article.HasChanged = true;

								storablesToStore.Add(article);

								if (item.CreateStockMovement)
								{
									CreateStockMovement(article, 1, sourceStoragePlace, item.TargetStoragePlace, item.Comment, storablesToStore);
								}
							}
						}
					}
				}
				else
				{
					article.WarehouseStoragePlace = item.TargetStoragePlace;
					article.HasChanged = true;

					storablesToStore.Add(article);


					if (item.CreateStockMovement)
					{
						CreateStockRegister(article, 1, item.TargetStoragePlace, item.Comment,  storablesToStore);
					}
				}
			}
		}

		/// <summary>
		/// Adds a Transferred status helper both to the storables and to the current
		/// DataCollection's SerialDeliveryStatusHelpers.
		/// </summary>
		public static void CreateSerialStockMovement(Serial serial, WarehouseStoragePlace sourceWarehouseStoragePlace, WarehouseStoragePlace targetWarehouseStoragePlace, List<IStorableBase> storablesToStore)
		{
			SerialDeliveryStatusHelper ssh = new SerialDeliveryStatusHelper()
			{
				Serial = serial,
				ArticleHashcode = serial?.Summary?.Hashcode,
				SourceWarehouseStoragePlace = sourceWarehouseStoragePlace,
				TargetWarehouseStoragePlace = targetWarehouseStoragePlace,
				Status = SerialDeliveryStatusHelper.ActionType.Transferred
			};

			storablesToStore.Add(ssh);
			DataCollection.CurrentInstance.SerialDeliveryStatusHelpers.Add(ssh);
			storablesToStore.AddUnique(serial);
		}

		/// <summary>
		/// Calls the instance overload with no instance, then attaches the summary to the entries
		/// it appended. Example: with 5 storables before, the overload adds 2 and Skip(5) visits
		/// exactly those. The loop casts each appended item, so it relies on the overload adding
		/// only ArticleDeliveryStatusHelper objects.
		/// </summary>
		public static void CreateStockMovement(ArticleSummary summary, decimal quantity,
			WarehouseStoragePlace sourceWarehouseStoragePlace, WarehouseStoragePlace targetWarehouseStoragePlace,
			String comment,
			List<IStorableBase> storablesToStore)
		{
			// The same source/target pair as for an instance, carried by the summary.
			int count = storablesToStore.Count;
			CreateStockMovement((ArticleInstance)null, quantity, sourceWarehouseStoragePlace, targetWarehouseStoragePlace, comment, storablesToStore);
			foreach (ArticleDeliveryStatusHelper adsh in storablesToStore.Skip(count))
			{
				adsh.Summary = summary;
			}
		}

		/// <summary>
		/// One entry at the source with the positive quantity and one at the target with the
		/// negated quantity: moving 3 gives +3 and -3, both carrying source, target and comment.
		/// </summary>
		public static void CreateStockMovement(ArticleInstance article, decimal quantity, 
			WarehouseStoragePlace sourceWarehouseStoragePlace, WarehouseStoragePlace targetWarehouseStoragePlace,
			String comment,
			List<IStorableBase> storablesToStore)
		{
			storablesToStore.Add(new ArticleDeliveryStatusHelper()
			{
				Article = article,
				WarehouseStoragePlace = sourceWarehouseStoragePlace,
				WarehouseStoragePlaceHashcode = sourceWarehouseStoragePlace != null ? sourceWarehouseStoragePlace.Hashcode : null,
				SourceWarehouseStoragePlace = sourceWarehouseStoragePlace,
				TargetWarehouseStoragePlace = targetWarehouseStoragePlace,
				DeliveredQuantity = quantity,
				Comment = comment
			});

			ArticleDeliveryStatusHelper adsh = new ArticleDeliveryStatusHelper()
			{
				Article = article,
				WarehouseStoragePlace = targetWarehouseStoragePlace,
				WarehouseStoragePlaceHashcode = targetWarehouseStoragePlace != null ? targetWarehouseStoragePlace.Hashcode : null,
				SourceWarehouseStoragePlace = sourceWarehouseStoragePlace,
				TargetWarehouseStoragePlace = targetWarehouseStoragePlace,
				DeliveredQuantity = quantity * -1,
				Comment = comment
			};

			// Puts the target entry one second after the Date it was created with, so when both
			// entries start equal it comes later.
			adsh.Date = adsh.Date.AddSeconds(1);


			storablesToStore.Add(adsh); ;
		}
		/// <summary>
		/// One entry at the target with the positive quantity and no source place.
		/// </summary>
		public static void CreateStockRegister(ArticleInstance article, decimal quantity, WarehouseStoragePlace targetWarehouseStoragePlace, String comment,
			List<IStorableBase> storablesToStore)
		{
			storablesToStore.Add(new ArticleDeliveryStatusHelper()
			{
				Article = article,
				WarehouseStoragePlace = targetWarehouseStoragePlace,
				WarehouseStoragePlaceHashcode = targetWarehouseStoragePlace != null ? targetWarehouseStoragePlace.Hashcode : null,
				TargetWarehouseStoragePlace = targetWarehouseStoragePlace,
				DeliveredQuantity = quantity,
				Comment = comment
			});
		}
	}


	public class ArticleSelectionItem
	{
		public ArticleSummary SelectedSummary;
		public List<ArticleInstance> SelectedArticles;
		public List<Serial> SelectedSerials;
		public WarehouseStoragePlaceArticle SelectedWarehouseStoragePlaceArticle;
		public decimal? SelectedQuantity;

		/// <summary>
		/// Empty rather than null; passed into the ledger entries of mass and instance transfers.
		/// </summary>
		public String Comment = string.Empty;
		
	}


	public class ArticleTransferItem : ArticleSelectionItem
	{
		public WarehouseStoragePlace TargetStoragePlace;

		/// <summary>
		/// Gates the status records of serial and instance transfers only.
		/// </summary>
		public bool CreateStockMovement = true;
	}
}
