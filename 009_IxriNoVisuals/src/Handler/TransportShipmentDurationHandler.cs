/*
 * Builds a form for creating a shipment duration: one generic panel with five bound fields (name,
 * shipping days, shipping type, source and target warehouse), opened on a new, empty duration.
 * Save runs the generic save, and only if that succeeds does it mark the duration changed, hand it
 * to StoringProcessor and add it to the data collection's durations. Validate relies entirely on
 * the generic check.
 */
namespace IxriNo.Visuals.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Handler.Generic;
    using IxriNo.Visuals.Handler.Generic.Elements;
    using IxriNo.Visuals.Models;
    using System.Collections.Generic;

    /// <summary>
    /// The handler transport shipment duration.
    /// </summary>
    public class TransportShipmentDurationHandler : GenericHandler<TransportShipmentDuration>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TransportShipmentDurationHandler"/> class.
        /// </summary>
        /// <param name="dataCollection">
        /// The data collection.
        /// </param>
        public TransportShipmentDurationHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            // The window holds a single panel, so this list has just one entry when it is passed
            // to BuildUI.
            var controls = new List<IStorableHandlerUserControl<TransportShipmentDuration>>();
            var pnlShipmentDuration = new GenericUserControl<TransportShipmentDuration>();
            var elements = new List<IGenericUserControlElement>();

            elements.Add(new StringGenericUserControlElement { BindingPath = "Name", LabelText = "FormName" });
            elements.Add(new IntGenericUserControlElement { BindingPath = "ShippingDays", LabelText = "FormShippingDays" });
            // Source and target warehouse choices come from the same dataCollection.Warehouse
            // list.
            elements.Add(new ComboBoxGenericUserControlElement { BindingPath = "TransportShippingType", LabelText = "FormShippingType", ItemsSource = dataCollection.TransportTypeCollection });
            elements.Add(new ComboBoxGenericUserControlElement { BindingPath = "SourceWarehouse", LabelText = "FormSourceWarehouse", ItemsSource = dataCollection.Warehouse });
            elements.Add(new ComboBoxGenericUserControlElement { BindingPath = "TargetWarehouse", LabelText = "FormTargetWarehouse", ItemsSource = dataCollection.Warehouse });

            pnlShipmentDuration.BuildUI(elements);
            controls.Add(pnlShipmentDuration);

            this.BuildUI(controls);
            // The window title is looked up by the handler's class name in the configuration's
            // translation collection.
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TransportShipmentDurationHandler");

            // The constructor opens the form on a freshly created duration that is flagged as
            // loaded.
            var s = new TransportShipmentDuration();
            s.IsLoaded = true;

            AugmentForm(s);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The save.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool Save()
        {
            // Saved is set here, so a failed generic save returns false and skips storing.
            Saved = this.SaveGeneric();
            if (Saved)
            {
                this.CurrentStorable.HasChanged = true;
                StoringProcessor.HandleStorable(CurrentStorable);
                this._dataCollection.TransportShipmentDurations.AddUnique(CurrentStorable);
            }

            return Saved;
        }

        /// <summary>
        /// The validate.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool Validate()
        {
            // No checks specific to shipment durations are added on top of the generic validation.
            return this.ValidateGeneric();
        }

        #endregion
    }
}
