/*
 * Lets the user pick one account as a report filter, offering a blank placeholder ahead of the
 * accounts sorted by number. The selected Account fills filter templates in ModifyFilter, and
 * GetData saves it as its hashcode in Data1; SetData looks that hashcode up to restore the
 * selection, and Reset clears it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportAccountFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public Account Account { get; set; }

        public ReportAccountFilterUserControl()
        {
        }

        public ReportAccountFilterUserControl(DataCollection dataCollection)
        {
            this.InitializeComponent();

            this._dataCollection = dataCollection;
            this.DataContext = this;
            var accounts = new List<Account>();
            accounts.Add(new Account
            {
                Hashcode = "",
                Number = "",
                Name = ""
            });
            accounts.AddRange(dataCollection.Accounts.OrderBy(c => c.Number));
            ComboBoxAccount.ItemsSource = accounts;
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormAccount");
        }

        public string ModifyFilter(string input)
        {
            // For hashcode abc, "acc = '{0}'" becomes "acc = 'abc'"; with no account the result is
            // an empty string, not the raw template.
            if (Account != null)
                return string.Format(input, Account.Hashcode);
            return string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // Invoke runs the assignment synchronously on the combo box's UI thread, so callers on
            // other threads can restore a selection.
            ComboBoxAccount.Dispatcher.Invoke((() => ComboBoxAccount.SelectedItem = _dataCollection.GetAccount(data.Data1)));
        }

        public void GetData(ReportFilterData data)
        {
            if (Account != null)
                data.Data1 = Account.Hashcode;
        }

        public void Reset()
        {
            Account = null;
            this.ComboBoxAccount.Dispatcher.Invoke((() => ComboBoxAccount.SelectedItem = null));
        }
    }
}
