using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Venue editing reuses the general address control shared with person forms; only the storable
    /// type differs.
    /// </summary>
    public class VenuePostalAddressHandler : PersonHandlerGeneralAddressUserControl, IStorableHandlerUserControl<Venue>, IStorableHandlerUserControl
    {

        #region Properties

        public Venue CurrentStorable { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Set current data context to the given storable
        /// </summary>
        /// <param name="storable">The storable to be displayed and edited</param>
        public void AugmentForm(Venue storable)
        {
            // This forwards to the base form so the typed interface method and the base address
            // form show the same venue.
            base.AugmentForm(storable);
        }

        #endregion
    }
}
