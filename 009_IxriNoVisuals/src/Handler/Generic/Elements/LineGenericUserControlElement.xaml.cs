/*
 * Fills a slot in the generic form element contract without touching any data. AugmentForm, Save
 * and Refresh do nothing and Validate always returns true, so the element never reads from or
 * writes to the target and never blocks a form.
 */
using IxriNo.DataWarehouse.Controller;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for LineGenericUserControlElement.xaml
    /// </summary>
    public partial class LineGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        public double LabelWidth { get; set; } = 140.0;

        public LineGenericUserControlElement()
        {
            InitializeComponent();
        }

        public string LabelText { get; set; }

        public string BindingPath { get; set; }

        public string Value { get; set; }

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
        }
    }
}
