/*
 * Defines five customer-class values as static TranslatableEnum instances. Each has a numeric
 * value from 1 to 5, an export value that is the same number as text, and a display name looked up
 * by translation key.
 */
using IxriNo.DataWarehouse.Models.Config;


namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DataWarehouseCustClass : TranslatableEnum
  {
    public DataWarehouseCustClass()
    {
    }

    /// <summary>
    /// Static initializers run once, when the type is first used, so each display name keeps the
    /// translation available at that moment. The ?. gives a null DisplayName instead of an
    /// exception while Configuration.Instance is unset.
    /// </summary>
    public static DataWarehouseCustClass NormalCustomer = new DataWarehouseCustClass
    {
      NumericValue = 1,
      DisplayName = Configuration.Instance?.TranslationCollection.GetTranslation("DataWarehouseCustClassNormalCustomer"),
      ExportValue = "1"
    };


    public static DataWarehouseCustClass Reseller = new DataWarehouseCustClass
    {
      NumericValue = 2,
      DisplayName = Configuration.Instance?.TranslationCollection.GetTranslation("DataWarehouseCustClassReseller"),
      ExportValue = "2"
    };


    public static DataWarehouseCustClass Hospital = new DataWarehouseCustClass
    {
      NumericValue = 3,
      DisplayName = Configuration.Instance?.TranslationCollection.GetTranslation("DataWarehouseCustClassHospital"),
      ExportValue = "3"
    };


    public static DataWarehouseCustClass Pharmacy = new DataWarehouseCustClass
    {
      NumericValue = 4,
      DisplayName = Configuration.Instance?.TranslationCollection.GetTranslation("DataWarehouseCustClassPharmacy"),
      ExportValue = "4"
    };

    public static DataWarehouseCustClass Intercompany = new DataWarehouseCustClass
    {
      NumericValue = 5,
      DisplayName = Configuration.Instance?.TranslationCollection.GetTranslation("DataWarehouseCustClassIntercompany"),
      ExportValue = "5"
    };



  }



}
