/*
 * Registers ArticleManagementType's getter, which casts the numeric value to int for GetObject,
 * then registers its three instances.
 */
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultArticleManagementTypeCollection : StaticTranslatableEnumCollection<ArticleManagementType>
  {
    public static void Setup()
    {
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ArticleManagementType), (numericValue) => GetObject((int)numericValue));

      RegisterObject(ArticleManagementType.Instance);
      RegisterObject(ArticleManagementType.NoManagement);
      RegisterObject(ArticleManagementType.MassArticle);
    }
  }
}
