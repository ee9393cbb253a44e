/*
 * Registers a getter for ArticleInstanceSummaryManagementType with the generic storable
 * controller, casting the numeric value to int for GetObject, then registers the three shared
 * instances.
 */
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultArticleInstanceSummaryManagementTypeCollection : StaticTranslatableEnumCollection<ArticleInstanceSummaryManagementType>
  {
    public static void Setup()
    {
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ArticleInstanceSummaryManagementType), (numericValue) => GetObject((int)numericValue));

      RegisterObject(ArticleInstanceSummaryManagementType.Summary);
      RegisterObject(ArticleInstanceSummaryManagementType.Instance);
      RegisterObject(ArticleInstanceSummaryManagementType.Both);
    }
  }
}
