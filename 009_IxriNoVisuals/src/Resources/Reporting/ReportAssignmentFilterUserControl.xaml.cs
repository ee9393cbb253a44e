/*
 * A report filter control that offers the data collection's assignments in a combo box and turns
 * the chosen one into filter text and saved filter data. ModifyFilter puts the assignment's
 * hashcode into a format string, GetData and SetData move that hashcode to and from
 * ReportFilterData.Data1, and Reset clears the choice.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportAssignmentFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        #region member variables

        /// <summary>
        /// Set only by the constructor that takes a collection; the parameterless constructor
        /// leaves it null and skips InitializeComponent.
        /// </summary>
        private readonly DataCollection _dataCollection;

        #endregion

        public ReportAssignmentFilterUserControl()
        {
        }

        public ReportAssignmentFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            // Bindings in the markup resolve against this control's own properties.
            DataContext = this;
            ComboBoxAssignment.ItemsSource = _dataCollection.GetAssignments();
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormAssignment");
        }

        public Assignment Assignment { get; set; }

        public string ModifyFilter(string input)
        {
            // The hashcode fills {0}; with no assignment chosen the whole fragment is empty, so an
            // unfilled placeholder never reaches the filter.
            return Assignment != null ? string.Format(input, Assignment.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // Dispatcher.Invoke runs the change on the combo box's thread, so callers on other
            // threads can use this; Data1 is looked up as an assignment hashcode.
            ComboBoxAssignment.Dispatcher.Invoke(() => ComboBoxAssignment.SelectedItem = _dataCollection.GetAssignment(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // With nothing chosen Data1 is left as it was.
            if (Assignment != null) data.Data1 = Assignment.Hashcode;
        }

        public void Reset()
        {
            Assignment = null;
            // Clears the visible selection too, on the combo box's thread.
            ComboBoxAssignment.Dispatcher.Invoke(() => ComboBoxAssignment.SelectedItem = null);
        }
    }
}
