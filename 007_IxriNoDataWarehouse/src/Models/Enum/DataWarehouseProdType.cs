/*
 * Defines four product-type values as static TranslatableEnum instances with numeric values 1 to
 * 4, short export codes and translated display names.
 */
using IxriNo.DataWarehouse.Models.Config;


namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DataWarehouseProdType : TranslatableEnum
  {
    public DataWarehouseProdType()
    {
    }

    /// <summary>
    /// Configuration.Instance is read without a null check. If the type is first used before it is
    /// set, the static initializer throws a TypeInitializationException, and the type stays
    /// unusable for the rest of the process.
    /// </summary>
    public static DataWarehouseProdType Gas = new DataWarehouseProdType
    {
      NumericValue = 1,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DataWarehouseProdTypeGas"),
      ExportValue = "G"
    };


    public static DataWarehouseProdType ResellingMaterials = new DataWarehouseProdType
    {
      NumericValue = 2,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DataWarehouseProdTypeResellingMaterials"),
      ExportValue = "MR"
    };


    public static DataWarehouseProdType SOLServices = new DataWarehouseProdType
    {
      NumericValue = 3,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DataWarehouseProdTypeSOLServices"),
      ExportValue = "SRS"
    };
    public static DataWarehouseProdType Others = new DataWarehouseProdType
    {
      NumericValue = 4,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DataWarehouseProdTypeOthers"),
      ExportValue = "V"
    };
  }
}
