using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for DecimalGenericUserControlElement.xaml
    /// </summary>
    public partial class DecimalGenericUserControlElement : UserControl, IGenericUserControlElement<decimal>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecimalGenericUserControlElement"/> class.
        /// </summary>
        public DecimalGenericUserControlElement()
        {
            InitializeComponent();
            // Input is checked against the full decimal range, so the only restriction is that the
            // text parses.
            ValidationController.EnableTextBoxValidationDecimal(TextBox, decimal.MinValue,decimal.MaxValue);
        }

        
        /// <summary>
        /// Gets or sets the width of the label.
        /// </summary>
        /// <value>
        /// The width of the label.
        /// </value>
        public double LabelWidth { get; set; } = 140;

        ///<inheritdoc/>
        public string LabelText { get; set; }

        ///<inheritdoc/>
        public string BindingPath { get; set; }

        ///<inheritdoc/>
        public void AugmentForm(object target)
        {
            // The unboxing cast needs a non-null boxed decimal at BindingPath; null or another
            // numeric type throws.
            Value = (decimal) target.GetPropertyByPath(BindingPath);
        }

        ///<inheritdoc/>
        public bool Validate(ref string errorMessage)
        {
            return true;
        }

        ///<inheritdoc/>
        public void Save(object target)
        {
            target.SetPropertyByPath(BindingPath, Value);
        }

        ///<inheritdoc/>
        public void Refresh()
        {
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }

        public decimal Value
        {
            get => TextBox.Text.ToDecimal();
            // Shown with two decimals in the current culture, e.g. 1234.567 appears as "1,234.57"
            // under en-US, so a load and save round trip loses digits past the second place.
            set => TextBox.Text = value.ToString("N2");
        }
    }
}
