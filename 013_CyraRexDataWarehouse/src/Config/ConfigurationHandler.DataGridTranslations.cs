#region Using sstatements

using System.Collections.Generic;

#endregion

namespace CyraRex.DataWarehouse.Config
{
    /// <summary>
    /// The plugin has a number of config files in the Json format that are available here for processing. 
    /// </summary>
    public partial class ConfigurationHandler
    {
        #region Public methods

        /// <summary>
        /// Handle the translations and compsition of the datagrids that are defined. 
        /// </summary>
        /// <param name="configuration">The configuration object that contains the information about the translations and the columns that need to be shown</param>
        public static void HandleDataGridTranslations(Configuration configuration)
        {
            // These built-in formats apply only while no DateFormat section is configured. The
            // default shows date and time, the short one shows the date alone.
            var dateFormatDefaultFormat = "yyyy-MM-dd HH:mm";
            var dateFormatShortFormat = "yyyy-MM-dd";
            // The decimal format is never read from the configuration, so every grid gets "N2".
            // This is the standard .NET numeric format with group separators and two decimals, so
            // under an English culture 1234.5 is shown as "1,234.50".
            var decimalFormat = "N2";

            // When a DateFormat section exists, both formats are taken from it exactly as they
            // are, with no per-field fallback. A configured section with one empty value passes
            // that empty value on to every grid that uses it.
            if (configuration.DateFormat != null)
            {
                dateFormatDefaultFormat = configuration.DateFormat.DateFormat;
                dateFormatShortFormat = configuration.DateFormat.ShortDateFormat;
            }
            
            #region Default columns and sorting order

            // The default event columns map a translated header to a property name. Because the
            // translated text is the key, Add throws if two headers translate to the same text,
            // and it throws on a null key. The dictionary is created anew on every call, so
            // calling this method twice never stacks entries.
            configuration.DefaultEventColumns = new Dictionary<string, string>();
            configuration.DefaultEventColumns.Add(configuration.TranslationCollection.GetTranslation("GridDateStart"), "DateStart");
            configuration.DefaultEventColumns.Add(configuration.TranslationCollection.GetTranslation("GridDateEnd"), "DateEnd");
            
            #endregion

            #region Event

            // The event grid is rebuilt from scratch each time, so any earlier content of
            // EventColumns is discarded rather than merged. Unlike the lists further down, these
            // dictionaries carry no user changes.
            configuration.EventColumns = new Dictionary<string, string>();
            configuration.EventColumns.Add(configuration.TranslationCollection.GetTranslation("GridDateStart"), "DateStart");
            configuration.EventColumns.Add(configuration.TranslationCollection.GetTranslation("GridDateEnd"), "DateEnd");

            #endregion
            #region tblShortevent

            // The short event grid is rebuilt and keyed by translated header like the grids above.
            // The Name column comes first here, ahead of the two date columns.
            configuration.ShortEventColumns = new Dictionary<string, string>();
            configuration.ShortEventColumns.Add(configuration.TranslationCollection.GetTranslation("GridName"), "Name");
            configuration.ShortEventColumns.Add(configuration.TranslationCollection.GetTranslation("GridDateStart"), "DateStart");
            configuration.ShortEventColumns.Add(configuration.TranslationCollection.GetTranslation("GridDateEnd"), "DateEnd");

            #endregion
            #region tblMaterial
            
            // The material grid is keyed by translated header. The headers for GridName,
            // GridSerialNumber and the dimension entries must translate to distinct texts, or Add
            // throws and stops every grid set up after this point. The weight header maps to the
            // property "Weight", not to a dimension property.
            configuration.MaterialColumns = new Dictionary<string, string>();
            configuration.MaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridName"), "Name");
            configuration.MaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridSerialNumber"), "SerialNumber");
            configuration.MaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridRentalPrice"), "RentalPrice");
            configuration.MaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridDimensionAttitude"), "DimensionAttitude");
            configuration.MaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridDimensionDepth"), "DimensionDepth");
            configuration.MaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridDimensionLongitude"), "DimensionLongitude");
            configuration.MaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridDimensionWeight"), "Weight");

            #endregion
            #region Shortmaterial

            // Rebuilt on every call with only the name and serial number columns; no stored
            // settings are consulted.
            configuration.ShortMaterialColumns = new Dictionary<string, string>();
            configuration.ShortMaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridName"), "Name");
            configuration.ShortMaterialColumns.Add(configuration.TranslationCollection.GetTranslation("GridSerialNumber"), "SerialNumber");

            #endregion
            #region ShortMaterialPresets

            // Same two columns as the short material grid, held in a dictionary of its own, so
            // changing one does not affect the other.
            configuration.ShortMaterialPresetsColumns = new Dictionary<string, string>();
            configuration.ShortMaterialPresetsColumns.Add(configuration.TranslationCollection.GetTranslation("GridName"), "Name");
            configuration.ShortMaterialPresetsColumns.Add(configuration.TranslationCollection.GetTranslation("GridSerialNumber"), "SerialNumber");

            #endregion
            #region tblMaterialPresets

            // The preset grid shows the calculated price and the total weight next to the absolute
            // price. The header keys and the property names differ on purpose: GridCalculatedPrice
            // maps to "CalculatedRentalPrice" and GridCalculatedWeight maps to "TotalWeight".
            configuration.MaterialPresetsColumns = new Dictionary<string, string>();
            configuration.MaterialPresetsColumns.Add(configuration.TranslationCollection.GetTranslation("GridName"), "Name");
            configuration.MaterialPresetsColumns.Add(configuration.TranslationCollection.GetTranslation("GridSerialNumber"), "SerialNumber");
            configuration.MaterialPresetsColumns.Add(configuration.TranslationCollection.GetTranslation("GridAbsolutePrice"), "AbsolutePrice");
            configuration.MaterialPresetsColumns.Add(configuration.TranslationCollection.GetTranslation("GridCalculatedPrice"), "CalculatedRentalPrice");
            configuration.MaterialPresetsColumns.Add(configuration.TranslationCollection.GetTranslation("GridCalculatedWeight"), "TotalWeight");

            #endregion

            #region Tax

            // The stored tax columns are kept only when there are exactly two of them. A null
            // list, an empty list, or any other count throws away every user setting for this grid
            // and rebuilds the two built-in columns, Name and Value. If a column is ever added to
            // these defaults, this count must change with it, or the rebuilt list would be thrown
            // away again on every call.
            if (configuration.ShortTaxColumns == null || configuration.ShortTaxColumns.Count != 2)
            {
                configuration.ShortTaxColumns = new List<GridColumnRepresentative>();
                configuration.ShortTaxColumns.Add(new GridColumnRepresentative("Name", "GridName", true));
                configuration.ShortTaxColumns.Add(new GridColumnRepresentative("Value", "GridValue", true));
            }

            // The translation runs after the count check, so it always works on the list that is
            // finally stored, whether that is the user's list or the rebuilt defaults.
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortTaxColumns);

            #endregion
            #region Terms

            // The terms grid follows the same rule as the tax grid. Only a stored list of exactly
            // two entries survives, and anything else is replaced by Name and Text. The literal 2
            // has to match the number of defaults added below.
            if (configuration.ShortTermsColumns == null || configuration.ShortTermsColumns.Count != 2)
            {
                configuration.ShortTermsColumns = new List<GridColumnRepresentative>();
                configuration.ShortTermsColumns.Add(new GridColumnRepresentative("Name", "GridName", true));
                configuration.ShortTermsColumns.Add(new GridColumnRepresentative("Text", "GridText", true));
            }

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortTermsColumns);
            
            #endregion

            #region Payment

            // The short payment grid keeps the stored list only when it has exactly two entries,
            // and otherwise falls back to Name and Value. This grid is separate from
            // ProcessPaymentColumns further down, which is merged with AugmentColumnChanges
            // instead.
            if (configuration.ShortPaymentColumns == null || configuration.ShortPaymentColumns.Count != 2)
            {
                configuration.ShortPaymentColumns = new List<GridColumnRepresentative>();
                configuration.ShortPaymentColumns.Add(new GridColumnRepresentative("Name", "GridName", true));
                configuration.ShortPaymentColumns.Add(new GridColumnRepresentative("Value", "GridValue", true));
            }

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortPaymentColumns);

            #endregion
            #region Shipping

            // The shipping grid keeps the stored list only when it has exactly two entries, and
            // otherwise falls back to Name and Text. The count check and the number of defaults
            // must stay in step.
            if (configuration.ShortShippingColumns == null || configuration.ShortShippingColumns.Count != 2)
            {
                configuration.ShortShippingColumns = new List<GridColumnRepresentative>();
                configuration.ShortShippingColumns.Add(new GridColumnRepresentative("Name", "GridName", true));
                configuration.ShortShippingColumns.Add(new GridColumnRepresentative("Text", "GridText", true));
            }

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortShippingColumns);
         
            #endregion

            #region Transport

            // Every merged grid from here on follows the same three steps. First the built-in
            // columns are built with the chosen formats. Then AugmentColumnChanges combines them
            // with what is stored for the user. The result is written back over the stored
            // property, and only after that are headers translated. Translating before the merge
            // would leave columns that come from the stored settings untranslated.
            var selectedRepresentatives = GetTransportColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportColumns, selectedRepresentatives);

            // Translation goes last so it also covers the columns that came from the user's stored
            // settings during the merge.
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportColumns);

            #endregion

            #region ShortTransport

            // The short transport grid has its own stored settings, separate from the full
            // transport grid, so sizes changed in one do not carry over to the other.
            var selectedShortTransportRepresentatives = GetShortTransportColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortTransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortTransportColumns, selectedShortTransportRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortTransportColumns);

            #endregion

            #region TransportLicense

            // The license grid gets the short date format like most grids; only history, reminders
            // and sales statistics use the long one.
            var selectedTransportLicenseRepresentatives = GetTransportLicenseColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TransportLicenseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportLicenseColumns, selectedTransportLicenseRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportLicenseColumns);
            #endregion

            #region TransportType

            var selectedTransportTypeRepresentatives = GetTransportTypeColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TransportTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TransportTypeColumns, selectedTransportTypeRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TransportTypeColumns);
            #endregion

            #region tbAddOn

            var selectedAddOnRepresentatives = GetAddOnColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.AddOnColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.AddOnColumns, selectedAddOnRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.AddOnColumns);
            #endregion

            #region UserAdministration

            var selectedUserAdministrationRepresentatives = GetUserAdministrationColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.UserAdministrationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.UserAdministrationColumns, selectedUserAdministrationRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.UserAdministrationColumns);
            #endregion


            #region Customer

            // The customer and short customer grids are merged independently, each against its own
            // stored list.
            var selectedCustomerRepresentatives = GetCustomerColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.CustomerColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CustomerColumns, selectedCustomerRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.CustomerColumns);
            #endregion
            #region Shortcustomer

            var selectedShortCustomerRepresentatives = GetShortCustomerColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortCustomerColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortCustomerColumns, selectedShortCustomerRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortCustomerColumns);
            #endregion
            #region Supplier

            var selectedSupplierRepresentatives = GetSupplierColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SupplierColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplierColumns, selectedSupplierRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplierColumns);
            #endregion

            #region PersonGroup

            var selectedPersonGroupRepresentatives = GetPersonGroupColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.PersonGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonGroupColumns, selectedPersonGroupRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonGroupColumns);
            #endregion

            #region Title

            var selectedTitleRepresentatives = GetTitleColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TitleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TitleColumns, selectedTitleRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TitleColumns);
            #endregion

            #region PersonUser

            var selectedPersonUserRepresentatives = GetPersonUserColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.PersonUserColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PersonUserColumns, selectedPersonUserRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.PersonUserColumns);
            #endregion

            #region Salutation

            var selectedSalutationRepresentatives = GetSalutationColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SalutationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SalutationColumns, selectedSalutationRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SalutationColumns);
            #endregion

            #region Crew

            var selectedCrewRepresentatives = GetCrewColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.CrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.CrewColumns, selectedCrewRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.CrewColumns);
            #endregion

            #region Report

            // The result is merged into ReportColumns. The stored report settings are replaced by
            // the merged list before translation.
            var selectedReportRepresentatives = GetReportColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ReportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ReportColumns, selectedReportRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ReportColumns);
            #endregion

            #region ShortCrew

            var selectedShortCrewRepresentatives = GetShortCrewColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortCrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortCrewColumns, selectedShortCrewRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortCrewColumns);
            #endregion
            #region Skill

            var selectedSkillRepresentatives = GetSkillColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SkillColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SkillColumns, selectedSkillRepresentatives);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SkillColumns);
            #endregion

            #region Status

            var selectedStatusRepresentatives = GetStatusColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.StatusColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StatusColumns, selectedStatusRepresentatives);
           
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.StatusColumns);
            #endregion

            #region tblArticle

            // The full article grid. The short article list and the summary lists below are
            // separate properties, even where their region names match this one.
            var dictionaryArticleColumns = GetArticleColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleColumns, dictionaryArticleColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleColumns);
            #endregion

            #region tblProcessConvertToDeliveryNote

            var dictionaryProcessConvertToDeliveryNoteColumns = GetProcessConvertToDeliveryNoteColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessConvertToDeliveryNoteColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToDeliveryNoteColumns, dictionaryProcessConvertToDeliveryNoteColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToDeliveryNoteColumns);

            #endregion

            #region tblProcessStatus

            var dictionaryProcessStatusColumns = GetProcessStatusColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessStatusColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessStatusColumns, dictionaryProcessStatusColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessStatusColumns);

            #endregion

            #region tblProcessConvertToReceiptNote

            var dictionaryProcessConvertToReceiptNoteColumns = GetProcessConvertToReceiptNoteColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessConvertToReceiptNoteColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToReceiptNoteColumns, dictionaryProcessConvertToReceiptNoteColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToReceiptNoteColumns);

            #endregion

            #region tblProcessConvertToInvoice

            var dictionaryProcessConvertToInvoiceColumns = GetProcessConvertToInvoiceColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessConvertToInvoiceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToInvoiceColumns, dictionaryProcessConvertToInvoiceColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToInvoiceColumns);

            #endregion

            #region tblProcessConvertToCreditNote
            
            var dictionaryProcessConvertToCreditNoteColumns = GetProcessConvertToCreditNoteColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessConvertToCreditNoteColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessConvertToCreditNoteColumns, dictionaryProcessConvertToCreditNoteColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessConvertToCreditNoteColumns);

            #endregion

            #region tblArticle

            // This region name matches the article grid above, but the result goes to
            // ShortArticleColumns, which has its own stored settings.
            var dictionaryShortWarehouseColumns = GetShortArticleColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortArticleColumns, dictionaryShortWarehouseColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortArticleColumns);
            #endregion

            #region ShortContainerPieces
            
            var dictionaryShortContainerPiecesColumns = GetShortContainerPiecesColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortContainerPiecesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortContainerPiecesColumns, dictionaryShortContainerPiecesColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortContainerPiecesColumns);
            #endregion

            #region EmploymentSidebarCrewColumns
            
            var dictionaryEmploymentSidebarCrewColumns = GetEmploymentSidebarCrewColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.EmploymentSidebarCrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.EmploymentSidebarCrewColumns, dictionaryEmploymentSidebarCrewColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.EmploymentSidebarCrewColumns);
            #endregion

            #region EmploymentSidebarTransportColumns
            
            var dictionaryEmploymentSidebarTransportColumns = GetEmploymentSidebarTransportColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.EmploymentSidebarTransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.EmploymentSidebarTransportColumns, dictionaryEmploymentSidebarTransportColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.EmploymentSidebarTransportColumns);
            #endregion

            #region tblArticle

            // The result is written to ArticleSummaryColumns, which is separate from
            // ArticleColumns despite the shared region name.
            var dictionaryResumeWarehouseColumns = GetArticleSummaryColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ArticleSummaryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryColumns, dictionaryResumeWarehouseColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryColumns);

            #endregion

            #region tblArticle Checkout

            // The checkout summary keeps its own stored settings, apart from the plain article
            // summary.
            var dictionaryResumeWarehouseCheckoutColumns = GetArticleSummaryCheckoutColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ArticleSummaryCheckoutColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryCheckoutColumns, dictionaryResumeWarehouseCheckoutColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryCheckoutColumns);

            #endregion

            #region resource_summary_item_checkout_selling

            // The selling checkout summary is stored in ArticleSummaryCheckoutColumnsSelling. It
            // has its own defaults and is merged on its own.
            var dictionaryResourceSummaryItemCheckoutSellingColumns = GetArticleSummaryCheckoutSellingColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ArticleSummaryCheckoutColumnsSelling = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleSummaryCheckoutColumnsSelling, dictionaryResourceSummaryItemCheckoutSellingColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleSummaryCheckoutColumnsSelling);

            #endregion

            #region tblProcessArticle 

            // The inventory article columns are merged into InventoryArticleColumns, and the
            // inventory summary below is handled separately.
            var dictionaryProcessArticleColumns = GetInventoryArticleColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.InventoryArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InventoryArticleColumns, dictionaryProcessArticleColumns);
           
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.InventoryArticleColumns);

            #endregion

            #region TransayAction resume 
             
            var dictionaryTransActionColumns = GetInventoryArticleSummaryColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.InventoryArticleSummaryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InventoryArticleSummaryColumns, dictionaryTransActionColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.InventoryArticleSummaryColumns);

            #endregion

            #region tblSupply

            var dictionarySupplyColumns = GetSupplyColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SupplyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplyColumns, dictionarySupplyColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplyColumns);

            #endregion

            #region tblSupply shortened

            // The short supply grid and the checkout supply grid are kept apart from the full
            // supply grid, each with its own stored list.
            var dictionaryShortSupplyColumns = GetShortSupplyColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortSupplyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortSupplyColumns, dictionaryShortSupplyColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortSupplyColumns);

            #endregion

            #region tblSupply for checkout

            var dictionarySupplyCheckoutColumns = GetSupplyCheckoutColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SupplyCheckoutColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SupplyCheckoutColumns, dictionarySupplyCheckoutColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SupplyCheckoutColumns);

            #endregion

            #region Stock Rental

            // The stock grids for rental, crew, transport, selling and facility are each merged on
            // their own. A size changed in one stock view never affects the others.
            var dictionaryStockRentalColumns = GetStockRentalColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.StockRentalColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockRentalColumns, dictionaryStockRentalColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockRentalColumns);

            #endregion

            #region Stock Crew

            var dictionaryStockCrewColumns = GetStockCrewColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.StockCrewColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockCrewColumns, dictionaryStockCrewColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockCrewColumns);

            #endregion

            #region Stock Transport

            var dictionaryStockTransportColumns = GetStockTransportColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.StockTransportColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockTransportColumns, dictionaryStockTransportColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockTransportColumns);

            #endregion

            #region Stock Selling

            var dictionaryStockSellingColumns = GetStockSellingColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.StockSellingColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockSellingColumns, dictionaryStockSellingColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockSellingColumns);

            #endregion

            #region Stock Facility

            var dictionaryStockFacilityColumns = GetStockFacilityColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.StockFacilityColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StockFacilityColumns, dictionaryStockFacilityColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.StockFacilityColumns);

            #endregion

            #region tblPlaceArticle

            // The result replaces InventoryColumns. The list goes through the merge first and is
            // translated afterwards.
            var dictionaryProcessListColumns = GetInventoryColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.InventoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.InventoryColumns, dictionaryProcessListColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.InventoryColumns);

            #endregion

            #region ArticleGroup 

            var dictionaryArticleGroupColumns = GetArticleGroupColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ArticleGroupColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ArticleGroupColumns, dictionaryArticleGroupColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ArticleGroupColumns);

            #endregion

            #region warehouse_places_article 

            var dictionaryWarehousePlaceArticleColumns = GetWarehouseStoragePlaceArticleColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.WarehouseStoragePlaceArticleColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseStoragePlaceArticleColumns, dictionaryWarehousePlaceArticleColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseStoragePlaceArticleColumns);

            #endregion

            #region tblSidebarTransaction Resume 

            // The sidebar stock grid has its own stored list, apart from the other stock grids.
            var dictionarySidebarTransactionColumns = GetSidebarStockColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SidebarStockColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SidebarStockColumns, dictionarySidebarTransactionColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SidebarStockColumns);

            #endregion

            #region Warehouse

            var dictionaryWarehouseColumns = GetWarehouseColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.WarehouseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseColumns, dictionaryWarehouseColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseColumns);

            #endregion

            #region StoragePlaces

            var dictionaryStoragePlacesColumns = GetWarehouseStoragePlaceColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.WarehouseStoragePlaceColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.WarehouseStoragePlaceColumns, dictionaryStoragePlacesColumns);
          
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.WarehouseStoragePlaceColumns);

            #endregion

            #region tblSerial

            // The serial, serial selection and position serial grids each have their own defaults
            // and stored settings.
            var dictionarySerialColumns = GetSerialColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SerialColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SerialColumns, dictionarySerialColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SerialColumns);

            #endregion

            #region tblSerialChoose

            var dictionarySerialChooseColumns = GetSerialChooseColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.SerialChooseColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.SerialChooseColumns, dictionarySerialChooseColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.SerialChooseColumns);

            #endregion

            #region tblPositionSerial

            var dictionaryPositionSerialColumns = GetPositionSerialColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.PositionSerialColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionSerialColumns, dictionaryPositionSerialColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionSerialColumns);

            #endregion

            #region Process

            // The process grid and its children grid are merged separately, so column sizes
            // changed in the parent grid do not apply to the children grid.
            var dictionaryProcessColumns = GetProcessColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessColumns, dictionaryProcessColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessColumns);

            #endregion

            #region Process Children

            var dictionaryProcessChildrenColumns = GetProcessChildrenColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessChildrenColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessChildrenColumns, dictionaryProcessChildrenColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessChildrenColumns);

            #endregion

            #region Process Coming events (column representatives)

            var dictionaryProcessComingEventsColumns = GetProcessComingEventsColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessComingEventsColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessComingEventsColumns, dictionaryProcessComingEventsColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessComingEventsColumns);

            #endregion

            #region TimeTable

            var dictionaryTimeTableColumns = GetTimeTableColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TimeTableColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TimeTableColumns, dictionaryTimeTableColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TimeTableColumns);

            #endregion

            #region Position View

            var dictionaryPositionColumns = GetPositionColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.PositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PositionColumns, dictionaryPositionColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.PositionColumns);

            #endregion

            #region tblShortPosition
            
            // The short position grid has its own stored settings, apart from the full position
            // view.
            var dictionaryShortPositionColumns = GetShortPositionColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortPositionColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortPositionColumns, dictionaryShortPositionColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortPositionColumns);

            #endregion

            #region Project

            var dictionaryProjectColumns = GetProjectColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProjectColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProjectColumns, dictionaryProjectColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProjectColumns);

            #endregion

            #region Validation

            var dictionaryValidationColumns = GetValidationColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ValidationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ValidationColumns, dictionaryValidationColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ValidationColumns);

            #endregion

            #region Disposal

            var dictionaryDisposalColumns = GetDisposalColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.DisposalColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DisposalColumns, dictionaryDisposalColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.DisposalColumns);

            #endregion

            #region DayFactors
            
            var dictionaryDayFactorColumns = GetDayFactorColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.DayFactorColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DayFactorColumns, dictionaryDayFactorColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.DayFactorColumns);

            #endregion

            #region Depreciation
            
            var dictionaryDepreciationColumns = GetDepreciationColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.DepreciationColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DepreciationColumns, dictionaryDepreciationColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.DepreciationColumns);

            #endregion

            #region Account
            
            var dictionaryAccountColumns = GetAccountColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.AccountColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.AccountColumns, dictionaryAccountColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.AccountColumns);

            #endregion

            #region Bank account
            
            var dictionaryBankAccountColumns = GetBankAccountColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.BankAccountColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.BankAccountColumns, dictionaryBankAccountColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.BankAccountColumns);

            #endregion

            #region Production type 
            
            var dictionaryProductionTypeColumns = GetProductionTypeColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProductionTypeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProductionTypeColumns, dictionaryProductionTypeColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProductionTypeColumns);

            #endregion

            #region Payment
            
            // This process payment grid goes through the merge with stored user settings. The
            // short payment grid above uses only the count check.
            var dictionaryProcessPaymentColumns = GetProcessPaymentColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ProcessPaymentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ProcessPaymentColumns, dictionaryProcessPaymentColumns);

            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ProcessPaymentColumns);

            #endregion
            #region Template
            
            var dictionaryTemplateColumns = GetTemplateColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TemplateColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TemplateColumns, dictionaryTemplateColumns);
           
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TemplateColumns);

            #endregion

            #region Document

            // The document and short document grids are merged independently of each other.
            var dictionaryDocumentColumns = GetDocumentColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.DocumentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.DocumentColumns, dictionaryDocumentColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.DocumentColumns);

            #endregion


            #region Shortdocument

            var dictionaryShortDocumentColumns = GetShortDocumentColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortDocumentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortDocumentColumns, dictionaryShortDocumentColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortDocumentColumns);

            #endregion

            #region Image

            var dictionaryImageColumns = GetImageColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ImageColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ImageColumns, dictionaryImageColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ImageColumns);

            #endregion

            #region Notice

            var dictionaryNoticeColumns = GetNoticeColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.NoticeColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.NoticeColumns, dictionaryNoticeColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.NoticeColumns);

            #endregion

            #region History

            // The history grid gets the long date format, which includes hours and minutes, rather
            // than the short one. With the built-in default, a timestamp renders as "2024-03-05
            // 14:30" instead of "2024-03-05". Passing the short format here would drop the time of
            // each entry.
            var dictionaryHistoryColumns = GetHistoryColumns(dateFormatDefaultFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.HistoryColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.HistoryColumns, dictionaryHistoryColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.HistoryColumns);

            #endregion

            #region Remid

            // Reminders also use the long date format, so the time of day stays visible next to
            // the date.
            var dictionaryReminderColumns = GetReminderColumns(dateFormatDefaultFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ReminderColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ReminderColumns, dictionaryReminderColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ReminderColumns);

            #endregion

            #region Salestatistics

            // Sales statistics use the long date format as well, like history and reminders. Every
            // other merged grid in this method receives the short format.
            var dictionaryStatisticsColumns = GetStatisticSalesColumns(dateFormatDefaultFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.StatisticSalesColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.StatisticSalesColumns, dictionaryStatisticsColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.StatisticSalesColumns);

            #endregion

            #region TextBlock

            var dictionaryTextBlockColumns = GetTextBlockColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TextBlockColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TextBlockColumns, dictionaryTextBlockColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TextBlockColumns);

            #endregion

            #region Templatecolumnn
            
            var dictionaryTemplateColumnColumns = GetTemplateColumnColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.TemplateColumnColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.TemplateColumnColumns, dictionaryTemplateColumnColumns);
           
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.TemplateColumnColumns);

            #endregion

            #region Property

            var dictionaryPropertyColumns = GetPropertyColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.PropertyColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.PropertyColumns, dictionaryPropertyColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.PropertyColumns);

            #endregion

            #region ShortAgent

            // This is the last grid, and every configuration property for a merged grid has now
            // been replaced by its merged and translated list.
            var dictionaryShortAgentColumns = GetShortAgentColumns(dateFormatShortFormat, decimalFormat);

            // Get the sizes that the user has configured that are overridden.
            configuration.ShortAgentColumns = GridColumnRepresentative.AugmentColumnChanges(configuration.ShortAgentColumns, dictionaryShortAgentColumns);
            
            AugmentColumnRepresenativesWithTranslation(configuration, configuration.ShortAgentColumns);
            
            #endregion
        }

        #endregion
    }
}
