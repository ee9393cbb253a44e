/*
 * Shows an editable report filter, binding to itself and setting translated tooltips on its
 * enabled and user-editable checkboxes at construction.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Interaction logic for EditableReportFilterUserControl.xaml
    /// </summary>
    public partial class EditableReportFilterUserControl : UserControl
    {
        public IxriNo.DataWarehouse.Models.Reporting.ReportFilter CurrentFilter { get; set; }
        private DataCollection _dataCollection;

        public EditableReportFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            // XAML bindings resolve against this control's own properties, such as CurrentFilter.
            DataContext = this;
            this._dataCollection = dataCollection;
            // Must follow InitializeComponent and the field assignment, because TranslateControls
            // reads both the created checkboxes and _dataCollection.
            Initialize();
        }

        private void Initialize()
        {
            TranslateControls();
        }

        private void TranslateControls()
        {
            CheckboxEnabled.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterIsEnabledTooltip");
            CheckboxUserEditable.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterUserEditableTooltip");
        }
    }
}
