/*
 * Keeps the resources screen's master-data lists in step with the shared _dataCollection and
 * builds them on first use. RefreshDataGridAll re-reads every section using whatever search text,
 * combo selections, dates and check boxes the user has set on that section's ribbon. It then
 * re-renders the embedded child controls, refills the filter combo boxes and asks the tab manager
 * to refresh the process tab's filter source. InitializeDataGrids, InitializeSidebars and
 * InitializeFilter do the first-time setup: grid columns from configuration, rows loaded without
 * search, default sidebar panels and ribbon filters. A key handler hides the section buttons whose
 * label does not match the typed text. Every path reads _dataCollection without a null check, so
 * it must be set before any of them runs.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using nGantt;
using CyraRex;
using CyraRex.Controller;
using CyraRex.Handler;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using TextBlock = System.Windows.Controls.TextBlock;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {

        /// <summary>
        /// Reloads every section in a fixed order. Each Filter call receives _dataCollection plus
        /// the current values of that section's ribbon controls, so a refresh keeps what the user
        /// has typed or picked. A selection that is not of the expected type reaches the filter as
        /// null through the as-cast. For crew, the single availability date is passed as both start
        /// and end of the working-day lookup, so availability is checked for that one day. The crew
        /// result is then narrowed to entries whose PersonVariation is Person before it reaches the
        /// grid.
        /// </summary>
        public void RefreshDataGridAll()
        {
            //Crew
            RefreshDataGridCrew(CrewSqlFilter.Filter(_dataCollection, RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.Text, null, null,
                                                     RibbonCrew.ComboBoxFilterPersonGroup.GetSelectedComboBoxItem() as PersonGroup,
                                                     RibbonCrew.ComboBoxFilterStatus.GetSelectedComboBoxItem() as HireStatus,
                                                     RibbonCrew.ComboBoxFilterSkill.GetSelectedComboBoxItem() as CrewSkill,
                                                     WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonCrew.DatePickerFilterAvailable.SelectedDate, RibbonCrew.DatePickerFilterAvailable.SelectedDate),
                                                     RibbonCrew.ComboBoxFilterAvailable.GetSelectedComboBoxItem() as AvailableStatus, RibbonCrew.CheckBoxFilterHideClosed.IsChecked.Value).Where(p=>p.PersonVariation==PersonVariation.Person).ToList());


            //Transport
            RefreshDataGridTransport(TransportSqlFilter.Filter(_dataCollection, RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.Text, RibbonTransport.ComboBoxFilterTransportType.GetSelectedComboBoxItem() as TransportType,
                                                           RibbonTransport.ComboBoxFilterDriverLicence.GetSelectedComboBoxItem() as DriverLicence, WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonTransport.DatePickerFilterAvailable.SelectedDate,
                                                                                                                                                      RibbonTransport.DatePickerFilterAvailable.SelectedDate),
                                                           RibbonTransport.ComboBoxFilterAvailable.GetSelectedComboBoxItem() as AvailableStatus, _dataCollection.CurrentUser.Warehouses,
                                                           RibbonTransport.CheckBoxFilterHideClosed.IsChecked.Value));

            //Agents
            RefreshDataGridAgent(PersonUserSqlFilter.Filter(_dataCollection,
                                                                  RibbonAgent.TextBoxSearchUserControl.TextBoxSearch.Text));

            // The hierarchy tree uses its own ribbon search box, separate from the agent grid's
            // search just above, although both go through PersonUserSqlFilter.
            RefreshTreeViewAgentsHierarchy(PersonUserSqlFilter.Filter(_dataCollection,
                                                                  RibbonAgentsHierarchy.TextBoxSearchUserControl.TextBoxSearch.Text));

            // Hire status and skills live in their own controls and are only told to re-render;
            // this class passes them no filter values.
            HireStatusUserControl.ReRenderDataGrid();
            SkillsUserControl.ReRenderDataGrid();

            //transport licences
            RefreshDataGridTransportLicences(DriverLicenceSqlFilter.Filter(_dataCollection, RibbonTransportLicences.TextBoxSearchUserControl.TextBoxSearch.Text));

            //transport types
            RefreshDataGridTransportType(TransportTypeSqlFilter.Filter(_dataCollection, RibbonTransportType.TextBoxSearchUserControl.TextBoxSearch.Text));

            PersonGroupUserControl.ReRenderDataGrid();

            //titles
            RefreshDataGridTitle(TitleSqlFilter.Filter(_dataCollection, RibbonTitles.TextBoxSearchUserControl.TextBoxSearch.Text));

            //production types
            RefreshDataGridProductionType(ProductionTypeSqlFilter.Filter(_dataCollection, RibbonProductionType.TextBoxSearchUserControl.TextBoxSearch.Text));

            // The article group, availability group and web shop group trees all get true here,
            // whereas InitializeDataGrids builds the article group tree with false.
            RefreshTreeViewArticleGroup(true);
            AvailabilityGroupUserControl.RefreshTreeViewAvailabilityGroup(true);
            ArticleSelectionGroupsUserControl.ReRenderDataGrid();
            WebShopGroupUserControl.RefreshTreeViewWebShopGroup(true);

            //textblocks
           RefreshDataGridTextBlock(TextBlockSqlFilter.Filter(_dataCollection, RibbonTextBlock.TextBoxSearchUserControl.TextBoxSearch.Text,
                                                               RibbonTextBlock.ComboBoxTextBlockGroup.GetSelectedComboBoxItem() as TextBlockGroup));


            //tax
            RefreshDataGridTax(TaxSqlFilter.Filter(_dataCollection, RibbonTax.TextBoxSearchUserControl.TextBoxSearch.Text));



            //payment
            RefreshDataGridPayment(PaymentSqlFilter.Filter(_dataCollection, RibbonPayment.TextBoxSearchUserControl.TextBoxSearch.Text));


            //Terms
            RefreshDataGridTerms(TermsSqlFilter.Filter(_dataCollection, RibbonTerms.TextBoxSearchUserControl.TextBoxSearch.Text));

            //Shipping
            RefreshDataGridShipping(ShippingSqlFilter.Filter(_dataCollection, RibbonShipping.TextBoxSearchUserControl.TextBoxSearch.Text));


            //Depreciation
            RefreshDataGridDepreciations(DepreciationSqlFilter.Filter(_dataCollection, RibbonDepreciation.TextBoxSearchUserControl.TextBoxSearch.Text));

            //Account
            RefreshDataGridAccount(AccountSqlFilter.Filter(_dataCollection, RibbonAccount.TextBoxSearchUserControl.TextBoxSearch.Text, RibbonAccount.DatePickerLastBookingDateSearchFrom.SelectedDate, RibbonAccount.DatePickerLastBookingDateSearchTo.SelectedDate));


            //Rental scale
            RefreshDataGridRentalScale();

            //Projects
            RefreshDataGridProjects(ProjectSqlFilter.Filter(_dataCollection, RibbonProject.TextBoxSearchUserControl.TextBoxSearch.Text));

            //Warehouse
            RefreshDataGridWarehouse(WarehouseSqlFilter.Filter(_dataCollection, RibbonWarehouse.TextBoxSearchUserControl.TextBoxSearch.Text));


            //Warehouse storage place
            RefreshDataGridWarehouseStoragePlace(WarehouseStoragePlaceSqlFilter.Filter(
                                         _dataCollection,RibbonWarehouseStoragePlace.TextBoxSearchUserControl.TextBoxSearch.Text,RibbonWarehouseStoragePlace.ComboBoxWarehouse.GetSelectedComboBoxItem() as Warehouse,
                                          RibbonWarehouseStoragePlace.ComboBoxParentWarehouseStoragePlace.GetSelectedComboBoxItem() as WarehouseStoragePlace));

            //Salutation
            RefreshDataGridSalutation(SalutationSqlFilter.Filter(_dataCollection, RibbonSalutation.TextBoxSearchUserControl.TextBoxSearch.Text));
            // The text block group list is re-rendered after the text block grid above was
            // filtered by the group selected in RibbonTextBlock.
            TextBlockGroupUserControl.ReRenderDataGrid();

            ReportsUserControl.ReRenderDataGrid();
            AssignmentUserControl.ReRenderDataGrid();

            ZipCodeUserControl.ReRenderDataGrid();

            ArticleConditionTemplateUserControl.ReRenderDataGrid();

            // The filter combo boxes are refilled only after every grid above has been filtered,
            // so those filters ran with the selections as they stood before this refill.
            FillCrewFilter();
            FillTransportFilter();
            FillArticleGroupFilter();
            // The availability and web shop group filters are filled by their own controls, not by
            // methods of this class.
            AvailabilityGroupUserControl.FillAvailabilityGroupFilter();
            WebShopGroupUserControl.FillWebShopGroupFilter();
            FillWarehouseStoragePlaceFilter();

            // The remaining sections each keep their grid and search inside their own control, so
            // a re-render call is all this refresh does for them.
            CountyUserControl.ReRenderDataGrid();
            HolidayUserControl.ReRenderDataGrid();
            UtilizationUserControl.ReRenderDataGrid();
            CostCenterUserControl.ReRenderDataGrid();
            ServiceModelTypeUserControl.ReRenderDataGrid();
            ServiceModelErrorSolutionUserControl.ReRenderDataGrid();
            PersonUserGroupUserControl.ReRenderDataGrid();
            UserInterfacePersonUserGroupRestrictionsUserControl.ReRenderDataGrid();
            languageItemUserControl.ReRenderDataGrid();
            LanguageUserControl.ReRenderDataGrid();
            RequiredDocumentDefinitionUserControl.ReRenderDataGrid();
            RequiredDocumentDefinitionGroupUserControl.ReRenderDataGrid();
            TradesUserControl.ReRenderDataGrid();
            TransportExportSettingsTemplateUserControl.RerenderDataGrid();
            TransportPackageTemplateUserControl.ReRenderDataGrid();
            VenueUserControl.ReRenderDataGrid();
            SubGroupTemplateUserControl.ReRenderDataGrid();
            TransportShipmentDurationUserControl.ReRenderDataGrid();
            InstallationPropertyUserControl.ReRenderDataGrid();
            CashBookUserControl.ReRenderDataGrid();
            ProjectFeeScaleUserControl.ReRenderDataGrid();
            SecurityDepositRatesUserControl.ReRenderDataGrid();
            UNNumbersUserControl.ReRenderDataGrid();
            CycleProcessesUserControl.ReRenderDataGrid();
            MailAccountUserControl.ReRenderDataGrid();
            SmtpUserControl.ReRenderDataGrid();
            DepartmentUserControl.ReRenderDataGrid();
            PriorityUserControl.ReRenderDataGrid();
            LegalFormUserControl.ReRenderDataGrid();
            ProcessProjectTypeUserControl.ReRenderDataGrid();
            TimeTableCategoriesUserControl.ReRenderDataGrid();
            InsurancesUserControl.ReRenderDataGrid();
            TimeTableTemplatesUserControl.ReRenderDataGrid();
            TimeTrackingPresetTemplatesUserControl.ReRenderDataGrid();
            DefaultSuppliesUserControl.ReRenderDataGrid();
            GenericTextVariablesUserControl.ReRenderDataGrid();

            // The tab manager is resolved from the container on each call rather than held in a
            // field. The process tab's filter source is refreshed only after every list above has
            // been reloaded.
            ITabManager tabManager = Di.Get<ITabManager>();
            tabManager.RefreshFilterSource(TabManagerTabs.Process);
        }
        /// <summary>
        /// Builds each grid for its first display. Columns come from the matching Configuration
        /// column set, rows are loaded without any search text, and the grid is sorted once it is
        /// filled. The optional third argument to RenderDataGridColumns varies by section and is
        /// passed as given.
        /// </summary>
        private void InitializeDataGrids()
        {

            //Crew
            DataGridControls.RenderDataGridColumns(DataGridCrew, _dataCollection.Configuration.CrewColumns, OwnerType.Crew);
            // Every filter input is null, so crew starts out unrestricted by search, group,
            // status, skill or availability.
            RefreshDataGridCrew(CrewSqlFilter.Filter(_dataCollection, null, null, null, null, null, null, null, null));
            // The filter combos are filled after the first load, the same order RefreshDataGridAll
            // uses.
            FillCrewFilter();
            DataGridFactory.SortDataGrid(DataGridCrew);


            //Transport
            DataGridControls.RenderDataGridColumns(DataGridTransport, _dataCollection.Configuration.TransportColumns);
            // Even with every other input null, transport rows stay limited to the current user's
            // warehouses.
            RefreshDataGridTransport(TransportSqlFilter.Filter(_dataCollection, null, null, null, null, null, _dataCollection.CurrentUser.Warehouses));
            FillTransportFilter();
            DataGridFactory.SortDataGrid(DataGridTransport);

            //Agents
            DataGridControls.RenderDataGridColumns(DataGridAgents, _dataCollection.Configuration.PersonUserColumns, OwnerType.User);
            // From here on, most sections pass null to their Refresh method instead of a Filter
            // result. Crew and transport instead run their Filter call with empty inputs.
            RefreshDataGridAgent(null);
            DataGridFactory.SortDataGrid(DataGridAgents);
            RefreshTreeViewAgentsHierarchy(null);


            //transport licences
            DataGridControls.RenderDataGridColumns(DataGridTransportLicences, _dataCollection.Configuration.TransportLicenseColumns);
            RefreshDataGridTransportLicences(null);
            DataGridFactory.SortDataGrid(DataGridTransportLicences);

            //transport types
            DataGridControls.RenderDataGridColumns(DataGridTransportType, _dataCollection.Configuration.TransportTypeColumns);
            RefreshDataGridTransportType(null);
            DataGridFactory.SortDataGrid(DataGridTransportType);


            //titles
            DataGridControls.RenderDataGridColumns(DataGridTitles, _dataCollection.Configuration.TitleColumns);
            RefreshDataGridTitle(null);
            DataGridFactory.SortDataGrid(DataGridTitles);

            //production types
            DataGridControls.RenderDataGridColumns(DataGridProductionTypes, _dataCollection.Configuration.ProductionTypeColumns);
            RefreshDataGridProductionType(null);
            DataGridFactory.SortDataGrid(DataGridProductionTypes);


            //articles group
            RefreshTreeViewArticleGroup(false);
            FillArticleGroupFilter();

            //textblocks
            DataGridControls.RenderDataGridColumns(DataGridTextBlocks, _dataCollection.Configuration.TextBlockColumns);
            RefreshDataGridTextBlock(null);
            DataGridFactory.SortDataGrid(DataGridTextBlocks);

            //tax
            DataGridControls.RenderDataGridColumns(DataGridTax, _dataCollection.Configuration.ShortTaxColumns);
            RefreshDataGridTax(null);
            DataGridFactory.SortDataGrid(DataGridTax);

            //Payment
            DataGridControls.RenderDataGridColumns(DataGridPayment, _dataCollection.Configuration.ShortPaymentColumns);
            RefreshDataGridPayment(null);
            DataGridFactory.SortDataGrid(DataGridPayment);

            //Terms
            DataGridControls.RenderDataGridColumns(DataGridTerms, _dataCollection.Configuration.ShortTermsColumns);
            RefreshDataGridTerms(null);
            DataGridFactory.SortDataGrid(DataGridTerms);

            //Shipping
            DataGridControls.RenderDataGridColumns(DataGridShipping, _dataCollection.Configuration.ShortShippingColumns);
            RefreshDataGridShipping(null);
            DataGridFactory.SortDataGrid(DataGridShipping);


            //Depreciation
            DataGridControls.RenderDataGridColumns(DataGridDepreciation, _dataCollection.Configuration.DepreciationColumns, false);
            RefreshDataGridDepreciations(null);
            DataGridFactory.SortDataGrid(DataGridDepreciation);

            //Account
            DataGridControls.RenderDataGridColumns(DataGridAccount, _dataCollection.Configuration.AccountColumns, false);
            RefreshDataGridAccount(null);
            DataGridFactory.SortDataGrid(DataGridAccount);

            //RentalScale
            DataGridControls.RenderDataGridColumns(DataGridRentalScale, _dataCollection.Configuration.RentalScaleColumns);
            // Rental scale takes no filter result at all, either here or in RefreshDataGridAll.
            RefreshDataGridRentalScale();
            DataGridFactory.SortDataGrid(DataGridRentalScale);

            //Projects
            DataGridControls.RenderDataGridColumns(DataGridProjects, _dataCollection.Configuration.ProjectColumns);
            RefreshDataGridProjects(null);
            DataGridFactory.SortDataGrid(DataGridProjects);

            //Warehouse
            DataGridControls.RenderDataGridColumns(DataGridWarehouse, _dataCollection.Configuration.WarehouseColumns);
            RefreshDataGridWarehouse(null);
            DataGridFactory.SortDataGrid(DataGridWarehouse);

            //Warehouse storage place
            DataGridControls.RenderDataGridColumns(DataGridWarehouseStoragePlace, _dataCollection.Configuration.WarehouseStoragePlaceColumns);
            RefreshDataGridWarehouseStoragePlace(null);
            DataGridFactory.SortDataGrid(DataGridWarehouseStoragePlace);

            //Salutation
            DataGridControls.RenderDataGridColumns(DataGridSalutation, _dataCollection.Configuration.SalutationColumns);
            RefreshDataGridSalutation(null);
            DataGridFactory.SortDataGrid(DataGridSalutation);



        }

       
        /// <summary>
        /// Wires up the three detail sidebars and opens one panel in each, according to the
        /// configuration strings.
        /// </summary>
        private void InitializeSidebars()
        {
            // One CallingHandlerManager instance is shared by the crew and agent sidebars, which
            // differ only by PersonType; the transport sidebar needs just the data collection.
            ICallingHandlerManager crewCHM = CallingHandlerManager.Instance;

            CrewSidebarDetails.Initialize(_dataCollection, _owner, crewCHM, PersonType.Crew);
            AgentSidebarDetails.Initialize(_dataCollection, _owner, crewCHM, PersonType.User);
            TransportSidebarDetails.Initialize(_dataCollection);


            // The configured string names the panel to open. A known name picks that button,
            // "none" leaves the sidebar with no active panel, and any other value, including null,
            // falls back to Details. For example, "CrewExpanderButtonImages" opens the images
            // panel.
            ExpanderButton defCrewEB = null;
            switch (_dataCollection.Configuration.ActiveSidebarCrew)
            {
                case "CrewExpanderButtonDetails":
                    defCrewEB = CrewExpanderButtonDetails;
                    break;
                case "CrewExpanderButtonProcesses":
                    defCrewEB = CrewExpanderButtonProcesses;
                    break;
                case "CrewExpanderButtonDocuments":
                    defCrewEB = CrewExpanderButtonDocuments;
                    break;
                case "CrewExpanderButtonImages":
                    defCrewEB = CrewExpanderButtonImages;
                    break;
                case "CrewExpanderButtonNotices":
                    defCrewEB = CrewExpanderButtonNotices;
                    break;
                case "none":
                    break;
                default:
                    defCrewEB = CrewExpanderButtonDetails;
                    break;
            }
            // Activation is wrapped so that a failure is only logged and the transport and agent
            // sidebars are still set up. IsActive is set on the button before ActivateSidebar is
            // called with it.
            try
            {
                if (defCrewEB != null)
                {
                    defCrewEB.IsActive = true;
                    ActivateSidebar(defCrewEB);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }

            // The transport panel is chosen by the same rule as crew, using the transport button
            // names.
            ExpanderButton defTransportEB = null;
            switch (_dataCollection.Configuration.ActiveSidebarTransport)
            {

                case "TransportExpanderButtonDetails":
                    defTransportEB = TransportExpanderButtonDetails;
                    break;
                case "TransportExpanderButtonDocuments":
                    defTransportEB = TransportExpanderButtonDocuments;
                    break;
                case "TransportExpanderButtonImages":
                    defTransportEB = TransportExpanderButtonImages;
                    break;
                case "TransportExpanderButtonNotices":
                    defTransportEB = TransportExpanderButtonNotices;
                    break;
                case "TransportExpanderButtonProcesses":
                    defTransportEB = TransportExpanderButtonProcesses;
                    break;
                case "none":
                    break;
                default:
                    defTransportEB = TransportExpanderButtonDetails;
                    break;
            }
            try
            {
                if (defTransportEB != null)
                {
                    defTransportEB.IsActive = true;
                    ActivateSidebar(defTransportEB);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            // The agent sidebar offers only details and processes. Any value other than those two
            // names or "none" opens details.
            ExpanderButton defAgentEB = null;
            switch (_dataCollection.Configuration.ActiveSidebarCrew)
            {
                case "AgentExpanderButtonDetails":
                    defAgentEB = AgentExpanderButtonDetails;
                    break;
                case "AgentExpanderButtonProcesses":
                    defAgentEB = AgentExpanderButtonProcesses;
                    break;
                case "none":
                    break;
                default:
                    defAgentEB = AgentExpanderButtonDetails;
                    break;
            }
            // A failure here is logged and not rethrown, so the caller continues as if the
            // sidebars were set up.
            try
            {
                if (defAgentEB != null)
                {
                    defAgentEB.IsActive = true;
                    ActivateSidebar(defAgentEB);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Runs one initializer per section. It covers every section built in InitializeDataGrids
        /// except rental scale, and the agents hierarchy gets its own initializer next to the agent
        /// grid's.
        /// </summary>
        private void InitializeFilter()
        {
            InitializeCrewFilter();
            InitializeTransportFilter();
            InitializeAgentFilter();
            InitializeAgentsHierarchyFilter();
            InitializeTransportLicenceFilter();
            InitializeTransportTypeFilter();
            InitializeTitleFilter();
            InitializeTextBlockFilter();
            InitializeShippingFilter();
            InitializePaymentFilter();
            InitializeTermsFilter();
            InitializeTaxFilter();
            InitializeProductionTypeFilter();
            InitializeArticleGroupFilter();
            InitializeDepreciationFilter();
            InitializeAccountFilter();
            InitializeProjectFilter();
            InitializeWarehouseFilter();
            InitializeWarehouseStoragePlaceFilter();
            InitializeSalutationFilter();
        }

        /// <summary>
        /// Narrows the section button list as the user types. Each Button in StackPanelButtons
        /// stays visible only while its label contains the typed text, ignoring case. Children that
        /// are not Buttons are left untouched.
        /// </summary>
        private void FilterButtonTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                UIElementCollection buttons = StackPanelButtons.Children;

                string findText = FilterButtonTextBox.Text;
                // Empty text makes every button visible again, undoing any earlier narrowing.
                if (string.IsNullOrEmpty(findText))
                {
                    foreach (object obj in buttons)
                    {
                        Button button = obj as Button;
                        if (button != null)
                            button.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    foreach (object obj in buttons)
                    {
                        Button button = obj as Button;
                        // The label is read from the second child of the Grid that forms the
                        // button's content, which is a WPF TextBlock through the alias at the top.
                        // For example, typing "ware" keeps a button labelled "Warehouse" and
                        // collapses one labelled "Tax". A button laid out differently makes the
                        // cast throw. The catch then logs the error, and the buttons after it keep
                        // their previous visibility.
                        if (button != null)
                            button.Visibility = ((TextBlock)((Grid)button.Content).Children[1]).Text.Contains(findText, StringComparison.OrdinalIgnoreCase) ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }

        }
    }
}
