using System.Linq;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller
{
	/// <summary>
	/// Implementiert grundlegende Funktionalitäten in bezug auf Lieferanten und Lieferungen
	/// </summary>
	public static class SupplyController
	{
		/// <summary>
		/// Ruft für die angegebene Artikelzusammenfassung und den angegebenen Lieferanten alle zugehörigen Lieferungen ab
		/// </summary>
		/// <param name="supplier">Lieferant</param>
		/// <param name="summary">Artikelzusammenfassung</param>
		/// <returns>die Liste der Lieferungen</returns>
		public static List<Supply> GetSuppliesForArticle(Person supplier, ArticleSummary summary)
		{
			// Suppliers are matched by Hashcode, not by reference. A null supplier or summary
			// throws when the filter runs.
			return summary.Supplies.Where(s => s.SupplierHashcode == supplier.Hashcode).ToList();
		}

		/// <summary>
		/// Prüft ob für die angegebene Artikelzusammenfassung und den angegebenen Lieferanten bereits eine Lieferung vorhanden ist
		/// </summary>
		/// <param name="supplier">Lieferant</param>
		/// <param name="summary">Artikelzusammenfassung</param>
		/// <returns>wahr wenn bereits eine Lieferung für den angegebenen Lieferanten existiert, andernfalls falsch</returns>
		public static bool SupplierHasSupplyForArticle(Person supplier, ArticleSummary summary)
		{
			// Same Hashcode match as above, stopping at the first hit.
			return summary.Supplies.Any(s => s.SupplierHashcode == supplier.Hashcode);
		}

		/// <summary>
		/// Legt für die Artikelzusammenfassung und den angegebenen Lieferanten eine neue Lieferung an
		/// </summary>
		/// <param name="supplier">Lieferant, für den die neue Lieferung angelegt werden soll</param>
		/// <param name="summary">Artikelzusammenfassung, für die die neue Lieferung angelegt werden soll</param>
		/// <param name="storablesToStore">Liste mit Objekten, die gespeichert werden sollen</param>
		/// <returns>die neu angelegte Lieferung</returns>
		public static Supply AddSupplyForSupplier(Person supplier, ArticleSummary summary, List<IStorableBase> storablesToStore = null)
		{
			// The new supply is marked as loaded but not yet stored, so the storing processor
			// handles it as a new record.
			Supply supply = new Supply(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client);
			supply.IsStored = false;
			supply.IsLoaded = true;
			supply.ExternalName = summary.Name;
			supply.ExternalArticleNumber = summary.Barcode;
			// The supplier is looked up by Hashcode in the current collection, so the supply
			// refers to that collection's instance rather than the object passed in.
			supply.Supplier = DataCollection.CurrentInstance.GetPersonSupplier(supplier.Hashcode);
			supply.Summary = summary;
			summary.Supplies.Add(supply);
			summary.HasChanged = true;
			DataCollection.CurrentInstance.Supplies.Add(supply);
			// When the caller collects objects to store, nothing is written here. AddUnique keeps
			// the supply and the summary from being queued twice in one batch. Otherwise both are
			// stored at once.
			if (storablesToStore != null)
			{
				storablesToStore.AddUnique(supply);
				storablesToStore.AddUnique(summary);
			}
			else
			{
				StoringProcessor.HandleStorable(supply);
				StoringProcessor.HandleStorable(summary);
			}
			return supply;
		}

        /// <summary>
        /// Landed purchase price. The discount is applied first, then shipping is added, then the
        /// cash discount (skonto) is applied to the sum, so shipping is also reduced by it.
        /// Example: 100 with 10 % discount, 5 shipping and 2 % skonto gives 90, then 95, then
        /// 93.10.
        /// </summary>
        public static decimal CalculatedPrice(decimal purchasingPrice, Tax tax, decimal discount, decimal shipping, decimal skonto, bool considerDiscount, bool considerShipping, bool considerSkonto, PricePresentation pricePresentation, PricePresentation shownPricePresentation)
        {
            decimal discounted = 0;
            decimal shippedPrice = 0;
            decimal calculatedPrice = 0;
            if (considerDiscount)
            {
                discounted = purchasingPrice * ((100m - discount) / 100m);
            }
			else
			{
                discounted = purchasingPrice;
			}
            if (considerShipping)
            {
                shippedPrice = discounted + shipping;
			}
			else
			{
                shippedPrice = discounted;
            }
            if (considerSkonto)
            {
                calculatedPrice = shippedPrice * ((100m - skonto) / 100m);
			}
			else
			{
                calculatedPrice = shippedPrice;
            }
            // Net/gross conversion runs only when both presentations are set and differ. Otherwise
            // the price is returned as it was calculated.
            if (pricePresentation != null && shownPricePresentation != null && pricePresentation != shownPricePresentation)
            {
                calculatedPrice = Supply.ConvertPriceNetGross(calculatedPrice, pricePresentation, tax);
            }
            return calculatedPrice;
        }

        /// <summary>
        /// Says whether an article type is bought by default and, through canChange, whether the
        /// user may change that. Stockless: not by default, changeable. Crew and Transport: never,
        /// fixed. Rental: not by default, changeable. Every other type: always, fixed.
        /// </summary>
        public static bool GetIsPurchaseDefault(ArticleType articleType, ArticleVariation variation, out bool canChange)
        {
            bool retVal = false;
            if (articleType == ArticleType.Stockless)
            {
                retVal = false;
                canChange = true;
            }
            else if (articleType.In(ArticleType.Crew, ArticleType.Transport))
            {
                retVal = false;
                canChange = false;
            }
            else if (!articleType.In(ArticleType.Rental, ArticleType.Transport))
            {
                retVal = true;
                canChange = false;
            }
            else
            {
                retVal = false;
                canChange = true;
            }
            return retVal;
        }
    }
}
