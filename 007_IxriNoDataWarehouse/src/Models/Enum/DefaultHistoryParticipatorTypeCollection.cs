/*
 * Registers the fixed set of HistoryParticipatorType values with the inherited
 * StaticTranslatableEnumCollection store. It also hooks a number-to-value lookup into the
 * GenericStorableController of DataCollection.CurrentInstance. Setup first gives the controller a
 * delegate that casts a stored numeric value to int and passes it to the inherited GetObject. It
 * then calls RegisterObject once per member, in the textual order below. The delegate runs only
 * when the controller invokes it, not when it is registered, so lookups should come after Setup
 * has finished. DataCollection.CurrentInstance must be reachable before Setup is called.
 */
#region Using Directives

using System;

using IxriNo.DataWarehouse.Models.Enum;


#endregion

namespace IxriNo.DataWarehouse.Models.Enum
{
	/// <summary>
	/// Represents default values of the HistoryParticipatorType class.
	/// </summary>
	public class DefaultHistoryParticipatorTypeCollection : StaticTranslatableEnumCollection<HistoryParticipatorType>
	{
		/// <summary>
		/// Sets up default values of the HistoryParticipatorType class.
		/// </summary>
		public static void Setup()
		{
			// The delegate is keyed by the HistoryParticipatorType type object, so the controller
			// can route a raw number read for that type back to a registered value. For example, a
			// stored numeric value of 5 becomes int 5 and is handed to GetObject, whose answer the
			// controller receives. The lambda captures nothing, so registering it before the
			// RegisterObject calls is harmless: GetObject is evaluated at lookup time, not here.
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof (HistoryParticipatorType),
			                                                                           numericValue =>
			                                                                           GetObject((int) numericValue));
			// Undefined is registered ahead of every concrete participator kind. This method
			// registers only the members passed to RegisterObject, so a new
			// HistoryParticipatorType member needs its own call in this list.
			RegisterObject(HistoryParticipatorType.Undefined);
			// From here to the end the calls run straight through with no branching or conditions.
			// Every listed member is therefore registered on each run of Setup, in exactly this
			// order.
			RegisterObject(HistoryParticipatorType.Offer);
			RegisterObject(HistoryParticipatorType.OrderConfirmation);
			RegisterObject(HistoryParticipatorType.ProFormaInvoice);
			RegisterObject(HistoryParticipatorType.Invoice);
			RegisterObject(HistoryParticipatorType.DeliveryNote);
			RegisterObject(HistoryParticipatorType.ReturnDelivery);
			RegisterObject(HistoryParticipatorType.CreditNote);
			RegisterObject(HistoryParticipatorType.Reminder);
			RegisterObject(HistoryParticipatorType.Email);
			RegisterObject(HistoryParticipatorType.ProductionType);
			RegisterObject(HistoryParticipatorType.Tax);
			RegisterObject(HistoryParticipatorType.Payment);
			RegisterObject(HistoryParticipatorType.Terms);
			RegisterObject(HistoryParticipatorType.Shipping);
			RegisterObject(HistoryParticipatorType.Depreciation);
			RegisterObject(HistoryParticipatorType.Account);
			RegisterObject(HistoryParticipatorType.PersonGroup);
			RegisterObject(HistoryParticipatorType.Title);
			RegisterObject(HistoryParticipatorType.PersonUnknown);
			RegisterObject(HistoryParticipatorType.Customer);
			RegisterObject(HistoryParticipatorType.Supplier);
			RegisterObject(HistoryParticipatorType.Crew);
			RegisterObject(HistoryParticipatorType.HireStatus);
			RegisterObject(HistoryParticipatorType.CrewSkill);
			RegisterObject(HistoryParticipatorType.Transport);
			RegisterObject(HistoryParticipatorType.TransportLicense);
			RegisterObject(HistoryParticipatorType.TransportType);
			RegisterObject(HistoryParticipatorType.Agent);
			RegisterObject(HistoryParticipatorType.TextBlock);
			RegisterObject(HistoryParticipatorType.ArticleGroup);
			RegisterObject(HistoryParticipatorType.DayFactor);
			RegisterObject(HistoryParticipatorType.Process);
			RegisterObject(HistoryParticipatorType.Template);
			RegisterObject(HistoryParticipatorType.Project);
			RegisterObject(HistoryParticipatorType.Article);
			RegisterObject(HistoryParticipatorType.Inventory);
			RegisterObject(HistoryParticipatorType.Inquiry);
			RegisterObject(HistoryParticipatorType.Order);
			// ReLi is registered the same way as its neighbours, under the member name as it
			// stands.
			RegisterObject(HistoryParticipatorType.ReLi);
			RegisterObject(HistoryParticipatorType.Position);
			RegisterObject(HistoryParticipatorType.Warehouse);
			RegisterObject(HistoryParticipatorType.WarehouseStoragePlace);
			RegisterObject(HistoryParticipatorType.Salutation);
			RegisterObject(HistoryParticipatorType.ArticleSummary);
			RegisterObject(HistoryParticipatorType.BankAccount);
			RegisterObject(HistoryParticipatorType.Settings);
			RegisterObject(HistoryParticipatorType.Serial);
			RegisterObject(HistoryParticipatorType.Report);
			RegisterObject(HistoryParticipatorType.Expenditure);
			RegisterObject(HistoryParticipatorType.ZipCode);
			RegisterObject(HistoryParticipatorType.Assignment);
			RegisterObject(HistoryParticipatorType.TextBlockGroup);
			RegisterObject(HistoryParticipatorType.ArticleCondition);
			RegisterObject(HistoryParticipatorType.ArticleConditionProperty);
			RegisterObject(HistoryParticipatorType.ArticleConditionTemplate);
			RegisterObject(HistoryParticipatorType.ScheduledTask);
			RegisterObject(HistoryParticipatorType.FileExportSettings);
			RegisterObject(HistoryParticipatorType.PersonSynchronizeRelation);
			RegisterObject(HistoryParticipatorType.PersonAddressRelation);
			RegisterObject(HistoryParticipatorType.PersonContactRelation);
			// The person relation and default-address entries are separate members, each with its
			// own registration. Leaving one out here would leave that member out of the registered
			// set, while its neighbours stay unaffected.
			RegisterObject(HistoryParticipatorType.PersonDefaultAddress);
			RegisterObject(HistoryParticipatorType.RentalScale);
			RegisterObject(HistoryParticipatorType.Property);
			RegisterObject(HistoryParticipatorType.DeviceCheckTemplate);
			RegisterObject(HistoryParticipatorType.DeviceCheckProtocol);
			RegisterObject(HistoryParticipatorType.ProcessTermsExportSettings);
			RegisterObject(HistoryParticipatorType.SpecialPrice);
			RegisterObject(HistoryParticipatorType.County);
			RegisterObject(HistoryParticipatorType.Holiday);
			RegisterObject(HistoryParticipatorType.BookEntry);
			RegisterObject(HistoryParticipatorType.NewsletterCampaign);
			RegisterObject(HistoryParticipatorType.Newsletter);
			RegisterObject(HistoryParticipatorType.NewsletterBlacklistEntry);
			RegisterObject(HistoryParticipatorType.ServiceModelType);
			RegisterObject(HistoryParticipatorType.ServiceModelErrorSolution);
			RegisterObject(HistoryParticipatorType.PropertyGroup);
			RegisterObject(HistoryParticipatorType.PersonUserGroup);
			RegisterObject(HistoryParticipatorType.UserInterfacePersonUserGroupRestriction);
			RegisterObject(HistoryParticipatorType.LanguageItem);
			RegisterObject(HistoryParticipatorType.Language);
			RegisterObject(HistoryParticipatorType.Trade);
			RegisterObject(HistoryParticipatorType.ExchangeRate);
			RegisterObject(HistoryParticipatorType.ProcessExportConfiguration);
			RegisterObject(HistoryParticipatorType.RequiredDocumentDefinitionGroup);
			RegisterObject(HistoryParticipatorType.RequiredDocumentDefinition);
			RegisterObject(HistoryParticipatorType.TransportPackageTemplate);
			// TransportProcess through TransportShippingType are each registered individually. No
			// registration depends on another, so their relative order can change without
			// affecting which members end up registered.
			RegisterObject(HistoryParticipatorType.TransportProcess);
			RegisterObject(HistoryParticipatorType.TransportShipment);
			RegisterObject(HistoryParticipatorType.TransportPackage);
			RegisterObject(HistoryParticipatorType.TransportExportSettingsTemplate);
			RegisterObject(HistoryParticipatorType.TransportExportSettingsWarehouseShippingDuration);
			RegisterObject(HistoryParticipatorType.TransportProcessType);
			RegisterObject(HistoryParticipatorType.TransportShipmentDuration);
			RegisterObject(HistoryParticipatorType.TransportShippingType);
			RegisterObject(HistoryParticipatorType.InstallationProperty);
			RegisterObject(HistoryParticipatorType.CostCenter);
			RegisterObject(HistoryParticipatorType.Supply);
			RegisterObject(HistoryParticipatorType.IncomingInvoice);
			RegisterObject(HistoryParticipatorType.CashBook);
			RegisterObject(HistoryParticipatorType.IncomingCreditNote);
			RegisterObject(HistoryParticipatorType.TimeTracking);
			RegisterObject(HistoryParticipatorType.Changelog);
			RegisterObject(HistoryParticipatorType.RegularCost);
			// The cancelled variants are distinct members from Invoice, CreditNote,
			// IncomingInvoice and IncomingCreditNote, each with its own registration. Each one
			// therefore goes into the registered set separately from the document it relates to.
			RegisterObject(HistoryParticipatorType.CancelledInvoice);
			RegisterObject(HistoryParticipatorType.CancelledCreditNote);
			RegisterObject(HistoryParticipatorType.CancelledIncomingInvoice);
			RegisterObject(HistoryParticipatorType.CancelledIncomingCreditNote);
			RegisterObject(HistoryParticipatorType.AvailabilityGroup);
			RegisterObject(HistoryParticipatorType.Venue);
			RegisterObject(HistoryParticipatorType.ProjectFeeScale);
			RegisterObject(HistoryParticipatorType.SubGroupTemplate);
			RegisterObject(HistoryParticipatorType.ProcessShippingStatus);
			RegisterObject(HistoryParticipatorType.ExaminationDateGroup);
			RegisterObject(HistoryParticipatorType.PatchWarning);
			RegisterObject(HistoryParticipatorType.ReleaseGroup);
			RegisterObject(HistoryParticipatorType.DeviceMovement);
			RegisterObject(HistoryParticipatorType.CycleProcess);
			RegisterObject(HistoryParticipatorType.MailAccount);
			RegisterObject(HistoryParticipatorType.DunningSetting);
			RegisterObject(HistoryParticipatorType.CancellationReason);
			RegisterObject(HistoryParticipatorType.Competitor);
			RegisterObject(HistoryParticipatorType.Smtp);
			RegisterObject(HistoryParticipatorType.WebShopGroup);
			RegisterObject(HistoryParticipatorType.ArticleSelectionGroup);
			RegisterObject(HistoryParticipatorType.LegalForm);
			RegisterObject(HistoryParticipatorType.Department);
			RegisterObject(HistoryParticipatorType.Priority);
			RegisterObject(HistoryParticipatorType.ProcessProject);
			RegisterObject(HistoryParticipatorType.ProcessProjectType);
			RegisterObject(HistoryParticipatorType.TimeTableCategory);
			// EuropeanVatInformationCheck is registered like every other entry. Its position in
			// this list has no effect beyond the order of RegisterObject calls.
			RegisterObject(HistoryParticipatorType.EuropeanVatInformationCheck);
			RegisterObject(HistoryParticipatorType.Insurance);
			RegisterObject(HistoryParticipatorType.Utilization);
			RegisterObject(HistoryParticipatorType.ArticleInstance);
			RegisterObject(HistoryParticipatorType.TimeTableTemplate);
			RegisterObject(HistoryParticipatorType.Basket);
			RegisterObject(HistoryParticipatorType.PersonStatus);
			RegisterObject(HistoryParticipatorType.GenericNumber);
			RegisterObject(HistoryParticipatorType.TurnoverGroup);
			RegisterObject(HistoryParticipatorType.NoticeCategory);
			RegisterObject(HistoryParticipatorType.ReminderCategory);
			RegisterObject(HistoryParticipatorType.GenericTextVariable);
			RegisterObject(HistoryParticipatorType.TimeTrackingPreset);
			RegisterObject(HistoryParticipatorType.PrintServer);
			RegisterObject(HistoryParticipatorType.TimeTrackingPresetTemplate);
			RegisterObject(HistoryParticipatorType.SecurityDepositRate);
			RegisterObject(HistoryParticipatorType.Contract);
			// WorkingTimeModelTemplate is the final registration and nothing follows it in Setup.
			// A member appended to HistoryParticipatorType is registered only once a matching call
			// is added after this line.
			RegisterObject(HistoryParticipatorType.WorkingTimeModelTemplate);
		}
	}
}
