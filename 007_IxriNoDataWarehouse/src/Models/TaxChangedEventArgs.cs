using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class TaxChangedEventArgs : EventArgs
    {
        /// <summary>
        /// SelectedTax: Die neue ausgewählte Steuer
        /// </summary>
        public Tax SelectedTax;
        /// <summary>
        /// PreviousTax: Die Steuer, die VORHER gesetzt war.
        /// Wichtig: Daran kann geprüft werden, ob eine Änderung im Cockpit vorgenommen wurde.
        /// </summary>
        public Tax PreviousTax;

        /// <summary>
        /// Both fields keep their defaults.
        /// </summary>
        public TaxChangedEventArgs()
        {
            
        }

        /// <summary>
        /// PreviousTax stays at its default here, so the change check described above needs the
        /// two-argument constructor.
        /// </summary>
        public TaxChangedEventArgs(Tax tax)
        {
            SelectedTax = tax;
        }
        public TaxChangedEventArgs(Tax tax, Tax previousTax)
        {
            SelectedTax = tax;
            PreviousTax = previousTax;
        }
    }
}
