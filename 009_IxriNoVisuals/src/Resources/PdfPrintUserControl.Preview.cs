using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Resources.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// The preview state of the PDF print control: the kept settings, the template last previewed
    /// per process type, the print server of the chosen template and the preview's information
    /// text.
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
        private Dictionary<string, Template> _previewProcessTemplates;

        /// <summary>
        /// The message of the last live preview; PrintPdfPreview shows it again.
        /// </summary>
        private string _previewInformationMessage;

        /// <summary>
        /// The settings of this control that are kept on this computer
        /// (TempFileController.SaveExportSettings).
        /// </summary>
        private PdfPrintSettings PdfPrintSettings { get; } = new PdfPrintSettings();

        /// <summary>
        /// The template languages, one per language combo box; the entry of
        /// DocumentLanguageComboBox is made on first use.
        /// </summary>
        private List<ProcessSetting> _preferredTemplateLanguages
        {
            get
            {
                if (!PdfPrintSettings.PreferredTemplateLanguages.Any(setting => setting.Object == DocumentLanguageComboBox))
                {
                    PdfPrintSettings.PreferredTemplateLanguages.Add(new ProcessSetting { Object = DocumentLanguageComboBox });
                }
                return PdfPrintSettings.PreferredTemplateLanguages;
            }
        }

        /// <summary>
        /// The template last previewed for each process type, keyed by ProcessType.Value; every
        /// process type has an entry (null until a template is previewed for it).
        /// </summary>
        private Dictionary<string, Template> _previewProcessTemplateList
        {
            get
            {
                return _previewProcessTemplates ??= StaticTranslatableEnumCollection<ProcessType>.GetObjects(null)
                    .Where(processType => processType.Value != null)
                    .Select(processType => processType.Value)
                    .Distinct()
                    .ToDictionary(value => value, value => (Template)null);
            }
        }

        /// <summary>
        /// The print server chosen in the print selector, null for the PDF and print entries.
        /// Setting a server selects it there when the selector offers it to this user.
        /// </summary>
        private PrintServer SelectedPrintServer
        {
            get { return PdfPrintSelector.SelectedItem as PrintServer; }
            set
            {
                var printServer = PdfPrintSelector.Items.OfType<PrintServer>().FirstOrDefault(p => p.Hashcode == value?.Hashcode);
                if (printServer != null)
                {
                    PdfPrintSelector.SelectedItem = printServer;
                }
            }
        }

        /// <summary>
        /// The information text under the preview: an uploaded document, the live preview of a
        /// process (with its identifier) or the live preview of other objects.
        /// </summary>
        private string GetDocumentDataInformationString(bool isDocumentDirectView)
        {
            if (isDocumentDirectView)
            {
                return _controlTranslator.TranslateCode("InformationUploadedDocumentPreview");
            }
            if (_listExportables?.FirstOrDefault() is Process process && !string.IsNullOrEmpty(process.Identifier))
            {
                return string.Format(_controlTranslator.TranslateCode("InformationLivePreviewForProcess"), process.Identifier);
            }
            return _controlTranslator.TranslateCode("InformationLivePreview");
        }
    }
}
