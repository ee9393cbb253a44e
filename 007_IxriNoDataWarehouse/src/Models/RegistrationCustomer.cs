/*
 * Plain customer record with no logic: an integer id, a customer number, company and person names,
 * address lines, phone, fax, email and web contact fields, plus created, changed and deleted
 * timestamps.
 */
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class RegistrationCustomer
    {
        public int Id { get; set; }
        public string CustomerNumber { get; set; }
        public string Company { get; set; }
        public string Name2 { get; set; }
        public string Street { get; set; }
        public string Zipcode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string AddressAddition { get; set; }
        public string AddressAddition2 { get; set; }
        public string AddressAddition3 { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string WebAddress { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
        /// <summary>
        /// Because Deleted is a non-nullable DateTime, an unset value holds default(DateTime),
        /// midnight on 1 January of year 1, rather than null.
        /// </summary>
        public DateTime Deleted { get; set; }
    }
}
