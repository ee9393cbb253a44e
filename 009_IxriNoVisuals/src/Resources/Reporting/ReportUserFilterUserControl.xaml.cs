/*
 * Lets the user pick one user for a report and turns the pick into filter text. The data
 * constructor lists the users sorted by their ToString text and sets the translated label.
 * ModifyFilter formats the chosen Hashcode into the caller's text. SetData and GetData carry that
 * Hashcode through a saved ReportFilterData's Data1, with SetData resolving it through the data
 * collection. SetData and Reset go through the combo box's Dispatcher.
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
    /// Report filter choosing one user; {0} of the filter text receives its Hashcode.
    /// </summary>
    public partial class ReportUserFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public ReportUserFilterUserControl()
        {
        }

        public ReportUserFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            // Sorted by ToString, the same text the combo box shows by default. The users are
            // copied by ToList, so the list is fixed at construction.
            ComboBoxUser.ItemsSource = _dataCollection.PersonUser.ToList().OrderBy(u => u.ToString());
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormUser");
        }

        public PersonUser User { get; set; }

        /// <summary>
        /// Returns an empty string while nothing is selected.
        /// </summary>
        public string ModifyFilter(string input)
        {
            return User != null ? string.Format(input, User.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // The selection reaches User through the two-way SelectedItem binding.
            ComboBoxUser.Dispatcher.Invoke(() => ComboBoxUser.SelectedItem = _dataCollection.GetPersonUser(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // Nothing selected leaves Data1 unchanged.
            if (User != null) data.Data1 = User.Hashcode;
        }

        public void Reset()
        {
            // User is cleared directly as well as through the combo box.
            User = null;
            ComboBoxUser.Dispatcher.Invoke(() => ComboBoxUser.SelectedItem = null);
        }
    }
}
