/*
 * Builds a combined report filter with a customer chooser and a person-group combo box. The
 * constructor binds the control to itself, fills in the groups of the given person type, and hands
 * the data collection to the embedded chooser. Only Reset acts on the selections, clearing both on
 * their UI threads; GetData and SetData do nothing, and ModifyFilter always returns an empty
 * string.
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
    public partial class ReportCombinedCustomerCustomerGroupFilterUserControl : UserControl, IReportFilterModifier
    {
        public ReportCombinedCustomerCustomerGroupFilterUserControl()
        {
            InitializeComponent();
        }

        public ReportCombinedCustomerCustomerGroupFilterUserControl(DataCollection dataCollection, PersonType personType)
        {
            this.InitializeComponent();

            this.DataContext = this;
            this.InitializePersonGroup(dataCollection, personType);

            this.CustomerChooseUserControl.Initialize(dataCollection, "FormCustomer", "CUSTOMER", null);
        }

        void InitializePersonGroup(DataCollection dataCollection, PersonType personType)
        {
            var personGroups = new List<PersonGroup>();
            personGroups.Add(new PersonGroup
            {
                Hashcode = "",
                Name = ""
            });
            // Only groups of the requested person type are listed, sorted by name after the blank
            // placeholder, which stays first.
            personGroups.AddRange(dataCollection.PersonGroups.Where(c => c.PersonType == personType).OrderBy(c => c.Name));
            ComboBoxPersonGroup.ItemsSource = personGroups;
            TextLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormPersonGroup");
        }

        public void GetData(ReportFilterData data)
        {
            
        }

        public string ModifyFilter(string input)
        {
            return string.Empty;
        }

        public void Reset()
        {
            // Each Invoke runs synchronously on that control's UI thread, so Reset may be called
            // from other threads.
            ComboBoxPersonGroup.Dispatcher.Invoke((() => ComboBoxPersonGroup.SelectedItem = null));
            CustomerChooseUserControl.Dispatcher.Invoke((() => CustomerChooseUserControl.SelectedItem = null));
        }

        public void SetData(ReportFilterData data)
        {

        }
    }
}
