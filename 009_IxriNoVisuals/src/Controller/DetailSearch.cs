/*
 * Supplies the fixed set of person columns the detail search offers, each pairing a column name
 * with a translation code whose translation is what ToString returns.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// A person column the detail search can be narrowed to; DatabaseColumnName is the column of
    /// the person table the person filters compare with LIKE.
    /// </summary>
    public class DetailSearch
    {
        public string DatabaseColumnName { get; private set; }

        public string TranslationCode { get; private set; }

        /// <summary>
        /// Private, so GetAll is the only way to get instances.
        /// </summary>
        private DetailSearch(string databaseColumnName, string translationCode)
        {
            DatabaseColumnName = databaseColumnName;
            TranslationCode = translationCode;
        }

        public static List<DetailSearch> GetAll()
        {
            // A new list of fourteen entries, from Company to Details, is built on each call, so a
            // caller changing its copy affects no other caller.
            return new List<DetailSearch>
            {
                new DetailSearch("Company", "FormCompany"),
                new DetailSearch("Name2", "FormName2"),
                new DetailSearch("Firstname", "FormFirstname"),
                new DetailSearch("Lastname", "FormLastname"),
                new DetailSearch("Street", "FormStreet"),
                new DetailSearch("Zipcode", "FormZipcode"),
                new DetailSearch("City", "FormCity"),
                new DetailSearch("Tel", "FormTel"),
                new DetailSearch("Mobile", "FormMobile"),
                new DetailSearch("Fax", "FormFax"),
                new DetailSearch("Email", "FormEmail"),
                new DetailSearch("WebAddress", "FormWebAddress"),
                new DetailSearch("CustomerNumber", "FormCustomerNumber"),
                new DetailSearch("Details", "FormDetails")
            };
        }

        public override string ToString()
        {
            // Translated on every call through the shared Configuration instance, so the text
            // follows the current translations rather than a value fixed when the list was built.
            return Configuration.Instance.TranslationCollection.GetTranslation(TranslationCode);
        }
    }
}
