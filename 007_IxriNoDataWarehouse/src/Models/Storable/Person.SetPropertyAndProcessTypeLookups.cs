/*
 * A Person can be filled from named values, and the right price group, tax, shipping, payment and
 * valuta can then be picked for a process type. SetProperty matches the key against a long
 * case-insensitive chain of known fields and assigns, converts or links the value. Keys it does
 * not know go first to a public writable property found by reflection, then to a dynamic property
 * definition held in DataCollection.CurrentInstance, stored as a PropertyValue. The process-type
 * getters choose a per-type field, let the reminder variations override shipping, payment and
 * valuta, and fall back to the rental-level value when nothing more specific is set. CompareTo
 * orders persons by their ToString text.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase, IPopupStorable, IExportable, IImportable, IComparable, IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener
    {
        /// <summary>
        /// Assigns one named value to this person, converting it to the target type. Only the first
        /// matching branch runs. Any exception is logged with the key and then rethrown, so a bad
        /// value never fails silently.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            try
            {
                // The initial value is only a placeholder for the out parameter, because
                // DateTime.TryParse overwrites it before either date branch assigns. Both date
                // branches need a non-null, non-empty value that TryParse accepts under the
                // current culture. A null or empty date skips them and reaches the final else,
                // whose guards skip it as well, so the stored date keeps its old value.
                DateTime testDate = DateTime.Now;
                // Null or empty input for the ten numeric keys becomes 0, so the later
                // decimal.Parse(value.ToString()) gets "0" instead of failing on null. For
                // example, CreditLimit with "" becomes 0, then Convert.ToDecimal("0") gives 0m.
                // Every other key keeps its null or empty value.
                if (value == null || (value is string && (string)value == string.Empty))
                {
                    if (string.Compare(key, "CreditLimit", true) == 0
                        || string.Compare(key, "DiscountRentalMaterial", true) == 0
                        || string.Compare(key, "DiscountSaleMaterial", true) == 0
                        || string.Compare(key, "DiscountConsumables", true) == 0
                        || string.Compare(key, "DiscountStaff", true) == 0
                        || string.Compare(key, "DiscountTransport", true) == 0
                        || string.Compare(key, "DiscountService", true) == 0
                        || string.Compare(key, "TargetMargin", true) == 0
                        || string.Compare(key, "Delcredere", true) == 0
                        || string.Compare(key, "CentralRegulationDiscount", true) == 0
                        )
                        value = 0;
                }

                // string.Compare with ignoreCase true lets "street", "Street" and "STREET" all
                // reach the same branch. Text fields go through Convert.ToString, which turns a
                // null object into an empty string. Typed fields such as Country, Gender or Title
                // are plain casts, so a value of the wrong type throws and ends in the catch
                // block.
                if (string.Compare(key, "Company", true) == 0)
                    Company = Convert.ToString(value);
                else if (string.Compare(key, "Name2", true) == 0)
                    Name2 = Convert.ToString(value);
                else if (string.Compare(key, "Street", true) == 0)
                    Street = Convert.ToString(value);
                else if (string.Compare(key, "Zipcode", true) == 0)
                    Zipcode = Convert.ToString(value);
                else if (string.Compare(key, "City", true) == 0)
                    City = Convert.ToString(value);
                else if (string.Compare(key, "Country", true) == 0)
                    Country = (Country) value;
                else if (string.Compare(key, "AddressAddition", true) == 0)
                    AddressAddition = Convert.ToString(value);
                else if (string.Compare(key, "AddressAddition2", true) == 0)
                    AddressAddition2 = Convert.ToString(value);
                else if (string.Compare(key, "AddressAddition3", true) == 0)
                    AddressAddition3 = Convert.ToString(value);
                else if (string.Compare(key, "Gender", true) == 0)
                    Gender = (Salutation) value;
                else if (string.Compare(key, "Sex", true) == 0)
                {
                    // The value is first read as text so that both numeric ids and names can be
                    // resolved against the current configuration.
                    string strVal = Convert.ToString(value);
                    int intVal;
                    // A numeric value such as "2" or 2 is looked up as a sex id through
                    // PersonSex.GetType with an int.
                    if (int.TryParse(strVal, out intVal))
                        Sex =
                            PersonSex.GetType(DataCollection.CurrentInstance.Configuration,intVal);
                    else
                    {
                        // Non-numeric text is tried first as a key through the string overload of
                        // PersonSex.GetType.
                        Sex =
                            PersonSex.GetType(DataCollection.CurrentInstance.Configuration,strVal);
                        // If the key lookup finds nothing, the first type whose DisplayName equals
                        // the text ignoring case is used. If that also fails, Sex ends up null.
                        if (Sex == null)
                            Sex =
                                PersonSex.GetTypes(DataCollection.CurrentInstance.Configuration).FirstOrDefault(
                                    ps =>
                                        string.Equals(ps.DisplayName, strVal, StringComparison.InvariantCultureIgnoreCase));
                    }
                }
                else if (string.Compare(key, "Title", true) == 0)
                    Title = (Title) value;
                else if (string.Compare(key, "Firstname", true) == 0)
                    Firstname = Convert.ToString(value);
                else if (string.Compare(key, "Lastname", true) == 0)
                    Lastname = Convert.ToString(value);
                else if (string.Compare(key, "Tel", true) == 0)
                    Tel = Convert.ToString(value);
                else if (string.Compare(key, "Tel2", true) == 0)
                    Tel2 = Convert.ToString(value);
                else if (string.Compare(key, "Mobile", true) == 0)
                    Mobile = Convert.ToString(value);
                else if (string.Compare(key, "Fax", true) == 0)
                    Fax = Convert.ToString(value);
                else if (string.Compare(key, "Email", true) == 0)
                    Email = Convert.ToString(value);
                else if (string.Compare(key, "WebAddress", true) == 0)
                    WebAddress = Convert.ToString(value);
                else if (string.Compare(key, "CustomerNumber", true) == 0)
                    CustomerNumber = Convert.ToString(value);
                else if (string.Compare(key, "PersonGroup", true) == 0)
                    PersonGroup = (PersonGroup) value;
                else if (string.Compare(key, "Addition", true) == 0)
                    Addition = Convert.ToString(value);
                else if (string.Compare(key, "Addition2", true) == 0)
                    Addition2 = Convert.ToString(value);
                else if (string.Compare(key, "Addition3", true) == 0)
                    Addition3 = Convert.ToString(value);
                else if (string.Compare(key, "CustomerSince", true) == 0 && value != null && (!(value is string) || (string)value != string.Empty) && DateTime.TryParse(value.ToString(), out testDate))
                    CustomerSince = testDate;
                else if (string.Compare(key, "Birthday", true) == 0 && value != null && (!(value is string) || (string)value != string.Empty) && DateTime.TryParse(value.ToString(), out testDate))
                    Birthday = testDate;
                else if (string.Compare(key, "VAT", true) == 0)
                    VAT = Convert.ToString(value);
                else if (string.Compare(key, "AdvertisingAllowed", true) == 0)
                    AdvertisingAllowed = Convert.ToBoolean(value);
                else if (string.Compare(key, "Details", true) == 0)
                    Details = Convert.ToString(value);
                else if (string.Compare(key, "Block", true) == 0)
                    Block = Convert.ToBoolean(value);
                else if (string.Compare(key, "CreditLimit", true) == 0)
                    CreditLimit = Convert.ToDecimal(value.ToString());
                else if (string.Compare(key, "DiscountRentalMaterial", true) == 0)
                    DiscountRentalMaterial = decimal.Parse(value.ToString());
                else if (string.Compare(key, "DiscountSaleMaterial", true) == 0)
                    DiscountSaleMaterial = decimal.Parse(value.ToString());
                else if (string.Compare(key, "DiscountConsumables", true) == 0)
                    DiscountConsumables = decimal.Parse(value.ToString());
                else if (string.Compare(key, "DiscountStaff", true) == 0)
                    DiscountStaff = decimal.Parse(value.ToString());
                else if (string.Compare(key, "DiscountTransport", true) == 0)
                    DiscountTransport = decimal.Parse(value.ToString());
                else if (string.Compare(key, "DiscountService", true) == 0)
                    DiscountService = decimal.Parse(value.ToString());
                else if (string.Compare(key, "TargetMargin", true) == 0)
                    TargetMargin = decimal.Parse(value.ToString());
                else if (string.Compare(key, "Delcredere", true) == 0)
                    Delcredere = decimal.Parse(value.ToString());
                else if (string.Compare(key, "CentralRegulationDiscount", true) == 0)
                    CentralRegulationDiscount = decimal.Parse(value.ToString());
                else if (string.Compare(key, "BankCode", true) == 0)
                    BankCode = Convert.ToString(value);
                else if (string.Compare(key, "BankName", true) == 0)
                    BankName = Convert.ToString(value);
                else if (string.Compare(key, "BankAccountNumber", true) == 0)
                    BankAccountNumber = Convert.ToString(value);
                else if (string.Compare(key, "BankIBAN", true) == 0)
                    BankIBAN = Convert.ToString(value);
                else if (string.Compare(key, "BankBIC", true) == 0)
                    BankBIC = Convert.ToString(value);
                else if (string.Compare(key, "BankAccountHolder", true) == 0)
                    BankAccountHolder = Convert.ToString(value);
                else if (string.Compare(key, "BankPayPal", true) == 0)
                    BankPayPal = Convert.ToString(value);
                else if (string.Compare(key, "BankCode2", true) == 0)
                    BankCode2 = Convert.ToString(value);
                else if (string.Compare(key, "BankName2", true) == 0)
                    BankName2 = Convert.ToString(value);
                else if (string.Compare(key, "BankAccountNumber2", true) == 0)
                    BankAccountNumber2 = Convert.ToString(value);
                else if (string.Compare(key, "BankIBAN2", true) == 0)
                    BankIBAN2 = Convert.ToString(value);
                else if (string.Compare(key, "BankBIC2", true) == 0)
                    BankBIC2 = Convert.ToString(value);
                else if (string.Compare(key, "BankAccountHolder2", true) == 0)
                    BankAccountHolder2 = Convert.ToString(value);
                else if (string.Compare(key, "BankPayPal2", true) == 0)
                    BankPayPal2 = Convert.ToString(value);
                else if (string.Compare(key, "Accounting", true) == 0)
                    Accounting = (Account) value;
                else if (string.Compare(key, "AccountNumber", true) == 0)
                    AccountNumber = Convert.ToString(value);
                else if (string.Compare(key, "IsMasterAccount", true) == 0)
                    IsMasterAccount = Convert.ToBoolean(value);
                else if (string.Compare(key, "Language", true) == 0)
                    DefaultUILanguage = (TranslationCollection) value;
                else if (string.Compare(key, "Currency", true) == 0)
                    Currency = (Currency) value;
                else if (string.Compare(key, "Notice", true) == 0)
                {
                    // The cast requires a Notice. The notice is tied to this person through its
                    // Hashcode and OwnerType.Person before it joins Notices.
                    Notice n = (Notice)value;
                    n.OwnerHashcode = Hashcode;
                    n.OwnerType = OwnerType.Person;
                    Notices.Add(n);
                }
				else if (string.Compare(key, "ContactMatching", true) == 0)
                {
                    // Only a Person whose PersonVariation is Company can become the contact
                    // parent. Null or any other value is ignored with no error.
                    if (value != null && value is Person && ((Person)value).PersonVariation == PersonVariation.Company)
                    {
                        Person parent = (Person)value;
                        ContactParent = parent;
                        // The link is set on both sides. This person's ContactParent points to the
                        // company, and the company's PersonContactRelations gets a relation with
                        // the company as Parent and this person as Child. The company is then
                        // import-flagged.
                        PersonContactRelation contactRel = new PersonContactRelation();
                        contactRel.IsLoaded = true;
                        contactRel.Parent = parent;
                        contactRel.Child = this;
                        parent.PersonContactRelations.Add(contactRel);
                        parent.IsImportFlagged = true;
                    }
                }
				else if (string.Compare(key, "AddressMatching", true) == 0)
                {
                    // Mirrors ContactMatching for addresses. The value must be a company Person,
                    // which becomes AddressParent and gets a PersonAddressRelation pointing back
                    // at this person.
                    if (value != null && value is Person && ((Person)value).PersonVariation == PersonVariation.Company)
                    {
                        Person parent = (Person)value;
                        AddressParent = parent;
                        PersonAddressRelation contactRel = new PersonAddressRelation();
                        contactRel.IsLoaded = true;
                        contactRel.Parent = parent;
                        contactRel.Child = this;
                        parent.PersonAddressRelations.Add(contactRel);
                        parent.IsImportFlagged = true;
                    }
                }
				else if (string.Compare(key, "AddressDefaultProcessVariation", true) == 0)
                {
                    // The helper carries both the company and the process variation that this
                    // person's address should become the default for.
                    if (value != null && value is PersonAddressDefaultImportHelper)
                    {
                        PersonAddressDefaultImportHelper parent = (PersonAddressDefaultImportHelper)value;
                        PersonDefaultAddress defaultAddress = new PersonDefaultAddress();
                        defaultAddress.IsLoaded = true;
                        defaultAddress.Parent = parent.Company;
                        // The address is the company's relation whose Child has this person's
                        // Hashcode, and the ?. skips relations without a child. That relation
                        // exists only if AddressMatching has already linked this person to the
                        // same company. Otherwise FirstOrDefault gives null and the default
                        // address is added without an address.
                        defaultAddress.Address = parent.Company.PersonAddressRelations.FirstOrDefault(par => par.Child?.Hashcode == Hashcode);
                        defaultAddress.ProcessVariation = parent.ProcessVariation;
                        parent.Company.PersonDefaultAddresses.Add(defaultAddress);
                        parent.Company.IsImportFlagged = true;
                    }
                }
                else
                {
                    // The catch-all path for keys without a named branch. isDone records whether
                    // the reflection step handled the value, so the dynamic property step can run
                    // only as the second choice.
                    bool isDone = false;
                    if (value != null && (!(value is string) || (string)value != string.Empty))
                    {
                        // find reflection property
                        PropertyInfo property = GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public);
                        // GetProperty without BindingFlags.IgnoreCase matches the key
                        // case-sensitively, unlike the chain above. A missing or read-only
                        // property leaves isDone false. An int property receives
                        // Convert.ToInt32(value), so "12" is stored as 12. A property whose type
                        // derives directly from TranslatableEnum, given a string or int, is set
                        // through the generic static SetTranslatableEnumValue with the number.
                        // Non-numeric text makes Convert.ToInt32 throw. Any other property
                        // receives the raw value.
                        if (null != property && property.CanWrite)
                        {
                            // if the property data type is an integer and we know that the given values will be from import excel
                            // we are sure that we need to convert the value to it
                            if (property.PropertyType == typeof(int))
                                property.SetValue(this, Convert.ToInt32(value), null);
                                // if we are dealing with a translatable enum type we have to set the value with our custom method 
                                // SetTranslatableEnumValue
                            else if (property.PropertyType?.BaseType == typeof(TranslatableEnum) && (value is string || value is int))
                                typeof(TranslatableEnum).GetMethod("SetTranslatableEnumValue")
                                                        .MakeGenericMethod(property.PropertyType)
                                                        .Invoke(null, new object[] { this, property, Convert.ToInt32(value) });
                            else
                                // if it is no special case we can simply set the value from excel
                                property.SetValue(this, value, null);
                            // Reached only when SetValue or the invoke returned without throwing.
                            isDone = true;
                        }
                    }

                    // Repeats the null-or-empty guard. Together with !isDone below, a dynamic
                    // property value is written only for non-empty values that no public writable
                    // property took.
                    if (value != null && (!(value is string) || (string)value != string.Empty))
                    {
                        if (!isDone)
                        {
                            // Looks for a dynamic property definition whose Name equals the key
                            // exactly, with case significant. With no match the value is dropped
                            // without an error.
                            Generic.Property addressProperty = DataCollection.CurrentInstance.Properties.FirstOrDefault(p => p.Name == key);
                            if (addressProperty != null)
                            {
                                // find already existing object in collection
                                PropertyValue addressPropertyValue =
                                    PropertyValues.FirstOrDefault(pv => pv.Property != null
                                                                && pv.Property == addressProperty);

                                // if we already have the related object in our property value list we simply change the value and set changed to true
                                if (addressPropertyValue != null)
                                {
                                    // An existing value for the same property is overwritten in
                                    // place and marked changed, so PropertyValues never gets a
                                    // second entry for that property here.
                                    addressPropertyValue.Value = value;
                                    addressPropertyValue.HasChanged = true;
                                }
                                    // otherwise we need to create a new object
                                else
                                {
                                    // A new value is built with the configuration and client of
                                    // the current DataCollection.
                                    addressPropertyValue =
                                        new PropertyValue(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client);
                                    // adjust known values of the properties
                                    addressPropertyValue.OwnerType = OwnerType.Customer;
                                    // Ownership is linked by this person's Hashcode.
                                    addressPropertyValue.OwnerHashcode = Hashcode;
                                    addressPropertyValue.Property = addressProperty;
                                    addressPropertyValue.Value = value;
                                    addressPropertyValue.IsLoaded = true;
                                    addressPropertyValue.IsStored = false;
                                    // A new entry is flagged as loaded but not stored, with
                                    // HasChanged left false. This differs from the update path
                                    // above, which sets HasChanged to true.
                                    addressPropertyValue.HasChanged = false;
                                    PropertyValues.Add(addressPropertyValue);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log text is the exception's ToString with a new line and "Key = <key>"
                // appended, so the failing field can be identified. It goes to
                // Configuration.LogPath together with this person. The bare throw then rethrows
                // the original exception with its stack trace intact.
                new ExceptionLog(ex + string.Format("{0}Key = {1}", Environment.NewLine,key), Configuration.LogPath, this);
                throw;
            }
        }

        /// <summary>
        /// Orders persons by their ToString text. Both null and non-Person objects count as smaller
        /// than this person.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // A null argument sorts before any person.
                return 1;
            }
            Person otherPerson = obj as Person;
            if (otherPerson != null) {
                // Uses string.CompareTo, which is culture-sensitive. For example, a person whose
                // ToString is "Adams" against one whose ToString is "Baker" gives a negative
                // result.
                return this.ToString().CompareTo(otherPerson.ToString());
            }
            else
            {
                // A non-Person argument also returns 1, so mixed lists put persons after other
                // objects.
                return 1;
            }
        }
        
        #region IProcessTemplateList
        /// <summary>
        /// Picks the price group set for the given process type. Each if tests a different type, so
        /// at most one of them assigns. A null type returns null.
        /// </summary>
        public PriceGroup GetPriceGroupForProcessType(ProcessType type, ProcessVariation variation = null)
        {
            PriceGroup returnValue = null;
            if (type != null)
            {
                if (type == ProcessType.RentalProcess) returnValue = PriceGroup;
                if (type == ProcessType.InstallationProcess) returnValue = InstallationPriceGroup;
                if (type == ProcessType.ManufacturingProcess) returnValue = ManufacturingPriceGroup;
                if (type == ProcessType.SellingProcess) returnValue = SellingPriceGroup;
                if (type == ProcessType.CharterProcess) returnValue = CharterPriceGroup;
                if (type == ProcessType.PurchaseProcess) returnValue = PurchasePriceGroup;
                if (type == ProcessType.ServiceProcess) returnValue = ServicePriceGroup;
            }

            // When the type-specific price group is unset, or the type matches none of the seven,
            // the rental-level PriceGroup is used. For example, SellingProcess with no
            // SellingPriceGroup returns PriceGroup.
            if (type != null && returnValue == null) returnValue = PriceGroup;

            return returnValue;
        }

        /// <summary>
        /// Each branch prefers the loaded Tax object. If that is null, it resolves the stored
        /// hashcode through DataCollection.CurrentInstance.TaxCollection, so a tax that has not
        /// been loaded yet can still be found.
        /// </summary>
        public Tax GetTaxForProcessType(ProcessType type, ProcessVariation variation = null)
        {
            Tax returnValue = null;
            if (type != null)
            {
                if (type == ProcessType.RentalProcess) returnValue = Tax ?? DataCollection.CurrentInstance.TaxCollection[TaxHashcode];
                if (type == ProcessType.InstallationProcess) returnValue = InstallationTax ?? DataCollection.CurrentInstance.TaxCollection[InstallationTaxHashcode];
                if (type == ProcessType.ManufacturingProcess) returnValue = ManufacturingTax ?? DataCollection.CurrentInstance.TaxCollection[ManufacturingTaxHashcode];
                if (type == ProcessType.SellingProcess) returnValue = SellingTax ?? DataCollection.CurrentInstance.TaxCollection[SellingTaxHashcode];
                if (type == ProcessType.CharterProcess) returnValue = CharterTax ?? DataCollection.CurrentInstance.TaxCollection[CharterTaxHashcode];
                if (type == ProcessType.PurchaseProcess) returnValue = PurchaseTax ?? DataCollection.CurrentInstance.TaxCollection[PurchaseTaxHashcode];
                if (type == ProcessType.ServiceProcess) returnValue = ServiceTax ?? DataCollection.CurrentInstance.TaxCollection[ServiceTaxHashcode];
            }

            // Same fallback as for price groups. The rental-level Tax, or its hashcode lookup,
            // covers unmatched types or a null result.
            if (type != null && returnValue == null) returnValue = Tax ?? DataCollection.CurrentInstance.TaxCollection[TaxHashcode];

            return returnValue;
        }

        /// <summary>
        /// Same per-type selection as for tax, resolved through ShippingCollection, with an extra
        /// override for reminder variations below.
        /// </summary>
        public Shipping GetShippingForProcessType(ProcessType type, ProcessVariation variation = null)
        {
            Shipping returnValue = null;
            if (type != null)
            {
                if (type == ProcessType.RentalProcess) returnValue = Shipping ?? DataCollection.CurrentInstance.ShippingCollection[ShippingHashcode];
                if (type == ProcessType.InstallationProcess) returnValue = InstallationShipping ?? DataCollection.CurrentInstance.ShippingCollection[InstallationShippingHashcode];
                if (type == ProcessType.ManufacturingProcess) returnValue = ManufacturingShipping ?? DataCollection.CurrentInstance.ShippingCollection[ManufacturingShippingHashcode];
                if (type == ProcessType.SellingProcess) returnValue = SellingShipping ?? DataCollection.CurrentInstance.ShippingCollection[SellingShippingHashcode];
                if (type == ProcessType.CharterProcess) returnValue = CharterShipping ?? DataCollection.CurrentInstance.ShippingCollection[CharterShippingHashcode];
                if (type == ProcessType.PurchaseProcess) returnValue = PurchaseShipping ?? DataCollection.CurrentInstance.ShippingCollection[PurchaseShippingHashcode];
                if (type == ProcessType.ServiceProcess) returnValue = ServiceShipping ?? DataCollection.CurrentInstance.ShippingCollection[ServiceShippingHashcode];
            }

            // The reminder override runs after the type branches, so it replaces any type-specific
            // shipping. It does not check type. For example, a null type with variation Reminder2
            // still returns ReminderShipping or its hashcode lookup.
            if (variation != null && variation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3)) returnValue = ReminderShipping ?? DataCollection.CurrentInstance.ShippingCollection[ReminderShippingHashcode];
            
            // The base Shipping fills in only when a type was given and neither the type branch
            // nor the reminder override produced a value.
            if (type != null && returnValue == null) returnValue = Shipping ?? DataCollection.CurrentInstance.ShippingCollection[ShippingHashcode];

            return returnValue;
        }

        /// <summary>
        /// Return shipping has branches for five process types only. A SellingProcess or
        /// PurchaseProcess reaches the reminder check and then the fallback below.
        /// </summary>
        public Shipping GetShippingReturnForProcessType(ProcessType type, ProcessVariation variation = null)
        {
            Shipping returnValue = null;
            if (type != null)
            {
                if (type == ProcessType.RentalProcess) returnValue = ShippingReturn ?? DataCollection.CurrentInstance.ShippingCollection[ShippingReturnHashcode];
                if (type == ProcessType.InstallationProcess) returnValue = InstallationShippingReturn ?? DataCollection.CurrentInstance.ShippingCollection[InstallationShippingReturnHashcode];
                if (type == ProcessType.ManufacturingProcess) returnValue = ManufacturingShippingReturn ?? DataCollection.CurrentInstance.ShippingCollection[ManufacturingShippingReturnHashcode];
                if (type == ProcessType.CharterProcess) returnValue = CharterShippingReturn ?? DataCollection.CurrentInstance.ShippingCollection[CharterShippingReturnHashcode];
                if (type == ProcessType.ServiceProcess) returnValue = ServiceShippingReturn ?? DataCollection.CurrentInstance.ShippingCollection[ServiceShippingReturnHashcode];
            }

            // Reminder variations take ReminderShippingReturn or its hashcode lookup, overriding
            // the type branch.
            if (variation != null && variation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3)) returnValue = ReminderShippingReturn ?? DataCollection.CurrentInstance.ShippingCollection[ReminderShippingReturnHashcode];

            // The fallback is the outbound Shipping, not ShippingReturn. So a type with no return
            // shipping set gets the base shipping.
            if (type != null && returnValue == null) returnValue = Shipping ?? DataCollection.CurrentInstance.ShippingCollection[ShippingHashcode];

            return returnValue;
        }

        /// <summary>
        /// Same structure as the shipping lookup: a per-type Payment or its PaymentCollection
        /// hashcode lookup, then the reminder override, then the rental-level fallback.
        /// </summary>
        public Payment GetPaymentForProcessType(ProcessType type, ProcessVariation variation = null)
        {
            Payment returnValue = null;
            if (type != null)
            {
                if (type == ProcessType.RentalProcess) returnValue = Payment ?? DataCollection.CurrentInstance.PaymentCollection[PaymentHashcode];
                if (type == ProcessType.InstallationProcess) returnValue = InstallationPayment ?? DataCollection.CurrentInstance.PaymentCollection[InstallationPaymentHashcode];
                if (type == ProcessType.ManufacturingProcess) returnValue = ManufacturingPayment ?? DataCollection.CurrentInstance.PaymentCollection[ManufacturingPaymentHashcode];
                if (type == ProcessType.SellingProcess) returnValue = SellingPayment ?? DataCollection.CurrentInstance.PaymentCollection[SellingPaymentHashcode];
                if (type == ProcessType.CharterProcess) returnValue = CharterPayment ?? DataCollection.CurrentInstance.PaymentCollection[CharterPaymentHashcode];
                if (type == ProcessType.PurchaseProcess) returnValue = PurchasePayment ?? DataCollection.CurrentInstance.PaymentCollection[PurchasePaymentHashcode];
                if (type == ProcessType.ServiceProcess) returnValue = ServicePayment ?? DataCollection.CurrentInstance.PaymentCollection[ServicePaymentHashcode];
            }

            // For any reminder variation, the reminder payment replaces whatever the type branch
            // chose.
            if (variation != null && variation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3)) returnValue = ReminderPayment ?? DataCollection.CurrentInstance.PaymentCollection[ReminderPaymentHashcode];

            // Applies only when a type was given and nothing above yielded a payment.
            if (type != null && returnValue == null) returnValue = Payment ?? DataCollection.CurrentInstance.PaymentCollection[PaymentHashcode];

            return returnValue;
        }

        /// <summary>
        /// Valuta settings have no hashcode lookup, so only the loaded fields on this person are
        /// read.
        /// </summary>
        public SpecialDateRelativeDayOfMonth GetValutaForProcessType(ProcessType type, ProcessVariation variation = null)
        {
            SpecialDateRelativeDayOfMonth returnValue = null;
            if (type != null)
            {
                if (type == ProcessType.RentalProcess) returnValue = Valuta;
                if (type == ProcessType.InstallationProcess) returnValue = InstallationValuta;
                if (type == ProcessType.ManufacturingProcess) returnValue = ManufacturingValuta;
                if (type == ProcessType.SellingProcess) returnValue = SellingValuta;
                if (type == ProcessType.CharterProcess) returnValue = CharterValuta;
                if (type == ProcessType.PurchaseProcess) returnValue = PurchaseValuta;
                if (type == ProcessType.ServiceProcess) returnValue = ServiceValuta;
            }

            // Reminder variations use ReminderValuta even if a type-specific valuta was found. A
            // null ReminderValuta then falls through to the fallback when a type was given.
            if (variation != null && variation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3)) returnValue = ReminderValuta;

            // The rental-level Valuta fills in for an unset or unmatched type. A null type without
            // a reminder variation returns null.
            if (type != null && returnValue == null) returnValue = Valuta;

            return returnValue;
        }
        #endregion
    }
}
