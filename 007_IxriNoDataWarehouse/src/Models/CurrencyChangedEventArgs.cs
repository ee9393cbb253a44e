using IxriNo.DataWarehouse.Models.Enum;
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class CurrencyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// SelectedCurrency: Die neue ausgewählte Währung
        /// </summary>
        public Currency SelectedCurrency;
        /// <summary>
        /// PreviousCurrency: Die Currency, die VORHER gesetzt war.
        /// Wichtig: Daran kann geprüft werden, ob eine Änderung im Cockpit vorgenommen wurde.
        /// </summary>
        public Currency PreviousCurrency;

        /// <summary>
        /// Leaves both fields at their defaults.
        /// </summary>
        public CurrencyChangedEventArgs()
        {
            
        }

        /// <summary>
        /// PreviousCurrency keeps its default here, so comparing against it only means something
        /// with the two-argument constructor.
        /// </summary>
        public CurrencyChangedEventArgs(Currency Currency)
        {
            SelectedCurrency = Currency;
        }
        public CurrencyChangedEventArgs(Currency Currency, Currency previousCurrency)
        {
            SelectedCurrency = Currency;
            PreviousCurrency = previousCurrency;
        }
    }
}
