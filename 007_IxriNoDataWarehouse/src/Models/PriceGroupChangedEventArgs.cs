using IxriNo.DataWarehouse.Models.Enum;
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class PriceGroupChangedEventArgs : EventArgs
    {
        /// <summary>
        /// SelectedPriceGroup: Die neue ausgewählte PriceGroup
        /// </summary>
        public PriceGroup SelectedPriceGroup;

        /// <summary>
        /// PreviousPriceGroup: Die PriceGroup, die VORHER gesetzt war.
        /// Wichtig: Daran kann geprüft werden, ob eine Änderung im Cockpit vorgenommen wurde.
        /// </summary>
        public PriceGroup PreviousPriceGroup;

        /// <summary>
        /// Both fields keep their defaults until assigned.
        /// </summary>
        public PriceGroupChangedEventArgs()
        {
            
        }

        /// <summary>
        /// Sets only SelectedPriceGroup. PreviousPriceGroup keeps its default, so a change check
        /// against it needs the two-argument form.
        /// </summary>
        public PriceGroupChangedEventArgs(PriceGroup priceGroup)
        {
            SelectedPriceGroup = priceGroup;
        }
        public PriceGroupChangedEventArgs(PriceGroup priceGroup, PriceGroup previousPriceGroup)
        {
            SelectedPriceGroup = priceGroup;
            PreviousPriceGroup = previousPriceGroup;
        }
    }
}
