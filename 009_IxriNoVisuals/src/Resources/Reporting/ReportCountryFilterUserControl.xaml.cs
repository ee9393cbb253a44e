/*
 * A report filter control for picking one country from a combo box listing every known country by
 * display name. The chosen Country's ISO code is what the filter text and the saved
 * ReportFilterData.Data1 carry, and SetData reverses this by finding the country for a stored
 * code. Reset clears both the property and the combo box.
 */
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportCountryFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        #region member variables

        private DataCollection _dataCollection;

        #endregion

        public ReportCountryFilterUserControl()
        {
        }

        public ReportCountryFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            // Unlike the country list, this is used only for the label's translation.
            this._dataCollection = dataCollection;
            DataContext = this;
            // Sorted by display name so the list reads alphabetically to the user.
            ComboBoxCountry.ItemsSource = Country.GetCountries().OrderBy(c => c.DisplayName);
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCountry");
        }

        public Country Country { get; set; }

        public string ModifyFilter(string input)
        {
            // The ISO code fills {0}; no country chosen gives an empty fragment.
            return Country != null ? string.Format(input, Country.IsoCode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // Data1 is read as an ISO code and the matching country is selected on the combo box's
            // thread.
            ComboBoxCountry.Dispatcher.Invoke(() => ComboBoxCountry.SelectedItem = Country.GetCountry(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // Data1 keeps its earlier value when no country is chosen.
            if (Country != null) data.Data1 = Country.IsoCode;
        }

        public void Reset()
        {
            Country = null;
            ComboBoxCountry.Dispatcher.Invoke(() => ComboBoxCountry.SelectedItem = null);
        }
    }
}
