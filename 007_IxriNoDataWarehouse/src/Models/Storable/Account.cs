/*
 * Defines a stored ledger account, kept in the "accounts" table, that an import can also fill one
 * value at a time by key. ImportableProperties lists the importable columns with translated
 * captions, and SetProperty assigns incoming values by case-insensitive key. The Clone overloads
 * copy values onto a target object the caller supplies; they never create one, so the target must
 * be non-null. ToString builds "Name (Number)", and CompareTo orders accounts by that text.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Datawarehouseobjekt Sachkonto
    /// </summary>
    [StorableClass("accounts", "DateCreated", "DateChanged", "Deleted")]
    public class Account : StorableBase, IImportable, IComparable
    {
        /// <summary>
        /// Importeigenschaft
        /// </summary>
        public static List<ImportableProperty> ImportableProperties
        {
            // The getter builds a new list on every read, so translations are looked up at that
            // moment and a caller may change the returned list without affecting later reads. Only
            // Name and Number are marked required.
            get
            {
                var list = new List<ImportableProperty>();
                list.Add(new ImportableProperty()
                {
                    Property = "Name",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridName"),
                    IsRequired = true,
                    ConversionType = ImportConversionType.String

                });
                list.Add(new ImportableProperty()
                {
                    Property = "Number",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridNumber"),
                    IsRequired = true,
                    ConversionType = ImportConversionType.String
                });
                // LastBookingDate is optional and uses the Date conversion. SetProperty ignores a
                // null value for this key, so any earlier date stays in place.
                list.Add(new ImportableProperty()
                {
                    Property = "LastBookingDate",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridLastBookingDate"),
                    ConversionType = ImportConversionType.Date
                });
                // TaxName and TaxValue share PropertyGroup "Tax" and the Tax conversion. Each
                // caption has the form "caption (group caption)". These two look up translations
                // through DataCollection.CurrentInstance.Configuration, while the three entries
                // above use Configuration.Instance. SetProperty takes a Tax object under the key
                // "Tax", which matches this group name.
                list.Add(new ImportableProperty()
                {
                    Property = "TaxName",
                    Name = String.Format("{0} ({1})", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridTaxName"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ImportGroupTax")),
                    PropertyGroup = "Tax",
                    ConversionType = ImportConversionType.Tax

                });
                list.Add(new ImportableProperty()
                {
                    Property = "TaxValue",
                    Name = String.Format("{0} ({1})", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridTaxValue"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ImportGroupTax")),
                    PropertyGroup = "Tax",
                    ConversionType = ImportConversionType.Tax
                });

                return list;
            }
        }

        #region Column

        #region SourceHashcode

        /// <summary>
        /// Unlike the other columns, SourceHashcode has no StorableProperty attribute, and no Clone
        /// overload copies it.
        /// </summary>
        private string _sourceHashcode;
        /// <summary>
        /// Quellhashcode (Migration)
        /// </summary>
        /// <value>
        /// The source hashcode.
        /// </value>
        public string SourceHashcode
        {
            get { return _sourceHashcode; }
            // The property name is passed as a string literal here, so renaming the property means
            // updating this string as well.
            set { SetPropertyField<string>(ref _sourceHashcode, value, "SourceHashcode"); }
        }

        #endregion

        #region Number

        private string _number;
        /// <summary>
        /// Kontonummer
        /// </summary>
        /// <value>
        /// The number.
        /// </value>
        [StorableProperty]
        public string Number
        {
            get { return _number; }
            set { SetPropertyField<string>(ref _number, value, "Number"); }
        }

        #endregion

        #region Name

        private string _name;
        /// <summary>
        /// Kontoname
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField<string>(ref _name, value, "Name"); }
        }

        #endregion


        #region LastBookingDate

        /// <summary>
        /// This is nullable, so an account can have no booking date at all.
        /// </summary>
        private DateTime? _lastBookingDate;

        /// <summary>
        /// Letztes Buchungsdatum
        /// </summary>
        /// <value>
        /// The last booking date.
        /// </value>
        [StorableProperty]
        public DateTime? LastBookingDate
        {
            get { return _lastBookingDate; }
            set { SetPropertyField<DateTime?>(ref _lastBookingDate, value, "LastBookingDate"); }
        }

        #endregion

        #region Tax

        /// <summary>
        /// Tax is mapped as an object association rather than a plain column value.
        /// </summary>
        private Tax _tax;
        /// <summary>
        /// Bdstg
        /// </summary>
        /// <value>
        /// The tax.
        /// </value>
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public Tax Tax
        {
            get { return _tax; }
            set { SetPropertyField<Tax>(ref _tax, value, "Tax"); }
        }
        #endregion

        #region TurnoverGroup

        /// <summary>
        /// TurnoverGroup is also an association. It is not in the import list, and only the Account
        /// overload of Clone copies it.
        /// </summary>
        private TurnoverGroup _turnoverGroup;
        /// <summary>
        /// teilweise gleich mit Steuersatz (zB: 19%)
        /// </summary>
        /// <value>
        /// The turnover group.
        /// </value>
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public TurnoverGroup TurnoverGroup
        {
            get { return _turnoverGroup; }
            set { SetPropertyField<TurnoverGroup>(ref _turnoverGroup, value, "TurnoverGroup"); }
        }

        #endregion
        /// <summary>
        /// Created, Changed and IsDeleted hide the base members with `new` so they can carry
        /// attributes that map them to the DateCreated, DateChanged and Deleted columns named on
        /// the class. Both accessors delegate to base, so there is no separate state.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        #endregion

        #region Clone
        /// <summary>
        /// Clone Implementierung des Account
        /// </summary>
        /// <param name="clonedAccount">Returns the cloned Account as reference</param>
        public void Clone(ref Account clonedAccount)
        {
            // The ref parameter is never reassigned, so clonedAccount must already exist.
            // Hashcode, SourceHashcode and the timestamps are not copied. Tax and TurnoverGroup
            // are shared as references, not duplicated.
            clonedAccount.Number = this.Number;
            clonedAccount.Name = this.Name;
            clonedAccount.LastBookingDate = this.LastBookingDate;
            clonedAccount.Tax = this.Tax;
            clonedAccount.TurnoverGroup = this.TurnoverGroup;
        }

        /// <summary>
        /// Clones the specified cloned account.
        /// </summary>
        /// <param name="clonedAccount">The cloned account.</param>
        public void Clone(ref DownPaymentAccountCopy clonedAccount)
        {
            // DownPaymentAccountCopy receives the same fields as the Account overload except
            // TurnoverGroup.
            clonedAccount.Number = this.Number;
            clonedAccount.Name = this.Name;
            clonedAccount.LastBookingDate = this.LastBookingDate;
            clonedAccount.Tax = this.Tax;        }

        /// <summary>
        /// Clones the specified cloned account.
        /// </summary>
        /// <param name="clonedAccount">The cloned account.</param>
        public void Clone(ref PositionAccountCopy clonedAccount)
        {
            // PositionAccountCopy likewise receives Number, Name, LastBookingDate and Tax only.
            clonedAccount.Number = this.Number;
            clonedAccount.Name = this.Name;
            clonedAccount.LastBookingDate = this.LastBookingDate;
            clonedAccount.Tax = this.Tax;
        }
        #endregion

        /// <summary>
        /// Setze die Properties anhand der ImportListe
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetProperty(String key, Object value)
        {
            // Each key is compared case-insensitively, so "name" and "NAME" both set Name. An
            // unknown key matches no branch and changes nothing.
            try
            {
                if (String.Compare(key, "Name", true) == 0)
                {
                    // Convert.ToString turns a null value into an empty string, so the name is
                    // cleared rather than set to null.
                    Name = Convert.ToString(value);
                }
                if (String.Compare(key, "Number", true) == 0)
                {
                    Number = Convert.ToString(value);
                }
                if (String.Compare(key, "LastBookingDate", true) == 0)
                {
                    if (value != null)
                    {
                        // Convert.ToDateTime parses strings with the current culture. A value it
                        // cannot convert throws, and that exception reaches the catch below.
                        LastBookingDate = Convert.ToDateTime(value);
                    }
                }
                if (String.Compare(key, "Tax", true) == 0)
                {
                    // The `as` cast yields null for any value that is not a Tax, so a value of the
                    // wrong type clears Tax without throwing.
                    Tax = value as Tax;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Writes the exception text plus the failing key on a new line to the configured
                // log path. `throw;` then rethrows with the original stack trace, so the caller
                // still sees the failure.
                new ExceptionLog(ex.ToString() + String.Format("{0}Key = {1}", Environment.NewLine, key), DataCollection.CurrentInstance.Configuration.LogPath, this);
                throw;
            }
        }


        #region IComparable
        /// <summary>
        /// Compares the name
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Compares the "Name (Number)" texts with a culture-sensitive, case-sensitive
            // comparison; for example, "Bank (1200)" sorts before "Cash (1000)". A null obj
            // compares as null, which sorts before any string, so the result is positive. An
            // object of another type is compared by its own ToString.
            return String.Compare(this.ToString(), obj != null ? obj.ToString() : null);
        }
        #endregion



        /// <summary>
        /// ToString Method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Reads the fields directly, so a missing name yields text such as " (1200)".
            return String.Format("{0} ({1})", this._name, this._number);
        }

        /// <summary>
        /// Gets the tax column.
        /// </summary>
        public String TaxColumn
        {
            get
            {

                // Returns an empty string rather than null when no tax is set.
                if (_tax != null)
                    return _tax.ToString();
                return String.Empty;
            }
        }
    }
}
