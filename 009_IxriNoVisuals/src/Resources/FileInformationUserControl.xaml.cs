/*
 * Fills a file-information panel with who created and last changed a stored item, when that
 * happened, and, for processes only, their last export details. Initialize must run first: it
 * stores the data collection that supplies user lookups and the date format, and sets the
 * translated captions. The one-argument display overload reuses that stored collection, while the
 * two-argument overload takes one from the caller.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for FileInformationUserControl.xaml
    /// </summary>
    public partial class FileInformationUserControl
    {
        /// <summary>
        /// Set only by Initialize; before that the one-argument overload passes null, so the user
        /// and date boxes stay empty.
        /// </summary>
        private DataCollection _dataCollection;

        public FileInformationUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            HandleTranslation();
        }

        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator    translations = ControlTranslator.Instance(_dataCollection);
            translations.TranslateLabel(LabelInformation,     "Information");
            translations.TranslateLabel(LabelCreatedBy,       "FormCreatedBy");
            translations.TranslateLabel(LabelLastModifiedBy,  "FormEditedBy");
            translations.TranslateLabel(LabelCreated,         "FormCreated");
            translations.TranslateLabel(LabelChanged,         "FormChanged");
            translations.TranslateLabel(LabelLastExportDate,  "FormLastExportDate");
            translations.TranslateLabel(LabelLastExportBy,    "FormLastExportBy");
            translations.TranslateLabel(LabelLastExportVia,   "FormLastExportVia");
        }

        public void DisplayFileInformationForStorable(IStorableBase storable)
        {
            DisplayFileInformationForStorable(_dataCollection, storable);
        }

        public void DisplayFileInformationForStorable(DataCollection dataCollection, IStorableBase storable)
        {
            // GetPersonUser runs twice, once as a null check and once to format the name. An
            // unknown hashcode leaves the box empty instead of throwing.
            TextBoxCreatedBy.Text       = storable != null && dataCollection != null && dataCollection.GetPersonUser(storable.CreatedByHashcode) != null ? dataCollection.GetPersonUser(storable.CreatedByHashcode).ToString() : string.Empty;
            TextBoxLastModifiedBy.Text  = storable != null && dataCollection != null && dataCollection.GetPersonUser(storable.LastModifiedByHashcode) != null ? dataCollection.GetPersonUser(storable.LastModifiedByHashcode).ToString() : string.Empty;
            // Dates use the configured format string, so the shown text depends on the user's
            // configuration.
            TextBoxCreated.Text         = storable != null && dataCollection != null ? storable.Created.ToString(dataCollection.Configuration.DateFormat.DateFormat) : string.Empty;
            TextBoxChanged.Text         = storable != null && dataCollection != null ? storable.Changed.ToString(dataCollection.Configuration.DateFormat.DateFormat) : string.Empty;

            // Only processes show the export grid. Other items hide it with Hidden, which keeps
            // its layout space so the panel does not change size.
            if (storable is Process)
            {
                Process process = storable as Process;
                GridExportInfos.Visibility = Visibility.Visible;
                // A null exporter sets Text to null, which the box shows as empty.
                TextBoxLastExportBy.Text     = process.LastExportedBy?.ToString();
                // A missing export date leaves the box empty. Like the fields above, a null
                // dataCollection also leaves it empty.
                TextBoxLastExportDate.Text   = dataCollection != null ? process.LastExportedDate?.ToString(dataCollection.Configuration.DateFormat.DateFormat) : string.Empty;
                TextBoxLastExportVia.Text    = process.LastExportedVia;
            }
            else GridExportInfos.Visibility = Visibility.Hidden;
        }
    }
}
