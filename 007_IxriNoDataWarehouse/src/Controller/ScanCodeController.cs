/*
 * Checks whether a scan code is already in use in a DataCollection, and builds new ScanCode
 * objects that are not stored.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class ScanCodeController
    {
        /// <summary>
        /// Looks codes up by the lowercased input, so "AB12" is looked up as "ab12". A null or
        /// Undefined owner type accepts codes of any owner type, and codes belonging to the given
        /// owner hashcode are not counted, so an owner's own code is not reported as a duplicate.
        /// </summary>
        public static bool ScanCodeAlreadyExists(DataCollection dataCollection, string scanCode, string ownerHashcodeToIgnore = null, OwnerType ownerType = null)
        {
            return dataCollection.ScanCodes.Index.GetIndexed((ScanCode sc) => sc.Code, scanCode?.ToLower())
                .Any(sc => ((ownerType == null || ownerType == OwnerType.Undefined || ownerType == sc.OwnerType) &&
                (string.IsNullOrEmpty(ownerHashcodeToIgnore) || sc.OwnerHashcode != ownerHashcodeToIgnore)));
        }

        /// <summary>
        /// Only builds the object; it is neither added to a collection nor stored.
        /// </summary>
        public static ScanCode CreateScanCode(OwnerType ownerType, string hashcode, string scanCode)
        {
            return new ScanCode()
            {
                OwnerType = ownerType,
                OwnerHashcode = hashcode,
                Code = scanCode
            };
        }
    }
}
