/*
 * Applies translated text to the master-data tab's captions. Every string is read by key from
 * _dataCollection.Configuration.TranslationCollection. The steps run in a fixed order: navigation
 * button captions, then the shared empty-list labels, then setup of the crew, transport and agent
 * sidebar panels, then expander captions, and last the ribbon translations. Each navigation button
 * must hold a Grid as its Content, and the Grid's second child must be a TextBlock that receives
 * the caption; a button built any other way fails the cast. The _dataCollection and _owner fields
 * feed every step and are passed on to the sidebars and ribbons.
 */
#region << Usings >>

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals;

#endregion << Usings >>

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Sets the visible captions of this master-data tab from the configured translation
        /// collection. It also prepares the crew, transport and agent sidebar panels and hands the
        /// data collection to each ribbon so the ribbon can translate itself. Every caption is read
        /// from _dataCollection.Configuration.TranslationCollection, so _dataCollection and _owner
        /// must be assigned before this runs. Any exception is caught and logged, not rethrown.
        /// </summary>
        private void TranslateControls()
        {
            // A single try covers every step, so the first failure skips everything after it. A
            // missing button part or a failed sidebar Initialize leaves the later captions,
            // sidebars and ribbons in their XAML defaults.
            try
            {
                ((TextBlock)((Grid)ButtonCrew.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCrew");
                ((TextBlock)((Grid)ButtonTransport.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTransport");
                ((TextBlock)((Grid)ButtonAgents.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonAgents");
                ((TextBlock)((Grid)ButtonAgentsHierarchy.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("AgentsHierarchy");
                ((TextBlock)((Grid)ButtonCrewStatus.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCrewStatus");
                ((TextBlock)((Grid)ButtonCrewSkills.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCrewSkills");
                ((TextBlock)((Grid)ButtonTransportLicences.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTransportLicences");
                ((TextBlock)((Grid)ButtonTransportTypes.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTransportTypes");
                ((TextBlock)((Grid)ButtonPersonGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPersonGroups");
                ((TextBlock)((Grid)ButtonDepartments.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDepartments");
                ((TextBlock)((Grid)ButtonTitles.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTitles");
                ((TextBlock)((Grid)ButtonProductionTypes.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonProductionTypes");
                ((TextBlock)((Grid)ButtonArticleGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonArticleGroups");
                ((TextBlock)((Grid)ButtonAvailabilityGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonAvailabilityGroups");
                ((TextBlock)((Grid)ButtonArticleSelectionGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonArticleSelectionGroups");
                ((TextBlock)((Grid)ButtonWebShopGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("WebShopGroups");
                ((TextBlock)((Grid)ButtonTextBlocks.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTextBlocks");
                ((TextBlock)((Grid)ButtonTaxes.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTaxes");
                ((TextBlock)((Grid)ButtonPayments.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPayments");
                ((TextBlock)((Grid)ButtonTerms.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTerms");
                ((TextBlock)((Grid)ButtonShippings.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonShippings");
                ((TextBlock)((Grid)ButtonDepriciations.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDepriciations");
                ((TextBlock)((Grid)ButtonAccounts.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonAccounts");
                ((TextBlock)((Grid)ButtonDayFactors.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRentalScales");
                ((TextBlock)((Grid)ButtonProjects.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonProjects");
                ((TextBlock)((Grid)ButtonWarehouse.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonWarehouse");
                ((TextBlock)((Grid)ButtonWarehouseStoragePlace.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonWarehouseStoragePlace");
                ((TextBlock)((Grid)ButtonSalutation.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSalutation");
                ((TextBlock)((Grid)ButtonReports.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonReports");
                ((TextBlock)((Grid)ButtonAssignment.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonAssignment");
                ((TextBlock)((Grid)ButtonZipCode.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonZipCode");
                ((TextBlock)((Grid)ButtonTextBlockGroup.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTextBlockGroups");
                ((TextBlock)((Grid)ButtonArticleConditionTemplate.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonArticleConditionTemplates");
                ((TextBlock)((Grid)ButtonPropertyGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPropertyGroups");
                ((TextBlock)((Grid)ButtonProperty.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonProperties");
                ((TextBlock)((Grid)ButtonExaminationDateGroup.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonExaminationDateGroup");
                ((TextBlock)((Grid)ButtonDeviceCheckTemplate.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDeviceCheckTemplates");
                ((TextBlock)((Grid)ButtonHoliday.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonHolidays");
                ((TextBlock)((Grid)ButtonUtilization.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonUtilization");
                ((TextBlock)((Grid)ButtonCounty.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCounties");
                ((TextBlock)((Grid)ButtonServiceModelType.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonServiceModelType");
                ((TextBlock)((Grid)ButtonServiceModelErrorSolution.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonServiceModelErrorSolution");
                ((TextBlock)((Grid)ButtonPersonUserGroup.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPersonUserGroup");
                ((TextBlock)((Grid)ButtonUserInterfacePersonUserGroupRestriction.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonUserInterfacePersonUserGroupRestriction");
                ((TextBlock)((Grid)ButtonLanguageItem.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonLanguageItemOverride");
                ((TextBlock)((Grid)ButtonLanguage.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonLanguage");
                ((TextBlock)((Grid)ButtonRequiredDocumentDefinition.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRequiredDocumentDefinition");
                ((TextBlock)((Grid)ButtonRequiredDocumentDefinitionGroup.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRequiredDocumentDefinitionGroup");
                ((TextBlock)((Grid)ButtonTrades.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTrades");
                ((TextBlock)((Grid)ButtonExchangeRate.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonExchangeRate");
                ((TextBlock)((Grid)ButtonProcessExportConfiguration.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonProcessExportConfiguration");
                ((TextBlock)((Grid)ButtonTransportPackageTemplates.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTransportPackageTemplates");
                ((TextBlock)((Grid)ButtonVenues.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonVenues");
                ((TextBlock)((Grid)ButtonSubGroupTemplates.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSubGroupTemplates");
                ((TextBlock)((Grid)ButtonTransportExportSettingsTemplate.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTransportExportSettingsTemplate");
                ((TextBlock)((Grid)ButtonTransportShipmentDurations.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("TransportShipmentDurations");
                ((TextBlock)((Grid)ButtonInstallationProperties.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonInstallationProperties");
                ((TextBlock)((Grid)ButtonCostCenters.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCostCenters");
                ((TextBlock)((Grid)ButtonCashBooks.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCashBooks");
                ((TextBlock)((Grid)ButtonRegularCosts.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRegularCost");
                ((TextBlock)((Grid)ButtonProjectFeeScales.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProjectFeeScales");
                ((TextBlock)((Grid)ButtonSecurityDepositRates.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("SecurityDepositRates");
                ((TextBlock)((Grid)ButtonCancellationReasons.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CancellationReasons");
                ((TextBlock)((Grid)ButtonCompetitors.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("Competitors");
                ((TextBlock)((Grid)ButtonReleaseGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonReleaseGroups");
                ((TextBlock)((Grid)ButtonUNNumbers.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonUNNumbers");
                ((TextBlock)((Grid)ButtonCycleProcesses.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessCycles");
                ((TextBlock)((Grid)ButtonMailAccounts.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("MailAccounts");
                ((TextBlock)((Grid)ButtonDunning.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("Dunning");
                ((TextBlock)((Grid)ButtonSmtp.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("SMTP");
                ((TextBlock)((Grid)ButtonLegalForm.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("LegalForm");
                ((TextBlock)((Grid)ButtonPriority.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("Priorities");
                ((TextBlock)((Grid)ButtonProcessProjectType.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessProjectTypes");
                ((TextBlock)((Grid)ButtonTimeTableCategories.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTableCategories");
                ((TextBlock)((Grid)ButtonInsurances.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonInsurances");
                ((TextBlock)((Grid)ButtonTimeTableTemplates.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTimeTableTemplates");
                ((TextBlock)((Grid)ButtonTimeTrackingPresetTemplates.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTimeTrackingPresetTemplates");
                ((TextBlock)((Grid)ButtonTurnoverGroups.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("TurnoverGroups");
                ((TextBlock)((Grid)ButtonNoticeCategories.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoticeCategories");
                ((TextBlock)((Grid)ButtonReminderCategories.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderCategories");
                ((TextBlock)((Grid)ButtonDefaultSupplies.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDefaultSupplies");
                ((TextBlock)((Grid)ButtonGenericTextVariables.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GenericTextVariables");
                ((TextBlock)((Grid)ButtonPrintServer.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("PrintServer");
                ((TextBlock)((Grid)ButtonWorkingTimeModelTemplate.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("WorkingTimeModelTemplates");

                // Every empty-list label gets the same "NoDataFound" text. Labels for lists that
                // are not in this list keep their XAML content.
                NoDataLabelCrew.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // A "no data" label for transport lists gets the same shared text.
                NoDataLabelTransport.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // Agents is the third list with its own empty-list label. The agents hierarchy
                // button above gets a caption but has no label of its own in this block.
                NoDataLabelAgents.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // The transport licence and transport type lists use the same shared "no data"
                // text.
                NoDataLabelTransportLicences.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // The label field is named NoDataLabelTransportType in the singular, while the
                // button above is ButtonTransportTypes and the ribbon below is
                // RibbonTransportType.
                NoDataLabelTransportType.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // The titles and production type lists use the shared "no data" text too.
                NoDataLabelTitles.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // Every list that has a label in this block also has its ribbon translated at the
                // end. The ribbon block adds two lists without labels, the agents hierarchy and
                // article groups.
                NoDataLabelProductionTypes.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // The text block, tax, payment, terms and shipping lists share the same "no data"
                // caption.
                NoDataLabelTextBlocks.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // These five labels share one key with every other label here. If one list needs
                // different wording, it needs its own key, because changing the NoDataFound text
                // changes all labels at once.
                NoDataLabelTax.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                NoDataLabelPayment.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                NoDataLabelTerms.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                NoDataLabelShipping.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // The depreciation, account and rental scale lists use the shared caption as well.
                NoDataLabelDepreciation.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                NoDataLabelAccount.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // This label belongs to the list behind ButtonDayFactors. That button's caption is
                // read with the key ButtonRentalScales, not with a DayFactors key.
                NoDataLabelRentalScale.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // The project, warehouse, storage place and salutation lists finish the set of "no
                // data" labels.
                NoDataLabelProjects.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                NoDataLabelWarehouse.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // The storage place list has its own label, separate from the warehouse list above
                // it, and its own ribbon below.
                NoDataLabelWarehouseStoragePlace.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                // Salutation is the last label set. None of the lists whose buttons come after
                // ButtonSalutation in the caption block, such as reports or zip codes, gets a
                // no-data label here.
                NoDataLabelSalutation.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

                // The sidebars are initialized here, between the label captions and the expander
                // captions. If one Initialize throws, the expander captions and all ribbon
                // translations below it are skipped as well.
                CrewProcessesSidebarDetails.Initialize(_owner, _dataCollection);
                // The crew documents, images and notices panels each get the owner and the data
                // collection.
                CrewDocumentsSidebarDetails.Initialize(_owner, _dataCollection);
                // The crew images and notices panels are set up here, but their expander captions
                // are set only in the second crew caption block further down.
                CrewImagesSidebarDetails.Initialize(_owner, _dataCollection);
                CrewNoticesSidebarDetails.Initialize(_owner, _dataCollection);

                // This one Initialize takes only the data collection, without _owner, unlike the
                // other sidebar panels in this block.
                TransportSidebarDetails.Initialize(_dataCollection);
                // The transport panels, except the details panel, also get _owner.
                TransportProcessesSidebarDetails.Initialize(_owner, _dataCollection);
                // DataGridTransport_SelectionChanged later renders the selected transport's
                // documents into this panel and resets the panel when nothing is selected.
                TransportDocumentsSidebarDetails.Initialize(_owner, _dataCollection);
                // On selection this panel is filled from transport.Images, and it is reset when
                // the selection is empty, like the documents panel.
                TransportImagesSidebarDetails.Initialize(_owner, _dataCollection);
                // On selection this panel is filled from transport.Notices. The processes panel
                // above is also rendered on selection, and _owner is passed again at that point.
                TransportNoticesSidebarDetails.Initialize(_owner, _dataCollection);

                // For agents, only the processes sidebar panel is initialized here.
                AgentProcessesSidebarDetails.Initialize(_owner, _dataCollection);

                // Expander captions use the shared "Expander…" keys, so the crew, transport and
                // agent panels show identical wording for the same section.
                CrewExpanderButtonDetails.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetails");
                // The crew Documents caption is set here and again a few lines down with the same
                // key. The text that stays is the one from the later block.
                CrewExpanderButtonDocuments.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDocuments");
                CrewExpanderButtonProcesses.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderProcesses");

                // The transport expanders get all five section captions.
                TransportExpanderButtonDetails.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetails");
                // Like Details, the transport Documents caption is assigned a second time below
                // with the same key.
                TransportExpanderButtonDocuments.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDocuments");
                TransportExpanderButtonImages.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderImages");
                TransportExpanderButtonNotices.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderNotices");
                TransportExpanderButtonProcesses.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderProcesses");

                // The agent expanders get only the Details and Processes captions.
                AgentExpanderButtonDetails.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetails");
                AgentExpanderButtonProcesses.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderProcesses");

                // These lines set the crew expander captions again with the same keys. This block
                // also adds the crew Images and Notices captions.
                CrewExpanderButtonDetails.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetails");
                CrewExpanderButtonDocuments.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDocuments");
                // The crew Images and Notices captions are set only in this block. Without it they
                // would keep their XAML text.
                CrewExpanderButtonImages.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderImages");
                CrewExpanderButtonNotices.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderNotices");
                CrewExpanderButtonProcesses.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderProcesses");

                // Only the transport Details and Documents captions are set again here. Images,
                // Notices and Processes keep the values assigned above.
                TransportExpanderButtonDetails.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetails");
                TransportExpanderButtonDocuments.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDocuments");

                // Only the agent Details caption is set again here. The agent Processes caption
                // keeps the value assigned above.
                AgentExpanderButtonDetails.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetails");

                // Each ribbon translates its own controls from the same data collection. A ribbon
                // that does not appear in this list keeps the captions it was created with.
                RibbonCrew.TranslateControls(_dataCollection);
                // RibbonTransport also holds the buttons whose IsEnabled state guards the
                // transport commands, and the filter controls that InitializeTransportFilter wires
                // to their handlers.
                RibbonTransport.TranslateControls(_dataCollection);
                RibbonAgent.TranslateControls(_dataCollection);
                // The agents hierarchy has its own ribbon, separate from the agent ribbon.
                RibbonAgentsHierarchy.TranslateControls(_dataCollection);
                // Each list on this tab can be touched in up to three places in this method: its
                // button caption, its no-data label and its ribbon. Transport licences appears in
                // all three.
                RibbonTransportLicences.TranslateControls(_dataCollection);
                RibbonTransportType.TranslateControls(_dataCollection);
                RibbonTitles.TranslateControls(_dataCollection);
                RibbonProductionType.TranslateControls(_dataCollection);
                // There is a ribbon for article groups, although no matching "no data" label is
                // set above.
                RibbonArticleGroup.TranslateControls(_dataCollection);
                // The ribbon field is RibbonTextBlock in the singular, while the button is
                // ButtonTextBlocks. The text block groups button above has no ribbon or label of
                // its own here.
                RibbonTextBlock.TranslateControls(_dataCollection);
                RibbonTax.TranslateControls(_dataCollection);
                RibbonPayment.TranslateControls(_dataCollection);
                RibbonTerms.TranslateControls(_dataCollection);
                RibbonShipping.TranslateControls(_dataCollection);
                RibbonDepreciation.TranslateControls(_dataCollection);
                RibbonAccount.TranslateControls(_dataCollection);
                RibbonRentalScale.TranslateControls(_dataCollection);
                RibbonProject.TranslateControls(_dataCollection);
                // Warehouse and storage place have separate ribbons, matching their separate
                // buttons and labels.
                RibbonWarehouse.TranslateControls(_dataCollection);
                RibbonWarehouseStoragePlace.TranslateControls(_dataCollection);
                RibbonSalutation.TranslateControls(_dataCollection);
            }
            catch (Exception exception)
            {
                // The failure is only logged. The control stays usable with whatever captions were
                // set before the exception, and the caller is not told that anything went wrong.
                exception.Log();
            }
        }
    }
}
