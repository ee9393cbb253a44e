/*
 * Defines a stored exchange rate: a factor from a base currency to a target currency, tied to an
 * owner by hashcode. Clone copies the two currencies and the factor. CloneAndSave uses Clone to
 * create a new rate for another owner, hands it to StoringProcessor and adds it to the shared
 * DataCollection. Display text joins both currency names, while sorting uses only the target
 * currency's name.
 */
using System;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    using Core.Storing;
    using Core.Storing.Attributes;

    [StorableClass(TableName = "exchangerates")]
    public class ExchangeRate : StorableBase, IComparable, ICloneable<ExchangeRate>
    {
        private string _ownerHashcode;
        private Currency _baseCurrency;
        private Currency _targetCurrency;
        private decimal _factor;

        [StorableProperty]
        public string OwnerHashcode
        {
            get { return _ownerHashcode; }
            set { SetPropertyField(ref _ownerHashcode, value); }
        }

        /// <summary>
        /// The column names differ from the property names, so renaming the property leaves the
        /// stored column unchanged.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "BaseCurrencyValue")]
        public Currency BaseCurrency
        {
            get
            {
                return _baseCurrency;
            }
            set { SetPropertyField(ref _baseCurrency, value); }
        }

        [StorableProperty(ColumnOverrideName = "CurrencyValue")]
        public Currency TargetCurrency
        {
            get
            {
                return _targetCurrency;
            }
            set { SetPropertyField(ref _targetCurrency, value); }
        }

        [StorableProperty]
        public decimal Factor
        {
            get
            {
                return _factor;
            }
            set { SetPropertyField(ref _factor, value); }
        }

        /// <summary>
        /// OwnerHashcode is not copied, so callers set it themselves, as CloneAndSave does.
        /// </summary>
        public void Clone(ref ExchangeRate cloned)
        {
            cloned.BaseCurrency = BaseCurrency;
            cloned.TargetCurrency = TargetCurrency;
            cloned.Factor = Factor;


        }

        /// <summary>
        /// Before storing, the clone is flagged as loaded, unchanged and not yet stored. Only after
        /// StoringProcessor.HandleStorable runs is it added to the in-memory ExchangeRates list.
        /// </summary>
        public void CloneAndSave(string newOwnerHashcode)
        {
            var clone = new ExchangeRate();
            Clone(ref clone);
            clone.OwnerHashcode = newOwnerHashcode;
            clone.IsLoaded = true;
            clone.HasChanged = false;
            clone.IsStored = false;
            StoringProcessor.HandleStorable(clone);
            DataCollection.CurrentInstance.ExchangeRates.Add(clone);
        }

        public override string ToString()
        {
            // Both currencies are dereferenced here, so both must be set before display.
            return BaseCurrency.DisplayName + " - " + TargetCurrency.DisplayName;
        }


        /// <summary>
        /// Because this is an explicit interface implementation, it is reachable only through
        /// IComparable. It orders by target currency name alone, so rates that differ only in base
        /// currency compare equal. An argument that is not an ExchangeRate is compared as null.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            var rate = obj as ExchangeRate;
            return string.Compare(TargetCurrency.DisplayName, rate?.TargetCurrency.DisplayName);
        }
    }
}
