/*
 * Presents an int property of a target object, found by BindingPath, through an inner numeric text
 * box control whose Value, MinValue and MaxValue this element forwards, with a translated label
 * sized by LabelWidth.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for IntGenericUserControlElement.xaml
    /// </summary>
    public partial class IntGenericUserControlElement : UserControl, IGenericUserControlElement<int>
    {
        public double LabelWidth { get; set; } = 140;

        public IntGenericUserControlElement()
        {
            InitializeComponent();
        }

        public string LabelText { get; set; }
        public string BindingPath { get; set; }

        public void AugmentForm(object target)
        {
            // A null read, e.g. from an unset int? property, goes through GetValueOrDefault and
            // shows 0; any other result is unboxed to int.
            if (target.GetPropertyByPath(BindingPath) == null)
                this.Value = ((int?)target.GetPropertyByPath(BindingPath)).GetValueOrDefault();
            else
                this.Value = (int)target.GetPropertyByPath(BindingPath);
        }

        /// <summary>
        /// Always succeeds; nothing is checked here.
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
        /// Applies LabelWidth, 140 by default, to both the first grid column and the label, then
        /// re-translates LabelText.
        /// </summary>
        public void Refresh()
        {
            Grid.ColumnDefinitions[0].Width = new GridLength(LabelWidth);
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }

        public int Value
        {
            get => TextBox.Value;
            set => TextBox.Value = value;
        }
        
        /// <summary>
        /// Passes straight through to the inner control, so the bounds are kept there rather than
        /// in this element.
        /// </summary>
        public int MinValue
        {
            get => TextBox.MinValue;
            set => TextBox.MinValue = value;
        }

        public int MaxValue
        {
            get => TextBox.MaxValue;
            set => TextBox.MaxValue = value;
        }
    }
}
