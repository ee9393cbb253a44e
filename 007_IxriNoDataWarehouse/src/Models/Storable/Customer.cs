/*
 * Customer is a Person whose constructor fixes the person type to Customer and which supplies its
 * own export caption. GetDummyCustomer builds an in-memory sample customer filled with fixed
 * placeholder values, including an account number, without storing anything.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IxriNo.DataWarehouse.Controller;
using System.Windows;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class Customer : Person, IExportable
    {
        /// <summary>
        /// The Person constructor runs first and this one then sets the person type, so the type
        /// ends up as Customer whatever the base assigned.
        /// </summary>
        public Customer()
            : base()
        {
            this.PersonType = Enum.PersonType.Customer;
        }


        #region Export
        /// <summary>
        /// Declared with new, so the caption from the "Customer" key is returned only through a
        /// Customer-typed reference; through a Person reference, the Person member applies.
        /// </summary>
        public new string ExportName
        {
            get
            {
                return Person.Configuration.TranslationCollection.GetTranslation("Customer");
            }
        }
        #endregion

        /// <summary>
        /// Returns an unsaved sample customer. PersonType is set again in the initializer to the
        /// same value as the constructor, and the account number text has a newline between its
        /// label and its digits.
        /// </summary>
        public static Customer GetDummyCustomer(Config.Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            var customer = new Customer()
            {
                PersonType = Enum.PersonType.Customer,
                Company = "EFS Shipping",
                Name2 = "",
                Street = "Wall Street 4",
                Zipcode = "33166",
                City = "Berlin",
                Country = Enum.Country.GetCountry("DE"),
            };

            var gender = new Salutation();
            gender.Name = "Herr";
            customer.Gender = gender;
            var title = new Title();
            title.Name = "Prof.";
            customer.Title = title;

            customer.Firstname = "Henry";
            customer.Lastname = "Jones";
            customer.Tel = "0123 4567890";
            customer.Tel2 = "0123 4567890";
            customer.Mobile = "0123 4567890";
            customer.PhoneIsBlocked = false;
            customer.Fax = "0123 4567890";
            customer.Email = "hj@efs.ship";
            customer.WebAddress = "www.efs.ship";
            customer.CustomerNumber = "1234";

            var personGroup = new PersonGroup();
            personGroup.Name = "Kunden";
            customer.PersonGroup = personGroup;
            customer.Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            customer.Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            customer.Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            customer.CustomerSince = new DateTime(2011, 5, 23);
            customer.Birthday = new DateTime(1963, 8, 11);
            customer.AdvertisingAllowed = false;
            customer.Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            customer.Block = false;
            customer.AccountNumber = "Buchhaltungsnummer: \n 675849302";

            return customer;
        }
    }
}
