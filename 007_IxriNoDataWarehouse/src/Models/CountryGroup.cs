using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// A named group of countries, such as an economic union; accounts for trade inside the group
    /// are chosen by asking whether both countries belong to it.
    /// </summary>
    public class CountryGroup
    {
        public string Name { get; set; }

        public List<Country> Countries { get; set; } = new List<Country>();

        public bool IsCountryInGroup(Country country)
        {
            return country != null && Countries.Contains(country);
        }
    }
}
