using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for BoolGenericUserControlElement.xaml
    /// </summary>
    public partial class BoolGenericUserControlElement : UserControl, IGenericUserControlElement<bool>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoolGenericUserControlElement"/> class.
        /// </summary>
        public BoolGenericUserControlElement()
        {
            InitializeComponent();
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
            // A null property becomes false, so a bool? source is saved back as a non-null bool;
            // any other value must be a boxed bool or the cast throws.
            if (target.GetPropertyByPath(BindingPath) == null)
                Value = (bool?) target.GetPropertyByPath(BindingPath) ?? false;
            else
                Value = (bool) target.GetPropertyByPath(BindingPath);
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

        /// <summary>
        /// The checkbox itself holds the state; an indeterminate checkbox reads as false.
        /// </summary>
        public bool Value 
        {
            get => CheckBox.IsChecked ?? false;
            set => CheckBox.IsChecked = value;
        }
    }
}
