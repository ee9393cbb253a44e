/*
 * Registers the Currency statics so that stored numbers can be turned back into Currency objects.
 * Setup first gives the data collection's generic storable controller a get method for the
 * Currency type, then passes each listed Currency static to the inherited RegisterObject. The
 * lambda calls GetObject only when the controller invokes it, so the values registered after it
 * are already in place by then.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="Currency"/>.
    /// </summary>
    public class DefaultCurrencyCollection : StaticTranslatableEnumCollection<Currency>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // DataCollection.CurrentInstance must already be set when Setup runs, because its
            // controller is dereferenced here. The incoming numericValue is cast to int before
            // GetObject is called, so a stored key of 3 is looked up as the int 3.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(Currency), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(Currency.Undefined);
            RegisterObject(Currency.Eur);
            RegisterObject(Currency.Usd);
            RegisterObject(Currency.Gbp);
            RegisterObject(Currency.Chf);
            RegisterObject(Currency.Cny);
            RegisterObject(Currency.Rub);
            RegisterObject(Currency.Ars);
            RegisterObject(Currency.Aud);
            RegisterObject(Currency.Brr);
            RegisterObject(Currency.Cad);
            RegisterObject(Currency.Clp);
            RegisterObject(Currency.Czk);
            RegisterObject(Currency.Dkk);
            RegisterObject(Currency.Hkd);
            RegisterObject(Currency.Huf);
            RegisterObject(Currency.Idr);
            RegisterObject(Currency.Ils);
            RegisterObject(Currency.Inr);
            RegisterObject(Currency.Jpy);
            RegisterObject(Currency.Krw);
            RegisterObject(Currency.Myr);
            RegisterObject(Currency.Nok);
            RegisterObject(Currency.Nzd);
            RegisterObject(Currency.Php);
            RegisterObject(Currency.Pkr);
            RegisterObject(Currency.Pln);
            RegisterObject(Currency.Sek);
            RegisterObject(Currency.Sgd);
            RegisterObject(Currency.Thb);
            RegisterObject(Currency.Try);
            RegisterObject(Currency.Twd);
            RegisterObject(Currency.Zar);
            RegisterObject(Currency.Btc);
            RegisterObject(Currency.Luv);
            RegisterObject(Currency.Aed);
            RegisterObject(Currency.Sar);
            // Qar closes the list, which holds 38 currencies counting Undefined, each named once.
            // A Currency static left out of these calls is not registered by this method.
            RegisterObject(Currency.Qar);
        }
    }
}
