/*
 * Registers the Authentication getter with the generic storable controller, casting to int for
 * GetObject, then registers the Basic and Domain instances.
 */
using IxriNo.DataWarehouse.Controller;
using System.Windows.Markup;

namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultAuthenticationCollection : StaticTranslatableEnumCollection<Authentication>
  {
    public static void Setup()
    {
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(Authentication), (numericValue) => GetObject((int)numericValue));

      RegisterObject(Authentication.Basic);
      RegisterObject(Authentication.Domain);
    }
  }
}
