/*
 * Lets the user pick one person group of a given person type as a report filter, with a blank
 * placeholder first and the groups sorted by name after it. The selected PersonGroup fills filter
 * templates in ModifyFilter and round-trips through Data1 as its hashcode via GetData and SetData;
 * Reset clears it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportPersonGroupFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public PersonGroup PersonGroup { get; set; }

        public ReportPersonGroupFilterUserControl()
        {
        }

        public ReportPersonGroupFilterUserControl(DataCollection dataCollection, PersonType personType)
        {
            this.InitializeComponent();

            this._dataCollection = dataCollection;
            this.DataContext = this;
            var personGroups = new List<PersonGroup>();
            personGroups.Add(new PersonGroup
            {
                Hashcode = "",
                Name = ""
            });
            // Because of the personType filter, only groups of that type can be chosen here.
            personGroups.AddRange(dataCollection.PersonGroups.Where(c => c.PersonType == personType).OrderBy(c => c.Name));
            ComboBoxPersonGroup.ItemsSource = personGroups;
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPersonGroup");
        }

        public string ModifyFilter(string input)
        {
            // For hashcode g1, "grp = '{0}'" becomes "grp = 'g1'"; with no group the caller gets
            // an empty string instead of the template.
            if (PersonGroup != null)
                return string.Format(input, PersonGroup.Hashcode);
            return string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // Runs synchronously on the combo box's UI thread, and the lookup runs there too,
            // inside the lambda.
            ComboBoxPersonGroup.Dispatcher.Invoke((() => ComboBoxPersonGroup.SelectedItem = _dataCollection.GetPersonGroup(data.Data1)));
        }

        public void GetData(ReportFilterData data)
        {
            if (PersonGroup != null)
                data.Data1 = PersonGroup.Hashcode;
        }

        public void Reset()
        {
            this.PersonGroup = null;
            this.ComboBoxPersonGroup.Dispatcher.Invoke((() => ComboBoxPersonGroup.SelectedItem = null));
        }
    }
}
