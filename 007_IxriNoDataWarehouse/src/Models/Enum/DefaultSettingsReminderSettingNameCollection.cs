
/*
 * Makes the members of SettingsReminderSettingName known in two places at start-up. Setup first
 * gives the storable controller a delegate that turns a stored numeric value back into a member
 * through GetObject. It then passes each listed member to RegisterObject on the generic base
 * collection. Both calls reach the same closed type,
 * StaticTranslatableEnumCollection<SettingsReminderSettingName>, so the delegate looks members up
 * in the collection that the following lines fill. Setup reads DataCollection.CurrentInstance, so
 * that instance and its GenericStorableController must be non-null when it runs, or the member
 * access throws a NullReferenceException.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultSettingsReminderSettingNameCollection: StaticTranslatableEnumCollection<SettingsReminderSettingName>
    {
        /// <summary>
        /// Static and parameterless, it keeps no state in this class and builds no instance of it;
        /// all of its effects go to the controller and the base collection.
        /// </summary>
        public static void Setup()
        {
            // The lambda is stored here, not run, so GetObject executes only when the controller
            // later invokes the delegate for this type, not during Setup. A stored value such as 4
            // passes the int cast as 4 and reaches GetObject(4); which member comes back depends
            // on the numbers the enum members carry.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(SettingsReminderSettingName),
                (numericValue) => GetObject((int)numericValue));
            
            // Undefined is registered first, and the members reach the base collection in the
            // order of these lines, so any order the base keeps for them follows this sequence.
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.Undefined);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.OrderWithoutOrderConfirmation);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ArticleTranslation);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ReleaseStatusChanged);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.OrderChanged);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.TransportPackageStatusChanged);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.TransportTimelineChanged);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.DeliveryDateSupplyPositionChanged);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.SuggestedPlannedInstallationDateChanged);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.PositionIsRequestable);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.PositionTechnicallyChecked);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.AmountChangeRequestedPosition);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.OfferDocumentAddedToInquiry);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.OpenReminderTimeTracking);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.CrewPositionCreatedUpdated);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.TransportPositionCreatedUpdated);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.DispositionError);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ExaminationDate);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.CrewTransportRequestAnswer);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ChangeOfferSelected);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ArticleUsedAsPosition);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.CheckMinimumStocks);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.PersonArchiveProposal);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.RestrictedArticleDisposed);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.OfferToConfirmationConversion);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ConfirmationCancellation);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ProcessAccessRequest);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ProcessReturnDeliveryOverdue);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.PausedPartialRuntimeInvoice);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ProcessOrderExpiring);
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.PositionArticleChanged);
            // Only the members named in these calls are registered by this method; a member added
            // to the enum needs its own RegisterObject line here before it is handed to the
            // collection.
            StaticTranslatableEnumCollection<SettingsReminderSettingName>.RegisterObject(SettingsReminderSettingName.ProcessOrderNeedsRelease);
        }
    }
}
