/*
 * Lets the user pick one competitor for a report and turns that pick into filter text. The data
 * constructor fills the combo box with the competitors sorted by name and sets the translated
 * label. ModifyFilter formats the chosen Hashcode into the caller's text. SetData and GetData move
 * the same Hashcode in and out of a saved ReportFilterData's Data1, so a stored filter can be
 * restored. SetData and Reset go through the combo box's Dispatcher, so they also work when called
 * from a thread other than the UI thread.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter choosing one competitor; {0} of the filter text receives its Hashcode.
    /// </summary>
    public partial class ReportCompetitorFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// Skips InitializeComponent, so the named controls stay null; only the DataCollection
        /// constructor yields a usable filter.
        /// </summary>
        public ReportCompetitorFilterUserControl()
        {
        }

        public ReportCompetitorFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            // ToList takes a snapshot before sorting, so the list is fixed at construction and
            // competitors added later do not appear.
            ComboBoxCompetitor.ItemsSource = _dataCollection.Competitors.ToList().OrderBy(c => c.Name);
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCompetitor");
        }

        public Competitor Competitor { get; set; }

        /// <summary>
        /// Returns an empty string while nothing is selected.
        /// </summary>
        public string ModifyFilter(string input)
        {
            return Competitor != null ? string.Format(input, Competitor.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // The selection reaches Competitor through the two-way SelectedItem binding.
            ComboBoxCompetitor.Dispatcher.Invoke(() => ComboBoxCompetitor.SelectedItem = _dataCollection.Competitors.FirstOrDefault(c => c.Hashcode == data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // With nothing selected, Data1 keeps whatever value it already had instead of being
            // cleared.
            if (Competitor != null) data.Data1 = Competitor.Hashcode;
        }

        public void Reset()
        {
            // Competitor is cleared directly as well as through the combo box, so it is empty even
            // before the binding runs.
            Competitor = null;
            ComboBoxCompetitor.Dispatcher.Invoke(() => ComboBoxCompetitor.SelectedItem = null);
        }
    }
}
