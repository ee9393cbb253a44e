using IxriNo.Core.Models;
using IxriNo.Core.Models.Enum;
using IxriNo.DataWarehouse.Controller;

using System;
using System.Collections.Generic;
using System.Text;

using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Class Payment.
    /// Implements the <see cref="IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase" />
    /// Implements the <see cref="System.IComparable" />
    /// </summary>
    /// <seealso cref="IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase" />
    /// <seealso cref="System.IComparable" />
    [StorableClass(TableName = "payments", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Payment : StorableBase, IComparable
    {
        /// <summary>
        /// Gets or sets the default for process type.
        /// </summary>
        /// <value>The default for process type.</value>
        [StorableProperty(ColumnOverrideName = "DefaultForProcessType")]
        public DefaultForType DefaultForProcessType
        {
            get => _defaultForType;
            set
            {
                // Null becomes DefaultForType.Undefined, so the property never returns null after
                // a set.
                if (value == null)
                {
                    value = DefaultForType.Undefined;
                }
                SetPropertyField(ref _defaultForType, value, "DefaultForProcessType");
            }
        }
        /// <summary>
        /// The default for type
        /// </summary>
        private DefaultForType _defaultForType = DefaultForType.Undefined;

        /// <summary>
        /// Gets or sets the created.
        /// </summary>
        /// <value>The created.</value>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        /// <summary>
        /// Gets or sets the changed.
        /// </summary>
        /// <value>The changed.</value>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value><c>true</c> if this instance is deleted; otherwise, <c>false</c>.</value>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is default.
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        public bool IsDefault
        {
            // False whenever no DataCollection instance exists. Otherwise it compares this payment
            // with the configured default payment using ==.
            get => (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings.DefaultPayment == this);
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            // Reads the default-language translation and returns null when none exists. The setter
            // adds that translation if it is missing.
            get => TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Name;
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Name = value;
        }
        /// <summary>
        /// Gets or sets the name translated.
        /// </summary>
        /// <value>The name translated.</value>
        public string NameTranslated
        {
            // Same as Name, but for the current UI language, which may differ from the default
            // language.
            get => TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage)?.Name;
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage).Name = value;
        }

        /// <summary>
        /// The name of the generic number prefix
        /// </summary>
        private string _genericNumberPrefix;
        /// <summary>
        /// Gets or sets the name of the generic number prefix
        /// </summary>
        /// <value>The name of the generic number prefix.</value>
        [StorableProperty]
        public string GenericNumberPrefix
        {
            get => _genericNumberPrefix;
            set => SetPropertyField(ref _genericNumberPrefix, value, "GenericNumberPrefix");

        }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get => TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Description;
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Description = value;
            
        }
        /// <summary>
        /// Gets or sets the description translated.
        /// </summary>
        /// <value>The description translated.</value>
        public string DescriptionTranslated
        {
            get => TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage)?.Description;
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage).Description = value;
        }

        /// <summary>
        /// The value
        /// </summary>
        private int _value;
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [StorableProperty]
        public int Value
        {
            get => _value;
            set => SetPropertyField(ref _value, value, "Value");
        }

        /// <summary>
        /// Gets a value indicating whether this instance is advance payment.
        /// </summary>
        /// <value><c>true</c> if this instance is advance payment; otherwise, <c>false</c>.</value>
        public bool IsAdvancePayment
        {
            get
            {
                // A Value of 0 marks an advance payment. Negative values are not treated as one.
                return Value == 0;
            }
        }

        /// <summary>
        /// The discount
        /// </summary>
        private decimal _discount;
        /// <summary>
        /// Gets or sets the discount.
        /// </summary>
        /// <value>The discount.</value>
        [StorableProperty]
        public decimal Discount
        {
            get => _discount;
            set => SetPropertyField(ref _discount, value, "Discount");

        }

        /// <summary>
        /// The discount value
        /// </summary>
        private int _discountValue;
        /// <summary>
        /// Gets or sets the discount value.
        /// </summary>
        /// <value>The discount value.</value>
        [StorableProperty]
        public int DiscountValue
        {
            get => _discountValue;
            set => SetPropertyField(ref _discountValue, value, "DiscountValue");
        }

        private bool _directDebit;
        [StorableProperty]
        public bool DirectDebit
        {
            get => _directDebit;
            set => SetPropertyField(ref _directDebit, value, "DirectDebit");
        }

        private bool _isCash;
        [StorableProperty]
        public bool IsCash
        {
            get => _isCash;
            set => SetPropertyField(ref _isCash, value, "IsCash");
        }

        /// <summary>
        /// Diese Methode macht eine tiefe Kopie von diesem Payment Objekt und gengiert diese als Referenz retour
        /// </summary>
        /// <param name="payment">Zeigt auf das geklonte Objekt</param>
        public void Copy(ref Payment payment)
        {
            // Name and Description are written into the target's default-language translation
            // before CopyTranslations runs. Hashcode, dates and DefaultForProcessType are not
            // copied.
            payment.Name = Name;
            payment.Description = Description;
            payment.Value = Value;
            payment.Discount = Discount;
            payment.DiscountValue = DiscountValue;
            payment.GenericNumberPrefix = GenericNumberPrefix;
            payment.DirectDebit = DirectDebit;
            payment.IsCash = IsCash;
            TranslationController.CopyTranslations(this, payment);
        }
        /// <summary>
        /// Diese Methode macht eine tiefe Kopie von diesem Objekt und gengiert diese als Referenz retour
        /// </summary>
        /// <param name="payment"></param>
        public void Copy(ref ProcessPaymentCopy payment)
        {
            // The same field list as the Payment overload, but the target is a ProcessPaymentCopy.
            payment.Name = Name;
            payment.Description = Description;
            payment.Value = Value;
            payment.Discount = Discount;
            payment.DiscountValue = DiscountValue;
            payment.GenericNumberPrefix = GenericNumberPrefix;
            payment.DirectDebit = DirectDebit;
            payment.IsCash = IsCash;
            TranslationController.CopyTranslations(this, payment);
        }

        public string CustomNameAddition { get; set; }
        /// <summary>
        /// Gets a non translated string that represents the current object.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public string DisplayNameNonTranslated
        {
            get
            {
                System.Text.StringBuilder nameRepr = new System.Text.StringBuilder();

                // Name 30, Discount 2 gives "Name (30, 2.00%)", with the number formatted in the
                // current culture. An empty name or a negative Value gives an empty string.
                // CustomNameAddition is not used here.
                if (!string.IsNullOrEmpty(Name) && Value >= 0 && Discount > 0M)
                    nameRepr.Append(Name + " (" + Value.ToString() + ", " + Discount.ToString("N2") + "%)");
                else if (!string.IsNullOrEmpty(Name) && Value >= 0)
                    nameRepr.Append(Name + " (" + Value.ToString() + ")");

                return nameRepr.ToString();
            }
        }

        /// <summary>
        /// Gets a translated string that represents the current object.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            System.Text.StringBuilder nameRepr = new System.Text.StringBuilder();

            // The same format as DisplayNameNonTranslated, but built from the current-language
            // name.
            if (!string.IsNullOrEmpty(NameTranslated) && Value >= 0 && Discount > 0M)
                nameRepr.Append(NameTranslated + " (" + Value.ToString() + ", " + Discount.ToString("N2") + "%)");
            else if (!string.IsNullOrEmpty(NameTranslated) && Value >= 0)
                nameRepr.Append(NameTranslated + " (" + Value.ToString() + ")");

            return nameRepr.ToString();
        }

        /// <summary>
        /// Vergleicht aktuelles Objekt mit dem Objekt „obj“.
        /// </summary>
        /// <param name="obj">Vergleicht aktuelles Objekt mit dem Objekt „obj“</param>
        /// <returns>Wert, der angibt, ob das Objekt kleiner ist, gleich oder größer dem Objekt „obj“.</returns>
        public int CompareTo(Object obj)
        {
            // Sorts by the translated display text, so the order depends on the current UI
            // language. A null argument throws.
            return this.ToString().CompareTo(obj.ToString());
        }

        /// <summary>
        /// The translations
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.Bound, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<PaymentText> Translations { get; set; } = new List<PaymentText>();
    }
}
