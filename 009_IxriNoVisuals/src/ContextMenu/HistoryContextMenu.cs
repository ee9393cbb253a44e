/*
 * Builds the context menu for one history entry, whose Source and Target each carry a participator
 * type. GetContextMenuHistory wraps the item list from GetMenuItems. That list always starts with
 * select and edit items for the agent. It then gets a separator and a select/edit pair for the
 * source type, and another for the target type, through CreateSourceEntries and
 * CreateTargetEntries. Each item is enabled or disabled once, at build time, by checking the
 * current user's combined rights bit mask against a rights container name and a READ or EDIT
 * operation. Commands are taken by name from the shared routed-command dictionary.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.ContextMenu
{
    public class HistoryContextMenu
    {
        /// <summary>
        /// Supplies the current user, the configuration used for rights checks and the translation
        /// collection. It is read on every build, so a changed user or language shows up in the
        /// next menu.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Routed commands keyed by name. The builders read CommandSelectAgent, CommandEditAgent,
        /// CommandSelectSource, CommandEditSource, CommandSelectTarget and CommandEditTarget, and a
        /// missing key makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        public HistoryContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// Returns null when no history is given, so callers must handle a missing menu. Otherwise
        /// each object from GetMenuItems, menu items and separators alike, is added to a fresh
        /// ContextMenu in list order.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuHistory(History history)
        {

            System.Windows.Controls.ContextMenu contextMenu = null;
            if (history != null)
            {
                contextMenu = new System.Windows.Controls.ContextMenu();

                List<object> items = GetMenuItems(history);


                // GetMenuItems returns a plain List of objects rather than a menu, so its entries
                // are added here one at a time, keeping their order.
                for (int i = 0; i < items.Count; i++)
                {
                    contextMenu.Items.Add(items[i]);
                }
            }
            return contextMenu;
        }


        /// <summary>
        /// Expects a non-null history whose Source and Target are both set, and a current user in
        /// the data collection, since all of them are dereferenced without checks. The result mixes
        /// MenuItem and Separator objects. Example: Source Invoice and Target Customer give eight
        /// entries: agent select, agent edit, separator, process select, process edit, separator,
        /// customer select, customer edit. A type with no matching branch adds nothing for that
        /// side.
        /// </summary>
        public List<object> GetMenuItems(History history)
        {
            List<object> menuItems = new List<object>();

            // The user is read once per build, so rights changes made after the menu is built are
            // not reflected until a new menu is requested.
            PersonUser person = _dataCollection.CurrentUser;
            // The agent pair is added for every history entry, whatever its source or target type.
            // The two items are enabled by the AGENT container's READ and EDIT rights
            // respectively.
            MenuItem mi1 = new MenuItem();
            // Text is set to plain black on every item rather than inherited from the menu's
            // style.
            mi1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            mi1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuHistorySelectAgent");
            mi1.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, person.CombinedRightsBitMask, "AGENT", "READ");
            mi1.Command = _commandCollection["CommandSelectAgent"];

            MenuItem mi2 = new MenuItem();
            mi2.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            mi2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuHistoryEditAgent");
            mi2.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, person.CombinedRightsBitMask, "AGENT", "EDIT");
            mi2.Command = _commandCollection["CommandEditAgent"];

            menuItems.Add(mi1);
            menuItems.Add(mi2);

            // All document-like participator types, Process itself and Offer through ReLi, share
            // the PROCESS rights container and the same process select and edit texts. The source
            // checks are separate ifs, but a type equals only one value. So a source type matches
            // at most one branch, including the ZipCode, TextBlockGroup and Assignment checks near
            // the end.
            if (history.Source.Type == HistoryParticipatorType.Process ||
                history.Source.Type == HistoryParticipatorType.Offer ||
                history.Source.Type == HistoryParticipatorType.OrderConfirmation ||
                history.Source.Type == HistoryParticipatorType.ProFormaInvoice ||
                history.Source.Type == HistoryParticipatorType.Invoice ||
                history.Source.Type == HistoryParticipatorType.DeliveryNote ||
                history.Source.Type == HistoryParticipatorType.ReturnDelivery ||
                history.Source.Type == HistoryParticipatorType.CreditNote ||
                history.Source.Type == HistoryParticipatorType.Inquiry ||
                history.Source.Type == HistoryParticipatorType.Order || 
                history.Source.Type == HistoryParticipatorType.ReLi)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectProcess", "ContextMenuHistoryEditProcess", "PROCESS");
            }

            // Each remaining type maps to its own rights container name, mostly the type name in
            // capitals, with matching select and edit translation keys.
            if (history.Source.Type == HistoryParticipatorType.Article)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectArticle", "ContextMenuHistoryEditArticle", "ARTICLE");
            }

            if (history.Source.Type == HistoryParticipatorType.Customer)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectCustomer", "ContextMenuHistoryEditCustomer", "CUSTOMER");
            }

            if (history.Source.Type == HistoryParticipatorType.Supplier)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectSupplier", "ContextMenuHistoryEditSupplier", "SUPPLIER");
            }


            if (history.Source.Type == HistoryParticipatorType.Crew)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectCrew", "ContextMenuHistoryEditCrew", "CREW");
            }

            if (history.Source.Type == HistoryParticipatorType.Transport)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTransport", "ContextMenuHistoryEditTransport", "TRANSPORT");
            }

            // An Agent source adds a second agent select/edit pair after the fixed one at the top,
            // this time bound to the source commands.
            if (history.Source.Type == HistoryParticipatorType.Agent)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectAgent", "ContextMenuHistoryEditAgent", "AGENT");
            }

            if (history.Source.Type == HistoryParticipatorType.HireStatus)
            {
                // HireStatus uses the crew-status texts and the CREWSTATUS rights container, so
                // the enum name and the container name differ here.
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectCrewStatus", "ContextMenuHistoryEditCrewStatus", "CREWSTATUS");
            }

            if (history.Source.Type == HistoryParticipatorType.CrewSkill)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectCrewSkill", "ContextMenuHistoryEditCrewSkill", "CREWSKILL");
            }

            if (history.Source.Type == HistoryParticipatorType.TransportLicense)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTransportLicence", "ContextMenuHistoryEditTransportLicence", "TRANSPORTLICENSE");
            }

            if (history.Source.Type == HistoryParticipatorType.TransportType)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTransportType", "ContextMenuHistoryEditTransportType", "TRANSPORTTYPE");
            }

            if (history.Source.Type == HistoryParticipatorType.PersonGroup)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectPersonGroup", "ContextMenuHistoryEditPersonGroup", "PERSONGROUP");
            }

            if (history.Source.Type == HistoryParticipatorType.Title)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTitle", "ContextMenuHistoryEditTitle", "TITLE");
            }

            if (history.Source.Type == HistoryParticipatorType.ProductionType)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectProductionType", "ContextMenuHistoryEditProductionType", "PRODUCTIONTYPE");
            }

            if (history.Source.Type == HistoryParticipatorType.ArticleGroup)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectArticleGroup", "ContextMenuHistoryEditArticleGroup", "ARTICLEGROUP");
            }

            if (history.Source.Type == HistoryParticipatorType.TextBlock)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTextBlock", "ContextMenuHistoryEditTextBlock", "TEXTBLOCK");
            }

            if (history.Source.Type == HistoryParticipatorType.Tax)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTax", "ContextMenuHistoryEditTax", "TAX");
            }

            if (history.Source.Type == HistoryParticipatorType.Payment)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectPayment", "ContextMenuHistoryEditPayment", "PAYMENT");
            }

            if (history.Source.Type == HistoryParticipatorType.Terms)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTerms", "ContextMenuHistoryEditTerms", "TERMS");
            }

            if (history.Source.Type == HistoryParticipatorType.Shipping)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectShipping", "ContextMenuHistoryEditShipping", "SHIPPING");
            }

            if (history.Source.Type == HistoryParticipatorType.Depreciation)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectDepreciation", "ContextMenuHistoryEditDepreciation", "DEPRECIATION");
            }

            if (history.Source.Type == HistoryParticipatorType.Account)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectAccount", "ContextMenuHistoryEditAccount", "ACCOUNT");
            }

            if (history.Source.Type == HistoryParticipatorType.RentalScale)
            {
                // RentalScale entries are checked against the DAYFACTOR rights container, not one
                // named after the type.
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectRentalScale", "ContextMenuHistoryEditRentalScale", "DAYFACTOR");
            }

            if (history.Source.Type == HistoryParticipatorType.Project)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectProject", "ContextMenuHistoryEditProject", "PROJECT");
            }



            // The target checks mirror the source list type for type and call CreateTargetEntries,
            // so the target pair follows the source pair and triggers the target commands. When
            // source and target have the same type, the same texts appear twice, told apart only
            // by position.
            if (history.Target.Type == HistoryParticipatorType.Process ||
                history.Target.Type == HistoryParticipatorType.Offer ||
                history.Target.Type == HistoryParticipatorType.OrderConfirmation ||
                history.Target.Type == HistoryParticipatorType.ProFormaInvoice ||
                history.Target.Type == HistoryParticipatorType.Invoice ||
                history.Target.Type == HistoryParticipatorType.DeliveryNote ||
                history.Target.Type == HistoryParticipatorType.ReturnDelivery ||
                history.Target.Type == HistoryParticipatorType.CreditNote ||
                history.Target.Type == HistoryParticipatorType.Inquiry ||
                history.Target.Type == HistoryParticipatorType.Order ||
                history.Target.Type == HistoryParticipatorType.ReLi)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectProcess", "ContextMenuHistoryEditProcess", "PROCESS");
            }

            if (history.Target.Type == HistoryParticipatorType.Article)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectArticle", "ContextMenuHistoryEditArticle", "ARTICLE");
            }

            if (history.Target.Type == HistoryParticipatorType.Customer)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectCustomer", "ContextMenuHistoryEditCustomer", "CUSTOMER");
            }

            if (history.Target.Type == HistoryParticipatorType.Supplier)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectSupplier", "ContextMenuHistoryEditSupplier", "SUPPLIER");
            }


            if (history.Target.Type == HistoryParticipatorType.Crew)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectCrew", "ContextMenuHistoryEditCrew", "CREW");
            }

            if (history.Target.Type == HistoryParticipatorType.Transport)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectTransport", "ContextMenuHistoryEditTransport", "TRANSPORT");
            }

            // An Agent target likewise gives another agent pair, bound to the target commands.
            if (history.Target.Type == HistoryParticipatorType.Agent)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectAgent", "ContextMenuHistoryEditAgent", "AGENT");
            }

            if (history.Target.Type == HistoryParticipatorType.HireStatus)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectCrewStatus", "ContextMenuHistoryEditCrewStatus", "CREWSTATUS");
            }

            if (history.Target.Type == HistoryParticipatorType.CrewSkill)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectCrewSkill", "ContextMenuHistoryEditCrewSkill", "CREWSKILL");
            }

            if (history.Target.Type == HistoryParticipatorType.TransportLicense)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectTransportLicence", "ContextMenuHistoryEditTransportLicence", "TRANSPORTLICENSE");
            }

            if (history.Target.Type == HistoryParticipatorType.TransportType)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectTransportType", "ContextMenuHistoryEditTransportType", "TRANSPORTTYPE");
            }

            if (history.Target.Type == HistoryParticipatorType.PersonGroup)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectPersonGroup", "ContextMenuHistoryEditPersonGroup", "PERSONGROUP");
            }

            if (history.Target.Type == HistoryParticipatorType.Title)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectTitle", "ContextMenuHistoryEditTitle", "TITLE");
            }

            if (history.Target.Type == HistoryParticipatorType.ProductionType)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectProductionType", "ContextMenuHistoryEditProductionType", "PRODUCTIONTYPE");
            }

            if (history.Target.Type == HistoryParticipatorType.ArticleGroup)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectArticleGroup", "ContextMenuHistoryEditArticleGroup", "ARTICLEGROUP");
            }

            if (history.Target.Type == HistoryParticipatorType.TextBlock)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectTextBlock", "ContextMenuHistoryEditTextBlock", "TEXTBLOCK");
            }

            if (history.Target.Type == HistoryParticipatorType.Tax)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectTax", "ContextMenuHistoryEditTax", "TAX");
            }

            if (history.Target.Type == HistoryParticipatorType.Payment)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectPayment", "ContextMenuHistoryEditPayment", "PAYMENT");
            }

            if (history.Target.Type == HistoryParticipatorType.Terms)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectTerms", "ContextMenuHistoryEditTerms", "TERMS");
            }

            if (history.Target.Type == HistoryParticipatorType.Shipping)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectShipping", "ContextMenuHistoryEditShipping", "SHIPPING");
            }

            if (history.Target.Type == HistoryParticipatorType.Depreciation)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectDepreciation", "ContextMenuHistoryEditDepreciation", "DEPRECIATION");
            }

            if (history.Target.Type == HistoryParticipatorType.Account)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectAccount", "ContextMenuHistoryEditAccount", "ACCOUNT");
            }

            if (history.Target.Type == HistoryParticipatorType.RentalScale)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectRentalScale", "ContextMenuHistoryEditRentalScale", "DAYFACTOR");
            }

            if (history.Target.Type == HistoryParticipatorType.Project)
            {
                CreateTargetEntries(menuItems, "ContextMenuHistorySelectProject", "ContextMenuHistoryEditProject", "PROJECT");
            }

            // These three types are checked only on the source side and only after all target
            // checks, so their source pair comes after any target pair. Example: Source ZipCode
            // and Target Article give the agent pair, separator, article pair, separator, then the
            // zip code pair.
            if (history.Source.Type == HistoryParticipatorType.ZipCode)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectZipCode", "ContextMenuHistoryEditZipCode", "ZIPCODE");
            }

            if (history.Source.Type == HistoryParticipatorType.TextBlockGroup)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectTextBlockGroup", "ContextMenuHistoryEditTextBlockGroup", "TEXTBLOCKGROUP");
            }

            if (history.Source.Type == HistoryParticipatorType.Assignment)
            {
                CreateSourceEntries(menuItems, "ContextMenuHistorySelectAssignment", "ContextMenuHistoryEditAssignment", "ASSIGNMENT");
            }


            // The list holds at least the two agent items and at most eight entries, since each
            // side adds at most one separator and one pair.
            return menuItems;
        }

        /// <summary>
        /// Appends a separator and a select/open pair for the source participator. The two header
        /// arguments are translation keys. UserRightContainerValue names the rights container
        /// checked for READ on the first item and EDIT on the second.
        /// </summary>
        private void CreateSourceEntries(List<object> menuItems, string showHeader, string openHeader, string UserRightContainerValue)
        {
            PersonUser person = _dataCollection.CurrentUser;
            MenuItem mi1 = new MenuItem();
            mi1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            mi1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation(showHeader);
            mi1.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, person.CombinedRightsBitMask, UserRightContainerValue, "READ");
            // No CommandParameter or CommandTarget is set, so each item carries only the command
            // itself. Only the texts and rights vary per type.
            mi1.Command = _commandCollection["CommandSelectSource"];

            MenuItem mi2 = new MenuItem();
            mi2.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            mi2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation(openHeader);
            mi2.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, person.CombinedRightsBitMask, UserRightContainerValue, "EDIT");
            mi2.Command = _commandCollection["CommandEditSource"];
            // Only the source edit item shows the Ctrl+E label; the target edit item in
            // CreateTargetEntries has none.
            mi2.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            // The separator goes in front of the pair so the group stands apart from the agent
            // items or from the previous group.
            menuItems.Add(new Separator());
            menuItems.Add(mi1);
            menuItems.Add(mi2);
        }

        /// <summary>
        /// Same layout as CreateSourceEntries: a separator, then select and edit items checked for
        /// READ and EDIT. The items are bound to CommandSelectTarget and CommandEditTarget instead.
        /// </summary>
        private void CreateTargetEntries(List<object> menuItems, string showHeader, string openHeader, string UserRightContainerValue)
        {

            PersonUser person = _dataCollection.CurrentUser;
            MenuItem mi1 = new MenuItem();
            mi1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            mi1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation(showHeader);
            mi1.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, person.CombinedRightsBitMask, UserRightContainerValue, "READ");
            // The select item is enabled only if the user holds READ in the given container. A
            // denied right leaves it visible but greyed, not removed.
            mi1.Command = _commandCollection["CommandSelectTarget"];

            MenuItem mi2 = new MenuItem();
            mi2.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            mi2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation(openHeader);
            mi2.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, person.CombinedRightsBitMask, UserRightContainerValue, "EDIT");
            mi2.Command = _commandCollection["CommandEditTarget"];

            menuItems.Add(new Separator());
            menuItems.Add(mi1);
            menuItems.Add(mi2);
        }

    }
}
