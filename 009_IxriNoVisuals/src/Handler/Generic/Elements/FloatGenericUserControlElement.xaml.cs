/*
 * Presents a float property of a target object, found by BindingPath, as a labelled text box that
 * shows two decimals and parses the text back on Save.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for FloatGenericUserControlElement.xaml
    /// </summary>
    public partial class FloatGenericUserControlElement : UserControl, IGenericUserControlElement<float>
    {
        public double LabelWidth { get; set; } = 140;

        public FloatGenericUserControlElement()
        {
            InitializeComponent();
            // Hands the text box to ValidationController's decimal validation.
            ValidationController.EnableTextBoxValidationDecimal(TextBox);
        }

        public string LabelText { get; set; }
        public string BindingPath { get; set; }

        public void AugmentForm(object target)
        {
            Value = (float)target.GetPropertyByPath(BindingPath);
        }


        /// <summary>
        /// Nothing is checked here; every value is accepted.
        /// </summary>
        public bool Validate(ref string errorMessage)
        {
            return true;
        }

        public void Save(object target)
        {
            target.SetPropertyByPath(BindingPath, Value);
        }

        /// <summary>
        /// Only the label width changes here; the grid column keeps its XAML width.
        /// </summary>
        public void Refresh()
        {
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }

        public float Value
        {
            get => TextBox.Text.ToFloat();
            // The "N2" format gives two decimals with the current culture's group separator, e.g.
            // 1234.5 shows as 1,234.50 under en-US.
            set => TextBox.Text = value.ToString("N2");
        }
    }
}
