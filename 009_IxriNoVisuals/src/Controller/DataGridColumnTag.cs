/*
 * Lets a data grid column carry its source GridColumnRepresentative through an attached property,
 * read and written with GetTag and SetTag.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.Visuals.Controller
{
    public static class DataGridColumnTag
    {
        public static readonly DependencyProperty SourceRepresentativeColumn =
            DependencyProperty.RegisterAttached("SourceRepresentative", typeof(GridColumnRepresentative), typeof(DataGridColumnTag), new FrameworkPropertyMetadata(null));

        public static object GetTag(DependencyObject dependencyObject)
        {
            return dependencyObject.GetValue(SourceRepresentativeColumn);
        }

        /// <summary>
        /// SetValue checks the type, so a value that is neither null nor a GridColumnRepresentative
        /// throws.
        /// </summary>
        public static void SetTag(DependencyObject dependencyObject, object value)
        {
            dependencyObject.SetValue(SourceRepresentativeColumn, value);
        }
    }
}
