/*
 * Lets the user type a number for a report filter and inserts it into a filter template.
 * Initialize attaches one of four text-box validations, chosen by the allowDecimal and
 * onlyPositive flags. FilterString holds the raw text and raises PropertyChanged so the text box
 * and the control stay in step. GetData, SetData and Reset move that raw text to and from Data1
 * without checking it, and only ModifyFilter converts it to a number.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Interaktionslogik für ReportNumberFilterUserControl.xaml
    /// </summary>
    /// Usercontrol zur fuer Report Filter, bei denen Zahlen als filter verwendet werden sollen
    public partial class ReportNumberFilterUserControl : UserControl, IReportFilterModifier,IReportFilterDataHolder, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// Property, welches die Textbox an den TextBlock bindet
        public string FilterString
        {
            get { return _filterString; }
            set
            {
                _filterString = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("FilterString"));
            }
        }
        /// <summary>
        /// Starts as an empty string, so ModifyFilter yields nothing until the user types.
        /// </summary>
        private string _filterString = string.Empty;

        /// <summary>
        /// Does not call InitializeComponent; Initialize does that, so a control built this way
        /// needs one Initialize call before use.
        /// </summary>
        public ReportNumberFilterUserControl()
        {

        }

        public ReportNumberFilterUserControl(string labelTranslation, bool allowDecimal = false, bool onlyPositive = false)
        {
            Initialize(labelTranslation, allowDecimal, onlyPositive);
        }

        public void Initialize(string labelTranslation, bool allowDecimal = false, bool onlyPositive = false)
        {
            InitializeComponent();


            this.DataContext = this;

            // When allowDecimal is false, only whole numbers are accepted, positive only when
            // onlyPositive is set; when it is true, decimals are accepted, and the unrestricted
            // case is given the full decimal range.
            if (allowDecimal == false)
            {
                if (onlyPositive)
                    ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxText);
                else
                    ValidationController.EnableTextBoxValidationNumeric(TextBoxText);
            }
            else
            {
                if (onlyPositive)
                    ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxText);
                else
                    ValidationController.EnableTextBoxValidationDecimal(TextBoxText, decimal.MinValue, decimal.MaxValue);
            }
            // A null or empty labelTranslation keeps the label's existing content.
            if (!string.IsNullOrEmpty(labelTranslation))
                TextLabel.Content = labelTranslation;
        }

        public string ModifyFilter(string input)
        {
            NumberFormatInfo nfi = new NumberFormatInfo();
            // Fixing the separator to a period writes the number the same way whatever the current
            // culture is; if ToDecimal yields 12.5, the template "x > {0}" becomes "x > 12.5".
            nfi.NumberDecimalSeparator = ".";
            // A null template or a null or empty FilterString returns an empty string, not a
            // formatted condition.
            if (input == null || string.IsNullOrEmpty(FilterString)) return string.Empty;

            return string.Format(input, FilterString.ToDecimal().ToString(nfi));
        }

        public void SetData(ReportFilterData data)
        {
            // A null Data1 makes FilterString null, which ModifyFilter treats the same as empty.
            FilterString = data.Data1;
        }

        public void GetData(ReportFilterData data)
        {
            data.Data1 = FilterString;
        }

        public void Reset()
        {
            // Setting the property raises PropertyChanged, so a bound text box is cleared as well.
            FilterString = string.Empty;
        }
    }
}
