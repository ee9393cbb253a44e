/*
 * A heading row for generic forms that shows only the translated LabelText. It carries no data:
 * AugmentForm and Save do nothing, Value is never read or written by them, and Validate always
 * passes.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for HeadlineGenericUserControlElement.xaml
    /// </summary>
    public partial class HeadlineGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="HeadlineGenericUserControlElement" /> class.
        /// </summary>
        public HeadlineGenericUserControlElement()
        {
            InitializeComponent();
        }

        ///<inheritdoc/>
        public double LabelWidth { get; set; } = 140;

        ///<inheritdoc/>
        public string LabelText { get; set; }
        ///<inheritdoc/>
        public string BindingPath { get; set; }
        ///<inheritdoc/>
        public string Value { get; set; }

        ///<inheritdoc/>
        public void AugmentForm(object target)
        {
        }

        ///<inheritdoc/>
        public bool Validate(ref string errorMessage)
        {
            return true;
        }

        ///<inheritdoc/>
        public void Save(object target)
        {
        }

        ///<inheritdoc/>
        public void Refresh()
        {
            // Unlike the data elements, LabelWidth is not applied here; only the label text is
            // set.
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }
    }
}
