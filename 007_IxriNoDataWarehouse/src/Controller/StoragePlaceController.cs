/*
 * Adds and subtracts lists of storage-place quantities, matching entries by
 * WarehouseStoragePlaceArticleHashcode. It also maps a storage place to its coarse or fine level
 * in a one-step parent hierarchy. Both list methods change the passed list in place rather than
 * returning a new one.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class StoragePlaceController
    {
        /// <summary>
        /// An entry from add with no match is inserted as the same object, so later merges also
        /// change that entry in the caller's add list. A matched entry gets its quantity summed.
        /// Two add entries with the same code collapse onto the first one.
        /// </summary>
        public static void AddStoragePlaces(List<TransportPositionWarehouseStoragePlaceArticle> list, List<TransportPositionWarehouseStoragePlaceArticle> add)
        {
            foreach (var addPlace in add)
            {
                var place = list.FirstOrDefault(tpwsp => tpwsp.WarehouseStoragePlaceArticleHashcode == addPlace.WarehouseStoragePlaceArticleHashcode);

                if (place == null)
                {
                    list.Add(addPlace);
                }
                else
                {
                    place.Quantity = place.Quantity + addPlace.Quantity;
                }
            }
        }

        /// <summary>
        /// Entries in remove with no match are ignored. A match whose quantity drops to zero or
        /// below is removed: 5 minus 7 drops the entry rather than leaving -2.
        /// </summary>
        public static void RemoveStoragePlaces(List<TransportPositionWarehouseStoragePlaceArticle> list, List<TransportPositionWarehouseStoragePlaceArticle> remove)
        {
            foreach (var addPlace in remove)
            {
                var place = list.FirstOrDefault(tpwsp => tpwsp.WarehouseStoragePlaceArticleHashcode == addPlace.WarehouseStoragePlaceArticleHashcode);

                if (place != null)
                {
                    place.Quantity = place.Quantity - addPlace.Quantity;
                    if (place.Quantity <= 0)
                    {
                        list.Remove(place);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the parent when there is one, otherwise the place itself; null stays null.
        /// </summary>
        public static WarehouseStoragePlace GetRoughWarehouseStoragePlace(WarehouseStoragePlace warehouseStoragePlace)
        {
            return warehouseStoragePlace?.ParentWarehouseStoragePlace ?? warehouseStoragePlace;
        }
        /// <summary>
        /// Only a place with a parent counts as fine; top-level places and null give null.
        /// </summary>
        public static WarehouseStoragePlace GetFineWarehouseStoragePlace(WarehouseStoragePlace warehouseStoragePlace)
        {
            if (warehouseStoragePlace?.ParentWarehouseStoragePlace != null)
            {
                return warehouseStoragePlace;
            }

            return null;
        }
    }
}
