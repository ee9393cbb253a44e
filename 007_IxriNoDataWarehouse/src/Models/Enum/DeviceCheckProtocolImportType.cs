/*
 * Lists the device check protocol import types as shared TranslatableEnum instances, with numeric
 * codes 0 to 2.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DeviceCheckProtocolImportType : TranslatableEnum
    {
        /// <summary>
        /// None takes code 0 so that it stays apart from the two import types at 1 and 2.
        /// </summary>
        public static DeviceCheckProtocolImportType None = new DeviceCheckProtocolImportType() { NumericValue = 0, TranslationKey = "" };
        public static DeviceCheckProtocolImportType SafetyRemoteAccess = new DeviceCheckProtocolImportType() { NumericValue = 1, TranslationKey = "DeviceCheckProtocolImportTypeSafetyRemoteAccess" };
        public static DeviceCheckProtocolImportType IzytroniqSqLite = new DeviceCheckProtocolImportType() { NumericValue = 2, TranslationKey = "DeviceCheckProtocolImportTypeIzytroniqSqLite" };
    }
}
