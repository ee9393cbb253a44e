/*
 * Presents a labelled button whose caption is the element's string Value, inside the generic form
 * element contract. The element neither loads from nor saves to the target, and it always passes
 * validation. Refresh is its only step with effects: it sizes the label column and translates the
 * label text.
 */
using IxriNo.DataWarehouse.Controller;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for ButtonGenericUserControlElement.xaml
    /// </summary>
    public partial class ButtonGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        public double LabelWidth { get; set; } = 140.0;

        public ButtonGenericUserControlElement()
        {
            InitializeComponent();
        }

        public string LabelText { get; set; }

        public string BindingPath { get; set; }

        /// <summary>
        /// Value reads and writes the button's caption directly, so the element has no separate
        /// backing field.
        /// </summary>
        public string Value { 
            get => Button.Content.ToString(); 
            set => Button.Content = value; }

        public void AugmentForm(object target)
        {
        }

        public bool Validate(ref string errorMessage)
        {
            
            return true;
        }

        public void Save(object target)
        {
        }

        public void Refresh()
        {
            Grid.ColumnDefinitions[0].Width = new GridLength(LabelWidth);
            Label.Width = LabelWidth;
            Label.Content = DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                .GetTranslation(this.LabelText);
        }
    }
}
