/*
 * Shows each cell as a ContentControl bound to the row item through the column's binding path,
 * optionally using the DataTemplate resource named in TemplateName, and uses the same element for
 * editing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{
    public class DataGridBoundTemplateColumn : DataGridBoundColumn
    {
        public string TemplateName { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var provider = new ContentControl();

            // Reuses only the path of the column's Binding, with the row item as its source; a
            // BindingBase that is not a Binding fails this cast.
            var binding = new Binding(((Binding)Binding).Path.Path) { Source = dataItem };
            if (TemplateName != null)
            {
                // A missing resource, or one that is not a DataTemplate, is only logged, and the
                // cell then shows its content without a template.
                var template = cell.TryFindResource(TemplateName) as DataTemplate;
                if (template != null)
                {
                    provider.ContentTemplate = template;
                }
                else
                {
                    ExceptionLog.LogAsync("\"" + TemplateName + "\" ist kein DataTemplate.", null, false);
                }
            }
            provider.SetBinding(ContentControl.ContentProperty, binding);

            return provider;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }
    }
}
