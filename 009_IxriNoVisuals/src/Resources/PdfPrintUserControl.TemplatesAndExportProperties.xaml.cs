/*
 * Picks and lists document templates for the print and export panel, fills the output selector
 * with print servers, translates the panel's labels, wires the export, sign and refresh commands,
 * and builds checkbox lists of template columns. GetTemplatesForOwnerType narrows a template list
 * to an owner type and reports a best-suited subset. GetTemplateToSelectByOwnerType chooses one
 * template from a given list, using the last-used hashcode stored in the configuration. Choosing a
 * print server in PdfPrintSelector locks the template combo box to that server's template.
 * RefreshExportablePropertiesListBox turns the selected or given template into one or two tab
 * pages through RenderListBox. The shared instance state is _dataCollection, _listExportables,
 * _templateColumns and the named controls, and _templateColumns is replaced on each refresh.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Security.Cryptography.X509Certificates;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PdfPrintUserControl.xaml
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
        /// <summary>
        /// Returns the template to preselect for an owner type. It reads the last-used hashcode
        /// stored for that owner type, looks it up in templatesToSelect and falls back to the
        /// list's first entry. If the list is empty or _forceUseLastUsedPrintDocument is set, it
        /// resolves the stored hashcode through _dataCollection.GetTemplate instead. Example: list
        /// [A, B] with B's hashcode stored gives B; a stored hashcode that matches no listed
        /// template gives A.
        /// </summary>
        Template GetTemplateToSelectByOwnerType(OwnerType ownerType, List<Template> templatesToSelect)
        {
            // Stays empty for owner types with no branch below, or when the stored value is null
            // or empty.
            var templateToSelectHashcode = string.Empty;

            // The Process and PackList checks are separate ifs and the rest form one else-if
            // chain; since ownerType holds a single value, at most one branch assigns.
            if (ownerType == OwnerType.Process && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentProcess))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentProcess;
            }

            if (ownerType == OwnerType.PackList && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentPacklist))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentPacklist;
            }

            if (ownerType == OwnerType.Rapport && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentRapport))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentRapport;
            }
            else if (ownerType == OwnerType.ArticleSummary && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentArticle))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentArticle;
            }
            else if (ownerType == OwnerType.BarcodeArticle && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentBarcodeArticle))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentBarcodeArticle;
            }
            else if (ownerType == OwnerType.Customer && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentCustomer))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentCustomer;
            }
            else if (ownerType == OwnerType.Supplier && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentSupplier))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentSupplier;
            }
            else if (ownerType == OwnerType.Report && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentReport))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentReport;
            }
            else if (ownerType == OwnerType.Crew && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentCrew))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentCrew;
            }
            else if (ownerType == OwnerType.Transport && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentTransport))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentTransport;
            }
            else if (ownerType == OwnerType.EmploymentWeek && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentEmploymentweek))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentEmploymentweek;
            }
            else if (ownerType == OwnerType.ComparisonArticleCount && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentComparisonArticleCount))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentComparisonArticleCount;
            }
            else if (ownerType == OwnerType.Inventory && !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrintDocumentInventoryArticle))
            {
                templateToSelectHashcode = _dataCollection.Configuration.LastUsedPrintDocumentInventoryArticle;
            }


            Template template = null;

            // With the force flag set the list is skipped, so the stored template is used even
            // when it is not among templatesToSelect.
            if (templatesToSelect.Count > 0 && !_forceUseLastUsedPrintDocument)
            {
                template = templatesToSelect.FirstOrDefault(t => t.Hashcode == templateToSelectHashcode);
                if (template == null)
                {
                    template = templatesToSelect.FirstOrDefault();
                }
            }

            // Reached when the list is empty or the force flag is set.
            if (template == null)
            {
                template = _dataCollection.GetTemplate(templateToSelectHashcode);
            }

            return template;
        }

        /// <summary>
        /// Builds the list of templates offered for an owner type. For processes the list is
        /// ordered by specificity: matching process type first, then process variation, then
        /// client, then templates bound to none of these.
        /// Duplicates are skipped, so a template keeps the position of its first match.
        /// </summary>
        static List<Template> GetTemplatesForOwnerType(List<Template> sourceTemplateList,
                                                       IExportable sampleExportable,
                                                       OwnerType ownerType,
                                                       ref List<Template> bestSuitedTemplates)
        {
            var templateListToReturn = new List<Template>();

            // bestSuitedTemplates is passed by ref so the method can create it. A caller's
            // non-empty list is left unchanged, because every tier adds to it only while it is
            // still empty.
            if (bestSuitedTemplates == null)
            {
                bestSuitedTemplates = new List<Template>();
            }


            // For processes the templates' own owner type is not checked; every template in
            // sourceTemplateList is matched by process type, variation and client. If
            // sampleExportable is not a Process, the result stays empty.
            if (ownerType == OwnerType.Process)
            {
                var process = sampleExportable as Process;
                if (process != null)
                {
                    var processType = process.ProcessType;
                    var processVariation = process.ProcessVariation;
                    var client = process.Client;

                    // First tier: templates whose ProcessType contains the process's type. Both
                    // sides must be non-null for a match.
                    foreach (var template in sourceTemplateList.Where(t => t.ProcessType != null &&
                                                                            processType != null &&
                                                                            t.ProcessType.Contains(processType)).ToList())
                    {
                        if (!templateListToReturn.Contains(template))
                        {
                            templateListToReturn.Add(template);
                        }
                    }

                    // Templates listing the process type count as best suited here. Each later tier
                    // fills bestSuitedTemplates only while it is still empty, so the most specific
                    // non-empty tier wins. For example, no exact type match but two exact
                    // variation matches gives those two as best suited.
                    if (bestSuitedTemplates.Count == 0)
                    {
                        bestSuitedTemplates.AddRange(templateListToReturn.Where(t => t.ProcessType != null &&
                                                                                     processType != null &&
                                                                                     t.ProcessType.Contains(processType)));
                    }

                    foreach (var template in sourceTemplateList.Where(t => t.ProcessVariation != null &&
                                                                            processVariation != null &&
                                                                            t.ProcessVariation.Contains(processVariation)).ToList())
                    {
                        if (!templateListToReturn.Contains(template))
                        {
                            templateListToReturn.Add(template);
                        }
                    }

                    if (bestSuitedTemplates.Count == 0)
                    {
                        bestSuitedTemplates.AddRange(templateListToReturn.Where(t => t.ProcessVariation != null &&
                                                                     processVariation != null &&
                                                                     t.ProcessVariation.Contains(processVariation)));
                    }

                    // Clients are compared by hashcode rather than by reference, so a different
                    // Client instance with the same hashcode still matches.
                    foreach (var template in sourceTemplateList.Where(t => t.Client != null && client != null && t.Client.Hashcode == client.Hashcode).ToList())
                    {
                        if (!templateListToReturn.Contains(template))
                        {
                            templateListToReturn.Add(template);
                        }
                    }

                    if (bestSuitedTemplates.Count == 0)
                    {
                        bestSuitedTemplates.AddRange(templateListToReturn.Where(t => t.Client != null && client != null && t.Client.Hashcode == client.Hashcode));
                    }

                    // Only templates bound to none of the three join here. A template bound to
                    // another type, variation or client that matched no tier is left out of the
                    // result.
                    foreach (var template in sourceTemplateList.Where(t => (t.ProcessType == null && t.ProcessVariation == null && t.Client == null)).ToList())
                    {
                        if (!templateListToReturn.Contains(template))
                        {
                            templateListToReturn.Add(template);
                        }
                    }

                    if (bestSuitedTemplates.Count == 0)
                    {
                        bestSuitedTemplates.AddRange(templateListToReturn.Where(t => (t.ProcessType == null && t.ProcessVariation == null && t.Client == null)));
                    }
                }
            }
            else
            {
                // Other owner types ignore sampleExportable and keep the source order.
                templateListToReturn = sourceTemplateList.Where(t => t.OwnerType == ownerType).ToList();
            }

            // When no tier produced best-suited templates, the whole result is used.
            // bestSuitedTemplates then refers to the same list object as the return value, so
            // changing one changes the other.
            if (bestSuitedTemplates.Count == 0)
            {
                bestSuitedTemplates = templateListToReturn;
            }

            return templateListToReturn;
        }

        /// <summary>
        /// Appends print servers to PdfPrintSelector in name order, after the entries already in
        /// it. A server is listed if it is marked visible for all, or if the current user holds
        /// READ_ALL on the print server right container. That right is checked once, before the
        /// loop.
        /// </summary>
        private void AddRemotePrintingOptions()
        {
            if (_dataCollection.PrintServer.Count > 0)
            {
                var canreadallPrintServers = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PrintServer, "READ_ALL");
                foreach (var printServer in _dataCollection.PrintServer.OrderBy(ps=>ps.Name))
                {
                    if (printServer.VisibleForAll || canreadallPrintServers)
                    {
                        PdfPrintSelector.Items.Add(printServer);
                    }
                }
            }
        }

        /// <summary>
        /// Applies translated texts and tooltips to the panel's controls through
        /// _controlTranslator. Most keys come from TranslationConstants, but the article number
        /// checkbox uses the GridBarcode key and the selector tooltip uses a literal key string.
        /// </summary>
        private void TranslateControls()
        {
            DocumentTemplateComboBox.ToolTip = _controlTranslator.TranslateCode(TranslationConstants.ToolTipDocumentTemplateSelector);

            DocumentLanguageComboBox.ToolTip = _controlTranslator.TranslateCode(TranslationConstants.ToolTipLanguageSelector);

            _controlTranslator.TranslateCheckbox(CheckBoxCumulateQuantities, TranslationConstants.CheckBoxPackinglistCumulateQuantities, null);
            CheckBoxCumulateQuantities.ToolTip = _controlTranslator.TranslateCode(TranslationConstants.ToolTipCheckBoxPackinglistCumulateQuantities);

            _controlTranslator.TranslateCheckbox(CheckBoxHideHelperPositions, TranslationConstants.CheckBoxHideHelperPositions, null);

            DocumentSortingComboBox.ToolTip = _controlTranslator.TranslateCode(TranslationConstants.ToolTipPackinglistSortingComboBox);

            _controlTranslator.TranslateButton(ReloadButton, TranslationConstants.ButtonRefreshPreview);
            ExpanderSettings.Header = _controlTranslator.TranslateCode(TranslationConstants.ExpanderSettings);

            CheckboxPrintBackground.Content = _controlTranslator.TranslateCode(TranslationConstants.CheckBoxPrintBackground);
            CheckboxAutoPageBreak.Content = _controlTranslator.TranslateCode(TranslationConstants.CheckBoxAutoPageBreak);

            CheckBoxExportAttachedDocumentsSingleFile.Content = _controlTranslator.TranslateCode(TranslationConstants.CheckBoxAttachedDocumentsAsSingleFile);
            _controlTranslator.TranslateTabItem(ExportAttachedDocumentsTabItem, TranslationConstants.AttachDocumentsTabItem);
            _controlTranslator.TranslateLabel(LabelPrintOverrideType, TranslationConstants.FormPrintOverrideType, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceInfo1, TranslationConstants.CheckBoxInfo1, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceInfo2, TranslationConstants.CheckBoxInfo2, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceInfo3, TranslationConstants.CheckBoxInfo3, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceComment, TranslationConstants.CheckBoxComment, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceComment2, TranslationConstants.CheckBoxComment2, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceManfacturer, TranslationConstants.CheckBoxManufacturer, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceManufacturerName, TranslationConstants.CheckBoxManufacturerName, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceArticleNumber, TranslationConstants.GridBarcode, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceSerialNumber, TranslationConstants.CheckBoxSerialNumber, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceProjectNumber, TranslationConstants.CheckBoxProjectNumber, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForcePerformancePeriod, TranslationConstants.CheckBoxPerformancePeriod, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceDynamicUnit, TranslationConstants.CheckBoxDynamicUnit, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceDiscount, TranslationConstants.CheckBoxDiscount, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceDayFactor, TranslationConstants.CheckBoxDayFactor, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceDayFactorDiscount, TranslationConstants.CheckBoxDayFactorDiscount, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceWorkingDays, TranslationConstants.CheckBoxWorkingDays, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceDifferentWorkingDays, TranslationConstants.CheckBoxDifferentWorkingDays, null);
            _controlTranslator.TranslateCheckbox(CheckBoxForceContainerChildren, TranslationConstants.CheckBoxContainerChildren, null);

            PdfPrintSelector.ToolTip = _controlTranslator.TranslateCode("ToolTipPdfPrintSelector");
            _controlTranslator.TranslateComboBoxItem(ComboBoxItemPdfExport, TranslationConstants.ComboBoxItemPdf);
            _controlTranslator.TranslateComboBoxItem(ComboBoxItemPrintExport, TranslationConstants.ComboBoxItemPrint);

            _controlTranslator.TranslateCheckBoxToolTip(CheckBoxForceLivePreview, TranslationConstants.ComboBoxForceLivePreview);
            _controlTranslator.TranslateButton(ButtonExport, TranslationConstants.ButtonExport);
            _controlTranslator.TranslateButton(ButtonSignExport, TranslationConstants.ButtonSignExport);
        }

        /// <summary>
        /// Binds the save, sign and refresh commands to their buttons. Save and sign share
        /// CanExport, while refresh has no CanExecute handler and so stays enabled. Ctrl+S and
        /// Ctrl+Return both raise CommandSave and therefore run Button_Click. Each call adds
        /// another set of bindings and gestures, so it belongs once per control.
        /// </summary>
        public void HandleCommandBindings()
        {
            var exportHandler = new CommandBinding(CommandSave, Button_Click, CanExport);
            CommandBindings.Add(exportHandler);
            ButtonExport.Command = CommandSave;

            var signHandler = new CommandBinding(CommandSignSave, ButtonSign_Click, CanExport);
            CommandBindings.Add(signHandler);
            ButtonSignExport.Command = CommandSignSave;

            var refreshPreviewHandler = new CommandBinding(CommandRefresh, ButtonRefresh_Click);
            CommandBindings.Add(refreshPreviewHandler);
            ReloadButton.Command = CommandRefresh;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
        }

        /// <summary>
        /// Only the first exportable decides. If it is a Process, export and signing are allowed
        /// only when it is not export-locked and the current user holds the PROCESS EXPORT right.
        /// For any other first item, and for a null or empty list, they are allowed.
        /// </summary>
        private void CanExport(Object sender, CanExecuteRoutedEventArgs e)
        {
            if (_listExportables != null && _listExportables.Count > 0 && _listExportables.First() is Process)
            {
                if (_listExportables.First() as Process != null)
                {
                    e.CanExecute = !(_listExportables.First() as Process).ExportLocked && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT");
                }
            }
            else
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Forwards the live preview checkbox change to ForceLivePreviewCheckedChanged subscribers
        /// with the original sender and arguments. An exception thrown by a subscriber is logged
        /// and not rethrown.
        /// </summary>
        void CheckBoxForceLivePreview_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ForceLivePreviewCheckedChanged != null)
                {
                    ForceLivePreviewCheckedChanged(sender, e);
                }                
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Keeps the template choice in line with the selected output. Index 0 or 1, and -1 when
        /// nothing is selected, leave the template combo box free. A later entry that is a
        /// PrintServer forces its template; any other item changes nothing beyond enabling export.
        /// </summary>
        void PdfPrintSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Reset on every change, so a block set by an earlier server without a usable
                // template does not carry over.
                ButtonExport.IsEnabled = true;

                if (PdfPrintSelector.SelectedIndex <= 1)
                {
                    DocumentTemplateComboBox.IsEnabled = true;
                }
                else
                {
                    var printServer = PdfPrintSelector.SelectedItem as PrintServer;

                    if (printServer != null)
                    {
                        // The server's template is used only when the combo box offers it.
                        // Otherwise the selection is cleared, export is disabled and an empty
                        // preview is rendered. Example: a server whose template belongs to another
                        // owner type blocks export here.
                        if (DocumentTemplateComboBox.Items.Contains(printServer.Template))
                        {
                            DocumentTemplateComboBox.SelectedItem = printServer.Template;
                            GeneratePdfPreview(true);
                        }
                        else
                        {
                            DocumentTemplateComboBox.SelectedItem = null;
                            ButtonExport.IsEnabled = false;
                            RenderNoDataPdf();
                        }

                        // Disabled in both cases so no other template can be picked for a server.
                        // Selecting index 0 or 1 enables it again.
                        DocumentTemplateComboBox.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the property checkbox lists for template, or for the combo box's selected
        /// template when none is given. With neither, the tabs are left as they are. A new ListBox
        /// is built on each call and _templateColumns is replaced, so columns from a previous
        /// template do not remain.
        /// </summary>
        void RefreshExportablePropertiesListBox(Template template = null)
        {
            var dataDocumentTemplateListBox = new ListBox();
            if (DocumentTemplateComboBox.SelectedItem != null || template != null)
            {
                if (template == null)
                {
                    template = (Template)DocumentTemplateComboBox.SelectedItem;
                }

                // Employment week templates keep all their columns, unfiltered.
                if (template.OwnerType == OwnerType.EmploymentWeek)
                {
                    var columns = template.TemplateColumns;
                    RenderListBox(dataDocumentTemplateListBox, columns);
                    _templateColumns = columns;
                }
                else
                {
                    // Other templates keep a column only if its exportable property exists and is
                    // not deleted. Its hashcode must also be found in
                    // _dataCollection.ExportableProperties, and the first match must carry the
                    // template's owner type. That owner type comes from the lookup, not from the
                    // column's own property.
                    var columns = template.TemplateColumns.Where(t => t.ExportableProperty != null && (!t.ExportableProperty.IsDeleted && _dataCollection.ExportableProperties.Where(p => p.Hashcode == t.ExportablePropertyHashcode).Count() > 0 && _dataCollection.ExportableProperties.Where(p => p.Hashcode == t.ExportablePropertyHashcode).First().OwnerType == template.OwnerType)).ToList();
                    RenderListBox(dataDocumentTemplateListBox, columns);
                    _templateColumns = columns;
                }

                ((TabItem)ObjectPropertiesTabControl.Items[0]).Content = dataDocumentTemplateListBox;

                // This test reads OwnerType from the column's own property, while the filter below
                // uses the lookup in _dataCollection.
                if (template.TemplateColumns.Any(t => t.ExportableProperty != null && t.ExportableProperty.OwnerType == OwnerType.DownPayment))
                {
                    var dynamicDataDocumentTemplateListBox = new ListBox();
                    var dynamicColumns = template.TemplateColumns.Where(t => t.ExportableProperty != null && (!t.ExportableProperty.IsDeleted && _dataCollection.ExportableProperties.Where(p => p.Hashcode == t.ExportablePropertyHashcode).Count() > 0 && _dataCollection.ExportableProperties.Where(p => p.Hashcode == t.ExportablePropertyHashcode).First().OwnerType == OwnerType.DownPayment)).ToList();
                    // RenderListBox sets the shared properties tab visibility from the list it
                    // renders, so the down payment pass would override the main pass. The saved
                    // value restores Visible when the main list had selectable columns. Example: a
                    // main list with selectable columns and a down payment list with none leaves
                    // the tab collapsed after the second render, and this step makes it visible
                    // again.
                    var mainVisibility = ExportablePropertiesTemplateTabItem.Visibility;
                    RenderListBox(dynamicDataDocumentTemplateListBox, dynamicColumns);
                    if (mainVisibility == Visibility.Visible)
                    {
                        ExportablePropertiesTemplateTabItem.Visibility = Visibility.Visible;
                    }

                    ((TabItem)ObjectPropertiesTabControl.Items[1]).Visibility = Visibility.Visible;
                    ((TabItem)ObjectPropertiesTabControl.Items[1]).Header = _dataCollection.GetTranslation(TranslationConstants.DownPayments);
                    ((TabItem)ObjectPropertiesTabControl.Items[1]).Content = dynamicDataDocumentTemplateListBox;

                    // _templateColumns then holds the main and down payment columns together.
                    _templateColumns.AddRange(dynamicColumns);
                }
                else
                {
                    ((TabItem)ObjectPropertiesTabControl.Items[1]).Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shows the selectable columns of templateColumns as checkboxes in listBox, ordered by
        /// ColumnOrder and then TranslatedName. Columns that are not shown are marked selected on
        /// the column objects themselves, so the change stays on the template after rendering.
        /// </summary>
        void RenderListBox(ListBox listBox, List<TemplateColumn> templateColumns)
        {
            // The tab counts as visible when at least one column is selectable, even a selectable
            // column with no exportable property, which gets no checkbox below.
            if (templateColumns.Where(e => e.IsSelectable).Count() > 0)
            {
                ExportablePropertiesTemplateTabItem.Visibility = Visibility.Visible;
            }
            else
            {
                ExportablePropertiesTemplateTabItem.Visibility = Visibility.Collapsed;
            }
            
            // Runs only after the tab visibility has been set.
            GridVisibilityUpdate();
            var items = templateColumns.OrderBy(tc => tc.ColumnOrder).ThenBy(tc => tc.TranslatedName).ToList();
            foreach (var item in items)
            {
                if (item.IsSelectable && item.ExportableProperty != null)
                {
                    CheckBox checkBox = new CheckBox();
                    // Uid carries the column's property name, which is what identifies the
                    // checkbox; its content holds only the display text.
                    checkBox.Uid = item.ExportableProperty.PropertyName;
                    // The initial state is set before the handlers are attached, so setting it
                    // does not raise PropertiesToExport_Checked or PropertiesToExport_Unchecked.
                    checkBox.IsChecked = item.IsSelected;

                    checkBox.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation(item.ExportableProperty.PropertyTranslationCode);

                    // Falls back to the raw translation code when the lookup returns null.
                    if (checkBox.Content == null)
                    {
                        checkBox.Content = item.ExportableProperty.PropertyTranslationCode;
                    }

                    checkBox.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(PropertiesToExport_Unchecked));
                    checkBox.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(PropertiesToExport_Checked));

                    listBox.Items.Add(checkBox);
                }
                else
                {
                    // Columns that cannot be toggled, or that have no exportable property, get no
                    // checkbox and are marked selected.
                    item.IsSelected = true;
                }
            }
        }
    }
}
