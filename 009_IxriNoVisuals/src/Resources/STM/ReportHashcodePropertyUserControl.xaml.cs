/*
 * Lets the user pick a report for a Context parameter and stores that report's Hashcode as the
 * value. The constructor fills the combo box from the current DataCollection. AugmentForm later
 * stores the Context and restores a saved selection by looking the report up by hashcode. Validate
 * and Save need AugmentForm to have run.
 */
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for ReportHashcodePropertyUserControl.xaml
    /// </summary>
    public partial class ReportHashcodePropertyUserControl : IStorableHandlerUserControl<Context>
    {
        #region Members
        private Context _storable;
        #endregion

        public ReportHashcodePropertyUserControl()
        {
            InitializeComponent();


            // Only reports that have a report query with non-empty query text are offered, sorted
            // by name.
            var list = DataCollection.CurrentInstance.Reports.Where(r => r.ReportQuery != null && !string.IsNullOrEmpty(r.ReportQuery.Query)).OrderBy(s => s.Name);
            ComboBoxProperty.ItemsSource = list;
            // The first report is preselected, so a new parameter saves the first listed report
            // unless the user changes it.
            ComboBoxProperty.SelectedIndex = 0;
        }

        #region Interface
        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }
        public Context CurrentStorable { get { return _storable; } }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            ComboBoxProperty.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }
        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }


        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();

            Saved = true;

            return Saved;
        }
        private string GetParameterValue()
        {
            // No selection gives an empty string without calling the Marshaller.
            return ComboBoxProperty.SelectedItem == null ? string.Empty : _storable.Marshaller.ToString(((Report)ComboBoxProperty.SelectedItem).Hashcode);
        }
        public void AugmentForm(Context storable)
        {
            _storable = storable;

            ControlTranslator.Instance(DataCollection.CurrentInstance).TranslateLabel(LabelProperty, _storable.Marshaller.Label, null);

            // The stored value is decoded to a hashcode string and resolved with GetReport,
            // replacing the constructor's default selection.
            if (_storable.Parameter.Value != null)
                ComboBoxProperty.SelectedItem = DataCollection.CurrentInstance.GetReport((string)_storable.Marshaller.FromString(_storable.Parameter.Value));
        }
        #endregion
    }
}
