/*
 * Lets a form edit three data warehouse export fields of an ArticleSummary: product type, Um and a
 * subgroup code. Initialize does its work only when the settings enable DataWarehouseExport; it
 * stores the data collection, translates the labels, shows and titles the enclosing tab and fills
 * both combo boxes. AugmentForm copies the summary into the controls, and Save checks the controls
 * and writes them back. Both depend on _dataCollection, so Initialize must run first. Two handlers
 * keep the subgroup text at six characters or fewer.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Lógica de interacción para ArticleSummaryDataWarehouseExportUserControl.xaml
    /// </summary>
    public partial class ArticleSummaryDataWarehouseExportUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        public ArticleSummaryDataWarehouseExportUserControl()
        {
            InitializeComponent();
        }
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            // When export is disabled nothing is stored, so _dataCollection stays null, and
            // AugmentForm and Save later skip all of their work.
            if(dataCollection.IxriNoSettings.DataWarehouseExport)
            {
                _owner = owner;
                _dataCollection = dataCollection;
                this.Translate(_dataCollection);
                // If the control is not inside a TabItem in the logical tree, only the tab
                // visibility and header steps are skipped; the labels and combo boxes are still
                // set up.
                var tabItem = this.FindLogicalParent<TabItem>();
                if(tabItem != null)
                {
                    tabItem.Visibility = Visibility.Visible;
                    tabItem.Header = _dataCollection.GetTranslation("DataWarehouse");
                }
                ComboBoxProdType.ItemsSource = StaticTranslatableEnumCollection<DataWarehouseProdType>.GetObjects(null);
                ComboBoxUm.ItemsSource = StaticTranslatableEnumCollection<DataWarehouseUm>.GetObjects(null);
            }
        }
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            ComboBoxProdType.IsEnabled = !isReadOnly;
            ComboBoxUm.IsEnabled = !isReadOnly;
            // The combo boxes are disabled, while the subgroup box only becomes read-only, so its
            // text can still be selected and copied.
            TextBoxSubgroup.IsReadOnly = isReadOnly;           
        }
        private void Translate(DataCollection dataCollection)
        {
            this.LabelProdType.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormDataWarehouseProdType");
            this.LabelSubgroup.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormDataWarehouseSubgroup");
            this.LabelUm.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormDataWarehouseUm");
        }
        public void AugmentForm(ArticleSummary summary)
        {
            if (_dataCollection != null)
            {
                // Assigning SelectedValue selects the matching enum entry from the lists filled in
                // Initialize.
                this.ComboBoxProdType.SelectedValue = summary.DataWarehouseProdType;
                this.ComboBoxUm.SelectedValue = summary.DataWarehouseUm;
                this.TextBoxSubgroup.Text = summary.DataWarehouseSubgroup;
            }
        }
        public bool Save(ArticleSummary summary)
        {
            // When export is off or Initialize has not run, the summary is left unchanged and true
            // is returned, so callers treat that case as a successful save.
            if (_dataCollection != null && _dataCollection.IxriNoSettings.DataWarehouseExport)
            {
                // All three fields are required, and an empty subgroup counts as missing. In that
                // case the translated "InvalidRequiredField" format is filled with the
                // "DataWarehouse" name and shown in an error dialog, and false is returned before
                // the summary is touched.
                if(ComboBoxProdType.SelectedValue == null || ComboBoxUm.SelectedValue == null || string.IsNullOrEmpty(TextBoxSubgroup.Text))
                {
                    var message = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidRequiredField"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DataWarehouse"));
                    PopupControls.ErrorDialogue(Window.GetWindow(this), DataCollection.CurrentInstance.Configuration, message, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Error"), false);
                    return false;
                }
                // The casts assume SelectedValue holds the enum value itself, which is the same
                // kind of value AugmentForm assigns.
                summary.DataWarehouseProdType = (DataWarehouseProdType)this.ComboBoxProdType.SelectedValue;
                summary.DataWarehouseUm = (DataWarehouseUm)this.ComboBoxUm.SelectedValue;
                summary.DataWarehouseSubgroup = this.TextBoxSubgroup.Text;
            }
            return true;
        }

        private void TextBoxSubgroup_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Text that arrives longer than six characters is cut down, so a pasted "ABCDEFGH"
                // becomes "ABCDEF", and the caret is moved to the end. Setting Text raises this
                // handler again, but on that pass the length is six and nothing changes.
                if (this.TextBoxSubgroup.Text.Length > 6)
                {
                    this.TextBoxSubgroup.Text = this.TextBoxSubgroup.Text.Substring(0, 6);
                    this.TextBoxSubgroup.SelectionStart = this.TextBoxSubgroup.Text.Length;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxSubgroup_KeyDown(object sender, KeyEventArgs e)
        {

            try
            {
                // Once the box holds six characters, every key press that reaches this handler is
                // marked handled. The TextChanged handler catches text that arrives by other
                // paths.
                if (this.TextBoxSubgroup.Text.Length >= 6)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }
    }
}
