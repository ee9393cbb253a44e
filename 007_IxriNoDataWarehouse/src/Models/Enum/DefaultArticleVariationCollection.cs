/*
 * Registers ArticleVariation's getter with the storable controller, casting numeric values to int
 * for GetObject, then registers Regular and Container.
 */
using IxriNo.DataWarehouse.Controller;
using System.Windows.Markup;

namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultArticleVariationCollection : StaticTranslatableEnumCollection<ArticleVariation>
  {
    public static void Setup()
    {
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ArticleVariation), (numericValue) => GetObject((int)numericValue));

      RegisterObject(ArticleVariation.Regular);
      RegisterObject(ArticleVariation.Container);
    }
  }
}
