/*
 * Restricts a report filter to one year and turns that year into filter text, month entries and
 * stored filter data. The DataCollection constructor loads the XAML, binds to itself, fills the
 * year list and defaults Year to the current year; the parameterless one does none of this.
 * SetData and GetData move the year through Data1.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Interaction logic for ReportYearFilterUserControl.xaml
    /// </summary>
    public partial class ReportYearFilterUserControl : UserControl, IReportFilterModifier, IReportFilterFiller, IReportFilterDataHolder
    {
        #region Properties

        public int Year { get; set; }

        #endregion Properties

        public ReportYearFilterUserControl()
        {
        }

        public ReportYearFilterUserControl(DataCollection dataCollection) : this()
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            this.DataContext = this;
            // Range(1950, 150) yields the years 1950 through 2099.
            ComboBoxYears.ItemsSource = Enumerable.Range(1950, 150).ToList();
            Year = DateTime.Today.Year;
            TranslateControls();
        }

        public void TranslateControls()
        {
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormYear");
        }

        public string ModifyFilter(string input)
        {
            // Placeholder {0} gets Year and {1} gets the following year, so a Year of 2024 fills
            // in "2024" and "2025".
            return string.Format(input, Year.ToString(), (Year + 1).ToString());
        }

        public List<object> GetBaseList()
        {
            var res = new List<object>();
            // Builds twelve entries, the first day of each month of Year, returned as objects.
            for (int i = 1; i < 13; i++)
            {
                res.Add(new DateTime(Year, i, 1));
            }
            return res.ToList<object>();
        }

        public void SetData(ReportFilterData data)
        {
            // Data1 that is not an integer leaves the selection unchanged. The selection is set
            // through the combo box's dispatcher.
            if (int.TryParse(data.Data1, out int year))
            {
                ComboBoxYears.Dispatcher.Invoke(new Func<object>(() => ComboBoxYears.SelectedItem = year));
            }
        }

        public void GetData(ReportFilterData data)
        {
            data.Data1 = Year.ToString();
        }

        private DataCollection _dataCollection;
        public void Reset()
        {
            Year = DateTime.Now.Year;
            ComboBoxYears.Dispatcher.Invoke(new Action(() =>
            {
                // Year gets the current year, but the selection is cleared rather than set to it.
                ComboBoxYears.SelectedItem = null;
                ComboBoxYears.Items.Refresh();

            }));
        }


    }
}
