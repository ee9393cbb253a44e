using IxriNo.DataWarehouse.Models.Enum;
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class PricePresentationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// SelectedPricePresentation: Die neue ausgewählte Preisdarstellung
        /// </summary>
        public PricePresentation SelectedPricePresentation;
        /// <summary>
        /// PreviousPricePresentation: Die Preisdarstellung, die VORHER gesetzt war.
        /// Wichtig: Daran kann geprüft werden, ob eine Änderung im Cockpit vorgenommen wurde.
        /// </summary>
        public PricePresentation PreviousPricePresentation;

        /// <summary>
        /// Leaves both fields at their defaults for the caller to assign.
        /// </summary>
        public PricePresentationChangedEventArgs()
        {
            
        }

        /// <summary>
        /// Only the new presentation is set. PreviousPricePresentation keeps its default, so the
        /// comparison described above needs the two-argument constructor.
        /// </summary>
        public PricePresentationChangedEventArgs(PricePresentation pricePresentation)
        {
            SelectedPricePresentation = pricePresentation;
        }
        public PricePresentationChangedEventArgs(PricePresentation pricePresentation, PricePresentation previousPricePresentation)
        {
            SelectedPricePresentation = pricePresentation;
            PreviousPricePresentation = previousPricePresentation;
        }
    }
}
