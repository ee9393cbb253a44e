/*
 * Copies the address fields of one IPostalAddress onto another through an extension method.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Security.Cryptography;

namespace IxriNo.DataWarehouse.Interfaces
{
    public static class PostalAddressController
    {
        /// <summary>
        /// The target is written to, not created: street, city, zipcode, assignment, country and
        /// the three address additions are assigned from the source, and any other members of the
        /// target stay as they were.
        /// </summary>
        public static void ClonePostalAddress(this IPostalAddress postalAddress, IPostalAddress clonedPostalAddress)
        {
            clonedPostalAddress.Street = postalAddress.Street;
            clonedPostalAddress.City = postalAddress.City;
            clonedPostalAddress.Zipcode = postalAddress.Zipcode;
            clonedPostalAddress.Assignment = postalAddress.Assignment;
            clonedPostalAddress.Country = postalAddress.Country;
            clonedPostalAddress.AddressAddition = postalAddress.AddressAddition;
            clonedPostalAddress.AddressAddition2 = postalAddress.AddressAddition2;
            clonedPostalAddress.AddressAddition3 = postalAddress.AddressAddition3;
        }
    }
}
