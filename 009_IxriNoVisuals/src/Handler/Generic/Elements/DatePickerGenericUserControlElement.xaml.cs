/*
 * Edits an optional date on a target object through the generic form element contract, with the
 * date picker's selection as the single store for Value. AugmentForm reads the property at
 * BindingPath into the picker. Validate rejects an empty selection only when IsRequired is set,
 * and Save writes the selection, possibly null, back through the same path. Refresh sizes and
 * translates the label.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for DatePickerGenericControlElement.xaml
    /// </summary>
    public partial class DatePickerGenericUserControlElement : UserControl, IGenericUserControlElement<DateTime?>
    {
        public double LabelWidth { get; set; } = 140.0;
        public DatePickerGenericUserControlElement()
        {
            this.InitializeComponent();
        }

        public string LabelText { get; set; }
        public string BindingPath { get; set; }

        private bool _isRequired;
        
        public bool IsRequired {
            get => this._isRequired;
            set
            {
                this._isRequired = value;
                // A bold label marks the field as required, and regular weight marks it optional.
                if (this._isRequired)
                    this.Label.FontWeight = FontWeights.Bold;
                else
                    this.Label.FontWeight = FontWeights.Regular;
            }
        }
        
        public void AugmentForm(object target)
        {
            // A null property takes the nullable cast. Otherwise the boxed value must be a
            // DateTime, which unboxes and then widens to DateTime?. Both paths read the property
            // again, so it is read twice per call.
            if (target.GetPropertyByPath(this.BindingPath) is null)
                this.Value = (DateTime?)target.GetPropertyByPath(this.BindingPath);
            else
                this.Value = (DateTime)target.GetPropertyByPath(this.BindingPath);
        }
        
        public bool Validate(ref string errorMessage)
        {
        
            if (this.IsRequired)
            {
                // Having no selected date is the only failure; any date passes.
                if (!this.Value.HasValue)
                {
                    var sb = new StringBuilder(errorMessage);
                    sb.AppendLine(string.Format(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                        .GetTranslation("ErrorMessageStringPropertyRequired"),
                        DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                            .GetTranslation(this.LabelText).Replace(":", "")));
                    errorMessage = sb.ToString();
                    return false;
                }
            }
            
            return true;
        }
        
        public void Save(object target)
        {
            target.SetPropertyByPath(this.BindingPath, this.Value);
        }
        
        public void Refresh()
        {
            Label.Width = LabelWidth;
            this.Label.Content = DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(this.LabelText);
        }

        /// <summary>
        /// Null here means the picker has no date chosen.
        /// </summary>
        public DateTime? Value {
            get => this.DatePicker.SelectedDate;
            set => this.DatePicker.SelectedDate = value;
        }
    }
}
