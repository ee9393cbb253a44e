/*
 * Registers ArticleType with the generic storable controller through a getter that casts to int
 * and calls GetObject, then registers its nine instances. DataCollection.CurrentInstance must
 * already hold that controller.
 */
using IxriNo.DataWarehouse.Controller;
using System.Windows.Markup;


namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultArticleTypeCollection : StaticTranslatableEnumCollection<ArticleType>
  {
    public static void Setup()
    {
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ArticleType), (numericValue) => GetObject((int)numericValue));

      RegisterObject(ArticleType.Undefined);
      RegisterObject(ArticleType.Rental);
      RegisterObject(ArticleType.Selling);
      RegisterObject(ArticleType.Crew);
      RegisterObject(ArticleType.Transport);
      RegisterObject(ArticleType.Consumable);
      RegisterObject(ArticleType.Facilities);
      RegisterObject(ArticleType.Stockless);
      RegisterObject(ArticleType.Service);
    }
  }
}
