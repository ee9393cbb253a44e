/*
 * Defines three unit-of-measure values as static TranslatableEnum instances with numeric values 1
 * to 3, export codes equal to the field names, and translated display names.
 */
using IxriNo.DataWarehouse.Models.Config;


namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DataWarehouseUm : TranslatableEnum
  {
    public DataWarehouseUm()
    {
    }
    //Mass Centrum	MC
    //kg	Kilogramm 
    //Nu	Nummer
    public static DataWarehouseUm MC = new DataWarehouseUm
    {
      NumericValue = 1,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DataWarehouseUmMC"),
      ExportValue = "MC"
    };


    /// <summary>
    /// Like the other two values, this reads Configuration.Instance without a null check, so first
    /// use before it is set makes type initialization throw.
    /// </summary>
    public static DataWarehouseUm kg = new DataWarehouseUm
    {
      NumericValue = 2,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DataWarehouseUmKg"),
      ExportValue = "kg"
    };
  
    public static DataWarehouseUm Nu = new DataWarehouseUm
    {
      NumericValue = 3,
      DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DataWarehouseUmNu"),
      ExportValue = "Nu"
    };
  }
}
