/*
 * Handles the PDF print control's buttons and option controls, and builds the option panels that
 * depend on the chosen template and the first exported object. The export, sign and refresh
 * handlers each wrap a single call in a try/catch that logs failures, so exceptions do not leave
 * the command handlers. The property check boxes select template columns and regenerate the
 * preview; the attachment tab is rebuilt from the process's documents; and the print override
 * controls are reset while a lock flag is set. Visibility of the option groups always follows the
 * selected template and the first exportable only.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// The export buttons, the visibility of the option groups, the property check boxes, the
    /// attachment options and the print override choice of the PDF print control.
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
        private void Button_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // DoExport returns early when there is nothing to export or validation stops it;
                // any other failure is only logged here.
                DoExport();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates the PDF of the first object with the chosen template and opens the signing page
        /// the webservice returns for it.
        /// </summary>
        private void ButtonSign_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Signing uses the template selected in the combo box and only the first object,
                // even when several are listed.
                var template = DocumentTemplateComboBox.SelectedItem as Template;
                var exportable = _listExportables?.FirstOrDefault();
                if (template == null || exportable == null)
                    return;

                // A fresh temp path receives the generated PDF; a false result from GeneratePdf
                // stops the signing flow before any link is requested.
                string filePath = TempFileController.GetTempFileName();
                if (!ExportPdfPrintController.GeneratePdf(filePath, template, exportable, CheckboxPrintBackground.IsChecked == true))
                    return;

                string link = SignPdfController.GenerateSignPdfLink(_dataCollection, exportable, filePath, UploadToRequiredDocumentDefinition);
                // UseShellExecute hands the link to the shell, so it opens in the system's default
                // handler for that address.
                if (!string.IsNullOrEmpty(link))
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(link) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonRefresh_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Regenerates the preview on demand, whatever the live preview setting.
                GeneratePdfPreview();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows the option groups that apply: print override for processes, packing list options
        /// for packing list templates, e-invoice options for invoices and credit notes, the
        /// attachment tab for processes with attachments.
        /// </summary>
        private void GridVisibilityUpdate()
        {
            // Only the first exportable decides which process-related groups appear.
            var template = DocumentTemplateComboBox.SelectedItem as Template;
            var process = _listExportables?.FirstOrDefault() as Process;

            // The print override group also needs _enablePrintOverride; a process alone is not
            // enough.
            GridAdditionalInformationPrintOverride.Visibility = process != null && _enablePrintOverride ? Visibility.Visible : Visibility.Collapsed;
            // The packing list options depend on the template, so they can appear for objects that
            // are not processes.
            GridPackingListExportSettings.Visibility = template != null && template.OwnerType == OwnerType.PackList ? Visibility.Visible : Visibility.Collapsed;
            // A process with the CancelledInvoice variation, for example, shows the e-invoice
            // settings; any variation outside these four hides them.
            GridEInvoiceSettings.Visibility = process != null && process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote)
                ? Visibility.Visible : Visibility.Collapsed;
            // The attachment tab needs both a process and IncludingAttachments.
            ExportAttachedDocumentsTabItem.Visibility = process != null && IncludingAttachments ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetTemplateColumnSelection(object sender, bool isSelected)
        {
            // A check box's Uid holds a property name; every template column with that property
            // name follows the box.
            if (sender is CheckBox checkBox && _templateColumns != null)
            {
                foreach (var column in _templateColumns.Where(c => c.ExportableProperty != null && c.ExportableProperty.PropertyName == checkBox.Uid))
                    column.IsSelected = isSelected;
                // The preview is regenerated even when no column matched the box.
                GeneratePdfPreview();
            }
        }

        private void PropertiesToExport_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                SetTemplateColumnSelection(sender, true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PropertiesToExport_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                SetTemplateColumnSelection(sender, false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private CheckBox CreateOptionCheckBox(string translationCode, bool isChecked, Action<bool> apply)
        {
            // The handlers are attached after the initializer has set IsChecked, so the starting
            // value does not call apply.
            var checkBox = new CheckBox { Content = _dataCollection.GetTranslation(translationCode), IsChecked = isChecked, Margin = new Thickness(2) };
            checkBox.Checked += (s, e) => apply(true);
            checkBox.Unchecked += (s, e) => apply(false);
            return checkBox;
        }

        /// <summary>
        /// Fills the attachment tab for a process: what is attached to the PDF (all documents,
        /// only the documents marked as attachment, images, required documents, condition images)
        /// and which documents are marked as attachment.
        /// </summary>
        private void RenderAttachableDocuments()
        {
            var process = _listExportables?.FirstOrDefault() as Process;
            if (process == null)
            {
                // For other objects the tab's earlier content is removed.
                ExportAttachedDocumentsTabItem.Content = null;
                return;
            }

            var panel = new StackPanel();
            // Each box writes its option straight back to the matching property, which the export
            // reads when it collects the attachments.
            panel.Children.Add(CreateOptionCheckBox("CheckBoxExportAllProcessDocuments", ExportAllProcessDocuments, v => ExportAllProcessDocuments = v));
            panel.Children.Add(CreateOptionCheckBox("CheckBoxExportSelectedProcessDocuments", ExportSelectedProcessDocuments, v => ExportSelectedProcessDocuments = v));
            panel.Children.Add(CreateOptionCheckBox("CheckBoxExportProcessImages", ExportProcessImages, v => ExportProcessImages = v));
            panel.Children.Add(CreateOptionCheckBox("CheckBoxExportArticleRequiredDocuments", ExportArticleRequiredDocuments, v => ExportArticleRequiredDocuments = v));
            panel.Children.Add(CreateOptionCheckBox("CheckBoxExportArticleConditionImages", ExportArticleConditionImages, v => ExportArticleConditionImages = v));

            // Documents are listed in attachment sort order.
            foreach (var document in process.Documents.OrderBy(d => d.AttachmentSortNumber))
            {
                var checkBox = new CheckBox { Content = document.Filename, IsChecked = document.IsAttachment, Margin = new Thickness(12, 2, 2, 2) };
                // Toggling changes the document itself at once and marks it changed, so the choice
                // is saved with the process and not only used for this export.
                checkBox.Checked += (s, e) => { document.IsAttachment = true; document.HasChanged = true; };
                checkBox.Unchecked += (s, e) => { document.IsAttachment = false; document.HasChanged = true; };
                panel.Children.Add(checkBox);
            }

            // The whole tab content is replaced, so calling this again drops the old check boxes
            // and their handlers.
            ExportAttachedDocumentsTabItem.Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        /// <summary>
        /// Offers the print override types, starting with the default and no forced information.
        /// </summary>
        private void RenderAdditionalInformationPrintOverride()
        {
            // The flag is held true while the choices are reset programmatically.
            _lockPrintOverrideChangedEventHandler = true;
            try
            {
                // The combo box is refilled and set to the default type on every call, discarding
                // any earlier choice.
                ComboBoxPrintOverride.ItemsSource = PrintOverrideType.GetPrintOverrideTypes();
                ComboBoxPrintOverride.SelectedItem = PrintOverrideType.Default;
                foreach (var checkBox in new[] { CheckBoxForceInfo1, CheckBoxForceInfo2, CheckBoxForceInfo3, CheckBoxForceComment, CheckBoxForceComment2, CheckBoxForceManfacturer,
                    CheckBoxForceManufacturerName, CheckBoxForceArticleNumber, CheckBoxForceSerialNumber, CheckBoxForceProjectNumber, CheckBoxForcePerformancePeriod,
                    CheckBoxForceDynamicUnit, CheckBoxForceDiscount, CheckBoxForceDayFactor, CheckBoxForceDayFactorDiscount, CheckBoxForceWorkingDays,
                    CheckBoxForceDifferentWorkingDays, CheckBoxForceContainerChildren })
                {
                    checkBox.IsChecked = false;
                }
            }
            finally
            {
                // Clearing the flag in finally keeps it from staying set if a step above throws.
                _lockPrintOverrideChangedEventHandler = false;
            }
        }
    }
}
