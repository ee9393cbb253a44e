/*
 * A report filter control for choosing one project, listed by name from the data collection. The
 * project's hashcode fills the filter text and is saved in ReportFilterData.Data1; SetData looks
 * the project up again by that hashcode, and Reset clears the choice.
 */
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportProjectFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        #region member variables

        private DataCollection _dataCollection;

        #endregion
        
        public ReportProjectFilterUserControl()
        {
        }

        public ReportProjectFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            // ToList copies the current projects, so projects added later do not show until a new
            // control is built.
            ComboBoxProject.ItemsSource = _dataCollection.Projects.ToList().OrderBy(p => p.Name);
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProject");
        }

        public Project Project { get; set; }

        public string ModifyFilter(string input)
        {
            // The hashcode fills {0}; no project gives an empty fragment.
            return Project != null ? string.Format(input, Project.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // Data1 is looked up as a project hashcode on the combo box's thread.
            ComboBoxProject.Dispatcher.Invoke(() => ComboBoxProject.SelectedItem = _dataCollection.GetProject(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // Data1 keeps its earlier value when no project is chosen.
            if (Project != null) data.Data1 = Project.Hashcode;
        }

        public void Reset()
        {
            Project = null;
            ComboBoxProject.Dispatcher.Invoke(() => ComboBoxProject.SelectedItem = null);
        }
    }
}
