/*
 * Edits a nullable decimal property, named by BindingPath, in a validated text box. An empty text
 * box stands for null, and other values are shown with five decimal places. AugmentForm loads the
 * property into Value and Save writes it back; Validate always passes.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for NullableDecimalGenericUserControlElement.xaml
    /// </summary>
    public partial class NullableDecimalGenericUserControlElement : UserControl, IGenericUserControlElement<decimal?>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullableDecimalGenericUserControlElement"/> class.
        /// </summary>
        public NullableDecimalGenericUserControlElement()
        {
            InitializeComponent();
            // Input is checked by the ValidationController's nullable N5 rule for this text box.
            ValidationController.EnableTextBoxValidationNullableDecimalN5(TextBox);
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
            // A null property value leaves the text box empty.
            Value = (decimal?)target.GetPropertyByPath(BindingPath);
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
            // Both the first grid column and the label are sized, so the label column follows
            // LabelWidth.
            Grid.ColumnDefinitions[0].Width = new GridLength(LabelWidth);
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }

        public decimal? Value
        {
            get
            {
                // Clearing the field therefore saves null instead of zero.
                if (string.IsNullOrEmpty(TextBox.Text)) return null;
                else return TextBox.Text.ToDecimal();
            }
            set
            {
                // For example 1234.5 is shown as "1,234.50000" in a culture that uses a comma as
                // group separator; null sets the text to null.
                this.TextBox.Text = value?.ToString("N5");
                
            }
        }
    }
}
