/*
 * Marks each transport shipment source position as OK or not, with the reasons joined into one
 * text. Execute first adds the transport process shipping days, the shipment's extra handling days
 * and three lead times from the export settings into one business-day duration. It projects an
 * arrival date from StartTime, or from now if StartTime is not set. It then checks every position
 * against that date, its planned installation date, its connected order dates and underbooking.
 * The shipment, process, settings and start time must be set before Execute; a null part adds no
 * days.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// This action checks if delays could happen for the positions
    /// </summary>
    public class CalculateTransportShipmentSourcePositionDelayStatusAction : BasicControllerAction<
        TransportShipmentSourcePosition>
    {
        /// <summary>
        /// Optional: if null, its three lead times add nothing to the duration.
        /// </summary>
        public TransportExportSettingsTemplate ExportSettings { get; set; }
        public TransportShipment CurrentShipment { get; set; }
        public TransportProcess CurrentTransportProcess { get; set; }
        public DataCollection DataCollection { get; set; }
        public DateTime? StartTime { get; set; }
        public override void Execute()
        {

            // The total is in business days. For example, ShippingDays 3, AdditionalHandlingDays 1
            // and lead times 1, 0 and 1 give 6 business days.
            int shippingDurationDays = 0;
            if (CurrentTransportProcess != null)
            {
                shippingDurationDays = CurrentTransportProcess.ShippingDays;
            }
            if (CurrentShipment != null)
            {
                shippingDurationDays += CurrentShipment.AdditionalHandlingDays;
            }
            if (ExportSettings != null)
            {
                shippingDurationDays += ExportSettings.LeadTimeDocumentImportBusinessDays;
                shippingDurationDays += ExportSettings.LeadTimeSpecialHandlingBusinessDays;
                shippingDurationDays += ExportSettings.LeadTimeDocumentExportBusinessDays;
            }

            // Without a StartTime the projection starts from the current time, so a missing
            // shipping date still gets a deadline check. The position is marked not OK for it
            // anyway.
            DateTime expectedArrivalDate = StartTime.HasValue ? StartTime.Value.AddBusinessDays(shippingDurationDays) : DateTime.Now.AddBusinessDays(shippingDurationDays);

            ControllerActionExecuter.Execute(this, ExecutionBehaviour, ErrorLevel,
                delegate (TransportShipmentSourcePosition data)
                {
                    // Reset for each position, so a status from an earlier run does not carry
                    // over; any failed check below sets it to false.
                    data.StatusOK = true;
                    data.StatusReason = string.Empty;

                    // Each failed check adds one translated message. Several checks can fail for
                    // the same position.
                    List<string> statusReasons = new List<string>();

                    // 1) Handle cross checks
                    if (StartTime == null)
                    {
                        data.StatusOK = false;
                        statusReasons.Add(DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionNoShippingDate"));
                    }
                    // A lifted nullable comparison is false when StartTime is null, so a missing
                    // date reports only the no-date message, not this one too. Only the date part
                    // of now is used, so today counts as valid.
                    if (StartTime < DateTime.Now.Date)
                    {
                        data.StatusOK = false;
                        statusReasons.Add(DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionShippingDateInPast"));

                    }
                    if (expectedArrivalDate > data.Content.PlannedInstallationDate)
                    {
                        data.StatusOK = false;
                        statusReasons.Add(DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionShipmentDeadline"));

                    }

                    // Runs for this single position before its connected order dates are read
                    // below.
                    OrderConnectionController.CalculatePositionOrderedQuantity(DataCollection, data.Content.Process, new List<Position>() { data.Content });

                    DateTime? lastConnectedOrderDate = data.Content.LastConnectedOrderDate;

                    // A null entry means a connected order has no delivery date.
                    if (data.Content.AllConnectedOrderDates.Contains(null))
                    {
                        data.StatusOK = false;
                        statusReasons.Add(DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionConnectedOrderNoDeliveryDate"));
                    }
                    // Connected orders that arrive after the shipping date fail this check. When
                    // StartTime is null the comparison is false.
                    if (lastConnectedOrderDate != null && lastConnectedOrderDate > StartTime)
                    {
                        data.StatusOK = false;
                        statusReasons.Add(DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionArrivalAfterShippingDate"));
                    }
                    // Arrival estimated from the last order date plus the same business-day
                    // duration, checked against the installation deadline.
                    if (lastConnectedOrderDate != null && lastConnectedOrderDate.Value.AddBusinessDays(shippingDurationDays) > data.Content.PlannedInstallationDate)
                    {
                        data.StatusOK = false;
                        statusReasons.Add(DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionArrivalTooLate"));

                    }

                    // Helpers are loaded for the whole root process, while the underbooking check
                    // gets only this one position.
                    List<ArticleDeliveryStatusHelper> helpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(DataCollection.Configuration, DataCollection.Client, data.Content.Process.RootProcessHashcode, false);
                    var underbookingErrors = ValidationController.ValidateUnderbooking(DataCollection.Configuration, DataCollection.Client, data.Content.Process, helpers, new List<Position>() { data.Content });
                    if (underbookingErrors.Count > 0)
                    {
                        data.StatusOK = false;
                        statusReasons.Add(DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionUnderbooking"));
                    }

                    // Reasons are joined with CRLF; with no failures the status text stays empty.
                    data.StatusReason = string.Join("\r\n", statusReasons.ToArray());
                });
        }

        public override void Validate()
        {
            ControllerActionExecuter.Execute(this, ExecutionBehaviour.ExecuteAll, ErrorLevel,
                delegate (TransportShipmentSourcePosition data)
                {


                });
        }
    }
}
