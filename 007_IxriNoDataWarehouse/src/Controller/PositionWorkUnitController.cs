/*
 * Static helpers for position work units. One measures how much stock lies in the storage places
 * of the site order target warehouses, one saves a work unit with its installation property
 * values, and one counts how many of a position's articles or serials are fully installed. Stock
 * and stored lists come from DataCollection.CurrentInstance.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
#nullable enable
namespace IxriNo.DataWarehouse.Controller;

public static class PositionWorkUnitController
{
	/// <summary>
	/// Returns 0 for a null position or for a management type that none of the branches covers.
	/// </summary>
	public static decimal CheckAmountInStoragePlace(Position position)
	{
		decimal availableQuantity = 0;
		if (position != null)
		{
			IEnumerable<string?> targetWarehouses = ProcessController.GetSiteOrderTargetWarehouses(position.Process).Select(w => w.Hashcode);
			List<string> storagePlaceHashcodes = DataCollection.CurrentInstance.WarehouseStoragePlaces
				.Where(wsp => targetWarehouses.Contains(wsp.Warehouse?.Hashcode))
				.Select(wsp => wsp.Hashcode)
				.ToList();

			// Serial mass articles count undelivered serials in those places, instances count
			// article instances there, and plain mass articles sum the amounts of the summary's
			// storage place entries; the three conditions exclude each other, so at most one
			// branch sets the result.
			if (position.ArticleSummary?.ManagementType == ArticleManagementType.MassArticle && position.ArticleSummary.UseSerials)
			{
				availableQuantity = DataCollection.CurrentInstance.Serials
					.Count(s => storagePlaceHashcodes.Contains(s.WarehouseStoragePlaceHashcode) && !s.IsDelivered);
			}

			if (position.ArticleSummary?.ManagementType == ArticleManagementType.Instance)
			{
				availableQuantity = DataCollection.CurrentInstance.ArticleInstances
					.Count(a => storagePlaceHashcodes.Contains(a.WarehouseStoragePlace?.Hashcode));
			}

			if (position.ArticleSummary?.ManagementType == ArticleManagementType.MassArticle && !position.ArticleSummary.UseSerials)
			{
				if (position.ArticleSummary != null && position.ArticleSummary.WarehouseStoragePlaces != null)
				{
					availableQuantity = position.ArticleSummary.WarehouseStoragePlaces
						.Where(wspa => storagePlaceHashcodes.Contains(wspa.WarehouseStoragePlaceHashcode))
						.Sum(wspa => wspa.Amount);
				}
			}
		}
		return availableQuantity;
	}

	public static void StoreChanges(PositionWorkUnit positionWorkUnit)
	{
		// A unit with no values is neither added nor stored.
		if (positionWorkUnit.Values.Count > 0)
		{
			foreach (InstallationPropertyPositionValue variable in positionWorkUnit.Values)
			{
				// New values are added to the current collection before the storing processor gets
				// them; values already stored are only handed over.
				if (!variable.IsStored)
				{
					DataCollection.CurrentInstance.InstallationPropertyPositionValues.Add(variable);
				}
				StoringProcessor.HandleStorable(variable);
			}
			if (positionWorkUnit.IsStored == false)
			{
				DataCollection.CurrentInstance.PositionWorkUnits.Add(positionWorkUnit);
			}
			StoringProcessor.HandleStorable(positionWorkUnit);
		}
	}

	/// <summary>
	/// Counts articles or serials for which every property has a positive summed installed quantity
	/// among the values rooted at this position. With an empty property list each one counts as
	/// finished, and other management types give 0.
	/// </summary>
	public static int CalculateTotalAmount(List<InstallationPropertyPositionValue> allValues, Position position, List<InstallationProperty> properties)
	{
		IEnumerable<InstallationPropertyPositionValue> relevantValues = allValues.Where(v => v.RootPositionHashcode == position.Hashcode);

		int totalAmountFinished = 0;

		if (position.ArticleSummary?.ManagementType == ArticleManagementType.Instance)
		{
			foreach (PositionArticle pa in position.Articles)
			{
				bool finished = true;

				foreach (InstallationProperty property in properties)
				{
					// Example: with two properties, an article whose installed quantities sum to 2
					// and 0 is not finished.
					int totalQuantity = relevantValues.Where(v => v.InstallationProperty == property && v.Article == pa.Article).Sum(v => v.InstalledQuantity);
					if (totalQuantity <= 0)
					{
						finished= false;
					}
				}

				if (finished)
				{
					totalAmountFinished++;
				}
			}
		}
		else if (position.ArticleSummary?.ManagementType == ArticleManagementType.MassArticle && position.ArticleSummary.UseSerials)
		{
			foreach (Serial serial in position.Serials)
			{
				bool finished = true;

				foreach (InstallationProperty property in properties)
				{
					int totalQuantity = relevantValues.Where(v => v.InstallationProperty == property && v.Serial == serial).Sum(v => v.InstalledQuantity);
					if (totalQuantity <= 0)
					{
						finished = false;
					}
				}

				if (finished)
				{
					totalAmountFinished++;
				}
			}
		}

		return totalAmountFinished;
	}
}
