/*
 * One grid row of an export setting: its identifier, display name and three-state value.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller
{
    public class TransportExportSettingsPartDataSourceHelper
    {
        public string Identifier { get; set; }
        public string TranslatedName { get; set; }
        public ThreeStateBool Value { get; set; }
    }
}
