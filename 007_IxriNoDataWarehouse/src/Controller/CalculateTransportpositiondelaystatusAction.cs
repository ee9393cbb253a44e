/*
 * Checks each transport position against its source position and sets two separate verdicts:
 * StatusOK and StatusReason for completeness (installation date, underbooking, images, serials,
 * instances), and TransportStatusOK and TransportStatusReason for timing (shipping date, deadline,
 * order arrival). Execute first derives one deadline shared by all items. The callback then resets
 * both verdicts for each item and adds a translated message for each failed check. DataCollection
 * and AllPositions must be set before Execute, and TransportPackage too whenever the image check
 * runs.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IxriNo.DataWarehouse.Controller
{
	public class CalculateTransportPositionDelayStatusAction : BasicControllerAction<TransportPosition>
	{
		public IxriNo.DataWarehouse.Models.Storable.TransportExportSettingsTemplate ExportSettings { get; set; }
		public IxriNo.DataWarehouse.Models.Storable.TransportPackage TransportPackage { get; set; }
		public IxriNo.DataWarehouse.Models.Storable.TransportShipment CurrentShipment { get; set; }
		public IxriNo.DataWarehouse.Models.Storable.TransportProcess CurrentTransportProcess { get; set; }
		public DataCollection DataCollection { get; set; }
		public List<IxriNo.DataWarehouse.Models.Storable.Position> AllPositions { get; set; }
		public DateTime? StartTime { get; set; }


		public override void Execute()
		{
			// The lead time in business days is the sum of whichever sources are set: ShippingDays
			// 3, AdditionalHandlingDays 1 and lead times 1, 0 and 1 give 6, and with no source set
			// it stays 0.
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
			// Without StartTime the deadline counts from now, so the deadline check still runs
			// even though the shipping date is reported missing.
			var deadline = StartTime.HasValue ? StartTime.Value.AddBusinessDays(shippingDurationDays) : DateTime.Now.AddBusinessDays(shippingDurationDays);

			ControllerActionExecuter.Execute(this, this.ExecutionBehaviour, this.ErrorLevel, (data) =>
			{
				// Both verdicts start as OK on every run, so failures from an earlier run are not
				// kept.
				data.StatusOK = true;
				data.StatusReason = String.Empty;

				data.TransportStatusOK = true;
				data.TransportStatusReason = String.Empty;

				var points = new List<string>();
				var transportPoints = new List<string>();

				if (!StartTime.HasValue)
				{
					data.TransportStatusOK = false;
					transportPoints.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionNoShippingDate"));
				}

				// A null StartTime compares false here, so a missing date gives only the
				// no-shipping-date message.
				if (StartTime < DateTime.Now.Date)
				{
					data.TransportStatusOK = false;
					transportPoints.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionShippingDateInPast"));
				}

				// Positions are matched by hash code; with no match, every later check is skipped.
				IxriNo.DataWarehouse.Models.Storable.Position? position = AllPositions.FirstOrDefault(p => p.Hashcode == data.SourcePositionHashcode);
				if (position != null)
				{
					if (position.PlannedInstallationDate == null)
					{
						data.StatusOK = false;
						points.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionNoPlannedInstallationDate"));
					}

					// A null planned installation date makes this comparison false, so that case
					// reports only the missing-date reason above.
					if (deadline > position.PlannedInstallationDate)
					{
						data.TransportStatusOK = false;
						transportPoints.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionShipmentDeadline"));
					}

					List<ArticleDeliveryStatusHelper> underbookingHelpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(DataCollection.Configuration, DataCollection.Client, position.Process.RootProcessHashcode, false);
					var underbookingErrors = ValidationController.ValidateUnderbooking(DataCollection.Configuration, DataCollection.Client, position.Process, underbookingHelpers, new List<IxriNo.DataWarehouse.Models.Storable.Position>() { position });
					if (underbookingErrors.Count > 0)
					{
						data.StatusOK = false;
						points.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionUnderbooking"));
					}

					// Images are checked on the whole package, not per position, and only when
					// export settings are absent or either export mode exports images.
					if (ExportSettings == null || ExportSettings.PermanentExport.ExportImages == ThreeStateBool.True || ExportSettings.TemporaryExport.ExportImages == ThreeStateBool.True)
					{
						if (this.TransportPackage.Images.Count == 0)
						{
							data.StatusOK = false;
							points.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionMissingImages"));
						}
					}

					// The int cast drops any fraction of the charged amount, so an amount of 3.7
					// matches exactly 3 serials.
					if (data.ArticleSummary != null && data.ArticleSummary.UseSerials && (int)data.ChargedAmount != data.Serials.Count)
					{
						data.StatusOK = false;
						points.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionMissingSerials"));
					}

					if (data.ArticleSummary != null && data.ArticleSummary.ManagementType == ArticleManagementType.Instance
						&& (int)data.ChargedAmount != data.Articles.Count)
					{
						data.StatusOK = false;
						points.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionMissingInstances"));
					}

					// This runs on a one-element list right before the position's connected-order
					// dates are read below.
					OrderConnectionController.CalculatePositionOrderedQuantity(DataCollection, position.Process, new List<IxriNo.DataWarehouse.Models.Storable.Position>() { position });
					DateTime? lastConnectedOrderDate = position.LastConnectedOrderDate;
					List<DateTime?> allConnectedOrderDates = position.AllConnectedOrderDates;

					// default(DateTime?) is null, so this flags any connected order without a
					// date.
					if (allConnectedOrderDates.Contains(default(DateTime?)))
					{
						data.TransportStatusOK = false;
						transportPoints.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionConnectedOrderNoDeliveryDate"));
					}

					if (lastConnectedOrderDate.HasValue && lastConnectedOrderDate > StartTime)
					{
						data.TransportStatusOK = false;
						transportPoints.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionArrivalAfterShippingDate"));
					}

					// Even goods that arrive on the last connected order date still need the full
					// lead time; if that end date passes the planned installation date, the
					// arrival is too late.
					if (lastConnectedOrderDate.HasValue && lastConnectedOrderDate.Value.AddBusinessDays(shippingDurationDays) > position.PlannedInstallationDate)
					{
						data.TransportStatusOK = false;
						transportPoints.Add(this.DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPositionArrivalTooLate"));
					}

					// Each reason list is joined with CRLF, one message per line.
					data.StatusReason = String.Join("\r\n", points.ToArray());
					data.TransportStatusReason = String.Join("\r\n", transportPoints.ToArray());
				}
			});
		}

		/// <summary>
		/// Runs the executer over all items with an empty callback.
		/// </summary>
		public override void Validate()
		{
			ControllerActionExecuter.Execute(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, (data) =>
			{
			});
		}
	}
}
