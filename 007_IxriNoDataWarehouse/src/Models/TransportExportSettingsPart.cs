/*
 * Holds per-transport export switches as three-state values that begin Undefined, plus a
 * per-language switch map that starts empty. The two static strings come from nameof, so they
 * always equal the property names CarrierTemplate and ExportImages.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    public class TransportExportSettingsPart
    {
        public static string CARRIERTEMPLATE = nameof(CarrierTemplate);
        public static string EXPORTIMAGES = nameof(ExportImages);

        public ThreeStateBool CarrierTemplate { get; set; }
        public ThreeStateBool ExportImages { get; set; }
        public Dictionary<Translation.TranslationCollection, ThreeStateBool> ExportLanguages { get; set; }

        public TransportExportSettingsPart()
        {
            this.CarrierTemplate = ThreeStateBool.Undefined;
            this.ExportImages = ThreeStateBool.Undefined;

            this.ExportLanguages = new Dictionary<Translation.TranslationCollection, ThreeStateBool>();
        }
    }
}
